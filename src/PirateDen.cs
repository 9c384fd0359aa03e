/*
 * Removes itself at start if this den's saved flag is set; otherwise it spawns its enemy prefab
 * once, on the first trigger entry.
 */
using System;
using UnityEngine;

[Serializable]
public class PirateDen : MonoBehaviour
{
	public GameObject Enemies;
	
	public bool Active;
	
	public string DenNum;
	
	public void Start()
	{
		if (PlayerPrefs.GetInt("PirateDen" + DenNum) != 0)
			Destroy(gameObject);
	}
			
	public void OnTriggerEnter(Collider theCollision)
	{
		if (!Active)
		{
			Instantiate(Enemies, transform.position, Quaternion.identity);
			Active = true;
		}
	}
}
