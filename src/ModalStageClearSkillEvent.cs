/*
 * Shows the skill-event part of the stage clear result. Initialize takes the result items from the
 * data dictionary and the event rates and patterns from masterDataManager. It then fills the fixed
 * labels and pattern rows and starts two coroutines. InitSkillPattern lights each pattern row from
 * prize ids 11 to 13 and sums their points into eventBonusPointSum, which ResultAnimation later
 * counts up. ResultAnimation runs one count-up at a time (skill count, pattern bonus, each extra
 * bonus, then the rated total) and sets CloseOnOutsideTouch back to true at its end. Hide will not
 * close while that flag is false or while CloseWaitLock holds m_closeLock.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// ステージクリアのスキルイベント部分
/// </summary>
public class ModalStageClearSkillEvent : UIWindow 
{
    /// <summary>
    /// Prize ids with fixed roles in the result list. Ids 11, 12 and 13 select pattern rows 0, 1
    /// and 2 in InitSkillPattern, and any id outside these five is shown as an extra bonus row.
    /// </summary>
    private class SkillEventConst
    {
        public const int REWARD_SKILL_COUNT		= 1;
        public const int REWARD_SKILL_BONUS		= 2;
        public const int REWARD_SKILL_BONUS1	= 11;
        public const int REWARD_SKILL_BONUS2	= 12;
        public const int REWARD_SKILL_BONUS3	= 13;
    }

    /// <summary>
    /// Duration in seconds of each count-up, passed to iTween as its time, so every counter takes
    /// the same time whatever its target.
    /// </summary>
    private const float COUNT_ANIMATION_RATE = 0.5f; 

    #region Inspector
    [SerializeField]
    private UILabel skillCountLabel;
    [SerializeField]
    private UILabel skillCountMaxLabel;
    [SerializeField]
    private UILabel skillBonusLabel;
    [SerializeField]
    private UILabel totalPointLabel;
    [SerializeField]
    private UILabel bonusRateLabel;
    [SerializeField]
    private GameObject bonusMonsterObj;
    [SerializeField]
    private UILabel bonusMonsterRateLabel;
    [SerializeField]
    private UILabel bonusMonsterInfoLabel;

    [SerializeField]
    private UILabel m_eventItemName;
    [SerializeField]
    private UITexture eventItemTexture;

    [SerializeField]
    private GameObject closeButton;
    [SerializeField]
    private GameObject bonusHintButton;

    /// <summary>
    /// Pattern row objects, read by child name (SkillDescription1 to 3, SkilLAttributeBonus2 and 3,
    /// pattern). Rows 0 to 2 are used for prize ids 11 to 13, and there must be at least as many
    /// rows as event skill patterns.
    /// </summary>
    [SerializeField]
    private List<GameObject> skillPatternList;
    /// <summary>
    /// Indexed in step with bonusObjList and bonusPointLabelList by a counter over the extra bonus
    /// items in result-list order, so each list needs at least as many entries as there are such
    /// items.
    /// </summary>
    [SerializeField]
    private List<UILabel> bonusTitleLabelList;
    [SerializeField]
    private List<UILabel> bonusPointLabelList;
    [SerializeField]
    private List<GameObject> bonusObjList;
    #endregion

    private List<ResultItem> m_resultItemList = new List<ResultItem>();
    private List<EventSkillPatternData> m_skillPatternList;
    private EventSettingInfoData m_settingInfoData;

    /// <summary>
    /// Event bonus as a percentage, where 100 means ×1.0; Initialize overwrites it from the dungeon
    /// result data.
    /// </summary>
    private int eventBonusRate = 100;
    /// <summary>
    /// Seasonal percentage added on top of 100 in the total, so 20 gives ×1.2; zero hides the bonus
    /// monster object.
    /// </summary>
    private int eventBonusSeasonalRate;

    /// <summary>
    /// Widgets created for the event skill patterns, kept so a later InitSkillPattern reuses them
    /// instead of adding another child under each row.
    /// </summary>
    private List<WidgetSkillPattern> m_widgetSkillPatternList = new List<WidgetSkillPattern>();
    /// <summary>
    /// Sum of the Num of prize ids 11 to 13, built only in InitSkillPattern. If skillPatternList is
    /// null that method returns first, the sum stays zero, and the bonus count-up is skipped.
    /// </summary>
    private int eventBonusPointSum = 0;

	// 脱出の関係で一定時間ロック
    private const float LOCKCHECKTIME = 0.4f;
    /// <summary>
    /// True for LOCKCHECKTIME seconds after Initialize starts CloseWaitLock; Hide checks it.
    /// </summary>
    private bool m_closeLock = false;

    public override void Initialize(Dictionary<string, object> data, System.Action<Dictionary<string, object>> cb)
    {
        base.Initialize(data, cb);
        // Rates and pattern data come from the shared master data, not from the data dictionary;
        // only the result items are passed in.
        var resultData = masterDataManager.Instance.worldQuestData.dungeonResultData;
        eventBonusRate = resultData.eventBonusRate;
        eventBonusSeasonalRate = resultData.eventBonusSeasonalRate;
        m_skillPatternList = masterDataManager.Instance.battleData.battleEventInfo.EventSkillPatternList;
        m_settingInfoData = masterDataManager.Instance.battleData.battleEventInfo.EventSettingData;
        eventBonusPointSum = 0;
        // Without this key m_resultItemList keeps its previous value, an empty list on first use,
        // so the loops below do nothing and every counter stays at zero.
        if (data.ContainsKey("resultItemList")) {
            m_resultItemList = (List<ResultItem>)data["resultItemList"];
            if (m_resultItemList.Count > 0) {
                string localz = UIManager.LocalizeKey("TREASURE_EVENT_ITEM", "イベントアイテム");
                localz = localz + "\n" + DataAgent.Instance.GetTreasureEventItemName();
                if (m_eventItemName != null) {
                    m_eventItemName.text = localz;
                }
                // The event item picture is taken from the first result item only.
                TreasureEventInfo.SetEventItemTexture(m_resultItemList[0].AssetId, eventItemTexture);
            } else {
                Debug.LogError("resultItemList's length is 0.");
            }
        } else {
            Debug.LogError("resultItemList is null.");
        }

        // 獲得スキル量の最大値
        string skillMaxString = UIManager.LocalizeKey("RESULT_SKILL_EVENT_MAXPOINT", "最大{0}個");
        // The max label is set only when a skill count item (prize id 1) exists; otherwise it
        // keeps its scene text.
        if(_getResultItem(SkillEventConst.REWARD_SKILL_COUNT) != null)
        {
            ResultItem item = _getResultItem(SkillEventConst.REWARD_SKILL_COUNT);
            skillCountMaxLabel.text = string.Format(skillMaxString, item.Max);
        }

        // Hide every bonus row first, so only rows filled by the loop below are visible.
        for(int i = 0; i < bonusObjList.Count; ++i)
        {
            bonusObjList[i].SetActive(false);
        }
        
        // イベント属性ボーナス
        int bonusCount = 0;
        for (int i = 0; i < m_resultItemList.Count; ++i)
        {
            // Same filter and order as the bonus loop in ResultAnimation, so title label n and
            // point label n describe the same item.
            if (m_resultItemList[i].PrizeId != SkillEventConst.REWARD_SKILL_BONUS &&
                m_resultItemList[i].PrizeId != SkillEventConst.REWARD_SKILL_COUNT &&
                m_resultItemList[i].PrizeId != SkillEventConst.REWARD_SKILL_BONUS1 &&
                m_resultItemList[i].PrizeId != SkillEventConst.REWARD_SKILL_BONUS2 &&
                m_resultItemList[i].PrizeId != SkillEventConst.REWARD_SKILL_BONUS3)
            {
                // The key is built from the prize id in two digits, so prize id 5 reads
                // SKILL_BONUS_TITLE_05.
                bonusTitleLabelList[bonusCount].text = UIManager.LocalizeKey(string.Format("SKILL_BONUS_TITLE_{0:D2}", m_resultItemList[i].PrizeId), null);
                bonusObjList[bonusCount].SetActive(true);
                bonusCount++;
            }
        }

        StartCoroutine(CloseWaitLock());

        skillCountLabel.text = "0";
        skillBonusLabel.text = "0";
        totalPointLabel.text = "0";
        // Shows the rate as a multiplier with one decimal: 150 gives 1.5 and 100 gives 1.0.
        bonusRateLabel.text = string.Format("{0:0.0}", eventBonusRate / 100f);


        if (eventBonusSeasonalRate != 0)
        {
            UIUtil.SetActive(bonusMonsterObj, true);
            UIUtil.SetText(bonusMonsterRateLabel, eventBonusSeasonalRate.ToString());
        }
        else
        {
            UIUtil.SetActive(bonusMonsterObj, false);
        }

        // Keeps Hide from closing the window until ResultAnimation has finished, since that
        // coroutine sets it back to true.
        CloseOnOutsideTouch = false;
        // Runs before ResultAnimation starts because it fills eventBonusPointSum, which the
        // animation can read before its first yield.
        InitSkillPattern();

        StartCoroutine(ResultAnimation());
    }

    /// <summary>
    /// ボーナスボーナスの更新
    /// </summary>
    private void InitSkillPattern() {
        // Without the row objects nothing is reset or lit, and eventBonusPointSum stays zero.
        if (skillPatternList == null) {
            return;
        }

        string skillFormat = UIManager.LocalizeKey("EVENT_SKILL_POINT_FORMAT", "{0}Pt");

        // マナ回廊獲得スキルボーナスの初期化
        int point = 0;
        // Resets every row to a plain 0Pt in the first description and hides the other two
        // descriptions and both bonus labels.
        for (int i = 0; i < skillPatternList.Count; ++i) {

            // 獲得Ptのflagオブジェくトをリセット
            string point_str = UIUtil.Format(skillFormat, point);
            skillPatternList[i].transform.FindChild("SkillDescription1").GetComponent<UILabel>().text = point_str;
            skillPatternList[i].transform.FindChild("SkillDescription2").GetComponent<UILabel>().text = point_str;
            skillPatternList[i].transform.FindChild("SkillDescription3").GetComponent<UILabel>().text = point_str;

            skillPatternList[i].transform.FindChild("SkillDescription1").gameObject.SetActive(true);
            skillPatternList[i].transform.FindChild("SkillDescription2").gameObject.SetActive(false);
            skillPatternList[i].transform.FindChild("SkillDescription3").gameObject.SetActive(false);

            skillPatternList[i].transform.FindChild("SkilLAttributeBonus2").gameObject.SetActive(false);
            skillPatternList[i].transform.FindChild("SkilLAttributeBonus3").gameObject.SetActive(false);
        }

        for (int i = 0; i < m_resultItemList.Count; ++i) {

            string point_str = string.Format(skillFormat, m_resultItemList[i].Num);
            
            // Prize ids 11, 12 and 13 map to rows 0, 1 and 2; other items leave the index at -1
            // and are skipped.
            int patternIndex = -1;
            if (m_resultItemList[i].PrizeId == SkillEventConst.REWARD_SKILL_BONUS1) {
                patternIndex = 0;
            }
            else if (m_resultItemList[i].PrizeId == SkillEventConst.REWARD_SKILL_BONUS2) {
                patternIndex = 1;
            }
            else if (m_resultItemList[i].PrizeId == SkillEventConst.REWARD_SKILL_BONUS3) {
                patternIndex = 2;
            }

            if (patternIndex >= 0) {
                // 獲得Ptを表示
                UILabel dsc1 = skillPatternList[patternIndex].transform.FindChild("SkillDescription1").GetComponent<UILabel>();
                UILabel dsc2 = skillPatternList[patternIndex].transform.FindChild("SkillDescription2").GetComponent<UILabel>();
                UILabel dsc3 = skillPatternList[patternIndex].transform.FindChild("SkillDescription3").GetComponent<UILabel>();

                // 属性名と属性ボーナスPt
                UILabel bonus2 = skillPatternList[patternIndex].transform.FindChild("SkilLAttributeBonus2").GetComponent<UILabel>();
                UILabel bonus3 = skillPatternList[patternIndex].transform.FindChild("SkilLAttributeBonus3").GetComponent<UILabel>();
                // 点灯させる
                eventBonusPointSum += m_resultItemList[i].Num;
                // A positive BonusType shows the second description with a bonus name. Setting
                // Type 1 uses an ATTRIBUTE_BONUS key and Type 2 a SKILL_TYPE_BONUS key, both with
                // BonusType in two digits. With no setting data, or another Type, the first
                // description stays visible and only the hidden second one gets the points.
                if (m_resultItemList[i].BonusType > 0) {
                    if (m_settingInfoData != null) {
                        dsc1.gameObject.SetActive(false);
                        if (m_settingInfoData.Type == 1) {
                            dsc2.gameObject.SetActive(true);
                            bonus2.gameObject.SetActive(true);
                            bonus2.text = UIManager.LocalizeKey(string.Format("ATTRIBUTE_BONUS_{0:D2}", m_resultItemList[i].BonusType), null);
                        } else if (m_settingInfoData.Type == 2) {
                            dsc2.gameObject.SetActive(true);
                            bonus2.gameObject.SetActive(true);
                            bonus2.text = UIManager.LocalizeKey(string.Format("SKILL_TYPE_BONUS_{0:D2}", m_resultItemList[i].BonusType), null);
                        }
                    }
                    dsc2.text = point_str;
                } else {
                    // Without a bonus type, only a positive Num switches to the third description
                    // with the activation bonus label; a zero Num leaves the row at 0Pt.
                    if (m_resultItemList[i].Num > 0) {
                        dsc1.gameObject.SetActive(false);
                        dsc3.gameObject.SetActive(true);
                        bonus3.gameObject.SetActive(true);
                        bonus3.text = UIManager.LocalizeKey("SKILL_BONUS_TEXT", "発動ボーナス");
                        dsc3.text = point_str;
                    }
                }
            }
        }

        // マナ回廊獲得スキル
        if (m_skillPatternList != null) {

            // Row i hosts event skill pattern i.
            for (int i = 0; i < m_skillPatternList.Count; ++i) {

                WidgetSkillPattern widgetSkillPattern = null;

                GameObject parentObj = skillPatternList[i].transform.FindChild("pattern").gameObject;

                // Reuse the widget made on an earlier call; otherwise load one, attach it under
                // the row's pattern child and keep it.
                if (m_widgetSkillPatternList.Count > i) {
                    widgetSkillPattern = m_widgetSkillPatternList[i];
                } else {
                    widgetSkillPattern = (WidgetSkillPattern)UIManager.LoadCommonWidget("WidgetSkillPattern", null, null);
                    NGUITools.AddChildWithoutInstantiate(parentObj, widgetSkillPattern.gameObject);

                    // リストに加える
                    m_widgetSkillPatternList.Add(widgetSkillPattern);
                }

                widgetSkillPattern.SetSkillPattern(m_skillPatternList[i], false);
            }
        }
    }

    /// <summary>
    /// 指定されたプライズIDのアイテムを抜き出す。
    /// </summary>
    /// <param name="prizeId">Prize identifier.</param>
    private ResultItem _getResultItem(int prizeId)
    {
        // Linear scan returning the first item with the prize id, or null when none matches.
        for (int i = 0; i < m_resultItemList.Count; i++)
        {
            if (m_resultItemList[i].PrizeId == prizeId) 
            {
                return m_resultItemList[i];
            }
        }
        return null;
    }

    private IEnumerator ResultAnimation()
    {
        // Sum of the counted values; only values greater than zero are animated and added.
        int skillPtSum = 0;
        bool isAnimationEnd = false;

        if (_getResultItem(SkillEventConst.REWARD_SKILL_COUNT) != null) {

            ResultItem item = _getResultItem(SkillEventConst.REWARD_SKILL_COUNT);
            int point = item.Num;

            if (point > 0) {
                GameSoundManager.Instance.playSE(GameSoundManager._SOUND_SE._SOUND_SE_RESULT_MANA_COUNT, false, true);
                
                // Each count-up reports its end through the callback. The loop below polls the
                // flag once per frame, so the next counter starts only after this one finishes.
                CountUpAnimation(skillCountLabel, 0, point,
                (() =>
                {
                    isAnimationEnd = true;
                }));

                while (!isAnimationEnd) {
                    yield return new WaitForEndOfFrame();
                }

                skillPtSum += point;
            }
            
        }

        if (eventBonusPointSum > 0) {

            GameSoundManager.Instance.playSE(GameSoundManager._SOUND_SE._SOUND_SE_RESULT_MANA_COUNT, false, true);
            // The flag is reset before each count-up, since the previous one left it true.
            isAnimationEnd = false;
            CountUpAnimation(skillBonusLabel, 0, eventBonusPointSum,
            (() => {
                isAnimationEnd = true;
            }));

            while (!isAnimationEnd) {
                yield return new WaitForEndOfFrame();
            }

            skillPtSum += eventBonusPointSum;
        }

        int bonusIndex = 0;
        // Walks the extra bonus items in the same order Initialize filled the titles, so
        // bonusIndex picks the matching point label.
        for (int i = 0; i < m_resultItemList.Count; ++i) {
            if (m_resultItemList[i].PrizeId != SkillEventConst.REWARD_SKILL_BONUS &&
                m_resultItemList[i].PrizeId != SkillEventConst.REWARD_SKILL_COUNT &&
                m_resultItemList[i].PrizeId != SkillEventConst.REWARD_SKILL_BONUS1 &&
                m_resultItemList[i].PrizeId != SkillEventConst.REWARD_SKILL_BONUS2 &&
                m_resultItemList[i].PrizeId != SkillEventConst.REWARD_SKILL_BONUS3)
            {
                int point = m_resultItemList[i].Num;
                if (point > 0) {
                    GameSoundManager.Instance.playSE(GameSoundManager._SOUND_SE._SOUND_SE_RESULT_MANA_COUNT, false, true);
                    isAnimationEnd = false;

                    CountUpAnimation(bonusPointLabelList[bonusIndex], 0, point,
                    (() => { isAnimationEnd = true; }));

                    while (!isAnimationEnd) {
                        yield return new WaitForEndOfFrame();
                    }

                    skillPtSum += point;
                }
                else {
                    // A zero or negative Num is written straight to the label without sound or
                    // animation and is not added to the sum.
                    bonusPointLabelList[bonusIndex].text = point.ToString();
                }

                bonusIndex++;
            }
        }

        // Total is the ceiling of sum × rate/100 × (seasonal + 100)/100, computed in float. For
        // example, sum 37, rate 150 and seasonal 20 give 37 × 1.5 × 1.2 = 66.6, shown as 67.
        int totalPt = (int)System.Math.Ceiling((double)(skillPtSum * (eventBonusRate / 100f) * ((eventBonusSeasonalRate + 100) / 100f)));

        if (totalPt > 0) {
            GameSoundManager.Instance.playSE(GameSoundManager._SOUND_SE._SOUND_SE_RESULT_MANA_COUNT, false, true);
            isAnimationEnd = false;
            CountUpAnimation(totalPointLabel, 0, totalPt,
            (() => {
                isAnimationEnd = true;
            }));

            while (!isAnimationEnd) {
                yield return new WaitForEndOfFrame();
            }
        }

        // Only from here on can Hide close the window.
        CloseOnOutsideTouch = true;
    }

    private void CountUpAnimation(UILabel label, int from, int to, System.Action cb = null)
    {
        // Tweens a float from from to to over COUNT_ANIMATION_RATE seconds on this object, under
        // the name StageClear.
        iTween.ValueTo(
            gameObject,
            iTween.Hash(
                "name", "StageClear",
                "from", from,
                "to", to,
                "time", COUNT_ANIMATION_RATE,
                "onupdate", (System.Action<float>)((value) =>
                {
                    // Intermediate values are rounded up and written with group separators, so
                    // 1234.2 shows as 1,235.
                    label.text = string.Format("{0:n0}", System.Math.Ceiling((double)value));
                }),
                "onupdatetarget", gameObject,
                "oncomplete", (System.Action<float>)((value) =>
                {
                    // The last write uses the exact target, whatever the final tween value was,
                    // and then calls cb.
                    label.text = string.Format("{0:n0}", to);

                    if (cb != null) { cb(); }
                }),
                "oncompletetarget", gameObject)
        );
    }

	private IEnumerator CloseWaitLock()
	{
        // Disables the close button and sets the lock for LOCKCHECKTIME seconds, then restores
        // both.
        UIUtil.SetDisableButtonWithLabel(closeButton, true);
		m_closeLock = true;
		yield return new WaitForSeconds(LOCKCHECKTIME);
		m_closeLock = false;
		UIUtil.SetDisableButtonWithLabel(closeButton, false);
	}

    public override void Hide()
    {
		// 脱出防止
		if (m_closeLock || !CloseOnOutsideTouch) {
			// Reached while the short lock holds or before ResultAnimation finishes, so the window
			// stays open.
			Debug.Log("Locking time");
			return;
		}
        base.Hide();
    }

    /// <summary>
    /// Loaded on the first hint tap and reused after that.
    /// </summary>
    private Texture BannerTexture;
    public void OnTapHintButton()
    {
        if(BannerTexture == null) {
            BannerTexture = AssetManager.GetEventBannerTexture("bnr_seasonal_list_event");
        }
        // Passes the banner and two flags to the seasonal list popup.
        Dictionary<string, object> dicData = new Dictionary<string, object>();
        dicData.Add("Banner", BannerTexture);
        dicData.Add("IsDisplayHelpButton", false);
        dicData.Add("IsNotArenaBonusMonster", true);
        UIManager.ShowModal("PopupSeasonalList", dicData);   
    }
}
