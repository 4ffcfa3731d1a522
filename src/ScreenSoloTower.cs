/*
 * Drives the solo tower event screen. Initialize plays the event BGM, waits for the world map to
 * load before marking the screen READY, and asks the server for the tower info. When that request
 * succeeds, the first entry of the tower list picks one of three panels: a one-time introduction,
 * a score-reward announcement, or the normal panel with ranking and paged speed rewards. A failed
 * request is retried up to a limit, after which the screen returns to the world map. The panel
 * builders set the shared m_soloTowerInfo and m_viewMode, and Update only does work after the
 * normal panel has been built.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

public class ScreenSoloTower : UIScreen
{
    #region define

    #endregion

    /// <summary>
    /// Panel identifiers. Each value is also the index into the per-panel arrays such as
    /// GO_CLOSE_TXT, TX_BANNER, T_ITEM_NUM and GO_BATTLE_START, so FIRST_VIEW uses element 0,
    /// CLEAR_REWARD element 1 and NORMAL element 2.
    /// </summary>
    public class SOLO_TOWER_VIEW_MODE {
        public const int FIRST_VIEW    = 0;
        public const int CLEAR_REWARD  = 1;
        public const int NORMAL        = 2;
    }

    private enum DEBUG_TYPE
    {
        NONE = 0,
        FIRST_VIEW,
        SCORE_REWARD,
        SPEED_REWARD,
    };
    /// <summary>
    /// Event data taken from the first entry of the tower list in FetchSuccess. It stays null until
    /// a fetch succeeds, which keeps Update idle.
    /// </summary>
    private SoloTowerInfo m_soloTowerInfo = null;
    /// <summary>
    /// Counts failed fetches. With MaxRetry at 3, the first and second failures send the request
    /// again and the third returns to the world map, so at most three requests are made.
    /// </summary>
    private int RetryCount = 0;
    private int MaxRetry = 3;

    [SerializeField] private GameObject GO_GET_BADGE;
    [SerializeField] private GameObject GO_FIRST_VIEW_WRAP;
    [SerializeField] private GameObject GO_CLEAR_REWARD_WRAP;
    [SerializeField] private GameObject GO_NORMAL_WRAP;
    [SerializeField] private GameObject[] GO_BATTLE_START;
    [SerializeField] private GameObject GO_BATTLE_START_GRAY;
    [SerializeField] private GameObject GO_SPEED_CLEAR_WRAP;
    [SerializeField] private GameObject[] GO_BANNER;
    [SerializeField] private GameObject[] GO_CLOSE_TXT;

    [SerializeField] private UILabel[] T_EVENT_PERIOD;
    [SerializeField] private UITexture[] TX_BANNER;
    [SerializeField] private UILabel[] T_ITEM_NUM;
    [SerializeField] private UILabel[] T_BEST_SCORE_NUM;
    [SerializeField] private UILabel[] T_EVENT_COUNT;
    [SerializeField] private UILabel T_SCORE_BORDER_SCORE;
    
    [Header("score reward")]
    [SerializeField] private UILabel m_scoreRewardName;	
    [SerializeField] private GameObject	m_scoreRewardDrop;			// 報酬表示先
    [SerializeField] private UILabel T_RANKING_REWARD_NUM;
    [SerializeField] private UILabel T_RANKING_CLASS_NAME;
    [SerializeField] private UILabel T_RANKING_NICKNAME;
    [SerializeField] private GameObject GO_SPEED_SCORE;
    [SerializeField] private GameObject GO_SPEED_NO_REWARD;
    [SerializeField] private UILabel T_SPEED_CLEAR_REMAINING_TIME;

    [SerializeField] private GameObject GO_TRIANGLE_RIGHT;
    [SerializeField] private GameObject GO_TRIANGLE_LEFT;
    [SerializeField] private GameObject GO_BACKGROUND_OPEN;
    [SerializeField] private GameObject GO_BACKGROUND_CLOSE;
    [SerializeField] private GameObject GO_MONSTER_ICON;

    [SerializeField] private PageIndicator pageIndicator;
    [SerializeField]
    private UITexture[] m_backgrounds;

    /// <summary>
    /// The state stays LOADING until _WaitForLoadedMap finishes, independent of the server fetch
    /// started here.
    /// </summary>
    public override void Initialize(Dictionary<string, object> data, Action<Dictionary<string, object>> cb)
    {
		base.Initialize(data, cb); // コールバックを登録
        GameSoundManager.Instance.playBGM(GameSoundManager._SOUND_BGM._SOUND_BGM_SOLO_TOWER, -1, 0.0f, 0.0f, true, true );
        m_state = UIState.LOADING;
        StartCoroutine(_WaitForLoadedMap());

        // Every background texture slot gets the same general texture.
        var tex = AssetManager.GetGeneralTexture("Ordeal_image_bg_01");
        foreach (var bg in m_backgrounds)
        {
            bg.mainTexture = tex;
        }
        // Uses whatever tower list is already in the master data. InitNormalWrap calls it again so
        // the open or closed art follows the list as it stands after the fetch.
        ToggleBackground();
        BuildHeader();
        FetchSoloTowerInfo();
        GO_FIRST_VIEW_WRAP.SetActive(false);
        GO_CLEAR_REWARD_WRAP.SetActive(false);
        GO_NORMAL_WRAP.SetActive(false);

        // Shows the user's leader monster using its id, awakening and unlock values from the user
        // data.
        var widget = (MonsterIconLight)UIManager.LoadCommonWidget("WidgetMonsterIconLight", null, GO_MONSTER_ICON.transform, true);
        userData leaderData = masterDataManager.Instance.userDataInfo;
        widget.SetMonster(leaderData.LeaderMonster.MonsterId, false, leaderData.LeaderMonster.MonsterAwakend, 
                        leaderData.LeaderMonster.MonsterExUnlock, 0);
    }

    /// <summary>
    /// Shows the open background when any tower entry is valid, and the closed one when the list is
    /// null, empty or has no valid entry. Both are hidden first so exactly one ends up active.
    /// </summary>
    void ToggleBackground()
    {
        GO_BACKGROUND_OPEN.SetActive(false);
        GO_BACKGROUND_CLOSE.SetActive(false);
        bool openFlag = false;
        if (masterDataManager.Instance.worldQuestData.soloTowerInfoList != null && masterDataManager.Instance.worldQuestData.soloTowerInfoList.Count > 0)
            for (int i = 0; i < masterDataManager.Instance.worldQuestData.soloTowerInfoList.Count; i++)
                if (masterDataManager.Instance.worldQuestData.soloTowerInfoList[i].IsValid)
                    openFlag = true;
        if (openFlag)
            GO_BACKGROUND_OPEN.SetActive(true);
        else
            GO_BACKGROUND_CLOSE.SetActive(true);
    }
    
    /// <summary>
    /// Page scroll for the speed rewards, assigned only in InitNormalWrap; m_currentDataIndex is
    /// the page last synced into the badge, indicator and arrows.
    /// </summary>
    private PageScroll m_pageScroll;
    private int m_currentDataIndex;
    /// <summary>
    /// Current panel as a SOLO_TOWER_VIEW_MODE value. It starts at 0 (FIRST_VIEW) and is set at the
    /// end of each panel builder.
    /// </summary>
    private int m_viewMode;

    /// <summary>
    /// Runs every frame but only in the normal panel. The speed-clear countdown label is rewritten
    /// each frame, while badge and arrows are re-evaluated only when the scroll's page differs from
    /// the last synced one.
    /// </summary>
    public void Update()
    {
        if (m_soloTowerInfo == null || m_pageScroll == null || m_viewMode != SOLO_TOWER_VIEW_MODE.NORMAL)
            return;
        T_SPEED_CLEAR_REMAINING_TIME.text = GetCountDownTimeText(m_soloTowerInfo.GetSpeedClearRemainingSec());
        if (m_currentDataIndex != m_pageScroll.DataIndex)
        {
            _SetSpeedRewardStatus();
        }
    }

    /// <summary>
    /// The badge is evaluated against the page scroll's current index, so it matches the visible
    /// page. The stored index is synced after that check.
    /// </summary>
    private void _SetSpeedRewardStatus()
    {
        GO_GET_BADGE.SetActive(false);
        var speedReward = m_soloTowerInfo.GetSpeedReward();
        // A page index beyond the reward list leaves the badge hidden.
        if (speedReward.Count > m_pageScroll.DataIndex)
        {
            if (speedReward[m_pageScroll.DataIndex].IsGet)
                GO_GET_BADGE.SetActive(true);
        }
        if (m_pageScroll.DataIndex != m_currentDataIndex)
        {
            m_currentDataIndex = m_pageScroll.DataIndex;
            // Skips the indicator when it has no bulbs, as when InitNormalWrap never built it
            // because there was at most one reward.
            if (pageIndicator.BulbCount > 0)
                pageIndicator.UpdateIndicator(m_currentDataIndex);
        }
        GO_TRIANGLE_LEFT.SetActive(m_pageScroll.IsMovable(PageScroll.DIRECTION.LEFT));
        GO_TRIANGLE_RIGHT.SetActive(m_pageScroll.IsMovable(PageScroll.DIRECTION.RIGHT));
    }

    /// <summary>
    /// Intro panel: its tweens are replayed from the start each time it is shown.
    /// </summary>
    private void InitFirstViewWrap()
    {
        _InitUI(0);
        PlayTween(GO_FIRST_VIEW_WRAP);
        m_viewMode = SOLO_TOWER_VIEW_MODE.FIRST_VIEW;
    }

    /// <summary>
    /// Announces only the first score ranking reward: the border score, the reward name inside a
    /// localized template, and a tappable drop item widget.
    /// </summary>
    private void InitScoreRewardWrap()
    {       
        _InitUI(1);
        GO_CLEAR_REWARD_WRAP.SetActive(true);
        List<RankingRewardData> scoreReward = m_soloTowerInfo.GetScoreRankingRewrd();
        DebugEx.Assert(scoreReward.Count > 0, "報酬が未設定");
        var idx = 0;
        if (scoreReward.Count > 0)
        {
            // Formatted with thousands separators, e.g. 1234567 becomes "1,234,567" and 0 stays
            // "0".
            T_SCORE_BORDER_SCORE.text = scoreReward[idx].border.ToString("#,##0");
            UIUtil.SetText(m_scoreRewardName, string.Format(UIManager.LocalizeKey("SOLO_TOWER_TOP_ARRIVAL_TEXT_01", "{0}"), scoreReward[idx].RewardName));
            var dropItem = new DropItem((AssetData.CATEGORY)scoreReward[idx].assetCategory, scoreReward[idx].assetId, string.Empty, DropItem.ITEM_STATE.NONE, 0);
            dropItem.Num = scoreReward[idx].num;
            var data = new Dictionary<string, object>();
            data.Add("DropItem", dropItem);
            data.Add("IsForceDispNum", true);
            data.Add("IsUseText", true);

            // The widget is loaded without a parent and then attached as a child of
            // m_scoreRewardDrop.
            var go = ((Component)UIManager.LoadCommonWidget("DropItemObject", data, null, true)).gameObject;
            NGUITools.AddChildWithoutInstantiate(m_scoreRewardDrop, go);
            if(go != null) {
                ((Component)go.transform).GetComponent<DropItemObject>().setTouchenabled(true);
            }
        }
        m_viewMode = SOLO_TOWER_VIEW_MODE.CLEAR_REWARD;
    }

    /// <summary>
    /// Builds the normal panel: ranking prize, class and nickname, then one page per speed reward,
    /// opening on the first reward whose remainingNum is above zero. The battle start button and
    /// the speed clear section follow the event's validity.
    /// </summary>
    private void InitNormalWrap()
    {
        _InitUI(2);
        GO_NORMAL_WRAP.SetActive(true);
        UpdateItemNum();
        if (m_soloTowerInfo == null)
            return;
        // ランキング報酬取得
        List<RankingScoreData.ClassPrize> prize = m_soloTowerInfo.rankingScore.rankingRewardList;
        // Each prize overwrites the same label, so it ends up showing the last prize's num. An
        // empty list leaves the label as it was.
        for (int i = 0; i < prize.Count; i++)
        {
            T_RANKING_REWARD_NUM.text = prize[i].num.ToString("#,##0");
        }
        T_RANKING_CLASS_NAME.text = m_soloTowerInfo.rankingScore.className;
        T_RANKING_NICKNAME.text = masterDataManager.Instance.userDataInfo.Name;

        // 報酬取得
        List<RankingRewardData> lrankingRewardData = m_soloTowerInfo.GetSpeedReward();
        var pageScrollData = new List<Dictionary<string, object>>();
        // Stops at the first reward with remainingNum above zero and marks it gettable. If none
        // qualifies, m_currentDataIndex keeps its previous value, 0 on a first build.
        for (int i = 0; i < lrankingRewardData.Count; i++) {

            if(lrankingRewardData[i].remainingNum > 0 ) {
                //まだ取得されていない報酬が見つかったらスピードスコア画面で表示を開始する
                m_currentDataIndex = i;
                lrankingRewardData[i].isGettable = true;
                break;
            }
        }
        // The indicator is shown and built only for two or more rewards; with zero or one reward
        // it stays hidden.
        pageIndicator.gameObject.SetActive(lrankingRewardData.Count > 1);
        if (lrankingRewardData.Count > 1)
        {
            pageIndicator.Initialize(null, null);
            pageIndicator.BuildIndicator(lrankingRewardData.Count, 20, true);
            pageIndicator.UpdateIndicator(m_currentDataIndex);
        }

        // The no-reward notice shows only when the speed reward list is empty.
        GO_SPEED_NO_REWARD.SetActive(lrankingRewardData.Count == 0);
        for (int i = 0; i < lrankingRewardData.Count; i++)
        {
            var data = new Dictionary<string, object>();
            data.Add("RankingRewardData", lrankingRewardData[i]);
            pageScrollData.Add(data);
        }
        // For a valid event the live start button and the speed clear section are shown. Otherwise
        // the grey button replaces the live one and the speed clear section is hidden.
        if (m_soloTowerInfo.IsValid)
        {
            GO_BATTLE_START[SOLO_TOWER_VIEW_MODE.NORMAL].SetActive(true);
            GO_BATTLE_START_GRAY.SetActive(false);
            GO_SPEED_CLEAR_WRAP.SetActive(true);
        }
        else
        {
            GO_BATTLE_START[SOLO_TOWER_VIEW_MODE.NORMAL].SetActive(false);
            GO_BATTLE_START_GRAY.SetActive(true);
            GO_SPEED_CLEAR_WRAP.SetActive(false);
        }

        // Each page gets a dictionary holding its RankingRewardData under that key and is rendered
        // by the WidgetSpeedScore widget. The scroll opens on m_currentDataIndex.
        m_pageScroll = GO_SPEED_SCORE.transform.GetComponent<PageScroll>();
        m_pageScroll.SetData("WidgetSpeedScore", pageScrollData, m_currentDataIndex);
        // Syncs badge, indicator and arrows with the opening page right away, because Update only
        // calls this when the page index differs from m_currentDataIndex.
        _SetSpeedRewardStatus();

        ToggleBackground();

        // Set last, so Update starts working only after m_pageScroll and its data are in place.
        m_viewMode = SOLO_TOWER_VIEW_MODE.NORMAL;
    }

    /// <summary>
    /// Fills the panel at index, a SOLO_TOWER_VIEW_MODE value: close notice, prize banner, event
    /// end time, key item count, best score, count message, and for indices above 0 the grey state
    /// of the battle start button. Label and banner slots are null-checked, so a panel may leave
    /// any of them empty.
    /// </summary>
    private void _InitUI(int index)
    {
        // 終了イベント
        if (m_soloTowerInfo.IsValid)
        {
            // The close notice shows only when the event is no longer valid.
            GO_CLOSE_TXT[index].SetActive(false);
        }
        else
        {
            GO_CLOSE_TXT[index].SetActive(true);
        }
        {
            // The callback loads the downloaded file from filePath and assigns it to this panel's
            // banner only when both the texture and the slot exist.
            Texture tex = null;
            System.Action cb = ( ()=>{
                tex = AssetManager.LoadTexture(m_soloTowerInfo.prizeBannerImageData.filePath
                                               , 1, 1
                                               , TextureFormat.RGBA4444
                                               , false
                                               , false
                );

                if(tex != null && TX_BANNER[index] != null){
                        TX_BANNER[index].mainTexture = tex;
                }
            });

            // The download starts only when url is not null and filePath is not empty.
            if( m_soloTowerInfo.prizeBannerImageData.url != null
                 && m_soloTowerInfo.prizeBannerImageData.filePath != string.Empty
                 && m_soloTowerInfo.prizeBannerImageData.url != null
                 && m_soloTowerInfo.prizeBannerImageData.filePath != string.Empty  )
            {
                DownloadManager.Instance.StartDownloadRawImage (m_soloTowerInfo.prizeBannerImageData.filePath, m_soloTowerInfo.prizeBannerImageData.url, m_soloTowerInfo.prizeBannerImageData.filePath, cb);
            }
        }

        // 有効期限
        string str = UIManager.LocalizeKey("SCHEDULE_ITEM_OPEN", "{0}まで");
        if (T_EVENT_PERIOD[index] != null)
        {
            T_EVENT_PERIOD[index].text = string.Format(str, CalcTimeString.GetTimeStringForEventEnd(m_soloTowerInfo.closeTime));
        }

        // Number of solo tower key items the user holds, formatted with thousands separators.
        var itemCnt = masterDataManager.Instance.userDataInfo.GetItemCount((int)ItemData.CATEGORY.SOLO_TOWER_KEY);
        if(T_ITEM_NUM[index] != null )
        {
            T_ITEM_NUM[index].text = itemCnt.ToString("#,##0");
        }

        if (T_BEST_SCORE_NUM[index] != null)
        {
            T_BEST_SCORE_NUM[index].text = m_soloTowerInfo.rankingScore.score.ToString("#,##0");
        }
        // Index 0, the intro panel, never greys its button. The other panels grey it when the
        // event is no longer valid.
        if (index > 0)
        {
            SetGray(GO_BATTLE_START[index], !m_soloTowerInfo.IsValid);
        }
        if (T_EVENT_COUNT[index] != null)
        {
            T_EVENT_COUNT[index].text = m_soloTowerInfo.CountMessage;
        }

    }
    /// <summary>
    /// Greys a button by disabling its BoxCollider, so it stops taking taps, and by tinting its
    /// sprite and its child label "Normal" to 0.678 per channel. False restores white and the
    /// collider. The object must have both components and that child.
    /// </summary>
    private void SetGray(GameObject obj, bool flg)
    {
        if(flg)
        {
            obj.GetComponent<BoxCollider>().enabled = false;
            obj.GetComponent<UISprite>().color = new Color(0.678f, 0.678f, 0.678f, 1.0f);
            obj.transform.FindChild("Normal").GetComponent<UILabel>().color = new Color(0.678f, 0.678f, 0.678f, 1.0f);
        }
        else
        {
            obj.GetComponent<BoxCollider>().enabled = true;
            obj.GetComponent<UISprite>().color = new Color(1, 1, 1, 1.0f);
            obj.transform.FindChild("Normal").GetComponent<UILabel>().color = new Color(1, 1, 1, 1.0f);
        }
    }


    private string GetCountDownTimeText(int sec)
    {
        return (CalcTimeString.GetTimeStringFromSecond(sec));
    }

    /// <summary>
    /// Re-runs _InitUI for whatever m_viewMode holds at the time of the call, refreshing the key
    /// count along with the other labels of that panel.
    /// </summary>
    private void UpdateItemNum()
    {
        _InitUI(m_viewMode);
    }

    /// <summary>
    /// When the request ends, the API agent calls FetchSuccess or FetchFail by name on this screen.
    /// </summary>
    private void FetchSoloTowerInfo()
    {
        APIAccessParameter param = new APIAccessParameter();

        APIAgent.Instance.Access(APIAccessId.ID.WORLD_SOLO_TOWER_INFO, this, "FetchSuccess", "FetchFail", param, false);
    }

    /// <summary>
    /// Takes the first tower entry and leaves for the world map if there is none.
    /// </summary>
    private void FetchSuccess()
    {
        if (masterDataManager.Instance.worldQuestData.soloTowerInfoList.Count > 0)
            m_soloTowerInfo = masterDataManager.Instance.worldQuestData.soloTowerInfoList[0];
        if (m_soloTowerInfo == null)
        {
            UIManager.ChangeScreen("ScreenWorldMap");
            return;
        }

        // A stored 1 means OnNextView already ran, so the intro is skipped; otherwise the intro
        // shows only while the event is valid. Every remaining branch prefers the score reward
        // panel when a score ranking reward exists, else the normal panel.
        if (PlayerPrefs.GetInt("SoloTowerForceHowTo") != 1)
        {
            if (m_soloTowerInfo.IsValid)
            {
                InitFirstViewWrap();
            }
            else
            {
                if (m_soloTowerInfo.HasScoreRankingReward())
                {
                    InitScoreRewardWrap();
                }
                else
                {
                    InitNormalWrap();
                }
            }
        }
        else
        {
            if (m_soloTowerInfo.HasScoreRankingReward())
            {
                InitScoreRewardWrap();
            }
            else
            {
                InitNormalWrap();
            }
        }
    }

    private void FetchFail()
    {
        RetryCount++;
        if (RetryCount >= MaxRetry)
        {
            UIManager.ChangeScreen("ScreenWorldMap");
        }
        else
        {
            FetchSoloTowerInfo();
        }
    }

    /// <summary>
    /// Polls once per frame, first for the map's assets and then for the map itself. Only after
    /// both does it hide the world map, mark the screen READY and show the overlay chat.
    /// </summary>
    private IEnumerator _WaitForLoadedMap()
    {
        while (!WorldMapManager.CheckAssetsNowMap())
        {
            yield return new WaitForEndOfFrame();
        }
        while (!WorldMapManager.IsNowWorldMapLoaded())
        {
            yield return new WaitForEndOfFrame();
        }

        UIUtil.SetActive(WorldMapManager.GetNowWorldMap(), false);

        m_state = UIState.READY;

        Singleton<ChatManager>.Instance.ShowOverlayChat ();
    }

    /// <summary>
    /// The cache handling runs before the base class finishes the screen.
    /// </summary>
    public override void OnFinal()
    {
        UIManager.controlCacheBeforeChangeScreen();
        base.OnFinal();
    }

    public override void OnBack()
    {
        base.OnBack();
    }

    public void OnQuestStart()
    {
        var data = new Dictionary<string, object>();
        data.Add("SoloTowerInfo", m_soloTowerInfo);
        UIManager.ShowModal("PopupSoloTowerConfirm", data);
    }

    private void BuildHeader()
    {
        WindowIndicator window = (WindowIndicator)UIManager.ShowCommonWindow("WindowIndicator");
        window.footer.SwitchFooterTab(false);
        window.footer.SwitchBackButton(true);
        window.header.SwitchMembers(true);
    }

    /// <summary>
    /// Leaves the intro: stores the flag that skips it on later visits and saves it at once, opens
    /// the help page, then picks the next panel the same way FetchSuccess does.
    /// </summary>
    public void OnNextView()
    {
        PlayerPrefs.SetInt("SoloTowerForceHowTo", 1);
        PlayerPrefs.Save();
        OnHelp();
        GO_FIRST_VIEW_WRAP.SetActive(false);
        if (m_soloTowerInfo.HasScoreRankingReward())
        {
            InitScoreRewardWrap();
        }
        else
        {
            InitNormalWrap();
        }
    }

    public void OnTrade()
    {
        var data = new Dictionary<string, object>();
        data.Add("Type", (int)TradeExecute.SHOW_TYPE.SOLO_TOWER);
        // When the trade popup closes, UpdateItemNum refreshes the current panel so the key count
        // reflects the trade.
        UIManager.ShowModal("PopupTrade", data, x => UpdateItemNum());
    }

    public void OnRanking()
    {
        UIManager.ShowModal("PopupSoloTowerAllRanking");
    }

    public void OnHelp()
    {
        var data = new Dictionary<string, object>();

        string url = APIAgent.Instance.GetUrl(APIAgent.URL.URL_SOLOTOWR_INFO);
        // Help and reward open the same info URL with a type query, 0 here and 3 in OnReward, e.g.
        // base becomes base + "?type=0". Both use the same localized title.
        url = url + "?type=" + 0;
        data.Add("url", url);
        data.Add("title", UIManager.LocalizeKey("SCORE_EVENT_HELP"));
        UIManager.ShowModal("ModalWebWindow", data);
    }

    public void OnReward()
    {
        var data = new Dictionary<string, object>();

        string url = APIAgent.Instance.GetUrl(APIAgent.URL.URL_SOLOTOWR_INFO);
        url = url + "?type=" + 3;
        data.Add("url", url);
        data.Add("title", UIManager.LocalizeKey("SCORE_EVENT_HELP"));
        UIManager.ShowModal("ModalWebWindow", data);
    }

    /// <summary>
    /// Activating first matters because GetComponentsInChildren without includeInactive only finds
    /// tweens on active objects. Each tween found is reset and replayed from its start.
    /// </summary>
    private void PlayTween(GameObject go, bool isToActive = true)
    {
        if (isToActive) go.SetActive(true);
        var tweens = go.GetComponentsInChildren<UITweener>();
        for (var i = 0; i < tweens.Length; i++)
        {
            tweens[i].ResetToBeginning();
            tweens[i].Play();
        }
    }
}
