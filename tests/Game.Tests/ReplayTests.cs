/*
 * Builds each quest replay as a prefab in code, filling the replay component's fields with
 * triggers, speeches, ships and props, then plays each replay from a quest icon through to the
 * medal it raises. Each replay test loads a save at a quest stage, launches the prefab through an
 * icon, then steps frames with Enter, Fire and Until until the next expected state appears, and
 * ends by checking the medal, coins and saved file. Quest12ReplayToItsEnd is shared by two tests,
 * so the ending is checked once for the medal and once for leaving the save untouched. The last
 * test ends a replay through the player's health instead.
 */
using UnityEngine;
using Xunit;

public class ReplayTests : ReplayHost
{
    // ---- the replay prefabs, as their editor data holds them ----

    // Ramirez's destroyer, named for EnemyAreaTrigger, and the trigger it flees to: it patrols
    // south of its place and escapes north.
    static (RamirezDestroyer, EnemyAreaTrigger) Ramirez(GameObject q, float x, float z)
    {
        // The escape trigger sits 25 units north of the ship and the patrol point 30 units south;
        // for Quest3's (-300, -80) that gives the trigger z -55 and the patrol point z -110.
        var escape = Area<EnemyAreaTrigger>(q, "EscapeTrigger", x, z + 25);
        var ship = Ship<RamirezDestroyer>(q, "EnemyShip", x, z, 11, Point(q, "Patrol", x, z - 30));
        // Waypoint1 is the escape trigger's own transform, so the flight north ends inside the
        // trigger; currentWaypoint is set to 2 as the prefab data holds it.
        ship.Waypoint1 = escape.transform;
        ship.currentWaypoint = 2;
        Hull<RamirezHull>(ship);
        return (ship, escape);
    }

    /// <summary>
    /// Quest3's replay: two area triggers on the way to Ramirez, Ramirez with his escape trigger,
    /// four animated speeches, one bubble, and a completion marker whose transform doubles as
    /// CompleteTrigger.
    /// </summary>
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
        // CompleteTrigger and QuestCompTrigger name the same place, (-200, -240).
        r.CompleteTrigger = r.QuestCompTrigger.transform;
        r.QuestCompMsg = Msg(q, "QuestCompMsg");
        return q;
    }

    /// <summary>
    /// Quest4's replay needs only two area triggers, two bubbles and the Aztec frigate, which the
    /// test sinks with a single Fire before the completion marker.
    /// </summary>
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

    /// <summary>
    /// Quest5's replay: the KrakenBoss sits 34 units north of the quest marker (-144 to -110), and
    /// its collision area shares that spot.
    /// </summary>
    static GameObject Quest5Prefab()
    {
        var q = Level0.Prefab("Quest5Replay");
        var r = q.AddComponent<Quest5Replay>();
        r.QuestTrigger = Marker(q, "QuestTrigger", 547, -144);
        // The boss is a component on a plain point, and every part it drives (Kraken, four
        // Tenticle objects, collision, camera point and message) is assigned onto it, not onto the
        // replay.
        var boss = r.Kraken = Point(q, "KrakenBoss", 547, -110).gameObject.AddComponent<KrakenBoss>();
        boss.gameObject.AddComponent<AudioSource>();
        boss.Kraken = Anim(q, "Kraken").gameObject.AddComponent<Kraken>();
        boss.Kraken.gameObject.AddComponent<AudioSource>();
        boss.Tenticle1 = Anim(q, "Tenticle1").gameObject.AddComponent<Tenticle>();
        boss.Tenticle2 = Anim(q, "Tenticle2").gameObject.AddComponent<Tenticle>();
        boss.Tenticle3 = Anim(q, "Tenticle3").gameObject.AddComponent<Tenticle>();
        boss.Tenticle4 = Anim(q, "Tenticle4").gameObject.AddComponent<Tenticle>();
        boss.KrakenCol = Area<KrakenCollision>(q, "KrakenCol", 547, -110);
        // KrakenPos reuses the collision area's transform, so the two always agree.
        boss.KrakenPos = boss.KrakenCol.transform;
        boss.CamAnim = Point(q, "CamAnim", 530, -140, 20);
        boss.QuestMsg = Msg(q, "KrakenMsg");
        // FinPos and the completion marker share (600, -120), which is where the test waits for
        // the challenge to move after the Kraken falls.
        r.FinPos = Point(q, "FinPos", 600, -120);
        r.QuestCompTrigger = Marker(q, "QuestCompTrigger", 600, -120);
        r.QuestCompMsg = Msg(q, "QuestCompMsg");
        return q;
    }

    /// <summary>
    /// Same layout as Quest3 at other places, with a StartTrigger in place of the Catan trigger and
    /// no DefendSpeech; Ramirez at (-360, 320) gets his escape trigger at z 345 and his patrol
    /// point at z 290.
    /// </summary>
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
        // The body is placed by hand at y 2.1, the height every player position in these tests
        // uses.
        body.transform.position = new Vector3(-28, 2.1f, 420);
        // Attack and Idle are the clips whose names match the phases the tests wait on through
        // Leviathan.Phase.
        body.AddClip("Attack", 2);
        body.AddClip("Idle", 1);
        body.gameObject.AddComponent<AudioSource>();
        // The body's solid box is 6×6×10; the Col child below gets a 7×6×11 box with the other
        // flag, and its HullCollision is what the tests fire at.
        Level0.Box(body.gameObject, 6, 6, 10, false);
        var l = r.Leviathan = body.gameObject.AddComponent<Leviathan>();
        l.SurfaceSplash = body.gameObject.AddComponent<ParticleEmitter>();
        l.FireBreath = body.gameObject.AddComponent<ParticleSystem>();
        l.Col = Level0.Box(Level0.Obj("Col", body.transform), 7, 6, 11, true).gameObject.AddComponent<HullCollision>();
        l.Mouth = Level0.Obj("Mouth", body.transform, 0, 3, 5).transform;
        // The fireball is its own prefab with a 0.5 sphere.
        l.FireBall = Level0.Prefab<FireBall>("FireBall");
        Level0.Sphere(l.FireBall, 0.5f, true);
        l.Explosion = Level0.Prefab("Explosion");
        // TreasureLoc at (-40, 330) is where the test expects the QuestTreasure clone to appear
        // once the completion marker is reached.
        r.TreasureLoc = Point(q, "TreasureLoc", -40, 330);
        r.QuestTreasure = Level0.Prefab("QuestTreasure");
        r.QuestCompTrigger = Marker(q, "QuestCompTrigger", -60, 295);
        r.QuestCompMsg = Msg(q, "QuestCompMsg");
        return q;
    }

    // Quest7's own icon: none of the scripts looks it up by name.
    static QuestIcon LeviathanIcon()
    {
        // The icon is keyed to "Quest7" and tied to the scene's WorldMap.
        var icon = Level0.Icon("QuestIconLeviathan", "Quest7", 0.9f, Find<WorldMap>("WorldMap"));
        // One frame passes before the icon is handed back, so it is in the scene for a full update
        // before Launch.
        Frames(1);
        return icon;
    }

    // Three fleets of one cruiser each, the allies (idle at 50 health) waiting by the third marker.
    static GameObject Quest9Prefab()
    {
        var q = Level0.Prefab("Quest9Replay");
        var r = q.AddComponent<Quest9Replay>();
        r.QuestTrigger = Marker(q, "QuestTrigger", 106, -83);
        r.QuestTrigger2 = Marker(q, "QuestTrigger2", 24, -386);
        r.QuestTrigger3 = Marker(q, "QuestTrigger3", -57, -426);
        r.QuestTrigger4 = Marker(q, "QuestTrigger4", -312, -508);
        r.EscapeTrigger = Area<AreaTrigger>(q, "EscapeTrigger", -200, -508);
        r.QuestMsg = Msg(q, "QuestMsg");
        r.QuestCompMsg = Msg(q, "QuestCompMsg");
        // Every public field of Quest9Replay typed SpeechBubble gets a bubble named after the
        // field, so DealSpeech and the others need no line each; a new SpeechBubble field is
        // filled the same way.
        foreach (var f in typeof(Quest9Replay).GetFields())
            if (f.FieldType == typeof(SpeechBubble)) f.SetValue(r, Bubble(q, f.Name));
        // The three allies sit around the third marker; the test expects Ramirez at 45 after the
        // battle and back at 50 at the escape trigger.
        r.Ramirez = Ship<AllyShip>(q, "Ramirez", -40, -440, 50);
        r.Vayne = Ship<AllyShip>(q, "Vayne", -75, -440, 50);
        r.SanpedroShip = Ship<AllyShip>(q, "SanPedroShip", -57, -405, 50);
        r.RamirezTrans = r.Ramirez.transform;
        r.VayneTrans = r.Vayne.transform;
        r.SanpedroShipTrans = r.SanpedroShip.transform;
        r.RamirezRend = Level0.Rend(r.Ramirez.gameObject);
        r.VayneRend = Level0.Rend(r.Vayne.gameObject);
        // Both renderers start off; the test waits for VayneRend to switch on at the second
        // marker.
        r.RamirezRend.enabled = r.VayneRend.enabled = false;
        // The San Pedro hull is a child of that ship; after the battle the test expects it tagged
        // Destroyable while the ship itself is gone.
        r.SanpedroShipHull = Level0.Obj("SanPedroHull", r.SanpedroShipTrans);
        r.Fader = Anim(q, "Fader");
        r.AnimCamera = Point(q, "AnimCamera", -57, -440, 30);
        r.WaitSequence = Anim(q, "WaitSequence");
        // WaitSequence carries a BattleStart clip.
        r.WaitSequence.AddClip("BattleStart", 2);
        r.BetrayalAnim = Anim(q, "BetrayalAnim");
        // Fleet1 sits at (-57, -480), the challenge the test expects a frame after Fleet1 is
        // enabled.
        r.Fleet1 = Fleet(q, "Fleet1", -57, -480);
        r.Fleet2 = Fleet(q, "Fleet2", -140, -480);
        r.Fleet3 = Fleet(q, "Fleet3", -220, -470);
        r.Battle = Point(q, "Battle", -34, -530).gameObject.AddComponent<BattleFleet>();
        // The battle component starts disabled, and BattleObj is the same object.
        r.Battle.enabled = false;
        r.BattleObj = r.Battle.gameObject;
        return q;
    }

    /// <summary>
    /// Builds one fleet group with a single cruiser as Ship1, disabled from the start; the Quest9
    /// test waits for each group to be enabled, fires at its cruiser, then waits for the group
    /// object itself to be destroyed.
    /// </summary>
    static FleetGroupReplay Fleet(GameObject q, string name, float x, float z)
    {
        var fleet = Point(q, name, x, z).gameObject.AddComponent<FleetGroupReplay>();
        fleet.enabled = false;
        var cruiser = Ship<BattleShipCruiser>(fleet.gameObject, name + "Cruiser", x, z, 1);
        Hull<BattleCruiserHull>(cruiser);
        fleet.Ship1 = cruiser.gameObject;
        return fleet;
    }

    // The giant waits by the second marker with the player's place on its shoulder.
    static GameObject Quest10Prefab()
    {
        var q = Level0.Prefab("Quest10Replay");
        var r = q.AddComponent<Quest10Replay>();
        r.QuestTrigger = Marker(q, "QuestTrigger", -525, -342);
        r.QuestTrigger2 = Marker(q, "QuestTrigger2", -481, -150);
        r.QuestCompTrigger = Marker(q, "QuestCompTrigger", 60, -140);
        r.QuestMsg = Msg(q, "QuestMsg");
        r.QuestCompMsg = Msg(q, "QuestCompMsg");
        r.EncounterSpeech = Anim(q, "EncounterSpeech");
        r.RamirezSpeech = Anim(q, "RamirezSpeech");
        r.Monastery = Point(q, "Monastery", -540, -360);
        r.RiseCam = Point(q, "RiseCam", -470, -160, 20);
        r.AnimCamera = Point(q, "AnimCamera", 0, -100, 20);
        r.RamirezCam = Point(q, "RamirezCam", 80, -140, 20);
        var body = Anim(q, "Giant");
        // The giant stands at (-470, 0, -130), 20 units north of the second marker at (-481,
        // -150).
        body.transform.position = new Vector3(-470, 0, -130);
        body.AddClip("HitRight", 0.5f);
        body.gameObject.AddComponent<AudioSource>();
        var giant = r.Giant = body.gameObject.AddComponent<GiantControl>();
        // Animate starts true; after the second marker the test expects it false on the giant and
        // true on the player's ship.
        giant.speed = 0.05f;
        giant.Animate = true;
        giant.Splash = body.gameObject.AddComponent<ParticleSystem>();
        // Fist places the left and right fists at x -4 and 4 from the giant.
        giant.LeftFist = Fist(body, -4);
        giant.RightFist = Fist(body, 4);
        r.GiantTransform = body.transform;
        r.GiantPosition = Level0.Obj("GiantPosition", body.transform, 0, 12, 0).transform;
        // The fade texture starts fully transparent black.
        r.Fade = Level0.GuiTex("Fade", q.transform, 0.5f, 0.5f);
        r.Fade.color = new Color(0, 0, 0, 0);
        r.Encounter = Anim(q, "Encounter");
        // The frigate at (82, -111) is the challenge the test expects once the giant has risen,
        // and one FireRight tap must bring its Health to 0.
        r.LastShip = Ship<EnemyShipFrigate>(q, "Frigate", 82, -111, 1);
        Hull<FrigateHull>(r.LastShip);
        r.Scout = Ship<EncounterScout>(q, "Scout", 150, -250, 10);
        // The scout starts disabled.
        r.Scout.enabled = false;
        // Ramirez is the follower's object; the test expects it destroyed and a RamirezExplode
        // clone present after the frigate sinks.
        r.RamirezShip = Point(q, "RamirezShip", 100, -150).gameObject.AddComponent<RamirezFollow>();
        r.Ramirez = r.RamirezShip.gameObject;
        r.RamirezAnim = Point(q, "RamirezAnim", 85, -125);
        r.RamirezExplode = Level0.Prefab("RamirezExplode");
        r.CrushSound = q.AddComponent<AudioSource>();
        return q;
    }

    /// <summary>
    /// A GiantFist child at (x, 2, 3) from the giant with a 3×6×3 box left disabled; the Quest10
    /// test places the giant so the frigate sits at the right fist's offset (4, 2, 3).
    /// </summary>
    static Collider Fist(Animation giant, float x)
    {
        var fist = Level0.Obj("GiantFist", giant.transform, x, 2, 3);
        fist.AddComponent<GiantFist>();
        var c = Level0.Box(fist, 3, 6, 3, true);
        c.enabled = false;
        return c;
    }

    /// <summary>
    /// A destroyer fixed in place as a gate turret.
    /// </summary>
    static GameObject Turret(GameObject q, string name, float x, float z)
    {
        var turret = Ship<EnemyShipDestroyer>(q, name, x, z, 1);
        // A kinematic rigidbody is not moved by physics, so hits do not push the turret off the
        // gate.
        turret.rigidbody.isKinematic = true;
        Hull<DestroyerHull>(turret);
        return turret.gameObject;
    }

    /// <summary>
    /// Quest11's two turrets stand 40 apart at z 424; the challenge after the start trigger is
    /// their midpoint (340, 424), and the completion marker lies 36 units past it.
    /// </summary>
    static GameObject Quest11Prefab()
    {
        var q = Level0.Prefab("Quest11Replay");
        var r = q.AddComponent<Quest11Replay>();
        r.StartTrigger = Area<AreaTrigger>(q, "StartTrigger", 354, 184);
        r.GateTurret1 = Turret(q, "GateTurret1", 320, 424);
        r.GateTurret2 = Turret(q, "GateTurret2", 360, 424);
        r.QuestCompTrigger = Marker(q, "QuestCompTrigger", 340, 460, true);
        r.QuestCompMsg = Msg(q, "QuestCompMsg");
        return q;
    }

    // Vayne, heavy enough to turn onto her shooting place, and the ending that follows.
    static GameObject Quest12Prefab()
    {
        var q = Level0.Prefab("Quest12Replay");
        var r = q.AddComponent<Quest12Replay>();
        r.QuestTrigger = Marker(q, "QuestTrigger", 355, 434, true);
        r.StartTrigger = Area<AreaTrigger>(q, "StartTrigger", 424, 515);
        r.Rockfall2Trigger = Area<AreaTrigger>(q, "Rockfall2Trigger", 380, 480);
        r.Rockfall3Trigger = Area<AreaTrigger>(q, "Rockfall3Trigger", 360, 460);
        r.QuestCompTrigger = Marker(q, "QuestCompTrigger", 330, 420);
        // Public SpeechBubble and Animator fields are filled by name, so Rockfall, Rockfall2 and
        // Rockfall3, which the helper below checks for "Play", come from this loop; each Animator
        // sits on its own point at (400, 500).
        foreach (var f in typeof(Quest12Replay).GetFields())
        {
            if (f.FieldType == typeof(SpeechBubble)) f.SetValue(r, Bubble(q, f.Name));
            if (f.FieldType == typeof(Animator)) f.SetValue(r, Point(q, f.Name, 400, 500).gameObject.AddComponent<Animator>());
        }
        var vayne = r.Vayne = Ship<VayneBoss>(q, "Vayne", 440, 540, 6);
        vayne.rigidbody.drag = 4;
        Hull<VayneBossHull>(vayne);
        r.VaynePos = vayne.transform;
        // ShootPos and Pillar are set on both the replay and Vayne, so the two refer to the same
        // points.
        r.ShootPos = vayne.ShootPos = Point(q, "ShootPos", 440, 552);
        r.Pillar = vayne.Pillar = Point(q, "Pillar", 470, 560);
        r.PlayerPosN = Point(q, "PlayerPosN", 430, 530);
        r.PlayerPosS = Point(q, "PlayerPosS", 420, 500);
        r.Blocker = Level0.Box(Point(q, "Blocker", 400, 470).gameObject, 10, 10, 2, false);
        r.EndBlocker = Level0.Box(Point(q, "EndBlocker", 450, 580).gameObject, 10, 10, 2, false);
        // Both blockers start off; the helper expects Blocker on after the start trigger and then
        // Blocker off with EndBlocker on when the completion marker's collider is enabled.
        r.Blocker.enabled = r.EndBlocker.enabled = false;
        r.FallingRocks = Point(q, "FallingRocks", 400, 500).gameObject.AddComponent<ParticleSystem>();
        // Emission starts at 0; the helper expects 4 while the first rockfall plays, and the
        // Quest12 test expects 0 again at the end.
        r.FallingRocks.emissionRate = 0;
        // The ending is a separate prefab handed to the replay as NextQuest; the tests find it by
        // its "(Clone)" name once the completion marker is entered.
        var end = Level0.Prefab("EndSequenceReplay");
        end.AddComponent<AudioSource>();
        var ending = end.AddComponent<EndSequenceReplay>();
        ending.Fader = Level0.GuiTex("Fader", end.transform, 0.5f, 0.5f);
        ending.Fader.color = new Color(0, 0, 0, 0);
        // The ending's animator and camera both start disabled; the ending test waits for AnimCam
        // to be enabled.
        ending.anim = Level0.Obj("Ending", end.transform).AddComponent<Animator>();
        ending.anim.enabled = false;
        var cam = Level0.Obj("AnimCam", end.transform);
        // The ending camera carries the MainCamera tag.
        cam.tag = "MainCamera";
        ending.AnimCam = cam.AddComponent<Camera>();
        ending.AnimCam.enabled = false;
        r.NextQuest = end;
        return q;
    }

    // ---- J35: launching a replay from its icon ----

    [Fact]
    public void OkayOnATappedIconStartsOneCopyOfItsReplayAndReturnsToTheWorld()
    {
        // Comp1 is the stage at which the Catan icon offers its replay.
        LoadGame("Quest3", "Comp1");
        var icon = Find<QuestIcon>("QuestIconCatan");
        var world = Find<WorldMap>("WorldMap");
        icon.ReplayQuest = Quest3Prefab();
        // The icon only answers while the world map is in map mode, so the map button is tapped
        // first.
        Tap(Find<GUITexture>("MapButton"));
        Assert.True(world.MapMode);
        Press(icon.guiTexture);
        Assert.Equal("DialogOpen", icon.Dialog.LastPlayed);
        Tap(icon.Okay);
        // One frame lets the launched replay appear before it is looked up.
        Frames(1);

        // Unity names an instantiated copy after its prefab with "(Clone)" appended.
        var first = GameObject.Find("Quest3Replay(Clone)");
        Assert.True(first != null);
        Assert.Equal("DialogClose", icon.Dialog.LastPlayed);
        Assert.False(world.MapMode);
        Assert.True(Find<FloatingJoystick>("Joystick").enabled);
        // After Okay the map is closed, the joystick is back and the camera follows the player
        // again.
        Assert.Equal(Player.transform, Find<ShipCamera>("CameraPivot").target);

        // Launching again must remove the first copy; Unity's == reports a destroyed object as
        // null.
        var second = Launch<Quest3Replay>(icon, icon.ReplayQuest);
        Assert.True(first == null);
        Assert.True(second != null);
    }

    [Fact]
    public void TheDialogNeedsATapBeganAndEndedOnABronzeOrSilverIconOnTheMapAndCancelClosesIt()
    {
        // Quest4 and Quest9 are given stages other than Comp1 and Comp2, and the loop below
        // expects their icons to open no dialog.
        PlayerPrefs.SetString("Quest4", "Comp3");
        PlayerPrefs.SetString("Quest9", "Comp");
        LoadGame("Quest3", "Comp2");
        var catan = Find<QuestIcon>("QuestIconCatan");
        catan.ReplayQuest = Quest3Prefab();
        // Pressing before map mode is on opens nothing.
        Press(catan.guiTexture);
        Assert.Null(catan.Dialog.LastPlayed);

        Tap(Find<GUITexture>("MapButton"));
        Vector2 p = Level0.ScreenPoint(catan.guiTexture);
        // The touch begins 200 pixels right of the icon and ends on it, which must not open the
        // dialog either.
        Touch(p.x + 200, p.y, TouchPhase.Began);
        Frames(1);
        Touch(p.x, p.y, TouchPhase.Ended);
        Frames(1);
        // Clears the injected touches so they do not carry into the presses below.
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
        // Cancel closes the dialog but leaves the map open and launches no replay.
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
        // The replay moves the player to its start and raises a challenge marker at y 11, here
        // over the Ramirez trigger rather than the Catan trigger.
        Assert.Equal(new Vector3(-150, 2.1f, -240), Player.transform.position);
        Assert.True(Map.ChallengeActive);
        Assert.Equal(new Vector3(-278, 11, -118), Map.Challenge);

        Enter(r.CatanTrigger, () => Played(r.DefendSpeech));
        Assert.Equal("Battle", Find<MusicMan>("Music").CurrentMusic);
        Enter(r.RamirezTrigger, () => Played(r.RamirezSpeech));
        Fire(r.Ramirez);
        Until(() => Played(r.DamnSpeech));
        // By DamnSpeech Ramirez has turned to escape.
        Assert.True(r.Ramirez.escape);
        Until(() => Played(r.EscapeSpeech));
        Enter(r.QuestCompTrigger, () => Played(r.QuestCompMsg, "QuestMessageOpen"));
        Confirm(r.QuestCompMsg);

        // Bronze to silver pays 500 coins, which reach both the shop and the saved file as a
        // tab-separated line.
        AssertMedal(r, "Quest3", icon);
        Assert.Equal(500, Find<Shop>("Shop").Coins);
        Assert.Contains("int\tCoins\t500", SavedFile);
        // The replay leaves the next quest's stage unset.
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

        // Entering the start trigger moves the challenge to the event trigger, (470, 11, -318).
        Enter(r.StartTrigger, () => Map.Challenge == new Vector3(470, 11, -318));
        Enter(r.EventTrigger, () => Played(r.WhyAttackSpeech));
        Fire(r.LastShip);
        var gate = Find<Gate>("TikenharuGate");
        // Reaching the completion marker opens the Tikenharu gate.
        Enter(r.QuestCompTrigger, () => gate.Opened);
        Confirm(r.QuestCompMsg);

        // Silver to gold ends at Comp3 and, unlike the bronze replays, leaves the coins at 0.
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
        // The Kraken takes one hit in each of its three attack phases, and each hit waits for its
        // phase.
        foreach (var phase in new[] { "Attack1", "Attack2", "Attack3" })
        {
            Until(() => boss.Phase == phase);
            Fire(boss.KrakenCol);
        }
        // After the third hit the challenge moves to FinPos.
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

        // The start trigger moves the challenge to the Ramirez trigger at (-337, 291).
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
        // The replay launches from its own icon, but the medal is checked on the Kraken icon.
        var leviathanIcon = LeviathanIcon();
        var r = Launch<Quest7Replay>(leviathanIcon, Quest7Prefab());
        Assert.Equal(new Vector3(-81, 2.1f, 300), Player.transform.position);
        Assert.Equal(new Vector3(-50, 11, 310), Map.Challenge);

        Enter(r.BlackTrigger, () => Map.Challenge == new Vector3(-11, 11, 441));
        var l = r.Leviathan;
        Enter(r.LeviathanTrigger, () => l.Phase == "Attack");
        // Each of the three hits waits for an Attack phase and then for it to end, so no two hits
        // land in the same attack.
        for (int hit = 0; hit < 3; hit++)
        {
            Until(() => l.Phase == "Attack");
            Fire(l.Col);
            Until(() => l.Phase != "Attack");
        }
        // After the third hit the challenge returns to the black trigger's place.
        Until(() => Map.Challenge == new Vector3(-50, 11, 310));
        Assert.True(l.Defeat);
        var loc = r.TreasureLoc.position;
        Enter(r.QuestCompTrigger, () => Played(r.QuestCompMsg, "QuestMessageOpen"));
        Assert.Equal(loc, GameObject.Find("QuestTreasure(Clone)").transform.position);
        Confirm(r.QuestCompMsg);

        var kraken = Find<QuestIcon>("QuestIconKraken");
        AssertMedal(r, "Quest7", kraken);
        // The Kraken icon's bronze star ends at scale 0.3 while the Leviathan icon's silver star
        // stays at 0.
        Assert.Equal(0.3f, kraken.Bstar.localScale.x, 3);
        Assert.Equal(0f, leviathanIcon.Sstar.localScale.x);
        Assert.Contains("int\tCoins\t500", SavedFile);
    }

    [Fact]
    public void Quest9ReplayWinsTheFleetBattleSurvivesTheBetrayalAndRaisesBronzeToSilverWith500Coins()
    {
        LoadGame("Quest9", "Comp1");
        var icon = Find<QuestIcon>("QuestIconBattle");
        var r = Launch<Quest9Replay>(icon, Quest9Prefab());
        Assert.Equal(new Vector3(80, 2.1f, -124), Player.transform.position);
        Assert.Equal(new Vector3(106, 11, -83), Map.Challenge);

        Enter(r.QuestTrigger, () => Played(r.QuestMsg, "QuestMessageOpen"));
        Confirm(r.QuestMsg);
        Until(() => Map.Challenge == new Vector3(24, 11, -386));
        Enter(r.QuestTrigger2, () => r.VayneRend.enabled);
        Until(() => Map.Challenge == new Vector3(-57, 11, -426));
        // Entering the third marker turns the map off.
        Enter(r.QuestTrigger3, () => !Map.enabled);
        Until(() => r.Fleet1.enabled);
        // One more frame passes before the challenge moves onto Fleet1.
        Frames(1);
        Assert.Equal(new Vector3(-57, 11, -480), Map.Challenge);
        foreach (var fleet in new[] { r.Fleet1, r.Fleet2, r.Fleet3 })
        {
            Until(() => fleet.enabled);
            Fire(fleet.Ship1.transform);
            // A destroyed group compares equal to null under Unity's ==.
            Until(() => fleet == null);
        }
        Until(() => Map.Challenge == new Vector3(-312, 11, -508));
        Assert.Equal("Destroyable", r.SanpedroShipHull.tag);
        Assert.True(r.SanpedroShip == null);
        // Ramirez ends the battle at 45 and is brought back to 50 by the escape trigger.
        Assert.Equal(45, r.Ramirez.Health);
        Enter(r.EscapeTrigger, () => r.Ramirez.Health == 50);
        Enter(r.QuestTrigger4, () => Played(r.DealSpeech));
        Confirm(r.QuestCompMsg);

        AssertMedal(r, "Quest9", icon);
        Assert.Contains("int\tCoins\t500", SavedFile);
    }

    [Fact]
    public void Quest10ReplayLetsThePlayerSteerTheGiantAgainAndRaisesBronzeToSilver()
    {
        LoadGame("Quest10", "Comp1");
        var icon = Find<QuestIcon>("QuestIconGiant");
        var r = Launch<Quest10Replay>(icon, Quest10Prefab());
        Assert.Equal(new Vector3(-485, 2.1f, -400), Player.transform.position);
        Assert.Equal(new Vector3(-525, 11, -342), Map.Challenge);

        Enter(r.QuestTrigger, () => Played(r.QuestMsg, "QuestMessageOpen"));
        Confirm(r.QuestMsg);
        Until(() => Map.Challenge == new Vector3(-481, 11, -150));
        Enter(r.QuestTrigger2, () => Find<ShipCamera>("CameraPivot").target == r.RiseCam);
        Until(() => Map.Challenge == new Vector3(82, 11, -111));
        var ship = Player.GetComponent<ShipControl>();
        Assert.True(ship.Animate);
        Assert.False(r.Giant.Animate);

        var giant = r.Giant.transform;
        // Puts the giant so the frigate sits at the giant's local (4, 2, 3), the right fist's
        // offset, before FireRight is tapped.
        giant.position = r.LastShip.transform.position - giant.rotation * new Vector3(4, 2, 3);
        Tap(Find<GUITexture>("FireRight"));
        Assert.Equal(0, r.LastShip.Health);
        Until(() => r.QuestCompTrigger.collider.enabled);
        Assert.True(r.Ramirez == null);
        Assert.True(GameObject.Find("RamirezExplode(Clone)") != null);
        // Once Ramirez is gone the player's ship stops animating and the completion marker's
        // collider is enabled.
        Assert.False(ship.Animate);
        Enter(r.QuestCompTrigger, () => Played(r.QuestCompMsg, "QuestMessageOpen"));
        Confirm(r.QuestCompMsg);

        AssertMedal(r, "Quest10", icon);
        // This replay writes 0 coins to the save.
        Assert.Contains("int\tCoins\t0", SavedFile);
    }

    [Fact]
    public void Quest11ReplayOpensTheGreyLandGateOnceBothTurretsAreSunkAndRaisesBronzeToSilver()
    {
        LoadGame("Quest11", "Comp1");
        var icon = Find<QuestIcon>("QuestIconGreyLand");
        var r = Launch<Quest11Replay>(icon, Quest11Prefab());
        Assert.Equal(new Vector3(296, 2.1f, 154), Player.transform.position);
        Assert.Equal(new Vector3(354, 11, 184), Map.Challenge);

        Enter(r.StartTrigger, () => Map.Challenge == new Vector3(340, 11, 424));
        var gate = Find<Gate>("GreyGate1");
        Fire(r.GateTurret1.transform);
        // With one turret sunk the gate stays shut for 200 frames; only the second turret opens
        // it.
        Frames(200);
        Assert.False(gate.Opened);
        Fire(r.GateTurret2.transform);
        Until(() => gate.Opened);
        // The Tikenharu gate's first leaf is checked at 270 degrees, to one decimal place.
        Assert.Equal(270, Find<Gate>("TikenharuGate").Gate1.localEulerAngles.y, 1);
        Enter(r.QuestCompTrigger, () => Played(r.QuestCompMsg, "QuestMessageOpen"));
        Confirm(r.QuestCompMsg);

        // AssertMedal is told the saved file is not expected to change here.
        AssertMedal(r, "Quest11", icon, saved: false);
    }

    // Drives Quest12Replay from the castle icon to the moment it starts the ending.
    static Quest12Replay Quest12ReplayToItsEnd(out QuestIcon icon)
    {
        LoadGame("Quest12", "Comp1");
        icon = Find<QuestIcon>("QuestIconCastle");
        var r = Launch<Quest12Replay>(icon, Quest12Prefab());
        Assert.Equal(new Vector3(337, 2.1f, 393), Player.transform.position);
        Assert.Equal(new Vector3(355, 11, 434), Map.Challenge);
        // The objective is kept so the test can check the waterfall sequence leaves it as it was.
        var objective = Map.Objective;
        var waterfall = Find<Animator>("WaterfallDoor");
        var joystick = Find<FloatingJoystick>("Joystick");

        Enter(r.QuestTrigger, () => waterfall.Triggers.Contains("Open"));
        // The joystick is off while the waterfall opens and comes back before the challenge is
        // checked at the start trigger.
        Until(() => joystick.enabled);
        Assert.Equal(new Vector3(424, 11, 515), Map.Challenge);
        Assert.Equal(objective, Map.Objective);
        Assert.True(Find<Gate>("GreyGate1").Opened && Find<Gate>("GreyGate2").Opened);
        Enter(r.StartTrigger, () => waterfall.Triggers.Contains("Close"));
        Assert.True(r.Blocker.enabled);
        // Vayne turns hostile after the start trigger closes the waterfall, and one Fire is enough
        // to start the rockfall.
        Until(() => r.Vayne.Hostile);
        Fire(r.Vayne);
        Until(() => r.Rockfall.Triggers.Contains("Play"));
        Assert.Equal(4, r.FallingRocks.emissionRate);
        Until(() => r.QuestCompTrigger.collider.enabled);
        // When the completion marker's collider is enabled the entry blocker is off and the end
        // blocker on.
        Assert.True(!r.Blocker.enabled && r.EndBlocker.enabled);
        Enter(r.Rockfall2Trigger, () => r.Rockfall2.Triggers.Contains("Play"));
        Enter(r.Rockfall3Trigger, () => r.Rockfall3.Triggers.Contains("Play"));
        // Entering the completion marker creates the ending, which is where this helper stops.
        Enter(r.QuestCompTrigger, () => GameObject.Find("EndSequenceReplay(Clone)") != null);
        return r;
    }

    [Fact]
    public void Quest12ReplayBeatsVayneAgainUnderTheChallengeMarkerAndRaisesBronzeToSilver()
    {
        var r = Quest12ReplayToItsEnd(out var icon);
        // The rock particles are back to no emission by the time the ending starts.
        Assert.Equal(0, r.FallingRocks.emissionRate);
        AssertMedal(r, "Quest12", icon);
    }

    [Fact]
    public void EndSequenceReplayPlaysTheEndingAgainWithoutTouchingTheSave()
    {
        Quest12ReplayToItsEnd(out _);
        // The save is kept as text so the test can compare it after the ending.
        string saved = SavedFile;
        var end = GameObject.Find("EndSequenceReplay(Clone)").GetComponent<EndSequenceReplay>();
        Until(() => end.AnimCam.enabled);
        Assert.False(Find<Camera>("Camera").enabled);
        Assert.Contains("Play", end.anim.Triggers);
        Assert.True(end.audio.isPlaying);
        // Fader alpha at 0.5 or more shows the screen has started fading.
        Assert.True(end.Fader.color.a >= 0.5f);
        // Checkpoints, lighthouse zones and the castle part are hidden while the ending plays.
        foreach (var name in new[] { "SavePoint2", "SavePoint10", "LighthouseZone2", "LighthouseZone10", "CastlePart1" })
            Assert.False(Find<Renderer>(name).enabled, name);

        // Waits, with 6000 passed to Until, for the ending object to destroy itself; afterwards
        // the main camera and joystick return and the player is within 0.5 of (333, 2.1, 422).
        Until(() => end == null, 6000);
        Assert.True(Find<Camera>("Camera").enabled);
        Assert.True(Find<FloatingJoystick>("Joystick").enabled);
        Assert.True(Vector3.Distance(new Vector3(333, 2.1f, 422), Player.transform.position) < 0.5f);
        Assert.Equal("GuiFadeIn", Find<Animation>("GUI").LastPlayed);
        Until(() => Find<MusicMan>("Music").CurrentMusic == "Background");
        // The ending leaves the saved file and the QuestEnd key as they were.
        Assert.Equal(saved, SavedFile);
        Assert.Equal("", PlayerPrefs.GetString("QuestEnd"));
    }

    [Fact]
    public void AReplayEndsWithNoRewardWhenThePlayersHealthDropsBelowOne()
    {
        // A lighthouse checkpoint, 25 health and 20 ammo are set before loading so the player
        // cannot last the fight.
        PlayerPrefs.SetInt("Location", 2);
        PlayerPrefs.SetInt("Health", 25);
        PlayerPrefs.SetInt("Ammo", 20);
        LoadGame("Quest7", "Comp1");
        var r = Launch<Quest7Replay>(LeviathanIcon(), Quest7Prefab());
        var ship = Player.GetComponent<ShipControl>();
        var l = r.Leviathan;
        Enter(r.BlackTrigger, () => Map.Challenge == new Vector3(-11, 11, 441));
        Enter(r.LeviathanTrigger, () => l.Phase == "Attack");
        // Twelve shots at the Leviathan's collision.
        Fire(l.Col, 12);
        // The replay destroys itself when the player's health drops below one.
        Until(() => r == null);

        // Health ends at -5, 30 below the 25 set above.
        Assert.Equal(-5, ship.Health);
        Assert.True(l == null);
        Assert.False(Map.ChallengeActive);
        // The quest keeps Comp1, no coins are paid and no silver star appears on the Kraken icon.
        Assert.Equal("Comp1", PlayerPrefs.GetString("Quest7"));
        Assert.Equal(0, Find<Shop>("Shop").Coins);
        Assert.Equal(0f, Find<QuestIcon>("QuestIconKraken").Sstar.localScale.x);
    }
}
