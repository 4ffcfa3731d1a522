/*
 * Configures one collaboration stage row for the shared additional-world list base. AddInit adds a
 * difficulty marker, a reward button, the music title, the best score and the difficulty level
 * notes. When the layer has a save, tapping any stage other than the current one first shows a
 * warning naming the current stage, then continues with the base tap.
 */
using System.Collections.Generic;
using UnityEngine;

public class ListPartUndergroundCollabo : ListPartAdditionalWorldBase<
    CollaboGateInfo, CollaboLayerInfo, CollaboStageInfo>
{
    [SerializeField]
    [Header("For Collabo")]
    List<GameObject> DifficultyList;
    [SerializeField]
    GameObject RewardButton;
    [SerializeField]
    GameObject HasRewardObj;
    [SerializeField]
    GameObject RewardButtonEffect;

    [SerializeField]
    [Header("For Sp")]
    UILabel MusicTitleLabel;
    [SerializeField]
    List<UITexture> DifficultyLevelList;
    [SerializeField]
    UILabel BestScoreLabel;
    [SerializeField]
    GameObject NoChallengeObj;
    [SerializeField]
    UITexture BgTexture;
    [SerializeField]
    UITexture DropButtonTexture;
    [SerializeField]
    UITexture RewardButtonTexture;

    #region implement

    int StageNumber { get { return (StageInfo == null ? 1 : (StageInfo.BranchNumber > 0 ? StageInfo.BranchNumber : StageInfo.StageNumber)); } }

    protected override AdditionalWorldUtil.EventType EventType { get { return AdditionalWorldUtil.EventType.Collabo; } }

    /// <summary>
    /// Stage names use the plain stage number, not the branch number that the texture index uses.
    /// </summary>
    protected override string StageName { get { return (StageInfo == null ? string.Empty : LocalizeStageName(StageInfo.StageNumber)); } }
    
    protected override string BeforeStageName { get { return (BeforeStageInfo == null ? string.Empty : LocalizeStageName(BeforeStageInfo.StageNumber)); } }

    string NowStageName { get { return (NowStageInfo == null ? string.Empty : LocalizeStageName(NowStageInfo.StageNumber)); } }

    string LocalizeStageName(int stageNumber)
    {
        return string.Format(UIManager.LocalizeKey("UNDERGROUND_COLLABO_STAGE_NUMBER"), stageNumber);
    }

    /// <summary>
    /// Cached after the first read; layer 7 gives "Bnr_Underground_Collabo_07_".
    /// </summary>
    protected override string BossTextureName
    {
        get
        {
            if (_BossTextureName == null)
            {
                _BossTextureName = string.Format("Bnr_Underground_Collabo_{0:D2}_", LayerInfo.LayerId);
            }
            return _BossTextureName;
        }
    }

    protected override int BossTextureIndex { get { return (StageNumber - 1); } }

    string _BossTextureName;

    protected override void AddInit()
    {
        SetupDifficulty();
        SetupRewardButton();
        SetupSpObject();
    }

    /// <summary>
    /// Activates only the entry whose index equals StageInfo.Difficulty, so 1 shows the second
    /// entry; null entries are skipped.
    /// </summary>
    void SetupDifficulty()
    {
        if (DifficultyList == null)
        {
            return;
        }
        if (StageInfo == null)
        {
            return;
        }
        for (int i = 0; i < DifficultyList.Count; i++) 
        {
            if (DifficultyList[i] == null)
            {
                continue;
            }
            UIUtil.SetActive(DifficultyList[i], i == StageInfo.Difficulty);
        }
    }
    
    /// <summary>
    /// The button depends on a reward list existing, while the effect and badge follow HasReward.
    /// </summary>
    void SetupRewardButton()
    {
        UIUtil.SetActive(RewardButton, StageInfo.HasRewardList);
        UIUtil.SetActive(RewardButtonEffect, StageInfo.HasReward);
        UIUtil.SetActive(HasRewardObj, StageInfo.HasReward);
    }
    
    /// <summary>
    /// A best score above zero is shown with group separators, so 1234567 reads 1,234,567 in an
    /// English culture. A score of zero or less shows the not-challenged object instead.
    /// </summary>
    void SetupSpObject()
    {
        UIUtil.SetText(MusicTitleLabel, StageInfo.NumberTitle);
        if (StageInfo.BestScore > 0)
        {
            UIUtil.SetActive(NoChallengeObj, false);
            UIUtil.SetActive(BestScoreLabel, true);
            UIUtil.SetText(BestScoreLabel, StageInfo.BestScore > 0 ? StageInfo.BestScore.ToString("n0") : "-");
        }
        else
        {
            UIUtil.SetActive(NoChallengeObj, true);
            UIUtil.SetActive(BestScoreLabel, false);
        }
        SetTexture(BgTexture, "Collabo_sp_list_bg");
        SetTexture(DropButtonTexture, "Collabo_sp_btn");
        SetTexture(RewardButtonTexture, "Collabo_sp_btn");

        SetupDifficultyLevel();
    }

    /// <summary>
    /// Lights the first DifficultyLevel notes: level 3 activates indices 0 to 2 and hides the rest.
    /// Every note gets the same texture.
    /// </summary>
    void SetupDifficultyLevel()
    {
        if (DifficultyLevelList == null)
        {
            return;
        }
        if (StageInfo == null)
        {
            return;
        }
        for (int i = 0; i < DifficultyLevelList.Count; i++)
        {
            if (DifficultyLevelList[i] == null)
            {
                continue;
            }
            UIUtil.SetActive(DifficultyLevelList[i], i < StageInfo.DifficultyLevel);
            SetTexture(DifficultyLevelList[i], "Collabo_sp_note");
        }
    }
    #endregion

    /// <summary>
    /// The modal callback ignores the response, so closing the warning always continues to
    /// base.OnTap. The pressed flag is cleared first.
    /// </summary>
    public override void OnTap()
    {
        // 放置セーブなし or 現在ステージの場合は即タップ処理実行
        if (!LayerInfo.HasSave || StageInfo.StageNumber == NowStageInfo.StageNumber)
        {
            base.OnTap();
            return;
        }

        // モーダル表示
        if (IsButtonPressed)
        {
            return;
        }
        IsButtonPressed = true;
        Dictionary<string, object> paramAlert = new Dictionary<string, object>
        {
            { "Title", UIManager.LocalizeTitleKey("WARNING_SAVE_DATA_ERASE") },
            { "Message", string.Format(UIManager.LocalizeKey("WARNING_SAVE_DATA_ERASE"), NowStageName) }
        };
        UIManager.ShowModal("ModalMessage", paramAlert, (_param) =>
        {
            IsButtonPressed = false;
            base.OnTap();
        });
    }
}
