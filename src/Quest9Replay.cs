/*
 * Runs one scripted quest scene as a single Start coroutine. It finds the scene objects, places
 * the player, then moves through stages: each stage enables a trigger and checks its enter flag
 * once per frame, then plays timed camera cuts, speech bubbles and ally moves. The joystick is
 * turned off for each cutscene and turned back on afterwards. Three fleet groups are started one
 * after another, and each must be destroyed before the next begins. At the end it adds coins,
 * raises the saved quest rank and destroys itself, while Update can cut the sequence short at any
 * point.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class Quest9Replay : MonoBehaviour
{
	public FloatingJoystick Joystick;
	public ShipCamera Cam;
	public MiniMap Map;
	public MusicMan Music;
	public QuestTrigger QuestTrigger;
	public QuestTrigger QuestTrigger2;
	public QuestTrigger QuestTrigger3;
	public QuestTrigger QuestTrigger4;
	public AreaTrigger EscapeTrigger;
	public QuestMessage QuestMsg;
	public QuestMessage QuestCompMsg;
	public SpeechBubble FollowSpeech;
	public SpeechBubble WhereSpeech;
	public SpeechBubble LateSpeech;
	public SpeechBubble AgreeSpeech;
	public SpeechBubble OkaySpeech;
	public SpeechBubble SpreadSpeech;
	public SpeechBubble ChanceSpeech;
	public SpeechBubble BetrayalSpeech;
	public SpeechBubble DealSpeech;
	public SpeechBubble RunSpeech;
	public AllyShip Ramirez;
	public Transform RamirezTrans;
	public AllyShip Vayne;
	public Transform VayneTrans;
	public Renderer VayneRend;
	public Renderer RamirezRend;
	public AllyShip SanpedroShip;
	public Transform SanpedroShipTrans;
	public GameObject SanpedroShipHull;
	public GameObject NextQuest;
	public Animation Fader;
	public Transform AnimCamera;
	public Animation WaitSequence;
	public FleetGroupReplay Fleet1;
	public FleetGroupReplay Fleet2;
	public FleetGroupReplay Fleet3;
	public BattleFleet Battle;
	public GameObject BattleObj;
	public Animation BetrayalAnim;
	public ShipControl PlayerStats;
	public Transform Player;
	public QuestIcon Icon;
	public Shop Store;

	/// <summary>
	/// Unity runs an IEnumerator Start as a coroutine, so every yield hands control back until a
	/// later frame. The lookups at the top overwrite any values set in the inspector for those
	/// fields; all the other fields must already be assigned.
	/// </summary>
	public virtual IEnumerator Start()
	{
		Joystick = (FloatingJoystick)GameObject.Find("Joystick").GetComponent(typeof(FloatingJoystick));
		Cam = (ShipCamera)GameObject.Find("CameraPivot").GetComponent(typeof(ShipCamera));
		Map = (MiniMap)GameObject.Find("Map").GetComponent(typeof(MiniMap));
		Music = (MusicMan)GameObject.Find("Music").GetComponent(typeof(MusicMan));
		Store = (Shop)GameObject.Find("Shop").GetComponent(typeof(Shop));
		Player = (Transform)GameObject.FindWithTag("Player").GetComponent(typeof(Transform));
		PlayerStats = (ShipControl)GameObject.FindWithTag("Player").GetComponent(typeof(ShipControl));
		Icon = (QuestIcon)GameObject.Find("QuestIconBattle").GetComponent(typeof(QuestIcon));
		Player.position = new Vector3(80, 2.1f, -124);
		// The challenge marker is moved to a new point at each stage, ahead of the trigger that
		// stage waits for.
		Map.ChallengeActive = true;
		Map.Challenge = new Vector3(106, 11, -83);
		QuestTrigger.enabled = true;
		// yield return null resumes this loop on the next frame, so the script waits here for as
		// long as the player takes.
		while (!QuestTrigger.enter)
		{
			yield return null;
		}
		Joystick.Disable();
		QuestMsg.Open();
		while (!QuestMsg.Okay)
		{
			yield return null;
		}
		Cam.target = SanpedroShipTrans;
		yield return new WaitForSeconds(1);
		FollowSpeech.Speak();
		yield return new WaitForSeconds(3);
		Cam.target = (Transform)GameObject.FindWithTag("Player").GetComponent(typeof(Transform));
		// Control comes back by enabling the component directly, as the counterpart of each
		// Disable call.
		Joystick.enabled = true;
		yield return new WaitForSeconds(2);
		// Ally moves are started as separate coroutines and are not awaited, so the dialogue
		// timing below runs alongside them.
		StartCoroutine_Auto(SanpedroShip.Goto0());
		Map.Challenge = new Vector3(24, 11, -386);
		QuestTrigger2.enabled = true;
		while (!QuestTrigger2.enter)
		{
			yield return null;
		}
		Joystick.Disable();
		Cam.target = SanpedroShipTrans;
		yield return new WaitForSeconds(1);
		WhereSpeech.Speak();
		VayneRend.enabled = true;
		RamirezRend.enabled = true;
		StartCoroutine_Auto(Ramirez.Goto1());
		StartCoroutine_Auto(Vayne.Goto1());
		yield return new WaitForSeconds(4);
		Cam.target = RamirezTrans;
		yield return new WaitForSeconds(1);
		LateSpeech.Speak();
		yield return new WaitForSeconds(3.5f);
		Cam.target = VayneTrans;
		yield return new WaitForSeconds(0.5f);
		AgreeSpeech.Speak();
		yield return new WaitForSeconds(3.5f);
		Cam.target = SanpedroShipTrans;
		yield return new WaitForSeconds(0.5f);
		OkaySpeech.Speak();
		yield return new WaitForSeconds(3.5f);
		SpreadSpeech.Speak();
		yield return new WaitForSeconds(3.5f);
		StartCoroutine_Auto(Ramirez.Goto2());
		StartCoroutine_Auto(Vayne.Goto2());
		StartCoroutine_Auto(SanpedroShip.Goto2());
		yield return new WaitForSeconds(3);
		Cam.target = (Transform)GameObject.FindWithTag("Player").GetComponent(typeof(Transform));
		Joystick.enabled = true;
		Map.Challenge = new Vector3(-57, 11, -426);
		QuestTrigger3.enabled = true;
		while (!QuestTrigger3.enter)
		{
			yield return null;
		}
		Joystick.Disable();
		Map.enabled = false;
		Fader.Play();
		StartCoroutine_Auto(Music.PlayEncounter());
		yield return new WaitForSeconds(0.5f);
		Cam.target = AnimCamera;
		WaitSequence.Play();
		// Both waits are fractions of the same clip. For a 10 s clip, the fleet and battle start
		// after 8 s and control returns 3 s later, at 11 s, which is after the clip has ended.
		yield return new WaitForSeconds(WaitSequence["BattleStart"].length * 0.8f);
		Fleet1.enabled = true;
		Battle.enabled = true;
		yield return new WaitForSeconds(WaitSequence["BattleStart"].length * 0.3f);
		Cam.target = (Transform)GameObject.FindWithTag("Player").GetComponent(typeof(Transform));
		Joystick.enabled = true;
		Map.enabled = true;
		StartCoroutine_Auto(Music.PlayBattle());
		StartCoroutine_Auto(Ramirez.AttackEnemies());
		StartCoroutine_Auto(Vayne.AttackEnemies());
		StartCoroutine_Auto(SanpedroShip.AttackEnemies());
		// Unity's overloaded null check counts a destroyed object as null, so each loop ends only
		// when its fleet is destroyed. That keeps the three waves strictly one after another.
		while (Fleet1 != null)
		{
			yield return null;
		}
		Fleet2.enabled = true;
		while (Fleet2 != null)
		{
			yield return null;
		}
		Fleet3.enabled = true;
		while (Fleet3 != null)
		{
			yield return null;
		}
		Destroy(BattleObj);
		SanpedroShipHull.tag = "Destroyable";
		Joystick.Disable();
		Cam.target = VayneTrans;
		BetrayalAnim.Play();
		yield return new WaitForSeconds(1);
		ChanceSpeech.Speak();
		yield return new WaitForSeconds(3.5f);
		Cam.target = SanpedroShipTrans;
		StartCoroutine_Auto(Vayne.FireLeft());
		yield return new WaitForSeconds(0.5f);
		StartCoroutine_Auto(Ramirez.FireRight());
		yield return new WaitForSeconds(0.5f);
		StartCoroutine_Auto(Vayne.FireLeft());
		SanpedroShip.Health = 0;
		((Transform)GameObject.FindWithTag("Player").GetComponent(typeof(Transform))).position = new Vector3(-64, 2.1f, -520);
		yield return new WaitForSeconds(1);
		Cam.target = (Transform)GameObject.FindWithTag("Player").GetComponent(typeof(Transform));
		BetrayalSpeech.Target = (Transform)GameObject.FindWithTag("Player").GetComponent(typeof(Transform));
		BetrayalSpeech.Speak();
		yield return new WaitForSeconds(2);
		Cam.target = SanpedroShipTrans;
		RunSpeech.Speak();
		yield return new WaitForSeconds(3);
		Cam.target = (Transform)GameObject.FindWithTag("Player").GetComponent(typeof(Transform));
		Joystick.enabled = true;
		// Allies are set to 45 health here and raised to 50 once the escape area is entered.
		Ramirez.Health = 45;
		Vayne.Health = 45;
		Map.Challenge = new Vector3(-312, 11, -508);
		QuestTrigger4.enabled = true;
		// The escape trigger is awaited first even though QuestTrigger4 is enabled here. If
		// QuestTrigger4 has already fired by then, the next loop exits on its first check.
		while (!EscapeTrigger.enter)
		{
			yield return null;
		}
		Ramirez.Health = 50;
		Vayne.Health = 50;
		while (!QuestTrigger4.enter)
		{
			yield return null;
		}
		Joystick.Disable();
		Cam.target = VayneTrans;
		yield return new WaitForSeconds(1);
		DealSpeech.Speak();
		yield return new WaitForSeconds(3.5f);
		StartCoroutine_Auto(Ramirez.Goto1());
		StartCoroutine_Auto(Vayne.Goto1());
		yield return new WaitForSeconds(4);
		Cam.target = (Transform)GameObject.FindWithTag("Player").GetComponent(typeof(Transform));
		Joystick.enabled = true;
		yield return new WaitForSeconds(1);
		Ramirez.Destroy();
		Vayne.Destroy();
		StartCoroutine_Auto(Music.PlayBackground());
		QuestCompMsg.Open();
		while (!QuestCompMsg.Okay)
		{
			yield return null;
		}
		// The reward and the saved coins apply on every completion. The rank only moves Comp1 to
		// Comp2 (silver) or Comp2 to Comp3 (gold), and any other stored value leaves both the rank
		// and the icon unchanged.
		Store.Coins = Store.Coins + 500;
		Map.ChallengeActive = false;
		if (PlayerPrefs.GetString("Quest9") == "Comp1")
		{
			PlayerPrefs.SetString("Quest9", "Comp2");
			Icon.Silver();
		}
		else
		{
			if (PlayerPrefs.GetString("Quest9") == "Comp2")
			{
				PlayerPrefs.SetString("Quest9", "Comp3");
				Icon.Gold();
			}
		}
		PlayerPrefs.SetInt("Coins", Store.Coins);
		PlayerPrefs.Save();
		// Destroying this object also stops the coroutine, so nothing after this point would run.
		Destroy(gameObject);
	}

	public virtual void Update()
	{
		// Update runs every frame alongside Start. If the player's health falls below 1, it clears
		// the marker and destroys this object, which ends the sequence mid-stage with no reward.
		if (PlayerStats.Health < 1)
		{
			Map.ChallengeActive = false;
			Destroy(gameObject);
		}
	}

	public virtual void Main()
	{
	}
}
