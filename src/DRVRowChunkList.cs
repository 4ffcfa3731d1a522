/*
 * Row of a recycling list whose columns are item icons for monster ids taken from the passed Data
 * list. CreateColumn builds each icon widget once, and SetDataByIndex refills a reused column with
 * another id.
 */
using UnityEngine;
using System.Collections.Generic;

public class DRVRowChunkList : DRVRow
{
	WidgetItemChunkIcon icon;
	List<object> data = new List<object>();

	protected override void CreateColumn(int index)
	{
		// The list is cached here, so SetDataByIndex works only after at least one column has been
		// created; before that the list is empty.
		data = (List<object>)PassingParameter["Data"];
		
		Dictionary<string, object> tmp = new Dictionary<string, object>();
		tmp.Add("ParentWindow", (UIWindow)PassingParameter["ParentWindow"]);
		tmp.Add("monsterId", (int)data[index]);
			
		icon = (WidgetItemChunkIcon)UIManager.LoadCommonWidget("WidgetItemIcon", tmp);
		
		GameObject obj = icon.gameObject;
		UIUtil.RecursiveLayerChange(obj.transform, UIManager.LayerNoBlur);
		NGUITools.AddChildWithoutInstantiate(this.gameObject, obj);
		
		m_Childs.Add(obj);
	}
	
	protected override void UpdateColumns()
	{
		base.UpdateColumns();
	}
	
	protected override void SetDataByIndex(int index, DRVColumn drvcol, bool IsInit = false)
	{
		Dictionary<string, object> tmp = new Dictionary<string, object>();
		tmp.Add("ParentWindow", (UIWindow)PassingParameter["ParentWindow"]);
		tmp.Add("monsterId", (int)data[index]);
		
		((WidgetItemChunkIcon)drvcol).UpdateData(tmp);
	}
}
