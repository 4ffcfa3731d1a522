/*
 * Fills an artifact detail panel from a data dictionary. The artifact id selects master and owned
 * data from ArtifactManager. A level is then taken from an explicit artifactLv, the owned record,
 * or the maximum level, in that order. That level drives the effect text and the level label, and
 * the branch taken decides whether the experience bar or the not-owned marker is shown.
 */
using UnityEngine;
using System.Collections.Generic;

public class WidgetArtifactDescription : UICommonWidget
{
    private const string non_star_name = "Enhance_MonstarStatus_star_bg";
    private const string star_name = "Enhance_MonstarStatus_star";
    [SerializeField]
    private UITexture icon_texture;
    [SerializeField]
    private UILabel description_label_;
    [SerializeField]
    private UILabel description_sub_label_;
    [SerializeField]
    private UIProgressBar exp_ver_;
    [SerializeField]
    private UILabel level_label_;
    [SerializeField]
    private UILabel rare_lebel_;
    [SerializeField]
    private GameObject ExpBarBg;
    [SerializeField]
    private GameObject NotHave;
    public override void Initialize(Dictionary<string, object> data, System.Action<Dictionary<string, object>> cb)
    {
        base.Initialize(data, cb);
        if ( data == null )
        {
            // Null data leaves the widget as the base setup left it.
            return;
        }
        var artifactId = UIUtil.GetData<int>(data, "artifactId", 0);
        var level      = 0;
        var artifactLv = UIUtil.GetData<int?>(data, "artifactLv", null);
        var userMasterData = Singleton<ArtifactManager>.Instance.GetUserArtifactDataByMasterId(artifactId);

        var artifactMasterData = Singleton<ArtifactManager>.Instance.GetArtifactMaster(artifactId);
        var maxLevel = artifactMasterData.MaxLevel;
        // The bar is full by default; only the owned branch replaces this with real progress.
        float expProgress = 1f;
        // An explicit artifactLv wins even when the user owns the artifact, and it hides both the
        // bar and the not-owned marker.
        if (artifactLv.HasValue) {
            level = artifactLv.Value;
            UIUtil.SetActive( ExpBarBg, false );
            UIUtil.SetActive( NotHave, false );
        }
        else if ( userMasterData != null )
        {
            level = userMasterData.Level;
            // Progress arrives as a percentage; for example, 45 becomes 0.45 for the progress bar.
            expProgress = CalcArtifact.GetExpProgressToNextLevel( userMasterData ) / 100f;
            UIUtil.SetActive( ExpBarBg, true );
            UIUtil.SetActive( NotHave, false );
        }
        else
        {
            // Not owned: the effect is shown at maximum level. For example, a max level of 10
            // feeds 10 into both arguments of the level label.
            level = maxLevel;
            UIUtil.SetActive( ExpBarBg, false );
            UIUtil.SetActive( NotHave, true );
        }

        AssetManager.SetArtifactIconTexture( artifactId, icon_texture );
        description_label_.text = CalcArtifact.LevelEffectValueDescription(artifactId, level);
        level_label_.text       = string.Format( UIManager.LocalizeKey("ARTIFACT_LEVEL_TEXT"), level, maxLevel );
        exp_ver_.value          = expProgress;
        rare_lebel_.text        = artifactMasterData.Rarity.ToString();

        //【イベント用:特別レア度表示】
        if (artifactMasterData.AfType == 13)
        {
            // For AfType 13 the sub label is shown with the event-point notice; every other type
            // hides it.
            description_sub_label_.gameObject.SetActive( true );
            description_sub_label_.text = UIManager.LocalizeKey("ARTIFACT_EVENT_POINT_NOTICE_MSG");
        }
        else
        {
            description_sub_label_.gameObject.SetActive( false );
        }
    }
}
