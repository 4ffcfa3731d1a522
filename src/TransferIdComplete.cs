/*
 * Shows the transfer-ID completion notice and, on close, returns to the download title screen.
 * Initialize fills the title and info labels from one localization key, but only for labels that
 * are assigned.
 */
using System;
using System.Collections.Generic;

using UnityEngine;

public class TransferIdComplete : UIWindow 
{
	[SerializeField]
	private UILabel m_titleLabel;
	[SerializeField]
	private UILabel m_infoLabel;

	public override void Initialize( Dictionary<string, object> data, Action<Dictionary<string, object>> cb )
	{
		base.Initialize( data, cb );


		string messageKey = "TRANSFER_ID_COMPLETE_INFO_GOOGLE";

		if( m_titleLabel != null )
		{
			m_titleLabel.text = UIManager.LocalizeTitleKey( messageKey );
		}

		if( m_infoLabel != null )
		{
			m_infoLabel.text = UIManager.LocalizeKey( messageKey );
		}
	}

	#region 外部リンク

	// Goボタン押下
	public void GoButton()
	{
		// Only logs an error and hides the window.
		Debug.LogError( "illegular GoButton" );
		Hide();
	}

	// Closeボタン押下
	public void CloseButton()
	{
		// OAuth initialization is cleared only when the cloud-backup flag allows it; inactive UI
		// is then destroyed before the screen change.
		if(masterDataManager.Instance.isEnableCloudBackupBf( masterDataManager.FC_CLOUD_BACKUP_BF.TRANSFER_ID_CLEAR_OAUTH )) {
			NpOAuthController.clearInitialized();
		}

		UIManager.Internal.ForceDestroyAllInactive();
		UIManager.ChangeScreen( "ScreenDownloadTitle" ,null,null, true);
	}

	#endregion
}
