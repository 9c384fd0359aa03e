/*
 * Drives an AI warship that steers by rigidbody force and fires cannonball prefabs. FixedUpdate
 * reads Health each physics step: below 1 it starts the sinking sequence, and from 1 to 45 it
 * makes the player the Target and starts Attack. Attack moves toward Target and fires either the
 * front pair or a four-gun broadside when a 16-unit ray hits Target's collider. The shared
 * reloading flag holds every volley for one second. AttackEnemies repeats Attack against Enemy1,
 * Enemy2 and Enemy3 in turn.
 */
using UnityEngine;
using System.Collections;

[System.Serializable]
public class AllyShip : MonoBehaviour {
	
public GameObject player;
public Transform Waypoint0;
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

public GameObject Enemy1;
public GameObject Enemy2;
public GameObject Enemy3;
public GameObject Target;

public bool reloading;
public int Health;

public void FixedUpdate () 
{
	if (player == null)
	player = GameObject.FindWithTag("Player");
	
	// Die is started again on every physics step while Health stays below 1, so its sink and tilt
	// steps repeat until the object is destroyed.
	if (Health <1)
	StartCoroutine(Die());
	
	else if (Health < 46)
	{
	Target = GameObject.FindWithTag("Player");
	StartCoroutine(Attack());
	}
}

public IEnumerator Die()
{
	// Each run lowers the hull 0.02 units and adds 0.004 to the raw x and y rotation components,
	// then stops the wake after 1.4 s and destroys the ship after 4.4 s.
	Vector3 shipPosition = Ship.position;
	shipPosition.y = Ship.position.y - 0.02f;
	Ship.position = shipPosition;
	Quaternion shipRotation = Ship.rotation;
	shipRotation.x = Ship.rotation.x + 0.004f;
	Ship.rotation = shipRotation;
	shipRotation = Ship.rotation;
	shipRotation.y = Ship.rotation.y + 0.004f;
	Ship.rotation = shipRotation;
	yield return new WaitForSeconds(1.4f);
	Wake.emit = false;
	yield return new WaitForSeconds(3);
	Destroy(gameObject);
}

public IEnumerator Goto0 () 
{

	// Turns by Slerp with deltaTime as the fraction and pushes along the ship's own forward axis
	// each physics step until within 3 units; Goto0 then goes on to Waypoint1.
	while (Vector3.Distance(transform.position, Waypoint0.position) > 3)
	{
	Quaternion targetRotation = Quaternion.LookRotation(Waypoint0.position - transform.position);
    transform.rotation = Quaternion.Slerp(transform.rotation, targetRotation, Time.deltaTime);
	rigidbody.AddRelativeForce(Vector3.forward * 12);
	yield return new WaitForFixedUpdate ();	
	}

	while (Vector3.Distance(transform.position, Waypoint1.position) > 3)
	{
	Quaternion targetRotation = Quaternion.LookRotation(Waypoint1.position - transform.position);
    transform.rotation = Quaternion.Slerp(transform.rotation, targetRotation, Time.deltaTime);
	rigidbody.AddRelativeForce(Vector3.forward * 12);
	yield return new WaitForFixedUpdate ();	
	}
}

public IEnumerator Goto1 () 
{
	while (Vector3.Distance(transform.position, Waypoint1.position) > 3)
	{
	Quaternion targetRotation = Quaternion.LookRotation(Waypoint1.position - transform.position);
    transform.rotation = Quaternion.Slerp(transform.rotation, targetRotation, Time.deltaTime);
	rigidbody.AddRelativeForce(Vector3.forward * 12);
	yield return new WaitForFixedUpdate ();	
	}
}

public IEnumerator Goto2 () 
{

	while (Vector3.Distance(transform.position, Waypoint2.position) > 3)
	{
	Quaternion targetRotation = Quaternion.LookRotation(Waypoint2.position - transform.position);
    transform.rotation = Quaternion.Slerp(transform.rotation, targetRotation, Time.deltaTime);
	rigidbody.AddRelativeForce(Vector3.forward * 8);
	yield return new WaitForFixedUpdate ();	
	}
}

public IEnumerator AttackEnemies () {


	// A null slot is skipped; each live enemy is attacked every physics step until destroyed, then
	// the next is taken, ending after Enemy3.
	if (Enemy1 != null)
	{
	Target = Enemy1;
	
		while (Enemy1 != null)
		{
		StartCoroutine(Attack());
		yield return new WaitForFixedUpdate ();	
		}
	}

	if (Enemy2 != null)
	{
	Target = Enemy2;
	
		while (Enemy2 != null)
		{
		StartCoroutine(Attack());
		yield return new WaitForFixedUpdate ();	
		}
	}	

	if (Enemy3 != null)
	{
	Target = Enemy3;
	
		while (Enemy3 != null)
		{
		StartCoroutine(Attack());
		yield return new WaitForFixedUpdate ();	
		}
	}	
}



public IEnumerator Attack () {

	float TargetDist;
	// Range picks the move: above 10 units, say 25, the ship Lerps toward Target; below 10 it
	// veers right while pushing on; at exactly 10 neither branch runs.
	TargetDist = Vector3.Distance(transform.position, Target.transform.position);
	
	if (TargetDist > 10)
	{
	Quaternion targetRotation = Quaternion.LookRotation(Target.transform.position - transform.position);
    transform.rotation = Quaternion.Lerp(transform.rotation, targetRotation, Time.deltaTime);
	rigidbody.AddRelativeForce(Vector3.forward * 4);
	}

	if (TargetDist < 10)
	{
	
	// Aims 10 degrees past the heading, and SmoothStep by deltaTime moves only a small part of
	// that, so the turn each step is small.
	float strafeRotation = transform.eulerAngles.y + 10;
	Vector3 strafedRotation = transform.eulerAngles;
	strafedRotation.y = Mathf.SmoothStep(transform.eulerAngles.y, strafeRotation, Time.deltaTime);
	transform.eulerAngles = strafedRotation;
	
	rigidbody.AddRelativeForce(Vector3.forward * 4);
	}
	
	RaycastHit hit;
	
	// Only a hit on Target's own collider counts, so any other object in the way blocks the shot.
	if (Physics.Raycast (transform.position, transform.forward, out hit, 16) 
	&& hit.collider == Target.collider && !reloading) 
	{
	audio.Play();
	Instantiate (CannonBall, FrontCannonA.position + FrontCannonA.forward, FrontCannonA.rotation);
	Instantiate (CannonBall, FrontCannonB.position + FrontCannonB.forward, FrontCannonB.rotation);
	reloading = true;
	// This Attack copy waits out the reload itself and stops if Target was destroyed meanwhile,
	// before the side checks read Target.collider.
	yield return new WaitForSeconds (1);
	reloading = false;
	if (Target == null) yield break;
	}
	
	Debug.DrawRay(transform.position, transform.right*11, Color.green);
	// Right is checked first; FireRight sets reloading before its first yield, so when the right
	// ray hits, the left check in the same pass fails.
	if (Physics.Raycast (transform.position, transform.right, out hit, 16) 
	&& hit.collider == Target.collider && !reloading) StartCoroutine(FireRight());
	
	Debug.DrawRay(transform.position, -transform.right*11, Color.green);
	if (Physics.Raycast (transform.position, -transform.right, out hit, 16) 
	&& hit.collider == Target.collider && !reloading) StartCoroutine(FireLeft());
}

/// <summary>
/// Cannons 5 to 8 fire right, and 1 to 4 fire left in FireLeft; each ball spawns one unit ahead of
/// its muzzle.
/// </summary>
public IEnumerator FireRight () {
audio.Play();
Instantiate (CannonBall, SideCannon5.position + SideCannon5.forward, SideCannon5.rotation);
Instantiate (CannonBall, SideCannon6.position + SideCannon6.forward, SideCannon6.rotation);
Instantiate (CannonBall, SideCannon7.position + SideCannon7.forward, SideCannon7.rotation);
Instantiate (CannonBall, SideCannon8.position + SideCannon8.forward, SideCannon8.rotation);
reloading = true;
yield return new WaitForSeconds (1);
reloading = false;
}

public IEnumerator FireLeft () {
audio.Play();
Instantiate (CannonBall, SideCannon1.position + SideCannon1.forward, SideCannon1.rotation);
Instantiate (CannonBall, SideCannon2.position + SideCannon2.forward, SideCannon2.rotation);
Instantiate (CannonBall, SideCannon3.position + SideCannon3.forward, SideCannon3.rotation);
Instantiate (CannonBall, SideCannon4.position + SideCannon4.forward, SideCannon4.rotation);
reloading = true;
yield return new WaitForSeconds (1);
reloading = false;
}

public void Destroy()
{
Destroy(gameObject);
}
}
