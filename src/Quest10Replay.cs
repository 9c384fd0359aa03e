/*
 * Runs a replay of quest ten as one long coroutine. It moves the player to a start point and waits
 * on quest triggers and message dialogs. It plays scripted camera, fade and movement scenes, and
 * waits for a battle to end. Finally it raises the saved award tier and saves coins. Each stage
 * polls a flag (trigger enter, message Okay, ship health) once per frame before the next begins.
 * The joystick is disabled and the camera target switched around each scripted stage. Update runs
 * alongside and ends the replay if the player ship's health falls below one.
 */
using UnityEngine;
using System.Collections;

public class Quest10Replay : MonoBehaviour {

	public FloatingJoystick Joystick;
	public ShipCamera Cam;
	public MiniMap Map;
	public MusicMan Music;
	public TreasureSpawner Treasure;
	public QuestIcon Icon;
	public Shop Store;

	public Transform Player;
	public ShipControl PlayerShip;

	public QuestTrigger QuestTrigger;
	public QuestTrigger QuestTrigger2;
	public QuestTrigger QuestCompTrigger;

	public QuestMessage QuestMsg;
	public QuestMessage QuestCompMsg;

	public Animation EncounterSpeech;
	public SpeechBubble EncounterBubble;

	public Animation RamirezSpeech;
	public SpeechBubble RamirezBubble;

	public Transform GiantPosition;
	public Transform GiantTransform;
	public GiantControl Giant;

	public GUITexture Fade;

	public EnemyShipFrigate LastShip;
	public Animation Encounter;
	public Transform AnimCamera;
	public Transform Monastery;

	public GameObject NextQuest;

	public EncounterScout Scout;
	public GameObject Ramirez;
	public RamirezFollow RamirezShip;
	public Transform RamirezAnim;
	public GameObject RamirezExplode;
	public Transform RamirezCam;
	public Transform GiantLook;
	public Transform RiseCam;
	public AudioSource CrushSound;

	/// <summary>
	/// Unity runs an IEnumerator Start as a coroutine, so each yield pauses the sequence until a
	/// later frame or time.
	/// </summary>
	public IEnumerator Start () {
		Joystick = GameObject.Find("Joystick").GetComponent<FloatingJoystick>();
		Cam = GameObject.Find("CameraPivot").GetComponent<ShipCamera>();
		Map = GameObject.Find("Map").GetComponent<MiniMap>();
		Music = GameObject.Find("Music").GetComponent<MusicMan>();
		Treasure = GameObject.Find("Treasures").GetComponent<TreasureSpawner>();
		Icon = GameObject.Find("QuestIconGiant").GetComponent<QuestIcon>();
		Store = GameObject.Find("Shop").GetComponent<Shop>();
		
		Player = GameObject.FindWithTag("Player").GetComponent<Transform>();
		PlayerShip = GameObject.FindWithTag("Player").GetComponent<ShipControl>();

		// The minimap challenge marker is moved to each new goal as the quest advances.
		Player.position = new Vector3(-485, 2.1f, -400);
		Map.ChallengeActive = true;
		Map.Challenge = new Vector3(-525, 11, -342);

		QuestTrigger.enabled = true;
		while (!QuestTrigger.enter){
			yield return null;
		}
		Joystick.Disable();
		Cam.target = Monastery;

		yield return new WaitForSeconds(1);
		QuestMsg.Open();
		while (!QuestMsg.Okay){
			yield return null;
		}
		Cam.target = GameObject.FindWithTag("Player").GetComponent<Transform>();
		Joystick.enabled = true;
		QuestTrigger2.enabled = true;
		Map.Challenge = new Vector3(-481, 11, -150);
		while (!QuestTrigger2.enter){
			yield return null;
		}
		Joystick.Disable();
		Cam.target = RiseCam;
		
		// Each fixed step closes 3% of the remaining gap, so after 120 steps about 0.97^120 ≈ 2.6%
		// of the starting offset is left. The ship ends near, not exactly at, GiantPosition before
		// the ship's own animation takes over.
		for (var t = 0; t < 120; t++){
			Player.position = Vector3.Lerp(Player.position, GiantPosition.position, 0.03f);
			Player.rotation = Quaternion.Lerp(Player.rotation, GiantPosition.rotation, 0.03f);
			yield return new WaitForFixedUpdate();
		}

		PlayerShip.AnimationTarget = GiantPosition;
		PlayerShip.Animate = true;
		StartCoroutine(Music.PlayEncounter());
		StartCoroutine(Giant.Rise());
		yield return new WaitForSeconds(4);
		Cam.target = Player;
		yield return new WaitForSeconds(5);
		Map.enabled = false;
		// Alpha rises 0.02 per fixed step, so a full fade from 0 takes 50 steps, about one second
		// at Unity's default 0.02 s fixed step.
		while (Fade.color.a < 1){
			Color fadeIn = Fade.color;
			fadeIn.a += 0.02f;
			Fade.color = fadeIn;
			yield return new WaitForFixedUpdate();
		}
		yield return new WaitForSeconds(1);
		
		// The giant is repositioned while the screen is fully black, so the jump is not seen.
		GiantTransform.position = new Vector3(-36, 0, -80);
		GiantTransform.eulerAngles = new Vector3(0, 116, 0);
		Cam.target = AnimCamera;
		yield return new WaitForSeconds(2.5f);
		Encounter.Play();
		while (Fade.color.a > 0){
			Color fadeOut = Fade.color;
			fadeOut.a -= 0.02f;
			Fade.color = fadeOut;
			yield return new WaitForFixedUpdate();
		}
		Map.enabled = true;
		yield return new WaitForSeconds(4);
		Scout.enabled = true;
		yield return new WaitForSeconds(5);
		EncounterSpeech.Play("SpeechBubble");
		yield return new WaitForSeconds(3);
		Cam.target = Player;
		Map.Challenge = new Vector3(82, 11, -111);
		Joystick.enabled = true;
		
		StartCoroutine(Music.PlayBattle());
		// The battle stage ends only once LastShip's health is zero or below.
		while (LastShip.Health > 0){
			yield return null;
		}
		yield return new WaitForSeconds(1);
		Joystick.Disable();
		Cam.target = RamirezCam;
		
		for (var t = 0; t < 120; t++){
			GiantTransform.position = Vector3.Lerp(GiantTransform.position, new Vector3(81, 0, -118), 0.02f);
			GiantTransform.eulerAngles = Vector3.Lerp(GiantTransform.eulerAngles, new Vector3(0, 47, 0), 0.02f);
			yield return new WaitForFixedUpdate();
		}
		// Only the yaw is blended, with LerpAngle, so the ship turns the short way across the
		// 0/360 boundary.
		for (var t2 = 0; t2 < 120; t2++){
			Ramirez.transform.position = Vector3.Lerp(Ramirez.transform.position, RamirezAnim.position, 0.03f);
			Vector3 ramirezAngles = Ramirez.transform.eulerAngles;
			ramirezAngles.y = Mathf.LerpAngle(Ramirez.transform.eulerAngles.y, RamirezAnim.eulerAngles.y, 0.03f);
			Ramirez.transform.eulerAngles = ramirezAngles;
			yield return new WaitForFixedUpdate();
		}
		RamirezShip.Target = RamirezAnim;
		RamirezSpeech.Play("SpeechBubble");
		yield return new WaitForSeconds(3);
		Cam.target = Ramirez.transform;
		StartCoroutine(Giant.End());
		
		yield return new WaitForSeconds(9);
		CrushSound.Play();
		// The explosion spawns at RamirezAnim, the point the ship was just steered to.
		Destroy(Ramirez);
		Instantiate(RamirezExplode, RamirezAnim.position, RamirezAnim.rotation);
		yield return new WaitForSeconds(8);
		Joystick.enabled = true;
		PlayerShip.Animate = false;
		yield return new WaitForSeconds(4);
		StartCoroutine(Music.PlayBackground());
		
		QuestCompTrigger.enabled = true;
		while (!QuestCompTrigger.enter){
			yield return null;
		}
		Joystick.Disable();
		Music.QuestComplete();
		
		QuestCompMsg.Open();
		while (!QuestCompMsg.Okay){
			yield return null;
		}
		
		Joystick.enabled = true;
		Map.ChallengeActive = false;
		//Add Quest Awards
		if (PlayerPrefs.GetString("Quest10") == "Comp1"){
			PlayerPrefs.SetString("Quest10", "Comp2");
			Icon.Silver();
		} else if (PlayerPrefs.GetString("Quest10") == "Comp2"){
			PlayerPrefs.SetString("Quest10", "Comp3");
			Icon.Gold();
		} //Awards
		
		// Save writes the prefs to disk now, before this object is destroyed.
		PlayerPrefs.SetInt("Coins", Store.Coins); //Set Money to replay
		PlayerPrefs.Save();
		Destroy(gameObject); //Destroy Replay
	}

	public void Update () {
		// Destroying this object also stops the Start coroutine, so a player death ends the whole
		// replay. The challenge marker is cleared first.
		if (PlayerShip.Health < 1){
			Map.ChallengeActive = false;
			Destroy(gameObject);
		}
	}
}
