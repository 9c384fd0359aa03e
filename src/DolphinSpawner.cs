/*
 * Spawns a Dolphins copy here when the player enters and destroys it five seconds after the player
 * leaves.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class DolphinSpawner : MonoBehaviour {
  public GameObject Dolphins;
  GameObject Spawn;
  
  public void OnTriggerEnter(Collider theCollision) {
    if (theCollision.gameObject.tag == "Player") {
      Destroy(GameObject.Find("DolphinArea(Clone)"));
      Spawn = Instantiate(Dolphins, transform.position, Quaternion.identity);
    }
  }
  
  public IEnumerator OnTriggerExit(Collider theCollision) {
    if (theCollision.gameObject.tag == "Player") {
      // Held locally because a re-entry during the wait replaces Spawn, and the older copy must
      // still be the one destroyed.
      GameObject Left = Spawn;
      yield return new WaitForSeconds(5);
      Destroy(Left);
    }
  }
}
