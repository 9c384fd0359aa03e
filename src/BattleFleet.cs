/*
 * Moves this object to a fixed position on start, then destroys it once all six ship references
 * are empty.
 */
using UnityEngine;


public class BattleFleet : MonoBehaviour
{
    public GameObject Ship1;
    public GameObject Ship2;
    public GameObject Ship3;
    public GameObject Ship4;
    public GameObject Ship5;
    public GameObject Ship6;

    public virtual void Start()
    {
        transform.position = new Vector3(- 34, 2, -530);
    }

    public virtual void FixedUpdate()
    {
        // Unity's equality check also treats destroyed ships as null, so sunk ships count without
        // being unassigned.
        if (Ship1 == null && Ship2 == null && Ship3 == null && Ship4 == null && Ship5 == null && Ship6 == null)
        {
            Destroy(gameObject);
        }
    }
}
