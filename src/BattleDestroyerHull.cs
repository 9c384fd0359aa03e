/*
 * Lowers the linked BattleShipDestroyer's Health when cloned cannonballs enter this trigger, by 1
 * to 5 by name, while a GiantFist zeroes it outright.
 */
using UnityEngine;

public class BattleDestroyerHull : MonoBehaviour
{
	public BattleShipDestroyer Destroyer;
	
	
	public virtual void  OnTriggerEnter (Collider theCollision)
	{
		// This logs every trigger entry, matched or not.
		Debug.Log ("enter");
		
		// Only one name can match a given object. A CannonBall5(Clone) costs 5 points, with no
		// floor on Health.
		if (theCollision.gameObject.name == "CannonBall1(Clone)") Destroyer.Health = Destroyer.Health - 1 ;
		if (theCollision.gameObject.name == "CannonBall2(Clone)") Destroyer.Health = Destroyer.Health - 2 ;
		if (theCollision.gameObject.name == "CannonBall3(Clone)") Destroyer.Health = Destroyer.Health - 3 ;
		if (theCollision.gameObject.name == "CannonBall4(Clone)") Destroyer.Health = Destroyer.Health - 4 ;
		if (theCollision.gameObject.name == "CannonBall5(Clone)") Destroyer.Health = Destroyer.Health - 5 ;
		if (theCollision.gameObject.name == "GiantFist") Destroyer.Health = 0 ;
	}
	
	
}
