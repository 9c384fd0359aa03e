/*
 * Empty constructor, Start and Update, so this component does nothing.
 */
using UnityEngine;


public class TreePlacer : MonoBehaviour
{
    public TreePlacer()
    {
    }

    public virtual void Start()
    {
    }

    public virtual void Update()
    {
    }
}
