/*
 * Tests older quest components, and the component that moves a ship saved during Quest6, on loads
 * of level 0 past the tutorial. Load swaps Application.LevelBuilder so the scene is Level0.Build
 * plus one object named after the component type. The wire callback fills the component's fields,
 * and the component captured by the builder is returned once LoadPastTutorial has loaded the
 * level. Objectives are checked through Map.Objective, which takes the marker's x and z at height
 * 11.
 */
using System;
using System.IO;
using UnityEngine;
using Xunit;

public class LegacyQuestTests : ReplayHost
{
    // Scene 0 holding one more object, placed and wired by the editor, for a saved game.
    static T Load<T>(Action<GameObject, T> wire = null) where T : Component, new()
    {
        // Stays null unless the level load runs the builder.
        T script = null;
        Application.LevelBuilder = level =>
        {
            Level0.Build();
            var go = Level0.Obj(typeof(T).Name);
            script = go.AddComponent<T>();
            // The wire callback is optional; without it the component keeps its defaults.
            wire?.Invoke(go, script);
        };
        LoadPastTutorial();
        return script;
    }

    static QuestDefault LoadQuestDefault() => Load<QuestDefault>((go, q) =>
    {
        q.QuestTrigger = Marker(go, "QuestTrigger", 106, -61);
        q.StartTrigger = Area<AreaTrigger>(go, "StartTrigger", -187, -208);
        q.QuestCompTrigger = Marker(go, "QuestCompTrigger", -278, -118);
        q.QuestMsg = Msg(go, "QuestMsg");
        q.QuestCompMsg = Msg(go, "QuestCompMsg");
        q.SanPedro = Point(go, "SanPedro", 98, -96);
        q.NextQuest = Level0.Prefab("NextQuest");
    });

    [Fact]
    public void QuestDefaultRunsItsMissionForALegacySaveAtQuest4AndThenWritesQuest5()
    {
        PlayerPrefs.SetString("CurrentQuest", "Quest4");
        var q = LoadQuestDefault();
        Assert.Equal(new Vector3(106, 11, -61), Map.Objective);

        Enter(q.QuestTrigger, () => Played(q.QuestMsg, "QuestMessageOpen"));
        Assert.Equal(q.SanPedro, Find<ShipCamera>("CameraPivot").target);
        Confirm(q.QuestMsg);
        // Confirming the first message moves the objective to the start trigger, and entering that
        // trigger moves it to the completion trigger.
        Until(() => Map.Objective == new Vector3(-187, 11, -208));
        Enter(q.StartTrigger, () => Map.Objective == new Vector3(-278, 11, -118));
        Enter(q.QuestCompTrigger, () => Played(q.QuestCompMsg, "QuestMessageOpen"));
        Until(() => Find<Gate>("Gate").Opened);
        Confirm(q.QuestCompMsg);
        Until(() => q == null);

        // Completion writes the next quest key and clones NextQuest.
        Assert.Equal("Quest5", PlayerPrefs.GetString("CurrentQuest"));
        Assert.True(GameObject.Find("NextQuest(Clone)") != null);
        Assert.True(Find<FloatingJoystick>("Joystick").enabled);
    }

    [Fact]
    public void QuestDefaultStaysIdleWhileTheLegacyKeyHoldsAnotherQuest()
    {
        PlayerPrefs.SetString("CurrentQuest", "Quest3");
        var q = LoadQuestDefault();
        Sail(q.QuestTrigger);
        Frames(100);

        // With "CurrentQuest" at Quest3, the trigger's collider stays off, no objective is set and
        // the key is not overwritten.
        Assert.False(q.QuestTrigger.collider.enabled);
        Assert.Equal(Vector3.zero, Map.Objective);
        Assert.Null(q.QuestMsg.animation.LastPlayed);
        Assert.Equal("Quest3", PlayerPrefs.GetString("CurrentQuest"));
    }

    [Fact]
    public void QuestTBCMarksItsPointAndShowsItsMessageOnArrivalWithoutSaving()
    {
        var t = Load<QuestTBC>((go, s) =>
        {
            s.QuestTrigger = Marker(go, "QuestTrigger", 300, -200);
            s.QuestMsg = Msg(go, "QuestMsg");
            s.MarkerPos = Point(go, "MarkerPos", 300, -200, 40);
        });
        var marker = Find<Renderer>("ObjectiveMarker");
        var joystick = Find<FloatingJoystick>("Joystick");
        // The objective uses the x and z of MarkerPos, not its 40.
        Assert.Equal(new Vector3(300, 11, -200), Map.Objective);
        Assert.True(marker.enabled);

        Enter(t.QuestTrigger, () => Played(t.QuestMsg, "QuestMessageOpen"));
        Assert.False(marker.enabled);
        Assert.False(joystick.enabled);
        Confirm(t.QuestMsg);
        Frames(1);
        Assert.True(joystick.enabled);
        // No prefs file exists afterwards, so arriving saved nothing.
        Assert.False(File.Exists(PlayerPrefs.FilePath));
    }

    /// <summary>
    /// This is where the ship starts when loaded at checkpoint n: 40 short of the lighthouse in z,
    /// at height 2.1.
    /// </summary>
    static Vector3 Spawn(int n) => Level0.LighthousePosition(n) + new Vector3(0, 2.1f, -40);

    [Fact]
    public void Quest6LocBugFixMovesAShipSavedAtLocation8DuringQuest6sSecondStage()
    {
        PlayerPrefs.SetInt("Health", 50);
        PlayerPrefs.SetString("Quest6", "Active2");
        PlayerPrefs.SetInt("Location", 8);
        Load<Quest6LocBugFix>();
        Frames(2);
        Assert.True(Vector3.Distance(new Vector3(-305, 2.1f, 70), Player.transform.position) < 0.01f);
    }

    [Fact]
    public void Quest6LocBugFixLeavesAnyOtherSaveAtItsCheckpoint()
    {
        PlayerPrefs.SetInt("Health", 50);
        // Each pair meets only one of the two conditions in the test above, and each leaves the
        // ship at its checkpoint.
        foreach (var (quest6, location) in new[] { ("Active", 8), ("Active2", 7) })
        {
            PlayerPrefs.SetString("Quest6", quest6);
            PlayerPrefs.SetInt("Location", location);
            Load<Quest6LocBugFix>();
            Frames(2);
            Assert.True(Vector3.Distance(Spawn(location), Player.transform.position) < 0.01f);
        }
    }
}
