/*
 * Lays out the minimap at start. The attached GUI texture and Fill become squares whose side is
 * 0.26 of the screen width. Each square is offset by its full side, so it extends left and down
 * from its anchor. The Map camera's viewport is placed near the top-right corner of the screen.
 */
using System;
using UnityEngine;

[Serializable]
public class MapScale : MonoBehaviour
{
	public Camera Map;

	public GUITexture Fill;

	public virtual void Start()
	{
		Rect pixelInset = base.guiTexture.pixelInset;
		pixelInset.width = 0.26f * Screen.width;
		base.guiTexture.pixelInset = pixelInset;
		pixelInset = base.guiTexture.pixelInset;
		pixelInset.height = 0.26f * Screen.width;
		base.guiTexture.pixelInset = pixelInset;
		pixelInset = base.guiTexture.pixelInset;
		pixelInset.x = -0.26f * Screen.width;
		base.guiTexture.pixelInset = pixelInset;
		pixelInset = base.guiTexture.pixelInset;
		pixelInset.y = -0.26f * Screen.width;
		base.guiTexture.pixelInset = pixelInset;
		pixelInset = Fill.pixelInset;
		pixelInset.width = 0.26f * Screen.width;
		Fill.pixelInset = pixelInset;
		pixelInset = Fill.pixelInset;
		pixelInset.height = 0.26f * Screen.width;
		Fill.pixelInset = pixelInset;
		pixelInset = Fill.pixelInset;
		pixelInset.x = -0.26f * Screen.width;
		Fill.pixelInset = pixelInset;
		pixelInset = Fill.pixelInset;
		pixelInset.y = -0.26f * Screen.width;
		Fill.pixelInset = pixelInset;
		float margin = 0.175f;
		Rect rect = Map.rect;
		rect.x = 1f - margin;
		Map.rect = rect;
		rect = Map.rect;
		// Scaling by width over height makes vertical sizes match horizontal ones in pixels. On a
		// 1920 by 1080 screen, y ≈ 1 − 0.175 × 1.778 ≈ 0.689 and the height ≈ 0.224, giving a
		// square about 242 pixels wide.
		rect.y = 1f - margin * ((float)Screen.width / Screen.height);
		Map.rect = rect;
		rect = Map.rect;
		rect.width = 0.126f;
		Map.rect = rect;
		rect = Map.rect;
		// This reads the width of 0.126 that was just assigned, so the order of the steps matters.
		rect.height = Map.rect.width * ((float)Screen.width / Screen.height);
		Map.rect = rect;
	}

	public virtual void Main()
	{
	}
}
