/*
 * Plays the guild raid result screen in stages. The stages are the personal damage and score
 * count-ups, an optional damage reward modal, the personal rank change, the team MVP cards, the
 * clear or best time and, after a best time only, the team rank change. Initialize reads the
 * result from m_data and SetUp resets every widget. A state machine in m_raidAnimState then
 * carries the sequence: Update starts each stage once, and tweens and coroutine delays built from
 * _anim, _move and _waitDo advance it. Taps go through OnTapNext, which leaves the states that
 * wait for input and otherwise calls DoSkip to jump a stage to its end, after which m_skipState
 * makes that stage's pending callbacks do nothing. Hide closes only once the state is FINISH.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class PopupGuildRaidScore : UIWindow
{
    /// <summary>
    /// Reads the result from m_data under "scoreData" and caches it in m_raidBattleResult. While
    /// the lookup yields null, every access repeats it, so the null check in Initialize and all
    /// later reads use the same source.
    /// </summary>
    private GuildRaidBattleResultData RaidBattleResult
    {
        get
        {
            if (m_raidBattleResult != null)
            {
                return m_raidBattleResult;
            }
            m_raidBattleResult = UIUtil.GetData<GuildRaidBattleResultData>(m_data, "scoreData", null);
            return m_raidBattleResult;
        }
    }

    /// <summary>
    /// Runs base.Initialize first. With no result it closes at once; otherwise it prepares the
    /// widgets and sets SHOW_SOLO_OBJ, which Update picks up on its next frame to start the
    /// sequence.
    /// </summary>
    public override void Initialize(Dictionary<string, object> data, System.Action<Dictionary<string, object>> cb)
    {
        base.Initialize(data, cb);

        if (RaidBattleResult == null)
        {
            // Clearing the lock and setting FINISH before Hide is what lets Hide pass both of its
            // early returns. With the state still NONE, which is below FINISH, Hide would return
            // without closing.
            m_isLock = false;
            m_raidAnimState = RAID_SCROE_ANIM_STATE.FINISH;
            Hide();
            return;
        }

        // SetUp must run before the state changes, because Update then starts tweens on widgets
        // whose alpha, text and visibility SetUp has just reset.
        SetUp();
        m_raidAnimState = RAID_SCROE_ANIM_STATE.SHOW_SOLO_OBJ;
    }

    /// <summary>
    /// Puts every widget in its pre-animation state. Containers become transparent, reward items
    /// are built, rank labels or medal sprites are chosen, the running total is held back, times
    /// are formatted, and optional pieces stay hidden until their stage in Update or DoSkip turns
    /// them on.
    /// </summary>
    private void SetUp()
    {
        // The four containers start at alpha 0. _move and the time-stage fade raise them later,
        // and DoSkip sets the damage container to 1 directly.
        m_DamageObj.GetComponent<UIWidget>().alpha = 0.0f;
        m_SoloRankingObj.GetComponent<UIWidget>().alpha = 0.0f;
        m_TimeObj.GetComponent<UIWidget>().alpha = 0.0f;
        m_TimeOutObj.GetComponent<UIWidget>().alpha = 0.0f;

        // このギルドレイドの終了を記録して、報酬ガチャ演出や報酬画面を出さないようにする
        // ギルドレイドは終わって、リザルトまで見ていることを忘れずに記録しておく
        if (masterDataManager.Instance.worldQuestData.EventRewardLists.ContainsKey(EventData.EVENT_TYPE.GUILD_RAID))
        {
            masterDataManager.Instance.worldQuestData.EventRewardLists.Remove(EventData.EVENT_TYPE.GUILD_RAID);
        }

        // 個人報酬がなかったら非表示
        if (RaidBattleResult.PersonalRaidRankReward == null)
        {
            // Without a personal rank reward the reward block stays hidden. SHOW_SOLO_RANKING_ANIM
            // and DoSkip also test this reward for null before reading UpFlg.
            UIUtil.SetActive(m_SoloRankingRewardObj, false);
        }
        else
        {
            m_SoloRankingRewardName.text = RaidBattleResult.PersonalRaidRankReward.Name;
            m_SoloRankingRewardCount.text = UIUtil.Format(UIManager.LocalizeKey("TRADE_LIST_ITEM_NUM"), RaidBattleResult.PersonalRaidRankReward.num);

            // Builds a DropItem from the reward's category, id and count, then spawns a shared
            // DropItemObject widget for it under m_SoloRankingDropItem with "IsUseText" set. The
            // team branch below repeats this with the team reward and m_TeamRankingDropItem.
            DropItem prevReward = new DropItem((AssetData.CATEGORY)RaidBattleResult.PersonalRaidRankReward.assetCategory, RaidBattleResult.PersonalRaidRankReward.assetId, string.Empty, DropItem.ITEM_STATE.NONE);
            prevReward.Num = RaidBattleResult.PersonalRaidRankReward.num;

            Dictionary<string, object> dpidata = new Dictionary<string, object>();
            dpidata.Add("DropItem", prevReward);
            dpidata.Add("IsUseText", true);
            GameObject dpiObj = UIManager.LoadCommonWidget("DropItemObject", dpidata, m_SoloRankingDropItem.transform, true).gameObject;

            dpiObj.transform.GetComponent<DropItemObject>().setTouchenabled(true);
            dpiObj.transform.GetComponent<DropItemObject>().OffsetDepth();
        }

        if (RaidBattleResult.GuildRaidRankReward == null)
        {
            UIUtil.SetActive(m_TeamRankingRewardObj, false);
        }
        else
        {
            m_TeamRankingRewardName.text = RaidBattleResult.GuildRaidRankReward.Name;
            m_TeamRankingRewardCount.text = UIUtil.Format(UIManager.LocalizeKey("TRADE_LIST_ITEM_NUM"), RaidBattleResult.GuildRaidRankReward.num);

            DropItem prevReward = new DropItem((AssetData.CATEGORY)RaidBattleResult.GuildRaidRankReward.assetCategory, RaidBattleResult.GuildRaidRankReward.assetId, string.Empty, DropItem.ITEM_STATE.NONE);
            prevReward.Num = RaidBattleResult.GuildRaidRankReward.num;

            Dictionary<string, object> dpidata = new Dictionary<string, object>();
            dpidata.Add("DropItem", prevReward);
            dpidata.Add("IsUseText", true);
            GameObject dpiObj = UIManager.LoadCommonWidget("DropItemObject", dpidata, m_TeamRankingDropItem.transform, true).gameObject;

            dpiObj.transform.GetComponent<DropItemObject>().setTouchenabled(true);
            dpiObj.transform.GetComponent<DropItemObject>().OffsetDepth();
        }

        // 時間切れか
        m_DamageTimeOut.SetActive(RaidBattleResult.IsTimeOut);

        // Count-up labels start at "0". SHOW_SOLO_ANIM tweens them to NowDamage and
        // NowDamageScore, and DoSkip writes the final values directly.
        m_DamageLabel.text = "0";
        m_DamageScoreLabel.text = "0";
        // The same id string builds the texture names here and in ShowDamageRewardList.
        string idStr = 23.ToString();
        AssetManager.GuildEvents.SetTexture(m_SoloTitleTexture, "gEvent_solo_ranking_icon_" + idStr);

        // By default each rank shows as a text label, with the medal sprites and out-of-range
        // labels hidden. The rank checks below switch individual pieces.
        m_SoloRankingPreviousLbl.gameObject.SetActive(true);
        m_SoloRankingPreviousSprite.gameObject.SetActive(false);
        m_TeamRankingPreviousLbl.gameObject.SetActive(true);
        m_TeamRankingPreviousSprite.gameObject.SetActive(false);
        m_SoloRankingPreviousNoRanking.gameObject.SetActive(false);
        m_TeamRankingPreviousNoRanking.gameObject.SetActive(false);

        m_SoloRankingCurrentLbl.gameObject.SetActive(true);
        m_SoloRankingCurrentSprite.gameObject.SetActive(false);
        m_TeamRankingCurrentLbl.gameObject.SetActive(true);
        m_TeamRankingCurrentSprite.gameObject.SetActive(false);
        m_SoloRankingCurrentLbl.text = string.Empty;
        m_TeamRankingCurrentLbl.text = string.Empty;

        // For the previous personal rank, 1 to 3 shows a medal sprite named by the rank in two
        // digits, so rank 2 gives "Ranking_Icon_02". Rank 4 and up shows the number with group
        // separators, e.g. 1234 as "1,234" where commas are used. A rank of 0 or below shows the
        // out-of-range text and hides the position object.
        if (RaidBattleResult.PersonalPreviousRank > 0)
        {
            if (RaidBattleResult.PersonalPreviousRank <= 3)
            {
                m_SoloRankingPreviousLbl.gameObject.SetActive(false);
                m_SoloRankingPreviousSprite.gameObject.SetActive(true);

                m_SoloRankingPreviousSprite.spriteName = "Ranking_Icon_" + RaidBattleResult.PersonalPreviousRank.ToString("D2");
            }
            else
            {
                m_SoloRankingPreviousLbl.text = RaidBattleResult.PersonalPreviousRank.ToString("n0");
            }
        }
        else
        {
            m_SoloRankingPreviousLbl.text = string.Empty;
            m_SoloRankingPreviousNoRanking.text = UIManager.LocalizeKey("RANKING_OUT_OF_RANGE");
            m_SoloRankingPreviousNoRanking.gameObject.SetActive(true);
            m_SoloRankingPreviousPosition.SetActive(false);
        }

        // A current personal rank of 1 to 3 takes the medal sprite. A rank of 0, or one equal to
        // the previous rank, hides the arrow and both current widgets, so no change is shown. Any
        // other value is written as a number.
        if (RaidBattleResult.PersonalCurrentRank > 0 && RaidBattleResult.PersonalCurrentRank <= 3)
        {
            m_SoloRankingCurrentLbl.gameObject.SetActive(false);
            m_SoloRankingCurrentSprite.gameObject.SetActive(true);

            m_SoloRankingCurrentSprite.spriteName = "Ranking_Icon_" + RaidBattleResult.PersonalCurrentRank.ToString("D2");
        }
        else if (RaidBattleResult.PersonalCurrentRank == 0 || RaidBattleResult.PersonalCurrentRank == RaidBattleResult.PersonalPreviousRank)
        {
            m_SoloRankingArrow.gameObject.SetActive(false);
            m_SoloRankingCurrentLbl.gameObject.SetActive(false);
            m_SoloRankingCurrentSprite.gameObject.SetActive(false);
        }
        else
        {
            m_SoloRankingCurrentLbl.text = RaidBattleResult.PersonalCurrentRank.ToString("n0");
        }

        // The wait until ranking rewards comes from PersonalRankingRemainingTime, formatted by
        // ConvertRemainingSecToStringShort and inserted into the localized template.
        m_SoloRankingTimeTillReward.text = UIUtil.Format(UIManager.LocalizeKey("GUILD_RAID_SCORE_RANKING_ITEM"), UIUtil.ConvertRemainingSecToStringShort(RaidBattleResult.PersonalRankingRemainingTime));

        // Team ranks follow the same display rules as the personal ranks above, using
        // GuildPreviousRank, GuildCurrentRank and GuildRankingRemainingTime.
        if (RaidBattleResult.GuildPreviousRank > 0)
        {
            if (RaidBattleResult.GuildPreviousRank <= 3)
            {
                m_TeamRankingPreviousLbl.gameObject.SetActive(false);
                m_TeamRankingPreviousSprite.gameObject.SetActive(true);

                m_TeamRankingPreviousSprite.spriteName = "Ranking_Icon_" + RaidBattleResult.GuildPreviousRank.ToString("D2");
            }
            else
            {
                m_TeamRankingPreviousLbl.text = RaidBattleResult.GuildPreviousRank.ToString("n0");
            }
        }
        else
        {
            m_TeamRankingPreviousLbl.text = string.Empty;
            m_TeamRankingPreviousNoRanking.text = UIManager.LocalizeKey("RANKING_OUT_OF_RANGE");
            m_TeamRankingPreviousNoRanking.gameObject.SetActive(true);
            m_TeamRankingPreviousPosition.SetActive(false);
        }

        if (RaidBattleResult.GuildCurrentRank > 0 && RaidBattleResult.GuildCurrentRank <= 3)
        {
            m_TeamRankingCurrentLbl.gameObject.SetActive(false);
            m_TeamRankingCurrentSprite.gameObject.SetActive(true);

            m_TeamRankingCurrentSprite.spriteName = "Ranking_Icon_" + RaidBattleResult.GuildCurrentRank.ToString("D2");
        }
        else if (RaidBattleResult.GuildCurrentRank == 0 || RaidBattleResult.GuildCurrentRank == RaidBattleResult.GuildPreviousRank)
        {
            m_TeamRankingArrow.gameObject.SetActive(false);
            m_TeamRankingCurrentLbl.gameObject.SetActive(false);
            m_TeamRankingCurrentSprite.gameObject.SetActive(false);
        }
        else
        {
            m_TeamRankingCurrentLbl.text = RaidBattleResult.GuildCurrentRank.ToString("n0");
        }

        m_TeamRankingTimeTillReward.text = UIUtil.Format(UIManager.LocalizeKey("GUILD_RAID_SCORE_RANKING_ITEM"), UIUtil.ConvertRemainingSecToStringShort(RaidBattleResult.GuildRankingRemainingTime));

        // Every rank piece starts invisible, whether or not it is active. SHOW_SOLO_RANKING_ANIM
        // and TeamRankingAnim fade them in, and DoSkip sets the personal ones to 1.
        m_SoloRankingPreviousLbl.alpha = 0.0f;
        m_SoloRankingPreviousSprite.alpha = 0.0f;
        m_SoloRankingArrow.alpha = 0.0f;
        m_SoloRankingCurrentLbl.alpha = 0.0f;
        m_SoloRankingCurrentSprite.alpha = 0.0f;

        m_TeamRankingPreviousLbl.alpha = 0.0f;
        m_TeamRankingPreviousSprite.alpha = 0.0f;
        m_TeamRankingArrow.alpha = 0.0f;
        m_TeamRankingCurrentLbl.alpha = 0.0f;
        m_TeamRankingCurrentSprite.alpha = 0.0f;

        // 合計が増えた分をこの時点ではまだ足さない
        int total = RaidBattleResult.TotalDamageScore - RaidBattleResult.NowDamageScore;
        // The running total first shows the total from before this battle, clamped at 0. With
        // TotalDamageScore 5000 and NowDamageScore 1200 it shows 3800, which SHOW_SOLO_ANIM later
        // counts up to 5000.
        total = total > 0 ? total : 0;
        m_TotalDamageScoreLabel.text = total.ToString();

        // Times are multiplied by 10 because GetTimeStringDigitalMilli takes milliseconds, so a
        // PastBestTime of 6543 becomes 65430 and shows as "01:05.43". A best time of 0 or less
        // shows the localized placeholder instead.
        string pastTime = GetTimeStringDigitalMilli(RaidBattleResult.PastBestTime * 10);
        if (RaidBattleResult.PastBestTime > 0)
        {
            m_PastBestTimeLabel.text = pastTime;
        }
        else
        {
            m_PastBestTimeLabel.text = UIManager.LocalizeKey("RAID_DEFAULT_TIME", "--:--.--");
        }

        m_NoPastDiffLabel.text = UIManager.LocalizeKey("RAID_DEFAULT_TIME", "--:--.--");

        // The difference is the absolute gap with a sign in front. NowTime 6543 against
        // PastBestTime 6000 gives 5430 ms, "00:05.43", shown as "+ 00:05.43"; a faster run gets "-
        // ", and equal times count as "+".
        string timeDiff = GetTimeStringDigitalMilli(Mathf.Abs(RaidBattleResult.NowTime - RaidBattleResult.PastBestTime) * 10);
        timeDiff = RaidBattleResult.NowTime >= RaidBattleResult.PastBestTime ? "+ " + timeDiff : "- " + timeDiff;

        m_BestTimeDifferenceLabel.text = UIUtil.Format(UIManager.LocalizeKey("GUILD_RAID_SCORE_TIME_DIFF", "{0}"), timeDiff);
        m_PrevTimeDifferenceLabel.text = UIUtil.Format(UIManager.LocalizeKey("GUILD_RAID_SCORE_TIME_DIFF", "{0}"), timeDiff);

        // Every time-stage widget is hidden here. SHOW_TIME_OBJ later activates at most one of
        // m_TimeObj, m_TimeOutObj or m_NormalClearTimeObj, and the following steps reveal the
        // labels.
        UIUtil.SetActive(m_TimeOutObj, false);
        UIUtil.SetActive(m_TimeObj, false);
        UIUtil.SetActive(m_BestTimeObj, false);
        UIUtil.SetActive(m_ClearTimeLabel.gameObject, false);
        UIUtil.SetActive(m_BestTimeRibbonLabel.gameObject, false);
        UIUtil.SetActive(m_TimeOutObj, false);
        UIUtil.SetActive(m_NormalClearTimeObj, false);
        UIUtil.SetActive(m_BestTimeEffect, false);
        UIUtil.SetActive(m_NormalClearTimeLabel.gameObject, false);
        UIUtil.SetActive(m_NormalClearPastBestLabel.gameObject, false);
        // Only one of the two difference labels is active: the placeholder when there is no past
        // best, the signed difference otherwise.
        UIUtil.SetActive(m_NoPastDiffLabel.gameObject, RaidBattleResult.PastBestTime <= 0);
        UIUtil.SetActive(m_BestTimeDifferenceLabel.gameObject, RaidBattleResult.PastBestTime > 0);

        string clearTime = GetTimeStringDigitalMilli(RaidBattleResult.NowTime * 10);
        m_ClearTimeLabel.text = clearTime;

        // Reward markers and balloons stay hidden until their animations, or DoSkip, show them.
        UIUtil.SetActive(m_DamageGetRewardObj, false);
        UIUtil.SetActive(m_SoloRankingGetBalloon, false);
        UIUtil.SetActive(m_TeamRankingGetBalloon, false);

        // The MVP list is built now but left inactive; ShowMvpAnim reveals it in the team stage.
        InitialSetupMvpList();
    }

    /// <summary>
    /// Fills the MVP scroll view with one WidgetTeamRankingPlayer per MvpList entry, each given a
    /// dictionary holding the entry under "mvpData". The view is left inactive for ShowMvpAnim to
    /// reveal.
    /// </summary>
    private void InitialSetupMvpList()
    {
        // チームMVPがいなかったら非表示
        UIUtil.SetActive(viewSystemTeamMvp, false);

        // Because the view was hidden first, an early return here leaves it inactive: a null or
        // empty list, or a missing view, gives no MVP cards.
        if (RaidBattleResult.MvpList == null || RaidBattleResult.MvpList.Count == 0 || viewSystemTeamMvp == null)
        {
            return;
        }

        // The view is active while it is cleared, initialised and filled, and is deactivated again
        // at the end of this method.
        UIUtil.SetActive(viewSystemTeamMvp, true);

        viewSystemTeamMvp.Clear();
        viewSystemTeamMvp.Init();
        if (viewSystemTeamMvp.ScrollView != null)
        {
            // The list panel and the scroll bar panel get depths 1 and 2 relative to the parent,
            // placing the bar one step above the list.
            SetPanelDepthByParent(viewSystemTeamMvp.ScrollView.panel, 1);
            SetPanelDepthByParent(panelTeamMvpScrollBar, 2);
        }

        // 複数ページに対応できるようにデータを生成
        List<Dictionary<string, object>> dataList = new List<Dictionary<string, object>>();

        foreach (GuildRaidBattleResultMvpData mvpData in RaidBattleResult.MvpList)
        {
            Dictionary<string, object> data = new Dictionary<string, object>
            {
                {"mvpData", mvpData},
            };

            dataList.Add(data);
        }

        if (dataList.Count > 0)
        {
            viewSystemTeamMvp.SetData("WidgetTeamRankingPlayer", dataList);
        }

        if (coTeamMvpScrollView != null)
        {
            coTeamMvpScrollView.enabled = false;
        }

        UIUtil.SetActive(viewSystemTeamMvp, false);
    }

    /// <summary>
    /// Advances the sequence one state per frame. Each action state starts its tweens or coroutines
    /// and moves at once to its _WAIT state, so the action runs only once. A finish callback, a
    /// timed coroutine or a tap then sets the next action state. The _WAIT states, NONE and
    /// SHOW_TEAM_MVP_ANIM_FINISH do nothing here.
    /// </summary>
    void Update()
    {
        switch (m_raidAnimState)
        {
            case RAID_SCROE_ANIM_STATE.NONE:
                {
                    break;
                }
            case RAID_SCROE_ANIM_STATE.SHOW_SOLO_OBJ:
                {
                    // The personal title pops in, with a sound at 90% of its fade. The damage
                    // container slides from x 300 to 0 over 1 s after a 0.85 s delay.
                    UIUtil.SetActive(m_SoloTitle, true);
                    UIUtil.SetActive(m_TeamTitle, false);


                    _PastingAnim(m_SoloTitle.gameObject, null, () =>
                    {
                        GameSoundManager.Instance.playSE(GameSoundManager._SOUND_SE._SOUND_SE_RANK_UP_CRACKER);
                    }, 90f);

                    // The finish callback is timed from this call, at 1 s, not from the end of the
                    // delay. It does nothing once any skip has happened, because DoSkip sets the
                    // state itself.
                    _move(m_DamageObj, () =>
                    {
                        if (m_skipState != SKIP_STATE.NONE)
                        {
                            return;
                        }

                        //ダメージ
                        m_raidAnimState = RAID_SCROE_ANIM_STATE.SHOW_SOLO_ANIM;
                    }, SKIP_STATE.SKIP_REWARD, 0f, 300f, 1.0f, 0.85f);

                    // Moving to the wait state here stops this case from starting the same tweens
                    // again on the next frame.
                    m_raidAnimState = RAID_SCROE_ANIM_STATE.SHOW_SOLO_OBJ_WAIT;
                    break;
                }
            case RAID_SCROE_ANIM_STATE.SHOW_SOLO_OBJ_WAIT:
                {
                    break;
                }
            case RAID_SCROE_ANIM_STATE.SHOW_SOLO_ANIM:
                // With no score gained, both count-ups are skipped and the sequence goes straight
                // to the ranking stage.
                if (RaidBattleResult.NowDamageScore == 0)
                {
                    m_raidAnimState = RAID_SCROE_ANIM_STATE.SHOW_SOLO_RANKING_OBJ;
                    return;
                }

                // Starts a looping gauge sound. The damage tween's finish coroutine stops it after
                // 1 s through its default _stopSe, and the finish restarts it for the score
                // count-up.
                GameSoundManager.Instance.playSE(GameSoundManager._SOUND_SE._SOUND_SE_EXP_GAUGE_UP, true);

                // Damage counts from 0 to NowDamage over 1 s. The finish runs 0.5 s after that and
                // starts the score count-up and the running-total count-up, which then run side by
                // side for 1.5 s.
                _anim(m_DamageLabel.gameObject, 1.0f, 0.0f, RaidBattleResult.NowDamage,
                (x) =>
                {
                    if (m_skipState == SKIP_STATE.NONE)
                    {
                        // Labels stop updating once any skip state is set, so a tween still
                        // running cannot overwrite the final texts written by DoSkip.
                        m_DamageLabel.text = string.Format("{0:#,0}", (int)x);
                    }
                },
                () =>
                {
                    if (m_skipState == SKIP_STATE.NONE)
                    {
                        GameSoundManager.Instance.playSE(GameSoundManager._SOUND_SE._SOUND_SE_EXP_GAUGE_UP, true);
                    }

                    float animTime = 1.5f;
                    // Score counts from 0 to NowDamageScore. Its finish runs 0.5 s after the
                    // tween; without a skip, it pops in the damage reward marker when
                    // HasDamageScoreReward is set, then moves to the ranking stage.
                    _anim(m_DamageScoreLabel.gameObject, animTime, 0.0f, RaidBattleResult.NowDamageScore,
                        (x) =>
                        {
                            if (m_skipState == SKIP_STATE.NONE)
                            {
                                m_DamageScoreLabel.text = string.Format("{0:#,0}", (int)x);
                            }
                        },
                        () =>
                        {
                            if (m_skipState == SKIP_STATE.NONE)
                            {
                                if (RaidBattleResult.HasDamageScoreReward)
                                {
                                    GameSoundManager.Instance.playSE(GameSoundManager._SOUND_SE._SOUND_SE_SOUL_CHANGE);

                                    _PastingAnim(m_DamageGetRewardObj, null, () =>
                                    {
                                        GameSoundManager.Instance.playSE(GameSoundManager._SOUND_SE._SOUND_SE_RANK_UP_CRACKER);
                                    }, 90f);
                                }

                                //個人努力値ランキング報酬
                                m_raidAnimState = RAID_SCROE_ANIM_STATE.SHOW_SOLO_RANKING_OBJ;
                            }
                        }, 0.5f, iTween.EaseType.linear);


                        // The running total counts from the clamped old total to TotalDamageScore
                        // and pulses at each of maxCount steps. With animTime 1.5, maxCount is
                        // (int)7.5 = 7 and each pulse lasts 0.3 s. Going from 3800 to 5000, seg is
                        // about 171.4, so pulses fire as the value passes 3800, 3971.4, 4142.9 and
                        // so on.
                        int total = RaidBattleResult.TotalDamageScore - RaidBattleResult.NowDamageScore;
                        total = total > 0 ? total : 0;
                        int maxCount = (int)(animTime * 5);
                        float oneTime = animTime / 5;
                        int maxScore = RaidBattleResult.TotalDamageScore;
                        float seg = (float)(maxScore - total) / (float)maxCount;
                        float sumSeg = total;
                        _anim(m_TotalDamageScoreLabel.gameObject, animTime, total, maxScore,
                            (x) =>
                            {
                                if (m_skipState == SKIP_STATE.NONE)
                                {
                                    m_TotalDamageScoreLabel.text = string.Format("{0:#,0}", (int)x);

                                    if (sumSeg < x)
                                    {
                                        // _BeBig stretches the label's y scale from 1 to 1.5 and
                                        // back. sumSeg then moves up one step, so each threshold
                                        // triggers a single pulse.
                                        _BeBig(m_TotalDamageScoreLabel.gameObject, oneTime, 1.0f, 1.5f);
                                        sumSeg += seg;
                                    }
                                }
                            }, null, 0f, iTween.EaseType.linear);
                    }, 0.5f, iTween.EaseType.easeOutCubic);

                m_raidAnimState = RAID_SCROE_ANIM_STATE.SHOW_SOLO_ANIM_WAIT;
                break;
            case RAID_SCROE_ANIM_STATE.SHOW_SOLO_ANIM_WAIT:
                {
                    break;
                }
            case RAID_SCROE_ANIM_STATE.SHOW_SOLO_RANKING_OBJ:
                {
                    // With a damage reward, the reward modal opens 1 s later, and the ranking
                    // slide waits for the modal's callback plus 0.25 s. The delayed step is
                    // dropped after a skip, because DoSkip opens the modal itself if it was not
                    // yet shown.
                    if (RaidBattleResult.HasDamageScoreReward)
                    {
                        StartCoroutine(_waitDo(1.0f, () =>
                        {
                            if (m_skipState != SKIP_STATE.NONE)
                            {
                                return;
                            }
                            ShowDamageRewardList((x) =>
                            {
                                UIUtil.SetActive(m_DamageGetRewardObj, true);
                                StartCoroutine(_waitDo(0.25f, () =>
                                {//ダメージ報酬→個人の努力値
                                    ShowSoloRanking();
                                }, 0f, false));
                            });
                        }, 0f, false));
                    }
                    else
                    {
                        ShowSoloRanking();
                    }
                    m_raidAnimState = RAID_SCROE_ANIM_STATE.SHOW_SOLO_RANKING_OBJ_WAIT;
                    break;
                }
            case RAID_SCROE_ANIM_STATE.SHOW_SOLO_RANKING_OBJ_WAIT:
                break;
            case RAID_SCROE_ANIM_STATE.SHOW_SOLO_RANKING_ANIM:
                {
                    // The previous rank label and sprite fade in over 0.5 s, and the arrow fades
                    // over the same span starting 0.5 s later. Each alpha is the progress |from -
                    // x| / |from - to|, which here equals x because the range is 0 to 1.
                    float from = 0.0f;
                    float to = 1.0f;
                    _anim(m_SoloRankingObj, 0.5f, from, to,
                    (x) =>
                    {
                        m_SoloRankingPreviousLbl.alpha = Mathf.Abs((from - x)) / Mathf.Abs((from - to));
                    }, null, 0.0f, iTween.EaseType.linear);

                    _anim(m_SoloRankingObj, 0.5f, from, to,
                    (x) =>
                    {
                        m_SoloRankingPreviousSprite.alpha = Mathf.Abs((from - x)) / Mathf.Abs((from - to));
                    }, null, 0.0f, iTween.EaseType.linear);

                    _anim(m_SoloRankingObj, 0.5f, from, to,
                    (x) =>
                    {
                        m_SoloRankingArrow.alpha = Mathf.Abs((from - x)) / Mathf.Abs((from - to));
                    }, null, 0.0f, iTween.EaseType.linear, true, 0.5f);

                    // Whichever current rank widget SetUp left active pops in after 1 s, with a
                    // sound near the end of its fade.
                    if (m_SoloRankingCurrentLbl.gameObject.activeSelf)
                    {
                        _PastingAnim(m_SoloRankingCurrentLbl.gameObject, null, () =>
                        {
                            GameSoundManager.Instance.playSE(GameSoundManager._SOUND_SE._SOUND_SE_RANK_UP_CRACKER);
                        }, 90f, 1f);
                    }
                    if (m_SoloRankingCurrentSprite.gameObject.activeSelf)
                    {
                        _PastingAnim(m_SoloRankingCurrentSprite.gameObject, null, () =>
                        {
                            GameSoundManager.Instance.playSE(GameSoundManager._SOUND_SE._SOUND_SE_RANK_UP_CRACKER);
                        }, 90f, 1f);
                    }

                    // When the personal reward improved (UpFlg), a sound plays at 1.5 s and the
                    // reward balloon pops in at the same time.
                    if (RaidBattleResult.PersonalRaidRankReward != null && RaidBattleResult.PersonalRaidRankReward.UpFlg)
                    {
                        DelaySound(GameSoundManager._SOUND_SE._SOUND_SE_SOUL_CHANGE, 1.5f);
                        _PastingAnim(m_SoloRankingGetBalloon, null, () => { GameSoundManager.Instance.playSE(GameSoundManager._SOUND_SE._SOUND_SE_RANK_UP_CRACKER); }, 90.0f, 1.5f);
                    }

                    //個人→MVP
                    m_raidAnimState = RAID_SCROE_ANIM_STATE.SHOW_SOLO_RANKING_ANIM_WAIT;
                    break;
                }
            // This state is left only by a tap, which OnTapNext turns into SHOW_TEAM_MVP_OBJ.
            case RAID_SCROE_ANIM_STATE.SHOW_SOLO_RANKING_ANIM_WAIT:
                break;
            case RAID_SCROE_ANIM_STATE.SHOW_TEAM_MVP_OBJ:
                {
                    // As in the earlier check, a null or empty MvpList skips the MVP cards.
                    if (RaidBattleResult.MvpList != null && RaidBattleResult.MvpList.Count > 0)
                    {
                        // The personal containers and title give way to the team title, and
                        // ShowMvpAnim reveals the cards about 0.85 s later.
                        UIUtil.SetActive(m_DamageObj, false);
                        UIUtil.SetActive(m_SoloRankingObj, false);
                        UIUtil.SetActive(m_SoloTitle, false);
                        UIUtil.SetActive(m_TeamTitle, true);

                        _PastingAnim(m_TeamTitle.gameObject, null, () =>
                        {
                            GameSoundManager.Instance.playSE(GameSoundManager._SOUND_SE._SOUND_SE_RANK_UP_CRACKER);
                        }, 90f);
                        ShowMvpAnim();
                    }
                    else
                    {
                        // チームMVPがなくて、クリアタイムや記録がない場合は「記録なし」画面をスキップ
                        if (RaidBattleResult.IsBestTime || RaidBattleResult.IsTimeOut || RaidBattleResult.NowTime > 0)
                        {
                            UIUtil.SetActive(m_DamageObj, false);
                            UIUtil.SetActive(m_SoloRankingObj, false);
                            UIUtil.SetActive(m_SoloTitle, false);
                            UIUtil.SetActive(m_TeamTitle, true);

                            _PastingAnim(m_TeamTitle.gameObject, null, () =>
                            {
                                GameSoundManager.Instance.playSE(GameSoundManager._SOUND_SE._SOUND_SE_RANK_UP_CRACKER);
                            }, 90f);
                            m_raidAnimState = RAID_SCROE_ANIM_STATE.SHOW_TIME_OBJ;
                        }
                        else
                        {
                            m_raidAnimState = RAID_SCROE_ANIM_STATE.FINISH;
                        }
                        // Leaving the case here means the OBJ_WAIT assignment below applies only
                        // to the MVP branch.
                        break;
                    }
                    m_raidAnimState = RAID_SCROE_ANIM_STATE.SHOW_TEAM_MVP_OBJ_WAIT;
                    break;
                }
            case RAID_SCROE_ANIM_STATE.SHOW_TEAM_MVP_OBJ_WAIT:
                {
                    break;
                }
            case RAID_SCROE_ANIM_STATE.SHOW_TEAM_MVP_ANIM:
                {
                    // A coroutine in CountUpMvpAnim sets SHOW_TEAM_MVP_ANIM_FINISH after 1.2 s,
                    // and that state then waits for a tap.
                    CountUpMvpAnim();
                    //MVP→Time
                    m_raidAnimState = RAID_SCROE_ANIM_STATE.SHOW_TEAM_MVP_ANIM_WAIT;
                    break;
                }
            case RAID_SCROE_ANIM_STATE.SHOW_TEAM_MVP_ANIM_WAIT:
                {
                    break;
                }
            // Resting state after the MVP count-up; OnTapNext moves it on to the time stage or to
            // FINISH.
            case RAID_SCROE_ANIM_STATE.SHOW_TEAM_MVP_ANIM_FINISH:
                {
                    break;
                }
            case RAID_SCROE_ANIM_STATE.SHOW_TIME_OBJ:
                {
                    // The widget is chosen by priority: best time, then time-out, then a plain
                    // clear with NowTime above 0. A result that is both a best time and a time-out
                    // shows the best-time widget.
                    UIUtil.SetActive(viewSystemTeamMvp, false);
                    UIUtil.SetActive(m_TeamTitle, true);

                    GameObject widgetObj = null;
                    if (RaidBattleResult.IsBestTime)
                    {
                        widgetObj = m_TimeObj;
                    }
                    else if (RaidBattleResult.IsTimeOut)
                    {
                        widgetObj = m_TimeOutObj;
                    }
                    else if (RaidBattleResult.NowTime > 0)
                    {
                        widgetObj = m_NormalClearTimeObj;
                    }
                    else
                    {
                        // クリアタイムがなく、自己ベストでなく、中断でない場合
                        m_raidAnimState = RAID_SCROE_ANIM_STATE.SHOW_TIME_ANIM;
                    }

                    // With no widget chosen, SHOW_TIME_ANIM is already set, and the next frame
                    // ends the sequence in that case.
                    if (widgetObj == null)
                    {
                        break;
                    }

                    UIUtil.SetActive(widgetObj, true);
                    UIWidget _widget = widgetObj.GetComponent<UIWidget>();
                    // The chosen widget fades in over 1 s, and its finish sets SHOW_TIME_ANIM 0.5
                    // s later.
                    _anim(widgetObj, 1.0f, 0, 1.0f, (x) =>
                    {
                        _widget.alpha = x;
                    }, () => { m_raidAnimState = RAID_SCROE_ANIM_STATE.SHOW_TIME_ANIM; }, 0.0f, iTween.EaseType.easeOutCubic, true, 0.5f);

                    m_raidAnimState = RAID_SCROE_ANIM_STATE.SHOW_TIME_OBJ_WAIT;
                    break;
                }
            case RAID_SCROE_ANIM_STATE.SHOW_TIME_OBJ_WAIT:
                {
                    break;
                }
            case RAID_SCROE_ANIM_STATE.SHOW_TIME_ANIM:
                {
                    // Only the best-time path goes on to the team ranking stage, through
                    // _BestTimeAnime. A time-out ends here, and a plain clear ends in the last
                    // callback of ShowClearTime.
                    if (RaidBattleResult.IsBestTime)
                    {
                        ShowBestTime();
                    }
                    else if (RaidBattleResult.IsTimeOut)
                    {
                        m_raidAnimState = RAID_SCROE_ANIM_STATE.FINISH;
                        break;
                    }
                    else if (RaidBattleResult.NowTime > 0)
                    {
                        ShowClearTime();
                    }
                    else
                    {
                        // クリアタイムがなく、自己ベストでなく、中断でない場合なのでここには来ないはずなので非表示処理
                        m_raidAnimState = RAID_SCROE_ANIM_STATE.FINISH;
                        break;
                    }

                    m_raidAnimState = RAID_SCROE_ANIM_STATE.SHOW_TIME_ANIM_WAIT;
                    break;
                }
            case RAID_SCROE_ANIM_STATE.SHOW_TIME_ANIM_WAIT:
                {
                    break;
                }
            case RAID_SCROE_ANIM_STATE.SHOW_TEAM_RANKING_OBJ:
                {
                    // チーム順位が昇格していない or まだランクインしていない場合は省略
                    if ((RaidBattleResult.GuildPreviousRank > 0 && RaidBattleResult.GuildPreviousRank <= RaidBattleResult.GuildCurrentRank) ||
                        RaidBattleResult.GuildCurrentRank <= 0)
                    {
                        m_raidAnimState = RAID_SCROE_ANIM_STATE.FINISH;
                        break;
                    }

                    // Reached only when the team rank improved, e.g. from 10 to 4, or from
                    // unranked (0) to 25. The container slides from x 300 to 0.5, and then
                    // ShowTeamRankingAnim moves on.
                    UIUtil.SetActive(m_TeamRankingObj, true);
                    _move(m_TeamRankingObj, ShowTeamRankingAnim, SKIP_STATE.SKIP_BEST_TIME, 0.5f);

                    m_raidAnimState = RAID_SCROE_ANIM_STATE.SHOW_TEAM_RANKING_OBJ_WAIT;
                    break;
                }
            case RAID_SCROE_ANIM_STATE.SHOW_TEAM_RANKING_OBJ_WAIT:
                {
                    break;
                }
            case RAID_SCROE_ANIM_STATE.SHOW_TEAM_RANKING_ANIM:
                {
                    TeamRankingAnim();
                    m_raidAnimState = RAID_SCROE_ANIM_STATE.SHOW_TEAM_RANKING_ANIM_WAIT;
                    break;
                }
            case RAID_SCROE_ANIM_STATE.SHOW_TEAM_RANKING_ANIM_WAIT:
                {
                    break;
                }
            case RAID_SCROE_ANIM_STATE.FINISH:
                {
                    // Reaching FINISH lets Hide close the popup. Update keeps re-entering this
                    // case every frame until then.
                    m_isLock = false;
                    break;
                }
            default:
                break;
        }
    }

    /// <summary>
    /// Opens the shared reward modal for the personal point total. It passes the total after the
    /// battle and the clamped total before it, 5000 and 3800 in the SetUp example, and hands
    /// callback to ShowModal unchanged. The flag it sets stops DoSkip from opening the modal a
    /// second time.
    /// </summary>
    private void ShowDamageRewardList(System.Action<Dictionary<string, object>> callback)
    {
        string idStr = 23.ToString();

        Dictionary<string, object> dic = new Dictionary<string, object>();
        dic.Add("Title", UIManager.LocalizeKey("GUILD_RAID_REWARD_TITLE_PT_ACHIEVEMENT"));
        dic.Add("RewardType", PopupDivinePalaceReward.RewardType.GuildRaidPersonalPoint);
        dic.Add("CurrentNum", RaidBattleResult.TotalDamageScore);
        dic.Add("CurrentNumFormat", UIManager.LocalizeKey("GUILD_RAID_TOP_POINT"));
        dic.Add("BeforeNum", Mathf.Max(0, RaidBattleResult.TotalDamageScore - RaidBattleResult.NowDamageScore));
        dic.Add("BgTexture", AssetManager.GuildEvents.GetTexture("gEvent_bg_" + idStr));
        dic.Add("TrophyTexture", AssetManager.GuildEvents.GetTexture("gEvent_point_icon_" + idStr));
        dic.Add("TrophyTitle", UIManager.LocalizeKey("GUILD_RAID_POINT_GET"));

        m_shownDamageRewardList = true;
        UIManager.ShowModal("PopupChampionshipCalendarReward", dic, callback, false);
    }

    /// <summary>
    /// Slides in the personal ranking container only when the rank improved. From 12 to 8 it
    /// slides; from 8 to 12, an unchanged rank, or a current rank of 0 or below, it does not, and
    /// an unranked previous rank of 0 with a positive current rank counts as improved. Without a
    /// slide the state waits at SHOW_SOLO_RANKING_ANIM_WAIT for a tap. With one, the finish sets
    /// SHOW_SOLO_RANKING_ANIM unless a skip happened.
    /// </summary>
    private void ShowSoloRanking()
    {
        if (RaidBattleResult.PersonalPreviousRank > 0 && RaidBattleResult.PersonalPreviousRank <= RaidBattleResult.PersonalCurrentRank ||
        !(RaidBattleResult.PersonalCurrentRank > 0))
        {
            m_raidAnimState = RAID_SCROE_ANIM_STATE.SHOW_SOLO_RANKING_ANIM_WAIT;
            return;
        }
        GameObject obj = m_SoloRankingObj;
        _move(obj, () =>
        {
            if (m_skipState != SKIP_STATE.NONE)
            {
                return;
            }

            m_raidAnimState = RAID_SCROE_ANIM_STATE.SHOW_SOLO_RANKING_ANIM;
        }, SKIP_STATE.SKIP_REWARD, 0.5f);
    }

    /// <summary>
    /// Finish callback of the team ranking slide. It moves on unless m_skipState is past SKIP_MVP,
    /// which in SKIP_STATE order means SKIP_BEST_TIME.
    /// </summary>
    private void ShowTeamRankingAnim()
    {
        if (m_skipState > SKIP_STATE.SKIP_MVP)
        {
            return;
        }
        m_raidAnimState = RAID_SCROE_ANIM_STATE.SHOW_TEAM_RANKING_ANIM;
    }

    /// <summary>
    /// Mirrors the personal rank reveal for the team. The previous rank pieces fade over 0.5 s and
    /// the arrow starts 0.5 s later, the current rank pops in at 1 s, and the balloon appears at
    /// 1.5 s if the team reward improved. The sequence reaches FINISH 1.5 s after the call.
    /// </summary>
    private void TeamRankingAnim()
    {
        float from = 0.0f;
        float to = 1.0f;
        float time = 0.5f;
        _anim(m_TeamRankingObj, time, from, to,
        (x) =>
        {
            m_TeamRankingPreviousLbl.alpha = Mathf.Abs((from - x)) / Mathf.Abs((from - to));
        }, null, 0.0f, iTween.EaseType.linear);

        _anim(m_TeamRankingObj, time, from, to,
        (x) =>
        {
            m_TeamRankingPreviousSprite.alpha = Mathf.Abs((from - x)) / Mathf.Abs((from - to));
        }, null, 0.0f, iTween.EaseType.linear);

        _anim(m_TeamRankingObj, time, from, to,
        (x) =>
        {
            m_TeamRankingArrow.alpha = Mathf.Abs((from - x)) / Mathf.Abs((from - to));
        }, null, 0.0f, iTween.EaseType.linear, true, 0.5f);

        if (m_TeamRankingCurrentLbl.gameObject.activeSelf)
        {
            _PastingAnim(m_TeamRankingCurrentLbl.gameObject, null, () =>
            {
                GameSoundManager.Instance.playSE(GameSoundManager._SOUND_SE._SOUND_SE_RANK_UP_CRACKER);
            }, 90f, 1f);
        }
        if (m_TeamRankingCurrentSprite.gameObject.activeSelf)
        {
            _PastingAnim(m_TeamRankingCurrentSprite.gameObject, null, () =>
            {
                GameSoundManager.Instance.playSE(GameSoundManager._SOUND_SE._SOUND_SE_RANK_UP_CRACKER);
            }, 90f, 1f);
        }

        if (RaidBattleResult.GuildRaidRankReward != null && RaidBattleResult.GuildRaidRankReward.UpFlg)
        {
            DelaySound(GameSoundManager._SOUND_SE._SOUND_SE_SOUL_CHANGE, 1.5f);
            _PastingAnim(m_TeamRankingGetBalloon, null, () => { GameSoundManager.Instance.playSE(GameSoundManager._SOUND_SE._SOUND_SE_RANK_UP_CRACKER); }, 90.0f, 1.5f);
        }

        //最後
        StartCoroutine(_waitDo(time + 1.0f, () =>
        {
            // time + 1.0 is 1.5 s, the moment the balloon starts. Like ShowTeamRankingAnim, this
            // step is dropped at SKIP_BEST_TIME.
            if (m_skipState > SKIP_STATE.SKIP_MVP)
            {
                return;
            }
            m_raidAnimState = RAID_SCROE_ANIM_STATE.FINISH;
        }, 0f, false));
    }

    /// <summary>
    /// Plays a sound after delay seconds through _waitDo with _stopSe false, so it does not stop a
    /// looping sound; canOverlap is passed on to playSE.
    /// </summary>
    private void DelaySound(GameSoundManager._SOUND_SE se, float delay, bool canOverlap = false)
    {
        StartCoroutine(_waitDo(delay, () => { GameSoundManager.Instance.playSE(se, false, canOverlap); }, 0f, false));
    }

    /// <summary>
    /// After 0.85 s, fades the MVP view in over 0.5 s and slides each card from x 500 to 240 over
    /// 0.2 s, starting from the last card. Card i waits (Count - i) * 0.1 s, so with three cards
    /// index 2 starts at 0.1 s, index 1 at 0.2 s and index 0 at 0.3 s. SHOW_TEAM_MVP_ANIM follows
    /// 0.2 s after the last delay, 0.5 s here. Both delayed steps are dropped once the skip state
    /// is past SKIP_REWARD.
    /// </summary>
    private void ShowMvpAnim()
    {
        StartCoroutine(_waitDo(0.85f, () =>
        {
            if (m_skipState > SKIP_STATE.SKIP_REWARD)
            {
                return;
            }

            // ビュー
            UIUtil.SetActive(viewSystemTeamMvp, true);
            _anim(viewSystemTeamMvp.gameObject, 0.5f, 0.0f, 1.0f, (x) =>
            {
                viewSystemTeamMvp.GetComponent<UIWidget>().alpha = x;
            }, null, 0.0f, iTween.EaseType.easeOutCubic, true);


            // カード
            float waitTime = 0.0f;
            float interval = 0.2f;

            for (int i = viewSystemTeamMvp.ObjectList.Count - 1; i >= 0; i--)
            {
                waitTime = (viewSystemTeamMvp.ObjectList.Count - i) * (interval * 0.5f);

                // The card slides are tagged SKIP_MVP, so once DoSkip sets that state their
                // updates stop and the quick slide in DoSkip places the cards.
                _move(viewSystemTeamMvp.ObjectList[i].MyGameObject, null, SKIP_STATE.SKIP_MVP, 240.0f, 500.0f, interval, waitTime, iTween.EaseType.easeOutCubic);
            }

            StartCoroutine(_waitDo(waitTime + interval, () =>
            {
                if (m_skipState > SKIP_STATE.SKIP_REWARD)
                {
                    return;
                }
                m_raidAnimState = RAID_SCROE_ANIM_STATE.SHOW_TEAM_MVP_ANIM;
            }, 0f, false));

        }, 0f, false));
    }

    /// <summary>
    /// Drives each card's CountupAnimation with progress from 0 to 1 over 1 s, then calls
    /// FinishAnimation 0.5 s after each tween. Progress updates stop once the skip state is past
    /// SKIP_REWARD, but FinishAnimation still runs. The looping sound is stopped by each card's
    /// finish coroutine at 1 s and again by the last step at 1.2 s, which also sets
    /// SHOW_TEAM_MVP_ANIM_FINISH.
    /// </summary>
    private void CountUpMvpAnim()
    {
        float waitTime = 1.0f;
        for (int i = viewSystemTeamMvp.ObjectList.Count - 1; i >= 0; i--)
        {
            WidgetTeamRankingPlayer ranking = viewSystemTeamMvp.ObjectList[i].MyGameObject.GetComponent<WidgetTeamRankingPlayer>();
            _anim(viewSystemTeamMvp.ObjectList[i].MyGameObject, 1.0f, 0.0f, 1.0f,
                (x) =>
                {
                    if (m_skipState > SKIP_STATE.SKIP_REWARD)
                    {
                        return;
                    }

                    ranking.CountupAnimation(x);
                },
                () =>
                {
                    ranking.FinishAnimation();
                }, 0.5f, iTween.EaseType.linear);
        }

        GameSoundManager.Instance.playSE(GameSoundManager._SOUND_SE._SOUND_SE_EXP_GAUGE_UP, true);

        StartCoroutine(_waitDo(waitTime + 0.2f, () =>
        {
            if (m_skipState > SKIP_STATE.SKIP_REWARD)
            {
                return;
            }

            GameSoundManager.Instance.stopLoopSe();
            m_raidAnimState = RAID_SCROE_ANIM_STATE.SHOW_TEAM_MVP_ANIM_FINISH;
        }, 0f, false));
    }

    /// <summary>
    /// Unfolds the best-time banner sideways: its x scale starts at 0.001 and tweens back to the
    /// original value with easeOutBack. The value written is x * (x/to)^2, so it grows slowly at
    /// first; with to 1, x 0.5 gives 0.125. When it ends, the ribbon label pops in and
    /// _BestTimeAnime continues the chain.
    /// </summary>
    private void ShowBestTime()
    {
        Vector3 scale = m_BestTimeObj.transform.localScale;
        float to = scale.x;
        scale.x = 0.001f;
        m_BestTimeObj.transform.localScale = scale;

        UIUtil.SetActive(m_BestTimeObj, true);

        GameSoundManager.Instance.playSE(GameSoundManager._SOUND_SE._SOUND_SE_BATTLE_AREANA_BOX_OUT);

        _anim(m_BestTimeObj, 0.5f, 0.001f, to, (x) =>
        {
            // The scale is re-read on every update, so only x changes and the current y and z are
            // kept.
            scale = m_BestTimeObj.transform.localScale;
            scale.x = x * (x / to) * (x / to);
            m_BestTimeObj.transform.localScale = scale;
        }, () => { _PastingAnim(m_BestTimeRibbonLabel.gameObject, _BestTimeAnime); }, 0f, iTween.EaseType.easeOutBack);
    }

    /// <summary>
    /// Stretches the y scale from _scaleFrom to _scaleTo and back, each half taking _time / 2, so a
    /// 0.3 s pulse is 0.15 s each way. _stopSe is false on both halves, so the count-up's looping
    /// sound keeps playing.
    /// </summary>
    private void _BeBig(GameObject _obj, float _time, float _scaleFrom, float _scaleTo)
    {
        _time = _time / 2;

        // _scale is captured once, so the x and z in place at the call are written back on every
        // update.
        Vector3 _scale = _obj.transform.localScale;

        System.Action<float> _act = (x) =>
        {
            _scale.y = x;
            _obj.transform.localScale = _scale;
        };


        _anim(_obj, _time, _scaleFrom, _scaleTo, _act, () =>
        {
            _anim(_obj, _time, _scaleTo, _scaleFrom, _act, null, 0f, iTween.EaseType.easeOutCubic, false);
        }, 0f, iTween.EaseType.easeOutCubic, false);
    }

    /// <summary>
    /// Pops an object in: it is shrunk to 0.001, activated, then scaled from 8 down to its original
    /// x scale over 0.5 s with easeOutBack, with y getting the same value as x. If the object has a
    /// UIWidget, its alpha fades from 0 to 1 at the same time. _finish is scheduled 0.5 s from the
    /// call and does not count startDelay.
    /// </summary>
    private void _PastingAnim(GameObject _obj, System.Action _finish, System.Action _midAct = null, float _midPer = 0f, float startDelay = 0f)
    {

        Vector3 _s = _obj.transform.localScale;

        float _scale = _s.x;

        // The near-zero scale hides the object during startDelay, before the scale tween's first
        // update.
        _s.x = 0.001f;
        _s.y = 0.001f;

        _obj.transform.localScale = _s;

        UIUtil.SetActive(_obj, true);


        float _from = 8.0f;

        bool _doMidAct = false;
        if (_midAct != null)
        {
            _doMidAct = true;
            // _midPer is a percentage, clamped to 0..100 and turned into a fraction. A value of 90
            // becomes 0.9, so _midAct fires once, on the first update past 0.9, about 0.45 s into
            // the linear fade.
            _midPer = Mathf.Clamp(_midPer, 0f, 100f);
            _midPer /= 100f;
        }

        UIWidget _widget = _obj.GetComponent<UIWidget>();
        bool _doAlphaAnim = false;
        if (_widget != null)
        {
            _doAlphaAnim = true;
        }

        float animTime = 0.5f;

        // The progress tween runs only when there is an alpha to drive or a mid action to fire.
        if (_doAlphaAnim || _doMidAct)
        {
            _anim(_obj, animTime, 0f, 1f, (x) =>
            {
                if (_doAlphaAnim)
                {
                    _widget.alpha = x;
                }
                if (_doMidAct && _midPer < x)
                {
                    _doMidAct = false;
                    _midAct();
                }
            }, null, 0f, iTween.EaseType.linear, true, startDelay);
        }


        _anim(_obj, animTime, _from, _scale, (x) =>
        {
            _s.x = x;
            _s.y = x;
            _obj.transform.localScale = _s;
        }, _finish, 0f, iTween.EaseType.easeOutBack, true, startDelay);
    }

    /// <summary>
    /// Second step of the best-time reveal: a sound plays and the clear time label pops in. Its
    /// finish shows the effect with another sound and sets SHOW_TEAM_RANKING_OBJ, the only way into
    /// the team ranking stage.
    /// </summary>
    private void _BestTimeAnime()
    {
        GameSoundManager.Instance.playSE(GameSoundManager._SOUND_SE._SOUND_SE_CRYSTAL_GET);

        _PastingAnim(m_ClearTimeLabel.gameObject, () =>
        {
            UIUtil.SetActive(m_BestTimeEffect, true);
            GameSoundManager.Instance.playSE(GameSoundManager._SOUND_SE._SOUND_SE_ABILITY_SIGN_KIN);
            m_raidAnimState = RAID_SCROE_ANIM_STATE.SHOW_TEAM_RANKING_OBJ;
        });
    }

    /// <summary>
    /// Shows a plain clear. The clear time label slides from x 300 to -80, then the past best label
    /// slides to -83, and the finish of that second slide sets FINISH. Both texts are formatted
    /// from the result times multiplied by 10, as in SetUp.
    /// </summary>
    private void ShowClearTime()
    {
        UIUtil.SetActive(m_NormalClearTimeObj, true);

        m_NormalClearTimeLabel.text = GetTimeStringDigitalMilli(RaidBattleResult.NowTime * 10);
        m_NormalClearPastBestLabel.text = GetTimeStringDigitalMilli(RaidBattleResult.PastBestTime * 10);
        System.Action _NewRecordAct = new System.Action(() =>
        {
            UIUtil.SetActive(m_NormalClearPastBestLabel.gameObject, true);

            _move(m_NormalClearPastBestLabel.gameObject, () =>
            {
                //最後
                m_raidAnimState = RAID_SCROE_ANIM_STATE.FINISH;
            }, SKIP_STATE.SKIP_BEST_TIME, -83f);
        });

        UIUtil.SetActive(m_NormalClearTimeLabel.gameObject, true);
        _move(m_NormalClearTimeLabel.gameObject, _NewRecordAct, SKIP_STATE.SKIP_BEST_TIME, -80f);
    }

    /// <summary>
    /// Jumps the current stage to its end. In FINISH or NONE it defers to OnTapNext. Up to
    /// SHOW_SOLO_RANKING_ANIM it writes the final personal values and sets SKIP_REWARD; up to
    /// SHOW_TEAM_MVP_ANIM_WAIT it completes the MVP cards and sets SKIP_MVP. In later states no
    /// branch applies and the tap changes nothing. The branches depend on the declaration order of
    /// RAID_SCROE_ANIM_STATE.
    /// </summary>
    private void DoSkip()
    {
        if (m_raidAnimState == RAID_SCROE_ANIM_STATE.FINISH || m_raidAnimState == RAID_SCROE_ANIM_STATE.NONE)
        {
            OnTapNext();
        }
        else if (m_raidAnimState <= RAID_SCROE_ANIM_STATE.SHOW_SOLO_RANKING_ANIM)
        {
            //個人努力値

            m_DamageObj.GetComponent<UIWidget>().alpha = 1.0f;
            // x is snapped to 0, where the slides end. The SKIP_REWARD tag on those _move tweens
            // stops their updates once m_skipState is set below, so these positions stay.
            Vector3 _p = m_DamageObj.transform.localPosition;
            _p.x = 0f;
            m_DamageObj.transform.localPosition = _p;
            _p = m_SoloRankingObj.transform.localPosition;
            _p.x = 0f;
            m_SoloRankingObj.transform.localPosition = _p;


            // The final values use the same "#,0" grouping as the tweens, so 12345 shows as
            // "12,345" where commas are used.
            m_DamageLabel.text = string.Format("{0:#,0}", RaidBattleResult.NowDamage);
            m_DamageScoreLabel.text = string.Format("{0:#,0}", RaidBattleResult.NowDamageScore);
            m_TotalDamageScoreLabel.text = string.Format("{0:#,0}", RaidBattleResult.TotalDamageScore);
            m_SoloRankingGetBalloon.transform.localScale = Vector3.one;
            m_SoloTitle.transform.localScale = Vector3.one;


            m_DamageGetRewardObj.transform.localScale = Vector3.one;


            UIUtil.SetActive(m_SoloRankingGetBalloon, RaidBattleResult.PersonalRaidRankReward != null && RaidBattleResult.PersonalRaidRankReward.UpFlg);
            UIUtil.SetActive(m_DamageGetRewardObj, RaidBattleResult.HasDamageScoreReward);
            // SKIP_REWARD also makes the pending callbacks that check for NONE return early, so
            // the animated path cannot change the state after this point.
            m_skipState = SKIP_STATE.SKIP_REWARD;

            if (RaidBattleResult.PersonalPreviousRank > 0 && RaidBattleResult.PersonalPreviousRank <= RaidBattleResult.PersonalCurrentRank || RaidBattleResult.PersonalCurrentRank <= 0)
            {
                // ランクアップしていない場合は飛ばして次のアニメの待ちにする
                m_SoloRankingObj.SetActive(false);

                // 次のアニメ再生待ちになっていない場合はそもそも再生前なのでステートを「次のアニメ」にセットする
                if (m_raidAnimState >= RAID_SCROE_ANIM_STATE.SHOW_SOLO_RANKING_OBJ)
                {
                    m_raidAnimState = RAID_SCROE_ANIM_STATE.SHOW_TEAM_MVP_OBJ;
                }
                else
                {
                    m_raidAnimState = RAID_SCROE_ANIM_STATE.SHOW_SOLO_RANKING_ANIM_WAIT;
                }
            }
            else
            {
                // After a rank improvement, the container is set to full alpha and the state waits
                // for a tap at SHOW_SOLO_RANKING_ANIM_WAIT instead of playing the fade.
                m_SoloRankingObj.GetComponent<UIWidget>().alpha = 1.0f;
                m_raidAnimState = RAID_SCROE_ANIM_STATE.SHOW_SOLO_RANKING_ANIM_WAIT;
            }

            // The gauge loop is stopped and every personal rank piece goes to full alpha,
            // replacing the fade in SHOW_SOLO_RANKING_ANIM; pieces that SetUp deactivated stay
            // hidden.
            GameSoundManager.Instance.stopLoopSe();
            m_SoloRankingPreviousLbl.alpha = 1.0f;
            m_SoloRankingPreviousSprite.alpha = 1.0f;
            m_SoloRankingArrow.alpha = 1.0f;
            m_SoloRankingCurrentLbl.alpha = 1.0f;
            m_SoloRankingCurrentSprite.alpha = 1.0f;

            // ポップアップしないまま飛ばしていたら、スキップと同時にダメージ報酬を表示する
            if (RaidBattleResult.HasDamageScoreReward && !m_shownDamageRewardList)
            {
                // The modal's callback is empty here because the state was already set above.
                ShowDamageRewardList((x) =>
                {
                });

                UIUtil.SetActive(m_DamageGetRewardObj, true);
            }

            // The next button is disabled, then re-enabled by a coroutine after m_SkipWaitTime,
            // which is 0.5 s.
            UIUtil.SetDisableButtonWithLabel(m_NextButton, true, true, 0.6f);
            StartCoroutine(_waitDo(m_SkipWaitTime, () =>
            {
                UIUtil.SetDisableButtonWithLabel(m_NextButton, false, false);
            }, 0f, false));
        }
        else if (m_raidAnimState <= RAID_SCROE_ANIM_STATE.SHOW_TEAM_MVP_ANIM_WAIT)
        {
            // チームMVPのカード
            m_skipState = SKIP_STATE.SKIP_MVP;
            // Skipping the MVP stage lands on SHOW_TEAM_MVP_ANIM_FINISH, so the next tap goes on
            // to the time stage. SKIP_MVP is past SKIP_REWARD, which makes the pending steps of
            // ShowMvpAnim and CountUpMvpAnim return early.
            m_raidAnimState = RAID_SCROE_ANIM_STATE.SHOW_TEAM_MVP_ANIM_FINISH;
            viewSystemTeamMvp.GetComponent<UIWidget>().alpha = 1.0f;

            GameSoundManager.Instance.stopLoopSe();
            UIUtil.SetActive(viewSystemTeamMvp, true);

            for (int i = viewSystemTeamMvp.ObjectList.Count - 1; i >= 0; i--)
            {
                WidgetTeamRankingPlayer ranking = viewSystemTeamMvp.ObjectList[i].MyGameObject.GetComponent<WidgetTeamRankingPlayer>();
                ranking.FinishAnimation();

                // Each card completes its count-up and slides to x 240 in 0.1 s. This slide is
                // tagged SKIP_BEST_TIME, so the current SKIP_MVP state does not block it, while
                // the earlier SKIP_MVP slides stay frozen.
                _move(viewSystemTeamMvp.ObjectList[i].MyGameObject, null, SKIP_STATE.SKIP_BEST_TIME, 240.0f, 500.0f, 0.1f, 0f, iTween.EaseType.easeOutCubic);
            }
        }
    }

    /// <summary>
    /// Slides an object along x from _from to _to and fades a UIWidget in by the distance
    /// travelled; going from 300 to 0, x = 150 gives alpha 0.5. Updates are ignored while
    /// m_skipState equals _state, which lets DoSkip freeze a stage's slides. The alpha tween is
    /// always linear; only the position tween uses _type and carries _finish and _waitTime.
    /// </summary>
    private void _move(GameObject _obj, System.Action _finish, SKIP_STATE _state, float _to = 0f, float _from = 300f, float _time = 1.0f, float startDelay = 0.0f, iTween.EaseType _type = iTween.EaseType.easeOutBack, float _waitTime = 0.0f)
    {
        UIWidget _wiget = _obj.GetComponent<UIWidget>();
        if (_wiget != null)
        {
            _anim(_obj, _time, _from, _to, (x) =>
            {
                if (m_skipState == _state)
                {
                    return;
                }

                _wiget.alpha = Mathf.Abs((_from - x)) / Mathf.Abs((_from - _to));
            }, null, 0f, iTween.EaseType.linear, true, startDelay);
        }

        _anim(_obj, _time, _from, _to, (x) =>
        {
            if (m_skipState == _state)
            {
                return;
            }

            Vector3 _p = _obj.transform.localPosition;
            _p.x = x;
            _obj.transform.localPosition = _p;
        }, _finish, _waitTime, _type, true, startDelay);
    }

    /// <summary>
    /// Core tween helper: iTween.ValueTo on _obj passes values from _from to _to into _act over
    /// _time, after startDelay. _finish is not tied to the tween. A separate _waitDo coroutine runs
    /// it after _time plus _waitTime, stopping the looping sound first when _stopSe is true, so it
    /// does not wait for startDelay.
    /// </summary>
    private void _anim(GameObject _obj, float _time, float _from, float _to, System.Action<float> _act, System.Action _finish, float _waitTime = 0.0f, iTween.EaseType _type = iTween.EaseType.easeOutCubic, bool _stopSe = true, float startDelay = 0.0f
    )
    {
        iTween.ValueTo(_obj, iTween.Hash("from", _from, "to", _to, "time", _time, "easetype", _type, "delay", startDelay, "onupdate", (System.Action<float>)((value) =>
        {
            // オブジェクトがすでに破棄されてたら何もしない
            if (_obj == null)
            {
                return;
            }

            _act(value);
        })));

        if (_finish != null)
        {
            StartCoroutine(_waitDo(_time, _finish, _waitTime, _stopSe));
        }
    }

    /// <summary>
    /// Waits _time, stops the looping sound if _stopSe is set, waits _waitTime more, then waits for
    /// the end of the frame before calling _act. With a null _act it only waits and stops the
    /// sound.
    /// </summary>
    private IEnumerator _waitDo(float _time, System.Action _act, float _waitTime, bool _stopSe)
    {
        yield return new WaitForSeconds(_time);

        if (_stopSe)
        {
            GameSoundManager.Instance.stopLoopSe();
        }

        yield return new WaitForSeconds(_waitTime);

        yield return new WaitForEndOfFrame();

        if (_act != null)
        {
            _act();
        }
    }

    /// <summary>
    /// Closes only when unlocked and the state is FINISH, so earlier calls are ignored. It then
    /// calls the optional "ResultCB" action from m_data and stops any looping sound before the base
    /// Hide.
    /// </summary>
    public override void Hide()
    {
        if (m_isLock)
        {
            return;
        }

        // 全演出終了してからじゃないとだめ、バグ回避の為
        if (m_raidAnimState < RAID_SCROE_ANIM_STATE.FINISH)
        {
            return;
        }

        System.Action _cb = UIUtil.GetData<System.Action>(m_data, "ResultCB", null);

        if (_cb != null)
        {
            _cb();
        }
        GameSoundManager.Instance.stopLoopSe();
        base.Hide();
    }

    //--------------------------------------------------------------
    // UIEvent
    //--------------------------------------------------------------
    public void OnTapNext()
    {
        // Wait states that need a tap to go on are handled here. Any other state after NONE and
        // before FINISH is a skip.
        if (m_raidAnimState == RAID_SCROE_ANIM_STATE.SHOW_SOLO_RANKING_ANIM_WAIT)
        {//チームランキング表示に移動
            m_raidAnimState = RAID_SCROE_ANIM_STATE.SHOW_TEAM_MVP_OBJ;
        }
        else if (m_raidAnimState == RAID_SCROE_ANIM_STATE.SHOW_TEAM_MVP_ANIM_FINISH)
        {
            // クリアタイムや記録なしを表示する場合は表示
            if (RaidBattleResult.IsBestTime || RaidBattleResult.IsTimeOut || RaidBattleResult.NowTime > 0)
            {
                m_raidAnimState = RAID_SCROE_ANIM_STATE.SHOW_TIME_OBJ;
            }
            else
            {
                // Setting FINISH and calling OnTapNext again reaches the Hide branch, so this
                // single tap both ends the sequence and closes the popup.
                m_raidAnimState = RAID_SCROE_ANIM_STATE.FINISH;
                OnTapNext();
                return;
            }
        }
        else if (m_raidAnimState != RAID_SCROE_ANIM_STATE.FINISH && m_raidAnimState != RAID_SCROE_ANIM_STATE.NONE)
        {
            DoSkip();
        }
        else
        {
            // FINISH and NONE land here. Hide still refuses NONE, since NONE is below FINISH.
            Hide();
        }
    }

    /// <summary>
    /// Prepares the ranking request with the same fixed arguments as OnClick_OpenGuildRanking,
    /// except for the division array. It then opens the guild raid ranking list with an empty
    /// callback.
    /// </summary>
    public void OnClick_OpenPersonalRanking()
    {
        int[] divisions = { 1 };
        RankingManager.Instance.SetupRequestData(
    0,
    23,
    divisions,
    1,
    10,
    1,
    5,
    5,
    -1
    );

        System.Action<Dictionary<string, object>> cb = (x) =>
        {
            // サーバエラー時はランキングを開かないのでここでは何もしない
        };

        RankingManager.OpenRankingList(EventData.EVENT_TYPE.GUILD_RAID, string.Empty, false, cb);
    }

    /// <summary>
    /// Differs from OnClick_OpenPersonalRanking only in its division array.
    /// </summary>
    public void OnClick_OpenGuildRanking()
    {
        int[] divisions = { 5 };
        RankingManager.Instance.SetupRequestData(
    0,
    23,
    divisions,
    1,
    10,
    1,
    5,
    5,
    -1
    );

        System.Action<Dictionary<string, object>> cb = (x) =>
        {
            // サーバエラー時はランキングを開かないのでここでは何もしない
        };

        RankingManager.OpenRankingList(EventData.EVENT_TYPE.GUILD_RAID, string.Empty, false, cb);
    }

    /// <summary>
    /// Formats milliseconds as mm:ss.cc with two-digit fields. For 65430, sec is 65, min is 1,
    /// otherSec is 5 and the hundredths are (65430 - 65000) / 10 = 43, giving "01:05.43". Zero or
    /// less gives "00:00.00". Minutes are capped at 99, so 6,000,000 ms shows "99:00.00".
    /// </summary>
    private string GetTimeStringDigitalMilli(int _time)//ms
    {
        if (_time <= 0)
        {
            return "00:00.00";
        }

        int sec = _time / 1000;
        int min = sec / 60;
        int otherSec = sec % 60;
        int oss = (_time - sec * 1000) / 10;

        if (min > 99)
        {
            min = 99;
        }
        return string.Format("{0:d2}:{1:d2}.{2:d2}", min, otherSec, oss);
    }

    //--------------------------------------------------------------
    // Member
    //--------------------------------------------------------------
    [SerializeField]
    private GameObject m_NextButton;
    #region TITLE
    /// <summary>
    /// Widget references set in the Unity inspector. SetUp reads the title, damage, ranking and
    /// time widgets without null checks.
    /// </summary>
    [SerializeField, Header("Titles")]
    private GameObject m_SoloTitle;
    [SerializeField]
    private UITexture m_SoloTitleTexture;
    [SerializeField]
    private GameObject m_TeamTitle;
    #endregion
    #region Damage
    /// <summary>
    /// SHOW_SOLO_ANIM counts the three labels up, and m_DamageTimeOut is shown when the result is a
    /// time-out.
    /// </summary>
    [SerializeField, Header("個人ダメージ関連")]
    private GameObject m_DamageObj;
    [SerializeField]
    private UILabel m_DamageLabel;
    [SerializeField]
    private UILabel m_DamageScoreLabel;
    [SerializeField]
    private UILabel m_TotalDamageScoreLabel;
    [SerializeField]
    private GameObject m_DamageGetRewardObj;
    [SerializeField]
    private GameObject m_DamageTimeOut;
    #endregion
    #region SoloRanking
    /// <summary>
    /// The previous and current rank each have a label and a medal sprite, one active at a time,
    /// with the arrow between them.
    /// </summary>
    [SerializeField, Header("個人ランキング報酬")]
    private GameObject m_SoloRankingObj;
    [SerializeField]
    private UILabel m_SoloRankingPreviousLbl;
    [SerializeField]
    private GameObject m_SoloRankingPreviousPosition;
    [SerializeField]
    private UILabel m_SoloRankingPreviousNoRanking;
    [SerializeField]
    private UILabel m_SoloRankingCurrentLbl;
    [SerializeField]
    private UISprite m_SoloRankingPreviousSprite;
    [SerializeField]
    private UISprite m_SoloRankingCurrentSprite;
    [SerializeField]
    private UISprite m_SoloRankingArrow;
    [SerializeField]
    private GameObject m_SoloRankingRewardObj;
    [SerializeField]
    private UILabel m_SoloRankingRewardName;
    [SerializeField]
    private UILabel m_SoloRankingRewardCount;
    [SerializeField]
    private UILabel m_SoloRankingTimeTillReward;
    [SerializeField]
    private GameObject m_SoloRankingDropItem;
    [SerializeField]
    private GameObject m_SoloRankingGetBalloon;
    #endregion
    #region TeamMVP
    /// <summary>
    /// InitialSetupMvpList fills this list, ShowMvpAnim reveals it, and CountUpMvpAnim or DoSkip
    /// completes its cards.
    /// </summary>
    [SerializeField, Header("チームMVP")]
    private ScrollViewSystem viewSystemTeamMvp;
    [SerializeField]
    private BoxCollider coTeamMvpScrollView;
    [SerializeField]
    private UIPanel panelTeamMvpScrollBar;
    private GameObject[] goTeamMvpRanking;
    #endregion
    #region TimeObj
    /// <summary>
    /// SHOW_TIME_OBJ fades in m_TimeObj for a best time, m_TimeOutObj for a time-out, or
    /// m_NormalClearTimeObj for a plain clear. ShowBestTime and ShowClearTime then reveal the
    /// banner and labels.
    /// </summary>
    [SerializeField, Header("クリアタイム関連")]
    private GameObject m_TimeObj;
    [SerializeField]
    private UILabel m_ClearTimeLabel;
    [SerializeField]
    private UILabel m_PastBestTimeLabel;
    [SerializeField]
    private UILabel m_NoPastDiffLabel;
    [SerializeField]
    private UILabel m_NormalClearTimeLabel;
    [SerializeField]
    private UILabel m_NormalClearPastBestLabel;
    [SerializeField]
    private UILabel m_BestTimeRibbonLabel;
    [SerializeField]
    private UILabel m_BestTimeDifferenceLabel;
    [SerializeField]
    private UILabel m_PrevTimeDifferenceLabel;
    [SerializeField]
    private GameObject m_BestTimeObj;
    [SerializeField]
    private GameObject m_BestTimeEffect;
    [SerializeField]
    private GameObject m_NormalClearTimeObj;
    [SerializeField]
    private GameObject m_TimeOutObj;
    #endregion
    #region TeamRanking
    /// <summary>
    /// Same layout and display rules as the personal ranking group; shown only after a best time
    /// together with a team rank improvement.
    /// </summary>
    [SerializeField, Header("チームランキング報酬")]
    private GameObject m_TeamRankingObj;
    [SerializeField]
    private UILabel m_TeamRankingPreviousLbl;
    [SerializeField]
    private GameObject m_TeamRankingPreviousPosition;
    [SerializeField]
    private UILabel m_TeamRankingPreviousNoRanking;
    [SerializeField]
    private UILabel m_TeamRankingCurrentLbl;
    [SerializeField]
    private UISprite m_TeamRankingPreviousSprite;
    [SerializeField]
    private UISprite m_TeamRankingCurrentSprite;
    [SerializeField]
    private UISprite m_TeamRankingArrow;
    [SerializeField]
    private GameObject m_TeamRankingRewardObj;
    [SerializeField]
    private UILabel m_TeamRankingRewardName;
    [SerializeField]
    private UILabel m_TeamRankingRewardCount;
    [SerializeField]
    private UILabel m_TeamRankingTimeTillReward;
    [SerializeField]
    private GameObject m_TeamRankingDropItem;
    [SerializeField]
    private GameObject m_TeamRankingGetBalloon;
    #endregion

    /// <summary>
    /// Cache behind the RaidBattleResult property.
    /// </summary>
    private GuildRaidBattleResultData m_raidBattleResult;

    /// <summary>
    /// Checked first by Hide; Initialize and the FINISH state set it to false.
    /// </summary>
    private bool m_isLock = false;
    /// <summary>
    /// Seconds the next button stays disabled after the personal stage is skipped.
    /// </summary>
    private float m_SkipWaitTime = 0.5f;

    //すると時ダメージ関連の報酬リストを出したかどうか
    private bool m_shownDamageRewardList = false;

    /// <summary>
    /// Read and written by Update, the tween callbacks, DoSkip and OnTapNext.
    /// </summary>
    [SerializeField]
    private RAID_SCROE_ANIM_STATE m_raidAnimState = RAID_SCROE_ANIM_STATE.NONE; // アニメの再生状態を
    /// <summary>
    /// DoSkip sets this to SKIP_REWARD or SKIP_MVP. _move tweens and delayed callbacks compare
    /// against it to drop work from a skipped stage.
    /// </summary>
    [SerializeField]
    private SKIP_STATE m_skipState = SKIP_STATE.NONE; // スキップしたか

    #region enum
    /// <summary>
    /// レイドスコアをアニメの再生状態を
    /// </summary>
    private enum RAID_SCROE_ANIM_STATE : int
    {
        /// <summary>
        /// Declaration order matters: DoSkip and Hide compare states with &lt;, &lt;= and &gt;=, so
        /// a new state must sit at its place in the sequence.
        /// </summary>
        NONE = 0,

        SHOW_SOLO_OBJ,
        SHOW_SOLO_OBJ_WAIT,

        SHOW_SOLO_ANIM,
        SHOW_SOLO_ANIM_WAIT,
        SHOW_SOLO_REWARDS,
        SHOW_SOLO_REWARDS_WAIT,

        SHOW_SOLO_RANKING_OBJ,
        SHOW_SOLO_RANKING_OBJ_WAIT,
        SHOW_SOLO_RANKING_ANIM,
        SHOW_SOLO_RANKING_ANIM_WAIT,

        SHOW_TEAM_MVP_OBJ,
        SHOW_TEAM_MVP_OBJ_WAIT,
        SHOW_TEAM_MVP_ANIM,
        SHOW_TEAM_MVP_ANIM_WAIT,
        SHOW_TEAM_MVP_ANIM_FINISH,

        SHOW_TIME_OBJ,
        SHOW_TIME_OBJ_WAIT,
        SHOW_TIME_ANIM,
        SHOW_TIME_ANIM_WAIT,
        SHOW_NO_RECORD,
        SHOW_NO_RECORD_WAIT,

        SHOW_TEAM_RANKING_OBJ,
        SHOW_TEAM_RANKING_OBJ_WAIT,
        SHOW_TEAM_RANKING_ANIM,
        SHOW_TEAM_RANKING_ANIM_WAIT,

        /// <summary>
        /// Kept last, so that Hide's test of not being below FINISH passes only here.
        /// </summary>
        FINISH,
    }

    private enum SKIP_STATE : int
    {
        /// <summary>
        /// Ordered by stage. _move tweens stop when m_skipState equals their tag, and delayed steps
        /// use &gt; to drop work once a later skip level is reached.
        /// </summary>
        NONE = 0,

        SKIP_REWARD, // レイド攻撃
        SKIP_MVP, // チームMVP
        SKIP_BEST_TIME, // クリア時間記録
    }
    #endregion enum
}
