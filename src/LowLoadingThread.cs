/*
 * Sets the background loading thread priority to Low when the scene starts.
 */
using UnityEngine;
[System.Serializable]
public class LowLoadingThread : MonoBehaviour {

void Start () {

	Application.backgroundLoadingPriority = ThreadPriority.Low;
}
}
