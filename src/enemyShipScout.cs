/*
 * Runs a light enemy ship on the same cycle each physics step. It follows four waypoints while the
 * player is beyond 30 units or missing, attacks when the player is closer, and sinks once Health
 * reaches zero or below. Compared with the heavier warship it thrusts with force 2, strafes toward
 * 20 degrees and has no forward guns: right-side hits fire cannons 4 to 6 and left-side hits fire
 * 1 to 3. The reloading and Dying flags are shared state between FixedUpdate and the coroutines it
 * starts.
 */
using UnityEngine;
using System.Collections;
[System.Serializable]
public class EnemyShipScout : MonoBehaviour
{
    public GameObject player;
    public Transform Waypoint1;
    public Transform Waypoint2;
    public Transform Waypoint3;
    public Transform Waypoint4;
    /// <summary>
    /// Expected to hold 1 to 4. Other values match no waypoint block, leaving targetRotation at its
    /// default.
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
    public bool reloading;
    public bool Dying;
    public int Health;
    public GameObject Drop;
    public ParticleEmitter Wake;

    public void  FixedUpdate (){
        
        if(player == null)
            player = GameObject.FindWithTag("Player");

        // Get enemy distance...anything you need
        float PlayerDistance = 0;
        if(Health > 0)
        {
            if (player!=null)
                PlayerDistance = Vector3.Distance(transform.position, player.transform.position);
        
            // Exactly 30 units falls through both tests, so nothing happens that step. Every step
            // within range starts another AttackPlayer coroutine, and only the reloading flag
            // keeps their volleys apart.
            if (PlayerDistance > 30 || player==null)
                FollowWaypoints();
            else if(PlayerDistance<30)
                StartCoroutine(AttackPlayer());
        }
        else if (!Dying)
        StartCoroutine(Die());
    }
    /// <summary>
    /// Over 110 physics steps, lowers and tilts Ship by 0.04 units and 0.004 quaternion units per
    /// step. At step 60, with the ship 2.4 units down, the wake stops and Drop is spawned. After
    /// the last 50 steps the object is destroyed. Dying is set before anything else so later
    /// FixedUpdate calls skip starting Die again.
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
    /// The waypoint checks run in sequence, so arriving within 5 units of waypoints 1 to 3 moves
    /// straight on to the next target in the same call. Arriving at waypoint 4 resets the index to
    /// 1, which only applies next call. The ship then Slerps a Time.deltaTime fraction toward the
    /// target and pushes forward with force 2.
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
            transform.rotation = 
                Quaternion.Slerp(transform.rotation, targetRotation, Time.deltaTime);
        rigidbody.AddRelativeForce(Vector3.forward *2);
    }
    
    /// <summary>
    /// One attack step. Beyond 10 units the ship Lerps toward the player and thrusts; under 10
    /// units it strafes and thrusts; at exactly 10 units it does neither. It then casts 14-unit
    /// rays right and left and fires that side's three cannons on a Player-tagged hit, provided no
    /// volley is reloading.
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
        rigidbody.AddRelativeForce(Vector3.forward * 2);
    }
        if (playerDist < 10)
        {
                // Setup strafe
                float strafeRotation = transform.eulerAngles.y + 20f;
                Vector3 strafe = transform.eulerAngles;
                // SmoothStep with t = Time.deltaTime gives a tiny step. At 0.02 s, 3t²−2t³ ≈
                // 0.00118 of 20 degrees is about 0.024 degrees of yaw per call, measured again
                // from the new heading each time.
                strafe.y = Mathf.SmoothStep(transform.eulerAngles.y, strafeRotation,Time.deltaTime);
                transform.eulerAngles = strafe;
                rigidbody.AddRelativeForce(Vector3.forward * 2);
        }
        

        
        RaycastHit hit2 = new RaycastHit();
        Debug.DrawRay(transform.position, transform.right* 11, Color.green); 
        if(Physics.Raycast(transform.position,transform.right,out hit2, 14))
        {
            if(hit2.collider.gameObject.tag == "Player" && !reloading)
            {

                audio.Play();
                Instantiate(CannonBall,SideCannon5.position + (SideCannon5.forward *1), SideCannon5.rotation);
                Instantiate(CannonBall,SideCannon4.position + (SideCannon4.forward *1), SideCannon4.rotation);
                Instantiate(CannonBall,SideCannon6.position + (SideCannon6.forward *1), SideCannon6.rotation);
                reloading = true;
                // This coroutine pauses here for one second. The left-side ray below is then cast
                // from the ship's later position and can fire, because reloading is false again.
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
                
                reloading = true;
                yield return new WaitForSeconds(1.0f);
                reloading = false;
                
            }
        }
    }
    /// <summary>
    /// Together with OnBecameInvisible, this stops FixedUpdate while the object is not rendered by
    /// any camera, pausing patrol and attacks off screen.
    /// </summary>
    public void  OnBecameVisible (){
        enabled = true;
    }

    public void  OnBecameInvisible (){
        enabled = false;
    }
    
}
