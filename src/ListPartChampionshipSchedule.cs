/*
 * Renders one championship list row either as an upcoming schedule entry or as a past tournament
 * history entry, chosen by the "viewType" value passed to Initialize. In schedule mode the row
 * stays hidden until its owner calls back through the registered SetUpSchedule delegate with a
 * record. In history mode it fills itself at once from the "histInfo" entry. Both paths set the
 * same widgets: a today marker, one icon per round type, a round-specific button sprite, the date,
 * a localized weekday and the names. OnTap uses the same view type to open either the schedule
 * detail modal or the tournament history modal.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

/// <summary>
/// チャンピオンシップ
/// スケジュール・参戦履歴リストパーツ
/// </summary>
public class ListPartChampionshipSchedule : UICommonWidget
{
    /// <summary>
    /// View mode read from the init data; NONE makes Initialize skip all setup and makes OnTap do
    /// nothing.
    /// </summary>
    public enum VIEW_TYPE
    {
        NONE,
        SCHEDULE,
        HISTORY,
    }

    [SerializeField]
    private GameObject ParentObject;
    [SerializeField]
    private GameObject CommingSoonObject;
    [SerializeField]
    private GameObject m_TodayObject;
    [SerializeField]
    private UILabel m_MainName;
    [SerializeField]
    private UILabel m_SubName;
    [SerializeField]
    private UILabel m_date;
    [SerializeField]
    private UILabel m_dayOfTheWeek;

    //以下モンスター、属性、世界
    [SerializeField]
    private GameObject m_MonsterIconObj;       //!< モンスターアイコン

    [SerializeField]
    private UITexture m_MonsterTexture;       //!< モンスターアイコン

    [SerializeField]
    private GameObject m_AttributeIconObj;     //!< 属性アイコン
    [SerializeField]
    private UISprite m_AttributeSprite;       //!< 属性アイコンスプライト

    [SerializeField]
    private GameObject m_WorldIconObj;         //!< 世界アイコン

    [SerializeField]
    private GameObject m_ReserveObj;

    [SerializeField]
    private UISprite m_ButtonSprite;

    // Fields
    private VIEW_TYPE m_viewType = VIEW_TYPE.NONE;
    /// <summary>
    /// Initialize reads this with QUALIFYING as the default, and SetUpHistory overwrites it from
    /// the history record; the schedule path reads the round from its record instead.
    /// </summary>
    private PvPInfomation.RoundType m_roundType = default(PvPInfomation.RoundType);     // ラウンドの種類
    /// <summary>
    /// Set only by a SetUpSchedule call whose record and today schedule are both present; until
    /// then it is null, which turns _OnTapSchedule into a no-op.
    /// </summary>
    private ChampionshipScheduleRecord Schedule = null;
    /// <summary>
    /// Only these three round types have a sprite, and the indexer lookups in both setup methods
    /// throw KeyNotFoundException for any other key, so rendered records must carry one of them.
    /// </summary>
    private Dictionary<PvPInfomation.RoundType, String> ButtonSpriteNameDic = new Dictionary<PvPInfomation.RoundType, string>(){
        {PvPInfomation.RoundType.QUALIFYING, "Button_Square_Normal"},
        {PvPInfomation.RoundType.SEMIFINALS, "Button_Square_Blue"},
        {PvPInfomation.RoundType.FINAL, "Button_Square_Alt2"}
    };

    private Dictionary<int, string> _DayOfWeekStr;
    /// <summary>
    /// Built lazily so LocalizeKey runs on first use rather than at construction; keyed by the
    /// DayOfWeek integer, 0 for Sunday through 6 for Saturday, so every DateTime weekday finds an
    /// entry.
    /// </summary>
    private Dictionary<int, string> m_DayOfWeekStr
    {
        get
        {
            if (_DayOfWeekStr == null)
            {
                _DayOfWeekStr = new Dictionary<int, string>()
                {
                    {(int)DayOfWeek.Sunday, UIManager.LocalizeKey("SUNDAY", "日曜日")},
                    {(int)DayOfWeek.Monday, UIManager.LocalizeKey("MONDAY", "月曜日")},
                    {(int)DayOfWeek.Tuesday, UIManager.LocalizeKey("TUESDAY", "火曜日")},
                    {(int)DayOfWeek.Wednesday, UIManager.LocalizeKey("WEDNESDAY", "水曜日")},
                    {(int)DayOfWeek.Thursday, UIManager.LocalizeKey("THURSDAY", "木曜日")},
                    {(int)DayOfWeek.Friday, UIManager.LocalizeKey("FRIDAY", "金曜日")},
                    {(int)DayOfWeek.Saturday, UIManager.LocalizeKey("SATURDAY", "土曜日")}
                };
            }
            return _DayOfWeekStr;
        }
    }

    /// <summary>
    /// Fetched from the data manager singleton on every access, so it always reflects whatever
    /// schedule data is loaded at that moment.
    /// </summary>
    protected ChampionshipScheduleInfo ScheduleInfo
    {
        get
        {
            return Singleton<ChampionshipDataManager>.Instance.GetData<ChampionshipScheduleInfo>(APIAccessForChampionship.ManagementKey.SCHEDULE);
        }
    }

    /// <summary>
    /// Null while no schedule data is loaded; both setup paths compare its SegmentId with the row's
    /// to decide the today marker.
    /// </summary>
    protected ChampionshipScheduleRecord TodaySchedule
    {
        get
        {
            if (ScheduleInfo == null)
            {
                return null;
            }
            return ScheduleInfo.TodaySchedule;
        }
    }

    /// <summary>
    /// ウィジェットの初期化
    /// </summary>
    /// <param name="data">Data.</param>
    /// <param name="cb">キャンセルコールバック</param>
    public override void Initialize(Dictionary<string, object> data, Action<Dictionary<string, object>> cb)
    {
        base.Initialize(data, cb);

        m_viewType = UIUtil.GetData<VIEW_TYPE>(data, "viewType", VIEW_TYPE.NONE);
        m_roundType = UIUtil.GetData<PvPInfomation.RoundType>(data, "roundType", PvPInfomation.RoundType.QUALIFYING);
        // Schedule mode hides both the content and the coming-soon object until the owner supplies
        // a record, so if no RegisterUpdate delegate is given the row stays blank.
        switch (m_viewType)
        {
        case VIEW_TYPE.SCHEDULE:
            UIUtil.SetActive(ParentObject, false);
            UIUtil.SetActive(CommingSoonObject, false);
            var RegisterUpdate = UIUtil.GetData < Action<Action<ChampionshipScheduleRecord>>>(data, "RegisterUpdate");
            if (RegisterUpdate != null)
            {
                // The owner receives SetUpSchedule and may call it repeatedly; each call
                // re-renders the row from the record it passes.
                RegisterUpdate(SetUpSchedule);
            }
            break;

        case VIEW_TYPE.HISTORY:
            SetUpHistory();
            break;
        }
    }

    private void SetUpSchedule(ChampionshipScheduleRecord schedule)
    {
        // A missing record or missing today schedule shows coming soon and disables the collider
        // so the row cannot be tapped; Schedule keeps whatever it held before.
        if (schedule == null || TodaySchedule == null)
        {
            UIUtil.SetActive(ParentObject, false);
            UIUtil.SetActive(CommingSoonObject, true);
            if(this.collider != null)
            {
                this.collider.enabled = false;
            }
            return;
        }

        if(this.collider != null)
        {
            this.collider.enabled = true;
        }
        Schedule = schedule;

        UIUtil.SetActive(ParentObject, true);
        UIUtil.SetActive(CommingSoonObject, false);
		UIUtil.SetActive(m_ReserveObj, true);
        //見えてる周期を今日と↑に比較し、Textを変更する
        UIUtil.SetActive(m_TodayObject, schedule.SegmentId == TodaySchedule.SegmentId);

        switch (Schedule.RoundType)
        {
            case PvPInfomation.RoundType.QUALIFYING:
                UIUtil.SetActive(m_MonsterIconObj, true);
                UIUtil.SetActive(m_AttributeIconObj, false);
                UIUtil.SetActive(m_WorldIconObj, false);
                if (UIUtil.SetActive(m_MonsterTexture))
                {
                    MonsterManager.SetMonsterIconTexture(Schedule.MonsterId, m_MonsterTexture);
                }
                break;

            case PvPInfomation.RoundType.SEMIFINALS:
                UIUtil.SetActive(m_MonsterIconObj, false);
                UIUtil.SetActive(m_AttributeIconObj, true);
                UIUtil.SetActive(m_WorldIconObj, false);
                // When IsInValidAttribute rejects the value, the attribute object stays active but
                // its sprite is not updated.
                if (IsInValidAttribute(Schedule.Attribute))
                {
                    break;
                }
                if (UIUtil.SetActive(m_AttributeSprite))
                {
                    MonsterManager.SetAttributeSprite(Schedule.Attribute, m_AttributeSprite);
                }
                break;

            case PvPInfomation.RoundType.FINAL:
                UIUtil.SetActive(m_MonsterIconObj, false);
                UIUtil.SetActive(m_AttributeIconObj, false);
                UIUtil.SetActive(m_WorldIconObj, true);
                break;

            default:
                UIUtil.SetActive(m_MonsterIconObj, false);
                UIUtil.SetActive(m_AttributeIconObj, false);
                UIUtil.SetActive(m_WorldIconObj, false);
                break;
        }

        m_ButtonSprite.spriteName = ButtonSpriteNameDic[Schedule.RoundType];

        DateTime dateTime = UIUtil.ConvertUnixTimeToLocalDateTime(Schedule.Date);

        // "M/d" gives month and day without leading zeros, e.g. 3/5 for March 5; the slash is the
        // current culture's date separator.
        m_date.text = dateTime.ToString("M/d");

        m_dayOfTheWeek.text = m_DayOfWeekStr[(int)dateTime.DayOfWeek];
        ChangeDayOfWeekColor(dateTime);

        m_MainName.text = Schedule.LeagueName;
        m_SubName.text = Schedule.Name;
    }

    private void SetUpHistory()
    {
        // Reads the record from the widget's stored data; without one the row keeps its prefab
        // state.
        ChampionshipTournamentHistoryInfo info = UIUtil.GetData<ChampionshipTournamentHistoryInfo>(m_data, "histInfo");
        if (info == null)
        {
            return;
        }
        // History rows never show the reserve object.
        m_ReserveObj.SetActive(false);

        //見えてる周期を今日と↑に比較し、Textを変更する
        UIUtil.SetActive(m_TodayObject, TodaySchedule != null && info.SegmentID == TodaySchedule.SegmentId);

        // The record stores the round as an integer, cast to RoundType here; the same value then
        // picks both the icon and the button sprite.
        m_roundType = (PvPInfomation.RoundType)info.RoundType;
        switch (m_roundType)
        {
            case PvPInfomation.RoundType.FINAL:
                UIUtil.SetActive(m_MonsterIconObj, false);
                UIUtil.SetActive(m_AttributeIconObj, false);
                UIUtil.SetActive(m_WorldIconObj, true);
                break;

            case PvPInfomation.RoundType.SEMIFINALS:
                UIUtil.SetActive(m_WorldIconObj,false);
                UIUtil.SetActive(m_MonsterIconObj,false);
                // The attribute object is activated only after the value passes the check, so an
                // invalid value leaves it in whatever state it already had.
                if (IsInValidAttribute(info.ExValue))
                {
                    break;
                }
                UIUtil.SetActive(m_AttributeIconObj,true);
                if (UIUtil.SetActive(m_AttributeSprite))
                {
                    //属性アイコンの設定
                    MonsterManager.SetAttributeSprite(info.ExValue, m_AttributeSprite);
                }
                break;

            case PvPInfomation.RoundType.QUALIFYING:
                UIUtil.SetActive(m_MonsterIconObj,true);
                UIUtil.SetActive(m_AttributeIconObj,false);
                UIUtil.SetActive(m_WorldIconObj,false);
                // The same ExValue field feeds the monster icon here and the attribute sprite in
                // the semifinal case.
                if (UIUtil.SetActive(m_MonsterTexture))
                {
                    //モンスターアイコンの設定
                    MonsterManager.SetMonsterIconTexture(info.ExValue, m_MonsterTexture);
                }
                break;
        }

        m_ButtonSprite.spriteName = ButtonSpriteNameDic[m_roundType];

        // History dates are already DateTime values and are formatted directly, while schedule
        // dates pass through ConvertUnixTimeToLocalDateTime first.
        m_date.text = info.Date.ToString("M/d");

        m_dayOfTheWeek.text = m_DayOfWeekStr[(int)info.Date.DayOfWeek];
        ChangeDayOfWeekColor(info.Date);

        m_MainName.text = info.LeagueName;
        m_SubName.text = info.Name;
    }

    /// <summary>
    /// 曜日のテキスト色を変更
    /// </summary>
    /// <param name="displayDate">開催日</param>
    private void ChangeDayOfWeekColor(DateTime displayDate)
    {
        // Saturday and Sunday get their own fixed colors and every other day resets to white,
        // which matters because SetUpSchedule can re-render the same row.
        switch (displayDate.DayOfWeek)
        {
        case DayOfWeek.Saturday:    //土曜日
            m_dayOfTheWeek.color = new Color(0.101960786f, 0.47843137f, 1);
            break;

        case DayOfWeek.Sunday:      //日曜日
            m_dayOfTheWeek.color = new Color(1, 0.11764706f, 0.11764706f, 1);
            break;

        default:                    //平日
            m_dayOfTheWeek.color = Color.white;
            break;
        }
    }

    /// <summary>
    /// 栞をタップされたとき
    /// </summary>
    public void OnTap()
    {
        switch (m_viewType)
        {
        case VIEW_TYPE.SCHEDULE:
            _OnTapSchedule();
            break;

        case VIEW_TYPE.HISTORY:
            _OnTapHistory();
            break;
        }
    }

    private void _OnTapSchedule()
    {
        if (Schedule == null)
        {
            return;
        }

        var data = new Dictionary<string, object>();
        // The detail modal receives the schedule's converted local DateTime under "targetDate".
        data.Add("targetDate", UIUtil.ConvertUnixTimeToLocalDateTime(Schedule.Date));
        UIManager.ShowModal("ModalChampionshipScheduleDetail", data, DetailCallback);
    }

    private void DetailCallback(Dictionary<string, object> param)
    {
        // Anything but a true "Entry" value in the modal's result ends here; only a true value
        // runs the owner's "Entry" action from this row's data.
        if (!UIUtil.GetData<bool>(param, "Entry"))
        {
            return;
        }

        var callback = UIUtil.GetData<Action>(m_data, "Entry");
        if (callback == null)
        {
            return;
        }
        callback();
    }

    private void _OnTapHistory()
    {
        // typeCnt falls back to -1 when absent and is passed on unchanged to the history modal.
        int typeCnt = UIUtil.GetData<int>(m_data, "typeCnt", -1);
        ChampionshipTournamentHistoryInfo info = UIUtil.GetData<ChampionshipTournamentHistoryInfo>(m_data, "histInfo");

        if (info == null)
        {
            return;
        }

        var data = new Dictionary<string, object>();
        data.Add("typeCnt", typeCnt);
        data.Add("viewType", ModalChampionshipTournamentHistory.HistoryViewType.DETAIL);
        // The history modal opens in detail view for this record's segment.
        data.Add("segmentId", info.SegmentID);

        UIManager.ShowModal("ModalChampionshipTournamentHistory", data);
    }

    private bool IsInValidAttribute(int attribute)
    {
        // Values at or above the number of MONSTER_ATTRIBUTE names count as invalid, except 7,
        // which is never reported; e.g. if the enum had six names, 6 would be rejected while 7
        // passes.
        bool ret = attribute >= Enum.GetNames(typeof(MonsterManager.MONSTER_ATTRIBUTE)).Length && attribute != 7;
        if (ret == true)
        {
            DebugEx.LogLime("invalid attribute");
        }
        return ret;
    }
}
