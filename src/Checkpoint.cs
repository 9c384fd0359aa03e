/*
 * Marks a checkpoint tied to the PlayerPrefs "Location" value. Start moves Fire above it and hides
 * the border if Location already equals CheckpointNum; then every 5 s VisCheck restores half alpha
 * when Location holds another number. A player entering while Location differs gets a "Game Saved"
 * ticker message and the Fire moved here.
 */
using UnityEngine;
using System.Collections;

[System.Serializable]
public class Checkpoint : MonoBehaviour {

public Vector3 location;
public bool hit;

public GameObject Border;
public int CheckpointNum;
public Color color;
public Transform Fire;
public Ticker MsgTicker;
public bool Repeat = true; 

public IEnumerator Start () {

	if (PlayerPrefs.GetInt("Location") == CheckpointNum)
	{
	Fire.position = transform.position + transform.up*7;
	color.a = 0;
	Border.renderer.material.SetColor("_TintColor", color);
	}
while (Repeat)
{	
	VisCheck();
yield return new WaitForSeconds(5);
}
}

public void VisCheck() {
	if (PlayerPrefs.GetInt("Location") != CheckpointNum && color.a != 0.5f)
	{
	color.a = 0.5f;
	Border.renderer.material.SetColor("_TintColor", color);
	}
}



public void FixedUpdate () {
Border.transform.Rotate(Vector3.up * Time.deltaTime * 10);
}

public IEnumerator OnTriggerEnter (Collider theCollision) {

	if (theCollision.gameObject.tag == "Player" 
	&& PlayerPrefs.GetInt("Location") != CheckpointNum)
	{
	hit = true;
	StartCoroutine(MsgTicker.Message("Game Saved", Color.yellow));
	Fire.position = transform.position + transform.up*7;
	yield return null;
	hit = false;
	
	// Runs only if Location equals CheckpointNum after that frame; alpha shrinks by the fraction
	// deltaTime*10 each step, e.g. 0.5 to 0.4 at deltaTime 0.02.
	while (color.a > 0 && PlayerPrefs.GetInt("Location") == CheckpointNum)
	{
	color.a = Mathf.Lerp(color.a, 0, Time.deltaTime*10);
	Border.renderer.material.SetColor("_TintColor", color);
	yield return new WaitForFixedUpdate();
	}
	
	}
}
}
