/*
 * OK-button dialog. While the button is shown, a touch starting on it sets Okay until the next
 * fixed update, then plays the close clip.
 */
using UnityEngine;
using System.Collections;

[System.Serializable]
public class Message : MonoBehaviour {

	public bool Okay;
	public GUITexture Button;
	
	public virtual void Update () {
		if (Button.enabled) {
			if (Input.touchCount > 0) {
				foreach (Touch touch in Input.touches) {
					if (touch.phase == TouchPhase.Began && Button.HitTest(touch.position)) {
						StartCoroutine (Hit ());
					}
				}
			}
		}
	}
	public virtual IEnumerator Hit () {
		// Okay is a brief pulse for other scripts to read.
		Okay = true;
		yield return new WaitForFixedUpdate ();
		Okay = false;
		Close ();
	}
	
	public virtual void Open () {
		animation.Play ("MessageOpen");
	}
	public virtual void Close () {
		animation.Play ("MessageClose");
	}
}
