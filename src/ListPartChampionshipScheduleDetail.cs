/*
 * Renders one match slot in a championship schedule detail list and handles its buttons.
 * Initialize takes the slot number, match info, target date and parent modal from the init data,
 * then sets the number label, the start-end time label and the visible buttons. Which buttons show
 * follows CurrentStatus, which compares the current UTC time with the match start and end and
 * checks the push reservations held by the data manager. Reserving or cancelling a push
 * notification goes through CallReserveAPI, which locks the parent modal until ReserveSuccess or
 * ReserveError releases it.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

/// <summary>
/// チャンピオンシップスケジュール詳細向けリストパーツ
/// </summary>
public class ListPartChampionshipScheduleDetail : UICommonWidget 
{
  /// <summary>
  /// Never stored; CurrentStatus derives it afresh on each read.
  /// </summary>
  private enum Status
  {
    Finished,  //終了
    Entry,     //参加
    Reserve,   //参加/受付中
    Reserved,  //参加/受付済み
  }

  //終了ボタン
  [SerializeField]
  GameObject FinishedObject;
  //ランクラベル
  [SerializeField]
  UILabel NumberLabel;
  //時間ラベル
  [SerializeField]
  UILabel TimeLabel;
  //キャプチャボタン
  [SerializeField]
  GameObject CaptureButton;
  //結果ボタン
  [SerializeField]
  GameObject ResultButton;
  //予約ボタン
  [SerializeField]
  GameObject ReserveButton;
  //予約済みボタン
  [SerializeField]
  GameObject ReservedButton;
  //参加ボタン
  [SerializeField]
  GameObject EntryButton;

  //開催番号
  int Index;
  //開催情報
  ChampionshipMatchInfo MatchInfo;
  //表示日付
  DateTime TargetDate;
  //親モーダル系用
  private ModalChampionshipScheduleDetail m_parentModal;
  
  /// <summary>
  /// スケジュール情報
  /// </summary>
  /// <value>スケジュール情報</value>
  private ChampionshipScheduleInfo ScheduleInfo
  {
    get
    {
      return Singleton<ChampionshipDataManager>.Instance.GetData<ChampionshipScheduleInfo> (APIAccessForChampionship.ManagementKey.SCHEDULE);
    }
  }

  /// <summary>
  /// 表示対象のスケジュール
  /// </summary>
  /// <value>対象のスケジュール情報</value>
  private ChampionshipScheduleRecord TargetSchedule
  {
    // Looks up the schedule for TargetDate on each read; OnTapResult takes its TypeCnt and
    // SegmentId.
    get
    {
      if (ScheduleInfo == null)
      {
        return null;
      }
      return ScheduleInfo.GetSchedule(TargetDate);
    }
  }

  /// <summary>
  /// マッチ情報
  /// </summary>
  /// <value>マッチ情報</value>
  private ChampionshipMatchStatus MatchStatus
  {
    get
    {
      return Singleton<ChampionshipDataManager>.Instance.GetData<ChampionshipMatchStatus> (APIAccessForChampionship.ManagementKey.MATCH_STATUS);
    }
  }

  /// <summary>
  /// 現在時刻
  /// </summary>
  /// <value>現在時刻</value>
  double CurrentTime
  {
    get { return UIUtil.UtcNowTimeDouble; }
  }

  /// <summary>
  /// 現在の状態
  /// </summary>
  /// <value>現在の状態</value>
  Status CurrentStatus
  {
    get
    {
      // Both bounds count as Entry: with StartTime 1000 and EndTime 2000, a time of 999 gives
      // Reserve or Reserved, 1000 and 2000 give Entry, and 2001 gives Finished.
      if (CurrentTime < MatchInfo.StartTime)
      {
        //開催前
        if (IsReseved())
        {
          //参加/受付済み
          return Status.Reserved;
        }
        //参加/受付中
        return Status.Reserve;
      }

      if (MatchInfo.EndTime < CurrentTime)
      {
        //終了
        return Status.Finished;
      }

      //参加
      return Status.Entry;
    }
  }

  /// <summary>
  /// PUSH通知で使うユニークな値を取得
  /// </summary>
  long ExValue
  {
    get
    {
      if (this.MatchInfo == null)
      {
        return 0;
      }

      // The push identifier is the digits 70 followed by SubSegmentId, e.g. SubSegmentId 123 gives
      // "70123" and so 70123; if the string does not parse as a long, TryParse leaves 0.
      string str = 70.ToString();
      string addStr = str + MatchInfo.SubSegmentId;

      long exValue = 0;
      long.TryParse (addStr, out exValue);

      return exValue;
    }
  }

  /// <summary>
  /// 初期化
  /// </summary>
  /// <param name="data">Data.</param>
  /// <param name="cb">コールバック</param>
  public override void Initialize(Dictionary<string, object> data, System.Action<Dictionary<string, object>> cb)
  {
    base.Initialize(data, cb);
    Index = UIUtil.GetData<int>(m_data, "Index");
    MatchInfo = UIUtil.GetData<ChampionshipMatchInfo>(m_data, "MatchInfo");
    TargetDate = UIUtil.GetData<System.DateTime> (data, "targetDate");

    // The parent modal supplies TodayRound and the shared IsLock flag, and the methods below use
    // it directly, so the init data must contain it.
    m_parentModal = UIUtil.GetData<ModalChampionshipScheduleDetail>(data, "ModalChampionshipScheduleDetail");

    Setup();
  }

  private void Setup()
  {
    SetupNumberLabel();
    SetupTimeLabel();
    SetupButton();
  }

  /// <summary>
  /// 番号ラベル関連の設定
  /// </summary>
  void SetupNumberLabel()
  {
    if (MatchInfo == null)
    {
      return;
    }
    if (NumberLabel == null)
    {
      return;
    }

    // Qualifying rounds use the CHAMPIONSHIP_GAME_NUMBER text and every other round
    // CHAMPIONSHIP_MATCH_TEXT_2, both formatted with Index.
    if (m_parentModal.TodayRound == PvPInfomation.RoundType.QUALIFYING)
    {
      NumberLabel.text = UIUtil.Format (UIManager.LocalizeKey ("CHAMPIONSHIP_GAME_NUMBER"), Index);
    }
    else
    {
      NumberLabel.text = UIUtil.Format (UIManager.LocalizeKey ("CHAMPIONSHIP_MATCH_TEXT_2"), Index);
    }
  }

  /// <summary>
  /// 時刻ラベル関連の設定
  /// </summary>
  void SetupTimeLabel()
  {
    if (MatchInfo == null)
    {
      return;
    }
    if (TimeLabel == null)
    {
      return;
    }

    var start = UIUtil.ConvertUnixTimeToLocalDateTime (MatchInfo.StartTime);
    var end = UIUtil.ConvertUnixTimeToLocalDateTime (MatchInfo.EndTime);
    // "HH:mm" is 24-hour, so a match from 9:05 to 21:30 shows as "09:05-21:30".
    TimeLabel.text = start.ToString ("HH:mm") + "-" + end.ToString ("HH:mm");
  }

  /// <summary>
  /// ボタン関連の設定
  /// </summary>
  void SetupButton()
  {
    // Finished, Entry, Reserve and Reserved map to FinishedObject, EntryButton, ReserveButton and
    // ReservedButton; CaptureButton shows for every status but Finished, and ResultButton is
    // always hidden here.
    UIUtil.SetActive(FinishedObject, CurrentStatus == Status.Finished);

    UIUtil.SetActive(CaptureButton, CurrentStatus != Status.Finished);

    UIUtil.SetActive(ResultButton, false);

    UIUtil.SetActive(EntryButton, CurrentStatus == Status.Entry);
    if (CurrentStatus == Status.Entry && MatchStatus != null)
    {
      // The entry button stays visible but is disabled while the match status says entry is not
      // possible; with no match status its enabled state is left as it was.
      UIUtil.SetDisableButtonWithLabel(EntryButton, MatchStatus.CanEntry == false);
    }

    UIUtil.SetActive(ReserveButton, CurrentStatus == Status.Reserve);
    UIUtil.SetActive(ReservedButton, CurrentStatus == Status.Reserved);
  }
  
  /// <summary>
  /// Reserve API呼び出し
  /// </summary>
  void CallReserveAPI(int _cancelFlg)
  {
    // IsLock lives on the parent modal and is shared with every row holding that modal, so one
    // reservation request runs at a time and taps during it are dropped.
    if(m_parentModal.IsLock)
    {
      return;
    }
    m_parentModal.IsLock = true;
    Debug.Log("CallReserveAPI start");

    APIAccessParameter apiParam = new APIAccessParameter ();

    // The request carries a single push entry: exType 70, matching the prefix built into ExValue,
    // the match start as openTime, and cancelFlg 0 to reserve or 1 to cancel as passed by the tap
    // handlers.
    List<Dictionary<string, long>> addPushThingsList = new List<Dictionary<string, long>> ();
    Dictionary<string, long> addExParam = new Dictionary<string, long> ();
    addExParam.Add ("exType", 70L);
    addExParam.Add ("exValue", ExValue);
    addExParam.Add ("stageId", 0);
    addExParam.Add ("openTime", (long)MatchInfo.StartTime);
    addExParam.Add("cancelFlg", (long)_cancelFlg);
    addExParam.Add("reservationType", (long)ReserveType.ARENA_MATCH_STATUS);
    addPushThingsList.Add (addExParam);

    apiParam.m_parameterDictionary = new Dictionary<string, object> ();
    apiParam.m_parameterDictionary ["ExData"] = addPushThingsList;
    apiParam.m_parameterDictionary["reservationType"] = (int)ReserveType.ARENA_MATCH_STATUS;

    // The success and failure handlers are named here as strings, so ReserveSuccess and
    // ReserveError must keep these names.
    APIAgent.Instance.Access(APIAccessId.ID.WORLD_EVENT_SCHEDULE_PUSH_RESERVATION , this, "ReserveSuccess", "ReserveError", apiParam,false);

  }

  /// <summary>
  /// Reserve API呼び出し成功処理
  /// </summary>
  private void ReserveSuccess()
  {
    m_parentModal.IsLock = false;
    Debug.Log ("Reserve success");

    // Buttons are rebuilt from the push info the data manager now holds, and the confirmation
    // shows only when that info marks this match reserved.
    SetupButton ();
    if (CurrentStatus == Status.Reserved)
    {
      int reserveNumResult = masterDataManager.Instance.awsPushRegistArenaLimit;
      int reserveNum = masterDataManager.Instance.worldQuestData.EventScheulePushRegistPvPNum;
      // The displayed count is capped at the limit, e.g. 7 registered against a limit of 5 shows 5
      // of 5.
      if (reserveNum > reserveNumResult)
      {
        reserveNum = reserveNumResult;
      }

      var param = new Dictionary<string, object> ();
      string round = UIUtil.Format (UIManager.LocalizeKey ("CHAMPIONSHIP_GAME_NUMBER"), Index);
      param.Add ("Title", UIManager.LocalizeTitleKey ("PUSH_RESERVE_END"));
      param.Add ("Message", UIUtil.Format (UIManager.LocalizeKey ("PUSH_RESERVE_END"), round, reserveNum, reserveNumResult));
      UIManager.ShowModal ("ModalMessage", param);
    }
  }

  /// <summary>
  /// Reserve API呼び出し失敗処理
  /// </summary>
  private void ReserveError()
  {
    // Only the lock is released; the buttons keep their previous state.
    m_parentModal.IsLock = false;
    Debug.Log ("Reserve error");
  }

  /// <summary>
  /// プッシュ通知予約済みかどうか
  /// </summary>
  bool IsReseved()
  {
    List<EventScheulePushInfo> pushInfos = Singleton<ChampionshipDataManager>.Instance.GetData<List<EventScheulePushInfo> >(APIAccessForChampionship.ManagementKey.SCHEDULE_PUSH_INFO);
    if (pushInfos == null)
    {
      return false;
    }

    // The match counts as reserved when any stored pushId, read as a number, equals its ExValue.
    foreach (var pushInfo in pushInfos)
    {
      if (ExValue == long.Parse(pushInfo.pushId))
      {
        return true;
      }
    }

    return false;
  }

  /// <summary>
  /// 結果ボタンタップ
  /// </summary>
  public void OnTapResult()
  {
    // Ignored while a reservation request is in flight.
    if(m_parentModal.IsLock)
    {
      return;
    }
    var param = new Dictionary<string, object>();
    param.Add("viewType", ModalChampionshipTournamentHistory.HistoryViewType.DETAIL);
    param.Add("typeCnt", TargetSchedule.TypeCnt);
    param.Add("getType", ChampionshipHistoryInfo.HISTORY_TYPE.DETAIL);
    param.Add("segmentId", TargetSchedule.SegmentId);
    UIManager.ShowModal("ModalChampionshipTournamentHistory", param);
  }

  /// <summary>
  /// 予約ボタンタップ
  /// </summary>
  public void OnTapReserve()
  {
    // Without the championship push flag no request is made; the user is asked instead, and a
    // response containing "Response" opens the push options popup.
    if( !ClientDataMgr.CheckClientFlag(ClientDataMgr.DATA_ID.PUSH_CHAMPIONSHIP) )
    {
      var paramPush = new Dictionary<string, object>();
      paramPush.Add("Title", UIManager.LocalizeTitleKey("SCHEDULE_PUSH_CONFIRMATION"));
      paramPush.Add("Message", UIManager.LocalizeKey("SCHEDULE_PUSH_CONFIRMATION"));
      paramPush.Add("Layout", ModalMessage.Layout.TWO_BUTTON);
      
      UIManager.ShowModal("ModalMessage", paramPush, (param_push) => {
          if( param_push.ContainsKey("Response") )
          {
            UIManager.ShowModal("PopupOptionsPush", null);
          }
          return;
      });

      return;
    }

    //これ以降、プッシュ通知ON

    int reserveNumResult = masterDataManager.Instance.awsPushRegistArenaLimit;   //アリーナの予約件数
    int reserveNum = masterDataManager.Instance.worldQuestData.EventScheulePushRegistPvPNum; //世界戦の予約件数

    // Reserving needs room under the limit: with a limit of 5, a count of 5 already shows the
    // limit error.
    if (reserveNum >= reserveNumResult)
    {
      var param = new Dictionary<string, object> ();
      param.Add ("Title", UIManager.LocalizeTitleKey ("CHAMPIONSHIP_PUSH_LIMIT_ERROR"));
      param.Add ("Message", UIManager.LocalizeKey ("CHAMPIONSHIP_PUSH_LIMIT_ERROR"));
      UIManager.ShowModal ("ModalMessage", param);
      return;
    }

    CallReserveAPI(0);
  }

  /// <summary>
  /// 予約済みボタンタップ
  /// </summary>
  public void OnTapReserved()
  {
    int reserveNumResult = masterDataManager.Instance.awsPushRegistArenaLimit;   //アリーナの予約件数
    int reserveNum =  masterDataManager.Instance.worldQuestData.EventScheulePushRegistPvPNum; //世界戦の予約件数
    if (reserveNum > reserveNumResult)
    {
      reserveNum = reserveNumResult;
    }

    var param = new Dictionary<string, object> ();
    string round = UIUtil.Format (UIManager.LocalizeKey ("CHAMPIONSHIP_GAME_NUMBER"), Index);
    param.Add ("Title", UIManager.LocalizeTitleKey ("PUSH_RELESE_CONFRMATION"));
    param.Add ("Message", UIUtil.Format (UIManager.LocalizeKey ("PUSH_RELESE_CONFRMATION"), round, reserveNum, reserveNumResult));
    param.Add ("Layout", ModalMessage.Layout.TWO_BUTTON);

    UIManager.ShowModal ("ModalMessage", param, (_param) => {
      // Only a "success" response cancels the reservation, passing 1 as the cancel flag.
      string response = (string)_param ["Response"];
      if ( response.Equals ("success") )
      {
        CallReserveAPI(1);
      }
      return;
    });
  }

  /// <summary>
  /// 参加ボタンタップ
  /// </summary>
  public void OnTapEntry()
  {
    //コールバックで参加ボタン処理
    var callback = UIUtil.GetData<Action>(m_data, "Entry");
    if (callback == null)
    {
      return;
    }
    callback();
  }
}
