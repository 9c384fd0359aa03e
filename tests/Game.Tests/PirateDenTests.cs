/*
 * Tests pirate dens in a sea scene built by DenScene: entering a den spawns its forts, and sinking
 * all three counts and saves the capture. The tests also cover skipping dens that are already
 * taken, spawning enemies only once, and a tutorial area that shows its message once. Progress is
 * read from PlayerPrefs keys PirateDenN and PirateDenCount and from the ticker text. SailTo moves
 * the player and runs two frames so the trigger callbacks have fired before the asserts.
 */
using UnityEngine;
using Xunit;

public class PirateDenTests : SeaHost
{
    /// <summary>
    /// Dens lie along x at -300 and -600, at z -100, with y 2.1 matching the ship's height on the
    /// water.
    /// </summary>
    static Vector3 DenPos(int n) => new Vector3(-300 * n, 2.1f, -100);

    // Dens 1 and 2, each a 60-unit trigger holding its Enemies prefab: three forts (scouts, Health 1)
    // to port, starboard and ahead of its centre, the flag up at 4.8, the loot spawner and the
    // loot. A tutorial area with its message lies between them.
    static void DenScene()
    {
        for (int n = 1; n <= 2; n++)
        {
            var den = Level0.Obj("PirateDen" + n, null, DenPos(n).x, DenPos(n).y, DenPos(n).z);
            Level0.Box(den, 60, 10, 60, true);
            var script = den.AddComponent<PirateDen>();
            script.DenNum = n.ToString();
            var enemies = Level0.Prefab("PirateDenEnemies");
            enemies.tag = "DenEnemies";
            var e = enemies.AddComponent<PirateDenEnemies>();
            e.DenNum = script.DenNum;
            // The three forts share one enemy cannonball.
            var ball = EnemyBall(1);
            e.Fort1 = Warship<EnemyShipScout, ScoutHull>(new Vector3(-12, 0, 0), 0, 1, ball, "Fort1").gameObject;
            e.Fort2 = Warship<EnemyShipScout, ScoutHull>(new Vector3(12, 0, 0), 0, 1, ball, "Fort2").gameObject;
            // Fort3 is turned 90° so that it faces across the den's centre.
            e.Fort3 = Warship<EnemyShipScout, ScoutHull>(new Vector3(0, 0, 16), 90, 1, ball, "Fort3").gameObject;
            foreach (var fort in new[] { e.Fort1, e.Fort2, e.Fort3 }) fort.transform.parent = enemies.transform;
            e.FlagPos = Level0.Obj("FlagPos", enemies.transform, 5, 0, 5).transform;
            e.Flag = Level0.Obj("Flag", e.FlagPos, 0, 4.8f, 0);
            // The flag starts black; capturing the den turns it white.
            Level0.Rend(e.Flag).sharedMaterial.color = Color.black;
            e.LootSpwaner = Level0.Obj("LootSpawner", enemies.transform, 0, 0, 6).transform;
            e.Loot = Level0.Prefab("Loot");
            e.Loot.tag = "Loot";
            script.Enemies = enemies;
        }
        var tutorial = Level0.Obj("DenTutorial", null, -450, 2.1f, -100);
        Level0.Box(tutorial, 20, 10, 20, true);
        var t = tutorial.AddComponent<PirateDenTutorial>();
        t.Cam = Find<ShipCamera>("CameraPivot");
        t.Message = Level0.MessageBox<Message>("DenMsg", null);
    }

    /// <summary>
    /// Two frames give the trigger time to see the ship enter or leave after the move.
    /// </summary>
    static void SailTo(Vector3 p)
    {
        Player.transform.position = p;
        Frames(2);
    }

    [Fact]
    public void SinkingTheThreeFortsTakesTheDenAndSavesIt()
    {
        PlayerPrefs.SetInt("PirateDenCount", 1);
        LoadSea(DenScene);
        SailTo(DenPos(2));
        // The enemies prefab is placed at the den's centre.
        var den = GameObject.FindWithTag("DenEnemies").GetComponent<PirateDenEnemies>();
        Assert.Equal(DenPos(2), den.transform.position);

        // One shot from each gun is enough to sink forts with Health 1.
        foreach (var gun in new[] { "FireLeft", "FireRight", "FireForward" }) Tap(Find<GUITexture>(gun));
        Until(() => den.Fort1 == null && den.Fort2 == null && den.Fort3 == null, 200);
        Until(() => PlayerPrefs.GetInt("PirateDen2") == 1, 400);
        // Starting from a count of 1, one capture gives 2, and the ticker shows "2/5".
        Assert.Equal(2, PlayerPrefs.GetInt("PirateDenCount"));
        Assert.Equal("Pirate Den\nDestroyed...\n     2/5", Find<GUIText>("Ticker").text);
        Assert.True(Find<MusicMan>("Music").Drums.isPlaying);
        // The flag stays at its 4.8 height, give or take 0.1.
        Assert.InRange(den.Flag.transform.localPosition.y, 4.8f, 4.9f);
        Assert.Equal(Color.white, den.Flag.GetComponent<Renderer>().sharedMaterial.color);
        var loot = GameObject.FindWithTag("Loot");
        // Loot appears at the spawner point.
        Assert.Equal(den.LootSpwaner.position, loot.transform.position);
        NoErrors();
    }

    [Fact]
    public void TwoDensTakenAtOnceBothCount()
    {
        PlayerPrefs.SetInt("PirateDenCount", 1);
        LoadSea(DenScene);
        SailTo(DenPos(1)); // its forts open fire and, across the ship, sink one another
        SailTo(DenPos(2));
        foreach (var gun in new[] { "FireLeft", "FireRight", "FireForward" }) Tap(Find<GUITexture>(gun));
        // Starting from a count of 1, both dens count once each, which gives 3.
        Until(() => PlayerPrefs.GetInt("PirateDen1") == 1 && PlayerPrefs.GetInt("PirateDen2") == 1, 600);
        Assert.Equal(3, PlayerPrefs.GetInt("PirateDenCount"));
    }

    [Fact]
    public void ADenAlreadyTakenIsRemovedAndAnotherSpawnsItsEnemiesOnlyOnce()
    {
        PlayerPrefs.SetInt("PirateDen1", 1);
        LoadSea(DenScene);
        // A den already marked as taken is removed when the scene loads.
        Assert.Null(GameObject.Find("PirateDen1"));

        // The ship's box and hull enter together, and it sails out and back in: one set of enemies.
        SailTo(DenPos(2));
        // Moving 100 units away takes the ship clear of the 60-unit box, which reaches 30 units
        // from the centre.
        SailTo(DenPos(2) + new Vector3(0, 0, 100));
        SailTo(DenPos(2));
        // Only one set of enemies exists after both entries.
        Assert.Single(GameObject.FindGameObjectsWithTag("DenEnemies"));
        Assert.Equal(0, PlayerPrefs.GetInt("PirateDen2"));
        NoErrors();
    }

    [Fact]
    public void TheDenTutorialShowsItsMessageOnTheFirstEntryOnly()
    {
        LoadSea(DenScene);
        var cam = Find<ShipCamera>("CameraPivot");
        var msg = Find<Message>("DenMsg");
        // Entering the tutorial area points the camera at it and opens its message.
        SailTo(new Vector3(-450, 2.1f, -100));
        Assert.Equal("DenTutorial", cam.target.name);
        Assert.Equal("MessageOpen", msg.animation.LastPlayed);

        msg.Button.enabled = true; // the open clip
        Tap(msg.Button);
        Frames(2);
        // After Okay is pressed the area becomes active and the camera goes back to the player.
        Assert.True(Find<PirateDenTutorial>("DenTutorial").Active);
        Assert.Equal(Player.transform, cam.target);
        Assert.Equal("MessageClose", msg.animation.LastPlayed);

        // Moving 100 units away leaves the 20-unit box; coming back does not reopen the message.
        SailTo(new Vector3(-450, 2.1f, 0));
        SailTo(new Vector3(-450, 2.1f, -100));
        Assert.Equal("MessageClose", msg.animation.LastPlayed);
        Assert.Equal(Player.transform, cam.target);
        NoErrors();
    }
}
