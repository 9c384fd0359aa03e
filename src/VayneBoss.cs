/*
 * Drives a boss ship with coroutines. While Hostile is set, FixedUpdate starts AttackPlayer every
 * physics step; it steers toward or circles the player and fires a volley when a 16-unit ray from
 * the bow or a side meets the Player tag. GoToShootPosition clears Hostile, sails to ShootPos,
 * then chains into ShootPillar and Die, which turn and sink the Ship, fire the bow guns and
 * finally destroy the object. The shared reloading flag keeps overlapping coroutines from firing
 * together.
 */
using System;
using System.Collections;
using UnityEngine;
using Object = UnityEngine.Object;

[Serializable]
public class VayneBoss : MonoBehaviour
{
	public GameObject player;
	public Transform Ship;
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
	public Transform Pillar;
	public Transform ShootPos;

	public virtual void FixedUpdate()
	{
		if(this.player == null) this.player = GameObject.FindWithTag("Player");
		// StartCoroutine runs AttackPlayer at once up to its first yield, so steering happens this
		// step; coroutines still waiting out a reload keep running beside new ones.
		if(this.Hostile) StartCoroutine_Auto(AttackPlayer());
	}

	public virtual IEnumerator GoToShootPosition()
	{
		// Clearing Hostile first stops FixedUpdate from starting attack coroutines that would
		// fight this steering.
		this.Hostile = false;
		// Loops once per physics step until within 3 units of ShootPos, turning with Slerp and
		// pushing forward.
		while(Vector3.Distance(this.transform.position, this.ShootPos.position) > 3)
		{
			var trackingRotation = Quaternion.LookRotation(this.ShootPos.position - this.transform.position);
			this.transform.rotation = Quaternion.Slerp(this.transform.rotation, trackingRotation, Time.deltaTime);
			this.rigidbody.AddRelativeForce((Vector3.forward * 5));
			yield return new WaitForFixedUpdate();
		}
		StartCoroutine_Auto(ShootPillar());
	}
	
	public virtual IEnumerator ShootPillar()
	{
		var targetRotation = Quaternion.LookRotation(this.Pillar.position - this.transform.position);
		// Runs 90 physics steps, each lowering Ship by 0.01, so it sinks 0.9 units in total while
		// this object turns toward Pillar.
		for(var t = 0; t < 90; t++)
		{
			this.transform.rotation = Quaternion.Lerp(this.transform.rotation, targetRotation, Time.deltaTime * 2);
			var shipPosition = this.Ship.position;
			shipPosition.y -= 0.01f;
			this.Ship.position = shipPosition;
			yield return new WaitForFixedUpdate();
		}
		this.audio.Play();
		Object.Instantiate(this.CannonBall, this.FrontCannonA.position + this.FrontCannonA.forward, this.FrontCannonA.rotation);
		Object.Instantiate(this.CannonBall, this.FrontCannonB.position + this.FrontCannonB.forward, this.FrontCannonB.rotation);
		
		// Die is started only after the bow shot, so the sinking follows the volley.
		StartCoroutine_Auto(Die());
		yield break;
	}
	
	public virtual IEnumerator Die()
	{
		// Runs 160 steps that lower Ship by 3.2 units in all and add 0.004 to the raw quaternion x
		// and y components, not to Euler angles.
		for(var t = 0; t < 160; t++)
		{
			var shipPosition = this.Ship.position;
			shipPosition.y -= 0.02f;
			this.Ship.position = shipPosition;
			
			var shipRotation = this.Ship.rotation;
			shipRotation.x += 0.004f;
			this.Ship.rotation = shipRotation;
			
			shipRotation = this.Ship.rotation;
			shipRotation.y += 0.004f;
			this.Ship.rotation = shipRotation;
			yield return new WaitForFixedUpdate();
		}
		// Stops the wake, then waits 3 seconds before removing the whole object.
		this.Wake.emit = false;
		yield return new WaitForSeconds(3);
		Object.Destroy(this.gameObject);
		yield break;
	}

	public virtual IEnumerator AttackPlayer()
	{
		var playerDist = Vector3.Distance(this.transform.position, this.player.transform.position);
		// Farther than 14 units the ship turns toward the player and thrusts; at exactly 14
		// neither steering branch runs, so it only checks for shots.
		if(!(playerDist <= 14))
		{
			var targetRotation = Quaternion.LookRotation(this.player.transform.position - this.transform.position);
			this.transform.rotation = Quaternion.Lerp(this.transform.rotation, targetRotation, Time.deltaTime);
			this.rigidbody.AddRelativeForce((Vector3.forward * 5));
		}
		if(!(playerDist >= 14))
		{
			// Aiming 30 degrees past the heading and smoothstepping by deltaTime nudges it by a
			// small amount each step.
			var strafeRotation = this.transform.eulerAngles.y + 30;
			var rotation = this.transform.eulerAngles;
			rotation.y = Mathf.SmoothStep(this.transform.eulerAngles.y, strafeRotation, Time.deltaTime);
			this.transform.eulerAngles = rotation;
			this.rigidbody.AddRelativeForce((Vector3.forward * 5));
		}
		
		// Each ray reaches 16 units, and a hit counts only if the collider's object is tagged
		// Player and no volley is reloading.
		var hit = new RaycastHit();
		Debug.DrawRay(this.transform.position, this.transform.forward * 16, Color.green);
		if(Physics.Raycast(this.transform.position, this.transform.forward, out hit, 16) && hit.collider.gameObject.tag == "Player" && !this.reloading)
		{
			Object.Instantiate(this.CannonBall, this.FrontCannonA.position + this.FrontCannonA.forward, this.FrontCannonA.rotation);
			Object.Instantiate(this.CannonBall, this.FrontCannonB.position + this.FrontCannonB.forward, this.FrontCannonB.rotation);
			// Set before the 1-second wait so that coroutines started meanwhile skip every volley;
			// after the wait this one goes on to the side checks.
			this.reloading = true;
			yield return new WaitForSeconds(1);
			this.reloading = false;
		}
		Debug.DrawRay(this.transform.position, this.transform.right * 16, Color.green);
		// A hit on the right side fires SideCannon7 to 12 with sound, and the left side below uses
		// SideCannon1 to 6; the bow volley plays no sound.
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
		yield break;
	}
}
