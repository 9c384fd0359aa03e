/*
 * Empty behaviour whose Start and Update run no code.
 */
using UnityEngine;
[System.Serializable]
public class FleetShip : MonoBehaviour
{
    public void Start()
    {
    }
    public void Update()
    {
    }
}
