/*
 * Shows a paged stamp sheet for one login stamp campaign, sliding between pages and, in get mode,
 * playing the day's reward animations. Initialize reads the sheet id and mode, SetInitUI loads
 * master data, the background and the period label, and BuildStampSheet lays out one
 * WidgetStampSheet per page and jumps to today's page. Update runs a small state machine that
 * eases the scroll view toward -STAMP_SHEET_WIDTH times nowPageIndex and turns mouse releases into
 * taps, page turns or snap-backs. In get mode, taps advance effectState, and the reward chain
 * ItemGetAnimation, SetNextRewardAnimation and SetScrollEnable only unlocks the arrows and
 * colliders after the last reward modal closes.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;

public class PopupStampInfo : UIWindow
{
    [SerializeField]    UITexture txBgImage;
    [SerializeField]    UILabel lbPeriod;
    [SerializeField]    UIScrollView scrollView;
    [SerializeField]    List<GameObject> goScrollArrows;
    [SerializeField]    Vector2 pageIndicatorPosition;
    [SerializeField] UIPanel pnFadeEffect;

    // シート背景画像のファイルパス
    const  string CLIENT_IMAGE_BG_PATH = "Images/Stamp/BG_";

    /// <summary>
    /// Horizontal spacing between sheet pages, so page n rests at scroll x of -700 times n.
    /// </summary>
    const float STAMP_SHEET_WIDTH = 700.0f;
    /// <summary>
    /// Kept as float so the divisions in BuildStampSheet round up instead of truncating.
    /// </summary>
    const float MAX_STAMP_NUM_ONE_PAGE = 8.0f;

    /// <summary>
    /// Maximum distance moved per frame while a page turn is animating.
    /// </summary>
    const float SCROLL_SPEED = 100.0f;

    PageIndicator pageIndicator;
    string stampSheetId;
    bool isGetMode;

    StampBonus.StampBaseInfo stampBaseInfo;

    enum ANIMATION_STATE
    {
        NONE, //新規にタップを受け付ける状態
        ROTATION_START,//ローテーションしはじめる
        ROTATION,//ローテーション中
        ROTATION_END,//ローテーションが終わる（ページめくり終わる）
    }
    enum DIRECTION
    {
        LEFT,//左にめくる
        CENTER,//真ん中に戻る
        RIGHT,//右にめくる
    }
    enum EFFECT_STATE
    {
        NONE,
        TODAY_FORCUS,//本日+来月分のアイテムフォーカス中
        TODAY_STAMP,//今日がビックリマーク
        EFFECT_END,//演出終了（OKの表示、スクロール操作可能になる状態）
    }
    ANIMATION_STATE animState = ANIMATION_STATE.NONE;
    EFFECT_STATE effectState = EFFECT_STATE.NONE;
    DIRECTION TempDirection;
    /// <summary>
    /// Scroll view x recorded when the last page turn settled, used as the reference for measuring
    /// a drag.
    /// </summary>
    float beforeScrollPosition;
    int totalPageNum;
    int nowPageIndex;

    List<StampBonus.StampData> stampDataList;
    List<WidgetStampSheet> widgetStampSheetList;

    List<StampBonus.RewardData> todayRewardList;//イベントマスのリワードリスト

    /// <summary>
    /// Mouse x at press, compared at release to tell a tap from a swipe.
    /// </summary>
    float touchStartPosition;

    /// <summary>
    /// Expects "stampSheetId" in data; isGetMode marks the view opened right after a stamp was
    /// earned, which enables the reward animations.
    /// </summary>
    public override void Initialize(Dictionary<string, object> data, Action<Dictionary<string, object>> cb)
    {
        base.Initialize(data, cb);

        stampSheetId = UIUtil.GetData<string>(data, "stampSheetId", null);
        isGetMode = UIUtil.GetData<bool>(data, "isGetMode");

        // Without an id there is no master data to show.
        if (stampSheetId == null)
            Hide();

        //募集チャットを戻す
        Singleton<ChatManager>.Instance.HideOverlayChat();

        // The overlay chat hidden here is shown again in Hide.
        SetInitUI();

        //サウンド＆エフェクト出す
        GameSoundManager.Instance.playSE(GameSoundManager._SOUND_SE._SOUND_SE_EVO_GLOW);

        // Both the success and failure callbacks name AccessEnd.
        APIAgent.Instance.Access(APIAccessId.ID.GET_USER_DATA_ALL, this, "AccessEnd", "AccessEnd");

        //AccessEndまち



    }
    void AccessEnd()
    {
    }

    /// <summary>
    /// Drives the page-turn animation one step per frame and interprets mouse press and release as
    /// taps or swipes.
    /// </summary>
    void Update()
    {
        //スクロール制御を独自で行うので、ドラッグは無効化してある

        float scrollPosition = scrollView.gameObject.transform.localPosition.x;
        switch (animState)//スクロールの制御
        {
            case ANIMATION_STATE.NONE:
                break;
            // Holds for one frame before moving so the direction set at release is used on the
            // next frame.
            case ANIMATION_STATE.ROTATION_START:
                animState = ANIMATION_STATE.ROTATION;
                break;
            case ANIMATION_STATE.ROTATION:
                if (TempDirection == DIRECTION.LEFT)
                {
                    // The difference is the signed distance left to the target; e.g. moving to
                    // page 2 from -700 gives -1400 minus -700 = -700, so six steps of -100 run and
                    // the seventh, with -100 left, lands exactly on -1400.
                    if (-STAMP_SHEET_WIDTH * nowPageIndex - scrollPosition < -SCROLL_SPEED)
                    {
                        scrollView.MoveRelative(new Vector3(-SCROLL_SPEED, 0));
                    }
                    else
                    {
                        // The last step covers just the remainder so the page stops on its exact
                        // resting x.
                        scrollView.MoveRelative(new Vector3(-STAMP_SHEET_WIDTH * nowPageIndex - scrollPosition, 0));
                        animState = ANIMATION_STATE.ROTATION_END;
                    }
                }
                else if (TempDirection == DIRECTION.RIGHT)
                {
                    // Mirror of the left case; from -1400 back to page 1 the remaining distance is
                    // +700, moved in +100 steps.
                    if (-STAMP_SHEET_WIDTH * nowPageIndex - scrollPosition > SCROLL_SPEED)
                    {
                        scrollView.MoveRelative(new Vector3(SCROLL_SPEED, 0));
                    }
                    else
                    {
                        scrollView.MoveRelative(new Vector3(  -STAMP_SHEET_WIDTH * nowPageIndex - scrollPosition, 0));
                        animState = ANIMATION_STATE.ROTATION_END;
                    }
                }
                else if (TempDirection == DIRECTION.CENTER)
                {
                    // タッチで半分以上動いていなかったら、動いていない方向に戻す
                    //リワードアニメーションのあと半分以上タッチがあると戻ってきちゃうので戻らないように
                    scrollView.MoveRelative(new Vector3(beforeScrollPosition-scrollPosition, 0));
                    animState = ANIMATION_STATE.ROTATION_END;
                }
                else
                {//それ以外
                    animState = ANIMATION_STATE.NONE;
                }
                break;
            // Records the settled position as the new drag reference; arrows stay hidden while a
            // get-mode effect is still running.
            case ANIMATION_STATE.ROTATION_END:
                animState = ANIMATION_STATE.NONE;
                beforeScrollPosition = scrollPosition;
                if (effectState == EFFECT_STATE.NONE || effectState == EFFECT_STATE.EFFECT_END)
                {
                    SetScrollArrows();
                }

                break;
        }

        if (Input.GetMouseButtonDown(0))//スクロールが始まる
        {
            touchStartPosition = Input.mousePosition.x;
        }
        if (Input.GetMouseButtonUp(0))//スクロールが終わる
        {
            // A release during an animation is ignored, so a turn cannot be queued over another.
            if (animState == ANIMATION_STATE.NONE)//NONE強制だと、最初は受け付けないけどいいか
            {
                // Both values are compared as absolute x, so a move of 50 or less from the settled
                // position counts as no drag.
                float scrollDistance = Mathf.Abs(Mathf.Abs(scrollPosition) - Mathf.Abs(beforeScrollPosition));
                float touchDistance = Mathf.Abs(Mathf.Abs(touchStartPosition) - Mathf.Abs(Input.mousePosition.x));

                if (scrollDistance <= 50)
                {//ドラッグが50以下ならドラッグ無し
                    TempDirection = DIRECTION.CENTER;
                    animState = ANIMATION_STATE.ROTATION_START;
                    // A pointer movement of 20 or less is a tap: in focus mode it starts the stamp
                    // animation, after the effect it closes the window.
                    if (touchDistance <= 20)
                    {//タップ扱い
                        switch (effectState)
                        {
                            case EFFECT_STATE.TODAY_FORCUS:
                                effectState = EFFECT_STATE.TODAY_STAMP;
                                ShowStampAnim();
                                break;
                            case EFFECT_STATE.EFFECT_END:
                                Hide();
                                break;
                        }
                    }
                    DebugEx.LogLime("BTNUP! " + TempDirection);
                }
                else if (beforeScrollPosition > scrollPosition && nowPageIndex < totalPageNum - 1)
                {//左にめくる
                    TempDirection = DIRECTION.LEFT;
                    animState = ANIMATION_STATE.ROTATION_START;
                    nowPageIndex++;
                    DebugEx.LogLime("BTNUP! " + TempDirection + " nowpage " + nowPageIndex);
                }
                else if (beforeScrollPosition < scrollPosition && nowPageIndex > 0)
                {//右にめくる
                    TempDirection = DIRECTION.RIGHT;
                    animState = ANIMATION_STATE.ROTATION_START;
                    nowPageIndex--;
                    DebugEx.LogLime("BTNUP! " + TempDirection + " nowpage " + nowPageIndex);
                }
                else
                {//端のページでは戻す
                    TempDirection = DIRECTION.CENTER;
                    animState = ANIMATION_STATE.ROTATION_START;
                }
                // The indicator is updated on every accepted release, even when the page is
                // unchanged.
                pageIndicator.UpdateIndicator(nowPageIndex, true);
            }
            else {
                DebugEx.LogLime("BTNUP! but skipped so " + animState);
            }
        }
    }
    void SetInitUI()
    {
        // Looks up both the sheet's base info and its per-day data by sheet id; if either is
        // missing or nowDayId is not positive the window closes.
        masterDataManager.Instance.stampBonus.loginStampData.TryGetValue(stampSheetId,out stampBaseInfo);
        masterDataManager.Instance.stampBonus.loginStampList.TryGetValue(stampSheetId, out stampDataList);

        //おかしい時はゴミ箱へPart2
        if (stampBaseInfo == null || stampDataList == null || stampBaseInfo.nowDayId <= 0)
        {
            Hide();
            return;
        }

        // GetFileNameWithoutExtension keeps only "BG_", so id "12" gives the name "BG_12" while
        // the load path is "Images/Stamp/BG_12".
        string bgImageName = Path.GetFileNameWithoutExtension(CLIENT_IMAGE_BG_PATH)+stampSheetId;

        // SetBGImage applies the texture once the download completes.
        DownloadManager.Instance.StartDownloadRawImage(CLIENT_IMAGE_BG_PATH+stampSheetId, stampBaseInfo.accessPath, bgImageName, SetBGImage);

        //使観報集の開催期間
        UIUtil.SetText(
            lbPeriod,
            string.Format(
                UIManager.LocalizeKey("STAMP_SHEET_PERIOD_TIME_FORMAT"),
                UIUtil.ConvertUnixTimeToLocalDateTime(int.Parse(stampBaseInfo.start)).ToString("yyyy/MM/dd H:mm"),
                UIUtil.ConvertUnixTimeToLocalDateTime(int.Parse(stampBaseInfo.end)).ToString("yyyy/MM/dd H:mm")
            )
        );
        BuildStampSheet();

        // The fade panel is set to sort above the scroll view's panel.
        SetPanelDepthByParent(pnFadeEffect, 2);
        SetPanelDepthByParent(scrollView.panel, 1);

        // In get mode the arrows stay hidden until the reward chain finishes and calls
        // SetScrollEnable.
        if (isGetMode == true)
        {//貰った直後のUIであれば
            effectState = EFFECT_STATE.TODAY_FORCUS;
            UIUtil.SetActive(goScrollArrows[0], false);
            UIUtil.SetActive(goScrollArrows[1], false);

            if (stampBaseInfo.newMonsterIdList != null)
            {
                foreach (int monsterId in stampBaseInfo.newMonsterIdList)
                {
                    Singleton<MonsterManager>.Instance.AddMonsterToNewList(monsterId);
                }
            }
        }
    }
    void SetBGImage()
    {
        // Loads by the same path used for the download request.
        txBgImage.mainTexture = AssetManager.LoadTexture(CLIENT_IMAGE_BG_PATH+stampSheetId);
    }
    void SetScrollArrows()
    {
        // Index 0 is the previous-page arrow and index 1 the next-page arrow; each hides at its
        // end of the sheet.
        goScrollArrows[0].SetActive(nowPageIndex != 0);
        goScrollArrows[1].SetActive(nowPageIndex != totalPageNum - 1);
    }

    //スクロールして左右の矢印を押して移動
    void BuildStampSheet()
    {
        // Rounds up so a partial page still gets a sheet, e.g. 20 days over 8 per page gives
        // ceil(2.5) = 3 pages.
        totalPageNum = (int)Math.Ceiling(stampDataList.Count / MAX_STAMP_NUM_ONE_PAGE);

        //現在のページを取得
        var nowPageIndex = (int)Math.Ceiling((float)stampBaseInfo.nowDayId / MAX_STAMP_NUM_ONE_PAGE)-1;


        //今日のリワード用に取得
        this.nowPageIndex = nowPageIndex;
        // nowDayId is 1-based, so day 9 reads stampDataList[8]; this list feeds ItemGetAnimation.
        todayRewardList = stampDataList[stampBaseInfo.nowDayId - 1].rewardList;

        widgetStampSheetList = new List<WidgetStampSheet>();
        // 使観報集本体作成
        for (int i = 0; i < totalPageNum; i++)
        {
            // Every page gets the full day list plus its own index, so each sheet works out which
            // days it shows.
            Dictionary<string, object> ssParam = new Dictionary<string, object>();
            //コールバック用意
            Action  cb = new Action(AfterStampAnimCB);

            ssParam.Add("nowDayId", stampBaseInfo.nowDayId);
            ssParam.Add("index", i);
            ssParam.Add("stampDataList", stampDataList);
            ssParam.Add("afterStampAnimCB", cb);
            ssParam.Add("isDraggable", false);

            UIBase  uiBase = UIManager.LoadCommonWidget("WidgetStampSheet", ssParam);
            var go = NGUITools.AddChildWithoutInstantiate(scrollView.gameObject, uiBase.gameObject);
            // Pages sit side by side 700 apart, matching the negative offsets the scroll view
            // moves to.
            go.transform.Util_SetLocalX(STAMP_SHEET_WIDTH * i);
            widgetStampSheetList.Add(go.GetComponent<WidgetStampSheet>());

            // ページ完成時にインデックスを設定　今日付近のシートページから表示するためここで呼ぶのはだめ
        }



        // スクロールバー作成
        scrollView.MoveRelative(new Vector3(-STAMP_SHEET_WIDTH * nowPageIndex, 0));
        beforeScrollPosition = scrollView.gameObject.transform.localPosition.x;
        SetIndicator(nowPageIndex);
    }
    /// <summary>
    /// Arrow 0 moves to the previous page (content slides right) and arrow 1 to the next; at either
    /// end nothing moves but the indicator is still refreshed.
    /// </summary>
    public void OnTapScrollArrow(int index)
    {
        if (index == 0 && nowPageIndex > 0)
        {
            TempDirection = DIRECTION.RIGHT;
            animState = ANIMATION_STATE.ROTATION_START;
            nowPageIndex--;
        }
        else if (index == 1 && nowPageIndex < totalPageNum - 1)
        {
            TempDirection = DIRECTION.LEFT;
            animState = ANIMATION_STATE.ROTATION_START;
            nowPageIndex++;
        }
        pageIndicator.UpdateIndicator(nowPageIndex, true);
    }

    /// <summary>
    /// Starts the chain at reward index 0.
    /// </summary>
    void AfterStampAnimCB()
    {//アクター毎のコールバック。最後にリワード出してスクロール有効にしている
        StartCoroutine(ItemGetAnimation());
    }

    void ShowStampAnim()
    {
        foreach(WidgetStampSheet wss in widgetStampSheetList)
        {
            StartCoroutine( wss.ShowStampAnim());
        }

    }
    /// <summary>
    /// Lets every sheet show its next-reward focus, then after 0.8 seconds marks the effect
    /// finished so a tap can close the window.
    /// </summary>
    IEnumerator ShowNextRewardForcus()
    {
        foreach (WidgetStampSheet widget in widgetStampSheetList)
        {
            widget.ShowNextRewardForcus(this);
        }

        GameSoundManager.Instance.playSE(GameSoundManager._SOUND_SE._SOUND_SE_GACHA_LIGHT_MOVE);
        yield return new WaitForSeconds(0.8f);
        effectState = EFFECT_STATE.EFFECT_END;
    }
    //リワード用でアニメ管理
    public IEnumerator ItemGetAnimation(int rewardIndex = 0)
    {
        var isAnimEnd = false;
        var param = new Dictionary<string, object>();
        
        int rewardTypeCID = todayRewardList[rewardIndex].cid;
        // The branch commented as weapon builds its data from the reward's JSON; every other cid
        // uses the item get modal.
        if (rewardTypeCID == 27)
        {//WEAPON
            var weapon = ExtraRewardOverall.CreateExtraRewardsByJson(todayRewardList[rewardIndex].jsonReward);
            if (weapon != null)
            {
                var extRewardWp = weapon.NextWeapon();
                param.Add("extraRewardWeapon", extRewardWp);
                param.Add("getType", ModalWeaponGetAnimation.GET_TYPE.PRESENT);
                param.Add("BottomMsg", UIManager.LocalizeKey("STAMP_LOGIN_BOTTOM_MSG"));

                UIManager.ShowModalNoBgmFade(
                "ModalWeaponGetAnimation",
                param,
                y =>
                {
                    isAnimEnd = true;
                    SetNextRewardAnimation(rewardIndex);
                }
                ,false

            );
            } else 
            { //無い場合は画面表示しない
                DebugEx.LogRed("データが欠損しています");
                // With no weapon data the chain moves on without showing a modal.
                SetNextRewardAnimation(rewardIndex);
            }

            
        } else
        {
            param.Add("IsTreasure", false);
            param.Add("BottomMsg", UIManager.LocalizeKey("STAMP_LOGIN_BOTTOM_MSG"));
            UIBase modal = UIManager.ShowModalNoBgmFade(
                "ModalStageClearItemGet",
                param,
                x =>
                {
                    isAnimEnd = true;

                    // For cid 7 a second modal, ModalMonsterPiece, is opened after the item modal,
                    // and the chain only continues when that one closes.
                    if (todayRewardList[rewardIndex].cid == 7)
                    {//モンスターのかけらだけ、コモン部分をお皿にアニメさせる
                        ResultItem item = null;
                        List<ResultItem> DungeonRewardDatas = new List<ResultItem>();
                        var DungeonRewardData = new DungeonRewardData(
                           1,
                           100,
                           7,
                           todayRewardList[rewardIndex].value,
                           todayRewardList[rewardIndex].num,
                           0,// pieces_stack
                           0
                       );
                        item = new ResultItem(DungeonRewardData);
                        DungeonRewardDatas.Add(item);

                        Dictionary<string, object> args = new Dictionary<string, object>();
                        // Turns off the modal's own sound handling.
                        args.Add("DefaultSounds", false); //ハイライトでSEとBGMを再生するスイッチ
                        var modalDropAudio = UIManager.ShowModal("ModalMonsterPiece",args,p=> {
                            SetNextRewardAnimation(rewardIndex);
                        }
                        ); //SE停止を出来るようにする
                        modalDropAudio.GetComponent<ModalMonsterFragment>().Init(DungeonRewardDatas);
                    }else
                    {
                        SetNextRewardAnimation(rewardIndex);
                    }
                }
                , false);
            // The item modal is filled in after it is created, from the same reward's cid, value
            // and num.
            modal.GetComponent<ModalStageClearItemGet>().InitDropItem(todayRewardList[rewardIndex].cid, todayRewardList[rewardIndex].value, todayRewardList[rewardIndex].num);
        }
        // Polls each frame until a close callback sets the flag.
        while (isAnimEnd == false)
        {//終わるまで待つ
            yield return new WaitForEndOfFrame();
        }
    }
    void SetNextRewardAnimation(int rewardIndex)
    {
        // E.g. with two rewards, index 0 leads to index 1, and from index 1 the next index 2 is
        // not below the count, so the chain ends.
        int nextRewardIndex = ++rewardIndex;
        if (todayRewardList.Count > nextRewardIndex)
        {
            StartCoroutine(ItemGetAnimation(nextRewardIndex));
        }
        else
        {
            // End of the chain: the focus effect starts and scrolling is enabled in the same
            // frame.
            StartCoroutine(ShowNextRewardForcus());
            SetScrollEnable();
            //演出終わる
        }
    }


    //インジケーター用
    void SetIndicator(int centerPageIndex)
    {
        // The indicator is created on every call but built and attached only when there is at
        // least one page.
        UIBase uiBase = UIManager.LoadCommonWidget("PartyIndicator");
        pageIndicator = uiBase.GetComponent<PageIndicator>();

        if (totalPageNum > 0)
        {
            pageIndicator.BuildIndicator(totalPageNum, 20, true);
            SetPanelDepthByParent(pageIndicator.GetComponent<UIPanel>(), 1);
            UIUtil.RecursiveLayerChange(uiBase.gameObject.transform, UIManager.LayerBlur);
            NGUITools.AddChildWithoutInstantiate(this.gameObject, uiBase.gameObject);
            // Parks the indicator at x -5000; SetScrollEnable later moves it to
            // pageIndicatorPosition.
            pageIndicator.AdjustPosition(-5000, 0, 0);
            pageIndicator.UpdateIndicator(centerPageIndex, true);
        }
    }
    /// <summary>
    /// Unlocks the sheet after the rewards: refreshes the arrows, enables each sheet's BoxCollider
    /// and moves the indicator into place.
    /// </summary>
    void SetScrollEnable()
    {
        SetScrollArrows();
        foreach(WidgetStampSheet widget in widgetStampSheetList)
        {
            BoxCollider boxCollider = (widget.GetComponent<BoxCollider>());
            boxCollider.enabled=true;
        }
        pageIndicator.AdjustPosition(pageIndicatorPosition.x, pageIndicatorPosition.y, 0);

    }
    
    /// <summary>
    /// Clears the first-view flag on the base info and restores the overlay chat hidden in
    /// Initialize before closing.
    /// </summary>
    public override void Hide()
    {
        //はじめて見た、を消す
        if (stampBaseInfo != null)
            stampBaseInfo.isDisp = false;

        Singleton<ChatManager>.Instance.ShowOverlayChat(null, null);

        base.Hide();
    }
}
