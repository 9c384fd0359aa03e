/*
 * Places a GUITexture icon at the screen position of Map.Challenge as 0 to 1 screen fractions, and
 * shows it only while Map.ChallengeActive is true.
 */
using UnityEngine;

[System.Serializable]
public class ChallengeIcon : MonoBehaviour {

public MiniMap Map;

public void Update () {
	
	Vector3 screenPos = Camera.main.WorldToScreenPoint (Map.Challenge); 
	
	Vector3 iconPos = transform.position;
	iconPos.x = screenPos.x/Screen.width;
	transform.position = iconPos;
	iconPos = transform.position;
	iconPos.y = screenPos.y/Screen.height;
	transform.position = iconPos;
	
	if (Map.ChallengeActive)
	guiTexture.enabled = true;
	else
	guiTexture.enabled = false;
}
}
