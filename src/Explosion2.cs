/*
 * Destroys its game object 1.5 seconds after it starts.
 */
using UnityEngine;
using System.Collections;
[System.Serializable]
public class Explosion2 : MonoBehaviour {
IEnumerator Start() {  

    yield return new WaitForSeconds(1.5f);

    // destroy
    Destroy(gameObject);
}
}
