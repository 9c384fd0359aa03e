/*
 * Drives an enemy warship through three states, checked each physics step. It patrols four
 * waypoints while the player is beyond 30 units or absent, closes in and fires broadsides when the
 * player is nearer, and sinks once Health is zero or below. Attack and sinking run as coroutines.
 * The Dying flag allows a single sinking run, and the reloading flag spaces volleys a second apart
 * across the many attack coroutines that FixedUpdate starts. Visibility callbacks switch the
 * script off while unseen.
 */
using UnityEngine;
using System.Collections;
[System.Serializable]
public class EnemyShipManOfWar : MonoBehaviour
{
    public GameObject player;
    public Transform Waypoint1;
    public Transform Waypoint2;
    public Transform Waypoint3;
    public Transform Waypoint4;
    /// <summary>
    /// Waypoint index 1 to 4; for any other value no block in FollowWaypoints matches, and
    /// targetRotation keeps its default value.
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
    public Transform SideCannon11;
    public Transform SideCannon12;
    public Transform FrontCannonA;
    public Transform FrontCannonB;
    /// <summary>
    /// Shared by every AttackPlayer coroutine running on this ship. It stays true for one second
    /// after any volley, so no other coroutine fires meanwhile.
    /// </summary>
    public bool reloading;
    public ParticleEmitter Wake;
    public bool Dying;
    public int Health;
    public GameObject Drop;

    public void  FixedUpdate (){
        if(player == null)
            player = GameObject.FindWithTag("Player");

        // Get enemy distance...anything you need
        float PlayerDistance = 0;

        if(Health > 0)
        {
            if (player!=null)
                PlayerDistance = Vector3.Distance(transform.position, player.transform.position);
        
            // At exactly 30 units neither branch runs that step. A new AttackPlayer coroutine
            // starts on every step inside range, so several can be alive at once.
            if (PlayerDistance > 30 || player==null)
    			FollowWaypoints();
            else if(PlayerDistance<30)
                StartCoroutine(AttackPlayer());
        }
        else if (!Dying)
        StartCoroutine(Die());
    }
    /// <summary>
    /// Lowers Ship by 0.04 units per physics step for 110 steps. After 60 steps (2.4 units) the
    /// wake stops and Drop spawns at this script's own transform. After the other 50 steps (2.0
    /// more, 4.4 in all) the whole object is destroyed. Dying is set first because FixedUpdate
    /// still sees Health at zero every step, and the flag keeps it from starting a second run.
    /// </summary>
    public IEnumerator Die()
    {
        Dying = true;
        float Sink = 0;
        while(Sink < 60)
        {

            Vector3 shipPosition = Ship.transform.position;
            shipPosition.y -= .04f;
            Ship.transform.position = shipPosition;
            Quaternion shipRotation = Ship.transform.rotation;
            shipRotation.x += .004f;
            Ship.transform.rotation = shipRotation;
            shipRotation = Ship.transform.rotation;
            shipRotation.y += .004f;
            Ship.transform.rotation = shipRotation;
            Sink += 1;
            yield return new WaitForFixedUpdate();
        }
        Wake.emit = false;
        Instantiate(Drop, transform.position, transform.rotation);
        while(Sink < 110)
        {
            Vector3 shipPosition = Ship.transform.position;
            shipPosition.y -= .04f;
            Ship.transform.position = shipPosition;
            Quaternion shipRotation = Ship.transform.rotation;
            shipRotation.x += .004f;
            Ship.transform.rotation = shipRotation;
            shipRotation = Ship.transform.rotation;
            shipRotation.y += .004f;
            Ship.transform.rotation = shipRotation;
            Sink += 1;
            yield return new WaitForFixedUpdate();
        }
        // This script does not work on this object anymore
        Destroy(gameObject);
        
    }
    
    /// <summary>
    /// Steers toward the current waypoint and thrusts forward with a relative force of 4. The
    /// blocks run in order, so reaching waypoint 1, 2 or 3 within 5 units switches the target
    /// within the same call. Reaching waypoint 4 sets index 1, which takes effect only on the next
    /// call because that block has already run. Slerp with t = Time.deltaTime covers a small
    /// fraction of the remaining turn each step.
    /// </summary>
    public void FollowWaypoints()
    {
        Quaternion targetRotation = default(Quaternion);
        
        // Go to waypoint 1
        if (currentWaypoint == 1)
        {
            
            // Get direction to look at waypoint
            targetRotation =
                Quaternion.LookRotation(Waypoint1.position - transform.position);
            
            // If waypoint is reached, go to next waypoint
            if(Vector3.Distance(transform.position, Waypoint1.position) < 5)
                currentWaypoint = 2;

        }
        
        // Go to waypoint 2
        if (currentWaypoint == 2)
        {
        
            targetRotation =
                Quaternion.LookRotation(Waypoint2.position - transform.position);
            
            if(Vector3.Distance(transform.position, Waypoint2.position) < 5)
                currentWaypoint = 3;

        }
        
        // Go to waypoint 3
        if (currentWaypoint == 3)
        {
        
            targetRotation =
                Quaternion.LookRotation(Waypoint3.position - transform.position);
            
            if(Vector3.Distance(transform.position, Waypoint3.position) < 5)
                currentWaypoint = 4;

        }
        
        // Go to waypoint 4
        if (currentWaypoint == 4)
        {
        
            targetRotation =
                Quaternion.LookRotation(Waypoint4.position - transform.position);
            if(Vector3.Distance(transform.position, Waypoint4.position) < 5)
                currentWaypoint = 1;

        }
        
        // Smoothly rotate towards the target point
        transform.rotation = Quaternion.Slerp(transform.rotation, targetRotation, Time.deltaTime);
        // Move forward / Adding a force to the front of the object
        rigidbody.AddRelativeForce(Vector3.forward *4);
    }
    
    /// <summary>
    /// Runs one attack step. Beyond 10 units it Lerps toward the player and thrusts with force 5;
    /// under 10 units it strafes. At exactly 10 units it does not move. It then casts 14-unit rays
    /// forward, right and left, in that order, and fires the matching cannons when a ray hits an
    /// object tagged Player and no volley is reloading.
    /// </summary>
    public IEnumerator AttackPlayer()
    {
         float playerDist = Vector3.Distance(transform.position, player.transform.position);
         
         if(playerDist > 10){
            // Rotate towards player
            Quaternion targetRotation =
                Quaternion.LookRotation(player.transform.position - transform.position);
         transform.rotation = 
                Quaternion.Lerp(transform.rotation, targetRotation, Time.deltaTime);
         // Move forward / Adding a force to the front of the object
		rigidbody.AddRelativeForce(Vector3.forward * 5);
         }
        if (playerDist < 10)
        {
                // Setup strafe
                float strafeRotation = transform.eulerAngles.y + 30f;
                Vector3 strafe = transform.eulerAngles;
                // With t = Time.deltaTime, SmoothStep covers only a sliver of the 30 degrees. For
                // a 0.02 s step, 3t²−2t³ ≈ 0.00118, so yaw turns about 0.035 degrees per call, and
                // the target is recomputed from the new heading on every call.
                strafe.y = Mathf.SmoothStep(transform.eulerAngles.y, strafeRotation,Time.deltaTime);
                transform.eulerAngles = strafe;
				rigidbody.AddRelativeForce(Vector3.forward * 5);
        }
        RaycastHit hit = new RaycastHit();
        Debug.DrawRay(transform.position, transform.forward* 11, Color.green); 
        if(Physics.Raycast(transform.position,transform.forward,out hit, 14))
        {
            if(hit.collider.gameObject.tag == "Player" && !reloading)
            {
                Instantiate(CannonBall,FrontCannonA.position + (FrontCannonA.forward *1), FrontCannonA.rotation);
                Instantiate(CannonBall,FrontCannonB.position + (FrontCannonB.forward *1), FrontCannonB.rotation);
                reloading = true;
                // The wait holds this coroutine, so the side checks below run a second later. They
                // cast fresh rays from wherever the ship is by then and may fire another volley,
                // since reloading has cleared.
                yield return new WaitForSeconds(1.0f);
                reloading = false;
                
            }
        }
        
        RaycastHit hit2 = new RaycastHit();
        Debug.DrawRay(transform.position, transform.right* 11, Color.green); 
        // A hit on the right side fires cannons 7 to 12; the left-side check below fires cannons 1
        // to 6.
        if(Physics.Raycast(transform.position,transform.right,out hit2, 14))
        {
            if(hit2.collider.gameObject.tag == "Player" && !reloading)
            {

                audio.Play();
                Instantiate(CannonBall,SideCannon7.position + (SideCannon7.forward *1), SideCannon7.rotation);
                Instantiate(CannonBall,SideCannon8.position + (SideCannon8.forward *1), SideCannon8.rotation);
                Instantiate(CannonBall,SideCannon9.position + (SideCannon9.forward *1), SideCannon9.rotation);
                Instantiate(CannonBall,SideCannon10.position + (SideCannon10.forward *1), SideCannon10.rotation);
                Instantiate(CannonBall,SideCannon11.position + (SideCannon11.forward *1), SideCannon11.rotation);
                Instantiate(CannonBall,SideCannon12.position + (SideCannon12.forward *1), SideCannon12.rotation);
                reloading = true;
                yield return new WaitForSeconds(1.0f);
                reloading = false;
                
            }
        }
        RaycastHit hit3 = new RaycastHit();
        Debug.DrawRay(transform.position, -transform.right* 11, Color.green); 
        if(Physics.Raycast(transform.position,-transform.right,out hit3, 14))
        {
            if(hit3.collider.gameObject.tag == "Player" && !reloading)
            {

                audio.Play();
                Instantiate(CannonBall,SideCannon1.position + (SideCannon1.forward *1), SideCannon1.rotation);
                Instantiate(CannonBall,SideCannon2.position + (SideCannon2.forward *1), SideCannon2.rotation);
                Instantiate(CannonBall,SideCannon3.position + (SideCannon3.forward *1), SideCannon3.rotation);
                Instantiate(CannonBall,SideCannon4.position + (SideCannon4.forward *1), SideCannon4.rotation);
                Instantiate(CannonBall,SideCannon5.position + (SideCannon5.forward *1), SideCannon5.rotation);
                Instantiate(CannonBall,SideCannon6.position + (SideCannon6.forward *1), SideCannon6.rotation);
                reloading = true;
                yield return new WaitForSeconds(1.0f);
                reloading = false;
                
            }
        }
    }
    /// <summary>
    /// Paired with OnBecameInvisible, this keeps FixedUpdate from running while no camera renders
    /// the object, so patrol and attack pause off screen.
    /// </summary>
    public void  OnBecameVisible (){
		enabled = true;
	}

	public void  OnBecameInvisible (){
		enabled = false;
	}
    
}
