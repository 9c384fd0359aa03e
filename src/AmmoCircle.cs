/*
 * Holds empty Start and Update hooks, so it adds no behaviour.
 */
using System;
using UnityEngine;

[Serializable]
public class AmmoCircle : MonoBehaviour
{
	public virtual void Start()
	{

	}

	public virtual void Update()
	{

	}
}
