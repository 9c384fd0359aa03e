/*
 * Runs an enemy ship that patrols while no player is within 30 units and attacks otherwise. Once
 * Health reaches zero it sinks in two phases and spawns a drop partway through. Patrol steps
 * through three waypoints, and thrust depends only on the distance to Waypoint3. In attack the
 * ship thrusts with force 2 and turns toward a 20-degree aim point. It has no bow shot: each
 * broadside fires three balls, and one reloading flag is shared across all running attack
 * coroutines.
 */
using UnityEngine;
using System.Collections;

[System.Serializable]
public class EncounterScout : MonoBehaviour
{
    public GameObject player;
    public Transform Waypoint1;
    public Transform Waypoint2;
    public Transform Waypoint3;
    public Transform Waypoint4;
    /// <summary>
    /// Index of the waypoint being steered to. FollowWaypoints advances it 1, 2, 3 and then to 4,
    /// for which it has no branch.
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
    /// <summary>
    /// Zero or less starts Die on the next physics step. Die does not look at Health again.
    /// </summary>
    public int Health;
    public GameObject Drop;

    public ParticleEmitter Wake;

    public virtual void FixedUpdate()
    {
        if (player == null)
            player = GameObject.FindWithTag("Player");

        float playerDist = 0.0f;

        if (Health > 0)
        {
            if (player != null)
                playerDist = Vector3.Distance(transform.position, player.transform.position);
            
            // Exactly 30 units triggers neither patrol nor attack. A new AttackPlayer coroutine
            // starts on every step inside 30.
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
        // Set before the first yield, so the FixedUpdate that starts Die sees it immediately and
        // never starts a second one.
        Dying = true;

        float Sink = 0;

        // For 60 steps Ship drops 0.04 per step, 2.4 units in total, while its raw x and y
        // quaternion parts grow by 0.004 per step. After that the wake stops and Drop spawns.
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

        Wake.emit = false;
        Instantiate(Drop, transform.position, transform.rotation);

        // Sink resumes at 60, so 50 more steps add 2.0 units before the object is destroyed.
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
        // Keeps its default value whenever no branch below matches, which includes currentWaypoint
        // 4.
        Quaternion targetRotation = new Quaternion();

        // Separate ifs let a reached waypoint hand over to the next block in the same step.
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

        // With a fixed step of 0.02 s, Slerp covers 2% of the remaining turn on each call.
        transform.rotation = Quaternion.Slerp(transform.rotation, targetRotation, Time.deltaTime);

        // Thrust depends on the distance to Waypoint3 whatever the current index is, so within 4
        // units of it the ship stops pushing and only turns.
        if (Vector3.Distance(transform.position, Waypoint3.position) > 4)
            rigidbody.AddRelativeForce(Vector3.forward * 4);

    }

    public virtual IEnumerator AttackPlayer()
    {


        // player is non-null here because FixedUpdate starts this only after a successful lookup.
        float playerDist = Vector3.Distance(transform.position, player.transform.position);

        // Beyond 10 units the ship turns a deltaTime fraction toward the player and pushes with
        // force 2. At exactly 10 both movement blocks are skipped.
        if (playerDist > 10)
        {
            Quaternion targetRotation = Quaternion.LookRotation(player.transform.position - transform.position);
            transform.rotation = Quaternion.Lerp(transform.rotation, targetRotation, Time.deltaTime);
            rigidbody.AddRelativeForce(Vector3.forward * 2);
        }

        if (playerDist < 10)
        {
            // For example, with heading 90 and deltaTime 0.02, SmoothStep's eased fraction is
            // 0.001184, so the new heading is about 90.024. The result is a slow, continuous turn
            // while close.
            float strafeRotation = transform.eulerAngles.y + 20;
            Vector3 strafeTarget = transform.eulerAngles;
            strafeTarget.y = Mathf.SmoothStep(transform.eulerAngles.y, strafeRotation, Time.deltaTime);
            transform.eulerAngles = strafeTarget;
            rigidbody.AddRelativeForce(Vector3.forward * 2);
        }


        RaycastHit hit = new RaycastHit();

        // The rays test 14 units, longer than the 11-unit debug line. There is no forward check,
        // so only broadsides fire.
        Debug.DrawRay(transform.position, transform.right * 11, Color.green);

        if (Physics.Raycast(transform.position, transform.right, out hit, 14))
        {
            if (hit.collider.gameObject.tag == "Player")
            {
                if (reloading == false)
                {
                    
                    audio.Play();
                    // The right broadside uses cannons 4 to 6 and the left one uses 1 to 3. Each
                    // ball spawns one unit along its cannon's forward.
                    Instantiate(CannonBall, SideCannon5.position + SideCannon5.forward, SideCannon5.rotation);
					Instantiate(CannonBall, SideCannon4.position + SideCannon4.forward, SideCannon4.rotation);
                    Instantiate(CannonBall, SideCannon6.position + SideCannon6.forward, SideCannon6.rotation);
                    

                    reloading = true;
                    // After this wait the same coroutine resumes and goes on to the left-side
                    // check from the ship's later position.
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

                    reloading = true;
                    yield return new WaitForSeconds(1);
                    reloading = false;
                }

            }
        }
    }
}
