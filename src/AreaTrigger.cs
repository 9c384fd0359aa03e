/*
 * Turns Player-tagged collider crossings of this trigger into the public flags enter and exit,
 * each set for about one frame.
 */
using UnityEngine;
using System.Collections;

public class AreaTrigger : MonoBehaviour {
    public bool exit = false;
   	public bool enter = false;
   	
   	public IEnumerator OnTriggerEnter(Collider theCollision) {
        if (theCollision.gameObject.tag == "Player") {
            enter = true;
            
            // Unity runs this message as a coroutine, and resuming next frame clears the flag.
            yield return null;
            
            enter = false;
        }
    }
    
    public IEnumerator OnTriggerExit(Collider theCollision) {
        if (theCollision.gameObject.tag == "Player") {
            exit = true;
            
            yield return null;
            
            exit = false;
        }
    }
}
