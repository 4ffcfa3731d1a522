/*
 * Configures one underground stage row for the shared additional-world list base. It supplies the
 * event type, the stage names, the boss banner texture name and index, and whether the row is
 * open, locked or cleared. That state comes from comparing this row's stage number with the
 * current stage's. Tapping a cleared row shows a hint for two seconds.
 */
using UnityEngine;
using System.Collections;

public class ListPartUnderground : ListPartAdditionalWorldBase<
    UndergroundGateInfo, UndergroundLayerInfo, UndergroundStageInfo>
{
    [Header("For Underground")]
    [SerializeField]
    GameObject ClearedHintObject;

    #region implement

    /// <summary>
    /// Uses the branch number when it is positive, otherwise the stage number, and 1 without stage
    /// info. BossTextureIndex subtracts one, so branch 3 gives index 2 and stage 1 gives 0.
    /// </summary>
    int StageNumber { get { return (StageInfo == null ? 1 : (StageInfo.BranchNumber > 0 ? StageInfo.BranchNumber : StageInfo.StageNumber)); } }

    protected override AdditionalWorldUtil.EventType EventType { get { return AdditionalWorldUtil.EventType.Underground; } }

    protected override string StageName { get { return string.Format(UIManager.LocalizeKey("UNDERGROUND_STAGE_NUMBER"), StageInfo.StageNumber); } }
    
    protected override string BeforeStageName { get { return (BeforeStageInfo == null ? string.Empty : string.Format(UIManager.LocalizeKey("UNDERGROUND_STAGE_NUMBER"), BeforeStageInfo.StageNumber)); } }
    
    /// <summary>
    /// Built on first read and cached afterwards: attribute 2 and layer 5 give
    /// "Bnr_Underground_002_05_".
    /// </summary>
    protected override string BossTextureName
    {
        get
        {
            if (_BossTextureName == null)
            {
                _BossTextureName = string.Format("Bnr_Underground_{0:D3}_{1:D2}_", AttributeId, LayerInfo.LayerId);
            }
            return _BossTextureName;
        }
    }

    protected override int BossTextureIndex { get { return (StageNumber - 1); } }

    string _BossTextureName;

    /// <summary>
    /// Exactly one of these three is true for any pair of stage numbers.
    /// </summary>
    protected override bool IsOpen { get { return (StageInfo.StageNumber == NowStageInfo.StageNumber); } }
    protected override bool IsLock { get { return (StageInfo.StageNumber > NowStageInfo.StageNumber); } }
    protected override bool IsCleared { get { return (StageInfo.StageNumber < NowStageInfo.StageNumber); } }

    protected override bool IsChallenge { get { return false; } }

    protected override void AddInit()
    {
    }
    #endregion

    /// <summary>
    /// The tap is ignored without a hint object or while the hint is showing. The pressed flag is
    /// set and reset within this call, so the activeSelf check is what blocks repeat taps during
    /// the two seconds.
    /// </summary>
    public void OnTapCleared()
    {
        if (IsButtonPressed)
        {
            return;
        }
        if (ClearedHintObject == null)
        {
            return;
        }
        if (ClearedHintObject.activeSelf)
        {
            return;
        }
        IsButtonPressed = true;

        GameSoundManager.Instance.playSE(GameSoundManager._SOUND_SE._SOUND_SE_DIALOG_OPEN);
        UIUtil.SetActive(ClearedHintObject, true);
        StartCoroutine(CloseClearedHint());

        IsButtonPressed = false;
    }

    public IEnumerator CloseClearedHint()
    {
        yield return new WaitForSeconds(2f);
        
        UIUtil.SetActive(ClearedHintObject, false);
    }
}
