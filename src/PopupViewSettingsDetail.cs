/*
 * Shows a popup that lists the genres under one root genre as a two-column list of toggle parts,
 * and returns which view-setting keys end up selected. Initialize builds one parameter dictionary
 * per genre and seeds m_returnDict with each genre's current selection. It then creates a pool of
 * at most twelve part widgets, which the wrap content rebinds to data through UpdateVSDListPart.
 * OnPartTouch records a single part's new state, while the select-all and cancel-all buttons
 * rewrite every entry. OnDecide hands the root key and the selection dictionary back, then hides.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class PopupViewSettingsDetail : UIWindow
{
	[SerializeField]
	private GameObject m_ListPartPrefab;

	[SerializeField]
	private UIWrapContent m_wrapContent;

	[SerializeField]
	private UIScrollView m_scrollView;

	[SerializeField]
	private UILabel m_titleLabel;

	[SerializeField]
	private UILabel m_noticeLabel;

	[SerializeField]
	private UIPanel m_scrollBarPanel;

	[SerializeField]
	private Transform m_gridTransform;

	[SerializeField]
	private UITable m_table;

	[SerializeField]
	private bool Reposition;

	/// <summary>
	/// One parameter dictionary per genre, in genreDatas order; a position in this list is the data
	/// index that UpdateVSDListPart resolves for each widget.
	/// </summary>
	private List<Dictionary<string, object>> m_listPartParamList = new List<Dictionary<string, object>>();

	private string m_currentMaxCountFormat;

	private string m_categoryTotalFormat;

	private string m_clearCategoryFormat;

	private MonsterGrepMaster.RootGenre m_rootGenre;

	private int m_rootViewSettingKeyId;

	private ListPartViewSettingsDetail.PART_TYPE m_partType;

	/// <summary>
	/// Maps each genre's viewSettingKeyId to its selected state; it is rebuilt in Initialize and
	/// returned as selectDict by OnDecide.
	/// </summary>
	private Dictionary<int, bool> m_returnDict;

	private const int LIST_ROW = 6;

	private const int LIST_COLUMN = 2;

	private const int LIST_WIDGET_WIDTH = 232;

	private const int LIST_WIDGET_HEIGHT = 70;

	/// <summary>
	/// With more entries than this, the scroll bar and thumb are shown.
	/// </summary>
	private const int LIST_UNSCROLLABLE_COUNT = 8;

	private const float SCROLL_WRAP_OFFSET_BASE = -5.1f;

	private const float SCROLL_WRAP_OFFSET_RATIO = 11.3f;

	/// <summary>
	/// The pooled part widgets in creation order; each one's ListIndex equals its position here.
	/// </summary>
	private List<ListPartViewSettingsDetail> widgetList = new List<ListPartViewSettingsDetail>();

	public override void Initialize(Dictionary<string, object> data, Action<Dictionary<string, object>> cb)
	{
		base.Initialize(data, cb);
		m_rootGenre = UIUtil.GetData<MonsterGrepMaster.RootGenre>(data, "RootGenre");
		m_partType = UIUtil.GetData<ListPartViewSettingsDetail.PART_TYPE>(data, "partType", ListPartViewSettingsDetail.PART_TYPE.NONE);
		m_rootViewSettingKeyId = UIUtil.GetData(data, "rootKeyId", 0);
		// Without a root genre nothing can be listed, so the popup hides at once and no widgets
		// are made.
		if (m_rootGenre == null)
		{
			Hide();
			return;
		}
		m_titleLabel.text = UIUtil.Format(UIManager.LocalizeKey("VIEW_SETTINGS_DETAIL_TITLE"), m_rootGenre.name);
		if (m_partType == ListPartViewSettingsDetail.PART_TYPE.ABILITY)
		{
			m_noticeLabel.text = UIManager.LocalizeKey("ABILITY_SORT_NOTICE");
			m_noticeLabel.gameObject.SetActive(true);
		}
		else if (m_partType == ListPartViewSettingsDetail.PART_TYPE.SKILL)
		{
			m_noticeLabel.text = UIManager.LocalizeKey("SKILL_SORT_NOTICE");
			m_noticeLabel.gameObject.SetActive(true);
		}
		else
		{
			m_noticeLabel.gameObject.SetActive(false);
		}
		m_returnDict = new Dictionary<int, bool>();
		if (m_scrollView != null)
		{
			SetPanelDepthByParent(m_scrollView.panel, 1);
		}
		if (m_scrollBarPanel != null)
		{
			SetPanelDepthByParent(m_scrollBarPanel, 2);
		}
		m_scrollView.MoveToPosition(Vector3.zero);
		widgetList.Clear();
		MonsterGrepMaster.RootGenre rootGenre = m_rootGenre;
		foreach (MonsterGrepMaster.GenreData genreData in rootGenre.genreDatas)
		{
			Dictionary<string, object> dictionary = new Dictionary<string, object>();
			dictionary.Add("GenreData", genreData);
			dictionary.Add("partType", m_partType);
			dictionary.Add("PopupViewSettingsDetail", this);
			m_listPartParamList.Add(dictionary);
			// A repeated viewSettingKeyId keeps the last genre's isSelected, because SetReturnData
			// overwrites.
			SetReturnData(genreData.viewSettingKeyId, genreData.isSelected);
		}
		// Only LIST_ROW * LIST_COLUMN widgets exist; the wrap content recycles them for longer
		// lists.
		int num = LIST_ROW * LIST_COLUMN;
		// Example: 5 genres make 5 widgets, and 20 genres make 12.
		for (int i = 0; i < m_listPartParamList.Count && i < num; i++)
		{
			GameObject gameObject = UnityEngine.Object.Instantiate(m_ListPartPrefab);
			UIUtil.SetParent(gameObject.transform, m_wrapContent.transform);
			ListPartViewSettingsDetail component = gameObject.GetComponent<ListPartViewSettingsDetail>();
			component.ListIndex = i;
			widgetList.Add(component);
		}
		m_wrapContent.itemSize = 35;
		m_wrapContent.ResetFirstTime();
		m_wrapContent.onInitializeItem = UpdateVSDListPart;
		// minIndex is the negative of the last entry index, e.g. -4 for 5 entries;
		// UpdateVSDListPart uses the absolute row value, so negative rows map onto the same data.
		m_wrapContent.minIndex = -(m_listPartParamList.Count - 1);
		m_wrapContent.InitialSetup();
		var heightRatio = (float)Screen.height / (float)Screen.width;
		var scrollOffset = heightRatio * SCROLL_WRAP_OFFSET_RATIO + SCROLL_WRAP_OFFSET_BASE;
		scrollOffset = 0;
		m_wrapContent.scrolloffset = (int)scrollOffset;
		if (m_listPartParamList.Count > LIST_UNSCROLLABLE_COUNT)
		{
			m_wrapContent.m_scrollBar.gameObject.SetActive(true);
			m_wrapContent.m_scrollThumb.gameObject.SetActive(true);
		}
		else
		{
			m_wrapContent.m_scrollBar.gameObject.SetActive(false);
			m_wrapContent.m_scrollThumb.gameObject.SetActive(false);
		}
		for (int j = 0; j < widgetList.Count; j++)
		{
			// Even slots sit at x = -116 and odd slots at x = +116, and y drops 70 per pair, so
			// slot 3 lands at (116, -70).
			float x = ((float)(j % 2) - 0.5f) * ((float)LIST_WIDGET_WIDTH);
			float y = (float)(j / 2 * -LIST_WIDGET_HEIGHT);
			widgetList[j].transform.localPosition = new Vector3(x, y, 0f);
			// Passing j / 2 * 2 as the row gives the first data index of the slot's pair, e.g. 2
			// for slots 2 and 3.
			UpdateVSDListPart(widgetList[j].gameObject, j, j / 2 * 2);
		}
	}

	/// <summary>
	/// Binds a pooled widget to the entry at the absolute row plus the widget's column (its
	/// ListIndex parity); the index argument is replaced by ListIndex. Example: a widget with
	/// ListIndex 5 and row -4 shows entry 5. A widget whose entry falls past the end of the list is
	/// deactivated instead.
	/// </summary>
	public void UpdateVSDListPart(GameObject gobj, int index, int row)
	{
		ListPartViewSettingsDetail component = gobj.GetComponent<ListPartViewSettingsDetail>();
		index = component.ListIndex;
		int num = ((row >= 0) ? row : (-row)) + index % 2;
		num = ((num >= 0) ? num : (-num));
		if (num >= 0 && num < m_listPartParamList.Count)
		{
			gobj.SetActive(true);
			Dictionary<string, object> param = m_listPartParamList[num];
			if (component != null)
			{
				component.Initialize(param, null);
			}
		}
		else
		{
			gobj.SetActive(false);
		}
	}

	public void OnPartTouch(MonsterGrepMaster.GenreData _gdata, bool isSelected)
	{
		SetReturnData(_gdata.viewSettingKeyId, isSelected);
	}

	/// <summary>
	/// Inserts or overwrites, so a key is never stored twice.
	/// </summary>
	private void SetReturnData(int _viewSettingKeyId, bool isSelected)
	{
		if (m_returnDict.ContainsKey(_viewSettingKeyId))
		{
			m_returnDict[_viewSettingKeyId] = isSelected;
		}
		else
		{
			m_returnDict.Add(_viewSettingKeyId, isSelected);
		}
	}

	/// <summary>
	/// Returns the root key read in Initialize together with the selection dictionary, then closes.
	/// </summary>
	public void OnDecide()
	{
		AddToReturnData("rootKeyId", m_rootViewSettingKeyId);
		AddToReturnData("selectDict", m_returnDict);
		Hide();
	}

	public void OnAllSelect()
	{
		AllChange(true);
	}

	public void OnAllCancel()
	{
		AllChange(false);
	}

	/// <summary>
	/// Sets every tracked key, every pooled widget unless excludeWidget is true, and the isSelected
	/// flag of each genre in the root genre, so the shared genre objects change too.
	/// </summary>
	private void AllChange(bool isOn, bool excludeWidget = false)
	{
		// The keys are copied first so the dictionary is not written while its key collection is
		// being enumerated.
		List<int> list = new List<int>(m_returnDict.Keys);
		foreach (int item in list)
		{
			m_returnDict[item] = isOn;
		}
		if (!excludeWidget)
		{
			foreach (ListPartViewSettingsDetail widget in widgetList)
			{
				widget.SetOnOff(isOn);
			}
		}
		foreach (MonsterGrepMaster.GenreData genreData in m_rootGenre.genreDatas)
		{
			genreData.isSelected = isOn;
		}
	}

	/// <summary>
	/// Reposition works as a one-shot switch: when it is set from the inspector, the table is laid
	/// out again on the next frame and the flag clears.
	/// </summary>
	private void Update()
	{
		if (Reposition)
		{
			Reposition = false;
			m_table.Reposition();
		}
	}
}
