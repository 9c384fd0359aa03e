/*
 * Pulses hit true for one frame when any of five instantiated cannonball objects enters the
 * trigger.
 */
using UnityEngine;
using System.Collections;
[System.Serializable]
public class HullCollision : MonoBehaviour {
	public bool hit;
	
IEnumerator OnTriggerEnter (Collider theCollision){
	
	if(theCollision.gameObject.name=="CannonBall1(Clone)"){
		hit=true;
		// Resuming one frame later clears the flag, so anything polling it sees it for just that
		// frame.
		yield return null;
		hit=false;
	}
	if(theCollision.gameObject.name=="CannonBall2(Clone)"){
		hit=true;
		yield return null;
		hit=false;
	}
	if(theCollision.gameObject.name=="CannonBall3(Clone)"){
		hit=true;
		yield return null;
		hit=false;
	}
	if(theCollision.gameObject.name=="CannonBall4(Clone)"){
		hit=true;
		yield return null;
		hit=false;
	}
	if(theCollision.gameObject.name=="CannonBall5(Clone)"){
		hit=true;
		yield return null;
		hit=false;
	}
}
}
