/*
 * Table row whose columns are monster icons. CreateColumn reads the "Data" list from
 * PassingParameter, caches it and loads an icon per index. SetDataByIndex reuses that cached list,
 * so it depends on CreateColumn having run.
 */
using System.Collections.Generic;
using UnityEngine;

public class DRVRollAlbum : DRVRow
{
	private List<object> data;

	protected override void CreateColumn(int index)
	{
		this.data = (List<object>)this.PassingParameter["Data"];
		UIMonsterData emd = (UIMonsterData)this.data[index];
		GameObject go = MonsterManager.LoadMonsterIconPrefab(emd, null, 0);
		NGUITools.AddChildWithoutInstantiate(base.gameObject, go);
		this.m_Childs.Add(go);
	}

	protected override void UpdateColumns()
	{
		base.UpdateColumns();
	}

	protected override void SetDataByIndex(int index, DRVColumn drvcol, bool IsInit = false)
	{
		UIMonsterData emd = (UIMonsterData)this.data[index];
		((MonsterIcon)drvcol).UpdateData(emd, null);
	}
}
