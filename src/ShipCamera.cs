/*
 * Makes this object chase a target transform, looking the player up by tag whenever there is no
 * target. A target named "CameraAnim" is followed in both position and rotation at a slow rate.
 * Any other target is followed twice as fast, with the view turning only around the vertical axis.
 */
using UnityEngine;
using System.Collections;

public class ShipCamera : MonoBehaviour
{
    public Transform target;
    public Transform Cam;

    // Continuous movement should be updated in FixedUpdate
    public virtual void FixedUpdate()
    {
        if (target == null)
            StartCoroutine(FindPlayer());

        else if (target.name == "CameraAnim")
        {

            // Inside FixedUpdate, Time.deltaTime equals the fixed step. With a 0.02 s step, each
            // call covers 2% of the remaining distance.
            transform.position = Vector3.Lerp(transform.position, target.position, Time.deltaTime);
            transform.rotation = Quaternion.Slerp(transform.rotation, target.rotation, Time.deltaTime);
        }

        else
        {
            transform.position = Vector3.Lerp(transform.position, target.position, Time.deltaTime * 2);
            // Pairing the camera's x and z with the target's own y makes the look direction
            // horizontal, so the view turns left and right without tilting.
            Quaternion rotation = Quaternion.LookRotation(target.position - new Vector3(Cam.position.x, target.position.y, Cam.position.z));
            transform.rotation = Quaternion.Lerp(transform.rotation, rotation, Time.deltaTime * 2);
        }
    }

    /// <summary>
    /// Every physics step that finds no target starts another of these coroutines; each one waits
    /// two seconds and then checks again before searching.
    /// </summary>
    public virtual IEnumerator FindPlayer()
    {
        yield return new WaitForSeconds(2);

        if (target == null)
            target = GameObject.FindWithTag("Player").GetComponent(typeof(Transform)) as Transform;
    }
}
