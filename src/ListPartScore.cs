/*
 * Shows one score row of a result list. Initialize reads a ScoreItem from the data dictionary,
 * fills the title, sets the score text to zero and builds one of two sub windows according to the
 * item's window type. A caller then drives the presentation through StartScoreAnimation,
 * SkipScoreAnimation and PlayBonusEffect, which all read the stored m_scoreItem, so SetUp must
 * have stored one first. The count started by StartScoreAnimation calls SkipScoreAnimation when it
 * completes, so the final text, max marker and colour are applied in one place whether the count
 * finishes or is skipped. CheckGreyout is the shared gate for both sub window setups and replaces
 * the sub window with a grey message when there is nothing to show.
 */
using UnityEngine;

/// <summary>
/// リストパーツ：自分スコア
/// </summary>
public class ListPartScore : UICommonWidget
{
    /// <summary>
    /// 自分スコアタイトル
    /// </summary>
	[SerializeField, Header("Main Items")]
    private UILabel m_title = null;

    /// <summary>
    /// スコア
    /// </summary>
    [SerializeField]
    private UILabel m_score = null;

    /// <summary>
    /// スコア影
    /// </summary>
    [SerializeField]
    private UILabel m_scoreShadow = null;

    /// <summary>
    /// スコアMAX
    /// </summary>
    [SerializeField]
    private GameObject m_maxScore = null;

    /// <summary>
    /// タップボーナスエフェクト
    /// </summary>
    [SerializeField]
    private GameObject m_bonusEffect = null;

    /// <summary>
    /// ボーナスルーレットバルーン
    /// </summary>
    [SerializeField]
    private GameObject m_bonusBalloon = null;

    /// <summary>
    /// ボーナスルーレットバルーン内のテキスト
    /// </summary>
    [SerializeField]
    private UILabel m_bonusBalloonLabel = null;

    /// <summary>
    /// Parents of the two sub window layouts. For each of the four window types it handles, SetUp
    /// activates one and deactivates the other, and CheckGreyout can switch both off.
    /// </summary>
    [Header("SubWindowWraps"), SerializeField]
    private GameObject m_subWrapGeneral = null;

    [SerializeField]
    private GameObject m_subWrapCoreAndStatus = null;

    /// <summary>
    /// Inside the core/status layout only one of these is shown, chosen in SetupCoreOrStatus by the
    /// window type.
    /// </summary>
    [SerializeField]
    private GameObject m_coreWrap = null;

    [SerializeField]
    private GameObject m_statusWrap = null;

    /// <summary>
    /// Targets of the general layout. The lead monster icon is loaded under m_mainIconLocator, and
    /// the skill icon's parent object is hidden when no skill can be resolved.
    /// </summary>
    [Header("General"), SerializeField]
    private Transform m_mainIconLocator = null;

    [SerializeField]
    private UILabel m_skillIconLabel = null;

    [SerializeField]
    private UILabel m_skillNameLabel = null;

    [SerializeField]
    private UISprite m_skillIcon = null;

    [SerializeField]
    private UILabel m_windowDescription = null;

    [SerializeField]
    private UILabel m_value = null;

    /// <summary>
    /// Used by both layouts for the grey-out text, and in the core/status layout also for the text
    /// shown when there are no monsters.
    /// </summary>
    [SerializeField]
    private UILabel m_noScoreMessage = null;

    /// <summary>
    /// Indexed in step with ScoreItem.mainMonsterList, so the list needs no more entries than there
    /// are locators.
    /// </summary>
    [Header("CoreAndStatus"), SerializeField]
    private Transform[] m_iconLocators = null;

    [SerializeField]
    private UILabel m_coreStatusValue = null;

    /// <summary>
    /// These icon arrays are indexed by the values in ScoreItem.subImageList. An icon is lit by
    /// setting its colour to white, and indexes outside an array are skipped.
    /// </summary>
    [SerializeField]
    private UISprite[] m_coreIcons = null;

    [SerializeField]
    private UISprite[] m_statusIcons = null;

    [SerializeField]
    private UISprite[] m_statusEffectIcons = null;

    /// <summary>
    /// スコアアイテム情報
    /// </summary>
    private ScoreItem m_scoreItem = null;

    /// <summary>
    /// スコア最大色
    /// </summary>
    private Color32 m_maxColor = new Color32(0xFF, 0xDC, 0x00, 0xFF);

    /// <summary>
    /// スコアボーナス色
    /// </summary>
    private Color32 m_bonusColor = new Color32(0xB9, 0xFF, 0x00, 0xFF);

    /// <summary>
    /// 初期化
    /// </summary>
    public override void Initialize(System.Collections.Generic.Dictionary<string, object> data, System.Action<System.Collections.Generic.Dictionary<string, object>> cb)
    {
        // SetUp reads m_data, so it runs only after the base call.
        base.Initialize(data, cb);

        SetUp();
    }

    /// <summary>
    /// 内容をセット
    /// </summary>
    private void SetUp()
    {
        // Without data or a ScoreItem entry, m_scoreItem stays null and the row keeps its prefab
        // layout. The public methods below dereference m_scoreItem, so they need a successful
        // SetUp.
        if(m_data == null)
        {
            return;
        }
        if(m_data.ContainsKey("ScoreItem") == false)
        {
            return;
        }

        m_scoreItem = (ScoreItem)m_data["ScoreItem"];

        m_title.text = m_scoreItem.title;
        // The score starts as the format applied to 0, so a count from 0 in StartScoreAnimation
        // begins at the value already shown. For example, the format "{0:n0}" shows "0".
        m_score.text = string.Format(m_scoreItem.scoreFormat, 0);

        // DAMAGE and OTHER share the general layout (monster icon, skill, value, description),
        // while CORE and STATUS_EFFECT share the icon-grid layout. Any other window value leaves
        // both wraps unchanged.
        switch(m_scoreItem.window)
        {
            case ScoreItem.WindowType.DAMAGE:
            case ScoreItem.WindowType.OTHER:
                m_subWrapGeneral.SetActive(true);
                m_subWrapCoreAndStatus.SetActive(false);
                SetupGeneralSubWindow();
                break;
            case ScoreItem.WindowType.CORE:
            case ScoreItem.WindowType.STATUS_EFFECT:
                m_subWrapGeneral.SetActive(false);
                m_subWrapCoreAndStatus.SetActive(true);
                SetupCoreOrStatus();
                break;
        }
    }
    
    /// <summary>
    /// スコア開始時のSE対象かどうか
    /// </summary>
    /// <returns>SE対象ならtrue</returns>
    public bool NeedScoreCountSound()
    {
        // Only NORMAL items ask the caller for a count sound. SLOW items get a sound passed into
        // InterpolateNumbers by StartScoreAnimation instead.
        if(m_scoreItem.soundType == ScoreItem.SoundType.NORMAL)
        {
            return true;
        }
        return false;
    }
    
    /// <summary>
    /// スコア演出開始(数字の増減)
    /// </summary>
    /// <param name="time">秒数</param>
    /// <param name="useFinal">計算を加味した値を表示する場合はtrue</param>
    /// <returns>演出が発生するならtrue</returns>
    public bool StartScoreAnimation(float time, bool useFinal = false)
    {
        // With useFinal the count runs from score to finalScore; without it, from 0 to score. For
        // example, score 1200 and finalScore 1500 with useFinal true counts from 1200 to 1500.
        int nowScore = useFinal ? m_scoreItem.finalScore : m_scoreItem.score;
        int prevScore = useFinal ? m_scoreItem.score : 0;
        
        // Greyed-out rows are left untouched and report no animation, so the grey colours from
        // CheckGreyout stay.
        if(m_scoreItem.display == ScoreItem.DisplayType.GREY_OUT)
        {
            return false;
        }

        // A final pass that would not raise the number jumps straight to the end state. For
        // example, score 900 with finalScore 900 counts nothing.
        if(useFinal == true && m_scoreItem.score >= m_scoreItem.finalScore)
        {
            SkipScoreAnimation(useFinal);
            return false;
        }

        // When the target is zero or negative there is nothing to count, but the end state is
        // still applied, so the max marker and colour follow the same rule.
        if(nowScore <= 0)
        {
            SkipScoreAnimation(useFinal);
            return false;
        }
        
        // The bonus colour and effect mark the final pass; SkipScoreAnimation later hides the
        // effect and sets the colour again.
        if(useFinal == true)
        {
            m_score.color = m_bonusColor;
            m_bonusEffect.SetActive(true);
        }

        // SLOW items play the gauge sound while the number moves; every other sound type passes
        // NONE.
        GameSoundManager._SOUND_SE sound = GameSoundManager._SOUND_SE._SOUND_SE_NONE;
        if(m_scoreItem.soundType == ScoreItem.SoundType.SLOW)
        {
            sound = GameSoundManager._SOUND_SE._SOUND_SE_EXP_GAUGE_UP;
        }

        // The completion callback calls SkipScoreAnimation, so the formatted final text, the
        // shadow and the max state are written by the same code whether the count ends on its own
        // or the caller skips it.
        m_score.InterpolateNumbers
        (
            prevScore, 
            nowScore, 
            time, 
            () =>
            {
                SkipScoreAnimation(useFinal);
            }, 
            0, 
            m_scoreItem.scoreFormat,
            sound
        );
        
        return true;
    }

    /// <summary>
    /// スコア演出スキップ(数値を全て表示)
    /// </summary>
    /// <param name="useFinal">計算を加味した値を表示する場合はtrue</param>
    public void SkipScoreAnimation(bool useFinal = false)
    {
        int useScore = useFinal ? m_scoreItem.finalScore : m_scoreItem.score;
        
        // Any running count is cancelled before the final text is written, so the two don't
        // compete for the label.
        m_score.InterpolateNumbersCancel();
        m_score.text = string.Format(m_scoreItem.scoreFormat, useScore);

        // The shadow label is optional. It receives only the final text and is not updated during
        // the count.
        if(m_scoreShadow != null)
        {
            m_scoreShadow.text = m_score.text;
        }
        
        // A maxScore of 0 or less means there is no cap. Otherwise, reaching it shows the max
        // marker and max colour: with maxScore 100, a value of 100 lights it and 99 does not.
        // Nothing here turns the marker off again.
        if(m_scoreItem.maxScore > 0 && useScore >= m_scoreItem.maxScore)
        {
            m_maxScore.SetActive(true);
            m_score.color = m_maxColor;
        }
        else
        {
            m_score.color = Color.white;
        }
        
        // The bonus effect switched on by the final pass of StartScoreAnimation ends here.
        m_bonusEffect.SetActive(false);
    }

    /// <summary>
    /// タップボーナス表示演出があるかどうか
    /// </summary>
    /// <returns>演出が発生するならtrue</returns>
    public bool HasBonusEffect()
    {
        // Uses the same test as PlayBonusEffect, so a caller can check ahead without starting
        // anything.
        if(m_scoreItem.bonusEffect > 0f)
        {
            return true;
        }
        return false;
    }
    
    /// <summary>
    /// タップボーナス演出の開始
    /// </summary>
    /// <param name="useFinal">計算を加味した値を表示する場合はtrue</param>
    /// <returns>演出が発生するならtrue</returns>
    public bool PlayBonusEffect(bool useFinal = false)
    {
        if(m_scoreItem.bonusEffect > 0f)
        {
            // The coroutine runs on this component, so Unity stops it if the object is deactivated
            // or destroyed before the clip ends.
            StartCoroutine(PlayBonusAnimation(useFinal));
            return true;
        }
        return false;
    }

    /// <summary>
    /// タップボーナス演出の終了待ち
    /// </summary>
    /// <param name="useFinal">計算を加味した値を表示する場合はtrue</param>
    private System.Collections.IEnumerator PlayBonusAnimation(bool useFinal = false)
    {
        int useScore = useFinal ? m_scoreItem.finalScore : m_scoreItem.score;

        m_score.color = m_bonusColor;
        
        if(m_bonusBalloonLabel != null)
        {
            // Shown with one decimal place, so bonusEffect 1.5 becomes "x1.5".
            m_bonusBalloonLabel.text = string.Format("x{0:n1}", m_scoreItem.bonusEffect);
        }
        
        animation.Play("ScoreTurnBonus");
        
        // The first wait comes before isPlaying is checked; the loop then polls at the end of each
        // frame until the clip stops.
        yield return new WaitForEndOfFrame();

        while(animation.isPlaying == true)
        {
            yield return new WaitForEndOfFrame();
        }
        
        // Sets the colour by the same max rule as SkipScoreAnimation, but does not activate the
        // max marker.
        if(m_scoreItem.maxScore > 0 && useScore >= m_scoreItem.maxScore)
        {
            m_score.color = m_maxColor;
        }
        else
        {
            m_score.color = Color.white;
        }
    }

    /// <summary>
    /// ボーナス演出用サウンド
    /// </summary>
    /// <param name="id">ID</param>
    public void PlayBonusSoundEffect(int id)
    {
        // id picks one of two sound effects; any other value plays nothing.
        switch(id)
        {
            case 0:
                GameSoundManager.Instance.playSE(GameSoundManager._SOUND_SE._SOUND_SE_CRYSTAL_GET, false, false, 3);
                break;
            case 1:
                GameSoundManager.Instance.playSE(GameSoundManager._SOUND_SE._SOUND_SE_MANA_DROP, false, false, 3);
                break;
        }
    }
    
    /// <summary>
    /// グレーアウト検査
    /// </summary>
    /// <returns>続行ならtrue</returns>
    private bool CheckGreyout()
    {
        // A row counts as empty when it is greyed out or its subValue is 0 or less. In that case
        // both sub windows and their inner wraps are hidden and m_noScoreMessage is shown in grey.
        if(m_scoreItem.display == ScoreItem.DisplayType.GREY_OUT || m_scoreItem.subValue <= 0)
        {
            m_noScoreMessage.gameObject.SetActive(true);
            m_noScoreMessage.color = Color.grey;
            
            m_coreWrap.SetActive(false);
            m_statusWrap.SetActive(false);
            m_subWrapCoreAndStatus.SetActive(false);
            m_subWrapGeneral.SetActive(false);
            
            // Only the GREY_OUT display also greys the title and score. CORE and STATUS_EFFECT use
            // different message keys in the two branches, while DAMAGE and OTHER use the same key
            // in both.
            if(m_scoreItem.display == ScoreItem.DisplayType.GREY_OUT)
            {
                m_title.color = Color.grey;
                m_score.color = Color.grey;

                switch(m_scoreItem.window)
                {
                    case ScoreItem.WindowType.DAMAGE:
                        m_noScoreMessage.text = UIManager.LocalizeKey("SCORE_NO_DAMAGE", null);
                        break;
                    case ScoreItem.WindowType.CORE:
                        m_noScoreMessage.text = UIManager.LocalizeKey("SCORE_CORE_NONE", null);
                        break;
                    case ScoreItem.WindowType.STATUS_EFFECT:
                        m_noScoreMessage.text = UIManager.LocalizeKey("SCORE_STATUS_NONE", null);
                        break;
                    case ScoreItem.WindowType.OTHER:
                        m_noScoreMessage.text = UIManager.LocalizeKey("SCORE_NO_OTHER", null);
                        break;
                }
            }
            else
            {
                switch(m_scoreItem.window)
                {
                    case ScoreItem.WindowType.DAMAGE:
                        m_noScoreMessage.text = UIManager.LocalizeKey("SCORE_NO_DAMAGE", null);
                        break;
                    case ScoreItem.WindowType.CORE:
                        m_noScoreMessage.text = UIManager.LocalizeKey("SCORE_NO_CORE", null);
                        break;
                    case ScoreItem.WindowType.STATUS_EFFECT:
                        m_noScoreMessage.text = UIManager.LocalizeKey("SCORE_NO_STATUS", null);
                        break;
                    case ScoreItem.WindowType.OTHER:
                        m_noScoreMessage.text = UIManager.LocalizeKey("SCORE_NO_OTHER", null);
                        break;
                }
            }
            // false tells the caller not to fill the sub window.
            return false;
        }
        
        m_noScoreMessage.gameObject.SetActive(false);

        return true;
    }

    /// <summary>
    /// 属性 or 状態
    /// </summary>
    private void SetupCoreOrStatus()
    {
        if(CheckGreyout() == false)
        {
            return;
        }
        
        m_coreStatusValue.text = string.Format(m_scoreItem.subValueFormat, m_scoreItem.subValue);
            
        // Icons are placed by list position, so entry i goes under m_iconLocators[i].
        if(m_scoreItem.mainMonsterList != null && m_scoreItem.mainMonsterList.Count > 0)
        {
            for(int i = 0; i < m_scoreItem.mainMonsterList.Count; i++)
            {
                MonsterIconLight iconLight = (MonsterIconLight)UIManager.LoadCommonWidget("WidgetMonsterIconLight", null, m_iconLocators[i]);
                iconLight.SetMonster(m_scoreItem.mainMonsterList[i]);
            }
        }
        else
        {
            // With no monsters, the message appears over the sub window, which stays visible with
            // its value text already set.
            m_noScoreMessage.color = Color.grey;
            m_noScoreMessage.gameObject.SetActive(true);
            m_noScoreMessage.text = UIManager.LocalizeKey("SCORE_NONE_MEEASURE", null);
        }
        
        // Only icons whose indexes appear in subImageList are set to white; the rest keep their
        // prefab colour.
        if(m_scoreItem.window == ScoreItem.WindowType.CORE)
        {
            m_coreWrap.SetActive(true);
            m_statusWrap.SetActive(false);
            
            if(m_scoreItem.subImageList != null && m_scoreItem.subImageList.Length > 0)
            {
                foreach(int index in m_scoreItem.subImageList)
                {
                    if(index >= 0 && index < m_coreIcons.Length)
                    {
                        m_coreIcons[index].color = Color.white;
                    }
                }
            }
        }
        else if(m_scoreItem.window == ScoreItem.WindowType.STATUS_EFFECT)
        {
            m_coreWrap.SetActive(false);
            m_statusWrap.SetActive(true);

            if(m_scoreItem.subImageList != null && m_scoreItem.subImageList.Length > 0)
            {
                // For status effects one index lights both the status icon and its effect icon,
                // each checked against its own array length.
                foreach(int index in m_scoreItem.subImageList)
                {
                    if(index >= 0 && index < m_statusIcons.Length)
                    {
                        m_statusIcons[index].color = Color.white;
                    }
                    
                    if(index >= 0 && index < m_statusEffectIcons.Length)
                    {
                        m_statusEffectIcons[index].color = Color.white;
                    }
                }
            }
        }
    }
    
    /// <summary>
    /// 使用したスキル と ダメージ計算
    /// </summary>
    private void SetupGeneralSubWindow()
    {
        if(CheckGreyout() == false)
        {
            return;
        }
        
        m_noScoreMessage.gameObject.SetActive(false);
        
        // The general layout shows only the first monster, and a null first entry skips the icon.
        if(m_scoreItem.mainMonsterList != null && 
           m_scoreItem.mainMonsterList.Count > 0 && 
           m_scoreItem.mainMonsterList[0] != null)
        {
            MonsterIconLight iconLight = (MonsterIconLight)UIManager.LoadCommonWidget("WidgetMonsterIconLight", null, m_mainIconLocator);
            iconLight.SetMonster(m_scoreItem.mainMonsterList[0]);
        }

        // Here subImageList[0] holds an action skill id, not an icon index as in the core/status
        // layout. An id of 0 or less, or one with no master data, hides the skill icon's parent
        // object.
        if(m_scoreItem.subImageList != null && 
           m_scoreItem.subImageList.Length > 0 && 
           m_scoreItem.subImageList[0] > 0)
        {
            int actionSkillId = m_scoreItem.subImageList[0];
            actionSkillMasterData actionSkillMaster = masterDataManager.Instance.getActionSkillMasterData(actionSkillId);
            if(actionSkillMaster != null)
            {
                MonsterManager.SetSkillIconTexture(actionSkillId, m_skillIcon, m_skillIconLabel);
                m_skillNameLabel.text = actionSkillMaster.SkillName;
            }
            else
            {
                m_skillIcon.transform.parent.gameObject.SetActive(false);
            }
        }
        else
        {
            m_skillIcon.transform.parent.gameObject.SetActive(false);
        }
        
        m_value.text = string.Format(m_scoreItem.subValueFormat, m_scoreItem.subValue);
        // The description passes through UIUtil.ReplaceLine before display; the value above uses
        // the item's own format string.
        m_windowDescription.text = UIUtil.ReplaceLine(m_scoreItem.subDescription);
    }
}
