/*
 * Tests how level 0 rebuilds a saved game from PlayerPrefs. It covers the ship prefab and the
 * checkpoint it spawns at, the frame on which saved health, ammo and coins arrive, and which quest
 * prefabs return. It also covers when a lighthouse checkpoint writes a new save.
 */
using UnityEngine;
using Xunit;

public class LoadTests : SavedGame
{
    [Fact]
    public void TheSceneStartsWithTheSavedShipAtTheSavedCheckpointAndItsActiveQuests()
    {
        PlayerPrefs.SetString("Quest0", "Comp");
        PlayerPrefs.SetInt("Location", 3);
        PlayerPrefs.SetInt("CurrentShip", 2);
        PlayerPrefs.SetInt("Health", 60);
        PlayerPrefs.SetInt("Ammo", 70);
        PlayerPrefs.SetInt("Coins", 500);
        PlayerPrefs.SetString("Quest4", "Active2");
        PlayerPrefs.SetString("Quest9", "Active");
        PlayerPrefs.SetString("QuestEnd", "Active");
        Application.LoadLevel(0);

        // On the first frame the Ship2 clone stands at checkpoint 3 and the quests holding
        // "Active" or "Active2" are cloned; the saved stats follow on the second frame.
        Frames(1);
        var ship = Player;
        Assert.Equal("Ship2(Clone)", ship.name);
        Assert.Equal(SpawnPoint(3), ship.transform.position);
        Assert.Equal(100, ship.GetComponent<ShipControl>().Health);   // the prefab's, for one frame
        Assert.NotNull(GameObject.Find("Quest4(Clone)"));
        Assert.NotNull(GameObject.Find("Quest9(Clone)"));
        Assert.NotNull(GameObject.Find("QuestEnd(Clone)"));
        Frames(1);
        Assert.Equal(60, ship.GetComponent<ShipControl>().Health);
        Assert.Equal(70, ship.GetComponent<Cannons>().Ammo);
        Assert.Equal(500, Find<Shop>("Shop").Coins);
        Assert.True(Find<AudioSource>("Background1").isPlaying);
    }

    [Fact]
    public void OnlyActiveQuestStagesComeBackAndLocation0StartsAtTheFirstLighthouseAsBuilt()
    {
        PlayerPrefs.SetString("Quest1", "Active2");   // only "Active" counts for Quest1
        // A "Comp1" value does not bring a quest back.
        PlayerPrefs.SetString("Quest3", "Comp1");
        PlayerPrefs.SetString("Quest6", "Active2");
        // This save brings Ship1 at checkpoint 1 with 50 health, 150 ammo and 0 coins, not the 60,
        // 70 and 500 passed in.
        LoadSaved(location: 0, health: 60, ammo: 70, coins: 500, ship: 6);
        Assert.Null(GameObject.Find("Quest1(Clone)"));
        Assert.Null(GameObject.Find("Quest3(Clone)"));
        Assert.Null(GameObject.Find("Quest0(Clone)"));
        Assert.NotNull(GameObject.Find("Quest6(Clone)"));
        Assert.Equal("Ship1(Clone)", Player.name);   // no ship 6: the Inspector's Spawn
        Assert.True(Vector3.Distance(SpawnPoint(1), Player.transform.position) < 0.01f);
        Assert.Equal(50, Player.GetComponent<ShipControl>().Health);
        Assert.Equal(150, Player.GetComponent<Cannons>().Ammo);
        Assert.Equal(0, Find<Shop>("Shop").Coins);

        PlayerPrefs.DeleteAll();   // a first run: the tutorial quest, no background music yet
        Application.LoadLevel(0);
        Frames(2);
        Assert.NotNull(GameObject.Find("Quest0(Clone)"));
        Assert.False(Find<AudioSource>("Background1").isPlaying);
    }

    [Fact]
    public void ALighthouseSavesOnlyWhenThePlayerBringsANewLocation()
    {
        LoadSaved(location: 2, health: 40);
        var two = Find<Checkpoint>("SavePoint2");
        var three = Find<Checkpoint>("SavePoint3");
        var fire = GameObject.Find("Fire").transform;
        var ticker = Find<GUIText>("Ticker");
        // The current checkpoint's border is hidden, and the fire stands 7 above it.
        Assert.Equal(0, two.Border.renderer.material.GetColor("_TintColor").a);
        Assert.Equal(two.transform.position + Vector3.up * 7, fire.position);

        Player.transform.position = two.transform.position + new Vector3(0, 2.1f, 0);   // saved here already
        Frames(2);
        // Arriving at the lighthouse already saved at writes nothing, shows no ticker text and
        // plays no sound.
        Assert.Equal("", ticker.text);
        Assert.False(Find<SaveLoad>("PlayerSave").audio.isPlaying);

        var enemy = Level0.Obj("EnemyShip", null, 900, 2.1f, 900);
        enemy.AddComponent<Rigidbody>().useGravity = false;
        Level0.Box(enemy, 4, 3, 10, false);
        // An enemy ship at lighthouse 3 does not change the saved location.
        enemy.transform.position = three.transform.position + new Vector3(0, 2.1f, 0);
        Frames(2);
        Assert.Equal(2, PlayerPrefs.GetInt("Location"));

        Player.transform.position = three.transform.position + new Vector3(0, 2.1f, 0);
        Frames(1);
        // The checkpoint's hit is true for one frame; then the save holds 3 and the fire has
        // moved.
        Assert.True(three.hit);
        Frames(1);
        Assert.False(three.hit);
        Assert.Equal(3, PlayerPrefs.GetInt("Location"));
        Assert.Equal(three.transform.position + Vector3.up * 7, fire.position);
        Frames(300);   // the new border fades, the old one shows again at its next check
        Assert.True(three.Border.renderer.material.GetColor("_TintColor").a < 0.01f);
        Assert.Equal(0.5f, two.Border.renderer.material.GetColor("_TintColor").a);
    }
}
