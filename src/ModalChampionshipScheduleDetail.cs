/*
 * Shows one day of a championship schedule in a modal window and lets the player step a day
 * forward or back. Initialize reads the target date, and CallScheduleAPI either uses schedule data
 * that ChampionshipDataManager already holds for that day and both neighbours or requests it from
 * the server. Either way APISuccess runs Setup, which fills labels, icons, the match list, the
 * capture widget and the daily reward from the record for TargetDate. The m_isLockApi flag is
 * shared by the navigation and reward-monster taps, so a second tap is ignored while a request or
 * popup is still pending. Tapping the reward monster downloads its image bundle first when it is
 * missing, with a few retries.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class ModalChampionshipScheduleDetail : UIWindow
{
	/// <summary>
	/// Public access to the same flag the tap handlers check; setting it true blocks next, previous
	/// and reward-monster taps until a handler clears it.
	/// </summary>
	public bool IsLock
	{
		get
		{
			return this.m_isLockApi;
		}
		set
		{
			this.m_isLockApi = value;
		}
	}

	/// <summary>
	/// Looked up from ChampionshipDataManager on every access rather than cached here, so it
	/// reflects whatever the schedule API last stored, and it can be null before any fetch.
	/// </summary>
	private ChampionshipScheduleInfo ScheduleInfo
	{
		get
		{
			return Singleton<ChampionshipDataManager>.Instance.GetData<ChampionshipScheduleInfo>(APIAccessForChampionship.ManagementKey.SCHEDULE, null);
		}
	}

	/// <summary>
	/// Falls back to QUALIFYING when no record exists for TargetDate.
	/// </summary>
	public PvPInfomation.RoundType TodayRound
	{
		get
		{
			if (this.TargetSchedule == null)
			{
				return PvPInfomation.RoundType.QUALIFYING;
			}
			return this.TargetSchedule.RoundType;
		}
	}

	/// <summary>
	/// Recomputed from the current TargetDate on each access, so after OnTapNext or OnTapPrevious
	/// shifts the date it points to the new day's record, or is null if that day has none.
	/// </summary>
	private ChampionshipScheduleRecord TargetSchedule
	{
		get
		{
			if (this.ScheduleInfo == null)
			{
				return null;
			}
			return this.ScheduleInfo.GetSchedule(this.TargetDate);
		}
	}

	private double CurrentTime
	{
		get
		{
			return UIUtil.UtcNowTimeDouble;
		}
	}

	private DateTime NextDate
	{
		get
		{
			return this.TargetDate.AddDays(1.0);
		}
	}

	private DateTime PreviousDate
	{
		get
		{
			return this.TargetDate.AddDays(-1.0);
		}
	}

	/// <summary>
	/// Drives the disabled state of NextButton in Setup and is false whenever no schedule data is
	/// loaded.
	/// </summary>
	private bool HasNextSchedule
	{
		get
		{
			return !(this.ScheduleInfo == null) && this.ScheduleInfo.HasSchedule(this.NextDate);
		}
	}

	private bool HasPreviousSchedule
	{
		get
		{
			return !(this.ScheduleInfo == null) && this.ScheduleInfo.HasSchedule(this.PreviousDate);
		}
	}

	/// <summary>
	/// Built on first use; the keys match the integer values of System.DayOfWeek, from Sunday 0 to
	/// Saturday 6, so SetupDayOfWeek can index it with a plain cast.
	/// </summary>
	private Dictionary<int, string> m_DayOfWeekStr
	{
		get
		{
			if (this._DayOfWeekStr == null)
			{
				this._DayOfWeekStr = new Dictionary<int, string>
				{
					{
						0,
						UIManager.LocalizeKey("SUNDAY", "日曜日")
					},
					{
						1,
						UIManager.LocalizeKey("MONDAY", "月曜日")
					},
					{
						2,
						UIManager.LocalizeKey("TUESDAY", "火曜日")
					},
					{
						3,
						UIManager.LocalizeKey("WEDNESDAY", "水曜日")
					},
					{
						4,
						UIManager.LocalizeKey("THURSDAY", "木曜日")
					},
					{
						5,
						UIManager.LocalizeKey("FRIDAY", "金曜日")
					},
					{
						6,
						UIManager.LocalizeKey("SATURDAY", "土曜日")
					}
				};
			}
			return this._DayOfWeekStr;
		}
	}

	/// <summary>
	/// Returns 0 without a record; otherwise it maps the reward monster to its final evolution
	/// through MonsterManager. This id is used for the master-data lookup, the asset path and the
	/// information modal.
	/// </summary>
	private int LastEvolutionRewardMonsterId
	{
		get
		{
			if (this.TargetSchedule == null)
			{
				return 0;
			}
			return MonsterManager.GetLastEvolutionMonsterId(this.TargetSchedule.RewardMonsterId);
		}
	}

	private monsterMasterData RewardMonsterData
	{
		get
		{
			return masterDataManager.Instance.getMonsterMasterData(this.LastEvolutionRewardMonsterId);
		}
	}

	/// <summary>
	/// The lock is cleared and the date is read from "targetDate" (default DateTime if absent)
	/// before the first fetch, because CallScheduleAPI depends on TargetDate.
	/// </summary>
	public override void Initialize(Dictionary<string, object> data, Action<Dictionary<string, object>> cb)
	{
		base.Initialize(data, cb);
		this.m_isLockApi = false;
		this.TargetDate = UIUtil.GetData<DateTime>(data, "targetDate", default(DateTime));
		this.CallScheduleAPI();
	}

	/// <summary>
	/// Takes the fast path when the cached schedule already covers both neighbouring days, calling
	/// APISuccess synchronously with no request.
	/// </summary>
	private void CallScheduleAPI()
	{
		if (this.ScheduleInfo != null && this.ScheduleInfo.HasSchedule(this.PreviousDate, this.NextDate))
		{
			this.APISuccess();
			return;
		}
		// Hides the three round icons so the previous day's icon does not stay visible while the
		// request is pending; SetupIcon shows the right one again.
		UIUtil.SetActive(this.MonsterIconObj, false);
		UIUtil.SetActive(this.AttributeIconObj, false);
		UIUtil.SetActive(this.WorldIconObj, false);
		// The request starts at PreviousDate, formatted yyyy-MM-dd, with a range of 3, one day
		// each side of the target.
		Dictionary<string, object> dictionary = new Dictionary<string, object>
		{
			{
				"extra",
				this.PreviousDate.ToString("yyyy-MM-dd")
			},
			{
				"range",
				3
			}
		};
		APIAccessParameter reqData = new APIAccessParameter
		{
			m_parameterDictionary = dictionary
		};
		// The handlers are given as method-name strings rather than delegates, so they have to
		// stay in step with APISuccess and APIFail.
		APIAgent.Instance.Access(APIAccessId.ID.CHAMPIONSHIP_SCHEDULE, this, "APISuccess", "APIFail", reqData, false);
	}

	/// <summary>
	/// Setup runs before the lock is released, so a tap cannot change TargetDate while the view is
	/// being filled.
	/// </summary>
	private void APISuccess()
	{
		this.Setup();
		this.m_isLockApi = false;
	}

	/// <summary>
	/// On failure the lock is released and the window closes instead of showing the previous day's
	/// data.
	/// </summary>
	private void APIFail()
	{
		this.m_isLockApi = false;
		this.Hide();
	}

	/// <summary>
	/// Each Setup step returns on its own when there is no record or no assigned widget. The button
	/// states below are always applied, and the neighbour buttons are disabled when the adjacent
	/// day has no schedule.
	/// </summary>
	private void Setup()
	{
		this.SetupLeagueName();
		this.SetupName();
		this.SetupDate();
		this.SetupDayOfWeek();
		this.SetupIcon();
		this.SetupScrollView();
		this.SetupCapture();
		this.SetupDailyReward();
		UIUtil.SetDisableButtonWithLabel(this.NextButton, !this.HasNextSchedule, false, 0.6f, false);
		UIUtil.SetDisableButtonWithLabel(this.PreviousButton, !this.HasPreviousSchedule, false, 0.6f, false);
		// A missing record for the target date falls through to the branch below.
		if (this.TargetSchedule != null && this.TargetSchedule.MatchInfoList != null && this.TargetSchedule.MatchInfoList.Count > 0 && this.TargetSchedule.MatchInfoList[0] != null)
		{
			// The result button is enabled once the first match's EndTime is earlier than now,
			// both as doubles on the same clock; for example, EndTime 1000 with now 1200 enables
			// it.
			if (this.TargetSchedule.MatchInfoList[0].EndTime < this.CurrentTime)
			{
				UIUtil.SetDisableButtonWithLabel(this.ResultButton, false, false, 0.6f, false);
				return;
			}
			UIUtil.SetDisableButtonWithLabel(this.ResultButton, true, false, 0.6f, false);
			return;
		}
		else
		{
			// Without matches the button is disabled only while the record's Date is still ahead.
			// With no record at all the argument is false, so the button stays enabled and
			// OnTapResult simply returns.
			UIUtil.SetDisableButtonWithLabel(this.ResultButton, this.TargetSchedule != null && this.TargetSchedule.Date > this.CurrentTime, false, 0.6f, false);
			return;
		}
	}

	private void SetupLeagueName()
	{
		if (this.LeagueNameLabel == null)
		{
			return;
		}
		if (this.TargetSchedule == null)
		{
			return;
		}
		this.LeagueNameLabel.text = this.TargetSchedule.LeagueName;
	}

	private void SetupName()
	{
		if (this.NameLabel == null)
		{
			return;
		}
		if (this.TargetSchedule == null)
		{
			return;
		}
		this.NameLabel.text = this.TargetSchedule.Name;
	}

	private void SetupDate()
	{
		if (this.DateLabel == null)
		{
			return;
		}
		if (this.TargetSchedule == null)
		{
			return;
		}
		// The Unix time is converted to local time, so the label shows the local calendar day, for
		// example "3/7" with no leading zeros; the same text goes into the localized title.
		string text = UIUtil.ConvertUnixTimeToLocalDateTime(this.TargetSchedule.Date).ToString("M/d");
		this.DateLabel.text = text;
		this.m_title.text = UIUtil.Format(UIManager.LocalizeKey("CHAMPIONSHIP_SCHEDULE_DAILY", null), new object[]
		{
			text
		});
	}

	private void SetupDayOfWeek()
	{
		if (this.DayOfWeekLabel == null)
		{
			return;
		}
		if (this.TargetSchedule == null)
		{
			return;
		}
		// Uses the same local conversion as SetupDate, so the weekday always matches the date
		// label.
		this.DayOfWeekLabel.text = this.m_DayOfWeekStr[(int)UIUtil.ConvertUnixTimeToLocalDateTime(this.TargetSchedule.Date).Date.DayOfWeek];
	}

	/// <summary>
	/// Returns early if any of the three icon objects is unassigned. Qualifying shows the monster
	/// icon, semifinals the attribute icon and the final the world icon; any other round hides all
	/// three.
	/// </summary>
	private void SetupIcon()
	{
		if (this.MonsterIconObj == null)
		{
			return;
		}
		if (this.AttributeIconObj == null)
		{
			return;
		}
		if (this.WorldIconObj == null)
		{
			return;
		}
		// SetupIcon returns early when there is no record for the target date.
		if (this.TargetSchedule == null)
		{
			return;
		}
		PvPInfomation.RoundType roundType = this.TargetSchedule.RoundType;
		if (roundType == PvPInfomation.RoundType.QUALIFYING)
		{
			UIUtil.SetActive(this.MonsterIconObj, true);
			UIUtil.SetActive(this.AttributeIconObj, false);
			UIUtil.SetActive(this.WorldIconObj, false);
			if (UIUtil.SetActive(this.MonsterTexture, true))
			{
				MonsterManager.SetMonsterIconTexture(this.TargetSchedule.MonsterId, this.MonsterTexture, 0);
			}
			return;
		}
		else if (roundType == PvPInfomation.RoundType.SEMIFINALS)
		{
			UIUtil.SetActive(this.MonsterIconObj, false);
			UIUtil.SetActive(this.AttributeIconObj, true);
			UIUtil.SetActive(this.WorldIconObj, false);
			if (UIUtil.SetActive(this.AttributeIconSprite, true))
			{
				MonsterManager.SetAttributeSprite(this.TargetSchedule.Attribute, this.AttributeIconSprite, 0, null);
			}
			return;
		}
		else if (roundType == PvPInfomation.RoundType.FINAL)
		{
			UIUtil.SetActive(this.MonsterIconObj, false);
			UIUtil.SetActive(this.AttributeIconObj, false);
			UIUtil.SetActive(this.WorldIconObj, true);
			return;
		}
		UIUtil.SetActive(this.MonsterIconObj, false);
		UIUtil.SetActive(this.AttributeIconObj, false);
		UIUtil.SetActive(this.WorldIconObj, false);
	}

	/// <summary>
	/// Qualifying days hide the match list, and other rounds rebuild it from MatchInfoList.
	/// </summary>
	private void SetupScrollView()
	{
		if (this.ViewSystem == null)
		{
			return;
		}
		if (this.TargetSchedule == null)
		{
			return;
		}
		if (this.TargetSchedule.IsQualifying)
		{
			UIUtil.SetActive(this.ViewSystem, false);
			return;
		}
		UIUtil.SetActive(this.ViewSystem, true);
		// Cleared and reinitialised because Setup runs again after every date change.
		this.ViewSystem.Clear();
		this.ViewSystem.Init();
		if (this.ViewSystem.ScrollView != null)
		{
			base.SetPanelDepthByParent(this.ViewSystem.ScrollView.panel, 1);
			base.SetPanelDepthByParent(this.m_scrollBarPanel, 1);
		}
		// Each row gets its match, a 1-based index, the Entry callback, the date and this window;
		// three matches produce indexes 1, 2 and 3.
		List<Dictionary<string, object>> list = new List<Dictionary<string, object>>();
		int num = 1;
		foreach (ChampionshipMatchInfo value in this.TargetSchedule.MatchInfoList)
		{
			Dictionary<string, object> item = new Dictionary<string, object>
			{
				{
					"MatchInfo",
					value
				},
				{
					"Index",
					num
				},
				{
					"Entry",
					new Action(this.Entry)
				},
				{
					"targetDate",
					this.TargetDate
				},
				{
					"ModalChampionshipScheduleDetail",
					this
				}
			};
			list.Add(item);
			num++;
		}
		this.ViewSystem.SetData("ListPartChampionshipScheduleDetail", list, null, true);
	}

	/// <summary>
	/// The inverse of the scroll view: qualifying days show the inline capture widget, and other
	/// rounds show only the capture button.
	/// </summary>
	private void SetupCapture()
	{
		if (this.TargetSchedule == null)
		{
			return;
		}
		if (!this.TargetSchedule.IsQualifying)
		{
			UIUtil.SetActive(this.CaptureButton, true);
			UIUtil.SetActive(this.CaptureParent, false);
			return;
		}
		UIUtil.SetActive(this.CaptureButton, false);
		UIUtil.SetActive(this.CaptureParent, true);
		// Old children are destroyed so that repeated Setup calls do not stack widgets. Unity
		// defers Destroy to the end of the frame, so they still exist when the new widget is
		// loaded.
		foreach (object obj in this.CapturePosition.transform)
		{
			Transform transform = (Transform)obj;
			UnityEngine.Object.Destroy(transform.gameObject);
		}
		Dictionary<string, object> value = new Dictionary<string, object>
		{
			{
				"targetUxTime",
				this.TargetSchedule.Date.ToString()
			}
		};
		UIManager.LoadCommonWidget("UIPrefabs/WidgetChampionshipCapture", value, this.CapturePosition.transform, true);
	}

	/// <summary>
	/// Shown only on qualifying days. The icon uses RewardMonsterId directly, while
	/// OnTapRewardMonster opens the final-evolution id.
	/// </summary>
	private void SetupDailyReward()
	{
		if (this.TargetSchedule == null)
		{
			return;
		}
		if (!this.TargetSchedule.IsQualifying)
		{
			UIUtil.SetActive(this.DailyRewardParent, false);
			return;
		}
		UIUtil.SetActive(this.DailyRewardParent, true);
		MonsterManager.SetMonsterIconTexture(this.TargetSchedule.RewardMonsterId, this.DailyRewardMonster, 0);
	}

	/// <summary>
	/// The lock is set before the date changes and is cleared by APISuccess or APIFail, so taps
	/// made during a request are ignored.
	/// </summary>
	public void OnTapNext()
	{
		if (this.m_isLockApi)
		{
			return;
		}
		this.m_isLockApi = true;
		this.TargetDate = this.TargetDate.AddDays(1.0);
		this.CallScheduleAPI();
	}

	public void OnTapPrevious()
	{
		if (this.m_isLockApi)
		{
			return;
		}
		this.m_isLockApi = true;
		this.TargetDate = this.TargetDate.AddDays(-1.0);
		this.CallScheduleAPI();
	}

	/// <summary>
	/// Handed to each list row; it records "Entry" = true in the return data for the caller's
	/// callback, then closes the window.
	/// </summary>
	private void Entry()
	{
		base.AddToReturnData("Entry", true);
		this.Hide();
	}

	public void OnTapCapture()
	{
		Dictionary<string, object> posData = new Dictionary<string, object>
		{
			{
				"targetUxTime",
				this.TargetSchedule.Date.ToString()
			}
		};
		UIManager.ShowModal("PopupChampionshipCapture", posData, null, false);
	}

	/// <summary>
	/// Passes the whole record to the history modal in DETAIL view.
	/// </summary>
	public void OnTapResult()
	{
		if (this.TargetSchedule == null)
		{
			return;
		}
		Dictionary<string, object> posData = new Dictionary<string, object>
		{
			{
				"viewType",
				ModalChampionshipTournamentHistory.HistoryViewType.DETAIL
			},
			{
				"scheduleInfo",
				this.TargetSchedule
			}
		};
		UIManager.ShowModal("ModalChampionshipTournamentHistory", posData, null, false);
	}

	/// <summary>
	/// Does nothing while locked, when the final-evolution monster has no master data, or while the
	/// arena tutorial exists.
	/// </summary>
	public void OnTapRewardMonster()
	{
		if (this.m_isLockApi)
		{
			return;
		}
		if (this.RewardMonsterData == null)
		{
			return;
		}
		if (PvPSystem.Instance.IsExistArenaTutorial())
		{
			return;
		}
		this.m_isLockApi = true;
		// D4 pads the id to four digits, so id 42 gives "Images/QuestMonster/monster_0042".
		string bundle = "Images/QuestMonster/monster_" + this.LastEvolutionRewardMonsterId.ToString("D4");
		if (!AssetManager.IsImageExists(bundle))
		{
			this.MonsterDownload();
			return;
		}
		this.OpenMonsterInformation();
	}

	private void MonsterDownload()
	{
		APIAccessParameter reqData = new APIAccessParameter
		{
			m_naMonsterIdsForConsume = new int[]
			{
				this.LastEvolutionRewardMonsterId
			}
		};
		APIAgent.Instance.Access(APIAccessId.ID.MONSTER_ASSETBUNDLE, this, "OpenMonsterInformation", "DonwloadFailure", reqData, false);
	}

	/// <summary>
	/// The counter is checked before each retry and incremented after it. Starting from 0, failures
	/// retry at counts 0 through 3 (four retries), and the next failure sees 4, releases the lock
	/// and gives up.
	/// </summary>
	private void DonwloadFailure()
	{
		if (this.DownloadRetryCount > 3)
		{
			this.m_isLockApi = false;
			return;
		}
		this.MonsterDownload();
		int downloadRetryCount = this.DownloadRetryCount;
		this.DownloadRetryCount = downloadRetryCount + 1;
	}

	/// <summary>
	/// Used as the download success handler as well as called directly. The lock is released only
	/// when the information modal closes.
	/// </summary>
	private void OpenMonsterInformation()
	{
		Dictionary<string, object> posData = new Dictionary<string, object>
		{
			{
				"MonsterId",
				this.LastEvolutionRewardMonsterId
			},
			{
				"auraOff",
				true
			}
		};
		UIManager.ShowModal("ModalMonsterInformation", posData, delegate(Dictionary<string, object> x)
		{
			this.m_isLockApi = false;
		}, false);
	}

	[SerializeField]
	private UILabel LeagueNameLabel;

	[SerializeField]
	private UILabel NameLabel;

	[SerializeField]
	private UILabel DateLabel;

	[SerializeField]
	private UILabel DayOfWeekLabel;

	[SerializeField]
	private GameObject MonsterIconObj;

	[SerializeField]
	private UITexture MonsterTexture;

	[SerializeField]
	private GameObject AttributeIconObj;

	[SerializeField]
	private UISprite AttributeIconSprite;

	[SerializeField]
	private GameObject WorldIconObj;

	[SerializeField]
	private GameObject CaptureButton;

	[SerializeField]
	private GameObject CaptureParent;

	[SerializeField]
	private GameObject CapturePosition;

	[SerializeField]
	private GameObject DailyRewardParent;

	[SerializeField]
	private UITexture DailyRewardMonster;

	[SerializeField]
	private ScrollViewSystem ViewSystem;

	[SerializeField]
	private UIPanel m_scrollBarPanel;

	[SerializeField]
	private GameObject NextButton;

	[SerializeField]
	private GameObject PreviousButton;

	[SerializeField]
	private GameObject ResultButton;

	[SerializeField]
	private UILabel m_title;

	/// <summary>
	/// The day on display; only Initialize and the next and previous taps change it.
	/// </summary>
	private DateTime TargetDate;

	private bool m_isLockApi;

	private Dictionary<int, string> _DayOfWeekStr;

	/// <summary>
	/// Never reset in this class, so the retry budget covers every download for the window's
	/// lifetime.
	/// </summary>
	private int DownloadRetryCount;
}
