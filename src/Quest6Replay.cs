/*
 * Runs a replay of the Ramirez quest as one coroutine. It moves the player to a fixed start, shuts
 * the gate and shows a challenge marker on the minimap. It then waits in turn for the start area,
 * the Ramirez area, Ramirez's health dropping, and his escape area. After a camera pan and the
 * completion trigger, it pays 500 coins and raises the saved medal tier. Update ends the replay
 * early if the player dies.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class Quest6Replay : MonoBehaviour
{
	public FloatingJoystick Joystick;

	public ShipCamera Cam;

	public MiniMap Map;

	public Gate QuestGate;

	public MusicMan Music;

	public TreasureSpawner Treasure;

	public QuestIcon Icon;

	public Shop Store;

	public QuestTrigger QuestTrigger;

	public QuestTrigger QuestCompTrigger;

	public AreaTrigger StartTrigger;

	public AreaTrigger RamirezTrigger;

	public EnemyAreaTrigger EscapeTrigger;

	public QuestMessage QuestMsg;

	public QuestMessage RewardMsg;

	public QuestMessage QuestCompMsg;

	public Animation RamirezSpeech;

	public Animation DamnSpeech;

	public Animation EscapeSpeech;

	public SpeechBubble EscapeBubble;

	public Animation HelpAnim;

	public Transform HelpShip;

	public RamirezDestroyer Ramirez;

	public Transform SanPedro;

	public Transform CompleteTrigger;

	public GameObject NextQuest;

	public ShipControl PlayerStats;

	public Transform Player;

	/// <summary>
	/// Each while loop yields one frame per check, so the stages run strictly in order and a stage
	/// begins only after the previous condition holds.
	/// </summary>
	public virtual IEnumerator Start()
	{
		// Scene lookups replace any values set in the Inspector; if a named object is missing,
		// GameObject.Find returns null and the GetComponent call throws.
		Joystick = (FloatingJoystick)GameObject.Find("Joystick").GetComponent(typeof(FloatingJoystick));
		Cam = (ShipCamera)GameObject.Find("CameraPivot").GetComponent(typeof(ShipCamera));
		Map = (MiniMap)GameObject.Find("Map").GetComponent(typeof(MiniMap));
		QuestGate = (Gate)GameObject.Find("TeraGate").GetComponent(typeof(Gate));
		Music = (MusicMan)GameObject.Find("Music").GetComponent(typeof(MusicMan));
		Treasure = (TreasureSpawner)GameObject.Find("Treasures").GetComponent(typeof(TreasureSpawner));
		Icon = (QuestIcon)GameObject.Find("QuestIconTerasia").GetComponent(typeof(QuestIcon));
		Store = (Shop)GameObject.Find("Shop").GetComponent(typeof(Shop));
		// Start runs to its first yield before the first Update, so PlayerStats is set before
		// Update reads it.
		Player = (Transform)GameObject.FindWithTag("Player").GetComponent(typeof(Transform));
		PlayerStats = (ShipControl)GameObject.FindWithTag("Player").GetComponent(typeof(ShipControl));
		Player.position = new Vector3(-305, 2.1f, 70);
		StartCoroutine(QuestGate.Close());
		Map.ChallengeActive = true;
		Map.Challenge = new Vector3(-334, 11, 88);
		while (!StartTrigger.enter)
		{
			yield return null;
		}
		StartCoroutine(Music.PlayBattle());
		Map.Challenge = new Vector3(-337, 11, 291);
		while (!RamirezTrigger.enter)
		{
			yield return null;
		}
		StartCoroutine(QuestGate.Open());
		yield return new WaitForSeconds(1f);
		RamirezSpeech.Play("SpeechBubble");
		// The fight ends at a Health of 10 or less: 10 ends it, 11 keeps waiting.
		while (Ramirez.Health > 10)
		{
			yield return null;
		}
		// Ramirez reads this flag to flee toward the escape area.
		Ramirez.escape = true;
		DamnSpeech.Play("SpeechBubble");
		while (!EscapeTrigger.enter)
		{
			yield return null;
		}
		StartCoroutine(QuestGate.Close());
		yield return new WaitForSeconds(2f);
		EscapeBubble.Target = (Transform)GameObject.FindWithTag("Player").GetComponent(typeof(Transform));
		EscapeSpeech.Play("SpeechBubble");
		yield return new WaitForSeconds(4f);
		StartCoroutine(Music.PlayBackground());
		// The camera shows the completion point for about two seconds, then returns to the player.
		Cam.target = CompleteTrigger;
		yield return new WaitForSeconds(1f);
		QuestCompTrigger.enabled = true;
		yield return new WaitForSeconds(1f);
		Cam.target = (Transform)GameObject.FindWithTag("Player").GetComponent(typeof(Transform));
		QuestCompTrigger.enabled = true;
		while (!QuestCompTrigger.enter)
		{
			yield return null;
		}
		Joystick.Disable();
		Music.QuestComplete();
		QuestCompMsg.Open();
		while (!QuestCompMsg.Okay)
		{
			yield return null;
		}
		Store.Coins = Store.Coins + 500;
		Joystick.enabled = true;
		StartCoroutine(QuestGate.Open());
		Map.ChallengeActive = false;
		// A Comp1 save becomes Comp2 with a silver icon, and Comp2 becomes Comp3 with gold. Any
		// other value leaves the tier and icon unchanged, but the 500 coins are still paid.
		if (PlayerPrefs.GetString("Quest6") == "Comp1")
		{
			PlayerPrefs.SetString("Quest6", "Comp2");
			Icon.Silver();
		}
		else if (PlayerPrefs.GetString("Quest6") == "Comp2")
		{
			PlayerPrefs.SetString("Quest6", "Comp3");
			Icon.Gold();
		}
		// Coins and the quest string are saved together, so a restart keeps both.
		PlayerPrefs.SetInt("Coins", Store.Coins);
		PlayerPrefs.Save();
		Destroy(gameObject);
	}

	public virtual void Update()
	{
		// A Health below 1 stops the replay. Destroying the object also stops the Start coroutine,
		// so no reward is paid and the marker is cleared here.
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
