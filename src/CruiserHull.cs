/*
 * Takes 1 to 5 Health from the linked EnemyShipCruiser as numbered cloned cannonballs enter this
 * trigger, and sets it to zero on a GiantFist.
 */
using UnityEngine;

public class CruiserHull : MonoBehaviour
{
	public EnemyShipCruiser Cruiser;
	
	
	public virtual void  OnTriggerEnter (Collider theCollision)
	{
		// Names must match exactly. Health is not clamped, so repeated hits can push it below
		// zero.
		if (theCollision.gameObject.name == "CannonBall1(Clone)") Cruiser.Health = Cruiser.Health - 1 ;
		if (theCollision.gameObject.name == "CannonBall2(Clone)") Cruiser.Health = Cruiser.Health - 2 ;
		if (theCollision.gameObject.name == "CannonBall3(Clone)") Cruiser.Health = Cruiser.Health - 3 ;
		if (theCollision.gameObject.name == "CannonBall4(Clone)") Cruiser.Health = Cruiser.Health - 4 ;
		if (theCollision.gameObject.name == "CannonBall5(Clone)") Cruiser.Health = Cruiser.Health - 5 ;
		// The fist name has no clone suffix.
		if (theCollision.gameObject.name == "GiantFist") Cruiser.Health = 0 ;
	}
}
