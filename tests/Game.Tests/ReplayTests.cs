using UnityEngine;
using Xunit;

public class ReplayTests : ReplayHost
{
    // ---- the replay prefabs, as their editor data holds them ----

    // Ramirez's destroyer, named for EnemyAreaTrigger, and the trigger it flees to: it patrols
    // south of its place and escapes north.
    static (RamirezDestroyer, EnemyAreaTrigger) Ramirez(GameObject q, float x, float z)
    {
        var escape = Area<EnemyAreaTrigger>(q, "EscapeTrigger", x, z + 25);
        var ship = Ship<RamirezDestroyer>(q, "EnemyShip", x, z, 11, Point(q, "Patrol", x, z - 30));
        ship.Waypoint1 = escape.transform;
        ship.currentWaypoint = 2;
        Hull<RamirezHull>(ship);
        return (ship, escape);
    }

    static GameObject Quest3Prefab()
    {
        var q = Level0.Prefab("Quest3Replay");
        var r = q.AddComponent<Quest3Replay>();
        r.CatanTrigger = Area<AreaTrigger>(q, "CatanTrigger", -187, -208);
        r.RamirezTrigger = Area<AreaTrigger>(q, "RamirezTrigger", -278, -118);
        (r.Ramirez, r.EscapeTrigger) = Ramirez(q, -300, -80);
        r.DefendSpeech = Anim(q, "DefendSpeech");
        r.RamirezSpeech = Anim(q, "RamirezSpeech");
        r.DamnSpeech = Anim(q, "DamnSpeech");
        r.EscapeSpeech = Anim(q, "EscapeSpeech");
        r.EscapeBubble = Bubble(q, "EscapeBubble");
        r.QuestCompTrigger = Marker(q, "QuestCompTrigger", -200, -240);
        r.CompleteTrigger = r.QuestCompTrigger.transform;
        r.QuestCompMsg = Msg(q, "QuestCompMsg");
        return q;
    }

    static GameObject Quest4Prefab()
    {
        var q = Level0.Prefab("Quest4Replay");
        var r = q.AddComponent<Quest4Replay>();
        r.StartTrigger = Area<AreaTrigger>(q, "StartTrigger", 250, -290);
        r.EventTrigger = Area<AreaTrigger>(q, "EventTrigger", 470, -318);
        r.WhyAttackSpeech = Bubble(q, "WhyAttackSpeech");
        r.InvestigateSpeech = Bubble(q, "InvestigateSpeech");
        r.LastShip = Ship<AztecFrigate>(q, "AztecFrigate", 470, -290, 1);
        Hull<AztecFrigateHull>(r.LastShip);
        r.QuestCompTrigger = Marker(q, "QuestCompTrigger", 300, -250);
        r.QuestCompMsg = Msg(q, "QuestCompMsg");
        return q;
    }

    static GameObject Quest5Prefab()
    {
        var q = Level0.Prefab("Quest5Replay");
        var r = q.AddComponent<Quest5Replay>();
        r.QuestTrigger = Marker(q, "QuestTrigger", 547, -144);
        var boss = r.Kraken = Point(q, "KrakenBoss", 547, -110).gameObject.AddComponent<KrakenBoss>();
        boss.gameObject.AddComponent<AudioSource>();
        boss.Kraken = Anim(q, "Kraken").gameObject.AddComponent<Kraken>();
        boss.Kraken.gameObject.AddComponent<AudioSource>();
        boss.Tenticle1 = Anim(q, "Tenticle1").gameObject.AddComponent<Tenticle>();
        boss.Tenticle2 = Anim(q, "Tenticle2").gameObject.AddComponent<Tenticle>();
        boss.Tenticle3 = Anim(q, "Tenticle3").gameObject.AddComponent<Tenticle>();
        boss.Tenticle4 = Anim(q, "Tenticle4").gameObject.AddComponent<Tenticle>();
        boss.KrakenCol = Area<KrakenCollision>(q, "KrakenCol", 547, -110);
        boss.KrakenPos = boss.KrakenCol.transform;
        boss.CamAnim = Point(q, "CamAnim", 530, -140, 20);
        boss.QuestMsg = Msg(q, "KrakenMsg");
        r.FinPos = Point(q, "FinPos", 600, -120);
        r.QuestCompTrigger = Marker(q, "QuestCompTrigger", 600, -120);
        r.QuestCompMsg = Msg(q, "QuestCompMsg");
        return q;
    }

    static GameObject Quest6Prefab()
    {
        var q = Level0.Prefab("Quest6Replay");
        var r = q.AddComponent<Quest6Replay>();
        r.StartTrigger = Area<AreaTrigger>(q, "StartTrigger", -334, 88);
        r.RamirezTrigger = Area<AreaTrigger>(q, "RamirezTrigger", -337, 291);
        (r.Ramirez, r.EscapeTrigger) = Ramirez(q, -360, 320);
        r.RamirezSpeech = Anim(q, "RamirezSpeech");
        r.DamnSpeech = Anim(q, "DamnSpeech");
        r.EscapeSpeech = Anim(q, "EscapeSpeech");
        r.EscapeBubble = Bubble(q, "EscapeBubble");
        r.QuestCompTrigger = Marker(q, "QuestCompTrigger", -300, 120);
        r.CompleteTrigger = r.QuestCompTrigger.transform;
        r.QuestCompMsg = Msg(q, "QuestCompMsg");
        return q;
    }

    // The Leviathan faces away from the player's approach; its fireballs fly 3 units over a hull.
    static GameObject Quest7Prefab()
    {
        var q = Level0.Prefab("Quest7Replay");
        var r = q.AddComponent<Quest7Replay>();
        r.BlackTrigger = Area<AreaTrigger>(q, "BlackTrigger", -50, 310);
        r.LeviathanTrigger = Area<AreaTrigger>(q, "LeviathanTrigger", -11, 441);
        r.CreatureSpeech = Anim(q, "CreatureSpeech");
        var body = Anim(q, "Leviathan");
        body.transform.position = new Vector3(-28, 2.1f, 420);
        body.AddClip("Attack", 2);
        body.AddClip("Idle", 1);
        body.gameObject.AddComponent<AudioSource>();
        Level0.Box(body.gameObject, 6, 6, 10, false);
        var l = r.Leviathan = body.gameObject.AddComponent<Leviathan>();
        l.SurfaceSplash = body.gameObject.AddComponent<ParticleEmitter>();
        l.FireBreath = body.gameObject.AddComponent<ParticleSystem>();
        l.Col = Level0.Box(Level0.Obj("Col", body.transform), 7, 6, 11, true).gameObject.AddComponent<HullCollision>();
        l.Mouth = Level0.Obj("Mouth", body.transform, 0, 3, 5).transform;
        l.FireBall = Level0.Effect<FireBall>("FireBall");
        Level0.Sphere(l.FireBall, 0.5f, true);
        l.Explosion = Level0.Prefab("Explosion");
        r.TreasureLoc = Point(q, "TreasureLoc", -40, 330);
        r.QuestTreasure = Level0.Prefab("QuestTreasure");
        r.QuestCompTrigger = Marker(q, "QuestCompTrigger", -60, 295);
        r.QuestCompMsg = Msg(q, "QuestCompMsg");
        return q;
    }

    // Quest7's own icon: none of the scripts looks it up by name.
    static QuestIcon LeviathanIcon()
    {
        var icon = Level0.Icon("QuestIconLeviathan", "Quest7", 0.9f, Find<WorldMap>("WorldMap"));
        Frames(1);
        return icon;
    }

    // ---- J35: launching a replay from its icon ----

    [Fact]
    public void OkayOnATappedIconStartsOneCopyOfItsReplayAndReturnsToTheWorld()
    {
        LoadGame("Quest3", "Comp1");
        var icon = Find<QuestIcon>("QuestIconCatan");
        var world = Find<WorldMap>("WorldMap");
        icon.ReplayQuest = Quest3Prefab();
        Tap(Find<GUITexture>("MapButton"));
        Assert.True(world.MapMode);
        Press(icon.guiTexture);
        Assert.Equal("DialogOpen", icon.Dialog.LastPlayed);
        Tap(icon.Okay);
        Frames(1);

        var first = GameObject.Find("Quest3Replay(Clone)");
        Assert.True(first != null);
        Assert.Equal("DialogClose", icon.Dialog.LastPlayed);
        Assert.False(world.MapMode);
        Assert.True(Find<FloatingJoystick>("Joystick").enabled);
        Assert.Equal(Player.transform, Find<ShipCamera>("CameraPivot").target);

        var second = Launch<Quest3Replay>(icon, icon.ReplayQuest);
        Assert.True(first == null);
        Assert.True(second != null);
    }

    [Fact]
    public void TheDialogNeedsATapBeganAndEndedOnABronzeOrSilverIconOnTheMapAndCancelClosesIt()
    {
        PlayerPrefs.SetString("Quest4", "Comp3");
        PlayerPrefs.SetString("Quest9", "Comp");
        LoadGame("Quest3", "Comp2");
        var catan = Find<QuestIcon>("QuestIconCatan");
        catan.ReplayQuest = Quest3Prefab();
        Press(catan.guiTexture);
        Assert.Null(catan.Dialog.LastPlayed);

        Tap(Find<GUITexture>("MapButton"));
        Vector2 p = Level0.ScreenPoint(catan.guiTexture);
        Touch(p.x + 200, p.y, TouchPhase.Began);
        Frames(1);
        Touch(p.x, p.y, TouchPhase.Ended);
        Frames(1);
        Input.SetTouches();
        Assert.Null(catan.Dialog.LastPlayed);
        foreach (var name in new[] { "QuestIconTikenharu", "QuestIconBattle" })
        {
            var icon = Find<QuestIcon>(name);
            icon.ReplayQuest = catan.ReplayQuest;
            Press(icon.guiTexture);
            Tap(icon.Okay);
            Assert.Null(icon.Dialog.LastPlayed);
        }

        Press(catan.guiTexture);
        Assert.Equal("DialogOpen", catan.Dialog.LastPlayed);
        Tap(catan.Cancel);
        Assert.Equal("DialogClose", catan.Dialog.LastPlayed);
        Assert.True(Find<WorldMap>("WorldMap").MapMode);
        Assert.Null(GameObject.Find("Quest3Replay(Clone)"));
    }

    // ---- each replay ----

    [Fact]
    public void Quest3ReplayFightsRamirezAgainAndRaisesBronzeToSilverWith500Coins()
    {
        LoadGame("Quest3", "Comp1");
        var icon = Find<QuestIcon>("QuestIconCatan");
        var r = Launch<Quest3Replay>(icon, Quest3Prefab());
        Assert.Equal(new Vector3(-150, 2.1f, -240), Player.transform.position);
        Assert.True(Map.ChallengeActive);
        Assert.Equal(new Vector3(-278, 11, -118), Map.Challenge);

        Enter(r.CatanTrigger, () => Played(r.DefendSpeech));
        Assert.Equal("Battle", Find<MusicMan>("Music").CurrentMusic);
        Enter(r.RamirezTrigger, () => Played(r.RamirezSpeech));
        Fire(r.Ramirez);
        Until(() => Played(r.DamnSpeech));
        Assert.True(r.Ramirez.escape);
        Until(() => Played(r.EscapeSpeech));
        Enter(r.QuestCompTrigger, () => Played(r.QuestCompMsg, "QuestMessageOpen"));
        Confirm(r.QuestCompMsg);

        AssertMedal(r, "Quest3", icon);
        Assert.Equal(500, Find<Shop>("Shop").Coins);
        Assert.Contains("int\tCoins\t500", SavedFile);
        Assert.Equal("", PlayerPrefs.GetString("Quest4"));
    }
    [Fact]
    public void Quest4ReplaySinksTheAztecFrigateAgainAndRaisesSilverToGold()
    {
        LoadGame("Quest4", "Comp2");
        var icon = Find<QuestIcon>("QuestIconTikenharu");
        var r = Launch<Quest4Replay>(icon, Quest4Prefab());
        Assert.Equal(new Vector3(244, 2.1f, -242), Player.transform.position);
        Assert.Equal(new Vector3(250, 11, -290), Map.Challenge);

        Enter(r.StartTrigger, () => Map.Challenge == new Vector3(470, 11, -318));
        Enter(r.EventTrigger, () => Played(r.WhyAttackSpeech));
        Fire(r.LastShip);
        var gate = Find<Gate>("TikenharuGate");
        Enter(r.QuestCompTrigger, () => gate.Opened);
        Confirm(r.QuestCompMsg);

        AssertMedal(r, "Quest4", icon, "Comp3");
        Assert.Equal(0, Find<Shop>("Shop").Coins);
    }

    [Fact]
    public void Quest5ReplayBeatsTheKrakenAgainAndRaisesBronzeToSilverWith500Coins()
    {
        LoadGame("Quest5", "Comp1");
        var icon = Find<QuestIcon>("QuestIconKraken");
        var r = Launch<Quest5Replay>(icon, Quest5Prefab());
        Assert.Equal(new Vector3(530, 2.1f, -300), Player.transform.position);
        Assert.Equal(new Vector3(547, 11, -144), Map.Challenge);

        var boss = r.Kraken;
        Enter(r.QuestTrigger, () => Played(boss.Kraken, "Encounter"));
        Confirm(boss.QuestMsg);
        foreach (var phase in new[] { "Attack1", "Attack2", "Attack3" })
        {
            Until(() => boss.Phase == phase);
            Fire(boss.KrakenCol);
        }
        Until(() => Map.Challenge == new Vector3(600, 11, -120));
        Assert.True(boss.Defeat);
        Enter(r.QuestCompTrigger, () => Played(r.QuestCompMsg, "QuestMessageOpen"));
        Confirm(r.QuestCompMsg);

        AssertMedal(r, "Quest5", icon);
        Assert.Contains("int\tCoins\t500", SavedFile);
    }

    [Fact]
    public void Quest6ReplayFightsRamirezAtTerasiaAgainAndRaisesBronzeToSilverWith500Coins()
    {
        LoadGame("Quest6", "Comp1");
        var icon = Find<QuestIcon>("QuestIconTerasia");
        var r = Launch<Quest6Replay>(icon, Quest6Prefab());
        Assert.Equal(new Vector3(-305, 2.1f, 70), Player.transform.position);
        Assert.Equal(new Vector3(-334, 11, 88), Map.Challenge);

        Enter(r.StartTrigger, () => Map.Challenge == new Vector3(-337, 11, 291));
        Enter(r.RamirezTrigger, () => Played(r.RamirezSpeech));
        Fire(r.Ramirez);
        Until(() => Played(r.EscapeSpeech));
        Enter(r.QuestCompTrigger, () => Played(r.QuestCompMsg, "QuestMessageOpen"));
        Confirm(r.QuestCompMsg);

        AssertMedal(r, "Quest6", icon);
        Assert.Contains("int\tCoins\t500", SavedFile);
    }

    [Fact]
    public void Quest7ReplayBeatsTheLeviathanAgainAndShowsItsMedalsOnTheKrakenIcon()
    {
        LoadGame("Quest7", "Comp1");
        var leviathanIcon = LeviathanIcon();
        var r = Launch<Quest7Replay>(leviathanIcon, Quest7Prefab());
        Assert.Equal(new Vector3(-81, 2.1f, 300), Player.transform.position);
        Assert.Equal(new Vector3(-50, 11, 310), Map.Challenge);

        Enter(r.BlackTrigger, () => Map.Challenge == new Vector3(-11, 11, 441));
        var l = r.Leviathan;
        Enter(r.LeviathanTrigger, () => l.Phase == "Attack");
        for (int hit = 0; hit < 3; hit++)
        {
            Until(() => l.Phase == "Attack");
            Fire(l.Col);
            Until(() => l.Phase != "Attack");
        }
        Until(() => Map.Challenge == new Vector3(-50, 11, 310));
        Assert.True(l.Defeat);
        var loc = r.TreasureLoc.position;
        Enter(r.QuestCompTrigger, () => Played(r.QuestCompMsg, "QuestMessageOpen"));
        Assert.Equal(loc, GameObject.Find("QuestTreasure(Clone)").transform.position);
        Confirm(r.QuestCompMsg);

        var kraken = Find<QuestIcon>("QuestIconKraken");
        AssertMedal(r, "Quest7", kraken);
        Assert.Equal(0.3f, kraken.Bstar.localScale.x, 3);
        Assert.Equal(0f, leviathanIcon.Sstar.localScale.x);
        Assert.Contains("int\tCoins\t500", SavedFile);
    }

    [Fact]
    public void AReplayEndsWithNoRewardWhenThePlayersHealthDropsBelowOne()
    {
        PlayerPrefs.SetInt("Location", 2);
        PlayerPrefs.SetInt("Health", 25);
        PlayerPrefs.SetInt("Ammo", 20);
        LoadGame("Quest7", "Comp1");
        var r = Launch<Quest7Replay>(LeviathanIcon(), Quest7Prefab());
        var ship = Player.GetComponent<ShipControl>();
        var l = r.Leviathan;
        Enter(r.BlackTrigger, () => Map.Challenge == new Vector3(-11, 11, 441));
        Enter(r.LeviathanTrigger, () => l.Phase == "Attack");
        Fire(l.Col, 12);
        Until(() => r == null);

        Assert.Equal(-5, ship.Health);
        Assert.True(l == null);
        Assert.False(Map.ChallengeActive);
        Assert.Equal("Comp1", PlayerPrefs.GetString("Quest7"));
        Assert.Equal(0, Find<Shop>("Shop").Coins);
        Assert.Equal(0f, Find<QuestIcon>("QuestIconKraken").Sstar.localScale.x);
    }
}
