/*
 * Every frame, in play mode and in the editor, copies saved PlayerPrefs values into public fields
 * so they can be seen in the inspector.
 */
using UnityEngine;


/// <summary>
/// ExecuteInEditMode makes Update run in the editor too, so the fields follow saved values without
/// entering play mode.
/// </summary>
[ExecuteInEditMode]
public class Playerprefs : MonoBehaviour
{
    /// <summary>
    /// Update overwrites each field every frame from its key, so setting a value here or in the
    /// inspector changes nothing that is stored.
    /// </summary>
    public int location;
    public string CurrentQuest;
    public int CurrentShip;
    public int health;
    public int ammo;
    public int coins;
    public string Quest0;
    public string Quest1;
    public string Quest2;
    public string Quest3;
    public string Quest4;
    public string Quest5;
    public string Quest6;
    public string Quest7;
    public string Quest8;
    public string Quest9;
    public string Quest10;
    public string Quest11;
    public string Quest12;
    public int PirateDen1;
    public int PirateDen2;
    public int PirateDen3;
    public int PirateDen4;
    public int PirateDen5;
    public int PirateDenCount;
    public float music;
    public float sfx;
    public int water;
    public int Audioset;

    /// <summary>
    /// Only reads and never writes; a key that was never saved gives PlayerPrefs' default of 0, 0.0
    /// or an empty string.
    /// </summary>
    public virtual void Update()
    {
        location = PlayerPrefs.GetInt("Location");
        CurrentQuest = PlayerPrefs.GetString("CurrentQuest");
        CurrentShip = PlayerPrefs.GetInt("CurrentShip");
        health = PlayerPrefs.GetInt("Health");
        ammo = PlayerPrefs.GetInt("Ammo");
        coins = PlayerPrefs.GetInt("Coins");
        // Some key names differ from their field names, for example music comes from "MusicVolume"
        // and water from "ReflectiveWater".
        music = PlayerPrefs.GetFloat("MusicVolume");
        sfx = PlayerPrefs.GetFloat("SFXVolume");
        Audioset = PlayerPrefs.GetInt("AudioSet");
        water = PlayerPrefs.GetInt("ReflectiveWater");
        this.Quest0 = PlayerPrefs.GetString("Quest0");
        this.Quest1 = PlayerPrefs.GetString("Quest1");
        this.Quest2 = PlayerPrefs.GetString("Quest2");
        this.Quest3 = PlayerPrefs.GetString("Quest3");
        this.Quest4 = PlayerPrefs.GetString("Quest4");
        this.Quest5 = PlayerPrefs.GetString("Quest5");
        this.Quest6 = PlayerPrefs.GetString("Quest6");
        this.Quest7 = PlayerPrefs.GetString("Quest7");
        this.Quest8 = PlayerPrefs.GetString("Quest8");
        this.Quest9 = PlayerPrefs.GetString("Quest9");
        this.Quest10 = PlayerPrefs.GetString("Quest10");
        this.Quest11 = PlayerPrefs.GetString("Quest11");
        this.Quest12 = PlayerPrefs.GetString("Quest12");
        PirateDen1 = PlayerPrefs.GetInt("PirateDen1");
        PirateDen2 = PlayerPrefs.GetInt("PirateDen2");
        PirateDen3 = PlayerPrefs.GetInt("PirateDen3");
        PirateDen4 = PlayerPrefs.GetInt("PirateDen4");
        PirateDen5 = PlayerPrefs.GetInt("PirateDen5");
        PirateDenCount = PlayerPrefs.GetInt("PirateDenCount");
    }
}
