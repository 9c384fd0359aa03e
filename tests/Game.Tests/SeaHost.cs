using System;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>
/// The host's part for the fights at sea (issue 8): scene 0 past the tutorial, enemy warships built
/// as their prefabs would be, and shots that reach a hull as the physics engine would carry them.
/// </summary>
public abstract class SeaHost : Host
{
    // Scene 0 with a saved game past the tutorial; extra edits the built scene before play.
    protected static void LoadSea(Action extra = null)
    {
        Application.LevelBuilder = level =>
        {
            if (level != "0") return;
            Level0.Build();
            extra?.Invoke();
        };
        LoadPastTutorial();
    }

    protected static void Set(object script, string field, object value) =>
        script.GetType().GetField(field).SetValue(script, value);

    protected static T Get<T>(object script, string field) => (T)script.GetType().GetField(field).GetValue(script);

    // An enemy ship of class T with hull H at p facing yaw: rigidbody (drag 1), sound, a model that
    // sinks, a wake, a drop prefab, guns (the lower half of SideCannonN to port, the upper half to
    // starboard, and the bow pair), four waypoints (8 units ahead, then a 200-unit square) and a
    // 4×3×10 hull trigger.
    protected static T Warship<T, H>(Vector3 p, float yaw, int health, Rigidbody ball, string name = null)
        where T : MonoBehaviour, new() where H : MonoBehaviour, new()
    {
        var go = Level0.Obj(name ?? typeof(T).Name, null, p.x, p.y, p.z);
        go.transform.eulerAngles = new Vector3(0, yaw, 0);
        var rb = go.AddComponent<Rigidbody>();
        rb.useGravity = false;
        rb.drag = 1;
        go.AddComponent<AudioSource>();
        var ship = go.AddComponent<T>();
        var model = Level0.Obj("Model", go.transform);
        Set(ship, "Ship", typeof(T).GetField("Ship").FieldType == typeof(Transform) ? model.transform : model);
        Set(ship, "Wake", Level0.Obj("Wake", go.transform).AddComponent<ParticleEmitter>());
        var drop = Level0.Prefab("Drop");
        drop.tag = "Drop";
        Set(ship, "Drop", drop);
        Set(ship, "CannonBall", ball);
        Set(ship, "Health", health);
        var sides = typeof(T).GetFields().Where(f => f.Name.StartsWith("SideCannon")).ToArray();
        foreach (var f in sides)
        {
            int n = int.Parse(f.Name.Substring(10)), half = sides.Length / 2;
            bool port = n <= half;
            Set(ship, f.Name, Gun(go.transform, f.Name, port ? -2.5f : 2.5f, -2 + 4f * ((n - 1) % half) / Math.Max(1, half - 1), port ? -90 : 90));
        }
        if (typeof(T).GetField("FrontCannonA") != null)
        {
            Set(ship, "FrontCannonA", Gun(go.transform, "FrontCannonA", -0.8f, 6, 0));
            Set(ship, "FrontCannonB", Gun(go.transform, "FrontCannonB", 0.8f, 6, 0));
        }
        var route = new[] { new Vector3(0, 0, 8), new Vector3(0, 0, 200), new Vector3(200, 0, 200), new Vector3(200, 0, 0) };
        for (int i = 0; i < 4; i++)
        {
            var field = typeof(T).GetField("Waypoint" + (i + 1));
            if (field == null) continue;
            Vector3 w = p + go.transform.rotation * route[i];
            field.SetValue(ship, Level0.Obj(go.name + "Waypoint" + (i + 1), null, w.x, w.y, w.z).transform);
        }
        if (typeof(T).GetField("currentWaypoint") != null) Set(ship, "currentWaypoint", 1);
        var hull = Level0.Obj("Hull", go.transform);
        Level0.Box(hull, 4, 3, 10, true);
        var h = hull.AddComponent<H>();
        foreach (var f in typeof(H).GetFields().Where(f => f.FieldType == typeof(T))) f.SetValue(h, ship);
        return ship;
    }

    static Transform Gun(Transform ship, string name, float x, float z, float yaw)
    {
        var t = Level0.Obj(name, ship, x, 1, z).transform;
        t.localEulerAngles = new Vector3(0, yaw, 0);
        return t;
    }

    // Something named `name` (a shot's clone name, "GiantFist") that the physics engine carries
    // into the hull of `ship` in the next fixed step.
    protected static GameObject Shot(string name, Component ship)
    {
        var shot = Level0.Obj(name, null, ship.transform.position.x, ship.transform.position.y, ship.transform.position.z);
        Level0.Sphere(shot, 0.3f, true);
        shot.AddComponent<Rigidbody>().isKinematic = true;
        return shot;
    }

    // Enemy balls and drops carry a tag of their own here so that a test can count them.
    protected static Rigidbody EnemyBall(int grade)
    {
        var ball = Level0.CannonBallPrefab(grade);
        ball.gameObject.tag = "EnemyBall";
        return ball;
    }

    // No script threw or logged an error (but the ones named, which Unity logs too).
    protected static void NoErrors(params string[] but) =>
        Assert.DoesNotContain(Debug.messages, m => m.StartsWith("Error") && !but.Any(m.Contains));

    protected static int Count(string tag) => GameObject.FindGameObjectsWithTag(tag).Length;
}
