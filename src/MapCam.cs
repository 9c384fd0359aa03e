/*
 * Moves the camera. In map mode, touch drags pan it on X and Z within fixed bounds. Otherwise it
 * tracks the tagged player's X and Z and keeps its own height.
 */
using UnityEngine;

[System.Serializable]
public class MapCam : MonoBehaviour {

	public WorldMap World;

	public virtual void FixedUpdate () {
		if (World.MapMode) {
			if (Input.touchCount > 0) {
				foreach (Touch touch in Input.touches) {
					Vector3 posX = transform.position;
					// Moves opposite the finger at four units per pixel of drag, clamped to
					// -400..400 on X and -500..300 on Z; each touch adds its own move.
					posX.x = Mathf.Clamp(transform.position.x + touch.deltaPosition.x * -4 , -400,400);
					transform.position = posX;
					Vector3 posZ = transform.position;
					posZ.z = Mathf.Clamp(transform.position.z + touch.deltaPosition.y * -4 , -500,300);
					transform.position = posZ;
				}
			}
		} 
		if (!World.MapMode) {
			var goPlayer = (Transform) GameObject.FindWithTag("Player").GetComponent(typeof(Transform));
			Vector3 followX = transform.position;
			followX.x = goPlayer.position.x;
			transform.position = followX;
			Vector3 followZ = transform.position;
			followZ.z = goPlayer.position.z;
			transform.position = followZ;
		}
	}
}
