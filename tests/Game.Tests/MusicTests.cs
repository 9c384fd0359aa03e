/*
 * Checks MusicMan's crossfades between its background tracks, the encounter and battle tracks, and
 * the intro. It also checks the Dim, UnDim and Silence fades and the drum sting. Each switch is
 * started as a coroutine and then tracked frame by frame through track volumes and CurrentMusic.
 * The second test also checks that a saved music volume caps every track that fades in.
 */
using UnityEngine;
using Xunit;

public class MusicTests : Host
{
    static MusicMan LoadSavedGame()
    {
        LoadPastTutorial();
        return Find<MusicMan>("Music");
    }

    [Fact]
    public void BackgroundMusicFadesIntoTheNextTrackInTurn()
    {
        var music = LoadSavedGame();
        Assert.Equal("Background", music.CurrentMusic);
        // The game starts on Background1 at full volume.
        Assert.Same(music.Background1, music.Background);
        Assert.True(music.Background1.isPlaying);
        Assert.Equal(1f, music.Background1.volume);

        // Background music rotates Background1, 2, 3, Intro and back to Background1.
        foreach (var next in new[] { music.Background2, music.Background3, music.Intro, music.Background1 })
        {
            var playing = music.Background;
            music.StartCoroutine(music.PlayBackground()); // as a quest or hold-up does
            Frames(1);
            Assert.Same(playing, music.Background);
            // The old track is still current after one frame but has dropped to 0.9, so the fade
            // runs at about 0.1 per frame.
            Assert.Equal(0.9f, playing.volume, 4);
            // The next track takes over within 25 frames, at full volume, once the old one is
            // silent.
            Until(() => music.Background == next, 25);
            Assert.True(playing.volume <= 0);
            Assert.Equal(1f, next.volume);
            Assert.True(next.isPlaying);
            Assert.Equal("Background", music.CurrentMusic);
        }
        Assert.Equal(2, music.CurrentBG);
    }

    [Fact]
    public void EncounterBattleSilenceDimAndDrumsKeepTheSavedVolume()
    {
        PlayerPrefs.SetInt("AudioSet", 1);
        // With AudioSet 1, the saved 0.8 replaces full volume as every track's target.
        PlayerPrefs.SetFloat("MusicVolume", 0.8f);
        var music = LoadSavedGame();
        Assert.Equal(0.8f, music.Background1.volume);

        music.StartCoroutine(music.PlayEncounter());
        // The encounter takes over within 20 frames, after the background has faded to 0.
        Until(() => music.CurrentMusic == "Encounter", 20);
        Assert.True(music.Background1.volume <= 0);
        Assert.Equal(0.8f, music.Encounter.volume);
        Assert.True(music.Encounter.isPlaying);

        music.StartCoroutine(music.PlayBattle());
        Until(() => music.CurrentMusic == "Battle", 20);
        Assert.True(music.Encounter.volume <= 0);
        Assert.Equal(0.8f, music.Battle.volume);

        // Silence fades the battle out but leaves it the current track.
        music.StartCoroutine(music.Silence());
        // Silence waits for the volume to fall to 0 and does not stop the clip.
        Until(() => music.Battle.volume <= 0, 20);
        Assert.Equal("Battle", music.CurrentMusic);
        Assert.True(music.Battle.isPlaying);

        // From a silent track the intro starts at once.
        music.StartCoroutine(music.PlayIntro());
        Assert.Equal("Intro", music.CurrentMusic);
        Assert.Equal(0.8f, music.Intro.volume);

        music.StartCoroutine("Dim"); // by name, as an animation event would
        Until(() => music.Intro.volume <= 0.2f, 20);
        Frames(3);
        // Dim stops between 0.15 and 0.2 rather than going on down.
        Assert.InRange(music.Intro.volume, 0.15f, 0.2f);
        music.StartCoroutine("UnDim");
        Until(() => music.Intro.volume >= 0.8f, 20);
        Frames(3);
        // UnDim returns to the saved 0.8 without going past 0.85.
        Assert.InRange(music.Intro.volume, 0.8f, 0.85f);

        Assert.False(music.Drums.isPlaying);
        music.QuestComplete();
        // QuestComplete starts the drums at once, without a fade.
        Assert.True(music.Drums.isPlaying);
    }
}
