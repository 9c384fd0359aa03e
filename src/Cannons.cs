/*
 * Fires cannonball volleys from mounted muzzle transforms, each volley run as a coroutine that
 * charges Ammo up front and holds a reload flag for one second. The front volley spawns two balls.
 * The left and right volleys spawn three balls each, plus up to three more that Upgrade unlocks.
 * Nothing in this class checks Ammo or the loading flags before it fires, so any gating falls to
 * whoever starts the coroutines.
 */
using System;
using UnityEngine;

[Serializable]
public class Cannons : MonoBehaviour
{

    public Rigidbody CannonBall;
    public Transform LeftCannon1;
    public Transform LeftCannon2;
    public Transform LeftCannon3;
    public Transform LeftCannon4;
    public Transform LeftCannon5;
    public Transform LeftCannon6;
    public Transform RightCannon1;
    public Transform RightCannon2;
    public Transform RightCannon3;
    public Transform RightCannon4;
    public Transform RightCannon5;
    public Transform RightCannon6;
    public Transform FrontCannonA;
    public Transform FrontCannonB;
    public bool Reloading;
    public bool Leftloading;
    public bool Rightloading;
    public int Upgrade;
    public int Ammo;
    public int MaxAmmo;

    public virtual System.Collections.IEnumerator fireFront()
    {
        this.audio.Play();
        // The two-ball volley costs two Ammo, and the whole cost is taken before anything spawns.
        this.Ammo -= 2;
        // Each ball spawns one unit ahead of its muzzle along the muzzle's forward axis, using the
        // muzzle's rotation.
        Instantiate(this.CannonBall, this.FrontCannonA.position + this.FrontCannonA.forward, this.FrontCannonA.rotation);
        Instantiate(this.CannonBall, this.FrontCannonB.position + this.FrontCannonB.forward, this.FrontCannonB.rotation);
        // Reloading is raised only after both balls exist and drops after one second of game time.
        this.Reloading = true;
        yield return new WaitForSeconds(1);
        this.Reloading = false;
        yield break;
    }

    public virtual System.Collections.IEnumerator fireLeft()
    {
        this.audio.Play();
        // The base charge covers the three fixed guns, and each unlocked extra gun takes one more
        // below, so a broadside costs 3 to 6 Ammo. For example, Upgrade 11 fires five balls and
        // costs 5.
        this.Ammo -= 3;
        this.Leftloading = true;
        Instantiate(this.CannonBall, this.LeftCannon1.position + this.LeftCannon1.forward, this.LeftCannon1.rotation);
        Instantiate(this.CannonBall, this.LeftCannon2.position + this.LeftCannon2.forward, this.LeftCannon2.rotation);
        Instantiate(this.CannonBall, this.LeftCannon3.position + this.LeftCannon3.forward, this.LeftCannon3.rotation);
        // The thresholds are strict. Upgrade 8 still fires three balls, 9–10 adds gun 4, 11–12
        // adds gun 5, and 13 or more adds gun 6.
        if (Upgrade > 8)
        {
            Instantiate(this.CannonBall, this.LeftCannon4.position + this.LeftCannon4.forward, this.LeftCannon4.rotation);
            Ammo--;
        }
        if (Upgrade > 10)
        {
            Instantiate(this.CannonBall, this.LeftCannon5.position + this.LeftCannon5.forward, this.LeftCannon5.rotation);
            Ammo--;
        }
        if (Upgrade > 12)
        {
            Instantiate(this.CannonBall, this.LeftCannon6.position + this.LeftCannon6.forward, this.LeftCannon6.rotation);
            Ammo--;
        }
        yield return new WaitForSeconds(1);
        this.Leftloading = false;

        yield break;
    }

    public virtual System.Collections.IEnumerator fireRight()
    {
        this.audio.Play();
        this.Ammo -= 3;
        // This mirrors fireLeft with the right-hand muzzles, the same Upgrade thresholds and the
        // same per-gun Ammo charges.
        this.Rightloading = true;
        Instantiate(this.CannonBall, this.RightCannon1.position + this.RightCannon1.forward, this.RightCannon1.rotation);
        Instantiate(this.CannonBall, this.RightCannon2.position + this.RightCannon2.forward, this.RightCannon2.rotation);
        Instantiate(this.CannonBall, this.RightCannon3.position + this.RightCannon3.forward, this.RightCannon3.rotation);
        if (Upgrade > 8)
        {
            Instantiate(this.CannonBall, this.RightCannon4.position + this.RightCannon4.forward, this.RightCannon4.rotation);
            Ammo--;
        }
        if (Upgrade > 10)
        {
            Instantiate(this.CannonBall, this.RightCannon5.position + this.RightCannon5.forward, this.RightCannon5.rotation);
            Ammo--;
        }
        if (Upgrade > 12)
        {
            Instantiate(this.CannonBall, this.RightCannon6.position + this.RightCannon6.forward, this.RightCannon6.rotation);
            Ammo--;
        }
        yield return new WaitForSeconds(1);
        this.Rightloading = false;

        yield break;
    }

    public virtual void Main()
    {
    }

}
