/*
 * Checks that driving the ship onto lighthouse 2 saves: the location goes to PlayerPrefs, and
 * health, ammo and coins go to the saved file as tab-separated int lines.
 */
using UnityEngine;
using Xunit;

public class SaveTests : Host
{
    [Fact]
    public void EnteringALighthouseSavesLocationAndTheShipsStats()
    {
        LoadPastTutorial();
        var ship = Player.GetComponent<ShipControl>();
        ship.Health = 42;
        ship.Cannons.Ammo = 77;
        Find<Shop>("Shop").Coins = 300;

        // The ship is placed at ship height on the lighthouse, and two frames let the save and the
        // ticker text happen.
        Player.transform.position = Level0.LighthousePosition(2) + new Vector3(0, 2.1f, 0);
        Frames(2);

        Assert.Equal(2, PlayerPrefs.GetInt("Location"));
        Assert.Contains("int\tLocation\t2", SavedFile);
        Assert.Contains("int\tHealth\t42", SavedFile);
        Assert.Contains("int\tAmmo\t77", SavedFile);
        Assert.Contains("int\tCoins\t300", SavedFile);
        Assert.Equal("Game Saved", Find<GUIText>("Ticker").text);
    }
}
