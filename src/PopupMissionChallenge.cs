/*
 * Shows a popup for one uncleared mission, which MissionManager finds from the event type and
 * mission id in the window data. It sets up a go button whose label and action follow the
 * mission's destination type. Initialize resets state and lays out defaults, then
 * SetupMissionWindow fills text, header, countdown and buttons. Prizes load in a coroutine after
 * the opening animation, into a three-slot swipe carousel driven by GestureManager and tween
 * callbacks. Social-link missions open an external page and post a clear request; per-link flags
 * block repeat requests until the reply arrives. The hide paths share the cached mission,
 * recallListOnHide and the inherited close animation.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class PopupMissionChallenge : UIWindow, IAlviVoTweenListener
{
    /// <summary>
    /// Read from the window data on every access, with NONE as the fallback. Together with
    /// MissionId it is the lookup key for MissionData and for matching entries in NotificationList.
    /// </summary>
    private EventData.EVENT_TYPE EventType
    {
        get
        {
            return GetData<EventData.EVENT_TYPE>("EventType", EventData.EVENT_TYPE.NONE);
        }
    }

    private int MissionId
    {
        get
        {
            return GetData<int>("MissionId", 0);
        }
    }

    /// <summary>
    /// Lazily fetched and cached in _MissionData. A null result is not cached, so every access
    /// repeats the lookup until it succeeds. ReloadMissionData clears the cache to force a fresh
    /// fetch.
    /// </summary>
    private Mission MissionData
    {
        get
        {
            if (_MissionData == null)
            {
                _MissionData = MissionManager.GetMissionByMissionID(EventType, MissionId);
            }
            return _MissionData;
        }
    }

    /// <summary>
    /// The popup counts as opened from a new-mission notification only when the window data carries
    /// a MissionNotificationList. That choice affects recallListOnHide and what
    /// LookMissionCondition does.
    /// </summary>
    private bool IsNewNotification => NotificationList != null;

    private List<Mission> NotificationList => GetData<List<Mission>>("MissionNotificationList", null);

    /// <summary>
    /// When recallListOnHide is set, the inherited close-animation reference is dropped before the
    /// base hide runs. Success handlers and GoCloseModal clear the flag before calling Hide, so
    /// they keep the animation reference.
    /// </summary>
    public override void Hide() 
    {
        if (recallListOnHide)
        {
            m_CloseAnimation = null;
        }
        base.Hide();
    }

    /// <summary>
    /// Order matters here. initUI must set the default visibility before the null check, so an
    /// early Hide leaves a consistent layout. SetGoBtn must pick goBtn and goButtonText before
    /// SetupMissionWindow, because every SetButton* method writes through those two fields.
    /// </summary>
    public override void Initialize(Dictionary<string, object> data, Action<Dictionary<string, object>> cb)
    {
        base.Initialize(data, cb);

        needCountDown = false;
        recallListOnHide = false;

        //twitter mission initialize twitter condition
        m_twitterClearSend = false;
        m_youtubeClearSend = false;
        initUI();

        if (MissionData == null)
        {
            Debug.LogError("MissionData is null");
            Hide();
            return;
        }

        SetGoBtn();

        SetupMissionWindow();
    }

    private void ListNewReadSuccess()
    {
    }

    private void ListNewReadFaild()
    {
    }

    /// <summary>
    /// The go button and its label are routed through goBtn and goButtonText, so every label setter
    /// works on one target. The emphasized sprite is the default, and some setters replace it with
    /// their own colour.
    /// </summary>
    private void SetGoBtn()
    {
        goBtn = NormalGoBtn;
        goButtonText = NormalGoButtonText;

        UISprite goBtnSprite = goBtn.GetComponent<UISprite>();

        if (goBtnSprite != null)
        {
            goBtnSprite.spriteName = "Button_Square_Emphasize";
        }
    }

    /// <summary>
    /// Starts with the optional parts hidden (limit panel, go button, web image, condition button,
    /// special headers, grade close button) and the normal header and close button shown. Later
    /// setup methods switch on only what the mission needs. The container collider is cached here
    /// for SetEnabledCollider.
    /// </summary>
    private void initUI()
    {
        LimitationMissionObj.SetActive(false);
        NormalGoBtn.SetActive(false);

        m_missionWebImageTexture.gameObject.SetActive(false);
        missionConditionBtn.SetActive(false);
        headerTitleMyMonsterObj.SetActive(false);
        headerTitleGuildObj.SetActive(false);
        Transform containerTransform = transform.FindChild("Scroll View/Container");
        if (containerTransform != null)
        {
            m_containerCollider = containerTransform.GetComponent<BoxCollider>();
        }
        headerTitleNormalObj.SetActive(true);
        closeBtn.SetActive(true);
        //#26730
        m_gradeWidgetCloseBtn.SetActive(false);

        prizeTitle.text = UIManager.LocalizeKey("MISSIONCOMPLETE_TITLE");
    }

    /// <summary>
    /// Runs every frame while the countdown is active. Below one day it shows HH:MM:SS; for
    /// example, 3725 seconds gives 1 hour, 125 % 60... that is, 3725 → hours 1, minutes (125)/60 =
    /// 2, seconds 5, shown as "01:02:05". At one day or more it shows a localized day count, so
    /// 172800 seconds shows 2.
    /// </summary>
    protected void Update()
    {
        if (needCountDown)
        {
            int remSec = MissionData.RemainSec;
            if (remSec > 0)
            {
                if (remSec < 86400)
                {
                    int lastSec = remSec;
                    int remHour = remSec / 3600;
                    int remMin = (remSec % 3600) / 60;
                    int remSecc = (remSec % 3600) % 60; // 小数点切捨て

                    // 99時間以上の表示に対応
                    if (remHour > 99)
                    {
                        remHour = 99;
                    }

                    // ラベル表示.
                    if (lastSec != lastRemTime)
                    {
                        string strFormat = "{0}:{1}:{2}";
                        string strMessage = UIUtil.Format(strFormat, remHour.ToString().PadLeft(2, '0'), remMin.ToString().PadLeft(2, '0'), remSecc.ToString().PadLeft(2, '0'));
                        LimitationMissionTime.text = strMessage;
                    }
                    lastRemTime = lastSec;
                }
                else
                {
                    // Integer division drops partial days, so 86400 to 172799 seconds all display
                    // as 1 day.
                    int lastDay = remSec / 86400;
                    if (lastDay != lastRemTime)
                    {
                        string strDays = UIManager.LocalizeKey("LIMITATION_DAYS", "{0}日");
                        string strMessage = UIUtil.Format(strDays, lastDay);
                        LimitationMissionTime.text = strMessage;
                    }
                    lastRemTime = lastDay;
                }
            }
            else
            {
                // Once the remaining time reaches zero or below, the expiry text stays and the
                // countdown stops for good, because nothing shown here sets needCountDown back to
                // true.
                LimitationMissionTime.text = UIManager.LocalizeKey("MISSION_TIME_OVER");
                needCountDown = false;
            }
        }

        // PartyMax is above 1 only when the carousel was built with several prizes. The timer
        // restarts on every frame a swipe is in progress, and restarts again once it passes 3
        // seconds while swiping is allowed.
        if (PartyMax > 1)
        {
            // スワイプした時の動きで誤反応しないようにOnSwipe(OnPressMissionWidget内のCanSwipe = false)とOnSwipeEnd(）の間隔を開ける
            if(GestureManager.Instance.IsSwiping)
            {
                m_swipTime = 0;
            }
            m_swipTime += Time.deltaTime;
            if (m_swipTime > 3f)
            {
                if (GestureManager.Instance.CanSwipe)
                {
                    m_swipTime = 0;
                }
            }
        }
    }

    /// <summary>
    /// タイトルフレーム
    /// </summary>
    private void SetTitleMissionWidget()
    {
        MissionMainObj.SetActive(false);
        m_panel.gameObject.SetActive(false);

        var data = new Dictionary<string, object>();
        // Only the first prize in the Weapon category provides FrameId. If there is none, the
        // widget is loaded with empty data.
        foreach (var prize in MissionData.PrizeList)
        {
            if (prize.PrizeCategory == (int)MissionDestinationType.Weapon)
            {
                data.Add("FrameId", prize.PrizeValue);
                break;
            }
        }
        gradeWidget = (WidgetGradeChallenge)UIManager.LoadCommonWidget("WidgetGradeChallenge", data, m_gradeWidgetLocator);
    }

    /// <summary>
    /// Builds the whole window from MissionData. GradeUp missions get the grade widget and the
    /// grade close button; every other type gets the delayed prize carousel and a
    /// destination-specific go button.
    /// </summary>
    private void SetupMissionWindow()
    {
        // recallListOnHide ends up true only when the popup was not opened from a notification
        // list and was not opened from either the Twitter campaign or the MyMonster mission
        // button.
        if(IsNewNotification == false)
        {
            recallListOnHide = true;
        }
        if (m_data.ContainsKey("FromTwitterCampaign") || m_data.ContainsKey("FromMyMonsterMissionBtn"))
        {
            recallListOnHide = false;
        }
        // The reward page counter stays hidden until a multi-prize carousel is built.
        // LoadPartyIndicator and MoveParty are what show it.
        rewardNumObject.SetActive(false);
        rewardNumNameLabel = rewardNumObject.transform.FindChild("RewardNum/T_Reward").GetComponent<UILabel>();
        if (rewardNumNameLabel)
        {
            rewardNumNameLabel.text = UIManager.LocalizeTitleKey("MISSION_PRIZE_PAGE_NUMS");
        }
        if (MissionData.DestinationType == MissionDestinationType.GradeUp)
        {
            //Widget
            SetTitleMissionWidget();
        }
        else
        {
            // Prize widgets wait for the opening animation, so this call only starts a coroutine.
            // The text and button setup below run immediately, before any prize widget exists.
            StartCoroutine(WaitionAnimationToPrizeSet());
        }
        SetMissionData();
        SetMissionHeader();
        SetWebViewButton();
        if (MissionData.DestinationType == MissionDestinationType.GradeUp)
        {
            m_missonChallengeButtons.SetActive(false);
            m_newNotificationButtons.SetActive(true);

            //#24858
            if (MissionData.DestinationType == MissionDestinationType.GradeUp)
            {
                SetButtonCloseGrade();
            }
        }
        else
        {
            m_missonChallengeButtons.SetActive(true);
            m_newNotificationButtons.SetActive(false);
            SetButtonChallenge(MissionData.DestinationType);
        }
        titleLabel.text = UIManager.LocalizeKey("MISSION_NOT_CLEAR_TITLE"); //@ !> 未達成

        // The daily tag is looked up by path on every setup, so renaming that child in the prefab
        // makes this line fail.
        GameObject obj = transform.FindChild("wrap/DailytTex").gameObject;
        obj.SetActive(MissionData.IsDailyMission);
    }

    private void Success()
    {

    }

    private void Error()
    {

    }

    /// <summary>
    /// Rank 0 to 4 selects a sprite by suffix, so rank 3 becomes "Mission_Treasure_3". Ranks
    /// outside that range keep the previous sprite and only log a warning.
    /// </summary>
    private void SetMissionData()
    {
        description.text = MissionData.Description;
        descriptionsh.text = MissionData.Description;

        if (MissionData.MissionRank >= 0 && MissionData.MissionRank < 5)
        {
            m_missionRankIcon.spriteName = "Mission_Treasure_" + MissionData.MissionRank;
        }
        else
        {
            Debug.LogWarning("ミッションランクの値が範囲外 : " + MissionData.MissionRank + "   missionId : " + MissionData.MissionId);
        }

        //標準ミッション文字列
        missionCategoryText.text = MissionData.MissionIconCategoryText;

        // For the cloud-backup category the hint text is a format string, and its {0} placeholder
        // receives the localized noun. All other categories show the hint as it is.
        if (MissionData.MissionCategoryId == cloudBackupMissionCategoryId)
        {
            hintMessageLabel.text = string.Format(MissionData.HintMessage, UIManager.LocalizeKey("UNIQUE_NOUN_GOOGLE")); //GoogleのGと同値
        }
        else
        {
            hintMessageLabel.text = MissionData.HintMessage;
        }

        // A positive LimitTime shows the limit panel and starts the Update countdown. The
        // remaining seconds come from MissionData.RemainSec, not from LimitTime.
        if (MissionData.LimitTime > 0)
        {
            LimitationMissionObj.SetActive(true);
            needCountDown = true;
        }
    }

    /// <summary>
    /// The local titleLabel here is the label under NewMissionTag_select and hides the titleLabel
    /// field of the same name. Special missions reuse the MyMonster header object with a different
    /// title, and the Normal and Guild cases leave that label's text unchanged.
    /// </summary>
    private void SetMissionHeader()
    {
        UILabel titleLabel = transform.FindChild("wrap/NewMissionTag_select/fontMain").GetComponent<UILabel>();
        switch (MissionData.HeaderType)
        {
            case MissionHeaderType.Normal:
                headerTitleNormalObj.SetActive(true);
                headerTitleMyMonsterObj.SetActive(false);
                headerTitleGuildObj.SetActive(false);
                break;
            case MissionHeaderType.MyMonster:
                headerTitleNormalObj.SetActive(false);
                headerTitleMyMonsterObj.SetActive(true);
                headerTitleGuildObj.SetActive(false);
                titleLabel.text = UIManager.LocalizeKey("MY_MISSION_TITLE");
                break;
            case MissionHeaderType.Special:
                headerTitleNormalObj.SetActive(false);
                headerTitleMyMonsterObj.SetActive(true);
                headerTitleGuildObj.SetActive(false);
                titleLabel.text = UIManager.LocalizeKey("SPECIAL_MISSION_TITLE");
                break;
            case MissionHeaderType.Guild:
                headerTitleNormalObj.SetActive(false);
                headerTitleMyMonsterObj.SetActive(false);
                headerTitleGuildObj.SetActive(true);
                break;
        }
    }

    /// <summary>
    /// Waits two frames so the opening animation has a chance to start, then waits while
    /// IsAnimationPlaying reports true, then waits one more frame. Only after that does it build
    /// the prize widgets, so they do not appear during the opening animation.
    /// </summary>
    private IEnumerator WaitionAnimationToPrizeSet()
    {
        yield return new WaitForEndOfFrame();
        yield return new WaitForEndOfFrame();
        while (IsAnimationPlaying())
        {
            yield return new WaitForEndOfFrame();
        }
        yield return new WaitForEndOfFrame();

        SetPrizeWidget();
        // gradeWidget is only assigned on the GradeUp path, so this reset applies only if a grade
        // widget was loaded before this point.
        if (gradeWidget != null)    //#26730
        {
            Util.SetLocalY(gradeWidget.transform, 0);
        }
    }

    /// <summary>
    /// Nothing is built if the ObjectPoint transform is missing or the prize list is empty. With
    /// one prize a single centred widget is made and PartyMax stays 0, so the carousel, swipe
    /// handling and indicator stay unused.
    /// </summary>
    private void SetPrizeWidget()
    {
        Transform widgetTransform = transform.FindChild("wrap/MissionWindow/ObjectPoint");
        if (widgetTransform != null && MissionData.PrizeList.Count > 0)
        {
            SetPanelDepthByParent(m_panel.GetComponent<UIPanel>(), Depth.LOW_MID_1); //#25315
            SetPanelDepthByParent(rewardNumObject.GetComponent<UIPanel>(), Depth.LOW_MID_2);

            // The carousel uses three slots, whatever the prize count. Slot 0 sits at x 0 with
            // prize 0, slot 1 at +PARTYSIZE with prize 1, and slot 2 at -PARTYSIZE with the last
            // prize. With exactly two prizes, slots 1 and 2 both show prize 1.
            const int VISIBLE_ITEM = 3;
            //1つの場合:中央 >>中央
            //2つの場合:左　 >>左　＞　右
            //3つ以上 :左　 >>中央　＞　右

            if (MissionData.PrizeList.Count > 1)
            {
                m_arrowObject.SetActive(true);
                PartyMax = MissionData.PrizeList.Count;
                for (int count = 0; count < VISIBLE_ITEM; count++)
                {
                    var data = new Dictionary<string, object>();
                    if (count == 2)
                    {
                        data.Add("PrizeData", MissionData.PrizeList[PartyMax - 1]);
                    }
                    else
                    {
                        data.Add("PrizeData", MissionData.PrizeList[count]);
                    }
                    // Each widget gets a reference back to this popup in its data.
                    data.Add("PopupMissionChallenge", this);
                    UIBase widget = UIManager.LoadCommonWidget("UIPrefabs/WidgetMissionDetailChallenge", data, m_holderObject.transform);
                    switch (count)
                    {
                        case 0:
                            Util.SetLocalX(widget.transform, 0);
                            break;
                        case 1:
                            Util.SetLocalX(widget.transform, PARTYSIZE);
                            break;
                        case 2:
                            Util.SetLocalX(widget.transform, -PARTYSIZE);
                            break;

                    }
                    // m_prizeObjectList is indexed by slot number, which CurrentIndex, Move,
                    // finish and ReloadMissionData all rely on.
                    m_prizeObjectList.Add(widget.gameObject);
                }
                SetSwipe();
                LoadPartyIndicator();
            }
            else
            {
                m_arrowObject.SetActive(false);
                var data = new Dictionary<string, object>();
                data.Add("PrizeData", MissionData.PrizeList[0]);
                data.Add("PopupMissionChallenge", this);
                UIBase widget = UIManager.LoadCommonWidget("UIPrefabs/WidgetMissionDetailChallenge"
                    , data
                    , m_holderObject.transform);
                    m_prizeObjectList.Add(widget.gameObject);
            }
        }
    }

    /// <summary>
    /// Does nothing unless the mission is flagged as a tutorial web-view mission, which is the same
    /// flag that controls MyMonsterWebViewButton visibility.
    /// </summary>
    public void OpenMyMonsterWevViewButton()
    {
        if (MissionData.IsTutorialMissionWebView)
        {
            Dictionary<string, object> queryParam = new Dictionary<string, object>();
            queryParam["url"] = APIAgent.Instance.GetUrlForMyMonsterMission_Tutorial();
            queryParam["title"] = UIManager.LocalizeKey("MY_MONSTER_WEB_TITLE");
            UIManager.ShowModal("PopupWebMyMonsterMission", queryParam);
        }
    }

    /// <summary>
    /// The per-link flags are set just before a clear request is sent and reset by the matching
    /// success or error handler. While a flag is set, further taps on that link are ignored.
    /// </summary>
    private bool m_twitterClearSend = false;
    private bool m_youtubeClearSend = false;
    private bool m_LineClearSend = false;
    private bool m_FBClearSend = false;
    private bool m_LobiClearSend = false;

    /// <summary>
    /// The external page opens before the clear request is sent. The success and error handlers are
    /// passed to APIAgent by method name, so the names must stay in step with the methods below.
    /// </summary>
    private void OnTwitter()
    {
        // 外部からの通信完了を添えて通知されたいので、連続でボタンを押されても通信が重複しないようにする
        if (m_twitterClearSend)
        {
            return;
        }
        m_twitterClearSend = true;
        //GOTOボタン押下後
        {
            // このボタンをもって操作完了
            string url = UIManager.LocalizeKey("URL_MISSION_TWITTER", "http://official.example");
            Application.OpenURL(url);

            APIAccessParameter param = new APIAccessParameter();
            param.m_nInformationId = MissionData.MissionId;
            APIAgent.Instance.Access(APIAccessId.ID.MISSION_CLEAR, this, "TwSuccess", "TwError", param);
        }
    }

    /// <summary>
    /// Facebook
    /// </summary>
    private void OnFB()
    {
        // 外部からの通信完了を添えて通知されたいので、連続でボタンを押されても通信が重複しないようにする
        if (m_FBClearSend)
        {
            return;
        }
        m_FBClearSend = true;
        //GOTOボタン押下後
        {
            // このボタンをもって操作完了
            string url = UIManager.LocalizeKey("URL_FACEBOOK_PAGE", "http://official.example");
            Application.OpenURL(url);

            APIAccessParameter param = new APIAccessParameter();
            param.m_nInformationId = MissionData.MissionId;
            APIAgent.Instance.Access(APIAccessId.ID.MISSION_CLEAR, this, "TwSuccess", "TwError", param);
        }
    }

    /// <summary>
    /// Hides this popup first, then opens the transfer platform picker. This is why
    /// OpenGoButtonWindow does not also play the hide animation for cloud backup.
    /// </summary>
    public void OnCloudBackup()
    {
        Hide();
        UIManager.ShowModal("PopupTransferPlatformSelect", null);
    }

    public void OnLineAt()
    {
        // 外部からの通信完了を添えて通知されたいので、連続でボタンを押されても通信が重複しないようにする
        if (m_LineClearSend)
        {
            return;
        }
        m_LineClearSend = true;
        //GOTOボタン押下後
        {
            // このボタンをもって操作完了
            string url = UIManager.LocalizeKey("URL_MISSION_LINEAT", "http://official.example");
            Application.OpenURL(url);

            APIAccessParameter param = new APIAccessParameter();
            param.m_nInformationId = MissionData.MissionId;
            APIAgent.Instance.Access(APIAccessId.ID.MISSION_CLEAR, this, "TwSuccess", "TwError", param);
        }
    }

    /// <summary>
    /// The Lobi community is opened through CommunityBridge instead of a URL. The clear request
    /// reports back through the same TwSuccess and TwError handlers as Twitter.
    /// </summary>
    public void OnLobi()
    {
        if (m_LobiClearSend) return;
        m_LobiClearSend = true;
        CommunityBridge.OfficialCommunityHandler();

        APIAccessParameter param = new APIAccessParameter();
        param.m_nInformationId = MissionData.MissionId;
        APIAgent.Instance.Access(APIAccessId.ID.MISSION_CLEAR, this, "TwSuccess", "TwError", param);
    }

    public void OnYoutube()
    {
        // 外部からの通信完了を添えて通知されたいので、連続でボタンを押されても通信が重複しないようにする
        if (m_youtubeClearSend)
        {
            return;
        }
        m_youtubeClearSend = true;
        //GOTOボタン押下後
        {
            // このボタンをもって操作完了
            string url = UIManager.LocalizeKey("URL_OFFICIAL_YOUTUBE", "http://official.example");
            Application.OpenURL(url);

            APIAccessParameter param = new APIAccessParameter();
            param.m_nInformationId = MissionData.MissionId;
            APIAgent.Instance.Access(APIAccessId.ID.MISSION_CLEAR, this, "YtSuccess", "YtError", param);
        }
    }

    public void OnTapMissionCondition()
    {
        OpenShowMissionCondition();
    }

    private void TwError()
    {
        // 外部から完了通知を得られなかったのでリセット
        m_twitterClearSend = false;
    }

    /// <summary>
    /// The outcome is read from MissionManager.RegistStatus, not from a reply argument. On success
    /// the popup hides without dropping the close animation. From the Twitter campaign it then
    /// shows the present-campaign modal only when presents are waiting. Fail and Already show a
    /// message and hide only after that modal closes.
    /// </summary>
    private void TwSuccess()
    {
        // 外部から完了通知を得られたのでリセット
        m_twitterClearSend = false;

        Dictionary<string, object> queryParam = new Dictionary<string, object>();

        switch (MissionManager.RegistStatus)
        {
            case MissionRegistStatus.Success:
                recallListOnHide = false;
                Hide();

                if (m_data.ContainsKey("FromTwitterCampaign"))
                {
                    PresentCampaign presentCampaign = masterDataManager.Instance.presentCampaign;
                    if (presentCampaign != null && presentCampaign.GetPresentCount() > 0)
                    {
                        UIManager.ShowModal("ModalPresentCampaign", null);
                    }
                }
                break;
            case MissionRegistStatus.Fail:
                queryParam.Add("Title", UIManager.LocalizeTitleKey("ERROR_MISSION_FAILED"));
                queryParam.Add("Message", UIManager.LocalizeKey("ERROR_MISSION_FAILED"));
                UIManager.ShowModal("ModalMessage", queryParam, cb =>
                {
                    Hide();
                });
                break;

            case MissionRegistStatus.Already:
                queryParam.Add("Title", UIManager.LocalizeTitleKey("ERROR_MISSION_RECEIVED"));
                queryParam.Add("Message", UIManager.LocalizeKey("ERROR_MISSION_RECEIVED"));
                UIManager.ShowModal("ModalMessage", queryParam, cb =>
                {
                    Hide();
                });
                break;

            default:
                Debug.LogError("TwSuccess illegular status=" + MissionManager.RegistStatus);
                break;
        }
    }

    private void YtError()
    {
        // 外部から完了通知を得られなかったのでリセット
        m_youtubeClearSend = false;
    }

    /// <summary>
    /// Works the same way as TwSuccess, but resets the YouTube flag and has no present-campaign
    /// follow-up.
    /// </summary>
    private void YtSuccess()
    {
        // 外部から完了通知を得られたのでリセット
        m_youtubeClearSend = false;

        Dictionary<string, object> queryParam = new Dictionary<string, object>();

        switch (MissionManager.RegistStatus)
        {
            case MissionRegistStatus.Success:
                recallListOnHide = false;
                Hide();
                break;
            case MissionRegistStatus.Fail:
                queryParam.Add("Title", UIManager.LocalizeTitleKey("ERROR_MISSION_FAILED"));
                queryParam.Add("Message", UIManager.LocalizeKey("ERROR_MISSION_FAILED"));
                UIManager.ShowModal("ModalMessage", queryParam, cb =>
                {
                    Hide();
                });
                break;

            case MissionRegistStatus.Already:
                queryParam.Add("Title", UIManager.LocalizeTitleKey("ERROR_MISSION_RECEIVED"));
                queryParam.Add("Message", UIManager.LocalizeKey("ERROR_MISSION_RECEIVED"));
                UIManager.ShowModal("ModalMessage", queryParam, cb =>
                {
                    Hide();
                });
                break;

            default:
                Debug.LogError("YtSuccess illegular status=" + MissionManager.RegistStatus);
                break;
        }
    }

    /// <summary>
    /// An optional HidePopupMission action from the window data runs before the sound and the
    /// navigation. It is fetched twice, once for the null check and once for the call.
    /// </summary>
    public void GoButtonTapped()
    {
        // 成長モンなら、コールバック 未達成表示 --> 達成表示 ==> 未達成表示
        if (GetData<Action>("HidePopupMission", null) != null)
        {
            GetData<Action>("HidePopupMission", null)();
        }

        GameSoundManager.Instance.playSE(GameSoundManager._SOUND_SE._SOUND_SE_OK);
        OpenGoButtonWindow(MissionData.DestinationType);
    }

    //パーティ切り替え
    public void ReloadMissionData() 
    {
        _MissionData = null;
        description.text = MissionData.Description;
        descriptionsh.text = MissionData.Description;
        hintMessageLabel.text = MissionData.HintMessage;

        int prizeObjectIndex = 0;
        int partyIndex = 0;
        // TotalCount is capped at VisibleItem. With one widget the loop runs once, for count -1,
        // and with no widgets it does not run.
        int TotalCount = (m_prizeObjectList.Count > VisibleItem ? VisibleItem : m_prizeObjectList.Count);
        for (int count = -1; count < TotalCount - 1 ; count++)
        {
            // Adding TotalCount and PartyMax before the modulo keeps the left operand non-negative
            // when count is -1, because C# % keeps the sign of the dividend. The <= 0 checks guard
            // against division by zero when PartyMax is 0 in single-prize mode.
            prizeObjectIndex = TotalCount <= 0 ? 0 : (CurrentIndex + TotalCount + count) % TotalCount;
            partyIndex = PartyMax <= 0 ? 0 : (PartyIndex + PartyMax + count) % PartyMax;
            UpdatePrize(partyIndex, m_prizeObjectList[prizeObjectIndex]);
        }

        if ( m_animation != null)
        {
            m_animation.Play("PopupMissionChallenge_TitleChange");
        }
        // Re-enables the container collider and records detailChanged in the return data for
        // whoever opened the popup.
        SetEnabledCollider(true);
        AddToReturnData("detailChanged", true);
    }

    // goボタンを押したときの動作を取る
    private void OpenGoButtonWindow(MissionDestinationType destinationType)
    {
        Action closeEvent = null;

        bool hideWindow = true;

        switch (destinationType)
        {
            case MissionDestinationType.Album:
                // 図鑑を開く
                OpenMonsterAlbum();
                break;

            case MissionDestinationType.CurrentStage:
                // 現在クエストを表示
                MoveCurrentStage();
                break;

            case MissionDestinationType.EventInfo:
                // エベントページのトップに飛ぶ
                OpenEventInfo();
                break;

            case MissionDestinationType.Gacha:
                // ガチャページのトップに飛ぶ
                OpenGacha();
                break;

            case MissionDestinationType.InfoId:
                // informationIDからimageURL、linkURLを取得
                OpenDistnationInfo();
                break;

            case MissionDestinationType.ManaWell:
                // マナの井戸ページを開く
                MoveManaWell();
                break;

            case MissionDestinationType.Monster:
                // モンスターBOXのトップページに飛ぶ
                OpenMonsterCamp();
                break;

            case MissionDestinationType.MultiLobby:
                // 募集画面のトップに戻る
                OpenMultiplayWindow();
                break;

            case MissionDestinationType.Pvp:
                // PVPページを開く
                MovePVP();
                break;

            case MissionDestinationType.Stage:
                // 指定したStageIDのページを開く
                MoveDestinationStage();
                break;

            case MissionDestinationType.ChunkInfo:
                // かけらページを開く
                OpenChunkInfo();
                break;

            case MissionDestinationType.FriendInvite:
                // フレンド勧誘ページを開く
                OpenFriendInvite();
                break;

            case MissionDestinationType.EventList:
                // イベント一覧を開く
                OpenEventList();
                break;

            case MissionDestinationType.EventQuest:
                // イベントクエスト（と特殊イベント=強化合宿・スキル上げin宿屋）を開く
                MoveEventStageOrSchedule();
                break;

            case MissionDestinationType.EventQuestWiki:
                // イベントクエスト（特殊イベント=マナつめ問題のみ）を開く
                MoveEventStageOrWiki();
                //wikiから個別に来なかった時
                if (MissionData.DestinationId==0)
                {
                    hideWindow = false;
                }
                break;
            case MissionDestinationType.PositionId:
                MoveDestinationPosition();
                break;

            case MissionDestinationType.CmMission:
                MoveDestinationStage();
                break;

            case MissionDestinationType.OpenWebView:
                OpenMissionWebview();
                break;

            case MissionDestinationType.Twitter:
                hideWindow = false;
                OnTwitter();
                break;
            case MissionDestinationType.LineAt:
                hideWindow = false;
                OnLineAt();
                break;
            case MissionDestinationType.Lobi:
                hideWindow = false;
                OnLobi();
                break;
            case MissionDestinationType.CloudBackup:
                hideWindow = false;
                OnCloudBackup();
                break;
            case MissionDestinationType.WithBrotherQuest:
                GoQuestWithBrother();
                break;
            case MissionDestinationType.WithBrotherEvent:
                GoEventListWithBrother();
                break;

            case MissionDestinationType.MakeBrother:
                OpenBrotherSearch();
                break;

            case MissionDestinationType.TeamEntry:
                // The team entry step runs only after the hide animation finishes, through
                // PlayHideAnimation's action. It does not run at tap time.
                closeEvent = () =>
                {
                    OpenTeamEntry();
                };
                break;

            case MissionDestinationType.Youtube:
                hideWindow = false;
                OnYoutube();
                break;

            case MissionDestinationType.FreeGacha:
                OpenFreeGacha();
                break;

            case MissionDestinationType.FB:
                hideWindow = false;
                OnFB();
                break;

            default:
                // ここに来たら何もしない
                break;
        }

        // A non-null closeEvent forces the hide path, so its deferred action is guaranteed to run.
        if (hideWindow || closeEvent != null)
        {
            PlayHideAnimation(closeEvent);
        }
    }

    /// <summary>
    /// The inherited close animation plays by name only if both it and m_animation exist. The
    /// coroutine then waits for animations to finish either way.
    /// </summary>
    private void PlayHideAnimation(Action action)
    {
        if (m_animation != null && m_CloseAnimation != null)
        {
            m_animation.Play(m_CloseAnimation.name);
        }

        StartCoroutine(HideAnimationWait(action));
    }
    /// <summary>
    /// Runs the deferred action, clears the close animation and then calls base.Hide directly. This
    /// skips this class's Hide override, so recallListOnHide is not consulted on this path.
    /// </summary>
    private IEnumerator HideAnimationWait(Action action)
    {
        while (IsAnimationPlaying())
        {
            yield return new WaitForEndOfFrame();
        }
        if (action != null)
        {
            action();
        }

        this.m_CloseAnimation = null;
        base.Hide();
    }

    /// <summary>
    /// Chooses the go button label per destination type. Several types share a setter: Stage,
    /// CurrentStage, PositionId and CmMission all use the quest label. Unlisted types fall back to
    /// SetButtonClose, which shows the condition button instead of the go button.
    /// </summary>
    private void SetButtonChallenge(MissionDestinationType type)
    {
        switch (type)
        {
            case MissionDestinationType.Album:
                SetButtonAlbum();
                break;

            case MissionDestinationType.CurrentStage:
                SetButtonQuest();
                break;

            case MissionDestinationType.EventInfo:
                SetButtonEventCheck();
                break;

            case MissionDestinationType.Gacha:
                SetButtonGacga();
                break;

            case MissionDestinationType.InfoId:
                SetButtonEvent();
                break;

            case MissionDestinationType.ManaWell:
                SetButtonManaWell();
                break;

            case MissionDestinationType.Monster:
                SetButtonMonsterTop();
                break;

            case MissionDestinationType.MultiLobby:
                SetButtonMulti();
                break;

            case MissionDestinationType.Pvp:
                SetButtonPVP();
                break;

            case MissionDestinationType.Stage:
                SetButtonQuest();
                break;

            case MissionDestinationType.Twitter:
                SetButtonTwitter();
                break;

            case MissionDestinationType.LineAt:
                SetButtonLineat();
                break;
            
            case MissionDestinationType.Lobi:
                SetButtonLobi();
                break;

            case MissionDestinationType.ChunkInfo:
                SetButtonChunkInfo();
                break;

            case MissionDestinationType.FriendInvite:
                SetButtonFriendInvite();
                break;

            case MissionDestinationType.EventList:
                SetButtonEventList();
                break;

            case MissionDestinationType.EventQuest:
                SetButtonEventQuest();
                break;

            case MissionDestinationType.EventQuestWiki:
                SetButtonEventQuest();
                break;

            case MissionDestinationType.PositionId:
                SetButtonQuest();
                break;

            case MissionDestinationType.CmMission:
                SetButtonQuest();
                break;

            case MissionDestinationType.OpenWebView:
                SetButtonOpenWebview();
                break;

            case MissionDestinationType.GradeUp:
                SetButtonCloseGrade();
                break;

            case MissionDestinationType.CloudBackup:
                SetButtonCloudBackup();
                break;
            case MissionDestinationType.WithBrotherQuest:
                SetButtonBrotherQuest();
                break;
            case MissionDestinationType.WithBrotherEvent:
                SetButtonBrotherEvent();
                break;
            case MissionDestinationType.MakeBrother:
                SetButtonMakeBrother();
                break;
            case MissionDestinationType.TeamEntry:
                SetButtonMakeTeam();
                break;
            case MissionDestinationType.Weapon:
                SetButtonMakeWeapon();
                break;
            case MissionDestinationType.Youtube:
                SetButtonYoutube();
                break;
            case MissionDestinationType.FreeGacha:
                SetButtonGacga(true);
                break;
            case MissionDestinationType.FB:
                SetButtonFB();
                break;

            default:
                SetButtonClose();
                break;
        }
    }

    /// <summary>
    /// Grade missions hide the go, close, condition and notification buttons and show only the
    /// grade widget's own close button.
    /// </summary>
    private void SetButtonCloseGrade()
    {
        goBtn.SetActive(false);
        closeBtn.SetActive(false);
        missionConditionBtn.SetActive(false);
        m_newNotificationButtons.SetActive(false);
        m_gradeWidgetCloseBtn.SetActive(true);
    }
    /// <summary>
    /// Replaces the go button with the condition button and relabels it. If the Label child or its
    /// UILabel is missing, the button still shows with its existing text.
    /// </summary>
    private void SetButtonClose()
    {
        goBtn.SetActive(false);
        missionConditionBtn.SetActive(true);
        Transform label = missionConditionBtn.transform.FindChild("Label");
        if (label != null)
        {
            UILabel label1 = label.gameObject.GetComponent<UILabel>();
            if (label1 != null) label1.text = UIManager.LocalizeKey("MISSION_MAP_BTN");
        }
    }

    private void SetButtonQuest()
    {
        goBtn.SetActive(true);
        goButtonText.text = UIManager.LocalizeKey("EVOLVE_INFO_BUTTON_QUEST");
    }

    /// <summary>
    /// The go button shows in both cases. A DestinationId of 0 only changes the label to the
    /// not-open-now text, and the tap then goes to the schedule list or the wiki.
    /// </summary>
    private void SetButtonEventQuest()
    {
        if (MissionData.DestinationId == 0)
        {
            goBtn.SetActive(true);
            goButtonText.text = UIManager.LocalizeKey("NOT_OPEN_EVENT_NOW");
        }
        else
        {
            goBtn.SetActive(true);
            goButtonText.text = UIManager.LocalizeKey("EVOLVE_INFO_BUTTON_QUEST");
        }
    }

    private void SetButtonOpenWebview()
    {
        goBtn.SetActive(true);
        goButtonText.text = UIManager.LocalizeKey("MISSION_OPEN_WEBVIEW_BUTTON");
    }

    private void SetButtonManaWell()
    {
        goBtn.SetActive(true);
        goButtonText.text = UIManager.LocalizeKey("FOUNT_OF_MANA_TITLE");
    }

    private void SetButtonPVP()
    {
        goBtn.SetActive(true);
        goButtonText.text = UIManager.LocalizeKey("MISSION_GO_BUTTON_PVP");
    }

    private void SetButtonMonsterTop()
    {
        goBtn.SetActive(true);
        goButtonText.text = UIManager.LocalizeKey("TOPPAGE_MONSTER");
    }

    /// <summary>
    /// The free-summon variant differs only in its label here. The different GachaHeaderId is
    /// applied in OpenFreeGacha.
    /// </summary>
    private void SetButtonGacga(bool isFree=false)
    {
        goBtn.SetActive(true);
        goButtonText.text = isFree ? UIManager.LocalizeKey("TOPPAGE_SUMMON_FREE") : UIManager.LocalizeKey("TOPPAGE_SUMMON");
    }

    /// <summary>
    /// GetEventInfo returns 0 when no information entry is found, and this check treats any result
    /// of 0 as no event, showing the condition button instead.
    /// </summary>
    private void SetButtonEventCheck()
    {
        if (MissionData.EventId != 0)
        {
            int eventInfo = GetEventInfo();
            if (eventInfo > 0)
            {
                SetButtonEvent();
            }
            else
            {
                SetButtonClose();
            }
        }
        else
        {
            SetButtonClose();
        }
    }

    private void SetButtonEvent()
    {
        goBtn.SetActive(true);
        goButtonText.text = UIManager.LocalizeKey("ADVENT_TITLE");
    }

    private void SetButtonEventList()
    {
        goBtn.SetActive(true);
        goButtonText.text = UIManager.LocalizeKey("ADVENT_TITLE");
    }

    private void SetButtonAlbum()
    {
        goBtn.SetActive(true);
        goButtonText.text = UIManager.LocalizeKey("USER_MONSTERBOOK");
    }

    private void SetButtonMulti()
    {
        goBtn.SetActive(true);
        goButtonText.text = UIManager.LocalizeKey("TOPPAGE_MULTI");
    }

    private void SetButtonFriendInvite()
    {
        goBtn.SetActive(true);
        goButtonText.text = UIManager.LocalizeKey("OPTION_FRIEND");
    }

    /// <summary>
    /// Only a positive DestinationId shows the go button. OpenChunkInfo uses that id as a monster
    /// id.
    /// </summary>
    private void SetButtonChunkInfo()
    {
        if (MissionData.DestinationId <= 0)
        {
            SetButtonClose();
        }
        else
        {
            goBtn.SetActive(true);
            goButtonText.text = UIManager.LocalizeKey("MONSTER_PIECE_INFO_TITLE");
        }
    }

    /// <summary>
    /// These category ids are compared against MissionData.MissionCategoryId to decide whether a
    /// social or cloud mission gets its special button. cloudBackupMissionCategoryId is public and
    /// also picks the formatted hint and condition text.
    /// </summary>
    private const int twitterMissionCategoryId = 21;
    private const int youtubeMissionCategoryId = 91;
    private const int lineatMissionCategoryId = 43;
    private const int lobiMissionCategoryId = 44;
    public const int cloudBackupMissionCategoryId = 972;
    private const float goButtonLeftPos = -353f;
    /// <summary>
    /// Horizontal distance between carousel slots. It sets the initial slot positions, the tween
    /// end point through the DIRECTION sign, and where finish parks the recycled slot.
    /// </summary>
    private const float PARTYSIZE = 500f;

    /// <summary>
    /// The Twitter go button appears only for the matching category id; any other category falls
    /// back to the condition button.
    /// </summary>
    private void SetButtonTwitter()
    {
        if (MissionData.MissionCategoryId == twitterMissionCategoryId)
        {
            goBtn.SetActive(true);
            UISprite goBtnSprite = goBtn.GetComponent<UISprite>();
            if (goBtnSprite != null)
            {
                goBtnSprite.spriteName = "Button_Square_Blue";
            }
            goButtonText.text = UIManager.LocalizeKey("MISSION_NOT_CLEAR_BTN_TWITTER");
        }
        else
        {
            SetButtonClose();
        }
    }

    /// <summary>
    /// FB
    /// </summary>
    private void SetButtonFB()
    {
        goBtn.SetActive(true);

        UISprite goBtnSprite = goBtn.GetComponent<UISprite>();
        if (goBtnSprite != null)
        {
            goBtnSprite.spriteName = "Button_Square_Navy";
        }
        goButtonText.text = "前往FB";
    }

    private void SetButtonCloudBackup()
    {
        if (MissionData.MissionCategoryId == cloudBackupMissionCategoryId)
        {
            goBtn.SetActive(true);
            UISprite goBtnSprite = goBtn.GetComponent<UISprite>();
            if (goBtnSprite != null)
            {
                goBtnSprite.spriteName = "Button_Square_Blue";
            }
            goButtonText.text = UIManager.LocalizeKey("MISSION_NOT_CLEAR_BTN_CLOUD");
        }
        else
        {
            SetButtonClose();
        }
    }

    /// <summary>
    /// Players not in a guild get the search label, and GoQuestWithBrother then opens the guild
    /// search instead of closing.
    /// </summary>
    private void SetButtonBrotherQuest()
    {
        goBtn.SetActive(true);
        if (IsNoBrother())
        {
            goButtonText.text = UIManager.LocalizeKey("BROTHER_MISSION_GO_SEARCH");
        }
        else
        {
            goButtonText.text = UIManager.LocalizeKey("BROTHER_MISSION_GO_QUEST");
        }
    }

    private void SetButtonMakeBrother()
    {
        goBtn.SetActive(true);
        goButtonText.text = UIManager.LocalizeKey("BROTHER_MISSION_GO_SEARCH");
    }

    private void SetButtonMakeTeam()
    {
        goBtn.SetActive(true);
        goButtonText.text = UIManager.LocalizeKey("MISSION_TEAM_ENTRY");
    }

    private void SetButtonMakeWeapon()
    {
        goBtn.SetActive(true);
        goButtonText.text = UIManager.LocalizeKey(string.Empty);
    }

    //YouTube
    private void SetButtonYoutube()
    {
        if (MissionData.MissionCategoryId == youtubeMissionCategoryId)
        {
            goBtn.SetActive(true);
            UISprite goBtnSprite = goBtn.GetComponent<UISprite>();
            if (goBtnSprite != null)
            {
                goBtnSprite.spriteName = "Button_Square_Alt2";
            }
            goButtonText.text = UIManager.LocalizeKey("MISSION_NOT_CLEAR_BTN_YOUTUBE");
        }
        else
        {
            SetButtonClose();
        }
    }

    private void SetButtonBrotherEvent()
    {
        goBtn.SetActive(true);
        if (IsNoBrother())
        {
            goButtonText.text = UIManager.LocalizeKey("BROTHER_MISSION_GO_SEARCH");
        }
        else
        {
            goButtonText.text = UIManager.LocalizeKey("BROTHER_MISSION_GO_EVENT");
        }
    }

    private void SetButtonLineat()
    {
        goBtn.SetActive(true);
        UISprite goBtnSprite = goBtn.GetComponent<UISprite>();
        if (goBtnSprite != null)
        {
            goBtnSprite.spriteName = "Button_Square_Emphasize";
        }
        goButtonText.text = UIManager.LocalizeKey("MISSION_NOT_CLEAR_BTN_LINE");
    }

    private void SetButtonLobi()
    {
        goBtn.SetActive(true);
        UISprite goBtnSprite = goBtn.GetComponent<UISprite>();
        if (goBtnSprite != null)
        {
            goBtnSprite.spriteName = "Button_Square_Alt";
        }
        goButtonText.text = UIManager.LocalizeKey("MISSION_NOT_CLEAR_BTN_LOBI");
    }

    private void SetWebViewButton()
    {
        if (MissionData.IsTutorialMissionWebView)
        {
            MyMonsterWebViewButton.SetActive(true);
        }
        else
        {
            MyMonsterWebViewButton.SetActive(false);
        }
    }

    /// <summary>
    /// Returns early during a tutorial or when multiplayer is unavailable. The popup still hides in
    /// those cases, because OpenGoButtonWindow keeps hideWindow true for MultiLobby.
    /// </summary>
    private void OpenMultiplayWindow()
    {
        if (TutorialManager.Instance.IsTutorial) return;
        if (MultiplayerSystem.Instance.IsUnavailable())
        {
            return;
        }
        UIManager.ShowModal("PopupMultiplayerJoin", null);
    }

    private void OpenGacha()
    {
        UIManager.ChangeScreen("ScreenGachaTop", null);
    }

    private void OpenFreeGacha()
    {
        Dictionary<string, object> data = new Dictionary<string, object>();
        data.Add("GachaHeaderId", 1);
        UIManager.ChangeScreen("ScreenGachaTop", data);
    }

    private void OpenMonsterCamp()
    {
        UIManager.ChangeScreen("ScreenMonsterManage", null);
    }

    private void OpenMonsterAlbum()
    {
        UIManager.ChangeScreen("ScreenMonsterAlbumList", null);
    }

    /// <summary>
    /// Off the world map it switches screens with a jump flag. On the world map it finds the mana
    /// well action by tag, uses its required path and progress to locate the map object, and moves
    /// the camera there. It does nothing if any lookup returns null.
    /// </summary>
    private void MoveManaWell()
    {
        if (UIManager.CurrentScreen().GetType() != typeof(ScreenWorldMap))
        {
            Dictionary<string, object> dic = new Dictionary<string, object>();
            dic.Add("JumpToManaIzumi", true);
            UIManager.ChangeScreen("ScreenWorldMap", dic);
        }
        else
        {
            WorldMap wMap = WorldMapDataManager.Instance.WorldMapObj.GetComponent<WorldMap>();
            WorldMapAction wAction = WorldMapDataManager.Instance.GetActionByTag("Action:Mana_Well");
            if (wMap != null && wAction != null)
            {
                int path = wAction.RequiredPath;
                int progress = wAction.RequiredProgress;
                MapObject target = wMap.GetPathByNumber(path).GetObjectAt(progress);
                if (target != null)
                {
                    wMap.MoveCameraToObject(target, wMap.DefaultZoomToPercent());
                }
            }
        }
    }

    /// <summary>
    /// Off the world map it switches screens with a PvP jump flag. On the map it moves the camera
    /// to the first object of path 45 and touches it once the camera arrives.
    /// </summary>
    private void MovePVP()
    {
        if (UIManager.CurrentScreen().GetType() != typeof(ScreenWorldMap))
        {
            Dictionary<string, object> dic = new Dictionary<string, object>();
            dic.Add("JumpToPvp", true);
            UIManager.ChangeScreen("ScreenWorldMap", dic);
        }
        else
        {
            WorldMap wMap = WorldMapDataManager.Instance.WorldMapObj.GetComponent<WorldMap>();
            if (wMap != null)
            {
                MapPath path45 = wMap.GetPathByNumber(45);
                int progressIndex = path45.GetProgress();
                for (; progressIndex >= 0; --progressIndex)
                {
                    if (path45.GetObjectAt(progressIndex) == null)
                    {
                        break;
                    }
                }
                if (progressIndex < 0)
                {
                    progressIndex = 0;
                }
                var obj = path45.GetObjectAt(0);
                {
                    if (obj != null)
                    {
                        wMap.MoveCameraToObject(obj, wMap.DefaultZoomToPercent(), () => { obj.ForceTouch(); });
                    }
                }
            }
        }
    }

    /// <summary>
    /// Finds the first treasure-event entry whose eventId matches the mission, then returns the
    /// position of that information id in informationListItems. For example, a match at index 4
    /// returns 4. No match, a zero information id or an empty list all return 0.
    /// </summary>
    private int GetEventInfo()
    {
        //イベントに紐づく情報を探す
        int eventId = MissionData.EventId;
        int informationId = 0;
        List<TreasureEventInfo> treasureEventList = masterDataManager.Instance.worldQuestData.treasureEventInfo;
        if (treasureEventList != null)
        {
            foreach (var temp in treasureEventList)
            {
                if (temp.eventId == eventId)
                {
                    informationId = temp.informationId;
                    break;
                }
            }
            if (informationId != 0)
            {
                for (int i = 0; i < masterDataManager.Instance.userEtcData.informationListItems.Length; i++)
                {
                    if (masterDataManager.Instance.userEtcData.informationListItems[i].InformationId == informationId)
                    {
                        return i;
                    }
                }
            }
        }
        return 0;
	}

    /// <summary>
    /// DestinationId is treated directly as an information id. Unlike OpenEventInfo, a match at
    /// index 0 is accepted here. Nothing opens if the id is not positive or is not found.
    /// </summary>
    private void OpenDistnationInfo()
    {
        int informationId = MissionData.DestinationId;
        if (informationId > 0)
        {
            for (int i = 0; i < masterDataManager.Instance.userEtcData.informationListItems.Length; i++)
            {
                if (masterDataManager.Instance.userEtcData.informationListItems[i].InformationId == informationId)
                {
                    Dictionary<string, object> dic = new Dictionary<string, object>();
                    dic.Add("index", i);
                    UIManager.ShowModal("PopupNewsInfo", dic);
                    break;
                }
            }
        }
    }

    /// <summary>
    /// Opens the news popup only for an index above 0, using the same rule as SetButtonEventCheck.
    /// </summary>
    private void OpenEventInfo()
    {
        int eventIndex = GetEventInfo();
        if (eventIndex > 0)
        {
            Dictionary<string, object> dic = new Dictionary<string, object>();
            dic.Add("index", eventIndex);
            UIManager.ShowModal("PopupNewsInfo", dic);
        }
    }

    private void OpenMissionWebview()
    {
        Dictionary<string, object> queryParam = new Dictionary<string, object>();
        // The URL is the master-data web-view path with the mission id appended as text.
        queryParam["url"] = masterDataManager.Instance.missionWebviewPath + MissionData.MissionId.ToString();
        queryParam["title"] = UIManager.LocalizeKey("MISSION_OPEN_WEBVIEW_TITLE");
        UIManager.ShowModal("ModalWebWindow", queryParam);
    }

    private void MoveCurrentStage()      // 現在クエストのマップへ飛ぶ
    {
        Debug.Log("mobecurrent stage");
        if (UIManager.CurrentScreen().GetType() != typeof(ScreenWorldMap))
        {
            UIManager.ChangeScreen("ScreenWorldMap", null);
        }
        else
        {
            WorldMap wMap = WorldMapDataManager.Instance.WorldMapObj.GetComponent<WorldMap>();
            if (wMap != null)
            {
                wMap.MoveCameraToPlayer();
            }
        }
    }

    /// <summary>
    /// A DestinationId of 0 opens the event list on its schedule tab; any other value jumps to that
    /// stage.
    /// </summary>
    private void MoveEventStageOrSchedule()      // イベント用
    {
        if (MissionData.DestinationId == 0)
        {
            OpenScheduleList();
        }
        else
        {
            MoveDestinationStage();
        }
    }

    private void MoveEventStageOrWiki()      // イベント用
    {
        if (MissionData.DestinationId == 0)
        {
            OpenSheduleWiki();
        }
        else
        {
            MoveDestinationStage();
        }
    }

    /// <summary>
    /// A player who is already in a guild just closes the popup with the list-recall flag cleared.
    /// Without a guild, the search or hint opens.
    /// </summary>
    private void GoQuestWithBrother()
    {
        if (IsNoBrother())
        {
            OpenBrotherSearch();
        }
        else
        {
            GoCloseModal();
        }
    }

    private void GoEventListWithBrother()
    {
        if (IsNoBrother())
        {
            OpenBrotherSearch();
        }
        else
        {
            OpenEventList();
        }
    }

    /// <summary>
    /// The hint popup shows only while the stored flag is 0. The flag is set to 1 and saved at
    /// once, so later taps go straight to the guild top.
    /// </summary>
    private void OpenBrotherSearch()
    {
        if (TeldevoPrefs.GetInt(TeldevoPrefs.GKEY.IS_GUILD_HINT_DISPLAY) == 0)
        {
            Dictionary<string, object> param = new Dictionary<string, object> { { "route", PopupBrotherHint.BeforeRoute.MissionChallenge } };
            UIManager.ShowModal("PopupGuildHint", param);
            // 一応戻しておく
            TeldevoPrefs.SetInt(TeldevoPrefs.GKEY.IS_GUILD_HINT_DISPLAY, 1);
//#28227 最初の説明モーダル画面でモーダルを閉じても、次の画面でイベント演出が始まってしまう問題を修正
            TeldevoPrefs.Save();
        }
        else
        {
            Singleton<GuildManager>.Instance.ShowCurrentGuildTop(null, false, false);
        }
    }

    /// <summary>
    /// Does nothing if WindowIndicator or its footer is missing. It runs after the popup has
    /// hidden, as the TeamEntry closeEvent.
    /// </summary>
    private void OpenTeamEntry()
    {
        var window = UIManager.GetWindow("WindowIndicator") as WindowIndicator;
        if (window != null && window.footer != null)
        {
            window.footer.ChangeToGuildTop();
        }
    }

    private void GoCloseModal()
    {
        recallListOnHide = false;
        Hide();
    }

    private void OpenShowMissionCondition()
    {
        Dictionary<string, object> dic = new Dictionary<string, object>();
        dic.Add("TipsTitle", UIManager.LocalizeKey("MISSION_CONDITION_POP_TITLE"));
        // MissionData.Message is used as a localization key, not as display text.
        dic.Add("TipsMessage", UIManager.LocalizeKey(MissionData.Message));
        UIManager.ShowModal("PopupTips", dic);
    }

    private void OpenSheduleWiki()
    {
        string url = UIManager.LocalizeKey("URL_WIKI_SCHEDULE", "http://official.example");
        Application.OpenURL(url);
    }

    private void OpenScheduleList()
    {
        Dictionary<string, object> dic = new Dictionary<string, object>();
		dic.Add("WorldQuestData", masterDataManager.Instance.worldQuestData);
        dic.Add("OpenScheduleTab", true);
        UIManager.ShowModal("PopupEventList", dic);
    }

    private void OpenEventList()
    {
        Dictionary<string, object> dic = new Dictionary<string, object>();
        dic.Add("WorldQuestData", masterDataManager.Instance.worldQuestData);
        UIManager.ShowModal("PopupEventList", dic);
    }

    /// <summary>
    /// The FromMission parameter is stored on the shared world quest data before either navigation
    /// path runs. Off the world map the jump target travels in the screen data; on the map
    /// JumpToLevel is called directly. Nothing happens for ids that are not positive.
    /// </summary>
    private void MoveDestinationStage()
    {
        Debug.Log("moveto stage:" + MissionData.DestinationId);
        int questId = MissionData.DestinationId;
        if (questId > 0)
        {
            Dictionary<string, object> etcParam = new Dictionary<string, object>();
            etcParam.Add("FromMission", true);
            masterDataManager.Instance.worldQuestData.popupNoEntryEtcParam = etcParam;
            if (UIManager.CurrentScreen().GetType() != typeof(ScreenWorldMap))
            {
                Dictionary<string, object> dic = new Dictionary<string, object>();
                dic.Add("JumpToLevel", questId);
                dic.Add("ForceTouchJump", true);
                UIManager.ChangeScreen("ScreenWorldMap", dic);
            }
            else
            {
                WorldMap wMap = WorldMapDataManager.Instance.WorldMapObj.GetComponent<WorldMap>();
                if (wMap != null)
                {
                    wMap.JumpToLevel(questId, false, true);
                }
            }
        }
    }

    /// <summary>
    /// The WorldMap component has to be found even for the screen-change path, because that path
    /// sits inside the wMap null check. On the map the camera moves to the advent object and
    /// touches it once it arrives.
    /// </summary>
    private void MoveDestinationPosition()
    {
        Debug.Log("moveto position:" + MissionData.DestinationId);
        int id = MissionData.DestinationId;
        if (id > 0)
        {
            WorldMap wMap = WorldMapDataManager.Instance.WorldMapObj.GetComponent<WorldMap>();
            if (wMap != null)
            {
                if (UIManager.CurrentScreen().GetType() != typeof(ScreenWorldMap))
                {
                    Dictionary<string, object> dic = new Dictionary<string, object>();
                    dic.Add("JumpToWorldPosition", id);
                    UIManager.ChangeScreen("ScreenWorldMap", dic);
                }
                else
                {
                    var obj = wMap.GetAdventMapObject(id);
                    if (obj != null)
                    {
                        wMap.MoveCameraToObject(obj, wMap.DefaultZoomToPercent(), () => { obj.ForceTouch(); });
                    }
                }
            }
        }
    }

    /// <summary>
    /// DestinationId is looked up as a monster id, and the piece info popup opens only if master
    /// data has that monster. The popup gets this window as its parent.
    /// </summary>
    private void OpenChunkInfo()
    {
        monsterMasterData monsterMaster = masterDataManager.Instance.getMonsterMasterData(MissionData.DestinationId);
        if (monsterMaster != null)
        {
            Dictionary<string, object> dic = new Dictionary<string, object>();
            dic.Add("ParentWindow", this);
            dic.Add("monsterId", monsterMaster.MonsterId);

            UIManager.ShowModal("PopupMonsterPieceInfo", dic);
        }
    }

    private void OpenFriendInvite()
    {
        UIManager.ShowModal("PopupInvite", null);
    }

    /// <summary>
    /// Membership comes from GuildManager at each call, so the labels and actions reflect the guild
    /// state at that moment.
    /// </summary>
    private bool IsNoBrother()
    {
        if (!Singleton<GuildManager>.Instance.IsInGuild())
        {
            return true;
        }
        return false;
    }

    #region Properties

    [SerializeField] GameObject MissionMainObj;

    // ミッション詳細文章
    [SerializeField]
    private UILabel description;

    /// <summary>
    /// Receives the same description text as description in both SetMissionData and
    /// ReloadMissionData.
    /// </summary>
    [SerializeField]
    private UILabel descriptionsh;

    // ミッション達成のヒント
    [SerializeField]
    private UILabel hintMessageLabel;

    // 報酬のヘッダー
    [SerializeField]
    private UILabel prizeTitle;

    // ミッション名
    [SerializeField]
    private UILabel titleLabel;

    // タイトルミッションのステータス
    [SerializeField]
    private UILabel titleGradeLabel;

    [SerializeField]
    private GameObject headerTitleNormalObj;

    [SerializeField]
    private GameObject headerTitleMyMonsterObj;

    [SerializeField]
    private GameObject headerTitleGuildObj;

    // ミッションの期間制限情報表示コンテナ
    [SerializeField]
    private GameObject LimitationMissionObj;

    // 制限時間
    [SerializeField]
    private UILabel LimitationMissionTime;

    // 戻るボタン
    [SerializeField]
    private GameObject closeBtn;

    // ミッション達成条件確認ボタン
    [SerializeField]
    private GameObject missionConditionBtn;

    // GOボタン
    [SerializeField]
    private GameObject NormalGoBtn;

    //NormalGoボタンのTextLabel
    [SerializeField]
    private UILabel NormalGoButtonText;

    //MyMonster用のWebページを開くボタン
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
    private UITexture m_missionWebImageTexture;

    [SerializeField]
    private UISprite m_missionRankIcon;

    [SerializeField]
    private UILabel missionCategoryText;

    [SerializeField]
    private GameObject rewardNumObject;

    [SerializeField]
    private UILabel rewardNumLabel;

    [SerializeField]
    private Transform m_gradeWidgetLocator;

    [SerializeField]
    private GameObject m_gradeWidgetCloseBtn;

    [SerializeField]
    private GameObject m_missonChallengeButtons;

    [SerializeField]
    private GameObject m_newNotificationButtons;

    /// <summary>
    /// These four fields are assigned at runtime, not in the inspector. goBtn and goButtonText are
    /// set by SetGoBtn before any SetButton* method runs.
    /// </summary>
    WidgetGradeChallenge gradeWidget;
    UILabel rewardNumNameLabel;
    GameObject goBtn;
    UILabel goButtonText;


    //タイトルクリア済みの場合クローズしてもリストを再取得する
    private bool recallListOnHide;
    private BoxCollider m_containerCollider;


    #endregion

    #region PrivateVal
    /// <summary>
    /// Cache behind MissionData. ReloadMissionData sets it to null to force a fresh lookup.
    /// </summary>
    private Mission _MissionData;
    private bool needCountDown;
    /// <summary>
    /// Last value written to the countdown label: seconds below one day, a day count above it.
    /// </summary>
    private int lastRemTime;

    #endregion

    /// <summary>
    /// Carousel slots indexed 0 to 2 in the order SetPrizeWidget created them, or a single entry in
    /// single-prize mode.
    /// </summary>
    private List<GameObject> m_prizeObjectList = new List<GameObject>();

    #region CarouselData
    public float TweenTime = 0.4f;
    /// <summary>
    /// Number of carousel slots, matching VISIBLE_ITEM in SetPrizeWidget. The modulo arithmetic in
    /// MoveParty and finish depends on it.
    /// </summary>
    private int VisibleItem = 3;
    private PageIndicator m_Indicator;
    private Action m_cbMonsterAsset;
    /// <summary>
    /// Direction of the last move, kept so finish knows which side slot to recycle.
    /// </summary>
    private DIRECTION TempDirection;
    /// <summary>
    /// 0 when idle. MoveParty sets it to 1, and each of the two tween completions adds one modulo
    /// 3, so it returns to 0 only after both tweens finish.
    /// </summary>
    private int TweenCount = 0;
    /// <summary>
    /// Number of prizes in the carousel. It stays 0 for a single prize.
    /// </summary>
    private int PartyMax = 0;
    /// <summary>
    /// Slot index currently at the centre. PartyIndex is the prize index shown there.
    /// </summary>
    private int CurrentIndex = 0;
    private int PartyIndex = 0;
    private float m_swipTime = 0;
    #endregion

    #region Carousel
    /// <summary>
    /// The sign multiplies PARTYSIZE to give the x the outgoing slot tweens to: LEFT sends it to
    /// -500 and RIGHT to +500.
    /// </summary>
    public enum DIRECTION : int
    {
        LEFT = -1,
        RIGHT = 1,
    }

    /// <summary>
    /// Tweens the centre slot off to the side given by direction and the slot NextOrBack into x 0,
    /// then makes NextOrBack the centre. The holder's current x offset is reset to 0 and added to
    /// both moving slots, so they start from where they appear on screen.
    /// </summary>
    private void Move(int NextOrBack, DIRECTION direction)
    {
        GameObject targetObject = m_prizeObjectList[Mathf.Abs(CurrentIndex)];
        GameObject nextObject = m_prizeObjectList[NextOrBack];
        Vector3 tagetPosition = targetObject.transform.localPosition;
        Vector3 nextPosition = nextObject.transform.localPosition;
        float temp = m_holderObject.transform.localPosition.x;
        Util.SetX(m_holderObject.transform, 0);
        tagetPosition.x += temp;
        nextPosition.x += temp;
        targetObject.transform.localPosition = tagetPosition;
        nextObject.transform.localPosition = nextPosition;
        var moveTarget = targetObject.GetComponent<AlviVoTween>();
        moveTarget.Listener = this;
        ((AlviVoTweenMoveXTo)moveTarget.Tween).End = (int)direction * PARTYSIZE;
        moveTarget.DurationTime = TweenTime;
        moveTarget.Play();
        var nextTarget = nextObject.GetComponent<AlviVoTween>();
        nextTarget.Listener = this;
        ((AlviVoTweenMoveXTo)nextTarget.Tween).End = 0;
        nextTarget.DurationTime = TweenTime;
        nextTarget.Play();
        CurrentIndex = NextOrBack;
    }

    public void OnTweenStart(AlviVoTween context)
    {

    }

    public void OnTweenUpdate(float value, AlviVoTween context)
    {

    }

    /// <summary>
    /// Each of the two tweens started by Move ends here, and finish acts only after the second one.
    /// </summary>
    public void OnTweenComplete(AlviVoTween context)
    {
        finish();
    }

    public void OnTweenPause(AlviVoTween context)
    {

    }
    #endregion CarouselScrollMove

    // 指定アセットのページを開く
    public void SetCallbackMA(Action cb)
    {
        if (m_cbMonsterAsset != null)
        {
            Debug.LogWarning("m_cbMonsterAsset が既に設定されています");
        }
        m_cbMonsterAsset = cb;
    }

    public void APIAccessMA(APIAccessParameter Param)
    {
        APIAgent.Instance.Access(APIAccessId.ID.MONSTER_ASSETBUNDLE, this, "MASuccess", "MAFail", Param);
    }

    /// <summary>
    /// The callback is cleared before it is invoked, so a callback that registers a new one is not
    /// wiped afterwards.
    /// </summary>
    public void MASuccess()
    {
        if (m_cbMonsterAsset != null)
        {
            Action cb = m_cbMonsterAsset;
            m_cbMonsterAsset = null;
            cb();
        }
    }

    public void MAFail()
    {
        m_cbMonsterAsset = null;
    }

    public void SetEnabledCollider(bool isEnabled)
    {
        if( m_containerCollider != null )
        {
            m_containerCollider.enabled = isEnabled;
        }
    }

    /// <summary>
    /// Guild missions open a detail web page with the mission id appended. Notification-opened
    /// missions either animate to their map target or show the condition tips. Other missions do
    /// nothing here.
    /// </summary>
    public void LookMissionCondition()
    {
        if (MissionData.HeaderType == MissionHeaderType.Guild)
        {
            Dictionary<string, object> queryParam = new Dictionary<string, object>();
            queryParam["url"] = APIAgent.Instance.GetUrl(APIAgent.URL.URL_GUILD_MISSION_DETAIL) + MissionData.MissionId;
            queryParam["title"] = UIManager.LocalizeKey("MISSION_OPEN_WEBVIEW_TITLE");
            UIManager.ShowModal("ModalWebWindow", queryParam);
        }
        //新ミッションからの遷移だった場合
        else if (IsNewNotification)
        {
            MapObject mapObject = MissionData.GetTargetPosition();
            //ミッション通知からだった場合
            if (mapObject != null && UIManager.CurrentScreen().GetType() == typeof(ScreenWorldMap))
            {
                StartCoroutine(SetMissionConditionAnim(mapObject));
            }
            else
            {
                Dictionary<string, object> dic = new Dictionary<string, object>();
                dic.Add("TipsTitle", UIManager.LocalizeKey("MISSION_CONDITION_POP_TITLE"));
                string msg = UIManager.LocalizeKey(MissionData.Message);
                if (MissionData.MissionCategoryId == cloudBackupMissionCategoryId)
                {
                    msg = string.Format(msg, UIManager.LocalizeKey("UNIQUE_NOUN_GOOGLE"));
                }
                dic.Add("TipsMessage", msg);
                UIManager.ShowModal("PopupTips", dic);
            }
        }
    }
    /// <summary>
    /// Waits one frame, hides this popup and the parent notice popup, then resumes the notification
    /// sequence at this mission.
    /// </summary>
    public IEnumerator SetMissionConditionAnim(MapObject mapObject)
    {
        yield return new WaitForEndOfFrame();

        //Fadeモーダルを開く対策としこのクラスを閉じる
        this.Hide();

        PopupNewMissionNotice parentwindow = UIUtil.GetData<PopupNewMissionNotice>(m_data, "PopupNewMissionNotice", null);
        if (parentwindow != null)
        {
            parentwindow.Hide();
        }

        int resumeIndex = 0;
        // The loop does not break, so the last entry matching both id and event type wins. If none
        // matches, the index stays at 0.
        for (int i = 0; i < NotificationList.Count; ++i)
        {
            if (NotificationList[i].MissionId == MissionId && NotificationList[i].EventType == EventType)
            {
                resumeIndex = i;
            }
        }
        MissionManager.ShowMissionTargetPosition(mapObject, MissionData.MissionRank, resumeIndex, NotificationList);
    }

    /// <summary>
    /// Acts only once both tweens have completed, when TweenCount wraps to 0. It then re-allows
    /// swiping and moves the slot that is neither centre nor just-moved to the far side, loaded
    /// with the next prize. For example, after a LEFT move to CurrentIndex 1 with PartyIndex 1 and
    /// 5 prizes, slot 2 moves to +500 and shows prize 2.
    /// </summary>
    private void finish()
    {
        TweenCount++;
        TweenCount %= 3;        
        if (TweenCount < 1)
        {
            GestureManager.Instance.CanSwipe = true;
            int leftIndex = Mathf.Abs((CurrentIndex + 1) % VisibleItem);
            int rightIndex = Mathf.Abs((CurrentIndex + (VisibleItem - 1)) % VisibleItem);
            if (TempDirection == DIRECTION.LEFT)
            {
                m_prizeObjectList[leftIndex].transform.localPosition = new Vector3(PARTYSIZE, 0, 0);
                int leftPartyIndex = Mathf.Abs((PartyIndex + 1) % PartyMax);
                UpdatePrize(leftPartyIndex, m_prizeObjectList[leftIndex]);
            }
            else
            {
                m_prizeObjectList[rightIndex].transform.localPosition = new Vector3(-PARTYSIZE, 0, 0);
                int rightPartyIndex = Mathf.Abs((PartyIndex + (PartyMax - 1)) % PartyMax);
                UpdatePrize(rightPartyIndex, m_prizeObjectList[rightIndex]);
            }
        }
    }

    /// <summary>
    /// Reuses an existing slot widget by re-running its Initialize with new prize data instead of
    /// creating a new widget.
    /// </summary>
    private void UpdatePrize(int index, GameObject prizeObject)
    {
        WidgetMissionDetailChallenge temp = prizeObject.GetComponent<WidgetMissionDetailChallenge>();
        var data = new Dictionary<string, object>();
        data.Add("PrizeData", MissionData.PrizeList[index]);
        data.Add("PopupMissionChallenge", this);
        temp.Initialize(data , null);
    }

    #region Function
    /// <summary>
    /// Swipes are ignored while a move is in progress (TweenCount is not 0). LEFT advances to the
    /// next prize and slot and RIGHT steps back. Adding PartyMax - 1 or VisibleItem - 1 keeps the
    /// modulo non-negative: with PartyIndex 0 and 5 prizes, RIGHT gives 4.
    /// </summary>
    private void MoveParty(DIRECTION direction)
    {
        if (TweenCount == 0)
        {
            TweenCount++;
            switch (direction)
            {
                case DIRECTION.LEFT:
                    TempDirection = DIRECTION.LEFT;
                    int leftIndex = 0;
                    leftIndex = Mathf.Abs((CurrentIndex + 1) % VisibleItem);
                    PartyIndex = Mathf.Abs((PartyIndex + 1) % PartyMax);
                    Move(leftIndex, direction);
                    break;
                case DIRECTION.RIGHT:
                    TempDirection = DIRECTION.RIGHT;
                    int rightIndex = 0;
                    rightIndex = Mathf.Abs((CurrentIndex + (VisibleItem - 1)) % VisibleItem);
                    PartyIndex = Mathf.Abs((PartyIndex + (PartyMax - 1)) % PartyMax);
                    Move(rightIndex, direction);
                    break;
                default:
                    break;
            }
            m_Indicator.UpdateIndicator(PartyIndex, true);
            rewardNumObject.SetActive(true);
            rewardNumLabel.text = UIManager.LocalizeKey("MISSION_PRIZE_PAGE_NUMS");
            // The localized text is used as a format string with a one-based page and the total,
            // so PartyIndex 1 of 5 formats with 2 and 5.
            rewardNumLabel.text = UIUtil.Format(rewardNumLabel.text, PartyIndex + 1, PartyMax);
        }
    }


    /// <summary>
    /// Registers the left and right move actions, in that order, against the holder object with
    /// GestureManager.
    /// </summary>
    private void SetSwipe()
    {
        List<Action> action = new List<Action>();
        action.Add(() => MoveParty(DIRECTION.LEFT));
        action.Add(() => MoveParty(DIRECTION.RIGHT));
        GestureManager.Instance.SetSwipeInfo(m_holderObject, action);
    }

    /// <summary>
    /// Builds a page indicator with one entry per prize, puts it on the non-blurred layer and
    /// parents it under m_indicatorPoint. It also shows the page counter from the start.
    /// </summary>
    private void LoadPartyIndicator()
    {
        UIBase Indicator = UIManager.LoadCommonWidget("PartyIndicator");
        m_Indicator = Indicator.GetComponent<PageIndicator>();
        m_Indicator.BuildIndicator(PartyMax, 4 , true);
        UIUtil.RecursiveLayerChange(Indicator.gameObject.transform, UIManager.LayerNoBlur);
        SetPanelDepthByParent(Indicator.gameObject.GetComponent<UIPanel>(), Depth.LOW_MID_1);
        NGUITools.AddChildWithoutInstantiate(m_indicatorPoint, Indicator.gameObject);
        m_Indicator.UpdateIndicator(PartyIndex , true);
        rewardNumObject.SetActive(true);
        rewardNumLabel.text = UIManager.LocalizeKey("MISSION_PRIZE_PAGE_NUMS");
        rewardNumLabel.text = UIUtil.Format(rewardNumLabel.text, PartyIndex + 1, PartyMax);
        // Past 9 prizes the indicator shifts left 20 units per extra prize, so 12 prizes place it
        // at x -60.
        if (PartyMax > 9)
        {
            m_Indicator.gameObject.transform.localPosition = new Vector3(-20 * (PartyMax-9), m_Indicator.gameObject.transform.localPosition.y, m_Indicator.gameObject.transform.localPosition.z);
        }
    }
    #endregion
}
