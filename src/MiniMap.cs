/*
 * Each frame, in the editor as well, keeps a top-down camera above the camera pivot with the same
 * yaw. It also places markers for the Objective and Challenge points. A point within MapRadius is
 * marked where it is. A farther point gets an arrow on the radius, pointing toward it. The
 * challenge marker is drawn only while ChallengeActive is set.
 */
using System;
using UnityEngine;

[Serializable]
[ExecuteInEditMode]
public class MiniMap : MonoBehaviour
{
	public Transform CamPivot;

	public Transform MapCam;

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
		// Distance is measured from height 11 above the camera's x and z, so the objective's own
		// height also counts.
		if (Vector3.Distance(new Vector3(MapCam.position.x, 11f, MapCam.position.z), Objective) > MapRadius)
		{
			Marker.transform.position = new Vector3(MapCam.position.x, 11f, MapCam.position.z);
			// Example: with the camera at x = 0, z = 0 and MapRadius 30, an objective at (100, 11,
			// 0) is 100 away, so the arrow sits at (30, 11, 0) facing +x.
			Marker.transform.LookAt(Objective);
			Marker.transform.position += Marker.transform.forward * MapRadius;
			// Changing sharedMaterial's texture affects every renderer that uses that material,
			// not just this marker.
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

	public virtual void Main()
	{
	}
}
