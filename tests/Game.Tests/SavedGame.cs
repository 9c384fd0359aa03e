using System;
using System.Linq;
using UnityEngine;

/// <summary>
/// Helpers for the tests of the player's ship, saving and settings: a saved game past the
/// tutorial, counting clones by name, and what an enemy or a drop brings to the ship.
/// </summary>
public abstract class SavedGame : Host
{
    // Scene 0 with a saved game past the tutorial: checkpoint `location` (0 = never saved), the
    // saved stats and ship choice. `scene` edits the built scene (the editor's data) before play.
    protected static void LoadSaved(int location = 0, int health = 50, int ammo = 100, int coins = 0, int ship = 0,
        Action<SaveLoad> scene = null)
    {
        PlayerPrefs.SetString("Quest0", "Comp");
        PlayerPrefs.SetInt("Location", location);
        PlayerPrefs.SetInt("Health", health);
        PlayerPrefs.SetInt("Ammo", ammo);
        PlayerPrefs.SetInt("Coins", coins);
        PlayerPrefs.SetInt("CurrentShip", ship);
        Application.LoadLevel(0);
        scene?.Invoke(Find<SaveLoad>("PlayerSave"));
        Frames(2);
    }

    protected static int Count(string name) =>
        GameObject.FindGameObjectsWithTag("Untagged").Count(go => go.name == name);

    protected static Vector3 SpawnPoint(int n) => Find<Checkpoint>("SavePoint" + n).location;

    // A projectile arriving at the player's hull, as an enemy's gun would send it.
    protected static void Shoot(GameObject projectile) =>
        UnityEngine.Object.Instantiate(projectile, Player.transform.position + Vector3.up, Quaternion.identity);

    protected static GameObject FireBallPrefab()
    {
        var ball = Level0.Prefab("FireBall");
        Level0.Sphere(ball, 0.5f, true);
        ball.AddComponent<FireBall>();
        return ball;
    }

    // A floating drop: Pickup sits on a child named after what it gives.
    protected static Pickup Drop(string kind, Vector3 at)
    {
        var drop = Level0.Obj(kind + "Drop", null, at.x, at.y, at.z);
        var item = Level0.Obj(kind, drop.transform);
        Level0.Sphere(item, 1, true);
        var pickup = item.AddComponent<Pickup>();
        pickup.Particle1 = item.AddComponent<ParticleSystem>();
        pickup.Particle2 = Level0.Obj("Sparks", item.transform).AddComponent<ParticleSystem>();
        pickup.Ring = Level0.Rend(Level0.Obj("Ring", item.transform)).gameObject;
        return pickup;
    }
}
