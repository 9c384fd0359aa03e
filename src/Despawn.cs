/*
 * Destroys its own game object once Life seconds have passed after Start.
 */
using UnityEngine;
using System.Collections;

[System.Serializable]
public class Despawn : MonoBehaviour
{
    public float Life;

    public virtual IEnumerator Start()
    {
        yield return new WaitForSeconds(Life);
        Destroy(gameObject);
    }
}
