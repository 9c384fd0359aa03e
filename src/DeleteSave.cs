/*
 * A touch held stationary on this GUITexture wipes every saved PlayerPrefs key, stores
 * CurrentQuest as Quest3, and reloads scene 0.
 */
using System;
using UnityEngine;

[Serializable]
public class DeleteSave : MonoBehaviour
{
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
				if(touch.phase == TouchPhase.Stationary && this.guiTexture.HitTest(touch.position))
				{
					PlayerPrefs.DeleteAll();
					// This is written after DeleteAll, so this key survives the wipe.
					PlayerPrefs.SetString("CurrentQuest", "Quest3");
					Application.LoadLevel(0);
				}
				index++;
			}
		}
	}
}
