using System;
using UnityEngine;

/// <summary>
/// Sizes this button's GUITexture square at a tenth of screen width, centred on its anchor. At 1000
/// px wide the inset is 100x100 at (-50,-50).
/// </summary>
[Serializable]
public class ButtonScale : MonoBehaviour
{
	public virtual void Start()
	{
		float num = 0.1f * (float)Screen.width;
		// Rect is a struct, so each edited copy must be written back to pixelInset for the change
		// to apply.
		Rect pixelInset = base.guiTexture.pixelInset;
		float num2;
		pixelInset.width = num2 = num;
		base.guiTexture.pixelInset = pixelInset;
		float num3 = 0.1f * (float)Screen.width;
		Rect pixelInset2 = base.guiTexture.pixelInset;
		float num5;
		pixelInset2.height = num5 = num3;
		base.guiTexture.pixelInset = pixelInset2;
		float num6 = -0.05f * (float)Screen.width;
		Rect pixelInset3 = base.guiTexture.pixelInset;
		float num8;
		pixelInset3.x = num8 = num6;
		base.guiTexture.pixelInset = pixelInset3;
		float num9 = -0.05f * (float)Screen.width;
		Rect pixelInset4 = base.guiTexture.pixelInset;
		float num11;
		pixelInset4.y = num11 = num9;
		base.guiTexture.pixelInset = pixelInset4;
	}

	public virtual void Main()
	{
	}
}
