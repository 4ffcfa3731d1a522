/*
 * Shows a scrolling list of synergy hints taken from an int array under "hintList". Any other
 * value, or a missing key, hides the popup at once. Initialize finds the ScrollViewSystem under
 * "wrap/ScrollViewSystem", sets the panel depths so the scroll bar draws above the list, and shows
 * the arrow only when there is more than one hint. SetWidgets then builds one data entry per hint
 * id for the WidgetSynergyHint prefab.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class PopupSynergyHint : UIWindow
{
    [SerializeField]
    private UIPanel m_ScrollBarPanel;
    [SerializeField]
    private GameObject m_arrowObj;

    private ScrollViewSystem m_viewSystem;
    private int[] m_hintList;

    /// <summary>
    /// 初期化処理
    /// </summary>
    /// <param name="data"> UIManagerから渡される汎用データ </param>
    /// <param name="cb">遷移指定関数（処理後に実行する遷移クラス）</param>
    public override void Initialize(Dictionary<string, object> data, Action<Dictionary<string, object>> cb)
    {
        base.Initialize(data, cb);

        if (data.ContainsKey("hintList") == true
            && data["hintList"] is int[] == true)
        {
            m_hintList = data["hintList"] as int[];
        }
        else
        {
            Hide();
            return;
        }

        m_viewSystem = transform.FindChild("wrap/ScrollViewSystem").GetComponent<ScrollViewSystem>();
        m_viewSystem.Init();

        if (m_viewSystem.ScrollView != null)
            SetPanelDepthByParent(m_viewSystem.ScrollView.panel, 1);
        if (m_ScrollBarPanel != null)
            SetPanelDepthByParent(m_ScrollBarPanel, 2);

        // The arrow shows only when the list holds more than one hint; for example, two hints show
        // it and one hides it.
        if (m_hintList.Length > 1)
            m_arrowObj.SetActive(true);
        else
            m_arrowObj.SetActive(false);

        SetWidgets();
    }

    /// <summary>
    /// Keeps the hint order, and each row receives only its "hintId".
    /// </summary>
    private void SetWidgets()
    {
        List<Dictionary<string, object>> setDataList = new List<Dictionary<string, object>>();

        for (int i = 0; i < m_hintList.Length; i++)
        {
            Dictionary<string, object> setData = new Dictionary<string, object>();
            setData.Add("hintId", m_hintList[i]);
            setDataList.Add(setData);
        }

        m_viewSystem.SetData("UIPrefabs/WidgetSynergyHint", setDataList);
    }

    public override void Hide()
    {
        base.Hide();
    }
}
