/*
 * Waits until all three forts are destroyed, then announces the den, plays the quest-complete cue,
 * lowers the flag, turns it white, raises it again and spawns the loot. Only after that does it
 * save the den count and this den's flag, which PirateDen reads at start.
 */
using System;
using UnityEngine;
using System.Collections;

[Serializable]
public class PirateDenEnemies : MonoBehaviour
{
	public MusicMan Music;
	public Ticker MsgTicker;
	
	public GameObject Fort1;
	public GameObject Fort2;
	public GameObject Fort3;
	
	public string DenNum;
	
	public GameObject Flag;
	public Transform FlagPos;
	public Transform LootSpwaner;
	public GameObject Loot;
	
	public IEnumerator Start()
	{
		MsgTicker = GameObject.Find("Ticker").GetComponent<Ticker>();
		// The ticker shows the stored count plus this den when the forts fall; the stored count is
		// raised only at the end. Leaving early saves neither the count nor this den.
		int DenCount;
		Music = GameObject.Find("Music").GetComponent<MusicMan>();
		// Unity compares destroyed objects equal to null, so this polls each fixed step until all
		// three forts are gone.
		while (Fort1 != null || Fort2 != null || Fort3 != null)
			yield return new WaitForFixedUpdate();
		DenCount = PlayerPrefs.GetInt("PirateDenCount") + 1;
		StartCoroutine(MsgTicker.Message("Pirate Den\nDestroyed...\n     " + DenCount.ToString() + "/5", new Color(1, 0.75f, 0, 0.5f)));
		Music.QuestComplete();
		yield return new WaitForSeconds(0.5f);
		// The flag drops 0.1 units per fixed step until its local y reaches zero; from 4.8 that
		// takes about 48 steps.
		while (Flag.transform.localPosition.y > 0)
		{
			Vector3 flagPosition = Flag.transform.localPosition;
			flagPosition.y -= 0.1f;
			Flag.transform.localPosition = flagPosition;
			yield return new WaitForFixedUpdate();
		}
		Flag.renderer.material.color = Color.white;
		yield return new WaitForSeconds(0.5f);
		while (Flag.transform.localPosition.y < 4.8f)
		{
			Vector3 flagPosition = Flag.transform.localPosition;
			flagPosition.y += 0.1f;
			Flag.transform.localPosition = flagPosition;
			yield return new WaitForFixedUpdate();
		}
		yield return new WaitForSeconds(0.5f);
		Instantiate(Loot, LootSpwaner.position, LootSpwaner.rotation);
		
		PlayerPrefs.SetInt("PirateDenCount", PlayerPrefs.GetInt("PirateDenCount") + 1);
		PlayerPrefs.SetInt("PirateDen" + DenNum, 1);
	}
}
