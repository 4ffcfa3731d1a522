/*
 * Lets the player enter an eight-character invite code and look it up through OLDBROTHER_LIST with
 * viewType 1. The flags isWaitAPI and IsSearchClick block closing, hints, LINE and further
 * searches while a lookup is pending, and the callbacks clear them. A result with rType 0 opens
 * the confirm popup, and other rType bits choose an error text. SetUp toggles the input or the
 * full warning and the remaining-slot label from the manager's follow list count.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class TW_PopupOldBrotherSearch : UIWindow
{
	[SerializeField]
	[Header("ControlActive")]
	private GameObject m_TxtWarning;

	[SerializeField]
	private GameObject m_Input;

	[SerializeField]
	private UILabel m_TxtState;

	[SerializeField]
	[Header("InputData")]
	private UILabel m_InputID;

	[SerializeField]
	[Header("SetText")]
	private UILabel m_FollowCount;

	/// <summary>
	/// OnTapCampaignBtn does nothing while this is null.
	/// </summary>
	private CampaignListItem m_campaignData;

	private bool isWaitAPI;

	/// <summary>
	/// Set when a lookup request goes out and cleared on every lookup or confirm callback.
	/// </summary>
	private bool IsSearchClick;

	private Action Callback;

	private TW_OldBrotherManager BM
	{
		get
		{
			return Singleton<TW_OldBrotherManager>.Instance;
		}
	}

	private int FollowMax
	{
		get
		{
			return BM.BROTHER_FOLLOW_MAX;
		}
	}

	/// <summary>
	/// Number of BRO_FOLLOW entries, or 0 when the manager returns no list.
	/// </summary>
	private int FollowCount
	{
		get
		{
			Dictionary<int, BrotherData> list = BM.GetList(TW_OldBrotherManager.ListViewType.BRO_FOLLOW);
			return (list != null) ? list.Count : 0;
		}
	}

	public override void Initialize(Dictionary<string, object> data, Action<Dictionary<string, object>> cb)
	{
		base.Initialize(data, cb);
		m_TxtState.text = "請輸入邀請碼";
		SetUp();
	}

	public override void OnFinal()
	{
		base.OnFinal();
	}

	public override void Hide()
	{
		if (!isWaitAPI && !IsSearchClick)
		{
			base.Hide();
		}
	}

	/// <summary>
	/// Empty input is ignored, and any length other than 8 shows the invalid-code text without
	/// sending a request. The previous search result is cleared first so that cbSearchSuccess reads
	/// only this reply.
	/// </summary>
	public void Search()
	{
		if (!isWaitAPI && !IsSearchClick && !string.IsNullOrEmpty(m_InputID.text))
		{
			if (m_InputID.text.Length != 8)
			{
				m_TxtState.text = "請輸入正確的邀請碼";
				return;
			}
			IsSearchClick = true;
			Singleton<TW_OldBrotherManager>.Instance.ClearSearchResult();
			APIAccessParameter apiAccessParameter = new APIAccessParameter();
			apiAccessParameter.m_parameterDictionary = new Dictionary<string, object>();
			apiAccessParameter.m_parameterDictionary.Add("viewType", 1);
			apiAccessParameter.m_parameterDictionary.Add("callBackCode", m_InputID.text);
			APIAgent.Instance.Access(APIAccessId.ID.OLDBROTHER_LIST, this, "cbSearchSuccess", "cbSearchFail", apiAccessParameter);
		}
	}

	public void OpenPopupBrotherHint()
	{
		if (!isWaitAPI && !IsSearchClick)
		{
			Dictionary<string, object> dictionary;
			Dictionary<string, object> data = dictionary = new Dictionary<string, object>
			{
				{
					"route",
					PopupBrotherHint.BeforeRoute.Brother
				}
			};
			UIManager.ShowModal("PopupBrotherHint", dictionary);
		}
	}

	private void cbCountSuccess()
	{
		isWaitAPI = false;
		IsSearchClick = false;
		m_TxtState.text = "己成功邀請";
		SetUp();
	}

	private void cbCountFail()
	{
		isWaitAPI = false;
		IsSearchClick = false;
		SetUp();
	}

	private void SetUp()
	{
		// With FollowMax 5 and FollowCount 2, the input shows and the label reads "3/5". At 5 of
		// 5, only the warning shows. A count above the maximum would hide both and give a negative
		// label.
		m_TxtWarning.SetActive(FollowCount == FollowMax);
		m_Input.SetActive(FollowCount < FollowMax);
		int num = FollowMax - FollowCount;
		m_FollowCount.text = num + "/" + FollowMax;
	}

	/// <summary>
	/// rType 0 opens the confirm popup with the result, the typed code, ClearInputId for success
	/// and cbCallbackFail for failure. A null result gets the invalid-code text. Otherwise the bits
	/// valued 1, 2 and 4 are tested in that order and the first set one picks the text, so rType 6
	/// shows the second message and rType 8 leaves the text unchanged.
	/// </summary>
	private void cbSearchSuccess()
	{
		TW_OldBrotherManager instance = Singleton<TW_OldBrotherManager>.Instance;
		BrotherData searchResultdata = instance.GetSearchResultdata();
		if (searchResultdata != null && searchResultdata.rType == 0)
		{
			Action callback = ClearInputId;
			Action callbackFail = cbCallbackFail;
			Dictionary<string, object> obj = new Dictionary<string, object>
			{
				{
					"type",
					PopupBrotherConfirm.ConfirmType.Search
				},
				{
					"brotherData",
					searchResultdata
				},
				{
					"callback",
					callback
				},
				{
					"callbackFail",
					callbackFail
				},
				{
					"callbackID",
					m_InputID.text
				}
			};
			Dictionary<string, object> data = obj;
			UIManager.ShowModal("TW_PopupOldBrotherConfirm", data);
		}
		else if (searchResultdata == null)
		{
			m_TxtState.text = "請輸入正確的邀請碼";
		}
		else if ((searchResultdata.rType & 1) == 1)
		{
			m_TxtState.text = "被邀請者等級未大於20級";
		}
		else if ((searchResultdata.rType >> 1 & 1) == 1)
		{
			m_TxtState.text = "創立帳號時間未早於01/04" + '\n' + "或於 01/04 - 01/17 期間" + '\n' + "曾有登入紀錄";
		}
		else if ((searchResultdata.rType >> 2 & 1) == 1)
		{
			m_TxtState.text = "被邀請者已被其他用戶邀請";
		}
		// Cleared on every path, including after opening the confirm popup.
		IsSearchClick = false;
	}

	private void cbSearchFail()
	{
		isWaitAPI = false;
		IsSearchClick = false;
		m_TxtState.text = "請輸入正確的邀請碼";
	}

	private void cbCallbackFail()
	{
		isWaitAPI = false;
		IsSearchClick = false;
		m_TxtState.text = "請輸入邀請碼";
		SetUp();
	}

	/// <summary>
	/// Clears both the label and the UIInput value, then refreshes the slot display, since a
	/// confirmed invite changes the follow count.
	/// </summary>
	private void ClearInputId()
	{
		isWaitAPI = false;
		IsSearchClick = false;
		m_InputID.text = string.Empty;
		m_Input.GetComponent<UIInput>().value = string.Empty;
		m_TxtState.text = "己提出邀請";
		SetUp();
	}

	/// <summary>
	/// Blocked while busy; shows the LINE confirm with the message and the LineBrother flag and
	/// ignores its result.
	/// </summary>
	public void LineBrotherBtn()
	{
		if (isWaitAPI || IsSearchClick)
		{
			return;
		}
		string message = UIUtil.ReplaceLine(SocialManager.GetLineConnectForBrotherApplyMessage());
		Dictionary<string, object> obj = new Dictionary<string, object>
		{
			{ "Message", message },
			{ "LineBrother", "true" }
		};
		Dictionary<string, object> dictionary;
		Dictionary<string, object> data = dictionary = obj;
		UIManager.ShowModal("ModalLineConfirm", dictionary, delegate(Dictionary<string, object> result)
		{
		});
	}

	/// <summary>
	/// Reads the information id from the campaign setting and opens the news popup only when it is
	/// above 0 and matches an entry, passing that entry's index and CloseToBrother; otherwise
	/// nothing happens.
	/// </summary>
	public void OnTapCampaignBtn()
	{
		if (m_campaignData == null)
		{
			return;
		}
		Dictionary<string, object> path = new Dictionary<string, object>();
		int num = 0;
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
					path.Add("index", i);
					path.Add("CloseToBrother", true);
					UIManager.ShowModal("PopupNewsInfo", path, delegate(Dictionary<string, object> cb)
					{
					});
					break;
				}
			}
		}
	}
}
