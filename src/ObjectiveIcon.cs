/*
 * Each frame, moves this object to the map objective's screen position, scaled to fractions of
 * screen width and height.
 */
using UnityEngine;
[System.Serializable]
public class ObjectiveIcon : MonoBehaviour {
	public MiniMap Map;
	
void Update () {
	Vector3 screenPos = Camera.main.WorldToScreenPoint(Map.Objective);
	Vector3 position = transform.position;
	position.x = screenPos.x/Screen.width;
	position.y = screenPos.y/Screen.height;
	transform.position = position;
	}
}
