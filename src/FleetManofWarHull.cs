/*
 * Reduces the linked BattleShipManOfWar's Health by 1 to 5 as cloned cannonballs enter this
 * trigger, with the amount read from the ball's name.
 */
using UnityEngine;

public class FleetManofWarHull : MonoBehaviour
{
	public BattleShipManOfWar ManOfWar;
	
	
	public virtual void  OnTriggerEnter (Collider theCollision)
	{
		// Names must match exactly. Health has no floor, so it can become negative.
		if (theCollision.gameObject.name == "CannonBall1(Clone)") ManOfWar.Health = ManOfWar.Health - 1 ;
		if (theCollision.gameObject.name == "CannonBall2(Clone)") ManOfWar.Health = ManOfWar.Health - 2 ;
		if (theCollision.gameObject.name == "CannonBall3(Clone)") ManOfWar.Health = ManOfWar.Health - 3 ;
		if (theCollision.gameObject.name == "CannonBall4(Clone)") ManOfWar.Health = ManOfWar.Health - 4 ;
		if (theCollision.gameObject.name == "CannonBall5(Clone)") ManOfWar.Health = ManOfWar.Health - 5 ;
	}
}
