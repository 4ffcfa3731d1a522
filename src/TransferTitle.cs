/*
 * A title-screen transfer menu for restoring from an Android cloud backup or entering a transfer
 * ID. TransferInAndroid locks the window, then makes sure OAuth is initialized and the fastest
 * config has been fetched, in that order, before opening the Android restore popup. Each step
 * continues in a named callback, and any failure just unlocks. The Android button is shown only
 * when cloud backup is enabled. Closing goes through EndHide, which waits for two frame ends,
 * clears the lock and calls Hide.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class TransferTitle : UIWindow
{
	#region 変数
	
	[SerializeField] private GameObject m_btnTransAndroid;

	private bool m_isGotFastestConfig;
	/// <summary>
	/// Tells cbSuccessForOAuth to continue with the config fetch rather than the description URL
	/// request.
	/// </summary>
	private bool m_isAndroidRestore;

	private bool isLock = false;


	#endregion

	 // ポップアップ表示に渡すデータ取得
	public override void Initialize( Dictionary<string, object> data, Action<Dictionary<string, object>> cb )
	{
		base.Initialize( data, cb );

		// Androidバックアップ
		//とりあえず動的ビルドオプションだけ、画像等はそのアセットで静的に決めているので、出し分けしない。

			bool isActive;
			isActive = true;

			if(!masterDataManager.Instance.isEnableCloudBackup ) {
				isActive = false;
			}

			if( m_btnTransAndroid != null) { 
				m_btnTransAndroid.SetActive( isActive );
			}
	}

	public override void Hide( )
	{
		if( isLock )
		{
			return;
		}
		isLock = true;
		base.Hide();
	}

	#region Android Google Backup

	/// <summary>
	/// 引継ぎ復帰Android
	/// </summary>
	public void TransferInAndroid()
	{
		if(!masterDataManager.Instance.isEnableCloudBackup ) {
			return;
		}
		if( isLock )
		{
			return;
		}
		isLock = true;
		if( NpOAuthController.isInitialized() ){
			if( m_isGotFastestConfig ){
				GoAndroidInOut();
			}else{
				APIAgent.Instance.Access( APIAccessId.ID.SYSTEM_GET_FASTEST_CONF, this,"GetFastConfSuccess","GetFastConfFail" );
			}
		} else {
			m_isAndroidRestore = true;
			APIAgent.Instance.AccessOAuth( this, "cbSuccessForOAuth", "cbErrorForOAuth" );
		}
	}

	/// <summary>
	/// バックアップ or 復帰
	/// </summary>
	private void GoAndroidInOut(){
		Dictionary<string,object> data = new Dictionary<string, object>(); 
		data.Add("transType",TransferAndroidInOut.TRANS_TYPE.RESTORE);	//バックアップを開く
		UIManager.ShowModal( "PopupTransferAndroidInOut" , data);
		EndHide();
	}

	#endregion

	/// <summary>
	/// 引継ぎ復帰 PC用
	/// </summary>
	public void TransferInId()
	{
		if( isLock )
		{ 
			return;
		}
		UIManager.ShowModal("PopupTransferInput");
		EndHide();
	}

	// 引継ぎ注意事項
	public void TransferCaution()
	{
		if( isLock )
		{
			return;
		}
		// Opens the notes page without locking or closing the window.
		Application.OpenURL( "http://www.game-support.example/backup/#backup_iOS" );
	}

	private void GetUrlSuccess(){
		Application.OpenURL( masterDataManager.Instance.transferDescSiteUrl );		//iPhone 「詳しくはこちら」
		EndHide();
	}


	#region APIアクセスコールバック

	private void cbSuccessForOAuth(){
		if( m_isAndroidRestore ) {
			APIAgent.Instance.Access( APIAccessId.ID.SYSTEM_GET_FASTEST_CONF, this,"GetFastConfSuccess","GetFastConfFail" );
		}else{
			// Without the Android flag, the transfer description URL is fetched, and its failure
			// callback only unlocks.
			APIAgent.Instance.Access( APIAccessId.ID.SYSTEM_GET_TRANSFER_DESCRIPTION_URL, this,"GetUrlSuccess","UnLock" );
		}
	}

	private void cbErrorForOAuth(){
		//	ErrorOAuthLoginは引き続き行えるので、アラートを上げません。
		//  ロック解除して引き続きユーザー操作待ち。
		UnLock();
	}

	private void GetFastConfSuccess(){
		// Remembered so that later restore taps skip the config request.
		m_isGotFastestConfig = true;
		GoAndroidInOut();
	}
	private void GetFastConfFail(){
		UnLock();
	}

	#endregion

	/// <summary>
	/// 非表示にして戻る
	/// </summary>
	private void EndHide( )
	{
		StartCoroutine( coWaitHide() );
	}

	// 非表示コルーチン
	private IEnumerator coWaitHide()
	{
		// スクリプトでOnCloseボタン押した時に地味にハマるので1フレーム飛ばす。LocalPosition取りたいなら2.

		yield return new WaitForEndOfFrame();
		yield return new WaitForEndOfFrame();

		// Cleared first because Hide returns early while locked.
		isLock = false;
		Hide();
	}

	private void UnLock(){
		isLock = false;
	}

	// Backボタン押下
	public void BackButton()
	{
		if( isLock )
		{ 
			return;
		}
		OnBack();
	}
}
