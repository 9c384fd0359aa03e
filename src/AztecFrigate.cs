using System;
using System.Collections;
using UnityEngine;
using Random = UnityEngine.Random;


/// <summary>
/// Enemy frigate with eight side cannons, four per broadside. It patrols four waypoints, attacks
/// inside 30 units and sinks when Health reaches 0.
/// </summary>
public class AztecFrigate : MonoBehaviour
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
    public bool reloading;
    public bool Dying;
    public int Health;
    public GameObject Drop;
    public ParticleEmitter Wake;

    public virtual void FixedUpdate()
    {
        //Finds player object whenever it becomes non null if it is currently null
        if (player == null)
        {
            // A null player sends the ship back to patrolling below.
            player = GameObject.FindWithTag("Player");
        }
        // This stays 0 while there is no player, which is why the branch also tests player ==
        // null.
        float dist = default(float);
        // Checks if health is above 0 to make sure enemy doesn't get double destroyed when shot.
        if (Health > 0)
        {
            // Checks if the player is in the scene before accessing its features
            if (player != null)
            {
                //Calculates player distance from ship
                dist = Vector3.Distance(transform.position, player.transform.position);

            }
            // Determines whether the ship should follow its waypoints or engage the player
            if (dist > 30 || player == null)
            {
                // A distance of exactly 30 matches neither branch, so the ship does nothing that
                // step.
                FollowWaypoints();
            }
            else if (dist < 30)
            {
                StartCoroutine(AttackPlayer());
            }
        }
        else if (Dying == false)
        {
            // The Dying flag stops the sinking coroutine from starting again on later steps while
            // Health stays at or below 0.
            StartCoroutine(Die());
        }
    }

    public virtual IEnumerator Die()
    {
        Dying = true;
        // Each loop pass is one physics step. After 60 steps the ship has dropped 60 × 0.04 = 2.4
        // units.
        float Sink = 0;
        // Sways and begins to sink the ship
        while (Sink < 60)
        {
            this.Ship.transform.position = new Vector3(this.Ship.transform.position.x, this.Ship.transform.position.y - 0.04f, this.Ship.transform.position.z);
            this.Ship.transform.rotation = new Quaternion(this.Ship.transform.rotation.x + 0.004f, this.Ship.transform.rotation.y, this.Ship.transform.rotation.z, this.Ship.transform.rotation.w);
            this.Ship.transform.rotation = new Quaternion(this.Ship.transform.rotation.x, this.Ship.transform.rotation.y + 0.004f, this.Ship.transform.rotation.z, this.Ship.transform.rotation.w);
            Sink += 1;
            yield return new WaitForFixedUpdate();
        }
        // The wake is stopped and the loot spawned once, partway down. The loot appears at this
        // object's transform, not at the sinking Ship child.
        Wake.emit = false;
        // Drops loot and then destroys the ship off screen.
        Instantiate(Drop, transform.position, transform.rotation);
        // Another 50 steps lower it a further 2 units, 4.4 units in all, before the object is
        // removed.
        while (Sink < 110)
        {
            this.Ship.transform.position = new Vector3(this.Ship.transform.position.x, this.Ship.transform.position.y - 0.04f, this.Ship.transform.position.z);
            this.Ship.transform.rotation = new Quaternion(this.Ship.transform.rotation.x + 0.004f, this.Ship.transform.rotation.y, this.Ship.transform.rotation.z, this.Ship.transform.rotation.w);
            this.Ship.transform.rotation = new Quaternion(this.Ship.transform.rotation.x, this.Ship.transform.rotation.y + 0.004f, this.Ship.transform.rotation.z, this.Ship.transform.rotation.w);
            Sink += 1;
            yield return new WaitForFixedUpdate();
        }
        Destroy(gameObject);
    }

    /// <summary>
    /// currentWaypoint must be 1 to 4. Any other value leaves TargetRotation at its default while
    /// forward thrust is still applied.
    /// </summary>
    public virtual void FollowWaypoints()
    {
        //Sets Target rotation which the ship rotates towards.
        Quaternion TargetRotation = default(Quaternion);
        // The checks run in sequence, so reaching one point within 5 units lets the next block aim
        // at the following point in the same step.
        if (currentWaypoint == 1)
        {
            //Calculates direction of point
            TargetRotation = Quaternion.LookRotation(Waypoint1.position - transform.position);
            //Checks distance to point so it can progress to the next point.
            if (Vector3.Distance(transform.position, Waypoint1.position) < 5)
            {
                currentWaypoint = 2;
            }
        }
        if (currentWaypoint == 2)
        {
            //Calculates direction of point
            TargetRotation = Quaternion.LookRotation(Waypoint2.position - transform.position);
            //Checks distance to point so it can progress to the next point.
            if (Vector3.Distance(transform.position, Waypoint2.position) < 5)
            {
                currentWaypoint = 3;
            }
        }
        if (currentWaypoint == 3)
        {
            //Calculates direction of point
            TargetRotation = Quaternion.LookRotation(Waypoint3.position - transform.position);
            //Checks distance to point so it can progress to the next point.
            if (Vector3.Distance(transform.position, Waypoint3.position) < 5)
            {
                currentWaypoint = 4;
            }
        }
        if (currentWaypoint == 4)
        {
            //Calculates direction of point
            TargetRotation = Quaternion.LookRotation(Waypoint4.position - transform.position);
            //Checks distance to point so it can progress to the next point.
            if (Vector3.Distance(transform.position, Waypoint4.position) < 5)
            {
                // Waypoint 4 wraps back to 1, so the patrol loops.
                currentWaypoint = 1;
            }
        }
        //Rotates the ship towards next point over time and moves along its forward axis.
        transform.rotation = Quaternion.Slerp(transform.rotation, TargetRotation, Time.deltaTime);
        GetComponent<Rigidbody>().AddRelativeForce(Vector3.forward * 2);
    }

    /// <summary>
    /// Both hulls fire only when the side ray hits an object tagged "Player" and reloading is
    /// false.
    /// </summary>
    public virtual IEnumerator AttackPlayer()
    {
        //moves the ship towards the player whilst they are further than distance 10
        float playerDist = Vector3.Distance(transform.position, player.transform.position);
        if (playerDist > 10)
        {
            Quaternion targetRotation = Quaternion.LookRotation(player.transform.position - transform.position);
            transform.rotation = Quaternion.Lerp(transform.rotation, targetRotation, Time.deltaTime);
            GetComponent<Rigidbody>().AddRelativeForce(Vector3.forward * 2);
        }
        // Strafes around the player whilst they are within 10 units
        if (playerDist < 10)
        {
            // Turns the heading a small step toward 20 degrees further round.
            float strafeRotation = transform.eulerAngles.y + 20;
            Vector3 strafe = transform.eulerAngles;
            strafe.y = Mathf.SmoothStep(transform.eulerAngles.y, strafeRotation, Time.deltaTime);
            transform.eulerAngles = strafe;
            // Thrust continues during the strafe, so the ship keeps circling instead of stopping.
            GetComponent<Rigidbody>().AddRelativeForce(Vector3.forward * 2);
        }
        //Raycasts from the center of the ship to check if the player is on either side of it then prepares to fire the guns if it detects the player.
        RaycastHit hit = new RaycastHit();
        // The debug ray is drawn 11 units long, but the raycast reaches 14.
        Debug.DrawRay(transform.position, transform.right * 11, Color.green);
        // This casts to the right, so only cannons 5 to 8 fire on this side.
        if (Physics.Raycast(transform.position, transform.right, out hit, 14))
        {
            if (hit.collider.gameObject.tag == "Player")
            {
                if (reloading == false)
                {
                    Debug.Log("Done");
                    //Plays firing sound
                    GetComponent<AudioSource>().Play();
                    //Fires projectiles to the right of the ship after the players detection.
                    Instantiate(this.CannonBall, SideCannon5.position + SideCannon5.forward, SideCannon5.rotation);
                    Instantiate(this.CannonBall, SideCannon6.position + SideCannon6.forward, SideCannon6.rotation);
                    Instantiate(this.CannonBall, SideCannon7.position + SideCannon7.forward, SideCannon7.rotation);
                    Instantiate(this.CannonBall, SideCannon8.position + SideCannon8.forward, SideCannon8.rotation);
                    // reloading is shared by both sides. A right-side volley also blocks the left
                    // side for the 1 second wait.
                    this.reloading = true;
                    // reloads after 1 second to give player a chance to escape
                    yield return new WaitForSeconds(1);
                    this.reloading = false;
                }
            }
        }
        Debug.DrawRay(transform.position, -1 * transform.right * 11, Color.green);
        // This casts to the left, so cannons 1 to 4 fire on this side.
        if (Physics.Raycast(transform.position, -transform.right, out hit, 14))
        {
            if (hit.collider.gameObject.tag == "Player")
            {
                if (reloading == false)
                {
                    //Plays firing sound
                    GetComponent<AudioSource>().Play();
                    //Fires projectiles to the left of the ship after the players detection.
                    Instantiate(this.CannonBall, SideCannon1.position + SideCannon1.forward, SideCannon1.rotation);
                    Instantiate(this.CannonBall, SideCannon2.position + SideCannon2.forward, SideCannon2.rotation);
                    Instantiate(this.CannonBall, SideCannon3.position + SideCannon3.forward, SideCannon3.rotation);
                    Instantiate(this.CannonBall, SideCannon4.position + SideCannon4.forward, SideCannon4.rotation);
                    this.reloading = true;
                    // reloads after 1 second to give player a chance to escape
                    yield return new WaitForSeconds(1);
                    this.reloading = false;
                }
            }
        }

    }

    /// <summary>
    /// The ship is enabled again when any camera sees its renderer.
    /// </summary>
    public virtual void OnBecameVisible()
    {
        //Sets script enabled to true to allow wandering ships to move when in view
        enabled = true;
    }

    /// <summary>
    /// While it is disabled, FixedUpdate stops, so an off-screen ship neither patrols nor starts
    /// sinking.
    /// </summary>
    public virtual void OnBecameInvisible()
    {
        // Sets script enabled to false to conserve resources when ship is off screen.
        enabled = false;
    }
}
