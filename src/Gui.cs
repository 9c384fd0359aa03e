/*
 * Each method plays one fixed-named clip on the attached Animation component: fade in, fade out,
 * disable or enable.
 */
using UnityEngine;

[System.Serializable]
public class Gui : MonoBehaviour {

	public virtual void FadeIn () {
		animation.Play ("GuiFadeIn");
	}
	public virtual void FadeOut () {
		animation.Play ("GuiFadeOut");
	}
	public virtual void Disable () {
		animation.Play ("GuiDisable");
	}
	public virtual void Enable () {
		animation.Play ("GuiEnable");
	}
}
