/*
 * Rebuilds the news list from userEtcData.informationListItems. RemoveAll clears the old rows,
 * then each item gets a ListPartNews widget moved to the no-blur layer and parented to the grid.
 * The grid and scroll view are reset once at the end.
 */
using UnityEngine;
using System.Collections.Generic;

public class ListViewNews : MonoBehaviour {

	[SerializeField]
	private	UIScrollView	scrollView;
	
	[SerializeField]
	private UIGrid			grid;

	[SerializeField] UIPanel panel;
	
	public UIPanel GetUIPanel(){
		return panel;
	}
	
	/// <summary>
	/// ロード処理.
	/// </summary>
	public void Load ()
	{
		GameObject parent = grid.gameObject;
			
		RemoveAll();	
		foreach(informationListItem result in masterDataManager.Instance.userEtcData.informationListItems) {
			
			Dictionary<string,object> param = new Dictionary<string,object>();
			param.Add("item", result);
			UIBase Item = UIManager.LoadCommonWidget("ListPartNews", param, null, true);
			UIUtil.RecursiveLayerChange(Item.transform, UIManager.LayerNoBlur);
			NGUITools.AddChildWithoutInstantiate(parent, Item.gameObject);
		}
		
		// UIGridの再配置と、スクロールビューの位置を修正
		grid.Reposition();
		scrollView.ResetPosition();
	}
	
	/// <summary>
	/// 削除処理.
	/// </summary>
	private void RemoveAll ()
	{
		List<Transform> childList = grid.GetChildList();
		
		foreach(var target in childList)
		{
			// Detached first so that Reposition in the same frame skips rows whose Destroy only
			// completes at frame end.
			target.parent = null;
			Object.Destroy(target.gameObject);
		}
	}
}
