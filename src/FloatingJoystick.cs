/*
 * Drives a floating joystick. A touch that begins in the left half, below 70% of screen height,
 * shows Wheel and Joy and centres the Wheel there. Left-half touches then drag the knob within a
 * square around the Wheel, setting position, rotation and offset. With no touches both textures
 * hide and position resets.
 */
using System;
using UnityEngine;

[Serializable]
public class FloatingJoystick : MonoBehaviour
{
	public Vector2 position;
	public float offset;
	public Quaternion rotation;
	public GUITexture Wheel;
	public GUITexture Joy;

	public virtual void Update()
	{
		if(Input.touchCount > 0)
		{
			var touches = Input.touches;
			var index = 0;
			var count = touches.Length;
			while(index < count)
			{
				var touch = touches[index];
				if(touch.phase == TouchPhase.Began)
				{
					if(touch.position.x / Screen.width < 0.5f)
					{
						if(touch.position.y / Screen.height < 0.7f)
						{
							this.Wheel.enabled = true;
							this.Joy.enabled = true;
							// Subtracting 111 puts the Wheel reference point (inset plus 111, used
							// below) on the touch.
							var wheelInset = this.Wheel.pixelInset;
							wheelInset.x = touch.position.x - 111;
							this.Wheel.pixelInset = wheelInset;
							
							wheelInset = this.Wheel.pixelInset;
							wheelInset.y = touch.position.y - 111;
							this.Wheel.pixelInset = wheelInset;
						}
					}
				}
				// This runs for every touch phase, so with several left-half touches the last one
				// in the array sets the values.
				if(touch.position.x / Screen.width < 0.5f)
				{
					var knobInset = this.Joy.pixelInset;
					knobInset.x = Mathf.Clamp(touch.position.x, this.Wheel.pixelInset.x + 31, this.Wheel.pixelInset.x + 191) - 32;
					this.Joy.pixelInset = knobInset;
					
					knobInset = this.Joy.pixelInset;
					knobInset.y = Mathf.Clamp(touch.position.y, this.Wheel.pixelInset.y + 31, this.Wheel.pixelInset.y + 191) - 32;
					this.Joy.pixelInset = knobInset;
					// Each axis spans -1 to 1: with reference x 211 and touch x 350, the knob
					// centre clamps to 291, giving (291 - 211) / 80 = 1.
					this.position = (new Vector2(this.Joy.pixelInset.x + 32, this.Joy.pixelInset.y + 32) - new Vector2(this.Wheel.pixelInset.x + 111, this.Wheel.pixelInset.y + 111)) / 80;
					this.rotation = Quaternion.LookRotation(new Vector3(this.Wheel.pixelInset.x + 111, 0, this.Wheel.pixelInset.y + 111) - new Vector3(touch.position.x, 0, touch.position.y));
					this.offset = Vector2.Distance(new Vector2(this.Wheel.pixelInset.x + 111, this.Wheel.pixelInset.y + 111), new Vector2(this.Joy.pixelInset.x + 32, this.Joy.pixelInset.y + 32));
				}
				index++;
			}
		}
		if(Input.touchCount == 0)
		{
			this.Wheel.enabled = false;
			this.Joy.enabled = false;
			this.position = new Vector2(0, 0);
		}
	}

	public virtual void Disable()
	{
		this.position = new Vector2(0, 0);
		this.Wheel.enabled = false;
		this.Joy.enabled = false;
		this.enabled = false;
	}
}
