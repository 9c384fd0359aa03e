/*
 * Scene tests for the fleet battle, its ships and allies, convoys, and the cutscene ships. Dist
 * measures a ship's distance from a point at sea height 2.1. Wave builds a disabled FleetGroup at
 * x -60, level with its ship, with red and white marker textures. The battle test wires three
 * waves and three allies into BattleAnim and follows the allies as they sink the waves in order.
 * The other tests start the ship coroutines the quest scripts start, then wait on positions,
 * health and destroyed objects.
 */
using UnityEngine;
using Xunit;

public class FleetTests : ShipScenes
{
    static float Dist(Component a, float x, float z) => Vector3.Distance(a.transform.position, new Vector3(x, 2.1f, z));

    static FleetGroup Wave(int n, MonoBehaviour ship)
    {
        // The group starts disabled, and the battle test later finds the second wave enabled once
        // the first wave is gone.
        var group = Level0.Obj("Fleet" + n, null, -60, 2.1f, ship.transform.position.z).AddComponent<FleetGroup>();
        group.enabled = false;
        group.Ship1 = ship.gameObject;
        group.RedMarker = Level0.Tex("Red");
        group.WhiteMarker = Level0.Tex("White");
        return group;
    }

    [Fact]
    public void BattleAnimRunsThreeWavesThatTheAlliesSinkInOrder()
    {
        Sail(5);
        var map = Find<MiniMap>("Map");
        var cruiser = Ship<BattleShipCruiser>("Cruiser", -60, 0, 0, 1, new Vector3(-60, 0, 0));
        Hull<BattleCruiserHull>(cruiser);
        var destroyer = Ship<BattleShipDestroyer>("Destroyer", -60, 40, 0, 1, new Vector3(-60, 0, 40));
        Hull<BattleDestroyerHull>(destroyer);
        var manOfWar = Ship<BattleShipManOfWar>("ManOfWar", -60, 120, 0, 1, new Vector3(-60, 0, 120)); // beyond the reach of balls fired at the destroyer
        Hull<FleetManofWarHull>(manOfWar);
        var battle = Level0.Obj("BattleFleet").AddComponent<BattleFleet>();
        battle.enabled = false;
        battle.Ship1 = cruiser.gameObject; battle.Ship2 = destroyer.gameObject; battle.Ship3 = manOfWar.gameObject;
        var anim = Level0.Obj("BattleAnim").AddComponent<BattleAnim>();
        anim.Fleet1 = Wave(1, cruiser); anim.Fleet2 = Wave(2, destroyer); anim.Fleet3 = Wave(3, manOfWar);
        anim.Battle = battle;
        var battleObj = anim.BattleObj = Level0.Obj("Battle");
        // The allies start 16 back, at x -66, -60 and -54, and each is given all three enemy
        // ships.
        AllyShip Ally(float x)
        {
            var ally = Ship<AllyShip>("Ally", x, -16, 0, 100, Vector3.zero);
            ally.Enemy1 = cruiser.gameObject; ally.Enemy2 = destroyer.gameObject; ally.Enemy3 = manOfWar.gameObject;
            return ally;
        }
        anim.Ramirez = Ally(-66); anim.Vayne = Ally(-60); anim.SanpedroShip = Ally(-54);
        var fleet1 = anim.Fleet1;
        Frames(3);
        // After three frames the objective sits over the first wave's cruiser at x -60, z 0, shown
        // with the red marker.
        Assert.Equal(new Vector3(-60, 11, 0), map.Objective);
        Assert.Equal("Red", map.MarkerTex.name);
        Assert.Equal(new Vector3(-34, 2, -530), battle.transform.position);
        Assert.True(fleet1.transform.position.x > -60); // closing on the player

        // The test waits for the whole first FleetGroup to be gone. The marker then turns white,
        // and two frames later the second wave is active, with the objective over the destroyer at
        // z 40.
        Until(() => fleet1 == null, 600);
        Assert.True(cruiser == null);
        Assert.Equal("White", map.MarkerTex.name);
        Frames(2);
        Assert.True(anim.Fleet2.enabled);
        Assert.Equal(new Vector3(-60, 11, 40), map.Objective);
        Assert.True(destroyer != null && manOfWar != null); // the allies take them in order
        Until(() => destroyer == null, 1500);
        Assert.True(manOfWar != null);
        Until(() => battleObj == null, 1500);
        Assert.True(manOfWar == null && battle == null);
    }

    [Fact]
    public void BattleShipDestroyerBesideThePlayerStrafesAFewDegreesRound()
    {
        var p = Sail(5).transform.position;
        var destroyer = Ship<BattleShipDestroyer>("Destroyer", p.x + 8, p.z, 0, 1, new Vector3(p.x + 8, 0, p.z));
        Frames(10);
        // After ten frames beside the player, the destroyer has turned only between 0.1 and 1
        // degree.
        Assert.InRange(destroyer.transform.eulerAngles.y, 0.1f, 1f);
    }

    [Fact]
    public void AllySailsItsLegsIdlesAt46AndAboveTurnsOnThePlayerAt45AndSinksAt0()
    {
        var me = Sail(5);
        var legs = new[] { new Vector3(20, 0, 20), new Vector3(20, 0, 40), new Vector3(25, 0, 80) };
        var ally = Ship<AllyShip>("SanPedro", 20, 0, 0, 50, legs);
        ally.StartCoroutine(ally.Goto0()); // as Quest9 does
        // Goto0 covers the first two legs and Goto2 the third, and a leg counts as reached within
        // 3.
        Until(() => Dist(ally, 20, 20) < 3);
        Until(() => Dist(ally, 20, 40) < 3);
        ally.StartCoroutine(ally.Goto2());
        Until(() => Dist(ally, 25, 80) < 3);
        // While the ally's health is 50, the player's health stays at 250.
        Assert.Equal(250, me.Health);
        ally.Health = 45; // as Quest9 does after the betrayal
        Until(() => me.Health < 250, 1500);
        ally.Health = 0;
        Frames(1);
        // Setting health to 0 starts the sinking. One frame later its Ship transform is below 2.1,
        // and the ally is destroyed within 230.
        Assert.True(ally.Ship.position.y < 2.1f);
        Until(() => ally == null, 230);
    }

    [Fact]
    public void FleetGroupReplaySetsTheChallengeAndAnAllySkipsAnEnemyAlreadySunk()
    {
        var me = Sail(5);
        var map = Find<MiniMap>("Map");
        var target = Ship<BattleShipCruiser>("Cruiser", 0, 24, 180, 1, new Vector3(0, 0, 24));
        Hull<FleetCruiserHull>(target);
        var replay = Level0.Obj("FleetReplay", null, 0, 2.1f, 24).AddComponent<FleetGroupReplay>();
        replay.Ship1 = target.gameObject;
        Until(() => me.Health < 250, 300); // the cruiser fights the player within 30
        Assert.Equal(new Vector3(0, 11, 24), map.Challenge);
        var sunk = Level0.Obj("Sunk");
        // Sunk is destroyed before the ally is built, so Enemy1 refers to a destroyed object, and
        // the ally's first Target is Enemy2.
        UnityEngine.Object.Destroy(sunk);
        var ally = Ship<AllyShip>("Ally", 0, 40, 180, 100, Vector3.zero);
        ally.Enemy1 = sunk;
        ally.Enemy2 = target.gameObject;
        Frames(1);
        ally.StartCoroutine(ally.AttackEnemies()); // as Quest9 does
        Assert.Equal(target.gameObject, ally.Target);
        Until(() => target.Health < 1, 600);
        // The replay object goes once its ship's health drops below 1.
        Until(() => replay == null, 300);
    }

    [Fact]
    public void ConvoyShipsReachTheirWaypointsAndAnimShipsFireOnTheirEvents()
    {
        var convoy = Ship<ConvoyShip>("Convoy", 0, 0, 0, 0, Vector3.zero, new Vector3(0, 0, 30), new Vector3(30, 0, 40), new Vector3(30, 0, 70));
        convoy.StartCoroutine(convoy.Goto1()); // as Quest8 does
        // Goto1 takes the convoy to its first waypoint, and Goto2 takes it through the other two.
        // Each waypoint counts as reached within 3.
        Until(() => Dist(convoy, 0, 30) <= 3);
        convoy.StartCoroutine(convoy.Goto2());
        Until(() => Dist(convoy, 30, 40) <= 3, 1000);
        Until(() => Dist(convoy, 30, 70) <= 3, 1000);

        var fire = Level0.Obj("ShipFire").AddComponent<ShipFire>();
        fire.Ship1 = Ship<AnimShip>("AnimShip1", 0, 100, 0, 0);
        fire.Ship2 = Ship<AnimShip>("AnimShip2", 0, 200, 0, 0);
        fire.Ship1Fire(); // events of the cutscene clip
        // Ship1Fire plays only Ship1's audio.
        Assert.True(fire.Ship1.audio.isPlaying);
        Assert.False(fire.Ship2.audio.isPlaying);
        fire.Ship2Fire();
        fire.Ship2.fireRight();
        // Ship2Fire and Ship2's right broadside together leave twelve CannonBall2 clones.
        Assert.Equal(12, Count("CannonBall2(Clone)"));
        Frames(1);
        Assert.True(GameObject.Find("CannonBall2(Clone)").transform.position.x < -3.5f); // Ship1's left guns
    }
}
