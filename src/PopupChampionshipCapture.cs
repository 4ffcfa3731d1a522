/*
 * Loads a championship capture widget into m_infoBord once per instance and passes it the
 * targetUxTime from the data, or an empty string when the key is missing; later Initialize calls
 * keep the widget already loaded.
 */
using UnityEngine;
using System.Collections.Generic;

public class PopupChampionshipCapture : UIAdventHint
{
    /////////////////////////canvas構造体//////////////////////////////////
    [SerializeField]
    [Header("INFO")]
    private GameObject m_infoBord;

    private WidgetChampionshipCapture m_widget;

    public override void Initialize(Dictionary<string, object> data, System.Action<Dictionary<string, object>> cb)
    {
        base.Initialize(data, cb);
        if (m_widget == null)
        {
            Dictionary<string, object> param = new Dictionary<string, object>();
            param.Add("targetUxTime", UIUtil.GetData<string>(data, "targetUxTime", string.Empty));
            m_widget = (WidgetChampionshipCapture)UIManager.LoadCommonWidget("UIPrefabs/WidgetChampionshipCapture", param, m_infoBord.transform, true);
        }
    }

    public override void Hide()
    {
        base.Hide();
    }
}
