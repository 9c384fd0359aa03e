/*
 * Tests the ship scripts of Ramirez and Vayne one at a time in a scene built by the test. Each
 * test sails the player out, places a ship with Ship<T>, often adds a Hull<T> that takes
 * cannonball damage, and then sets the flags a quest would set, such as enabled, escape, Hostile
 * or Health. Frames or Until then run until an expected health, position or clone count is
 * reached. Both sides of each fight are checked: the enemy's Health falls by exact amounts under
 * FireRight, and the player's Health drops from 250 only once the enemy is meant to attack.
 */
using UnityEngine;
using Xunit;

// Ramirez's ships (J29) and Vayne's (J28), around the player's ship at SavePoint1 facing +z.
public class RamirezTests : ShipScenes
{
    /// <summary>
    /// Compares against the point at water height 2.1, whatever the y of p.
    /// </summary>
    static float Dist(Component a, Vector3 p) => Vector3.Distance(a.transform.position, new Vector3(p.x, 2.1f, p.z));

    [Fact]
    public void RamirezDestroyerFightsOnlyWhileEnabledAndFleesToItsEscapeZone()
    {
        var me = Sail(5);
        var flee = new Vector3(40, 0, -40);
        var ramirez = Ship<RamirezDestroyer>("EnemyShip", 12, 0, 0, 30, flee);
        Hull<RamirezHull>(ramirez);
        ramirez.enabled = false; // until Quest1 starts the fight
        var zone = Level0.Obj("EscapeZone", null, flee.x, 2.1f, flee.z);
        Level0.Box(zone, 20, 10, 20, true);
        var escape = zone.AddComponent<EnemyAreaTrigger>();
        // While disabled, the destroyer stays at x 12 for 100 frames and the player keeps all 250
        // health.
        Frames(100);
        Assert.Equal(12, ramirez.transform.position.x);
        Assert.Equal(250, me.Health);

        ramirez.enabled = true; // as Quest1 does
        Press("FireRight");
        Until(() => ramirez.Health == 24, 20); // six CannonBall1 on RamirezHull
        Until(() => me.Health < 250, 300);

        ramirez.escape = true; // as the quest does below 11
        Frames(60);
        // Health is read only after the 60 frames, so shots fired before escape was set do not
        // count.
        int health = me.Health;
        // From then until the escape zone reports entry, the player takes no more damage and no
        // CannonBall2 clone exists.
        Until(() => escape.enter, 2000);
        Assert.Equal(health, me.Health);
        Assert.Equal(0, Count("CannonBall2(Clone)"));
    }

    [Fact]
    public void RamirezNpcParleysAndLeavesAndWhenHostileDrawsVayneIn()
    {
        var me = Sail(5);
        // Goto0 sails the first two legs; setting escape later sends the ship on to the third.
        var legs = new[] { new Vector3(40, 0, 30), new Vector3(40, 0, 60), new Vector3(100, 0, 60) };
        var ramirez = Ship<RamirezNPC>("Ramirez", 40, 0, 0, 100, legs);
        var vayne = Ship<VayneManOfWar>("Vayne", -60, 0, 0, 45, new Vector3(-60, 0, 200));
        vayne.Ramirez = ramirez;
        ramirez.StartCoroutine(ramirez.Goto0()); // as Quest8 does
        Until(() => Dist(ramirez, legs[0]) < 3);
        Until(() => Dist(ramirez, legs[1]) < 3);
        Frames(100);
        // At 45 and 60 away Vayne neither patrols nor attacks while Ramirez is not hostile.
        Assert.False(ramirez.Hostile);
        Assert.False(vayne.Hostile);
        Assert.Equal(-60, vayne.transform.position.x);

        ramirez.escape = true; // as Quest8 does
        // The last leg gets a looser 10-unit tolerance and up to 1500 frames.
        Until(() => Dist(ramirez, legs[2]) < 10, 1500);

        ramirez.Health = 40; // wounded: he turns on the player
        Frames(2);
        Assert.True(ramirez.Hostile);
        Assert.True(vayne.Hostile);
        Frames(50);
        Assert.True(vayne.transform.forward.x > 0.5f); // turning on the player, due east
    }

    [Fact]
    public void RamirezFrigateSinksUnderFireRamirezFollowCopiesItsTargetAndRamirezFireShoots()
    {
        var me = Sail(5);
        var frigate = Ship<RamirezFrigate>("RamirezFrigate", 12, 0, 0, 6, new Vector3(12, 0, 100));
        Hull<RamirezFrigateHull>(frigate);
        Press("FireRight");
        // One broadside takes the frigate from 6 to 0 health; it is then destroyed and leaves
        // exactly one Drop clone.
        Until(() => frigate.Health == 0, 20);
        Until(() => frigate == null, 200);
        Assert.Equal(1, Count("Drop(Clone)"));

        var anim = Level0.Obj("RamirezAnim").transform;
        var follow = Level0.Obj("RamirezShip").AddComponent<RamirezFollow>();
        follow.Target = anim;
        anim.position = new Vector3(5, 2, 7); // its clip moves it
        anim.eulerAngles = new Vector3(0, 90, 0);
        Frames(1);
        // After one frame, RamirezFollow has copied the target's position and rotation exactly.
        Assert.Equal(anim.position, follow.transform.position);
        Assert.Equal(anim.rotation, follow.transform.rotation);

        var quest = Level0.Obj("Quest1").AddComponent<Quest1>();
        quest.RamirezAudio = quest.gameObject.AddComponent<AudioSource>();
        quest.CannonBall = Level0.CannonBallPrefab(3);
        quest.FrontCannonA = Level0.Obj("FrontCannonA", null, -0.8f, 3.1f, 20).transform;
        quest.FrontCannonB = Level0.Obj("FrontCannonB", null, 0.8f, 3.1f, 20).transform;
        // Both front cannons face -z, back toward the player's ship.
        quest.FrontCannonA.eulerAngles = quest.FrontCannonB.eulerAngles = new Vector3(0, 180, 0);
        Frames(1);
        quest.RamirezFire(); // the event in Quest1's "Quest1Start" clip
        Assert.True(quest.RamirezAudio.isPlaying);
        // Each front cannon spawns one cannonball, giving two clones, and the player's health must
        // drop from 250 to 244.
        Assert.Equal(2, Count("CannonBall3(Clone)"));
        Until(() => me.Health == 244, 30);
    }

    [Fact]
    public void VayneManOfWarPatrolsUntilShotBelow45NearThePlayerThenAttacks()
    {
        var me = Sail(5);
        var vayne = Ship<VayneManOfWar>("Vayne", 14, 0, 0, 46, new Vector3(14, 0, 200));
        Hull<VayneManofWarHull>(vayne);
        // At 46 health Vayne patrols, moving past z 0.1 in 20 frames, and neither turns hostile
        // nor damages the player.
        Frames(20);
        Assert.True(vayne.transform.position.z > 0.1f);
        Assert.False(vayne.Hostile);
        Assert.Equal(250, me.Health);
        Press("FireRight");
        Until(() => vayne.Hostile, 20);
        // One broadside takes 46 to 40, below 45, and that alone makes him hostile.
        Assert.Equal(40, vayne.Health);
        Until(() => me.Health < 250, 300);
    }

    [Fact]
    public void VayneManOfWarBesideThePlayerStrafesAFewDegreesRound()
    {
        var p = Sail(5).transform.position;
        // Placed 8 units beside the player at 40 health, Vayne is hostile at once, yet after 10
        // frames his yaw has turned only 0.1 to 1 degree.
        var vayne = Ship<VayneManOfWar>("Vayne", p.x + 8, p.z, 0, 40, new Vector3(p.x + 8, 0, p.z + 200));
        Frames(10);
        Assert.True(vayne.Hostile);
        Assert.InRange(vayne.transform.eulerAngles.y, 0.1f, 1f);
    }

    [Fact]
    public void VayneBossAttacksWhileHostileThenShootsThePillarAndSinks()
    {
        var me = Sail(5);
        var boss = Ship<VayneBoss>("VayneBoss", 14, 0, 0, 20);
        Hull<VayneBossHull>(boss);
        boss.ShootPos = Level0.Obj("ShootPos", null, 14, 2.1f, 40).transform;
        boss.Pillar = Level0.Obj("Pillar", null, 14, 2.1f, 80).transform;
        Press("FireRight");
        Frames(30);
        // Cannon fire takes the boss from 20 to 14 health, but it does not fire back until Hostile
        // is set.
        Assert.Equal(14, boss.Health);
        Assert.Equal(250, me.Health);
        boss.Hostile = true; // as Quest12 does
        Until(() => me.Health < 250, 300);
        boss.StartCoroutine(boss.GoToShootPosition()); // as Quest12 does at 5 or less
        // Hostile is already false right after StartCoroutine, before any frame runs.
        Assert.False(boss.Hostile);
        Until(() => Dist(boss, boss.ShootPos.position) <= 3, 1500);
        Until(() => Count("CannonBall2(Clone)") == 2, 100); // the pillar shot
        // 2.1 - 0.9 - 0.02 = 1.18, checked to three decimal places.
        Assert.Equal(2.1f - 0.9f - 0.02f, boss.Ship.position.y, 3); // and Die's first step
        // The wake stops emitting before the boss object is destroyed.
        Until(() => !boss.Wake.emit, 200);
        Until(() => boss == null, 200);
    }
}
