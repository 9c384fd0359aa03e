using System;
using UnityEngine;
[Serializable]
public class SmoothFollow2D : MonoBehaviour
{
    public Transform target;

    public float smoothTime;

    private Transform thisTransform;
    private Vector2 velocity;

    public SmoothFollow2D()
    {
        smoothTime = 0.3f;
    }

    public virtual void Start()
    {
        thisTransform = transform;
    }

    public virtual void Update()
    {
        // X and y are damped separately, each with its own velocity component that SmoothDamp
        // carries between frames. Z is never changed.
        var x = Mathf.SmoothDamp(thisTransform.position.x, target.position.x, ref velocity.x, smoothTime);
        var v1 = thisTransform.position;
        float by;
        by = v1.x = x;
        var v2 = v1;
        thisTransform.position = v2;
        // This reads back the position just written, so the x step is kept.
        var y = Mathf.SmoothDamp(thisTransform.position.y, target.position.y, ref velocity.y, smoothTime);
        var v3 = thisTransform.position;
        float v4;
        v4 = v3.y = y;
        var v5 = v3;
        thisTransform.position = v5;
    }

    public virtual void Main()
    {
    }
}
