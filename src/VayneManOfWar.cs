/*
 * Drives a patrolling enemy ship. FixedUpdate sails it around four waypoints while Health is above
 * 45 or no player exists. Otherwise it turns hostile when the player is within 40 units or Ramirez
 * is hostile, and from then starts AttackPlayer each physics step. AttackPlayer steers, strafes
 * and fires bow or broadside volleys on a 16-unit ray hit. The reloading flag is shared by all
 * running attack coroutines.
 */
using System;
using System.Collections;
using UnityEngine;
using Object = UnityEngine.Object;

[Serializable]
public class VayneManOfWar : MonoBehaviour
{
	public GameObject player;
	public Transform Waypoint1;
	public Transform Waypoint2;
	public Transform Waypoint3;
	public Transform Waypoint4;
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
	public Transform SideCannon11;
	public Transform SideCannon12;
	public Transform FrontCannonA;
	public Transform FrontCannonB;
	public bool reloading;
	public ParticleEmitter Wake;
	public int Health;
	public bool Hostile;
	public RamirezNPC Ramirez;

	public virtual void FixedUpdate()
	{
		if(this.player == null) this.player = GameObject.FindWithTag("Player");
		// Stays 0 when no player is found, but then the waypoint branch below runs instead.
		var playerDist = default(float);
		if(this.player != null) playerDist = Vector3.Distance(this.transform.position, this.player.transform.position);
		// Health 50 patrols, and Health 30 with the player 35 units off attacks. Health 30 at 60
		// units with Ramirez not hostile does nothing that step. Health exactly 45 attacks only
		// when Ramirez is hostile.
		if(this.Health > 45 || this.player == null) FollowWaypoints();
		else if((playerDist < 40 && this.Health < 45) || Ramirez.Hostile)
		{
			// Hostile is set once and this class never clears it; the attack is gated by the
			// conditions above, not by this flag.
			if(!this.Hostile) this.Hostile = true;
			StartCoroutine_Auto(AttackPlayer());
		}
	}

	public virtual void FollowWaypoints()
	{
		var trackingRotation = default(Quaternion);
		// The checks run in order within one call, so reaching waypoint 1 switches to 2 and aims
		// at it in the same step; reaching 4 wraps to 1 on the next call.
		if(this.currentWaypoint == 1)
		{
			trackingRotation = Quaternion.LookRotation(this.Waypoint1.position - this.transform.position);
			if(Vector3.Distance(this.transform.position, this.Waypoint1.position) < 5) this.currentWaypoint = 2;
		}
		if(this.currentWaypoint == 2)
		{
			trackingRotation = Quaternion.LookRotation(this.Waypoint2.position - this.transform.position);
			if(Vector3.Distance(this.transform.position, this.Waypoint2.position) < 5) this.currentWaypoint = 3;
		}
		if(this.currentWaypoint == 3)
		{
			trackingRotation = Quaternion.LookRotation(this.Waypoint3.position - this.transform.position);
			if(Vector3.Distance(this.transform.position, this.Waypoint3.position) < 5) this.currentWaypoint = 4;
		}
		if(this.currentWaypoint == 4)
		{
			trackingRotation = Quaternion.LookRotation(this.Waypoint4.position - this.transform.position);
			if(Vector3.Distance(this.transform.position, this.Waypoint4.position) < 5) this.currentWaypoint = 1;
		}
		
		// A Slerp by deltaTime covers a small fraction of the remaining turn each step. If
		// currentWaypoint is outside 1 to 4, no branch set trackingRotation and it keeps its
		// default value.
		this.transform.rotation = Quaternion.Slerp(this.transform.rotation, trackingRotation, Time.deltaTime);
		this.rigidbody.AddRelativeForce((Vector3.forward * 5));
	}

	public virtual IEnumerator AttackPlayer()
	{
		var playerDist = Vector3.Distance(this.transform.position, this.player.transform.position);
		// Beyond 14 units the ship closes in and under 14 it circles; at exactly 14 neither
		// steering branch runs.
		if(!(playerDist <= 14))
		{
			var targetRotation = Quaternion.LookRotation(this.player.transform.position - this.transform.position);
			this.transform.rotation = Quaternion.Lerp(this.transform.rotation, targetRotation, Time.deltaTime);
			this.rigidbody.AddRelativeForce((Vector3.forward * 5));
		}
		if(!(playerDist >= 14))
		{
			// Strafing also thrusts forward, so inside 14 units the ship keeps moving while its
			// heading drifts.
			var strafeRotation = this.transform.eulerAngles.y + 30;
			var rotation = this.transform.eulerAngles;
			rotation.y = Mathf.SmoothStep(this.transform.eulerAngles.y, strafeRotation, Time.deltaTime);
			this.transform.eulerAngles = rotation;
			this.rigidbody.AddRelativeForce((Vector3.forward * 5));
		}
		
		var hit = new RaycastHit();
		Debug.DrawRay(this.transform.position, this.transform.forward * 16, Color.green);
		// A bow hit fires FrontCannonA and B without sound. Each volley sets reloading for one
		// second, blocking every volley in coroutines started meanwhile.
		if(Physics.Raycast(this.transform.position, this.transform.forward, out hit, 16) && hit.collider.gameObject.tag == "Player" && !this.reloading)
		{
			Object.Instantiate(this.CannonBall, this.FrontCannonA.position + this.FrontCannonA.forward, this.FrontCannonA.rotation);
			Object.Instantiate(this.CannonBall, this.FrontCannonB.position + this.FrontCannonB.forward, this.FrontCannonB.rotation);
			this.reloading = true;
			yield return new WaitForSeconds(1);
			this.reloading = false;
		}
		Debug.DrawRay(this.transform.position, this.transform.right * 16, Color.green);
		// The right-side ray fires SideCannon7 to 12 and the left-side ray fires SideCannon1 to 6,
		// each playing the audio source first.
		if(Physics.Raycast(this.transform.position, this.transform.right, out hit, 16) && hit.collider.gameObject.tag == "Player" && !this.reloading)
		{
			this.audio.Play();
			Object.Instantiate(this.CannonBall, this.SideCannon7.position + this.SideCannon7.forward, this.SideCannon7.rotation);
			Object.Instantiate(this.CannonBall, this.SideCannon8.position + this.SideCannon8.forward, this.SideCannon8.rotation);
			Object.Instantiate(this.CannonBall, this.SideCannon9.position + this.SideCannon9.forward, this.SideCannon9.rotation);
			Object.Instantiate(this.CannonBall, this.SideCannon10.position + this.SideCannon10.forward, this.SideCannon10.rotation);
			Object.Instantiate(this.CannonBall, this.SideCannon11.position + this.SideCannon11.forward, this.SideCannon11.rotation);
			Object.Instantiate(this.CannonBall, this.SideCannon12.position + this.SideCannon12.forward, this.SideCannon12.rotation);
			this.reloading = true;
			yield return new WaitForSeconds(1);
			this.reloading = false;
		}
		Debug.DrawRay(this.transform.position, -this.transform.right * 16, Color.green);
		if(Physics.Raycast(this.transform.position, -this.transform.right, out hit, 16) && hit.collider.gameObject.tag == "Player" && !this.reloading)
		{
			this.audio.Play();
			Object.Instantiate(this.CannonBall, this.SideCannon1.position + this.SideCannon1.forward, this.SideCannon1.rotation);
			Object.Instantiate(this.CannonBall, this.SideCannon2.position + this.SideCannon2.forward, this.SideCannon2.rotation);
			Object.Instantiate(this.CannonBall, this.SideCannon3.position + this.SideCannon3.forward, this.SideCannon3.rotation);
			Object.Instantiate(this.CannonBall, this.SideCannon4.position + this.SideCannon4.forward, this.SideCannon4.rotation);
			Object.Instantiate(this.CannonBall, this.SideCannon5.position + this.SideCannon5.forward, this.SideCannon5.rotation);
			Object.Instantiate(this.CannonBall, this.SideCannon6.position + this.SideCannon6.forward, this.SideCannon6.rotation);
			this.reloading = true;
			yield return new WaitForSeconds(1);
			this.reloading = false;
		}
		// Ends after one pass; the next FixedUpdate starts a fresh one.
		yield break;
	}
}
