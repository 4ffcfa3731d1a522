/*
 * Shows the multiplayer hosting choices for a quest stage and sends the player on to the next step
 * for the chosen option. Initialize reads optional entries from the data dictionary: callbacks,
 * stage ID, the force flag and difficulty info. It then greys out buttons that cannot be used,
 * sets the rate balloons and builds a swipe banner carousel. The three button handlers share
 * ClickedFlag, so repeated taps are ignored until a dialog's close callback clears it.
 * SetChainParam forwards the stored entries to the follow-up modal. Update presses the spot button
 * itself during a forced multi-join transition in which the player is host.
 */
using UnityEngine;
using System.Collections.Generic;
using static MultiplayerSystem;
using System;

/// <summary>
/// マルチプレイ選択モーダル
/// </summary>
public class ModalMultiSelect : UIWindow
{
    /// <summary>
    /// クリックフラグ
    /// </summary>
    private bool ClickedFlag = false;

    /// <summary>
    /// {CommonConst} 共通　－　{InitData} 初期化データ
    /// 遊び相手手伝い強制フラグ
    /// </summary>
    public const string INITKEY_FORCE_BROTHER = "ForceBrother";
    /// <summary>
    /// コールバック{Friends} ギルドメンバーへコール
    /// </summary>
    private Action<Dictionary<string, object>> callFriends_callBack;
    /// <summary>
    /// QuestConfirm非表示CB
    /// </summary>
    private Action QuestConfirmHide_callBack;

    /// <summary>
    /// {CommonConst} 共通　－　{InitData} 初期化データ
    /// 遊び相手手伝い強制フラグ
    /// </summary>
    private bool m_isForceBrother = false;
    /// <summary>
    /// プリロード初期化データが無い
    /// </summary>
    private bool m_isPreloadInit = false;
    /// <summary>
    /// ギルドメンバーへコールオブジェクト
    /// </summary>
    [SerializeField]
    private GameObject m_brotherCallObj;
    /// <summary>
    /// こっそりプレイオブジェクト
    /// </summary>
    [SerializeField]
    private GameObject m_btnPublic;
    /// <summary>
    /// クエスト開催オブジェクト
    /// </summary>
    [SerializeField]
    private GameObject m_btnPrivate;
    /// <summary>
    /// ギルド限定オブジェクト
    /// </summary>
    [SerializeField]
    private GameObject m_btnGuild;
    /// <summary>
    /// 遊び相手強制時のみ表示するオブジェクト
    /// </summary>
    [SerializeField]
    private GameObject m_brotherOnlyObj;
    /// <summary>
    /// フレンド限定バルーンオブジェクト
    /// </summary>
    [SerializeField]
    private GameObject m_publicBalloon;
    /// <summary>
    /// 遊び相手手伝いバルーンオブジェクト
    /// </summary>
    [SerializeField]
    private GameObject m_brotherBalloon;
    /// <summary>
    /// フレンド限定バルーン数字
    /// </summary>
    [SerializeField]
    private UILabel m_publicBalloonLabel;
    /// <summary>
    /// 遊び相手手伝いバルーン数字
    /// </summary>
    [SerializeField]
    private UILabel m_brotherBalloonLabel;

    /// <summary>
    /// Banner carousel references; when m_swipeRotation is unassigned, SetUpBanner and OnTapBanner
    /// both return early and the lists below stay null.
    /// </summary>
    [Header("For Banner")]
    [SerializeField]
    private SwipeRotation m_swipeRotation;
    [SerializeField]
    private UIPanel m_swipePanel;

    /// <summary>
    /// Kinds of rotation banner; OnTapBanner switches on these to choose which popup opens.
    /// </summary>
    private enum RotationBannerType
    {
        GUILD,//ギルドチャットの説明コラム
        BREAK_BATTLE,//ブレイクバトルの説明
    }

    /// <summary>
    /// Parallel to m_ShowBannerTexList: SetUpBanner always adds to both lists together, so index i
    /// in each describes the same banner, and the swipe control's data index maps straight into
    /// them.
    /// </summary>
    private List<RotationBannerType> m_ShowBannerTypeList;//登録されているものを入れて参照するリスト
    private List<Texture> m_ShowBannerTexList;

    /// <summary>
    /// WorldEventDifficultyInfo
    /// </summary>
    WorldEventDifficultyInfo m_difInfo = null;

    /// <summary>
    /// StageID
    /// </summary>
    private int StageID = -1;

    /// <summary>
    /// ポップアップクエスト確認UI
    /// </summary>
    PopupQuestConfirm m_popupQuestConfirm;

    /// <summary>
    /// Reads every entry only when it is present, so a missing key keeps the field's default
    /// (StageID -1, force flag false, callbacks null). It then applies button states, balloons and
    /// banners in that order.
    /// </summary>
    public override void Initialize(Dictionary<string, object> data, Action<Dictionary<string, object>> cb)
    {
        base.Initialize(data, cb);
        // A null dictionary marks a preload initialisation; Update then does nothing, so no forced
        // transition can fire from a preloaded window.
        m_isPreloadInit = (data != null) ? false : true;
        //「閉じる」コールバックの登録
        Lobby.AddCloseCallBack(Hide);

        // data has confirm send FriendsGPS
        // GPSのフラグを把握
        if (data != null && data.ContainsKey("ConfirmGPS"))
        {
            // The as cast leaves the callback null, rather than throwing, when the stored value is
            // some other delegate type.
            callFriends_callBack = data["ConfirmGPS"] as Action<Dictionary<string, object>>;
        }
        //QuestConfirm非表示CB
        if (data != null && data.ContainsKey("QuestConfirmHide"))
            QuestConfirmHide_callBack = data["QuestConfirmHide"] as Action;

        // WorldStageMasterのIDを取得
        if (data != null && data.ContainsKey("stageID"))
        {
            // A direct unboxing cast, so the entry must be a boxed int; a long or string here
            // throws InvalidCastException.
            StageID = (int)data["stageID"];
        }

        //遊び相手強制フラグを把握
        if (data != null && data.ContainsKey(INITKEY_FORCE_BROTHER))
        {
            // Also an unboxing cast: the entry must be a bool.
            m_isForceBrother = (bool)data[INITKEY_FORCE_BROTHER];
        }
        if (data != null && data.ContainsKey("WorldEventDifficultyInfo"))
        {
            // Stored for GetConsumeLife and forwarded unchanged by SetChainParam.
            m_difInfo = (WorldEventDifficultyInfo)data["WorldEventDifficultyInfo"];
        }

        //ポップアップクエスト確認UI
        m_popupQuestConfirm = UIUtil.GetData<PopupQuestConfirm>(data, "PopupQuestConfirm");

        //遊び相手強制の時は、フレンド限定を灰色
        if (m_isForceBrother && m_btnPublic != null)
        {
            // Disables the button, then dims its sprite, text and balloon children found by path.
            // Each child lookup is optional, so a child missing from the prefab is just skipped.
            UIUtil.SetDisableButton(m_btnPublic, true);
            Transform t = m_btnPublic.transform.FindChild("Sprite");
            if (t != null)
            {
                if (t.gameObject.GetComponent<UISprite>() != null)
                {
                    t.gameObject.GetComponent<UISprite>().color = new Color(0.678f, 0.678f, 0.678f, 0.623f);
                }
            }
            t = m_btnPublic.transform.FindChild("Text");
            if (t != null)
            {
                if (t.gameObject.GetComponent<UILabel>() != null)
                {
                    t.gameObject.GetComponent<UILabel>().color = new Color(0.678f, 0.678f, 0.678f, 0.623f);
                }
            }
            t = m_btnPublic.transform.FindChild("balloon_public");
            if (t != null)
            {
                if (t.gameObject.GetComponent<UISprite>() != null)
                {
                    t.gameObject.GetComponent<UISprite>().color = new Color(0.678f, 0.678f, 0.678f, 0.623f);
                }
            }
            t = m_btnPublic.transform.FindChild("balloon_public/Rate");
            if (t != null)
            {
                if (t.gameObject.GetComponent<UILabel>() != null)
                {
                    // The balloon's rate number is tinted dark red at full alpha rather than the
                    // translucent grey used for the other parts.
                    t.gameObject.GetComponent<UILabel>().color = new Color(0.678f, 0.000f, 0.000f, 1.000f);
                }
            }
        }
        //遊び相手強制の時は、スポット開催を灰色
        if (m_isForceBrother && m_btnPrivate != null)
        {
            // Same disabling and dimming as the button above, applied to the spot button and its
            // balloon_Private children.
            UIUtil.SetDisableButton(m_btnPrivate, true);
            Transform t = m_btnPrivate.transform.FindChild("Sprite");
            if (t != null)
            {
                if (t.gameObject.GetComponent<UISprite>() != null)
                {
                    t.gameObject.GetComponent<UISprite>().color = new Color(0.678f, 0.678f, 0.678f, 0.623f);
                }
            }
            t = m_btnPrivate.transform.FindChild("balloon_Private");
            if (t != null)
            {
                if (t.gameObject.GetComponent<UISprite>() != null)
                {
                    t.gameObject.GetComponent<UISprite>().color = new Color(0.678f, 0.678f, 0.678f, 0.623f);
                }
            }
            t = m_btnPrivate.transform.FindChild("balloon_Private/Rate");
            if (t != null)
            {
                if (t.gameObject.GetComponent<UILabel>() != null)
                {
                    t.gameObject.GetComponent<UILabel>().color = new Color(0.678f, 0.000f, 0.000f, 1.000f);
                }
            }
            t = m_btnPrivate.transform.FindChild("Text");
            if (t != null)
            {
                if (t.gameObject.GetComponent<UILabel>() != null)
                {
                    t.gameObject.GetComponent<UILabel>().color = new Color(0.678f, 0.678f, 0.678f, 0.623f);
                }
            }
        }

        //独自にギルド内判定
        bool isGuildMember = masterDataManager.Instance.isEnableGuild(masterDataManager.CTRL_GUILD.MAIN_UI) && Singleton<GuildManager>.Instance.IsInGuild();
        //ギルド未加入の時は、ギルド限定を灰色
        if (!isGuildMember && m_btnGuild != null)
        {
            // Applies the same dimming to the guild button whenever the player does not count as a
            // guild member, which needs both the guild main UI to be enabled in master data and
            // actual guild membership.
            UIUtil.SetDisableButton(m_btnGuild, true);
            Transform t = m_btnGuild.transform.FindChild("Sprite");
            if (t != null)
            {
                if (t.gameObject.GetComponent<UISprite>() != null)
                {
                    t.gameObject.GetComponent<UISprite>().color = new Color(0.678f, 0.678f, 0.678f, 0.623f);
                }
            }
            t = m_btnGuild.transform.FindChild("balloon_Guild");
            if (t != null)
            {
                if (t.gameObject.GetComponent<UISprite>() != null)
                {
                    t.gameObject.GetComponent<UISprite>().color = new Color(0.678f, 0.678f, 0.678f, 0.623f);
                }
            }
            t = m_btnGuild.transform.FindChild("balloon_Guild/Rate");
            if (t != null)
            {
                if (t.gameObject.GetComponent<UILabel>() != null)
                {
                    t.gameObject.GetComponent<UILabel>().color = new Color(0.678f, 0.000f, 0.000f, 1.000f);
                }
            }
            t = m_btnGuild.transform.FindChild("Text");
            if (t != null)
            {
                if (t.gameObject.GetComponent<UILabel>() != null)
                {
                    t.gameObject.GetComponent<UILabel>().color = new Color(0.678f, 0.678f, 0.678f, 0.623f);
                }
            }
        }

        //遊び相手強制の時だけの表示
        if (m_brotherOnlyObj != null)
        {
            // Shown only while the force flag is set, and hidden otherwise.
            m_brotherOnlyObj.SetActive(m_isForceBrother);
        }
        //ギルドメンバーへコールの表示切り替え
        if (m_brotherCallObj != null)
        {
            // The call-to-guild object is hidden under the force flag or outside a guild.
            // Otherwise it depends on the PUSH_MULTI_CALL master switch.
            if (m_isForceBrother || !isGuildMember)
            {
                m_brotherCallObj.SetActive(false);
            }
            else
            {
                m_brotherCallObj.SetActive(masterDataManager.Instance.isEnableGuild(masterDataManager.CTRL_GUILD.PUSH_MULTI_CALL));
            }
        }

        // SetBalloon uses the balloon fields without null checks, so they must be assigned in the
        // inspector before Initialize runs.
        SetBalloon();
        SetUpBanner();

        Lobby.GetLobbyListSameStage = false;

        // Reset here so that a reused window accepts taps again.
        ClickedFlag = false;
    }

    #region バルーン
    /// <summary>
    /// バルーン
    /// </summary>
    private void SetBalloon()
    {
        // Rates come from master data. A value above zero shows its balloon with that number, for
        // example 20 shows "20"; zero or a negative value hides the balloon.
        int publicRate = masterDataManager.Instance.CONFIRM_MULTI_BTN_RATE_PUBLIC;
        int brotherRate = masterDataManager.Instance.CONFIRM_MULTI_BTN_RATE_BROTHER;
        //バルーン表示等
        if (publicRate > 0)
        {
            m_publicBalloon.SetActive(true);
            m_publicBalloonLabel.text = publicRate.ToString();
        }
        else
        {
            m_publicBalloon.SetActive(false);
        }

        if (brotherRate > 0)
        {
            m_brotherBalloon.SetActive(true);
            m_brotherBalloonLabel.text = brotherRate.ToString();
        }
        else
        {
            m_brotherBalloon.SetActive(false);
        }
    }
    #endregion

    /// <summary>
    /// Update
    /// </summary>
    void Update()
    {
        // Nothing happens until the window is READY, its animation has finished and it was not
        // preload-initialised.
        if (this.m_state != UIBase.UIState.READY)
        {
            return;
        }
        if (this.IsAnimationPlaying() || m_isPreloadInit)
        {
            return;
        }
        //強制フラグに基づいて表示切り替え
        FirstExecManager firstMgr = FirstExecManager.Instance;
        if (firstMgr != null)
        {
            // The spot button is pressed only when a forced transition is active, is of type
            // MULTIJOIN, has the player as host and reports this window in its route.
            if (firstMgr.isForceTransitActive())
            {
                if (firstMgr.forceTransitSchemeData.GetTransitType == ForceTransitSchemeData.TransitType.MULTIJOIN)
                {
                    if (firstMgr.forceTransitSchemeData.isHostEqualSelf())
                    {
                        if (firstMgr.forceTransitSchemeData.transitedRoute("ModalMultiSelect") == true)
                        {
                            // BtnSelectPrivate sets ClickedFlag, so every later frame returns
                            // early while the spot modal it opens is still up.
                            this.BtnSelectPrivate();
                        }
                    }
                }
            }
        }

    }

    #region ギルド（友達募集）
    /// <summary>
    /// ギルド
    /// </summary>
    public void BtnSelectGuild()
    {

        // Ignores taps while an earlier selection is still waiting on a dialog.
        if (ClickedFlag)
        {
            return;
        }
        ClickedFlag = true;

        // Once the quest period is over, an error message is shown instead, and the tap is
        // re-enabled only when that message closes.
        if (m_popupQuestConfirm != null && m_popupQuestConfirm.IsPeriodOver)
        {
            UIManager.LocalizeKey("ERROR_WORLD_START_CLOSE");
            Dictionary<string, object> messageParams = new Dictionary<string, object>();
            messageParams.Add("Message", UIManager.LocalizeKey("ERROR_WORLD_START_CLOSE"));
            UIManager.ShowModal("ModalMessage", messageParams, delegate (Dictionary<string, object> result)
            {
                this.ClickedFlag = false;
            }, false);
            return;
        }

        //チェインのパラメタに受け渡し
        Dictionary<string, object> param = new Dictionary<string, object>();
        SetChainParam(ref param);
        // The guild room settings are applied only after the stamina check passes. The refill and
        // no-stamina path leaves ClickedFlag set and the dialog hides; the refill popup clears it on close.
        StaminaReFill(delegate {
            //ギルド限定のLINE招集をオフに。
            Lobby.IsPublicRoom = false;
            // Marks the room as guild-only and turns off the public and LINE modes before the room
            // detail is reset and titled.
            Lobby.IsGuildRoom = true;
            Lobby.IsLINERoom = false;
            Lobby.ResetRoomDetail();
            Lobby.SetRoomDetail((int)ROOM_DETAIL_INDEX.TITLE, (int)ROOM_TITLE_DEFINE.GUILD_CHAT_TITLE, null);
            // Invoked with null only when a callback was supplied; with no callback, ClickedFlag
            // stays set.
            if(callFriends_callBack != null) callFriends_callBack(null);
        });
    }
    #endregion

    /// <summary>
    /// スタミナ補充確認
    /// </summary>
    private void StaminaReFill(Action _success_CallBack)
    {
        // Has three outcomes. With Stamina 5, StaminaMax 50 and cost 10, IsLifeRequire is true and
        // 5 < 50, so the refill popup opens and gets the success callback. With cost 80,
        // IsLifeRequire is false (55 < 80) and 80 > 5, so the error shows. With Stamina 60 and
        // cost 10, the success callback runs at once.
        int consumeLife = GetConsumeLife(StageID);
        if ((IsLifeRequire(StageID)) && (masterDataManager.Instance.userDataInfo.Stamina < masterDataManager.Instance.userDataInfo.StaminaMax))
        {
            Dictionary<string, System.Object> addParam = new Dictionary<string, System.Object>();
            addParam.Add("SuccessCB", _success_CallBack);
            addParam.Add("IsMulti", true);
            addParam.Add("HIDE",        true);
            // Closing the refill popup clears ClickedFlag whether or not stamina was bought; the
            // success callback travels in the "SuccessCB" entry.
            UIManager.ShowModal("PopupRefillStamina", addParam, delegate (Dictionary<string, object> result)
            {
                ClickedFlag = false;
            }, false);
        }
        else if (consumeLife > masterDataManager.Instance.userDataInfo.Stamina)
        {
            Dictionary<string, object> messageParams = new Dictionary<string, object>();
            messageParams.Add("Title", UIManager.LocalizeTitleKey("ERROR_NO_STAMINA", "エラー"));
            messageParams.Add("Message", UIManager.LocalizeKey("ERROR_NO_STAMINA"));
            UIManager.ShowModal("ModalMessage", messageParams,
            delegate(Dictionary<string, object> dict)
            {
                // After the no-stamina error the whole window hides, and ClickedFlag is left set.
                Hide();
            }, false);
        }
        else
        {
            _success_CallBack();
        }
    }

    /// <summary>
    /// 消費スタミナ取得
    /// </summary>
    /// <param name="_stageID"></param>
    /// <returns></returns>
    private int GetConsumeLife(int _stageID)
    {
        // Difficulty info that has not yet been multi-challenged makes the stage free (0). Without
        // difficulty info, the DataAgent cost lookup is always used.
        if (m_difInfo != null)
        {
            if (!m_difInfo.HasMultiChallenged)
            {
                return 0;
            }
        }

        return DataAgent.Instance.GetConsumeLife(_stageID, true, false);
    }
    /// <summary>
    /// スタミナ判定
    /// </summary>
    /// <param name="dungeonId"></param>
    /// <returns></returns>
    private bool IsLifeRequire(int dungeonId)
    {
        // True only when the cost exceeds current stamina but not current plus max stamina,
        // meaning a refill can cover it. For example, 5 remaining, 50 max and cost 30 gives true.
        int remaining = masterDataManager.Instance.userDataInfo.Stamina;
        int maxRemaining = masterDataManager.Instance.userDataInfo.StaminaMax;

        if ((remaining < GetConsumeLife(dungeonId)) &&
            ((remaining + maxRemaining) >= GetConsumeLife(dungeonId)))
        {
            return true;
        }
        return false;
    }

    /// <summary>
    /// スポット
    /// </summary>
    public void BtnSelectPrivate()
    {
        // Same tap guard and period-over check as the guild handler.
        if (ClickedFlag)
        {
            return;
        }
        ClickedFlag = true;

        if (m_popupQuestConfirm != null && m_popupQuestConfirm.IsPeriodOver)
        {
            UIManager.LocalizeKey("ERROR_WORLD_START_CLOSE");
            Dictionary<string, object> messageParams = new Dictionary<string, object>();
            messageParams.Add("Message", UIManager.LocalizeKey("ERROR_WORLD_START_CLOSE"));
            UIManager.ShowModal("ModalMessage", messageParams, delegate (Dictionary<string, object> result)
            {
                this.ClickedFlag = false;
            }, false);
            return;
        }

        //チェインのパラメタに受け渡し
        Dictionary<string, object> param = new Dictionary<string, object>();
        SetChainParam(ref param);
        // Opens the spot modal with the forwarded entries; closing it clears ClickedFlag.
        UIManager.ShowModal("ModalMultiSelectPrivate", param, delegate(Dictionary<string, object> result)
        {
            ClickedFlag = false;
        },false);
    }

    /// <summary>
    /// こっそりプレイ
    /// </summary>
    public void BtnSelectPublic()
    {
        if (ClickedFlag)
        {
            return;
        }
        ClickedFlag = true;

        if (m_popupQuestConfirm != null && m_popupQuestConfirm.IsPeriodOver)
        {
            UIManager.LocalizeKey("ERROR_WORLD_START_CLOSE");
            Dictionary<string, object> messageParams = new Dictionary<string, object>();
            messageParams.Add("Message", UIManager.LocalizeKey("ERROR_WORLD_START_CLOSE"));
            UIManager.ShowModal("ModalMessage", messageParams, delegate (Dictionary<string, object> result)
            {
                this.ClickedFlag = false;
            }, false);
            return;
        }

        //チェインのパラメタに受け渡し
        Dictionary<string, object> param = new Dictionary<string, object>();
        SetChainParam(ref param);
        // Opens the public modal with the same forwarded entries; closing it clears ClickedFlag.
        UIManager.ShowModal("ModalMultiSelectPublic", param, delegate (Dictionary<string, object> result)
        {
            ClickedFlag = false;
        },false);
    }

    /// <summary>
    /// チェインのパラメタに受け渡し
    /// </summary>
    /// <param name="param"></param>
    private void SetChainParam(ref Dictionary<string, object> param)
    {
        // Dictionary.Add throws on a duplicate key, so param must arrive without these keys; each
        // caller passes a new dictionary. The callbacks are added even when null, but the
        // difficulty info is added only when present.
        param.Add("stageID", StageID);
        param.Add("ConfirmGPS", callFriends_callBack);
        param.Add("QuestConfirmHide", QuestConfirmHide_callBack);
        if (m_difInfo != null)
        {
            param.Add("WorldEventDifficultyInfo", m_difInfo);
        }
    }

    /// <summary>
    /// 閉じるボタン
    /// </summary>
    public override void Hide()
    {
        //ゲームセクションは使っていた場合は無効にする
        try
        {
            // Resets the multiplayer state and socket before closing. Any exception is only
            // logged, so base.Hide always runs; Hide is also registered as the Lobby close
            // callback.
            MultiplayerSystem.Instance.State = MultiplayerSystem.MultiplayerState.NOT_IN_USE;
            MultiplayerSystem.Instance.ResetGameSocket();
        }
        catch (Exception e)
        {
            Debug.Log(e.Message);
        }
        base.Hide();
    }

    //ローテーションバナーを設定する
    private void SetUpBanner()
    {
        // Unity's object-to-bool conversion treats an unassigned or destroyed component as false.
        if (!m_swipeRotation) { return; }

        m_ShowBannerTypeList = new List<RotationBannerType>();
        m_ShowBannerTexList = new List<Texture>();

        //ブレイクバトルであるか判定
        WorldStageMasterData master = masterDataManager.Instance.getWorldStageMasterData(StageID);
        // The break battle banner is added first, so when both banners apply it is index 0 and the
        // guild banner is index 1.
        if (master != null)
        {
            //ブレイクバトルの発生条件を満たしているか。
            if (QuestManager.Instance.CheckMultiPlayBattleType(master.MultiplayType, WorldStageMasterData.MULTIPLAY_BATTLE_TYPE.BREAK_BATTLE) ||
            QuestManager.Instance.CheckMultiPlayBattleType(master.MultiplayType, WorldStageMasterData.MULTIPLAY_BATTLE_TYPE.NORMAL_BREAK))
            {
                m_ShowBannerTypeList.Add(RotationBannerType.BREAK_BATTLE);
                m_ShowBannerTexList.Add(AssetManager.GetEventBannerTexture("Bnr_QuestEvent_011"));
            }
        }

        //ギルドに加入しているか
        if (Singleton<GuildManager>.Instance.IsEnableGuild(false))
        {
            // The guild banner depends on GuildManager's IsEnableGuild(false) check, which is
            // separate from the isGuildMember test in Initialize.
            m_ShowBannerTypeList.Add(RotationBannerType.GUILD);
            m_ShowBannerTexList.Add(AssetManager.GetEventBannerTexture("Bnr_QuestEvent_002"));
        }

        //表示要素がなければ非アクティブ化して処理を終了
        if(m_ShowBannerTexList.Count == 0)
        {
            // With no banners, the panel is hidden and the swipe control is never initialised.
            UIUtil.SetActive(m_swipePanel.gameObject, false);
            return;
        }

        //表示可能なものだけが含まれたリストの長さを参照設定してあげる
        SetPanelDepthByParent(m_swipePanel, 1);
        // The data total is set and the update function registered before Initialize, so the first
        // items drawn can already index the lists.
        m_swipeRotation.SetDataTotal(m_ShowBannerTypeList.Count);
        m_swipeRotation.SetUpdateFunction(this.EventSwipeUpdate);
        m_swipeRotation.Initialize();
    }

    //テクスチャとモーダル分け処理。
    private void EventSwipeUpdate(int index, GameObject gObj, int centerIndex)
    {
        // Indexes outside the lists are ignored. Each item's Monster, InfoIcon and Balloon
        // children must exist, because FindChild's result is dereferenced directly.
        if (index >= 0 && index < m_ShowBannerTypeList.Count)
        {
            UIUtil.UITexture_SetTexture(gObj, m_ShowBannerTexList[index]);
            GameObject gMonsterObj = gObj.transform.FindChild("Monster").gameObject;
            GameObject gInfoIconObj = gObj.transform.FindChild("InfoIcon").gameObject;
            GameObject gBalloonObj = gObj.transform.FindChild("Balloon").gameObject;
            UIUtil.SetActive(gMonsterObj, false);
            UIUtil.SetActive(gInfoIconObj, false);
            UIUtil.SetActive(gBalloonObj, false);
        }
    }

    /// <summary>
    /// Opens the help popup for whichever banner is centred in the carousel.
    /// </summary>
    public void OnTapBanner()
    {
        if (!m_swipeRotation) { return; }

        // Indexes outside the lists do nothing.
        int currentIndex = m_swipeRotation.GetCurrentDataIndex();
        if (currentIndex >= 0 && currentIndex < m_ShowBannerTypeList.Count)
        {
            Dictionary<string, object> param = new Dictionary<string, object>();
            switch (m_ShowBannerTypeList[currentIndex])
            {
                case RotationBannerType.GUILD:
                    {
                        //ギルド説明コラムの設定
                        param.Add("route", PopupBrotherHint.BeforeRoute.Other);

                        // Swiping is switched off while the guild hint is open and back on when it
                        // closes.
                        m_swipeRotation.SetEnabled(false);//背面操作防止
                        UIManager.ShowModal("PopupGuildHint", param, delegate (Dictionary<string, object> result)
                        {
                            m_swipeRotation.SetEnabled(true);
                        });
                    }
                    break;
                // Passes the help page URL, movie URL and localised title to the web hint popup;
                // its close callback enables swiping.
                case RotationBannerType.BREAK_BATTLE:
                    {
                        //ブレイクバトルについてのHELP BreakBattleHelpSceneへ飛ぶ
                        param.Add("url", APIAgent.Instance.GetUrl(APIAgent.URL.URL_BREAK_BATTLE_HELP));
                        param.Add("movieUrl", masterDataManager.Instance.breakBattleMovieUrl);
                        param.Add("title", UIManager.LocalizeKey("BREAK_BATTLE_HELP_TITLE"));

                        UIManager.ShowModal("PopupWebHintMovie", param, delegate (Dictionary<string, object> result)
                        {
                            m_swipeRotation.SetEnabled(true);
                        });
                    }
                    break;

            }
        }
    }
}
