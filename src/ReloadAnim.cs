/*
 * Plays a 16-frame reload sequence on this object's GUITexture when the linked Button reports a
 * hit. Further hits are ignored until the sequence ends.
 */
using UnityEngine;
using System.Collections;

[System.Serializable]
public class ReloadAnim : MonoBehaviour {

	/// <summary>
	/// Needs at least 16 textures; indices 0 to 15 are shown in order.
	/// </summary>
	public Texture[] Images;
	/// <summary>
	/// Each frame lasts ReloadTime/16: 2 seconds gives 0.125 s per frame.
	/// </summary>
	public float ReloadTime;
	public Button Button;
	public bool Reloading;

	public virtual void Update () {
		if (Button.Hit && !Reloading) {
			StartCoroutine (Reload ());
			// Set in the same frame the coroutine starts, so later frames skip new starts until
			// the final wait ends.
			Reloading = true;
		}
	}
	public virtual IEnumerator Reload () {
		guiTexture.texture = Images[0];
		// WaitForSeconds uses scaled time, so the sequence halts while Time.timeScale is 0.
		yield return new WaitForSeconds (ReloadTime/16);
		guiTexture.texture = Images[1];
		yield return new WaitForSeconds (ReloadTime/16);
		guiTexture.texture = Images[2];
		yield return new WaitForSeconds (ReloadTime/16);
		guiTexture.texture = Images[3];
		yield return new WaitForSeconds (ReloadTime/16);
		guiTexture.texture = Images[4];
		yield return new WaitForSeconds (ReloadTime/16);
		guiTexture.texture = Images[5];
		yield return new WaitForSeconds (ReloadTime/16);
		guiTexture.texture = Images[6];
		yield return new WaitForSeconds (ReloadTime/16);
		guiTexture.texture = Images[7];
		yield return new WaitForSeconds (ReloadTime/16);
		guiTexture.texture = Images[8];
		yield return new WaitForSeconds (ReloadTime/16);
		guiTexture.texture = Images[9];
		yield return new WaitForSeconds (ReloadTime/16);
		guiTexture.texture = Images[10];
		yield return new WaitForSeconds (ReloadTime/16);
		guiTexture.texture = Images[11];
		yield return new WaitForSeconds (ReloadTime/16);
		guiTexture.texture = Images[12];
		yield return new WaitForSeconds (ReloadTime/16);
		guiTexture.texture = Images[13];
		yield return new WaitForSeconds (ReloadTime/16);
		guiTexture.texture = Images[14];
		yield return new WaitForSeconds (ReloadTime/16);
		guiTexture.texture = Images[15];
		yield return new WaitForSeconds (ReloadTime/16);
		// Cleared only after the wait that follows the last image, so that image stays shown and a
		// new reload can then begin.
		Reloading = false;
	}	
}
