/*
 * A PC transfer menu that opens the transfer-code print popup or the transfer notes page and then
 * closes itself. Button handlers ignore taps while isLock is set. EndHide waits for two frame ends
 * in coWaitHide, clears the lock and calls Hide, which locks again so later taps and a second Hide
 * do nothing.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

///////////////////////////////////////////////////////////////////////
///	引継ぎアカウント登録ポップアップ作成
/// 旧：PopupAccountEntryDialog  
///////////////////////////////////////////////////////////////////////
public class TransferPlatformPc : UIWindow
{
	#region 変数

	private bool isLock = false;


	#endregion

	 // ポップアップ表示に渡すデータ取得
	public override void Initialize( Dictionary<string, object> data, Action<Dictionary<string, object>> cb )
	{
		base.Initialize( data, cb );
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

	// 引継ぎ注意事項
	public void TransferCaution()
	{
		if( isLock )
		{
			return;
		}
		Application.OpenURL( masterDataManager.Instance.transferDescSiteUrl );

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

		// Cleared here because Hide returns early while the lock is set.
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
