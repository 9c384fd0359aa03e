/*
 * Launches a projectile with a forward force of 1500 on spawn; on entering a trigger it spawns a
 * splash on Water, or an explosion on the Terrain object or Destroyable-tagged objects, then
 * destroys itself.
 */
using UnityEngine;

[System.Serializable]
public class CannonBall : MonoBehaviour {

public GameObject Splash;
public GameObject Explosion;

public void Start () {
rigidbody.AddRelativeForce (Vector3.forward * 1500);
}

public void OnTriggerEnter (Collider theCollision) {
	if (theCollision.gameObject.tag == "Water"){
	Instantiate(Splash, transform.position, Quaternion.identity);
	Destroy(gameObject);
	}
	if (theCollision.gameObject.name == "Terrain"){
	Instantiate (Explosion, transform.position, Quaternion.identity);
	Destroy(gameObject);
	}
	if (theCollision.gameObject.tag == "Destroyable"){
	Instantiate (Explosion, transform.position, Quaternion.identity);
	Destroy(gameObject);
	}
}
}
