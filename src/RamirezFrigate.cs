using UnityEngine;

/// <summary>
/// Ramirez's frigate: an enemy frigate; RamirezFrigateHull takes its Health.
/// </summary>
[System.Serializable]
public class RamirezFrigate : EnemyShipFrigate
{
}
