/*
 * Sets a GUITexture's width from the tagged player's health each frame, finding that ShipControl
 * once it exists.
 */
using UnityEngine;

[System.Serializable]
public class HealthBar : MonoBehaviour {

	public ShipControl player;
	
	public virtual void Update () {
		if (player == null && GameObject.FindWithTag("Player") != null) {
			player = (ShipControl) GameObject.FindWithTag("Player").GetComponent(typeof(ShipControl));			
		} else {
			// Width is health × 0.003 of the screen width: health 100 on a 1000-pixel screen gives
			// 300 pixels.
			var healthPixel	= player.Health * 0.003f * Screen.width;
			Rect inset = guiTexture.pixelInset;
			inset.width = healthPixel;
			guiTexture.pixelInset = inset;
		}
	}
}
