/*
 * Shows the grade challenge panel for one frame: its icon, its category, one condition widget per
 * locator, and how many clears are still needed. Initialize reads the frame id and loads the saved
 * list of condition ids whose clear effect has already played. It then builds the UI and, when
 * this frame is the one after the user's current frame, plays effects for conditions that are
 * newly cleared. PlayWidgetClearAnimation adds each new id to that shared list, and
 * SaveGradeAnimationHistory writes the list to prefs together with the frame id, so later opens
 * skip those effects.
 */
using System.Collections.Generic;
using System;
using static FrameTable;
using static FrameConditionTable;
using UnityEngine;

/*
WidgetGradeChallenge
	├ UITextures
	│　　┗ Texture 								段位
	├ UILabels					
	│　　┗ CategoryLabel		    カテゴリ名	
	│	 └ TitleLabel の派生あり
    ├ UITextures
    │　　┗ category             カテゴリ
	├ Locators
	│　　┣ FirstConditionLocator 1つ目の条件
	│　　┗ SecondConditionLocator2つ目の条件
    └ NoConditionLabel          表示する条件がありません。
        
*/
public class WidgetGradeChallenge : UICommonWidget
{
    [SerializeField] private UILabel m_titleLabel;
    [SerializeField] private UILabel m_titleShadowLabel;
    [SerializeField] private UITexture m_gradeTexture;
    [SerializeField] private UITexture m_categoryTexture;
    [SerializeField] private UILabel m_categoryLabel;
    [SerializeField] private Transform[] m_conditionLocators;
    [SerializeField] private GameObject m_noConditionLabel;
    [SerializeField] private GameObject m_borderObj;
    [SerializeField] private UILabel m_borderDiscription;
    [SerializeField] private UILabel m_borderNum;

    /// <summary>
    /// Set to 1 when the passed data has no "FrameId" entry.
    /// </summary>
    private int m_frameId = 1;
    private FrameData m_frameData;


    private List<ListPartGradeChallenge> m_challengeWidgets = new List<ListPartGradeChallenge>();
    /// <summary>
    /// Ids of conditions whose clear effect has already played. It is loaded only while null, then
    /// extended and saved by PlayWidgetClearAnimation.
    /// </summary>
    private List<int> m_playedCompletedAnimations;

    private bool m_useMinimumAnimation = false;

    private WindowIndicator m_windowIndicator;


    public override void Initialize(Dictionary<string, object> data, Action<Dictionary<string, object>> cb)
    {
        base.Initialize(data, cb);

        m_frameId = UIUtil.GetData<int>(data, "FrameId", 1);
        m_useMinimumAnimation = UIUtil.GetData<bool>(data, "useMinimumAnimation", false);

        m_frameData = MasterDataAssets.GetFrameById(m_frameId);

        // For an unknown frame id the method stops here: no history is loaded, no UI is built, and
        // the header and footer are not refreshed.
        if(m_frameData == null)
        {
            return;
        }

        //  播放过的阶级条件
        if (m_playedCompletedAnimations == null)
        {
            m_playedCompletedAnimations = LoadGradeAnimationHistory();
        }

        SetupUI();


        var w = UIManager.GetWindowLike("WindowIndicator");

        //  有頭部的UI类
        if (w != null && w.GetType() == typeof(WindowIndicator))
        {
            m_windowIndicator = (WindowIndicator)w;
        }

        // Must run after SetupUI, because clear effects index into m_challengeWidgets, which
        // SetupUI fills.
        CheckForNewClears();

        //  更新
        if(m_windowIndicator != null)
        {
            m_windowIndicator.header.UpdateFrame();
            m_windowIndicator.footer.UpdateFrame();
        }
    }

    /// <summary>
    /// Keeps the saved ids only when they were stored for a frame at or beyond the user's next
    /// frame. For example, with user FrameId 3, a record for frame 4 is kept and a record for frame
    /// 3 gives an empty list. Any exception is logged, and the ids read up to that point are
    /// returned.
    /// </summary>
    public static List<int> LoadGradeAnimationHistory()
    {
        List<int> r = new List<int>();

        try
        {
            JSONObject jsonResult = TeldevoPrefs.GetJson(TeldevoPrefs.JsonId.GRADE_ANIMATION_HISTORY);

            if (jsonResult != null && !jsonResult.IsNull)
            {
                int frameId = jsonResult.GetInt("frameId", 0);

                //  不符合当前段位阶级的记录删除
                if ((masterDataManager.Instance.userDataInfo.FrameId + 1) > frameId)
                {
                    return r;
                }

                int[] frameHistory = jsonResult.GetIntArray("history");

                //  加载阶级条件记录
                foreach (int id in frameHistory)
                {
                    r.Add(id);
                }
            }
        }
        catch
        {
            Debug.LogError("Error Loading saved grade animations!");
        }

        return r;
    }

    /// <summary>
    /// 保存段位的记录。
    /// </summary>
    public void SaveGradeAnimationHistory()
    {
        try
        {
            // The JSON is built by concatenation. For example, frame 4 with ids 10 and 12 gives {
            // "frameId" : 4, "history" : [10,12] }. A null or empty list gives an empty array.
            string json = "{ \"frameId\" : " + m_frameId + ", \"history\" : [";

            //  添加获得的记录
            if (m_playedCompletedAnimations != null)
            {
                for (int i = 0; i < m_playedCompletedAnimations.Count; i++)
                {
                    if (i > 0)
                    {
                        json += ",";
                    }

                    json += m_playedCompletedAnimations[i].ToString();
                }
            }

            json += "] }";

            //  转换
            JSONObject jsonData = new JSONObject(json);
            //  保存
            TeldevoPrefs.SaveJson(TeldevoPrefs.JsonId.GRADE_ANIMATION_HISTORY, jsonData);
        }
        catch
        {
            Debug.LogError("Error saving saved grade animations!");
        }

        //  清空
        if (m_windowIndicator != null)
        {
            // Runs after the catch, so the header reset also happens when saving failed.
            m_windowIndicator.header.ResetFrameHistory();
        }
    }

    /// <summary>
    /// Creates at most one condition widget per locator, in condition order. clearNum counts only
    /// conditions that received a widget, while conditionNum counts every condition.
    /// </summary>
    private void SetupUI()
    {
        //  图标
        AssetManager.SetGeneralIcon(UserFrame.GetFrameCategoryImage(m_frameId), m_categoryTexture);
        m_categoryLabel.text = m_frameData.FrameGradeName;

        AssetManager.SetGeneralIcon(UserFrame.GetFrameIconImage(m_frameId), m_gradeTexture);
        m_titleLabel.text = UIManager.LocalizeKey("GRADE_MISSION_TITLE", null);
        m_titleShadowLabel.text = UIManager.LocalizeKey("GRADE_MISSION_TITLE", null);

        //  段位条件
        FrameConditionData[] conditions = MasterDataAssets.GetAllFrameConditionByFrame(m_frameId);


        int index = 0;
        //  完成的条件个数
        int clearNum = 0; 

        m_challengeWidgets.Clear();

        foreach (FrameConditionData condition in conditions)
        {
            if (index < m_conditionLocators.Length)
            {

                Dictionary<string, object> passData = new Dictionary<string, object>();
                passData.Add("Condition", condition);
                passData.Add("useMinimumAnimation", m_useMinimumAnimation);
                // index advances only when a widget is created, so condition i always lands at
                // m_challengeWidgets[i], which PlayWidgetClearAnimation depends on.
                ListPartGradeChallenge w = (UIManager.LoadCommonWidget("ListPartGradeChallenge", passData, m_conditionLocators[index++], true) as ListPartGradeChallenge);
                m_challengeWidgets.Add(w);

                //  记录已完成
                if (UserFrame.IsConditionCleared(condition))
                {
                    clearNum++;
                }
            }
        }

        //  条件个数
        int conditionNum = conditions.Length;
        int maxFrameNum = m_frameData.ClearNum;

        // Clears still needed. For example, ClearNum 3 with one cleared condition shows 2; once
        // the clears reach ClearNum, the border below is hidden.
        m_borderNum.text = (maxFrameNum - clearNum).ToString();

        m_borderDiscription.text = UIUtil.Format(UIManager.LocalizeKey("GRADECHALLENGE_TEXT01", null), conditionNum, maxFrameNum);

        // The border shows only while the frame requires clears, has conditions and is not yet
        // met. For example, ClearNum 3 with 3 clears hides it.
        if (maxFrameNum > 0 && conditionNum > 0 && clearNum < maxFrameNum)
        {
            UIUtil.SetActive(m_borderObj, true);
        }
        else
        {
            UIUtil.SetActive(m_borderObj, false);
        }

        // Also true when conditions exist but no locators are assigned.
        if (m_challengeWidgets.Count <= 0)
        {
            m_noConditionLabel.SetActive(true);
        }
        else
        {
            m_noConditionLabel.SetActive(false);
        }

	}

    /// <summary>
    /// 确认达成条件。
    /// </summary>
    private void CheckForNewClears()
    {
        // Effects play only for the frame right after the user's current one. Viewing any other
        // frame leaves the history unchanged and unsaved.
        if ((masterDataManager.Instance.userDataInfo.FrameId + 1) != m_frameId)
        {
            return;
        }

        PlayWidgetClearAnimation();
    }

    /// <summary>
    /// 播放达成条件的动画。
    /// </summary>
    public void PlayWidgetClearAnimation()
    {
        // Indexes m_challengeWidgets by condition position; conditions beyond the locators have no
        // widget and play no effect.
        FrameConditionData[] conditions = MasterDataAssets.GetAllFrameConditionByFrame(m_frameId);

        // Returns without saving when there are no conditions or the history was never loaded.
        if (conditions == null || conditions.Length == 0 || m_playedCompletedAnimations == null)
        {
            return;
        }

        for (int i = 0; i < conditions.Length; i++)
        {
            bool isCleared = UserFrame.IsConditionCleared(conditions[i]);
            bool notPlayedAnimation = !m_playedCompletedAnimations.Contains(conditions[i].FrameConditionId);

            // In minimum-animation mode the id is still recorded as played, so the effect will not
            // appear on a later full open either.
            if (isCleared && notPlayedAnimation)
            {
                // 再生済みとして記録
                m_playedCompletedAnimations.Add(conditions[i].FrameConditionId);

                // エフェクト開始
                if (!m_useMinimumAnimation && i < m_challengeWidgets.Count)
                {
                    m_challengeWidgets[i].PlayClearAnimation();
                }
            }
        }

        // 段位履歴を上書き
        SaveGradeAnimationHistory();
    }
}
