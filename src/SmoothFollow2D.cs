/*
 * Eases this object's x and y toward a target each frame with separate damping per axis, leaving z
 * unchanged.
 */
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
        // Each axis keeps its own velocity component across frames, and thisTransform is set in
        // Start, so Update relies on Start having run first.
        var x = Mathf.SmoothDamp(thisTransform.position.x, target.position.x, ref velocity.x, smoothTime);
        var position = thisTransform.position;
        position.x = x;
        thisTransform.position = position;
        var y = Mathf.SmoothDamp(thisTransform.position.y, target.position.y, ref velocity.y, smoothTime);
        position = thisTransform.position;
        position.y = y;
        thisTransform.position = position;
    }

    public virtual void Main()
    {
    }
}
