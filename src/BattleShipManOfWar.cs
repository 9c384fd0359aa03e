/*
 * Drives an enemy ship on each physics step. With no player within 30 units it steers around four
 * waypoints in a loop. Otherwise it closes on the player, circles when near, and fires cannon
 * volleys along its forward, right or left ray when that ray hits the player. Health at zero or
 * below starts a sinking coroutine that lowers and tilts the Ship object, spawns Drop partway
 * through, and then destroys this object. All running AttackPlayer coroutines share the reloading
 * flag, so one volley blocks every other volley for a second.
 */
using UnityEngine;
using System.Collections;

[System.Serializable]
public class BattleShipManOfWar : MonoBehaviour
{
    public GameObject player;
    public Transform Waypoint1;
    public Transform Waypoint2;
    public Transform Waypoint3;
    public Transform Waypoint4;
    /// <summary>
    /// Index of the waypoint being steered to. FollowWaypoints acts only on 1 to 4 and cycles 1, 2,
    /// 3, 4, 1.
    /// </summary>
    public int currentWaypoint;

    /// <summary>
    /// Die moves and tilts this object. It is separate from this component's own transform, which
    /// Die does not move and which marks where Drop appears.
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
    public Transform SideCannon9;
    public Transform SideCannon10;
    public Transform SideCannon11;
    public Transform SideCannon12;

    public Transform FrontCannonA;
    public Transform FrontCannonB;

    /// <summary>
    /// Cooldown flag that stays set during a volley's one-second wait. Every AttackPlayer coroutine
    /// checks it before firing.
    /// </summary>
    public bool reloading;

    public ParticleEmitter Wake;

    public bool Dying;
    /// <summary>
    /// Any value above zero keeps the ship fighting. Zero or less starts Die on the next physics
    /// step.
    /// </summary>
    public int Health;
    public GameObject Drop;

    public virtual void FixedUpdate()
    {
        // The search repeats on every step while player is null, so a player that appears later is
        // picked up. Until then the ship keeps patrolling.
        if (player == null)
            player = GameObject.FindWithTag("Player");

        float playerDist = 0.0f;

        if (Health > 0)
        {
            if (player != null)
                playerDist = Vector3.Distance(transform.position, player.transform.position);
            
            // At exactly 30 units neither branch runs. A new AttackPlayer coroutine starts on
            // every step inside 30, so several can be alive at once, each paused in its own volley
            // wait.
            if (playerDist > 30 || player == null)
                FollowWaypoints();
            else if (playerDist < 30)
                StartCoroutine(AttackPlayer());
        }
        else if (Dying == false)
            StartCoroutine(Die());
    }

    public virtual IEnumerator Die()
    {
        // This is set before the first yield, so it already holds when StartCoroutine returns, and
        // no later step starts a second Die.
        Dying = true;

        float Sink = 0;

        // The first phase runs 60 fixed steps. Each step lowers Ship by 0.04 (2.4 units in total)
        // and adds 0.004 to the raw x and y quaternion components to tilt it.
        while (Sink < 60)
        {
            Ship.transform.position = Ship.transform.position - new Vector3(0, 0.04f, 0);

            Quaternion shipRotation = Ship.transform.rotation;
            shipRotation.x = shipRotation.x + 0.004f;
            Ship.transform.rotation = shipRotation;
            shipRotation = Ship.transform.rotation;
            shipRotation.y = shipRotation.y + 0.004f;
            Ship.transform.rotation = shipRotation;
            
            Sink += 1;
            yield return new WaitForFixedUpdate();

        }

        // After 60 steps the wake stops and the drop spawns at this object's position, while the
        // hull keeps sinking.
        Wake.emit = false;
        Instantiate(Drop, transform.position, transform.rotation);

        // Sink continues from 60, so this phase runs 50 more steps (another 2.0 units, 4.4 in all)
        // before the object is destroyed.
        while( Sink < 110)
        {
            Ship.transform.position = Ship.transform.position - new Vector3(0, 0.04f, 0);

            Quaternion shipRotation = Ship.transform.rotation;
            shipRotation.x = shipRotation.x + 0.004f;
            Ship.transform.rotation = shipRotation;
            shipRotation = Ship.transform.rotation;
            shipRotation.y = shipRotation.y + 0.004f;
            Ship.transform.rotation = shipRotation;

            Sink += 1;
            yield return new WaitForFixedUpdate();
        }

        Destroy(gameObject);

    }

    public virtual void FollowWaypoints()
    {
        Quaternion targetRotation = new Quaternion();

        // These are separate ifs rather than else-ifs, so reaching a waypoint advances the index
        // and the next block retargets in the same step. Going from 4 back to 1 waits one step,
        // because block 1 sits above.
        if (currentWaypoint == 1)
        {
            targetRotation = Quaternion.LookRotation(Waypoint1.position - transform.position);

            if (Vector3.Distance(transform.position, Waypoint1.position) < 5)
                currentWaypoint = 2;
        }
        if (currentWaypoint == 2)
        {
            targetRotation = Quaternion.LookRotation(Waypoint2.position - transform.position);

            if (Vector3.Distance(transform.position, Waypoint2.position) < 5)
                currentWaypoint = 3;

        }
        if (currentWaypoint == 3)
        {

            targetRotation = Quaternion.LookRotation(Waypoint3.position - transform.position);

            if (Vector3.Distance(transform.position, Waypoint3.position) < 5)
                currentWaypoint = 4;

        }
        if (currentWaypoint == 4)
        {

            targetRotation = Quaternion.LookRotation(Waypoint4.position - transform.position);

            if (Vector3.Distance(transform.position, Waypoint4.position) < 5)
                currentWaypoint = 1;

        }

        // Inside FixedUpdate, Time.deltaTime is the fixed step. With a 0.02 s step, each call
        // turns 2% of the remaining angle toward the target.
        transform.rotation = Quaternion.Slerp(transform.rotation, targetRotation, Time.deltaTime);

        // Applies a constant thrust of 4 along the ship's own heading on every patrol step.
        rigidbody.AddRelativeForce(Vector3.forward * 4);
    }

    public virtual IEnumerator AttackPlayer()
    {


        // Starting the coroutine runs the steering part synchronously; the method only resumes
        // later after a volley's wait. player is non-null here because FixedUpdate starts this
        // only after finding it.
        float playerDist = Vector3.Distance(transform.position, player.transform.position);

        // Beyond 10 units the ship turns a deltaTime fraction toward the player and thrusts at 5.
        // At exactly 10 neither movement block runs.
        if (playerDist > 10)
        {
            Quaternion targetRotation = Quaternion.LookRotation(player.transform.position - transform.position);
            transform.rotation = Quaternion.Lerp(transform.rotation, targetRotation, Time.deltaTime);
            rigidbody.AddRelativeForce(Vector3.forward * 5);
        }

        if (playerDist < 10)
        {
            // Aims 30 degrees past the heading and writes back a small smoothed step; the
            // result is a continuous turn while within 10 units.
            float strafeRotation = transform.eulerAngles.y + 30;
            Vector3 strafeTarget = transform.eulerAngles;
            // For example, with heading 90 and deltaTime 0.02, SmoothStep's eased fraction is
            // 3(0.02)^2 - 2(0.02)^3 = 0.001184, so the new heading is about 90.0355 degrees.
            strafeTarget.y = Mathf.SmoothStep(transform.eulerAngles.y, strafeRotation, Time.deltaTime);
            transform.eulerAngles = strafeTarget;
            rigidbody.AddRelativeForce(Vector3.forward * 5); }

        RaycastHit hit = new RaycastHit();

        Debug.DrawRay(transform.position, transform.forward * 11, Color.green);

        // Each ray tests 14 units, although the debug line is drawn 11 long. A player hit straight
        // ahead fires both bow cannons.
        if (Physics.Raycast(transform.position, transform.forward, out hit, 14))
        {
            if (hit.collider.gameObject.tag == "Player")
            {
                if (reloading == false)
                {
                    // Each ball spawns one unit along its cannon's forward, so it starts ahead of
                    // the muzzle transform.
                    Instantiate(CannonBall, FrontCannonA.position + FrontCannonA.forward, FrontCannonA.rotation);
                    Instantiate(CannonBall, FrontCannonB.position + FrontCannonB.forward, FrontCannonB.rotation);

                    reloading = true;
                    // After this wait the same coroutine goes on to test the side rays, from the
                    // ship's position at that later time.
                    yield return new WaitForSeconds(1);
                    reloading = false;
                }

            }
        }

        Debug.DrawRay(transform.position, transform.right * 11, Color.green);

        // A hit on the right side plays the sound and fires cannons 7 to 12. The left-side check
        // below uses cannons 1 to 6.
        if (Physics.Raycast(transform.position, transform.right, out hit, 14))
        {
            if (hit.collider.gameObject.tag == "Player")
            {
                if (reloading == false)
                {
                    
                    audio.Play();
                    Instantiate(CannonBall, SideCannon7.position + SideCannon7.forward, SideCannon7.rotation);
                    Instantiate(CannonBall, SideCannon8.position + SideCannon8.forward, SideCannon8.rotation);
                    Instantiate(CannonBall, SideCannon9.position + SideCannon9.forward, SideCannon9.rotation);
                    Instantiate(CannonBall, SideCannon10.position + SideCannon10.forward, SideCannon10.rotation);
                    Instantiate(CannonBall, SideCannon11.position + SideCannon11.forward, SideCannon11.rotation);
                    Instantiate(CannonBall, SideCannon12.position + SideCannon12.forward, SideCannon12.rotation);

                    reloading = true;
                    yield return new WaitForSeconds(1);
                    reloading = false;
                }

            }
        }

        Debug.DrawRay(transform.position, -transform.right * 11, Color.green);

        if (Physics.Raycast(transform.position, -transform.right, out hit, 14))
        {
            if (hit.collider.gameObject.tag == "Player")
            {
                if (reloading == false)
                {
                    
                    audio.Play();
                    Instantiate(CannonBall, SideCannon1.position + SideCannon1.forward, SideCannon1.rotation);
                    Instantiate(CannonBall, SideCannon2.position + SideCannon2.forward, SideCannon2.rotation);
                    Instantiate(CannonBall, SideCannon3.position + SideCannon3.forward, SideCannon3.rotation);
                    Instantiate(CannonBall, SideCannon4.position + SideCannon4.forward, SideCannon4.rotation);
                    Instantiate(CannonBall, SideCannon5.position + SideCannon5.forward, SideCannon5.rotation);
                    Instantiate(CannonBall, SideCannon6.position + SideCannon6.forward, SideCannon6.rotation);

                    reloading = true;
                    yield return new WaitForSeconds(1);
                    reloading = false;
                }

            }
        }
    }
}
