/*
 * Runs one bandit hold-up as a single scripted Start coroutine. It finds the scene objects by name
 * and brings two bandits in. It then takes control from the joystick and points the camera at the
 * bandits while a speech bubble plays. After that it opens a dialog and polls it each step. Paying
 * costs up to 400 coins, sends the bandits away, restores control and music, and destroys this
 * object. Fighting takes 5 health from each bandit and switches to battle music. After a fight, if
 * both bandits are destroyed, it saves HoldupNum + 1 as CurrentHoldup and sets the spawner's key
 * to 1. If the player is destroyed, it clears the spawner's four Spawned flags.
 */
using System;
using System.Collections;
using UnityEngine;

[Serializable]
public class HoldUp : MonoBehaviour
{
	public FloatingJoystick Joystick;

	public ShipCamera Cam;

	public MusicMan Music;

	public Shop Store;

	public HoldupSpawner Spawner;

	public HoldupDialog Dialog;

	public SpeechBubble HoldupSpeech;

	public EnemyShipBandit Bandit1;

	public EnemyShipBandit Bandit2;

	public GameObject Player;

	public Transform BanditTrans;

	public int HoldupNum;

	public virtual IEnumerator Start()
	{
		Joystick = (FloatingJoystick)GameObject.Find("Joystick").GetComponent(typeof(FloatingJoystick));
		Cam = (ShipCamera)GameObject.Find("CameraPivot").GetComponent(typeof(ShipCamera));
		Music = (MusicMan)GameObject.Find("Music").GetComponent(typeof(MusicMan));
		Store = (Shop)GameObject.Find("Shop").GetComponent(typeof(Shop));
		Spawner = (HoldupSpawner)GameObject.Find("HoldUps").GetComponent(typeof(HoldupSpawner));
		Dialog = (HoldupDialog)GameObject.Find("HoldupDialog").GetComponent(typeof(HoldupDialog));
		Player = GameObject.FindWithTag("Player");
		yield return null;
		StartCoroutine(Music.PlayEncounter());
		StartCoroutine(Bandit1.GoToPlayer());
		StartCoroutine(Bandit2.GoToPlayer());
		yield return new WaitForSeconds(1f);
		Joystick.Disable();
		Cam.target = BanditTrans;
		yield return new WaitForSeconds(4f);
		HoldupSpeech.Target = BanditTrans;
		HoldupSpeech.Speak();
		yield return new WaitForSeconds(4f);
		Cam.target = (Transform)GameObject.FindWithTag("Player").GetComponent(typeof(Transform));
		yield return new WaitForSeconds(1f);
		Dialog.Open();
		bool fightChosen = false;
		while (!fightChosen)
		{
			if (Dialog.Pay)
			{
				yield return new WaitForSeconds(1f);
				// Coins never drop below zero: 250 coins become 0, and 900 become 500.
				if (Store.Coins < 400)
				{
					Store.Coins = 0;
				}
				else
				{
					Store.Coins -= 400;
				}
				StartCoroutine(Bandit1.GoAway());
				StartCoroutine(Bandit2.GoAway());
				yield return new WaitForSeconds(4f);
				Joystick.enabled = true;
				StartCoroutine(Music.PlayBackground());
				yield return new WaitForSeconds(8f);
				UnityEngine.Object.Destroy(gameObject);
			}
			if (Dialog.Fight)
			{
				Bandit1.Health -= 5;
				Bandit2.Health -= 5;
				StartCoroutine(Music.PlayBattle());
				fightChosen = true;
			}
			yield return typeof(WaitForFixedUpdate);
		}
		Joystick.enabled = true;
		bool banditsGone = false;
		while (!banditsGone)
		{
			// A destroyed Unity object compares equal to null, so this detects that both bandits
			// were killed.
			if (Bandit1 == null && Bandit2 == null)
			{
				banditsGone = true;
			}
			if (Player == null)
			{
				StartCoroutine(Music.PlayBackground());
				Spawner.Spawned1 = false;
				Spawner.Spawned2 = false;
				Spawner.Spawned3 = false;
				Spawner.Spawned4 = false;
				UnityEngine.Object.Destroy(gameObject);
			}
			yield return typeof(WaitForFixedUpdate);
		}
		StartCoroutine(Music.PlayBackground());
		PlayerPrefs.SetInt("CurrentHoldup", HoldupNum + 1);
		PlayerPrefs.SetInt(Spawner.CurrentSpawner, 1);
		yield return new WaitForSeconds(8f);
		UnityEngine.Object.Destroy(gameObject);
	}

	public virtual void Main()
	{
	}
}
