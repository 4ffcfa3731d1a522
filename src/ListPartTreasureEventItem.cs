/*
 * Fills one row of an event list popup in one of three modes, chosen in Initialize from the row
 * data: a guild war entry, a running treasure event, or a scheduled treasure event. Initialize
 * hides all three action buttons before any mode runs, and each mode then fills the labels and
 * banner from its own info object. Only the scheduled mode offers push reminder buttons. A
 * reminder is reserved or cancelled either on the server, through APIAgent.Access with callbacks
 * named by string, or as a local notification, depending on masterDataManager.awsPushFlg.
 * Parent.IsLock is shared with the owning popup to stop overlapping server requests.
 */
using UnityEngine;
using UI;
using System.Collections;
using System.Collections.Generic;
using System;

public class ListPartTreasureEventItem : ListPartEventBase
{
    [SerializeField]
    UILabel Time;
    [SerializeField]
    UILabel RankLabel;
    [SerializeField]
    UILabel ScoreTitle;
    [SerializeField]
    UILabel ScoreLabel;
    [SerializeField]
    UILabel Description;
    [SerializeField]
    UITexture BannerTexture;
    [SerializeField]
    GameObject BatchObj;
    [SerializeField]
    GameObject ChallengeButton;
    [SerializeField]
    GameObject ReserveButton;
    [SerializeField]
    GameObject AlReservedButton;

    [SerializeField]
    UILabel m_timeLeft;

    /// <summary>
    /// Holds the running or scheduled treasure info taken from the row data; the guild war path
    /// never sets it.
    /// </summary>
    TreasureEventInfo Info;
    /// <summary>
    /// Counts the banner checks made by RetryImageDrow; it is reset in Initialize so a reused row
    /// gets a fresh budget of checks.
    /// </summary>
    int m_RetryCount = 0;
    /// <summary>
    /// Owning popup whose IsLock flag makes the tap handlers return early while a server
    /// reservation is pending.
    /// </summary>
    public PopupEventList Parent;

    /// <summary>
    /// Invoked after a server reservation or cancellation succeeds; the owner sets it through the
    /// write-only property below.
    /// </summary>
    System.Action setTabSucheduleAction;
    public System.Action SetTabSucheduleAction
    {
        set { setTabSucheduleAction = value; }
    }

    /// <summary>
    /// Looked up through GetData on every read rather than cached; a non-null value makes
    /// Initialize, OpenWebView and OpenRankList take their guild war branches.
    /// </summary>
    GuildWarEventInfo GvGInfo {
        get { return GetData<GuildWarEventInfo>("GuildWarEventInfo", null);}
    }
    /// <summary>
    /// Dispatch order matters: guild war data wins over both treasure keys, and the running event
    /// key wins over the schedule key. If none of them is present, only the buttons are hidden.
    /// </summary>
    public override void Initialize(Dictionary<string, object> data, Action<Dictionary<string, object>> cb)
    {
        base.Initialize(data, cb);
        EventType = EVENT_TYPE_FOR_EVENTLIST.TREASURE_EVENT;

        m_RetryCount = 0;

        // All action buttons start hidden so each mode turns on only what it uses; the schedule
        // mode never shows ChallengeButton.
        ChallengeButton.SetActive(false);
        ReserveButton.SetActive(false);
        AlReservedButton.SetActive(false);

        if (GvGInfo != null)
        {
            InitGvGEventListPart();
        }
        else if (data.ContainsKey("TreasureEventInfo"))
        {
            Info = (TreasureEventInfo)data["TreasureEventInfo"];
            InitTreasureEventListPart();
        }
        else if (data.ContainsKey("TreasureScheduleEventInfo"))
        {
            Info = (TreasureEventInfo)data["TreasureScheduleEventInfo"];
            InitTreasureScheduleEventListPart();
        }
    }

    /// <summary>
    /// Guild war mode: a rank above zero uses RANKING_UNIT with the rank, otherwise
    /// RANKING_OUT_OF_RANGE. No remaining time is shown, and the banner loads only when a file path
    /// is set.
    /// </summary>
    void InitGvGEventListPart()
    {
        UIUtil.SetActive(ChallengeButton, true);

        UIUtil.SetText(Time, GvGInfo.BannerTitle);
        UIUtil.SetLocalizeMessage(RankLabel, GvGInfo.TotalRank > 0 ? "RANKING_UNIT" : "RANKING_OUT_OF_RANGE", GvGInfo.TotalRank);
        UIUtil.SetLocalizeMessage(ScoreTitle, "TOTAL_POINT");
        UIUtil.SetText(ScoreLabel, GvGInfo.TotalPoint);
        UIUtil.SetText(Description, GvGInfo.BannerText);

        m_timeLeft.transform.parent.gameObject.SetActive(false);

        if (BannerTexture != null && GvGInfo.EventBanner != null && !string.IsNullOrEmpty(GvGInfo.EventBanner.filePath)) {
            BannerTexture.mainTexture = AssetManager.LoadTexture (GvGInfo.EventBanner.filePath, 1, 1, TextureFormat.RGBA4444, false, false);
        }
    }

    /// <summary>
    /// Running treasure event: the period line is the start and end dates joined by " ~ ", and a
    /// rank of 0 means out of range, while rank 12 formats the RANKING_UNIT text with 12.
    /// </summary>
    void InitTreasureEventListPart()
    {
        ChallengeButton.SetActive(true);

        string TimeStart = ConvertTimeStampToYearMonth(Info.eventStartTime);
        string TimeEnd = ConvertTimeStampToYearMonth(Info.eventEndTime);
        Time.text = TimeStart + " ~ " + TimeEnd;
        string Key = string.Empty;
        if (Info.rank == 0)
        {
            Key = UIManager.LocalizeKey("RANKING_OUT_OF_RANGE");
        }
        else
        {
            Key = UIManager.LocalizeKey("RANKING_UNIT");
        }
        RankLabel.text = string.Format(Key, Info.rank);

        string totalpoint = UIManager.LocalizeKey("RANKING_DISP_TREASURE");
        // Fishing events show the best catch formatted with the event's UnitFormat; other events
        // show a collected count.
        if (Info.IsFishing)
        {
            UIUtil.SetLocalizeMessage(ScoreTitle, "FISHING_MAX");
            UIUtil.SetText(ScoreLabel, string.Format(Info.UnitFormat, Info.totalScore));
        }
        else
        {
            UIUtil.SetLocalizeMessage(ScoreTitle, "COLLECTION_NUMBER");
            UIUtil.SetLocalizeMessage(ScoreLabel, "RANKING_DISP_TREASURE", Info.totalScore);
        }

        Description.text = UIUtil.ReplaceLine(Info.description);
        Info.SetMainBannerTexture(BannerTexture);
        m_timeLeft.transform.parent.gameObject.SetActive(true);
        // The remaining seconds are converted to the short form before being placed into the
        // PVP_TIME_LEFT_TO_CLOSE text.
        m_timeLeft.text = UIUtil.Format(UIManager.LocalizeKey("PVP_TIME_LEFT_TO_CLOSE"), UIUtil.ConvertRemainingSecToStringShort(Info.RemainingTime));
    }

    /// <summary>
    /// Scheduled treasure event: the date and rank lines match the running event, but there is no
    /// challenge button and no remaining time, and SetPushButton sets the reminder buttons.
    /// </summary>
    void InitTreasureScheduleEventListPart()
    {
        string TimeStart = ConvertTimeStampToYearMonth(Info.eventStartTime);
        string TimeEnd = ConvertTimeStampToYearMonth(Info.eventEndTime);
        Time.text = TimeStart + " ~ " + TimeEnd;
        string Key = string.Empty;
        if (Info.rank == 0)
        {
            Key = UIManager.LocalizeKey("RANKING_OUT_OF_RANGE");
        }
        else
        {
            Key = UIManager.LocalizeKey("RANKING_UNIT");
        }
        RankLabel.text = string.Format(Key, Info.rank);
        string totalpoint = UIManager.LocalizeKey("RANKING_DISP_TREASURE");
        ScoreLabel.text = string.Format(totalpoint, Info.totalScore);
        Description.text = UIUtil.ReplaceLine(Info.description);
        m_timeLeft.transform.parent.gameObject.SetActive(false);
        // When the banner texture is not there yet, the coroutine polls for it instead of setting
        // it now.
        if (!Info.IsBannerTextureExists())
        {
            StartCoroutine(RetryImageDrow());
        }
        else
        {
            Info.SetMainBannerTexture(BannerTexture);
        }
        BatchObj.SetActive(false);
        SetPushButton();
    }

    /// <summary>
    /// Polls for the banner every 0.5 seconds by starting a new copy of itself. With m_RetryCount
    /// starting at 0, the tenth run raises it to 10 and stops, so there are at most ten checks over
    /// about five seconds. BannerTexture is checked before use in case the field is unset.
    /// </summary>
    IEnumerator RetryImageDrow()
    {
        if (Info == null)
        {
            yield break;
        }

        yield return (new WaitForSeconds(0.5f));
        ++m_RetryCount;
        if (Info.IsBannerTextureExists())
        {
            if (BannerTexture != null)
            {
                Info.SetMainBannerTexture(BannerTexture);
            }
        }
        else if (m_RetryCount < 10)
        {
            StartCoroutine(RetryImageDrow());
        }
    }

    /// <summary>
    /// Shows exactly one of the two reminder buttons: true shows the already reserved button, false
    /// the reserve button.
    /// </summary>
    void SetPushButton(bool _reserved)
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
    /// With schedule pushes switched off, both reminder buttons are hidden. A local notification
    /// already registered for PushId counts as reserved; otherwise the server-side PushRecivedFlg
    /// decides.
    /// </summary>
    void SetPushButton()
    {
        if (!masterDataManager.Instance.eventSchedulePushFlg)
        {
            ReserveButton.SetActive(false);
            AlReservedButton.SetActive(false);
            return;
        }

        if (APIAgent.Instance.IsSetByPushId(Info.PushId) == true)
        {
            SetPushButton(true);
            return;
        }
        SetPushButton(Info.PushRecivedFlg);
    }

    /// <summary>
    /// On the server path, taps are ignored while the popup is locked. The request is rejected once
    /// the registered count has reached awsPushRegistLimit (5 of 5 fails). On first use an Android
    /// warning is shown before reserving. Without server pushes, a local notification is scheduled
    /// instead.
    /// </summary>
    public void TapPushReserveButton()
    {
        //AWSプッシュ
        if(masterDataManager.Instance.awsPushFlg)
        {
            //多重処理防止
            if(Parent.IsLock)
            {
                return;
            }

			int awsPushRegistLimit = masterDataManager.Instance.awsPushRegistLimit;
            int eventSchedulePushRegistNum = masterDataManager.Instance.worldQuestData.EventScheulePushRegistNum ;
            if (eventSchedulePushRegistNum >= awsPushRegistLimit)
            {
                eventSchedulePushRegistNum = awsPushRegistLimit;
                Dictionary<string, object> ParamAlert = new Dictionary<string, object>();
                ParamAlert.Add("Title", UIManager.LocalizeTitleKey("PUSH_LIMIT_ERROR"));
                ParamAlert.Add("Message", UIManager.LocalizeKey("PUSH_LIMIT_ERROR"));
                UIManager.ShowModal("ModalMessage", ParamAlert);
                return;
            }
            // The warning appears only once per client: the flag is saved before APIAccessReserve,
            // so later taps go straight to the request.
            if (!ClientDataMgr.CheckClientFlag(ClientDataMgr.DATA_ID.ANDROID_PUSH_VERIFICATION))
            {
                Dictionary<string, object> ParamAlert = new Dictionary<string, object>();
                ParamAlert.Add("Title", UIManager.LocalizeTitleKey("PUSH_ANDROID_WARNING"));
                ParamAlert.Add("Message", UIManager.LocalizeKey("PUSH_ANDROID_WARNING"));
                UIManager.ShowModal("ModalMessage", ParamAlert, (x) =>
                {
                    ClientDataMgr.SetClientFlag(ClientDataMgr.DATA_ID.ANDROID_PUSH_VERIFICATION, true);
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

    /// <summary>
    /// On the server path, the user confirms first, and the message shows the registered count
    /// clamped to the limit, so 7 registered with a limit of 5 shows 5 of 5. Without server pushes,
    /// the local notification is cancelled directly.
    /// </summary>
    public void TapPushCancelButton()
    {
        //AWSプッシュ
        if(masterDataManager.Instance.awsPushFlg)
        {
            //多重処理防止
            if(Parent.IsLock)
            {
                return;
            }

			int awsPushRegistLimit = masterDataManager.Instance.awsPushRegistLimit;
            int eventSchedulePushRegistNum = masterDataManager.Instance.worldQuestData.EventScheulePushRegistNum ;
            if (eventSchedulePushRegistNum > awsPushRegistLimit)
            {
                eventSchedulePushRegistNum = awsPushRegistLimit;
            }
            Dictionary<string, object> ParamAlert = new Dictionary<string, object>();
            ParamAlert.Add("Title", UIManager.LocalizeTitleKey("PUSH_RELESE_CONFRMATION"));
            ParamAlert.Add("Message", UIUtil.Format(UIManager.LocalizeKey("PUSH_RELESE_CONFRMATION"), Info.eventTitle, eventSchedulePushRegistNum, awsPushRegistLimit));
            ParamAlert.Add("Layout", ModalMessage.Layout.TWO_BUTTON);
            UIManager.ShowModal("ModalMessage", ParamAlert, (x) =>
            {
                // Only the "success" response goes ahead. A local notification for this PushId is
                // cancelled on the device; otherwise the server reservation is cancelled with
                // cancelFlg 1. Any other response releases the popup lock.
                string sSelect = (string)x["Response"];
                if (sSelect.Equals("success"))
                {
                    if (APIAgent.Instance.IsSetByPushId(Info.PushId) == true)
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

    /// <summary>
    /// Waits for two frame ends before checking whether PushId is registered, and reports a failure
    /// if it is not. The buttons are refreshed only while both references are still non-null.
    /// </summary>
    private IEnumerator checkPushSet()
    {
        yield return new WaitForEndOfFrame();
        yield return new WaitForEndOfFrame();
        if (APIAgent.Instance.IsSetByPushId(Info.PushId) != true)
        {
            Dictionary<string, object> ParamAlert = new Dictionary<string, object>();
            ParamAlert.Add("Title", UIManager.LocalizeTitleKey("SCHEDULE_PUSH_FAILED"));
            ParamAlert.Add("Message", UIManager.LocalizeKey("SCHEDULE_PUSH_FAILED"));
            UIManager.ShowModal("ModalMessage", ParamAlert, null);
        }
        if (ReserveButton != null && AlReservedButton != null)
        {
            SetPushButton();
        }
    }

    /// <summary>
    /// GetSchedulePushSecond turns PushBaseSecond into a delay in seconds. A delay of zero or less
    /// shows the SCHEDULE_PUSH_PAST alert; otherwise the notification is scheduled and checkPushSet
    /// verifies it.
    /// </summary>
    void SetPushNotification()
    {
        int second = masterDataManager.Instance.worldQuestData.GetSchedulePushSecond(Info.PushBaseSecond);
        if (second <= 0)
        {
            // 加算分の時間が過ぎてしまった場合はアラートを表示
            Dictionary<string, object> ParamAlert = new Dictionary<string, object>();
            ParamAlert.Add("Title", UIManager.LocalizeTitleKey("SCHEDULE_PUSH_PAST"));
            ParamAlert.Add("Message", UIManager.LocalizeKey("SCHEDULE_PUSH_PAST"));
            UIManager.ShowModal("ModalMessage", ParamAlert, null);
            return;
        }

        APIAgent.Instance.LocalPushForEventSchedule(Info.PushId, second, Info.PushMessage);
        StartCoroutine(checkPushSet());
    }

    /// <summary>
    /// Cancels the device notification for PushId and shows the reserve button without checking the
    /// result.
    /// </summary>
    void CancelPushNotification()
    {
        APIAgent.Instance.CancelLocalPushForEventSchedule(Info.PushId);
        SetPushButton(false);
    }

    /// <summary>
    /// Guild war rows open the information window by InfoId. Treasure rows search
    /// informationListItems for the first item whose InformationId matches and pass its index, so
    /// when nothing matches, nothing opens.
    /// </summary>
    public void OpenWebView()
    {
        if (GvGInfo != null)
        {
            Dictionary<string, object> paramsDic = new Dictionary<string, object>();
            UIUtil.OpenInformationWindow(GvGInfo.InfoId, paramsDic);
            return;
        }
        for (int pcount = 0; pcount < masterDataManager.Instance.userEtcData.informationListItems.Length; pcount++)
        {
            if (masterDataManager.Instance.userEtcData.informationListItems[pcount].InformationId == Info.informationId)
            {
                Dictionary<string, object> paramsDic = new Dictionary<string, object>();
                paramsDic.Add("index", pcount);
                paramsDic.Add("EventID", Info.eventId);
                paramsDic.Add("EventType", Info.eventType);
                UIManager.ShowModal("PopupNewsInfo", paramsDic);
                break;
            }
        }
    }

    /// <summary>
    /// Guild war rows jump to the guild top. Treasure rows with a positive WorldPositionId move the
    /// world map camera to that object when it is found, and close all modals either way. Only rows
    /// without a map position open the ranking list.
    /// </summary>
    public void OpenRankList()
    {
        if (GvGInfo != null)
        {
            UIManager.HideAllModals();
            GuildManager.Instance.ShowCurrentGuildTop();
            return;
        }
        WorldMap Current = WorldMapManager.GetNowWorldMap();

        if (Info.WorldPositionId > 0 && Current != null)
        {
            MapObject Target = Current.GetAdventMapObject(Info.WorldPositionId);
            if (Target != null)
            {
                Current.MoveCameraToObject(Target, 
                Current.DefaultZoomToPercent(), 
                () =>
                {
                }, 1f);
            }
            UIManager.HideAllModals();
            return;
        }
        RankingManager.Instance.SetupRequestData(Info.eventId, Info.eventType);

        //最速ランキングからのランキング画面遷移時対応
        bool isTimeAttackRanking = false;
        // Only the time attack event type sets the flag passed as the last argument to
        // OpenRankingList.
        switch ((COMMON_RESPONSE.ResponseEventId)Info.eventType)
        {
            case COMMON_RESPONSE.ResponseEventId.EVENT_TYPE_TIMEATTACK:
                isTimeAttackRanking = true;
                break;
        }
        RankingManager.OpenRankingList(EventData.EVENT_TYPE.ORDEAL_EVENT, Info.eventTitle, false, null, false, isTimeAttackRanking);
    }

    /// <summary>
    /// Returns the full local date as yyyy/MM/dd. long.Parse throws on an empty or non-numeric
    /// stamp, unlike the two static helpers below.
    /// </summary>
    string ConvertTimeStampToYearMonth(string TimeStamp)
    {
        return GlobalTime.GetLocalDateFromUnixTimestamp(long.Parse(TimeStamp)).ToString("yyyy/MM/dd");
    }

    /// <summary>
    /// A null or empty stamp returns the localized INFINITY_SYMBOL text, with "∞" passed as the
    /// second argument. Any other stamp returns the local time to the minute.
    /// </summary>
    public static string ConvertTimeStampToYMDHMS(string TimeStamp)
    {
        if (!string.IsNullOrEmpty(TimeStamp))
        {
            return GlobalTime.GetLocalDateFromUnixTimestamp(long.Parse(TimeStamp)).ToString("yyyy/MM/dd HH:mm");
        }
        return UIManager.LocalizeKey("INFINITY_SYMBOL", "∞");
    }

    public static string ConvertTimeStampToYMD(string TimeStamp)
    {
        if (!string.IsNullOrEmpty(TimeStamp))
        {
            return GlobalTime.GetLocalDateFromUnixTimestamp(long.Parse(TimeStamp)).ToString("yyyy/MM/dd");
        }
        return UIManager.LocalizeKey("INFINITY_SYMBOL", "∞");
    }
    #region APIAccessCheck

    /// <summary>
    /// Sends one ExData entry with this event's PushId and start time. cancelFlg 0 reserves and
    /// routes success to ReserveSuccess, while 1 cancels and routes success to ReservedSuccess;
    /// both use ReserveError. The callbacks are named by string, so renaming those methods breaks
    /// them.
    /// </summary>
    void APIAccessReserve(int _cancelFlg = 0)
    {
        // Locked before sending so the tap handlers return early while the request is pending.
        Parent.IsLock = true;

        APIAccessParameter param = new APIAccessParameter();
        List<Dictionary<string, long>> exDatas = new List<Dictionary<string, long>>();
        Dictionary<string, long> data = new Dictionary<string, long>();
        data.Add("exType", (long)ManageWorldEventNotices.EX_TYPE.EVENT_SCHEDULE_PUSH);
        data.Add("exValue", Info.PushId);
        data.Add("stageId", 0);
        // eventStartTime is parsed as int here, so it must be a decimal Unix time that fits in 32
        // bits.
        data.Add("openTime", int.Parse(Info.eventStartTime));
        data.Add("cancelFlg", _cancelFlg);

        exDatas.Add(data);
        param.m_parameterDictionary = new Dictionary<string, object>();
        param.m_parameterDictionary["ExData"] = exDatas;

        if (_cancelFlg == 0)
        {
            APIAgent.Instance.Access(APIAccessId.ID.WORLD_EVENT_SCHEDULE_PUSH_RESERVATION, this, "ReserveSuccess", "ReserveError", param);
        }
        else
        {
            APIAgent.Instance.Access(APIAccessId.ID.WORLD_EVENT_SCHEDULE_PUSH_RESERVATION, this, "ReservedSuccess", "ReserveError", param);
        }
    }

    /// <summary>
    /// Success after a server cancellation only refreshes the schedule tab.
    /// </summary>
    void ReservedSuccess()
    {
        if(setTabSucheduleAction != null)
        {
            setTabSucheduleAction();
        }
    }

    /// <summary>
    /// Success after a server reservation: the confirmation shows the registered count clamped to
    /// the limit, and the schedule tab refreshes once the dialog closes.
    /// </summary>
    void ReserveSuccess()
    {
        int awsPushRegistLimit =  masterDataManager.Instance.awsPushRegistLimit;
        int resubPushRegistLimit =  masterDataManager.Instance.worldQuestData.EventScheulePushRegistNum;
        if(resubPushRegistLimit > awsPushRegistLimit )
        {
            resubPushRegistLimit = awsPushRegistLimit ;
        }
        Dictionary<string, object> ParamAlert = new Dictionary<string, object>();
        ParamAlert.Add("Title", UIManager.LocalizeTitleKey("PUSH_RESERVE_END"));
        ParamAlert.Add("Message", UIUtil.Format (UIManager.LocalizeKey("PUSH_RESERVE_END"), Info.eventTitle, resubPushRegistLimit, awsPushRegistLimit));
        UIManager.ShowModal("ModalMessage", ParamAlert, (x) =>
        {
            if(setTabSucheduleAction != null)
            {
                setTabSucheduleAction();
            }
        });
    }

    /// <summary>
    /// A failed request releases the popup lock so the user can tap again.
    /// </summary>
    void ReserveError()
    {
        Parent.IsLock = false;
    }
    #endregion
}
