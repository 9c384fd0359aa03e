/*
 * Shows ammo as Ammo/MaxAmmo text and picks a circle texture from Images by the ammo fraction.
 */
using System;
using Boo.Lang.Runtime;
using UnityEngine;

[Serializable]
public class AmmoCount2 : MonoBehaviour
{
	public Cannons player;
	public GUITexture Circle;
	public Texture[] Images;
	public float Percent;

	public virtual void Update()
	{
		if(this.player == null) this.player = (Cannons)GameObject.FindWithTag("Player").GetComponent(typeof(Cannons));
		else this.guiText.text = RuntimeServices.op_Addition(RuntimeServices.op_Addition(this.player.Ammo.ToString(), "/"), this.player.MaxAmmo.ToString());
		// Scales to 0..40: Ammo 20 of 40 gives 20, and a full load gives 40, so Images needs 41
		// entries.
		this.Percent = this.player.Ammo * 40 / this.player.MaxAmmo;
		this.Circle.texture = this.Images[(int)this.Percent];
	}
}
