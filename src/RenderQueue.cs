/*
 * Every frame, including in the editor, writes queue into the shared material's render queue on
 * this object or, with applyToChildren, on its direct children.
 */
using UnityEngine;


[ExecuteInEditMode]
public class RenderQueue : MonoBehaviour
{
    public int queue;
    public bool applyToChildren;

    public RenderQueue()
    {
        // 3000 matches Unity's Transparent queue.
        this.queue = 3000;
    }

    public virtual void Update()
    {
        if (!this.GetComponent<Renderer>() || !this.GetComponent<Renderer>().sharedMaterial || applyToChildren)
        {
            if (applyToChildren)
            {
                // Iterating a Transform visits immediate children only.
                foreach (Transform t in transform)
                {
                    if (t.GetComponent<Renderer>()) t.GetComponent<Renderer>().sharedMaterial.renderQueue = this.queue;
                }
            }
            else
            {
                print("No renderer found on this GameObject. Check the applyToChildren box to apply settings to children");
            }
        }
        else
        {
            // A shared material change affects every renderer using that material.
            this.GetComponent<Renderer>().sharedMaterial.renderQueue = this.queue;
        }
    }
}
