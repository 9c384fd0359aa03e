/*
 * Drives the pause menu as a small state machine held in the MenuMode string ("Closed", "Open",
 * "Options", "Credits", "New"). The tests reach each state with taps, Escape presses and slider
 * drags. They check time scale, textures, the minimap and the saved settings in PlayerPrefs. Each
 * test starts from a saved game past the tutorial; the New and Exit buttons also reset the save or
 * request a quit.
 */
using UnityEngine;
using Xunit;

public class MenuTests : Host
{
    /// <summary>
    /// Loads the saved game through the Host helper and returns the scene's Menu.
    /// </summary>
    static Menu LoadSavedGame()
    {
        LoadPastTutorial();
        return Find<Menu>("Menu");
    }

    static void OpenWithEscape(Menu menu)
    {
        // Escape opens the menu only after its fade, so the wait allows up to 30 frames.
        Input.PressKey(KeyCode.Escape);
        Until(() => menu.MenuMode == "Open", 30);
    }

    // A finger held on the element and moved dx pixels in one frame.
    static void Drag(GUITexture element, float dx)
    {
        Vector2 p = Level0.ScreenPoint(element);
        Touch(p.x, p.y, TouchPhase.Moved, dx);
        PlayerLoop.Frame();
        Input.SetTouches();
    }

    [Fact]
    public void PauseOpensTheMenuAfterItsFadeAndResumeClosesIt()
    {
        var menu = LoadSavedGame();
        var map = Find<MiniMap>("Map");

        Tap(menu.Pause);
        // The fade starts within the tap, while the mode stays "Closed" and time keeps running.
        Assert.Equal("FadeIn", menu.animation.LastPlayed);
        Frames(8);
        Assert.True(map.enabled);
        Frames(2);
        // The minimap is turned off between 8 and 10 frames into the fade.
        Assert.False(map.enabled);
        Assert.Equal("Closed", menu.MenuMode);
        Assert.Equal(1f, Time.timeScale);
        Frames(15);
        Assert.Equal("Open", menu.MenuMode);
        // After about 25 frames the menu is open and the game is paused with a time scale of 0.
        Assert.Equal(0f, Time.timeScale);

        // Resume acts within the tap itself: the menu closes, time runs, the fade-out plays and
        // the minimap comes back.
        Tap(menu.Resume);
        Assert.Equal("Closed", menu.MenuMode);
        Assert.Equal(1f, Time.timeScale);
        Assert.Equal("FadeOut", menu.animation.LastPlayed);
        Assert.True(map.enabled);
    }

    [Fact]
    public void OptionsSlidersAreClampedAndBackSavesTheSettingsThatExitWritesForTheNextStart()
    {
        // A value of 2 starts the scene with reflective water.
        PlayerPrefs.SetInt("ReflectiveWater", 2);
        var menu = LoadSavedGame();
        var music = Find<MusicMan>("Music");
        Assert.NotNull(GameObject.Find("WaterReflective(Clone)"));
        OpenWithEscape(menu);
        Tap(menu.Options);
        // The texture changes within the tap, but the mode changes only on the next frame.
        Assert.Same(menu.OptionsTex, menu.guiTexture.texture);
        Frames(1);
        Assert.Equal("Options", menu.MenuMode);

        Drag(menu.VolMusic, -3);
        // The slider position, the menu's value and the playing Background track move together;
        // the Encounter track keeps volume 1.
        Assert.Equal(0.7f, menu.MusicVolume, 4);
        Assert.Equal(0.7f, menu.MusicSlider.localPosition.x, 4);
        Assert.Equal(0.7f, music.Volume, 4);
        Assert.Equal("Background", music.CurrentMusic);
        Assert.Equal(0.7f, music.Background.volume, 4);
        Assert.Equal(1f, music.Encounter.volume);
        // Dragging past either end of a slider stops at 0 or 1.
        Drag(menu.VolMusic, 50);
        Assert.Equal(1f, menu.MusicVolume);
        Drag(menu.VolSFX, -50);
        Assert.Equal(0f, menu.SFXVolume);
        Assert.Equal(0f, menu.SFXSlider.localPosition.x);
        // The SFX value sets the global AudioListener volume.
        Assert.Equal(0f, AudioListener.volume);

        // Tick swaps reflective water for simple water on the next frame.
        Tap(menu.Tick);
        Frames(1);
        Assert.Null(GameObject.Find("WaterReflective(Clone)"));
        Assert.NotNull(GameObject.Find("WaterSimple(Clone)"));
        Assert.False(menu.WaterReflections);

        Tap(menu.Back);
        Assert.Equal("Open", menu.MenuMode);
        Assert.Same(menu.MenuTex, menu.guiTexture.texture);
        Assert.False(menu.VolMusic.enabled);
        // Back saves the slider values, sets AudioSet to 1 and stores ReflectiveWater as 1 now
        // that reflections are off.
        Assert.Equal(1f, PlayerPrefs.GetFloat("MusicVolume"));
        Assert.Equal(0f, PlayerPrefs.GetFloat("SFXVolume"));
        Assert.Equal(1, PlayerPrefs.GetInt("AudioSet"));
        Assert.Equal(1, PlayerPrefs.GetInt("ReflectiveWater"));

        // Exit writes them, and the next start of scene 0 applies them.
        Tap(menu.Exit);
        // The saved file stores one entry per line as type, name and value separated by tabs.
        Assert.Contains("float\tMusicVolume\t1", SavedFile);
        Assert.Contains("int\tReflectiveWater\t1", SavedFile);
        PlayerPrefs.FilePath = PlayerPrefs.FilePath;
        menu = LoadSavedGame();
        // The reloaded scene reads the written settings, so it starts with simple water and the
        // saved volumes.
        Assert.NotNull(GameObject.Find("WaterSimple(Clone)"));
        Assert.Null(GameObject.Find("WaterReflective(Clone)"));
        Assert.Equal(1f, Find<MusicMan>("Music").Volume);
        Assert.Equal(0f, menu.SFXVolume);
    }

    [Fact]
    public void EscapeStepsBackAndButtonsOfOtherScreensDoNothing()
    {
        var menu = LoadSavedGame();
        OpenWithEscape(menu);
        // New and Back are not buttons of the main screen.
        Tap(menu.New);
        Tap(menu.Back);
        Frames(1);
        Assert.Equal("Open", menu.MenuMode);

        // Credits opens from the main screen; Escape takes it back to "Open".
        Tap(menu.Credits);
        Frames(1);
        Assert.Equal("Credits", menu.MenuMode);
        Assert.Same(menu.CreditsTex, menu.guiTexture.texture);
        Input.PressKey(KeyCode.Escape);
        Frames(1);
        Assert.Equal("Open", menu.MenuMode);

        Tap(menu.Options);
        Frames(1);
        // New is reachable from the Options screen, not from the main one.
        Tap(menu.New);
        Frames(1);
        Assert.Equal("New", menu.MenuMode);
        Assert.Same(menu.NewgameTex, menu.guiTexture.texture);
        Input.PressKey(KeyCode.Escape);
        // Escape steps back one screen at a time: New, then Options, then Open, then Closed.
        Frames(2);
        Assert.Equal("Options", menu.MenuMode);
        Input.PressKey(KeyCode.Escape);
        Frames(1);
        Assert.Equal("Open", menu.MenuMode);
        // Leaving Options with Escape also marks the audio settings as set.
        Assert.Equal(1, PlayerPrefs.GetInt("AudioSet"));
        Input.PressKey(KeyCode.Escape);
        Frames(1);
        Assert.Equal("Closed", menu.MenuMode);
        Assert.Equal(1f, Time.timeScale);
        OpenWithEscape(menu);
        // Pause is ignored while the menu is open.
        Tap(menu.Pause);
        Assert.Equal("Closed", menu.MenuMode);
    }

    [Fact]
    public void NewThenNewClearsTheSaveAndExitQuits()
    {
        var menu = LoadSavedGame();
        OpenWithEscape(menu);
        Tap(menu.Exit);
        // Exit only flags a quit request, so the test carries on in the same scene.
        Assert.True(Application.QuitRequested);

        Tap(menu.Options);
        Frames(1);
        Tap(menu.New);
        Frames(1);
        // The second New confirms: it clears the quest save, resets time and reloads, which gives
        // a new Menu instance.
        Tap(menu.New);
        Assert.Equal("", PlayerPrefs.GetString("Quest0"));
        Assert.Equal(1f, Time.timeScale);
        Assert.NotSame(menu, Find<Menu>("Menu"));
        Frames(2);
        // Two frames after the reload the tutorial quest has spawned again.
        Assert.NotNull(GameObject.Find("Quest0(Clone)"));
    }

    [Fact]
    public void NewGamePlusReloadsWithShipFourAtCheckpointTwelveAndQuest12()
    {
        var menu = LoadSavedGame();
        OpenWithEscape(menu);
        // Called directly rather than through a button.
        menu.NewGamePlus();
        Assert.Equal(1f, Time.timeScale);
        Frames(3);

        // The reload starts as Ship4 at the twelfth save point, with health 200, ammo 600, 800
        // coins, Quest12 live and Quest11 marked "Comp1".
        Assert.Equal("Ship4(Clone)", Player.name);
        var save = Find<SaveLoad>("PlayerSave");
        Assert.True(Vector3.Distance(save.Savepoint12.location, Player.transform.position) < 0.01f);
        Assert.Equal(200, Player.GetComponent<ShipControl>().Health);
        Assert.Equal(600, Player.GetComponent<Cannons>().Ammo);
        Assert.Equal(800, Find<Shop>("Shop").Coins);
        Assert.NotNull(GameObject.Find("Quest12(Clone)"));
        Assert.Equal(new Vector3(355, 11, 434), Find<MiniMap>("Map").Objective);
        Assert.Equal("Comp1", PlayerPrefs.GetString("Quest11"));
    }
}
