/*
 * Shows a scrollable list of every world-advice hint record. Each list row receives the hint ID
 * and a reference back to this popup. The popup also holds a lock flag that Initialize resets and
 * that callers set with SetTipsOpenWindowLock and read with IsLockedTipsWindow while a tip window
 * opens or closes.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class PopupSynergyMonsterPartyHint : UIWindow
{
	[SerializeField]
	private UIPanel m_ScrollBarPanel;		// スクロールバーアイコンのパネル

    private ScrollViewSystem m_viewSystem;
	private bool m_tipsOpenLock = false;

    private List<WorldAdviceResultTable.WorldAdviceResultData> m_allHintList = new List<WorldAdviceResultTable.WorldAdviceResultData>();

	public override void Initialize(Dictionary<string, object> data, Action<Dictionary<string, object>> cb)
    {
        base.Initialize(data, cb);
		m_tipsOpenLock = false;
        // The scroll system must be found and given Init before panel depths are set and
        // SetWidgets fills it.
        m_viewSystem = transform.FindChild("Wrap/ScrollViewSystem").GetComponent<ScrollViewSystem>();
        m_viewSystem.Init();

		// 表示順序設定
		if (m_viewSystem.ScrollView != null)
		{
			// Raises the scroll panels one depth step above their parent so they draw on top.
			SetPanelDepthByParent(m_viewSystem.ScrollView.panel, 1);
		}
		if (m_ScrollBarPanel != null)
		{
			SetPanelDepthByParent(m_ScrollBarPanel, 1);
		}
		
		SetWidgets();
	}

    private void SetWidgets() {
        // Replaces the stored list with the full set on each call.
        m_allHintList = MasterDataAssets.GetWorldAdviceResultALL();

        List<Dictionary<string, object>> list = new List<Dictionary<string, object>>();

        for (int i = 0; i < m_allHintList.Count; i++) {
            Dictionary<string, object> dictionary = new Dictionary<string, object>();
			// Each row gets this popup under its own class name, so it can reach the lock methods
			// below.
			dictionary.Add("PopupSynergyMonsterPartyHint", this);
            dictionary.Add("hintId", m_allHintList[i].WorldAdviceResultId);
            list.Add(dictionary);
        }
        m_viewSystem.SetData("UIWidgets/WidgetSynergyMonsterListParts", list);
    }

    public override void Hide()
    {
        base.Hide();
    }

	// Tipsを開くまたは閉じるときは、リストを操作不能にしておき、
	// ドラッグなどで勝手に閉じたりするのを防ぐ
	public void SetTipsOpenWindowLock( bool _lock )
    {
		m_tipsOpenLock = _lock;
	}

	public bool IsLockedTipsWindow()
    {
        return m_tipsOpenLock;
    }
}
