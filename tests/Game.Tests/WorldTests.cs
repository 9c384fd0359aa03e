/*
 * Tests level streaming through trigger areas, the cavern's fade, the end cutscene's level loads
 * and dolphin spawners, all built in code on top of Level0. The constructor wraps
 * Application.LevelBuilder so that level "0" still builds the sea while any other level is only
 * recorded in loaded and answered with an empty object of its name; tests then see a level as
 * present or dropped by finding that name. Helpers make trigger boxes, gravity-free bodies, a
 * streamer and a dolphin prefab, and MoveTo and SailTo step two frames after each move so that
 * trigger events have run before the asserts.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

public class WorldTests : Host
{
    // Levels asked for additively, in order; the host's builder answers each by creating its root.
    readonly List<string> loaded = new List<string>();

    /// <summary>
    /// The old builder is captured before it is replaced, so calling level0 inside the new one does
    /// not call itself.
    /// </summary>
    public WorldTests()
    {
        var level0 = Application.LevelBuilder;
        Application.LevelBuilder = level =>
        {
            if (level == "0") level0(level);
            else { loaded.Add(level); new GameObject(level); }
        };
    }

    /// <summary>
    /// Makes a trigger box size wide and deep and 10 high at (0, 0, z), so size 20 at z 100 spans
    /// 90 to 110 on z.
    /// </summary>
    static AreaTrigger Area(string name, float z, float size)
    {
        var go = Level0.Obj(name, null, 0, 0, z);
        Level0.Box(go, size, 10, size, true);
        return go.AddComponent<AreaTrigger>();
    }

    /// <summary>
    /// No gravity keeps the body where a test puts it; the tag is how the tests show that only a
    /// Player counts.
    /// </summary>
    static GameObject Body(string name, string tag)
    {
        var go = Level0.Obj(name);
        go.tag = tag;
        go.AddComponent<Rigidbody>().useGravity = false;
        Level0.Box(go, 2, 2, 2, false);
        return go;
    }

    static void MoveTo(GameObject go, float z) { go.transform.position = new Vector3(0, 0, z); Frames(2); }

    // Load area at z 100 (20 wide) inside a Remove area at z 100 (100 wide).
    static LoadObjects Streamer()
    {
        var streamer = Level0.Obj("TownStreamer").AddComponent<LoadObjects>();
        streamer.Level = "Town";
        streamer.Load = Area("TownLoad", 100, 20);
        streamer.Remove = Area("TownRemove", 100, 100);
        return streamer;
    }

    [Fact]
    public void EnteringTheLoadAreaStreamsTheLevelInAndLeavingTheRemoveAreaDropsIt()
    {
        // LowLoadingThread must have set the background priority to Low within the first frame.
        Level0.Obj("Loading").AddComponent<LowLoadingThread>();
        Streamer();
        var player = Body("Ship", "Player");
        Frames(1);
        Assert.Equal(ThreadPriority.Low, Application.backgroundLoadingPriority);

        MoveTo(player, 100);
        Assert.Equal(new[] { "Town" }, loaded);
        Assert.NotNull(GameObject.Find("Town"));

        // At z 130 the ship is outside Load (90 to 110) but inside Remove (50 to 150), so Town
        // stays; at 200 it is outside both and Town goes.
        MoveTo(player, 130);
        Assert.NotNull(GameObject.Find("Town"));
        MoveTo(player, 200);
        Assert.Null(GameObject.Find("Town"));
    }

    [Fact]
    public void StreamingLoadsOncePerVisitAndOnlyForThePlayer()
    {
        var streamer = Streamer();
        var player = Body("Ship", "Player");
        var crate = Body("Crate", "Untagged");
        // An untagged body in the Load area loads nothing.
        MoveTo(crate, 100);
        Assert.Empty(loaded);

        // Leaving the Remove area with nothing loaded removes nothing.
        var town = new GameObject("Town");
        MoveTo(player, 130);
        MoveTo(player, 200);
        Assert.NotNull(GameObject.Find("Town"));
        // Destroyed so that later finds of Town see only what the streamer makes.
        Object.Destroy(town);

        // Going in and out of the Load area while staying in the Remove area loads once.
        MoveTo(player, 100);
        MoveTo(player, 130);
        MoveTo(player, 100);
        Assert.Equal(new[] { "Town" }, loaded);
        // Loaded stays true while the ship is inside Remove, which is why re-entering Load did not
        // load again.
        Assert.True(streamer.Loaded);

        // Leaving Remove clears Loaded, so the next entry loads Town a second time.
        MoveTo(player, 200);
        MoveTo(player, 100);
        Assert.Equal(new[] { "Town", "Town" }, loaded);
    }

    /// <summary>
    /// Shared start for the tests that need the full sea with a Player, skipping the tutorial.
    /// </summary>
    static void NewGame()
    {
        LoadPastTutorial();
    }

    // The closing cutscene restored from the save; its Animator sits on the same object, so the
    // clip's events LoadSP and LoadEt reach EndSequence.
    [Fact]
    public void TheEndCutscenesEventsStreamSanPedroAndEtempkiInForTheirTimes()
    {
        PlayerPrefs.SetString("Quest0", "Comp");
        PlayerPrefs.SetString("QuestEnd", "Active");
        Application.LoadLevel(0);
        // The test gives the restored QuestEnd a transparent Fader, an Animator, a camera and an
        // AudioSource for EndSequence to use.
        var end = Find<SaveLoad>("PlayerSave").QuestEnd;
        var sequence = end.GetComponent<EndSequence>();
        sequence.Fader = Level0.GuiTex("Fader", end.transform, 0.5f, 0.5f);
        sequence.Fader.color = new Color(0, 0, 0, 0);
        sequence.anim = end.AddComponent<Animator>();
        sequence.AnimCam = Level0.Obj("AnimCam", end.transform).AddComponent<Camera>();
        end.AddComponent<AudioSource>();
        // Until the clone exists, the ?. yields null and null > 0 is false, so the wait continues.
        Until(() => GameObject.Find("QuestEnd(Clone)")?.GetComponent<Animator>().Triggers.Count > 0);
        var clip = GameObject.Find("QuestEnd(Clone)");
        var cavern = Find<CavernTransition>("Cavern");
        // Baseline: Cover alpha 0 and River alpha 2, the values the cavern tests return to.
        Assert.Equal(0f, cavern.Cover.material.GetFloat("_Alpha"));
        Assert.Equal(2f, cavern.River.material.GetFloat("_Alpha"));

        // The clip's events are sent by hand, 50 frames apart.
        clip.SendMessage("LoadSP");
        Frames(50);
        clip.SendMessage("LoadEt");
        Frames(545);
        // Each loader is removed after a fixed number of frames: San Pedro between 595 and 605
        // frames after LoadSP, Etempki between 695 and 705 frames after LoadEt.
        Assert.Equal(new[] { "SanPedroLoader", "EtempkiLoader" }, loaded);
        Assert.NotNull(GameObject.Find("SanPedroLoader"));
        Frames(10);
        Assert.Null(GameObject.Find("SanPedroLoader"));
        Assert.NotNull(GameObject.Find("EtempkiLoader"));
        Frames(140);
        Assert.NotNull(GameObject.Find("EtempkiLoader"));
        Frames(10);
        Assert.Null(GameObject.Find("EtempkiLoader"));
        Assert.DoesNotContain(Debug.messages, m => m.StartsWith("Error"));
    }

    [Fact]
    public void TheCavernFadesToBlackWhenTheShipSailsInAndBackOutWhenItLeaves()
    {
        NewGame();
        var cavern = Find<CavernTransition>("Cavern");
        // 2.1 above the cavern's position puts the ship inside its trigger.
        Player.transform.position = cavern.transform.position + new Vector3(0, 2.1f, 0);
        Until(() => cavern.Blackout.material.color.a >= 1f);
        Frames(1);
        Assert.False(cavern.River.enabled);
        // At full black the River is hidden, Cover alpha is above 0.7, and River alpha has risen
        // from 2 to above 20.
        Assert.True(cavern.Cover.material.GetFloat("_Alpha") > 0.7f);
        Assert.True(cavern.River.material.GetFloat("_Alpha") > 20f);

        Player.transform.position = new Vector3(0, 2.1f, 0);
        Frames(2);
        // The River comes back within two frames of leaving, before the fade-out finishes.
        Assert.True(cavern.River.enabled);
        Until(() => cavern.Blackout.material.color.a <= 0f);
        Frames(1);
        Assert.InRange(cavern.Cover.material.GetFloat("_Alpha"), -0.05f, 0.05f);
        Assert.InRange(cavern.River.material.GetFloat("_Alpha"), 1f, 3f);
    }

    // A ship that sinks in the dark never leaves the trigger: the cavern finds the new ship and
    // fades back out.
    [Fact]
    public void TheCavernClearsWhenTheShipSinksInsideAndRespawns()
    {
        NewGame();
        var cavern = Find<CavernTransition>("Cavern");
        var ship = Player;
        ship.transform.position = cavern.transform.position + new Vector3(0, 2.1f, 0);
        Until(() => !cavern.River.enabled);
        ship.GetComponent<ShipControl>().Health = 0;
        // The cavern has to switch to the respawned ship, which is not the one that sank.
        Until(() => cavern.Player != null && cavern.Player != ship);
        Until(() => cavern.Blackout.material.color.a <= 0f);
        Assert.True(cavern.River.enabled);
        // The new ship spawns more than 100 units from the cavern, so the fade clears although the
        // trigger never saw the old ship leave.
        Assert.True(Vector3.Distance(Player.transform.position, cavern.transform.position) > 100);
    }

    // A spawner (60 wide) and its "DolphinArea" prefab: a 200-wide area, four waypoints 40 out on
    // the diagonals, the pod, and a group with one dolphin that follow it.
    static DolphinSpawner Dolphins(float z, float size = 60)
    {
        var area = Level0.Prefab("DolphinArea");
        Level0.Box(area, 200, 20, 200, true);
        var pod = Level0.Obj("Pod", area.transform).AddComponent<DolphinPodMovement>();
        pod.DolphinArea = area.AddComponent<AreaTrigger>();
        // The pod heads for Waypoint1 first; the loop test expects 1, 2, 3, 4 and back to 1.
        pod.currentWaypoint = 1;
        pod.Waypoint1 = Level0.Obj("Waypoint1", area.transform, 40, 0, 40).transform;
        pod.Waypoint2 = Level0.Obj("Waypoint2", area.transform, 40, 0, -40).transform;
        pod.Waypoint3 = Level0.Obj("Waypoint3", area.transform, -40, 0, -40).transform;
        pod.Waypoint4 = Level0.Obj("Waypoint4", area.transform, -40, 0, 40).transform;
        var group = Level0.Obj("Group", area.transform).AddComponent<DolphinGroup>();
        group.Target = pod.transform;
        var dolphin = Level0.Obj("Dolphin", group.transform);
        var anim = dolphin.AddComponent<Animation>();
        anim.AddClip("Swim", 1);
        // The 0.5 given to Jump is the length subtracted from each jump gap in the last test.
        anim.AddClip("Jump", 0.5f);
        dolphin.AddComponent<Dolphin>().Pod = pod.transform;
        var spawner = Level0.Obj("DolphinSpawner", null, 0, 0, z);
        Level0.Box(spawner, size, 20, size, true);
        spawner.AddComponent<DolphinSpawner>().Dolphins = area;
        return spawner.GetComponent<DolphinSpawner>();
    }

    /// <summary>
    /// Returns the first child of the live pod clone that has a T; Find returning null throws on
    /// .transform, and First throws if no child has a T.
    /// </summary>
    static T InPod<T>() where T : Component =>
        GameObject.Find("DolphinArea(Clone)").transform.Cast<Transform>().Select(t => t.GetComponent<T>()).First(c => c != null);

    // A small sea for the pods: the joystick, left alone, and a player's hull.
    static void Sea()
    {
        var joystick = Level0.Obj("Joystick").AddComponent<FloatingJoystick>();
        joystick.Wheel = Level0.GuiTex("Wheel", joystick.transform, 0, 0);
        joystick.Joy = Level0.GuiTex("Joy", joystick.transform, 0, 0);
        Body("Ship", "Player");
    }

    /// <summary>
    /// The same height, 2.1, as the cavern test, with two frames for the trigger to see the move.
    /// </summary>
    static void SailTo(float z) { Player.transform.position = new Vector3(0, 2.1f, z); Frames(2); }

    [Fact]
    public void APodOfDolphinsMeetsTheShipEscortsItAndLeavesFiveSecondsAfterIt()
    {
        NewGame();
        // A 200-wide spawner at z 200 spans 100 to 300, so the ship starts inside it.
        Dolphins(200, 200);
        SailTo(200);
        var pod = InPod<DolphinPodMovement>();

        // Dragging the touch 80 up from where it began steers the ship forward, past z 260 within
        // 500 frames.
        Touch(200, 200, TouchPhase.Began);
        Frames(1);
        Touch(200, 280, TouchPhase.Moved);
        Frames(500);
        var ship = Player.transform;
        Assert.True(ship.position.z > 260);
        // The pod keeps within 25 of a point 25 ahead of the ship's bow.
        Assert.InRange(Vector3.Distance(pod.transform.position, ship.position + ship.forward * 25), 0, 25);

        Input.SetTouches();
        // z 600 is outside 100 to 300; the area is removed between 240 and 250 frames later.
        SailTo(600);
        Frames(240);
        Assert.NotNull(GameObject.Find("DolphinArea(Clone)"));
        Frames(10);
        Assert.Null(GameObject.Find("DolphinArea(Clone)"));

        // Out and back within 5 s: the first leaving takes only the pod it left.
        SailTo(200);
        SailTo(600);
        SailTo(200);
        var back = GameObject.Find("DolphinArea(Clone)");
        // 300 frames outlasts the timer from the first leaving, and the pod found on return is
        // still the one in place.
        Frames(300);
        Assert.Same(back, GameObject.Find("DolphinArea(Clone)"));
    }

    [Fact]
    public void OnePodAtATimeOnlyForThePlayerLoopingItsWaypointsWhileTheShipIsStill()
    {
        Sea();
        // 60-wide spawners span 170 to 230 and 370 to 430, so none covers the other.
        Dolphins(200);
        Dolphins(400);
        var crate = Body("Crate", "Untagged");
        crate.transform.position = new Vector3(0, 0, 200);
        Frames(2);
        Assert.Null(GameObject.Find("DolphinArea(Clone)"));

        SailTo(200);
        var first = GameObject.Find("DolphinArea(Clone)");
        var pod = InPod<DolphinPodMovement>();
        var visited = new List<int>();
        Until(() =>
        {
            // Records each change of waypoint only, so five entries show one full lap.
            if (visited.LastOrDefault() != pod.currentWaypoint) visited.Add(pod.currentWaypoint);
            return visited.Count == 5;
        });
        Assert.Equal(new[] { 1, 2, 3, 4, 1 }, visited);
        Assert.True(pod.Inside);

        // The next spawner replaces the pod, and the first one's leaving does not take it.
        SailTo(400);
        var second = GameObject.Find("DolphinArea(Clone)");
        // Entering the second spawner removes the first pod; the destroyed object compares equal
        // to null.
        Assert.True(first == null && second != null);
        Frames(300);
        Assert.NotNull(second);
    }

    [Fact]
    public void EachDolphinSwimsOneToFiveCyclesThenJumpsAndTurnsWithThePod()
    {
        Sea();
        Dolphins(200);
        SailTo(200);
        var dolphin = InPod<DolphinGroup>().transform.Cast<Transform>().Single();
        var anim = dolphin.GetComponent<Animation>();
        // The tilt on x must survive: turning with the pod changes only y.
        dolphin.eulerAngles = new Vector3(30, 0, 0);
        var pod = InPod<DolphinPodMovement>().transform;
        string last = null;
        var jumps = new List<float>();
        for (int i = 0; i < 3000; i++)
        {
            Frames(1);
            if (anim.LastPlayed == last) continue;
            // The first change from null must be Jump, after which Swim and Jump must alternate.
            Assert.Equal(last == "Jump" ? "Swim" : "Jump", anim.LastPlayed);
            if (anim.LastPlayed == "Jump") jumps.Add(Time.time);
            last = anim.LastPlayed;
            Assert.Equal(pod.eulerAngles.y, dolphin.eulerAngles.y, 2);
            Assert.Equal(30, dolphin.eulerAngles.x, 2);
        }
        // Time between jump starts less the 0.5 jump is the swimming time, so jumps at 3.0 and 6.5
        // give 3, three one-second Swim cycles.
        var gaps = jumps.Zip(jumps.Skip(1), (a, b) => b - a - 0.5f).ToList();
        Assert.True(gaps.Count > 10);
        Assert.All(gaps, g => Assert.Contains((float)System.Math.Round(g, 1), new[] { 1f, 2f, 3f, 4f, 5f }));
        // Both 1 and near 5 must occur, so the cycle count covers the whole range.
        Assert.Contains(gaps, g => g > 3.9f);
        Assert.Contains(gaps, g => g < 1.1f);
    }
}
