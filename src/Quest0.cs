/*
 * Runs the first-launch tutorial as one coroutine, only while the PlayerPrefs key Quest0 is still
 * empty. Each step unlocks or locks the joystick, aims the camera and then polls a flag every
 * frame until it is set, such as a button hit, a message's Okay, or the player leaving or entering
 * a trigger. At the end it marks Quest0 done and Quest1 active, spawns the Quest1 object and
 * destroys itself. On later launches the lookups still run, but the coroutine ends at once and the
 * object stays.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Boo.Lang.Runtime;

[Serializable]
public class Quest0 : MonoBehaviour
{
	public MiniMap Map;
	public ShipCamera Cam;
	public Gui Hud;
	public FloatingJoystick Joystick;
	public MusicMan Music;
	public AudioSource OceanSound;
	public Button StartButton;
	public Animation NavMsg;
	public Message WelcomeMsg;
	public Message MapMsg;
	public Message SaveMsg;
	public Message SanPedroMsg;
	public Transform CamTarget;
	public Transform PlayerAnim;
	public AreaTrigger NavArea;
	public QuestTrigger QuestTrigger;
	public GameObject Quest1;

	public virtual IEnumerator Start()
	{
		Joystick = (FloatingJoystick)GameObject.Find("Joystick").GetComponent(typeof(FloatingJoystick));
		Cam = (ShipCamera)GameObject.Find("CameraPivot").GetComponent(typeof(ShipCamera));
		Map = (MiniMap)GameObject.Find("Map").GetComponent(typeof(MiniMap));
		Hud = (Gui)GameObject.Find("GUI").GetComponent(typeof(Gui));
		Music = (MusicMan)GameObject.Find("Music").GetComponent(typeof(MusicMan));
		// An empty string means the tutorial has not run; once "Comp" is saved, the whole block is
		// skipped.
		if (PlayerPrefs.GetString("Quest0") == string.Empty)
		{
			Map.Objective = new Vector3(68, 11, -196);
			Hud.Disable();
			Joystick.Disable();
			// During the intro the camera follows CamTarget and the ship follows PlayerAnim, until
			// Animate is cleared after the welcome message.
			Cam.target = CamTarget;
			((ShipControl)GameObject.FindWithTag("Player").GetComponent(typeof(ShipControl))).AnimationTarget = PlayerAnim;
			((ShipControl)GameObject.FindWithTag("Player").GetComponent(typeof(ShipControl))).Animate = true;
			OceanSound.Play();
			animation.Play("PreIntro");
			StartButton.enabled = true;
			while (!StartButton.Hit)
			{
				yield return null;
			}

			StartCoroutine(Music.PlayIntro());
			animation.Play("Intro");
			// Waits for exactly the length of the Intro clip before giving the camera back to the
			// player.
			yield return new WaitForSeconds(animation["Intro"].length);
			Cam.target = (Transform)GameObject.FindWithTag("Player").GetComponent(typeof(Transform));
			Hud.FadeIn();
			WelcomeMsg.Open();
			while (!WelcomeMsg.Okay)
			{
				yield return null;
			}

			NavMsg.Play("MessageOpen");
			Joystick.enabled = true;
			((ShipControl)GameObject.FindWithTag("Player").GetComponent(typeof(ShipControl))).Animate = false;
			// Polls each frame until NavArea reports that the player has left it.
			while (!NavArea.exit)
			{
				yield return null;
			}

			NavMsg.Play("MessageClose");
			yield return new WaitForSeconds(2);
			Joystick.Disable();
			MapMsg.Open();
			while (!MapMsg.Okay)
			{
				yield return null;
			}

			Joystick.enabled = true;
			while (!QuestTrigger.enter)
			{
				yield return null;
			}

			// Points the camera at the save point while SaveMsg is shown, then returns it to the
			// player one second after the message is confirmed.
			Cam.target = (Transform)GameObject.Find("SavePoint1").GetComponent(typeof(Transform));
			Joystick.Disable();
			SaveMsg.Open();
			while (!SaveMsg.Okay)
			{
				yield return null;
			}

			yield return new WaitForSeconds(1);
			Cam.target = (Transform)GameObject.FindWithTag("Player").GetComponent(typeof(Transform));
			yield return new WaitForSeconds(1);
			SanPedroMsg.Open();
			while (!SanPedroMsg.Okay)
			{
				yield return null;
			}

			Joystick.enabled = true;
			// The progress keys are written before Quest1 is spawned, so a restart after this
			// point skips the tutorial.
			PlayerPrefs.SetString("Quest0", "Comp");
			PlayerPrefs.SetString("Quest1", "Active");
			Instantiate(Quest1, Vector3.zero, Quaternion.identity);
			Destroy(gameObject);
		}
	}
}
