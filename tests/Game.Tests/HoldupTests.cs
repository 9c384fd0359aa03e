/*
 * Tests the hold-up encounter at sea in a scene built by HoldupScene. Four trigger areas report to
 * one HoldupSpawner, which places one of three hold-up prefabs (two bandit ships and a speech
 * bubble), and a dialog offers Pay or Fight. Each test moves the player into an area with Enter
 * and answers the dialog with Choose. It then checks the coins, the joystick, the removal of the
 * hold-up and the saved keys "CurrentHoldup" and "HoldupSpawnerN". PlayerPrefs written before
 * LoadSea or Application.LoadLevel are what the loaded scene reads as the save, so Saved and any
 * SetInt must come first.
 */
using UnityEngine;
using Xunit;

public class HoldupTests : SeaHost
{
    const string Exit = "Exit has no receiver"; // AreaTriggerV2 sends "AreaNExit", which nothing receives

    /// <summary>
    /// Area centres lie 300 apart along x at one height and one z: area 2 is at (600, 2.1, -400)
    /// and area 4 at (1200, 2.1, -400).
    /// </summary>
    static Vector3 AreaPos(int n) => new Vector3(300 * n, 2.1f, -400);

    // "HoldUps" with its four areas and three hold-up prefabs, and "HoldupDialog" with its buttons
    // (enabled by its open clip).
    static void HoldupScene()
    {
        var spawner = Level0.Obj("HoldUps").AddComponent<HoldupSpawner>();
        var pos = new Transform[4];
        for (int n = 1; n <= 4; n++)
        {
            var area = Level0.Obj("HoldupArea" + n, null, AreaPos(n).x, AreaPos(n).y, AreaPos(n).z);
            Level0.Box(area, 30, 10, 30, true);
            // The trigger reports to the spawner with its Id set to the area number as text, so
            // area 3 reports "3".
            var trigger = area.AddComponent<AreaTriggerV2>();
            trigger.Receiver = spawner.gameObject;
            trigger.Id = n.ToString();
            // The position marker is a child at the area's origin, which is why a spawned hold-up
            // sits exactly on AreaPos(n).
            pos[n - 1] = Level0.Obj("Area" + n + "Pos", area.transform).transform;
        }
        spawner.Area1Pos = pos[0]; spawner.Area2Pos = pos[1]; spawner.Area3Pos = pos[2]; spawner.Area4Pos = pos[3];
        // Holdup(0) to Holdup(2) make the prefabs Holdup1 to Holdup3, and the saved progress picks
        // among them: a "CurrentHoldup" of 2 gives Holdup3.
        spawner.Holdup1 = Holdup(0);
        spawner.Holdup2 = Holdup(1);
        spawner.Holdup3 = Holdup(2);
        var dialog = Level0.Obj("HoldupDialog");
        dialog.AddComponent<Animation>();
        var d = dialog.AddComponent<HoldupDialog>();
        d.PayButton = Level0.GuiTex("Pay", dialog.transform, 0.4f, 0.3f);
        d.FightButton = Level0.GuiTex("Fight", dialog.transform, 0.6f, 0.3f);
        d.PayButton.enabled = d.FightButton.enabled = false;
    }

    // Two bandits 45 units either side, facing in, Health 12 and AttackHealth 8, each the other's
    // Ally, leaving by a waypoint 40 ahead; the speech bubble.
    static GameObject Holdup(int num)
    {
        var root = Level0.Prefab("Holdup" + (num + 1));
        // Enter finds a spawned hold-up by this tag, and the clone of this prefab is named
        // "HoldupN(Clone)".
        root.tag = "Holdup";
        var holdup = root.AddComponent<HoldUp>();
        // HoldupNum counts from zero while the prefab name counts from one: num 0 is "Holdup1".
        holdup.HoldupNum = num;
        var ball = EnemyBall(1);
        var b1 = Warship<EnemyShipBandit, BanditHull>(new Vector3(-45, 0, 0), 90, 12, ball, "Bandit1");
        var b2 = Warship<EnemyShipBandit, BanditHull>(new Vector3(45, 0, 0), -90, 12, ball, "Bandit2");
        foreach (var b in new[] { b1, b2 })
        {
            b.transform.parent = root.transform;
            b.AttackHealth = 8;
            // Each bandit gets its own "Exit" waypoint object, and both sit at local z 40 under
            // the root.
            b.Waypoint1 = Level0.Obj("Exit", root.transform, 0, 0, 40).transform;
        }
        b1.Ally = b2;
        b2.Ally = b1;
        holdup.Bandit1 = b1;
        holdup.Bandit2 = b2;
        holdup.BanditTrans = b1.transform;
        var speech = Level0.Obj("Speech", root.transform);
        speech.AddComponent<Animation>();
        holdup.HoldupSpeech = speech.AddComponent<SpeechBubble>();
        return root;
    }

    // A game saved at the first lighthouse with this ship's health and the purse.
    static void Saved(int health, int coins)
    {
        PlayerPrefs.SetInt("Location", 1);
        PlayerPrefs.SetInt("Health", health);
        PlayerPrefs.SetInt("Ammo", 100);
        PlayerPrefs.SetInt("Coins", coins);
    }

    static HoldUp Enter(int area)
    {
        Player.transform.position = AreaPos(area);
        // Two frames let the area's trigger report the contact and the spawner place its hold-up.
        // FindWithTag then gives null when nothing spawned, and the tests use that to assert an
        // area stays empty.
        Frames(2);
        return GameObject.FindWithTag("Holdup")?.GetComponent<HoldUp>();
    }

    // Waits for the dialog's open clip, which enables its buttons, and taps one.
    static void Choose(System.Func<HoldupDialog, GUITexture> button)
    {
        var dialog = Find<HoldupDialog>("HoldupDialog");
        // Waits up to 700 frames for the open clip. Both buttons are switched on together before
        // the tap and off again after the close clip, which must follow within 5 frames, so every
        // Choose starts from the same state.
        Until(() => dialog.animation.LastPlayed == "HoldupDialogOpen", 700);
        dialog.PayButton.enabled = dialog.FightButton.enabled = true;
        Tap(button(dialog));
        Until(() => dialog.animation.LastPlayed == "HoldupDialogClose", 5);
        dialog.PayButton.enabled = dialog.FightButton.enabled = false;
    }

    [Fact]
    public void FightingOffBothBanditsSavesTheHoldupAsBeaten()
    {
        LoadSea(HoldupScene);
        var holdup = Enter(1);
        Assert.Equal("Holdup1(Clone)", holdup.name);
        Assert.Equal(AreaPos(1), holdup.transform.position);

        Choose(d => d.FightButton);
        Assert.True(holdup.Bandit1.Attacking && holdup.Bandit2.Attacking);
        // The player fires both broadsides each second until both bandits are sunk.
        for (int i = 0; holdup.Bandit1 != null || holdup.Bandit2 != null; i++)
        {
            Assert.True(i < 600, "the bandits are still afloat");
            // Both broadsides are tapped on frames 0, 55, 110 and so on until both bandits are
            // gone.
            if (i % 55 == 0) { Tap(Find<GUITexture>("FireLeft")); Tap(Find<GUITexture>("FireRight")); }
            Frames(1);
        }
        // Beating a hold-up raises "CurrentHoldup" from 0 to 1 and marks area 1 with
        // "HoldupSpawner1" set to 1.
        Until(() => PlayerPrefs.GetInt("CurrentHoldup") == 1, 5);
        Assert.Equal(1, PlayerPrefs.GetInt("HoldupSpawner1"));
        Assert.True(Find<FloatingJoystick>("Joystick").enabled);
        Until(() => holdup == null, 500);
        Assert.Equal("Background", Find<MusicMan>("Music").CurrentMusic);
        NoErrors(Exit);
    }

    [Fact]
    public void PayingCosts400OrAllThatIsLeftAndTheSameHoldupComesBackElsewhere()
    {
        Saved(50, 500);
        LoadSea(HoldupScene);
        var shop = Find<Shop>("Shop");
        var holdup = Enter(2);
        Choose(d => d.PayButton);
        Assert.False(Find<FloatingJoystick>("Joystick").enabled);
        // Paying takes 400, so the save's 500 becomes 100.
        Until(() => shop.Coins != 500, 60);
        Assert.Equal(100, shop.Coins);

        // The bandits sail off to their waypoint and are gone before the hold-up ends.
        Until(() => holdup.Bandit1 == null && holdup.Bandit2 == null, 600);
        Assert.True(holdup != null);
        Until(() => holdup == null, 700);
        Assert.True(Find<FloatingJoystick>("Joystick").enabled);
        // Paying saves nothing: the progress stays 0 and area 2 is not marked.
        Assert.Equal(0, PlayerPrefs.GetInt("CurrentHoldup"));
        Assert.Equal(0, PlayerPrefs.GetInt("HoldupSpawner2"));

        // Area 2 again this session: nothing. Area 3: the first hold-up again, paid with all 100.
        Assert.Null(Enter(2));
        // With progress still 0, area 3 brings Holdup1 again. 100 is less than 400, so paying
        // takes all 100 and leaves 0.
        holdup = Enter(3);
        Assert.Equal("Holdup1(Clone)", holdup.name);
        Choose(d => d.PayButton);
        Until(() => shop.Coins == 0, 60);
        NoErrors(Exit);
    }

    [Fact]
    public void TheSpawnerFollowsTheSavedProgressAndSpawnsOncePerAreaEachSession()
    {
        // All three beaten: nothing comes.
        PlayerPrefs.SetInt("CurrentHoldup", 3);
        LoadSea(HoldupScene);
        Assert.Null(Enter(1));
        // Spawned1 is set on entering area 1 even though no hold-up came.
        Assert.True(Find<HoldupSpawner>("HoldUps").Spawned1);

        // Next session, two beaten and area 3 cleared: nothing there; area 4 gets the third, once.
        PlayerPrefs.SetInt("CurrentHoldup", 2);
        PlayerPrefs.SetInt("HoldupSpawner3", 1);
        Application.LoadLevel(0);
        Frames(3);
        Assert.Null(Enter(3));
        var holdup = Enter(4);
        // Progress 2 selects the third prefab, placed at area 4's centre.
        Assert.Equal("Holdup3(Clone)", holdup.name);
        Assert.Equal(AreaPos(4), holdup.transform.position);
        Assert.Equal("HoldupSpawner4", Find<HoldupSpawner>("HoldUps").CurrentSpawner);
        // The player leaves for a point 100 past area 2's centre in z, outside every area's box,
        // and then enters area 4 again; still only one hold-up exists.
        Player.transform.position = AreaPos(2) + new Vector3(0, 0, 100);
        Frames(2);
        Enter(4);
        Assert.Single(GameObject.FindGameObjectsWithTag("Holdup"));
        NoErrors(Exit);
    }

    [Fact]
    public void ThePlayersDeathEndsTheHoldupUnsavedAndItCanComeAgain()
    {
        Saved(1, 0);
        LoadSea(HoldupScene);
        var holdup = Enter(1);
        var spawner = Find<HoldupSpawner>("HoldUps");
        var ship = Player.GetComponent<ShipControl>();
        Choose(d => d.FightButton);

        Until(() => ship.Dying, 200);
        Until(() => holdup == null, 600);
        // A lost fight leaves Spawned1 false and both keys at 0, so entering area 1 again spawns
        // Holdup1 anew.
        Assert.False(spawner.Spawned1);
        Assert.Equal(0, PlayerPrefs.GetInt("CurrentHoldup"));
        Assert.Equal(0, PlayerPrefs.GetInt("HoldupSpawner1"));
        Assert.Equal("Holdup1(Clone)", Enter(1).name);
        NoErrors(Exit);
    }
}
