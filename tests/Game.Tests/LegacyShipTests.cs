/*
 * Tests four older player ship scripts and two small motion scripts. Legacy builds a ship beside
 * the loaded player's ship with a Rigidbody, gun transforms, a hull, a Sinker wreck and an
 * anchorage. It returns the component as dynamic so one test body can drive any of the four types,
 * with PlayerManOfWar used for any other string. The HUD's fire buttons and touch steering are
 * used as in play, and Balls counts the ship's own shots by the "Legacy" tag on its ball prefab.
 */
using UnityEngine;
using Xunit;

public class LegacyShipTests : Host
{
    static Transform At(Transform ship, string name, float x, float z, float yaw)
    {
        var t = Level0.Obj(name, ship, x, 1, z).transform;
        t.localEulerAngles = new Vector3(0, yaw, 0);
        return t;
    }

    // A legacy ship abeam of the player's (at x 0): its own guns (balls tagged "Legacy" to count them), hull
    // and Sinker wreck, in the fields the prefab would hold.
    static dynamic Legacy(string type, float x)
    {
        var go = Level0.Obj("Legacy", null, x, 2.1f, 0);
        var rb = go.AddComponent<Rigidbody>();
        rb.useGravity = false;
        rb.drag = 0.5f;
        go.AddComponent<AudioSource>();
        dynamic ship = type switch
        {
            "PlayerCruiser" => go.AddComponent<PlayerCruiser>(),
            "PlayerDestroyer" => go.AddComponent<PlayerDestroyer>(),
            "PlayerDestroyerScript" => go.AddComponent<PlayerDestroyerScript>(),
            _ => go.AddComponent<PlayerManOfWar>(),
        };
        var ball = Level0.CannonBallPrefab(2);
        ball.tag = "Legacy";
        ship.CannonBall = ball;
        ship.Health = 10;
        var t = go.transform;
        ship.ForwardCannonA = At(t, "BowA", -0.8f, 6, 0);
        ship.ForwardCannonB = At(t, "BowB", 0.8f, 6, 0);
        // Side guns are set by reflection from their numbered names. Guns 1 to 3 sit at x -3
        // facing -90 and guns 4 to 6 at x 3 facing 90, with z from 2 * (i % 3) - 2: gun 1 at z 0,
        // gun 2 at 2, gun 3 at -2.
        for (int i = 1; i <= 6; i++)
            ((object)ship).GetType().GetField("SideCannon" + i).SetValue(ship,
                At(t, "Side" + i, i <= 3 ? -3 : 3, 2 * (i % 3) - 2, i <= 3 ? -90 : 90));
        var hull = Level0.Obj("Hull", t);
        Level0.Box(hull, 4.5f, 3, 10.5f, false);
        ship.HullCollision = hull.AddComponent<HullCollision>();
        var wreck = Level0.Prefab("Sinker");
        var sinking = wreck.AddComponent<Sinking>();
        sinking.Ship = wreck;
        sinking.Watersplash = wreck.AddComponent<ParticleEmitter>();
        ship.Sinker = wreck;
        ship.AnimationTarget = Level0.Obj("Anchorage", null, 50, 0, 50).transform;
        return ship;
    }

    static void NewGame()
    {
        LoadPastTutorial();
    }

    static int Balls => GameObject.FindGameObjectsWithTag("Legacy").Length;

    // The player's ship (at x 0) fires its left broadside into a legacy ship 14 to its left.
    [Theory]
    [InlineData("PlayerCruiser")]
    [InlineData("PlayerDestroyer")]
    [InlineData("PlayerDestroyerScript")]
    [InlineData("PlayerManOfWar")]
    public void ALegacyShipSailsFiresTakesHullHitsAndSinksIntoAReload(string type)
    {
        NewGame();
        dynamic ship = Legacy(type, -14);
        ship.Health = 2;
        ship.Ammo = 20;
        Transform t = ship.transform;
        GameObject go = ship.gameObject;

        // A touch is dragged 80 up from (200, 200) and held for 50 frames, and the legacy ship
        // moves forward in z.
        Touch(200, 200, TouchPhase.Began);
        Frames(1);
        Touch(200, 280, TouchPhase.Moved);
        Frames(50);
        Input.SetTouches();
        Assert.True(t.position.z > 1);

        Tap(Find<GUITexture>("FireForward"));
        Assert.Equal(18, (int)ship.Ammo);
        Assert.Equal(2, Balls);
        Tap(Find<GUITexture>("FireLeft"));
        Frames(20);
        // The left broadside costs this ship 3 balls, and one hit takes Health from 2 to 1.
        Assert.Equal(1, (int)ship.Health);
        Assert.Equal(15, (int)ship.Ammo);

        Frames(50);
        Vector3 last = t.position;
        Tap(Find<GUITexture>("FireLeft"));
        Frames(20);
        // After 50 more frames a second broadside sinks it: the object is gone and its Sinker
        // clone lies at its last x.
        Assert.True(go == null);
        Assert.Equal(last.x, GameObject.Find("Sinker(Clone)").transform.position.x, 0);
        Assert.Equal(2, GameObject.FindGameObjectsWithTag("Player").Length);
        Assert.DoesNotContain(Debug.messages, m => m.StartsWith("Error"));
    }

    static void Fire(string button, int seconds = 0)
    {
        Frames(seconds * 50);
        Tap(Find<GUITexture>(button));
    }

    [Theory]
    [InlineData("PlayerCruiser")]
    [InlineData("PlayerDestroyer")]
    [InlineData("PlayerDestroyerScript")]
    [InlineData("PlayerManOfWar")]
    public void BroadsidesNeedSixBallsTheBowTwoAndEachGunWaitsOutItsReload(string type)
    {
        NewGame();
        dynamic ship = Legacy(type, 100);
        ship.Ammo = 11;
        var fired = new int[3];
        Fire("FireLeft");
        // One ball leaves per frame, giving 1, 2 and 3 live shots over three frames.
        for (int i = 0; i < 3; i++) { fired[i] = Balls; Frames(1); }
        Assert.Equal(new[] { 1, 2, 3 }, fired);
        // Starting from 11, two lefts together cost 3, leaving 8. A right then leaves 5, and a
        // left a second later still leaves 5, with fewer than six. The bow then leaves 3, at once
        // again still 3, a second later 1, and with one ball left it fires nothing.
        Fire("FireLeft");
        Assert.Equal(8, (int)ship.Ammo);
        Fire("FireRight");
        Assert.Equal(5, (int)ship.Ammo);
        Fire("FireLeft", 1);
        Assert.Equal(5, (int)ship.Ammo);

        Fire("FireForward");
        Assert.Equal(3, (int)ship.Ammo);
        Fire("FireForward");
        Assert.Equal(3, (int)ship.Ammo);
        Fire("FireForward", 1);
        Assert.Equal(1, (int)ship.Ammo);
        Fire("FireForward", 1);
        Assert.Equal(1, (int)ship.Ammo);
    }

    static void Drop(string name, Vector3 at, bool clone)
    {
        // A cloned pickup is instantiated from a prefab, so its name ends in "(Clone)"; a plain
        // one is the object itself, moved into place.
        var pickup = clone ? Level0.Prefab(name) : Level0.Obj(name);
        Level0.Box(pickup, 2, 2, 2, true);
        if (clone) Object.Instantiate(pickup, at, Quaternion.identity);
        else pickup.transform.position = at;
    }

    // Enemies drop pickups as clones; the plain-named ones the new ship takes count for nothing.
    [Theory]
    [InlineData("PlayerCruiser")]
    [InlineData("PlayerDestroyer")]
    [InlineData("PlayerDestroyerScript")]
    [InlineData("PlayerManOfWar")]
    public void ClonedPickupsGoIntoTheShipsOwnStoresAndAnimationPinsIt(string type)
    {
        NewGame();
        dynamic ship = Legacy(type, 100);
        Transform t = ship.transform;
        foreach (var name in new[] { "Health", "Ammo", "Coins", "Chest" })
        {
            Drop(name, t.position, true);
            Drop(name, t.position, false);
        }
        Frames(2);
        // Only the clones count: Health 10 becomes 15, Ammo reads 10, and Coins and Chest together
        // give 110.
        Assert.Equal(new[] { 15, 10, 110 }, new int[] { ship.Health, ship.Ammo, ship.Coins });

        ship.Animate = true;
        ship.Health = 0;
        Fire("FireForward");
        // With Animate set, the tap fires nothing; the ship turns kinematic and is pinned on
        // AnimationTarget.
        Assert.True((bool)ship.rigidbody.isKinematic);
        Assert.Equal(ship.AnimationTarget.position, t.position);
        Assert.Equal(10, (int)ship.Ammo);
        ship.Animate = false;
        Frames(2);
        // Once Animate is cleared, Health 0 removes the ship within two frames.
        Assert.True((GameObject)ship.gameObject == null);
    }

    [Fact]
    public void TheTiltRollsTheBallAndTheFollowerEasesOntoItsTargetInXAndY()
    {
        var ball = Level0.Obj("Ball");
        ball.AddComponent<Rigidbody>().useGravity = false;
        Level0.Sphere(ball, 0.5f, false);
        ball.AddComponent<RollABall>().speed = 100;
        var follower = Level0.Obj("Follower", null, 0, 0, 7).AddComponent<SmoothFollow2D>();
        follower.target = Level0.Obj("Target", null, 10, -5, 3).transform;

        Frames(10);
        // Without tilt the ball stays at the origin, while the follower is already part way to x
        // 10.
        Assert.Equal(Vector3.zero, ball.transform.position);
        Assert.InRange(follower.transform.position.x, 1, 9);
        Input.SetAcceleration(new Vector3(0.3f, -0.4f, 0));
        Frames(50);
        Vector3 travel = ball.transform.position;
        Assert.Equal(0.8f, travel.normalized.x, 3);
        Assert.Equal(0.6f, travel.normalized.z, 3);
        // A sphere of radius 0.5 has circumference π, so rolling without slipping turns it by
        // distance / π * 360 degrees, with its up axis leaning toward the travel.
        Assert.Equal(travel.magnitude / Mathf.PI * 360, Mathf.Acos(ball.transform.up.y) * Mathf.Rad2Deg, 0);
        Assert.True(Vector3.Dot(ball.transform.up, travel) > 0);
        // The follower ends on the target's x and y but keeps its own z of 7.
        Assert.InRange(Vector3.Distance(new Vector3(10, -5, 7), follower.transform.position), 0, 0.05f);
    }
}
