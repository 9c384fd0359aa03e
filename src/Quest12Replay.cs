/*
 * Runs a one-pass scripted quest as a single coroutine. Start finds scene objects, places the
 * player at a start point, then waits on trigger flags and the boss's health, alternating cutscene
 * steps (camera target, speech, animator triggers) with handing control back. MovePlayer is
 * started partway through to glide the player to a north or south point, while Update ends the
 * quest early if the player's health drops below 1. On completion it advances the saved "Quest12"
 * key, spawns NextQuest and destroys itself.
 */
using UnityEngine;
using System.Collections;

[System.Serializable]
public class Quest12Replay : MonoBehaviour
{
	public FloatingJoystick Joystick; 
	public ShipCamera Cam;
	public MiniMap Map;
	public MusicMan Music;
	public QuestIcon Icon;
	public QuestTrigger QuestTrigger;
	public QuestTrigger QuestCompTrigger;
	public AreaTrigger StartTrigger;
	public AreaTrigger Rockfall2Trigger;
	public AreaTrigger Rockfall3Trigger;
	public SpeechBubble VayneSpeech1;
	public SpeechBubble VayneSpeech2;
	public SpeechBubble PlayerSpeech1;
	public SpeechBubble PlayerSpeech2;
	public Animator Waterfall;
	public Animator Rockfall;
	public Animator Rockfall2;
	public Animator Rockfall3;
	public VayneBoss Vayne;
	public Transform VaynePos;
    public GameObject NextQuest;
	public Animation CamShake;
	public Transform PlayerPos;
	public Transform PlayerPosN;
	public Transform PlayerPosS;
	public Transform Pillar;
	public Transform ShootPos;
	public Collider Blocker;
	public Collider EndBlocker;
	public ParticleSystem FallingRocks;

	//Player

	public Transform Player;
	public ShipControl PlayerShip;
	
	/// <summary>
	/// Unity runs an IEnumerator Start as a coroutine, so each yield pauses until the next frame or
	/// until the wait ends. Several inspector fields are overwritten below with objects found by
	/// name or tag.
	/// </summary>
	public IEnumerator Start()
	{
		Joystick = (FloatingJoystick)GameObject.Find ("Joystick").GetComponent(typeof(FloatingJoystick));
		Cam = (ShipCamera)GameObject.Find("CameraPivot").GetComponent(typeof(ShipCamera));
		Map = (MiniMap)GameObject.Find("Map").GetComponent(typeof(MiniMap));
		Music = (MusicMan)GameObject.Find ("Music").GetComponent (typeof(MusicMan));
		Icon = (QuestIcon)GameObject.Find ("QuestIconCastle").GetComponent (typeof(QuestIcon));
		Waterfall = (Animator)GameObject.Find("WaterfallDoor").GetComponent(typeof(Animator));
		CamShake = (Animation)GameObject.Find("Camera").GetComponent(typeof(Animation));
		PlayerPos = (Transform)GameObject.FindWithTag("Player").GetComponent (typeof(Transform));
		StartCoroutine((GameObject.Find("GreyGate1").GetComponent(typeof(Gate)) as Gate).Open());
		StartCoroutine((GameObject.Find("GreyGate2").GetComponent(typeof(Gate)) as Gate).Open());

		//Player

		Player = (Transform)GameObject.FindWithTag("Player").GetComponent (typeof(Transform));
		PlayerShip = (ShipControl)GameObject.FindWithTag("Player").GetComponent(typeof(ShipControl));
		// Moves the player to a fixed start point before the minimap marker is set.
		Player.position = new Vector3(337, 2.1f, 393);

		//Minimap

		Map.ChallengeActive = true;
		Map.Challenge = new Vector3(355, 11, 434);

		// Polls the trigger's enter flag once per frame, and this loop does not reset it.
		while(!this.QuestTrigger.enter)
		{
			//Wait for quest start trigger

			yield return null;
		}

		//Disable player control

		this.Joystick.Disable();

		Cam.target = (Transform) GameObject.Find ("WaterfallDoor").GetComponent (typeof(Transform));

		yield return new WaitForSeconds(1);

		//Open Waterfall

		Waterfall.SetTrigger(Animator.StringToHash("Open"));

		// The music coroutine runs alongside this sequence and is not awaited.
		StartCoroutine(Music.PlayEncounter());

		yield return new WaitForSeconds(4);

		//Player Cam
		Cam.target = (Transform) GameObject.FindWithTag ("Player").GetComponent (typeof(Transform));

		//Give control back

		this.Joystick.enabled = true;

		Map.Challenge = new Vector3(424, 11, 515);

		// Later sections chain this pattern: each wait begins only after the previous step has
		// finished.
		while(!this.StartTrigger.enter)
		{

			yield return null;
		}

		//Close waterfall

		Waterfall.SetTrigger(Animator.StringToHash("Close"));

		//Block entrance

		Blocker.enabled = true;

		//Take back control

		this.Joystick.Disable ();

		//Vayne Cam 

		Cam.target = VaynePos;

		yield return new WaitForSeconds(1);

		//Vayne speech

		VayneSpeech1.Speak();

		yield return new WaitForSeconds(4);

		//Reset Camera

		Cam.target = (Transform) GameObject.FindWithTag ("Player").GetComponent (typeof(Transform));

		yield return new WaitForSeconds(1);

		//Player speech

		PlayerSpeech1.Target = (Transform) GameObject.FindWithTag ("Player").GetComponent (typeof(Transform));
		PlayerSpeech1.Speak();

		yield return new WaitForSeconds(4);

		//Give player control back

		this.Joystick.enabled = true;

		//start battle music

		StartCoroutine(Music.PlayBattle());

		Vayne.Hostile = true;

		// The wait ends once health is 5 or less, so the fight stops before zero: at 6 it keeps
		// waiting, at 5 the defeat scene starts.
		while(Vayne.Health > 5)
		{
			//Wait for vayne to be defeated

			yield return null;
		}

		//Disable player control

		this.Joystick.Disable();

		//Vayne Cam 

		Cam.target = VaynePos;

		yield return new WaitForSeconds(1);

		//Vayne speech

		VayneSpeech2.Speak();

		//Vayne moveto shoot pos

		StartCoroutine(Vayne.GoToShootPosition());

		yield return new WaitForSeconds(2);

		//Pillar cam 

		Cam.target = Pillar;

		//player move

		StartCoroutine(MovePlayer());

		// The rockfall waits until VaynePos is within 3 units of ShootPos, then a further 4
		// seconds.
		while(Vector3.Distance(VaynePos.position, ShootPos.position) > 3)
		{
			//Wait for vayne to be close enough

			yield return null;
		}

		yield return new WaitForSeconds(4);

		//Rockfall Trigger

		Rockfall.SetTrigger(Animator.StringToHash ("Play"));
		CamShake.Play();
		// Starts the falling-rock particles, which are set back to 0 once the quest completes.
		FallingRocks.emissionRate = 4;

		//Player Cam

		Cam.target = (Transform) GameObject.FindWithTag ("Player").GetComponent (typeof(Transform));

		yield return new WaitForSeconds(3);

		//Player speech

		PlayerSpeech2.Target = (Transform) GameObject.FindWithTag ("Player").GetComponent (typeof(Transform));
		PlayerSpeech2.Speak();

		yield return new WaitForSeconds(4);

		//Give player control back

		this.Joystick.enabled = true;

		// Swaps the blockers so the entrance opens and the far end is closed.
		Blocker.enabled = false;
		EndBlocker.enabled = true;

		// The completion trigger is enabled only now, after the cutscene.
		QuestCompTrigger.enabled = true;

		while(!this.Rockfall2Trigger.enter)
		{
			yield return null;
		}

		Rockfall2.SetTrigger(Animator.StringToHash ("Play"));

		// Rockfall3 is watched only after Rockfall2 has fired, so the two triggers must be entered
		// in that order.
		while(!this.Rockfall3Trigger.enter)
		{
			yield return null;
		}

		Rockfall3.SetTrigger(Animator.StringToHash ("Play"));

		while(!this.QuestCompTrigger.enter)
		{
			//Wait for quest to end

			yield return null;
		}

		//Stop camera shake
		CamShake.Stop ();
		FallingRocks.emissionRate = 0;

		//Minimap

		Map.ChallengeActive = false;

		// Comp1 becomes Comp2 with a silver icon, and Comp2 becomes Comp3 with a gold icon. Any
		// other stored value leaves both the key and the icon unchanged.
		if(PlayerPrefs.GetString("Quest12") == "Comp1")
		{
			PlayerPrefs.SetString("Quest12", "Comp2");

			Icon.Silver();
		}
		else if(PlayerPrefs.GetString("Quest12") == "Comp2")
		{
			PlayerPrefs.SetString("Quest12", "Comp3");

			Icon.Gold();
		}

		//Disable player control

		this.Joystick.Disable();

		//Start next quest

		Instantiate(NextQuest, Vector3.zero, Quaternion.identity);

		//Save Data

		PlayerPrefs.Save();

		//Time to read final battle script

		yield return new WaitForSeconds(1);

		//Destroy Quest Object

		Destroy(this.gameObject);
	}

	/// <summary>
	/// Picks a target by the player's z position, for example z 530 goes north and z 500 goes
	/// south.
	/// </summary>
	public IEnumerator MovePlayer()
	{
		PlayerPos = (Transform) GameObject.FindWithTag ("Player").GetComponent (typeof(Transform));

		if(PlayerPos.position.z > 520)
		{

			while(Vector3.Distance(PlayerPos.position, PlayerPosN.position) > 3)
			{
				// Lerp with Time.deltaTime covers a fraction of the remaining gap each frame,
				// about a sixtieth at 60 fps, so the motion slows as it nears the target. The loop
				// stops once the player is within 3 units.
				PlayerPos.position =  Vector3.Lerp (PlayerPos.position, PlayerPosN.position, Time.deltaTime);

				yield return null;
			}

		}
		else{

				while(Vector3.Distance(PlayerPos.position, PlayerPosS.position) > 3)
			{
				PlayerPos.position =  Vector3.Lerp (PlayerPos.position, PlayerPosS.position, Time.deltaTime);
				
				yield return null;
			}
		}
	}

	void Update()
	{
		// Checked every frame. Destroying this object also stops the Start and MovePlayer
		// coroutines it runs, and the minimap challenge marker is cleared first.
		if(PlayerShip.Health < 1)
		{
			Map.ChallengeActive = false;
			Destroy(this.gameObject);
		}
	}
}
