/*
 * Each frame, including in the editor, moves this object to Target's screen position, scaled into
 * 0–1 fractions of the screen.
 */
using UnityEngine;
[System.Serializable]
[ExecuteInEditMode]
public class MapIcon : MonoBehaviour {
	public Transform Target;
void Update(){
if(Target!=null){
Vector3 screenPos = Camera.main.WorldToScreenPoint(Target.position);
Vector3 position = transform.position;
position.x = screenPos.x/Screen.width;
position.y = screenPos.y/Screen.height;
transform.position = position;
}
}
}
