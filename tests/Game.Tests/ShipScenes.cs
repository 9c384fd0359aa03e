using System;
using System.Linq;
using UnityEngine;

/// <summary>
/// The host's part for the boss, Ramirez and fleet tests: a saved game past the tutorial, and
/// NPC ships built as a scene would hold them (cannons, waypoints and hull wired by field name).
/// </summary>
public abstract class ShipScenes : Host
{
    // Level 0 with the tutorial done: the player's ship (CurrentShip n) at SavePoint1, facing +z.
    protected static ShipControl Sail(int ship = 1)
    {
        PlayerPrefs.SetInt("CurrentShip", ship);
        LoadPastTutorial();
        return Player.GetComponent<ShipControl>();
    }

    protected static Animation Clips(GameObject go, params (string name, float length)[] clips)
    {
        var anim = go.AddComponent<Animation>();
        foreach (var (name, length) in clips) anim.AddClip(name, length);
        return anim;
    }

    // A player's tap on one of the fire buttons (or a message's OK button).
    protected static void Press(string button) => Tap(Find<GUITexture>(button));

    // Untagged objects of that name in the scene (cannonballs, fireballs, explosions).
    protected static int Count(string name) => GameObject.FindGameObjectsWithTag("Untagged").Count(g => g.name == name);

    // An NPC ship of script T at (x, z) heading yaw, as a scene holds it: rigidbody, body box,
    // sound, Health, cannons (SideCannonN: first half on the left; Left/RightCannonN; FrontCannonA/B
    // on the bow), WaypointN at waypoints[N] (the last one for any further N), wake and drop.
    protected static T Ship<T>(string name, float x, float z, float yaw, int health, params Vector3[] waypoints)
        where T : MonoBehaviour, new()
    {
        var go = Level0.Obj(name, null, x, 2.1f, z);
        go.transform.eulerAngles = new Vector3(0, yaw, 0);
        var rb = go.AddComponent<Rigidbody>();
        rb.useGravity = false;
        rb.drag = 1;
        Level0.Box(go, 4, 3, 10, false);
        go.AddComponent<AudioSource>();
        var ship = go.AddComponent<T>();
        var fields = typeof(T).GetFields();
        int sides = fields.Count(f => f.Name.StartsWith("SideCannon"));
        foreach (var f in fields)
        {
            object v = null;
            string digits = new string(f.Name.Where(char.IsDigit).ToArray());
            int n = digits == "" ? -1 : int.Parse(digits);
            bool left = f.Name.StartsWith("Left") || f.Name.StartsWith("SideCannon") && n <= sides / 2;
            if (f.Name.Contains("Cannon") && n > 0) v = Gun(go, f.Name, left ? -3 : 3, n % 4 - 2, left ? -90 : 90);
            else if (f.Name.StartsWith("FrontCannon")) v = Gun(go, f.Name, f.Name.EndsWith("A") ? -0.8f : 0.8f, 6, 0);
            else if (f.Name.StartsWith("Waypoint") && n >= 0)
            {
                var p = waypoints[Math.Min(n, waypoints.Length - 1)];
                v = Level0.Obj(name + f.Name, null, p.x, 2.1f, p.z).transform;
            }
            else if (f.Name == "CannonBall") v = Level0.CannonBallPrefab(2);
            else if (f.Name == "Wake") v = go.AddComponent<ParticleEmitter>();
            else if (f.Name == "Drop") v = Level0.Prefab("Drop");
            else if (f.Name == "Ship") v = f.FieldType == typeof(Transform) ? go.transform : go;
            else if (f.Name == "Health") v = health;
            else if (f.Name == "currentWaypoint") v = 1;
            if (v != null) f.SetValue(ship, v);
        }
        return ship;
    }

    // The ship's hull trigger H (inside its body, so rays find the body) whose field takes the hits.
    protected static H Hull<H>(MonoBehaviour ship) where H : MonoBehaviour, new()
    {
        var hull = Level0.Obj("Hull", ship.transform);
        Level0.Box(hull, 3.8f, 2.8f, 9.8f, true);
        var h = hull.AddComponent<H>();
        typeof(H).GetFields().First(f => f.FieldType.IsInstanceOfType(ship)).SetValue(h, ship);
        return h;
    }

    static Transform Gun(GameObject ship, string name, float x, float z, float yaw)
    {
        var t = Level0.Obj(name, ship.transform, x, 1, z).transform;
        t.localEulerAngles = new Vector3(0, yaw, 0);
        return t;
    }
}
