using System;
using System.IO;
using UnityEngine;
using Xunit;

// The engine stand-in is one static world, so tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// The host's part for the tests: a fresh engine and save file for each test, the frame loop and
/// a player's touches and keys.
/// </summary>
public abstract class Host : IDisposable
{
    readonly string prefsFile = Path.Combine(Path.GetTempPath(), "prefs-" + Guid.NewGuid() + ".txt");

    protected Host()
    {
        PlayerLoop.Reset();
        PlayerPrefs.FilePath = prefsFile;
        Level0.Register();
    }

    public void Dispose() => File.Delete(prefsFile);

    protected static void Frames(int n)
    {
        for (int i = 0; i < n; i++) PlayerLoop.Frame();
    }

    // Level 0 from a saved game past the tutorial (Quest0 "Comp"), three frames in.
    protected static void LoadPastTutorial()
    {
        PlayerPrefs.SetString("Quest0", "Comp");
        Application.LoadLevel(0);
        Frames(3);
    }

    // Runs frames until the condition holds; fails after the limit.
    protected static void Until(Func<bool> condition, int limit = 5000)
    {
        for (int i = 0; !condition(); i++)
        {
            Assert.True(i < limit, "condition not reached in " + limit + " frames");
            PlayerLoop.Frame();
        }
    }

    protected static void Touch(float x, float y, TouchPhase phase, float dx = 0) =>
        Input.SetTouches(new Touch { position = new Vector2(x, y), phase = phase, deltaPosition = new Vector2(dx, 0) });

    // A touch that begins on the element for one frame and is lifted.
    protected static void Tap(GUITexture element)
    {
        Vector2 p = Level0.ScreenPoint(element);
        Touch(p.x, p.y, TouchPhase.Began);
        PlayerLoop.Frame();
        Input.SetTouches();
    }

    protected static GameObject Player => GameObject.FindWithTag("Player");
    protected static T Find<T>(string name) where T : Component => GameObject.Find(name).GetComponent<T>();
    protected static string SavedFile => File.ReadAllText(PlayerPrefs.FilePath);
}
