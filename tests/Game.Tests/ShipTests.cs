/*
 * Drives the player's ship through touches and taps and checks the outcome: the floating wheel
 * steering and the camera following, fire buttons with per-side reload and the reload dial,
 * broadside directions after a turn, guns per upgrade tier and ammo rules, damage per projectile,
 * sinking and respawn from the save, and pickups. Every test starts from LoadSaved and finds its
 * objects by name after running frames.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class ShipTests : SavedGame
{
    /// <summary>
    /// Fire buttons are looked up by GameObject name.
    /// </summary>
    static GUITexture Gui(string name) => Find<GUITexture>(name);

    [Fact]
    public void DraggingTheWheelSailsTheShipThatWayAndTheCameraFollows()
    {
        LoadSaved();
        var ship = Player.transform;
        var joy = Find<FloatingJoystick>("Joystick");
        var pivot = Find<ShipCamera>("CameraPivot");
        var yaw = Level0.Obj("YawCopy").AddComponent<CamYrotation>();
        yaw.Cam = pivot.transform;
        // The camera pivot has no target until the wheel is released.
        Assert.Null(pivot.target);

        // A touch low on the left half places the wheel where it lands.
        Touch(200, 200, TouchPhase.Began);
        Frames(1);
        Assert.True(joy.Wheel.enabled && joy.Joy.enabled);
        // The rim is 80 pixels out: 220 gives 20/80 = 0.25 and 280 gives 80/80 = 1, so 200 pixels
        // up clamps to (0, 1).
        Touch(200, 400, TouchPhase.Moved);   // past the rim: clamped to 1
        Frames(100);
        Assert.Equal(new Vector2(0, 1), joy.position);
        // Full forward pushes the ship along +z with no sideways drift.
        Assert.True(ship.position.z > 5 && Mathf.Abs(ship.position.x) < 0.01f);

        Touch(280, 200, TouchPhase.Moved);
        Frames(100);
        Assert.Equal(new Vector2(1, 0), joy.position);
        // Full right turns the ship to between 60 and 90 degrees in 100 frames and carries it past
        // x = 3.
        Assert.InRange(ship.eulerAngles.y, 60, 90);
        Assert.True(ship.position.x > 3);

        Input.SetTouches();
        Frames(1);
        // Releasing hides both wheel images and zeroes the position.
        Assert.False(joy.Wheel.enabled || joy.Joy.enabled);
        Assert.Equal(Vector2.zero, joy.position);
        Assert.Same(ship, pivot.target);
        Assert.True(Vector3.Distance(pivot.transform.position, ship.position) < 5);
        // The camera has turned with the ship, and the CamYrotation copy matches its yaw within
        // half a degree.
        Assert.True(pivot.transform.eulerAngles.y > 2);
        Assert.Equal(pivot.transform.eulerAngles.y, yaw.transform.eulerAngles.y, 0.5);
    }

    [Fact]
    public void OnlyALowerLeftTouchPlacesTheWheelAndASlightDragOnlyTurns()
    {
        LoadSaved();
        var ship = Player.transform;
        var joy = Find<FloatingJoystick>("Joystick");
        Vector3 start = ship.position;

        Touch(200, 200, TouchPhase.Began);
        Frames(1);
        // At a quarter deflection the ship turns over 30 degrees yet moves under 0.01.
        Touch(220, 200, TouchPhase.Moved);   // 0.25: turns, no push
        Frames(50);
        Assert.Equal(new Vector2(0.25f, 0), joy.position);
        Assert.True(ship.eulerAngles.y > 30);
        Assert.True(Vector3.Distance(start, ship.position) < 0.01f);

        Input.SetTouches();
        Frames(1);
        Touch(900, 200, TouchPhase.Began);   // right half: the fire buttons' side
        Frames(1);
        Assert.False(joy.Wheel.enabled);
        // The zero left by the earlier release is unchanged by a touch on the right.
        Assert.Equal(Vector2.zero, joy.position);
        Touch(200, 600, TouchPhase.Began);   // above 70 % of the height
        Frames(1);
        Assert.False(joy.Wheel.enabled);
    }

    [Fact]
    public void FireButtonsShootBallsThatFlyOffAndEachSideReloadsForASecond()
    {
        LoadSaved();
        var cannons = Player.GetComponent<Cannons>();
        // The dial follows FireLeft through 16 images over a 1.6-second reload.
        var dial = Level0.GuiTex("ReloadDial", null, 0.8f, 0.3f).gameObject.AddComponent<ReloadAnim>();
        dial.Button = Find<Button>("FireLeft");
        dial.ReloadTime = 1.6f;
        dial.Images = new Texture[16];
        for (int i = 0; i < 16; i++) dial.Images[i] = Level0.Tex("Reload" + i);

        // The base ship's port broadside is three balls: ammo 150 becomes 147.
        Tap(Gui("FireLeft"));
        Assert.Equal(147, cannons.Ammo);
        Assert.Equal(3, Count("CannonBall1(Clone)"));
        // The dial starts on image 0 and has stepped to image 1 five frames later.
        Assert.Same(dial.Images[0], dial.guiTexture.texture);
        var ball = GameObject.Find("CannonBall1(Clone)").transform;
        Frames(5);
        // The ship faces +z, so port is -x.
        Assert.True(ball.position.x < -8);   // to port
        Assert.Same(dial.Images[1], dial.guiTexture.texture);

        Tap(Gui("FireLeft"));   // still reloading
        Assert.Equal(147, cannons.Ammo);
        // Starboard adds three balls and the bow two: 147 - 5 = 142 and 3 + 3 + 2 = 8 balls in
        // flight.
        Tap(Gui("FireRight"));  // the other side is ready
        Tap(Gui("FireForward"));
        Assert.Equal(142, cannons.Ammo);
        Assert.Equal(8, Count("CannonBall1(Clone)"));

        Frames(50);
        // Fifty frames on, every ball has hit the sea and left a splash.
        Assert.Equal(0, Count("CannonBall1(Clone)"));   // all fell into the sea
        Assert.True(Count("Splash(Clone)") > 0);
        // Port has reloaded: 142 - 3 = 139, and once reloading ends the dial rests on its last
        // image.
        Tap(Gui("FireLeft"));
        Assert.Equal(139, cannons.Ammo);
        Until(() => !dial.Reloading);
        Assert.Same(dial.Images[15], dial.guiTexture.texture);
    }

    [Fact]
    public void ATurnedShipsBroadsidesLeaveToItsLeftAndRightAndMissItsOwnHull()
    {
        LoadSaved();
        var ship = Player.transform;
        Touch(200, 200, TouchPhase.Began);
        Frames(1);
        Touch(280, 200, TouchPhase.Moved);
        // Past 130 degrees the ship's right no longer lies along world x, so each ball's side is
        // measured by its dot product with ship.right.
        Until(() => ship.eulerAngles.y > 130, 500);
        Input.SetTouches();
        Frames(1);

        Tap(Gui("FireLeft"));
        Tap(Gui("FireRight"));
        Frames(5);
        var sides = GameObject.FindGameObjectsWithTag("Untagged").Where(go => go.name == "CannonBall1(Clone)")
            .Select(go => Vector3.Dot(go.transform.position - ship.position, ship.right)).ToList();
        Assert.Equal(3, sides.Count(x => x < -8));
        Assert.Equal(3, sides.Count(x => x > 8));
        Frames(50);
        // Health still 50 shows no ball of either broadside struck the ship's own hull.
        Assert.Equal(50, Player.GetComponent<ShipControl>().Health);
    }

    [Fact]
    public void UpgradeTiersAddGunsAndOnlyAnEmptyHoldStopsFiring()
    {
        // Tier n fires n + 2 balls per side from 150n ammo; for n = 3 that is 5 balls and 445
        // left, then the bow pair leaves 443. The 60 frames let the first balls fall so only the
        // bow pair is counted.
        for (int n = 2; n <= 4; n++)   // Upgrade 10, 12, 14
        {
            LoadSaved(ship: n);
            var cannons = Player.GetComponent<Cannons>();
            Tap(Gui("FireRight"));
            Assert.Equal(n + 2, Count("CannonBall1(Clone)"));
            Assert.Equal(150 * n - (n + 2), cannons.Ammo);
            Frames(60);
            Tap(Gui("FireForward"));
            Assert.Equal(2, Count("CannonBall1(Clone)"));
            Assert.Equal(150 * n - (n + 4), cannons.Ammo);
        }

        // With no ammo neither the broadside nor the bow fires.
        LoadSaved(location: 2, ammo: 0);
        Tap(Gui("FireLeft"));
        Tap(Gui("FireForward"));
        Assert.Equal(0, Count("CannonBall1(Clone)"));
        Assert.Equal(0, Player.GetComponent<Cannons>().Ammo);

        LoadSaved(location: 2, ammo: 1);   // any ammo fires the whole broadside
        Tap(Gui("FireLeft"));
        Assert.Equal(3, Count("CannonBall1(Clone)"));
        // One ball of ammo fires all three, leaving -2.
        Assert.Equal(-2, Player.GetComponent<Cannons>().Ammo);
    }

    [Fact]
    public void ASunkShipRespawnsAtTheSavedCheckpointWithTheSavedStats()
    {
        // Quest2 done is the condition for the shop message on a first death.
        PlayerPrefs.SetString("Quest2", "Comp");
        PlayerPrefs.SetString("Quest3", "Active2");
        LoadSaved(location: 2, health: 6, ammo: 40, coins: 250);
        var old = Player;
        var ship = old.GetComponent<ShipControl>();
        // Gold changed since the save must be rolled back on respawn.
        Find<Shop>("Shop").Coins = 400;   // gold found since the save

        // A grade-5 ball costs 7, taking health 6 to -1 and starting the sinking.
        Shoot(Level0.CannonBallPrefab(5).gameObject);
        Frames(2);
        Assert.Equal(-1, ship.Health);
        Assert.True(ship.Dying);
        Assert.False(Find<FloatingJoystick>("Joystick").enabled);
        var sunk = old.transform;
        // The old ship sinks to at least y = -3 before it is destroyed.
        Until(() => old == null);
        Assert.True(sunk.position.y <= -3);

        Assert.Equal(SpawnPoint(2), Player.transform.position);
        Assert.Single(GameObject.FindGameObjectsWithTag("Player"));
        Assert.Equal(1, Count("Quest3(Clone)"));
        Assert.True(Find<FloatingJoystick>("Joystick").enabled);
        // The first death after Quest2 opens the shop message and records FirstDeath as 2.
        Assert.Equal("MessageOpen", Find<Animation>("ShopMsg").LastPlayed);
        Assert.Equal(2, PlayerPrefs.GetInt("FirstDeath"));
        // One frame after the respawn the saved health, ammo and gold are back.
        Frames(1);
        Assert.Equal(6, Player.GetComponent<ShipControl>().Health);
        Assert.Equal(40, Player.GetComponent<Cannons>().Ammo);
        Assert.Equal(250, Find<Shop>("Shop").Coins);
    }

    [Fact]
    public void EachProjectileCostsItsDamageAndOnlyAFirstDeathAfterQuest2OpensTheShop()
    {
        LoadSaved(location: 2, health: 250, ship: 5);
        var ship = Player.GetComponent<ShipControl>();
        // Damage per ball grade; the five shots total 18, so 250 becomes 232.
        int[] cost = { 1, 2, 3, 5, 7 };
        for (int n = 1; n <= 5; n++)
        {
            int before = ship.Health;
            Shoot(Level0.CannonBallPrefab(n).gameObject);
            Frames(1);
            Assert.Equal(before - cost[n - 1], ship.Health);
        }
        var legacy = Level0.CannonBallPrefab(1).gameObject;
        legacy.name = "CannonBall";   // a name the hull does not know
        Shoot(legacy);
        Frames(1);
        Assert.Equal(232, ship.Health);
        // A fireball costs 30: 232 becomes 202.
        Shoot(FireBallPrefab());
        Frames(1);
        Assert.Equal(202, ship.Health);

        // Quest2 not done: the death is not the first one that counts.
        LoadSaved(location: 2, health: 30);
        var old = Player;
        // Thirty damage takes health 30 to 0, which sinks the ship.
        Shoot(FireBallPrefab());
        Until(() => old == null);
        Assert.Equal(0, PlayerPrefs.GetInt("FirstDeath"));
        Assert.Null(Find<Animation>("ShopMsg").LastPlayed);
        Frames(200);   // Die ran once: one ship, still afloat
        Assert.Single(GameObject.FindGameObjectsWithTag("Player"));
        Assert.Equal(30, Player.GetComponent<ShipControl>().Health);

        // After the shop message was shown once, later deaths do not show it again.
        PlayerPrefs.SetString("Quest2", "Comp");
        PlayerPrefs.SetInt("FirstDeath", 2);
        old = Player;
        Shoot(FireBallPrefab());
        Until(() => old == null);
        Assert.Null(Find<Animation>("ShopMsg").LastPlayed);
        Assert.Equal(2, PlayerPrefs.GetInt("FirstDeath"));
    }

    [Fact]
    public void PickupsGiveHealthAmmoAndGoldAndTheirDropGoesFourSecondsLater()
    {
        LoadSaved(location: 2, health: 20, ammo: 30, coins: 5);
        var ship = Player.GetComponent<ShipControl>();
        var ticker = Find<GUIText>("Ticker");
        // A drop placed 30 units away starts almost invisible and grows to full size within 60
        // frames.
        var health = Drop("Health", Player.transform.position + new Vector3(30, 0, 0));
        Frames(1);
        Assert.True(health.transform.localScale.x < 0.05f);
        Frames(60);
        Assert.Equal(1, health.transform.localScale.x, 1);

        // Moving the drop onto the ship collects it: health 20 + 10 = 30, and the pickup enters
        // its end phase.
        health.transform.parent.position = Player.transform.position;
        Frames(1);
        Assert.Equal(30, ship.Health);
        Assert.Equal("+ 10 Health", ticker.text);
        Assert.Equal("end", health.phase);
        var drop = health.transform.parent.gameObject;
        // The drop has shrunk to nothing but still exists 195 frames after pickup, and is gone 10
        // frames later.
        Frames(195);
        Assert.True(drop && health.transform.localScale.x <= 0);
        Frames(10);
        Assert.True(drop == null);

        // Ammo 30 + 10 = 40, then a chest gives 5 + 100 = 105 gold.
        Drop("Ammo", Player.transform.position);
        Frames(2);
        Assert.Equal(40, ship.Cannons.Ammo);
        Assert.Equal("+ 10 Cannon Balls", ticker.text);
        Drop("Chest", Player.transform.position);
        Frames(2);
        Assert.Equal(105, Find<Shop>("Shop").Coins);
        Assert.Equal("+ 100 Gold", ticker.text);
    }

    [Fact]
    public void PickupsStopAtTheMaximumsAndIgnoreOtherNamesAndOtherShips()
    {
        // Health 45 and ammo 145 each gain 10 but stop at 50 and 150.
        LoadSaved(location: 2, health: 45, ammo: 145);
        var ship = Player.GetComponent<ShipControl>();
        Drop("Health", Player.transform.position);
        Drop("Ammo", Player.transform.position);
        Drop("Health(Clone)", Player.transform.position);
        Frames(2);
        Assert.Equal(50, ship.Health);
        Assert.Equal(150, ship.Cannons.Ammo);

        // A ship body that is not the player's; the chest placed on it stays in its start phase
        // and pays nothing.
        var enemy = Level0.Obj("EnemyShip", null, 500, 2.1f, 500);
        enemy.AddComponent<Rigidbody>().useGravity = false;
        Level0.Box(enemy, 4, 3, 10, false);
        var chest = Drop("Chest", enemy.transform.position + new Vector3(30, 0, 0));
        Frames(60);
        chest.transform.parent.position = enemy.transform.position;
        Frames(250);
        Assert.Equal("start", chest.phase);
        Assert.True(chest);
        Assert.Equal(0, Find<Shop>("Shop").Coins);
    }
}
