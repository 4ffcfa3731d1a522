/*
 * Writes the term number from "DisplayTerm" (0 when missing) into TermLabel through the localized
 * "GUILD_WAR_TERM_FORMAT" string, once at Initialize.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class WidgetGuildWarRankingTerm : UICommonWidget
{
    [SerializeField] UILabel TermLabel;

    public override void Initialize(Dictionary<string, object> data, Action<Dictionary<string, object>> cb)
    {
        base.Initialize(data, cb);
        int displayTerm = GetData("DisplayTerm", 0);
        UIUtil.SetText(TermLabel, string.Format(UIManager.LocalizeKey("GUILD_WAR_TERM_FORMAT"), displayTerm));
    }
}
