/*
 * Runs a three-round boss fight whose script is the Fight coroutine. Start waits a frame and then
 * finds the scene's camera, joystick, camera pivot and music objects by name. Update finds the
 * player by tag when needed and, while Looking is set, turns the creature to face the player. In
 * each round Fight starts the Attack fireball loop through Phase and waits for Col.hit. The first
 * two hits lead to a damaging roar, a dive and a resurfacing. The third hit plays the death,
 * restores the camera and music, and sets Defeat.
 */
using System;
using UnityEngine;
using System.Collections;

[Serializable]
public class Leviathan : MonoBehaviour
{
	public Transform Player;
	public ShipControl PlayerShip;
	public Animation CameraShake;
	public FloatingJoystick Joystick;
	public ShipCamera Cam;
	public MusicMan Music;
	
	public ParticleEmitter SurfaceSplash;
	public ParticleSystem FireBreath;
	
	public HullCollision Col;
	public GameObject FireBall;
	public GameObject Explosion;
	
	public Transform Mouth;
	
	public bool Defeat;
	public string Phase;
	public bool Looking;
	
	public IEnumerator Start()
	{
		// Yields one frame before the name lookups, so they run a frame after this object starts.
		yield return null;
		CameraShake = GameObject.Find("Camera").GetComponent<Animation>();
		Joystick = GameObject.Find("Joystick").GetComponent<FloatingJoystick>();
		Cam = GameObject.Find("CameraPivot").GetComponent<ShipCamera>();
		Music = GameObject.Find("Music").GetComponent<MusicMan>();
	}
		
	public void Update()
	{
		// Player and PlayerShip both come from the object tagged Player, fetched on any Update
		// where Player is unset.
		if (Player == null)
		{
			Player = GameObject.FindWithTag("Player").transform;
			PlayerShip = GameObject.FindWithTag("Player").GetComponent<ShipControl>();
		}
		if (Looking)
		{
			Quaternion Look = Quaternion.LookRotation(Player.position - transform.position);
			Quaternion Resetpos = Quaternion.LookRotation(new Vector3(-28, 2.1f, 465) - transform.position);
			// The creature follows the player only while that direction is within 50 degrees of
			// the direction toward the fixed point; otherwise it keeps its last rotation.
			if (!(Quaternion.Angle(Look, Resetpos) > 50))
				transform.rotation = Look;
		}
	}
				
	public IEnumerator Fight()
	{
		StartCoroutine(Music.PlayBattle());
		Cam.target = transform;
		SurfaceSplash.emit = true;
		yield return new WaitForSeconds(2);
		animation.Play("Surface");
		yield return new WaitForSeconds(animation["Surface"].length);
		animation.Play("Roar");
		audio.Play();
		FireBreath.enableEmission = true;
		yield return new WaitForSeconds(animation["Roar"].length);
		FireBreath.enableEmission = false;
		animation.Play("Idle");
		Cam.target = Player;
		yield return new WaitForSeconds(1);
		Phase = "Attack";
		Looking = true;
		StartCoroutine(Attack());
		// Attack keeps firing while this waits; setting Phase to "Roar" next ends Attack's loop at
		// its next check.
		while (!Col.hit)
			yield return null;
		Phase = "Roar";
		animation.Play("Hit");
		yield return new WaitForSeconds(animation["Hit"].length);
		animation.Play("Roar");
		audio.Play();
		FireBreath.enableEmission = true;
		// Range is checked three times: at the roar's start, at its midpoint and at its end. Each
		// check inside 15 units costs 10 health, so one roar deals up to 30.
		float playerDist = Vector3.Distance(transform.position, Player.position);
		if (playerDist < 15)
			PlayerShip.Health -= 10;
		yield return new WaitForSeconds(animation["Roar"].length / 2);
		playerDist = Vector3.Distance(transform.position, Player.position);
		if (playerDist < 15)
			PlayerShip.Health -= 10;
		yield return new WaitForSeconds(animation["Roar"].length / 2);
		playerDist = Vector3.Distance(transform.position, Player.position);
		if (playerDist < 15)
			PlayerShip.Health -= 10;
		FireBreath.enableEmission = false;
		Looking = false;
		animation.Play("Dive");
		yield return new WaitForSeconds(animation["Dive"].length);
		animation.CrossFade("Swim", 1);
		// 80 fixed steps of 0.5 units move the creature 40 units along its own forward axis while
		// it is not tracking.
		for (int Move = 0; Move < 80; Move++)
		{
			transform.Translate(Vector3.forward * 0.5f);
			yield return new WaitForFixedUpdate();
		}
		yield return new WaitForSeconds(1);
		// Faces the fixed point before Looking resumes; if the player is outside Update's
		// 50-degree cone, this facing stays.
		transform.rotation = Quaternion.LookRotation(new Vector3(-28, 2.1f, 465) - transform.position);
		Looking = true;
		animation.Play("Surface");
		yield return new WaitForSeconds(animation["Surface"].length);
		Phase = "Attack";
		StartCoroutine(Attack());
		// The second round repeats the first: wait for a hit, roar with three range checks, dive
		// and resurface.
		while (!Col.hit)
			yield return null;
		Phase = "Roar";
		animation.Play("Hit");
		yield return new WaitForSeconds(animation["Hit"].length);
		animation.Play("Roar");
		audio.Play();
		FireBreath.enableEmission = true;
		playerDist = Vector3.Distance(transform.position, Player.position);
		if (playerDist < 15)
			PlayerShip.Health -= 10;
		yield return new WaitForSeconds(animation["Roar"].length / 2);
		playerDist = Vector3.Distance(transform.position, Player.position);
		if (playerDist < 15)
			PlayerShip.Health -= 10;
		yield return new WaitForSeconds(animation["Roar"].length / 2);
		playerDist = Vector3.Distance(transform.position, Player.position);
		if (playerDist < 15)
			PlayerShip.Health -= 10;
		FireBreath.enableEmission = false;
		Looking = false;
		animation.Play("Dive");
		yield return new WaitForSeconds(animation["Dive"].length);
		animation.CrossFade("Swim", 1);
		for (int Move = 0; Move < 80; Move++)
		{
			transform.Translate(Vector3.forward * 0.5f);
			yield return new WaitForFixedUpdate();
		}
		yield return new WaitForSeconds(1);
		transform.rotation = Quaternion.LookRotation(new Vector3(-28, 2.1f, 465) - transform.position);
		Looking = true;
		animation.Play("Surface");
		yield return new WaitForSeconds(animation["Surface"].length);
		Phase = "Attack";
		StartCoroutine(Attack());
		while (!Col.hit)
			yield return null;
		// The third hit ends the fight. Phase "Die" stops Attack's loop and skips its Idle step.
		Phase = "Die";
		Looking = false;
		Cam.target = transform;
		audio.Play();
		animation.Play("Die");
		yield return new WaitForSeconds(animation["Die"].length);
		SurfaceSplash.emit = false;
		// Defeat is set only after the death clip, the collider shutdown, a two-second pause and
		// the music switch.
		collider.enabled = false;
		yield return new WaitForSeconds(2);
		Cam.target = Player;
		StartCoroutine(Music.PlayBackground());
		Defeat = true;
	}
		
	/// <summary>
	/// Each cycle plays Attack and spawns a fireball halfway through, aimed 3 units above the
	/// player along the creature's up axis. It then finishes the clip and idles for twice the Idle
	/// length. Phase is tested only between cycles, so a cycle already running completes.
	/// </summary>
	public IEnumerator Attack()
	{
		while (Phase == "Attack")
		{
			animation.Play("Attack");
			yield return new WaitForSeconds(animation["Attack"].length / 2);
			Instantiate(FireBall, Mouth.position, Quaternion.LookRotation(Player.position + transform.up * 3 - Mouth.position));
			yield return new WaitForSeconds(animation["Attack"].length / 2);
			if (Phase != "Die")
			{
				animation.Play("Idle");
				yield return new WaitForSeconds(animation["Idle"].length * 2);
			}
		}
	}
	
	/// <summary>
	/// Each new contact with the player's ship spawns an explosion at the player and costs 10
	/// health.
	/// </summary>
	public void OnCollisionEnter(Collision theCollision)
	{
		if (theCollision.gameObject.tag == "Player")
		{
			Instantiate(Explosion, Player.position, Quaternion.identity);
			PlayerShip.Health -= 10;
		}
	}
}
