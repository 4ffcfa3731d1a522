/*
 * Shows one guild war stage row with its name, its bonus text and an ability icon picked from
 * which bonuses the stage has. Setup runs once from Initialize and does nothing when the data
 * holds no stage.
 */
using System.Collections.Generic;
using UnityEngine;

public class ListPartGuildWarBonus : UICommonWidget
{
    [SerializeField] private UILabel StageNameLabel;
    [SerializeField] private UILabel BonusLabel;
    [SerializeField] private UITexture BonusIconTexture;

    /// <summary>
    /// Read from the widget data again on every access.
    /// </summary>
    private GuildWarStageInfo Stage
    {
        get
        {
            return GetData<GuildWarStageInfo>("Stage");
        }
    }

    private string StageBonus
    {
        get
        {
            return Stage.StageOwnBonusText;
        }
    }

    /// <summary>
    /// Both bonuses positive gives 224, attack only gives 6, HP only gives 1, and none gives 0;
    /// e.g. AttackBonus 10 with HpBonus 0 gives 6. A result of 0 means no icon is set.
    /// </summary>
    private int BonusIconAbilityId
    {
        get
        {
            if (Stage.AttackBonus > 0 && Stage.HpBonus > 0)
            {
                return 224;                
            }
            if (Stage.AttackBonus > 0)
            {
                return 6;                
            }
            if (Stage.HpBonus > 0)
            {
                return 1;
            }
            return 0;
        }
    }

    public override void Initialize(Dictionary<string, object> data, System.Action<Dictionary<string, object>> cb)
    {
        base.Initialize(data, cb);
        Setup();
    }

    private void Setup()
    {
        if (Stage == null)
        {
            return;
        }
        UIUtil.SetText(StageNameLabel, Stage.StageName);
        UIUtil.SetText(BonusLabel, StageBonus);
        // The icon is skipped when no texture is assigned or neither bonus is positive.
        if (BonusIconTexture != null && BonusIconAbilityId > 0)
        {
            MonsterManager.SetAbilityIconTexture(BonusIconAbilityId, BonusIconTexture);
        }
    }

}
