using System;
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class AndAppManager : MonoBehaviour
{
	public static readonly int ERROR_NETWORK = -21000;				/* 通信エラー */
	public static readonly int ERROR_USER_EXIST = -21061;			/* ユーザーはすでに存在してます */
	public static readonly int ERROR_USER_NOT_FOUNT = -21062;		/* ユーザーがみつかりません */

	/// <summary>
	/// Holds the error code shown by the ERROR_INIT dialog; RestoreUserData sets it to
	/// 14.ToString("D3"), which is "014", so the dialog reads "code : 014". An empty value leaves
	/// the code line out.
	/// </summary>
	private static string m_errorCode	= String.Empty;
	/// <summary>
	/// Keeps ShowModal from stacking dialogs; each ShowModal branch clears it again, the default
	/// branch before the dialog opens and the others in their button callback.
	/// </summary>
	private static bool IsModalOpen		= false;
	/// <summary>
	/// Callbacks in this class move the flow forward by writing the next step here rather than
	/// calling it directly.
	/// </summary>
	private static INIT_STATUS m_initStatus	= INIT_STATUS.NONE;
	/// <summary>
	/// Picks which dialog ShowModal builds. ShowModal resets it to NONE before opening, so a button
	/// callback that sets it again queues the next dialog.
	/// </summary>
	private static NG_STATUS m_ngStatus	= NG_STATUS.NONE;

	/* andApp情報 */
	public static AndAppData AndAppInfo		= null;

	/* cancel button cap */
	private static readonly string CANCEL_BTN_TXT = "戻る";

	/* game start button cap */
	private static readonly string GAME_START_TXT = "ゲーム開始";

	/* gamestart confirm title */
	private static readonly string PC_START_CONFIRM_TITLE = "ゲーム開始確認";

	/* gamestart comfirm */
	private static readonly string PC_START_CONFIRM = "新規でゲームを開始すると、AndAppクライアントをアンインストールし、再度インストールしないと途中から[ff8800]スマートフォン版のデータを連携することができません。" + "[FFFFFF]" + "\n新規でゲームを開始してよろしいですか。";


	/* 初期化状態 */
	private enum INIT_STATUS
	{
		NONE,
		INITIALIZE_WAIT,
		INITIALIZED,
		GET_TOKEN,
		GET_TOKEN_WAIT,
		SAVE_USE_DEVICE,
		SAVE_USE_DEVICE_WAIT,
		CHECK_TOCKEN,
		CHECK_TOCKEN_WAIT,
		SAVE_USER,
		SAVE_USER_WAIT,
		SHOW_CODE_WINDOW,
		SHOW_CODE_WINDOW_WAIT,
		RESTORE_USER,
		RESTORE_USER_WAIT,
		RESET_START,
		RESET_START_WAIT,
		PLAY_NG,
		PLAY_OK,
		CANCEL,
	}

	/* NG状態 */
	private enum NG_STATUS
	{
		NONE,
		ERROR_INIT,
		ERROR_INIT_TOKEN,
		ERROR_LOCAL_EXIST,
		ERROR_ANDAPP_EXIST,
		ERROR_USER_ENTRY,
		ERROR_USER_SERVER_ENTRY,

		ERROR_USER_NOT_FOUND,
		ERROR_SAVE_USER_CONFIRM,
	}

	public class AndAppData
	{
		public string UserId;								/* userId */
		public string IdToken;								/* token */
		public string UuId;									/* uuid  AndApp Player ID*/
		public string PuKey;									/* key */
		public REF_STATUS PcRef;

		public enum REF_STATUS
		{
			NONE,
			REF_OK,
			REF_OTHER,
			REF_RESET,
			/// <summary>
			/// INIT is an alias of NONE and compares equal to it.
			/// </summary>
			INIT = NONE,
		}

		public AndAppData()
		{
			/* 変数初期化 */
			UserId			= string.Empty;
			IdToken			= string.Empty;
			UuId			= null;
			// Each new AndAppData gets a key from NpLocalDbController.createKey(). UuId starts as
			// null, while the ids start empty; the restore check treats both as missing.
			PuKey			= NpLocalDbController.createKey();
			PcRef			= REF_STATUS.NONE;
		}

		/* AndAppPlayerIDを取得する */
		public string AndAppPlayerID
		{
			get
			{
				// Always returns null; the value is not built from UuId.
				return null;
			}
		}
	}

	/* ゲームオブジェクト */
	private static GameObject m_go = null;
	private static AndAppManager m_instance = null;

	/* シングルトンでインスタンスを取得 */
	public static AndAppManager Instance
	{
		// Created lazily on first access. The host GameObject is marked DontDestroyOnLoad, so the
		// component and its coroutines survive scene changes.
		get
		{
			if( m_instance == null ) 
			{
				m_go = new GameObject("SINGLETON::AndAppManager");
				DontDestroyOnLoad(m_go);
				m_instance = m_go.AddComponent<AndAppManager>();
			}

			return m_instance;
		}
	}

	/* SDK初期化状態 */
	public static bool IsSdkInitialized
	{
		get
		{
			// These three flags are constants here: start is always allowed and never cancelled.
			return true;
		}
	}

	/* ゲームスタートが許可されているか */
	public static bool IsAllowGameStart
	{
		get
		{
			return true;
		}
	}

	/* ユーザ側でゲームスタートをキャンセルしたか */
	public static bool IsStartCancel	
	{
		get
		{
			return false;
		}
	}

	public void InitAndAppSdk( System.Action cb = null )
	{
	}

	/* 指定したユーザー情報として登録する */
	public void InitAndAppUser()
	{
		// The callback only records SAVE_USE_DEVICE and runs whenever InitAndAppSdk invokes it.
		InitAndAppSdk( () =>
		{
			m_initStatus = INIT_STATUS.SAVE_USE_DEVICE;
		});
	}

	private void GetToken()
	{
	}

	/* PC移行をして良いか */
	private void ShowTransModal()
	{
		Dictionary<string, object> argment = new Dictionary<string, object>();
		argment["export"]	= false;
		// "Response" equal to "success" moves on to restoring the server user. Any other result,
		// including a missing key, reboots the game.
		UIManager.ShowModal("ModalPcTransferPrint", argment, (Dictionary<string, object> res) =>
			{
				if( res.ContainsKey( "Response" ) && res["Response"].Equals( "success" ) )
				{
					m_initStatus = INIT_STATUS.RESTORE_USER;
				}
				else
				{
					ReBootGame();
				}
			}, false );
	}

	public void ShowTransModalInGame( System.Action cb )
	{
		Dictionary<string, object> argment = new Dictionary<string, object>();
		argment["export"]	= false;
		// Same dialog as ShowTransModal, but a non-success result resets the flow to NONE and
		// calls cb instead of rebooting.
		UIManager.ShowModal("ModalPcTransferPrint", argment, (Dictionary<string, object> res) =>
			{
				if( res.ContainsKey( "Response" ) && res["Response"].Equals( "success" ) )
				{
					m_initStatus = INIT_STATUS.RESTORE_USER;
				}
				else
				{
					m_initStatus = INIT_STATUS.NONE;
					if( cb != null )
					{
						cb();
					}
				}
			}, false );
	}

	public void ReBootGame()
	{
	}

	private void StartNewUser()
	{
	}

	/* データの上書きモーダル表現 */
	private static void ShowModal()
	{

		/* モーダル開いてたら処理しない */
		if( IsModalOpen )
		{
			return;
		}
		IsModalOpen = true;

		Dictionary<string, object> argment = new Dictionary<string, object>();
		string bodyMsg	= String.Empty;
		System.Action<System.Collections.Generic.Dictionary<string, object>> cb	= null;
		// Any status without a case, such as ERROR_INIT_TOKEN or ERROR_ANDAPP_EXIST, falls to
		// default. There cb stays null and the message stays empty.
		switch( m_ngStatus )
		{
		case NG_STATUS.ERROR_INIT:
			bodyMsg = "ゲームを開始出来ませんでした" + "\\n";
			if( !m_errorCode.Equals( string.Empty ) )
			{
				bodyMsg += "code : " + m_errorCode;
			}
			cb = ( Dictionary< string, object > res ) =>
			{
				m_initStatus	= INIT_STATUS.CANCEL;
				IsModalOpen		= false;
			};
			break;
		case NG_STATUS.ERROR_LOCAL_EXIST:
			bodyMsg = string.Format( "既にユーザーが存在します。" + "\\n" + "AndApp UserId:{0}" + "\\n" + "AndAoo UuId:{1}" + "\\n" + "AndAoo Pukey:{2}" + "\\n" + "Local UserId:{3}" + "\\n" + "YES:サーバーuserで上書き" + "\\n" + " NO:Localで上書き", AndAppInfo.UserId, AndAppInfo.UuId, AndAppInfo.PuKey, NpOAuthController.getUserId() );
			argment["Layout"] = ModalMessage.Layout.TWO_BUTTON;
			// UIUtil.GetData returns "cancel" when "Response" is absent, so closing without a
			// choice counts as NO.
			cb = ( Dictionary< string, object > res ) =>
			{
				// YES restores the server user; NO keeps the local data and saves it to the server.
				if( UIUtil.GetData< string >( res, "Response", "cancel" ).Equals( "success" ) )
				{
					m_initStatus	= INIT_STATUS.RESTORE_USER;
				}
				else
				{
					m_initStatus	= INIT_STATUS.SAVE_USER;
				}
				IsModalOpen	= false;
			};
			break;
		case NG_STATUS.ERROR_USER_NOT_FOUND:
			bodyMsg = UIManager.LocalizeKey( "PC_GAME_START_CONFIRM", "新規で開始しますか\nモバイル連携する場合は連携情報を入力してください" );
			argment["Layout"] = ModalMessage.Layout.TWO_BUTTON_TEXT;
			argment["NoBtnText"] = UIManager.LocalizeKey( "PC_REF_CODE", "モバイル連携" );
			argment["YesBtnText"] = GAME_START_TXT;
			argment["closeOutsideTouch"	] = false;
			cb = ( Dictionary< string, object > res ) =>
			{
				if( UIUtil.GetData< string >( res, "Response", "cancel" ).Equals( "success" ) )
				{
					// YES does not start yet; it switches to the ERROR_SAVE_USER_CONFIRM dialog,
					// and its NO switches back here, so the two dialogs alternate until a final
					// choice.
					m_ngStatus = NG_STATUS.ERROR_SAVE_USER_CONFIRM;
				}
				else
				{
					m_initStatus	= INIT_STATUS.SHOW_CODE_WINDOW;
				}
				IsModalOpen = false;
			};
			break;
		case NG_STATUS.ERROR_SAVE_USER_CONFIRM:
			argment["Title"] = UIManager.LocalizeTitleKey( "PC_START_CONFIRM", PC_START_CONFIRM_TITLE );
			bodyMsg = UIManager.LocalizeKey( "PC_START_CONFIRM", PC_START_CONFIRM );
			argment["Layout"] = ModalMessage.Layout.TWO_BUTTON_TEXT;
			argment["NoBtnText"] = CANCEL_BTN_TXT;
			argment["YesBtnText"] = GAME_START_TXT;
			argment["closeOutsideTouch"	] = false;
			cb = ( Dictionary< string, object > res ) =>
			{
				if( UIUtil.GetData< string >( res, "Response", "cancel" ).Equals( "success" ) )
				{
					m_initStatus = INIT_STATUS.SAVE_USER;
				}
				else
				{
					m_ngStatus = NG_STATUS.ERROR_USER_NOT_FOUND;
				}
				IsModalOpen = false;
			};
			break;
		case NG_STATUS.ERROR_USER_ENTRY:
		case NG_STATUS.ERROR_USER_SERVER_ENTRY:
			bodyMsg = "ユーザー登録に失敗しました";
			cb = ( Dictionary< string, object > res ) =>
			{
				m_initStatus	= INIT_STATUS.CANCEL;
				IsModalOpen		= false;
			};
			break;
		default:
			Debug.LogError( "エラー未定義:" + m_ngStatus.ToString() );
			m_initStatus	= INIT_STATUS.CANCEL;
			IsModalOpen		= false;
			break;
		}
		// Cleared before the modal opens, so a callback that sets m_ngStatus is not overwritten by
		// this line.
		m_ngStatus = NG_STATUS.NONE;

		UIManager.CloseOverlay("SpinnerBottomLeft");
		argment.Add( "Message", bodyMsg );
		UIManager.ShowModal( "ModalMessage", argment, cb, false );
	}

	/* ユーザーデータの復元 */
	private void RestoreUserData()
	{
		// The backup ids come from the static AndAppInfo, which ClearLocalData does not touch.
		string userId	= AndAppInfo.UserId;
		string uuid	= AndAppInfo.UuId;
		string pukey	= AndAppInfo.PuKey;

		// Read before ClearLocalData, whose PlayerPrefs.DeleteAll would erase it, and written back
		// after the ids.
		int aseetFixed	= PlayerPrefs.GetInt( "ResetAssetsv102", 0 );

		DebugEx.LogLime( "try restore bkupUsrId:" + userId + " bkupUuid:" + uuid + " bkupPukey set:" + !string.IsNullOrEmpty( pukey ) );

		// All three values must be non-empty. If any is null or empty, nothing is cleared and the
		// flow stops with ERROR_INIT and code "014".
		if( string.IsNullOrEmpty( userId ) ||
			string.IsNullOrEmpty( uuid ) ||
			string.IsNullOrEmpty( pukey ) )
		{
			Debug.LogError( "restore faild bkupUsrId:" + userId + " bkupUuid:" + uuid + " bkupPukey set:" + !string.IsNullOrEmpty( pukey ) );
			m_errorCode = 14.ToString( "D3" );
			m_initStatus = INIT_STATUS.PLAY_NG;
			m_ngStatus = NG_STATUS.ERROR_INIT;
			return;
		}

		/* ローカルデータを削除する */
		ClearLocalData();

		DebugEx.LogLime( "save uuid:" + uuid );

		// The ids are stored encrypted with NpAesController.EncryptRJ256 under the keys "userId",
		// "PerUserKey" and "uuid".
		PlayerPrefs.SetString( "userId", NpAesController.EncryptRJ256( userId ) );
		PlayerPrefs.SetString( "PerUserKey", NpAesController.EncryptRJ256( pukey ) );
		PlayerPrefs.SetString( "uuid", NpAesController.EncryptRJ256( uuid ) );
		PlayerPrefs.SetInt( "ResetAssetsv102", aseetFixed );

		// Marks agreement, first download and gacha retry as done for the restored user; these
		// client flags were wiped by ClearLocalData.
		ClientDataMgr.SetClientFlag( ClientDataMgr.DATA_ID.SYSTEM_AGREEMENT, true );
		ClientDataMgr.SetClientFlag( ClientDataMgr.DATA_ID.FIRST_DOWNLOAD_COMPLETE, true );
		ClientDataMgr.SetClientFlag( ClientDataMgr.DATA_ID.RETRY_GACHA_FIXED, true );
		
		ClientDataMgr.SaveAll();
		PlayerPrefs.Save();
		UIManager.ShowOverlay( "Spinner", null, null );

		StartCoroutine( coFinalizeRestore() );

	}

	IEnumerator coFinalizeRestore()
	{
		// Finalizing waits two frame ends and then one second before touching the backup and
		// OAuth.
		yield return new WaitForEndOfFrame();
		yield return new WaitForEndOfFrame();
		yield return new WaitForSeconds( 1.0f );

		CloudDataManager.Instance.FinalizeRestoreUserWithLoadedBackup();
		// Callbacks are method names given as strings, so renaming SaveDevice or TokenApiFaild
		// breaks this call. Success goes on to SaveDevice, which reboots the game once the device
		// is recorded.
		APIAgent.Instance.AccessOAuth( this, "SaveDevice", "TokenApiFaild" );
	}

	private void SaveDevice()
	{
		APIAgent.Instance.Access( APIAccessId.ID.SAVE_LATEST_USER_DEVICE, this, "ReBootGame", "SaveLatestFaild" );
	}

	/* ローカルデータを削除する */
	private void ClearLocalData()
	{
		if( WorldMapDataManager.IsCreated )
		{
			WorldMapDataManager.Instance.DestroyDataManager();
		}

		ClientDataMgr.ClearAll();
		// Deletes every PlayerPrefs key, not only the user's. Callers that need a value kept must
		// read it first.
		PlayerPrefs.DeleteAll();
		PlayerPrefs.Save();

		TeldevoPrefs.DeleteAllForUserChange();

		masterDataManager.Instance.userMonster.GetUserMonsterDataList().Clear();

		UIUtil.deleteGeneralNotifyFile();

		// The tutorial flag is set after the agent is destroyed, so it lands on whatever
		// DataAgent.Instance returns afterwards.
		DataAgent.DestoryDataAgent();

		UIManager.Internal.ForceDestroyAllInactive();

		TutorialManager.DestroyManager();

		DataAgent.Instance.ReSyncLocalSubTutorial = true;
	}

	private void ResetStart()
	{
		// Unlike RestoreUserData, no ids are written back; the finalize steps run on cleared local
		// data.
		ClearLocalData();

		UIManager.ShowOverlay( "Spinner", null, null );

		StartCoroutine( coFinalizeRestore() );
	}

	/* 最新の登録Device情報として更新 */
	private IEnumerator SaveLatestDevice()
	{
		APIAgent.Instance.Access( APIAccessId.ID.SAVE_LATEST_USER_DEVICE, this, "SaveLatestSuccess", "SaveLatestFaild" );
		// The coroutine only sends the request and ends at once. The result arrives through
		// SaveLatestSuccess or SaveLatestFaild.
		yield break;
	}

	private void SaveLatestSuccess()
	{
		m_initStatus = INIT_STATUS.GET_TOKEN;
	}

	private void SaveLatestFaild()
	{
		m_initStatus = INIT_STATUS.PLAY_NG;
		m_ngStatus = NG_STATUS.ERROR_INIT;
	}

	/* Token検証、Andapp id使用状況を確認する */
	private IEnumerator RequestToken()
	{
		// Reset to NONE so that, unless PcRef is changed before TokenApiSuccess runs, the result
		// falls to the default branch, user not found.
		AndAppInfo.PcRef = AndAppData.REF_STATUS.NONE;

		APIAccessParameter param	= new APIAccessParameter();
		param.m_parameterDictionary	= new  Dictionary<string, object>();
		param.m_parameterDictionary["type"]	= 4;
		param.m_parameterDictionary["chkUserId"]		= NpOAuthController.getUserId();
		param.m_parameterDictionary["IdToken"]	= AndAppInfo.IdToken;

		APIAgent.Instance.Access( APIAccessId.ID.SYSTEM_CHECK_PC_USER, this, "TokenApiSuccess", "TokenApiFaild", param );

		yield break;
	}

	private void TokenApiSuccess()
	{
		// REF_OK plays on, REF_OTHER restores the server user, and REF_RESET clears local data and
		// restarts.
		switch( AndAppInfo.PcRef )
		{
		case AndAppData.REF_STATUS.REF_OK:
			m_initStatus =  INIT_STATUS.PLAY_OK;
			break;
		case AndAppData.REF_STATUS.REF_OTHER:
			m_initStatus = INIT_STATUS.RESTORE_USER;
			break;
		case AndAppData.REF_STATUS.REF_RESET:
			/* 退避ユーザなのでリスタートへ */
			m_initStatus = INIT_STATUS.RESET_START;
			break;
		default:
			/* 該当なし */
			m_initStatus = INIT_STATUS.PLAY_NG;
			m_ngStatus = NG_STATUS.ERROR_USER_NOT_FOUND;
			break;
		}
	}

	private void TokenApiFaild()
	{
		m_initStatus = INIT_STATUS.PLAY_NG;
		m_ngStatus = NG_STATUS.ERROR_INIT_TOKEN;
	}

	/* サーバーに保存する */
	private void RequestSaveUser()
	{
		AndAppInfo.PcRef = AndAppData.REF_STATUS.NONE;

		APIAccessParameter param	= new APIAccessParameter();
		param.m_parameterDictionary	= new  Dictionary<string, object>();
		param.m_parameterDictionary["type"]		= 4;
		param.m_parameterDictionary["ctrlType"]			= 1;
		param.m_parameterDictionary["IdToken"]			= AndAppInfo.IdToken;
		// Sends the per-user key encrypted as dataKey along with the token.
		param.m_parameterDictionary["dataKey"]			= NpAesController.EncryptRJ256( AndAppInfo.PuKey );

		APIAgent.Instance.Access( APIAccessId.ID.SYSTEM_UPDATE_PC_USER, this, "SaveApiSuccess", "SaveApiFaild", param );
	}

	private void SaveApiSuccess( APIAccessCallbackArgument arg )
	{
		// The outcome depends on the step already recorded. From SAVE_USER_WAIT play starts; from
		// RESTORE_USER_WAIT the restore runs. Any other status is reported as a failed server
		// entry.
		if(  m_initStatus == INIT_STATUS.SAVE_USER_WAIT )
		{
			m_initStatus = INIT_STATUS.PLAY_OK;
		}
		else if(  m_initStatus == INIT_STATUS.RESTORE_USER_WAIT )
		{
			RestoreUserData();
		}
		else
		{
			m_initStatus = INIT_STATUS.PLAY_NG;
			m_ngStatus = NG_STATUS.ERROR_USER_SERVER_ENTRY;
		}
	}

	private void SaveApiFaild()
	{
		m_initStatus = INIT_STATUS.PLAY_NG;
		m_ngStatus = NG_STATUS.ERROR_USER_SERVER_ENTRY;
	}

	public void TransFerExec( string userCode
							, string transCode
							, Component com
							, string successFunc
							, string faildFunc )
	{
		// The transfer request is built inside the RefreshToken callback, so it reads
		// AndAppInfo.IdToken at the time RefreshToken calls back.
		RefreshToken( () =>
		{
			/* 連携用のコードでサーバー切り替えを行う */
			APIAccessParameter param	= new APIAccessParameter();
			param.m_parameterDictionary	= new Dictionary<string, object>();
			param.m_parameterDictionary["type"]	= 4;
			param.m_parameterDictionary["userCode"]			= userCode;		/* mob */
			param.m_parameterDictionary["relationCode"]		= transCode;	/* pc  */
			param.m_parameterDictionary["IdToken"]			= AndAppInfo.IdToken;

			/* snsのオーバーライドを有効にする */
			param.m_parameterDictionary["overRideFlg"]				= 1;

			// Results go to the caller's component and method names, not to this manager, so
			// m_initStatus is not changed by the transfer.
			APIAgent.Instance.Access( APIAccessId.ID.SYSTEM_PC_TRANSFER, com, successFunc, faildFunc, param );
		});
	}

	private void RefreshToken( System.Action cb )
	{
	}
}
