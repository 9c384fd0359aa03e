/*
 * Destroys its game object life seconds after Start runs; life is a whole number.
 */
using UnityEngine;
using System.Collections;
[System.Serializable]
public class ParticleDestroy : MonoBehaviour {
	public int life;
	
IEnumerator Start() {  

    // wait
    yield return new WaitForSeconds(life);

    // destroy
    Destroy(gameObject);
}
}
