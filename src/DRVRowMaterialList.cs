/*
 * Row of a recycling list whose columns are material icons built from the userMaterialData entries
 * in the passed Data list. UpdateColumns maps each existing child to the data entry at the row's
 * start index plus the child's position.
 */
using UnityEngine;
using System.Linq;
using System.Collections.Generic;

public class DRVRowMaterialList : DRVRow
{
	private List<object> data;

	protected override void CreateColumn(int index)
	{
		data = (List<object>)PassingParameter["Data"];

		Dictionary<string, object> tmp = new Dictionary<string, object>();

		tmp.Add("ParentWindow", (UIWindow)PassingParameter["ParentWindow"]);
		
		userMaterialData info = (userMaterialData)data[index];
		GameObject obj = info.CreatePrefab(tmp);

		UIUtil.RecursiveLayerChange(obj.transform, UIManager.LayerNoBlur);
		NGUITools.AddChildWithoutInstantiate(this.gameObject, obj);

		m_Childs.Add(obj);
	}

	protected override void UpdateColumns()
	{
		if(m_Childs == null || m_Childs.Count <= 0)
		{
			return;
		}

		// Child i shows entry m_IndexToData + i, for at most Column children. With m_IndexToData 8
		// and Column 4, children 0 to 3 show entries 8 to 11, and any extra children are left as
		// they were.
		for(int i=0; i<m_Childs.Count; i++)
		{
			if(i >= Column )
			{
				return;
			}

			DRVColumn drvCol = m_Childs[i].GetComponent<MaterialIcon>();
			SetDataByIndex(m_IndexToData + i, drvCol);
		}
	}

	protected override void SetDataByIndex(int index, DRVColumn drvcol, bool IsInit = false)
	{
		userMaterialData info = (userMaterialData)data[index];
		MaterialIcon uMateIcon = (MaterialIcon)drvcol;

		Dictionary<string, object> tmp_data = new Dictionary<string, object>();
		tmp_data.Add("MaterialData", info);
		tmp_data.Add("ParentWindow", (UIWindow)PassingParameter["ParentWindow"]);
		uMateIcon.UpdateData( tmp_data );
	}
}
