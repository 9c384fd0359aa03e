/*
 * Scene tests for the Kraken, Leviathan and Giant boss fights, and for the collision and fireball
 * pieces those fights use. Static builders put each boss together from plain objects, giving each
 * one clips paired with numbers, audio sources, child parts, trigger colliders and prefabs, and
 * filling every field the boss script reads. Each fight test builds the boss, runs a frame or two,
 * and then starts the boss coroutine itself, as the quest scripts named beside those calls do. It
 * then advances the game with Until, Frames, Tap, Press and Touch, and checks phases, last played
 * clips, health, music and spawned clones by name.
 */
using UnityEngine;
using Xunit;

public class BossTests : ShipScenes
{
    /// <summary>
    /// Builds the Kraken fight with these parts: the boss object at z 30 with the body as its
    /// child, four tentacle children, a camera point 20 up, the quest message box, and a separate
    /// trigger of radius 3 at z 14 that KrakenCollision watches.
    /// </summary>
    static KrakenBoss Kraken()
    {
        var go = Level0.Obj("KrakenBoss", null, 0, 2.1f, 30);
        go.AddComponent<AudioSource>();
        var boss = go.AddComponent<KrakenBoss>();
        var body = Level0.Obj("Kraken", go.transform);
        Clips(body, ("Encounter", 3), ("Roar", 1), ("Dive", 2), ("Die", 3));
        body.AddComponent<AudioSource>();
        boss.Kraken = body.AddComponent<Kraken>();
        // Called once for each index from 1 to 4, so the four tentacles differ only in their names
        // and the fields they are assigned to.
        Tenticle Arm(int i)
        {
            var arm = Level0.Obj("Tenticle" + i, go.transform);
            Clips(arm, ("Rise", 1), ("Strike", 0.5f), ("Sink", 1));
            return arm.AddComponent<Tenticle>();
        }
        boss.Tenticle1 = Arm(1); boss.Tenticle2 = Arm(2); boss.Tenticle3 = Arm(3); boss.Tenticle4 = Arm(4);
        boss.KrakenPos = body.transform;
        boss.CamAnim = Level0.Obj("KrakenCam", null, 0, 20, 0).transform;
        boss.QuestMsg = Level0.MessageBox<QuestMessage>("KrakenMsg", null);
        var col = Level0.Obj("KrakenCollision", null, 0, 3, 14);
        Level0.Sphere(col, 3, true);
        boss.KrakenCol = col.AddComponent<KrakenCollision>();
        return boss;
    }

    [Fact]
    public void KrakenFightNeedsAHitInThreeRoundWindowsAndTentaclesStrikeTheShipBesideThem()
    {
        var me = Sail();
        var boss = Kraken();
        var cam = Find<ShipCamera>("CameraPivot");
        var music = Find<MusicMan>("Music");
        Frames(1);
        boss.StartCoroutine(boss.Fight()); // as Quest5 does
        // StartCoroutine runs Fight up to its first yield before returning, which is why the
        // Encounter clip and the disabled joystick can be checked before any frame passes.
        Assert.Equal("Encounter", boss.Kraken.animation.LastPlayed);
        Assert.False(Find<FloatingJoystick>("Joystick").enabled);
        Until(() => boss.QuestMsg.animation.LastPlayed == "QuestMessageOpen");
        boss.QuestMsg.Button.enabled = true; // as its open clip does
        Tap(boss.QuestMsg.Button);
        Until(() => boss.Phase == "Attack1");
        Assert.True(Find<FloatingJoystick>("Joystick").enabled);

        // Round 1: four strikes around the bow, all more than 5 from the ship; then a missed window.
        Until(() => cam.target == boss.KrakenPos);
        Assert.Equal("Roar", boss.Kraken.animation.LastPlayed);
        Assert.Equal("Battle", music.CurrentMusic);
        // After the Roar, tentacle 4 sits within 0.1 of (2, 2.1, 20) and has already played Sink.
        // Health is still 50, so none of round 1's strikes hurt the ship.
        Assert.True(Vector3.Distance(new Vector3(2, 2.1f, 20), boss.Tenticle4.transform.position) < 0.1f);
        Assert.Equal("Sink", boss.Tenticle4.animation.LastPlayed);
        Assert.Equal(50, me.Health);
        // The test waits for Dive without firing, so the window passes unused, and the phase is
        // still Attack1 afterwards.
        Until(() => boss.Kraken.animation.LastPlayed == "Dive");
        Assert.Equal("Attack1", boss.Phase);

        // Each pass waits for the camera to turn to the Kraken and then back to the ship, fires
        // forward once inside that window, and expects the next phase, in the order Attack2,
        // Attack3, Die.
        foreach (var next in new[] { "Attack2", "Attack3", "Die" })
        {
            Until(() => cam.target == boss.KrakenPos);
            Until(() => cam.target == me.transform); // the window opens
            Press("FireForward");
            Until(() => boss.Phase == next, 20);
        }
        // Round 3's first and last strikes land 3.6 from the ship: 10 each.
        Assert.Equal(30, me.Health);
        Assert.Equal("Die", boss.Kraken.animation.LastPlayed);
        // Defeat is still false while Die plays; it is set some time later, and the music returns
        // to Background after it.
        Assert.False(boss.Defeat);
        Until(() => boss.Defeat, 201);
        Until(() => music.CurrentMusic == "Background");
    }

    [Fact]
    public void KrakenCollisionLatchesOnlyOnNumberedCannonballs()
    {
        // A trigger of radius 3 sits at the origin, and a gravity-free ball with a 0.3 trigger
        // starts at z 20. Through moves the ball into the trigger for one frame and then back out,
        // so each name gets exactly one entry and one exit.
        var col = Level0.Obj("KrakenCollision");
        Level0.Sphere(col, 3, true);
        var kraken = col.AddComponent<KrakenCollision>();
        var ball = Level0.Obj("CannonBall(Clone)", null, 0, 0, 20); // the legacy ball
        ball.AddComponent<Rigidbody>().useGravity = false;
        Level0.Sphere(ball, 0.3f, true);
        void Through()
        {
            ball.transform.position = Vector3.zero;
            Frames(1);
            ball.transform.position = new Vector3(0, 0, 20);
            Frames(1);
        }
        Through();
        ball.name = "FireBall(Clone)";
        Through();
        // Neither the unnumbered CannonBall(Clone) nor FireBall(Clone) sets hit.
        Assert.False(kraken.hit);
        ball.name = "CannonBall5(Clone)";
        Through();
        // Only the numbered name CannonBall5(Clone) sets hit, and the check comes five frames
        // after its pass.
        Frames(5);
        Assert.True(kraken.hit);
    }

    // The Leviathan 12 ahead of the ship, facing it, with its hull trigger and fireball.
    static Leviathan Leviathan()
    {
        var go = Level0.Obj("Leviathan", null, 0, 2.1f, 12);
        // A yaw of 180 turns it toward lower z, where the ship sails in.
        go.transform.eulerAngles = new Vector3(0, 180, 0);
        Level0.Box(go, 4, 4, 8, false);
        go.AddComponent<AudioSource>();
        Clips(go, ("Surface", 1), ("Roar", 2), ("Idle", 1), ("Attack", 1), ("Hit", 1), ("Dive", 1), ("Die", 2));
        var boss = go.AddComponent<Leviathan>();
        boss.SurfaceSplash = go.AddComponent<ParticleEmitter>();
        boss.FireBreath = go.AddComponent<ParticleSystem>();
        boss.Mouth = Level0.Obj("Mouth", go.transform, 0, 1, 4).transform;
        // The hull trigger is a child box of 6 by 4 by 10. The solid body box is smaller, at 4 by
        // 4 by 8.
        var hull = Level0.Obj("HullCollision", go.transform);
        Level0.Box(hull, 6, 4, 10, true);
        boss.Col = hull.AddComponent<HullCollision>();
        boss.FireBall = Level0.Prefab("FireBall");
        Level0.Sphere(boss.FireBall, 2, true);
        // The fireball and the boss share one Explosion prefab, so an explosion from either one
        // counts as Explosion(Clone).
        var fire = boss.FireBall.AddComponent<FireBall>();
        fire.Splash = Level0.Prefab("Splash");
        fire.Explosion = boss.Explosion = Level0.Prefab("Explosion");
        return boss;
    }

    [Fact]
    public void LeviathanTakesThreeHitsEachAnsweredByBreathDiveAndRam()
    {
        var me = Sail(5);
        var boss = Leviathan();
        Frames(2);
        boss.StartCoroutine(boss.Fight()); // as Quest7 does
        // Each round counts the fireballs first and waits for one more, so a ball left over from
        // an earlier round is not taken for the new one. It then waits for the 30-point hit before
        // firing forward.
        void Round(float z, float yaw, string next)
        {
            me.transform.position = new Vector3(0, 2.1f, z); // the player sails in, bow on
            me.transform.eulerAngles = new Vector3(0, yaw, 0);
            int balls = Count("FireBall(Clone)");
            Until(() => Count("FireBall(Clone)") > balls);
            int health = me.Health;
            Until(() => me.Health == health - 30, 60); // it reaches the hull
            Press("FireForward");
            Until(() => boss.Phase == next, 10);
        }
        Until(() => boss.Phase == "Attack");
        Assert.Equal("Battle", Find<MusicMan>("Music").CurrentMusic);
        Round(0, 0, "Roar");
        // Round 1's only damage so far is the fireball's 30, taking health from 250 to 220.
        Assert.Equal(220, me.Health);
        Until(() => boss.Phase == "Attack");
        Assert.Equal(180, me.Health); // breath 3 x 10 within 15, then 10 as it swims through the ship
        Assert.Equal(1, Count("Explosion(Clone)"));
        // After swimming through, the boss rests at z -28, which is 40 behind where it started at
        // 12.
        Assert.Equal(-28, boss.transform.position.z, 3);
        Round(-10, 180, "Roar"); // 18 away: the breath misses
        Until(() => boss.Phase == "Attack");
        // Round 2 costs 40 in all. The fireball takes 30 (180 to 150), and then only the 10 from
        // the swim-through follows, because the breath misses at 18 away.
        Assert.Equal(140, me.Health);
        Round(0, 0, "Die");
        Until(() => boss.Defeat);
        Assert.False(boss.collider.enabled);
        Assert.False(boss.SurfaceSplash.emit);
        // The last round moves to Die after the fireball's 30 (140 to 110), with no breath or ram
        // after it, and leaves one fireball from each round in the scene.
        Assert.Equal(110, me.Health);
        Assert.Equal(3, Count("FireBall(Clone)"));
    }

    [Fact]
    public void FireBallEndsOnWaterOrADestroyableAndFliesThroughAnythingElse()
    {
        Sail();
        // Three kinematic trigger cubes of size 4 stand 50 up at x -20, 0 and 20, with a fireball
        // of radius 0.5 placed 20 behind each one. Water stops its ball by name and Rock by the
        // Destroyable tag, while the Buoy has neither.
        foreach (var (name, x) in new[] { ("Water", -20f), ("Rock", 0f), ("Buoy", 20f) })
        {
            var block = Level0.Obj(name, null, x, 50, 20);
            block.tag = name == "Rock" ? "Destroyable" : "Untagged";
            block.AddComponent<Rigidbody>().isKinematic = true;
            Level0.Box(block, 4, 4, 4, true);
            var ball = Level0.Obj("FireBall(Clone)", null, x, 50, 0).AddComponent<FireBall>();
            Level0.Sphere(ball.gameObject, 0.5f, true);
            ball.Splash = Level0.Prefab("Splash");
            ball.Explosion = Level0.Prefab("Explosion");
        }
        Frames(60);
        // After 60 frames, only the ball aimed at the Buoy is left, already past z 25. The other
        // two have made one splash and one explosion between them.
        Assert.Equal(1, Count("FireBall(Clone)"));
        Assert.Equal(1, Count("Splash(Clone)"));
        Assert.Equal(1, Count("Explosion(Clone)"));
        Assert.True(GameObject.Find("FireBall(Clone)").transform.position.z > 25);
    }

    // A small scene: the joystick, camera pivot and fire buttons, and the giant with its fists.
    static GiantControl Giant(bool animate)
    {
        var joy = Level0.Obj("Joystick").AddComponent<FloatingJoystick>();
        joy.Wheel = Level0.GuiTex("Wheel", joy.transform, 0, 0, 222, 222);
        joy.Joy = Level0.GuiTex("Joy", joy.transform, 0, 0, 64, 64);
        Level0.Obj("CameraPivot");
        Level0.GuiTex("FireForward", null, 0.9f, 0.3f).gameObject.AddComponent<Button>();
        Level0.GuiTex("FireLeft", null, 0.8f, 0.15f).gameObject.AddComponent<Button>();
        Level0.GuiTex("FireRight", null, 0.95f, 0.15f).gameObject.AddComponent<Button>();
        var go = Level0.Obj("Giant");
        go.AddComponent<AudioSource>();
        Clips(go, ("Rise", 2), ("HitLeft", 1), ("HitRight", 0.6f), ("PickupCrush", 2), ("PutDown", 1), ("Leave", 2));
        var giant = go.AddComponent<GiantControl>();
        // With Animate true, the test can start Rise and wait for Animate to turn false. With
        // false, the giant stays at the origin and answers the stick right away.
        giant.Animate = animate;
        giant.speed = 0.05f;
        giant.Splash = go.AddComponent<ParticleSystem>();
        // Each fist is a child 2 up and 4 ahead, at x -3 or 3, with a trigger of radius 1.5 that
        // starts disabled. The tests read enabled to tell whether a punch is live.
        Collider Fist(float x)
        {
            var fist = Level0.Obj("GiantFist", go.transform, x, 2, 4);
            fist.AddComponent<GiantFist>().Explosion = Level0.Prefab("Explosion");
            var c = Level0.Sphere(fist, 1.5f, true);
            c.enabled = false;
            return c;
        }
        giant.LeftFist = Fist(-3);
        giant.RightFist = Fist(3);
        return giant;
    }

    // The player's thumb on the joystick: down at (200, 200), dragged up by dy pixels.
    static void Stick(float dy)
    {
        // The began touch and the moved touch come a frame apart, so the press is registered
        // before the drag.
        Touch(200, 200, TouchPhase.Began);
        Frames(1);
        Touch(200, 200 + dy, TouchPhase.Moved);
    }

    [Fact]
    public void GiantRisesThenWalksByJoystickAndItsFistsSinkShipsUntilItLeaves()
    {
        var giant = Giant(true);
        Frames(1);
        giant.StartCoroutine(giant.Rise()); // as Quest10 does
        Assert.Equal("Rise", giant.animation.LastPlayed);
        Until(() => !giant.Animate, 1300);
        Assert.Equal(18, giant.transform.position.z, 2); // 360 steps of 0.05
        // A push of 100 pixels up, held for 61 frames, walks the giant from z 18 to 21 and plays
        // Walk.
        Stick(100);
        Frames(61);
        Assert.Equal(21, giant.transform.position.z, 2);
        Assert.Equal("Walk", giant.animation.LastPlayed);
        Input.SetTouches();

        // With the giant at z 21, the left fist is at about (-3, 25), beside the frigate at (-3,
        // 27). The Destroyable rock at (3, 2, 25) sits at the right fist.
        var frigate = Ship<EnemyShipFrigate>("Frigate", -3, 27, 0, 30, new Vector3(-3, 0, 60));
        Hull<FrigateHull>(frigate);
        var rock = Level0.Obj("Rock", null, 3, 2, 25);
        rock.tag = "Destroyable";
        rock.AddComponent<Rigidbody>().isKinematic = true;
        Level0.Box(rock, 2, 2, 2, false);
        Press("FireLeft");
        Frames(1);
        Assert.True(giant.LeftFist.enabled);
        Frames(1);
        // One frame after the left fist is enabled, the frigate's health is already 0.
        Assert.Equal(0, frigate.Health);
        // The swing ends within 60 and the fist is disabled again, so the next press is taken. The
        // right fist is enabled in the same frame as that press.
        Until(() => !giant.Hitting, 60);
        Assert.False(giant.LeftFist.enabled);
        Press("FireRight");
        Assert.True(giant.RightFist.enabled);
        Assert.Equal(1, Count("Explosion(Clone)"));
        Until(() => frigate == null, 120);

        // End makes the giant leave. After the splash stops, the right fist is off and a new push
        // no longer moves the giant.
        giant.StartCoroutine(giant.End()); // as Quest10 does
        Until(() => !giant.Splash.isPlaying, 600);
        Assert.Equal("Leave", giant.animation.LastPlayed);
        Assert.False(giant.RightFist.enabled);
        float z = giant.transform.position.z;
        Stick(100);
        Frames(20);
        Assert.Equal(z, giant.transform.position.z);
    }

    [Fact]
    public void GiantOnlyTurnsOnASmallPushAndIgnoresAPunchMidSwing()
    {
        var giant = Giant(false);
        Frames(1);
        Touch(200, 200, TouchPhase.Began);
        Frames(1);
        Touch(170, 200, TouchPhase.Moved); // 0.375 to the left
        Frames(30);
        // A small push only turns the giant: it stays at the origin, faces left by more than 0.1
        // in x, and keeps playing idle.
        Assert.Equal(Vector3.zero, giant.transform.position);
        Assert.True(giant.transform.forward.x < -0.1f);
        Assert.Equal("idle", giant.animation.LastPlayed);
        Input.SetTouches();
        var crate = Level0.Obj("Crate"); // not Destroyable, at the left fist
        crate.transform.position = giant.LeftFist.transform.position;
        crate.AddComponent<Rigidbody>().isKinematic = true;
        Level0.Box(crate, 2, 2, 2, false);
        Frames(1);
        // Both presses land in the same frame. The second one, FireRight, is ignored while the
        // left swing runs, so only HitLeft plays and the right fist stays off.
        Press("FireLeft");
        Press("FireRight");
        Assert.False(giant.RightFist.enabled);
        Assert.Equal("HitLeft", giant.animation.LastPlayed);
        Frames(2);
        Assert.True(giant.LeftFist.enabled);
        // Two frames later the left fist is live beside the crate, but there is no explosion,
        // because the crate is not tagged Destroyable.
        Assert.Equal(0, Count("Explosion(Clone)"));
    }
}
