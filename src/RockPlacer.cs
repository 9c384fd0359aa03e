/*
 * Component with empty constructor, Start and Update; it does nothing.
 */
using UnityEngine;


public class RockPlacer : MonoBehaviour
{
    public RockPlacer()
    {
    }

    public virtual void Start()
    {
    }

    public virtual void Update()
    {
    }
}
