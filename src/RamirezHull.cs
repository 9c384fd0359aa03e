/*
 * Reduces the linked RamirezDestroyer's Health by 1 to 5 when numbered cloned cannonballs enter
 * this trigger, with no GiantFist case.
 */
using UnityEngine;

public class RamirezHull : MonoBehaviour
{
	public RamirezDestroyer Destroyer;
	
	
	public virtual void  OnTriggerEnter (Collider theCollision)
	{
		// For example, CannonBall5(Clone) takes 5 points. Other objects do nothing, and Health has
		// no floor.
		if (theCollision.gameObject.name == "CannonBall1(Clone)") Destroyer.Health = Destroyer.Health - 1 ;
		if (theCollision.gameObject.name == "CannonBall2(Clone)") Destroyer.Health = Destroyer.Health - 2 ;
		if (theCollision.gameObject.name == "CannonBall3(Clone)") Destroyer.Health = Destroyer.Health - 3 ;
		if (theCollision.gameObject.name == "CannonBall4(Clone)") Destroyer.Health = Destroyer.Health - 4 ;
		if (theCollision.gameObject.name == "CannonBall5(Clone)") Destroyer.Health = Destroyer.Health - 5 ;
	}
}
