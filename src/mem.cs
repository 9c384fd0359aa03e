/*
 * Each frame, shows total system memory in megabytes through GUIText.
 */
using UnityEngine;


public class mem : MonoBehaviour
{
    public virtual void Update()
    {
        GetComponent<GUIText>().text = SystemInfo.systemMemorySize.ToString();
    }
}
