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

        AssertSilver(r, "Quest3", icon);
        Assert.Equal(500, Find<Shop>("Shop").Coins);
        Assert.Contains("int\tCoins\t500", SavedFile);
        Assert.Equal("", PlayerPrefs.GetString("Quest4"));
    }
}
