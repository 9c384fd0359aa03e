/*
 * Fades a black overlay in or out while stepping the "_Alpha" values of the cover and river
 * materials, once per fixed update. Falloff and RiverAlpha carry over between fades. Update starts
 * the exit fade when it has no player reference, which includes the first frame.
 */
using System;
using System.Collections;
using UnityEngine;

[Serializable]
public class CavernTransition : MonoBehaviour
{
	public Renderer Blackout;

	public Renderer Cover;

	public Renderer River;

	public float Falloff;

	public float RiverAlpha;

	public GameObject Player;

	public CavernTransition()
	{
		RiverAlpha = 2f;
	}

	public virtual void Update()
	{
		if (Player == null)
		{
			Player = GameObject.FindWithTag("Player");
			StartCoroutine(OnTriggerExit());
		}
	}

	public virtual IEnumerator OnTriggerEnter()
	{
		// The overlay's alpha rises 0.008 per step, so going from clear to opaque takes about 125
		// fixed updates, during which Falloff climbs about 0.75 and RiverAlpha about 25.
		while (Blackout.material.color.a < 1f)
		{
			Color color = Blackout.material.color;
			color.a += 0.008f;
			Blackout.material.color = color;
			Falloff += 0.006f;
			Cover.material.SetFloat("_Alpha", Falloff);
			RiverAlpha += 0.2f;
			River.material.SetFloat("_Alpha", RiverAlpha);
			yield return new WaitForFixedUpdate();
		}
		River.enabled = false;
	}

	public virtual IEnumerator OnTriggerExit()
	{
		// The river renderer is turned back on here because the enter fade switches it off when it
		// ends.
		River.enabled = true;
		while (Blackout.material.color.a > 0f)
		{
			Color color = Blackout.material.color;
			color.a -= 0.008f;
			Blackout.material.color = color;
			Falloff -= 0.006f;
			Cover.material.SetFloat("_Alpha", Falloff);
			RiverAlpha -= 0.2f;
			River.material.SetFloat("_Alpha", RiverAlpha);
			yield return new WaitForFixedUpdate();
		}
	}

	/// <summary>
	/// Snaps the overlay and both shader values back to their starting levels at once, with no
	/// fade.
	/// </summary>
	public virtual void Opaque()
	{
		Color color = Blackout.material.color;
		color.a = 0f;
		Blackout.material.color = color;
		Falloff = 0f;
		Cover.material.SetFloat("_Alpha", Falloff);
		RiverAlpha = 2f;
		River.material.SetFloat("_Alpha", RiverAlpha);
	}

	public virtual void Main()
	{
	}
}
