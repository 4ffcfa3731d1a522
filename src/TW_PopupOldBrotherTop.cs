/*
 * Drives the top window of the old-brother feature. It shows badge counts for new brothers and
 * applications from BrotherManager, banners from TW_OldBrotherManager and the player's user code,
 * and it also sends an OLDBROTHER_LIST request with viewType 0. The buttons open the list and
 * search windows and pass callbacks that hide the matching badge. The lower banner opens a news
 * page whose information id is parsed from the hint banner's url; CheckInfoID first appends an
 * entry for that id if the information list lacks one, so the lookup finds it.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class TW_PopupOldBrotherTop : UIWindow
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
	private UITexture m_BannerDown;

	[Header("Buttons")]
	[SerializeField]
	private GameObject[] m_BrotherButtons;

	[SerializeField]
	private GameObject[] m_BrotherButtonsNoBannerPos;

	[Header("CampaignObjects")]
	[SerializeField]
	private GameObject m_makeBrotherBomb;

	[Header("OldBrother")]
	[SerializeField]
	private UILabel m_PlayerID;

	private CampaignListItem m_campaignData;

	private WidgetBrotherCampaignBanner m_bannerWidget;

	private List<CampaignListItem> m_campaignDataList = new List<CampaignListItem>();

	private informationListItem m_infoItem;

	/// <summary>
	/// Here BM is the BrotherManager singleton, unlike the old-brother list and search windows,
	/// where BM is TW_OldBrotherManager; the badge counts and CanGetBadgeCount come from it.
	/// </summary>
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
		m_makeBrotherBomb.SetActive(false);
		// Badge counts are fetched only when the manager allows it, as PopupBrotherTop does; the reply's
		// cbGetNewSuccess or cbGetNewFail sets the badges up.
		if (BM.CanGetBadgeCount)
		{
			APIAgent.Instance.Access(APIAccessId.ID.BROTHER_GET_NEW, this, "cbGetNewSuccess", "cbGetNewFail", null, false);
		}
		else
		{
			SetUp();
		}
		userData userDataInfo = masterDataManager.Instance.userDataInfo;
		m_PlayerID.text = "您的邀請碼:\n" + userDataInfo.UserCode;
		APIAccessParameter apiAccessParameter = new APIAccessParameter();
		apiAccessParameter.m_parameterDictionary = new Dictionary<string, object>();
		apiAccessParameter.m_parameterDictionary.Add("viewType", 0);
		// No handlers are named, so nothing in this window reacts to the reply.
		APIAgent.Instance.Access(APIAccessId.ID.OLDBROTHER_LIST, this, null, null, apiAccessParameter);
	}

	/// <summary>
	/// Passed as the list window's callback; it hides the badge but leaves its number label as it
	/// was.
	/// </summary>
	private void UpdateListIcon()
	{
		m_AlertBrotherList.SetActive(false);
	}

	private void UpdateApplyListIcon()
	{
		m_AlertBrotherApplyList.SetActive(false);
	}

	/// <summary>
	/// Only the success path stamps GetBadgeCountTimer with the current UTC time; both paths then
	/// run SetUp.
	/// </summary>
	private void cbGetNewSuccess()
	{
		BrotherManager.GetBadgeCountTimer = UIUtil.UtcNowTime;
		SetUp();
	}

	private void cbGetNewFail()
	{
		SetUp();
	}

	/// <summary>
	/// Each badge shows only for a nonzero count, so NewBrotherCnt 3 shows the badge with "3". Both
	/// banners are reloaded on every call.
	/// </summary>
	private void SetUp()
	{
		int newBrotherCnt = BM.NewBrotherCnt;
		int newApplyCnt = BM.NewApplyCnt;
		m_AlertBrotherList.SetActive(newBrotherCnt != 0);
		m_AlertBrotherListNum.text = newBrotherCnt.ToString();
		m_AlertBrotherApplyList.SetActive(newApplyCnt != 0);
		m_AlertBrotherApplyListNum.text = newApplyCnt.ToString();
		m_Banner.mainTexture = TW_OldBrotherManager.LoadHeaderBanner(TW_OldBrotherManager.HeaderBannerId.BROTHER_TOP);
		m_BannerDown.mainTexture = TW_OldBrotherManager.LoadHeaderBanner(TW_OldBrotherManager.HeaderBannerId.RECOMMEND);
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
		Dictionary<string, object> dictionary;
		Dictionary<string, object> data = dictionary = new Dictionary<string, object>
		{
			{
				"callback",
				new Action(UpdateListIcon)
			}
		};
		UIManager.ShowModal("TW_PopupOldBrotherList", dictionary);
	}

	public void OpenPopupBrotherApplyList()
	{
		Dictionary<string, object> dictionary;
		Dictionary<string, object> data = dictionary = new Dictionary<string, object>
		{
			{
				"callback",
				new Action(UpdateApplyListIcon)
			}
		};
		UIManager.ShowModal("TW_PopupOldBrotherSearch", dictionary);
	}

	public void OpenPopupOldBrotherBannerDown()
	{
		CheckInfoID();
		string url = Singleton<TW_OldBrotherManager>.Instance.ResultHintBannerData.url;
		// Convert.ToInt32 turns a null url into 0 and throws on non-numeric text.
		int num = Convert.ToInt32(url);
		int num2 = 0;
		int num3 = 0;
		informationListItem[] informationListItems = masterDataManager.Instance.userEtcData.informationListItems;
		// The last matching entry sets the index, and the index stays 0 if nothing matches;
		// CheckInfoID has already ensured that a match exists.
		foreach (informationListItem informationListItem in informationListItems)
		{
			if (informationListItem.InformationId == num)
			{
				num2 = num3;
			}
			num3++;
		}
		Dictionary<string, object> obj = new Dictionary<string, object> { 
		{
			"index",
			num2
		} };
		Dictionary<string, object> dictionary;
		Dictionary<string, object> data = dictionary = obj;
		UIManager.ShowModal("PopupNewsInfo", dictionary);
	}

	/// <summary>
	/// Returns if the id is already listed. Otherwise it grows the information array by one and
	/// writes a new entry into the last slot, marked not new and force-popup, with a view path
	/// built from the id, so id 42 gives "information/InformationView/?infoId=42&amp;view_only=0".
	/// </summary>
	private void CheckInfoID()
	{
		string url = Singleton<TW_OldBrotherManager>.Instance.ResultHintBannerData.url;
		int num = Convert.ToInt32(url);
		informationListItem[] informationListItems = masterDataManager.Instance.userEtcData.informationListItems;
		foreach (informationListItem informationListItem in informationListItems)
		{
			if (informationListItem.InformationId == num)
			{
				return;
			}
		}
		informationListItem[] array = masterDataManager.Instance.userEtcData.informationListItems;
		// Array.Resize allocates a new array, so it is stored back into userEtcData before the
		// last slot is filled through that field.
		Array.Resize(ref array, masterDataManager.Instance.userEtcData.informationListItems.Length + 1);
		masterDataManager.Instance.userEtcData.informationListItems = array;
		informationListItem informationListItem2 = new informationListItem();
		informationListItem2.InformationId = num;
		informationListItem2.Title = "老友回歸";
		informationListItem2.IsNew = false;
		informationListItem2.InfoViewPath = string.Format("information/InformationView/?infoId={0}&view_only=0", num);
		informationListItem2.WasOpened = false;
		informationListItem2.IsHidden = false;
		informationListItem2.ForcePopupFlg = true;
		int num2 = masterDataManager.Instance.userEtcData.informationListItems.Length;
		masterDataManager.Instance.userEtcData.informationListItems[num2 - 1] = informationListItem2;
	}
}
