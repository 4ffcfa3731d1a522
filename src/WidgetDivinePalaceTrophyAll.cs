/*
 * Shows the player's current and maximum trophy counts from the event completion profile, along
 * with the trophy item texture. All of it is set once in Initialize.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
public class WidgetDivinePalaceTrophyAll : UICommonWidget
{
    [SerializeField]
    private UILabel m_trophyCount;
    [SerializeField]
    private UILabel m_trophyMax;
    [SerializeField]
    private UITexture m_trophyTexture;
    private EventCompletionProfile m_profile;
    private string m_currentMaxCountFormat;

    public override void Initialize(Dictionary<string, object> data, Action<Dictionary<string, object>> cb)
    {
        base.Initialize(data, cb);
        this.m_profile = masterDataManager.Instance.userCompletionData.GetEventProfile();
        this.m_currentMaxCountFormat = UIManager.LocalizeKey("BROTHER_CALL_LIST_ATTENTION_NUMS", "{0}/{1}");
        // "n0" adds group separators with no decimals; 12345 shows as "12,345" in an English
        // culture.
        this.m_trophyCount.text = this.m_profile.CurrentTrophies.ToString("n0");
        // The first slot gets an empty string, so with the fallback format a maximum of 500 shows
        // as "/500".
        this.m_trophyMax.text = string.Format(this.m_currentMaxCountFormat, string.Empty, this.m_profile.MaxTrophies);
        UserItemData.SetItemTexture(16, this.m_trophyTexture);
    }
}
