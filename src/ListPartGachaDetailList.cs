/*
 * Footer of the gacha detail list; its visible controls depend on the ViewType read at first
 * initialization. The four OnPush handlers share the gacha top screen's IsBtnLock: each one
 * ignores the tap while the lock is held, otherwise takes the lock, darkens the screen and opens a
 * modal. UnlockButton clears the lock and the darkening when that modal closes. SetUpGachaEnd
 * disables the list button. The two OnTap handlers open policy web pages without taking the lock.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class ListPartGachaDetailList : ListPartGachaDetailBase
{
	public enum VIEW_TYPE
	{
		FOR_RECOMMEND = 0,
		FOR_LIST = 1,
		FOR_ARTIFACT = 2,
		FOR_LEGAL = 3,
		FOR_TW_Darts_LIST = 101
	}

	[SerializeField]
	private GameObject m_wrapForRecommend;

	[SerializeField]
	private GameObject m_wrapForList;

	[SerializeField]
	private GameObject m_wrapForLegal;

	[SerializeField]
	private GameObject m_listButton;

	[SerializeField]
	private GameObject m_hintButton;

	[SerializeField]
	private GameObject m_wrapForTW_Darts;

	private VIEW_TYPE m_viewType;

	/// <summary>
	/// Stays -1 when the theme id has no gacha list.
	/// </summary>
	private int m_gachaCategory = -1;

	public List<AssetData> TW_ItemList = new List<AssetData>();

	public override void Initialize(Dictionary<string, object> data, Action<Dictionary<string, object>> cb)
	{
		base.Initialize(data, cb);
	}

	protected override void InitData(Dictionary<string, object> data, Action<Dictionary<string, object>> cb)
	{
		// Read only on first initialization; UpdateData is empty, so a ViewType passed in later is
		// ignored.
		m_viewType = GetData("ViewType", VIEW_TYPE.FOR_RECOMMEND);
		m_gachaCategory = -1;
		if (masterDataManager.Instance.gachaData.gachaLists.ContainsKey(m_gachaThemeId))
		{
			m_gachaCategory = masterDataManager.Instance.gachaData.gachaLists[m_gachaThemeId].GachaCategory;
		}
		SetupButton();
	}

	protected override void UpdateData(Dictionary<string, object> data, Action<Dictionary<string, object>> cb)
	{
	}

	/// <summary>
	/// FOR_RECOMMEND leaves m_hintButton untouched. Only the darts case shows its wrapper and moves
	/// this part to y = -733, and no other case hides that wrapper.
	/// </summary>
	private void SetupButton()
	{
		switch (m_viewType)
		{
		case VIEW_TYPE.FOR_RECOMMEND:
			UIUtil.SetActive(m_wrapForRecommend, val: true);
			UIUtil.SetActive(m_wrapForList, val: false);
			UIUtil.SetActive(m_wrapForLegal, val: false);
			break;
		case VIEW_TYPE.FOR_LIST:
			UIUtil.SetActive(m_wrapForRecommend, val: false);
			UIUtil.SetActive(m_wrapForList, val: true);
			UIUtil.SetActive(m_hintButton, val: false);
			UIUtil.SetActive(m_wrapForLegal, val: false);
			break;
		case VIEW_TYPE.FOR_ARTIFACT:
			UIUtil.SetActive(m_wrapForRecommend, val: false);
			UIUtil.SetActive(m_wrapForList, val: true);
			UIUtil.SetActive(m_hintButton, val: true);
			UIUtil.SetActive(m_wrapForLegal, val: false);
			break;
		case VIEW_TYPE.FOR_LEGAL:
			UIUtil.SetActive(m_wrapForRecommend, val: false);
			UIUtil.SetActive(m_wrapForList, val: false);
			UIUtil.SetActive(m_hintButton, val: false);
			UIUtil.SetActive(m_wrapForLegal, val: true);
			break;
		case VIEW_TYPE.FOR_TW_Darts_LIST:
			UIUtil.SetActive(m_wrapForRecommend, val: false);
			UIUtil.SetActive(m_wrapForList, val: false);
			UIUtil.SetActive(m_hintButton, val: false);
			UIUtil.SetActive(m_wrapForLegal, val: false);
			UIUtil.SetActive(m_wrapForTW_Darts, val: true);
			base.transform.localPosition = new Vector3(0f, -733f, 0f);
			break;
		}
	}

	public void SetUpGachaEnd()
	{
		UIUtil.SetDisableButtonWithLabel(m_listButton, value: true);
	}

	public void OnPushList()
	{
		// Ignored when there is no gacha top screen or another handler holds the lock.
		if (!(m_screenGachaTop == null) && !m_screenGachaTop.IsBtnLock)
		{
			m_screenGachaTop.IsBtnLock = true;
			m_screenGachaTop.SetDark(bDark: true);
			Dictionary<string, object> dictionary = new Dictionary<string, object>();
			dictionary.Add("selectLevel", m_gachaCategory);
			dictionary.Add("gachaIndex", m_gachaThemeId);
			UIManager.ShowModal("PopupGachaList", dictionary, UnlockButton);
		}
	}

	public void OnPush_TWDartsList()
	{
		if (m_screenGachaTop == null || m_screenGachaTop.IsBtnLock)
		{
			return;
		}
		m_screenGachaTop.IsBtnLock = true;
		m_screenGachaTop.SetDark(bDark: true);
		List<AssetData> list = null;
		if (m_gachaList != null)
		{
			List<AssetData> tW_Darts_itemList = m_gachaList.TW_Darts_itemList;
			list = tW_Darts_itemList;
		}
		// Without a gacha list or a darts item list no modal opens, so UnlockButton is called
		// directly to release the lock taken above.
		if (list != null)
		{
			Dictionary<string, object> dictionary = new Dictionary<string, object>();
			dictionary.Add("DataList", list);
			dictionary.Add("IsExchange", false);
			dictionary.Add("IsPartySet", false);
			dictionary.Add("Title", "獎勵一覽");
			UIManager.ShowModal("ModalPrizeOverview", dictionary, UnlockButton);
		}
		else
		{
			UnlockButton(null);
		}
	}

	public void OnPushHistory()
	{
		if (!(m_screenGachaTop == null) && !m_screenGachaTop.IsBtnLock)
		{
			m_screenGachaTop.IsBtnLock = true;
			m_screenGachaTop.SetDark(bDark: true);
			Dictionary<string, object> dictionary = new Dictionary<string, object>();
			// Only the artifact view passes a panel; other views open the history popup with an
			// empty dictionary.
			if (m_viewType == VIEW_TYPE.FOR_ARTIFACT)
			{
				dictionary.Add("panel", HistoryDialogManager.Panel.ARTIFACT);
			}
			UIManager.ShowModal("PopupHistory", dictionary, UnlockButton);
		}
	}

	public void OnPushHint()
	{
		if (!(m_screenGachaTop == null) && !m_screenGachaTop.IsBtnLock)
		{
			m_screenGachaTop.IsBtnLock = true;
			m_screenGachaTop.SetDark(bDark: true);
			Dictionary<string, object> dictionary = new Dictionary<string, object>();
			// Other views open the web window with no url or title.
			if (m_viewType == VIEW_TYPE.FOR_ARTIFACT)
			{
				dictionary.Add("url", Singleton<ArtifactManager>.Instance.GetWebViewURL(ArtifactManager.WebViewId.HINT));
				dictionary.Add("title", UIManager.LocalizeKey("ARTIFACT_HELP_TITLE"));
			}
			UIManager.ShowModal("ModalWebWindow", dictionary, UnlockButton);
		}
	}

	/// <summary>
	/// Used as the modal close callback; the dictionary argument is ignored.
	/// </summary>
	private void UnlockButton(Dictionary<string, object> p)
	{
		if (m_screenGachaTop != null)
		{
			m_screenGachaTop.IsBtnLock = false;
			m_screenGachaTop.SetDark(bDark: false);
		}
	}

	/// <summary>
	/// Opens the payment policy page without checking or taking the screen lock, unlike the OnPush
	/// handlers.
	/// </summary>
	public void OnTapShikin()
	{
		Debug.Log("aaaa");
		Dictionary<string, object> dictionary = new Dictionary<string, object>();
		dictionary["url"] = APIAgent.Instance.GetUrlForSupportPayment();
		dictionary["title"] = UIManager.LocalizeKey("OTHERS_AGREEMENT2");
		UIManager.ShowModal("PopupOptionsWebPolicy", dictionary);
	}

	/// <summary>
	/// Same flow as OnTapShikin, but for the specific-trade page.
	/// </summary>
	public void OnTapTokusyou()
	{
		Debug.Log("bbbb");
		Dictionary<string, object> dictionary = new Dictionary<string, object>();
		dictionary["url"] = APIAgent.Instance.GetUrlForSupportSpecificTrade();
		dictionary["title"] = UIManager.LocalizeKey("OTHERS_AGREEMENT3");
		UIManager.ShowModal("PopupOptionsWebPolicy", dictionary);
	}
}
