/*
 * Shows the detail of one mission: its description, hint, a header chosen by header type, a
 * treasure icon from its rank, an optional countdown, and either a swipeable carousel of prize
 * widgets or a grade widget. Initialize and RefreshDetail check the data, run initUI, and then
 * start the RefreshUI coroutine. That coroutine fills the widgets in between an out animation and
 * an in animation. When there are several prizes, three prize widgets are reused at x positions 0,
 * 500 and -500. A swipe calls MoveParty, which tweens two of them, and finish reloads the slot
 * that has moved off screen once both tweens report completion. The mission is fetched lazily and
 * kept until ReloadMissionData clears it.
 */
using System;
using System.IO;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Implements the tween listener so that each prize slide reports its completion back to finish.
/// </summary>
public class WidgetMissionChallengeCollect : UICommonWidget, IAlviVoTweenListener
{
	public enum POPUP_MODE
	{
		CHALLENGE = 0,
		NOTIFICATION = 1
	}

	/// <summary>
	/// Move multiplies these values by 500 to get the end X of the outgoing slot, so LEFT sends it
	/// to -500 and RIGHT sends it to 500.
	/// </summary>
	public enum DIRECTION
	{
		LEFT = -1,
		RIGHT = 1
	}

	public enum DESTINATION_CATEGORY
	{
		CLOSE = 0,
		STAGE = 1,
		CURRENT_STAGE = 2,
		MANA_WELL = 3,
		MONSTER = 4,
		ALBUM = 5,
		GACHA = 6,
		EVENT_INFO = 8,
		INFO_ID = 9,
		MULTI_LOBBY = 10,
		PVP = 11,
		TWITTER = 12,
		LINEAT = 13,
		LOBI = 14,
		CHUNK_INFO = 15,
		FRIEND_INVITE = 16,
		EVENT_LIST = 17,
		EVENT_QUEST = 18,
		EVENT_QUEST_WIKI = 19,
		POSITION_ID = 20,
		CM_MISSION = 21,
		OPEN_WEBVIEW = 23
	}

	private const float PARTYSIZE = 500f;

	/// <summary>
	/// Backing cache for MissionData; when it is null, the next read fetches the mission again.
	/// </summary>
	private Mission _MissionData;

	[SerializeField]
	private GameObject MissionMainObj;

	[SerializeField]
	private UILabel description;

	[SerializeField]
	private UILabel descriptionShadow;

	[SerializeField]
	private UILabel hintMessageLabel;

	[SerializeField]
	private UISprite partsBase;

	[SerializeField]
	private UILabel prizeTitle;

	[SerializeField]
	private GameObject titleObject;

	[SerializeField]
	private UILabel titleLabel;

	[SerializeField]
	private GameObject titleObjectMyMission;

	[SerializeField]
	private UILabel titleLabelMyMission;

	[SerializeField]
	private GameObject titleObjectGrade;

	[SerializeField]
	private UILabel titleLabelGrade;

	[SerializeField]
	private GameObject LimitationMissionObj;

	[SerializeField]
	private UILabel LimitationMissionTime;

	[SerializeField]
	private GameObject MyMonsterWebViewButton;

	[SerializeField]
	private UIPanel m_panel;

	[SerializeField]
	private GameObject m_holderObject;

	[SerializeField]
	private GameObject m_indicatorPoint;

	[SerializeField]
	private GameObject m_arrowObject;

	[SerializeField]
	private GameObject m_hintObject;

	[SerializeField]
	private GameObject m_mapButtonObject;

	[SerializeField]
	private UITexture m_missionWebImageTexture;

	[SerializeField]
	private UILabel m_mapButtonLabel;

	[SerializeField]
	private UILabel m_missionType;

	/// <summary>
	/// Holds one prize widget for a single prize or three for a carousel, and stays empty for
	/// web-view missions.
	/// </summary>
	private List<GameObject> m_prizeObjectList = new List<GameObject>();

	[SerializeField]
	private UISprite m_treasureIconClose;

	[SerializeField]
	private UISprite m_treasureIconOpen;

	[SerializeField]
	private GameObject rewardNumObject;

	[SerializeField]
	private UILabel rewardNumLabel;

	[SerializeField]
	private Transform m_gradeWidgetLocator;

	private UILabel rewardNumNameLabel;

	public float TweenTime = 0.4f;

	private UIBase m_indicatorWidget;

	private BoxCollider m_containerCollider;

	private UIBase m_widgetGrade;

	/// <summary>
	/// Set only in SetMissionData when LimitTime is positive, and cleared once the remaining time
	/// reaches zero.
	/// </summary>
	private bool needCountDown;

	/// <summary>
	/// Holds seconds or days depending on which branch of Update ran last, so the label is rebuilt
	/// only when the shown value changes.
	/// </summary>
	private int lastRemTime;

	private PageIndicator m_Indicator;
	/// <summary>
	/// Direction of the last swipe, which finish reads to decide which side to refill.
	/// </summary>
	private WidgetMissionChallengeCollect.DIRECTION TempDirection;
	/// <summary>
	/// Set to 1 by MoveParty and raised by each tween completion; it wraps back to 0 only after
	/// both tweens of a slide have finished.
	/// </summary>
	private int TweenCount;
	private int PartyMax;
	/// <summary>
	/// CurrentIndex is the slot (0 to 2) shown at x 0, and PartyIndex is the index of the prize it
	/// shows.
	/// </summary>
	private int CurrentIndex;
	private int PartyIndex;
	private int VisibleItem = 3;

	private Action m_cbOnTapMap;

	private Animation m_playingAnim;

	private Action m_cbMonsterAsset;

	/// <summary>
	/// Supplies only the event type and mission ID used to look up the live mission.
	/// </summary>
	private Mission DefaultMissionData
	{
		get
		{
			return this.GetData<Mission>("missionListData", null);
		}
	}

	/// <summary>
	/// Fetched on first use; it can be null, and RefreshDetail then hides the widget.
	/// </summary>
	private Mission MissionData
	{
		get
		{
			if (_MissionData == null)
			{
				_MissionData = MissionManager.GetMissionByMissionID(DefaultMissionData.EventType, DefaultMissionData.MissionId);
			}
			return _MissionData;
		}
	}

	/// <summary>
	/// True from the start of a refresh until RefreshUI has finished the in animation.
	/// </summary>
	public bool m_isRefreshing
	{
		get;
		private set;
	}

	/// <summary>
	/// Destroys the widget when the mission entry is missing; otherwise it does the first refresh
	/// without the out animation.
	/// </summary>
	public override void Initialize(Dictionary<string, object> data, Action<Dictionary<string, object>> cb)
	{
		base.Initialize(data, cb);
		if (!data.ContainsKey("missionListData"))
		{
			Debug.LogWarning("ListPartMissionCollect ミッション情報が渡されていない");
			UnityEngine.Object.Destroy(base.gameObject);
			return;
		}
		m_mapButtonLabel.text = UIManager.LocalizeKey("MISSION_MAP_BTN", null);
		needCountDown = false;
		m_isRefreshing = true;
		RefreshDetail(data, true);
	}

	/// <summary>
	/// Apart from checking for the key, data is not read here; the mission comes from the cached
	/// MissionData.
	/// </summary>
	public void RefreshDetail(Dictionary<string, object> data, bool initial = false)
	{
		if (!data.ContainsKey("missionListData"))
		{
			Debug.LogWarning("ListPartMissionCollect ミッション情報が渡されていない");
			UnityEngine.Object.Destroy(base.gameObject);
			return;
		}
		m_isRefreshing = true;
		if (MissionData == null)
		{
			Hide();
			return;
		}
		initUI();
		// initUI must run first because it assigns m_playingAnim, which the coroutine uses.
		StartCoroutine(RefreshUI(initial));
	}

	/// <summary>
	/// Unless initial is true, waits for the out animation, rebuilds the content, and then waits
	/// for the in animation before it shows the prizes again.
	/// </summary>
	public IEnumerator RefreshUI(bool initial)
	{
		if (!initial)
		{
			m_playingAnim.Play("WindowMissionChallengeCollect_Out");
			while (m_playingAnim.isPlaying)
			{
				yield return new WaitForEndOfFrame();
			}
		}
		SetupMissionNotice();
		// Keeps the prize holder hidden through the transition; it is shown again only after the
		// in animation.
		m_holderObject.SetActive(false);
		if (m_widgetGrade != null)
		{
			m_widgetGrade.gameObject.SetActive(false);
		}
		if (MissionData.DestinationType == MissionDestinationType.GradeUp)
		{
			MissionMainObj.SetActive(false);
			m_panel.gameObject.SetActive(false);
			m_hintObject.SetActive(false);
			m_mapButtonObject.SetActive(false);
		}
		else
		{
			MissionMainObj.SetActive(true);
			m_panel.gameObject.SetActive(true);
			m_hintObject.SetActive(true);
			m_mapButtonObject.SetActive(true);
		}
		SetupGradeWidget();
		// This child must exist at the path; if it does not, reading gameObject throws.
		GameObject dailyGameObject = base.transform.FindChild("wrap/DailytTex").gameObject;
		dailyGameObject.SetActive(MissionData.IsDailyMission);
		// Waits one frame after the rebuild before the in animation starts.
		yield return new WaitForEndOfFrame();
		m_playingAnim.Play("WindowMissionChallengeCollect_In");
		while (m_playingAnim.isPlaying)
		{
			yield return new WaitForEndOfFrame();
		}
		// Plays the grade widget's own animation only after the window has finished coming in.
		if (m_widgetGrade != null)
		{
			m_widgetGrade.GetComponent<WidgetGradeChallenge>().PlayWidgetClearAnimation();
		}
		m_holderObject.SetActive(true);
		m_isRefreshing = false;
		yield break;
	}

	public void CloseDetail()
	{
		StartCoroutine(CloseUI());
	}

	public IEnumerator CloseUI()
	{
		m_playingAnim.Play("WindowMissionChallengeCollect_Out");
		while (m_playingAnim.isPlaying)
		{
			yield return new WaitForEndOfFrame();
		}
		yield break;
	}

	/// <summary>
	/// Resets the parts that SetMissionData may turn on again, and caches the container collider
	/// and the Animation component.
	/// </summary>
	private void initUI()
	{
		LimitationMissionObj.SetActive(false);
		m_missionWebImageTexture.gameObject.SetActive(false);
		Transform containerTransform = base.transform.FindChild("Scroll View/Container");
		if (containerTransform != null)
		{
			m_containerCollider = containerTransform.GetComponent<BoxCollider>();
		}
		prizeTitle.text = UIManager.LocalizeKey("MISSIONCOMPLETE_TITLE", null);
		m_playingAnim = base.GetComponent<Animation>();
	}

	/// <summary>
	/// Refreshes the countdown label each frame while needCountDown is set.
	/// </summary>
	private void Update()
	{
		if (needCountDown)
		{
			int remainSec = this.MissionData.RemainSec;
			if (remainSec > 0)
			{
				// Under a day the label shows h:m:s, so 3725 seconds becomes 01:02:05.
				if (remainSec < 60 * 60 * 24)
				{
					int num = remainSec;
					int num2 = remainSec / 3600;
					int num3 = remainSec % 3600 / 60;
					int num4 = remainSec % 3600 % 60;
					if (num2 > 99)
					{
						num2 = 99;
					}
					if (num != lastRemTime)
					{
						string message = "{0}:{1}:{2}";
						string text = UIUtil.Format(message, num2.ToString().PadLeft(2, '0'), num3.ToString().PadLeft(2, '0'), num4.ToString().PadLeft(2, '0'));
						LimitationMissionTime.text = text;
					}
					lastRemTime = num;
				}
				else
				{
					// From a day upward only whole days are shown, so 200000 seconds becomes 2.
					int num5 = remainSec / 60 / 60 / 24;
					if (num5 != lastRemTime)
					{
						string text2 = UIManager.LocalizeKey("LIMITATION_DAYS", "{0}日");
						string text3 = UIUtil.Format(text2, num5);
						LimitationMissionTime.text = text3;
					}
					lastRemTime = num5;
				}
			}
			else
			{
				// At zero or below, shows the time-over text and stops counting.
				LimitationMissionTime.text = UIManager.LocalizeKey("MISSION_TIME_OVER", null);
				needCountDown = false;
			}
		}
	}

	/// <summary>
	/// Destroys any earlier grade widget and creates a new one only for GradeUp missions.
	/// </summary>
	private void SetupGradeWidget()
	{
		bool flag = MissionData.DestinationType == MissionDestinationType.GradeUp;
		MissionMainObj.SetActive(!flag);
		m_panel.gameObject.SetActive(!flag);
		m_hintObject.SetActive(!flag);
		m_mapButtonObject.SetActive(!flag);
		if (m_widgetGrade != null)
		{
			UnityEngine.Object.Destroy(m_widgetGrade.gameObject);
		}
		if (flag)
		{
			Dictionary<string, object> dictionary = new Dictionary<string, object>();
			using (List<MissionPrize>.Enumerator enumerator = MissionData.PrizeList.GetEnumerator())
			{
				while (enumerator.MoveNext())
				{
					MissionPrize current = enumerator.Current;
					// Only the first prize of category 23 supplies FrameId; the break also stops a
					// second Add of the same key, which would throw.
					if (current.PrizeCategory == 23)
					{
						dictionary.Add("FrameId", current.PrizeValue);
						break;
					}
				}
			}
			dictionary.Add("useMinimumAnimation", true);
			m_widgetGrade = UIManager.LoadCommonWidget("WidgetGradeChallenge", dictionary, m_gradeWidgetLocator, true);
		}
	}

	/// <summary>
	/// Hides the reward counter, which LoadPartyIndicator shows again when there are several
	/// prizes.
	/// </summary>
	private void SetupMissionNotice()
	{
		rewardNumObject.SetActive(false);
		rewardNumNameLabel = base.transform.FindChild("wrap/RewardNumWrap/RewardNum/T_Reward").GetComponent<UILabel>();
		if (rewardNumNameLabel)
		{
			rewardNumNameLabel.text = UIManager.LocalizeTitleKey("MISSION_PRIZE_PAGE_NUMS", null);
		}
		// Web-view missions get no prize widgets, so m_prizeObjectList stays as it was.
		if (MissionData.IsWebView)
		{
			MissionMainObj.SetActive(false);
		}
		else
		{
			SetPrizeWidget();
		}
		SetMissionData();
		switch (MissionData.HeaderType)
		{
		case MissionHeaderType.Normal:
			titleObject.SetActive(true);
			titleObjectMyMission.SetActive(false);
			titleObjectGrade.SetActive(false);
			titleLabel.text = UIManager.LocalizeKey("MISSION_NOT_CLEAR_TITLE", null);
			break;
		case MissionHeaderType.MyMonster:
			titleObject.SetActive(false);
			titleObjectMyMission.SetActive(true);
			titleObjectGrade.SetActive(false);
			titleLabelMyMission.text = UIManager.LocalizeKey("MY_MISSION_TITLE", null);
			break;
		case MissionHeaderType.GradeUp:
			titleObject.SetActive(false);
			titleObjectMyMission.SetActive(false);
			titleObjectGrade.SetActive(true);
			titleLabelGrade.text = UIManager.LocalizeKey("MISSION_NOT_CLEAR_TITLE", null);
			break;
		// Special and any unlisted header share the MyMission title object.
		case MissionHeaderType.Special:
		default:
			titleObject.SetActive(false);
			titleObjectMyMission.SetActive(true);
			titleObjectGrade.SetActive(false);
			titleLabelMyMission.text = UIManager.LocalizeKey("SPECIAL_MISSION_TITLE", null);
			break;
		}
	}

	private void Success()
	{
	}

	private void Error()
	{
	}

	/// <summary>
	/// Copies the mission text into the labels and turns on the countdown for time-limited
	/// missions.
	/// </summary>
	private void SetMissionData()
	{
		description.text = MissionData.Description;
		descriptionShadow.text = MissionData.Description;
		if (MissionData.MissionCategoryId == 972)
		{
			// For mission category 972 the hint is a format string, and the localized noun fills
			// {0}.
			hintMessageLabel.text = string.Format(MissionData.HintMessage, UIManager.LocalizeKey("UNIQUE_NOUN_GOOGLE", null));
		}
		else
		{
			hintMessageLabel.text = MissionData.HintMessage;
		}
		m_missionType.text = MissionData.MissionIconCategoryText;
		int missionRank = MissionData.MissionRank;
		// Ranks outside 0 to 4 fall back to 0, so rank 3 gives Mission_Treasure_3 and rank 7 gives
		// Mission_Treasure_0.
		missionRank = ((missionRank < 0) ? 0 : ((missionRank >= 5) ? 0 : missionRank));
		m_treasureIconClose.spriteName = "Mission_Treasure_" + missionRank;
		m_treasureIconOpen.spriteName = "Mission_Treasure_" + missionRank + "_open";
		if (MissionData.LimitTime > 0)
		{
			LimitationMissionObj.SetActive(true);
			needCountDown = true;
		}
	}

	/// <summary>
	/// Rebuilds the prize widgets from PrizeList and resets the carousel indices when widgets
	/// already existed.
	/// </summary>
	private void SetPrizeWidget()
	{
		if (MissionData != null && MissionData.PrizeList.Count > 0)
		{
			int i;
			if (m_prizeObjectList.Count > 0)
			{
				for (i = 0; i < m_prizeObjectList.Count; i++)
				{
					UnityEngine.Object.Destroy(m_prizeObjectList[i]);
				}
				CurrentIndex = 0;
				PartyIndex = 0;
				m_prizeObjectList = new List<GameObject>();
			}
			SetPanelDepthByParent(base.transform.FindChild("wrap").GetComponent<UIPanel>(), 1);
			SetPanelDepthByParent(m_panel.GetComponent<UIPanel>(), 2);
			SetPanelDepthByParent(rewardNumObject.GetComponent<UIPanel>(), 3);
			if (MissionData.PrizeList.Count > 1)
			{
				m_arrowObject.SetActive(true);
				m_indicatorPoint.SetActive(true);
				PartyMax = MissionData.PrizeList.Count;
				// Slot 0 at x 0 shows prize 0, slot 1 at x 500 shows prize 1, and slot 2 at x -500
				// shows the last prize. With 4 prizes that gives 0, 1 and 3; with 2 prizes, slots
				// 1 and 2 both show prize 1.
				for (i = 0; i < VisibleItem; i++)
				{
					Dictionary<string, object> dictionary = new Dictionary<string, object>();
					if (i == 2)
					{
						dictionary.Add("PrizeData", MissionData.PrizeList[PartyMax - 1]);
					}
					else
					{
						dictionary.Add("PrizeData", MissionData.PrizeList[i]);
					}
					dictionary.Add("WidgetMissionChallengeCollect", this);
					UIBase uIBase = UIManager.LoadCommonWidget("UIPrefabs/WidgetMissionDetailChallenge", dictionary, m_holderObject.transform, true);
					switch (i)
					{
					case 0:
						Util.SetLocalX(uIBase.transform, 0f);
						break;
					case 1:
						Util.SetLocalX(uIBase.transform, 500f);
						break;
					case 2:
						Util.SetLocalX(uIBase.transform, -500f);
						break;
					}
					m_prizeObjectList.Add(uIBase.gameObject);
				}
				SetSwipe();
				LoadPartyIndicator();
				// The holder collider takes swipes, so it is on only for carousels.
				m_holderObject.GetComponent<BoxCollider>().enabled = true;
			}
			else
			{
				m_arrowObject.SetActive(false);
				m_indicatorPoint.SetActive(false);
				Dictionary<string, object> dictionary2 = new Dictionary<string, object>();
				dictionary2.Add("PrizeData", MissionData.PrizeList[0]);
				dictionary2.Add("WidgetMissionChallengeCollect", this);
				UIBase uIBase2 = UIManager.LoadCommonWidget("UIPrefabs/WidgetMissionDetailChallenge", dictionary2, m_holderObject.transform, true);
				m_prizeObjectList.Add(uIBase2.gameObject);
				m_holderObject.GetComponent<BoxCollider>().enabled = false;
			}
		}
	}

	/// <summary>
	/// Clears the cache so the mission is fetched again, then refreshes the text and every prize
	/// slot in place.
	/// </summary>
	public void ReloadMissionData()
	{
		_MissionData = null;
		description.text = MissionData.Description;
		descriptionShadow.text = MissionData.Description;
		if (m_playingAnim != null)
		{
			m_playingAnim.Play("WidgetMissionChallenge_TitleChange");
		}
		hintMessageLabel.text = MissionData.HintMessage;
		int num2;
		int num3;
		if (m_prizeObjectList.Count == 1)
		{
			UpdatePrize(0, m_prizeObjectList[0]);
		}
		else
		{
			// For i from -1 to 1, the left, centre and right slots receive the previous, current
			// and next prize. With CurrentIndex 0, PartyIndex 0 and 4 prizes, slot 2 gets prize 3,
			// slot 0 gets prize 0 and slot 1 gets prize 1. With no widgets the loop does not run.
			for (int i = -1; i < m_prizeObjectList.Count - 1; i++)
			{
				num2 = Mathf.Abs((CurrentIndex + VisibleItem + i) % VisibleItem);
				num3 = Mathf.Abs((PartyIndex + PartyMax + i) % PartyMax);
				UpdatePrize(num3, m_prizeObjectList[num2]);
			}
		}
		SetEnabledCollider(true);
	}

	/// <summary>
	/// Maps the mission's event to its information ID and returns that item's index in
	/// informationListItems, or 0 when nothing matches.
	/// </summary>
	private int GetEventInfo()
	{
		int eventId = MissionData.EventId;
		int num = 0;
		List<TreasureEventInfo> treasureEventInfo = masterDataManager.Instance.worldQuestData.treasureEventInfo;
		if (treasureEventInfo != null)
		{
			using (List<TreasureEventInfo>.Enumerator enumerator = treasureEventInfo.GetEnumerator())
			{
				while (enumerator.MoveNext())
				{
					TreasureEventInfo current = enumerator.Current;
					if (current.eventId == eventId)
					{
						num = current.informationId;
						break;
					}
				}
			}
			if (num != 0)
			{
				for (int i = 0; i < masterDataManager.Instance.userEtcData.informationListItems.Length; i++)
				{
					if (masterDataManager.Instance.userEtcData.informationListItems[i].InformationId == num)
					{
						return i;
					}
				}
			}
		}
		return 0;
	}

	/// <summary>
	/// Looks up the item whose InformationId equals DestinationId and opens the news popup at that
	/// index. It returns silently when no item matches or the ID is not positive.
	/// </summary>
	private void OpenDistnationInfo()
	{
		int destinationId = MissionData.DestinationId;
		if (destinationId > 0)
		{
			int num = 0;
			while (true)
			{
				if (num < masterDataManager.Instance.userEtcData.informationListItems.Length)
				{
					if (masterDataManager.Instance.userEtcData.informationListItems[num].InformationId == destinationId)
					{
						break;
					}
					num++;
					continue;
				}
				return;
			}
			Dictionary<string, object> dictionary = new Dictionary<string, object>();
			dictionary.Add("index", num);
			UIManager.ShowModal("PopupNewsInfo", dictionary, null, false);
		}
	}

	private void OpenEventInfo()
	{
		int eventInfo = GetEventInfo();
		// A result of 0 means either no match or the first item, and neither opens the popup.
		if (eventInfo > 0)
		{
			Dictionary<string, object> dictionary = new Dictionary<string, object>();
			dictionary.Add("index", eventInfo);
			UIManager.ShowModal("PopupNewsInfo", dictionary, null, false);
		}
	}

	private void OpenMissionWebview()
	{
		Dictionary<string, object> dictionary = new Dictionary<string, object>();
		// The page address is the configured base path followed by the mission ID.
		dictionary["url"] = masterDataManager.Instance.missionWebviewPath + MissionData.MissionId.ToString();
		dictionary["title"] = UIManager.LocalizeKey("MISSION_OPEN_WEBVIEW_TITLE", null);
		UIManager.ShowModal("ModalWebWindow", dictionary, null, false);
	}

	private void OpenSheduleWiki()
	{
		string url = UIManager.LocalizeKey("URL_WIKI_SCHEDULE", "http://schedule-wiki.example");
		Application.OpenURL(url);
	}

	private void OpenEventList()
	{
		Dictionary<string, object> dictionary = new Dictionary<string, object>();
		dictionary.Add("WorldQuestData", masterDataManager.Instance.worldQuestData);
		UIManager.ShowModal("PopupEventList", dictionary, null, false);
	}

	/// <summary>
	/// The cache name is the base name plus the slot number, so "a/b.png" with slot 2 becomes "b2".
	/// </summary>
	private void DownLoadMissionWebImage(string imagePath, string accessURL, int slotIndex, Action SuccessCallback = null)
	{
		string fileName = Path.GetFileNameWithoutExtension(imagePath) + slotIndex;
		DownloadManager.Instance.StartDownloadRawImage(imagePath, accessURL, fileName, SuccessCallback);
	}

	/// <summary>
	/// Replaces any earlier page indicator with one that has PartyMax pages, parents it under
	/// m_indicatorPoint, and fills the counter with PartyIndex + 1 and PartyMax.
	/// </summary>
	private void LoadPartyIndicator()
	{
		if (m_indicatorWidget != null)
		{
			UnityEngine.Object.Destroy(m_indicatorWidget.gameObject);
		}
		m_indicatorWidget = UIManager.LoadCommonWidget("PartyIndicator", null, null, true);
		m_Indicator = m_indicatorWidget.GetComponent<PageIndicator>();
		m_Indicator.BuildIndicator(PartyMax, 4, true, null);
		UIUtil.RecursiveLayerChange(m_indicatorWidget.gameObject.transform, UIManager.LayerNoBlur);
		SetPanelDepthByParent(m_indicatorWidget.gameObject.GetComponent<UIPanel>(), 3);
		NGUITools.AddChildWithoutInstantiate(m_indicatorPoint, m_indicatorWidget.gameObject);
		m_Indicator.UpdateIndicator(PartyIndex, true);
		rewardNumObject.SetActive(true);
		rewardNumLabel.text = UIManager.LocalizeKey("MISSION_PRIZE_PAGE_NUMS", null);
		rewardNumLabel.text = UIUtil.Format(rewardNumLabel.text, PartyIndex + 1, PartyMax);
	}

	/// <summary>
	/// Registers two swipe handlers for the holder, in the order LEFT then RIGHT.
	/// </summary>
	private void SetSwipe()
	{
		List<Action> list = new List<Action>();
		list.Add(delegate
		{
			MoveParty(WidgetMissionChallengeCollect.DIRECTION.LEFT);
		});
		list.Add(delegate
		{
			MoveParty(WidgetMissionChallengeCollect.DIRECTION.RIGHT);
		});
		GestureManager.Instance.SetSwipeInfo(m_holderObject, list, null);
	}

	/// <summary>
	/// Swipes that arrive while TweenCount is not 0 are ignored, so slides never overlap.
	/// </summary>
	private void MoveParty(WidgetMissionChallengeCollect.DIRECTION direction)
	{
		if (TweenCount == 0)
		{
			TweenCount++;
			switch (direction)
			{
			case WidgetMissionChallengeCollect.DIRECTION.LEFT:
			{
				TempDirection = WidgetMissionChallengeCollect.DIRECTION.LEFT;
				int nextOrBack2 = 0;
				// LEFT brings in the next slot and the next prize, wrapping at the end, so with 4
				// prizes PartyIndex 3 goes to 0.
				nextOrBack2 = Mathf.Abs((CurrentIndex + 1) % VisibleItem);
				PartyIndex = Mathf.Abs((PartyIndex + 1) % PartyMax);
				Move(nextOrBack2, direction);
				break;
			}
			case WidgetMissionChallengeCollect.DIRECTION.RIGHT:
			{
				TempDirection = WidgetMissionChallengeCollect.DIRECTION.RIGHT;
				int nextOrBack = 0;
				// Adding VisibleItem - 1 or PartyMax - 1 steps back by one without going negative,
				// so PartyIndex 0 goes to PartyMax - 1.
				nextOrBack = Mathf.Abs((CurrentIndex + (VisibleItem - 1)) % VisibleItem);
				PartyIndex = Mathf.Abs((PartyIndex + (PartyMax - 1)) % PartyMax);
				Move(nextOrBack, direction);
				break;
			}
			}
			m_Indicator.UpdateIndicator(PartyIndex, true);
			rewardNumObject.SetActive(true);
			rewardNumLabel.text = UIManager.LocalizeKey("MISSION_PRIZE_PAGE_NUMS", null);
			rewardNumLabel.text = UIUtil.Format(rewardNumLabel.text, PartyIndex + 1, PartyMax);
		}
	}

	/// <summary>
	/// Slides the current slot out to the swipe side and the chosen slot in to x 0, then makes the
	/// chosen slot current.
	/// </summary>
	private void Move(int NextOrBack, WidgetMissionChallengeCollect.DIRECTION direction)
	{
		int num = Mathf.Abs(CurrentIndex) % m_prizeObjectList.Count;
		int num2 = NextOrBack % m_prizeObjectList.Count;
		GameObject gameObject = m_prizeObjectList[num];
		GameObject gameObject2 = m_prizeObjectList[num2];
		Vector3 localPosition = gameObject.transform.localPosition;
		Vector3 localPosition2 = gameObject2.transform.localPosition;
		// The holder's offset is moved into both children and the holder is reset to 0, so their
		// positions on screen do not jump before the tween.
		float x = m_holderObject.transform.localPosition.x;
		Util.SetLocalX(m_holderObject.transform, 0f);
		localPosition.x += x;
		localPosition2.x += x;
		gameObject.transform.localPosition = localPosition;
		gameObject2.transform.localPosition = localPosition2;
		AlviVoTween component = gameObject.GetComponent<AlviVoTween>();
		component.Listener = this;
		((AlviVoTweenMoveXTo)component.Tween).End = (float)direction * 500f;
		component.DurationTime = TweenTime;
		component.Play();
		AlviVoTween component2 = gameObject2.GetComponent<AlviVoTween>();
		component2.Listener = this;
		((AlviVoTweenMoveXTo)component2.Tween).End = 0f;
		component2.DurationTime = TweenTime;
		component2.Play();
		CurrentIndex = num2;
	}

	public void OnTweenStart(AlviVoTween context)
	{
	}

	public void OnTweenUpdate(float value, AlviVoTween context)
	{
	}

	/// <summary>
	/// Runs once for each of the two tweens started by Move.
	/// </summary>
	public void OnTweenComplete(AlviVoTween context)
	{
		finish();
	}

	public void OnTweenPause(AlviVoTween context)
	{
	}

	/// <summary>
	/// MoveParty leaves TweenCount at 1, and the two completions raise it to 2 and then to 3, which
	/// wraps to 0. Only then is the slide treated as finished and swipes allowed again.
	/// </summary>
	private void finish()
	{
		TweenCount++;
		TweenCount %= 3;
		if (TweenCount < 1)
		{
			GestureManager.Instance.CanSwipe = true;
			int num = Mathf.Abs((CurrentIndex + 1) % VisibleItem);
			int num2 = Mathf.Abs((CurrentIndex + (VisibleItem - 1)) % VisibleItem);
			// After a LEFT slide, the slot after the current one moves to x 500 and is given the
			// next prize. Starting from the first layout with 4 prizes, CurrentIndex becomes 1 and
			// slot 2 moves to 500 showing prize 2.
			if (TempDirection == WidgetMissionChallengeCollect.DIRECTION.LEFT)
			{
				m_prizeObjectList[num].transform.localPosition = new Vector3(500f, 0f, 0f);
				int index = Mathf.Abs((PartyIndex + 1) % MissionData.PrizeList.Count);
				UpdatePrize(index, m_prizeObjectList[num]);
			}
			else
			{
				m_prizeObjectList[num2].transform.localPosition = new Vector3(-500f, 0f, 0f);
				int index2 = Mathf.Abs((PartyIndex + (MissionData.PrizeList.Count - 1)) % MissionData.PrizeList.Count);
				UpdatePrize(index2, m_prizeObjectList[num2]);
			}
		}
	}

	/// <summary>
	/// Reinitializes the existing prize widget with the given prize instead of creating a new one.
	/// </summary>
	private void UpdatePrize(int index, GameObject prizeObject)
	{
		WidgetMissionDetailChallenge component = prizeObject.GetComponent<WidgetMissionDetailChallenge>();
		Dictionary<string, object> dictionary = new Dictionary<string, object>();
		dictionary.Add("PrizeData", MissionData.PrizeList[index]);
		dictionary.Add("WidgetMissionChallengeCollect", this);
		component.Initialize(dictionary, null);
	}

	public void SetCallbackOnTapMap(Action cb)
	{
		m_cbOnTapMap = cb;
	}

	/// <summary>
	/// Does nothing until SetCallbackOnTapMap has supplied a callback.
	/// </summary>
	public void OnTapMap()
	{
		if (m_cbOnTapMap != null)
		{
			m_cbOnTapMap();
		}
	}

	/// <summary>
	/// Only one callback can be pending; replacing one that has not run logs a warning.
	/// </summary>
	public void SetCallbackMA(Action cb)
	{
		if (m_cbMonsterAsset != null)
		{
			Debug.LogWarning("m_cbMonsterAsset が既に設定されています");
		}
		m_cbMonsterAsset = cb;
	}

	/// <summary>
	/// The API result comes back by method name, as MASuccess or MAFail.
	/// </summary>
	public void APIAccessMA(APIAccessParameter Param)
	{
		APIAgent.Instance.Access(APIAccessId.ID.MONSTER_ASSETBUNDLE, this, "MASuccess", "MAFail", Param, false);
	}

	public void MASuccess()
	{
		if (m_cbMonsterAsset != null)
		{
			// The field is cleared before the call, so the callback runs at most once and can
			// register another without the warning.
			Action cbMonsterAsset = m_cbMonsterAsset;
			m_cbMonsterAsset = null;
			cbMonsterAsset();
		}
	}

	public void MAFail()
	{
		// A failure discards the pending callback without calling it.
		m_cbMonsterAsset = null;
	}

	/// <summary>
	/// Does nothing if initUI found no container collider.
	/// </summary>
	public void SetEnabledCollider(bool isEnabled)
	{
		if (m_containerCollider != null)
		{
			m_containerCollider.enabled = isEnabled;
		}
	}

	/// <summary>
	/// Each of these public hooks plays one sound effect with the same trailing arguments.
	/// </summary>
	public void SE_EnergyIn()
	{
		GameSoundManager.Instance.playSE(GameSoundManager._SOUND_SE._SOUND_SE_GACHA_SKILL_FEATURE, false, true, 3);
	}

	public void SE_EnergyIn5()
	{
		GameSoundManager.Instance.playSE(GameSoundManager._SOUND_SE._SOUND_SE_MAP_SMOKE, false, true, 3);
	}

	public void SE_MissionStart()
	{
		GameSoundManager.Instance.playSE(GameSoundManager._SOUND_SE._SOUND_SE_MAP_MISSION_START, false, true, 3);
	}
}
