/*
 * Takes Health from the player's ShipControl when a cloned cannonball or fireball enters this
 * trigger.
 */
using UnityEngine;

public class PlayerHull : MonoBehaviour
{
	public ShipControl Hull;
	
	
	public virtual void  OnTriggerEnter (Collider theCollision)
	{
		if (theCollision.gameObject.name == "CannonBall1(Clone)") Hull.Health = Hull.Health - 1 ;
		if (theCollision.gameObject.name == "CannonBall2(Clone)") Hull.Health = Hull.Health - 2 ;
		if (theCollision.gameObject.name == "CannonBall3(Clone)") Hull.Health = Hull.Health - 3 ;
		// From here the player takes more than the ball number: CannonBall4 costs 5 and
		// CannonBall5 costs 7.
		if (theCollision.gameObject.name == "CannonBall4(Clone)") Hull.Health = Hull.Health - 5 ;
		if (theCollision.gameObject.name == "CannonBall5(Clone)") Hull.Health = Hull.Health - 7 ;
		// A fireball costs 30 points at once. Health is never clamped, so it can go below zero.
		if (theCollision.gameObject.name == "FireBall(Clone)") Hull.Health = Hull.Health - 30 ;
	}
	
	
}
