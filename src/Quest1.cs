/*
 * Runs one scripted quest as a single coroutine. It waits for the saved "Quest1" flag to read
 * "Active", closes a gate, disables a save point and waits on a trigger. It then plays a cutscene,
 * hands control back for combat, and waits for the enemy's health to fall. After that it plays an
 * escape scene, reopens everything, saves the quest as done, spawns the next quest and destroys
 * itself. RamirezFire is not called within this class.
 */
using UnityEngine;
using System.Collections;

[System.Serializable]
public class Quest1 : MonoBehaviour {
	
	public FloatingJoystick Joystick;
	public ShipCamera Cam;
	
	public MiniMap Map;
	
	public MusicMan Music;
	
	public QuestTrigger QuestTrigger;
	public QuestTrigger QuestCompTrigger;
	
	public QuestMessage QuestMsg;
	public Message CombatMsg;
	public Message ReturnMsg;
	
	public QuestMessage QuestCompMsg;
	
	public Animation AttackSpeech;
	public Animation HelpSpeech;
	public Animation EscapeSpeech;
	
	public RamirezDestroyer Ramirez;
	public AudioSource RamirezAudio;
	public Transform SanPedro;
	public Transform RamirezTrans;
	
	public Rigidbody CannonBall;
	public Transform FrontCannonA;
	public Transform FrontCannonB;
	
	public Transform PlayerAnim;
	
	public SphereCollider Lighthouse;
	
	public Gate SanPedroGate;
	
	public GameObject Quest2;
	
	/// <summary>
	/// Unity runs an IEnumerator Start as a coroutine, so each while loop below polls its condition
	/// once per frame. The lookups run before the flag wait, so they are set even while the quest
	/// is inactive.
	/// </summary>
	IEnumerator Start () {
		
		Joystick = GameObject.Find("Joystick").GetComponent<FloatingJoystick>();
		Cam = GameObject.Find("CameraPivot").GetComponent<ShipCamera>();
		Map = GameObject.Find("Map").GetComponent<MiniMap>();
		
		Lighthouse = GameObject.Find("SavePoint2").GetComponent<SphereCollider>();
		SanPedroGate = GameObject.Find("SanPedroGate").GetComponent<Gate>();
		
		Music = GameObject.Find("Music").GetComponent<MusicMan>();
		
		while(PlayerPrefs.GetString("Quest1") != "Active") yield return null;
		
		//active
		
		StartCoroutine(SanPedroGate.Close());
		
		// The save point stays off for the whole quest and is turned back on only after the escape
		// scene.
		Lighthouse.enabled = false;
		
		Map.Objective = new Vector3(106,11,-61);
		
		QuestTrigger.enabled = true;
		while(!QuestTrigger.enter) yield return null;
		
		StartCoroutine(Music.PlayEncounter());
		
		// Input is cut during each cutscene and restored later by setting enabled, not by a
		// matching enable call.
		Joystick.Disable();
		Cam.target = RamirezTrans;
		yield return new WaitForSeconds(1);
		animation.Play("Quest1Start");
		yield return new WaitForSeconds(3);
		AttackSpeech.Play("SpeechBubble");
		yield return new WaitForSeconds(3);
		Cam.target = SanPedro;
		HelpSpeech.Play("SpeechBubble");
		yield return new WaitForSeconds(2);
		Cam.target = RamirezTrans;
		yield return new WaitForSeconds(1);
		QuestMsg.Open();
		while(!QuestMsg.Okay) yield return null;
		Cam.target = GameObject.FindWithTag("Player").GetComponent<Transform>();
		yield return new WaitForSeconds(1);
		CombatMsg.Open();
		while(!CombatMsg.Okay) yield return null;
		
		//combat message posted
		
		StartCoroutine(Music.PlayBattle());
		
		Ramirez.enabled = true;
		Joystick.enabled = true;
		
		while(Ramirez.Health > 10) yield return null;
		
		// Reached once Health is 10 or less, so a value of exactly 10 already ends the fight.
		Joystick.Disable();
		Cam.target = RamirezTrans;
		yield return new WaitForSeconds(1);
		EscapeSpeech.Play("SpeechBubble");
		Ramirez.escape = true;
		StartCoroutine(Music.Silence());
		yield return new WaitForSeconds(3);
		Cam.target = GameObject.FindWithTag("Player").GetComponent<Transform>();
		yield return new WaitForSeconds(1);
		ReturnMsg.Open();
		while(!ReturnMsg.Okay) yield return null;
		
		Joystick.enabled = true;
		
		StartCoroutine(Music.PlayBackground());
		
		Lighthouse.enabled = true;
		StartCoroutine(SanPedroGate.Open());
		
		// The object is destroyed only after both flags are written and the next quest is spawned.
		PlayerPrefs.SetString("Quest1", "Comp");
		PlayerPrefs.SetString("Quest2", "Active");
		Instantiate(Quest2, Vector3.zero, Quaternion.identity);
		Destroy(gameObject);
	}
	
	public void RamirezFire () {
		RamirezAudio.Play();
		// forward is a unit vector, so a cannon at (0,0,0) facing +z spawns its ball at (0,0,1).
		Instantiate(CannonBall, FrontCannonA.position + FrontCannonA.forward, FrontCannonA.rotation);
		Instantiate(CannonBall, FrontCannonB.position + FrontCannonB.forward, FrontCannonB.rotation);
	}
}
