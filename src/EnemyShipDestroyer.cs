/*
 * Drives an enemy ship on every physics step. With no player within 30 units it loops through four
 * waypoints. Within that range it chases and circles the player, firing bow guns or broadsides.
 * Once Health is zero or less it sinks and leaves a Drop object behind. FixedUpdate starts a new
 * AttackPlayer coroutine on each step in range, so the shared reloading flag is what spaces
 * volleys across those overlapping runs, while Dying makes sure Die starts only once.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class EnemyShipDestroyer : MonoBehaviour
{
	public GameObject player;

	public Transform Waypoint1;

	public Transform Waypoint2;

	public Transform Waypoint3;

	public Transform Waypoint4;

	/// <summary>
	/// Index of the waypoint being steered to; only 1 to 4 select one, and reaching the fourth
	/// wraps back to 1.
	/// </summary>
	public int currentWaypoint;

	/// <summary>
	/// The object lowered and tilted while sinking; the Drop is placed at this component's own
	/// transform.
	/// </summary>
	public GameObject Ship;

	public Rigidbody CannonBall;

	public Transform SideCannon1;

	public Transform SideCannon2;

	public Transform SideCannon3;

	public Transform SideCannon4;

	public Transform SideCannon5;

	public Transform SideCannon6;

	public Transform SideCannon7;

	public Transform SideCannon8;

	public Transform FrontCannonA;

	public Transform FrontCannonB;

	/// <summary>
	/// Set for one second after any volley; every running AttackPlayer coroutine reads it, so none
	/// fires while another waits.
	/// </summary>
	public bool reloading;

	public bool Dying;

	public int Health;

	public GameObject Drop;

	public ParticleEmitter Wake;

	public virtual void FixedUpdate()
	{
		if (player == null)
		{
			// Looked up by tag on every step while missing, so a player that appears later is
			// picked up.
			player = GameObject.FindWithTag("Player");
		}
		// Stays 0 when there is no player, which is why the test below also checks for null
		// instead of trusting the distance.
		float playerDist = 0.0f;
		if (Health > 0)
		{
			if (player != null)
			{
				playerDist = Vector3.Distance(transform.position, player.transform.position);
			}
			// At exactly 30 units neither branch runs and the ship does nothing that step.
			if ((playerDist > 30) || (player == null))
			{
				FollowWaypoints();
			}
			else if (!(playerDist >= 30))
			{
				StartCoroutine(AttackPlayer());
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
		// Counts fixed steps: 80 at 0.02 down (1.6 units), then the wake stops and 70 more at 0.03
		// (2.1 units), 150 steps before the Drop appears.
		float Sink = 0;
		while (Sink < 80)
		{
			Ship.transform.position = new Vector3(Ship.transform.position.x, Ship.transform.position.y - 0.02f, Ship.transform.position.z);
			// Adds 0.004 to the raw x and y quaternion components each step for a slow roll and
			// turn.
			Ship.transform.rotation = new Quaternion(Ship.transform.rotation.x + 0.004f, Ship.transform.rotation.y, Ship.transform.rotation.z, Ship.transform.rotation.w);
			Ship.transform.rotation = new Quaternion(Ship.transform.rotation.x, Ship.transform.rotation.y + 0.004f, Ship.transform.rotation.z, Ship.transform.rotation.w);
			Sink += 1;
			yield return new WaitForFixedUpdate();
		}
		Wake.emit = false;
		while (Sink < 150)
		{
			Ship.transform.position = new Vector3(Ship.transform.position.x, Ship.transform.position.y - 0.03f, Ship.transform.position.z);
			Ship.transform.rotation = new Quaternion(Ship.transform.rotation.x + 0.004f, Ship.transform.rotation.y, Ship.transform.rotation.z, Ship.transform.rotation.w);
			Ship.transform.rotation = new Quaternion(Ship.transform.rotation.x, Ship.transform.rotation.y + 0.004f, Ship.transform.rotation.z, Ship.transform.rotation.w);
			Sink += 1;
			yield return new WaitForFixedUpdate();
		}
		Instantiate(Drop, transform.position, transform.rotation);
		Destroy(gameObject);
	}

	public virtual void FollowWaypoints()
	{
		Quaternion targetRotation = new Quaternion();
		// The blocks are not chained with else, so reaching waypoint 1, 2 or 3 lets the next block
		// aim at the following waypoint in the same step; reaching 4 sets 1 after that block has
		// passed, so this step still aims at waypoint 4.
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
		// Turns a Time.deltaTime fraction of the remaining angle; with 0.02 s steps that is 2% a
		// step, easing out as the heading lines up.
		transform.rotation = Quaternion.Slerp(transform.rotation, targetRotation, Time.deltaTime);
		rigidbody.AddRelativeForce(Vector3.forward * 3);
	}

	public virtual IEnumerator AttackPlayer()
	{
		// Player is non-null here, because FixedUpdate only starts this coroutine when a player
		// was found within 30 units.
		float playerDist = Vector3.Distance(transform.position, player.transform.position);
		// Beyond 10 units it closes in and under 10 it circles; at exactly 10 neither branch moves
		// it.
		if (!(playerDist <= 10))
		{
			Quaternion targetRotation = Quaternion.LookRotation(player.transform.position - transform.position);
			transform.rotation = Quaternion.Lerp(transform.rotation, targetRotation, Time.deltaTime);
			rigidbody.AddRelativeForce(Vector3.forward * 4);
		}
		if (!(playerDist >= 10))
		{
			// Aims 30 degrees past the heading; writing back the smoothed step nudges the heading
			// so the ship circles the player.
			float strafeRotation = transform.eulerAngles.y + 30;
			Vector3 strafe = transform.eulerAngles;
			// With t = 0.02, SmoothStep weights the target by 3t² − 2t³ ≈ 0.00118, so the heading
			// moves about 0.036 degrees a step.
			strafe.y = Mathf.SmoothStep(transform.eulerAngles.y, strafeRotation, Time.deltaTime);
			transform.eulerAngles = strafe;
			rigidbody.AddRelativeForce(Vector3.forward * 4);
		}
		RaycastHit hit = new RaycastHit();
		Debug.DrawRay(transform.position, transform.forward * 11, Color.green);
		// A volley needs the nearest hit within 14 units to be tagged Player and no volley
		// pending.
		if (Physics.Raycast(transform.position, transform.forward, out hit, 14) && (hit.collider.gameObject.tag == "Player") && !reloading)
		{
			audio.Play();
			// Each ball starts one unit along its cannon's forward axis, with the cannon's
			// rotation.
			Instantiate(CannonBall, FrontCannonA.position + FrontCannonA.forward, FrontCannonA.rotation);
			Instantiate(CannonBall, FrontCannonB.position + FrontCannonB.forward, FrontCannonB.rotation);
			reloading = true;
			// After the wait, the later side checks run from wherever the ship has moved to.
			yield return new WaitForSeconds(1);
			reloading = false;
		}
		Debug.DrawRay(transform.position, transform.right * 11, Color.green);
		// The right-side ray fires cannons 5 to 8; the left-side ray below fires 1 to 4.
		if (Physics.Raycast(transform.position, transform.right, out hit, 14) && (hit.collider.gameObject.tag == "Player") && !reloading)
		{
			audio.Play();
			Instantiate(CannonBall, SideCannon5.position + SideCannon5.forward, SideCannon5.rotation);
			Instantiate(CannonBall, SideCannon6.position + SideCannon6.forward, SideCannon6.rotation);
			Instantiate(CannonBall, SideCannon7.position + SideCannon7.forward, SideCannon7.rotation);
			Instantiate(CannonBall, SideCannon8.position + SideCannon8.forward, SideCannon8.rotation);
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
			Instantiate(CannonBall, SideCannon4.position + SideCannon4.forward, SideCannon4.rotation);
			reloading = true;
			yield return new WaitForSeconds(1);
			reloading = false;
		}
	}

	public virtual void OnBecameVisible()
	{
		// While hidden, FixedUpdate does not run, so the ship neither moves, attacks nor starts
		// sinking; coroutines already running carry on.
		enabled = true;
	}

	public virtual void OnBecameInvisible()
	{
		enabled = false;
	}

	public EnemyShipDestroyer() {}

	public virtual void Main() {}

}
