using System;
using UnityEngine;

/// <summary>
/// Sizes the minimap frame and fill to 26% of screen width and fits the map camera viewport into
/// the top-right corner.
/// </summary>
[Serializable]
public class MapScale : MonoBehaviour
{
	public Camera Map;

	public GUITexture Fill;

	public virtual void Start()
	{
		float num = 0.26f * (float)Screen.width;
		Rect pixelInset = base.guiTexture.pixelInset;
		float num2;
		pixelInset.width = num2 = num;
		base.guiTexture.pixelInset = pixelInset;
		float num3 = 0.26f * (float)Screen.width;
		Rect pixelInset2 = base.guiTexture.pixelInset;
		float num5;
		pixelInset2.height = num5 = num3;
		base.guiTexture.pixelInset = pixelInset2;
		// An offset of minus the full size puts the frame's top-right corner on its anchor, unlike
		// ButtonScale's centring.
		float num6 = -0.26f * (float)Screen.width;
		Rect pixelInset3 = base.guiTexture.pixelInset;
		float num8;
		pixelInset3.x = num8 = num6;
		base.guiTexture.pixelInset = pixelInset3;
		float num9 = -0.26f * (float)Screen.width;
		Rect pixelInset4 = base.guiTexture.pixelInset;
		float num11;
		pixelInset4.y = num11 = num9;
		base.guiTexture.pixelInset = pixelInset4;
		float num12 = 0.26f * (float)Screen.width;
		Rect pixelInset5 = Fill.pixelInset;
		float num14;
		pixelInset5.width = num14 = num12;
		Fill.pixelInset = pixelInset5;
		float num15 = 0.26f * (float)Screen.width;
		Rect pixelInset6 = Fill.pixelInset;
		float num17;
		pixelInset6.height = num17 = num15;
		Fill.pixelInset = pixelInset6;
		float num18 = -0.26f * (float)Screen.width;
		Rect pixelInset7 = Fill.pixelInset;
		float num20;
		pixelInset7.x = num20 = num18;
		Fill.pixelInset = pixelInset7;
		float num21 = -0.26f * (float)Screen.width;
		Rect pixelInset8 = Fill.pixelInset;
		float num23;
		pixelInset8.y = num23 = num21;
		Fill.pixelInset = pixelInset8;
		// Viewport units run 0..1 per axis. The 0.175 margin is scaled by the aspect on y so the
		// gap is the same in pixels.
		float num24 = 0.175f;
		float num25 = 1f - num24;
		Rect rect = Map.rect;
		float num27;
		rect.x = num27 = num25;
		Map.rect = rect;
		// At 16:9 the y margin is 0.175*1.78≈0.311, so the viewport starts at y≈0.689.
		float num28 = 1f - num24 * ((float)Screen.width * 1f / (float)Screen.height);
		Rect rect2 = Map.rect;
		float num30;
		rect2.y = num30 = num28;
		Map.rect = rect2;
		float num31 = 0.126f;
		Rect rect3 = Map.rect;
		float num33;
		rect3.width = num33 = num31;
		Map.rect = rect3;
		// Height is width times aspect so the viewport is square in pixels: 0.126*1.78≈0.224.
		float num34 = Map.rect.width * ((float)Screen.width * 1f / (float)Screen.height);
		Rect rect4 = Map.rect;
		float num36;
		rect4.height = num36 = num34;
		Map.rect = rect4;
	}

	public virtual void Main()
	{
	}
}
