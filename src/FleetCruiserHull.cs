/*
 * Takes Health off the linked BattleShipCruiser when a numbered cloned cannonball enters this
 * trigger, by that number; there is no GiantFist case.
 */
using UnityEngine;

public class FleetCruiserHull : MonoBehaviour
{
	public BattleShipCruiser Cruiser;
	
	
	public virtual void  OnTriggerEnter (Collider theCollision)
	{
		// A CannonBall4(Clone) costs 4 points. Unmatched objects do nothing, and Health is not
		// clamped.
		if (theCollision.gameObject.name == "CannonBall1(Clone)") Cruiser.Health = Cruiser.Health - 1 ;
		if (theCollision.gameObject.name == "CannonBall2(Clone)") Cruiser.Health = Cruiser.Health - 2 ;
		if (theCollision.gameObject.name == "CannonBall3(Clone)") Cruiser.Health = Cruiser.Health - 3 ;
		if (theCollision.gameObject.name == "CannonBall4(Clone)") Cruiser.Health = Cruiser.Health - 4 ;
		if (theCollision.gameObject.name == "CannonBall5(Clone)") Cruiser.Health = Cruiser.Health - 5 ;
	}
}
