using UnityEngine;
using System.Collections;

/// <summary>
/// One of the Kraken's tentacles: Attack rises at the target point, strikes and sinks again.
/// </summary>
[System.Serializable]
public class Tenticle : MonoBehaviour
{
	public IEnumerator Attack(Vector3 target)
	{
		transform.position = target;
		animation.Play("Rise");
		yield return new WaitForSeconds(animation["Rise"].length);
		animation.Play("Strike");
		// A player ship within 5 units of the point when it strikes loses 10 health.
		GameObject player = GameObject.FindWithTag("Player");
		if (player != null && Vector3.Distance(player.transform.position, target) < 5)
			((ShipControl)player.GetComponent(typeof(ShipControl))).Health -= 10;
		yield return new WaitForSeconds(animation["Strike"].length);
		animation.Play("Sink");
		yield return new WaitForSeconds(animation["Sink"].length);
	}
}
