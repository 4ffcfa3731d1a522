/*
 * Builds a titled grid of drop-item widgets from a list passed in the data dictionary. Initialize
 * reads the category, items, optional scroll view, stage id and multi flag. BuildUI then creates
 * one DropItemObject per item, gives each its own data dictionary, and hooks it to drag scrolling
 * when a scroll view exists.
 */
using System.Collections.Generic;
using UnityEngine;

public class ListPartDropItem : UICommonWidget
{
	[SerializeField] UILabel m_titleLabel;
	[SerializeField] UIGrid DropGridView;
	[SerializeField] UIPanel m_dropPanel;
	[SerializeField] UIPanel m_arrowPanel;

	private AssetData.CATEGORY Type;
	private List<DropItem> Items;
	private UIScrollView scrollView;
	private bool m_isMulti = false;//マルチドロップならtrueを入れておこう
	private int m_stageId = -1; // クエストIDのセッター

	public override void Initialize(Dictionary<string, object> data, System.Action<Dictionary<string, object>> cb)
	{
		base.Initialize(data, cb);
		if (data != null)
		{
			// A missing Type falls back to category 1; BuildUI reads Items.Count, so Items is
			// expected.
			Type = (AssetData.CATEGORY)(data.ContainsKey("Type") ? (int)data["Type"] : 1);
			Items = data.ContainsKey("Items") ? (List<DropItem>)data["Items"] : null;
			scrollView = data.ContainsKey("ScrollView") ? (UIScrollView)data["ScrollView"] : null;
			m_stageId = UIUtil.GetData<int>(data, "stageId", -1);
			m_isMulti = UIUtil.GetData<bool>(data, "IsMulti", false);
		}
		BuildUI();
	}

	/*
	 * UIを構成する
	 */
	void BuildUI()
	{
		for (int i = 0; i < Items.Count; ++i)
		{
			var gameObject = UIManager.LoadCommonWidget("DropItemObject").gameObject;
			gameObject.transform.GetComponent<DropItemObject>().setTouchenabled(true);
			NGUITools.AddChildWithoutInstantiate(DropGridView.gameObject, gameObject);

			var dataDic = new Dictionary<string, object>();
			dataDic.Add("DropItem", Items[i]);
			dataDic.Add("IsMulti", m_isMulti);
			// The stage id is forwarded only when positive, so the default of -1 leaves the key
			// out.
			if (m_stageId > 0)
			{
				dataDic.Add("stageId", m_stageId);
			}
			gameObject.transform.GetComponent<DropItemObject>().UpdateData(dataDic);

			if (scrollView != null)
			{
				gameObject.transform.GetComponent<DropItemObject>().AddDragScrollView(scrollView);
			}
		}

		m_titleLabel.text = DropItem.getDropTypeName(Type);
		
		// Itemが5個以上ならスクロール出来るのを知らせる為に端に出す
		UIUtil.SetActive(m_arrowPanel, Items.Count > 4);
		m_dropPanel.depth = UIUtil.GetData(m_data, "Depth", 0);
		// The arrow panel sits one depth above the drop panel so it draws on top; a missing Depth
		// gives depths 0 and 1.
		m_arrowPanel.depth = UIUtil.GetData(m_data, "Depth", 0) + 1;
	}
}
