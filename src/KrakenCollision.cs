/*
 * Latches hit to true when any of five instantiated cannonball objects enters the trigger; nothing
 * here resets it.
 */
using UnityEngine;
[System.Serializable]
public class KrakenCollision : MonoBehaviour {	
	public bool hit;

void OnTriggerEnter (Collider theCollision){
	
	// Names must include the (Clone) suffix.
	if(theCollision.gameObject.name=="CannonBall1(Clone)")
		hit=true;
	if(theCollision.gameObject.name=="CannonBall2(Clone)")
		hit=true;
	if(theCollision.gameObject.name=="CannonBall3(Clone)")
		hit=true;
	if(theCollision.gameObject.name=="CannonBall4(Clone)")
		hit=true;
	if(theCollision.gameObject.name=="CannonBall5(Clone)")
		hit=true;

}
}
