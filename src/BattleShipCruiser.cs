using UnityEngine;
using System.Collections;

//Cruisers are fast battleships designed to go behind enemy lines and attack their supply lines of retreat
[System.Serializable]
public class BattleShipCruiser : MonoBehaviour {
	/*Navigation section of code*/

	//player object and four waypoint transforms
	public GameObject player;
	public Transform Waypoint1; 
	public Transform Waypoint2; 
	public Transform Waypoint3;
	public Transform Waypoint4; 
	public int currentWaypoint; //int to know which waypoint the cruiser is headed for next

	/*Pop AI combat mechanics*/

	//the model of the cruiser, a missile to launch, a set of forward facing cannons, and a set of side facing cannons, a bool to stop firing faster then the cannons can reload, bool to stop functions from looping, and a health variable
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
				// Reached when the player is null or more than 30 units away; a distance of
				// exactly 30 matches neither branch, so the ship does nothing that step.
				FollowWaypoints ();
		
			//if we're in range of the player then go attack the player
			} else if(playerDist < 30) {
				// A new coroutine starts every physics step while in range, so several can be
				// waiting on a reload at once; the reloading flag is what keeps shots one second
				// apart.
				StartCoroutine(AttackPlayer ());
		
			}
		//otherwise we should die
		} else {
			// Dying is set as the first line of Die, so this check starts the sinking only once
			// even though FixedUpdate keeps running.
			if (Dying == false)
				StartCoroutine(Die ());
		}
	
	
	}

	//the dying function
	public virtual IEnumerator Die () {
		//ship is dying now and our variable for gradual sinking 
		Dying = true;
		// One unit of Sink is one physics step: 60 steps lower the ship by 2.4 units before the
		// drop appears, and 110 steps lower it by 4.4 in total.
		float Sink = 0;
		//while it hasn't gone too deep
		while(Sink < 60) {
			//lower the ship into the water by 0.04 and rotate it by 0.004
			Vector3 shipPosition = Ship.transform.position;
			shipPosition.y = shipPosition.y - 0.04f;
			Ship.transform.position = shipPosition;
			Quaternion shipRotation = Ship.transform.rotation;
			// These add straight to the quaternion's raw components, not to angles, and Unity
			// normalizes the result, so each step gives a small tilt whose size is not a fixed
			// number of degrees.
			shipRotation.x = shipRotation.x + 0.004f;
			Ship.transform.rotation = shipRotation;
			shipRotation = Ship.transform.rotation;
			shipRotation.y = shipRotation.y + 0.004f;
			Ship.transform.rotation = shipRotation;
			//add to the variable and move until next update
			Sink = Sink + 1;
			yield return new WaitForFixedUpdate();
		}

		//turn off our water trail and drop experience
		Wake.emit = false;
		// The drop is spawned at the script's transform, not at the sinking Ship model, so it
		// appears where the hull was, not below the water.
		Instantiate(Drop,transform.position,transform.rotation);

		//while it hasn't gone too deep
		while(Sink < 110) {
			//sink and rotate like before
			Vector3 shipPosition = Ship.transform.position;
			shipPosition.y = shipPosition.y - 0.04f;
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
		//bye bye ship
		Destroy(this.gameObject);
	}

	//the waypoints navigation system
	public virtual void FollowWaypoints() {
		//quaternion to hold the rotation of the ship when navigating
		Quaternion moveDirection = new Quaternion();
		//if we are closest to waypoint 1 face waypoint 1
		if(currentWaypoint == 1) 
		{
			// With every block an if rather than an else-if, reaching a waypoint lets the next
			// block run in the same step, so the heading switches at once; a currentWaypoint
			// outside 1 to 4 leaves moveDirection as the default quaternion.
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
		// A constant forward push of 3 each physics step; the top speed comes from the rigidbody's
		// drag, not from this value.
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
			
			// Distances of exactly 10 skip both the approach and the strafe branches, but the
			// cannon checks below still run.
			rigidbody.AddRelativeForce(Vector3.forward * 3);
		}
		//if the player is close enough we 'strafe'
		if (playerDist < 10) {
			//float to hold the degrees we'll rotate with and a new update for rotation and motion everytime function runs
			float strafeRotation = this.transform.eulerAngles.y + 10;
			Vector3 strafe = this.transform.eulerAngles;
			// With a 0.02 step the weight sent to SmoothStep is near 0, so the heading barely
			// moves each step, giving a slow steady turn while the push keeps the ship circling.
			strafe.y = Mathf.SmoothStep(this.transform.eulerAngles.y, strafeRotation, Time.deltaTime);
			this.transform.eulerAngles = strafe;
			
			rigidbody.AddRelativeForce(Vector3.forward * 3);
		}

		//raycast reference
		RaycastHit hit;
		//framework function, these raycast, if they hit the player and aren't reloading, they fire the cannon balls
		Debug.DrawRay(transform.position, transform.forward * 11, Color.green);
		// The ray reaches 14 units, but the debug line is drawn only 11 long, so a hit can happen
		// past the visible line. The first collider struck decides, so anything between ship and
		// player blocks the shot.
		if (Physics.Raycast (transform.position, transform.forward, out hit, 14)) {
			if(hit.collider.gameObject.tag == "Player") {
				if(reloading == false) {
					//fire front and center cannons
					audio.Play();
					Instantiate(CannonBall,FrontCannonA.position + FrontCannonA.forward, FrontCannonA.rotation);
					Instantiate(CannonBall,FrontCannonB.position + FrontCannonB.forward, FrontCannonB.rotation);

					// Set before the wait so other AttackPlayer coroutines started in later steps
					// see it and hold fire until this one clears it a second later.
					reloading = true;
					//wait a bit and reload
					yield return new WaitForSeconds(1);
					reloading = false;
				}
			}
		}
		Debug.DrawRay(transform.position, transform.right * 11, Color.green);
		// Checked in the same step as the forward ray; if the front guns just fired, reloading is
		// already true and this broadside is skipped.
		if (Physics.Raycast (transform.position, transform.right, out hit, 14)) {
			if(hit.collider.gameObject.tag == "Player") {
				if(reloading == false) {
					//fire the right side cannons
					audio.Play();

					// The right broadside uses side cannons 6 to 10, and the left uses 1 to 5, so
					// all ten transforms must be assigned or Instantiate fails.
					Instantiate(CannonBall,SideCannon6.position + SideCannon6.forward, SideCannon6.rotation);
					Instantiate(CannonBall,SideCannon7.position + SideCannon7.forward, SideCannon7.rotation);
					Instantiate(CannonBall,SideCannon8.position + SideCannon8.forward, SideCannon8.rotation);
					Instantiate(CannonBall,SideCannon9.position + SideCannon9.forward, SideCannon9.rotation);
					Instantiate(CannonBall,SideCannon10.position + SideCannon10.forward, SideCannon10.rotation);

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
					Instantiate(CannonBall,SideCannon5.position + SideCannon5.forward, SideCannon5.rotation);

					reloading = true;
					//wait a bit and reload
					yield return new WaitForSeconds(1);
					reloading = false;
				}
			}
		}
	}
}
