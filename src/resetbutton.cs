/*
 * Wipes all saved PlayerPrefs and reloads scene 0 when a touch begins on this GUI texture.
 */
using UnityEngine;

public class resetbutton : MonoBehaviour
{
	
	
	public virtual void Update ()
	{
		if (Input.touchCount > 0) {
			// Only the first touch is checked.
			Touch touch = Input.touches [0];
			if (touch.phase == TouchPhase.Began && guiTexture.HitTest (touch.position))
				Reset ();
		}
	}
	
	public virtual void  Reset ()
	{
		PlayerPrefs.DeleteAll ();
		Application.LoadLevel(0);
	}
}
