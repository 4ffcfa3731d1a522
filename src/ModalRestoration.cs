/*
 * Shows the account data that CloudDataManager offers for restoring and asks the user to confirm.
 * OnTapOk returns Response "success" and closes.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class ModalRestoration : UIWindow
{
	[SerializeField]
	private UILabel m_title;
	[SerializeField]
	private UILabel m_message;
	[SerializeField]
	private UILabel m_userName;
	[SerializeField]
	private UILabel m_rank;
	[SerializeField]
	private UILabel m_latestLogin;
	[SerializeField]
	private UILabel m_create;
	[SerializeField]
	private UILabel m_userCode;
	public override void Initialize(Dictionary<string, object> data, Action<Dictionary<string, object>> cb)
	{
		base.Initialize(data, cb);
		SetUI();
	}

	private void SetUI()
	{
		UIUtil.SetText(m_title, UIManager.LocalizeTitleKey("RESTORATION_TITLE", "データ復旧確認"));
		UIUtil.SetText(m_message, UIManager.LocalizeKey("RESTORATION_TITLE", "復旧できるデータがあります\nこのデータを復旧しますか？"));
		// When no restore data exists, the user fields keep whatever text the window already had.
		if (Singleton<CloudDataManager>.Instance.RestoreUserData != null)
		{
			UIUtil.SetText(m_userName, Singleton<CloudDataManager>.Instance.RestoreUserData.UserName);
			UIUtil.SetText(m_rank, Singleton<CloudDataManager>.Instance.RestoreUserData.Lv.ToString());
			UIUtil.SetText(m_latestLogin, Singleton<CloudDataManager>.Instance.RestoreUserData.LatestLogin);
			UIUtil.SetText(m_create, Singleton<CloudDataManager>.Instance.RestoreUserData.CreateTime);
			UIUtil.SetText(m_userCode, Singleton<CloudDataManager>.Instance.RestoreUserData.UserCode);
		}
	}

	public void OnTapOk()
	{
		AddToReturnData("Response", "success");
		Hide();
	}

	public override void Hide()
	{
		base.Hide();
	}
}
