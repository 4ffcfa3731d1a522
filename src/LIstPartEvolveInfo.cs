/*
 * Drives one entry of the evolve-material info popup, which is either a stage where the material
 * drops or a trade that offers it. Initialize resets the buttons and time labels, then runs a
 * setup for a UserStageData and for a MaterialDropInfoItem if either is in the data. Each setup
 * chooses labels, icons and an m_btnType. OnPush later branches on m_btnType to open the schedule
 * URL, show the reservation modal, open the trade popup or jump to the stage. The modal's reserve
 * callbacks clear the parent popup's isLock and switch between the reserve and reserved buttons.
 */
using System.Collections.Generic;
using UnityEngine;
using System;

public class LIstPartEvolveInfo : UICommonWidget
{
    [SerializeField]
    private UILabel m_stageName;
    [SerializeField]
    private UILabel m_difficultyName;
    [SerializeField]
    private UILabel m_buttonName;
    [SerializeField]
    private UILabel m_ExchangeLabel;
    [SerializeField]
    private UILabel m_ExchangeNumLabel;
    [SerializeField]
    private UISprite m_bossAttrbute;
    [SerializeField]
    private UISprite m_bossSubAttrbute;
    [SerializeField]
    private GameObject m_eventIconObject;
    [SerializeField]
    private GameObject m_questIconObject;
    [SerializeField]
    private GameObject m_ExchangeIconObj;
    [SerializeField]
    private GameObject m_ExchangeNeedObj;
    [SerializeField]
    private UISprite m_questAttribute;
    [SerializeField]
    private UITexture m_monsterIcon;
    [SerializeField]
    private UITexture m_ItemTexture;
    [SerializeField]
    private UITexture m_ExchangeItemTex;
    [SerializeField]
    private GameObject m_challengeBtn;
    [SerializeField]
    private GameObject m_reserveBtn;
    [SerializeField]
    private GameObject m_reservedBtn;
    [SerializeField]
    private GameObject m_timeObject;
    [SerializeField]
    private UILabel m_time;
    [SerializeField]
    private UILabel m_timeAt;
    [SerializeField]
    private UILabel m_timeSchedule;
    
    /// <summary>
    /// Master record for the stage named by UserStageData. It stays null when only a trade entry is
    /// set up; the stage-jump path in OnPush reads its WorldStageID.
    /// </summary>
    private WorldStageMasterData m_stageMasterData;

    /// <summary>
    /// Starts as kQuest, the first enum member, until a setup picks another value. OnPush treats
    /// kQuest and kOpen alike and jumps to the stage.
    /// </summary>
    private BtnType m_btnType;

    /// <summary>
    /// kQuest and kOpen jump to the stage, kSchedule opens the schedule URL on Type 2 stages,
    /// kReserve and kReserved show the reservation modal, and kExchange opens the trade popup.
    /// </summary>
    public enum BtnType{
        kQuest,
        kOpen,
        kReserved,
        kReserve,
        kSchedule,
        kExchange,
    }

    /// <summary>
    /// Schedule entry chosen for this stage during setup; it is passed to the reservation modal
    /// when present.
    /// </summary>
    private WorldEventInfo m_worldEventInfo;
    /// <summary>
    /// Set to true only inside the schedule search, when the chosen entry's PushId is already
    /// registered with APIAgent.
    /// </summary>
    private bool isLocalPush;

    /// <summary>
    /// Owning popup, taken from data["ParentPopup"]. Its isLock blocks OnPush, and the reserve
    /// callbacks clear it.
    /// </summary>
    private PopupEvolveInfoDetail m_parentPopup;

    /// <summary>
    /// Trade type and item ID from trade-type drop info; they are set only by
    /// SetUpByMaterialDropInfo.
    /// </summary>
    ExchangeData.EXCHANGE_TYPE m_ExchangeType;
    int m_exchangeItemID;

    /// <summary>
    /// Acts according to m_btnType and ignores presses while the parent popup's isLock is set.
    /// </summary>
    public void OnPush()
    {
        if (m_parentPopup.isLock)
            return;

        // kSchedule opens the URL only for Type 2 stages; a kSchedule button on any other stage
        // falls through to the stage jump at the end.
        if (m_stageMasterData != null && m_stageMasterData.Type == 2 && m_btnType == BtnType.kSchedule)
        {
            string url = UIManager.LocalizeKey("URL_WIKI_SCHEDULE", "http://www.game.example");
            Application.OpenURL(url);
        }
        else if (m_btnType == BtnType.kReserved)
        {
            //子供「もう予約しちゃったモン」
            Dictionary<string, object> param = new Dictionary<string, object>();
            // Both reservation paths pass the schedule entry and the stage data when they are
            // known. kReserved passes cancelAction bound to ReservedSuccess, with isReserveNow
            // true.
            if (m_worldEventInfo != null)
            {
                param.Add("reserveEventInfo", m_worldEventInfo);
            }
            if (m_stageMasterData != null)
            {
                param.Add("stageData", m_stageMasterData);
                param.Add("monsterId", m_stageMasterData.bossMonsterID);
            }
            param.Add("cancelAction", new Action(ReservedSuccess));
            param.Add("isReserveNow", true);

            UIManager.ShowModal("ModalChallengeSelect", param);
        }
        else if (m_btnType == BtnType.kReserve)
        {
            // 予約処理
            Dictionary<string, object> param = new Dictionary<string, object>();
            if (m_worldEventInfo != null)
            {
                param.Add("reserveEventInfo", m_worldEventInfo);
            }
            if (m_stageMasterData != null)
            {
                param.Add("stageData", m_stageMasterData);
                param.Add("monsterId", m_stageMasterData.bossMonsterID);
            }
            // kReserve passes reserveAction bound to ReserveSuccess instead, with isReserveNow
            // false.
            param.Add("reserveAction", new Action(ReserveSuccess));
            param.Add("isReserveNow", false);

            UIManager.ShowModal("ModalChallengeSelect", param);
        }
        else if (m_btnType == BtnType.kExchange)
        {
            Dictionary<string, object> param = new Dictionary<string, object>();
            param.Add( "Type", (int)m_ExchangeType);
            param.Add("ExchangeId", (int)m_ExchangeType);
            // materialId is read from m_data and defaults to -1 when absent; the popup's close
            // callback refreshes the parent's evolve-info list.
            param.Add("autoAssetVal", UIUtil.GetData<int>(m_data, "materialId", -1));

            UIManager.ShowModal("PopupTrade", param, x => {
                m_parentPopup.UpdateEvolveInfoList();
            }, false);
        }
        else
            JumpToLevel(m_stageMasterData.WorldStageID);
    }

    public override void Initialize(Dictionary<string, object> data, Action<Dictionary<string, object>> cb)
    {
        base.Initialize(data, cb);

        // Every button and time label is reset to a baseline in which only the reserve button is
        // on, so each setup only has to switch on what it shows.
        m_challengeBtn.SetActive(false);
        m_reserveBtn.SetActive(true);
        m_reservedBtn.SetActive(false);
        m_timeObject.SetActive(false);
        m_time.gameObject.SetActive(false);
        m_timeAt.gameObject.SetActive(false);
        m_timeSchedule.gameObject.SetActive(false);

        UIUtil.SetActive(m_ExchangeIconObj, false);
        UIUtil.SetActive(m_ExchangeNeedObj, false);

        // Direct indexer and cast: data has to contain a ParentPopup of type
        // PopupEvolveInfoDetail, or this throws.
        m_parentPopup = (PopupEvolveInfoDetail)data["ParentPopup"];

        // Both setups can run. When both inputs are present the trade setup runs last, so its
        // labels and kExchange replace the stage's.
        UserStageData _userStagedata = UIUtil.GetData<UserStageData>(data, "UserStageData", null);
        if (_userStagedata != null)
            SetUpByUserStageData(_userStagedata);

        MaterialDropInfoItem dropInfo = UIUtil.GetData<MaterialDropInfoItem>(data, "MatDropInfo", null);
        if (dropInfo != null)
            SetUpByMaterialDropInfo(dropInfo);
    }

    private void SetUpByUserStageData(UserStageData userStageData)
    {
        // The result is used without a null check, so the StageId needs a world-stage master
        // record.
        m_stageMasterData = masterDataManager.Instance.getWorldStageMasterData(userStageData.StageId);

        //イベント進化素材の場合
        if (m_stageMasterData.Type == 2)
        {
            m_eventIconObject.SetActive(true);
            m_questIconObject.SetActive(false);

            // The difficulty is zero-padded to two digits for the key, so 3 gives
            // LOBI_META_DIFF_03; a difficulty of 0 or less leaves the label unchanged.
            if (m_stageMasterData.difficulty > 0)
            {
                m_difficultyName.text = UIManager.LocalizeKey(string.Format("LOBI_META_DIFF_{0}", m_stageMasterData.difficulty.ToString("D2")));
            }
                
            m_stageName.text = userStageData.StageName;

            MonsterManager.SetMonsterIconTexture(m_stageMasterData.bossMonsterID, m_monsterIcon);
            // The boss's master data supplies both the main and the sub attribute sprite.
            monsterMasterData _monsterdata = masterDataManager.Instance.getMonsterMasterData(m_stageMasterData.bossMonsterID);
            MonsterManager.SetAttributeSprite(_monsterdata.Attribute, m_bossAttrbute, _monsterdata.AttributeSub, m_bossSubAttrbute);
        }
        //クエスト進化素材の場合
        else
        {
            m_eventIconObject.SetActive(false);
            m_questIconObject.SetActive(true);

            // The area name goes in front of the stage name; it is empty when the area table has
            // no entry.
            string areaName = string.Empty;
            WorldAreaTable.WorldAreaData _dbdata = MasterDataAssets.GetWorldArea(m_stageMasterData.WorldAreaID);
            if (_dbdata != null)
                areaName = _dbdata.Name;

            m_stageName.text = areaName + userStageData.StageName;

            // Attribute 0 uses the sprite MonsterAttribute_6; any other value N uses
            // MonsterAttribute_N, so 2 gives MonsterAttribute_2.
            if (m_stageMasterData.Attribute == 0)
            {
                m_questAttribute.spriteName = "MonsterAttribute_6";
            }
            else
            {
                m_questAttribute.spriteName = string.Format("MonsterAttribute_{0}", m_stageMasterData.Attribute);
            }              
        }

        // 進化素材ボタン
        m_buttonName.text = UIManager.LocalizeKey("EVOLVE_INFO_BUTTON_QUEST");

        // awsPushFlg chooses between two setups. Each is a lambda run at once, so its return
        // statements end only that setup. Non-event stages get nothing more on either path and
        // keep kQuest with the quest button text.
        if (masterDataManager.Instance.awsPushFlg)
        {
            var ActionEvo = new Action(() => {
                // イベントの場合はボタン名表示を切り替える
                if (m_stageMasterData.Type == 2)
                {
                    // Event stages only: the difficulty text is cleared and the time area is
                    // shown.
                    m_difficultyName.text = string.Empty;

                    m_timeObject.SetActive(true);

                    m_buttonName.text = UIManager.LocalizeKey("CHASE_THE_MATERIAL");//素材を探す
                    // First check: if any difficulty of a listed world-map event uses this stage,
                    // it is open. The challenge button, the remaining time and kOpen are shown,
                    // and the setup stops there.
                    Dictionary<int, WorldEventInfo> worldEventInfo = masterDataManager.Instance.worldQuestData.GetWorldEventInfoByMapType(WorldMap.MapType.WORLD);

                    if (worldEventInfo != null)
                    {
                        foreach (KeyValuePair<int, WorldEventInfo> eventInfo in worldEventInfo)
                        {
                            Dictionary<int, WorldEventDifficultyInfo> difficultyInfo = eventInfo.Value.GetDifficultyInfo();

                            foreach (KeyValuePair<int, WorldEventDifficultyInfo> info in difficultyInfo)
                            {
                                if (m_stageMasterData.WorldStageID == info.Value.WorldStageId)
                                {
                                    m_btnType = BtnType.kOpen;
                                    m_challengeBtn.SetActive(true);
                                    m_reserveBtn.SetActive(false);
                                    m_reservedBtn.SetActive(false);

                                    m_time.gameObject.SetActive(true);
                                    m_timeAt.gameObject.SetActive(true);
                                    SetUpTime(eventInfo.Value);

                                    return;
                                }
                            }
                        }
                    }

                    // With schedule pushes off, an event stage that is not open gets no action
                    // button at all, and m_btnType keeps its previous value.
                    if (!masterDataManager.Instance.eventSchedulePushFlg)
                    {
                        m_challengeBtn.SetActive(false);
                        m_reserveBtn.SetActive(false);
                        m_reservedBtn.SetActive(false);
                        return;
                    }        

                    Dictionary<int, WorldEventInfo> worldEventScheduleInfo = masterDataManager.Instance.worldQuestData.worldEventScheduleInfo;

                    // _diffcnt stays 0, so each schedule entry on this stage is assigned in turn.
                    // The loop stops at the first entry that is locally registered or has
                    // PushRecivedFlg set; otherwise the last match remains. Example: with matches
                    // A, B (received) and C, B is chosen; with none flagged, C is chosen.
                    int _diffcnt = 0;
                    m_worldEventInfo = null;
                    isLocalPush = false;

                    foreach(KeyValuePair<int,WorldEventInfo> _Info in worldEventScheduleInfo)
                    {
                        if (m_stageMasterData.WorldStageID != _Info.Value.WorldStageId)
                            continue;

                        if (_diffcnt == 0)
                        {
                            m_worldEventInfo = _Info.Value;
                        }

                        if (APIAgent.Instance.IsSetByPushId(_Info.Value.PushId))
                        {
                            m_worldEventInfo = _Info.Value;
                            isLocalPush = true;
                            break;
                        }
                         
                        if (_Info.Value.PushRecivedFlg)
                        {
                            m_worldEventInfo = _Info.Value;
                            break;
                        }
                    }

                    // A locally registered or already received entry shows its open time with the
                    // reserved button (kReserved). An unflagged entry shows its open time with the
                    // reserve button (kReserve).
                    if (isLocalPush)
                    {
                        m_timeSchedule.gameObject.SetActive(true);
                        m_timeSchedule.text = ConvertTimeStampToYearMonth(m_worldEventInfo.OpenTime.ToString());
                        m_reserveBtn.SetActive(false);
                        m_reservedBtn.SetActive(true);
                        m_btnType = BtnType.kReserved;
                    }
                    else if (m_worldEventInfo != null)
                    {
                        if (m_worldEventInfo.PushRecivedFlg)
                        {
                            m_timeSchedule.gameObject.SetActive(true);
                            m_timeSchedule.text = ConvertTimeStampToYearMonth(m_worldEventInfo.OpenTime.ToString());
                            m_reserveBtn.SetActive(false);
                            m_reservedBtn.SetActive(true);
                            m_btnType = BtnType.kReserved;
                        }
                        //子供「スケジュール予約」
                        else
                        {
                            m_timeSchedule.gameObject.SetActive(true);
                            m_timeSchedule.text = ConvertTimeStampToYearMonth(m_worldEventInfo.OpenTime.ToString());
                            m_reserveBtn.SetActive(true);
                            m_reservedBtn.SetActive(false);
                            m_btnType = BtnType.kReserve;
                        }
                    }
                    //子供「スケジュールも何もないモン」
                    else
                    {
                        //スケジュール中
                        List<EventScheulePushInfo> eventScheulePushInfo = masterDataManager.Instance.worldQuestData.worldEventSchedulePushInfo;

                        // With no schedule entry, a stage listed in worldEventSchedulePushInfo
                        // (its stageId parsed with int.Parse) counts as reserved, with an
                        // undecided date.
                        foreach (EventScheulePushInfo info in eventScheulePushInfo)
                        {
                            if (m_stageMasterData.WorldStageID == int.Parse(info.stageId))
                            {
                                //イベントスケジュールの進化素材
                                m_timeSchedule.gameObject.SetActive(true);
                                m_timeSchedule.text = UIManager.LocalizeKey("EVENT_UNDECIDED");
                                m_reserveBtn.SetActive(false);
                                m_reservedBtn.SetActive(true);
                                m_btnType = BtnType.kReserved;
                                return;
                            }
                        }

                        // Otherwise, a stage in the fixed exception list shows the exception text
                        // and no buttons; any other stage offers reserve with an undecided date.
                        if (IsExceptionStage(m_stageMasterData.WorldStageID))
                        {
                            //表示しない
                            m_difficultyName.text = UIManager.LocalizeKey("EVO_EXCEPTION_TEXT");
                            m_timeObject.SetActive(false);
                            m_challengeBtn.SetActive(false);
                            m_reserveBtn.SetActive(false);
                            m_reservedBtn.SetActive(false);
                        }
                        else
                        {
                            m_timeSchedule.gameObject.SetActive(true);
                            m_timeSchedule.text = UIManager.LocalizeKey("EVENT_UNDECIDED");
                            m_reserveBtn.SetActive(true);
                            m_reservedBtn.SetActive(false);
                            m_btnType = BtnType.kReserve;
                        }
                    }
                }
            }
            );

            ActionEvo();
        }
        else
        {
            //イベント終了後は未来予約や現在予約はOFFにしておく
            var ActionEvo = new Action(() => {
                // イベントの場合はボタン名表示を切り替える
                if (m_stageMasterData.Type == 2)
                {
                    // With the flag off, event stages start as kSchedule with the not-open text.
                    // They switch to kOpen and the quest text if a listed world-map event uses the
                    // stage.
                    m_buttonName.text = UIManager.LocalizeKey("NOT_OPEN_EVENT_NOW");
                    m_btnType = BtnType.kSchedule;

                    Dictionary<int, WorldEventInfo> worldEventInfo = masterDataManager.Instance.worldQuestData.GetWorldEventInfoByMapType(WorldMap.MapType.WORLD);

                    if (worldEventInfo != null)
                    {
                        foreach (KeyValuePair<int, WorldEventInfo> eventInfo in worldEventInfo)
                        {
                            Dictionary<int, WorldEventDifficultyInfo> difficultyInfo = eventInfo.Value.GetDifficultyInfo();

                            foreach (KeyValuePair<int, WorldEventDifficultyInfo> info in difficultyInfo)
                            {
                                if (m_stageMasterData.WorldStageID == info.Value.WorldStageId)
                                {
                                    m_btnType = BtnType.kOpen;
                                    m_buttonName.text = UIManager.LocalizeKey("EVOLVE_INFO_BUTTON_QUEST");
                                    return;
                                }
                            }
                        }
                    }
                }
            }
            );

            ActionEvo();
        }
    }

    private void SetUpByMaterialDropInfo(MaterialDropInfoItem _dropInfo)
    {
        // Only IN_TRADE drop info changes the widget; any other source returns and leaves the
        // stage setup as it was.
        if (_dropInfo == null)
            return;
        if (_dropInfo.WhereCanGet != MaterialDropInfo.EWhereCanGet.IN_TRADE)
            return;

        UIUtil.SetActive(m_ExchangeIconObj, true);
        UIUtil.SetActive(m_ExchangeNeedObj, true);

        // PlaceValue is read as the exchange type and ExValue as the item ID, which sets both item
        // textures.
        m_ExchangeType = (ExchangeData.EXCHANGE_TYPE)_dropInfo.PlaceValue;
        m_exchangeItemID = _dropInfo.ExValue;
        AssetManager.SetItemTexture(m_exchangeItemID, m_ItemTexture);
        AssetManager.SetItemTexture(m_exchangeItemID, m_ExchangeItemTex);
        
        m_buttonName.text = UIManager.LocalizeKey("GO_TO_TRADE");
        m_ExchangeLabel.text = UIManager.LocalizeKey("PVP_TRADE_TITLE");
        m_stageName.text =  _dropInfo.Name;

        m_ExchangeNumLabel.text =  _dropInfo.NeedNum.ToString();

        m_btnType = BtnType.kExchange;
    }


    /// <summary>
    /// 開催期間(残り時間)
    /// </summary>
    private void SetUpTime(WorldEventInfo _worldEventInfo)
    {
        //無期限クエストであれば、∞を表示する
        if (_worldEventInfo.OneTimeFlag)
        {
            // OneTimeFlag shows the infinity text without computing a remaining time.
            m_time.text = UIManager.LocalizeKey("INFINITY_SYMBOL", "∞");
        }
        else
        {
            //期限付きクエスト
            int closeTime = -1;
            try
            {
                // Remaining seconds are CloseTime, parsed as a long, minus UIUtil.UtcNowTime, then
                // cast to int. For example, a close time of 1000 with now at 400 gives 600. A
                // parse failure is logged and leaves -1.
                closeTime = (int)(long.Parse(_worldEventInfo.CloseTime) - UIUtil.UtcNowTime);
            }
            catch (Exception e)
            {
                UnityEngine.Debug.LogError("long.parse error:" + e.Message);
            }
            // A negative value, from a parse failure or a close time already past, falls back to
            // RemainingSecond.
            closeTime = closeTime < 0 ? _worldEventInfo.RemainingSecond : closeTime;

            if (WorldEventInfo.IsInfinityPeriod(closeTime))
                m_time.text = UIManager.LocalizeKey("INFINITY_SYMBOL", "∞");
            else
                m_time.text = GetTimeString(closeTime);
        }
    }

    /// <summary>
    /// 日時かを指定秒数から返す
    /// </summary>
    public static string GetTimeString(int time)
    {
        // 日
        string ret = string.Empty;
        // Whole hours come from integer division. More than 24 hours shows days: 90000 s is 25 h,
        // which gives 1 day. Exactly 86400 s is 24 h and shows as 24 hours.
        int hour = time / 60 / 60;
        if (hour > 24)
        {
            int day = hour / 24;
            ret = day + UIManager.LocalizeKey("ORDEAL_TIME1", "日");
        }
        // 時分秒
        else if (hour <= 0)
        {
            // Under one hour shows minutes, so 150 s gives 2. Under one minute shows the raw
            // seconds, so 45 s gives 45; zero or negative input also prints the seconds as given.
            int minute = time / 60;
            ret = minute + UIManager.LocalizeKey("ORDEAL_TIME2", "分");
            if (minute <= 0)
            {
                ret = time + UIManager.LocalizeKey("ORDEAL_TIME4", "秒");
            }
        }
        // 時
        else
        {
            // From 1 to 24 hours shows hours, so 7200 s gives 2.
            ret = hour + UIManager.LocalizeKey("ORDEAL_TIME3", "時間");
        }
        return ret;
    }

    private string ConvertTimeStampToYearMonth(string TimeStamp)
    {
        // long.Parse throws on non-numeric text. The converted local date is formatted as
        // yyyy/MM/dd HH:mm.
        DateTime localDated = GlobalTime.GetLocalDateFromUnixTimestamp(long.Parse(TimeStamp));
        return localDated.ToString("yyyy/MM/dd HH:mm");
    }

    /// <summary>
    /// 例外ステージ
    /// </summary>
    private bool IsExceptionStage(int _stageId)
    {
        // A fixed list of six stage IDs that get the exception text instead of a reserve option.
        int[] nStageId = new int[] { 254, 255, 256, 257, 258, 122 };
        
        foreach (int num in nStageId)
        {
            if (_stageId == num)
            {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// 予約・予約キャンセル成功時
    /// </summary>
    private void ReservedSuccess()
    {
        // Passed to the modal as cancelAction: it unlocks the parent and returns the buttons to
        // the unreserved kReserve state.
        m_parentPopup.isLock = false;
        m_reserveBtn.SetActive(true);
        m_reservedBtn.SetActive(false);
        m_btnType = BtnType.kReserve;
    }

    /// <summary>
    /// 予約成功時
    /// </summary>
    private void ReserveSuccess()
    {
        // Passed to the modal as reserveAction: it unlocks the parent, then checks the first push
        // result.
        m_parentPopup.isLock = false;
        SetupReserveData();
    }
    private void SetupReserveData(int _index = 0)
    {
        // Reads worldEventSchedulePushResult at _index, 0 by default. An index past the end only
        // unlocks and returns. Only a result with successFlg set switches to the reserved button
        // and kReserved; otherwise nothing changes.
        List<EventSchedulePushResult> eventSchedulePushResult = masterDataManager.Instance.worldQuestData.worldEventSchedulePushResult;

        EventSchedulePushResult respons = new EventSchedulePushResult();

        if (_index < eventSchedulePushResult.Count)
            respons = eventSchedulePushResult[_index];
        else
        {
            m_parentPopup.isLock = false;
            return;
        }

        if (respons.successFlg)
        {
            if (m_reserveBtn != null)
            {
                if (m_reservedBtn != null)
                {
                    m_reserveBtn.SetActive(false);
                    m_reservedBtn.SetActive(true);

                    m_btnType = BtnType.kReserved;
                }
            }
        }
    }

    /// <summary>
    /// 予約失敗時
    /// </summary>
    private void ReserveError()
    {
        m_parentPopup.isLock = false;
    }

    private void JumpToLevel(int _stageId)
    {
        WorldMap _currentWorldMap = null;

        // The jump happens in place only when the stage belongs to the current world and a current
        // map is found; all modals are then hidden.
        if (WorldMapManager.GetWorldId(_stageId) == WorldMapManager.GetCurrentWorldId())
        {
            _currentWorldMap = WorldMapManager.GetNowWorldMap();
        }

        //指定のステージ番号のタイルにとぶ
        if (_currentWorldMap != null)
        {
            if (_currentWorldMap != null)
            {
                _currentWorldMap.JumpToLevel(_stageId);
            }
            //全てのモーダルを破棄
            UIManager.HideAllModals();
        }
        else
        {
            // Otherwise the screen changes to the world map. For a positive stage ID, the jump
            // target and hint flag are passed, and materialId is stored in popupNoEntryEtcParam,
            // which is created if it is null.
            Dictionary<string, object> param = new Dictionary<string, object>();
            if (_stageId > 0)
            {
                param.Add("JumpToLevel", _stageId);
                param.Add("IsHintJump", true);

                Dictionary<string, object>  nodat = masterDataManager.Instance.worldQuestData.popupNoEntryEtcParam;
                if (nodat == null)
                    nodat = new Dictionary<string, object>();

                // materialId is cast straight from m_data, with no -1 default as in the trade
                // branch.
                nodat["materialId"] = (int)m_data["materialId"];

                masterDataManager.Instance.worldQuestData.popupNoEntryEtcParam = nodat;
            }

            UIManager.ChangeScreen("ScreenWorldMap", param);
        }

    }
}
