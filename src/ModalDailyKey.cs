/*
 * Shows how many of item 5 the player owns, then fetches the daily event info behind a spinner
 * before revealing the main widget with the stage name and a countdown. OnButton opens a confirm
 * popup for spending one item, and when it is confirmed UnlockGate sends the unlock-gate request.
 * m_isLock blocks overlapping actions while a popup or request is pending. Update counts down from
 * the fetched remaining time, and at zero it requests the information list once and closes.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class ModalDailyKey : UIWindow
{
	[SerializeField]
	private UISprite m_btmSprite;

	[SerializeField]
	private UILabel m_btmLabel;

	[SerializeField]
	private UILabel m_time;

	[SerializeField]
	private UILabel m_keyNum;

	[SerializeField]
	private UILabel m_stageNmae;

	[SerializeField]
	private GameObject m_friendBanner;

	[SerializeField]
	private ReserveButtonEvents ReserveButtons;

	[SerializeField]
	private UIWidget widgetMain;

	[SerializeField]
	private UITexture m_headerImage;

	[SerializeField]
	private UILabel m_crystalOpenTime;

	[SerializeField]
	private GameObject m_campaignObject;

	private const string HEADER_IMAGE_NAME = "SoulGate_close";

	private bool _m_isLock;

	private int m_key;

	private WorldDailyEventInfo m_eventInfoData;

	private float m_infoGetTime;

	private WorldStageTable.WorldStageData m_stageData;

	private Dictionary<int, List<WorldSeedEventInfo>> m_SeedItemList = new Dictionary<int, List<WorldSeedEventInfo>>();

	/// <summary>
	/// Setting the lock also locks the reserve buttons. CallbackSetButtonBool writes the backing
	/// field directly, so a lock coming from the reserve buttons is not echoed back to them.
	/// </summary>
	private bool m_isLock
	{
		get
		{
			return _m_isLock;
		}
		set
		{
			_m_isLock = value;
			ReserveButtons.isButtonLock = value;
		}
	}

	public override void Initialize(Dictionary<string, object> data, Action<Dictionary<string, object>> cb)
	{
		base.Initialize(data, cb);
		// With a count of zero, the bottom sprite is greyed and its collider is disabled, and
		// OnButton also refuses to act.
		m_key = masterDataManager.Instance.userDataInfo.GetItemCount(5);
		if (m_key > 0)
		{
			m_btmSprite.color = Color.white;
		}
		else
		{
			m_btmSprite.color = Color.grey;
			((Component)m_btmSprite).collider.enabled = false;
		}
		m_keyNum.text = m_key.ToString("N0");
		ForceStageInfoItem item = masterDataManager.Instance.forceStageInfo.GetItem(10, 1);
		if (item != null)
		{
			// effectMin is in minutes and is converted to seconds for the label. If the entry is
			// missing, the text is formatted with an empty argument.
			m_btmLabel.text = UIUtil.Format(UIManager.LocalizeKey("DAILY_KEY_01"), UIUtil.ConvertRemainingSecToString(item.effectMin * 60));
		}
		else
		{
			m_btmLabel.text = UIUtil.Format(UIManager.LocalizeKey("DAILY_KEY_01"), string.Empty);
		}
		if (m_headerImage != null)
		{
			UnityEngine.Object obj = AssetManager.LoadGameObject("Images/EventBanners/SoulGate_close", "SoulGate_close", typeof(Texture), false, false, false, false, null);
			Texture mainTexture = obj as Texture;
			m_headerImage.mainTexture = mainTexture;
		}
		ForceStageInfoItem item2 = masterDataManager.Instance.forceStageInfo.GetItem(10, 2);
		if (item2 != null)
		{
			// The color markup is placed in front of assetNum, with the campaign flag choosing the
			// alternate color. If the entry is missing, the campaign object's parent is hidden as
			// well.
			string str = "[0bbbe8]";
			if (item2.campaignFlg)
			{
				str = "[ffcd00]";
			}
			m_crystalOpenTime.text = UIUtil.Format(UIManager.LocalizeKey("DAILY_KEY_04"), str + item2.assetNum, UIUtil.ConvertRemainingSecToString(item2.effectMin * 60));
			m_campaignObject.SetActive(item2.campaignFlg);
		}
		else
		{
			m_crystalOpenTime.text = string.Empty;
			m_campaignObject.SetActive(false);
			m_campaignObject.transform.parent.gameObject.SetActive(false);
		}
		// The spinner, the hidden widget and the lock stay in place until SuccessEventInfo or
		// ErrorEventInfo runs. Both of these clear the lock and close the spinner.
		UIManager.ShowOverlay("Spinner", null, null);
		widgetMain.gameObject.SetActive(false);
		m_isLock = true;
		APIAgent.Instance.Access(APIAccessId.ID.WORLD_GET_DAILY_EVENT_INFO, this, "SuccessEventInfo", "ErrorEventInfo");
	}

	public void OnButton()
	{
		// Acts only when unlocked, at least one item is owned and the stage data has loaded. The
		// lock is held through the confirm popup until UnlockGate or its request callbacks release
		// it.
		if (!m_isLock && m_key > 0 && m_stageData != null)
		{
			m_isLock = true;
			Dictionary<string, object> dictionary = new Dictionary<string, object>();
			List<WorldStageRequirementItem> list = new List<WorldStageRequirementItem>();
			list.Add(new WorldStageRequirementItem(1, 11, 5, 1, 0));
			dictionary.Add("UseItemList", list);
			dictionary.Add("Title", m_stageData.Name);
			dictionary.Add("TitleSub", UIManager.LocalizeKey("QUEST_USE_ITEM"));
			UIManager.ShowModal("PopupUseTicketConfirm", dictionary, UnlockGate);
		}
	}

	public void OnPopupDailySelec()
	{
		if (!m_isLock)
		{
			Dictionary<string, object> dictionary = new Dictionary<string, object>();
			if (m_eventInfoData != null)
			{
				dictionary.Add("WorldDailyEventInfo", m_eventInfoData);
			}
			dictionary.Add("InfoGetTime", m_infoGetTime);
			// The indexer expects "RefreshEvent" in this window's data and throws if it is absent.
			dictionary.Add("RefreshEvent", m_data["RefreshEvent"]);
			UIManager.ShowModal("PopupDailySelect", dictionary, null, false);
			Hide();
		}
	}

	public void OnFriend()
	{
		if (!m_isLock)
		{
			m_isLock = true;
			UIManager.ShowModal("PopupInvite", null, delegate
			{
				// The lock is released only when the invite popup reports back.
				m_isLock = false;
			});
		}
	}

	public override void OnBack()
	{
		// Back is ignored while an action or request is pending.
		if (!m_isLock)
		{
			base.OnBack();
		}
	}

	public override void OnFinal()
	{
		base.OnFinal();
		UIManager.CloseOverlay("Spinner");
	}

	private void Update()
	{
		if (m_eventInfoData != null)
		{
			// Remaining seconds are the server's remainUxTime minus the whole seconds since the
			// fetch. For example, 7200 fetched at Time.time 10 and read at 70.5 gives 7200 − 60 =
			// 7140, shown as "01:59:00".
			int remaining = m_eventInfoData.remainUxTime - (int)(Time.time - m_infoGetTime);
			bool isClosed = remaining <= 0;
			if (!isClosed)
			{
				int hours = remaining / 3600;
				int minutes = remaining % 3600 / 60;
				int seconds = remaining % 3600 % 60;
				if (hours > 99)
				{
					hours = 99;
				}
				m_time.text = $"{hours:d2}:{minutes:d2}:{seconds:d2}";
			}
			else
			{
				m_time.text = $"{0:d2}:{0:d2}:{0:d2}";
				// The lock and the disabled component make sure this request is sent only once.
				if (!m_isLock)
				{
					base.enabled = false;
					m_isLock = true;
					APIAgent.Instance.Access(APIAccessId.ID.SYSTEM_GET_INFORMATION_LIST, this, "SuccessInformatin", "ErrorInformatin");
				}
			}
		}
	}

	private void UnlockGate(Dictionary<string, object> cb)
	{
		// A "success" response sends the unlock request with areaId 10, subId 1 and useAssetNum 1.
		// Any other result releases the lock. Success then hides the window, while Error only
		// unlocks so the user can try again.
		if (cb.ContainsKey("Response") && (string)cb["Response"] == "success")
		{
			m_isLock = true;
			APIAccessParameter parameter = new APIAccessParameter();
			Dictionary<string, object> dictionary = new Dictionary<string, object>();
			dictionary.Add("areaId", 10);
			dictionary.Add("subId", 1);
			dictionary.Add("useAssetNum", 1);
			parameter.m_parameterDictionary = dictionary;
			APIAgent.Instance.Access(APIAccessId.ID.WORLD_UNLOCK_GATE, this, "Success", "Error", parameter);
		}
		else
		{
			m_isLock = false;
		}
	}

	private void SuccessEventInfo()
	{
		m_isLock = false;
		// The fetch time is the reference point for Update's countdown. The result is read from
		// worldQuestData rather than from the callback.
		m_infoGetTime = Time.time;
		m_eventInfoData = masterDataManager.Instance.worldQuestData.m_worldDailyEventInfo;
		if (masterDataManager.Instance.isFriendInviteAvailable())
		{
			m_friendBanner.SetActive(true);
			UITexture bannerTex = m_friendBanner.GetComponent<UITexture>();
			Texture tex = null;
			Action seccessAction = delegate
			{
				tex = AssetManager.LoadTexture("Images/Event/FriendBanner/1/FriendBanner", 1, 1, TextureFormat.RGBA4444, false, false);
				if (tex != null && bannerTex != null)
				{
					bannerTex.mainTexture = tex;
				}
			};
			// The banner is downloaded only when a URL is set, and the texture is loaded from the
			// saved path inside the completion action.
			if (masterDataManager.Instance.inviteBannerImageUrl != string.Empty)
			{
				DownloadManager.Instance.StartDownloadRawImage("Images/Event/FriendBanner/1/FriendBanner", masterDataManager.Instance.inviteBannerImageUrl, "Images/Event/FriendBanner/1/FriendBanner", seccessAction);
			}
		}
		else
		{
			m_friendBanner.SetActive(false);
		}
		m_stageData = MasterDataAssets.GetWorldStageMasterByDungeonID(m_eventInfoData.stageId);
		// If the stage is not found, m_stageData stays null and OnButton stays inert.
		if (m_stageData != null)
		{
			m_stageNmae.text = m_stageData.Name;
		}
		CallbackReserveButton();
		UIManager.CloseOverlay("Spinner");
		widgetMain.gameObject.SetActive(true);
	}

	/// <summary>
	/// Rebuilds the stage groups and passes only the first group in enumeration order. With no
	/// schedule events, SetButtonData receives an empty dictionary. The refresh delegate re-runs
	/// this method.
	/// </summary>
	private void CallbackReserveButton()
	{
		CreateSeedScheduleEventItemList();
		Dictionary<string, object> argsData = new Dictionary<string, object>();
		if (m_SeedItemList.Count > 0)
		{
			bool added = false;
			foreach (KeyValuePair<int, List<WorldSeedEventInfo>> seedItem in m_SeedItemList)
			{
				if (!added)
				{
					added = true;
					argsData.Add("WorldDailyScheduleInfoList", seedItem.Value);
				}
			}
		}
		if (argsData == null)
		{
			ReserveButtons.gameObject.SetActive(false);
		}
		else
		{
			ReserveButtons.SetButtonData(argsData, delegate
			{
				CallbackReserveButton();
			}, delegate(bool _isLock)
			{
				CallbackSetButtonBool(_isLock);
			}, CallbackToEvent);
		}
	}

	private void CallbackSetButtonBool(bool _isLock)
	{
		_m_isLock = _isLock;
	}

	/// <summary>
	/// Opens the event list on its schedule tab, then unlocks and closes this window.
	/// </summary>
	private void CallbackToEvent()
	{
		Dictionary<string, object> dictionary = new Dictionary<string, object>();
		dictionary.Add("WorldQuestData", masterDataManager.Instance.worldQuestData);
		dictionary.Add("OpenScheduleTab", true);
		UIManager.ShowModal("PopupEventList", dictionary, null, false);
		m_isLock = false;
		Hide();
	}

	private void ErrorEventInfo()
	{
		m_isLock = false;
		UIManager.CloseOverlay("Spinner");
		Hide();
	}

	private void Success()
	{
		m_isLock = false;
		Hide();
	}

	private void Error()
	{
		m_isLock = false;
	}

	private void SuccessInformatin()
	{
		Hide();
	}

	private void ErrorInformatin()
	{
		Hide();
	}

	/// <summary>
	/// Groups schedule events by WorldStageId, keeping each list in the source dictionary's
	/// enumeration order.
	/// </summary>
	private void CreateSeedScheduleEventItemList()
	{
		m_SeedItemList.Clear();
		Dictionary<int, WorldSeedEventInfo> worldSeedScheduleEventInfo = masterDataManager.Instance.worldQuestData.worldSeedScheduleEventInfo;
		if (worldSeedScheduleEventInfo != null && worldSeedScheduleEventInfo.Count > 0)
		{
			foreach (KeyValuePair<int, WorldSeedEventInfo> item in worldSeedScheduleEventInfo)
			{
				if (m_SeedItemList.ContainsKey(item.Value.WorldStageId))
				{
					m_SeedItemList[item.Value.WorldStageId].Add(item.Value);
				}
				else
				{
					m_SeedItemList[item.Value.WorldStageId] = new List<WorldSeedEventInfo>();
					m_SeedItemList[item.Value.WorldStageId].Add(item.Value);
				}
			}
		}
	}
}
