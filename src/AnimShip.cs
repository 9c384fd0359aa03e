/*
 * Spawns cannonball volleys from a ship's broadside: each fire method plays the ship's AudioSource
 * once, then clones the CannonBall prefab at four cannon transforms on one side. Each cannon
 * transform sets both where its ball appears and which way it faces.
 */
using System;
using UnityEngine;
[Serializable]
public class AnimShip : MonoBehaviour
{
    public Rigidbody CannonBall;
    public Transform LeftCannon1;
    public Transform LeftCannon2;
    public Transform LeftCannon3;
    public Transform LeftCannon4;
    public Transform RightCannon5;
    public Transform RightCannon6;
    public Transform RightCannon7;
    public Transform RightCannon8;

    public virtual void fireLeft()
    {
        GetComponent<AudioSource>().Play();
        // Balls spawn one unit ahead along the cannon's forward axis rather than at the transform
        // itself, and every cannon field on a side must be assigned before that side fires.
        Instantiate(CannonBall, (LeftCannon1.position + LeftCannon1.forward), LeftCannon1.rotation);
        Instantiate(CannonBall, (LeftCannon2.position + LeftCannon2.forward), LeftCannon2.rotation);
        Instantiate(CannonBall, (LeftCannon3.position + LeftCannon3.forward), LeftCannon3.rotation);
        Instantiate(CannonBall, (LeftCannon4.position + LeftCannon4.forward), LeftCannon4.rotation);
    }

    public virtual void fireRight()
    {
        GetComponent<AudioSource>().Play();
        Instantiate(CannonBall, (RightCannon5.position + RightCannon5.forward), RightCannon5.rotation);
        Instantiate(CannonBall, (RightCannon6.position + RightCannon6.forward), RightCannon6.rotation);
        Instantiate(CannonBall, (RightCannon7.position + RightCannon7.forward), RightCannon7.rotation);
        Instantiate(CannonBall, (RightCannon8.position + RightCannon8.forward), RightCannon8.rotation);
    }

    public virtual void Main()
    {
    }
}
