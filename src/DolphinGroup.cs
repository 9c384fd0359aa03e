/*
 * Eases this object toward Target every frame, closing a deltaTime-scaled fraction of the gap.
 */
using UnityEngine;

[System.Serializable]
public class DolphinGroup : MonoBehaviour {

	public Transform Target;
	
	
	
	void Update () {
	transform.position = Vector3.Lerp (transform.position, Target.position, Time.deltaTime * 2); 	
	}                            
}
