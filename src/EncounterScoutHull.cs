/*
 * Subtracts 1 to 5 from the linked EncounterScout's Health as cloned cannonballs enter this
 * trigger, and a GiantFist sets it to zero.
 */
using UnityEngine;

public class EncounterScoutHull : MonoBehaviour
{
	public EncounterScout Scout;
	
	
	public virtual void  OnTriggerEnter (Collider theCollision)
	{
		// This logs every entering object, before the name checks.
		Debug.Log ("enter");
		
		// At most one name matches a given object. Health can drop below zero.
		if (theCollision.gameObject.name == "CannonBall1(Clone)") Scout.Health = Scout.Health - 1 ;
		if (theCollision.gameObject.name == "CannonBall2(Clone)") Scout.Health = Scout.Health - 2 ;
		if (theCollision.gameObject.name == "CannonBall3(Clone)") Scout.Health = Scout.Health - 3 ;
		if (theCollision.gameObject.name == "CannonBall4(Clone)") Scout.Health = Scout.Health - 4 ;
		if (theCollision.gameObject.name == "CannonBall5(Clone)") Scout.Health = Scout.Health - 5 ;
		if (theCollision.gameObject.name == "GiantFist") Scout.Health = 0 ;
	}
}
