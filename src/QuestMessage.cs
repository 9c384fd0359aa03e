/*
 * Quest dialog with one button. A touch beginning on the visible button sets Okay until the next
 * fixed step, then plays the quest close clip.
 */
using UnityEngine;
using System.Collections;

[System.Serializable]
public class QuestMessage : MonoBehaviour {

	public bool Okay;
	public GUITexture Button;
	
	public virtual void Update () {
		if (Button.enabled) {
			if (Input.touchCount > 0) {
				foreach (Touch touch in Input.touches) {
					// Each touch beginning on the button starts its own Hit, so two in one frame
					// run Close twice.
					if (touch.phase == TouchPhase.Began && Button.HitTest(touch.position)) {
						StartCoroutine (Hit ());
					}
				}
			}
		}
	}
	public virtual IEnumerator Hit () {
		Okay = true;
		yield return new WaitForFixedUpdate ();
		Okay = false;
		Close ();
	}
	
	public virtual void Open () {
		animation.Play ("QuestMessageOpen");
	}
	public virtual void Close () {
		animation.Play ("QuestMessageClose");
	}
}
