using System;
using Boo.Lang.Runtime;
using UnityEngine;

[Serializable]
public class CoinCount : MonoBehaviour
{
	public Shop Gold;
	public int Count;
	public int Increment;
	public Color PosColor;
	public Color NegColor;
	public Color NormColor;

	public virtual void Start()
	{
		this.Count = this.Gold.Coins;
	}

	public virtual void FixedUpdate()
	{
		// Steps toward the real coin total by Increment per physics step; the last step stops at
		// the total, so Count matches it even when Increment does not divide the gap.
		if(this.Count < this.Gold.Coins)
		{
			this.guiText.material.color = this.PosColor;
			this.Count = Mathf.Min(this.Count + this.Increment, this.Gold.Coins);
		}
		if(this.Count > this.Gold.Coins)
		{
			this.guiText.material.color = this.NegColor;
			this.Count = Mathf.Max(this.Count - this.Increment, this.Gold.Coins);
		}
		if(this.Count == this.Gold.Coins) this.guiText.material.color = this.NormColor;
		this.guiText.text = RuntimeServices.op_Addition(this.Count.ToString(), "g");
	}
}
