using System.Linq;
using UnityEngine;
using Xunit;

public class EnemyTests : SeaHost
{
    [Fact]
    public void AScoutPatrolsFiresABroadsideAtThePlayerAndSinksUnderItsGuns()
    {
        LoadSea();
        var scout = Warship<EnemyShipScout, ScoutHull>(new Vector3(-300, 2.1f, -300), 0, 3, EnemyBall(1));
        var ship = Player.GetComponent<ShipControl>();

        // Far from the player it sails its round: waypoint 1 reached, on to 2, no shot fired.
        Until(() => scout.currentWaypoint == 2);
        Assert.True(scout.transform.position.z > -297);
        Assert.Equal(0, Count("EnemyBall"));

        // The player sails up on its starboard side: one broadside from guns 4 to 6, then reload.
        Player.transform.position = scout.transform.position + new Vector3(12, 0, 0);
        Until(() => Count("EnemyBall") > 0, 5);
        Assert.Equal(3, Count("EnemyBall"));
        Until(() => ship.Health < 50, 20);
        Assert.Equal(47, ship.Health);
        Frames(5);
        Assert.Equal(3, Count("EnemyBall"));
        Assert.InRange(scout.transform.eulerAngles.y, 1, 89);

        // The player answers with its port broadside: the scout sinks, leaves its drop and is gone.
        Tap(Find<GUITexture>("FireLeft"));
        Until(() => scout.Dying, 30);
        Until(() => scout == null, 200);
        Assert.Equal(1, Count("Drop"));
        NoErrors();
    }

    [Fact]
    public void EveryHullTakesItsShotsAndItsShipSinksOnceLeavingOneDrop()
    {
        var ball = EnemyBall(1);
        Vector3 At(int i) => new Vector3(100 * i, 2.1f, 0);
        MonoBehaviour[] ships =
        {
            Warship<EnemyShipScout, ScoutHull>(At(0), 0, 20, ball),
            Warship<EnemyShipFrigate, FrigateHull>(At(1), 0, 20, ball),
            Warship<EnemyShipDestroyer, DestroyerHull>(At(2), 0, 20, ball),
            Warship<EnemyShipCruiser, CruiserHull>(At(3), 0, 20, ball),
            Warship<EncounterScout, EncounterScoutHull>(At(4), 0, 20, ball),
            Warship<EnemyShipManOfWar, ManofWarHull>(At(5), 0, 20, ball),
            Warship<AztecScout, AztecScoutHull>(At(6), 0, 20, ball),
            Warship<AztecFrigate, AztecFrigateHull>(At(7), 0, 20, ball),
            Warship<EnemyShipScout, HullCollision2>(At(8), 0, 2, ball, "LegacyScout"),
        };
        int Health(int i) => Get<int>(ships[i], "Health");
        var wakes = ships.Select(s => Get<ParticleEmitter>(s, "Wake")).ToArray();

        // Balls 1 to 5 take 1 to 5 each; the legacy hull counts only the old "CannonBall(Clone)".
        foreach (var s in ships)
            foreach (var n in new[] { "1", "2", "3", "4", "5", "" }) Shot("CannonBall" + n + "(Clone)", s);
        Frames(1);
        Assert.All(Enumerable.Range(0, 8), i => Assert.Equal(5, Health(i)));
        Assert.Equal(1, Health(8));

        // The giant's fist sinks the Scout, Frigate, Destroyer, Cruiser and EncounterScout outright.
        foreach (var s in ships) Shot("GiantFist", s);
        Frames(1);
        Assert.Equal(new[] { 0, 0, 0, 0, 0, 5, 5, 5, 1 }, Enumerable.Range(0, 9).Select(Health));
        for (int i = 5; i < 8; i++) Shot("CannonBall5(Clone)", ships[i]);
        Shot("CannonBall(Clone)", ships[8]);
        Frames(10);
        Assert.All(ships, s => Assert.True(Get<bool>(s, "Dying")));

        // A shot into a sinking hull starts no second sinking: one drop each, then all are gone.
        foreach (var s in ships) Shot("CannonBall5(Clone)", s);
        Until(() => ships.All(s => s == null), 200);
        Assert.Equal(9, Count("Drop"));
        Assert.All(wakes, w => Assert.False(w.emit));
        NoErrors();
    }

    [Fact]
    public void AFrigateSentToGoLocationHoldsFireAndAShipFiresOnlyWhenItsRayMeetsThePlayer()
    {
        LoadSea();
        var frigate = Warship<EnemyShipFrigate, FrigateHull>(new Vector3(-300, 2.1f, -300), 0, 10, EnemyBall(1));
        frigate.GoLocation = Level0.Obj("GoLocation", null, -300, 2.1f, -280).transform;
        Player.transform.position = new Vector3(-288, 2.1f, -300);

        // Goto (no caller in the scripts) steers it there with Going set; meanwhile it never attacks.
        frigate.StartCoroutine(frigate.Goto());
        Assert.True(frigate.Going);
        Until(() => !frigate.Going, 1000);
        Assert.InRange(Vector3.Distance(frigate.transform.position, frigate.GoLocation.position), 0, 3);
        Assert.Equal(0, Count("EnemyBall"));

        // A rock between them takes every ray: no shot. Once it is out of the way, the bow fires.
        Player.transform.position = frigate.transform.position + new Vector3(14, 0, 0);
        var rock = Level0.Obj("Rock", null, frigate.transform.position.x + 7, 2.1f, frigate.transform.position.z);
        Level0.Box(rock, 2, 4, 40, false);
        Frames(100);
        Assert.Equal(0, Count("EnemyBall"));
        rock.transform.position += new Vector3(0, 0, 1000);
        Until(() => Count("EnemyBall") > 0, 300);
        Assert.Equal(2, Count("EnemyBall"));
        NoErrors();
    }
}
