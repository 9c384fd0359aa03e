/*
 * Lowers the linked AztecFrigate's Health when a cloned cannonball enters this trigger. The loss
 * equals the number in the ball's name: CannonBall3(Clone) costs 3 points.
 */
using UnityEngine;

public class AztecFrigateHull : MonoBehaviour
{
	public AztecFrigate AztecFrigate;
	
	
	public virtual void  OnTriggerEnter (Collider theCollision)
	{
		// Names must match exactly, so other objects change nothing. Health is never clamped and
		// can fall below zero.
		if (theCollision.gameObject.name == "CannonBall1(Clone)")
			this.AztecFrigate.Health = this.AztecFrigate.Health - 1 ;
		if (theCollision.gameObject.name == "CannonBall2(Clone)")
			this.AztecFrigate.Health = this.AztecFrigate.Health - 2 ;
		if (theCollision.gameObject.name == "CannonBall3(Clone)")
			this.AztecFrigate.Health = this.AztecFrigate.Health - 3 ; 
		if (theCollision.gameObject.name == "CannonBall4(Clone)")
			this.AztecFrigate.Health = this.AztecFrigate.Health - 4 ; 
		if (theCollision.gameObject.name == "CannonBall5(Clone)")
			this.AztecFrigate.Health = this.AztecFrigate.Health - 5 ; 
	}
}
