/*
 * Sinks a ship: each frame lowers and tilts it, stops the splash after 2 seconds and destroys this
 * object 3 seconds later.
 */
using UnityEngine;
using System.Collections;

public class Sinking : MonoBehaviour
{
    public GameObject Ship;
    public ParticleEmitter Watersplash;

    public virtual void Start()
    {

    }
    public virtual void Update()
    {
        // A new Die coroutine starts in every frame, so the lowering and tilting steps run once
        // per frame.
        StartCoroutine(Die());
    }

    public virtual IEnumerator Die()
    {

        Vector3 position = Ship.transform.position;
        position.y -= 0.02f;
        // The ship drops 0.02 units per frame, so the sinking speed depends on frame rate.
        Ship.transform.position = position;

        Quaternion xTilted = Ship.transform.rotation;
        xTilted.x += 0.001f;
        Ship.transform.rotation = xTilted;

        Quaternion yTilted = Ship.transform.rotation;
        yTilted.y += 0.001f;
        Ship.transform.rotation = yTilted;

        yield return new WaitForSeconds(2);

        Watersplash.emit = false;

        yield return new WaitForSeconds(3);

        // This destroys the object holding this script, which is not necessarily Ship.
        Destroy(gameObject);
    }
}
