/*
 * Makes this object's AudioSource ignore the global AudioListener volume.
 */
using UnityEngine;
[System.Serializable]
public class IgnoreListenerVolume : MonoBehaviour {

void Start () {
	audio.ignoreListenerVolume = true;
	}
}
