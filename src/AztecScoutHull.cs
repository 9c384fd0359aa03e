/*
 * Reduces the linked AztecScout's Health when a cloned cannonball enters this trigger, by the
 * number in the ball's name, from 1 to 5.
 */
using UnityEngine;

public class AztecScoutHull : MonoBehaviour
{
	public AztecScout AztecScout;
	
	
	public virtual void  OnTriggerEnter (Collider theCollision)
	{
		// Only exact names count: a CannonBall4(Clone) takes 4 points and any other object leaves
		// Health as it is, even below zero.
		if (theCollision.gameObject.name == "CannonBall1(Clone)")
			this.AztecScout.Health = this.AztecScout.Health - 1 ;
		if (theCollision.gameObject.name == "CannonBall2(Clone)")
			this.AztecScout.Health = this.AztecScout.Health - 2 ;
		if (theCollision.gameObject.name == "CannonBall3(Clone)")
			this.AztecScout.Health = this.AztecScout.Health - 3 ; 
		if (theCollision.gameObject.name == "CannonBall4(Clone)")
			this.AztecScout.Health = this.AztecScout.Health - 4 ; 
		if (theCollision.gameObject.name == "CannonBall5(Clone)")
			this.AztecScout.Health = this.AztecScout.Health - 5 ; 
	}
}
