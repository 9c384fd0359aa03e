/*
 * When a collider tagged "Player" enters this trigger, the key named by SaveString is marked
 * "Found" and saved to disk.
 */
using UnityEngine;

public class Treasure : MonoBehaviour
{
    public string SaveString;

    public virtual void OnTriggerEnter(Collider theCollision)
    {
        if (theCollision.gameObject.tag == "Player")
        {
            // Entering the trigger again writes the same value, so repeat visits change nothing.
            PlayerPrefs.SetString(SaveString, "Found");
            PlayerPrefs.Save();
        }
    }
}
