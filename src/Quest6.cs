/*
 * Runs a two-stage quest as one coroutine. It finds shared scene objects, then waits until the
 * saved "Quest6" PlayerPrefs value becomes "Active" or "Active2". Stage one plays a cutscene,
 * gives a reward and stores "Active2", so stage two follows in the same run or resumes after a
 * reload. Stage two leads the player through a chain of triggers and a fight, saves completion,
 * unlocks Quest7, creates the next quest object and destroys its own GameObject. Around each
 * scripted moment it switches player input, camera target and music.
 */
using UnityEngine;
using System.Collections;

public class Quest6 : MonoBehaviour
{
	/// <summary>
	/// The first eight fields are overwritten in Start by lookups of scene objects by name, while
	/// the remaining references must already be assigned in the Inspector.
	/// </summary>
	public FloatingJoystick Joystick;
	public ShipCamera Cam;
	public MiniMap Map;
	public Gate QuestGate;
	public MusicMan Music;
	public TreasureSpawner Treasure;
	public QuestIcon Icon;
	public Shop Store;
	public QuestTrigger QuestTrigger, QuestCompTrigger;
	public AreaTrigger StartTrigger, RamirezTrigger;
	public EnemyAreaTrigger EscapeTrigger;
	public QuestMessage QuestMsg, RewardMsg, QuestCompMsg;
	public Animation RamirezSpeech, DamnSpeech, EscapeSpeech;
	public SpeechBubble EscapeBubble;
	public Animation WellSpeech;
	public SpeechBubble WellBubble;
	public Animation KrakenSpeech;
	public SpeechBubble KrakenBubble;
	public Animation HelpSpeech, WhatSpeech;
	public GUITexture Fade;
	public Animation HelpAnim;
	public Transform HelpShip;
	public RamirezDestroyer Ramirez;
	public Transform SanPedro;
	public Transform CompleteTrigger;
	public GameObject NextQuest;
	public AreaTrigger VayneTrigger;
	public Animation VayneAnim;
	public VayneManOfWar VayneShip;
	public Transform VaynePos;
	public Animation VayneSpeech1, VayneSpeech2;
	public bool VayneEncountered;

	/// <summary>
	/// Declared as IEnumerator, Start runs as a coroutine, and each yield return null waits one
	/// frame.
	/// </summary>
	IEnumerator Start()
	{
		Joystick = GameObject.Find("Joystick").GetComponent<FloatingJoystick>();
		Cam = GameObject.Find("CameraPivot").GetComponent<ShipCamera>();
		Map = GameObject.Find("Map").GetComponent<MiniMap>();
		QuestGate = GameObject.Find("TeraGate").GetComponent<Gate>();
		Music = GameObject.Find("Music").GetComponent<MusicMan>();
		Treasure = GameObject.Find("Treasures").GetComponent<TreasureSpawner>();
		Icon = GameObject.Find("QuestIconTerasia").GetComponent<QuestIcon>();
		Store = GameObject.Find("Shop").GetComponent<Shop>();
		
		// Polls the saved string every frame, so the quest stays idle until other code writes one
		// of the two active values.
		while(PlayerPrefs.GetString("Quest6") != "Active" && PlayerPrefs.GetString("Quest6") != "Active2")
			yield return null;
		
		// The gate is closed on entry to either stage.
		StartCoroutine(QuestGate.Close());
		
		if(PlayerPrefs.GetString("Quest6") == "Active")
		{
			QuestTrigger.enabled = true;
			Map.Objective = new Vector3(106,11,-61);
			// While waiting for the quest trigger, the Vayne encounter can play once, guarded by
			// VayneEncountered. During its waits of 5+4+3+6 = 18 seconds the quest trigger is not
			// polled.
			while(!QuestTrigger.enter)
			{
				if(VayneTrigger.enter && !VayneEncountered)
				{
					VayneEncountered = true;
					Joystick.Disable();
					StartCoroutine(Music.PlayEncounter());
					Cam.target = VaynePos;
					VayneAnim.Play();
					yield return new WaitForSeconds(5);
					VayneSpeech1.Play();
					yield return new WaitForSeconds(4);
					VayneSpeech2.Play();
					yield return new WaitForSeconds(3);
					VayneShip.enabled = true;
					yield return new WaitForSeconds(6);
					Cam.target = GameObject.FindWithTag("Player").GetComponent<Transform>();
					StartCoroutine(Music.PlayBackground());
					Joystick.enabled = true;
				}
				yield return null;
			}
			Joystick.Disable();
			Cam.target = SanPedro;
			WhatSpeech.Play();
			yield return new WaitForSeconds(3);
			Cam.target = GameObject.FindWithTag("Player").GetComponent<Transform>();
			WellBubble.Target = GameObject.FindWithTag("Player").GetComponent<Transform>();
			WellSpeech.Play();
			yield return new WaitForSeconds(2);
			Map.enabled = false;
			// Alpha rises by 0.02 per frame, so each fade direction takes about 50 frames
			// regardless of frame time. The minimap is hidden until the fade back completes.
			while(Fade.color.a < 1)
			{
				Color fadeColor = Fade.color;
				fadeColor.a += 0.02f;
				Fade.color = fadeColor;
				yield return null;
			}
			yield return new WaitForSeconds(1);
			while(Fade.color.a > 0)
			{
				Color fadeColor = Fade.color;
				fadeColor.a -= 0.02f;
				Fade.color = fadeColor;
				yield return null;
			}
			Map.enabled = true;
			KrakenBubble.Target = GameObject.FindWithTag("Player").GetComponent<Transform>();
			KrakenSpeech.Play();
			yield return new WaitForSeconds(4);
			Cam.target = SanPedro;
			RewardMsg.Open();
			while(!RewardMsg.Okay)
				yield return null;
			// The coins are added only after the reward message is acknowledged.
			Store.Coins += 500;
			yield return new WaitForSeconds(2);
			HelpAnim.Play();
			Cam.target = HelpShip;
			yield return new WaitForSeconds(2);
			HelpSpeech.Play();
			yield return new WaitForSeconds(4);
			Cam.target = SanPedro;
			yield return new WaitForSeconds(2);
			QuestMsg.Open();
			while(!QuestMsg.Okay)
				yield return null;
			Cam.target = GameObject.FindWithTag("Player").GetComponent<Transform>();
			Joystick.enabled = true;
			PlayerPrefs.SetString("Quest6","Active2");
		}
		// This is a separate if rather than an else, so a stage one that just set "Active2" runs
		// straight into stage two. A game loaded already at "Active2" starts here.
		if(PlayerPrefs.GetString("Quest6") == "Active2")
		{
			Map.Objective = new Vector3(-334,11,88);
			while(!StartTrigger.enter)
				yield return null;
			StartCoroutine(Music.PlayBattle());
			Map.Objective = new Vector3(-337,11,291);
			while(!RamirezTrigger.enter)
				yield return null;
			StartCoroutine(QuestGate.Open());
			yield return new WaitForSeconds(1);
			RamirezSpeech.Play("SpeechBubble");
			// The fight ends when Ramirez's health drops to 10 or below, not zero, and then his
			// escape flag is set.
			while(Ramirez.Health > 10)
				yield return null;
			Ramirez.escape = true;
			DamnSpeech.Play("SpeechBubble");
			while(!EscapeTrigger.enter)
				yield return null;
			StartCoroutine(QuestGate.Close());
			yield return new WaitForSeconds(2);
			EscapeBubble.Target = GameObject.FindWithTag("Player").GetComponent<Transform>();
			EscapeSpeech.Play("SpeechBubble");
			yield return new WaitForSeconds(4);
			StartCoroutine(Music.PlayBackground());
			Cam.target = CompleteTrigger;
			yield return new WaitForSeconds(1);
			QuestCompTrigger.enabled = true;
			yield return new WaitForSeconds(2);
			Cam.target = GameObject.FindWithTag("Player").GetComponent<Transform>();
			QuestCompTrigger.enabled = true;
			while(!QuestCompTrigger.enter)
				yield return null;
			Joystick.Disable();
			Music.QuestComplete();
			QuestCompMsg.Open();
			while(!QuestCompMsg.Okay)
				yield return null;
			Store.Coins += 500;
			Joystick.enabled = true;
			StartCoroutine(QuestGate.Open());
			// Treasures 8 to 10 are spawned and also marked "Active" in PlayerPrefs so later loads
			// can restore them.
			Treasure.Spawn8();
			PlayerPrefs.SetString("Treasure8","Active");
			Treasure.Spawn9();
			PlayerPrefs.SetString("Treasure9","Active");
			Treasure.Spawn10();
			PlayerPrefs.SetString("Treasure10","Active");
			yield return new WaitForSeconds(1);
			Icon.Bronze();
			// The quest is marked "Comp1", Quest7 is activated and the coin total is stored, then
			// Save writes all these keys together.
			PlayerPrefs.SetString("Quest6","Comp1");
			PlayerPrefs.SetString("Quest7","Active");
			PlayerPrefs.SetInt("Coins",Store.Coins);
			PlayerPrefs.Save();
			// The next quest object is created at the origin, and destroying this object ends the
			// coroutine.
			Instantiate(NextQuest, Vector3.zero, Quaternion.identity);
			Destroy(gameObject);
		}
	}
}
