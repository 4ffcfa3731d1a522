/*
 * Shows one entry in a tips menu list, in one of two modes. When the data has a
 * "synergyMonsterPartyHint" key, the entry shows the party-hint title. Otherwise it builds its
 * title, message and image from a TipsTable.TipsData record. ButtonPressed opens the matching
 * popup while holding the WindowTipsMenu owner's lock, and the popup's close callback releases it.
 */
using UnityEngine;
using System.Collections.Generic;

public class WidgetTipsList : UICommonWidget
{
	private string Title = string.Empty;
	private string Image = string.Empty;
	private string Message = string.Empty;

	[SerializeField]
	private UILabel	TipsTitle;

	[SerializeField]
	private UISprite	ButtonBg;

	private WindowTipsMenu	m_listWindow;

	public override void Initialize(Dictionary<string, object> data, System.Action<Dictionary<string, object>> cb)
	{
		base.Initialize(data, cb);

		// The owner is optional; without it, ButtonPressed skips all locking.
		if (data.ContainsKey("WindowTipsMenu") && (data["WindowTipsMenu"] is WindowTipsMenu))
		{
			m_listWindow = data["WindowTipsMenu"] as WindowTipsMenu;
		}

		// Only the key's presence selects the mode; its value is never read.
		if (data.ContainsKey("synergyMonsterPartyHint"))
		{
			SetUpSynergyMonsterPartyData();
		}
		else
		{
			SetUpData();
		}
	}

	// データ更新
	protected override void OnUpdateData(Dictionary<string, object> data = null, System.Action<Dictionary<string, object>> cb = null)
	{
		base.OnUpdateData(data, cb);

		if (data.ContainsKey("WindowTipsMenu") && (data["WindowTipsMenu"] is WindowTipsMenu))
		{
			m_listWindow = data["WindowTipsMenu"] as WindowTipsMenu;
		}

		if (data.ContainsKey("synergyMonsterPartyHint"))
		{
			SetUpSynergyMonsterPartyData();
		}
		else
		{
			SetUpData();
		}
	}

	private void SetUpSynergyMonsterPartyData()
	{
		TipsTitle.text = UIManager.LocalizeKey("SYNERGY_PARTY_HINT_TITLE");
		ButtonBg.spriteName = "Button_Square_Alt";
	}

	// データ設定
	private void SetUpData()
	{
		// Normal mode needs "TipsData" in m_data as a TipsTable.TipsData; a missing key or another
		// type throws here.
		TipsTable.TipsData TipsTableRef	= ((TipsTable.TipsData)m_data["TipsData"]);
		TipsTitle.text 			= UIManager.LocalizeTitleKey(TipsTableRef.SearchKey);
		ButtonBg.spriteName = "Button_Square_Normal";

		// The title and message both come from the same SearchKey, through the title and the
		// normal localizers.
		Title	= UIManager.LocalizeTitleKey(TipsTableRef.SearchKey);
		Message	= UIManager.LocalizeKey(TipsTableRef.SearchKey);
		
		if (TipsTableRef.ImagePath != null)
		{
			Image = TipsTableRef.ImagePath;
		}
		else
		{
			Image = string.Empty;
		}
	}
	
	// タッチしよった・・・。
	public void ButtonPressed()
	{
		// Taps are ignored while another tips popup holds the lock.
		if ((m_listWindow != null) && (m_listWindow.IsLockedTipsWindow() == true))
		{
			return;
		}
		
		if (m_listWindow != null)
		{
			// The lock is taken before the popup opens and released only in its close callback.
			m_listWindow.SetTipsOpenWindowLock(true);
		}

		if (m_data.ContainsKey("synergyMonsterPartyHint"))
		{
			UIManager.ShowModal("PopupSynergyMonsterPartyHint", null,
				delegate(Dictionary<string, object> cb)
			    {
					if (m_listWindow != null)
					{
						m_listWindow.SetTipsOpenWindowLock(false);
					}
				});
		}
			else
		{
			Dictionary<string, object> TipsData = new Dictionary<string, object>();
			TipsData.Add("TipsTitle", Title);
			TipsData.Add("TipsMessage", Message);
			// The image key is added only when a path was stored, so PopupTips leaves its texture
			// alone otherwise.
			if (Image != string.Empty) TipsData.Add("TipsImage", Image);

			UIManager.ShowModal("PopupTips", TipsData, delegate(Dictionary<string, object> cb)
			                    {
				if (m_listWindow != null)
				{
					m_listWindow.SetTipsOpenWindowLock(false);
				}
			});
		}
	}
}
