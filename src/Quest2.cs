using System;
using System.Collections;
using UnityEngine;

/// <summary>
/// Single coroutine drives the whole mission; Unity runs an IEnumerator Start as a coroutine, so
/// each step waits on the previous one and nothing here is re-entered.
/// </summary>
[Serializable]
public class Quest2 : MonoBehaviour
{
	public FloatingJoystick Joystick;
	public ShipCamera Cam;
	public MiniMap Map;
	public Gate SanPedroGate;
	public MusicMan Music;
	public Shop Store;
	public ShopTrigger ShopMarker;
	public ShopIconDisable ShopIcon;
	public AreaTrigger GateTrigger;
	public QuestTrigger SanPedroTrigger;
	public QuestTrigger CargoTrigger;
	public QuestTrigger QuestCompTrigger;
	public QuestMessage QuestMsg;
	public QuestMessage CargoMsg;
	public QuestMessage RewardMsg;
	public Message MapMsg1;
	public Message ShopMsg;
	public Animation ThanksSpeech;
	public Animation HandoverSpeech;
	public Animation SuppliesSpeech;
	public Animation ReturnSpeech;
	public Transform SanPedro;
	public Transform Cargoship;
	public Transform Enemyship;
	public Transform ShopPos;
	public EnemyShipFrigate Enemy1;
	public EnemyShipScout Enemy2;
	public GameObject Quest3;

    // Co-routines for quest mission area
    public IEnumerator Start()
    {
        // Grab UI elements and camera for instructions
        Joystick = (FloatingJoystick)GameObject.Find("Joystick").GetComponent(typeof(FloatingJoystick));
        Cam = (ShipCamera)GameObject.Find("CameraPivot").GetComponent(typeof(ShipCamera));
        Map = (MiniMap)GameObject.Find("Map").GetComponent(typeof(MiniMap));

		// Grab seagate and music
		SanPedroGate = (Gate)GameObject.Find("SanPedroGate").GetComponent(typeof(Gate));
		Music = (MusicMan)GameObject.Find("Music").GetComponent(typeof(MusicMan));
		
		// Grab shopkeeper and mapmarker
		Store = (Shop)GameObject.Find("Shop").GetComponent(typeof(Shop));
		ShopMarker = (ShopTrigger)GameObject.Find("ShopTrigger").GetComponent(typeof(ShopTrigger));
		ShopIcon = (ShopIconDisable)GameObject.Find("ShopIcon").GetComponent(typeof(ShopIconDisable));
		
		// Keep returning until quest 2 starts
		while (PlayerPrefs.GetString("Quest2") != "Active")
		{
			// Polls PlayerPrefs once per frame, so the object can sit in the scene from launch and
			// only proceeds once an earlier step saves "Active" for Quest2.
			yield return null;
		}

		// Close gate
		StartCoroutine(SanPedroGate.Close());

		// Enable first trigger to start quest
		SanPedroTrigger.enabled = true;

		// Position map marker to first quest target
		Map.Objective = new Vector3(106,11,-61);
		
		// Keep returning until gate area is entered
		while (!GateTrigger.enter)
		{
			yield return null;
		}

		// Open the Gate
		StartCoroutine(SanPedroGate.Open());
 
 		// Keep returning until quest area is entered
		while (!SanPedroTrigger.enter)
		{
			yield return null;
		}

		// Disable Input and show cutscene
		Joystick.Disable();
		// The joystick is disabled during cutscenes and re-enabled by setting enabled directly, so
		// every Disable here is paired with a later enabled = true.
		Cam.target = SanPedro;
		yield return new WaitForSeconds(1f);
		ThanksSpeech.Play("SpeechBubble");
		yield return new WaitForSeconds(4f);
		
		// Show quest message and wait
		QuestMsg.Open();
		while (!QuestMsg.Okay)
		{
			yield return null;
		}

		// Return camera to player
		Cam.target = (Transform)GameObject.FindWithTag ("Player").GetComponent (typeof(Transform));
		Joystick.enabled = true;
		
		// Update map marker
		Map.Objective = new Vector3(-22,11,71);

		// Keep returning until player has left the gate area
		while (!GateTrigger.exit)
		{
			yield return null;
		}
				
		// Disable Input and show map message
		Joystick.Disable();
		MapMsg1.Open();
		
		// Keep returning until message is closed
		while (!MapMsg1.Okay)
		{
			yield return null;
		}
		
		// Enable input and trigger
		Joystick.enabled = true;
		CargoTrigger.enabled = true;
		
		// Keep returning until player has entered the cargo ship area
		while (!CargoTrigger.enter)
		{
			yield return null;
		}

		// Disable Input and show cutscene
		Joystick.Disable();
		Cam.target = Cargoship;
		yield return new WaitForSeconds(1f);
		CargoMsg.Open();
		
		// Keep returning until player has closed messages
		while (!CargoMsg.Okay)
		{
			yield return null;
		}
		
		// Change camera back to cargo and play encounter cutscene as scripted by the animation
		Cam.target = Cargoship;
		Joystick.Disable();
		// Plays an animation clip on this object's own Animation component; the following 4 second
		// wait is the time given for the scripted encounter before the camera cuts away.
		animation.Play ("Encounter");
		yield return new WaitForSeconds(4f);

		// Change to Encounter music and for lead-in to battle sequence
		StartCoroutine(Music.PlayEncounter());
		Cam.target = Enemyship;
		yield return new WaitForSeconds(1f);
		HandoverSpeech.Play("SpeechBubble");
		yield return new WaitForSeconds(4f);
		
		//Then resume player control and change back to Battle music
		Cam.target = Cargoship;
		SuppliesSpeech.Play("SpeechBubble");
		yield return new WaitForSeconds(2f);
		Cam.target = (Transform)GameObject.FindWithTag ("Player").GetComponent (typeof(Transform));
		Joystick.enabled = true;
		StartCoroutine(Music.PlayBattle());
		
		// Keep returning until player destroys enemy ships
		while (Enemy1.Health > 0 || Enemy2.Health > 0)
		{
			yield return null;
		}

		// Wait, then return to background music
		yield return new WaitForSeconds(4f);
		StartCoroutine(Music.PlayBackground());
		
		// Play epilogue cutscene and disable player input
		Joystick.Disable();
		Cam.target = Cargoship;
		yield return new WaitForSeconds(1f);
		ReturnSpeech.Play("SpeechBubble");
		yield return new WaitForSeconds(3f);
		animation.Play("Return");

		// Return camera to player
		Cam.target = (Transform)GameObject.FindWithTag ("Player").GetComponent (typeof(Transform));
		Joystick.enabled = true;
		
		// Update map marker
		Map.Objective = new Vector3(106,11,-61);
		
		// Enable last trigger to complete quest
		QuestCompTrigger.enabled = true;

		// Keep returning until quest area is entered
		while (!QuestCompTrigger.enter)
		{
			yield return null;
		}

		// Disable input and shuffle in victory fanfare
		Joystick.Disable();
		Music.QuestComplete();

		// Show reward message and wait
		RewardMsg.Open();
		while (!RewardMsg.Okay)
		{
			yield return null;
		}

		// Grant reward and return control
		Store.Coins += 200;
		Joystick.enabled = true;
		
		// Pause then pan camera to the shop
		yield return new WaitForSeconds(1f);
		Cam.target = ShopPos;
		yield return new WaitForSeconds(0.5f);
		
		// Open map marker at shop and wait
		StartCoroutine(ShopMarker.Open());
		yield return new WaitForSeconds(0.5f);

		// Show returning messge and wait
		ShopMsg.Open();
		while (!ShopMsg.Okay)
		{
			yield return null;
		}

		// Enable shop icon and return camera control to player
		ShopIcon.Enable();
		Cam.target = (Transform)GameObject.FindWithTag ("Player").GetComponent (typeof(Transform));
		
		// Update playerprefs
		PlayerPrefs.SetString("Quest2","Comp");
		PlayerPrefs.SetString("Quest3","Active");
		PlayerPrefs.SetInt("Coins",Store.Coins);
		PlayerPrefs.Save();
		
		// Create quest 3 and destroy this object
		Instantiate(Quest3, Vector3.zero, Quaternion.identity);
		Destroy(gameObject);
	}
}
