/*
 * Close button clears OAuth initialization when the cloud-backup flag allows, destroys inactive UI
 * and returns to the download title screen.
 */
using UnityEngine;

public class TransferCloseDialog : UIWindow 
{
	#region 外部リンク

	// Closeボタン押下
	public void CloseButton()
	{
		if(masterDataManager.Instance.isEnableCloudBackupBf( masterDataManager.FC_CLOUD_BACKUP_BF.TRANSFER_ID_CLEAR_OAUTH )) {
			NpOAuthController.clearInitialized();
		}

		UIManager.Internal.ForceDestroyAllInactive();
		UIManager.ChangeScreen( "ScreenDownloadTitle" ,null,null, true);
	}

	#endregion
}
