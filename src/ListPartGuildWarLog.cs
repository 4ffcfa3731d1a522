/*
 * Shows one guild war log entry as a message and a time label, read once from the "Log" data entry
 * during Initialize.
 */
using UnityEngine;
using UI;
using System;
using System.Collections.Generic;

public class ListPartGuildWarLog : UICommonWidget
{
    [SerializeField]
    private UILabel LogLabel;

    [SerializeField]
    private UILabel TimeLabel;

    public override void Initialize(Dictionary<string, object> data, Action<Dictionary<string, object>> cb)
    {
        base.Initialize(data, cb);
        Setup();
    }

    private GuildWarLogRecord Log
    {
        get
        {
            return GetData<GuildWarLogRecord>("Log");
        }
    }

    private void Setup()
    {
        // With no log record, both labels are left as they were.
        if (Log == null)
        {
            return;
        }
        UIUtil.SetText(LogLabel, Log.Message);
        UIUtil.SetText(TimeLabel, Log.Time);
    }
}
