/*
 * Sets Hit during a physics step when any touch begins on this object's GUITexture, and clears it
 * otherwise.
 */
using System;
using UnityEngine;

[Serializable]
public class Button : MonoBehaviour
{
	public bool Hit;

	public virtual void FixedUpdate()
	{
		if(Input.touchCount > 0)
		{
			var touches = Input.touches;
			var index = 0;
			var count = touches.Length;
			// Cleared before the scan so that Hit reflects only the touches seen in this step.
			this.Hit = false;
			while(index < count)
			{
				var touch = touches[index];
				if(touch.phase == TouchPhase.Began && this.guiTexture.HitTest(touch.position)) this.Hit = true;
				index++;
			}
		}
		else this.Hit = false;
	}
}
