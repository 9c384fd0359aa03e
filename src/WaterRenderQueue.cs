using UnityEngine;

// Description:
//   Specify the render queue for materials used by this renderer. The applyToChildren option can be
//   used to set the value for all children of the game object.

[ExecuteInEditMode]
public class WaterRenderQueue : MonoBehaviour {
  public int queue = 3000;
  public bool applyToChildren;

  public void Start () {
    SetQueue();
  }

  /// <summary>
  /// Sets the queue on the shared material, so every object using that material gets the same
  /// queue.
  /// </summary>
  public void SetQueue () {
    // With applyToChildren set, only direct children are changed and the object's own renderer is
    // skipped even if present.
    if (!GetComponent<Renderer>() || !GetComponent<Renderer>().sharedMaterial || applyToChildren) { 
      if (applyToChildren) {
        // Iterating a Transform visits direct children only, not grandchildren.
        foreach (Transform T in transform) {
          if (T.GetComponent<Renderer>()) T.GetComponent<Renderer>().sharedMaterial.renderQueue = queue;
        }
      } else {
        print("No renderer found on this GameObject. Check the applyToChildren box to apply settings to children");
      }
    } else {
      GetComponent<Renderer>().sharedMaterial.renderQueue = queue;
    }
  }
}
