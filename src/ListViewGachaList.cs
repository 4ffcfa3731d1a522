/*
 * Fills a scroll grid with one ListPartGachamonster widget per monster in one gacha lineup. Load
 * clears the grid, looks up each entry's master data and orders it by rarity, then by id. It then
 * adds the widgets and repositions the grid and scroll. An anchor, when given, pins the panel
 * using the serialized offsets.
 */
using UnityEngine;
using System.Collections.Generic;

public class ListViewGachaList : MonoBehaviour {
	[SerializeField]
	private UIScrollView scrollView;
	
	[SerializeField]
	private UIPanel scrollPanel;
	
	[SerializeField]
	private UIGrid grid;
	
	//パネルをはめ込む際のオフセット値
	[SerializeField]
	private	int	left;
	
	[SerializeField]
	private	int	bottom;
	
	[SerializeField]
	private int right;
	
	[SerializeField]
	private int top;

	/// <summary>
	/// Scrollパネルを返す.
	/// </summary>
	/// <returns>Scrollパネル（UIPanel）</returns>
	public UIPanel GetUIPanel()
	{
		return scrollPanel;
	}
	
	/// <summary>
	/// lavel indexes gachaData.gachaMonsterList directly.
	/// </summary>
	public void Load(int lavel, GameObject anchor=null)
	{	
		RemoveAll();
		
		GachaData gachaData = masterDataManager.Instance.gachaData;
		
		List<GachaMonster> _monsterIDList = gachaData.gachaMonsterList[lavel];

		
		List<monsterMasterData> monsterMasterData = new List<monsterMasterData>();
		foreach (var monster in _monsterIDList) {
			monsterMasterData.Add(masterDataManager.Instance.getMonsterMasterData(monster.monsterId));
		}
		// Higher Rare comes first, with ties in ascending MonsterId. Rare 5 id 30, Rare 5 id 12
		// and Rare 4 id 1 sort as 12, 30, 1.
		monsterMasterData.Sort( (x, y) => {
			if( x.Rare != y.Rare){
				return y.Rare - x.Rare;
			}
			else{
				return x.MonsterId - y.MonsterId;
			}
		} );
			

		for (int i = 0; i < monsterMasterData.Count; ++i)
		{
			Dictionary<string, object> param = new Dictionary<string, object>();
			param.Add("monsterId", monsterMasterData[i].MonsterId);
			UIBase Item = UIManager.LoadCommonWidget("ListPartGachamonster", param);
			NGUITools.AddChildWithoutInstantiate(grid.gameObject, Item.gameObject);
		}
		
		// UIGridの再配置と、スクロールビューの位置を修正
		grid.Reposition();
		scrollView.ResetPosition();
		
		// 特殊ガチャのUIPanelのAnchorの変更
		if(anchor != null) {
			scrollPanel.SetAnchor(anchor, left, bottom, right, top);
		}
	}
	
	private void RemoveAll()
	{
		List<Transform> childList = grid.GetChildList();
		
		foreach(var target in childList)
		{
			// Detached before Destroy, because Destroy completes only at frame end and Reposition
			// in the same frame would otherwise still see the old rows.
			target.parent = null;
			Object.Destroy(target.gameObject);
		}
		// Frees assets left unreferenced by the destroyed rows.
		Resources.UnloadUnusedAssets();
	}
}
