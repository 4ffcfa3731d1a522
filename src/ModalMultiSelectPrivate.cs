/*
 * Second step of spot hosting, offering either a LINE invite or a key-based room. Initialize reads
 * the same keys ModalMultiSelect.SetChainParam writes. Both paths run through StaminaReFill, whose
 * refill branch also passes MoveToLobbyList to the popup. ClickedFlag blocks new actions and
 * closing via TouchHide or OnBack while a flow is pending. Update starts the LINE path itself
 * during a forced multi-join transition in which the player is host.
 */
using UnityEngine;
using System.Collections.Generic;
using static MultiplayerSystem;
using System;

/// <summary>
/// スポット開催選択モーダル
/// </summary>
public class ModalMultiSelectPrivate : UIWindow
{
    /// <summary>
    /// クリックフラグ
    /// </summary>
    private bool ClickedFlag = false;

    /// <summary>
    /// LINEマルチ無効通知を表示済み
    /// </summary>
    private bool m_lineMultiDisabledShown = false;

    /// <summary>
    /// コールバック{Friends} ギルドメンバーへコール
    /// </summary>
    private Action<Dictionary<string, object>> callFriends_callBack;
    /// <summary>
    /// QuestConfirm非表示CB
    /// </summary>
    private Action QuestConfirmHide_callBack;

    /// <summary>
    /// プリロード初期化データが無い
    /// </summary>
    private bool m_isPreloadInit = false;
    /// <summary>
    /// WorldEventDifficultyInfo
    /// </summary>
    WorldEventDifficultyInfo m_difInfo = null;

    /// <summary>
    /// StageID
    /// </summary>
    private int StageID = -1;

    /// <summary>
    /// タイトルメッセージ
    /// </summary>
    [SerializeField]
    [Header("TitleLabel")]
    private UILabel m_titleLabel;

    /// <summary>
    /// LINE招待ボタンのオブジェクト
    /// </summary>
    [SerializeField]
    private GameObject m_btnLine;

    /// <summary>
    /// Missing keys leave the defaults: StageID -1, null callbacks and null difficulty info.
    /// </summary>
    public override void Initialize(Dictionary<string, object> data, Action<Dictionary<string, object>> cb)
    {
        base.Initialize(data, cb);

        // A null dictionary marks preload initialisation, which keeps Update inactive.
        m_isPreloadInit = (data != null) ? false : true;
        //「閉じる」コールバックの登録
        Lobby.AddCloseCallBack(Hide);
        // data has confirm send FriendsGPS
        // GPSのフラグを把握
        if (data != null && data.ContainsKey("ConfirmGPS"))
        {
            callFriends_callBack = data["ConfirmGPS"] as Action<Dictionary<string, object>>;
        }

        //QuestConfirm非表示CB
        if (data != null && data.ContainsKey("QuestConfirmHide"))
            QuestConfirmHide_callBack = data["QuestConfirmHide"] as Action;

        // WorldStageMasterのIDを取得
        if (data != null && data.ContainsKey("stageID"))
        {
            // Unboxing cast: the entry must hold a boxed int.
            StageID = (int)data["stageID"];
        }

        // WorldEventInfo
        if (data != null && data.ContainsKey("WorldEventDifficultyInfo"))
        {
            m_difInfo = (WorldEventDifficultyInfo)data["WorldEventDifficultyInfo"];
        }

        // m_titleLabel must be assigned, because it is used without a null check.
        m_titleLabel.text = UIManager.LocalizeTitleKey("MODAL_MULTI_SELECT_BTN03", string.Empty);

        //フラグリセット
        Lobby.GetLobbyListSameStage = false;

        // Both flags are reset so that a reused window starts fresh.
        ClickedFlag = false;
        m_lineMultiDisabledShown = false;
    }
    /// <summary>
    /// Update
    /// </summary>
    void Update()
    {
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
            if (firstMgr.isForceTransitActive())
            {
                if (firstMgr.forceTransitSchemeData.GetTransitType == ForceTransitSchemeData.TransitType.MULTIJOIN)
                {
                    if (firstMgr.forceTransitSchemeData.isHostEqualSelf())
                    {
                        if (firstMgr.forceTransitSchemeData.transitedRoute("ModalMultiSelectPrivate") == true)
                        {
                            // During a forced multi-join transition as host, the LINE invite is
                            // pressed automatically. ClickedFlag, and the disabled notice flag, stop it
                            // from firing again every frame.
                            if (!m_lineMultiDisabledShown)
                            {
                                // Skipped once the disabled-LINE notice has been shown, so the
                                // notice is not raised again on each frame.
                                this.CreateLobbyForLINE();
                            }
                        }
                    }
                }
            }
        }

    }
    /// <summary>
    /// ＬＩＮＥを使った募集画面に表示を切り替え
    /// </summary>
    public void CreateLobbyForLINE()
    {
        if (ClickedFlag)
        {
            return;
        }
        ClickedFlag = true;

        // With LINE multiplay off in master data, the notice is shown, later forced retries are
        // stopped and taps are re-enabled.
        if (!masterDataManager.Instance.useLineMultiSystemFlg)
        {
            FirstExecManager.Instance.popupDisabledLineMulti();
            m_lineMultiDisabledShown = true;
            ClickedFlag = false;
            return;
        }

        StaminaReFill(delegate
        {
            //PopupLineMultiInviteへ遷移
            string confirmMessage = SocialManager.GetLineConnectForMultiMessage(StageID);
            string confirmModal = "ModalLineConfirm";
            Dictionary<string, object> hints = new Dictionary<string, object>();
            hints.Add("Message", UIUtil.ReplaceLine(confirmMessage));
            hints.Add("LineConnect", "true");
            UIManager.ShowModal(confirmModal, hints
            , delegate (Dictionary<string, object> result)
            {
                // Only a "success" Response continues; a missing key or any other value re-enables
                // taps. The cast throws if the value is not a string.
                if (result.ContainsKey("Response") && ((string)result["Response"]).Equals("success"))
                {

                    //列遷移して、ローカルマッチ開催を有効に。
                    if (this.callFriends_callBack != null)
                    {
                        // After success, ClickedFlag stays set while the next step takes over.
                        this.callFriends_callBack(null);
                    }
                }
                else
                {
                    ClickedFlag = false;
                }
            }, false
            );
        });
    }
    /// <summary>
    /// キーを使った開催ボタン
    /// </summary>
    public void CreateLobbyWithKey()
    {
        if (ClickedFlag)
        {
            return;
        }
        ClickedFlag = true;

        StaminaReFill(delegate {
            //スポット限定のLINE招集をオフに。
            Lobby.IsPublicRoom = false;
            // Marks the room as private and turns off the public and LINE modes before titling it
            // as a spot room.
            Lobby.IsPrivateRoom = true;
            Lobby.IsLINERoom = false;
            Lobby.ResetRoomDetail();
            Lobby.SetRoomDetail((int)ROOM_DETAIL_INDEX.TITLE, (int)ROOM_TITLE_DEFINE.SPOT_TITLE, null);
            if (this.callFriends_callBack != null)
            {
                this.callFriends_callBack(null);
            }
        });

    }

    /// <summary>
    /// スタミナ補充確認
    /// </summary>
    private void StaminaReFill(Action _success_CallBack)
    {
        // Same stamina checks as ModalMultiSelect, except that the refill popup also receives
        // MoveToLobbyList and clears the flag through ResetDataFromReFill.
        int consumeLife = GetConsumeLife(StageID);
        if ((IsLifeRequire(StageID)) && (masterDataManager.Instance.userDataInfo.Stamina < masterDataManager.Instance.userDataInfo.StaminaMax))
        {
            Dictionary<string, System.Object> addParam = new Dictionary<string, System.Object>();
            addParam.Add("SuccessCB", _success_CallBack);

            //マルチメニューを閉じるよ。スタミナ補充する場合だけ。
            addParam.Add("MoveToMulti", new Action(MoveToLobbyList));
            addParam.Add("IsMulti", true);
            addParam.Add("HIDE",        true);
            UIManager.ShowModal("PopupRefillStamina", addParam, ResetDataFromReFill,false);
        }
        else if (consumeLife > masterDataManager.Instance.userDataInfo.Stamina)
        {
            Dictionary<string, object> messageParams = new Dictionary<string, object>();
            messageParams.Add("Title", UIManager.LocalizeTitleKey("ERROR_NO_STAMINA", "エラー"));
            messageParams.Add("Message", UIManager.LocalizeKey("ERROR_NO_STAMINA"));
            UIManager.ShowModal("ModalMessage", messageParams,
            delegate (Dictionary<string, object> dict)
            {
                // On the no-stamina error the window hides, and ClickedFlag stays set.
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
        // Difficulty info that has not yet been multi-challenged makes the cost 0.
        if (m_difInfo != null)
        {
            if (!m_difInfo.HasMultiChallenged)
            {
                return 0;
            }
        }

        return DataAgent.Instance.GetConsumeLife(_stageID, true,false);
    }
    /// <summary>
    /// スタミナ判定
    /// </summary>
    /// <param name="dungeonId"></param>
    /// <returns></returns>
    private bool IsLifeRequire(int dungeonId)
    {
        // True when the cost is above current stamina but within current plus max stamina.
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
    /// マルチメニューを閉じて募集リストに遷移
    /// </summary>
    private void MoveToLobbyList()
    {
        //マルチメニューを閉じる
        Lobby.CloseLobbyPopUps();
        //QuestConfirmの非表示
        QuestConfirmHide_callBack();
        //募集リストに遷移
        UIManager.ShowModal("PopupMultiplayerJoin");
    }

    /// <summary>
    /// スタミナ補充後掃け
    /// </summary>
    /// <param name="dict"></param>
    private void ResetDataFromReFill(Dictionary<string, object> dict)
    {
        // Runs when the refill popup closes, whatever its result.
        ClickedFlag = false;
    }

    /// <summary>
    /// 閉じるボタン
    /// </summary>
    public void TouchHide()
    {
        // Closing is refused while an action is pending.
        if (ClickedFlag)
        {
            return;
        }
        Hide();
    }

    /// <summary>
    /// The back key goes through the same guard as the close button.
    /// </summary>
    public override void OnBack()
    {
        // 閉じる
        TouchHide();
    }

    public override void Hide()
    {
        //ゲームセクションは使っていた場合は無効にする
        try
        {
            // Resets the multiplayer state and socket; exceptions are only logged, so base.Hide
            // still runs.
            MultiplayerSystem.Instance.State = MultiplayerSystem.MultiplayerState.NOT_IN_USE;
            MultiplayerSystem.Instance.ResetGameSocket();
        }
        catch (Exception e)
        {
            Debug.Log(e.Message);
        }
        base.Hide();
    }
}
