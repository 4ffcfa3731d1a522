/*
 * Runs the confirmation popup for force-opening a world stage, paid either in StarPiece or with a
 * ticket item. Initialize finds the stage and its forceStageInfo entry and works out the price and
 * any campaign (free, guild-free or discount) in SetNeedAssetNum. It then fills the UI, fetches or
 * reuses the event schedule, and starts the campaign label and the price animation. OnSubmit runs
 * conflict checks, a shop offer when funds are short and a confirmation when another stage is
 * already open; then _PurchaseStandby plays the spend effect and _Purchase calls the unlock API.
 * The isLock flag is shared by these steps and blocks resubmits and Hide until a modal or server
 * answer arrives.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class PopupForceOpenSelectConfirm : UIWindow
{
	/// <summary>
	/// Records which price rule SetNeedAssetNum applied. SetCampaignData uses it to pick the
	/// campaign message, and any value other than NONE starts the price-drop animation.
	/// </summary>
	public enum DISCOUNT_TYPE
	{
		NONE,
		FREE,
		DISCOUNT,
		FREE_GUILD
	}

	[SerializeField]
	private UILabel m_titleLabel;

	[SerializeField]
	private UILabel m_monsterName;

	[SerializeField]
	private UILabel m_scheduleLabel;

	[SerializeField]
	private UILabel m_consumeNumLabel;

	[SerializeField]
	private UILabel m_timeLengthLabel;

	[SerializeField]
	private UIButton m_submitButton;

	[SerializeField]
	private UIButton m_submitButtonForTicket;

	[SerializeField]
	private UILabel m_itemNum;

	[SerializeField]
	private GameObject m_userHaveItemObj;

	[SerializeField]
	private GameObject m_movingItem;

	[SerializeField]
	private UILabel m_campaignLabel;

	[SerializeField]
	private TweenAlpha m_tween;

	[SerializeField]
	[Header("Crystal or Ticket")]
	private List<GameObject> CrystalOnlyObjs;

	[SerializeField]
	private List<GameObject> TicketOnlyObjs;

	[SerializeField]
	private GameObject m_ticketBtnEnable;

	[SerializeField]
	private GameObject m_ticketBtnDisable;

	/// <summary>
	/// Holds the campaign messages that NextLabel cycles through. SetCampaignData rebuilds the
	/// list, and currentIndex points at the entry on screen.
	/// </summary>
	private List<string> m_campaignStringList = new List<string>();

	private WorldStageMasterData m_stageMasterData;
	/// <summary>
	/// True when paying with a ticket item instead of StarPiece. It selects the submit button, the
	/// owned count, the fixed price of 1 and the asset category sent to the server.
	/// </summary>
	private bool m_isTicket;

	private ForceStageInfoItem m_stageInfo;

	/// <summary>
	/// Set while a purchase or one of its modals is pending. While it is true, OnSubmit ignores
	/// taps and Hide does nothing.
	/// </summary>
	private bool isLock;

	private WorldEventInfo m_forceOpenEventInfo;

	private bool m_isStageOpenErrCheck;

	private ParticleSystem m_effect;

	/// <summary>
	/// True while the schedule request is in flight. OnSubmit refuses to run and SetCampaignPrice
	/// holds its animation until it clears.
	/// </summary>
	private bool m_waitingSchedule;

	/// <summary>
	/// Owned amount of the paying asset, read when the popup opens and again after returning from
	/// the shop. OnSubmit and InitUI compare it with m_useAssetNum.
	/// </summary>
	private int m_ownNumBefore;

	private int m_useAssetNum;

	private DISCOUNT_TYPE m_viewType;

	private int currentIndex;

	private UIButton SubmitButton
	{
		get
		{
			return (!m_isTicket) ? m_submitButton : m_submitButtonForTicket;
		}
	}

	/// <summary>
	/// Any missing stage, stage table row or forceStageInfo entry returns early and leaves the
	/// popup unfilled. The submit button starts disabled and is only enabled by SetScheduleText.
	/// SetNeedAssetNum must run before InitUI and SetCampaignData, because both read m_useAssetNum
	/// and m_viewType. GetScheduleList runs before SetCampaignData so that m_waitingSchedule is
	/// already set when the price coroutine checks it.
	/// </summary>
	public override void Initialize(Dictionary<string, object> data, Action<Dictionary<string, object>> cb)
	{
		base.Initialize(data, cb);
		m_stageMasterData = UIUtil.GetData<WorldStageMasterData>(data, "StageMasterData");
		if (m_stageMasterData == null)
		{
			return;
		}
		WorldStageTable.WorldStageData worldStageMasterByDungeonID = MasterDataAssets.GetWorldStageMasterByDungeonID(m_stageMasterData.WorldStageID);
		if (worldStageMasterByDungeonID == null)
		{
			return;
		}
		m_stageInfo = masterDataManager.Instance.forceStageInfo.GetItemTargetRare(7, worldStageMasterByDungeonID.Rare);
		if (m_stageInfo == null)
		{
			return;
		}
		m_isTicket = UIUtil.GetData<bool>(data, "IsTicket", false);
		m_effect = null;
		m_movingItem.SetActive(false);
		m_forceOpenEventInfo = masterDataManager.Instance.getWorldEventInfoByEventId(ForceStageInfo.FORCE_OPENED_EVENT_ID);
		SubmitButton.SetState(UIButtonColor.State.Disabled, true);
		m_ownNumBefore = ((!m_isTicket) ? masterDataManager.Instance.userDataInfo.StarPiece : masterDataManager.Instance.userDataInfo.GetItemCount(49));
		m_itemNum.text = UIUtil.Format("{0:n0}", m_ownNumBefore);
		isLock = false;
		m_waitingSchedule = false;
		m_isStageOpenErrCheck = false;
		SetNeedAssetNum();
		InitUI();
		GetScheduleList();
		SetCampaignData();
	}

	/// <summary>
	/// Picks the price in this order: the free campaign, then the guild-free campaign (guild
	/// members only), then the discount campaign. A negative campaign price means that campaign
	/// does not apply. Example: assetNum 300, no free price and a discount price of 150 give
	/// m_useAssetNum 150 and DISCOUNT. Tickets cost 1 and never take a campaign.
	/// </summary>
	private void SetNeedAssetNum()
	{
		m_useAssetNum = m_stageInfo.assetNum;
		m_viewType = DISCOUNT_TYPE.NONE;
		if (m_isTicket)
		{
			m_useAssetNum = 1;
		}
		else
		{
			int priceForceOpenCampaign = masterDataManager.Instance.userEtcData.GetPriceForceOpenCampaign(CampaignListItem.CAMPAIGN_TYPE.STAGE_FORCE_OPEN_FREE, m_stageInfo.assetOverwriteKey);
			if (priceForceOpenCampaign >= 0)
			{
				m_useAssetNum = priceForceOpenCampaign;
				m_viewType = DISCOUNT_TYPE.FREE;
			}
			else if (Singleton<GuildManager>.Instance.IsInGuild())
			{
				priceForceOpenCampaign = masterDataManager.Instance.userEtcData.GetPriceForceOpenCampaign(CampaignListItem.CAMPAIGN_TYPE.STAGE_FORCE_OPEN_GUILD, m_stageInfo.assetOverwriteKey);
				if (priceForceOpenCampaign >= 0)
				{
					m_useAssetNum = priceForceOpenCampaign;
					m_viewType = DISCOUNT_TYPE.FREE_GUILD;
				}
				else
				{
					priceForceOpenCampaign = masterDataManager.Instance.userEtcData.GetPriceForceOpenCampaign(CampaignListItem.CAMPAIGN_TYPE.STAGE_FORCE_OPEN_DISCOUNT, m_stageInfo.assetOverwriteKey);
					if (priceForceOpenCampaign >= 0)
					{
						m_useAssetNum = priceForceOpenCampaign;
						m_viewType = DISCOUNT_TYPE.DISCOUNT;
					}
				}
			}
			else
			{
				priceForceOpenCampaign = masterDataManager.Instance.userEtcData.GetPriceForceOpenCampaign(CampaignListItem.CAMPAIGN_TYPE.STAGE_FORCE_OPEN_DISCOUNT, m_stageInfo.assetOverwriteKey);
				if (priceForceOpenCampaign >= 0)
				{
					m_useAssetNum = priceForceOpenCampaign;
					m_viewType = DISCOUNT_TYPE.DISCOUNT;
				}
			}
		}
	}

	public void SetCampaignData()
	{
		m_campaignStringList.Clear();
		currentIndex = 0;
		// The refund message is listed only when the price is above zero.
		if (masterDataManager.Instance.userEtcData.IsCampaignValid(CampaignListItem.CAMPAIGN_TYPE.STAGE_FORCE_OPEN_REPAYMENT) && m_useAssetNum > 0)
		{
			m_campaignStringList.Add(UIManager.LocalizeKey("ORDEAL_RELEASE_REFUND"));
		}
		if (m_viewType == DISCOUNT_TYPE.FREE)
		{
			int forceOpenFreeCampaignLimit = masterDataManager.Instance.userEtcData.GetForceOpenFreeCampaignLimit();
			string key = UIManager.LocalizeKey("FORCE_OPEN_FREE_CONFIRM");
			m_campaignStringList.Add(UIUtil.Format(key, forceOpenFreeCampaignLimit.ToString()));
		}
		if (m_viewType == DISCOUNT_TYPE.FREE_GUILD)
		{
			int forceOpenFreeCampaignLimit2 = masterDataManager.Instance.userEtcData.GetForceOpenFreeCampaignLimit();
			string key2 = UIManager.LocalizeKey("FORCE_OPEN_FREE_GUILD_CONFIRM");
			m_campaignStringList.Add(UIUtil.Format(key2, forceOpenFreeCampaignLimit2.ToString()));
		}
		if (m_viewType == DISCOUNT_TYPE.DISCOUNT)
		{
			m_campaignStringList.Add(UIManager.LocalizeKey("FORCE_OPEN_DISCOUNT_CONFIRM"));
		}
		// When paying with tickets, the rotating label stays hidden even if messages exist.
		if (m_isTicket)
		{
			m_tween.enabled = false;
			m_campaignLabel.gameObject.SetActive(false);
		}
		else if (m_campaignStringList.Count > 0)
		{
			m_tween.enabled = true;
			m_campaignLabel.gameObject.SetActive(true);
			m_campaignLabel.text = m_campaignStringList[0];
		}
		else
		{
			m_tween.enabled = false;
			m_campaignLabel.gameObject.SetActive(false);
		}
		// Starts the animation from the original price to the campaign price whenever a campaign
		// rule was chosen.
		if (m_viewType == DISCOUNT_TYPE.FREE || m_viewType == DISCOUNT_TYPE.DISCOUNT || m_viewType == DISCOUNT_TYPE.FREE_GUILD)
		{
			StartCoroutine(SetCampaignPrice());
		}
	}

	/// <summary>
	/// Restarts the fade tween and moves to the next message, wrapping to index 0 after the last
	/// one. With a single message, the same text is replayed.
	/// </summary>
	public void NextLabel()
	{
		if (m_campaignStringList.Count == 0)
		{
			m_campaignLabel.text = string.Empty;
		}
		m_tween.ResetToBeginning();
		m_tween.PlayForward();
		if (m_campaignStringList.Count != 1)
		{
			currentIndex++;
			if (m_campaignStringList.Count <= currentIndex)
			{
				currentIndex = 0;
			}
			m_campaignLabel.text = m_campaignStringList[currentIndex];
		}
	}

	private void InitUI()
	{
		if (m_titleLabel != null)
		{
			m_titleLabel.text = UIManager.LocalizeTitleKey("FORCE_OPEN_SUBMIT");
		}
		if (m_scheduleLabel != null)
		{
			m_scheduleLabel.gameObject.SetActive(false);
		}
		if (m_consumeNumLabel != null)
		{
			m_consumeNumLabel.text = m_useAssetNum.ToString();
		}
		if (m_timeLengthLabel != null)
		{
			m_timeLengthLabel.text = TimeMinutesToString(m_stageInfo.effectMin);
		}
		if (m_monsterName != null)
		{
			m_monsterName.text = m_stageMasterData.Name;
		}
		if (CrystalOnlyObjs != null)
		{
			foreach (GameObject crystalOnlyObj in CrystalOnlyObjs)
			{
				crystalOnlyObj.SetActive(!m_isTicket);
			}
		}
		if (TicketOnlyObjs != null)
		{
			foreach (GameObject ticketOnlyObj in TicketOnlyObjs)
			{
				ticketOnlyObj.SetActive(m_isTicket);
			}
		}
		// Shows the disabled ticket button when the user holds fewer tickets than the one needed.
		if (m_isTicket && m_ownNumBefore < m_useAssetNum)
		{
			m_ticketBtnEnable.SetActive(false);
			m_ticketBtnDisable.SetActive(true);
		}
	}

	/// <summary>
	/// Spans of 60 minutes or more are shown in whole hours by integer division, so 150 minutes
	/// reads as 2 hours. Shorter spans are shown in minutes.
	/// </summary>
	private string TimeMinutesToString(int minutes)
	{
		string empty = string.Empty;
		if (minutes >= 60)
		{
			empty = UIManager.LocalizeKey("TIME_LENGTH_HOURS", "{0}時間");
			return UIUtil.Format(empty, minutes / 60);
		}
		empty = UIManager.LocalizeKey("TIME_LENGTH_MINUTES", "{0}分間");
		return UIUtil.Format(empty, minutes);
	}

	/// <summary>
	/// Closing is ignored while isLock is set, so the popup stays up during a pending purchase.
	/// </summary>
	public override void Hide()
	{
		if (!isLock)
		{
			base.Hide();
		}
	}

	/// <summary>
	/// Stops with a message if this boss's event still has time left or its scheduled opening time
	/// has passed. Otherwise it locks and then takes one of three paths: offering the crystal shop
	/// when funds fall short, asking for confirmation while another force-opened event is open, or
	/// going straight to _PurchaseStandby. Every cancel path clears isLock.
	/// </summary>
	public void OnSubmit()
	{
		if (isLock || m_waitingSchedule)
		{
			return;
		}
		if (CheckOpenTimeEvent())
		{
			UIManager.LocalizeKey("ERROR_WORLD_START_CLOSE");
			Dictionary<string, object> dictionary = new Dictionary<string, object>();
			dictionary.Add("Message", UIUtil.Format(UIManager.LocalizeKey("FORCE_OPEN_EVENT_OPENING_ERROR"), m_stageMasterData.Name));
			UIManager.ShowModal("ModalMessage", dictionary, null);
			return;
		}
		isLock = true;
		if (m_ownNumBefore < m_useAssetNum)
		{
			Dictionary<string, object> dictionary2 = new Dictionary<string, object>();
			dictionary2.Add("Title", UIManager.LocalizeKey("ERROR_CRYSTAL"));
			dictionary2.Add("Message", UIManager.LocalizeKey("CRYSTAL_BUY_MESSAGE1"));
			dictionary2.Add("Layout", ModalMessage.Layout.TWO_BUTTON);
			UIManager.ShowModal("ModalMessage", dictionary2, delegate(Dictionary<string, object> param)
			{
				string text = (string)param["Response"];
				if (text.Equals("success"))
				{
					// Runs when the shop closes: it unlocks and rereads the StarPiece count, so
					// the next submit compares against the new balance.
					Action action = delegate
					{
						isLock = false;
						m_ownNumBefore = masterDataManager.Instance.userDataInfo.StarPiece;
						m_itemNum.text = UIUtil.Format("{0:n0}", m_ownNumBefore);
					};
					Action parentStateRestoreCallback = action;
					ShopManager.OpenShop(PopupShop.SHOP_LIST_TYPE.CRYSTALSHOP, false, parentStateRestoreCallback, action, null, false, false, ShopManager.FromWhrere.NONE, m_useAssetNum, false);
				}
				else
				{
					isLock = false;
				}
			});
		}
		else if (m_forceOpenEventInfo != null && m_forceOpenEventInfo.IsOpenTime())
		{
			string title = UIManager.LocalizeTitleKey("STAGE_FORCE_OPEN_DUPLICATE_MSG", "開放中の試練があります");
			string text = UIManager.LocalizeKey("STAGE_FORCE_OPEN_DUPLICATE_MSG", "{0}が開放中ですがよろしいですか?");
			Dictionary<string, object> dictionary3 = new Dictionary<string, object>();
			dictionary3.Add("Title", title);
			string name = MasterDataAssets.GetWorldStageMasterByDungeonID(m_forceOpenEventInfo.WorldStageId).Name;
			dictionary3.Add("Message", UIUtil.Format(text, name));
			dictionary3.Add("Layout", ModalMessage.Layout.TWO_BUTTON);
			UIManager.ShowModal("ModalMessage", dictionary3, delegate(Dictionary<string, object> param)
			{
				string text2 = (string)param["Response"];
				if (text2.Equals("success"))
				{
					_PurchaseStandby();
				}
				else
				{
					isLock = false;
				}
			});
		}
		else
		{
			_PurchaseStandby();
		}
	}

	/// <summary>
	/// Plays the spend animation before the request is sent. Example: owning 500 and paying 150
	/// shows 350 left and -150 on the moving item. The particle effect is stopped and cleared
	/// before it plays, so WaitEffectAndGoAnimation can wait for it to finish.
	/// </summary>
	public void _PurchaseStandby()
	{
		UILabel component = m_userHaveItemObj.transform.FindChild("ItemNum").gameObject.GetComponent<UILabel>();
		Animation component2 = m_movingItem.GetComponent<Animation>();
		m_effect = m_movingItem.transform.FindChild("CoinEffect").gameObject.GetComponent<ParticleSystem>();
		UILabel component3 = m_movingItem.transform.FindChild("MovingObject/UseNum").gameObject.GetComponent<UILabel>();
		int num = m_useAssetNum;
		int num2 = m_ownNumBefore;
		int num3 = num2 - num;
		if (component != null)
		{
			component.text = UIUtil.Format("{0:n0}", num3);
		}
		if (component3 != null)
		{
			component3.text = UIUtil.Format("{0:n0}", num * -1);
		}
		m_movingItem.SetActive(true);
		component2.Play();
		m_effect.Stop();
		m_effect.Clear();
		m_effect.Play();
		_Purchase();
	}

	/// <summary>
	/// Sends the unlock request with stage, sub id, amount and asset category. The success and
	/// failure handlers are passed as method-name strings, so ForceOpenSuccess and ForceOpenFail
	/// must keep those names. The boss monster id is added only when IsMonsterImageExists returns
	/// false.
	/// </summary>
	public void _Purchase()
	{
		APIAccessParameter aPIAccessParameter = new APIAccessParameter();
		aPIAccessParameter.m_parameterDictionary = new Dictionary<string, object>();
		aPIAccessParameter.m_parameterDictionary.Add("areaId", m_stageInfo.areaId);
		aPIAccessParameter.m_parameterDictionary.Add("worldStageId", m_stageMasterData.WorldStageID);
		aPIAccessParameter.m_parameterDictionary.Add("subId", m_stageInfo.subId);
		aPIAccessParameter.m_parameterDictionary.Add("useAssetNum", m_useAssetNum);
		AssetData.CATEGORY value = ((!m_isTicket) ? AssetData.CATEGORY.STAR_PIECE : AssetData.CATEGORY.ITEM);
		aPIAccessParameter.m_parameterDictionary.Add("useAssetCategoryId", (int)value);
		if (!MonsterManager.IsMonsterImageExists(m_stageMasterData.bossMonsterID))
		{
			aPIAccessParameter.m_parameterDictionary.Add("monsterId", m_stageMasterData.bossMonsterID);
		}
		APIAgent.Instance.Access(APIAccessId.ID.WORLD_UNLOCK_GATE, this, "ForceOpenSuccess", "ForceOpenFail", aPIAccessParameter);
	}

	public void ForceOpenSuccess()
	{
		StartCoroutine(WaitEffectAndGoAnimation());
	}

	/// <summary>
	/// isLock is cleared first because Hide does nothing while it is set.
	/// </summary>
	public void ForceOpenFail()
	{
		isLock = false;
		Hide();
	}

	/// <summary>
	/// Waits for the coin effect started in _PurchaseStandby to stop, then switches to the
	/// force-open animation screen with the boss and stage ids.
	/// </summary>
	private IEnumerator WaitEffectAndGoAnimation()
	{
		while (m_effect.isPlaying)
		{
			yield return new WaitForEndOfFrame();
		}
		isLock = false;
		Dictionary<string, object> param = new Dictionary<string, object>();
		param.Add("monsterId", m_stageMasterData.bossMonsterID);
		param.Add("worldStageId", m_stageMasterData.WorldStageID);
		UIManager.ChangeScreen("ScreenForceOpenAnimation", param);
	}

	/// <summary>
	/// Requests a new schedule only when GetPastTimeFromSchedueGet returns more than 600. Otherwise
	/// the cached schedule is used one frame later through ScheduleSet. Handlers are again passed
	/// by method name.
	/// </summary>
	private void GetScheduleList()
	{
		if (600 < masterDataManager.Instance.worldQuestData.GetPastTimeFromSchedueGet())
		{
			m_waitingSchedule = true;
			APIAgent.Instance.Access(APIAccessId.ID.WORLD_GET_SUCHEDULE_EVENT_INFO, this, "ScheduleSuccess", "ScheduleFail");
		}
		else
		{
			StartCoroutine(ScheduleSet());
		}
	}

	private IEnumerator ScheduleSet()
	{
		yield return new WaitForEndOfFrame();
		ScheduleSuccess();
	}

	private void ScheduleSuccess()
	{
		m_waitingSchedule = false;
		SetScheduleText();
	}

	/// <summary>
	/// Only clears the wait flag; SetScheduleText does not run, so the submit button keeps its
	/// disabled state.
	/// </summary>
	private void ScheduleFail()
	{
		m_waitingSchedule = false;
	}

	/// <summary>
	/// Enables the submit button, then looks for a scheduled event for this boss that opens within
	/// the force-open duration and shows the time until it starts, clamped at 0. Example: with
	/// effectMin 60, an opening in 45 minutes shows 45 minutes, and an opening in 90 minutes shows
	/// nothing. Only the first matching event in range is shown.
	/// </summary>
	private void SetScheduleText()
	{
		if (m_isStageOpenErrCheck)
		{
			return;
		}
		SubmitButton.SetState(UIButtonColor.State.Normal, true);
		Dictionary<int, WorldEventInfo> worldEventScheduleInfo = masterDataManager.Instance.worldQuestData.worldEventScheduleInfo;
		foreach (KeyValuePair<int, WorldEventInfo> item in worldEventScheduleInfo)
		{
			if (item.Value.MonsterId1 == m_stageMasterData.bossMonsterID)
			{
				DateTime localDateFromUnixTimestamp = GlobalTime.GetLocalDateFromUnixTimestamp(long.Parse(item.Value.OpenTime.ToString()));
				TimeSpan timeSpan = localDateFromUnixTimestamp - DateTime.Now;
				int num = (int)timeSpan.TotalMinutes;
				if (num < m_stageInfo.effectMin)
				{
					if (num < 0)
					{
						num = 0;
					}
					m_scheduleLabel.gameObject.SetActive(true);
					m_scheduleLabel.text = UIUtil.Format(UIManager.LocalizeKey("FORCE_OPEN_SUBMIT_SCHEDULE"), TimeMinutesToString(num));
					break;
				}
			}
		}
	}

	private void Update()
	{
	}

	/// <summary>
	/// Returns true when a world-map event for this boss still has rest time, or when any scheduled
	/// event for it has an open time already in the past. The first loop stops at the first
	/// matching event whether or not it is active.
	/// </summary>
	private bool CheckOpenTimeEvent()
	{
		Dictionary<int, WorldEventInfo> worldEventInfoByMapType = masterDataManager.Instance.worldQuestData.GetWorldEventInfoByMapType(WorldMap.MapType.WORLD);
		foreach (KeyValuePair<int, WorldEventInfo> item in worldEventInfoByMapType)
		{
			if (item.Value.MonsterId1 == m_stageMasterData.bossMonsterID)
			{
				int ordealRestSec = QuestManager.GetOrdealRestSec(item.Value);
				if (ordealRestSec > 0)
				{
					return true;
				}
				break;
			}
		}
		Dictionary<int, WorldEventInfo> worldEventScheduleInfo = masterDataManager.Instance.worldQuestData.worldEventScheduleInfo;
		foreach (KeyValuePair<int, WorldEventInfo> item2 in worldEventScheduleInfo)
		{
			if (item2.Value.MonsterId1 == m_stageMasterData.bossMonsterID)
			{
				DateTime localDateFromUnixTimestamp = GlobalTime.GetLocalDateFromUnixTimestamp(long.Parse(item2.Value.OpenTime.ToString()));
				TimeSpan timeSpan = localDateFromUnixTimestamp - DateTime.Now;
				int num = (int)timeSpan.TotalMinutes;
				if (num < 0)
				{
					return true;
				}
			}
		}
		return false;
	}

	/// <summary>
	/// Shows the original price and waits for the schedule request. It then grows the label scale
	/// from 1 to 2 and counts down to the campaign price while shrinking back.
	/// </summary>
	private IEnumerator SetCampaignPrice()
	{
		float _waitTime = 0.4f;
		int originalPrice = m_stageInfo.assetNum;
		int currentPrice = m_useAssetNum;
		if (m_consumeNumLabel != null)
		{
			m_consumeNumLabel.text = originalPrice.ToString();
		}
		yield return new WaitForEndOfFrame();
		while (m_waitingSchedule)
		{
			yield return new WaitForEndOfFrame();
		}
		yield return new WaitForEndOfFrame();
		bool waitscale = true;
		iTween.ValueTo(base.gameObject, iTween.Hash("time", _waitTime, "from", 1f, "to", 2f, "easetype", iTween.EaseType.easeOutBack, "onupdate", new Action<float>(delegate(float value)
		{
			if (m_consumeNumLabel != null)
			{
				float num = value;
				m_consumeNumLabel.gameObject.transform.localScale = new Vector3(num, num, 1f);
			}
		}), "oncomplete", new Action<float>(delegate(float value)
		{
			waitscale = false;
		})));
		// The fixed wait plus the waitscale loop make the second tween start only after the first
		// tween's oncomplete has fired.
		yield return new WaitForSeconds(_waitTime);
		while (waitscale)
		{
			yield return new WaitForEndOfFrame();
		}
		iTween.ValueTo(base.gameObject, iTween.Hash("time", 0.4f, "from", originalPrice, "to", currentPrice, "onupdate", new Action<float>(delegate(float value)
		{
			if (m_consumeNumLabel != null)
			{
				m_consumeNumLabel.text = ((int)value).ToString("n0");
				// Maps value from originalPrice to currentPrice onto a scale from 2 down to 1.
				// Example: counting from 300 to 150, a value of 225 gives a scale of 1.5.
				float num = 1f + (value - (float)currentPrice) / (float)(originalPrice - currentPrice);
				m_consumeNumLabel.gameObject.transform.localScale = new Vector3(num, num, 1f);
			}
		}), "oncomplete", new Action<float>(delegate(float value)
		{
			// Colors the final campaign price green once the count finishes.
			m_consumeNumLabel.color = new Color(0.58f, 0.9f, 0f, 1f);
		})));
	}
}
