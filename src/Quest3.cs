/*
 * Runs the third quest as one coroutine started from Start. It first looks up the scene objects it
 * needs, then waits until the saved "Quest3" preference is "Active" or "Active2". From there it
 * steps through the quest stages, polling triggers, dialogs and the boss's health once per frame.
 * Partway through, "Active2" is saved as a checkpoint so that a restart skips the intro and
 * waypoint. On completion it pays coins, spawns three treasures, saves progress with Quest4
 * activated, creates NextQuest and destroys itself.
 */
using UnityEngine;
using System.Collections;

public class Quest3 : MonoBehaviour {
	public FloatingJoystick Joystick;
	public ShipCamera Cam;
	public MiniMap Map;
	public Gate CatanGate;
	public MusicMan Music;
	public TreasureSpawner Treasure;
	public QuestIcon Icon;
	public Shop Store;
	public QuestTrigger QuestTrigger;
	public QuestTrigger QuestCompTrigger;
	public AreaTrigger CatanTrigger;
	public AreaTrigger WaypointTrigger;
	public AreaTrigger RamirezTrigger;
	public EnemyAreaTrigger EscapeTrigger;
	public QuestMessage QuestMsg;
	public QuestMessage QuestCompMsg;
	public Animation DefendSpeech;
	public Animation RamirezSpeech;
	public Animation DamnSpeech;
	public Animation EscapeSpeech;
	public SpeechBubble EscapeBubble;
	public RamirezDestroyer Ramirez;
	public Transform SanPedro;
	public Transform CompleteTrigger;
	public GameObject NextQuest;
	
	IEnumerator Start () {
		// These lookups overwrite any Inspector values for the same fields; GameObject.Find
		// returns null when no active object has that name, so the GetComponent call would then
		// throw.
		Joystick = GameObject.Find("Joystick").GetComponent(typeof(FloatingJoystick)) as FloatingJoystick;
		Cam = GameObject.Find("CameraPivot").GetComponent(typeof(ShipCamera)) as ShipCamera;
		Map = GameObject.Find("Map").GetComponent(typeof(MiniMap)) as MiniMap;
		CatanGate = GameObject.Find("CatanGate").GetComponent(typeof(Gate)) as Gate;
		Music = GameObject.Find("Music").GetComponent(typeof(MusicMan)) as MusicMan;
		Treasure = GameObject.Find("Treasures").GetComponent(typeof(TreasureSpawner)) as TreasureSpawner;
		Icon = GameObject.Find("QuestIconCatan").GetComponent(typeof(QuestIcon)) as QuestIcon;
		Store = GameObject.Find("Shop").GetComponent(typeof(Shop)) as Shop;
		
		// The quest stays idle until other code writes one of these two values; any other value,
		// such as a completed state, keeps it waiting here indefinitely.
		while(PlayerPrefs.GetString("Quest3") != "Active" && PlayerPrefs.GetString("Quest3") != "Active2")
			yield return null;
		
		StartCoroutine(CatanGate.Close());
		
		// This block ends by saving "Active2", and the next if reads the preference again, so a
		// fresh start runs both stages in one pass.
		if(PlayerPrefs.GetString("Quest3") == "Active")
		{
			QuestTrigger.enabled = true;
			Map.Objective = new Vector3(106, 11, -61);
			
			while(!QuestTrigger.enter)
				yield return null;
			
			// Input stays off and the camera stays on SanPedro until the player confirms the
			// message, and both are restored just after that.
			Joystick.Disable();
			Cam.target = SanPedro;
			yield return new WaitForSeconds(1f);
			QuestMsg.Open();
			
			while(!QuestMsg.Okay)yield return null;
			
			Cam.target = GameObject.FindWithTag("Player").GetComponent(typeof(Transform)) as Transform;
			Joystick.enabled = true;
			Map.Objective = new Vector3(-74, 11, -243);
			
			while(!WaypointTrigger.enter)
				yield return null;
			
			// Checkpoint: if the scene reloads after this, only the Catan stage is replayed.
			PlayerPrefs.SetString("Quest3", "Active2");
		}
		
		if(PlayerPrefs.GetString("Quest3") == "Active2")
		{
			Map.Objective = new Vector3(-187, 11, -208);
			while(!CatanTrigger.enter)
				yield return null;
			
			StartCoroutine(Music.PlayBattle());
			yield return new WaitForSeconds(2f);
			
			DefendSpeech.Play("SpeechBubble");
			yield return new WaitForSeconds(2f);
			Map.Objective = new Vector3(-278, 11, -118);
			
			while(!RamirezTrigger.enter)
				yield return null;
			
			StartCoroutine(CatanGate.Open());
			RamirezSpeech.Play("SpeechBubble");
			yield return new WaitForSeconds(2f);
			
			// The fight stage ends when the boss falls to 10 health or below, not to zero, and
			// then the escape is triggered instead.
			while(Ramirez.Health > 10)
				yield return null;
			
			Ramirez.escape = true;
			DamnSpeech.Play("SpeechBubble");
			
			while(!EscapeTrigger.enter)
				yield return null;
			
			StartCoroutine(CatanGate.Close());
			yield return new WaitForSeconds(2f);
			
			EscapeBubble.Target = GameObject.FindWithTag("Player").GetComponent(typeof(Transform)) as Transform;
			EscapeSpeech.Play("SpeechBubble");
			yield return new WaitForSeconds(4f);
			
			StartCoroutine(Music.PlayBackground());
			Joystick.Disable();
			Cam.target = CompleteTrigger;
			yield return new WaitForSeconds(1f);
			
			QuestCompTrigger.enabled = true;
			yield return new WaitForSeconds(2f);
			
			Cam.target = GameObject.FindWithTag("Player").GetComponent(typeof(Transform)) as Transform;
			Joystick.enabled = true;
			QuestCompTrigger.enabled = true;
			
			while(!QuestCompTrigger.enter)
				yield return null;
			
			Joystick.Disable();
			Music.QuestComplete();
			QuestCompMsg.Open();
			
			while(!QuestCompMsg.Okay)yield return null;
			
			// The coin total is only persisted by the SetInt and Save calls further down; quitting
			// before them loses the reward.
			Store.Coins+=500;
			Joystick.enabled = true;
			StartCoroutine(CatanGate.Open());
			
			Treasure.Spawn1();
			PlayerPrefs.SetString("Treasure1", "Active");
			
			Treasure.Spawn2();
			PlayerPrefs.SetString("Treasure2", "Active");
			
			Treasure.Spawn3();
			PlayerPrefs.SetString("Treasure3", "Active");
			
			yield return new WaitForSeconds(1f);
			
			// The first completion records "Comp1" with the bronze icon, and Quest3Replay upgrades
			// from that value.
			Icon.Bronze();
			PlayerPrefs.SetString("Quest3", "Comp1");
			PlayerPrefs.SetString("Quest4", "Active");
			PlayerPrefs.SetInt("Coins", Store.Coins);
			PlayerPrefs.Save();
			
			// The next quest object is created before this one is removed, so control passes
			// straight on.
			Instantiate(NextQuest, Vector3.zero, Quaternion.identity);
			Destroy(gameObject);
		}
	}
}
