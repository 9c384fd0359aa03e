using UnityEngine;
using System.Collections;

/// <summary>
/// The shop's marker, on "ShopTrigger". It stays closed until Quest2 unlocks the shop; Open shows
/// it the way a quest marker opens: the open clip, then the looping clip and the armed collider.
/// </summary>
[System.Serializable]
public class ShopTrigger : MonoBehaviour
{
	public IEnumerator Open()
	{
		animation.Play("QuestTriggerOpen");
		yield return new WaitForSeconds(animation["QuestTriggerOpen"].length);
		animation.Play("QuestTrigger");
		collider.enabled = true;
	}
}
