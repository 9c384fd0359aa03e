/*
 * Removes its own game object four seconds after starting, by running Start as a coroutine.
 */
using System;
using System.Collections;

[Serializable]
public class RamirezExplosion : UnityEngine.MonoBehaviour
{
    public virtual IEnumerator Start()
    {
        yield return new UnityEngine.WaitForSeconds(4f);
        UnityEngine.Object.Destroy(gameObject);
    }

    public virtual void Main()
    {
    }
}
