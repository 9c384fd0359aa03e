/*
 * Moves a projectile 0.5 units forward each frame. On a trigger contact it spawns a splash for
 * Water, or an explosion for Terrain or anything tagged Destroyable, then destroys itself.
 */
using UnityEngine;
[System.Serializable]
public class FireBall : MonoBehaviour {
	public GameObject Splash;
	public GameObject Explosion;
	public ShipControl Player;

void Start(){
	Player = GameObject.FindWithTag("Player").GetComponent<ShipControl>();
}

void Update () {
	transform.Translate(Vector3.forward * 0.5f);
}

void OnTriggerEnter (Collider theCollision){
// Destroy takes effect at the end of the frame, so the later checks still run in this same call.
if(theCollision.gameObject.name=="Water")
{
	Instantiate(Splash,transform.position,Quaternion.identity);
	Destroy(gameObject);
}

if(theCollision.gameObject.name=="Terrain")
{
	Instantiate(Explosion,transform.position,Quaternion.identity);
	Destroy(gameObject);
}


if(theCollision.gameObject.tag=="Destroyable")
{
	Instantiate(Explosion,transform.position,Quaternion.identity);
	Destroy(gameObject);
}


}
}
