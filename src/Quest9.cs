/*
 * Runs one scripted quest as a single Start coroutine that moves through stages in a fixed order.
 * Each stage sets a minimap objective, enables a trigger and polls it every frame. It then takes
 * the joystick away, points the camera at inspector-assigned ships while speech bubbles play on
 * timed waits, and hands control back. The middle stage waits on three fleets in turn, then stages
 * an ambush on the ship the player has been following, and ends with an escape leg. Completion
 * writes quest state to PlayerPrefs, spawns the next quest prefab and destroys this object.
 */
using UnityEngine;

using System.Collections;

[System.Serializable]
public class Quest9 : MonoBehaviour
{
	public FloatingJoystick Joystick;
	
	public ShipCamera Cam;
	
	public MiniMap Map;
	
	public MusicMan Music;
	
	public QuestIcon Icon;
	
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
	
	public FleetGroup Fleet1;
	
	public FleetGroup Fleet2;
	
	public FleetGroup Fleet3;
	
	public BattleFleet Battle;
	
	public GameObject BattleObj;
	
	public Animation BetrayalAnim;
	
	public virtual IEnumerator Start()
	{
		// These five references are looked up by object name at start, so any inspector value in
		// these fields is replaced. If a named object is missing, the cast chain throws and the
		// coroutine stops before any stage begins.
		Joystick = (FloatingJoystick)GameObject.Find("Joystick").GetComponent(typeof(FloatingJoystick));
		Cam = (ShipCamera)GameObject.Find("CameraPivot").GetComponent(typeof(ShipCamera));
		Map = (MiniMap)GameObject.Find("Map").GetComponent(typeof(MiniMap));
		Music = (MusicMan)GameObject.Find("Music").GetComponent(typeof(MusicMan));
		Icon = (QuestIcon)GameObject.Find("QuestIconBattle").GetComponent(typeof(QuestIcon));
		Map.Objective = new Vector3(106, 11, -83);
		// Each QuestTrigger is only enabled when its stage starts, so its enter flag can turn true
		// only after the previous stage has finished.
		QuestTrigger.enabled = true;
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
		// The player's Transform is fetched by the Player tag each time it is needed. Nothing
		// caches it.
		Cam.target = (Transform)GameObject.FindWithTag("Player").GetComponent(typeof(Transform));
		Joystick.enabled = true;
		yield return new WaitForSeconds(2);
		// Started with StartCoroutine and not yielded, so the ship's movement runs alongside this
		// sequence instead of blocking it.
		StartCoroutine(SanpedroShip.Goto0());
		Map.Objective = new Vector3(24, 11, -386);
		QuestTrigger2.enabled = true;
		while (!QuestTrigger2.enter)
		{
			yield return null;
		}
		Joystick.Disable();
		Cam.target = SanpedroShipTrans;
		yield return new WaitForSeconds(1);
		WhereSpeech.Speak();
		// The two ally renderers are switched on here, just before those ships first move into
		// view.
		VayneRend.enabled = true;
		RamirezRend.enabled = true;
		StartCoroutine(Ramirez.Goto1());
		StartCoroutine(Vayne.Goto1());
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
		StartCoroutine(Ramirez.Goto2());
		StartCoroutine(Vayne.Goto2());
		StartCoroutine(SanpedroShip.Goto2());
		yield return new WaitForSeconds(3);
		Cam.target = (Transform)GameObject.FindWithTag("Player").GetComponent(typeof(Transform));
		Joystick.enabled = true;
		Map.Objective = new Vector3(-57, 11, -426);
		QuestTrigger3.enabled = true;
		while (!QuestTrigger3.enter)
		{
			yield return null;
		}
		Joystick.Disable();
		Map.enabled = false;
		Fader.Play();
		StartCoroutine(Music.PlayEncounter());
		yield return new WaitForSeconds(0.5f);
		Cam.target = AnimCamera;
		WaitSequence.Play();
		// The waits are fractions of the BattleStart clip length. For a 10 s clip, Fleet1 and the
		// battle are enabled 8 s after the clip starts, and control returns at 11 s, 1 s after the
		// clip ends.
		yield return new WaitForSeconds(WaitSequence["BattleStart"].length * 0.8f);
		Fleet1.enabled = true;
		Battle.enabled = true;
		yield return new WaitForSeconds(WaitSequence["BattleStart"].length * 0.3f);
		Cam.target = (Transform)GameObject.FindWithTag("Player").GetComponent(typeof(Transform));
		Joystick.enabled = true;
		Map.enabled = true;
		StartCoroutine(Music.PlayBattle());
		StartCoroutine(Ramirez.AttackEnemies());
		StartCoroutine(Vayne.AttackEnemies());
		StartCoroutine(SanpedroShip.AttackEnemies());
		// Unity objects compare equal to null once destroyed, so each loop ends only when its
		// fleet is gone. The next fleet is enabled only after the previous one has been cleared.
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
		// The tag change on the hull comes before the allies fire on that ship in the scripted
		// sequence.
		SanpedroShipHull.tag = "Destroyable";
		Joystick.Disable();
		Cam.target = VayneTrans;
		BetrayalAnim.Play();
		yield return new WaitForSeconds(1);
		ChanceSpeech.Speak();
		yield return new WaitForSeconds(3.5f);
		Cam.target = SanpedroShipTrans;
		StartCoroutine(Vayne.FireLeft());
		yield return new WaitForSeconds(0.5f);
		StartCoroutine(Ramirez.FireRight());
		yield return new WaitForSeconds(0.5f);
		StartCoroutine(Vayne.FireLeft());
		// Health is set to zero directly, right after the staggered shots are started. It does not
		// depend on those shots landing.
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
		// Ally health is set to 45 for the escape leg and raised to 50 once EscapeTrigger is
		// entered. QuestTrigger4 is enabled before that, but it is checked only after
		// EscapeTrigger.
		Ramirez.Health = 45;
		Vayne.Health = 45;
		Map.Objective = new Vector3(-312, 11, -508);
		QuestTrigger4.enabled = true;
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
		StartCoroutine(Ramirez.Goto1());
		StartCoroutine(Vayne.Goto1());
		yield return new WaitForSeconds(4);
		Cam.target = (Transform)GameObject.FindWithTag("Player").GetComponent(typeof(Transform));
		Joystick.enabled = true;
		yield return new WaitForSeconds(1);
		// The allies are destroyed 1 s after control is handed back, once their Goto1 movement has
		// had 4 s to run.
		Ramirez.Destroy();
		Vayne.Destroy();
		StartCoroutine(Music.PlayBackground());
		QuestCompMsg.Open();
		while (!QuestCompMsg.Okay)
		{
			yield return null;
		}
		yield return new WaitForSeconds(1);
		Icon.Bronze();
		// PlayerPrefs.Save writes both quest state strings at once, so the next quest is marked
		// Active in the same save as this quest's result.
		PlayerPrefs.SetString("Quest9", "Comp1");
		PlayerPrefs.SetString("Quest10", "Active");
		PlayerPrefs.Save();
		// The next quest is instantiated before this object is destroyed. Destroy takes effect at
		// the end of the frame, which also stops this coroutine.
		Instantiate(NextQuest, Vector3.zero, Quaternion.identity);
		Destroy(gameObject);
	}
	
	public virtual void Main()
	{
	}
	
	public Quest9()
	{
	}
}
