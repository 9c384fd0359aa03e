/*
 * Shows a frame rate on the attached GUIText, averaged over every updateInterval seconds (0.5 by
 * default). The component disables itself at start if no GUIText is present.
 */
using System;
using Boo.Lang.Runtime;
using UnityEngine;

[Serializable]
public class FramesPerSecond : MonoBehaviour
{
	public float updateInterval;

	private float accum;

	private int frames;

	private float timeleft;

	public FramesPerSecond()
	{
		updateInterval = 0.5f;
	}

	public virtual void Start()
	{
		if (!base.guiText)
		{
			print("FramesPerSecond needs a GUIText component!");
			base.enabled = false;
		}
		else
		{
			timeleft = updateInterval;
		}
	}

	public virtual void Update()
	{
		timeleft -= Time.deltaTime;
		// Each frame adds its own rate, scaled by timeScale: frames of 0.02 s at timeScale 1 add
		// 50 each, so 50.00 is shown.
		accum += Time.timeScale / Time.deltaTime;
		frames++;
		if (!(timeleft > 0f))
		{
			base.guiText.text = RuntimeServices.op_Addition(string.Empty, (accum / frames).ToString("f2"));
			timeleft = updateInterval;
			accum = 0f;
			frames = 0;
		}
	}

	public virtual void Main()
	{
	}
}
