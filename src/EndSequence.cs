/*
 * Plays the ending cutscene once when spawned: it finds the lighthouses, their zones and shared
 * managers by name, hides their renderers and those of CastlePart-tagged objects, silences music,
 * hides the HUD and disables the joystick. It then fades Fader to half opacity, switches to
 * AnimCam, plays the animation and audio, waits 92 seconds, restores MainCam, spawns the
 * CompleteQuest prefab and destroys itself. LoadSP and LoadEt are separate coroutines for additive
 * scene loads.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class EndSequence : MonoBehaviour {
  public GUITexture Fader;
  public Animator anim;
  public GameObject Castle;
  public GameObject Lighthouse1;
  public GameObject Lighthouse2;
  public GameObject Lighthouse1ring;
  public GameObject Lighthouse2ring;
  public MusicMan Music;
  public Transform Player;
  public Camera MainCam;
  public Camera AnimCam;
  public Gui Hud;
  public FloatingJoystick Joystick;
  public GameObject CompleteQuest;

  public IEnumerator Start () {
    Lighthouse1 = GameObject.Find("SavePoint2");
    Lighthouse2 = GameObject.Find("SavePoint10");
    Lighthouse1ring = GameObject.Find("LighthouseZone2");
    Lighthouse2ring = GameObject.Find("LighthouseZone10");
    Castle = GameObject.Find("GreyCastle");
    
    Music = (MusicMan) GameObject.Find("Music").GetComponent(typeof(MusicMan));
    Player = (Transform) GameObject.FindWithTag("Player").GetComponent(typeof(Transform));
    Hud = (Gui) GameObject.Find("GUI").GetComponent(typeof(Gui));
    MainCam = (Camera) GameObject.Find("Camera").GetComponent(typeof(Camera));
    this.Joystick = (FloatingJoystick) GameObject.Find("Joystick").GetComponent(typeof(FloatingJoystick));
    
    Lighthouse1.GetComponent<Renderer>().enabled = false;
    Lighthouse2.GetComponent<Renderer>().enabled = false;
    Lighthouse1ring.GetComponent<Renderer>().enabled = false;
    Lighthouse2ring.GetComponent<Renderer>().enabled = false;
    
    GameObject[] CastleParts = GameObject.FindGameObjectsWithTag("CastlePart");
    
    foreach (GameObject part in CastleParts) part.GetComponent<Renderer>().enabled = false;
    
    StartCoroutine(Music.Silence());
    Hud.FadeOut();
    this.Joystick.Disable();
    
    
    // Adds 0.02 per frame, so from zero it stops after about 25 frames at half opacity, not full.
    while (Fader.color.a < 0.5f) {
      var C = Fader.color;
      C.a += 0.02f;
      Fader.color = C;
      yield return null;
    }
    
    GameObject.Find("Cavern").GetComponent<CavernTransition>().Opaque();
    
    MainCam.enabled = false;
    AnimCam.enabled = true;
    anim.enabled = true;
    anim.SetTrigger("Play");
    GetComponent<AudioSource>().Play();
    
    // Cameras switch back after this fixed time, whatever state the animation is in.
    yield return new WaitForSeconds(92);
    
    MainCam.enabled = true;
    AnimCam.enabled = false;
    
    Instantiate(CompleteQuest, Vector3.zero, Quaternion.identity);
    
    Destroy(gameObject);
  }
  
  public IEnumerator LoadSP () {
    // Starts the load without waiting for it, and the loader object is destroyed after a fixed 12
    // seconds whether or not loading has finished.
    Application.LoadLevelAdditiveAsync("SanPedroLoader");
    
    yield return new WaitForSeconds(12);
    
    Destroy(GameObject.Find("SanPedroLoader"));
  } 
  
  public IEnumerator LoadEt () {
    Application.LoadLevelAdditiveAsync("EtempkiLoader");
    
    yield return new WaitForSeconds(14);
    
    Destroy(GameObject.Find("EtempkiLoader"));
  }
}
