using UnityEngine;
using System.Collections;

/// <summary>
/// Sinks and tilts a wrecked ship a little each frame, stops the splash, then removes the object.
/// </summary>
public class Sinking : MonoBehaviour
{
    public GameObject Ship;
    public ParticleEmitter Watersplash;

    public virtual void Start()
    {

    }
    public virtual void Update()
    {
        // A new Die coroutine starts every frame; each moves the ship once, and the first to
        // finish its five-second wait destroys the object.
        StartCoroutine(Die());
    }

    public virtual IEnumerator Die()
    {

        float x = Ship.transform.position.y - 0.02f;
        Vector3 temp = Ship.transform.position;
        temp.y = x;
        Ship.transform.position = temp;

        // Edits raw quaternion components, so the tilt is approximate and the rotation is not
        // normalised.
        float y = Ship.transform.rotation.x + 0.001f;
        Quaternion temp2 = Ship.transform.rotation;
        temp2.x = y;
        Ship.transform.rotation = temp2;

        float z = Ship.transform.rotation.y + 0.001f;
        Quaternion temp3 = Ship.transform.rotation;
        temp3.y = z;
        Ship.transform.rotation = temp3;

        yield return new WaitForSeconds(2);

        Watersplash.emit = false;

        yield return new WaitForSeconds(3);

        Destroy(gameObject);
    }
}
