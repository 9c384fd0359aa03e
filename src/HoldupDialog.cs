/*
 * Two-button touch dialog. While the Pay button is shown, a touch starting on Pay or Fight raises
 * the matching flag until the next fixed update. It then plays the close clip.
 */
using UnityEngine;
using System.Collections;

[System.Serializable]
public class HoldupDialog : MonoBehaviour {

	public bool Pay;
	public bool Fight;
	public GUITexture PayButton;
	public GUITexture FightButton;

	public virtual void Update () {
		// Pay's enabled state alone gates both buttons.
		if (PayButton.enabled) {
			if (Input.touchCount > 0) {
				foreach (Touch touch in Input.touches) {
					if (touch.phase == TouchPhase.Began && PayButton.HitTest(touch.position)) {
						StartCoroutine (PayHit ());
					}
					if (touch.phase == TouchPhase.Began && FightButton.HitTest(touch.position)) {
						StartCoroutine (FightHit ());
					}
				}
			}
		}
	}
	public virtual IEnumerator PayHit () {
		// Other scripts can read Pay during the short window before the next fixed step; it is
		// cleared before Close runs.
		Pay = true;
		yield return new WaitForFixedUpdate ();
		Pay = false;
		Close ();
	}
	public virtual IEnumerator FightHit () {
		Fight = true;
		yield return new WaitForFixedUpdate();
		Fight = false;
		Close ();
	}
	
	public virtual void Open () {
		animation.Play ("HoldupDialogOpen");
	}
	public virtual void Close () {
		animation.Play ("HoldupDialogClose");
	}
}
