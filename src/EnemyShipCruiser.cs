/*
 * Drives a patrolling enemy ship that loops through four waypoints and fights the player once the
 * player is within 30 units. On each physics step FixedUpdate looks up the player by tag if
 * needed. It then calls FollowWaypoints or starts a new AttackPlayer coroutine, or starts Die once
 * Health is 0 or less. AttackPlayer steers, then casts forward, right and left rays up to 14
 * units. It fires the front pair or a five-gun broadside when a ray hits the player, and all gun
 * groups share one reloading flag. The script turns itself off while it is off screen.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Object = UnityEngine.Object;


[Serializable]
public class EnemyShipCruiser : MonoBehaviour
{
	public GameObject player;
	public Transform Waypoint1;
	public Transform Waypoint2;
	public Transform Waypoint3;
	public Transform Waypoint4;
	/// <summary>
	/// Index of the waypoint being steered toward, from 1 to 4. With any other value no branch in
	/// FollowWaypoints runs, and targetRotation keeps its default.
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
	public Transform SideCannon7;
	public Transform SideCannon8;
	public Transform SideCannon9;
	public Transform SideCannon10;
	public Transform FrontCannonA;
	public Transform FrontCannonB;
	/// <summary>
	/// All three gun groups share this flag, so one volley blocks every other for one second.
	/// </summary>
	public bool reloading;
	public bool Dying;
	public int Health;
	public GameObject Drop;
	public ParticleEmitter Wake;
	public EnemyShipCruiser()
	{
	}

	public virtual void FixedUpdate()
	{
		if (player == null)
		{
			player = GameObject.FindWithTag("Player");
		}
		// Stays 0 when no player is found, but that case goes straight to patrolling.
		float playerDist = default(float);
		if (Health > 0)
		{
			if (player != null)
			{
				playerDist = Vector3.Distance(transform.position, player.transform.position);
			}
			// At exactly 30 units neither branch matches, so that step neither patrols nor
			// attacks.
			if (player == null || playerDist > 30f)
			{
				FollowWaypoints();
			}
			else
			{
				if (playerDist < 30)
				{
					// A new AttackPlayer starts on every in-range step, and reloading decides
					// which of the overlapping runs may fire.
					StartCoroutine(AttackPlayer());
				}
			}
		}
		else
		{
			// Die sets Dying at its start, so later steps without health skip this.
			if (!Dying)
			{
				StartCoroutine(Die());
			}
		}
	}
	public virtual System.Collections.IEnumerator Die()
	{
		Dying = true;
		// Same timeline as the bandit. Sixty steps at 0.04 lower the ship 2.4 units, then the wake
		// stops and Drop spawns. Fifty more steps lower it 2.0 units before the object is
		// destroyed.
		float Sink = 0f;
		while (Sink < 60f)
		{
			Vector3 position = Ship.transform.position;
			position.y -= 0.04f;
			Ship.transform.position = position;
			Quaternion rotation = Ship.transform.rotation;
			rotation.x += 0.004f;
			Ship.transform.rotation = rotation;
			rotation = Ship.transform.rotation;
			rotation.y += 0.004f;
			Ship.transform.rotation = rotation;
			Sink += 1f;
			yield return new WaitForFixedUpdate();
		}
		Wake.emit = false;
		Object.Instantiate(Drop, transform.position, transform.rotation);
		while (Sink < 110f)
		{
			Vector3 position = Ship.transform.position;
			position.y -= 0.04f;
			Ship.transform.position = position;
			Quaternion rotation = Ship.transform.rotation;
			rotation.x += 0.004f;
			Ship.transform.rotation = rotation;
			rotation = Ship.transform.rotation;
			rotation.y += 0.004f;
			Ship.transform.rotation = rotation;
			Sink += 1f;
			yield return new WaitForFixedUpdate();
		}
		Object.Destroy(gameObject);
	}
	public virtual void FollowWaypoints()
	{
		Quaternion targetRotation = default(Quaternion);
		// These are sequential ifs, not else-ifs. Reaching waypoint 1 sets the index to 2, and the
		// same call already aims at waypoint 2. From 4 the index wraps to 1, but aiming at 1 waits
		// for the next call because that check has already run.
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
		// Each call turns by a step-time fraction toward the target and always thrusts at 3, so
		// the ship curves through corners rather than stopping at them.
		transform.rotation = Quaternion.Slerp(transform.rotation, targetRotation, Time.deltaTime);
		rigidbody.AddRelativeForce(Vector3.forward * 3f);
	}
	public virtual System.Collections.IEnumerator AttackPlayer()
	{
		float playerDist = Vector3.Distance(transform.position, player.transform.position);
		// Over 10 units the ship closes in. Under 10 it eases right while thrusting. At exactly 10
		// it only checks its guns.
		if (playerDist > 10f)
		{
			Quaternion targetRotation = Quaternion.LookRotation(player.transform.position - transform.position);
			transform.rotation = Quaternion.Lerp(transform.rotation, targetRotation, Time.deltaTime);
			rigidbody.AddRelativeForce(Vector3.forward * 3f);
		}

		if (playerDist < 10f)
		{
			// The goal is always the current heading plus 10°, so every step turns a little
			// further right, about 0.012° at a 0.02 s step.
			float strafeRotation = transform.eulerAngles.y + 10f;
			Vector3 rotation = transform.eulerAngles;
			rotation.y = Mathf.SmoothStep(transform.eulerAngles.y, strafeRotation, Time.deltaTime);
			transform.eulerAngles = rotation;
			rigidbody.AddRelativeForce(Vector3.forward * 3f);
		}

		RaycastHit hit = default(RaycastHit);
		Debug.DrawRay(transform.position, transform.forward * 11f, Color.green);
		// Accepts any collider tagged Player within 14 units.
		if (Physics.Raycast(transform.position, transform.forward, out hit, 14f) && hit.collider.gameObject.tag == "Player" && !reloading)
		{
			audio.Play();
			Object.Instantiate(CannonBall, FrontCannonA.position + FrontCannonA.forward, FrontCannonA.rotation);
			Object.Instantiate(CannonBall, FrontCannonB.position + FrontCannonB.forward, FrontCannonB.rotation);
			reloading = true;
			// Waiting here delays this run's broadside checks by one second.
			yield return new WaitForSeconds(1f);
			reloading = false;
		}

		Debug.DrawRay(transform.position, transform.right * 11f, Color.green);
		if (Physics.Raycast(transform.position, transform.right, out hit, 14f) && hit.collider.gameObject.tag == "Player" && !reloading)
		{
			audio.Play();
			// The right side fires from SideCannon6 to SideCannon10 and the left side from
			// SideCannon1 to SideCannon5. Each ball spawns one unit ahead of its muzzle.
			Object.Instantiate(CannonBall, SideCannon6.position + SideCannon6.forward, SideCannon6.rotation);
			Object.Instantiate(CannonBall, SideCannon7.position + SideCannon7.forward, SideCannon7.rotation);
			Object.Instantiate(CannonBall, SideCannon8.position + SideCannon8.forward, SideCannon8.rotation);
			Object.Instantiate(CannonBall, SideCannon9.position + SideCannon9.forward, SideCannon9.rotation);
			Object.Instantiate(CannonBall, SideCannon10.position + SideCannon10.forward, SideCannon10.rotation);
			reloading = true;
			yield return new WaitForSeconds(1f);
			reloading = false;
		}

		Debug.DrawRay(transform.position, -transform.right * 11f, Color.green);
		if (Physics.Raycast(transform.position, -transform.right, out hit, 14f) && hit.collider.gameObject.tag == "Player" && !reloading)
		{
			audio.Play();
			Object.Instantiate(CannonBall, SideCannon1.position + SideCannon1.forward, SideCannon1.rotation);
			Object.Instantiate(CannonBall, SideCannon2.position + SideCannon2.forward, SideCannon2.rotation);
			Object.Instantiate(CannonBall, SideCannon3.position + SideCannon3.forward, SideCannon3.rotation);
			Object.Instantiate(CannonBall, SideCannon4.position + SideCannon4.forward, SideCannon4.rotation);
			Object.Instantiate(CannonBall, SideCannon5.position + SideCannon5.forward, SideCannon5.rotation);
			reloading = true;
			yield return new WaitForSeconds(1f);
			reloading = false;
		}
	}
	public virtual void OnBecameVisible()
	{
		// Disabling the component stops FixedUpdate, so patrols and new attacks pause off screen.
		// Coroutines already running, such as Die, carry on.
		enabled = true;
	}
	public virtual void OnBecameInvisible()
	{
		enabled = false;
	}
	public virtual void Main()
	{
	}
}
