/*
 * Drives the story quests end to end through the running game. Most tests start one quest, sail
 * the player into its triggers and fire on its enemies until the awaited condition holds. They
 * then check the quest's PlayerPrefs state, the lines in the saved file, the map icons and the
 * clone of the next quest. A run counts as clean only if no logged message starts with "Error".
 * The last three tests cover resuming from a stage-two save, Quest10 moving a player who is still
 * near the battle, and a Kraken round that is fought again after a miss.
 */
using UnityEngine;
using Xunit;

public class QuestTests : StoryHost
{
    /// <summary>
    /// Quest progress is stored as PlayerPrefs strings keyed by quest name; the asserts below
    /// expect values such as "Active", "Active2", "Comp" and "Comp1".
    /// </summary>
    static string Pref(string key) => PlayerPrefs.GetString(key);
    /// <summary>
    /// Uses exact vector equality, so any Bstar scale other than exactly 0.3 on all three axes
    /// counts as not shown, including values partway through a scale animation.
    /// </summary>
    static bool Shown(QuestIcon icon) => icon.Bstar.localScale == new Vector3(0.3f, 0.3f, 0.3f);
    /// <summary>
    /// Treats positions less than 0.5 units apart as the same; used where the game, not the test,
    /// places the player.
    /// </summary>
    static bool Near(Vector3 a, Vector3 b) => Vector3.Distance(a, b) < 0.5f;
    /// <summary>
    /// Only messages beginning with "Error" fail the test; every other logged message is ignored.
    /// </summary>
    static void AssertClean() => Assert.DoesNotContain(Debug.messages, m => m.StartsWith("Error"));

    [Fact]
    public void Quest0TutorialTeachesSailingAndSavingThenStartsQuest1()
    {
        // The tutorial starts from scene 0 rather than through Begin, and two frames pass before
        // Quest0 is looked up.
        Application.LoadLevel(0);
        Frames(2);
        var q = Quest<Quest0>("Quest0");
        // The ship stays animated while the intro plays; tapping Start must turn on the joystick
        // and clear Animate.
        Assert.True(Player.GetComponent<ShipControl>().Animate);
        Play(() => q.StartButton.enabled);
        Tap(q.StartButton.guiTexture);
        Play(() => Joystick.enabled);
        Assert.False(Player.GetComponent<ShipControl>().Animate);
        Player.transform.position += new Vector3(0, 0, -30);
        // The trigger counts as noticed only once the map message has played its "MessageClose"
        // clip.
        Enter(q.QuestTrigger, () => q.MapMsg.animation.LastPlayed == "MessageClose");
        Play(() => Pref("Quest0") == "Comp");
        Assert.Equal("Active", Pref("Quest1"));
        Frames(1);
        // One frame after completion, Quest1's clone exists and Quest0's clone is gone.
        Assert.NotNull(Quest<Quest1>("Quest1"));
        Assert.Null(GameObject.Find("Quest0(Clone)"));
        AssertClean();
    }

    [Fact]
    public void Quest1RamirezAttacksAndFleesBelow11Health()
    {
        Begin("Quest1");
        var q = Quest<Quest1>("Quest1");
        // SavePoint2's collider stays off until Quest1 completes; it is checked again after
        // completion.
        Assert.False(Find<SphereCollider>("SavePoint2").enabled);
        Enter(q.QuestTrigger, () => Objective(106, -61));
        Play(() => q.animation.LastPlayed == "Quest1Start");
        // Calls the clip's animation event directly instead of waiting for it, so the audio check
        // does not depend on the animation's timing.
        q.RamirezFire();
        Assert.True(q.RamirezAudio.isPlaying);
        // Keeps firing until the escape flag is set; Health must then read exactly 10, so the last
        // hit was the first to take it below 11.
        Play(() => q.Ramirez.escape, () => Fire(q.Ramirez));
        Assert.Equal(10, q.Ramirez.Health);
        Play(() => Pref("Quest1") == "Comp");
        Assert.Equal("Active", Pref("Quest2"));
        Assert.True(Find<SphereCollider>("SavePoint2").enabled);
        Frames(1);
        Assert.NotNull(Quest<Quest2>("Quest2"));
        Assert.Null(GameObject.Find("Quest1(Clone)"));
        AssertClean();
    }

    [Fact]
    public void Quest2EscortsTheCargoAndUnlocksTheShop()
    {
        Begin("Quest2");
        var q = Quest<Quest2>("Quest2");
        Assert.False(Find<GUITexture>("ShopIcon").enabled);
        // Entering the gate is noticed when the San Pedro trigger's collider turns on; that
        // trigger is entered next.
        Enter(q.GateTrigger, () => q.SanPedroTrigger.collider.enabled);
        Enter(q.SanPedroTrigger);
        Play(() => Objective(-22, 71));
        Player.transform.position += new Vector3(0, 0, 100);
        Enter(q.CargoTrigger);
        // Fires at Enemy1 until its health reaches 0, then switches to Enemy2; the loop ends only
        // when both are at or below 0.
        Play(() => q.Enemy1.Health <= 0 && q.Enemy2.Health <= 0, () => Fire(q.Enemy1.Health > 0 ? q.Enemy1 : q.Enemy2));
        Enter(q.QuestCompTrigger);
        Play(() => Pref("Quest2") == "Comp");
        Assert.Equal(200, PlayerPrefs.GetInt("Coins"));
        // The 200-coin reward must appear both in PlayerPrefs and as the tab-separated "int Coins
        // 200" line in the saved file.
        Assert.Contains("int\tCoins\t200", SavedFile);
        Assert.True(Find<Collider>("ShopTrigger").enabled);
        // Unlocking the shop enables its collider and plays the "QuestTrigger" clip on the shop's
        // trigger.
        Assert.Equal("QuestTrigger", Find<Animation>("ShopTrigger").LastPlayed);
        Assert.True(Find<GUITexture>("ShopIcon").enabled);
        Assert.Equal("Active", Pref("Quest3"));
        Frames(1);
        Assert.NotNull(Quest<Quest3>("Quest3"));
        AssertClean();
    }

    [Fact]
    public void Quest3DefendsCatanAndRewardsTreasuresAndBronze()
    {
        Begin("Quest3");
        var q = Quest<Quest3>("Quest3");
        Enter(q.QuestTrigger);
        Enter(q.WaypointTrigger, () => Objective(-74, -243));
        // Passing the waypoint moves the quest to "Active2", the stage-two state that a save can
        // later resume from.
        Assert.Equal("Active2", Pref("Quest3"));
        Enter(q.CatanTrigger, () => Objective(-187, -208));
        Enter(q.RamirezTrigger, () => Objective(-278, -118));
        Play(() => q.Ramirez.escape, () => Fire(q.Ramirez));
        Enter(q.QuestCompTrigger);
        // From Quest3 on, completion is written as "Comp1" rather than "Comp".
        Play(() => Pref("Quest3") == "Comp1");
        Assert.Equal("Active", Pref("Treasure3"));
        // The treasure reward appears both as a "Treasure3" state and as a spawned chest clone.
        Assert.NotNull(GameObject.Find("Chest(Clone)"));
        Assert.True(Shown(Find<QuestIcon>("QuestIconCatan")));
        Assert.Contains("string\tQuest4\tActive", SavedFile);
        Assert.Contains("int\tCoins\t500", SavedFile);
        Frames(1);
        Assert.NotNull(Quest<Quest4>("Quest4"));
        AssertClean();
    }

    [Fact]
    public void Quest4RepelsTheAztecsAtTikenharu()
    {
        Begin("Quest4");
        var q = Quest<Quest4>("Quest4");
        Enter(q.QuestTrigger, () => Objective(106, -61));
        Enter(q.StartTrigger, () => Objective(250, -290));
        Assert.Equal("Active2", Pref("Quest4"));
        Enter(q.EventTrigger, () => Objective(470, -318));
        Play(() => q.LastShip.Health <= 0, () => Fire(q.LastShip));
        Enter(q.QuestCompTrigger);
        Play(() => Pref("Quest4") == "Comp1");
        Assert.True(Shown(Find<QuestIcon>("QuestIconTikenharu")));
        Assert.True(Find<Gate>("TikenharuGate").Opened);
        Assert.Contains("string\tQuest5\tActive", SavedFile);
        Frames(1);
        Assert.NotNull(Quest<Quest5>("Quest5"));
        AssertClean();
    }

    [Fact]
    public void Quest5BeatsTheKrakenInThreeRounds()
    {
        Begin("Quest5");
        var q = Quest<Quest5>("Quest5");
        var kraken = q.Kraken;
        Enter(q.QuestTrigger, () => Objective(547, -144));
        // Waits a frame whenever KrakenCol.hit is already set and fires only when it is clear, so
        // each hit has to register before the next shot.
        Play(() => kraken.Defeat, () => { if (kraken.KrakenCol.hit) PlayerLoop.Frame(); else Fire(kraken.KrakenCol); });
        // Defeat leaves the Kraken in its "Die" phase, and "Die" is the last clip played on its
        // model.
        Assert.Equal("Die", kraken.Phase);
        Assert.Equal("Die", kraken.Kraken.animation.LastPlayed);
        Enter(q.QuestCompTrigger, () => Objective(600, -120));
        Play(() => Pref("Quest5") == "Comp1");
        Assert.Equal("Active", Pref("Treasure7"));
        Assert.True(Shown(Find<QuestIcon>("QuestIconKraken")));
        Assert.Contains("int\tCoins\t500", SavedFile);
        Assert.Contains("string\tQuest6\tActive", SavedFile);
        Frames(1);
        Assert.NotNull(Quest<Quest6>("Quest6"));
        AssertClean();
    }

    [Fact]
    public void Quest6MeetsVayneOnceThenDrivesRamirezOff()
    {
        Begin("Quest6");
        var q = Quest<Quest6>("Quest6");
        // The first entry is noticed when the main quest trigger's collider turns on; the Vayne
        // scene then ends with his ship and the joystick enabled.
        Enter(q.VayneTrigger, () => q.QuestTrigger.collider.enabled);
        Play(() => q.VayneShip.enabled && Joystick.enabled);
        Player.transform.position += new Vector3(0, 0, 100);
        // After the player sails 100 units away and re-enters, the meeting must not replay, so the
        // joystick stays enabled.
        Enter(q.VayneTrigger);
        Assert.True(Joystick.enabled);
        Enter(q.QuestTrigger);
        Enter(q.StartTrigger, () => Objective(-334, 88));
        Assert.Equal("Active2", Pref("Quest6"));
        // At stage two the shop holds 500 coins; the saved total after completion is 1000.
        Assert.Equal(500, Find<Shop>("Shop").Coins);
        Enter(q.RamirezTrigger, () => Objective(-337, 291));
        Play(() => q.Ramirez.escape, () => Fire(q.Ramirez));
        Enter(q.QuestCompTrigger);
        Play(() => Pref("Quest6") == "Comp1");
        Assert.Equal("Active", Pref("Treasure10"));
        Assert.True(Shown(Find<QuestIcon>("QuestIconTerasia")));
        Assert.Contains("int\tCoins\t1000", SavedFile);
        Frames(1);
        Assert.NotNull(Quest<Quest7>("Quest7"));
        AssertClean();
    }

    [Fact]
    public void Quest7SlaysTheLeviathanWithThreeHits()
    {
        Begin("Quest7");
        var q = Quest<Quest7>("Quest7");
        Enter(q.QuestTrigger, () => Objective(-347, 306));
        Enter(q.BlackTrigger, () => Objective(-50, 310));
        Assert.Equal("Active2", Pref("Quest7"));
        Enter(q.LeviathanTrigger, () => q.CreatureSpeech.LastPlayed == "SpeechBubble");
        // Fires only while the Leviathan is in its "Attack" phase and otherwise waits a frame.
        Play(() => q.Leviathan.Defeat, () => { if (q.Leviathan.Phase == "Attack") Fire(q.Leviathan.Col); else PlayerLoop.Frame(); });
        Enter(q.QuestCompTrigger);
        // The treasure clone already exists as soon as the completion trigger is entered, before
        // the quest state reads "Comp1".
        Assert.NotNull(GameObject.Find("QuestTreasure(Clone)"));
        Play(() => Pref("Quest7") == "Comp1");
        Assert.Equal("Active", Pref("Treasure13"));
        Assert.True(Shown(Find<QuestIcon>("QuestIconKraken")));
        Assert.Contains("int\tCoins\t500", SavedFile);
        Frames(1);
        Assert.NotNull(Quest<Quest8>("Quest8"));
        AssertClean();
    }

    [Fact]
    public void Quest8EscortsTheConvoyAndParleysWithRamirez()
    {
        Begin("Quest8");
        var q = Quest<Quest8>("Quest8");
        Enter(q.QuestTrigger, () => Objective(37, -261));
        Enter(q.QuestTrigger2, () => Objective(100, -89));
        Enter(q.QuestTrigger3, () => Objective(345, 174));
        Assert.Equal("Active2", Pref("Quest8"));
        // No further player input is needed after the third trigger; the quest completes on its
        // own.
        Play(() => Pref("Quest8") == "Comp");
        Assert.True(q.Ramirez.escape);
        Assert.True(q.Vayne.enabled);
        // GreyGate1 stays closed here; Quest11's test later checks that it opens.
        Assert.False(Find<Gate>("GreyGate1").Opened);
        Assert.Contains("string\tQuest9\tActive", SavedFile);
        Frames(1);
        Assert.NotNull(Quest<Quest9>("Quest9"));
        AssertClean();
    }

    [Fact]
    public void Quest9WinsTheFleetBattleAndSurvivesTheBetrayal()
    {
        Begin("Quest9");
        var q = Quest<Quest9>("Quest9");
        Enter(q.QuestTrigger, () => Objective(106, -83));
        Enter(q.QuestTrigger2, () => Objective(24, -386));
        Assert.True(q.VayneRend.enabled && q.RamirezRend.enabled);
        Enter(q.QuestTrigger3, () => Objective(-57, -426));
        // Holds the original references. Unity's overloaded null test makes destroyed fleets
        // compare as null, so Array.Find always takes the first fleet still alive.
        var fleets = new[] { q.Fleet1, q.Fleet2, q.Fleet3 };
        Play(() => q.Fleet3 == null, () =>
        {
            var fleet = System.Array.Find(fleets, f => f != null);
            // Fires only at a live Ship1 of an enabled fleet; otherwise a frame passes while the
            // next wave arrives. The loop ends once Fleet3 is destroyed.
            if (fleet.enabled && fleet.Ship1 && fleet.Ship1.GetComponent<BattleShipCruiser>().Health > 0) Fire(fleet.Ship1.transform);
            else PlayerLoop.Frame();
        });
        // The San Pedro ship is destroyed with no player action.
        Play(() => q.SanpedroShip == null);
        Enter(q.EscapeTrigger, () => Objective(-312, -508));
        // Vayne must have exactly 50 health at the escape point, and he is gone once the quest
        // completes.
        Assert.Equal(50, q.Vayne.Health);
        Enter(q.QuestTrigger4);
        Play(() => Pref("Quest9") == "Comp1");
        Assert.True(q.Vayne == null);
        Assert.True(Shown(Find<QuestIcon>("QuestIconBattle")));
        Assert.Contains("string\tQuest10\tActive", SavedFile);
        Frames(1);
        Assert.NotNull(Quest<Quest10>("Quest10"));
        AssertClean();
    }

    [Fact]
    public void Quest10RaisesTheGiantWhoCrushesRamirez()
    {
        Begin("Quest10");
        var q = Quest<Quest10>("Quest10");
        Enter(q.QuestTrigger, () => Objective(-525, -342));
        Enter(q.QuestTrigger2, () => Objective(-481, -150));
        Play(() => Objective(82, -111));
        // During this stage the player's ship is animated; Animate is cleared again once Ramirez
        // is destroyed.
        Assert.True(q.PlayerShip.Animate);
        Assert.True(q.Scout.enabled);
        Play(() => q.LastShip.Health <= 0, () =>
        {
            // Does not move or fire while the giant is in the middle of a hit.
            if (q.Giant.Hitting) { PlayerLoop.Frame(); return; }
            // Moves the giant onto the last ship before tapping FireRight, so the shot lands on
            // that ship.
            q.GiantTransform.position = q.LastShip.transform.position;
            Tap(GameObject.Find("FireRight").guiTexture);
        });
        Play(() => q.QuestCompTrigger.collider.enabled);
        Assert.True(q.Ramirez == null);
        Assert.NotNull(GameObject.Find("RamirezExplode(Clone)"));
        Assert.False(q.PlayerShip.Animate);
        Enter(q.QuestCompTrigger);
        Play(() => Pref("Quest10") == "Comp1");
        Assert.True(Shown(Find<QuestIcon>("QuestIconGiant")));
        Assert.Contains("string\tQuest11\tActive", SavedFile);
        Frames(1);
        Assert.NotNull(Quest<Quest11>("Quest11"));
        AssertClean();
    }

    [Fact]
    public void Quest11SilencesTheGateTurretsOfTheGreyLand()
    {
        Begin("Quest11");
        var q = Quest<Quest11>("Quest11");
        Enter(q.QuestTrigger, () => Objective(106, -61));
        Enter(q.StartTrigger, () => Objective(354, 184));
        Assert.Equal("Active2", Pref("Quest11"));
        Play(() => q.GateTurret1 == null && q.GateTurret2 == null, () =>
        {
            // Unity's bool conversion makes a destroyed GateTurret1 false, so the turrets are
            // fought in order.
            var turret = q.GateTurret1 ? q.GateTurret1 : q.GateTurret2;
            if (turret.GetComponent<EnemyShipDestroyer>().Health > 0) Fire(turret.transform);
            else PlayerLoop.Frame();
        });
        Enter(q.QuestCompTrigger);
        Play(() => Pref("Quest11") == "Comp1");
        Assert.True(Find<Gate>("GreyGate1").Opened);
        Assert.True(Shown(Find<QuestIcon>("QuestIconGreyLand")));
        Assert.Contains("string\tQuest12\tActive", SavedFile);
        Frames(1);
        Assert.NotNull(Quest<Quest12>("Quest12"));
        AssertClean();
    }

    [Fact]
    public void Quest12BeatsVayneInTheWaterfallCaveAndStartsTheEnding()
    {
        Begin("Quest12");
        var q = Quest<Quest12>("Quest12");
        var door = Find<Animator>("WaterfallDoor");
        Enter(q.QuestTrigger, () => Objective(355, 434));
        Enter(q.StartTrigger, () => Objective(424, 515));
        // The waterfall door must receive exactly Open and then Close, in that order.
        Assert.Equal(new[] { "Open", "Close" }, door.Triggers);
        Assert.True(q.Blocker.enabled);
        Play(() => q.Vayne.Hostile);
        // Firing stops as soon as Vayne's health is at or below 5; the quest then finishes the
        // fight itself.
        Play(() => q.Vayne.Health <= 5, () => Fire(q.Vayne));
        Play(() => q.QuestCompTrigger.enabled);
        Assert.Equal(new[] { "Play" }, q.Rockfall.Triggers);
        // Rocks fall at emission rate 4 while the cave collapses, and the rate drops to 0 on
        // completion.
        Assert.Equal(4, q.FallingRocks.emissionRate);
        Assert.False(q.Blocker.enabled);
        Enter(q.Rockfall2Trigger);
        Enter(q.Rockfall3Trigger);
        Enter(q.QuestCompTrigger);
        Play(() => Pref("Quest12") == "Comp1");
        Assert.Equal(new[] { "Play" }, q.Rockfall3.Triggers);
        Assert.Equal(0, q.FallingRocks.emissionRate);
        Assert.True(Shown(Find<QuestIcon>("QuestIconCastle")));
        // Completing this quest hides the Grey Land icon while showing the castle icon.
        Assert.False(Shown(Find<QuestIcon>("QuestIconGreyLand")));
        Assert.Contains("string\tQuestEnd\tActive", SavedFile);
        Assert.NotNull(Quest<EndSequence>("QuestEnd"));
        AssertClean();
    }

    [Fact]
    public void EndingPlaysFor92SecondsThenBringsThePlayerHome()
    {
        PlayerPrefs.SetString("QuestEnd", "Active");
        // QuestEnd is set to Active before loading, with Quest12 at Comp1, so the ending starts
        // from the save.
        Begin("Quest12", "Comp1");
        var end = Quest<EndSequence>("QuestEnd");
        Play(() => end.AnimCam.enabled);
        // Timing starts when the animation camera turns on; CompleteQuest must appear between 91.9
        // and 92.1 seconds after that.
        float start = Time.time;
        // These renderers and the main camera are all off while the cutscene plays.
        foreach (var name in new[] { "SavePoint2", "SavePoint10", "LighthouseZone2", "LighthouseZone10", "CastlePart1", "CastlePart2" })
            Assert.False(Find<Renderer>(name).enabled);
        Assert.False(Find<Camera>("Camera").enabled);
        Assert.Equal(new[] { "Play" }, end.anim.Triggers);
        Assert.Equal("GuiFadeOut", Find<Animation>("GUI").LastPlayed);
        Play(() => Quest<CompleteQuest>("CompleteQuest") != null);
        Assert.InRange(Time.time - start, 91.9f, 92.1f);
        Assert.True(Find<Camera>("Camera").enabled);
        Play(() => Pref("QuestEnd") == "Comp");
        // The player ends at (98, 2.1, -96) with Location 2.
        Assert.True(Near(new Vector3(98, 2.1f, -96), Player.transform.position));
        Assert.Equal(2, PlayerPrefs.GetInt("Location"));
        // An objective at (0, 0) together with a hidden marker means no objective is left.
        Assert.True(Objective(0, 0));
        Assert.False(Find<Renderer>("ObjectiveMarker").enabled);
        Assert.True(Joystick.enabled);
        var music = Find<MusicMan>("Music");
        Assert.Same(music.Intro, music.Background);
        Assert.True(music.Intro.isPlaying);
        AssertClean();
        // Reloading scene 0 after "Comp" must not spawn the end sequence again.
        Application.LoadLevel(0);
        Frames(2);
        Assert.Null(GameObject.Find("QuestEnd(Clone)"));
    }

    [Fact]
    public void AStageTwoSaveResumesAtStageTwo()
    {
        // Each quest is paired with the objective position that its stage-two save must show right
        // after loading.
        var stage2 = new (string quest, float x, float z)[] { ("Quest3", -187, -208), ("Quest4", 250, -290), ("Quest6", -334, 88),
            ("Quest7", -50, 310), ("Quest8", 345, 174), ("Quest11", 354, 184) };
        foreach (var (quest, x, z) in stage2)
        {
            // Clears PlayerPrefs each time so that one quest's state cannot carry into the next
            // run.
            PlayerPrefs.DeleteAll();
            Begin(quest, "Active2");
            // The limit of 5 means the marker has to appear almost at once, not after playing
            // through stage one.
            Play(() => Objective(x, z), limit: 5);
            Assert.Equal("Active2", Pref(quest));
        }
    }

    [Fact]
    public void Quest10MovesAPlayerStillNearTheBattleAway()
    {
        Begin("Quest10");
        // With the default prefab, Quest10 leaves the player at Savepoint1.
        Assert.True(Near(Save.Savepoint1.location, Player.transform.position));
        PlayerPrefs.DeleteAll();
        // Puts the prefab's EnemyZone 79 units east of Savepoint1, so the player starts near the
        // battle. Quest10 must then move the player to (-312, 2.1, -508).
        Begin("Quest10", edit: () => Prefabs[10].GetComponent<Quest10>().EnemyZone.position = Save.Savepoint1.location + new Vector3(79, 0, 0));
        Assert.True(Near(new Vector3(-312, 2.1f, -508), Player.transform.position));
    }

    [Fact]
    public void AKrakenRoundWithoutAHitIsFoughtAgain()
    {
        Begin("Quest5");
        var q = Quest<Quest5>("Quest5");
        var kraken = q.Kraken;
        Enter(q.QuestTrigger);
        // Plays without firing until the Kraken dives; the phase stays at Attack1, so the missed
        // round is fought again.
        Play(() => kraken.Kraken.animation.LastPlayed == "Dive");
        Assert.Equal("Attack1", kraken.Phase);
        // Only a landed hit advances the Kraken to Attack2.
        Play(() => kraken.Phase == "Attack2", () => { if (kraken.KrakenCol.hit) PlayerLoop.Frame(); else Fire(kraken.KrakenCol); });
    }
}
