/*
 * Drives the astral map selection modal from loading to ready and then keeps its day/night display
 * current. Initialize calls SetupUI, which covers the screen with the white panel or the unlock
 * panel, and then starts PlayInitialEffect. PlayInitialEffect and SetupWidget run as coroutines
 * that coordinate through m_openAnimState. Once the flash stage is reached, DownloadCheck calls
 * the ASTRAL_TOP API and runs the download, then SetupWidget builds the map widget and sets
 * READY_WIDGET; the opening effect then finishes and sets FINISH, and only after that does the
 * state become READY. After setup, Update refreshes the countdown once a second; when it reaches
 * zero the API is requested again and ChangeTimezoneAnim swaps the day/night wraps behind a black
 * fade.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class ModalAstralMapSelect : UIWindow
{
    //--------------------
    // 定数定義
    //--------------------
    private const float WIDGET_SCALE = 1.2f;

    /// <summary>
    /// Seconds between countdown refreshes in Update.
    /// </summary>
    private const float TimeUpdateInterval = 1.0f;

    //--------------------
    // メンバ変数
    //--------------------
    [SerializeField]
    private ScrollViewSystem    ViewSystem      = null;     // マップ全体を含むスクロール(のコントローラ)

    [SerializeField]
    public UIScrollView         Scroll          = null;

    [SerializeField]
    private UISlider            Slider          = null;

    [SerializeField]
    private UIPanel             ButtonPanel     = null;     // 戻るボタンちゃん

    [SerializeField]
    private UIPanel             UnlockPanel     = null;     // アンロック表示など

    [SerializeField]
    private UIPanel             WhitePanel      = null;     // 準備画面の白

    [SerializeField]
    private UISprite            WhiteBG         = null;     // 準備画面の白

    [SerializeField]
    private UILabel             TimeZoneRemainLabel = null; // 時間帯更新までの残り時間

    [SerializeField]
    private GameObject          TimeZoneDayObj      = null; // 昼の表示

    [SerializeField]
    private GameObject          TimeZoneNightObj    = null; // 夜の表示

    [SerializeField]
    private UIPanel             BlackOutPanel       = null; // 遷移用の黒い画面

    [SerializeField]
    private Animation           BlackOutAnim        = null; // 遷移用の黒いアニメーション

    /// <summary>
    /// Stays null until SetupWidget instantiates the widget; ChangeTimezoneWrap does nothing while
    /// it is null.
    /// </summary>
    private WidgetAstralMapSelect m_widgetMapSelect = null; // マップ表示ウィジェット

    /// <summary>
    /// Looked up lazily in AdjustIndicator; OnFinal undoes the blur change made on it.
    /// </summary>
    private WindowIndicator     m_indicator         = null; // 上下封印画面

    /// <summary>
    /// True while DownloadCheck waits for the Success or Faild callback; either callback clears it.
    /// </summary>
    private bool                m_accessWait        = false;

    /// <summary>
    /// Gates both the countdown in Update and UpdateTimeZone. It is cleared when a timezone request
    /// is sent and set again in ChangeTimezoneAnim, so only one request goes out per expiry.
    /// </summary>
    private bool                m_needUpdate        = false;

    private float               m_timeUpdateDelta   = 0.0f; // 時間更新用

    /// <summary>
    /// NONE means nothing has been shown yet, so the next switch happens at once without the black
    /// fade.
    /// </summary>
    private WorldQuestData.WORLD_TIMEZONE m_oldTimezone = WorldQuestData.WORLD_TIMEZONE.NONE; // 前回の時間帯

    /// <summary>
    /// Handshake shared by PlayInitialEffect, SetupWidget, the tween callback and the public
    /// OpenAnimFlash/OpenAnimEnd.
    /// </summary>
    private OPEN_ANIM_STATE     m_openAnimState     = OPEN_ANIM_STATE.START; // 開いてるアニメの状態

    /// <summary>
    /// Modal count from the previous frame, used by Update to spot when a modal opens or closes.
    /// </summary>
    private int                 m_modalCountPrev    = 0;

    private enum OPEN_ANIM_STATE // 開いてるアニメの状態
    {
        START, // 最初状態
        FLASH_FINISHED, // フラッシュ終了
        READY_WIDGET, // 待機完了
        FINISH // 開いてるアニメ終了
    }

    //--------------------
    // メソッド定義
    //--------------------

    override public void OnBack()
    {
        Hide();
    }

    override public void Hide()
    {
        // Every close made through this class goes through this override, so the caller always
        // receives IsBack = true.
        AddToReturnData("IsBack", true);
        base.Hide();
    }

    override public void OnFinal()
    {
        // 封印画面のぼやけ解除
        if(m_indicator != null)
        {
            // Reverses the ToggleBlur(false) applied in _AdjustIndicator during initial setup.
            m_indicator.footer.ToggleBlur(true);
        }

		Resources.UnloadUnusedAssets();
		base.OnFinal();
    }

    override public void Initialize(Dictionary<string, object> data, Action<Dictionary<string, object>> cb)
    {
        base.Initialize(data, cb);
        // Stays LOADING until the end of SetupWidget sets READY.
        m_state = UIBase.UIState.LOADING;

        if(Scroll == null)
        {
            // Without a scroll view, no UI is set up and no coroutine starts, so the window stays
            // LOADING.
            return;
        }

        SetupUI();
        StartCoroutine(PlayInitialEffect());
    }

    //--------------------
    // フレーム
    //--------------------
    void Update()
    {
        // モーダル数変更チェック
        if(m_modalCountPrev != UIManager.GetModalCount())
        {
            // Another modal has opened or closed, so the indicator depths are applied again;
            // AdjustIndicator acts only when this window is the top modal.
            AdjustIndicator(false);
        }
        m_modalCountPrev = UIManager.GetModalCount();

        if(m_needUpdate)
        {
            // The timer is reset to zero rather than reduced by the interval, so with 1.02 s
            // accumulated the extra 0.02 s is dropped.
            m_timeUpdateDelta += Time.deltaTime;
            if(m_timeUpdateDelta >= TimeUpdateInterval)
            {
                m_timeUpdateDelta = 0.0f;
                SetTimeZoneRemainingSec();
            }
        }
    }

    //--------------------
    // private
    //--------------------
    private void SetupUI()
    {
        // BGM設定
        GameSoundManager.Instance.playBGM(
            GameSoundManager._SOUND_BGM._SOUND_BGM_DIVINE_PALACE,
            -1,0.0f,0.0f,
            true,
            true
            );

        // ドラッグで壊れるパネル設定する
        SetPanelDepthByParent(WhitePanel,   6);
        // Depth values passed to SetPanelDepthByParent in this class are: map wrap 1, ButtonPanel
        // 2, BlackOutPanel 3, indicator footer 4, indicator header 5, WhitePanel 6, UnlockPanel 7.
        SetPanelDepthByParent(UnlockPanel,  7);

        // 準備画面の白セット設定(GetDataない時に指定しとくことで安全をとっています。)
        if(GetData<bool>("isUnlock", false))
        {
            // On the unlock path, the unlock panel shows the AstralMap_Open animation instead of
            // the white cover.
            UIUtil.SetActive(WhitePanel,    false);
            UIUtil.SetActive(UnlockPanel,   true);
        }
        else
        {
            UIUtil.SetActive(WhitePanel,    true);
            UIUtil.SetActive(UnlockPanel,   false);
            // The white cover starts fully opaque; the tween in PlayInitialEffect later fades it
            // from 1 to 0.
            WhiteBG.alpha = 1.0f;
        }
    }

    private IEnumerator PlayInitialEffect()
    {
        // Setting FLASH_FINISHED up front lets the non-unlock path pass the first wait at once.
        // The unlock path resets the state to START and waits for OpenAnimFlash.
        this.m_openAnimState     = OPEN_ANIM_STATE.FLASH_FINISHED;

        bool isUnlock = GetData<bool>("isUnlock", false);
        if( isUnlock )
        {
            // はじめから
            this.m_openAnimState = OPEN_ANIM_STATE.START;
            this.m_animation.Play("AstralMap_Open");
        }

        while(m_openAnimState != OPEN_ANIM_STATE.FLASH_FINISHED)
        {
            yield return new WaitForEndOfFrame();
        }

        // The download check starts only after the flash; through DownloadCheck it leads to
        // SetupWidget, which sets READY_WIDGET.
        StartCoroutine(DownloadCheck());

        while(m_openAnimState != OPEN_ANIM_STATE.READY_WIDGET)
        {
            yield return new WaitForEndOfFrame();
        }

        // In the unlock case the state reaches FINISH only when OpenAnimEnd is called. In the
        // other case the tween's oncomplete sets FINISH after 0.5 s.
        if( isUnlock )
        {
            // 続きはじめから
            this.m_animation.Play("AstralMap_OpenContinue");
        }
        else
        {
            // アニメつかってない mapリロードでもちらつかせるにはtweenが楽か
            iTween.ValueTo(this.gameObject, iTween.Hash("time", 0.5f, "from", 1.0f, "to", 0.0f, "onupdate", (Action<float>)((value) => WhiteBG.alpha = value), "oncomplete", (Action<float>)((value) => {
                this.m_openAnimState = OPEN_ANIM_STATE.FINISH;
            })));
        }
    }

    public void OpenAnimFlash()
    {
        // Public hooks that advance the opening handshake; nothing in this class calls them.
        this.m_openAnimState = OPEN_ANIM_STATE.FLASH_FINISHED;
    }

    public void OpenAnimEnd()
    {
        this.m_openAnimState = OPEN_ANIM_STATE.FINISH;
    }

    /// <summary>
    /// 時間更新残り時間セット
    /// </summary>
    private void SetTimeZoneRemainingSec()
    {
        // Refreshes the label and the day/night objects from the current world quest data on every
        // call.
        int remainingSec = masterDataManager.Instance.worldQuestData.GetTimeZoneSecond();
        UIUtil.SetText(TimeZoneRemainLabel, UIUtil.ConvertRemainingSecToStringDigital(remainingSec));
        UIUtil.SetActive(TimeZoneDayObj,   masterDataManager.Instance.worldQuestData.TimeZone == WorldQuestData.WORLD_TIMEZONE.DAY);
        UIUtil.SetActive(TimeZoneNightObj,    masterDataManager.Instance.worldQuestData.TimeZone == WorldQuestData.WORLD_TIMEZONE.NIGHT);

        // At zero or below, a new timezone is requested; UpdateTimeZone returns at once if a
        // request is already pending.
        if(remainingSec <= 0)
        {
            UpdateTimeZone();
        }
    }

    /// <summary>
    /// 時間帯アニメ
    /// </summary>
    private IEnumerator _ChangeTimezoneAnim()
    {
        // With no black-out animation, the coroutine returns and m_oldTimezone is left unchanged.
        if(BlackOutAnim == null)
        {
            yield break;
        }

        // 初回は即変更
        if(m_oldTimezone == WorldQuestData.WORLD_TIMEZONE.NONE)
        {
            // First display: record the zone and switch the wraps without fading.
            m_oldTimezone = masterDataManager.Instance.worldQuestData.TimeZone;
            ChangeTimezoneWrap(masterDataManager.Instance.worldQuestData.TimeZone);
            SetTimeZoneRemainingSec();
            yield break;
        }

        // BlackOut
        BlackOutAnim.Play("AstralMap_Select_BlackFadeOut");
        // Waits until the screen is fully black so the wrap swap cannot be seen.
        while(BlackOutAnim.isPlaying)
        {
            yield return new WaitForEndOfFrame();
        }

        // 見えない時に切り替え
        m_oldTimezone = masterDataManager.Instance.worldQuestData.TimeZone;
        ChangeTimezoneWrap(masterDataManager.Instance.worldQuestData.TimeZone);
        if(UIManager.CurrentScreen() != null)
        {
            // Also tells the current ScreenAstralMap, if there is one, to repaint for the new
            // zone.
            ScreenAstralMap astralMap = UIManager.CurrentScreen().GetComponent<ScreenAstralMap>();
            if(astralMap != null)
            {
                astralMap.ChangeTimezoneAnim();
            }
        }

        // 残り時間更新
        SetTimeZoneRemainingSec();

        // Black戻す
        BlackOutAnim.Play("AstralMap_Select_BlackFadeIn");
        yield return new WaitForEndOfFrame();
        while(BlackOutAnim.isPlaying)
        {
            yield return new WaitForEndOfFrame();
        }
    }

    /// <summary>
    /// 表示時間帯変更
    /// </summary>
    private void ChangeTimezoneWrap(WorldQuestData.WORLD_TIMEZONE timezone)
    {
        if(m_widgetMapSelect == null)
        {
            return;
        }

        // DAY shows only WrapDay and NIGHT shows only WrapNight; any other value hides both.
        UIUtil.SetActive(m_widgetMapSelect.WrapDay, timezone == WorldQuestData.WORLD_TIMEZONE.DAY);
        UIUtil.SetActive(m_widgetMapSelect.WrapNight, timezone == WorldQuestData.WORLD_TIMEZONE.NIGHT);
    }

    /// <summary>
    /// 時間帯情報更新
    /// </summary>
    private void UpdateTimeZone()
    {
        // SetTimeZoneRemainingSec calls this every second while the remaining time is at or below
        // zero, so this guard stops repeated requests.
        if(!m_needUpdate)
        {
            return;
        }

        m_needUpdate = false;
        RequestTimezoneAPI();
    }

    /// <summary>
    /// 時間帯情報を送りなおす
    /// </summary>
    private void RequestTimezoneAPI()
    {
        // The strings name ChangeTimezoneAnim as the success handler and this same method as the
        // failure handler, so a failed request is sent again.
        APIAgent.Instance.Access(APIAccessId.ID.ASTRAL_TOP, this, "ChangeTimezoneAnim","RequestTimezoneAPI", null, false);
    }

    /// <summary>
    /// 塗り替えアニメーションを呼ぶ
    /// </summary>
    private void ChangeTimezoneAnim()
    {
        // これをいれないと待機し続ける
        m_needUpdate = true;

        // A repaint is needed only when the zone differs from the one last shown; otherwise only
        // the countdown is refreshed.
        if(m_oldTimezone != masterDataManager.Instance.worldQuestData.TimeZone)
        {
            // もしギャップがあれば塗り替え
            StartCoroutine(_ChangeTimezoneAnim());
        }
        else
        {
            SetTimeZoneRemainingSec();
        }
    }

    /// <summary>
    /// 指定DLチェック
    /// </summary>
    private IEnumerator DownloadCheck()
    {
        APIAccessParameter param = new APIAccessParameter();
        param.m_parameterDictionary = new Dictionary<string,object> ();
        param.m_parameterDictionary.Add("worldId", 3);
        // The loop below ends on either callback; Faild also closes the window through Hide.
        APIAgent.Instance.Access(APIAccessId.ID.ASTRAL_TOP, this, "Success", "Faild", param, false);
        m_accessWait = true;

        while(m_accessWait)
        {
            yield return new WaitForEndOfFrame();
        }

        // SetupWidget starts from the download completion callback, so the widget is built only
        // after the download has finished.
        DownloadManager.Instance.StartDownload( ()=>
        {
            StartCoroutine(SetupWidget());
        },true,-1);

    }

    private void Success()
    {
        m_accessWait = false;
    }

    private void Faild()
    {
        m_accessWait = false;
        Hide();
    }

    /// <summary>
    /// ウィジェットの配置
    /// </summary>
    private IEnumerator SetupWidget()
    {

        string MapPath = "WorldMap/AstralMapSelect";
        // If the asset or its component is missing, the coroutine ends early; READY_WIDGET is then
        // never set and the window stays LOADING.
        GameObject widgetAsset = AssetManager.LoadGameObject(MapPath, "WidgetAstralMapSelect", typeof(GameObject)) as GameObject;
        if(widgetAsset == null)
        {
            yield break;
        }

        // ウィジェットをインスタンス化
        widgetAsset     = Instantiate(widgetAsset);
        // Parented under the scroll view so the map moves with scrolling.
        UIUtil.SetParent(widgetAsset.transform, Scroll.transform, true);
        m_widgetMapSelect    = widgetAsset.GetComponent<WidgetAstralMapSelect>();
        if(m_widgetMapSelect == null)
        {
            yield break;
        }


        bool wait = false;

        // 初期化
        Dictionary<string, object> param = new Dictionary<string, object>();
        // Gives the widget this modal instance as well as the unlock flag and scale.
        param.Add("ModalAstralMapSelect", this);
        param.Add("isUnlock", GetData<bool>("isUnlock", false));
        param.Add("WidgetScale", WIDGET_SCALE);
        m_widgetMapSelect.Initialize(param,null);
        m_widgetMapSelect.PostInitialize();

        // 初期化待ちまてー
        while(m_widgetMapSelect.IsInit())
        {
            yield return new WaitForEndOfFrame();
        }

        // スクロールの初期位置調整
        Scroll.ResetPosition();
        // Moves by the negative of the current x offset; for example, a localPosition.x of 120
        // gives a move of (-120, 0, 0).
        Scroll.MoveRelative(Vector3.left * Scroll.transform.localPosition.x);

        // マップとレイアウトのdepth調整
        SetPanelDepthByParent(ButtonPanel, 2);
        if(m_widgetMapSelect.MapObjectWrap != null && m_widgetMapSelect.MapObjectWrap.GetComponent<UIPanel>() != null)
        {
            SetPanelDepthByParent(m_widgetMapSelect.MapObjectWrap.GetComponent<UIPanel>(), 1);
        }

        SetPanelDepthByParent(BlackOutPanel, 3);

        // 時間帯アニメ再生
        m_oldTimezone = WorldQuestData.WORLD_TIMEZONE.NONE;
        m_needUpdate  = true;
        ChangeTimezoneAnim();

        AdjustIndicator(true);

        // Releases the second wait in PlayInitialEffect, which then runs the closing part of the
        // opening effect.
        m_openAnimState= OPEN_ANIM_STATE.READY_WIDGET;
        while(m_openAnimState != OPEN_ANIM_STATE.FINISH)
        {
            yield return new WaitForEndOfFrame();
        }

        if(GetData<bool>("isUnlock", false))
        {
            // チュートリアル
            wait = true;
            param.Clear();
            param.Add("ParamList", WidgetTipsSlide.GetSlideHelpParam(WidgetTipsSlide.SLIDE_TYPE.ASTRAL_TUTO) );
            // The coroutine waits until the slide help modal reports back through its callback.
            UIManager.ShowModal("PopupSlideHelp",param,(x)=>
            {
                wait = false;
            } ,false);

            while(wait)
            {
                yield return new WaitForEndOfFrame();
            }
        }

        // READY is set only after the opening effect and any tutorial have finished.
        m_state = UIBase.UIState.READY;

        if(WorldMapManager.GetNowWorldMap() != null)
        {
            WorldMapManager.GetNowWorldMap().SetMapFree();
        }
    }

    public void OnWidgetPointTap(AstralMapObjectParams mapObjectParams)
    {
        DebugEx.LogLime(mapObjectParams.SubId.ToString());
        //エリア別

        if(mapObjectParams.IsLocked)
        {
            Dictionary<string, object> addData = new Dictionary<string, object>();
            addData.Add("Title", UIManager.LocalizeTitleKey("ASTRAL_AREA_LOCKED"));
            addData.Add("Message", UIManager.LocalizeKey("ASTRAL_AREA_LOCKED"));
            UIManager.ShowModal("ModalMessage", addData);
            return;
        }
        GameSoundManager.Instance.playSE(GameSoundManager._SOUND_SE._SOUND_SE_OK,false,false,3);

        switch(mapObjectParams.SubId)
        {
            case AstralMapDataManager.ASTRAL_SELECT_TYPE.DIVINE_PALACE:

                // 天宮やったら1個前にもどる
                if (UIManager.CurrentScreen().GetType() == typeof(ScreenDivinePalace))
                {
                    Hide();
                    break;
                }
                UIManager.ChangeScreen("ScreenDivinePalaceTop", null, "FadeDivinePalace", false);
                break;
            case AstralMapDataManager.ASTRAL_SELECT_TYPE.SPIRIT:
            case AstralMapDataManager.ASTRAL_SELECT_TYPE.BEAST:
            case AstralMapDataManager.ASTRAL_SELECT_TYPE.HUMAN:
            case AstralMapDataManager.ASTRAL_SELECT_TYPE.MACHINE:
            case AstralMapDataManager.ASTRAL_SELECT_TYPE.DRAGON:
            case AstralMapDataManager.ASTRAL_SELECT_TYPE.DEVIL:
            case AstralMapDataManager.ASTRAL_SELECT_TYPE.GOD:
                var currentAstralType = AstralMapDataManager.ASTRAL_TYPE.NONE;
                var targetAstralType = AstralMapDataManager.GetAstralTypeBySubId(mapObjectParams.SubId);
                ScreenAstralMap screenAstralMap = null;

                if (UIManager.CurrentScreen() != null)
                {
                    screenAstralMap = UIManager.CurrentScreen().GetComponent<ScreenAstralMap>();
                }

                if (screenAstralMap != null)
                {
                    currentAstralType = screenAstralMap.GetAstralType();
                }

                // If the current screen already shows the target type, the modal closes. With no
                // ScreenAstralMap, the current type stays NONE.
                if (currentAstralType == targetAstralType)
                {
                    Hide();
                    break;
                }

                // Resets the astral map, then opens world 3 at the area that matches the tapped
                // sub ID.
                ScreenAstralMap.ResetWithDestroyWorld();

                // アストラルマップか図鑑アストラルマップか
                WorldMapManager.ChangeScreenMap(
                    3,
                    (int)AstralMapDataManager.GetAreaId(
                        mapObjectParams.SubId
                    )
                );
                break;
            default:
                // ここには来ないはず
                UIManager.ChangeScreen("ScreenWorldMap", null, null, true);
                break;
        }
    }

    public void OnTapWorldMap(System.Action<Dictionary<string, object>> callback = null)
    {
        // 天空を見ようとすると、チュートリアルクエストを破壊する
        if (UIManager.CurrentScreen().GetType() != typeof(ScreenWorldMap)) {
            LocalQuestMgr.DeleteSaveAndGotoWorldMap();
            return;
        }

        Hide();
    }

    private void AdjustIndicator(bool isInitial = false)
    {
        if(m_indicator == null)
        {
            m_indicator = UIManager.GetWindow("WindowIndicator") as WindowIndicator;
        }
        if(m_indicator == null)
        {
            return;
        }

        // Skipped when another modal is on top, so a lower window cannot change the indicator's
        // layering.
        if(UIManager.GetTopModal() != this)
        {
            // 他のモーダル上がっているので何もしない
            return;
        }

        StartCoroutine(_AdjustIndicator(isInitial));
    }

    private IEnumerator _AdjustIndicator(bool isInitial)
    {
        // 同フレームやっても効かないことがあるので大人しく待つ
        yield return new WaitForEndOfFrame();
        yield return new WaitForEndOfFrame();

        // Initial-only setup; the blur turned off here is restored in OnFinal.
        if(isInitial)
        {
            // 封印レイヤー切り替え
            m_indicator.header.SetLeaderDarkenLevel(1);
            m_indicator.header.SwitchHeader(true);
            m_indicator.header.SwitchMembers(true);
            m_indicator.footer.SwitchFooterTab(true);
            m_indicator.footer.ToggleBlur(false);
        }

        // Applied on every adjustment, not only the first.
        m_indicator.header.TutorialHalt(false, true);

        // Panel
        UIPanel panel = m_indicator.header.GetComponent<UIPanel>();

        // ドラッグで壊れるパネル設定する
        if(panel != null)
        {
            SetPanelDepthByParent(panel, 5);
        }

        panel = m_indicator.footer.GetComponent<UIPanel>();
        // ドラッグで壊れるパネル設定する
        if(panel != null)
        {
            SetPanelDepthByParent(panel, 4);
        }
    }
}
