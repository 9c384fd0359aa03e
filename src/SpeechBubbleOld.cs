/*
 * Turns this object to face Cam in every frame.
 */
using UnityEngine;

public class SpeechBubbleOld : MonoBehaviour
{
    public Transform Cam;

    public virtual void Update()
    {
        transform.LookAt(Cam);
    }
}
