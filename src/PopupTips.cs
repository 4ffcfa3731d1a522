/*
 * Shows one of two tip layouts, chosen by whether the data has a "TipsImage" entry. Each widget is
 * loaded once into its wrap and re-initialized on later calls. Only the wrap in use stays active.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class PopupTips : UIWindow
{
	private UIBase m_tipsWidget1 = null;
	private UIBase m_tipsWidget2 = null;
	[SerializeField]
	private GameObject wrap1;
	[SerializeField]
	private GameObject wrap2;


    public override void Initialize(Dictionary<string, object> data, Action<Dictionary<string, object>> cb)
    {
        base.Initialize(data, cb);
		if (data.ContainsKey("TipsImage"))
		{
			if (m_tipsWidget1 == null) {
				m_tipsWidget1 = UIManager.LoadCommonWidget ("WidgetTips1", data, wrap1.transform);
			} else {
				// Later calls reuse the existing widget and pass it the new data and callback.
				m_tipsWidget1.Initialize(data, cb);
			}
			// The scale is reset to one after every load or reuse.
			m_tipsWidget1.transform.localScale = Vector3.one;
			wrap1.SetActive(true);
			wrap2.SetActive(false);
		}
		else
		{
			if (m_tipsWidget2 == null) {
				m_tipsWidget2 = UIManager.LoadCommonWidget ("WidgetTips2", data, wrap2.transform);
			} else {
				m_tipsWidget2.Initialize(data, cb);
			}
			m_tipsWidget2.transform.localScale = Vector3.one;
			wrap1.SetActive(false);
			wrap2.SetActive(true);
		}
    }

}
