/*
 * Checks that PlayerPrefs written before LoadSaved decide the water prefab and the volumes at
 * start, that holding DeleteSave or tapping the reset button wipes the saved game and rebuilds the
 * level, and that the debug readouts mirror saved keys, frame rate and memory. Settings are read
 * when the scene starts, so each test writes its keys before loading.
 */
using UnityEngine;
using Xunit;

public class SettingsTests : SavedGame
{
    [Fact]
    public void SavedSettingsChooseTheWaterAndTheVolumesAtStart()
    {
        PlayerPrefs.SetInt("ReflectiveWater", 1);
        PlayerPrefs.SetInt("AudioSet", 1);
        PlayerPrefs.SetFloat("MusicVolume", 0.3f);
        PlayerPrefs.SetFloat("SFXVolume", 0.6f);
        // The scene hook runs before play, so Background1 ignores the listener volume and keeps
        // its own 0.3 while the listener is at 0.6.
        LoadSaved(location: 2, scene: s => s.Music.Background1.gameObject.AddComponent<IgnoreListenerVolume>());

        var water = GameObject.Find("WaterSimple(Clone)");
        // ReflectiveWater 1 picks the simple water, placed at height 2, and no reflective clone.
        Assert.Equal(new Vector3(0, 2, 0), water.transform.position);
        Assert.Null(GameObject.Find("WaterReflective(Clone)"));
        var menu = Find<Menu>("Menu");
        Assert.Equal(0.3f, Find<MusicMan>("Music").Volume);
        Assert.Equal(0.6f, AudioListener.volume);
        Assert.Equal(0.3f, menu.MusicVolume);
        Assert.Equal(0.6f, menu.SFXVolume);
        var music = Find<AudioSource>("Background1");
        Assert.True(music.isPlaying && music.ignoreListenerVolume);
        Assert.Equal(0.3f, music.volume);
    }

    [Fact]
    public void AFirstRunPicksWaterByMemoryAndVolumesWaitForAudioSet()
    {
        // Without AudioSet both stored volumes are ignored and everything stays at 1.
        PlayerPrefs.SetFloat("MusicVolume", 0.3f);   // never confirmed in the options
        PlayerPrefs.SetFloat("SFXVolume", 0.6f);
        LoadSaved();
        // Over 800 MB of memory the game stores 2 and builds reflective water; otherwise it stores
        // 1 and builds simple water.
        bool big = SystemInfo.systemMemorySize > 800;
        Assert.Equal(big ? 2 : 1, PlayerPrefs.GetInt("ReflectiveWater"));
        Assert.Equal(big, GameObject.Find("WaterReflective(Clone)") != null);
        Assert.Equal(!big, GameObject.Find("WaterSimple(Clone)") != null);
        Assert.Equal(1f, Find<MusicMan>("Music").Volume);
        Assert.Equal(1f, AudioListener.volume);
    }

    /// <summary>
    /// A save at location 3 with health 40, 900 coins and Treasure1 found, flushed so a wipe has
    /// real keys to clear.
    /// </summary>
    static void SaveAGame()
    {
        PlayerPrefs.SetString("Treasure1", "Found");
        LoadSaved(location: 3, health: 40, coins: 900);
        PlayerPrefs.Save();
    }

    /// <summary>
    /// A GUI texture at (0.5, 0.1) carrying script T, so a touch at its screen point reaches that
    /// script.
    /// </summary>
    static GUITexture Button<T>(string name) where T : Component, new()
    {
        var button = Level0.GuiTex(name, null, 0.5f, 0.1f);
        button.gameObject.AddComponent<T>();
        return button;
    }

    [Fact]
    public void HoldingDeleteSaveWipesTheGameAndANewOneBegins()
    {
        SaveAGame();
        int builds = 0;
        var build = Application.LevelBuilder;
        // Counts level builds; exactly one after the hold shows the wipe reloads the level once.
        Application.LevelBuilder = level => { builds++; build(level); };
        var old = Player;
        Vector2 p = Level0.ScreenPoint(Button<DeleteSave>("DeleteSave"));

        // A touch that begins and then stays still in the next frame counts as a hold.
        Touch(p.x, p.y, TouchPhase.Began);
        Frames(1);
        Touch(p.x, p.y, TouchPhase.Stationary);
        Frames(1);
        Input.SetTouches();
        Assert.Equal(1, builds);
        // Unity's equality reports the destroyed player as null once the level is rebuilt.
        Assert.True(old == null);
        Assert.Equal(0, PlayerPrefs.GetInt("Location"));
        Assert.Equal("", PlayerPrefs.GetString("Treasure1"));
        // DeleteSave leaves CurrentQuest at Quest3, unlike the reset button, which leaves it
        // empty.
        Assert.Equal("Quest3", PlayerPrefs.GetString("CurrentQuest"));
        Frames(1);
        // The first quest is spawned one frame after the rebuild, with the player at spawn point 1
        // and no coins.
        Assert.NotNull(GameObject.Find("Quest0(Clone)"));
        Assert.Equal(SpawnPoint(1), Player.transform.position);
        Assert.Equal(0, Find<Shop>("Shop").Coins);
    }

    [Fact]
    public void ResetWipesOnATapOfTheFirstFingerOnly()
    {
        SaveAGame();
        var reset = Button<resetbutton>("Reset");
        var delete = Level0.GuiTex("DeleteSave", null, 0.2f, 0.1f);
        delete.gameObject.AddComponent<DeleteSave>();
        Vector2 r = Level0.ScreenPoint(reset), d = Level0.ScreenPoint(delete);

        Touch(d.x + 200, d.y, TouchPhase.Stationary);   // held beside DeleteSave
        Frames(1);
        // The tap on Reset comes from the second finger, so the save must survive and location
        // stays 3.
        Input.SetTouches(new Touch { position = new Vector2(900, 500), phase = TouchPhase.Began },
                         new Touch { position = r, phase = TouchPhase.Began });   // second finger
        Frames(1);
        Input.SetTouches();
        Frames(1);
        Assert.Equal(3, PlayerPrefs.GetInt("Location"));
        Assert.NotNull(GameObject.Find("Reset"));

        // A first-finger tap removes the button and wipes the keys.
        Tap(reset);
        Assert.Null(GameObject.Find("Reset"));
        Assert.Equal(0, PlayerPrefs.GetInt("Location"));
        Assert.Equal("", PlayerPrefs.GetString("CurrentQuest"));
        Frames(1);
        Assert.NotNull(GameObject.Find("Quest0(Clone)"));
    }

    [Fact]
    public void ReadoutsMirrorTheSavedKeysTheFrameRateAndTheMemory()
    {
        PlayerPrefs.SetString("Quest3", "Comp1");
        PlayerPrefs.SetString("Treasure1", "Found");
        PlayerPrefs.SetString("Treasure8", "Active");
        PlayerPrefs.SetInt("PirateDen3", 1);
        PlayerPrefs.SetInt("ReflectiveWater", 1);
        LoadSaved(location: 2, health: 42, ammo: 77, coins: 300, ship: 3);
        var prefs = Level0.Obj("Prefs").AddComponent<Playerprefs>();
        var treasures = prefs.gameObject.AddComponent<TreasureStatus>();
        var fps = Level0.Obj("FPS");
        fps.AddComponent<GUIText>();
        fps.AddComponent<FramesPerSecond>();
        var memory = Level0.Obj("Mem");
        memory.AddComponent<GUIText>();
        memory.AddComponent<mem>();
        Frames(1);
        // Tuples compare every readout in one assertion.
        Assert.Equal((2, 3, 42, 77, 300), (prefs.location, prefs.CurrentShip, prefs.health, prefs.ammo, prefs.coins));
        // Quest0 reads "Comp" without being set in this test; water mirrors ReflectiveWater.
        Assert.Equal(("Comp", "Comp1", 1, 1), (prefs.Quest0, prefs.Quest3, prefs.PirateDen3, prefs.water));
        // An unset treasure key reads as the empty string.
        Assert.Equal(("Found", "Active", ""), (treasures.Treasure1Status, treasures.Treasure8Status, treasures.Treasure2Status));
        Assert.Equal(SystemInfo.systemMemorySize.ToString(), memory.GetComponent<GUIText>().text);

        // Placing the ship 2.1 above SavePoint4 enters that checkpoint; two frames later location
        // reads 4.
        Player.transform.position = Find<Checkpoint>("SavePoint4").transform.position + new Vector3(0, 2.1f, 0);
        Frames(2);
        Assert.Equal(4, prefs.location);
        // The readout stays empty for a while, so this waits up to 30 frames before reading the
        // two-decimal rate.
        Until(() => fps.GetComponent<GUIText>().text != "", 30);
        Assert.Equal("50.00", fps.GetComponent<GUIText>().text);

        var bare = Level0.Obj("BareFPS").AddComponent<FramesPerSecond>();   // no GUIText to show on
        Frames(1);
        Assert.False(bare.enabled);
        Assert.Contains("FramesPerSecond needs a GUIText component!", Debug.messages);
    }
}
