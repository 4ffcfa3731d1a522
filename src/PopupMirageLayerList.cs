/*
 * Lists the layers of a tower event. Initialize reads the event info and map object and raises the
 * scroll and scroll-bar panels one and two above the window. SetupUI then tints the frame textures
 * by attribute and creates one ListPartMirageLayer widget per layer, passing each the event, its
 * layer, this window and the map object.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class PopupMirageLayerList : UIWindow
{
	[SerializeField]
	private UITable m_table;
	[SerializeField]
	private UIPanel m_scrollPanel;
	[SerializeField]
	private UIPanel m_scrollBarPanel;
	[SerializeField]
	private UITexture[] m_flameTextures;
	[SerializeField]
	private Color[] m_flameColors;

	private WorldSingleEventInfo m_eventInfo;
	private MapObject m_mapObject;

	public override void Initialize(Dictionary<string, object> data, System.Action<Dictionary<string, object>> cb)
	{
		base.Initialize(data, cb);
		m_eventInfo = UIUtil.GetData<WorldSingleEventInfo>(data, "EventInfo");
		m_mapObject = UIUtil.GetData<MapObject>(data, "MapObject");
		SetPanelDepthByParent(m_scrollPanel, 1);
		SetPanelDepthByParent(m_scrollBarPanel, 2);

		SetupUI();
	}

	private void SetupUI()
	{
		if (m_eventInfo == null) {
			return;
		}

		// Attribute is 1-based: 2 selects m_flameColors[1]; an out-of-range value leaves the
		// textures' colours unchanged.
		int attrIndex = m_eventInfo.Attribute - 1;
		if (0 <= attrIndex && attrIndex < m_flameColors.Length) {
			foreach (UITexture texture in m_flameTextures) {
				texture.color = m_flameColors[attrIndex];
			}
		}

		List<WorldSingleEventLayerInfo> layers = m_eventInfo.LayerInfo;
		foreach (WorldSingleEventLayerInfo layer in layers) {
			Dictionary<string, object> data = new Dictionary<string, object>();
			data.Add("EventInfo", m_eventInfo);
			data.Add("LayerInfo", layer);
			data.Add("Parent", this);
			data.Add("MapObject", m_mapObject);

			GameObject go = UIManager.LoadCommonWidget("ListPartMirageLayer", data, m_table.transform).gameObject;
			// Padded to eight digits, so layer 3 becomes ListPartMirageLayer_00000003.
			go.name = string.Format("ListPartMirageLayer_{0:D8}", layer.LayerNumber);
			go.transform.localPosition = Vector3.zero;
		}

		// Lays out the table once, after every widget has been added.
		m_table.Reposition();
	}

	public System.Action<Dictionary<string, object>> TakeCallback()
	{
		// Hands the callback over once and clears it, so a second call returns null.
		System.Action<Dictionary<string, object>> tmp = m_callback;
		m_callback = null;
		return tmp;
	}

	public void OnClick_OpenHelp()
	{
		Dictionary<string, object> data = new Dictionary<string, object>();
		data.Add("url", APIAgent.Instance.GetUrl(APIAgent.URL.URL_MIRAGE_HELP));
		data.Add("title", UIManager.LocalizeKey("MIRAGE_HELP_TITLE"));

		UIManager.ShowModal("ModalWebWindow", data);
	}
}
