/*
 * A transfer menu that shows platform-specific buttons and opens the popup or page for the chosen
 * transfer route before closing itself. Initialize hides every iOS and Android object when cloud
 * backup is disabled. When it is enabled, isIos is set to true, so the iOS objects are hidden and
 * the Android ones shown. Each handler is ignored while isLock is set, and closing goes through
 * EndHide and coWaitHide, which waits for two frame ends, clears the lock and calls Hide.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class TransferPlatformSelect : UIWindow
{
	#region 変数
	
	[SerializeField] private GameObject[] m_gObjsForIos;
	[SerializeField] private GameObject[] m_gObjsForAndroid;

	private bool isLock = false;


	#endregion

	 // ポップアップ表示に渡すデータ取得
	public override void Initialize( Dictionary<string, object> data, Action<Dictionary<string, object>> cb )
	{
		base.Initialize( data, cb );
		// すべて止めるビルドオプション
		if( !masterDataManager.Instance.isEnableCloudBackup ) {
			for( int i = 0 ; i < m_gObjsForIos.Length ; i++ ) {
				m_gObjsForIos[i].SetActive( false );
			}
			for( int i = 0 ; i < m_gObjsForAndroid.Length ; i++ ) {
				m_gObjsForAndroid[i].SetActive( false );
			}
		}else{

			bool isIos;
			isIos = true;

			for( int i = 0 ; i < m_gObjsForIos.Length ; i++ ) {
				m_gObjsForIos[i].SetActive( !isIos );
			}
			for( int i = 0 ; i < m_gObjsForAndroid.Length ; i++ ) {
				m_gObjsForAndroid[i].SetActive( isIos );
			}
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

	/// <summary>
	/// 引継ぎ発行iOS
	/// </summary>
	public void TransferOutIos()
	{
		if( isLock )
		{
			return;
		}
		// Opens the iCloud description page taken from master data, then closes.
		Application.OpenURL( masterDataManager.Instance.icloudDescSiteUrl );
		EndHide();
	}

	#region Android Google Backup

	/// <summary>
	/// 引継ぎ復帰Android
	/// </summary>
	public void TransferInAndroid()
	{
		if(isLock) { return; }
		// Unlike the other handlers, the Android ones lock at once, so a second tap before the
		// delayed hide does nothing.
		isLock = true;
		Dictionary<string,object> data = new Dictionary<string, object>(); 
		// The restore variant; TransferOutAndroid opens the same popup with BACKUP.
		data.Add("transType",TransferAndroidInOut.TRANS_TYPE.RESTORE);	//バックアップを開く
		UIManager.ShowModal( "PopupTransferAndroidInOut" , data);
		EndHide();
	}

	/// <summary>
	/// 引継ぎ発行Android
	/// </summary>
	public void TransferOutAndroid()
	{
		if(isLock) { return; }
		isLock = true;
		Dictionary<string,object> data = new Dictionary<string, object>(); 
		data.Add("transType",TransferAndroidInOut.TRANS_TYPE.BACKUP);	//バックアップを開く
		UIManager.ShowModal( "PopupTransferAndroidInOut" , data);
		EndHide();
	}

	#endregion

	/// <summary>
	/// 引継ぎ発行
	/// </summary>
	public void TransferOutId()
	{
		if( isLock )
		{ 
			return;
		}
		UIManager.ShowModal("PopupTransferPrint");
		EndHide();
	}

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
		Application.OpenURL( "http://www.game-support.example/backup/#backup_iOS/" );

		EndHide();
	}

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

		// Must be cleared before Hide, which does nothing while locked.
		isLock = false;
		Hide();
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
