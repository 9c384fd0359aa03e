/*
 * Coroutines that swing two gate leaves in opposite directions by 3 degrees per physics step.
 * Opened changes only after a swing finishes.
 */
using UnityEngine;
using System.Collections;
[System.Serializable]
public class Gate : MonoBehaviour {
	public Transform Gate1;
	public Transform Gate2;
	public bool Opened;
	
public IEnumerator Open()
{
	// Starting from 270 degrees, 37 steps bring Gate1 to 159, the first value not above 160.
	while(Gate1.localEulerAngles.y>160){
	Vector3 angles1 = Gate1.localEulerAngles;
	angles1.y = Gate1.localEulerAngles.y-3;
	Gate1.localEulerAngles = angles1;
	Vector3 angles2 = Gate2.localEulerAngles;
	angles2.y = Gate2.localEulerAngles.y+3;
	Gate2.localEulerAngles = angles2;
	yield return new WaitForFixedUpdate();
	}
	Opened=true;
}

public IEnumerator Close()
{
	while(Gate1.localEulerAngles.y<270){
	Vector3 angles1 = Gate1.localEulerAngles;
	angles1.y = Gate1.localEulerAngles.y+3;
	Gate1.localEulerAngles = angles1;
	Vector3 angles2 = Gate2.localEulerAngles;
	angles2.y = Gate2.localEulerAngles.y-3;
	Gate2.localEulerAngles = angles2;
	yield return new WaitForFixedUpdate();
	}
	Opened=false;
}
}
