using System;
using UnityEngine;
using Xunit;

/// <summary>
/// The host's part for the quest replays: a saved game, the quest prefabs' insides as Unity's
/// editor data holds them (triggers, messages, speech, ships), and the player's part: launching a
/// replay from its world-map icon, sailing into triggers, firing the bow guns, tapping OK.
/// </summary>
public abstract class ReplayHost : Host
{
    // A saved game past the tutorial, with the given state for one quest.
    protected static void LoadGame(string quest, string state)
    {
        PlayerPrefs.SetString(quest, state);
        LoadPastTutorial();
    }

    protected static MiniMap Map => Find<MiniMap>("Map");

    // A touch that begins and ends on the element.
    protected static void Press(GUITexture t)
    {
        Vector2 p = Level0.ScreenPoint(t);
        Touch(p.x, p.y, TouchPhase.Began);
        Frames(1);
        Touch(p.x, p.y, TouchPhase.Ended);
        Frames(1);
        Input.SetTouches();
    }

    // The map button, a tap on the icon and its Okay: returns the replay the icon started.
    protected static T Launch<T>(QuestIcon icon, GameObject replay) where T : Component
    {
        icon.ReplayQuest = replay;
        Tap(Find<GUITexture>("MapButton"));
        Press(icon.guiTexture);
        Tap(icon.Okay);
        Frames(1);
        return GameObject.Find(replay.name + "(Clone)")?.GetComponent<T>();
    }

    // ---- editor data: the children of a quest prefab, placed in world units ----

    protected static Transform Point(GameObject quest, string name, float x, float z, float y = 2.1f)
    {
        var t = Level0.Obj(name, quest.transform).transform;
        t.position = new Vector3(x, y, z);
        return t;
    }

    protected static T Area<T>(GameObject quest, string name, float x, float z) where T : Component, new()
    {
        var go = Point(quest, name, x, z).gameObject;
        Level0.Box(go, 12, 10, 12, true);
        return go.AddComponent<T>();
    }

    // A quest marker; its Start (run when the quest or the editor enables it) arms the collider.
    protected static QuestTrigger Marker(GameObject quest, string name, float x, float z, bool enabled = false)
    {
        var go = Point(quest, name, x, z).gameObject;
        go.AddComponent<Animation>();
        Level0.Sphere(go, 6, true).enabled = false;
        var t = go.AddComponent<QuestTrigger>();
        t.enabled = enabled;
        return t;
    }

    protected static QuestMessage Msg(GameObject quest, string name) => Level0.MessageBox<QuestMessage>(name, quest.transform);
    protected static Animation Anim(GameObject quest, string name) => Point(quest, name, 0, 0).gameObject.AddComponent<Animation>();
    protected static SpeechBubble Bubble(GameObject quest, string name) => Anim(quest, name).gameObject.AddComponent<SpeechBubble>();

    // A ship of script T: body, rigidbody, a gun, wake, drop, cannonball and waypoints, Health set.
    protected static T Ship<T>(GameObject quest, string name, float x, float z, int health, Transform waypoint = null) where T : Component, new()
    {
        var go = Point(quest, name, x, z).gameObject;
        var rb = go.AddComponent<Rigidbody>();
        rb.useGravity = false;
        rb.drag = 1;
        Level0.Box(go, 4, 3, 10, false);
        go.AddComponent<AudioSource>();
        var ship = go.AddComponent<T>();
        var gun = Level0.Obj("Gun", go.transform, 0, 1, 8).transform;
        waypoint ??= Point(quest, name + "Waypoint", x, z);
        foreach (var f in typeof(T).GetFields())
        {
            object v = f.Name switch
            {
                "Health" => health,
                "currentWaypoint" => 1,
                "Ship" => f.FieldType == typeof(Transform) ? go.transform : go,
                "Wake" => go.AddComponent<ParticleEmitter>(),
                "Drop" => Level0.Prefab("Drop"),
                "CannonBall" => Level0.CannonBallPrefab(1),
                _ when f.Name.StartsWith("Waypoint") => waypoint,
                _ when f.Name.Contains("Cannon") => gun,
                _ => null,
            };
            if (v != null) f.SetValue(ship, v);
        }
        return ship;
    }

    // The hull trigger whose script H takes the cannonballs' damage off the ship.
    protected static H Hull<H>(Component ship) where H : Component, new()
    {
        var go = Level0.Obj("Hull", ship.transform);
        Level0.Box(go, 4.5f, 3, 10.5f, true);
        var hull = go.AddComponent<H>();
        foreach (var f in typeof(H).GetFields())
            if (f.FieldType.IsInstanceOfType(ship)) f.SetValue(hull, ship);
        return hull;
    }

    // ---- the player ----

    protected static void Sail(Component to)
    {
        Vector3 p = to.transform.position;
        Player.transform.position = new Vector3(p.x, 2.1f, p.z);
        Frames(2);
    }

    // Sails into the trigger, out and in again, until the quest shows that it noticed.
    protected static void Enter(Component trigger, Func<bool> noticed)
    {
        for (int i = 0; !noticed(); i++)
        {
            Assert.True(i < 300, trigger.name + " not noticed");
            Player.transform.position = new Vector3(900, 2.1f, -900);
            Frames(2);
            Sail(trigger);
        }
    }

    // Comes up astern of the target, bow on, and fires the bow guns.
    protected static void Fire(Component target, float distance = 16)
    {
        Vector3 t = target.transform.position;
        Player.transform.position = new Vector3(t.x, 2.1f, t.z - distance);
        Player.transform.rotation = Quaternion.identity;
        Tap(Find<GUITexture>("FireForward"));
        Frames(30);
    }

    // Waits for the message to open, enables its OK button as the open clip does, and taps it.
    protected static void Confirm(QuestMessage msg)
    {
        Until(() => msg.animation.LastPlayed == "QuestMessageOpen");
        msg.Button.enabled = true;
        Tap(msg.Button);
        msg.Button.enabled = false;
    }

    protected static bool Played(Component c, string clip = "SpeechBubble") => c.GetComponent<Animation>().LastPlayed == clip;

    // The replay finished: the medal raised, saved and shown, the challenge marker hidden.
    protected static void AssertMedal(Component replay, string quest, QuestIcon icon, string medal = "Comp2", bool saved = true)
    {
        Until(() => replay == null);
        Frames(1);
        Assert.Equal(medal, PlayerPrefs.GetString(quest));
        if (saved) Assert.Contains("string\t" + quest + "\t" + medal, SavedFile);
        Assert.Equal(0.3f, icon.Sstar.localScale.x, 3);
        Assert.Equal(medal == "Comp3" ? 0.3f : 0f, icon.Gstar.localScale.x, 3);
        Assert.False(Map.ChallengeActive);
        Assert.False(Map.ChallengeMarker.renderer.enabled);
        Assert.Empty(Debug.messages.FindAll(m => m.StartsWith("Error")));
    }
}
