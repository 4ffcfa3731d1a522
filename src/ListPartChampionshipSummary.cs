/*
 * Fills a summary row's title and count labels with the "Title" and "Count" strings read from the
 * widget's stored data during Initialize.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

/// <summary>
/// チャンピオンシップ
/// サマリーリストパーツ
/// </summary>
public class ListPartChampionshipSummary : UICommonWidget
{
    [SerializeField]
    private UILabel m_title;
    [SerializeField]
    private UILabel m_count;

    public override void Initialize(Dictionary<string, object> data, Action<Dictionary<string, object>> cb)
    {
        base.Initialize(data, cb);

        m_title.text = UIUtil.GetData<string>(m_data, "Title");
        m_count.text = UIUtil.GetData<string>(m_data, "Count");
    }

}
