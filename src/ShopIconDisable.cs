using UnityEngine;

/// <summary>
/// The shop icon, on "ShopIcon": hidden until Quest2 has unlocked the shop, then shown by Enable.
/// </summary>
[System.Serializable]
public class ShopIconDisable : MonoBehaviour
{
	public void Start()
	{
		// Quest2 is "Comp" once the shop is open, so a reload keeps the icon.
		if (PlayerPrefs.GetString("Quest2") != "Comp")
			guiTexture.enabled = false;
	}

	public void Enable()
	{
		guiTexture.enabled = true;
	}
}
