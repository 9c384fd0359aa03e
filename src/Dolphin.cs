/*
 * Plays Jump after a random 1 to 5 whole Swim lengths, then returns to Swim, while each frame
 * copying Pod's yaw onto this object.
 */
using UnityEngine;
using System.Collections;

[System.Serializable]
public class Dolphin : MonoBehaviour {


public Transform Pod;

public IEnumerator Start () {
bool Repeating = true;
while (Repeating)
{
yield return new WaitForSeconds (animation["Swim"].length * Random.Range(1,6));
animation.Play("Jump");
yield return new WaitForSeconds (animation["Jump"].length);
animation.Play("Swim");
}
}

public void Update (){
Vector3 angles = transform.eulerAngles;
angles.y = Pod.eulerAngles.y;
transform.eulerAngles = angles;

}
}
