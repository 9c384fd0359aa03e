/*
 * Rolls a rigidbody ball from device tilt and spins its transform to match the distance it
 * travelled each frame.
 */
using System;
using UnityEngine;
[Serializable]
[RequireComponent(typeof(Rigidbody))]
public class RollABall : MonoBehaviour
{
    public Vector3 tilt = Vector3.zero;

    public float speed;

    float circ;

    Vector3 previousPosition;

    public virtual void Start()
    {
        circ = 6.28318548f * GetComponent<Collider>().bounds.extents.x;
        previousPosition = transform.position;
    }

    public virtual void Update()
    {
        tilt.x = -Input.acceleration.y;
        tilt.z = Input.acceleration.x;
        GetComponent<Rigidbody>().AddForce((((tilt * speed) * Time.deltaTime)));
    }

    public virtual void LateUpdate()
    {
        var travel = transform.position - previousPosition;
        travel = new Vector3(travel.z, 0, -travel.x);
        // Travel becomes a sideways axis, and moving circ units gives 360 degrees. For example,
        // radius 0.5 makes circ about 3.14, so one unit along x turns about -115 degrees around z.
        transform.Rotate((((travel / circ) * 360)), Space.World);
        previousPosition = transform.position;
    }

    public virtual void Main()
    {
    }
}
