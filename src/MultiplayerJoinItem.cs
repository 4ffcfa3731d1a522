/*
 * Shows one joinable multiplayer room as a list row and runs the join flow when it is tapped.
 * SetQuestAttribute and SetLobbyInfo fill the row from a LobbyData: attribute and mood labels,
 * event difficulty, boss icon and host marks. Button_WaitPlayer checks the party, may show a
 * one-time kick notice, and runs checkCondition, which can open a caution modal. It then reaches
 * RequestJoinLobby, whose JoinLobby call answers through CB_JoinLobbyOK or CB_JoinLobbyFAIL.
 * canClickFalg on this row and CanClickItem on the parent MultiplayerJoinDialog act as a shared
 * lock: closed while a join is in flight, reopened on failure, on decline, or when the lobby popup
 * returns.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class MultiplayerJoinItem : UICommonWidget
{
    /// <summary>
    /// Parent object expected to carry a MultiplayerJoinDialog; while it is null, button and hint
    /// taps return early.
    /// </summary>
    public GameObject m_dialogParent;
    /// <summary>
    /// Set by MultiplayerSelectPanel on creation and by updatePartyNum, then overwritten from the
    /// dialog's current selection at tap time; checkCondition and JoinLobby use it, and a
    /// successful join saves it as the last used party.
    /// </summary>
    public int partyNumber;

    private LobbyData pLobbyData;
    /// <summary>
    /// Copied from the lobby data in SetLobbyInfo; MultiplayerSelectPanel sorts rows by it, highest
    /// first.
    /// </summary>
    public int PriorityPoint;
    private int m_dungeonId;

    /// <summary>
    /// Starts true and becomes false only when a join is refused for too few monsters; the failure
    /// modal passes it to Button_Reload.
    /// </summary>
    private bool m_isClearPassCode = true;
    /// <summary>
    /// Blocks further hint taps while one is open; cleared by the hint dialog's callback or by
    /// RewardReset.
    /// </summary>
    private bool onHintFlag = false;
    /// <summary>
    /// Stays false until SetLobbyInfo runs, so an unfilled row ignores taps; paired with the
    /// dialog's CanClickItem.
    /// </summary>
    private bool canClickFalg = false;

    private const string SPRITE_HARD_BUTTON = "Button_Square_Alt2";
    private const string SPRITE_NORMAL_BUTTON = "btn_Advent_Normal";
    private const string SPRITE_EASY_BUTTON = "btn_Advent_Easy";

    [SerializeField] private GameObject QuestAttribute;
    [SerializeField] private GameObject RecrutePlayerObj;
    [SerializeField] private GameObject UserRecrute;
    [SerializeField] private GameObject MoodObj;
    /// <summary>
    /// Index order 0 to 4 follows the labels set in SetLobbyInfo: fire, water, wood, shine, dark;
    /// SetQuestAttribute shows at most one.
    /// </summary>
    [SerializeField] private GameObject[] RecruteAttrs = new GameObject[5];
    /// <summary>
    /// Preferences and Lines are both indexed by the mood value in SetMoodActives.
    /// </summary>
    [SerializeField] private GameObject[] Preferences = new GameObject[3];
    [SerializeField] private GameObject[] Lines = new GameObject[3];
    [SerializeField] private GameObject EventBossMonster;             // イベント挑戦者Boss情報
    [SerializeField] private UITexture m_BossMonsterTexture;
    [SerializeField] private UISprite m_BossMonsterBorder;
    [SerializeField] private UISprite m_BossMonsterAttributeSprite;
    [SerializeField] private GameObject NewRoom;                      // 新規ルーム
    [SerializeField] private GameObject Difficulty;                   // イベント難易度
    [SerializeField] private UISprite s_difficulty;
    [SerializeField] private UILabel l_difficulty;
    [SerializeField] private UISprite m_ItemBackGround;
    [SerializeField] private UIWidget m_killerMark;
    [SerializeField] private UIWidget m_beginnerMark;
    [SerializeField] private UILabel m_roomMessage;

    /// <summary>
    /// Host marks currently shown; they blink only when two are present.
    /// </summary>
    List<UIWidget> m_rotatingIcons = new List<UIWidget>();

    public override void Initialize(Dictionary<string, object> data, Action<Dictionary<string, object>> cb)
    {
        base.Initialize(data, cb);
    }

    /// <summary>
    /// Shows a no-prize message; closing it runs RewardReset, which unlocks the hint tap.
    /// </summary>
    private void OpenNoItemWindow()
    {
        Dictionary<string, object> dic = new Dictionary<string, object>();
        dic.Add("Title", UIManager.LocalizeKey("MULTI_LOBBY_NO_PRIZE_TITLE"));
        dic.Add("Message", UIManager.LocalizeKey("MULTI_LOBBY_NO_PRIZE"));
        dic.Add("ConfirmText", UIManager.LocalizeKey("BATTLEMENU_BUTTON1"));

        UIManager.ShowModal("ModalMessage", dic, RewardReset);
    }

    private void RewardReset(Dictionary<string, object> Param)
    {
        onHintFlag = false;
    }

    /// <summary>
    /// The hint opens only when none is open and the row has been filled; the flag is set after the
    /// request so repeat taps are ignored.
    /// </summary>
    public void OnClick()
    {
        if (onHintFlag == false)
        {
            if (canClickFalg == true)
            {
                OnTapAdventHint();
                onHintFlag = true;
            }
        }
    }

    private void OnTapAdventHint()
    {
        if (m_dialogParent == null) { return; }

        MultiplayerJoinDialog dialog = m_dialogParent.GetComponent<MultiplayerJoinDialog>();
        if (dialog == null)
        {
            Debug.LogError("MultiplayerJoinDialog is null");
            return;
        }

        // The close callback clears the flag so the row can open the hint again.
        dialog.OnTapAdventHint(m_dungeonId, () =>
        {
            onHintFlag = false;
        });
    }

    /// <summary>
    /// Stores the lobby, parent and stage id, unlocks clicks, then fills labels. _Difficulity is
    /// compared with the DifficultLevel values; an unmatched value leaves the prefab's sprite and
    /// text. On event stages, the boss icon replaces QuestAttribute only when the boss id is above
    /// 0 and all three boss widgets are assigned. MultiplayerSelectPanel calls SetQuestAttribute
    /// first, so this hide overrides the attribute icon it just enabled.
    /// </summary>
    public void SetLobbyInfo(LobbyData pInfo, GameObject parent, bool _isEvent = false, int _Difficulity = 2)
    {
        pLobbyData = pInfo;
        m_dialogParent = parent;
        m_dungeonId = pLobbyData.StageID;

        canClickFalg = true;
        PriorityPoint = pInfo.PriorityPoint;

        // Each label uses a localized key, with the bracketed text as fallback.
        RecruteAttrs[0].GetComponent<UILabel>().text = UIManager.LocalizeKey ("MONSTER_ATTRIBUTE_FIRE", "[火]");
        RecruteAttrs[1].GetComponent<UILabel>().text = UIManager.LocalizeKey ("MONSTER_ATTRIBUTE_WATER", "[水]");
        RecruteAttrs[2].GetComponent<UILabel>().text = UIManager.LocalizeKey ("MONSTER_ATTRIBUTE_WOOD", "[木]");
        RecruteAttrs[3].GetComponent<UILabel>().text = UIManager.LocalizeKey ("MONSTER_ATTRIBUTE_SHINE", "[光]");
        RecruteAttrs[4].GetComponent<UILabel>().text = UIManager.LocalizeKey ("MONSTER_ATTRIBUTE_DARK", "[闇]");
        UserRecrute.GetComponent<UILabel>().text = UIManager.LocalizeKey ("ROOM_WEAK_RECRUIT", "募集");

        if (_isEvent)
        {
            Difficulty.SetActive(true);
            switch (_Difficulity)
            {
                case (int)WorldStageMasterData.DifficultLevel.Easy:
                    s_difficulty.spriteName = "diff_easy";
                    l_difficulty.text = "EASY";
                    break;
                case (int)WorldStageMasterData.DifficultLevel.Normal:
                    s_difficulty.spriteName = "diff_normal";
                    l_difficulty.text = "NORMAL";
                    break;
                case (int)WorldStageMasterData.DifficultLevel.hard:
                    s_difficulty.spriteName = "diff_hard";
                    l_difficulty.text = "HARD";
                    break;
            }
            // All three boss widgets must exist, because the MonsterManager calls below write into
            // them.
            if (pInfo.StageData != null && pInfo.StageData.bossMonsterID > 0 && m_BossMonsterTexture != null
                                        && m_BossMonsterBorder != null && m_BossMonsterAttributeSprite != null)
            {
                QuestAttribute.SetActive(false);
                EventBossMonster.SetActive(true);

                monsterMasterData data;
                data = masterDataManager.Instance.getMonsterMasterData(pInfo.StageData.bossMonsterID);
                // When the monster master entry is missing, the boss object is still shown but its
                // icon is not set.
                if (data != null)
                {
                    MonsterManager.SetMonsterIconTexture(pInfo.StageData.bossMonsterID, m_BossMonsterTexture);
                    MonsterManager.SetMonsterBorderTexture(0, m_BossMonsterBorder, null, false);
                    MonsterManager.SetAttributeSprite(data.Attribute, m_BossMonsterAttributeSprite);
                }
            }
        }
        else
        {
            EventBossMonster.SetActive(false);
            Difficulty.SetActive(false);
        }
        // The new-room badge appears only for rooms flagged IsNewRoom.
        if (pInfo.IsNewRoom && NewRoom != null) { NewRoom.SetActive(true); }
        else { NewRoom.SetActive(false); }
        // HostStatusFlg is a bitmask of host flags, decoded in SetRotatingIcons.
        SetRotatingIcons(pInfo.HostStatusFlg);

        // The room message label is refreshed on every fill.
        UIUtil.SetText(m_roomMessage, pInfo.roomMessage);
    }

    /// <summary>
    /// Both marks are hidden and the list cleared first, so a reused row drops stale marks. Each
    /// HostFlg bit that is set turns its mark on at full alpha and adds it to the list. Example: a
    /// mask holding both Is_Beginner and Is_BestKiller gives a list count of 2, and UIUtil.Blink
    /// gets 1.4 and 0.3. With one bit set, that mark stays visible without blinking.
    /// </summary>
    public void SetRotatingIcons(int mask)
    {
        m_rotatingIcons.Clear();
        m_beginnerMark.gameObject.SetActive(false);
        m_killerMark.gameObject.SetActive(false);
        if ((mask & (int)Multi.HostMemberData.HostFlg.Is_Beginner) > 0) {
            m_beginnerMark.gameObject.SetActive(true);
            m_beginnerMark.alpha = 1.0f;
            m_rotatingIcons.Add(m_beginnerMark);
        }
        if ((mask & (int)Multi.HostMemberData.HostFlg.Is_BestKiller) > 0) {
            m_killerMark.gameObject.SetActive(true);
            m_killerMark.alpha = 1.0f;
            m_rotatingIcons.Add(m_killerMark);
        }
        if (m_rotatingIcons.Count >= 2) {
            UIUtil.Blink(m_rotatingIcons, 1.4f, 0.3f);
        }
    }

    /// <summary>
    /// Hides every recruit attribute label, applies the mood, then shows the weak-attribute recruit
    /// block only when the Weak preference bit is set. GetWeakAttr results above 0 become a 0-based
    /// index: 3 becomes 2, the wood label. A negative result hides RecrutePlayerObj. The bounds
    /// check keeps indexes past the five labels from throwing. The quest icon sprite comes from the
    /// raw attribute: 2 gives "MonsterAttribute_2".
    /// </summary>
    public void SetQuestAttribute(int _attr, int _preference, int _mood)
    {
        for( int i = 0; i < RecruteAttrs.Length; i++)
        {
            if (RecruteAttrs != null && RecruteAttrs[i] != null)
            {
                RecruteAttrs[i].SetActive(false);
            }
        }
               
        SetMood(_mood);
        if ((_preference & (int)Multi.LobbyData.Preference.Weak) != 0)
        {
            int tmpWeakAttr = MultiplayerSystem.Lobby.GetWeakAttr(_attr);
            tmpWeakAttr = tmpWeakAttr > 0 ? tmpWeakAttr - 1 : tmpWeakAttr;

            if (tmpWeakAttr > -1)
            {
                if (RecrutePlayerObj != null)
                {
                    RecrutePlayerObj.SetActive(true);
                }
                if (tmpWeakAttr >= 0 && tmpWeakAttr < RecruteAttrs.Length && RecruteAttrs[tmpWeakAttr] != null)
                {
                    RecruteAttrs[tmpWeakAttr].SetActive(true);
                }
            }
            else if (RecrutePlayerObj != null)
            {
                RecrutePlayerObj.SetActive(false);
            }
        }
        else if (RecrutePlayerObj != null)
        {
            RecrutePlayerObj.SetActive(false);
        }
        if (QuestAttribute != null)
        {
            QuestAttribute.SetActive(true);
            QuestAttribute.GetComponent<UISprite>().spriteName = "MonsterAttribute_" + _attr;
        }
    }

    /// <summary>
    /// Only the Beginner, YoshiAshi and Gachi moods change anything; any other value leaves the
    /// mood markers and MoodObj text as they were.
    /// </summary>
    private void SetMood(int _mood)
    {
        switch (_mood)
        {
            case (int)Multi.LobbyData.Mood.Beginner:
                SetMoodActives(_mood);
                if (MoodObj != null)
                {
                    MoodObj.GetComponent<UILabel>().text = 
                        UIManager.LocalizeKey ("MULTI_FILTER_TERMS_04", "初心者OK");
                }
                break;
            case (int)Multi.LobbyData.Mood.YoshiAshi:
                SetMoodActives(_mood);
                if (MoodObj != null)
                {
                    MoodObj.GetComponent<UILabel>().text = 
                        UIManager.LocalizeKey ("MULTI_FILTER_TERMS_05", "そこそこ");
                }
                break;
            case (int)Multi.LobbyData.Mood.Gachi:
                SetMoodActives(_mood);
                if (MoodObj != null)
                {
                    MoodObj.GetComponent<UILabel>().text = 
                        UIManager.LocalizeKey ("MULTI_FILTER_TERMS_06", "ガチ");
                }
                break;
        }
    }

    /// <summary>
    /// ラインや把握頂けの表示を切り替える
    /// </summary>
    /// <param name="_moodIndex"></param>
    private void SetMoodActives(int _moodIndex)
    {
        // The mood value is used directly as the index, so only the matching Preferences and Lines
        // entries are shown. Lines is read with the same i, so it must hold at least as many
        // entries as Preferences.
        for (int i = 0; i < Preferences.Length; i++)
        {
            if (Preferences != null && Preferences[i] != null)
            {
                if (i == _moodIndex)
                {
                    Preferences[i].SetActive(true);
                }
                else
                {
                    Preferences[i].SetActive(false);
                }
            }

            if (Lines != null && Lines[i] != null)
            {
                if (i == _moodIndex)
                {
                    Lines[i].SetActive(true);
                }
                else
                {
                    Lines[i].SetActive(false);
                }
            }
        }
    }


    //  <<<<<<<<<<<<<<・---・-----・--  PUSH ボタン  ここから  -・--・---・--・--・--・--・-----・---・-----・----・----・-- >>>>>>>>>>>>>>> 

    #region PUSH ボタン

    public void Button_WaitPlayer()
    {
        // Tapping requires a parent with a MultiplayerJoinDialog.
        if (m_dialogParent == null) { return; }

        MultiplayerJoinDialog dialog = m_dialogParent.GetComponent<MultiplayerJoinDialog>();
        if (dialog == null)
        {
            Debug.LogError("MultiplayerJoinDialog is null");
            return;
        }


        // Both this row's flag and the dialog's shared flag must be open, so only one row can
        // start a join at a time.
        if (canClickFalg == true && dialog.CanClickItem == true)
        {

            // The party is read again at tap time so that a party changed in the dialog is used.
            partyNumber = m_dialogParent.GetComponent<MultiplayerJoinDialog>().GetCurrentSelectedParty();

            // A party that is not full goes straight to the failure path with the monster error.
            // The locks are still open here, and CB_JoinLobbyFAIL sets them open again.
            if (!QuestManager.Instance.IsMonsterFull(partyNumber))
            {
                m_isClearPassCode = false;

                // モンスターが3匹未満なので入れません
                CB_JoinLobbyFAIL(UIManager.LocalizeTitleKey("ERROR_MONSTER"),
                    UIManager.LocalizeKey("ERROR_MONSTER"));

                return;
            }

            // The locks close before any modal or network step so that repeated taps are ignored
            // until a callback reopens them.
            dialog.CanClickItem = false;
            canClickFalg = false;

            // The kick notice appears only for Gachi rooms and only until the MultiAdventKick
            // sub-step is saved. Tapping it closes the overlay, records the step, then continues
            // the join.
            if (!DataAgent.Instance.SubTutorialFlag[DataAgent.SubStep.MultiAdventKick] && pLobbyData.mood == (int)Multi.LobbyData.Mood.Gachi)
            {
                string textbase = "「ガチ」のルームでは、\nオーナーの任意で強制退室させられる場合が\nありますのでご了承ください。";
                string text = UIManager.LocalizeKey("MULTI_KICK_TUTORIAL", textbase);
                TutorialOverlayManager overlay = UIManager.ShowOverlay("TutorialOverlay").GetComponent<TutorialOverlayManager>();
                overlay.ShowMessage(text, TutorialOverlayManager.Middle, true);
                overlay.OnTap = () =>
                {
                    UIManager.CloseOverlay("TutorialOverlay");
                    DataAgent.Instance.SaveSubTutorialStep(DataAgent.SubStep.MultiAdventKick);
                    _RequestJoinLobbyWithCheck();
                };
            }
            else
            {
                _RequestJoinLobbyWithCheck();
            }
        }
    }

    /// <summary>
    /// checkCondition compares the party with the room's stage, preference and mood. On a mismatch,
    /// the caution modal gets the weak attribute plus Join and NotJoin actions. Join continues to
    /// RequestJoinLobby, and NotJoin runs CoutionNotJoin.
    /// </summary>
    void _RequestJoinLobbyWithCheck()
    {
        int weakAttr = 0;
        if (!MultiplayerSystem.Lobby.checkCondition(partyNumber, pLobbyData.StageID, pLobbyData.preference, pLobbyData.mood, out weakAttr))
        {
            Dictionary<string, object> dic = new Dictionary<string, object>();
            dic.Add("Join", new Action(RequestJoinLobby));
            dic.Add("NotJoin", new Action(CoutionNotJoin));
            dic.Add("weakAttr", weakAttr);
            UIManager.ShowModal("ModalMultiFilterCoution", dic);
        }
        else
        {
            RequestJoinLobby();
        }
    }

    /// <summary>
    /// Even after the GPS failure notice, confirming it continues the join.
    /// </summary>
    void ShowGPSError() 
    {
        Dictionary<string, object> dic = new Dictionary<string, object>();
        dic.Add("Title", UIManager.LocalizeTitleKey("GET_GPS_FAIL_CAUTION", "GPS情報の取得に失敗しました"));
        dic.Add("Message", UIManager.LocalizeKey("GET_GPS_FAIL_CAUTION", "端末の設定や周りの環境などを\n整えてから再度お試し下さい"));
        dic.Add("ConfirmText", UIManager.LocalizeKey("NEXT_BUTTON"));
        UIManager.ShowModal("ModalMessage", dic, (Dictionary<string, object> result) =>
        {
            RequestJoinLobby();
        });
    }

    /// <summary>
    /// With a location in normal mode, the join goes ahead. In force mode, the join is held back
    /// only when the stage has a position bonus and the GPS state is not GET_LOCATION_SUCCESS; that
    /// shows ShowGPSError. Without a location, the locks close and an error modal appears. Closing
    /// it reopens the locks and resets the GPS mode to normal.
    /// </summary>
    void GPSCallback()
    {
        if (MultiplayerSystem.Instance.HasGPSLocation() && MultiplayerSystem.Instance.MultiGPSMode == MultiplayerSystem.MULTI_GPS_MODE.MODE_NORMAL)
        {
            RequestJoinLobby();
        }
        else if (MultiplayerSystem.Instance.HasGPSLocation() && MultiplayerSystem.Instance.MultiGPSMode == MultiplayerSystem.MULTI_GPS_MODE.MODE_FORCE)
        {
            WorldEventInfo worldEventInfo = masterDataManager.Instance.getWorldEventInfo(pLobbyData.StageID, false);
            bool hasPositionBonus = false;
            if (worldEventInfo != null)
            {
                hasPositionBonus = worldEventInfo.HasPositionBonus;
            }

            Debug.Log("Is this stage open position bonus ?? -> " + hasPositionBonus);

            if (hasPositionBonus)
            {
                if (MultiplayerSystem.Instance.MultiGPSState == MultiplayerSystem.MULTI_GPS_STATE.GET_LOCATION_SUCCESS)
                {
                    RequestJoinLobby();
                }
                else
                {
                    ShowGPSError();
                }
            }
            else
            {
                RequestJoinLobby();
            }
        }
        else 
        {
            MultiplayerJoinDialog dialog = m_dialogParent.GetComponent<MultiplayerJoinDialog>();
            if (dialog != null)
            {
                dialog.CanClickItem = false;
                canClickFalg = false;
            }

            Dictionary<string, object> dic = new Dictionary<string, object>();
            dic.Add("Title", UIManager.LocalizeKey ("ERROR_GET_GPS_TITLE"));
            dic.Add("Message", UIManager.LocalizeKey ("ERROR_NO_GPS_HOST"));
            dic.Add("ConfirmText", UIManager.LocalizeKey ("BATTLEMENU_BUTTON1"));
            UIManager.ShowModal("ModalMessage", dic, (Dictionary<string, object> result) =>
            {
                MultiplayerJoinDialog dialog2 = m_dialogParent.GetComponent<MultiplayerJoinDialog>();
                if (dialog2 != null)
                {
                    dialog2.CanClickItem = true;
                    canClickFalg = true;
                }
                MultiplayerSystem.Instance.MultiGPSMode = MultiplayerSystem.MULTI_GPS_MODE.MODE_NORMAL;
            });
        }   
    }


    /// <summary>
    /// The final join step, reached directly or through the caution modal and the GPS paths.
    /// </summary>
    void RequestJoinLobby()
    {
        // Returns without any message when the parent or its dialog is gone.
        if (m_dialogParent == null || m_dialogParent.GetComponent<MultiplayerJoinDialog>() == null) { return; }

        MultiplayerJoinDialog dialog = m_dialogParent.GetComponent<MultiplayerJoinDialog>();
        if (dialog != null)
        {
            // The locks close here too, because the caution-modal path reaches this point after
            // they were reopened.
            dialog.CanClickItem = false;
            canClickFalg = false;
            Debug.Log ("party num = " + partyNumber);

            // The result arrives asynchronously through CB_JoinLobbyOK or CB_JoinLobbyFAIL, which
            // reopen the locks.
            MultiplayerSystem.Lobby.JoinLobby(pLobbyData, partyNumber,
                CB_JoinLobbyOK, CB_JoinLobbyFAIL);
        }
        else
        {
            string errTitle, errMsg;
            if (UIUtil.isNetworkDead())
            {
                errTitle = UIManager.LocalizeTitleKey("ERROR_WEAK_SIGNAL_USER");
                errMsg = UIManager.LocalizeKey("ERROR_WEAK_SIGNAL_USER");
            }
            else
            {
                errTitle = UIManager.LocalizeTitleKey("ERROR_JOIN_NO_RESPONSE");
                errMsg = UIManager.LocalizeKey("ERROR_JOIN_NO_RESPONSE");
            }
            CB_JoinLobbyFAIL(errTitle, errMsg);
        }
    }

    public void CB_Back()
    {
    }

    /// <summary>
    /// Saves the party unless it is empty. If the dialog was destroyed meanwhile, it leaves the
    /// lobby at once and ignores the result. Otherwise it joins the room's chat, records the room
    /// type and message in the lobby system, and opens the lobby popup.
    /// </summary>
    public void CB_JoinLobbyOK(string code)
    {
        Debug.Log("CB_JoinLobbyOK");

        // パーティ情報をセーブ
        if (!MonsterManager.IsEmptyParty(partyNumber))
        {
            MonsterManager.SaveLastUsedParty(partyNumber);
        }

        Dictionary<string, object> dic = new Dictionary<string, object>();

        // ダイアログを強制的に閉じた
        if (m_dialogParent == null)
        {
            // Both callbacks are empty, so the outcome of leaving is not acted on.
            MultiplayerSystem.Lobby.QuitLobby((string response) =>
            {

            }, (string response1, string response2) =>
            {

            });
            return;
        }

        //ルームIDを格納
        if (!string.IsNullOrEmpty(pLobbyData.ChatRoomId))
        {
            // The chat room id is stored before joining; an empty id in the reply closes the
            // overlay chat.
            ChatManager.Instance.MultiRoomId = pLobbyData.ChatRoomId;
            ChatManager.Instance.SetMultiRoomId();

            ChatManager.Instance.JoinMultiChat(isFree: false, action: (string roomId) =>
            {
                if (string.IsNullOrEmpty(roomId))
                {
                    ChatManager.Instance.CloseOverlayChat();
                }
            });
        }


        // ロビーの種類を格納
        if ((pLobbyData.preference & (int)Multi.LobbyData.Preference.Brother) != 0)
        {
            // Brother is checked before Private, so a preference with both bits counts as a guild
            // room. Only the flags named in each branch are written; the others keep earlier
            // values.
            MultiplayerSystem.Lobby.IsPublicRoom = false;
            MultiplayerSystem.Lobby.IsGuildRoom = true; 
        } else if ((pLobbyData.preference & (int)Multi.LobbyData.Preference.Private) != 0)
        {
            MultiplayerSystem.Lobby.IsPublicRoom = false;
            MultiplayerSystem.Lobby.IsPrivateRoom = true;
        } else
        {
            MultiplayerSystem.Lobby.IsPublicRoom = true;
            MultiplayerSystem.Lobby.IsPrivateRoom = false;
        }

        MultiplayerSystem.Lobby.RoomMessage = pLobbyData.roomMessage;

        // The popup gets the dialog's current party and the stage id.
        dic["selected_party"] = m_dialogParent.GetComponent<MultiplayerJoinDialog>().GetCurrentSelectedParty();
        dic["dungeon_id"] = pLobbyData.StageID;

        // Closing the popup reopens both locks; when the result holds DidQuit, the room list is
        // reloaded.
        UIManager.ShowModal("PopupMultiPlayerLobby", dic,
            // このコールバックは自分がLobbyからExitするとき
            (Dictionary<string, object> ret) =>
            {
                Debug.Log("Returned to lobby list");
                m_dialogParent.GetComponent<MultiplayerJoinDialog>().CanClickItem = true;
                canClickFalg = true;

                if (ret.ContainsKey("DidQuit"))
                {
                    Debug.Log("Did quit");
                    MultiplayerJoinDialog dialog = m_dialogParent.GetComponent<MultiplayerJoinDialog>();
                    if (dialog != null)
                    {
                        dialog.Button_Reload();
                    }
                }
            });
    }

    /// <summary>
    /// Runs when the caution modal is declined. It reopens the locks, reloads the list without
    /// clearing the pass code and resets the game socket. If reaching the dialog throws, for
    /// example because the parent is null, it resets a connected socket and hides the dialog when
    /// the parent still exists.
    /// </summary>
    void CoutionNotJoin()
    {
        Debug.Log ("CoutionNotJoin called");

        bool b_normal = true;
        try
        {
            m_dialogParent.GetComponent<MultiplayerJoinDialog>().CanClickItem = true;
            canClickFalg = true;
        }
        catch (Exception e)
        {
            Debug.Log(e.Message);
            b_normal = false;
            if (MultiplayerSystem.Socket.IsConnected)
            {
                MultiplayerSystem.Instance.ResetGameSocket();
            }

            if (m_dialogParent != null)
            {
                m_dialogParent.GetComponent<MultiplayerJoinDialog>().Hide();
            }
        }

        if (b_normal)
        {
            m_dialogParent.GetComponent<MultiplayerJoinDialog>().Button_Reload(false, false);
            MultiplayerSystem.Instance.ResetGameSocket();
        }
    }

    /// <summary>
    /// code is shown as the title and msg as the body; Button_WaitPlayer also calls this directly
    /// with localized text. It reopens the locks first. If that throws, it only tidies the socket
    /// and dialog, without reporting or showing a modal. Otherwise it reports a socket error, and
    /// closing the modal reloads the list with m_isClearPassCode, closes lobby popups and resets
    /// the socket.
    /// </summary>
    public void CB_JoinLobbyFAIL(string code, string msg)
    {

        Debug.Log("CB_JoinLobbyFAIL");

        bool b_normal = true;
        try
        {
            m_dialogParent.GetComponent<MultiplayerJoinDialog>().CanClickItem = true;
            canClickFalg = true;
        }
        catch (Exception e)
        {
            Debug.Log(e.Message);
            b_normal = false;
            if (MultiplayerSystem.Socket.IsConnected)
            {
                MultiplayerSystem.Instance.ResetGameSocket();
            }

            if (m_dialogParent != null)
            {
                m_dialogParent.GetComponent<MultiplayerJoinDialog>().Hide();
            }
        }

        if (b_normal)
        {
            Dictionary<string, object> dic = new Dictionary<string, object>();
            dic.Add("Title", code);
            dic.Add("Message", msg);
            UIUtil.reportError(masterDataManager.REPORT_NET_ERROR.SOCKET_ERR, "CB_JoinLobbyFAIL", ("FTYPE:" + UIUtil.reportJoinLobbyFailedType), code, msg);

            UIManager.ShowModal("ModalMessage", dic, (Dictionary<string, object> dict) =>
            {
                m_dialogParent.GetComponent<MultiplayerJoinDialog>().Button_Reload(false, m_isClearPassCode);
                MultiplayerSystem.Lobby.CloseLobbyPopUps();
                MultiplayerSystem.Instance.ResetGameSocket();
            }, false);
        }

    }

    
    #endregion
}
