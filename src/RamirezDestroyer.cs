using UnityEngine;

/// <summary>
/// Ramirez's destroyer. While enabled it fights the player as any enemy destroyer; once escape is
/// set it stops fighting and sails for its first waypoint.
/// </summary>
[System.Serializable]
public class RamirezDestroyer : EnemyShipDestroyer
{
	public bool escape;

	public override void FixedUpdate()
	{
		if (escape)
		{
			transform.rotation = Quaternion.Slerp(transform.rotation, Quaternion.LookRotation(Waypoint1.position - transform.position), Time.deltaTime);
			rigidbody.AddRelativeForce(Vector3.forward * 3);
		}
		else base.FixedUpdate();
	}
}
