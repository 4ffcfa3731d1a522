/*
 * Lets the player look up another user by the code typed into an input field and, when the lookup
 * returns a match, opens a confirmation popup for it. On open, Initialize either requests the
 * current follow list from the server, when BrotherManager allows it, or goes straight to SetUp.
 * SetUp runs after that request succeeds or fails and fills in the remaining-slot label, the
 * warning, the input and a campaign banner. The flags isWaitAPI and IsSearchClick block Hide,
 * Search and the other buttons while a request is pending, and the server callbacks clear them.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

[Obsolete("DISUSE BROTHER")]
public class PopupBrotherSearch : UIWindow
{
	private BrotherManager BM
	{
		get
		{
			return Singleton<BrotherManager>.Instance;
		}
	}

	private Dictionary<int, BrotherData> SearchList
	{
		get
		{
			return BM.GetSearchResult();
		}
	}

	private int FollowMax
	{
		get
		{
			return BM.BROTHER_FOLLOW_MAX;
		}
	}

	private int FollowCount
	{
		get
		{
			Dictionary<int, BrotherData> list = BM.GetList(BrotherManager.ListViewType.BRO_FOLLOW);
			// A null list from the manager counts as zero follows, so SetUp then shows every slot
			// as free.
			return (list != null) ? list.Count : 0;
		}
	}

	[SerializeField]
	[Header("ControlActive")]
	private GameObject m_TxtWarning;

	[SerializeField]
	private GameObject m_Input;

	[SerializeField]
	private UITexture m_CampaignBanner;

	[SerializeField]
	private GameObject m_brotherListBtn;

	[Header("InputData")]
	[SerializeField]
	private UILabel m_InputID;

	[Header("SetText")]
	[SerializeField]
	private UILabel m_FollowCount;

	private CampaignListItem m_campaignData;

	private bool isWaitAPI;

	private bool IsSearchClick;

	private Action Callback;

	public override void Initialize(Dictionary<string, object> data, Action<Dictionary<string, object>> cb)
	{
		base.Initialize(data, cb);
		if (data != null && data.ContainsKey("callback"))
		{
			Callback = (Action)data["callback"];
		}
		// While waiting, isWaitAPI keeps Hide and the buttons inert; cbCountSuccess or cbCountFail
		// then calls SetUp, so SetUp runs once on either path.
		if (BM.CanGetFollowCount)
		{
			BM.requestListViewType = BrotherManager.ListViewType.BRO_FOLLOW;
			APIAgent.Instance.Access(APIAccessId.ID.BROTHER_LIST, this, "cbCountSuccess", "cbCountFail", null, false);
			isWaitAPI = true;
		}
		else
		{
			SetUp();
		}
	}

	public override void OnFinal()
	{
		base.OnFinal();
	}

	public override void Hide()
	{
		// Closing is refused while a count or search request is pending, so the window stays open
		// until that request's callback has run.
		if (!isWaitAPI && !IsSearchClick)
		{
			base.Hide();
		}
	}

	public void Search()
	{
		// Empty input sends nothing. IsSearchClick stops a second tap from starting another search
		// until cbSearchSuccess or cbSearchFail clears it.
		if (!isWaitAPI && !IsSearchClick && !string.IsNullOrEmpty(m_InputID.text))
		{
			BM.requestUserCode = m_InputID.text;
			IsSearchClick = true;
			APIAgent.Instance.Access(APIAccessId.ID.BROTHER_SEARCH, this, "cbSearchSuccess", "cbSearchFail", null, false);
		}
	}

	public void OpenPopupBrotherList()
	{
		if (!isWaitAPI && !IsSearchClick)
		{
			Dictionary<string, object> dictionary = new Dictionary<string, object>();
			// Forwards the callback received in Initialize, which is null when none was passed in.
			dictionary.Add("callback", Callback);
			Dictionary<string, object> param = dictionary;
			UIManager.ShowModal("PopupBrotherList", param, null);
		}
	}

	public void OpenPopupBrotherHint()
	{
		if (!isWaitAPI && !IsSearchClick)
		{
			Dictionary<string, object> dictionary = new Dictionary<string, object>();
			dictionary.Add("route", PopupBrotherHint.BeforeRoute.Brother);
			Dictionary<string, object> param = dictionary;
			UIManager.ShowModal("PopupBrotherHint", param, null);
		}
	}

	private void cbCountSuccess()
	{
		isWaitAPI = false;
		// The timer is stamped only on success; a failed request leaves it unchanged.
		BrotherManager.GetFollowCountTimer = UIUtil.UtcNowTime;
		SetUp();
	}

	private void cbCountFail()
	{
		isWaitAPI = false;
		SetUp();
	}

	private void SetUp()
	{
		CampaignListItem campaignOfType = masterDataManager.Instance.userEtcData.GetCampaignOfType(CampaignListItem.CAMPAIGN_TYPE.BROTHER_MAKE_MISSION);
		// The campaign banner replaces the list button only while a campaign exists and free slots
		// remain.
		if (campaignOfType != null && FollowCount < FollowMax)
		{
			m_campaignData = campaignOfType;
			m_brotherListBtn.SetActive(false);
			m_CampaignBanner.gameObject.SetActive(true);
			StartCoroutine(SetCampaignBanner());
		}
		else
		{
			m_brotherListBtn.SetActive(true);
			m_CampaignBanner.gameObject.SetActive(false);
		}
		// Example: FollowMax 5 and FollowCount 3 hide the warning, show the input and set the
		// label to "2/5". At 5 of 5 the label reads "0/5", the input hides and the warning shows.
		m_TxtWarning.SetActive(FollowCount == FollowMax);
		m_Input.SetActive(FollowCount < FollowMax);
		int num = FollowMax - FollowCount;
		m_FollowCount.text = num + "/" + FollowMax;
	}

	private void cbSearchSuccess()
	{
		Dictionary<string, object> dictionary = new Dictionary<string, object>();
		// ClearInputId is handed to the confirm popup, so the typed code is emptied when that
		// popup calls back.
		Action callback = ClearInputId;
		// Only the first entry of the result is used, because the loop breaks after one popup. An
		// empty result opens nothing but still clears IsSearchClick.
		foreach (KeyValuePair<int, BrotherData> item in SearchList)
		{
			dictionary.Add("type", PopupBrotherConfirm.ConfirmType.Search);
			dictionary.Add("brotherData", item.Value);
			dictionary.Add("callback", callback);
			UIManager.ShowModal("PopupBrotherConfirm", dictionary, null);
			break;
		}
		IsSearchClick = false;
	}

	private void cbSearchFail()
	{
		IsSearchClick = false;
	}

	private void ClearInputId()
	{
		m_InputID.text = string.Empty;
		// The label and the UIInput value are both emptied so that the field is blank for the next
		// search.
		m_Input.GetComponent<UIInput>().value = string.Empty;
	}

	public void LineBrotherBtn()
	{
		if (!isWaitAPI && !IsSearchClick)
		{
			string conformationMessage = UIUtil.ReplaceLine(SocialManager.GetLineConnectForBrotherApplyMessage());
			Dictionary<string, object> dictionary = new Dictionary<string, object>();
			dictionary.Add("Message", conformationMessage);
			dictionary.Add("LineBrother", "true");
			UIManager.ShowModal("ModalLineConfirm", dictionary, delegate(Dictionary<string, object> result)
			{
			});
		}
	}

	private IEnumerator SetCampaignBanner()
	{
		if (m_campaignData == null)
		{
			yield break;
		}
		if (m_campaignData.HasBannerImage())
		{
			// Polls once per second until the campaign texture is available, then shows it and
			// stops.
			while (true)
			{
				Texture tex = m_campaignData.GetCampaignTexture();
				if (tex == null)
				{
					yield return new WaitForSeconds(1f);
					continue;
				}
				m_CampaignBanner.mainTexture = tex;
				m_CampaignBanner.gameObject.SetActive(true);
				break;
			}
		}
	}

	public void OnTapCampaignBtn()
	{
		if (!(m_campaignData == null))
		{
			Dictionary<string, object> dictionary = new Dictionary<string, object>();
			int num = 0;
			// informationId is read only when the setting has that key; otherwise num stays 0 and
			// nothing opens.
			if (m_campaignData.setting != null && m_campaignData.setting.ContainsKey("informationId"))
			{
				num = m_campaignData.GetInformationId();
				Debug.LogWarning("informationid : " + m_campaignData.GetInformationId());
			}
			if (num > 0)
			{
				for (int i = 0; i < masterDataManager.Instance.userEtcData.informationListItems.Length; i++)
				{
					if (masterDataManager.Instance.userEtcData.informationListItems[i].InformationId == num)
					{
						// PopupNewsInfo receives the position of the matching item in
						// informationListItems, not the id. If no item matches, nothing opens.
						dictionary.Add("index", i);
						dictionary.Add("CloseToBrother", true);
						UIManager.ShowModal("PopupNewsInfo", dictionary, delegate(Dictionary<string, object> cb)
						{
						});
						break;
					}
				}
			}
		}
	}
}
