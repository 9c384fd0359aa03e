using UnityEngine;
using System.Collections;

/// <summary>
/// The Kraken's body, driven by KrakenBoss. Each call plays its clip on this object's Animation;
/// the coroutines last the clip's length.
/// </summary>
[System.Serializable]
public class Kraken : MonoBehaviour
{
	public IEnumerator Encounter()
	{
		animation.Play("Encounter");
		yield return new WaitForSeconds(animation["Encounter"].length);
	}

	public IEnumerator Roar()
	{
		animation.Play("Roar");
		audio.Play();
		yield return new WaitForSeconds(animation["Roar"].length);
	}

	public IEnumerator Dive()
	{
		animation.Play("Dive");
		yield return new WaitForSeconds(animation["Dive"].length);
	}

	/// <summary>
	/// Called directly rather than as a coroutine, so it only starts the clip.
	/// </summary>
	public void Die()
	{
		animation.Play("Die");
	}
}
