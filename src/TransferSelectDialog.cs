/*
 * A transfer menu that opens the transfer input, transfer-code print or account entry popup.
 * Initialize shows the account entry object only when mailBkupFlg is set.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class TransferSelectDialog : UIWindow
{
	[SerializeField]
	private GameObject m_accountObject;
	[SerializeField]
	private float m_offset;
	[SerializeField]
	private Transform m_offsetTransform;

	#region 外部リンク

	// ポップアップを閉じる 引継ぎして終了リンク
	public void GoTransferInput()
	{
		UIManager.ShowModal( "PopupTransferInput" );
		Debug.Log( "TRANSFER INPUT" );
	}

	// 引継ぎ
	public void GoTransferIssue()
	{
		UIManager.ShowModal( "PopupTransferPrint" );
		Debug.Log( "TRANSFER ISSUE" );
	}

	// 引継ぎ
	public void GoAccount()
	{
		UIManager.ShowModal( "PopupAccountEntry" );
		Debug.Log( "TRANSFER ISSUE" );
	}

	// Backボタン押下
	public void BackButton()
	{
		OnBack();
	}
	#endregion

	public override void Initialize( Dictionary<string, object> data, Action<Dictionary<string, object>> cb )
	{
		base.Initialize( data, cb );

		if( masterDataManager.Instance.mailBkupFlg ) {
			m_accountObject.SetActive( true );
		}else{
			m_accountObject.SetActive( false );
			// When the account object is hidden, m_offsetTransform moves by m_offset on y; for
			// example, a y of 100 with an offset of -40 gives 60.
			Util.SetLocalY( m_offsetTransform, m_offsetTransform.localPosition.y+m_offset );
		}
	}

}
