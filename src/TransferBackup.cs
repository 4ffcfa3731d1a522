/*
 * Shows the account found in a loaded cloud backup and lets the player restore it on this device.
 * Initialize locks the window, stops pending first-run work and requests the backup's user info;
 * GetUserSuccess then fills the labels, and GetUserFail closes the window. OnYes asks for
 * confirmation and starts the restore. coFinalizeRestore waits, finalizes, logs in through OAuth
 * and registers this device, retrying the OAuth or device call on failure. The isLock flag is
 * shared by every step: Hide and the buttons do nothing while it is set, so each path that closes
 * clears it just before calling Hide.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class TransferBackup : UIWindow 
{
	[SerializeField]
	private UILabel m_titleLabel;
	[SerializeField]
	private UILabel m_messageLabel;
	[SerializeField]
	private UILabel m_userCodeLabel;
	[SerializeField]
	private UILabel m_userNameLabel;
	[SerializeField]
	private UILabel m_rankLabel;
	[SerializeField]
	private UILabel m_arenaRankLabel;
	[SerializeField]
	private GameObject m_visibleRoot;

	/// <summary>
	/// Set while a request or modal is in progress; Hide also sets it, so a second Hide call
	/// returns early.
	/// </summary>
	bool isLock;

	public override void Initialize( Dictionary<string, object> data, Action<Dictionary<string, object>> cb )
	{
		base.Initialize( data, cb );
		// One key supplies both the title and the message text.
		string messageKey = "TRANSFER_BACKUP_NOTICE_GOOGLE";

		if( m_titleLabel != null )
		{
			m_titleLabel.text = UIManager.LocalizeTitleKey( messageKey );
		}

		if( m_messageLabel != null )
		{
			m_messageLabel.text = UIManager.LocalizeKey( messageKey );
		}

		// ユーザID表示
		m_userCodeLabel.text = Singleton<CloudDataManager>.Instance.GetLoadedUserCode();

		// The account details stay hidden until GetUserSuccess fills them in.
		m_visibleRoot.SetActive( false );

		// Locks the window so Hide and the buttons are ignored until the user-info request
		// finishes.
		isLock = true;

		Singleton<FirstExecManager>.Instance.cancelRewardCodeSend();
		Singleton<FirstExecManager>.Instance.cancelForceTransit(true);

		UIManager.ShowOverlay( "Spinner" );

		// The callbacks are named as strings; APIAgent calls GetUserSuccess or GetUserFail on this
		// component, and either one closes the spinner shown above.
		APIAgent.Instance.Access( APIAccessId.ID.GET_ANY_USERINFO, this, "GetUserSuccess", "GetUserFail", null, false );
	}

	public override void Hide( )
	{
		// Returns without closing while locked, so callers that want to close must clear isLock
		// first.
		if( isLock )
		{
			return;
		}
		isLock = true;

		base.Hide();
	}

	// ユーザ情報取得成功
	private void GetUserSuccess()
	{
		UIManager.CloseOverlay( "Spinner" );

		AnyUserInfo aUserInfo = Singleton<CloudDataManager>.Instance.bkupUserInfo;

		// A missing backup record or a FIELD status means this backup can no longer be restored:
		// the loaded save data is cleared, the player is told, and the window closes.
		if( aUserInfo == null || aUserInfo.ResStatus == USER_STATUS.FIELD ){

			//uuid changed.
			if( masterDataManager.Instance.isEnableFastConfReport( masterDataManager.FC_SB_REPORT_BF.CLOUD_BACK_UUID_CHANGED )){
				string targetStr = " deadUuid:" + Singleton<CloudDataManager>.Instance.GetLoadedUuid() + " deadUCode" + Singleton<CloudDataManager>.Instance.GetLoadedUserCode() + " guid:" + NpDeviceInfoController.GetGuid();
				UIUtil.reportGeneralLog( targetStr, UIUtil.GENERAL_LOG_TYPE.TYPE_CLOUD_BACK_UUID_CHANGED );
			}

			Singleton<CloudDataManager>.Instance.ClearSaveData(true);
		
			Dictionary<string, object> modalData = new Dictionary<string, object>();
			modalData .Add( "Title", UIManager.LocalizeTitleKey( "TRANSFER_BACKUP_ALREADY_TRANS" ) );
			modalData .Add( "Message", UIManager.LocalizeKey( "TRANSFER_BACKUP_ALREADY_TRANS" ) );
			UIManager.ShowModal( "ModalMessage", modalData, delegate( Dictionary<string, object> result )
				                      	{
				                      		// Unlocks first because Hide returns early while
				                      		// isLock is set.
				                      		isLock = false;
				                      		Hide();
				                      	}, false);
			return;
		}

		m_userNameLabel.text = aUserInfo.UserName;
		m_rankLabel.text = aUserInfo.Level.ToString();
		m_arenaRankLabel.text = aUserInfo.ClassName;
		// Reveals the filled account details and unlocks the buttons.
		m_visibleRoot.SetActive( true );
		isLock = false;
	}

	// ユーザ情報取得失敗
	private void GetUserFail()
	{
		isLock = false;
		UIManager.CloseOverlay( "Spinner" );
		// Marks the backup load for a retry before closing.
		Singleton<CloudDataManager>.Instance.isNeedRetryLoadBackup = true;
		Hide();
	}

	// 復帰ボタン押下
	public void OnYes()
	{
		if( isLock )
		{
			return;
		}

		isLock = true;

		Dictionary<string,object> data = new Dictionary<string, object>();
		data .Add( "Title", UIManager.LocalizeTitleKey("TRANSFER_BACKUP_RESTORE_CONFIRM"));

		data .Add( "Message", UIManager.LocalizeKey("TRANSFER_BACKUP_RESTORE_CONFIRM"));
		data .Add( "Layout", ModalMessage.Layout.TWO_BUTTON );
		data .Add( "DisableTimer", 2f);

		UIManager.ShowModal( "ModalMessage", data,
		                    delegate(Dictionary<string, object> result) {
		                    	// Only the responses success and cancel are acted on.
		                    	if( result.ContainsKey("Response") ) {
		                    		string selectId = (string)result["Response"];

									if( selectId.Equals( "success" ) )																	//「はい」
									{
										// The restore starts only when the network is up and
										// RestoreUserWithLoadedBackup reports true; otherwise the
										// choice is handled like a cancel.
										if( !UIUtil.isNetworkDead( )
											&& Singleton<CloudDataManager>.Instance.RestoreUserWithLoadedBackup() )
										{
											// 復帰処理開始
											UIManager.ShowOverlay( "Spinner" );
											// The spinner stays up until SaveLatestDeviceSuccess
											// closes it.
											StartCoroutine( coFinalizeRestore() );
										}else{
											//オフラインに切り替わるタイミングで最後のロードcompejeが帰ってくると
											//isNeedRetryLoadBackup をクリアする前に帰ってきた場合 isNeedRetryLoadBackup false のまま復帰ボタンに行くため
											//ネットワーク死んでたらreject扱い

											Singleton<CloudDataManager>.Instance.isNeedRetryLoadBackup = true;

											isLock = false;
											Hide();
										}
									}
		                    		else if( selectId.Equals( "cancel" ) )																		//「いいえ」
		                    		{
		                    			// ロード失敗扱い
		                    			Singleton<CloudDataManager>.Instance.isNeedRetryLoadBackup = true;

		                    			isLock = false;
		                    			Hide();
		                    		}
		                    	}
		                    });

	}

	// 復帰終了
	private IEnumerator coFinalizeRestore()
	{
		// Waits for two frame ends and then one more second before finalizing the restore.
		yield return new WaitForEndOfFrame();
		yield return new WaitForEndOfFrame();
		yield return new WaitForSeconds( 1f );

		Singleton<CloudDataManager>.Instance.FinalizeRestoreUserWithLoadedBackup( );
		
		// After OAuth succeeds, cbSuccessForOAuth registers this device. On an error,
		// cbErrorForOAuth runs this whole coroutine again, including the finalize call.
		APIAgent.Instance.AccessOAuth( this, "cbSuccessForOAuth", "cbErrorForOAuth" );
	}

	void cbSuccessForOAuth(){
		APIAgent.Instance.Access( APIAccessId.ID.SAVE_LATEST_USER_DEVICE, this, "SaveLatestDeviceSuccess", "SaveLatestDeviceFail", null, false );
	}

	void cbErrorForOAuth(){
		Debug.LogWarning( "coFinalizeRestore cbErrorForOAuth" );
		StartCoroutine( coFinalizeRestore() );
	}

	/// <summary>
	/// 機種変更での復帰時 復帰デバイスをサーバに登録する機能がレスポンス到達した時点で呼び出されます。
	/// </summary>
	private void SaveLatestDeviceSuccess(){
		Debug.Log("<color=magenta>resultUpdateLatestDevice:" + Singleton<CloudDataManager>.Instance.resultUpdateLatestDevice + "</color>");

		UIManager.CloseOverlay( "Spinner" );

		// ===アーカイブスで無理矢理決めたので とりあえずエラーチェックだけ入れておく。
		if( Singleton<CloudDataManager>.Instance.resultUpdateLatestDevice < 1 
		 || Singleton<CloudDataManager>.Instance.resultUpdateLatestDevice > 3 ) {
			// Values outside 1 to 3 are only logged and the flow continues either way; for
			// example, 0 or 4 logs an error and 2 does not.
			Debug.LogError( "resultUpdateLatestDevice=" + Singleton<CloudDataManager>.Instance.resultUpdateLatestDevice );
		}

		// Android機種変更で復帰時 復帰デバイスをサーバに登録フラグ 0
		Singleton<CloudDataManager>.Instance.SetCloudBitFlag(CloudDataManager.CLOUD_PREFS_BITFLAG.NEED_LATEST_DEVICE_UPDATE, false);

		// Signs out after the configured delay unless the skip flag is on; in that case auto
		// sign-in is enabled instead.
		if(!masterDataManager.Instance.isEnableCloudBackupBf( masterDataManager.FC_CLOUD_BACKUP_BF.SKIP_SIGNOUT_AFTER_SIGNIN_ANDROID )){
			Singleton<CloudDataManager>.Instance.SignOut(masterDataManager.Instance.fastConfCloudSignOutDelaySec);    // サインアウト
		}else{
			Singleton<CloudDataManager>.Instance.SetAutoSignIn(true);
		}

		// 復帰成功メッセージ
		Dictionary<string,object> data = new Dictionary<string, object>();
		data .Add( "Title", UIManager.LocalizeTitleKey("TRANSFER_CAUTION_03"));

		data .Add( "Message", UIManager.LocalizeKey("TRANSFER_CAUTION_03"));
		data .Add( "Layout", ModalMessage.Layout.ONE_BUTTON );
		UIManager.ShowModal( "ModalMessage", data,
		                    delegate(Dictionary<string, object> result) {
			// Once the success modal is closed, the window unlocks, hides and loads the download
			// title screen.
			isLock = false;
			Hide();
			UIManager.ChangeScreen("ScreenDownloadTitle", null, null, true);
		});
	}

	private void SaveLatestDeviceFail(){
		// まだOAuthが有効になってない場合 OAuthログインしてやり直し
		if( !NpOAuthController.isInitialized() ){
			APIAgent.Instance.AccessOAuth( this, "cbSuccessForOAuth", "cbErrorForOAuth" );
		}else{
			APIAgent.Instance.Access( APIAccessId.ID.SAVE_LATEST_USER_DEVICE, this, "SaveLatestDeviceSuccess", "SaveLatestDeviceFail", null, false );
		}
	}


	// 戻るボタン押下
	public void OnNo()
	{
		if( isLock )
		{
			return;
		}

		isLock = true;

		// 確認なしで戻る
		isLock = false;
		Hide();
	}
}
