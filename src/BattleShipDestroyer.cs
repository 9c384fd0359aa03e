using UnityEngine;
using System.Collections;

//Destroyers are agile ships crafted to attack from the flank and overwhelm by vast amount of cannons
//It mostly functions the same as the cruiser except with a few less cannons
[System.Serializable]
public class BattleShipDestroyer : MonoBehaviour {
	/*Navigation section of code*/
	
	//player object and four waypoint transforms
	public GameObject player;
	public Transform Waypoint1; 
	public Transform Waypoint2; 
	public Transform Waypoint3;
	public Transform Waypoint4; 
	public int currentWaypoint; //int to know which waypoint the destroyer is headed for next
	
	/*Pop AI combat mechanics*/
	
	//the model of the destroyer, a missile to launch, a set of forward facing cannons, and a set of side facing cannons, a bool to stop firing faster then the cannons can reload, bool to stop functions from looping, and a health variable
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
	public bool reloading;
	public bool Dying; 
	public int Health;
	public GameObject Drop; //the experience drop
	public ParticleEmitter Wake; //the fancy water trail
	
	//update our script
	public virtual void FixedUpdate () {
		//we should always have the player assigned ready for use, but just incase we update this every frame
		if (player == null)
			player = GameObject.FindWithTag("Player");
		//float to hold the distance between player and ship
		float playerDist = 0;
		//if our health is above 0 then we proceed with normal actions
		if (Health > 0) {
			//if we actually have the player referenced then we'll calc their distance
			if (player != null)
				playerDist = Vector3.Distance(transform.position, player.transform.position);
			
			//if the player is too far and we actually need to follow waypoints then move waypoints
			if (playerDist > 30 || player == null) {
				// Reached when the player is null or more than 30 units away; at exactly 30
				// neither branch runs that step.
				FollowWaypoints ();
				
				//if we're in range of the player then go attack the player
			} else if(playerDist < 30) {
				// Runs every physics step while in range, so many coroutines overlap; the shared
				// reloading flag is the only limit on the rate of fire.
				StartCoroutine(AttackPlayer ());
				
			}
			//otherwise we should die
		} else {
			if (Dying == false)
				StartCoroutine(Die ());
		}
		
		
	}
	
	//the dying function
	public virtual IEnumerator Die () {
		//ship is dying now and our variable for gradual sinking 
		Dying = true;
		// Sinks 0.02 per step for 80 steps (1.6 units), then 0.03 for 70 more (2.1 units), 3.7 in
		// total over 150 physics steps.
		float Sink = 0;
		//while it hasn't gone too deep
		while(Sink < 80) {
			//lower the ship into the water by 0.02 and rotate it by 0.004
			Vector3 shipPosition = Ship.transform.position;
			shipPosition.y = shipPosition.y - 0.02f;
			Ship.transform.position = shipPosition;
			Quaternion shipRotation = Ship.transform.rotation;
			// Adds to the raw quaternion components, not to angles, so the tilt per step is small
			// and not a fixed angle.
			shipRotation.x = shipRotation.x + 0.004f;
			Ship.transform.rotation = shipRotation;
			shipRotation = Ship.transform.rotation;
			shipRotation.y = shipRotation.y + 0.004f;
			Ship.transform.rotation = shipRotation;
			//add to the variable and move until next update
			Sink = Sink + 1;
			yield return new WaitForFixedUpdate();
		}
		
		//turn off our water trail
		Wake.emit = false;
		//while it hasn't gone too deep
		while(Sink < 150) {
			//lower it and rotate it slightly
			Vector3 shipPosition = Ship.transform.position;
			shipPosition.y = shipPosition.y - 0.03f;
			Ship.transform.position = shipPosition;
			Quaternion shipRotation = Ship.transform.rotation;
			shipRotation.x = shipRotation.x + 0.004f;
			Ship.transform.rotation = shipRotation;
			shipRotation = Ship.transform.rotation;
			shipRotation.y = shipRotation.y + 0.004f;
			Ship.transform.rotation = shipRotation;
			//add to the variable and move until next update
			Sink = Sink + 1;
			yield return new WaitForFixedUpdate();
		}
		//drop our experience and get rid of us
		Instantiate(Drop,transform.position,transform.rotation);
		// The drop appears only after the full sinking, at the script's transform, in the same
		// step the object is destroyed.
		Destroy(this.gameObject);
	}
	
	//the waypoints navigation system
	public virtual void FollowWaypoints() {
		//quaternion to hold the rotation of the ship when navigating
		Quaternion moveDirection = new Quaternion();
		//if we are closest to waypoint 1 face waypoint 1
		if(currentWaypoint == 1) 
		{
			// The chain of plain ifs lets one step move past a reached waypoint and face the next;
			// a currentWaypoint outside 1 to 4 leaves the default quaternion as the target.
			moveDirection = Quaternion.LookRotation(Waypoint1.position - this.transform.position);
			//once we're near the waypoint start heading for the next one
			if(Vector3.Distance(this.transform.position, Waypoint1.position) < 5)
				currentWaypoint = 2;
		}
		//if we are closest to waypoint 2 face waypoint 2
		if(currentWaypoint == 2) 
		{
			moveDirection = Quaternion.LookRotation(Waypoint2.position - this.transform.position);
			//once we're near the waypoint, head for the next one
			if(Vector3.Distance(this.transform.position, Waypoint2.position) < 5)
				currentWaypoint = 3;
		}
		//if we are closest to waypoint 3 face waypoint 3
		if(currentWaypoint == 3) 
		{
			moveDirection = Quaternion.LookRotation(Waypoint3.position - this.transform.position);
			//once we're near the waypoint, head for the next one
			if(Vector3.Distance(this.transform.position, Waypoint3.position) < 5)
				currentWaypoint = 4;
		}
		//if we are closest to waypoint 4 face waypoint 4
		if(currentWaypoint == 4)
		{
			moveDirection = Quaternion.LookRotation(Waypoint4.position - this.transform.position);
			//once we're near the waypoint, head for waypoint 1 again to reset
			if(Vector3.Distance(transform.position, Waypoint4.position) < 5)
				currentWaypoint = 1;
		}
		//yield actual face rotation and movement
		transform.rotation = Quaternion.Slerp(this.transform.rotation, moveDirection, Time.deltaTime);
		rigidbody.AddRelativeForce(Vector3.forward * 3);
	}
	
	//the attack player function
	public virtual IEnumerator AttackPlayer() {
		//calc player distance
		float playerDist = Vector3.Distance(transform.position, player.transform.position);
		//if the player is far enough away we turn and advance toward them
		if (playerDist > 10) {
			Quaternion targetRotation = Quaternion.LookRotation(player.transform.position - this.transform.position);
			this.transform.rotation = Quaternion.Lerp(this.transform.rotation, targetRotation, Time.deltaTime);
			
			// A push of 4, against 3 on the cruiser, so this ship closes and circles faster under
			// the same drag.
			rigidbody.AddRelativeForce(Vector3.forward * 4);
		}
		//if the player is close enough we 'strafe'
		if (playerDist < 10) {
			//float to hold the degrees we'll rotate with and a new update for rotation and motion everytime function runs
			float strafeRotation = this.transform.eulerAngles.y + 30;
			Vector3 strafe = this.transform.eulerAngles;
			// Time.deltaTime as the SmoothStep weight keeps the change to y small each step even
			// though the target is 30 higher.
			strafe.y = Mathf.SmoothStep(this.transform.eulerAngles.y, strafeRotation, Time.deltaTime);
			this.transform.eulerAngles = strafe;
			
			rigidbody.AddRelativeForce(Vector3.forward * 4);
		}
		
		//raycast reference
		RaycastHit hit;
		//framework function, these raycast, if they hit the player and aren't reloading, they fire the cannon balls
		Debug.DrawRay(transform.position, transform.forward * 11, Color.green);
		// The ray reaches 14 units against an 11-unit debug line; the first collider hit must be
		// tagged Player or no shot fires.
		if (Physics.Raycast (transform.position, transform.forward, out hit, 14)) {
			if(hit.collider.gameObject.tag == "Player") {
				if(reloading == false) {
					//fire front and center cannons
					audio.Play();
					Instantiate(CannonBall,FrontCannonA.position + FrontCannonA.forward, FrontCannonA.rotation);
					Instantiate(CannonBall,FrontCannonB.position + FrontCannonB.forward, FrontCannonB.rotation);
					
					// Raised before the one-second wait so overlapping AttackPlayer coroutines
					// hold fire until this one clears it.
					reloading = true;
					//wait a bit and reload
					yield return new WaitForSeconds(1);
					reloading = false;
				}
			}
		}
		Debug.DrawRay(transform.position, transform.right * 11, Color.green);
		if (Physics.Raycast (transform.position, transform.right, out hit, 14)) {
			if(hit.collider.gameObject.tag == "Player") {
				if(reloading == false) {
					//fire the right side cannons
					audio.Play();
					
					// The right broadside uses side cannons 5 to 8 and the left uses 1 to 4, so
					// cannon 4 and 5 sit on opposite sides.
					Instantiate(CannonBall,SideCannon5.position + SideCannon5.forward, SideCannon5.rotation);
					Instantiate(CannonBall,SideCannon6.position + SideCannon6.forward, SideCannon6.rotation);
					Instantiate(CannonBall,SideCannon7.position + SideCannon7.forward, SideCannon7.rotation);
					Instantiate(CannonBall,SideCannon8.position + SideCannon8.forward, SideCannon8.rotation);
					
					reloading = true;
					//wait a bit and reload
					yield return new WaitForSeconds(1);
					reloading = false;
				}
			}
		}
		Debug.DrawRay(transform.position, -transform.right * 11, Color.green);
		if (Physics.Raycast (transform.position, -transform.right, out hit, 14)) {
			if(hit.collider.gameObject.tag == "Player") {
				if(reloading == false) {
					//fire the left side cannons
					audio.Play();
					Instantiate(CannonBall,SideCannon1.position + SideCannon1.forward, SideCannon1.rotation);
					Instantiate(CannonBall,SideCannon2.position + SideCannon2.forward, SideCannon2.rotation);
					Instantiate(CannonBall,SideCannon3.position + SideCannon3.forward, SideCannon3.rotation);
					Instantiate(CannonBall,SideCannon4.position + SideCannon4.forward, SideCannon4.rotation);
					
					reloading = true;
					//wait a bit and reload
					yield return new WaitForSeconds(1);
					reloading = false;
				}
			}
		}
	}
}
