using UnityEngine;
using System.Collections;

/// <summary>
/// Drives the whole mission as one coroutine started by Unity; each stage waits on a trigger,
/// message or timer before the next, so steps must stay in this order.
/// </summary>
public class Quest10 : MonoBehaviour
{
	public FloatingJoystick Joystick;	//Joystick to Disable
	public ShipCamera Cam;				//Camera
	public MiniMap Map;					//Map to update
	public MusicMan Music;				//Music to change
	public TreasureSpawner Treasure;	//Treasure to Disable
	public QuestIcon Icon;				//Quest Icon to update
	public Shop Store;					//Shop to access
	public Transform Player;			//Player
	public ShipControl PlayerShip;		//Player Ship Control
	public QuestTrigger QuestTrigger;	//Quest Trigger 1
	public QuestTrigger QuestTrigger2;	//Quest Trigger 2
	public QuestTrigger QuestCompTrigger;	//Quest Complete Trigger
	public QuestMessage QuestMsg;		//Quest Message
	public QuestMessage QuestCompMsg;	//Quest Complete Message

	public Animation EncounterSpeech;	//Speech bubble animation
	public SpeechBubble EncounterBubble;//Speech bubble
	public Animation RamirezSpeech;		//Ramirez Speech Bubble animation
	public SpeechBubble RamirezBubble;	//Ramirez Speech Bubble
	public Transform GiantPosition;		//Transform to animate player
	public Transform GiantTransform;	//Giant Transform
	public GiantControl Giant;			//Giant Controller

	public GUITexture Fade;				//Texture to use as fade effect
	public EnemyShipFrigate LastShip;	//Final Ship check
	public Animation Encounter;			//Encounter scene
	public Transform AnimCamera;		//Animation camera
	public Transform Monastery;			//Monastery camera
	public GameObject NextQuest;		//Quest 11 object
	public EncounterScout Scout;		//Encounter Scout Ship
	public GameObject Ramirez;			//Ramirez Ship
	public RamirezFollow RamirezShip;	//Ramirez Follow Controller
	public Transform RamirezAnim;		//Ramirez Landing position
	public GameObject RamirezExplode;	//Ramirez Explosion
	public Transform RamirezCam;		//Landing Camera
	public Transform GiantLook;			//Giant Look
	public Transform RiseCam;			//Giant Rise Cam
	public AudioSource CrushSound;		//Crush sound effect
	public Transform EnemyZone;			//Quest 9 position for check

		IEnumerator Start()
	{
		//Find attached objects
		Joystick = GameObject.Find("Joystick").GetComponent(typeof(FloatingJoystick)) as FloatingJoystick;
		Cam = GameObject.Find("CameraPivot").GetComponent(typeof(ShipCamera)) as ShipCamera;
		Map = GameObject.Find("Map").GetComponent(typeof(MiniMap)) as MiniMap;
		Music = GameObject.Find("Music").GetComponent(typeof(MusicMan)) as MusicMan;
		Treasure = GameObject.Find("Treasures").GetComponent(typeof(TreasureSpawner)) as TreasureSpawner;
		Icon = GameObject.Find("QuestIconGiant").GetComponent(typeof(QuestIcon)) as QuestIcon;
		Store = GameObject.Find("Shop").GetComponent(typeof(Shop)) as Shop;
		Player = GameObject.FindWithTag("Player").GetComponent(typeof(Transform)) as Transform;
		PlayerShip = GameObject.FindWithTag("Player").GetComponent(typeof(ShipControl)) as ShipControl;
		
		//Check Player Position
		if (Vector3.Distance(Player.position, EnemyZone.position) < 80)
		{
			// Moves the player away when still within 80 units of the previous quest's zone.
			Player.position = new Vector3(-312, 2.1f, -508);
		}
		
		//Enable Quest Trigger 1
		QuestTrigger.enabled = true;
		
		//Set Map Objective
		Map.Objective = new Vector3(-525, 11, -342);
		
		//Wait for Quest Trigger 1
		while(QuestTrigger.enter == false)
		{
			yield return null;
		}
		
		//Disable Joystick and move camera
		Joystick.Disable();
		Cam.target = Monastery;
		
		yield return new WaitForSeconds(1);
		
		//Open Quest Message
		QuestMsg.Open();
		
		//Wait for Okay
		while(QuestMsg.Okay == false )
		{
			yield return null;
		}
		
		//Reset to Player and activate Quest Trigger 2
		Cam.target = GameObject.FindWithTag("Player").GetComponent(typeof(Transform)) as Transform;
		Joystick.enabled = true;
		QuestTrigger2.enabled = true;
		
		Map.Objective = new Vector3(-481, 11, -150);
		
		//Wait for Quest Trigger 2
		while(QuestTrigger2.enter == false)
		{
			yield return null;
		}
		
		//Cease Control and do Giant Sequence
		Joystick.Disable();
		Cam.target = RiseCam;
		
		int t = 0;
		while(t < 120)
		{
			// Each fixed step closes 3% of the remaining gap, so after 120 steps about 97% (1 -
			// 0.97^120) is covered; PlayerShip animation below takes over the rest.
			Player.position = Vector3.Lerp(Player.position, GiantPosition.position, 0.03f);
			// The rotation is blended as a whole, so the ship turns the short way round.
			Player.rotation = Quaternion.Lerp(Player.rotation, GiantPosition.rotation, 0.03f);
			
			t ++;
			yield return new WaitForFixedUpdate();
		}
		
		// Hands the ship to its own animation only after the lerp, so the ship control does not
		// fight the manual positioning above.
		PlayerShip.AnimationTarget = GiantPosition;
		PlayerShip.Animate = true;
		
		//Play encounter Music
		StartCoroutine(Music.PlayEncounter());
		
		//Giant rise!
		StartCoroutine(Giant.Rise());
		
		yield return new WaitForSeconds(4);
		
		//Player Camera for fade
		Cam.target = Player;
		
		yield return new WaitForSeconds(5);
		
		//Disable Map
		Map.enabled = false;
		
		//Fade screen
		while(Fade.color.a < 1)
		{
			// GUITexture.color is a struct copy, so alpha is changed on a local and written back.
			var c = Fade.color;
			// At 0.02 per fixed step the fade takes 50 steps; alpha may end slightly above 1 or
			// below 0, which the loop conditions accept.
			c.a += 0.02f;
			Fade.color = c;
			
			yield return new WaitForFixedUpdate();
		}
		
		yield return new WaitForSeconds(1);
		
		//Place Giant at monastery
		GiantTransform.position = new Vector3(-36, 0, -80);
		// The giant is moved while the screen is fully black so the jump is hidden.
		GiantTransform.eulerAngles = new Vector3(0, 116, 0);
		// Camera switches under the fade so the cut is not seen.
		Cam.target = AnimCamera;
		
		yield return new WaitForSeconds(2.5f);
		
		//Play Encounter anims
		Encounter.Play();
		
		//Fade back in
		while(Fade.color.a > 0)
		{
			var c = Fade.color;
			c.a -= 0.02f;
			Fade.color = c;
			
			yield return new WaitForFixedUpdate();
		}
		
		//Enable Map
		Map.enabled = true;
		
		yield return new WaitForSeconds(4);
		
		//Enable Encounter Ship
		Scout.enabled = true;
		
		yield return new WaitForSeconds(5);
		
		//Play speech bubble anim
		EncounterSpeech.Play("SpeechBubble");
		
		yield return new WaitForSeconds(3);
		
		//Back to Player and Regain control
		Cam.target = Player;
		Map.Objective = new Vector3(82f, 11, -111f);
		Joystick.enabled = true;
		
		//Play battle music
		StartCoroutine(Music.PlayBattle());
		
		//Wait for Final Ship
		while(LastShip.Health > 0)
		{
			// Loops until the final frigate's health reaches zero or below; if LastShip is
			// destroyed first, reading Health fails.
			yield return null;
		}
		
		yield return new WaitForSeconds(1);
		
		//Disable Joystick and move camera to Ramirez Position
		Joystick.Disable();
		Cam.target = RamirezCam;
		
		//Make Giant swivel
		int t2 = 0;
		while(t2 < 120)
		{
			// 120 steps at 2% leave about 9% (0.98^120) of the distance to the target.
			GiantTransform.position = Vector3.Lerp(GiantTransform.position, new Vector3(81, 0, -118), 0.02f);
			GiantTransform.eulerAngles = Vector3.Lerp(GiantTransform.eulerAngles, new Vector3(0, 47, 0), 0.02f);
			t2 ++;
			yield return new WaitForFixedUpdate();
		}
		
		//Bring Ramirez Ship in close
		int t3 = 0;
		while(t3 < 120)
		{
			Ramirez.transform.position = Vector3.Lerp(Ramirez.transform.position, RamirezAnim.position, 0.03f);
			// Only yaw is lerped, keeping the ship's pitch and roll; LerpAngle turns the short way
			// across 0/360.
			var yaw = Mathf.LerpAngle(Ramirez.transform.eulerAngles.y, RamirezAnim.eulerAngles.y, 0.03f);
			
			var angles = Ramirez.transform.eulerAngles;
			angles.y = yaw;
			Ramirez.transform.eulerAngles = angles;
			t3 ++;
			yield return new WaitForFixedUpdate();
		}
		
		//Land Ramirez Ship
		RamirezShip.Target = RamirezAnim;
		
		//Play Speech
		RamirezSpeech.Play("SpeechBubble");
		
		yield return new WaitForSeconds(3);
		
		// Camera follows the ship that is about to be crushed, timed against Giant.End.
		Cam.target = Ramirez.transform;
		
		//Start Giant lowering
		StartCoroutine(Giant.End());
		
		// Nine seconds is timed to match the giant's lowering before the crush.
		yield return new WaitForSeconds(9);
		
		//Crush!
		CrushSound.Play();
		// The explosion uses RamirezAnim rather than the destroyed ship's transform, which is gone
		// after Destroy.
		Destroy(Ramirez);
		Instantiate(RamirezExplode, RamirezAnim.position, RamirezAnim.rotation);
		
		yield return new WaitForSeconds(8);
		
		//Regain control
		Joystick.enabled = true;
		// Releases the ship from animation only after the crush sequence ends.
		PlayerShip.Animate = false;
		
		yield return new WaitForSeconds(4);
		StartCoroutine(Music.PlayBackground());
		
		//Enable Quest Complete trigger
		QuestCompTrigger.enabled = true;
		
		//Wait for Quest complete trigger
		while(QuestCompTrigger.enter == false)
		{
			yield return null;
		}
		
		//Disable Joystick and play victory music 
		Joystick.Disable();
		Music.QuestComplete();
		
		//Show Quest Complete Message
		QuestCompMsg.Open();
		
		//Wait for Okay
		while(QuestCompMsg.Okay == false )
		{
			yield return null;
		}
		
		//Enable Joystick
		Joystick.enabled = true;
		
		yield return new WaitForSeconds(1);
		
		//Quest Complete Code
		Icon.Bronze();//Quest Icon Bronze
		// Saved before the next quest is spawned so progress persists even if the next quest fails
		// to start.
		PlayerPrefs.SetString("Quest10", "Comp1");//Update Key
		PlayerPrefs.SetString("Quest11", "Active");//Activate Next Quest
		PlayerPrefs.SetInt("Coins", Store.Coins);//Save Coins
		PlayerPrefs.Save();//Save
		Instantiate(NextQuest, Vector3.zero, Quaternion.identity);
		// Destroying this object also stops this coroutine, so nothing may follow this line.
		Destroy(gameObject);//Destroy Dummy Quest Object
	}
}
