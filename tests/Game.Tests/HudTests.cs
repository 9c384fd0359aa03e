/*
 * Tests the HUD readouts in a saved game loaded at lighthouse 2: the segmented HealthBar2,
 * AmmoCount2, CoinCount, and the older HealthBar, AmmoCount and ButtonScale. LoadSave writes the
 * save and loads level 0, and AtShip puts a pickup or shot on the player's ship for the next frame
 * to apply. The assertions trace how the health count and coin text trail their real values by one
 * step per frame.
 */
using UnityEngine;
using Xunit;

public class HudTests : Host
{
    // A saved game at lighthouse 2 with the given health.
    static void LoadSave(int health, int ship = 1)
    {
        PlayerPrefs.SetString("Quest0", "Comp");
        PlayerPrefs.SetInt("Location", 2);
        PlayerPrefs.SetInt("CurrentShip", ship);
        PlayerPrefs.SetInt("Health", health);
        PlayerPrefs.SetInt("Ammo", 150);
        PlayerPrefs.SetInt("Coins", 0);
        Application.LoadLevel(0);
    }

    // A floating pickup (or shot) where the ship is, so the next physics step reports the contact.
    static void AtShip(GameObject thing)
    {
        // The object is moved before it is activated, so it first appears already touching the
        // ship.
        thing.transform.position = Player.transform.position;
        thing.SetActive(true);
    }

    static GameObject Pickup(string name)
    {
        var p = Level0.Obj(name);
        Level0.Box(p, 2, 2, 2, true);
        return p;
    }

    [Fact]
    public void HudFollowsHealthAmmoAndCoins()
    {
        LoadSave(30);
        var bar = Find<HealthBar2>("HealthBar");
        Until(() => bar.Count.text == "30/50", 100);
        var ship = Player.GetComponent<ShipControl>();
        Assert.True(bar.Seg2.enabled);
        Assert.False(bar.Seg3.enabled);
        Assert.Same(bar.End, bar.Seg2.texture);

        AtShip(Pickup("Health"));
        Frames(1);
        int healed = ship.Health;
        Assert.True(healed > 30);
        // The health jumps at once, but the count moves one per frame, so it shows 31. The green
        // Bar2 takes the new value while Bar1 stays at 31; a health of 40 would make Bar2 40 *
        // .0023 * 1280 = 117.76 wide.
        Assert.Equal("31/50", bar.Count.text);
        Assert.Equal(Color.green, bar.Bar2.color);
        Assert.Equal(healed * .0023f * 1280, bar.Bar2.pixelInset.width, 3);
        Assert.Equal(31 * .0023f * 1280, bar.Bar1.pixelInset.width, 3);
        // With healed at 45, the count shows 31 + 13 = 44 after these frames and 45 after one
        // more.
        Frames(healed - 32);
        Assert.NotEqual(healed + "/50", bar.Count.text);
        Frames(1);
        Assert.Equal(healed + "/50", bar.Count.text);

        AtShip(Object.Instantiate(Level0.CannonBallPrefab(5).gameObject, Vector3.zero, Quaternion.identity));
        Frames(1);
        // The shot takes 7 at once. Bar1 drops to the new value, Bar2 turns red, and the count
        // steps down one per frame.
        Assert.Equal(healed - 7, ship.Health);
        Assert.Equal(healed - 1 + "/50", bar.Count.text);
        Assert.Equal(Color.red, bar.Bar2.color);
        Assert.Equal((healed - 7) * .0023f * 1280, bar.Bar1.pixelInset.width, 3);
        Until(() => bar.Count.text == healed - 7 + "/50", 10);

        var ammo = Find<AmmoCount2>("AmmoCount");
        Tap(GameObject.Find("FireLeft").guiTexture);
        // One left broadside costs 3 of the 150 ammo.
        Assert.Equal("147/150", ammo.guiText.text);
        Assert.Same(ammo.Images[39], ammo.Circle.texture);

        var coins = Find<CoinCount>("CoinCount");
        AtShip(Pickup("Chest"));
        Frames(1);
        int gold = Find<Shop>("Shop").Coins;
        Assert.True(gold >= 100);
        // The coin text still reads the old 0 on the pickup frame, then rises 10 per frame in
        // PosColor. A gold of 120 reads 10g, then 120g after 11 more frames, and the text takes
        // NormColor once it arrives.
        Assert.Equal("0g", coins.guiText.text);
        Frames(1);
        Assert.Equal("10g", coins.guiText.text);
        Assert.Equal(coins.PosColor, coins.guiText.material.color);
        Frames(gold / 10 - 1);
        Assert.Equal(gold + "g", coins.guiText.text);
        Assert.Equal(coins.NormColor, coins.guiText.material.color);
    }

    [Fact]
    public void HealthBarHasOneSegmentPerFiftyMaxHealthAndIgnoresOtherMaxima()
    {
        // These are the MaxLength values for ships 1 to 5. Ship n shows segments from Seg2 up to
        // the nth, with the last one using End: ship 3 shows Seg2 to Seg4, with Seg4 as End, and
        // has .00185.
        float[] lengths = { .0023f, .0020f, .00185f, .0018f, .00177f };
        for (int n = 1; n <= 5; n++)
        {
            LoadSave(10, n);
            Frames(3);
            var bar = Find<HealthBar2>("HealthBar");
            var segs = new[] { bar.Seg2, bar.Seg3, bar.Seg4, bar.Seg5, bar.Seg6 };
            for (int i = 0; i < 5; i++) Assert.Equal(i < n, segs[i].enabled);
            for (int i = 0; i < n; i++) Assert.Same(i == n - 1 ? bar.End : bar.Seg, segs[i].texture);
            Assert.Equal(lengths[n - 1], bar.MaxLength);
        }

        // A MaxHealth between the steps sets no segments and no length.
        LoadSave(10);
        // Set on ship 1's prefab before the three frames in which the bar reads it.
        Find<SaveLoad>("PlayerSave").Ship1.GetComponent<ShipControl>().MaxHealth = 120;
        Frames(3);
        var odd = Find<HealthBar2>("HealthBar");
        Assert.Equal(0f, odd.MaxLength);
        Assert.True(odd.Seg6.enabled);
        Assert.Null(odd.Seg2.texture);
        Assert.EndsWith("/120", odd.Count.text);
    }

    [Fact]
    public void OlderReadoutsAndButtonScale()
    {
        LoadSave(30);
        // The shop starts the scene with 300 coins; the save brings 0, so the counter runs down.
        Find<Shop>("Shop").Coins = 300;
        var old = Level0.GuiTex("OldHealth", null, 0.05f, 0.9f).gameObject.AddComponent<HealthBar>();
        var oldAmmo = Level0.Obj("OldAmmo");
        oldAmmo.AddComponent<GUIText>().text = "none";
        oldAmmo.AddComponent<AmmoCount>();
        var button = Level0.GuiTex("Scaled", null, 0.5f, 0.5f, 10, 20);
        button.gameObject.AddComponent<ButtonScale>();
        Frames(1);
        // The first frame only finds the player.
        Assert.Equal("none", oldAmmo.guiText.text);
        // ButtonScale replaces the given 10 by 20 inset with a centred 128 square within the first
        // frame.
        Assert.Equal(new Rect(-64, -64, 128, 128), button.pixelInset);

        Frames(2);
        var coins = Find<CoinCount>("CoinCount");
        Assert.Equal(coins.NegColor, coins.guiText.material.color);
        // The counter runs down 10 per step in NegColor and reaches 0 within 40 more frames.
        Assert.Equal("290g", coins.guiText.text);
        Assert.Equal("150", oldAmmo.guiText.text);
        Assert.Equal(30 * 0.003f * 1280, old.guiTexture.pixelInset.width, 3);
        Until(() => coins.guiText.text == "0g", 40);

        // A step that does not divide the gap stops at the total.
        coins.Increment = 30;
        Find<Shop>("Shop").Coins += 100;
        Until(() => coins.guiText.text == "100g", 10);
        Frames(2);
        Assert.Equal("100g", coins.guiText.text);
    }
}
