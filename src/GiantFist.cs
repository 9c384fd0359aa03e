/*
 * Spawns an explosion at its own position whenever it touches a Destroyable-tagged object.
 */
using UnityEngine;
[System.Serializable]
public class GiantFist : MonoBehaviour {
	public GameObject Explosion;
	
void OnTriggerEnter (Collider theCollision){
if(theCollision.gameObject.tag=="Destroyable"){
Instantiate(Explosion,transform.position,Quaternion.identity);
}
}
}
