/*
 * Steers a ship along three waypoints with rigidbody force: Goto1 reaches Waypoint1, and Goto2
 * sails to Waypoint2 and then Waypoint3. Each loop Slerps the heading toward its waypoint by
 * deltaTime, pushes forward along the ship's own axis with force 5, waits for the next physics
 * step, and ends within 3 units.
 */
using UnityEngine;
using System.Collections;

[System.Serializable]
public class ConvoyShip : MonoBehaviour {

public Transform Waypoint1;
public Transform Waypoint2;
public Transform Waypoint3;

public IEnumerator Goto1 () 
{
	while (Vector3.Distance(transform.position, Waypoint1.position) > 3)
	{
	Quaternion targetRotation = Quaternion.LookRotation(Waypoint1.position - transform.position);
    transform.rotation = Quaternion.Slerp(transform.rotation, targetRotation, Time.deltaTime);
	rigidbody.AddRelativeForce(Vector3.forward * 5);
	yield return new WaitForFixedUpdate ();	
	}
}

public IEnumerator Goto2 () 
{

	while (Vector3.Distance(transform.position, Waypoint2.position) > 3)
	{
	Quaternion targetRotation = Quaternion.LookRotation(Waypoint2.position - transform.position);
    transform.rotation = Quaternion.Slerp(transform.rotation, targetRotation, Time.deltaTime);
	rigidbody.AddRelativeForce(Vector3.forward * 5);
	yield return new WaitForFixedUpdate ();	
	}
	
	// Waypoint3 is reached only through Goto2, after Waypoint2.
	while (Vector3.Distance(transform.position, Waypoint3.position) > 3)
	{
	Quaternion targetRotation = Quaternion.LookRotation(Waypoint3.position - transform.position);
    transform.rotation = Quaternion.Slerp(transform.rotation, targetRotation, Time.deltaTime);
	rigidbody.AddRelativeForce(Vector3.forward * 5);
	yield return new WaitForFixedUpdate ();	
	}
}
}
