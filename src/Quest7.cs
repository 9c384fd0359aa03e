/*
 * Runs quest 7 as one coroutine, resumed from the saved "Quest7" value. "Active" waits for the
 * quest giver and the briefing, then sets "Active2". Because the second check follows directly, a
 * new quest goes straight on to the Leviathan stage in the same run. That stage guides the player
 * by minimap objectives through the encounter and the fight. It then spawns the quest treasure,
 * pays the reward, unlocks three treasures and quest 8, and hands over to NextQuest. Any other
 * saved value makes Start end at once and leaves the object in place.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class Quest7 : MonoBehaviour
{
	public FloatingJoystick Joystick;

	public ShipCamera Cam;

	public MiniMap Map;

	public MusicMan Music;

	public TreasureSpawner Treasure;

	public QuestIcon Icon;

	public Shop Store;

	public QuestTrigger QuestTrigger;

	public QuestTrigger QuestCompTrigger;

	public AreaTrigger BlackTrigger;

	public AreaTrigger LeviathanTrigger;

	public QuestMessage QuestMsg;

	public QuestMessage QuestCompMsg;

	public Animation CreatureSpeech;

	public Leviathan Leviathan;

	public Transform TreasureLoc;

	public Transform FinPos;

	public GameObject QuestTreasure;

	public GameObject NextQuest;

	public virtual IEnumerator Start()
	{
		// Each lookup needs the named object in the scene; a missing one makes GetComponent throw
		// on null.
		Joystick = (FloatingJoystick)GameObject.Find("Joystick").GetComponent(typeof(FloatingJoystick));
		Cam = (ShipCamera)GameObject.Find("CameraPivot").GetComponent(typeof(ShipCamera));
		Map = (MiniMap)GameObject.Find("Map").GetComponent(typeof(MiniMap));
		Music = (MusicMan)GameObject.Find("Music").GetComponent(typeof(MusicMan));
		Treasure = (TreasureSpawner)GameObject.Find("Treasures").GetComponent(typeof(TreasureSpawner));
		Icon = (QuestIcon)GameObject.Find("QuestIconKraken").GetComponent(typeof(QuestIcon));
		Store = (Shop)GameObject.Find("Shop").GetComponent(typeof(Shop));
		if (PlayerPrefs.GetString("Quest7") == "Active")
		{
			QuestTrigger.enabled = true;
			Map.Objective = new Vector3(-347, 11, 306);
			while (!QuestTrigger.enter)
			{
				yield return null;
			}
			QuestMsg.Open();
			while (!QuestMsg.Okay)
			{
				yield return null;
			}
			PlayerPrefs.SetString("Quest7", "Active2");
		}
		// This is a separate if and not an else, so a save already at "Active2" resumes here and
		// skips the briefing.
		if (PlayerPrefs.GetString("Quest7") == "Active2")
		{
			Map.Objective = new Vector3(-50, 11, 310);
			while (!BlackTrigger.enter)
			{
				yield return null;
			}
			StartCoroutine(Music.PlayEncounter());
			Map.Objective = new Vector3(-11, 11, 441);
			yield return new WaitForSeconds(1f);
			CreatureSpeech.Play("SpeechBubble");
			while (!LeviathanTrigger.enter)
			{
				yield return null;
			}
			// The fight runs as its own coroutine, and this loop polls Defeat once per frame until
			// it is set.
			StartCoroutine(Leviathan.Fight());
			while (!Leviathan.Defeat)
			{
				yield return null;
			}
			Map.Objective = new Vector3(-50, 11, 310);
			// The camera frames the treasure spot before the chest appears, then returns to the
			// player after three seconds.
			Cam.target = TreasureLoc;
			yield return new WaitForSeconds(1f);
			Instantiate(QuestTreasure, TreasureLoc.position, Quaternion.identity);
			yield return new WaitForSeconds(2f);
			QuestCompTrigger.enabled = true;
			yield return new WaitForSeconds(1f);
			Cam.target = (Transform)GameObject.FindWithTag("Player").GetComponent(typeof(Transform));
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
			// A first completion pays 500 coins and a bronze medal.
			Store.Coins = Store.Coins + 500;
			Icon.Bronze();
			Joystick.enabled = true;
			// Each treasure spawn is paired with a saved flag, so the treasures are unlocked again
			// after a reload.
			Treasure.Spawn11();
			PlayerPrefs.SetString("Treasure11", "Active");
			Treasure.Spawn12();
			PlayerPrefs.SetString("Treasure12", "Active");
			Treasure.Spawn13();
			PlayerPrefs.SetString("Treasure13", "Active");
			// "Comp1" closes this quest, and "Quest8" is set to "Active" so the next quest can
			// start.
			PlayerPrefs.SetString("Quest7", "Comp1");
			PlayerPrefs.SetString("Quest8", "Active");
			PlayerPrefs.SetInt("Coins", Store.Coins);
			PlayerPrefs.Save();
			// The next quest object is created at the origin before this one destroys itself.
			Instantiate(NextQuest, Vector3.zero, Quaternion.identity);
			Destroy(gameObject);
		}
	}

	public virtual void Main()
	{
	}
}
