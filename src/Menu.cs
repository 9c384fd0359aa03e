/*
 * Runs a pause menu as a state machine on the MenuMode string. Escape and the first touch drive
 * the changes between screens. Each screen swaps this object's texture and shows or hides its
 * controls. While Options is open, the volumes are clamped and applied every frame. Leaving
 * Options saves them and the water choice to PlayerPrefs. Opening pauses game time and closing
 * restores it.
 */
using UnityEngine;
using System.Collections;

[System.Serializable]
public class Menu : MonoBehaviour {

	public GUITexture Pause;
	public GUITexture Resume;
	public GUITexture Options;
	public GUITexture New;
	public GUITexture Exit;
	public GUITexture Credits;
	public GUITexture Back;
	public GUITexture VolMusic;
	public GUITexture VolSFX;
	public Transform MusicSlider;
	public Transform SFXSlider;
	public GUITexture Tick;
	/// <summary>
	/// Update matches exact strings, so a new state needs its own branches there.
	/// </summary>
	public string MenuMode = "Closed";
	public bool WaterReflections;
	public MusicMan Music;
	public Texture MenuTex;
	public Texture CreditsTex;
	public Texture NewgameTex;
	public Texture OptionsTex;
	public MiniMap Map;
	public float MusicVolume = 1;
	public float SFXVolume = 1;
	public GameObject ReflectiveWater;
	public GameObject SimpleWater;
	
	/// <summary>
	/// Waits one frame, then restores the reflection flag only when the saved value is 2; 1 or a
	/// missing key leaves it false.
	/// </summary>
	public virtual IEnumerator Start () {
		yield return null;
		if (PlayerPrefs.GetInt("ReflectiveWater") == 2) {
			WaterReflections = true;
		}
	}
	
	public virtual void Update () {
		// These checks are sequential, not else-if. Screen coroutines set the new mode only after
		// a yield, so one key press does not fall through into the next state's branch.
		if (Input.GetKeyDown(KeyCode.Escape)) {
			if (MenuMode == "Closed") {
				StartCoroutine (OpenMenu());				
			}
			if (MenuMode == "Open") {
				CloseMenu();
			}
			if (MenuMode == "Credits") {
				GoBack ();
			}
			// Escape on the new-game screen returns to Options, not the main menu.
			if (MenuMode == "New") {
				StartCoroutine( OptionsMenu ());
			}
			if (MenuMode == "Options") {
				OptionsBack ();
			}
		}
		if (Input.touchCount > 0) {
			// Only the first touch is read each frame.
			Touch touch = Input.touches[0];
			if (MenuMode == "Closed" && touch.phase == TouchPhase.Began && Pause.HitTest(touch.position)) {
				StartCoroutine (OpenMenu());
			}
			if (MenuMode == "Open") {
				if (touch.phase == TouchPhase.Began && Pause.HitTest(touch.position)) {
					CloseMenu();
				}
				if (touch.phase == TouchPhase.Began && Resume.HitTest(touch.position)) {
					CloseMenu();
				}
				if (touch.phase == TouchPhase.Began && Options.HitTest(touch.position)) {
					StartCoroutine (OptionsMenu());
				}
				if (touch.phase == TouchPhase.Began && Credits.HitTest(touch.position)) {
					StartCoroutine (CreditsMenu ());
				}
				if (touch.phase == TouchPhase.Began && Exit.HitTest(touch.position)) {
					ExitGame();
				}
			}
			if (MenuMode == "Credits") {
				if (touch.phase == TouchPhase.Began && Back.HitTest(touch.position)) {
					GoBack ();
				}
			}
			if (MenuMode == "New") {
				if (touch.phase == TouchPhase.Began && New.HitTest(touch.position)) {
					NewGame();
				}
				if (touch.phase == TouchPhase.Began && Back.HitTest(touch.position)) {
					StartCoroutine(OptionsMenu());
				}
			}
			if (MenuMode == "Options") {
				if (touch.phase == TouchPhase.Began && Tick.HitTest(touch.position)) {
					WaterSwitch ();
				}
				// Sliders react to any touch phase, so dragging across adds a tenth of the pixel
				// delta: a 5-pixel drag adds 0.5.
				if (VolMusic.HitTest(touch.position)) {	
					MusicVolume += touch.deltaPosition.x * .1f;
				}
				if (VolSFX.HitTest(touch.position)) {
					SFXVolume += touch.deltaPosition.x * .1f;
				}
				if (touch.phase == TouchPhase.Began && New.HitTest(touch.position)) {
					StartCoroutine (NewMenu());
				}
				if (touch.phase == TouchPhase.Began && Back.HitTest(touch.position)) {
					OptionsBack ();
				}
			}
		}
		// Clamped values double as the sliders' local X. Music volume and the global listener
		// volume are pushed every frame while this screen is shown.
		if (MenuMode == "Options") {
			MusicVolume = Mathf.Clamp (MusicVolume, 0,1);
			SFXVolume = Mathf.Clamp (SFXVolume,0,1);
			Vector3 musicPos = MusicSlider.localPosition;
			musicPos.x = MusicVolume;
			MusicSlider.localPosition = musicPos;
			Vector3 sfxPos = SFXSlider.localPosition;
			sfxPos.x = SFXVolume;
			SFXSlider.localPosition = sfxPos;
			Music.Volume = MusicVolume;
			AudioListener.volume = SFXVolume;
			Music.SetVolume();
		}
	}
	public virtual IEnumerator OptionsMenu () {
		// The mode changes only after the yield, so the touch that opened this screen is not
		// tested against its buttons in the same Update.
		guiTexture.texture = OptionsTex;
		VolMusic.enabled = true;
		VolSFX.enabled = true;
		// The tick mirrors the current reflection setting.
		if(WaterReflections){Tick.enabled = true;}
		yield return null;
		MenuMode = "Options";
	}
	public virtual void WaterSwitch () {
		// Spawns the other water prefab at (0,2,0) and removes the current one by its clone name,
		// so that name must match the spawned object.
		if (WaterReflections) {
			Tick.enabled = false;
			WaterReflections = false;
			Instantiate(SimpleWater,new Vector3 (0,2,0), Quaternion.identity);
			Destroy(GameObject.Find("WaterReflective(Clone)"));
		} else {
			Tick.enabled = true;
			WaterReflections = true;
			Instantiate(ReflectiveWater,new Vector3 (0,2,0), Quaternion.identity);
			Destroy(GameObject.Find("WaterSimple(Clone)"));
		}
	}
	public virtual void OptionsBack () {
		MenuMode = "Open";
		guiTexture.texture = MenuTex;
		VolMusic.enabled = false;
		VolSFX.enabled = false;
		Tick.enabled = false;
		// Settings are written only here; ReflectiveWater is stored as 2 for on and 1 for off,
		// matching the check in Start.
		PlayerPrefs.SetFloat("MusicVolume", MusicVolume);
		PlayerPrefs.SetFloat("SFXVolume", SFXVolume);
		PlayerPrefs.SetInt("AudioSet",1);
		if(WaterReflections) {
			PlayerPrefs.SetInt("ReflectiveWater", 2);			
		} else {
			PlayerPrefs.SetInt("ReflectiveWater", 1);
		}
	}
	/// <summary>
	/// Fades at once, disables the minimap after 0.2 s, then opens and stops time after another 0.3
	/// s. WaitForSeconds uses scaled time, so the pause must come last.
	/// </summary>
	public virtual IEnumerator OpenMenu () {
		animation.Play("FadeIn");
		yield return new WaitForSeconds(.2f);
		Map.enabled = false;
		yield return new WaitForSeconds(.3f);
		MenuMode = "Open";
		Time.timeScale = 0;
	}
	public virtual void CloseMenu () {
		// Time is restored first so scaled-time waits elsewhere run again.
		Time.timeScale = 1;
		animation.Play("FadeOut");
		MenuMode = "Closed";
		Map.enabled = true;
	}
	public virtual void ExitGame () {
		Application.Quit();
	}
	public virtual IEnumerator CreditsMenu () {
		guiTexture.texture = CreditsTex;
		yield return null;
		MenuMode = "Credits";
	}
	public virtual IEnumerator NewMenu () {
		guiTexture.texture = NewgameTex;
		VolMusic.enabled = false;
		VolSFX.enabled = false;
		Tick.enabled = false;
		yield return null;
		MenuMode = "New";
	}
	public virtual void NewGame () {
		Time.timeScale = 1;
		// Clears every saved preference, volumes and water included, then loads scene 0.
		PlayerPrefs.DeleteAll();
		Application.LoadLevel(0);
	}
	/// <summary>
	/// Wipes saves and writes a preset save: location, ship, health, ammo, coins, quests 0 to 11
	/// marked Comp or Comp1 and quest 12 Active, then loads scene 0.
	/// </summary>
	public virtual void NewGamePlus () {
		Time.timeScale = 1;
		PlayerPrefs.DeleteAll();
		PlayerPrefs.SetInt("Location",12);
  		PlayerPrefs.SetInt("CurrentShip",4);
		PlayerPrefs.SetInt("Health",200);
	    PlayerPrefs.SetInt("Ammo",600);
		PlayerPrefs.SetInt("Coins",800);
		PlayerPrefs.SetString("Quest0","Comp");
   		PlayerPrefs.SetString("Quest1","Comp");
    	PlayerPrefs.SetString("Quest2","Comp");
   		PlayerPrefs.SetString("Quest3","Comp1");
  		PlayerPrefs.SetString("Quest4","Comp1");
   		PlayerPrefs.SetString("Quest5","Comp1");
   		PlayerPrefs.SetString("Quest6","Comp1");
   		PlayerPrefs.SetString("Quest7","Comp1");
   		PlayerPrefs.SetString("Quest8","Comp");
   		PlayerPrefs.SetString("Quest9","Comp1");
   		PlayerPrefs.SetString("Quest10","Comp1");
  		PlayerPrefs.SetString("Quest11","Comp1");
   		PlayerPrefs.SetString("Quest12","Active");
		Application.LoadLevel(0);
	}
	/// <summary>
	/// Returns from credits; the options controls are already hidden on that path.
	/// </summary>
	public virtual void GoBack () {
		MenuMode = "Open";
		guiTexture.texture = MenuTex;
	}
}
