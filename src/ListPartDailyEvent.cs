/*
 * List row in the event-list popup for a daily event, shown either for one running event or for a
 * list of scheduled ones. Initialize picks the mode from the keys present: a running event
 * resolves its stage object on the current world map and shows time left, while a schedule shows
 * the open date and push-reservation buttons. Reservation goes through a server request when
 * awsPushFlg is set, with Parent.IsLock held while it runs; otherwise it uses local notifications
 * that are checked two frames later. Parent must be assigned before any tap handler runs, because
 * they all read or write Parent.IsLock.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class ListPartDailyEvent : ListPartEventBase
{
	[SerializeField]
	private GameObject NoEntry;

	[SerializeField]
	private GameObject LineObj;

	[SerializeField]
	private UILabel Stamina;

	[SerializeField]
	private UILabel Time;

	[SerializeField]
	private UILabel TimeAt;

	[SerializeField]
	private UILabel TimeSchedule;

	[SerializeField]
	private UILabel Title;

	[SerializeField]
	private UILabel Rarity;

	[SerializeField]
	private UITexture MonsterTexture;

	[SerializeField]
	private GameObject ChallengeButton;

	[SerializeField]
	private GameObject ReserveButton;

	[SerializeField]
	private GameObject AlReservedButton;

	[SerializeField]
	private UILabel m_EventDailyText;

	/// <summary>
	/// Shared with the popup; its IsLock blocks taps while a reservation request or confirmation is
	/// pending.
	/// </summary>
	public PopupEventList Parent;

	/// <summary>
	/// True unless a schedule list is supplied, and it decides whether OpenEventQuest moves the
	/// camera.
	/// </summary>
	private bool m_useMap = true;

	private WorldSeedEventInfo m_dailyInfo;

	private List<WorldSeedEventInfo> m_dailyScheduleInfo;

	private WorldMap map;

	private MapObject m_EventStageObject;

	/// <summary>
	/// Stays false when no stage object is found, so NoEntry is then shown for a running event.
	/// </summary>
	private bool m_Allow;

	/// <summary>
	/// Only a setter is exposed; it is invoked after a server reservation or cancellation succeeds.
	/// </summary>
	private Action setTabSucheduleAction;

	public Action SetTabSucheduleAction
	{
		set
		{
			setTabSucheduleAction = value;
		}
	}

	public override void Initialize(Dictionary<string, object> data, Action<Dictionary<string, object>> cb)
	{
		base.Initialize(data, cb);
		EventType = ListPartEventBase.EVENT_TYPE_FOR_EVENTLIST.SOUL_PARADE;
		m_priorityPoint = 1f;
		// Everything is hidden first, and each Init method then turns on only what its mode needs.
		ChallengeButton.SetActive(false);
		ReserveButton.SetActive(false);
		AlReservedButton.SetActive(false);
		Time.gameObject.SetActive(false);
		TimeSchedule.gameObject.SetActive(false);
		m_useMap = true;
		if (data.ContainsKey("WorldDailyInfo"))
		{
			m_dailyInfo = (WorldSeedEventInfo)data["WorldDailyInfo"];
		}
		// If both keys are present, the schedule key still turns the map off, so InitMapCamera is
		// skipped and m_Allow stays false.
		if (data.ContainsKey("WorldDailyScheduleInfoList"))
		{
			m_dailyScheduleInfo = (List<WorldSeedEventInfo>)data["WorldDailyScheduleInfoList"];
			m_useMap = false;
		}
		if (m_useMap)
		{
			InitMapCamera();
		}
		if (m_dailyInfo != null)
		{
			InitDailyListPart();
		}
		if (m_dailyScheduleInfo != null)
		{
			InitDailyScheduleListPart();
		}
	}

	private void InitMapCamera()
	{
		map = WorldMapManager.GetNowWorldMap();
		if (map != null && m_dailyInfo != null)
		{
			Debug.LogWarning("WorldPositionId :" + m_dailyInfo.WorldPositionId);
			m_EventStageObject = map.GetAdventMapObject(m_dailyInfo.WorldPositionId);
		}
		if (m_EventStageObject != null)
		{
			MapPath pathByNumber = map.GetPathByNumber(m_EventStageObject.GetPath());
			// Entry is allowed when the stage's unlock progress does not exceed the path's
			// progress; for example, unlock 5 against path 5 allows it, and against path 4 it does
			// not.
			m_Allow = ((m_EventStageObject.GetUnlockProgress() > pathByNumber.GetProgress()) ? false : true);
		}
	}

	private void SetPushButton(bool _reserved)
	{
		if (_reserved)
		{
			ReserveButton.SetActive(false);
			AlReservedButton.SetActive(true);
		}
		else
		{
			ReserveButton.SetActive(true);
			AlReservedButton.SetActive(false);
		}
	}

	/// <summary>
	/// Needs m_dailyScheduleInfo. It shows the reserved state if any push id is registered locally
	/// or any entry has PushRecivedFlg set.
	/// </summary>
	private void SetPushButton()
	{
		if (!masterDataManager.Instance.eventSchedulePushFlg)
		{
			ReserveButton.SetActive(false);
			AlReservedButton.SetActive(false);
		}
		else if (IsSetPushIds())
		{
			SetPushButton(_reserved: true);
		}
		else
		{
			bool _reserved = false;
			for (int i = 0; i < m_dailyScheduleInfo.Count; i++)
			{
				if (m_dailyScheduleInfo[i].PushRecivedFlg)
				{
					_reserved = true;
					break;
				}
			}
			SetPushButton(_reserved);
		}
	}

	private bool IsSetPushIds()
	{
		bool result = false;
		// Scans every entry without stopping early and returns true if any PushId is registered.
		for (int i = 0; i < m_dailyScheduleInfo.Count; i++)
		{
			if (APIAgent.Instance.IsSetByPushId(m_dailyScheduleInfo[i].PushId))
			{
				result = true;
			}
		}
		return result;
	}

	/// <summary>
	/// In server mode a tap is ignored while locked, shows an error once the count reaches the
	/// limit, and on the first tap shows a warning whose close sets and saves the flag before
	/// reserving.
	/// </summary>
	public void TapPushReserveButton()
	{
		if (masterDataManager.Instance.awsPushFlg)
		{
			if (Parent.IsLock)
			{
				return;
			}
			int num = masterDataManager.Instance.awsPushRegistLimit;
			int num2 = masterDataManager.Instance.worldQuestData.EventScheulePushRegistNum;
			if (num2 >= num)
			{
				num2 = num;
				Dictionary<string, object> dictionary = new Dictionary<string, object>();
				dictionary.Add("Title", UIManager.LocalizeTitleKey("PUSH_LIMIT_ERROR"));
				dictionary.Add("Message", UIManager.LocalizeKey("PUSH_LIMIT_ERROR"));
				UIManager.ShowModal("ModalMessage", dictionary);
			}
			else if (!ClientDataMgr.CheckClientFlag(ClientDataMgr.DATA_ID.ANDROID_PUSH_VERIFICATION))
			{
				Dictionary<string, object> dictionary2 = new Dictionary<string, object>();
				dictionary2.Add("Title", UIManager.LocalizeTitleKey("PUSH_ANDROID_WARNING"));
				dictionary2.Add("Message", UIManager.LocalizeKey("PUSH_ANDROID_WARNING"));
				UIManager.ShowModal("ModalMessage", dictionary2, delegate
				{
					ClientDataMgr.SetClientFlag(ClientDataMgr.DATA_ID.ANDROID_PUSH_VERIFICATION, flag: true);
					ClientDataMgr.SaveAll();
					APIAccessReserve();
				});
			}
			else
			{
				APIAccessReserve();
			}
		}
		else
		{
			SetPushNotification();
		}
	}

	public void TapPushCancelButton()
	{
		if (masterDataManager.Instance.awsPushFlg)
		{
			if (Parent.IsLock)
			{
				return;
			}
			int num = masterDataManager.Instance.awsPushRegistLimit;
			int num2 = masterDataManager.Instance.worldQuestData.EventScheulePushRegistNum;
			if (num2 > num)
			{
				num2 = num;
			}
			Dictionary<string, object> dictionary = new Dictionary<string, object>();
			dictionary.Add("Title", UIManager.LocalizeTitleKey("PUSH_RELESE_CONFRMATION"));
			// The registered count is capped at the limit for display; for example, 12 with limit
			// 10 shows as 10/10.
			dictionary.Add("Message", UIUtil.Format(UIManager.LocalizeKey("PUSH_RELESE_CONFRMATION"), Title.text, num2, num));
			dictionary.Add("Layout", ModalMessage.Layout.TWO_BUTTON);
			UIManager.ShowModal("ModalMessage", dictionary, delegate(Dictionary<string, object> x)
			{
				string text = (string)x["Response"];
				if (text.Equals("success"))
				{
					// If local pushes exist they are cancelled directly; otherwise the server is
					// asked to cancel with flag 1.
					if (IsSetPushIds())
					{
						CancelPushNotification();
					}
					else
					{
						APIAccessReserve(1);
					}
				}
				else
				{
					Parent.IsLock = false;
				}
			});
		}
		else
		{
			CancelPushNotification();
		}
	}

	public void OnGate()
	{
		if (Parent.IsLock)
		{
			return;
		}
		// TapToGate is recorded even if no map object is found afterwards.
		AddToReturnData("TapToGate", true);
		MapObject mapObject = null;
		// The scheduled-event dictionary is tried first, falling back to the running-event
		// dictionary.
		mapObject = GetPosition(masterDataManager.Instance.worldQuestData.worldSeedScheduleEventInfo);
		if (mapObject == null)
		{
			mapObject = GetPosition(masterDataManager.Instance.worldQuestData.worldSeedEventInfo);
		}
		if (mapObject != null)
		{
			WorldMap worldMap = WorldMapManager.GetNowWorldMap();
			if (worldMap != null)
			{
				worldMap.MoveCameraToObject(mapObject, worldMap.DefaultZoomToPercent(), delegate
				{
					mapObject.ForceTouch();
				});
				UIManager.HideAllModals();
			}
		}
	}

	private IEnumerator checkPushSet()
	{
		// Waits two frames before checking that the notifications registered.
		yield return new WaitForEndOfFrame();
		yield return new WaitForEndOfFrame();
		if (!IsSetPushIds())
		{
			Dictionary<string, object> ParamAlert = new Dictionary<string, object>();
			ParamAlert.Add("Title", UIManager.LocalizeTitleKey("SCHEDULE_PUSH_FAILED"));
			ParamAlert.Add("Message", UIManager.LocalizeKey("SCHEDULE_PUSH_FAILED"));
			UIManager.ShowModal("ModalMessage", ParamAlert);
		}
		// Uses Unity's overloaded null check, which also catches buttons destroyed while the
		// coroutine waited.
		if (!(ReserveButton == null) && !(AlReservedButton == null))
		{
			SetPushButton();
		}
	}

	/// <summary>
	/// True only when every entry's push delay is zero or below; an empty list also yields true.
	/// </summary>
	private bool IsPastAllSeedEvent()
	{
		bool result = true;
		for (int i = 0; i < m_dailyScheduleInfo.Count; i++)
		{
			if (masterDataManager.Instance.worldQuestData.GetSchedulePushSecond(m_dailyScheduleInfo[i].PushBaseSecond) > 0)
			{
				result = false;
			}
		}
		return result;
	}

	private void SetPushNotification()
	{
		if (IsPastAllSeedEvent())
		{
			Dictionary<string, object> dictionary = new Dictionary<string, object>();
			dictionary.Add("Title", UIManager.LocalizeTitleKey("SCHEDULE_PUSH_PAST"));
			dictionary.Add("Message", UIManager.LocalizeKey("SCHEDULE_PUSH_PAST"));
			UIManager.ShowModal("ModalMessage", dictionary);
			return;
		}
		for (int i = 0; i < m_dailyScheduleInfo.Count; i++)
		{
			int schedulePushSecond = masterDataManager.Instance.worldQuestData.GetSchedulePushSecond(m_dailyScheduleInfo[i].PushBaseSecond);
			APIAgent.Instance.LocalPushForEventSchedule(m_dailyScheduleInfo[i].PushId, schedulePushSecond, m_dailyScheduleInfo[i].PushMessage);
		}
		StartCoroutine(checkPushSet());
	}

	/// <summary>
	/// Runs in either push mode and always resets the buttons to unreserved.
	/// </summary>
	private void CancelPushNotification()
	{
		for (int i = 0; i < m_dailyScheduleInfo.Count; i++)
		{
			APIAgent.Instance.CancelLocalPushForEventSchedule(m_dailyScheduleInfo[i].PushId);
		}
		SetPushButton(_reserved: false);
	}

	private void InitDailyListPart()
	{
		ChallengeButton.SetActive(true);
		Time.gameObject.SetActive(true);
		TimeAt.text = UIManager.LocalizeKey("ORDEAL_LAST_LIMIT", "あと");
		m_EventDailyText.text = UIManager.LocalizeKey("GO_TO_SOUL_GATE");
		if (!m_Allow)
		{
			NoEntry.SetActive(true);
		}
		Title.text = QuestManager.Instance.GetNormalQuestTitle(m_dailyInfo.WorldStageId);
		// CloseTime is a string timestamp; a negative difference falls back to RemainingSecond.
		// For example, close 1000 and now 400 give 600, which displays as "10" minutes.
		int _time = (int)(long.Parse(m_dailyInfo.CloseTime) - UIUtil.UtcNowTime);
		_time = ((_time >= 0) ? _time : m_dailyInfo.RemainingSecond);
		Time.text = GetTimeString(_time);
	}

	/// <summary>
	/// Reads entry 0 for the title and open date, so the list must not be empty.
	/// </summary>
	private void InitDailyScheduleListPart()
	{
		ChallengeButton.SetActive(true);
		if (masterDataManager.Instance.forceStageDescentType == 0)
		{
			ChallengeButton.SetActive(false);
		}
		SetPushButton();
		Title.text = QuestManager.Instance.GetNormalQuestTitle(m_dailyScheduleInfo[0].WorldStageId);
		TimeSchedule.gameObject.SetActive(true);
		TimeSchedule.text = ConvertTimeStampToYearMonth(m_dailyScheduleInfo[0].OpenTime.ToString());
		TimeAt.text = UIManager.LocalizeKey("ORDEAL_SCHEDULE", "開催予定");
		bool flag = false;
		// The label switches when any valid running seed event shares a stage id with any
		// scheduled entry.
		Dictionary<int, WorldSeedEventInfo> worldSeedEventInfo = masterDataManager.Instance.worldQuestData.worldSeedEventInfo;
		if (worldSeedEventInfo != null && worldSeedEventInfo.Count > 0)
		{
			foreach (KeyValuePair<int, WorldSeedEventInfo> item in worldSeedEventInfo)
			{
				WorldSeedEventInfo value = item.Value;
				if (!value.IsValid)
				{
					continue;
				}
				foreach (WorldSeedEventInfo item2 in m_dailyScheduleInfo)
				{
					if (value.WorldStageId == item2.WorldStageId)
					{
						flag = true;
						break;
					}
				}
				if (flag)
				{
					break;
				}
			}
		}
		if (flag)
		{
			m_EventDailyText.text = UIManager.LocalizeKey("CRYSTAL_FORCE_OPEN_NOW");
		}
		else
		{
			m_EventDailyText.text = UIManager.LocalizeKey("SOUL_GATE_NOW_OPEN");
		}
	}

	public void OpenEventQuest()
	{
		// The camera moves only in map mode, but the popup is hidden in both modes.
		if (m_useMap)
		{
			map.MoveCameraToObject(m_EventStageObject, map.DefaultZoomToPercent(), delegate
			{
				// The stage is touched only when m_dailyInfo exists and entry is allowed.
				if (m_dailyInfo != null && m_Allow)
				{
					m_EventStageObject.ForceTouch();
				}
			});
		}
		Parent.Hide();
	}

	/// <summary>
	/// Days appear only above 24 hours, so exactly 24 hours still shows "24" hours; 90000 seconds
	/// gives 25 hours and shows "1" day. Under an hour it shows minutes, and under a minute it
	/// shows seconds.
	/// </summary>
	public static string GetTimeString(int time)
	{
		string text = string.Empty;
		int num = time / 3600;
		if (num > 24)
		{
			int num2 = num / 24;
			text = num2 + UIManager.LocalizeKey("ORDEAL_TIME1", "日");
		}
		else if (num <= 0)
		{
			int num3 = time / 60;
			text = num3 + UIManager.LocalizeKey("ORDEAL_TIME2", "分");
			if (num3 <= 0)
			{
				text = time + UIManager.LocalizeKey("ORDEAL_TIME4", "秒");
			}
		}
		else
		{
			text = num + UIManager.LocalizeKey("ORDEAL_TIME3", "時間");
		}
		return text;
	}

	private string ConvertTimeStampToYearMonth(string TimeStamp)
	{
		// Parses the string as a Unix timestamp and formats the local date.
		return GlobalTime.GetLocalDateFromUnixTimestamp(long.Parse(TimeStamp)).ToString("yyyy/MM/dd");
	}

	private void APIAccessReserve(int _cancelFlg = 0)
	{
		// Sets the lock; only ReserveError clears it here.
		Parent.IsLock = true;
		APIAccessParameter aPIAccessParameter = new APIAccessParameter();
		List<Dictionary<string, long>> list = new List<Dictionary<string, long>>();
		foreach (WorldSeedEventInfo item in m_dailyScheduleInfo)
		{
			Dictionary<string, long> dictionary = new Dictionary<string, long>();
			// Each schedule entry becomes one ExData row with exType 30 and the cancel flag.
			dictionary.Add("exType", 30L);
			dictionary.Add("exValue", item.PushId);
			dictionary.Add("stageId", item.WorldStageId);
			dictionary.Add("openTime", item.OpenTime);
			dictionary.Add("cancelFlg", _cancelFlg);
			list.Add(dictionary);
		}
		aPIAccessParameter.m_parameterDictionary = new Dictionary<string, object>();
		aPIAccessParameter.m_parameterDictionary["ExData"] = list;
		// Callbacks are passed by method name as strings, so renaming ReserveSuccess,
		// ReservedSuccess or ReserveError breaks them. Flag 0 shows a confirmation, while cancel
		// only refreshes the tab.
		if (_cancelFlg == 0)
		{
			APIAgent.Instance.Access(APIAccessId.ID.WORLD_EVENT_SCHEDULE_PUSH_RESERVATION, this, "ReserveSuccess", "ReserveError", aPIAccessParameter);
		}
		else
		{
			APIAgent.Instance.Access(APIAccessId.ID.WORLD_EVENT_SCHEDULE_PUSH_RESERVATION, this, "ReservedSuccess", "ReserveError", aPIAccessParameter);
		}
	}

	private void ReservedSuccess()
	{
		if (setTabSucheduleAction != null)
		{
			setTabSucheduleAction();
		}
	}

	private void ReserveSuccess()
	{
		int num = masterDataManager.Instance.awsPushRegistLimit;
		int num2 = masterDataManager.Instance.worldQuestData.EventScheulePushRegistNum;
		if (num2 > num)
		{
			num2 = num;
		}
		Dictionary<string, object> dictionary = new Dictionary<string, object>();
		dictionary.Add("Title", UIManager.LocalizeTitleKey("PUSH_RESERVE_END"));
		dictionary.Add("Message", UIUtil.Format(UIManager.LocalizeKey("PUSH_RESERVE_END"), Title.text, num2, num));
		UIManager.ShowModal("ModalMessage", dictionary, delegate
		{
			if (setTabSucheduleAction != null)
			{
				setTabSucheduleAction();
			}
		});
	}

	private void ReserveError()
	{
		Parent.IsLock = false;
	}

	/// <summary>
	/// Returns the map object of only the first entry in dictionary enumeration, or null when the
	/// map or dictionary is missing or empty.
	/// </summary>
	private MapObject GetPosition(Dictionary<int, WorldSeedEventInfo> seedInfo)
	{
		WorldMap nowWorldMap = WorldMapManager.GetNowWorldMap();
		MapObject result = null;
		if (nowWorldMap != null && seedInfo != null && seedInfo.Count > 0)
		{
			foreach (KeyValuePair<int, WorldSeedEventInfo> item in seedInfo)
			{
				result = nowWorldMap.GetAdventMapObject(item.Value.WorldPositionId);
				break;
			}
		}
		return result;
	}
}
