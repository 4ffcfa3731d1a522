/*
 * Shows the hub popup with counts of new entries and new applications, a header banner and a
 * campaign banner widget, and opens the list, apply-list, search and hint popups from its buttons.
 * Initialize hides the campaign visuals, then either fetches the badge counts from the server or
 * calls SetUp directly, and both server callbacks end in SetUp. SetUp fills the badges, may open a
 * one-time tutorial information window, loads the header banner and starts a coroutine. That
 * coroutine waits for the window animation to end, then SetCampaignData builds the banner widget
 * or moves the buttons to their no-banner positions.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

[Obsolete("DISUSE BROTHER")]
public class PopupBrotherTop : UIWindow
{
	[Header("ControlActive")]
	[SerializeField]
	private GameObject m_AlertBrotherList;

	[SerializeField]
	private GameObject m_AlertBrotherApplyList;

	[Header("SetData")]
	[SerializeField]
	private UILabel m_AlertBrotherListNum;

	[SerializeField]
	private UILabel m_AlertBrotherApplyListNum;

	[Header("SetTexture")]
	[SerializeField]
	private UITexture m_Banner;

	[SerializeField]
	private UITexture m_CampaignBanner;

	[SerializeField]
	[Header("Buttons")]
	private GameObject[] m_BrotherButtons;

	[SerializeField]
	private GameObject[] m_BrotherButtonsNoBannerPos;

	[Header("CampaignObjects")]
	[SerializeField]
	private GameObject m_makeBrotherBomb;

	[SerializeField]
	private GameObject m_CampaignBannerPoint;

	private CampaignListItem m_campaignData;

	/// <summary>
	/// Reused across calls to SetCampaignData. It is cleared first, so the widget receives only the
	/// campaigns found on that call.
	/// </summary>
	private List<CampaignListItem> m_campaignDataList = new List<CampaignListItem>();

	private WidgetBrotherCampaignBanner m_bannerWidget;

	private BrotherManager BM
	{
		get
		{
			return Singleton<BrotherManager>.Instance;
		}
	}

	public override void Initialize(Dictionary<string, object> data, Action<Dictionary<string, object>> cb)
	{
		base.Initialize(data, cb);
		m_CampaignBanner.gameObject.SetActive(false);
		m_makeBrotherBomb.SetActive(false);
		// When no badge request is allowed, SetUp uses whatever counts BrotherManager already
		// holds.
		if (BM.CanGetBadgeCount)
		{
			APIAgent.Instance.Access(APIAccessId.ID.BROTHER_GET_NEW, this, "cbGetNewSuccess", "cbGetNewFail", null, false);
		}
		else
		{
			SetUp();
		}
	}

	private void UpdateListIcon()
	{
		// Passed as the callback to the list and search popups, so either one can hide the
		// new-entry badge when it calls back.
		m_AlertBrotherList.SetActive(false);
	}

	private void UpdateApplyListIcon()
	{
		m_AlertBrotherApplyList.SetActive(false);
	}

	private void cbGetNewSuccess()
	{
		// The timer is updated only on success; a failed fetch still runs SetUp with the existing
		// counts.
		BrotherManager.GetBadgeCountTimer = UIUtil.UtcNowTime;
		SetUp();
	}

	private void cbGetNewFail()
	{
		SetUp();
	}

	private void ShowTutorialPopup()
	{
		CampaignListItem campaignOfType = masterDataManager.Instance.userEtcData.GetCampaignOfType(CampaignListItem.CAMPAIGN_TYPE.BROTHER_GROWTH_CAMPAIGN);
		// SetCampaignTutorialValue is called with the same arguments as this check, whether a
		// window opened or only the invalid id was logged.
		if (campaignOfType != null && !campaignOfType.IsSameCampaignTutorialValue(campaignOfType.typeCnt, 0))
		{
			int informationId = campaignOfType.GetInformationId();
			if (informationId > 0)
			{
				Dictionary<string, object> data = new Dictionary<string, object>();
				UIUtil.OpenInformationWindow(informationId, data);
			}
			else
			{
				Debug.LogWarning("ShowTutorialPopup infoId:" + informationId);
			}
			campaignOfType.SetCampaignTutorialValue(campaignOfType.typeCnt, 0);
		}
	}

	private void SetUp()
	{
		int newBrotherCnt = BM.NewBrotherCnt;
		int newApplyCnt = BM.NewApplyCnt;
		// Example: NewBrotherCnt 3 shows the badge labelled "3". A count of 0 hides the badge
		// while its label is still set to "0".
		m_AlertBrotherList.SetActive(newBrotherCnt != 0);
		m_AlertBrotherListNum.text = newBrotherCnt.ToString();
		m_AlertBrotherApplyList.SetActive(newApplyCnt != 0);
		m_AlertBrotherApplyListNum.text = newApplyCnt.ToString();
		ShowTutorialPopup();
		m_Banner.mainTexture = BrotherManager.LoadHeaderBanner(BrotherManager.HeaderBannerId.BROTHER_TOP);
		StartCoroutine(WaitForAnimation());
	}

	private IEnumerator WaitForAnimation()
	{
		// Waits one frame, then keeps waiting until IsAnimationPlaying is false, so the banner
		// widget is built only after the opening animation.
		yield return new WaitForEndOfFrame();
		while (IsAnimationPlaying())
		{
			yield return new WaitForEndOfFrame();
		}
		SetCampaignData();
	}

	private void SetCampaignData()
	{
		CampaignListItem campaignOfType = masterDataManager.Instance.userEtcData.GetCampaignOfType(CampaignListItem.CAMPAIGN_TYPE.BROTHER_DROP_BONUS);
		CampaignListItem campaignOfType2 = masterDataManager.Instance.userEtcData.GetCampaignOfType(CampaignListItem.CAMPAIGN_TYPE.BROTHER_DAILY_MISSION);
		// The make-mission campaign is never added to the banner list. It only decides whether
		// m_makeBrotherBomb shows, below.
		CampaignListItem campaignOfType3 = masterDataManager.Instance.userEtcData.GetCampaignOfType(CampaignListItem.CAMPAIGN_TYPE.BROTHER_MAKE_MISSION);
		CampaignListItem campaignOfType4 = masterDataManager.Instance.userEtcData.GetCampaignOfType(CampaignListItem.CAMPAIGN_TYPE.BROTHER_GROWTH_CAMPAIGN);
		m_campaignDataList.Clear();
		// Campaigns are added in a fixed order: drop bonus, daily mission, growth. Missing ones
		// are skipped.
		if (campaignOfType != null)
		{
			m_campaignDataList.Add(campaignOfType);
		}
		if (campaignOfType2 != null)
		{
			m_campaignDataList.Add(campaignOfType2);
		}
		if (campaignOfType4 != null)
		{
			m_campaignDataList.Add(campaignOfType4);
		}
		if (m_campaignDataList.Count > 0)
		{
			Dictionary<string, object> dictionary = new Dictionary<string, object>();
			dictionary.Add("CampaignList", m_campaignDataList);
			// ShowMissionListButton is forwarded based only on whether the key is present; its
			// value is not read.
			if (m_data.ContainsKey("ShowMissionListButton"))
			{
				dictionary.Add("ShowMissionListButton", true);
			}
			m_bannerWidget = (UIManager.LoadCommonWidget("WidgetBrotherCampaignBanner", dictionary, m_CampaignBannerPoint.transform) as WidgetBrotherCampaignBanner);
			// Depth is set from this window with an offset of 1 before SetupBanner is called. If
			// the widget or its panel is null, neither step runs.
			if (m_bannerWidget != null && m_bannerWidget.GetBanerPanel() != null)
			{
				SetPanelDepthByParent(m_bannerWidget.GetBanerPanel(), 1);
				m_bannerWidget.SetupBanner();
			}
		}
		else if (m_BrotherButtons.Length == m_BrotherButtonsNoBannerPos.Length)
		{
			for (int i = 0; i < m_BrotherButtons.Length; i++)
			{
				if (m_BrotherButtons[i] != null && m_BrotherButtonsNoBannerPos[i] != null)
				{
					m_BrotherButtons[i].transform.localPosition = m_BrotherButtonsNoBannerPos[i].transform.localPosition;
				}
			}
		}
		// badgeTopPop only needs to exist as a key in the setting; its value is not read.
		if (campaignOfType3 != null && campaignOfType3.setting != null && campaignOfType3.setting.ContainsKey("badgeTopPop"))
		{
			m_makeBrotherBomb.SetActive(true);
		}
		else
		{
			m_makeBrotherBomb.SetActive(false);
		}
	}

	public void OnClick_CampaignBanner()
	{
		if (m_campaignData == null)
		{
			return;
		}
		// A web view URL takes priority over an information id, and it is appended to the API base
		// path.
		if (!string.IsNullOrEmpty(m_campaignData.GetWebViewUrl()))
		{
			string url = APIAgent.Instance.GetUrlBasePath() + m_campaignData.GetWebViewUrl();
			Dictionary<string, object> dictionary = new Dictionary<string, object>();
			dictionary.Add("url", url);
			dictionary.Add("title", UIManager.LocalizeKey("FRIEND_CAMPAIGN_TITLE"));
			UIManager.ShowModal("ModalWebWindow", dictionary, delegate(Dictionary<string, object> x)
			{
			});
		}
		else if (m_campaignData.GetInformationId() > 0)
		{
			Debug.LogWarning("informationid : " + m_campaignData.GetInformationId());
			int informationId = m_campaignData.GetInformationId();
			Dictionary<string, object> dictionary2 = new Dictionary<string, object>();
			// The popup receives the index of the information item whose id matches. If none
			// matches, nothing opens.
			for (int i = 0; i < masterDataManager.Instance.userEtcData.informationListItems.Length; i++)
			{
				if (masterDataManager.Instance.userEtcData.informationListItems[i].InformationId == informationId)
				{
					dictionary2.Add("index", i);
					if (m_data.ContainsKey("ShowMissionListButton"))
					{
						dictionary2.Add("ShowMissionListButton", true);
					}
					UIManager.ShowModal("PopupWebBrotherDailyMission", dictionary2, null);
					break;
				}
			}
		}
	}

	public override void OnFinal()
	{
		base.OnFinal();
	}

	public override void Hide()
	{
		base.Hide();
	}

	public void OpenPopupBrotherList()
	{
		Action callback = UpdateListIcon;
		Dictionary<string, object> dictionary = new Dictionary<string, object>();
		dictionary.Add("callback", callback);
		Dictionary<string, object> param = dictionary;
		UIManager.ShowModal("PopupBrotherList", param, null);
	}

	public void OpenPopupBrotherApplyList()
	{
		// After the apply-list popup calls back, only the application badge is hidden.
		Action callback = UpdateApplyListIcon;
		Dictionary<string, object> dictionary = new Dictionary<string, object>();
		dictionary.Add("callback", callback);
		Dictionary<string, object> param = dictionary;
		UIManager.ShowModal("PopupBrotherApplyList", param, null);
	}

	public void OpenPopupBrotherSearch()
	{
		// The search popup gets UpdateListIcon, the same callback as the list popup, so the
		// new-entry badge is hidden when it calls back.
		Action callback = UpdateListIcon;
		Dictionary<string, object> dictionary = new Dictionary<string, object>();
		dictionary.Add("callback", callback);
		Dictionary<string, object> param = dictionary;
		UIManager.ShowModal("PopupBrotherSearch", param, null);
	}

	public void OpenPopupBrotherHint()
	{
		Dictionary<string, object> dictionary = new Dictionary<string, object>();
		dictionary.Add("route", PopupBrotherHint.BeforeRoute.Brother);
		Dictionary<string, object> param = dictionary;
		UIManager.ShowModal("PopupBrotherHint", param, null);
	}
}
