/*
 * Sets the application's target frame rate to 40 at startup.
 */
using UnityEngine;
[System.Serializable]
public class FPSlimit : MonoBehaviour {
	
void Start () {
	
	Application.targetFrameRate = 40;
}

}
