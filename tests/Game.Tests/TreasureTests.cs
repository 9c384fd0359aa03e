/*
 * Checks that treasures marked Active in PlayerPrefs each get a chest at their numbered
 * TreasureLoc when the sea loads, and that the player touching a chest, but not a cannonball,
 * marks it Found, pays 100 coins and writes the save file. Each test sets the prefs before LoadSea
 * so the spawn sees them.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class TreasureTests : SeaHost
{
    // Level0's chest prefab, tagged here so that a test can count its clones.
    static void TagChest() => Find<TreasureSpawner>("Treasures").Chest.tag = "Chest";

    [Fact]
    public void AnActiveTreasureWaitsAtItsLocationAndTouchingItSavesItFound()
    {
        PlayerPrefs.SetString("Treasure2", "Active");
        LoadSea();
        var chest = GameObject.Find("Chest(Clone)");
        Assert.Equal(GameObject.Find("TreasureLoc2").transform.position, chest.transform.position);

        int gold = Find<Shop>("Shop").Coins;
        // Putting the player 6 units behind the chest on z counts as touching it within two
        // frames.
        Player.transform.position = chest.transform.position + new Vector3(0, 0, -6);
        Frames(2);
        Assert.Equal("Found", PlayerPrefs.GetString("Treasure2"));
        Assert.Equal(gold + 100, Find<Shop>("Shop").Coins);
        Assert.Contains("string\tTreasure2\tFound", SavedFile);
        NoErrors();
    }

    [Fact]
    public void EachActiveTreasureNSpawnsAtTreasureLocNAndOnlyThePlayerFindsIt()
    {
        for (int n = 1; n <= 13; n++) PlayerPrefs.SetString("Treasure" + n, "Active");
        PlayerPrefs.SetString("Treasure4", "Found");
        // The match is case-sensitive: lowercase "active" gets no chest, just as the Found
        // treasure 4 gets none.
        PlayerPrefs.SetString("Treasure9", "active");
        LoadSea(TagChest);

        var chests = GameObject.FindGameObjectsWithTag("Chest").Select(c => c.GetComponent<Treasure>()).ToArray();
        Assert.Equal(new[] { 1, 2, 3, 5, 6, 7, 8, 10, 11, 12, 13 },
            chests.Select(c => int.Parse(c.SaveString.Substring(8))).OrderBy(n => n));
        Assert.All(chests, c => Assert.Equal(GameObject.Find("TreasureLoc" + c.SaveString.Substring(8)).transform.position, c.transform.position));

        // A cannonball drifting into chest 1 finds nothing.
        var chest1 = chests.Single(c => c.SaveString == "Treasure1");
        // The cannonball touching chest 1 must leave it Active, so finding needs the player.
        Shot("CannonBall1(Clone)", chest1);
        Frames(2);
        Assert.Equal("Active", PlayerPrefs.GetString("Treasure1"));
        NoErrors();
    }
}
