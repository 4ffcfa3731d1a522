/*
 * A window that only tracks a tips lock flag: Initialize clears it, SetTipsOpenWindowLock sets it
 * and IsLockedTipsWindow reports it, while OnFinal and Hide just pass through to the base class.
 */
using UnityEngine;
using System.Collections.Generic;



public class PopupTowerEventPortal : UIWindow
{
	private bool m_tipsOpenLock;

	public override void Initialize(Dictionary<string, object> data, System.Action<Dictionary<string, object>> cb)
	{
		base.Initialize(data, cb);

		m_tipsOpenLock = false;
    }
		
	public override void OnFinal()
	{
		base.OnFinal ();
	}

	public override void Hide()
	{
		base.Hide();
	}
			
	/// <summary>tipsの操作ロック</summary>
	public void SetTipsOpenWindowLock(bool _lock)
	{
		m_tipsOpenLock = _lock;
	}

	public bool IsLockedTipsWindow()
	{
		return m_tipsOpenLock;
	}

	public void OnTapGoAreanaButton()
	{
	}

	public void OnTapGoTowerMapButton()
	{
	}

	private void GoToArena()
	{
	}

	private void GoToTowerMap()
	{
	}
}
