/*
 * Plays a short splash effect: both emitters stop after half a second, and the object is removed 3
 * seconds later.
 */
using UnityEngine;
using System.Collections;

public class Splash : MonoBehaviour
{
    public ParticleEmitter fountain;
    public ParticleEmitter splash;

    public virtual IEnumerator Start()
    {
        yield return new WaitForSeconds(0.5f);

        fountain.emit = false;
        splash.emit = false;

        // These 3 seconds let particles already emitted finish before the object is destroyed.
        yield return new WaitForSeconds(3);

        Destroy(gameObject);
    }
}
