/*
 * Builds one day cell of the championship calendar. Initialize reads the view type and an optional
 * depth, and in stamp mode it sends the calendar stamp update once. It then hides every child for
 * NONE, or fills the cell from "record" through SetUpSchedule for SCHEDULE. SetUpSchedule compares
 * the record with today's schedule from ChampionshipDataManager to set the login stamp, the
 * gray-out and the today marker. It then picks a monster, attribute or world icon by round type
 * and sets the button sprite and the day label color. Taps only work when the parent view is the
 * normal calendar: they open a detail modal whose "Entry" result runs a callback from this
 * widget's data. ShowStampAnim swaps the stamp texture for an effect widget.
 */
using UnityEngine;
using System.Collections.Generic;

//-----------------------------------------------
// UIパーツ 世冒戦ステージ開催日
//-----------------------------------------------
public class ListPartChampionshipCalendar : UICommonWidget
{
	public enum VIEW_TYPE
	{
		NONE = 0,		// 非表示
		SCHEDULE,		// スケジュール情報
	}


	//=============================================================================
	// プロパティ

	// スケジュール情報取得
	protected ChampionshipScheduleInfo ScheduleInfo
	{
		get
		{
			// Fetched from the manager on every access and not cached, so it reflects the latest
			// stored schedule.
			return Singleton<ChampionshipDataManager>.Instance.GetData<ChampionshipScheduleInfo>(
					APIAccessForChampionship.ManagementKey.SCHEDULE);
		}
	}

	// 今日のスケジュール取得
	protected ChampionshipScheduleRecord TodaySchedule
	{
		get
		{
			// Returns null when no schedule info is stored, and SetUpSchedule treats that as an
			// error and hides the cell.
			if (ScheduleInfo == null)
			{
				return null;
			}
			return ScheduleInfo.TodaySchedule;
		}
	}


	//=============================================================================
	// プロパティ

	private ChampionshipCalendarInfo CalendarReward
	{
		get
		{
			return Singleton<ChampionshipDataManager>.Instance.GetData<ChampionshipCalendarInfo>(
					APIAccessForChampionship.ManagementKey.CALENDAR_INFO);
		}
	}

	// タップ可能な状態か
	private bool CanTap
	{
		get
		{
			// Falls back to SHOW_NORMAL_CALENDAR when "parentView" is absent, so cells are
			// tappable by default.
			ModalChampionshipCalendar.VIEW_TYPE viewType = UIUtil.GetData<ModalChampionshipCalendar.VIEW_TYPE>(
					m_data, "parentView", ModalChampionshipCalendar.VIEW_TYPE.SHOW_NORMAL_CALENDAR);
			return viewType == ModalChampionshipCalendar.VIEW_TYPE.SHOW_NORMAL_CALENDAR;
		}
	}

	// スタンプ押下状態か
	private bool IsStamp
	{
		get
		{
			return UIUtil.GetData<bool>(m_data, "isStamp", false);
		}
	}

#region プロパティ,MonoBehaviour変数.
	//=============================================================================
	// プロパティ/MonoBehaviourから参照する変数

	[SerializeField] private GameObject ParentObject = null;		// 表示系パーツ

	[SerializeField] private GameObject CommingSoonObject = null;
	[SerializeField] private GameObject m_TodayObject = null;

	[SerializeField] private UILabel m_WeeklyName = null;
	[SerializeField] private UILabel m_FinalName = null;
	[SerializeField] private UILabel m_date = null;

	[SerializeField] private GameObject m_MonsterIconObj = null;
	[SerializeField] private UITexture m_MonsterTexture = null;
	[SerializeField] private GameObject m_AttributeIconObj = null;
	[SerializeField] private UISprite m_AttributeSprite = null;
	[SerializeField] private GameObject m_WorldIconObj = null;

	[SerializeField] private UITexture m_StampTex = null;
	[SerializeField] private GameObject m_GrayOutObj = null;

	[SerializeField] private GameObject m_ButtonObj = null;
	[SerializeField] private UISprite m_ButtonSprite = null;

#endregion

	//=============================================================================
	// メンバ変数
	private VIEW_TYPE m_viewType = VIEW_TYPE.NONE;
	/// <summary>
	/// Created by ShowStampAnim; SetUpSchedule hides it whenever it exists.
	/// </summary>
	private GameObject m_StampEffectObj = null;

	//=============================================================================
	// メンバ変数
	private ChampionshipScheduleRecord Schedule = null;

	/// <summary>
	/// Read by indexer in SetUpSchedule, so every round type shown there needs an entry here.
	/// </summary>
	private Dictionary<PvPInfomation.RoundType, string> ButtonSpriteNameDic = new Dictionary<PvPInfomation.RoundType, string>(){
		{PvPInfomation.RoundType.QUALIFYING, "Button_Square_Ranking02"},
		{PvPInfomation.RoundType.SEMIFINALS, "Button_Square_Ranking02"},
		{PvPInfomation.RoundType.FINAL, "Button_Square_Ranking01"}
	};

	private Dictionary<int, string> _DayOfWeekStr;


	//=============================================================================
	// OverRide関数

	public override void Initialize(Dictionary<string, object> data, System.Action<Dictionary<string, object>> cb)
	{
		base.Initialize(data, cb);

        // 表示形式
        m_viewType = UIUtil.GetData<VIEW_TYPE>(data, "viewType", VIEW_TYPE.NONE);

		// The default of -1, and any depth that is not positive, leave the widget's depth
		// unchanged.
		int _depth = UIUtil.GetData<int>(data, "depth", -1);
        if (_depth > 0)
        {
            GetComponent<UIWidget>().depth = _depth;
        }

		// The state is moved to SHOW_FINISH before the API call, so the update is sent only while
		// the state is still NONE and later cells skip it.
		if (IsStamp && CalendarReward != null)
		{
			if (CalendarReward.CalendarAnimState == ChampionshipCalendarInfo.AnimationShowState.NONE)
			{
				CalendarReward.UpdateAnimationState(ChampionshipCalendarInfo.AnimationShowState.SHOW_FINISH);
				APIAgent.Instance.Access( APIAccessId.ID.CHAMPIONSHIP_CALENDAR_STAMP_UPDATE, this, null, null, null, false );
			}
		}

		// 表示形式
		switch(m_viewType)
		{
			case VIEW_TYPE.NONE:
			{
					// GetComponentInChildren finds this object's own Transform first, so the loop
					// deactivates its direct children.
					Transform outer = GetComponentInChildren<Transform>();
					foreach (Transform child in outer)
					{
						UIUtil.SetActive(child, false);
					}
				}
				break;
			case VIEW_TYPE.SCHEDULE:
				// Hidden first, because SetUpSchedule turns it back on only for a usable record.
				UIUtil.SetActive(ParentObject, false);

				ChampionshipScheduleRecord schedule = UIUtil.GetData<ChampionshipScheduleRecord>(data, "record", null);
				if(schedule != null)
				{
					SetUpSchedule(schedule);
				}

				break;
		}
	}

	//=============================================================================
	// メンバ関数

	// データのセットアップ
	public void SetUpSchedule(ChampionshipScheduleRecord schedule)
	{
		// エラー
		if (schedule == null
		 || TodaySchedule == null)
		{
			// A missing record or missing today schedule hides the content and disables the
			// collider, so the cell cannot be tapped.
			UIUtil.SetActive(ParentObject, false);
			if(collider != null)
				collider.enabled = false;
			return;
		}

		if(collider != null)
			collider.enabled = true;
		
		// 表示
		Schedule = schedule;
		UIUtil.SetActive(ParentObject, true);

		// ボタンのアクティブ状態を切り替える
		UIUtil.SetActive(m_ButtonObj, true);

		// ログイン済みならスタンプを表示する
		UIUtil.SetActive(m_StampTex.gameObject, schedule.IsLogin);

		if(m_StampEffectObj != null)
		{
			UIUtil.SetActive(m_StampEffectObj, false);
		}

		if(schedule.IsLogin)
		{
			// ログインスタンプ
			AssetManager.PvP.SetTexture(m_StampTex, "Arena_Stamp");
		}

		// A cell counts as today when its segment id matches today's schedule, not by comparing
		// dates.
		bool today = (schedule.SegmentId == TodaySchedule.SegmentId);
		if(CanTap)
		{
			// In the normal calendar, days whose unix time is earlier than today's are grayed out.
			UIUtil.SetActive(m_GrayOutObj, schedule.Date < TodaySchedule.Date);
			UIUtil.SetActive(m_TodayObject, today);
		}
		else
		{
			// In other views, cells without the stamp flag are grayed and disabled through
			// SetDisableButton, while the stamp cell shows the today marker and has its UIButton
			// and BoxCollider switched off directly.
			bool anim = IsStamp;
			UIUtil.SetDisableButton(this.gameObject, !anim);
			UIUtil.SetActive(m_GrayOutObj, !anim);
			if (anim)
			{
				GetComponent<UIButton>().isEnabled = false;
				GetComponent<BoxCollider>().enabled = false;
			}
			UIUtil.SetActive(m_TodayObject, anim);
		}

		// 試合形式によって描画を切り替え
		m_ButtonSprite.color = Color.white;
		// The color was reset to white just above, because only the SEMIFINALS branch tints the
		// button.
		switch (Schedule.RoundType)
		{
			// 予選はモンスターアイコンを表示
			case PvPInfomation.RoundType.QUALIFYING:
				UIUtil.SetActive(m_MonsterIconObj, true);
				UIUtil.SetActive(m_AttributeIconObj, false);
				UIUtil.SetActive(m_WorldIconObj, false);

				if (UIUtil.SetActive(m_MonsterTexture, true))
				{
					MonsterManager.SetMonsterIconTexture(Schedule.MonsterId, m_MonsterTexture);
				}
				break;
			
			// 準々決勝はリーグの属性
			case PvPInfomation.RoundType.SEMIFINALS:
				UIUtil.SetActive(m_MonsterIconObj, false);
				UIUtil.SetActive(m_AttributeIconObj, true);
				UIUtil.SetActive(m_WorldIconObj, false);

				// 属性チェック.
				if (IsInValidAttribute(Schedule.Attribute))
				{
					// With an out-of-range attribute the icons are already toggled, but the color,
					// the league name and the attribute sprite are left unset.
					break;
				}

				// 属性ごとにボタンカラー変更
				ChangeBGColor(Schedule.Attribute);
				// リーグ名を設定
				m_WeeklyName.text = Schedule.LeagueName;

				// 属性アイコン
				if (UIUtil.SetActive(m_AttributeSprite, true))
				{
					MonsterManager.SetAttributeSprite(Schedule.Attribute, m_AttributeSprite, 0, null);
				}

				break;
			
			// 決勝の試合
			case PvPInfomation.RoundType.FINAL:
				UIUtil.SetActive(m_MonsterIconObj, false);
				UIUtil.SetActive(m_AttributeIconObj, false);
				UIUtil.SetActive(m_WorldIconObj, true);

				m_FinalName.text = Schedule.LeagueName;

				break;
			
			// 拡張時のために念のため
			default:
				UIUtil.SetActive(m_MonsterIconObj, false);
				UIUtil.SetActive(m_AttributeIconObj, false);
				UIUtil.SetActive(m_WorldIconObj, false);
				break;
		}

		// WeeklyChampionshipにセットするリーグ名
		UIUtil.SetActive(m_WeeklyName.gameObject, (Schedule.RoundType == PvPInfomation.RoundType.SEMIFINALS));
		
		// Each league name label shows only for its own round type, so QUALIFYING and unknown
		// rounds show neither label.
		UIUtil.SetActive(m_FinalName.gameObject,  (Schedule.RoundType == PvPInfomation.RoundType.FINAL));

		m_ButtonSprite.spriteName = ButtonSpriteNameDic[Schedule.RoundType];

		//  日付設定
		System.DateTime scheduleDate = UIUtil.ConvertUnixTimeToLocalDateTime(Schedule.Date);
		// The schedule date is unix time converted to local time, and only the day of the month is
		// shown.
		m_date.text = scheduleDate.Day.ToString();
		UIUtil.SetActive(m_date.gameObject, true);

		// 曜日ごとに文字色変更
		ChangeDayOfWeekColor(scheduleDate);
	}


	// 属性ごとのボタンカラー
	Dictionary<MonsterManager.MONSTER_ATTRIBUTE, Color> m_AttrColor = new Dictionary<MonsterManager.MONSTER_ATTRIBUTE, Color>(){
		{MonsterManager.MONSTER_ATTRIBUTE.FIRE,		Util.convertColor(255f,  59f,  58f, 255f)},
		{MonsterManager.MONSTER_ATTRIBUTE.WATER,	Util.convertColor(  0f, 192f, 255f, 255f)},
		{MonsterManager.MONSTER_ATTRIBUTE.GRASS,	Util.convertColor(  0f, 212f,  80f, 255f)},
		{MonsterManager.MONSTER_ATTRIBUTE.LIGHT,	Util.convertColor(255f, 217f,   0f, 255f)},
		{MonsterManager.MONSTER_ATTRIBUTE.DARK,		Util.convertColor(178f,   0f, 255f, 255f)},
	};
	/// <summary>
	/// Each of the five known attributes takes its color from m_AttrColor; any other value gets a
	/// fixed fallback color.
	/// </summary>
	private void ChangeBGColor(int _attrVal)
	{
		switch (_attrVal)
		{
			case (int)MonsterManager.MONSTER_ATTRIBUTE.FIRE:
				m_ButtonSprite.color = m_AttrColor [MonsterManager.MONSTER_ATTRIBUTE.FIRE];
				break;
			case (int)MonsterManager.MONSTER_ATTRIBUTE.WATER:
				m_ButtonSprite.color = m_AttrColor [MonsterManager.MONSTER_ATTRIBUTE.WATER];
				break;
			case (int)MonsterManager.MONSTER_ATTRIBUTE.GRASS:
				m_ButtonSprite.color = m_AttrColor [MonsterManager.MONSTER_ATTRIBUTE.GRASS];
				break;
			case (int)MonsterManager.MONSTER_ATTRIBUTE.LIGHT:
				m_ButtonSprite.color = m_AttrColor [MonsterManager.MONSTER_ATTRIBUTE.LIGHT];
				break;
			case (int)MonsterManager.MONSTER_ATTRIBUTE.DARK:
				m_ButtonSprite.color = m_AttrColor [MonsterManager.MONSTER_ATTRIBUTE.DARK];
				break;
			default:
				m_ButtonSprite.color = Util.convertColor(182f, 64f, 0f, 255f);
				break;
		}
	}


	// 曜日の文字色変更
	void ChangeDayOfWeekColor(System.DateTime displayDate)
	{
		// Saturday and Sunday get their own colors, and every other day is white.
		switch (displayDate.DayOfWeek)
		{
			case (System.DayOfWeek.Saturday):
				m_date.color = Util.convertColor(26f, 122f, 255f, 255f);
				break;
			case (System.DayOfWeek.Sunday):
				m_date.color = Util.convertColor(200f, 10f, 10f, 255f);
				break;

			default:
				m_date.color = Color.white;
				break;
		}
	}

	//=============================================
	// UI用関数


	public void OnTap()
	{
		// Ignored unless the parent view is the normal calendar, and only the SCHEDULE view type
		// reacts.
		if(!CanTap)
			return;
		switch(m_viewType)
		{
			case(VIEW_TYPE.SCHEDULE):
				_OnTapSchedule();
				break;
		}
	}

	// タップ時の処理(スケジュール)
	private void _OnTapSchedule()
	{
		// Schedule is only set by a successful SetUpSchedule, so cells that failed setup do
		// nothing.
		if(Schedule == null)
			return;

		Dictionary<string, object> data = new Dictionary<string, object>();
		data.Add("targetDate", UIUtil.ConvertUnixTimeToLocalDateTime(Schedule.Date));

		UIManager.ShowModal("ModalChampionshipScheduleDetail", data, DetailCallback);
	}
	/// <summary>
	/// Runs the "Entry" action from this widget's data only when the detail modal returned "Entry"
	/// as true; if either is missing, nothing happens.
	/// </summary>
	private void DetailCallback(Dictionary<string, object> param)
	{
		// モーダルから何がしかのアクションを起こしたか
		if (!UIUtil.GetData(param, "Entry", false))
			return;
		// 親モーダルのデータに設定してあるコールバックが存在するか
		System.Action callback = UIUtil.GetData<System.Action>(m_data, "Entry", null);
		if (callback == null)
			return;
		callback();
	}

    //----------------------------------------------
	// スタンプアニメーション

	public void ShowStampAnim(System.Action _callBack)
	{
		// The stamp texture is hidden while the effect plays, and the effect is parented under
		// this cell with the caller's callback; the next SetUpSchedule hides the effect again.
		UIUtil.SetActive(m_StampTex.gameObject, false);

		Dictionary<string, object> _param = new Dictionary<string, object>(){
			{"callBack",_callBack}
		};
		m_StampEffectObj = UIManager.LoadCommonWidget("CalendarStampEffect", _param, transform, true).gameObject;
	}


	//=========================================================================================================================================================
	// その他

	// 無効な属性か。
	bool IsInValidAttribute(int attribute)
	{
		// A value is invalid when it is at least the number of names in the attribute enum and is
		// not INVALID; for example, with N names, N and above are rejected unless equal to
		// INVALID.
		bool isInValid = (   attribute >= System.Enum.GetNames(typeof(MonsterManager.MONSTER_ATTRIBUTE)).Length
		                  && attribute != (int)MonsterManager.MONSTER_ATTRIBUTE.INVALID );
		if (isInValid)
		{
			DebugEx.LogLime("invalid attribute");
		}
		return isInValid;
	}
}
