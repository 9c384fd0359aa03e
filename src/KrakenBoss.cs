/*
 * Runs a three-phase boss encounter as one coroutine. Fight plays an intro with camera and music
 * cues, waits for the player to accept a quest message, then repeats tentacle attack patterns
 * aimed relative to the player's position and facing. Each phase ends with a roar, a camera pan to
 * the kraken and a window of up to 240 frames in which a hit on KrakenCol advances Phase;
 * otherwise the same phase repeats. After the third hit the kraken dies, Defeat is set and
 * background music resumes.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

[System.Serializable]
public class KrakenBoss : MonoBehaviour 
{
	public	Kraken		Kraken;
	public	Tenticle	Tenticle1, Tenticle2, Tenticle3, Tenticle4;
	public	Transform	Player;
	public	Transform	KrakenPos;
	public	FloatingJoystick	Joystick;
	public 	ShipCamera	Cam;
	public	QuestMessage	QuestMsg;
	public	KrakenCollision	KrakenCol;
	public	int			Health = 3;
	/// <summary>
	/// Set true only at the very end of Fight, four seconds after the death starts.
	/// </summary>
	public	bool 		Defeat = false;
	public	MusicMan	Music;
	/// <summary>
	/// Fight compares this against literal strings, so any value other than the next expected one
	/// drops through the remaining loops to the death sequence.
	/// </summary>
	public	string		Phase;
	public	Transform	CamAnim;
	
	public virtual void  Start ()
	{
		// These lookups go by object name; GameObject.Find returns null for a missing name, so the
		// GetComponent call would then throw.
		Joystick = (FloatingJoystick)GameObject.Find("Joystick").GetComponent(typeof(FloatingJoystick));
		Cam = (ShipCamera)GameObject.Find("CameraPivot").GetComponent(typeof(ShipCamera));
		Music = (MusicMan)GameObject.Find("Music").GetComponent(typeof(MusicMan));
	}

	public virtual void  Update ()
	{
		// Retried every frame until a tagged object exists; Fight reads Player.position in every
		// attack, so it needs a value by then.
		if (Player == null && GameObject.FindWithTag("Player") != null)
			Player = GameObject.FindWithTag("Player").transform;
	}

	public virtual IEnumerator  Fight ()
	{
		StartCoroutine(Music.PlayEncounter());
		Joystick.Disable();
		Cam.target = CamAnim;
		StartCoroutine(Kraken.Encounter());
		yield return new WaitForSeconds(3);
		audio.Play();
		
		yield return new WaitForSeconds(4);
		Cam.target = Player;
		yield return new WaitForSeconds(1);
		QuestMsg.Open();
		
		//quest message appears
		while(!QuestMsg.Okay)
			yield return null;
	
		Joystick.enabled = true;
		yield return new WaitForSeconds(1);
		StartCoroutine(Music.PlayBattle());
		Phase = "Attack1";
		while (Phase == "Attack1")
		{
			// Targets use the player's position at the moment of each call: the offset vector is
			// fixed in world space, while the forward term follows the heading. For a player at
			// the origin facing +z, this aims at (-6,0,-2)+(0,0,5) = (-6,0,3).
			StartCoroutine(Tenticle1.Attack(Player.position + new Vector3(-6, 0, -2) + (Player.forward*5)));
			yield return new WaitForSeconds(.5f);
			StartCoroutine(Tenticle2.Attack(Player.position + new Vector3(2, 0, 4) + (Player.forward*5)));
			yield return new WaitForSeconds(2);
			StartCoroutine(Tenticle3.Attack(Player.position + new Vector3(-6, 0, -2) + (Player.forward*16)));
			yield return new WaitForSeconds(.5f);
			StartCoroutine(Tenticle4.Attack(Player.position + new Vector3(2, 0, 4) + (Player.forward*16)));
			yield return new WaitForSeconds(3);
			StartCoroutine(Kraken.Roar());
			yield return new WaitForSeconds(1);
			Cam.target = KrakenPos;
			yield return new WaitForSeconds(3);
			Cam.target = Player;
			
			int Wait = 0;
			// The window is counted in frames, so its length in seconds depends on frame rate,
			// about 4 seconds at 60 fps.
			while (!KrakenCol.hit && Wait < 240)//if he isn't hit within 240 frames, his turn is over
			{
				Wait ++;
				yield return null;
			}
			
			if (KrakenCol.hit)
			{
				audio.Play();
				Phase = "Attack2";
				// Cleared so the same hit is not counted again in the next phase's wait.
				KrakenCol.hit = false;
			}
				
			// Dives whether or not he was hit; the while condition then either repeats this
			// pattern or moves on to the next phase.
			StartCoroutine(Kraken.Dive());
			yield return new WaitForSeconds(2);
		}
		
		while (Phase == "Attack2")
		{
			StartCoroutine(Tenticle1.Attack(Player.position + new Vector3(6, 0, 2) + (Player.forward*16)));
			yield return new WaitForSeconds(.5f);
			StartCoroutine(Tenticle2.Attack(Player.position + new Vector3(-2, 0, -4) + (Player.forward*20)));
			yield return new WaitForSeconds(2);
			StartCoroutine(Tenticle3.Attack(Player.position + new Vector3(6, 0, 2) + (Player.forward*16)));
			yield return new WaitForSeconds(.5f);
			StartCoroutine(Tenticle4.Attack(Player.position + new Vector3(-8, 0, -2) + (Player.forward*20)));
			yield return new WaitForSeconds(3);
			StartCoroutine(Tenticle1.Attack(Player.position + new Vector3(6, 0, 2) + (Player.forward*16)));
			yield return new WaitForSeconds(.5f);
			StartCoroutine(Tenticle2.Attack(Player.position + new Vector3(-2, 0, -4) + (Player.forward*20)));
			yield return new WaitForSeconds(3);
			StartCoroutine(Kraken.Roar());
			yield return new WaitForSeconds(1);
			Cam.target = KrakenPos;
			yield return new WaitForSeconds(4);
			Cam.target = Player;
			int Wait2 = 0;
			while (!KrakenCol.hit && Wait2 < 240)//if he isn't hit within 240 frames, his turn is over
			{
				Wait2 ++;
				yield return null;
			}
			
			if (KrakenCol.hit)
			{
				audio.Play();
				Phase = "Attack3";
				KrakenCol.hit = false;
			}
			
			StartCoroutine(Kraken.Dive());
			yield return new WaitForSeconds(2);
		}
		
		while (Phase == "Attack3")
		{
			// This attack has no forward term, so it lands beside the player's current spot rather
			// than ahead of it.
			StartCoroutine(Tenticle1.Attack(Player.position + new Vector3(3, 0, 2)));
			yield return new WaitForSeconds(.5f);
			StartCoroutine(Tenticle2.Attack(Player.position + new Vector3(1, 0, 4) + (Player.forward*20)));
			yield return new WaitForSeconds(.5f);
			StartCoroutine(Tenticle3.Attack(Player.position + new Vector3(-3, 0, 2) + (Player.forward*20)));
			yield return new WaitForSeconds(4);
			StartCoroutine(Tenticle4.Attack(Player.position + new Vector3(1, 0, 4) + (Player.forward*16)));
			yield return new WaitForSeconds(.5f);
			StartCoroutine(Tenticle1.Attack(Player.position + new Vector3(-3, 0, 2) + (Player.forward*20)));
			yield return new WaitForSeconds(.5f);
			StartCoroutine(Tenticle2.Attack(Player.position + new Vector3(1, 0, 4) + (Player.forward*16)));
			yield return new WaitForSeconds(4);
			StartCoroutine(Tenticle3.Attack(Player.position + new Vector3(-3, 0, 2) + (Player.forward*20)));
			yield return new WaitForSeconds(.5f);
			StartCoroutine(Tenticle4.Attack(Player.position + new Vector3(1, 0, 4) + (Player.forward*16)));
			yield return new WaitForSeconds(.5f);
			StartCoroutine(Tenticle1.Attack(Player.position + new Vector3(3, 0, 2)));
			yield return new WaitForSeconds(3);
			StartCoroutine(Kraken.Roar());
			yield return new WaitForSeconds(1);
			Cam.target = KrakenPos;
			yield return new WaitForSeconds(3);
			Cam.target = Player;
			int Wait3 = 0;
			while (!KrakenCol.hit && Wait3 < 240)//if he isn't hit within 240 frames, his turn is over
			{
				Wait3 ++;
				yield return null;
			}
			
			if (KrakenCol.hit)
			{
				audio.Play();
				Phase = "Die";
				KrakenCol.hit = false;
			}
			else
			{
				// Only a miss dives here; a hit goes straight to the death sequence below.
				StartCoroutine(Kraken.Dive());
				yield return new WaitForSeconds(2);
			}
		}
		
		// Reached once Phase has left all three attack loops.
		Cam.target = CamAnim;
		Kraken.Die();
		audio.Play();
		yield return new WaitForSeconds(4);
		
		Defeat = true;
		StartCoroutine(Music.PlayBackground());
	}

	public virtual void  Main ()
	{
	}
}
