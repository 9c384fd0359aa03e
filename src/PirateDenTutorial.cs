/*
 * On the first trigger entry, points the camera here and opens the message, then waits for Okay
 * before marking itself active and returning the camera to the player.
 */
using System;
using UnityEngine;
using System.Collections;

[Serializable]
public class PirateDenTutorial : MonoBehaviour
{
	public bool Active;
	
	public ShipCamera Cam;
	public Message Message;
	
	public IEnumerator OnTriggerEnter()
	{
		if (!Active)
		{
			Cam.target = transform;
			Message.Open();
			while (!Message.Okay)
				yield return null;
			Active = true;
			Cam.target = GameObject.FindWithTag("Player").GetComponent<Transform>();
		}
	}
}
