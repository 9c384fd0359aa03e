/*
 * Lowers the linked bandit's Health by 1 to 5 as cloned cannonballs enter this trigger, and a
 * GiantFist sets it straight to zero.
 */
using UnityEngine;

public class BanditHull : MonoBehaviour
{
	public EnemyShipBandit Bandit;
	
	
	public virtual void  OnTriggerEnter (Collider theCollision)
	{
		// The names differ, so at most one branch runs per contact. Health is not clamped and may
		// go negative.
		if (theCollision.gameObject.name == "CannonBall1(Clone)") Bandit.Health = Bandit.Health - 1 ;
		if (theCollision.gameObject.name == "CannonBall2(Clone)") Bandit.Health = Bandit.Health - 2 ;
		if (theCollision.gameObject.name == "CannonBall3(Clone)") Bandit.Health = Bandit.Health - 3 ;
		if (theCollision.gameObject.name == "CannonBall4(Clone)") Bandit.Health = Bandit.Health - 4 ;
		if (theCollision.gameObject.name == "CannonBall5(Clone)") Bandit.Health = Bandit.Health - 5 ;
		// The fist is matched without the clone suffix.
		if (theCollision.gameObject.name == "GiantFist") Bandit.Health = 0 ;
	}
}
