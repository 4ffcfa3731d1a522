/*
 * Shows the drop-bonus part of an event ranking result. SetUp reads an EventRankingScore from the
 * data and fills the friend icons and counts, the bonus labels at +0, both progress bars at their
 * previous ratio and the reward item, while leaving the totals blank. A caller then steps through
 * paired Start and Skip methods for the total score, the title band, the score bonus, the friend
 * or solo panel, the friend bonus, the total point, the progress toward the reward and the reward
 * banner. Each Start returns a duration or whether it animates, and each count's completion
 * callback calls the matching Skip, so final values are set in one place. State carried between
 * steps is m_totalPoint, m_friendActive and m_dropItem, all set in SetUp.
 */
using UnityEngine;

/// <summary>
/// リストパーツ：ドロップボーナス
/// </summary>
public class ListPartScoreDropBonus : UICommonWidget
{
    /// <summary>
    /// スコア
    /// </summary>
    [SerializeField, Header("Score")]
    private UILabel m_totalScore = null;

    /// <summary>
    /// スコア最高
    /// </summary>
    [SerializeField]
    private GameObject m_bestScore = null;

    /// <summary>
    /// スコアドロップボーナス
    /// </summary>
    [SerializeField]
    private GameObject m_scoreDropBonusWrap = null;

    /// <summary>
    /// スコアボーナス
    /// </summary>
    [SerializeField]
    private UILabel m_dropBonusLabel = null;

    /// <summary>
    /// スコアボーナス(総数)
    /// </summary>
    [SerializeField]
    private UILabel m_maxScoreBonusLabel = null;
    
    /// <summary>
    /// フレンドスコア
    /// </summary>
    [SerializeField, Header("Friends")]
    private UILabel m_friendTotalScore = null;

    /// <summary>
    /// 配置場所
    /// </summary>
    [SerializeField]
    private Transform[] m_iconLocators = null;

    /// <summary>
    /// 空き枠
    /// </summary>
    [SerializeField]
    private GameObject[] m_emptyPlaceholders = null;

    /// <summary>
    /// フレンドボーナス
    /// </summary>
    [SerializeField]
    private UILabel[] m_emptyBonus = null;

    /// <summary>
    /// フレンド名
    /// </summary>
    [SerializeField]
    private UILabel[] m_friendNames = null;

    /// <summary>
    /// 人数
    /// </summary>
    [SerializeField]
    private UILabel m_friendCount = null;

    /// <summary>
    /// 合計ボーナス
    /// </summary>
    [SerializeField]
    private UILabel m_friendBonus = null;
    
    /// <summary>
    /// マックスボーナス
    /// </summary>
    [SerializeField]
    private UILabel m_friendMaxBonus = null;

    /// <summary>
    /// 配置場所
    /// </summary>
    [SerializeField]
    private GameObject m_friendWrap = null;

    /// <summary>
    /// 獲得スコア
    /// </summary>
    [SerializeField]
    private UILabel m_totalPointLabel = null;

    /// <summary>
    /// フレンド固定オブジェ
    /// </summary>
    [SerializeField]
    private GameObject m_friendBoxObj;

    /// <summary>
    /// ソロ固定オブジェ
    /// </summary>
    [SerializeField]
    private GameObject m_soloBoxObj;

    /// <summary>
    /// ソロフレンド数
    /// </summary>
    [SerializeField]
    private UILabel m_soloFriendLabel;

    /// <summary>
    /// フレンドパーツアニメーション
    /// </summary>
    [SerializeField]
    private TweenScale m_friendTween;

    /// <summary>
    /// ソロパーツアニメーション
    /// </summary>
    [SerializeField]
    private TweenScale m_soloTween;

    /// <summary>
    /// フレンドフェードトゥイーン
    /// </summary>
    [SerializeField]
    private TweenAlpha m_friendTweenAlpha;

    /// <summary>
    /// ソロフェードトゥイーン
    /// </summary>
    [SerializeField]
    private TweenAlpha m_soloTweenAlpha;

    /// <summary>
    /// マルチイベント用。『100人以上で2倍』
    /// </summary>
    [SerializeField]
    private UILabel m_friendMultiBonus;

    /// <summary>
    /// ドロップ情報
    /// </summary>
    [SerializeField, Header("Drop Info")]
    private GameObject m_dropInfoWrap = null;

    /// <summary>
    /// ドロップアイコン
    /// </summary>
    [SerializeField]
    private Transform m_dropItemLocator = null;

    /// <summary>
    /// 現在の数
    /// </summary>
    [SerializeField]
    private UILabel m_currentProgress = null;

    /// <summary>
    /// 達成数
    /// </summary>
    [SerializeField]
    private UILabel m_maxProgress = null;

    /// <summary>
    /// 増減数
    /// </summary>
    [SerializeField]
    private UILabel m_progressDifference = null;

    /// <summary>
    /// プログレスバー
    /// </summary>
    [SerializeField]
    private UIProgressBar m_progressBar = null;

    /// <summary>
    /// プログレスバー
    /// </summary>
    [SerializeField]
    private UIProgressBar m_progressBarBefore = null;

    /// <summary>
    /// 獲得バナー
    /// </summary>
    [SerializeField]
    private GameObject m_getBanner = null;

    /// <summary>
    /// ドロップバナーウィジェット
    /// </summary>
    [SerializeField]
    private UIWidget m_dropBannerWidget = null;

    /// <summary>
    /// スコアドロップボーナス情報
    /// </summary>
    private EventRankingScore m_rankingScore = null;

    /// <summary>
    /// 現在の数・最大数
    /// </summary>
    private string m_currentMaxCountFormat = string.Empty;

    /// <summary>
    /// 結果
    /// </summary>
    private int m_totalPoint = 0;

    /// <summary>
    /// ドロップオブジェクト
    /// </summary>
    private DropItemObject m_dropItem = null;

    /// <summary>
    /// フレンドとの交流があるか
    /// </summary>
    private bool m_friendActive = false;

    /// <summary>
    /// 初期化
    /// </summary>
    public override void Initialize(System.Collections.Generic.Dictionary<string, object> data, System.Action<System.Collections.Generic.Dictionary<string, object>> cb)
    {
        // SetUp reads m_data, so it runs only after the base call.
        base.Initialize(data, cb);
        
        // The format is read once here so SetUp can build the max progress label from it.
        m_currentMaxCountFormat = UIManager.LocalizeKey("BROTHER_CALL_LIST_ATTENTION_NUMS", "{0}/{1}");
        
        SetUp();
    }

    /// <summary>
    /// ボーナス表示切替
    /// </summary>
    /// <param name="flag">ボーナス表示かどうか</param>
    public void ToggleTotalScoreBonus(bool flag)
    {
        // Turning the bonus on hides the best-score marker; turning it off leaves that marker as
        // it is.
        m_scoreDropBonusWrap.SetActive(flag);
        if (flag) m_bestScore.SetActive(false);
    }
    
    /// <summary>
    /// 内容をセット
    /// </summary>
    private void SetUp()
    {
        // Without data or an EventRankingScore entry, m_rankingScore stays null.
        // StartScoreAnimation and StartDropBonusBandAnimation check for that, but the other Start
        // and Skip methods read it directly and so need SetUp to have found it.
        if(m_data == null)
        {
            return;
        }
        if(m_data.ContainsKey("EventRankingScore") == false)
        {
            return;
        }
        
        m_rankingScore = (EventRankingScore)m_data["EventRankingScore"];
        
        // Totals start blank and are filled only by StartScoreAnimation or a Skip method. The
        // friend and solo panels stay hidden until StartFriendBonusTween or SkipFriendBonusTween
        // picks one.
        m_totalScore.text = string.Empty;
        if (m_friendTotalScore != null) m_friendTotalScore.text = string.Empty;
        UIUtil.SetActive(m_friendBoxObj, false);
        UIUtil.SetActive(m_soloBoxObj, false);

        //-- ドロップボーナス情報部分
        ScoreDropBonusInfo dropBonus = m_rankingScore.DropBonus;
        UIUtil.SetActive(m_friendTween.gameObject, false);
        UIUtil.SetActive(m_soloTween.gameObject, false);

        // With no drop bonus, the whole drop info block is hidden and setup stops here, leaving
        // m_totalPoint at 0, m_friendActive false and m_dropItem null.
        if (dropBonus == null)
        {
            m_dropInfoWrap.SetActive(false);
            return;
        }
        
        m_dropInfoWrap.SetActive(true);
        
        if (m_maxScoreBonusLabel != null)
        {
            m_maxScoreBonusLabel.text = string.Format(UIManager.LocalizeKey("DROPBONUS_DESC_SCORE", null), dropBonus.maxScoreBonus);
        }

        // The final point count is the score bonus plus the friend bonus. For example, 300 + 150
        // gives 450, which StartTotalBonusAnimation later counts up from 0.
        m_totalPoint = dropBonus.totalScoreBonus + dropBonus.friendBonus;

        // The bonus labels start at "+0" so they match the counts, which begin at 0.
        m_dropBonusLabel.text = "+0";
        m_totalPointLabel.text = "+0";

        int brotherCount = 0;
        MultiplayerSystem.BrotherInfoForResult brotherInfo = MultiplayerSystem.Instance.BrotherInfo;
        // Friend icons appear only when the multiplayer system has a non-empty BrohterList. The
        // displayed count comes from MyBrotherNum, not from the list length.
        if (brotherInfo != null && brotherInfo.BrohterList != null && brotherInfo.BrohterList.Count > 0)
        {
            brotherCount = brotherInfo.MyBrotherNum;
            m_friendActive = true;
            // Every placeholder is shown first; each loaded icon then hides the placeholder in its
            // own slot.
            for (int i = 0; i < m_emptyPlaceholders.Length; ++i)
            {
                m_emptyPlaceholders[i].SetActive(true);
            }

            int iconIndex = 0;
            foreach (var data in brotherInfo.BrohterList)
            {
                int leadMonsterId = data.LeadMonsterId;
                bool isAwake = data.IsLeadMonsterAwake;
                bool isEx = data.IsLeadMonsterExUnlock;

                // Entries without a lead monster id are skipped without using a slot, so icons
                // fill slots from 0 in order. For example, ids 5, 0, 7 fill slots 0 and 1.
                if (leadMonsterId > 0)
                {
                    MonsterIconLight iconLight = (MonsterIconLight)UIManager.LoadCommonWidget("WidgetMonsterIconLight", null, m_iconLocators[iconIndex]);
                    iconLight.SetMonster(leadMonsterId, true, isAwake, isEx);
                    m_emptyPlaceholders[iconIndex].SetActive(false);

                    ++iconIndex;
                }
            }
        }
        else
        {
            m_friendActive = false;
        }

        m_friendCount.text = brotherCount.ToString();
        UIUtil.SetText(m_soloFriendLabel, brotherCount.ToString());
        // ResetBrotherInfo is called only after the list and count above have been read.
        MultiplayerSystem.Instance.ResetBrotherInfo();
        m_friendBonus.text = "+0";
        // m_friendMultiBonus is filled inside the same check as m_friendMaxBonus, from the same
        // maxFriendBonus value with another localized format.
        if (m_friendMaxBonus != null)
        {
            m_friendMaxBonus.text = string.Format(UIManager.LocalizeKey("INVITE_DROP_NON_GUILD_TEXT3", null), dropBonus.maxFriendBonus);
            m_friendMultiBonus.text = string.Format(UIManager.LocalizeKey("DROPBONUS_RESULT_TEXT", null), dropBonus.maxFriendBonus);
        }

        //-- スコアドロップボーナス
        m_currentProgress.text = dropBonus.previousProgress.ToString("n0");
        // The format gets an empty string as its first argument and maxProgress as its second.
        m_maxProgress.text = string.Format(m_currentMaxCountFormat, string.Empty, m_rankingScore.DropBonus.maxProgress);
        // Both bars start at the previous ratio; for example, 30 of 120 gives 0.25. Only
        // m_progressBar later moves to the current ratio, so m_progressBarBefore keeps showing
        // where progress started.
        m_progressBar.value = (float)dropBonus.previousProgress / (float)dropBonus.maxProgress;
        m_progressBarBefore.value = (float)dropBonus.previousProgress / (float)dropBonus.maxProgress;
        // The gain text is built now but stays hidden until SkipDropBonusAnimation; for example,
        // progress from 30 to 55 gives "(+25)".
        m_progressDifference.text = string.Format("(+{0:n0})", dropBonus.currentProgress - dropBonus.previousProgress);
        
        m_progressDifference.gameObject.SetActive(false);

        // The reward is shown by a DropItemObject widget built from the asset category, value and
        // count. Touch on it stays off until SkipDropBonusAnimation enables it.
        DropItem dropItem = new DropItem((AssetData.CATEGORY)dropBonus.assetCategoryId, dropBonus.assetValue, string.Empty, DropItem.ITEM_STATE.NONE);
        dropItem.Num = dropBonus.assetNum;
        
        System.Collections.Generic.Dictionary<string, object> dat = new System.Collections.Generic.Dictionary<string, object>();
        dat.Add("DropItem", dropItem);
        dat.Add("IsUseText", false);
        dat.Add("IsMonsterInfoRebirthTab", true);
        
        UIBase dropItemWidget = UIManager.LoadCommonWidget("DropItemObject", dat, m_dropItemLocator);
        m_dropItem = dropItemWidget.transform.GetComponent<DropItemObject>();
        m_dropItem.setTouchenabled(false);
    }

    /// <summary>
    /// スコア演出開始(数字の増減)
    /// </summary>
    /// <returns>演出時間</returns>
    public float StartScoreAnimation()
    {
        // Returns 0 seconds when there is no data or no positive total, so a caller waiting on the
        // result does not wait.
        if(m_rankingScore == null)
        {
            return 0f;
        }
        if(m_rankingScore.TotalScore <= 0)
        {
            return 0f;
        }

        // Unlike the bonus labels, the total is written in full here rather than counted up.
        m_totalScore.text = string.Format(m_rankingScore.TotalScoreFormat, m_rankingScore.TotalScore);

        if (m_friendTotalScore != null)
        {
            m_friendTotalScore.text = string.Format(m_rankingScore.TotalScoreFormat, m_rankingScore.TotalScore);
        }
        
        animation.Play("ScoreDropBonusTotalScore");
        
        // Returns the clip length in seconds for the caller to wait on.
        return animation["ScoreDropBonusTotalScore"].length;
    }

    /// <summary>
    /// スコア演出スキップ(数値を全て表示)
    /// </summary>
    public void SkipScoreAnimation()
    {
        m_totalScore.text = string.Format(m_rankingScore.TotalScoreFormat, m_rankingScore.TotalScore);

        if (m_friendTotalScore != null)
        {
            m_friendTotalScore.text = string.Format(m_rankingScore.TotalScoreFormat, m_rankingScore.TotalScore);
        }
        // Setting the clip time to its length moves a running clip to its last frame instead of
        // leaving it part way.
        if (animation.isPlaying == true)
        {
            animation["ScoreDropBonusTotalScore"].time = animation["ScoreDropBonusTotalScore"].length;
        }

        // A positive BestScore shows the best-score marker and plays the cracker sound every time
        // this runs.
        if (m_rankingScore.BestScore > 0 && m_bestScore != null)
        {
            GameSoundManager.Instance.playSE(GameSoundManager._SOUND_SE._SOUND_SE_RANK_UP_CRACKER, false, false, 3);
            m_bestScore.SetActive(true);
        }
    }
    
    /// <summary>
    /// 最終的なスコア演出開始時のSE用
    /// </summary>
    public void PlayTotalScoreSoundEffect()
    {
        GameSoundManager.Instance.playSE(GameSoundManager._SOUND_SE._SOUND_SE_PIECE_BREAK, false, false, 3);
    }

    /// <summary>
    /// ドロップボーナス紙吹雪開始
    /// </summary>
    /// <returns>演出時間</returns>
    public float StartDropBonusBandAnimation()
    {
        if (m_rankingScore == null)
        {
            return 0f;
        }
        // Uses the same guards and 0-second result as StartScoreAnimation, so the band is skipped
        // whenever the total is skipped.
        if (m_rankingScore.TotalScore <= 0)
        {
            return 0f;
        }
        
        animation.Play("ScoreDropBonusTitle");

        return animation["ScoreDropBonusTitle"].length;
    }

    /// <summary>
    /// ドロップボーナス紙吹雪開始スキップ
    /// </summary>
    public void SkipDropBonusBandAnimation()
    {
        // Besides moving the title clip to its end, this sets the banner widget fully opaque and
        // plays the cracker sound.
        if (m_friendTotalScore != null)
        {
            m_friendTotalScore.text = string.Format(m_rankingScore.TotalScoreFormat, m_rankingScore.TotalScore);
        }
        if (animation.isPlaying == true)
        {
            animation["ScoreDropBonusTitle"].time = animation["ScoreDropBonusTitle"].length;
        }

        m_dropBannerWidget.alpha = 1f;

        GameSoundManager.Instance.playSE(GameSoundManager._SOUND_SE._SOUND_SE_RANK_UP_CRACKER, false, false, 3);
    }

    /// <summary>
    /// スコア増産　演出開始
    /// </summary>
    /// <param name="time">秒数</param>
    /// <returns>演出が発生するならtrue</returns>
    public bool StartScoreBonusAnimation(float time)
    {
        if(m_rankingScore.DropBonus == null)
        {
            return false;
        }
        // A zero or negative bonus shows its final text at once and reports no animation.
        if(m_rankingScore.DropBonus.totalScoreBonus <= 0)
        {
            SkipScoreBonusAnimation();
            return false;
        }
        
        // Counts from 0 to totalScoreBonus over the given seconds in the "+{0:n0}" format, so 1250
        // shows with a group separator, such as "+1,250". Completion calls
        // SkipScoreBonusAnimation.
        m_dropBonusLabel.InterpolateNumbers
        (
            0, 
            m_rankingScore.DropBonus.totalScoreBonus, 
            time, 
            () =>
            {
                SkipScoreBonusAnimation();
            },
            0,
            "+{0:n0}",
            GameSoundManager._SOUND_SE._SOUND_SE_NONE
        );
        
        return true;
    }
    
    /// <summary>
    /// スコア増産　演出終了
    /// </summary>
    public void SkipScoreBonusAnimation()
    {
        if(m_rankingScore.DropBonus == null)
        {
            return;
        }
        
        m_dropBonusLabel.InterpolateNumbersCancel();
        m_dropBonusLabel.text = string.Format("+{0:n0}", m_rankingScore.DropBonus.totalScoreBonus);
    }
    
    /// <summary>
    /// ポイント増産
    /// </summary>
    /// <returns>時間</returns>
    public float StartFriendBonusTween()
    {
        float time = 0f;

        // m_friendActive from SetUp picks the friend panel or the solo panel. The returned
        // duration is that panel's scale tween duration, not its alpha tween duration.
        if (m_friendActive)
        {
            UIUtil.SetActive(m_friendTween.gameObject, true);
            UIUtil.SetActive(m_soloTween.gameObject, false);
            UIUtil.SetActive(m_friendBoxObj, true);
            UIUtil.SetActive(m_soloBoxObj, false);
            
            m_friendTween.PlayForward();
            m_friendTweenAlpha.PlayForward();
            time = m_friendTween.duration;
        }
        else
        {
            UIUtil.SetActive(m_friendTween.gameObject, false);
            UIUtil.SetActive(m_soloTween.gameObject, true);
            UIUtil.SetActive(m_friendBoxObj, false);
            UIUtil.SetActive(m_soloBoxObj, true);
            
            m_soloTween.PlayForward();
            m_soloTweenAlpha.PlayForward();
            time = m_soloTween.duration;
        }
        
        // The sound plays for both panels.
        GameSoundManager.Instance.playSE(GameSoundManager._SOUND_SE._SOUND_SE_GACHA_SKILL_FEATURE, false, false, 3);

        return time;
    }

    /// <summary>
    /// ポイント増産スキップ
    /// </summary>
    public void SkipFriendBonusTween()
    {
        // Shows the same panel StartFriendBonusTween would, but without playing the tweens.
        if (m_friendActive)
        {
            UIUtil.SetActive(m_friendTween.gameObject, true);
            UIUtil.SetActive(m_soloTween.gameObject, false);
            UIUtil.SetActive(m_friendBoxObj, true);
            UIUtil.SetActive(m_soloBoxObj, false);
        }
        else
        {
            UIUtil.SetActive(m_friendTween.gameObject, false);
            UIUtil.SetActive(m_soloTween.gameObject, true);
            UIUtil.SetActive(m_friendBoxObj, false);
            UIUtil.SetActive(m_soloBoxObj, true);
        }
    }

    /// <summary>
    /// スコア増産　演出開始
    /// </summary>
    /// <param name="time">秒数</param>
    /// <returns>演出が発生するならtrue</returns>
    public bool StartFriendBonusAnimation(float time)
    {
        if(m_rankingScore.DropBonus == null)
        {
            return false;
        }
        // A zero or negative friend bonus shows "+0"-style final text at once and reports no
        // animation.
        if(m_rankingScore.DropBonus.friendBonus <= 0)
        {
            SkipFriendBonusAnimation();
            return false;
        }
        
        m_friendBonus.InterpolateNumbers
        (
            0, 
            m_rankingScore.DropBonus.friendBonus, 
            time, 
            () =>
            {
                SkipFriendBonusAnimation();
            },
            0,
            "+{0:n0}",
            GameSoundManager._SOUND_SE._SOUND_SE_NONE
        );
        
        
        return true;
    }
    
    /// <summary>
    /// スコア増産　演出終了
    /// </summary>
    public void SkipFriendBonusAnimation()
    {
        if(m_rankingScore.DropBonus == null)
        {
            return;
        }
        
        m_friendBonus.InterpolateNumbersCancel();
        m_friendBonus.text = string.Format("+{0:n0}", m_rankingScore.DropBonus.friendBonus);
    }
    
    /// <summary>
    /// スコア増産　演出開始
    /// </summary>
    /// <param name="time">秒数</param>
    /// <returns>続行可能ならtrue</returns>
    public bool StartTotalBonusAnimation(float time)
    {
        if(m_rankingScore.DropBonus == null)
        {
            return false;
        }
        // m_totalPoint was fixed in SetUp as score bonus plus friend bonus and is not recomputed
        // here.
        if(m_totalPoint <= 0)
        {
            SkipTotalBonusAnimation();
            return false;
        }
        
        m_totalPointLabel.InterpolateNumbers
        (
            0, 
            m_totalPoint, 
            time, 
            () =>
            {
                SkipTotalBonusAnimation();
            },
            0,
            "+{0:n0}",
            GameSoundManager._SOUND_SE._SOUND_SE_NONE
        );
        
        return true;
    }
    
    /// <summary>
    /// スコア増産　演出終了
    /// </summary>
    public void SkipTotalBonusAnimation()
    {
        if(m_rankingScore.DropBonus == null)
        {
            return;
        }
        m_totalPointLabel.InterpolateNumbersCancel();
        m_totalPointLabel.text = string.Format("+{0:n0}", m_totalPoint);
    }

    /// <summary>
    /// ドロップ報酬アニメーション
    /// </summary>
    /// <param name="time">進捗アニメーション時間</param>
    /// <returns>演出が発生するならtrue</returns>
    public bool StartDropBonusAnimation(float time)
    {
        if(m_rankingScore.DropBonus == null)
        {
            return false;
        }
        // When progress did not increase, the display jumps to the final state at once.
        if(m_rankingScore.DropBonus.currentProgress <= m_rankingScore.DropBonus.previousProgress)
        {
            SkipDropBonusAnimation();
            return false;
        }
        
        // These are ratios for the bar; for example, previous 30, current 55 and max 120 give 0.25
        // and about 0.458.
        float prevValue = (float)m_rankingScore.DropBonus.previousProgress / m_rankingScore.DropBonus.maxProgress;
        float currentValue = (float)m_rankingScore.DropBonus.currentProgress / m_rankingScore.DropBonus.maxProgress;
        
        // The number and the bar run for the same time, but only the number's completion calls
        // SkipDropBonusAnimation, which also cancels the bar and sets its final value.
        m_currentProgress.InterpolateNumbers
        (
            m_rankingScore.DropBonus.previousProgress, 
            m_rankingScore.DropBonus.currentProgress, 
            time, 
            () =>
            {
                SkipDropBonusAnimation();
            },
            0,
            "{0:n0}",
            GameSoundManager._SOUND_SE._SOUND_SE_NONE
        );
        
        m_progressBar.InterpolateValue(prevValue, currentValue, time, null);
        
        return true;
    }
    
    /// <summary>
    /// ドロップ報酬アニメーション
    /// </summary>
    public void SkipDropBonusAnimation()
    {
        if(m_rankingScore.DropBonus == null)
        {
            return;
        }
        
        m_currentProgress.InterpolateNumbersCancel();
        m_progressBar.InterpolateValueCancel();
        
        m_currentProgress.text = m_rankingScore.DropBonus.currentProgress.ToString("n0");
        m_progressBar.value = (float)m_rankingScore.DropBonus.currentProgress / (float)m_rankingScore.DropBonus.maxProgress;
        // Once the progress display is final, the gain text is shown and the reward icon accepts
        // touch.
        m_progressDifference.gameObject.SetActive(true);
        m_dropItem.setTouchenabled(true);
    }

    /// <summary>
    /// ドロップ報酬アニメーション完了を表示
    /// </summary>
    /// <returns>演出時間</returns>
    public float StartDropBonusRewardAnimation()
    {
        if(m_rankingScore.DropBonus == null)
        {
            // Returns -1 rather than 0 when there is no reward, unlike the other
            // duration-returning Start methods, which return 0 when they do nothing.
            return -1f;
        }
        if(m_rankingScore.DropBonus.getReward == false)
        {
            return -1f;
        }
        
        animation.Play("ScoreDropBonusClear");
        
        return animation["ScoreDropBonusClear"].length;
    }
    
    /// <summary>
    /// ドロップ報酬アニメーション完了を表示スキップ
    /// </summary>
    public void SkipDropBonusRewardAnimation()
    {
        if(m_rankingScore.DropBonus == null)
        {
            return;
        }
        if(m_rankingScore.DropBonus.getReward == false)
        {
            return;
        }

        // Skipping only shows the get banner; it does not touch the clip.
        m_getBanner.SetActive(true);
    }

    /// <summary>
    /// 報酬獲得SEを鳴らす
    /// </summary>
    public void PlayGetObjectSound()
    {
        GameSoundManager.Instance.playSE(GameSoundManager._SOUND_SE._SOUND_SE_PVP_ITEM_EXCHANGE, false, false, 3);
    }
    
    /// <summary>
    /// Like the other sound methods, this reads no state and plays a single effect.
    /// </summary>
    public void PlayDropBandSound()
    {
        GameSoundManager.Instance.playSE(GameSoundManager._SOUND_SE._SOUND_SE_PUZZLE_CHANGE_TRIBE, false, false, 3);
    }
}
