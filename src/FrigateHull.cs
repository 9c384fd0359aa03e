/*
 * Lowers the linked EnemyShipFrigate's Health by the cannonball number on each cloned-ball trigger
 * entry, and a GiantFist sets it to zero.
 */
using UnityEngine;

public class FrigateHull : MonoBehaviour
{
	public EnemyShipFrigate Frigate;
	
	
	public virtual void  OnTriggerEnter (Collider theCollision)
	{
		// This logs every entry, matched or not.
		Debug.Log ("enter");
		
		// For example, a CannonBall1(Clone) takes 1 point. Health is never clamped below.
		if (theCollision.gameObject.name == "CannonBall1(Clone)") Frigate.Health = Frigate.Health - 1 ;
		if (theCollision.gameObject.name == "CannonBall2(Clone)") Frigate.Health = Frigate.Health - 2 ;
		if (theCollision.gameObject.name == "CannonBall3(Clone)") Frigate.Health = Frigate.Health - 3 ;
		if (theCollision.gameObject.name == "CannonBall4(Clone)") Frigate.Health = Frigate.Health - 4 ;
		if (theCollision.gameObject.name == "CannonBall5(Clone)") Frigate.Health = Frigate.Health - 5 ;
		// Zero is set directly, whatever Health was.
		if (theCollision.gameObject.name == "GiantFist") Frigate.Health = 0 ;
	}
	
	
}
