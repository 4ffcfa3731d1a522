/*
 * Plays the TreasureBoxOpen animation on open and closes the window when AnimationEnd is called.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class ModalChampionshipTreasureOpen : UIWindow
{
	public ModalChampionshipTreasureOpen()
	{
	}

	public override void Initialize(Dictionary<string, object> data, Action<Dictionary<string, object>> cb)
	{
		base.Initialize(data, cb);
		if (this.m_animation != null)
		{
			this.m_animation.enabled = true;
			this.m_animation.Stop();
			this.m_animation.Play("TreasureBoxOpen");
		}
	}

	public void AnimationEnd()
	{
		this.Hide();
	}

	public override void Hide()
	{
		base.Hide();
	}

	/// <summary>
	/// Empty, so the back action never closes this window.
	/// </summary>
	public override void OnBack()
	{
	}
}
