using UnityEngine;

/// <summary>
/// Ramirez's ship as a story NPC: it sails its legs as an ally does (Goto0 to the parley), turns on
/// the player from 1 to 45 health, and leaves for Waypoint2 once escape is set.
/// </summary>
[System.Serializable]
public class RamirezNPC : AllyShip
{
	public bool escape;
	/// <summary>
	/// True while he attacks the player; VayneManOfWar joins the attack then.
	/// </summary>
	public bool Hostile;

	public new void FixedUpdate()
	{
		base.FixedUpdate();
		Hostile = Health >= 1 && Health < 46;
		if (escape)
		{
			transform.rotation = Quaternion.Slerp(transform.rotation, Quaternion.LookRotation(Waypoint2.position - transform.position), Time.deltaTime);
			rigidbody.AddRelativeForce(Vector3.forward * 8);
		}
	}
}
