/*
 * Runs an enemy frigate on every physics step. It patrols four waypoints when the player is absent
 * or over 30 units away, and chases, circles and fires within that range. Once Health is zero or
 * below it sinks and leaves a Drop object. Goto adds a travel mode: while it runs, Going makes
 * FixedUpdate skip both patrol and attack, but the death check still applies. Overlapping
 * AttackPlayer coroutines share the reloading flag, and Dying keeps Die from starting twice.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class EnemyShipFrigate : MonoBehaviour
{
	public GameObject player;

	public Transform Waypoint1;

	public Transform Waypoint2;

	public Transform Waypoint3;

	public Transform Waypoint4;

	/// <summary>
	/// Only 1 to 4 pick a waypoint; reaching the fourth sets it back to 1.
	/// </summary>
	public int currentWaypoint;

	public GameObject Ship;

	public Rigidbody CannonBall;

	public Transform SideCannon1;

	public Transform SideCannon2;

	public Transform SideCannon3;

	public Transform SideCannon4;

	public Transform SideCannon5;

	public Transform SideCannon6;

	public Transform FrontCannonA;

	public Transform FrontCannonB;

	/// <summary>
	/// Shared by every running AttackPlayer coroutine and held true for one second after a volley.
	/// </summary>
	public bool reloading;

	/// <summary>
	/// True only while Goto's loop runs; FixedUpdate then leaves all steering to Goto.
	/// </summary>
	public bool Going;

	/// <summary>
	/// Goto ends once the frigate is within 3 units of this.
	/// </summary>
	public Transform GoLocation;

	public ParticleEmitter Wake;

	public bool Dying;

	public int Health;

	public GameObject Drop;

	public virtual void FixedUpdate()
	{
		if (player == null)
		{
			player = GameObject.FindWithTag("Player");
		}
		// Without a player this stays 0, so the null test below, not the distance, sends the
		// frigate back to patrol.
		float playerDist = 0.0f;
		if (Health > 0)
		{
			if (player != null)
			{
				playerDist = Vector3.Distance(transform.position, player.transform.position);
			}
			// The death branch sits outside this test, so a frigate can start sinking while Going.
			if (!Going)
			{
				// At exactly 30 units neither branch runs that step.
				if ((playerDist > 30) || (player == null))
				{
					FollowWaypoints();
				}
				else if (!(playerDist >= 30))
				{
					// A fresh coroutine each step in range; those that fire stay alive through
					// their one-second wait.
					StartCoroutine(AttackPlayer());
				}
			}
		}
		else if (!Dying)
		{
			StartCoroutine(Die());
		}
	}

	public virtual IEnumerator Die()
	{
		Dying = true;
		// 60 steps at 0.04 (2.4 units), then the wake stops and the Drop appears, then 50 more
		// steps sink another 2.0 units, 110 steps before removal.
		float Sink = 0;
		while (Sink < 60)
		{
			Ship.transform.position = new Vector3(Ship.transform.position.x, Ship.transform.position.y - 0.04f, Ship.transform.position.z);
			Ship.transform.rotation = new Quaternion(Ship.transform.rotation.x + 0.004f, Ship.transform.rotation.y, Ship.transform.rotation.z, Ship.transform.rotation.w);
			Ship.transform.rotation = new Quaternion(Ship.transform.rotation.x, Ship.transform.rotation.y + 0.004f, Ship.transform.rotation.z, Ship.transform.rotation.w);
			Sink += 1;
			yield return new WaitForFixedUpdate();
		}
		Wake.emit = false;
		Instantiate(Drop, transform.position, transform.rotation);
		while (Sink < 110)
		{
			Ship.transform.position = new Vector3(Ship.transform.position.x, Ship.transform.position.y - 0.04f, Ship.transform.position.z);
			Ship.transform.rotation = new Quaternion(Ship.transform.rotation.x + 0.004f, Ship.transform.rotation.y, Ship.transform.rotation.z, Ship.transform.rotation.w);
			Ship.transform.rotation = new Quaternion(Ship.transform.rotation.x, Ship.transform.rotation.y + 0.004f, Ship.transform.rotation.z, Ship.transform.rotation.w);
			Sink += 1;
			yield return new WaitForFixedUpdate();
		}
		Destroy(gameObject);
	}

	public virtual void FollowWaypoints()
	{
		Quaternion targetRotation = new Quaternion();
		// Blocks fall through without else, so reaching waypoints 1 to 3 aims at the next one in
		// the same step; reaching 4 still aims at 4 until the next call.
		if (currentWaypoint == 1)
		{
			targetRotation = Quaternion.LookRotation(Waypoint1.position - transform.position);
			if (Vector3.Distance(transform.position, Waypoint1.position) < 5)
			{
				currentWaypoint = 2;
			}
		}
		if (currentWaypoint == 2)
		{
			targetRotation = Quaternion.LookRotation(Waypoint2.position - transform.position);
			if (Vector3.Distance(transform.position, Waypoint2.position) < 5)
			{
				currentWaypoint = 3;
			}
		}
		if (currentWaypoint == 3)
		{
			targetRotation = Quaternion.LookRotation(Waypoint3.position - transform.position);
			if (Vector3.Distance(transform.position, Waypoint3.position) < 5)
			{
				currentWaypoint = 4;
			}
		}
		if (currentWaypoint == 4)
		{
			targetRotation = Quaternion.LookRotation(Waypoint4.position - transform.position);
			if (Vector3.Distance(transform.position, Waypoint4.position) < 5)
			{
				currentWaypoint = 1;
			}
		}
		// Turns a Time.deltaTime fraction of the remaining angle, 2% a step at 0.02 s.
		transform.rotation = Quaternion.Slerp(transform.rotation, targetRotation, Time.deltaTime);
		rigidbody.AddRelativeForce(Vector3.forward * 3);
	}

	public virtual IEnumerator AttackPlayer()
	{
		// Only started by FixedUpdate with a player found within 30 units, so player is non-null.
		float playerDist = Vector3.Distance(transform.position, player.transform.position);
		// Over 10 units it closes in and under 10 it circles; at exactly 10 only the cannon checks
		// run.
		if (!(playerDist <= 10))
		{
			Quaternion targetRotation = Quaternion.LookRotation(player.transform.position - transform.position);
			transform.rotation = Quaternion.Lerp(transform.rotation, targetRotation, Time.deltaTime);
			rigidbody.AddRelativeForce(Vector3.forward * 3);
		}
		if (!(playerDist >= 10))
		{
			// Nudges the heading toward 20 degrees further round, so the frigate circles the
			// player when within 10 units.
			float strafeRotation = transform.eulerAngles.y + 20;
			Vector3 strafe = transform.eulerAngles;
			// With t = 0.02 the SmoothStep weight is about 0.00118, so the heading shifts roughly
			// 0.024 degrees a step.
			strafe.y = Mathf.SmoothStep(transform.eulerAngles.y, strafeRotation, Time.deltaTime);
			transform.eulerAngles = strafe;
			rigidbody.AddRelativeForce(Vector3.forward * 3);
		}
		RaycastHit hit = new RaycastHit();
		Debug.DrawRay(transform.position, transform.forward * 11, Color.green);
		// Fires only when the nearest hit within 14 units is tagged Player and no volley is
		// pending.
		if (Physics.Raycast(transform.position, transform.forward, out hit, 14) && (hit.collider.gameObject.tag == "Player") && !reloading)
		{
			audio.Play();
			// Balls spawn one unit along each cannon's forward axis, with the cannon's rotation.
			Instantiate(CannonBall, FrontCannonA.position + FrontCannonA.forward, FrontCannonA.rotation);
			Instantiate(CannonBall, FrontCannonB.position + FrontCannonB.forward, FrontCannonB.rotation);
			reloading = true;
			// The later side checks run after this wait, from the frigate's position at that time.
			yield return new WaitForSeconds(1);
			reloading = false;
		}
		Debug.DrawRay(transform.position, transform.right * 11, Color.green);
		if (Physics.Raycast(transform.position, transform.right, out hit, 14) && (hit.collider.gameObject.tag == "Player") && !reloading)
		{
			audio.Play();
			// The right side fires cannons 5, 4 and 6; the left side below fires 1 to 3.
			Instantiate(CannonBall, SideCannon5.position + SideCannon5.forward, SideCannon5.rotation);
			Instantiate(CannonBall, SideCannon4.position + SideCannon4.forward, SideCannon4.rotation);
			Instantiate(CannonBall, SideCannon6.position + SideCannon6.forward, SideCannon6.rotation);
			reloading = true;
			yield return new WaitForSeconds(1);
			reloading = false;
		}
		Debug.DrawRay(transform.position, -transform.right * 11, Color.green);
		if (Physics.Raycast(transform.position, -transform.right, out hit, 14) && (hit.collider.gameObject.tag == "Player") && !reloading)
		{
			audio.Play();
			Instantiate(CannonBall, SideCannon1.position + SideCannon1.forward, SideCannon1.rotation);
			Instantiate(CannonBall, SideCannon2.position + SideCannon2.forward, SideCannon2.rotation);
			Instantiate(CannonBall, SideCannon3.position + SideCannon3.forward, SideCannon3.rotation);
			reloading = true;
			yield return new WaitForSeconds(1);
			reloading = false;
		}
	}

	public virtual IEnumerator Goto()
	{
		Going = true;
		// Rechecked each fixed step; if GoLocation is already within 3 units the loop never runs
		// and Going clears at once.
		while (Vector3.Distance(transform.position, GoLocation.position) > 3)
		{
			// Starts the sound again whenever it has finished, for the whole trip.
			if (!audio.isPlaying) audio.Play();
			Quaternion targetRotation = Quaternion.LookRotation(GoLocation.position - transform.position);
			transform.rotation = Quaternion.Slerp(transform.rotation, targetRotation, Time.deltaTime);
			// A stronger push than patrol or attack (5 against 3), with the same
			// deltaTime-fraction turning.
			rigidbody.AddRelativeForce(Vector3.forward * 5);
			yield return new WaitForFixedUpdate();
		}
		Going = false;
	}

	public virtual void OnBecameVisible()
	{
		// While hidden, FixedUpdate does not run, so patrol, attack and the death check pause,
		// though coroutines already running, including Goto, continue.
		enabled = true;
	}

	public virtual void OnBecameInvisible()
	{
		enabled = false;
	}

	public EnemyShipFrigate() {}

	public virtual void Main() {}

}
