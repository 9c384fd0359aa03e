/*
 * Keeps this object easing toward a point beside the Target's on-screen position, and plays its
 * bubble animation when Speak is called.
 */
using UnityEngine;

public class SpeechBubble : MonoBehaviour
{
	public Transform Target;
	
	
	
	public virtual void  Update ()
	{
		if (Target != null) {
			// WorldToScreenPoint gives pixels, and dividing by the screen size turns them into 0
			// to 1 fractions, offset 0.08 right and 0.25 up.
			Vector3 pos = Camera.main.WorldToScreenPoint (Target.position) ;
			Vector3 newPos = transform.position;
			// The Lerp factor deltaTime*10 at 60 fps is about 0.17, so each frame closes roughly a
			// sixth of the gap.
			newPos.x = Mathf.Lerp (transform.position.x, pos.x / Screen.width + 0.08f, Time.deltaTime*10) ;
			transform.position = newPos;
			newPos = transform.position;
			newPos.y = Mathf.Lerp (transform.position.y, pos.y / Screen.height + 0.25f, Time.deltaTime*10) ;
			transform.position = newPos;
		}
	}
	
	public virtual void Speak()
	{
		animation.Play("SpeechBubble");
	}
}
