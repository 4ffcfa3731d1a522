/*
 * Shows drop items grouped by asset category, with one ListPartDropItem widget per category inside
 * a scrolling table. Initialize reads the item list, the stage id and the skin flag from the data,
 * then chooses the default or collabo background and close button. It then starts a coroutine that
 * waits for the panel depth before building rows. Each row widget receives its items, this window,
 * the scroll view and a depth one above the scroll panel.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class PopupDropItemLIst : UIWindow
{
	[SerializeField]
	private UIScrollView ScrollView;
	[SerializeField]
	private UIPanel ScrollPanel;
	[SerializeField]
	private UITable TableView;
	[SerializeField]
	private GameObject ListItem;
    [SerializeField]
    private GameObject m_scrollbar;
    [SerializeField]
    private GameObject m_defaultBg;
    [SerializeField]
    private UITexture m_collaboSpBg;

    [SerializeField]
    private GameObject m_defaultCloseButton;
    [SerializeField]
    private UITexture m_collaboSpCloseButton;

	private List<DropItem> dropItemList = new List<DropItem>();
	private int m_stageId = -1;

    private bool IsCollaboSp
    {
        get { return GetData<bool>("IsCollaboSp", false); }
    }

	protected Action<UITexture, string> SetTexture
	{
		get { return GetData<Action<UITexture, string>>("SetTexture", null); }
	}

	public override void Initialize(Dictionary<string, object> data, Action<Dictionary<string, object>> cb)
	{
		base.Initialize(data, cb);
		SetPanelDepthByParent(ScrollPanel, 1);
        var scrollRect = m_scrollbar.transform.GetComponent<UIPanel>();
        if (scrollRect != null)
        {
            SetPanelDepthByParent(scrollRect, 1);
        }

		if (data.ContainsKey("DropItemList"))
		{
            dropItemList = (List<DropItem>)data["DropItemList"];
		}

        // This branch invokes SetTexture, so callers that set IsCollaboSp must also supply a
        // SetTexture delegate in the data.
        if (IsCollaboSp)
        {
            UIUtil.SetActive(m_defaultBg, false);
            UIUtil.SetActive(m_collaboSpBg, true);
            SetTexture(m_collaboSpBg, "Collabo_sp_big_bg");

            UIUtil.SetActive(m_defaultCloseButton, false);
            UIUtil.SetActive(m_collaboSpCloseButton, true);
            SetTexture(m_collaboSpCloseButton, "Collabo_sp_btn");
        }
        else
        {
            UIUtil.SetActive(m_defaultBg, true);
            UIUtil.SetActive(m_collaboSpBg, false);

            UIUtil.SetActive(m_defaultCloseButton, true);
            UIUtil.SetActive(m_collaboSpCloseButton, false);
        }

        m_stageId = UIUtil.GetData<int>(data, "stageId", -1);
		StartCoroutine(_DelayLoad());
	}


	IEnumerator _DelayLoad() 
	{
		// Builds nothing until the base window flags its depth as set, so the ScrollPanel.depth +
		// 1 handed to rows is read after SetPanelDepthByParent has run.
		while (!m_isDepthSet)
		{
			yield return new WaitForEndOfFrame();
		}
		LoadListItem();
	}
	
	void LoadListItem()
	{
		Dictionary<AssetData.CATEGORY, List<DropItem>> Items = new Dictionary<AssetData.CATEGORY, List<DropItem>>();
		// Groups items by category: items in categories A, B, A give two entries, with A holding
		// two items. An empty list makes no rows, but the table and scroll view are still reset.
		if (dropItemList.Count > 0)
		{
			foreach (var item in dropItemList)
			{
				if (Items.ContainsKey(item.AssetCategory))
				{
					Items[item.AssetCategory].Add(item);
				}
				else
				{
					List<DropItem> dropList = new List<DropItem>();
					dropList.Add(item);
					Items.Add(item.AssetCategory, dropList);
				}
			}
		}

        bool isMulti = UIUtil.GetData<bool>(m_data, "IsMulti", false);

        foreach (var item in Items)
		{
			Dictionary<string, object> data = new Dictionary<string, object>();
            AssetData.CATEGORY iType = item.Key;
			List<DropItem> Item = item.Value;
            if (Item != null && Item.Count > 0)
			{
                data.Clear();
                data.Add("Type", iType);
                data.Add("Items", Item);
                data.Add("Parent", this);
                data.Add("ScrollView", ScrollView);
                data.Add("Depth", ScrollPanel.depth + 1);
                data.Add("IsMulti", isMulti);
				// Only positive stage ids are forwarded; the -1 default used for a missing key is
				// left out.
				if (m_stageId > 0)
				{
					data.Add("stageId", m_stageId);
				}
				GameObject parent = UIManager.LoadCommonWidget("UIPrefabs/ListPartDropItem", data, null, true).gameObject;
				// The widget is loaded without a parent and then attached under the table, so that
				// Reposition lays it out.
				NGUITools.AddChildWithoutInstantiate(TableView.gameObject, parent);
			}
		}
		TableView.Reposition();
		ScrollView.ResetPosition();
	}
}
