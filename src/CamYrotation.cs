/*
 * Every 0.2 s after a 1 s delay, copies Cam's yaw onto this object, keeping its pitch and roll.
 */
using UnityEngine;

[System.Serializable]
public class CamYrotation : MonoBehaviour {
public Transform Cam;

public void Start () {

InvokeRepeating("Rotate", 1, 0.2f);

}

public void Rotate () {


Vector3 angles = transform.eulerAngles;
angles.y = Cam.eulerAngles.y;
transform.eulerAngles = angles;
}
}
