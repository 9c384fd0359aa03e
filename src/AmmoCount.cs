/*
 * Shows the Ammo value of the Player-tagged object's Cannons component as this object's GUIText,
 * looking that component up on frames where it is still unset.
 */
using System;
using UnityEngine;

[Serializable]
public class AmmoCount : MonoBehaviour
{
	public Cannons player;

	public virtual void Update()
	{
		if(this.player == null && GameObject.FindWithTag("Player") != null) this.player = (Cannons)GameObject.FindWithTag("Player").GetComponent(typeof(Cannons));
		else this.guiText.text = this.player.Ammo.ToString();
	}
}
