/*
 * Stops the particle emitter after 0.2 seconds, then destroys the object three seconds later.
 */
using UnityEngine;
using System.Collections;
[System.Serializable]
public class Explosion : MonoBehaviour {
	public ParticleEmitter ajh;
IEnumerator Start() {  
    // run
    yield return new WaitForSeconds(0.2f);

    ajh.emit=false;
    yield return new WaitForSeconds(3);

    // destroy
    Destroy(gameObject);
}
}
