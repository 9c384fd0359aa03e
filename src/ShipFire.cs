/*
 * Gives each of two assigned ships a parameterless method that fires that ship's left-side volley.
 */
using System;
using UnityEngine;
[Serializable]
public class ShipFire : MonoBehaviour
{
    public AnimShip Ship1;
    public AnimShip Ship2;

    public virtual void Ship1Fire()
    {
        Ship1.fireLeft();
    }

    public virtual void Ship2Fire()
    {
        Ship2.fireLeft();
    }

    public virtual void Main()
    {
    }
}
