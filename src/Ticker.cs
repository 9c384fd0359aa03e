/*
 * Shows a GUI text message that fades in while drifting upward, holds for a second, then fades
 * out. Start hides the text first. Message and Move are iterator coroutines and only run when
 * something iterates them, such as StartCoroutine.
 */
using UnityEngine;
using System.Collections;

public class Ticker : MonoBehaviour
{
	
	
	public virtual void Start ()
	{
		// Zero alpha keeps the text invisible until Message fades it in.
		Color col = guiText.material.color;
		col.a = 0;
		guiText.material.color = col;
	}
	
	public virtual IEnumerator  Message (string Msg, Color Col)
	{
		guiText.text = Msg;
		guiText.material.color = Col;
		// The caller's alpha is overwritten with zero, so every fade-in starts from invisible.
		Color col = guiText.material.color;
		col.a = 0;
		guiText.material.color = col;
		Vector3 pos = transform.position;
		pos.y = 0.8f;
		transform.position = pos;
		
		// Alpha rises 0.05 per step, so it takes about 20 steps to reach 1, and the text rises
		// 0.001 each step, about 0.02 in all.
		while (guiText.material.color.a < 1) {
			col = guiText.material.color;
			col.a += 0.05f;
			guiText.material.color = col;
			pos = transform.position;
			pos.y += 0.001f;
			transform.position = pos;
			yield return typeof(WaitForFixedUpdate);
		}
		
		yield return new WaitForSeconds (1) ;
		
		// The fade-out mirrors the fade-in, taking about 20 steps while the text keeps drifting
		// up.
		while (guiText.material.color.a > 0) {
			col = guiText.material.color;
			col.a -= 0.05f;
			guiText.material.color = col;
			pos = transform.position;
			pos.y += 0.001f;
			transform.position = pos;
			yield return typeof(WaitForFixedUpdate);
		}
	}
	
	/// <summary>
	/// Move resets the height to 0.8 and raises it by 0.001 per step until 0.95, which takes about
	/// 150 steps.
	/// </summary>
	public virtual IEnumerator Move()
	{
		Vector3 pos = transform.position;
		pos.y = 0.8f ;
		transform.position = pos;
		
		while (transform.position.y < 0.95f) {
			pos = transform.position;
			pos.y += 0.001f;
			transform.position = pos;
			yield return typeof(WaitForFixedUpdate);
		}
	}
}
