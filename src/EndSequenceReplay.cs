/*
 * Plays a one-shot ending cutscene and then hands control back to the player. Start looks up the
 * scene objects, hides the two lighthouses, their rings and every object tagged CastlePart,
 * silences the music, hides the HUD and disables the joystick. It then fades Fader in, swaps to
 * the animation camera for a fixed 92 seconds, moves the player to a set position and restores the
 * HUD, music and joystick before destroying its own GameObject. LoadSP and LoadEt are separate
 * coroutines that Start does not call.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Boo.Lang.Runtime;

[Serializable]
public class EndSequenceReplay : MonoBehaviour
{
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

    public virtual IEnumerator Start()
    {
        // GameObject.Find returns null when no active object has the name, so a missing one fails
        // at the first dereference below and stops the sequence.
        Lighthouse1 = GameObject.Find("SavePoint2");
        Lighthouse2 = GameObject.Find("SavePoint10");
        Lighthouse1ring = GameObject.Find("LighthouseZone2");
        Lighthouse2ring = GameObject.Find("LighthouseZone10");
        Castle = GameObject.Find("GreyCastle");
        Music = (MusicMan)GameObject.Find("Music").GetComponent(typeof(MusicMan));
        Player = (Transform)GameObject.FindWithTag("Player").GetComponent(typeof(Transform));
        Hud = (Gui)GameObject.Find("GUI").GetComponent(typeof(Gui));
        MainCam = (Camera)GameObject.Find("Camera").GetComponent(typeof(Camera));
        Joystick = (FloatingJoystick)GameObject.Find("Joystick").GetComponent(typeof(FloatingJoystick));
        Lighthouse1.renderer.enabled = false;
        Lighthouse2.renderer.enabled = false;
        Lighthouse1ring.renderer.enabled = false;
        Lighthouse2ring.renderer.enabled = false;
        // The loop hides each object tagged CastlePart, and no line of this class enables them
        // again.
        GameObject[] CastleParts = GameObject.FindGameObjectsWithTag("CastlePart");
        int i = 0;
        for (int count = CastleParts.Length; i < count; i++)
        {
            CastleParts[i].renderer.enabled = false;
        }

        // Silence runs as its own coroutine and is not awaited, so the fade below starts in the
        // same frame.
        StartCoroutine(Music.Silence());
        Hud.FadeOut();
        Joystick.Disable();
        // Alpha rises 0.02 per frame, so from 0 it takes about 25 frames to reach 0.5; if it
        // already starts at 0.5 or higher, the loop is skipped.
        while (Fader.color.a < 0.5f)
        {
            var c = Fader.color;
            c.a += 0.02f;
            Fader.color = c;
            yield return null;
        }

        ((CavernTransition)GameObject.Find("Cavern").GetComponent(typeof(CavernTransition))).Opaque();
        // The main camera is switched off before the Animator trigger fires, so the cutscene is
        // seen only through AnimCam.
        MainCam.enabled = false;
        AnimCam.enabled = true;
        anim.enabled = true;
        anim.SetTrigger("Play");
        audio.Play();
        // The wait is a fixed 92 seconds and is not tied to the length of any animation clip or
        // audio clip.
        yield return new WaitForSeconds(92);
        MainCam.enabled = true;
        AnimCam.enabled = false;
        Player.position = new Vector3(333, 2.1f, 422);
        // Control returns to the player one second after the camera switches back.
        yield return new WaitForSeconds(1);
        Hud.FadeIn();
        StartCoroutine(Music.PlayBackground());
        Joystick.enabled = true;
        // Destroying the GameObject ends the sequence, so it plays only once per instance.
        Destroy(gameObject);
    }

    /// <summary>
    /// Starts an additive load and, after a fixed 12 seconds, destroys the object named
    /// SanPedroLoader; LoadEt follows the same pattern with EtempkiLoader and 14 seconds.
    /// </summary>
    public virtual IEnumerator LoadSP()
    {
        Application.LoadLevelAdditiveAsync("SanPedroLoader");
        yield return new WaitForSeconds(12);
        Destroy(GameObject.Find("SanPedroLoader"));
    }

    public virtual IEnumerator LoadEt()
    {
        Application.LoadLevelAdditiveAsync("EtempkiLoader");
        yield return new WaitForSeconds(14);
        Destroy(GameObject.Find("EtempkiLoader"));
    }
}
