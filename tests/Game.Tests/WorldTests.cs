using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

public class WorldTests : Host
{
    // Levels asked for additively, in order; the host's builder answers each by creating its root.
    readonly List<string> loaded = new List<string>();

    public WorldTests()
    {
        var level0 = Application.LevelBuilder;
        Application.LevelBuilder = level =>
        {
            if (level == "0") level0(level);
            else { loaded.Add(level); new GameObject(level); }
        };
    }

    static AreaTrigger Area(string name, float z, float size)
    {
        var go = Level0.Obj(name, null, 0, 0, z);
        Level0.Box(go, size, 10, size, true);
        return go.AddComponent<AreaTrigger>();
    }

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
        Level0.Obj("Loading").AddComponent<LowLoadingThread>();
        Streamer();
        var player = Body("Ship", "Player");
        Frames(1);
        Assert.Equal(ThreadPriority.Low, Application.backgroundLoadingPriority);

        MoveTo(player, 100);
        Assert.Equal(new[] { "Town" }, loaded);
        Assert.NotNull(GameObject.Find("Town"));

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
        MoveTo(crate, 100);
        Assert.Empty(loaded);

        // Leaving the Remove area with nothing loaded removes nothing.
        var town = new GameObject("Town");
        MoveTo(player, 130);
        MoveTo(player, 200);
        Assert.NotNull(GameObject.Find("Town"));
        Object.Destroy(town);

        // Going in and out of the Load area while staying in the Remove area loads once.
        MoveTo(player, 100);
        MoveTo(player, 130);
        MoveTo(player, 100);
        Assert.Equal(new[] { "Town" }, loaded);
        Assert.True(streamer.Loaded);

        MoveTo(player, 200);
        MoveTo(player, 100);
        Assert.Equal(new[] { "Town", "Town" }, loaded);
    }

    static void NewGame()
    {
        PlayerPrefs.SetString("Quest0", "Comp");
        Application.LoadLevel(0);
        Frames(3);
    }

    // The closing cutscene restored from the save; its Animator sits on the same object, so the
    // clip's events LoadSP and LoadEt reach EndSequence.
    [Fact]
    public void TheEndCutscenesEventsStreamSanPedroAndEtempkiInForTheirTimes()
    {
        PlayerPrefs.SetString("Quest0", "Comp");
        PlayerPrefs.SetString("QuestEnd", "Active");
        Application.LoadLevel(0);
        var end = Find<SaveLoad>("PlayerSave").QuestEnd;
        var sequence = end.GetComponent<EndSequence>();
        sequence.Fader = Level0.GuiTex("Fader", end.transform, 0.5f, 0.5f);
        sequence.Fader.color = new Color(0, 0, 0, 0);
        sequence.anim = end.AddComponent<Animator>();
        sequence.AnimCam = Level0.Obj("AnimCam", end.transform).AddComponent<Camera>();
        end.AddComponent<AudioSource>();
        Until(() => GameObject.Find("QuestEnd(Clone)")?.GetComponent<Animator>().Triggers.Count > 0);
        var clip = GameObject.Find("QuestEnd(Clone)");
        var cavern = Find<CavernTransition>("Cavern");
        Assert.Equal(0f, cavern.Cover.material.GetFloat("_Alpha"));
        Assert.Equal(2f, cavern.River.material.GetFloat("_Alpha"));

        clip.SendMessage("LoadSP");
        Frames(50);
        clip.SendMessage("LoadEt");
        Frames(545);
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
        Player.transform.position = cavern.transform.position + new Vector3(0, 2.1f, 0);
        Until(() => cavern.Blackout.material.color.a >= 1f);
        Frames(1);
        Assert.False(cavern.River.enabled);
        Assert.True(cavern.Cover.material.GetFloat("_Alpha") > 0.7f);
        Assert.True(cavern.River.material.GetFloat("_Alpha") > 20f);

        Player.transform.position = new Vector3(0, 2.1f, 0);
        Frames(2);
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
        Until(() => cavern.Player != null && cavern.Player != ship);
        Until(() => cavern.Blackout.material.color.a <= 0f);
        Assert.True(cavern.River.enabled);
        Assert.True(Vector3.Distance(Player.transform.position, cavern.transform.position) > 100);
    }
}
