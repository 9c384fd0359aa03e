/*
 * Spawns at most one hold-up per area per session. The four AreaNEnter methods follow the same
 * steps: they set the area's Spawned flag and record its PlayerPrefs key in CurrentSpawner. If
 * that key is still 0, they instantiate the prefab chosen by the saved CurrentHoldup index at the
 * area's position. HoldUp reads CurrentSpawner to mark an area as won and clears the flags after
 * the player is destroyed.
 */
using System;
using UnityEngine;

[Serializable]
public class HoldupSpawner : MonoBehaviour
{
	public Transform Area1Pos;

	public Transform Area2Pos;

	public Transform Area3Pos;

	public Transform Area4Pos;

	public GameObject Holdup1;

	public GameObject Holdup2;

	public GameObject Holdup3;

	/// <summary>
	/// This holds the PlayerPrefs key of the area entered most recently, and every new entry
	/// overwrites it, even when nothing spawns.
	/// </summary>
	public string CurrentSpawner;

	/// <summary>
	/// Set on first entry so the area is not handled again this session; HoldUp resets it to false
	/// after the player is destroyed.
	/// </summary>
	public bool Spawned1;

	public bool Spawned2;

	public bool Spawned3;

	public bool Spawned4;

	public virtual void Area1Enter()
	{
		if (!Spawned1)
		{
			Spawned1 = true;
			CurrentSpawner = "HoldupSpawner1";
			// A nonzero value means HoldUp saved this area as won. GetInt returns 0 for a missing
			// key, so a fresh save spawns here.
			if (PlayerPrefs.GetInt("HoldupSpawner1") == 0)
			{
				// CurrentHoldup values 0, 1 and 2 select Holdup1 to Holdup3. Any other value, such
				// as 3 after the third hold-up is won, spawns nothing.
				if (PlayerPrefs.GetInt("CurrentHoldup") == 0)
				{
					UnityEngine.Object.Instantiate(Holdup1, Area1Pos.position, Quaternion.identity);
				}
				else if (PlayerPrefs.GetInt("CurrentHoldup") == 1)
				{
					UnityEngine.Object.Instantiate(Holdup2, Area1Pos.position, Quaternion.identity);
				}
				else if (PlayerPrefs.GetInt("CurrentHoldup") == 2)
				{
					UnityEngine.Object.Instantiate(Holdup3, Area1Pos.position, Quaternion.identity);
				}
			}
		}
	}

	public virtual void Area2Enter()
	{
		if (!Spawned2)
		{
			Spawned2 = true;
			CurrentSpawner = "HoldupSpawner2";
			// Same steps as Area1Enter, using this area's key and position.
			if (PlayerPrefs.GetInt("HoldupSpawner2") == 0)
			{
				if (PlayerPrefs.GetInt("CurrentHoldup") == 0)
				{
					UnityEngine.Object.Instantiate(Holdup1, Area2Pos.position, Quaternion.identity);
				}
				else if (PlayerPrefs.GetInt("CurrentHoldup") == 1)
				{
					UnityEngine.Object.Instantiate(Holdup2, Area2Pos.position, Quaternion.identity);
				}
				else if (PlayerPrefs.GetInt("CurrentHoldup") == 2)
				{
					UnityEngine.Object.Instantiate(Holdup3, Area2Pos.position, Quaternion.identity);
				}
			}
		}
	}

	public virtual void Area3Enter()
	{
		if (!Spawned3)
		{
			Spawned3 = true;
			CurrentSpawner = "HoldupSpawner3";
			if (PlayerPrefs.GetInt("HoldupSpawner3") == 0)
			{
				if (PlayerPrefs.GetInt("CurrentHoldup") == 0)
				{
					UnityEngine.Object.Instantiate(Holdup1, Area3Pos.position, Quaternion.identity);
				}
				else if (PlayerPrefs.GetInt("CurrentHoldup") == 1)
				{
					UnityEngine.Object.Instantiate(Holdup2, Area3Pos.position, Quaternion.identity);
				}
				else if (PlayerPrefs.GetInt("CurrentHoldup") == 2)
				{
					UnityEngine.Object.Instantiate(Holdup3, Area3Pos.position, Quaternion.identity);
				}
			}
		}
	}

	public virtual void Area4Enter()
	{
		if (!Spawned4)
		{
			Spawned4 = true;
			CurrentSpawner = "HoldupSpawner4";
			if (PlayerPrefs.GetInt("HoldupSpawner4") == 0)
			{
				if (PlayerPrefs.GetInt("CurrentHoldup") == 0)
				{
					UnityEngine.Object.Instantiate(Holdup1, Area4Pos.position, Quaternion.identity);
				}
				else if (PlayerPrefs.GetInt("CurrentHoldup") == 1)
				{
					UnityEngine.Object.Instantiate(Holdup2, Area4Pos.position, Quaternion.identity);
				}
				else if (PlayerPrefs.GetInt("CurrentHoldup") == 2)
				{
					UnityEngine.Object.Instantiate(Holdup3, Area4Pos.position, Quaternion.identity);
				}
			}
		}
	}

	public virtual void Main()
	{
	}
}
