/*
 * Runs the quest-completion sequence once when spawned: it finds scene objects by name, moves the
 * player to a fixed point, saves Location 2, and after two seconds starts track 4 and fades Fader
 * out. It then restores the HUD, resets the minimap objective, hides the marker and locks the
 * joystick until QuestMsg is confirmed, then saves the quest as complete.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;


public class CompleteQuest : MonoBehaviour {
  public FloatingJoystick Joystick;
  public MiniMap Map;
  public MusicMan Music;
  public Transform Player;
  public QuestMessage QuestMsg;
  public GUITexture Fader;
  public Gui Hud;
  
  public IEnumerator Start () {
    Joystick = (FloatingJoystick) GameObject.Find("Joystick").GetComponent(typeof(FloatingJoystick));
    this.Map = (MiniMap) GameObject.Find("Map").GetComponent(typeof(MiniMap));
    this.Music = (MusicMan) GameObject.Find("Music").GetComponent(typeof(MusicMan));
    this.Player = (Transform) GameObject.FindWithTag("Player").GetComponent(typeof(Transform));
    this.Hud = (Gui) GameObject.Find("GUI").GetComponent(typeof(Gui));
    
    Player.position = new Vector3(98, 2.1f, -96);
    
    PlayerPrefs.SetInt("Location", 2);
    
    yield return new WaitForSeconds(2);
    
    this.Music.CurrentBG = 4;
    StartCoroutine(Music.PlayBackground());
    
    // At 0.02 per frame, a fully opaque fader clears in about 50 frames.
    while (Fader.color.a > 0) {
      var C = Fader.color;
      C.a -= 0.02f;
      Fader.color = C;
      yield return null;
    }
    
    Hud.FadeIn();
    
    this.Map.Objective = new Vector3(0, 11, 0);
    
    GameObject.Find("ObjectiveMarker").GetComponent<Renderer>().enabled = false;
    this.Joystick.Disable();
    QuestMsg.Open();
    
    while (!QuestMsg.Okay) yield return null;
    
    this.Joystick.enabled = true;
    PlayerPrefs.SetString("QuestEnd", "Comp");
  } 
}
