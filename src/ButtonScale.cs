/*
 * Sizes the attached GUI texture once at start to a square one tenth of the screen width.
 */
using System;
using UnityEngine;

[Serializable]
public class ButtonScale : MonoBehaviour
{
	public virtual void Start()
	{
		Rect pixelInset = base.guiTexture.pixelInset;
		pixelInset.width = 0.1f * Screen.width;
		base.guiTexture.pixelInset = pixelInset;
		pixelInset = base.guiTexture.pixelInset;
		pixelInset.height = 0.1f * Screen.width;
		base.guiTexture.pixelInset = pixelInset;
		pixelInset = base.guiTexture.pixelInset;
		// An offset of minus half the side centres the square on the texture's position: a
		// 1000-pixel-wide screen gives 100 by 100 at (-50, -50).
		pixelInset.x = -0.05f * Screen.width;
		base.guiTexture.pixelInset = pixelInset;
		pixelInset = base.guiTexture.pixelInset;
		pixelInset.y = -0.05f * Screen.width;
		base.guiTexture.pixelInset = pixelInset;
	}

	public virtual void Main()
	{
	}
}
