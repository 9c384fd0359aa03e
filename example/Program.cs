using System;
using UnityEngine;

/// <summary>
/// The start: plays the host for scene 0 on the engine stand-in and feeds a player's input for a
/// fixed number of frames, printing what the scripts did. PlayerPrefs live in the working
/// directory, so a second run continues the saved game.
/// </summary>
static class Program
{
    static int frame;
    static int logged;
    static Message[] messages = new Message[0];

    static void Main()
    {
        Level0.Register();
        Console.WriteLine($"Saved before start: Location {PlayerPrefs.GetInt("Location")}, Quest0 \"{PlayerPrefs.GetString("Quest0")}\"");
        Application.LoadLevel(0);
        Run(5);
        Report("scene 0 loaded");

        var tutorial = GameObject.Find("Quest0(Clone)")?.GetComponent<Quest0>();
        if (tutorial != null)
        {
            messages = new[] { tutorial.WelcomeMsg, tutorial.MapMsg, tutorial.SaveMsg, tutorial.SanPedroMsg };
            Tap(tutorial.StartButton.guiTexture);
            Run(120);
            Report("intro played, tutorial running");
        }

        Tap(GameObject.Find("FireLeft").guiTexture);
        Run(10);
        Report("after a left broadside");

        // Drag the joystick up: the ship sails ahead, out of the harbour and past the first lighthouse.
        Touch(new Vector2(200, 200), TouchPhase.Began);
        Run(1);
        Touch(new Vector2(210, 280), TouchPhase.Moved);
        Run(400);
        Input.SetTouches();
        Run(1);
        Report("after sailing");

        Input.PressKey(KeyCode.Escape);
        Run(40);
        Report("after Escape");
        Input.PressKey(KeyCode.Escape);
        Run(2);
        Report("after Escape again");
    }

    // One frame after another; a message box that its open clip has shown gets its OK button
    // enabled (as the clip would) and tapped, as a player reading it would.
    static void Run(int frames)
    {
        for (int i = 0; i < frames; i++)
        {
            foreach (var msg in messages)
                if (msg && msg.animation.LastPlayed == "MessageOpen" && !msg.Button.enabled)
                {
                    msg.Button.enabled = true;
                    Console.WriteLine($"  frame {frame}: message {msg.name} shown, OK tapped");
                    Tap(msg.Button);
                    msg.Button.enabled = false;
                }
            PlayerLoop.Frame();
            frame++;
            for (; logged < Debug.messages.Count; logged++)
                if (Debug.messages[logged].StartsWith("Error")) Console.WriteLine("  logged: " + Debug.messages[logged].Split('\n')[0]);
        }
    }

    static void Touch(Vector2 at, TouchPhase phase) =>
        Input.SetTouches(new Touch { position = at, phase = phase });

    static void Tap(GUITexture button)
    {
        Touch(Level0.ScreenPoint(button), TouchPhase.Began);
        PlayerLoop.Frame();
        frame++;
        Input.SetTouches();
    }

    static void Report(string when)
    {
        var player = GameObject.FindWithTag("Player");
        var ship = player.GetComponent<ShipControl>();
        var menu = GameObject.Find("Menu").GetComponent<Menu>();
        Console.WriteLine($"[frame {frame}] {when}");
        Console.WriteLine($"  ship at {player.transform.position}, heading {player.transform.eulerAngles.y:F0}°, " +
            $"Health {ship.Health}, Ammo {ship.Cannons.Ammo}, Coins {GameObject.Find("Shop").GetComponent<Shop>().Coins}");
        Console.WriteLine($"  menu {menu.MenuMode}, timeScale {Time.timeScale}, Quest0 \"{PlayerPrefs.GetString("Quest0")}\", " +
            $"Quest1 \"{PlayerPrefs.GetString("Quest1")}\", saved Location {PlayerPrefs.GetInt("Location")}");
    }
}
