/*
 * Shows where a monster's pieces can be obtained, as one drop-point widget per piece type under a
 * table. Initialize loads the drop-item header and starts a coroutine that waits for the opening
 * animation before Load builds the rows. Rows come from the user's piece counts when the monster
 * has an entry there; otherwise they come from master data with a count of 0. Each row is given
 * the parent and evolution windows passed in m_data.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class ModalMonsterPieceInfo : UIWindow
{
	#region SERIALIZABLE MEMBERS
	
	[SerializeField]
	private UIPanel panel;

	[SerializeField]
	private UIScrollView scrollView;

	[SerializeField]
	private UITable table;

	[SerializeField]
	private Transform WindowDropItemPoint;

	#endregion

	#region MEMBER VARIABLES

	#endregion

	#region EVENT HANDLERS

	public override void Initialize(Dictionary<string, object> data, System.Action<Dictionary<string, object>> cb)
	{
		base.Initialize(data, cb);
		
		this.SetPanelDepthByParent(panel, 1);
		// The common drop-item widget is placed under WindowDropItemPoint, using the same data
		// this window received.
		UIManager.LoadCommonWidget("UIPrefabs/WindowDropItem", data, WindowDropItemPoint);
		StartCoroutine(_WaitToLoad());
	}

	/// <summary>
	/// Waits two frames, then until the opening animation stops, then one more frame before
	/// building the rows.
	/// </summary>
	private IEnumerator _WaitToLoad()
	{
		yield return new WaitForEndOfFrame();
		yield return new WaitForEndOfFrame();
		
		while (IsAnimationPlaying())
		{
			yield return new WaitForEndOfFrame();
		}
		
		yield return new WaitForEndOfFrame();
		
		Load();
	}

	public void Load()
	{
		GameObject table = this.table.gameObject;
		bool flag = false;
		// m_data must hold monsterId as a boxed int; it selects the user's chunk list when
		// present.
		if (masterDataManager.Instance.userMonster.monsterChunkDataList.ContainsKey((int)m_data["monsterId"]))
		{
			foreach(UserMonsterChunkData data in masterDataManager.Instance.userMonster.monsterChunkDataList[(int)m_data["monsterId"]])
			{
				Dictionary<string, object> prefabData = new Dictionary<string, object>();
				prefabData.Add("chunkData", data);
				prefabData.Add("window", this);
				prefabData.Add("ParentWindow", this.GetData<UIWindow>("ParentWindow" , null));
				if( m_data.ContainsKey("EvoleWindow") )
				{
					prefabData.Add("EvoleWindow", (UIWindow)m_data["EvoleWindow"]);
				}
				WidgetMonsterPieceDropPoint dropPoint = (WidgetMonsterPieceDropPoint)UIManager.LoadCommonWidget("ListPartMonsterPieceDropPoint", prefabData);
				// A sort suffix is added to each name because the table below sorts its children
				// alphabetically by name.
				dropPoint.gameObject.name = dropPoint.gameObject.name + "sort" + data.sortId;
				UIUtil.RecursiveLayerChange(dropPoint.transform, UIManager.LayerNoBlur);
				NGUITools.AddChildWithoutInstantiate(table, dropPoint.gameObject);
				// Scrolling is enabled only when there are more than 8 rows: 9 rows turn it on,
				// while 8 leave the view fixed.
				if (masterDataManager.Instance.userMonster.monsterChunkDataList[(int)m_data["monsterId"]].Count > 8)
				{
					flag = true;
				}
			}
		}
		else
		{
			List<MonsterChunkTable.MonsterChunkData> chunkList = MasterDataAssets.GetMonsterChunkCollectionData((int)m_data["monsterId"]);
			foreach(MonsterChunkTable.MonsterChunkData data in chunkList)
			{
				// 0個から
				UserMonsterChunkData userdata = new UserMonsterChunkData(data.MonsterChunkId, data.SortId, data.NeedNum, 0);
				Dictionary<string, object> prefabData = new Dictionary<string, object>();
				prefabData.Add("chunkData", userdata);
				prefabData.Add("window", this);
				prefabData.Add("ParentWindow", this.GetData<UIWindow>("ParentWindow" , null));
				if (m_data.ContainsKey("EvoleWindow"))
				{
					prefabData.Add("EvoleWindow", (UIWindow)m_data["EvoleWindow"]);
				}
				WidgetMonsterPieceDropPoint dropPoint = (WidgetMonsterPieceDropPoint)UIManager.LoadCommonWidget("ListPartMonsterPieceDropPoint", prefabData);
				dropPoint.gameObject.name = dropPoint.gameObject.name + "sort" + userdata.sortId;
				UIUtil.RecursiveLayerChange(dropPoint.transform, UIManager.LayerNoBlur);
				NGUITools.AddChildWithoutInstantiate(table, dropPoint.gameObject);
				if (chunkList.Count > 8)
				{
					flag = true;
				}
			}
		}
		// Rows are laid out by name order, the scroll view is reset to its start, and it is then
		// enabled or disabled by the row count.
		this.table.sorting = UITable.Sorting.Alphabetic;
		this.table.GetChildList();
		this.table.Reposition();
		this.scrollView.ResetPosition();
		this.scrollView.enabled = flag;
	}
	#endregion
}
