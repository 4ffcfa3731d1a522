/*
 * Shows the list of assets to be repaid in a scrolling list, requested from the server once the
 * window's open animation has finished. Initialize starts a coroutine that waits for the animation
 * and then sends the reserve request. The success callback reads the asset list from the master
 * data manager and fills the scroll view. While the request is pending or the animation is still
 * being waited on, a flag is set, and Hide does nothing until it is cleared.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;


/// <summary>
/// 報酬の返却確認モーダル.
/// </summary>
public class ModalPrizeRepayment : UIWindow
{
	//----------------------------------------------------------------------
	// Script inspector members.
	//----------------------------------------------------------------------
	[SerializeField] private ScrollViewSystem m_ViewSystem;
	/// <summary>
	/// Both objects are switched on or off together by ScrollBarActive, depending on how many
	/// entries the list has.
	/// </summary>
	[SerializeField]	private GameObject	m_scrollbar;
	[SerializeField]	private GameObject	m_scrollThumb;

	//----------------------------------------------------------------------
	// Members.
	//----------------------------------------------------------------------

	private List<AssetData> m_prizeList;
	// 決済完了してからモーダルを閉じる
	private bool IsWaitingResultAPI = false;
	/// <summary>
	/// Set for as long as WaitForWindowOpenAnimation runs; while true, Hide (and with it OnBack)
	/// returns without closing.
	/// </summary>
	private bool WaitingAnimation = false;

	//----------------------------------------------------------------------
	// Override base class methods.
	//----------------------------------------------------------------------

	/// <summary>
	/// 戻るボタンが押されたら
	/// </summary>
	public override void OnBack()
	{
		Hide();
	}

	public override void Initialize( Dictionary<string, object> data, System.Action<Dictionary<string, object>> cb ) {
		base.Initialize( data, cb );
		
		// The flag is raised before the coroutine starts, so a back press during the open
		// animation is ignored.
		WaitingAnimation = true;
		StartCoroutine(WaitForWindowOpenAnimation());
		
	}
	private System.Collections.IEnumerator WaitForWindowOpenAnimation() {
		yield return new WaitForEndOfFrame();
		yield return new WaitForEndOfFrame();
		while(IsAnimationPlaying()) {
			yield return new WaitForEndOfFrame();
		}
		
		SendPrizeReserveAPI();
		WaitingAnimation = false;
		
	}
	/// <summary>
	/// Sends the prize repayment reserve API
	/// </summary>
	public void SendPrizeReserveAPI()
	{
		// A call made while a request is pending is ignored. The callbacks are passed by name, so
		// the two strings must match the private method names below.
		if (!IsWaitingResultAPI) {
			// スピナー表示
			UIManager.ShowOverlay("Spinner", null);
			// API取得フラグ立てる
			IsWaitingResultAPI = true;

			// 引数格納
			APIAccessParameter param = new APIAccessParameter();
			param.m_parameterDictionary = new Dictionary<string, object>();
			// API要求
			APIAgent.Instance.Access(APIAccessId.ID.SYSTEM_RESERVE_USER_REPAYMENT, this, "SuccessPrizeReceive", "ErrorPrizeReceive", null);
		}
	}
	/// <summary>
	/// Successes the repayment API
	/// </summary>
	private void SuccessPrizeReceive()
	{
		// スピナー非表示
		UIManager.CloseOverlay("Spinner");
		IsWaitingResultAPI = false;
		// Clear runs before Init, so a second successful response rebuilds the list instead of
		// appending to it.
		m_ViewSystem.Clear();
		m_prizeList = masterDataManager.Instance.RepaymentAssetList;
		m_ViewSystem.Init();
		//遅い方式を使ってますので あとから設定
		if (m_ViewSystem.ScrollView != null)
		{
			SetPanelDepthByParent(m_ViewSystem.ScrollView.panel, 1);
		}
		
		if (m_ViewSystem.BarContainerPanel !=null)
		{
			SetPanelDepthByParent(m_ViewSystem.BarContainerPanel, 1);
		}
		
			
		// Each asset goes into its own dictionary under the "AssetData" key, and the list is
		// handed to the view as "ListPartPrizeOverview" rows.
		var lstData = new List<Dictionary<string, object>>();
		for( int i = 0; i < m_prizeList.Count ; i++){
			var data = new Dictionary<string, object>();
			data.Add("AssetData", m_prizeList[i]);
			lstData.Add(data);
		}
		m_ViewSystem.SetData("ListPartPrizeOverview", lstData, null);
		// The scrollbar is shown only for more than three rows: with 3 assets it stays hidden,
		// with 4 it is shown.
		bool holdComponent = lstData.Count >3;
		
		StartCoroutine(ScrollBarActive(holdComponent));

	}
	/// <summary>
	/// Errors the prize receive.
	/// </summary>
	private void ErrorPrizeReceive()
	{
		UIManager.CloseOverlay("Spinner");
		IsWaitingResultAPI = false;
	}
	public override void Hide(){
		if(IsWaitingResultAPI || WaitingAnimation){
			return;
		}
		base.Hide();
	}
		
	IEnumerator	ScrollBarActive( bool active )	
	{
		// The scrollbar visibility is applied one frame end after the rows are set.
		yield return new WaitForEndOfFrame();

		UIUtil.SetActive( m_scrollbar, active );
		UIUtil.SetActive( m_scrollThumb, active );
	}
}
