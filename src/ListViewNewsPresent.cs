/*
 * Rebuilds the present list from userEtcData.informationDetailListItems. The old rows are cleared,
 * then each item gets a ListPartNewsPresent widget under the "result" key, parented to the grid
 * and moved to the no-blur layer. Positions are reset once at the end.
 */
using UnityEngine;
using System.Collections.Generic;

public class ListViewNewsPresent : MonoBehaviour {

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
		foreach(informationDetailItem result in masterDataManager.Instance.userEtcData.informationDetailListItems) {
			
			Dictionary<string,object> param = new Dictionary<string, object>();
			param.Add("result", result);
			UIBase Item = UIManager.LoadCommonWidget("ListPartNewsPresent", param, null, true);
			NGUITools.AddChildWithoutInstantiate(parent, Item.gameObject);
			UIUtil.RecursiveLayerChange(Item.transform, UIManager.LayerNoBlur);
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
