/*
 * Keeps the map camera and places the objective and challenge markers exactly as MiniMap does. It
 * also draws a map image in immediate mode. Each frame it sets Mat's alpha to transparency. OnGUI
 * then draws Tex through Mat at a position and size given as screen fractions by PosX, PosY and
 * Size.
 */
using System;
using UnityEngine;

[Serializable]
[ExecuteInEditMode]
public class MiniMapOLD : MonoBehaviour
{
	public Transform CamPivot;

	public Transform MapCam;

	public float transparency;

	public Texture Tex;

	public Material Mat;

	public float Size;

	public float PosX;

	public float PosY;

	public Vector3 Objective;

	public Vector3 Challenge;

	public GameObject Marker;

	public GameObject ChallengeMarker;

	public Texture MarkerTex;

	public Texture ArrowTex;

	public float MapRadius;

	public bool ChallengeActive;

	public virtual void Start()
	{
	}

	public virtual void Update()
	{
		MapCam.position = new Vector3(CamPivot.position.x, 100f, CamPivot.position.z);
		Vector3 localEulerAngles = MapCam.localEulerAngles;
		localEulerAngles.y = CamPivot.localEulerAngles.y;
		MapCam.localEulerAngles = localEulerAngles;
		// Color is a struct, so the alpha is changed on a copy and then assigned back to take
		// effect.
		Color color = Mat.color;
		color.a = transparency;
		Mat.color = color;
		// Inside MapRadius the marker sits on the point with the map's yaw; outside, an arrow is
		// pushed MapRadius toward the point.
		if (Vector3.Distance(new Vector3(MapCam.position.x, 11f, MapCam.position.z), Objective) > MapRadius)
		{
			Marker.transform.position = new Vector3(MapCam.position.x, 11f, MapCam.position.z);
			Marker.transform.LookAt(Objective);
			Marker.transform.position += Marker.transform.forward * MapRadius;
			Marker.renderer.sharedMaterial.mainTexture = ArrowTex;
		}
		else
		{
			Marker.transform.position = Objective;
			Vector3 localEulerAngles2 = Marker.transform.localEulerAngles;
			localEulerAngles2.y = MapCam.localEulerAngles.y;
			Marker.transform.localEulerAngles = localEulerAngles2;
			Marker.renderer.sharedMaterial.mainTexture = MarkerTex;
		}
		if (Vector3.Distance(new Vector3(MapCam.position.x, 11f, MapCam.position.z), Challenge) > MapRadius)
		{
			ChallengeMarker.transform.position = new Vector3(MapCam.position.x, 11f, MapCam.position.z);
			ChallengeMarker.transform.LookAt(Challenge);
			ChallengeMarker.transform.position += ChallengeMarker.transform.forward * MapRadius;
			ChallengeMarker.renderer.sharedMaterial.mainTexture = ArrowTex;
		}
		else
		{
			ChallengeMarker.transform.position = Challenge;
			Vector3 localEulerAngles3 = ChallengeMarker.transform.localEulerAngles;
			localEulerAngles3.y = MapCam.localEulerAngles.y;
			ChallengeMarker.transform.localEulerAngles = localEulerAngles3;
			ChallengeMarker.renderer.sharedMaterial.mainTexture = MarkerTex;
		}
		if (ChallengeActive)
		{
			ChallengeMarker.renderer.enabled = true;
		}
		else
		{
			ChallengeMarker.renderer.enabled = false;
		}
	}

	public virtual void OnGUI()
	{
		// OnGUI also runs for layout and input events, so drawing happens only on repaint.
		if (Event.current.type == EventType.Repaint)
		{
			// GUI coordinates start at the top-left. On a 1900 by 1000 screen with Size 0.3, the
			// width is 1900 / 1.9 × 0.3 = 300 and the height is 1000 × 0.3 = 300.
			Graphics.DrawTexture(new Rect((float)Screen.width * PosX, (float)Screen.height * PosY, (float)Screen.width / 1.9f * Size, (float)Screen.height * Size), Tex, Mat);
		}
	}

	public virtual void Main()
	{
	}
}
