/*
 * Drives an enemy ship that stays idle until its Health falls below AttackHealth or its Ally
 * starts attacking. From then on it chases the player and fires front and side volleys.
 * FixedUpdate is the only entry point. It starts Die once Health drops below 1; otherwise it
 * restarts the Attack coroutine on every physics step while the attack condition holds. Attack
 * steers the ship, then casts forward, right and left rays, and all gun groups share the reloading
 * flag. Die sinks the Ship transform over 110 physics steps and spawns Drop partway through.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Object = UnityEngine.Object;


[Serializable]
public class EnemyShipBandit : MonoBehaviour
{
	public GameObject player;
	public Transform Waypoint1;
	public Transform Waypoint2;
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
	public Transform Ship;
	public ParticleEmitter Wake;
	public GameObject Drop;
	public GameObject Target;
	/// <summary>
	/// Die sets this first, and FixedUpdate checks it, so the sinking sequence starts only once and
	/// nothing else starts after it.
	/// </summary>
	public bool Dying;
	/// <summary>
	/// The front guns and both broadsides share this flag, so any volley blocks all the others for
	/// one second.
	/// </summary>
	public bool reloading;
	public int Health;
	/// <summary>
	/// When Health falls below this threshold, FixedUpdate switches the ship to attacking the
	/// player.
	/// </summary>
	public int AttackHealth;
	/// <summary>
	/// FixedUpdate sets this when the ship engages. An Ally's FixedUpdate reads it to join the
	/// fight, and GoAway reads it to cancel the retreat.
	/// </summary>
	public bool Attacking;
	/// <summary>
	/// The ally's Attacking flag alone makes this ship attack. FixedUpdate reads it on every step
	/// while the ship is alive, so it has to be assigned.
	/// </summary>
	public EnemyShipBandit Ally;
	public EnemyShipBandit()
	{
	}

	public virtual void FixedUpdate()
	{
		if (player == null)
		{
			player = GameObject.FindWithTag("Player");
		}
		if (!Dying)
		{
			if (Health < 1)
			{
				StartCoroutine(Die());
			}
			else
			{
				// Attack starts again on every physics step while this holds. Each run moves the
				// ship one step, and its shots wait on reloading.
				if (Health < AttackHealth || Ally.Attacking)
				{
					Target = player;
					Attacking = true;
					StartCoroutine(Attack());
				}

			}
		}
	}
	public virtual System.Collections.IEnumerator Die()
	{
		Dying = true;
		// Sink counts physics steps. The first 60 steps drop the ship 0.04 each, 2.4 units in
		// total, before the wake stops and Drop appears. Fifty more steps, up to 110, lower it
		// another 2.0 units, 4.4 in all.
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
		// Drop spawns at this object's pose, not at the position of the sinking Ship transform.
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
	public virtual System.Collections.IEnumerator GoToPlayer()
	{
		// Steers and thrusts with a force of 7 on each step until the ship is within 30 units of
		// the player, then ends.
		while (Vector3.Distance(transform.position, player.transform.position) > 30f)
		{
			Quaternion targetRotation = Quaternion.LookRotation(player.transform.position - transform.position);
			transform.rotation = Quaternion.Slerp(transform.rotation, targetRotation, Time.deltaTime);
			rigidbody.AddRelativeForce(Vector3.forward * 7f);
			yield return new WaitForFixedUpdate();
		}
	}
	public virtual System.Collections.IEnumerator GoAway()
	{
		// Ends when the ship is within 3 units of Waypoint1 or as soon as Attacking turns true.
		// Only the arrival case removes the ship.
		while (!(Vector3.Distance(transform.position, Waypoint1.position) <= 3) && !Attacking)
		{
			Quaternion targetRotation = Quaternion.LookRotation(Waypoint1.position - transform.position);
			transform.rotation = Quaternion.Slerp(transform.rotation, targetRotation, Time.deltaTime);
			rigidbody.AddRelativeForce(Vector3.forward * 8f);
			yield return new WaitForFixedUpdate();
		}
		if (!Attacking)
		{
			Object.Destroy(gameObject);
		}
	}
	public virtual System.Collections.IEnumerator Attack()
	{
		float TargetDist = Vector3.Distance(transform.position, Target.transform.position);
		// Beyond 10 units the ship turns toward Target and pushes forward. Under 10 it veers right
		// while still thrusting. At exactly 10 neither branch runs.
		if (TargetDist > 10f)
		{
			Quaternion targetRotation = Quaternion.LookRotation(Target.transform.position - transform.position);
			transform.rotation = Quaternion.Lerp(transform.rotation, targetRotation, Time.deltaTime);
			rigidbody.AddRelativeForce(Vector3.forward * 4f);
		}

		if (TargetDist < 10)
		{
			float strafeRotation = transform.eulerAngles.y + 30f;
			Vector3 rotation = transform.eulerAngles;
			// SmoothStep uses the step time as t. At 0.02 s the eased fraction is
			// 0.02²·(3−2·0.02)≈0.00118, so each run turns the heading about 0.036° toward the +30°
			// goal.
			rotation.y = Mathf.SmoothStep(transform.eulerAngles.y, strafeRotation, Time.deltaTime);
			transform.eulerAngles = rotation;
			rigidbody.AddRelativeForce(Vector3.forward * 4f);
		}

		RaycastHit hit = default(RaycastHit);
		// Fires only when the first collider the 16-unit forward ray hits is the Target's own, so
		// anything in between blocks the shot.
		if (Physics.Raycast(transform.position, transform.forward, out hit, 16f) && hit.collider == Target.collider && !reloading)
		{
			audio.Play();
			// Each ball spawns one unit ahead of its muzzle along the muzzle's forward axis, with
			// the muzzle's rotation.
			Object.Instantiate(CannonBall, FrontCannonA.position + FrontCannonA.forward, FrontCannonA.rotation);
			Object.Instantiate(CannonBall, FrontCannonB.position + FrontCannonB.forward, FrontCannonB.rotation);
			reloading = true;
			// This run waits out the reload here, so the side checks below run one second later,
			// after reloading is cleared.
			yield return new WaitForSeconds(1f);
			reloading = false;
		}

		Debug.DrawRay(transform.position, transform.right * 11f, Color.green);
		if (Physics.Raycast(transform.position, transform.right, out hit, 16f) && hit.collider == Target.collider && !reloading)
		{
			// The broadside runs as its own coroutine and sets reloading before its first yield.
			// That blocks the left-side check just below in the same run.
			StartCoroutine(FireRight());
		}
		Debug.DrawRay(transform.position, -transform.right * 11f, Color.green);
		if (Physics.Raycast(transform.position, -transform.right, out hit, 16f) && hit.collider == Target.collider && !reloading)
		{
			StartCoroutine(FireLeft());
		}
	}
	/// <summary>
	/// The right broadside fires from SideCannon5 to SideCannon8 and FireLeft from SideCannon1 to
	/// SideCannon4. Both use the same sound, the same one-unit spawn offset and the same one-second
	/// reload.
	/// </summary>
	public virtual System.Collections.IEnumerator FireRight()
	{
		audio.Play();
		Object.Instantiate(CannonBall, SideCannon5.position + SideCannon5.forward, SideCannon5.rotation);
		Object.Instantiate(CannonBall, SideCannon6.position + SideCannon6.forward, SideCannon6.rotation);
		Object.Instantiate(CannonBall, SideCannon7.position + SideCannon7.forward, SideCannon7.rotation);
		Object.Instantiate(CannonBall, SideCannon8.position + SideCannon8.forward, SideCannon8.rotation);
		reloading = true;
		yield return new WaitForSeconds(1f);
		reloading = false;
	}
	public virtual System.Collections.IEnumerator FireLeft()
	{
		audio.Play();
		Object.Instantiate(CannonBall, SideCannon1.position + SideCannon1.forward, SideCannon1.rotation);
		Object.Instantiate(CannonBall, SideCannon2.position + SideCannon2.forward, SideCannon2.rotation);
		Object.Instantiate(CannonBall, SideCannon3.position + SideCannon3.forward, SideCannon3.rotation);
		Object.Instantiate(CannonBall, SideCannon4.position + SideCannon4.forward, SideCannon4.rotation);
		reloading = true;
		yield return new WaitForSeconds(1f);
		reloading = false;
	}
	/// <summary>
	/// Removes the object at once, without the sinking sequence.
	/// </summary>
	public virtual void Destroy()
	{
		Object.Destroy(gameObject);
	}
	public virtual void Main()
	{
	}
}
