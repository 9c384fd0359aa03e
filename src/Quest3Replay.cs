/*
 * Replays the Catan fight from Quest3 as a repeatable challenge. It places the player near Catan,
 * skips the intro and waypoint, and marks the boss location with the minimap's challenge marker.
 * The fight sequence then runs with the same waits as Quest3. A win adds 500 coins and upgrades
 * the saved "Quest3" rank one step. Update runs alongside the coroutine and cancels the challenge
 * when the player's health drops below 1.
 */
using UnityEngine;
using System.Collections;

public class Quest3Replay : MonoBehaviour {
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
	
	public Transform Player;
	public ShipControl PlayerStats;
	
	IEnumerator Start () {
		Joystick = GameObject.Find("Joystick").GetComponent(typeof(FloatingJoystick)) as FloatingJoystick;
		Cam = GameObject.Find("CameraPivot").GetComponent(typeof(ShipCamera)) as ShipCamera;
		Map = GameObject.Find("Map").GetComponent(typeof(MiniMap)) as MiniMap;
		CatanGate = GameObject.Find("CatanGate").GetComponent(typeof(Gate)) as Gate;
		Music = GameObject.Find("Music").GetComponent(typeof(MusicMan)) as MusicMan;
		Treasure = GameObject.Find("Treasures").GetComponent(typeof(TreasureSpawner)) as TreasureSpawner;
		Icon = GameObject.Find("QuestIconCatan").GetComponent(typeof(QuestIcon)) as QuestIcon;
		Store = GameObject.Find("Shop").GetComponent(typeof(Shop)) as Shop;
		
		Player = GameObject.FindWithTag("Player").GetComponent(typeof(Transform)) as Transform;
		// Teleporting the player here skips the travel stages that Quest3 requires before the
		// fight.
		Player.position = new Vector3(-150, 2.1F, -240);
		
		PlayerStats = GameObject.FindWithTag("Player").GetComponent(typeof(ShipControl)) as ShipControl;
			
		StartCoroutine(CatanGate.Close());
		
		Map.ChallengeActive = true;
		// One fixed challenge marker at the boss area stays for the whole replay, unlike Quest3,
		// which moves Map.Objective between stages.
		Map.Challenge = new Vector3(-278, 11, -118);
			
		while(!CatanTrigger.enter)
			yield return null;
			
		StartCoroutine(Music.PlayBattle());
		yield return new WaitForSeconds(2f);
		DefendSpeech.Play("SpeechBubble");
		yield return new WaitForSeconds(2f);
		
		while(!RamirezTrigger.enter)
			yield return null;
		
		StartCoroutine(CatanGate.Open());
		RamirezSpeech.Play("SpeechBubble");
		yield return new WaitForSeconds(2f);
		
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
		yield return new WaitForSeconds(1f);
		
		Cam.target = GameObject.FindWithTag("Player").GetComponent(typeof(Transform)) as Transform;
		Joystick.enabled = true;
		QuestCompTrigger.enabled = true;
		
		while(!QuestCompTrigger.enter)
			yield return null;
		
		Joystick.Disable();
		Music.QuestComplete();
		QuestCompMsg.Open();
		
		while(!QuestCompMsg.Okay)yield return null;
		
		Store.Coins+=500;
		Joystick.enabled = true;

			
		StartCoroutine(CatanGate.Open());
	
		Map.ChallengeActive = false;
		
		// A win raises the rank one step: "Comp1" becomes silver "Comp2", and "Comp2" becomes gold
		// "Comp3". Any other value, such as "Comp3", is left unchanged, but the coins are still
		// saved.
		if(PlayerPrefs.GetString("Quest3") == "Comp1")
		{
			PlayerPrefs.SetString("Quest3", "Comp2");
			Icon.Silver();
		}
		
		else if(PlayerPrefs.GetString("Quest3") == "Comp2")
		{
			PlayerPrefs.SetString("Quest3", "Comp3");
			Icon.Gold();
		}
		
		PlayerPrefs.SetInt("Coins", Store.Coins);
		PlayerPrefs.Save();
		
		Destroy(gameObject);
	}
	
	/// <summary>
	/// The check runs every frame while the Start coroutine is suspended between stages.
	/// </summary>
	void Update () {
		if(PlayerStats.Health < 1)
		{
			Map.ChallengeActive = false;
			// Destroying the object also stops its coroutine mid-stage, so no coins or rank are
			// saved for an aborted run.
			Destroy(gameObject);
		}
		
	}
}
