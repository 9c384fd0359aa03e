/*
 * Tests the quest building blocks: QuestTrigger, AreaTrigger and EnemyAreaTrigger, gates, and
 * quest icons. The triggers report enter and exit as flags that stay true for a single frame.
 * Ships are a bare rigidbody and box collider so that only trigger physics is exercised. SailTo
 * runs exactly one frame so that a pulse can be seen before it clears.
 */
using UnityEngine;
using Xunit;

public class QuestFrameworkTests : Host
{
    // A ship as physics sees it: a rigidbody with a body collider.
    static GameObject Ship(string name, string tag = "Untagged")
    {
        // Gravity is off, so the ship stays where SailTo puts it.
        var ship = Level0.Obj(name, null, 500);
        ship.tag = tag;
        ship.AddComponent<Rigidbody>().useGravity = false;
        Level0.Box(ship, 4, 3, 10, false);
        return ship;
    }

    static void SailTo(GameObject ship, Component place)
    {
        ship.transform.position = place.transform.position;
        PlayerLoop.Frame();
    }

    [Fact]
    public void AQuestTriggerOpensWhenEnabledArmsAfterItsClipAndPulsesForThePlayerOnly()
    {
        var marker = Level0.Obj("Marker");
        var clips = marker.AddComponent<Animation>();
        // The open clip lasts 1 second, which sets when the trigger arms.
        clips.AddClip("QuestTriggerOpen", 1);
        var sphere = Level0.Sphere(marker, 6, true);
        sphere.enabled = false;
        var trigger = marker.AddComponent<QuestTrigger>();
        // While the component is disabled nothing plays, and its collider stays off.
        trigger.enabled = false;
        var player = Ship("Ship1", "Player");
        var enemy = Ship("EnemyShip");
        Frames(5);
        Assert.Null(clips.LastPlayed);

        trigger.enabled = true;
        Frames(1);
        float opened = Time.time;
        Assert.Equal("QuestTriggerOpen", clips.LastPlayed);
        Until(() => sphere.enabled);
        // The sphere is enabled about 1 second after the open clip starts, and then the idle clip
        // plays.
        Assert.InRange(Time.time - opened, 0.99f, 1.03f);
        Assert.Equal("QuestTrigger", clips.LastPlayed);

        SailTo(enemy, trigger);
        Frames(2);
        // A ship without the Player tag does not set enter.
        Assert.False(trigger.enter);
        SailTo(player, trigger);
        Assert.True(trigger.enter);
        Frames(1);
        // The enter flag lasts one frame and then the close clip plays.
        Assert.False(trigger.enter);
        Assert.Equal("QuestTriggerClose", clips.LastPlayed);
    }

    [Fact]
    public void AreaTriggersPulseForThePlayerAndEnemyAreaTriggersForAShipNamedEnemyShip()
    {
        var area = Level0.Obj("Area");
        Level0.Box(area, 20, 6, 20, true);
        var areaTrigger = area.AddComponent<AreaTrigger>();
        var zone = Level0.Obj("Zone", null, 100);
        Level0.Box(zone, 20, 6, 20, true);
        var enemyTrigger = zone.AddComponent<EnemyAreaTrigger>();
        var player = Ship("Ship1", "Player");
        var enemy = Ship("EnemyShip");
        var frigate = Ship("Frigate");
        Frames(1);

        SailTo(player, area.transform);
        Assert.True(areaTrigger.enter);
        Frames(1);
        Assert.False(areaTrigger.enter);
        SailTo(player, zone.transform);
        // Moving from area to zone sets AreaTrigger's exit flag, while the enemy trigger ignores
        // the player.
        Assert.True(areaTrigger.exit);
        Assert.False(enemyTrigger.enter);
        Frames(1);
        Assert.False(areaTrigger.exit);

        SailTo(frigate, zone.transform);
        SailTo(enemy, area.transform);
        // A ship that is not named "EnemyShip" does not set the enemy trigger, and AreaTrigger
        // ignores the enemy ship.
        Assert.False(areaTrigger.enter || enemyTrigger.enter);
        SailTo(enemy, zone.transform);
        Assert.True(enemyTrigger.enter);
        Frames(1);
        Assert.False(enemyTrigger.enter);
        SailTo(enemy, area.transform);
        Assert.True(enemyTrigger.exit);
        Frames(1);
        Assert.False(enemyTrigger.exit);
    }

    [Fact]
    public void AGateSwingsItsLeavesToTheirStopsAndAClosedGateStaysPut()
    {
        var gate = Level0.Gate("SanPedroGate");
        gate.StartCoroutine(gate.Close());
        Frames(1);
        // Close settles Gate1 at 270° within one frame.
        Assert.Equal(270, gate.Gate1.localEulerAngles.y, 1);
        Assert.False(gate.Opened);

        gate.StartCoroutine(gate.Open());
        Frames(10);
        // Opening moves each leaf about 3.3° per frame: Gate1 goes down from 270 and Gate2 goes up
        // from 90.
        Assert.Equal(237, gate.Gate1.localEulerAngles.y, 1);
        Assert.Equal(123, gate.Gate2.localEulerAngles.y, 1);
        Until(() => gate.Opened);
        // Fully open at 159° and 201°, each leaf 111° from its closed stop.
        Assert.Equal(159, gate.Gate1.localEulerAngles.y, 1);
        Assert.Equal(201, gate.Gate2.localEulerAngles.y, 1);

        gate.StartCoroutine(gate.Close());
        Until(() => !gate.Opened);
        Assert.Equal(270, gate.Gate1.localEulerAngles.y, 1);
        Assert.Equal(90, gate.Gate2.localEulerAngles.y, 1);
    }

    [Fact]
    public void QuestIconsShowTheirMedalStars()
    {
        PlayerPrefs.SetString("Quest0", "Comp");
        PlayerPrefs.SetString("Quest3", "Comp2");
        PlayerPrefs.SetString("Quest4", "Inactive");
        Application.LoadLevel(0);
        Frames(2);
        bool Shown(Transform star) => star.localScale == new Vector3(0.3f, 0.3f, 0.3f);
        var catan = Find<QuestIcon>("QuestIconCatan");
        Assert.True(Shown(catan.Bstar) && Shown(catan.Sstar) && !Shown(catan.Gstar));
        // Quest4 "Inactive" hides the Tikenharu icon, and Kraken has no saved state, so it is
        // hidden as well.
        Assert.Equal(0, Find<GUITexture>("QuestIconTikenharu").color.a);
        var kraken = Find<QuestIcon>("QuestIconKraken");
        Assert.Equal(0, kraken.guiTexture.color.a);

        kraken.Bronze();
        // Bronze shows the icon at half alpha and its bronze star only.
        Assert.Equal(0.5f, kraken.guiTexture.color.a);
        Assert.True(Shown(kraken.Bstar) && !Shown(kraken.Sstar));
        kraken.Silver();
        kraken.Gold();
        // Silver and Gold each add their own star.
        Assert.True(Shown(kraken.Sstar) && Shown(kraken.Gstar));
    }
}
