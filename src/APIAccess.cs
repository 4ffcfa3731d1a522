using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Text;
#if UNITY_ANDROID
#endif

/// <summary>
/// API個別操作クラス
/// </summary>
public class APIAccess : APIAccessBase
{
	/// <summary>
	/// 疎通フォース（ローカル強制アクセス）
	/// </summary>
	public const int OPT_FLAG_FORCE_LOCAL = 0x01;
	/// <summary>
	/// UIブロック
	/// </summary>
	public const int OPT_FLAG_UI_BLOCK = 0x02;
	/// <summary>
	/// コネクトダイアログ
	/// </summary>
	public const int OPT_FLAG_CONNECT_DIALOG = 0x04;
	/// <summary>
	/// エラー報告
	/// </summary>
	public const int OPT_FLAG_REPORT_ERROR = 0x08;
	/// <summary>
	/// バージョンチェックなし
	/// </summary>
	public const int OPT_FLAG_NO_VERSION_CHECK = 0x10;
	/// <summary>
	/// キャッシュヒット
	/// </summary>
	public const int OPT_FLAG_CACHE_HIT = 0x20;
	/// <summary>
	/// 通信スキップ
	/// </summary>
	public const int OPT_FLAG_SKIP = 0x40;
	/// <summary>
	/// リクエストプロダクツ
	/// </summary>
	public const int OPT_FLAG_REQUEST_PRODUCTS = 0x80;
	/// <summary>
	/// 通信ワーニングを無視する
	/// </summary>
	public const int OPT_FLAG_IGNORE_WARNING = 0x100;
	/// <summary>
	/// アセットバンドルバージョンチェックなし
	/// </summary>
	public const int OPT_FLAG_NO_ASSET_VER_CHECK = 0x200;
	/// <summary>
	/// 最新のGUIDチェックなし
	/// </summary>
	public const int OPT_FLAG_NO_LATEST_GUID_CHECK = 0x400;
	public const int OPT_FLAG_11 = 0x800;
	public const int OPT_FLAG_12 = 0x1000;
	public const int OPT_FLAG_13 = 0x2000;
	public const int OPT_FLAG_14 = 0x4000;
	public const int OPT_FLAG_15 = 0x8000;

	/// <summary>
	/// リクエスト
	/// </summary>
	protected APIRequest m_oRequest;
	/// <summary>
	/// IDタイプ
	/// </summary>
	protected APIAccessId.ID m_nId;
	/// <summary>
	/// オンラインフラグ
	/// </summary>
	protected bool m_bIsOnline;
	/// <summary>
	/// 準備完了フラグ
	/// </summary>
	protected bool m_bIsReady;
	/// <summary>
	/// エラー時リトライフラグ
	/// </summary>
	protected bool m_bIsRetryForError;
	/// <summary>
	/// パラメータ情報
	/// </summary>
	protected APIAccessParameter m_oParam;

	/// <summary>
	/// リザルト（応答情報）
	/// </summary>
	APIRequestResult m_oResult;
	/// <summary>
	/// オプションフラグ
	/// </summary>
	int m_nOption;
	/// <summary>
	/// リクエストプロダクト通信中フラグ
	/// </summary>
	bool m_bIsRequestProducts;

	float m_fTakeTimeForAccess;
	protected enum TimerState
	{
		START,
		SET_ACCESS_REQUEST,
		BEFORE_BUILD_REQUEST,
		BUILD_REQUEST,
		SENDING,
		PROCCESS_RESULT_SET_DATA,
		PROCCESS_RESULT_UPDATE,
		DOWNLOAD_START,
		ACTION_START,
		ACTION_FINISH,
	}
	APIAccessCallbackChecker m_callbackChecker;
	List<APIAccessId.ID> m_notStartDownloadAPIs = new List<APIAccessId.ID>() {
		APIAccessId.ID.SYSTEM_GET_MASTER_DATA_INFO,
		APIAccessId.ID.SYSTEM_LOGIN,
		APIAccessId.ID.SYSTEM_REPORT_SYSTEM_INFO,
		APIAccessId.ID.TUTORIAL_SET_STEP,
		APIAccessId.ID.ADDITIONAL_TUTORIAL_SET_STEP,
		APIAccessId.ID.SYSTEM_REPORT_GENERAL_LOG,
		APIAccessId.ID.SAVE_LATEST_USER_DEVICE,
		APIAccessId.ID.SYSTEM_GET_TRANSFER_DESCRIPTION_URL,
		APIAccessId.ID.SYSTEM_GET_FASTEST_CONF,
		APIAccessId.ID.SYSTEM_GET_COMPASS_SUPPORT_URL,
		APIAccessId.ID.GET_ANY_USERINFO,
		APIAccessId.ID.SCHEME_REFERER,
		APIAccessId.ID.SYSTEM_ACCEPT_GLOBAL_ANNOUNCEMENT,
		APIAccessId.ID.SAVE_ONCE_STATUS,
		APIAccessId.ID.CHAT_SEND_MESSAGE,
		APIAccessId.ID.CHAT_GET_LIST,
		APIAccessId.ID.CHAT_ROOM_LIST,
		// 通信PC引き継ぎ関連は除外
		APIAccessId.ID.SYSTEM_CHECK_PC_USER,
		APIAccessId.ID.SYSTEM_UPDATE_PC_USER,
		APIAccessId.ID.SYSTEM_PC_TRANSFER
	};

	/// <summary>
	/// 生成
	/// </summary>
	public APIAccess()
	{
		// 参照を格納
		m_callbackChecker = APIAgent.Instance.CallbackChecker;
		m_oRequest = new APIRequest();
		m_oResult = new APIRequestResult();
		Reset();
	}

	/// <summary>
	/// 準備完了
	/// </summary>
	public bool IsReady()
	{
		return m_bIsReady;
	}

	/// <summary>
	/// リセット
	/// </summary>
	public override void Reset()
	{
		base.Reset();
		m_oRequest.Reset();
		m_oResult.Reset();
		m_nId = 0;
		m_nOption = 0;
		m_bIsOnline = false;
		m_bIsReady = false;
		m_bIsRequestProducts = false;
		m_bIsRetryForError = false;

		m_oParam = null;

		m_fTakeTimeForAccess = 0f;
		ApiTimer_Stop();
		ApiTimer_Reset();
	}

	protected void ApiTimer_Start()
	{

	}

	void ApiTimer_Stop()
	{

	}

	void ApiTimer_Reset()
	{

	}

	protected void ApiTimer_DisplayTime(TimerState tstate)
	{

	}

	/// <summary>
	/// API IDを取得
	/// </summary>
	public APIAccessId.ID GetID()
	{
		return m_nId;
	}

	/// <summary>
	/// 有効フラグ取得
	/// </summary>
	/// <returns>フラグ値</returns>
	public override bool IsValid()
	{
		return m_oRequest.IsValid() || m_oResult.IsValid();
	}

	/// <summary>
	/// タッチブロック
	/// </summary>
	public override bool IsBlockUI()
	{
		if (m_oRequest.IsValid() && CheckOption(OPT_FLAG_UI_BLOCK))
		{
			return true;
		}
		return false;
	}

	/// <summary>
	/// アクセス設定
	/// </summary>
	/// <param name="id">API ID</param>
	/// <param name="client">コールバック先ゲームオブジェクト</param>
	/// <param name="strSuccessCB">成功コールバック</param>
	/// <param name="strErrorCB">失敗コールバック</param>
	/// <param name="param">パラメータ情報</param>
	/// <param name="isRetry">通信を再度行うか否か</param>
	public virtual void SetAccess(APIAccessId.ID id, Component client, string strSuccessCB, string strErrorCB, APIAccessParameter param, bool isRetry = false)
	{
		Reset();
		base.SetAccess(client, strSuccessCB, strErrorCB);
		m_nId = id;
		m_oParam = param;
		APIAgent.Instance.IsMaintenance = false;

		SetOption(m_nId);

		m_bIsOnline = (APIAgent.Instance.IsOnline && !CheckOption(OPT_FLAG_FORCE_LOCAL));

		ApiTimer_Start();

		if (!CheckOption(OPT_FLAG_CACHE_HIT) && !CheckOption(OPT_FLAG_SKIP))
		{
			if (m_bIsOnline)
			{
				// 通信リザーブ値がある場合はそれを先に入れる
				APIAccessReserve res = null;
				while ((res = APIAgent.Instance.PopAccessReserve()) != null)
				{
					APIAccessOnline.SetAccessRequest(m_oRequest, res.AccessId, res.AccessParam);
					SetReserve(res.AccessId, res.client, res.successCB, res.errorCB);
				}
			}
			
			APIAccessOnline.SetAccessRequest(m_oRequest, m_nId, m_oParam); 
		}
		else
		{
			m_oRequest.SetSuccessForLocal();
		}

		m_bIsRetryForError = isRetry;

		ApiTimer_DisplayTime(TimerState.SET_ACCESS_REQUEST);
		m_bIsReady = true;
		APIAgent.Instance.StartAccess(this);
	}

	public bool AccessImmediately(APIAccessId.ID id, APIAccessParameter param)
	{
		Reset();
		m_nId = id;
		m_oParam = param;

		SetOption(m_nId);
		m_bIsOnline = (APIAgent.Instance.IsOnline && !CheckOption(OPT_FLAG_FORCE_LOCAL));
		APIAccessOnline.SetAccessRequest(m_oRequest, m_nId, param);
		APIAccessOnline.UpdateResult(m_nId, m_oResult);

		return true;
	}


	/// <summary>
	/// 毎フレーム実行処理
	/// </summary>
	public override IEnumerator Update()
	{
		if (m_bIsReady)
		{
			m_bIsReady = false;
			ApiTimer_DisplayTime(TimerState.SET_ACCESS_REQUEST);

			if (CheckOption(OPT_FLAG_CACHE_HIT) || CheckOption(OPT_FLAG_SKIP))
			{
				m_oResult.SetSuccessForLocal();

				// 成功した場合のコールバック呼び出し
				SetCallbackForSuccess();

				// コールバック
				ActionForEnd(null);
			}
			else
			{
				m_oResult.SetSuccessForLocal();

				if (APIAgent.Instance.IsDummyApplicationError)
				{
					m_oResult.SetStatus(APIRequestResult.STATUS.APPLICATION_ERROR);
				}
				else if (APIAgent.Instance.IsDummyBlockedUser)
				{
					m_oResult.SetStatus(APIRequestResult.STATUS.BLOCKED_USER);
				}
				else if (APIAgent.Instance.IsDummyMaintenance)
				{
					m_oResult.SetDummyMaintenance();
				}
				else if (APIAgent.Instance.IsDummyAccessError)
				{
					m_oResult.SetDummyError();
				}
				else if(!CheckOption(OPT_FLAG_NO_VERSION_CHECK))
				{
					if (APIAgent.Instance.IsDummyApplicationUpdate)
					{
						m_oResult.SetDummyVersionUpdateForApplication("1");
						APIAgent.Instance.IsDummyApplicationUpdate = false;
					}

					if (APIAgent.Instance.IsDummyMasterDataUpdate)
					{
						m_oResult.SetDummyVersionUpdateForMasterData(1);
						APIAgent.Instance.IsDummyMasterDataUpdate = false;
					}

					if (APIAgent.Instance.IsDummyAssetBundleUpdate)
					{
						m_oResult.SetDummyVersionUpdateForAssetBundle(1);
						APIAgent.Instance.IsDummyAssetBundleUpdate = false;
					}
				}

				ApiTimer_DisplayTime(TimerState.BEFORE_BUILD_REQUEST);
				
				// オンラインで通信エラーが無い場合は通信を実行する
				if (m_bIsOnline && !m_oResult.IsAnyError())
				{
					m_fTakeTimeForAccess = Time.time;
					NpWWWPlus www = m_oRequest.CheckThenStartRequest(CheckOption(OPT_FLAG_NO_VERSION_CHECK), CheckOption(OPT_FLAG_NO_ASSET_VER_CHECK), CheckOption(OPT_FLAG_NO_LATEST_GUID_CHECK));
					ApiTimer_DisplayTime(TimerState.BUILD_REQUEST);

					if (www == null)
					{
						Debug.Log("@ no www returned from m_oRequest.CheckThenStartRequest");
						m_oRequest.Reset();
						yield break;
					}

					yield return APIAgent.Instance.StartCoroutine(www.send());
					ApiTimer_DisplayTime(TimerState.SENDING);

					if (!string.IsNullOrEmpty(www.error))
					{
						Debug.Log("@ Api Error - " + www.error + "  text: " + www.text);
					}

					m_fTakeTimeForAccess = Time.time - m_fTakeTimeForAccess;
					m_oRequest.FinishRequest();

					if (m_oRequest.IsSuccess())
					{
						m_oResult.SetData(m_oRequest.GetResponseText());
					}
					else
					{
						m_oResult.SetForUndef();
					}
					ApiTimer_DisplayTime(TimerState.PROCCESS_RESULT_SET_DATA);
				}
				else
				{
					if (APIAgent.Instance.AccessDummyDelay > 0f)
					{
						yield return new WaitForSeconds(APIAgent.Instance.AccessDummyDelay);
					}
					m_oRequest.SetSuccessForLocal();
				}

				// コールバック（マルチ・PvP）が読むこの通信の結果
				masterDataManager.Instance.resultTemporary = m_oResult;

				// 成功とみなされた場合のその後の処理
				if (m_oRequest.IsSuccess())
				{
					if (m_oResult.IsSuccess())
					{
						if (APIAgent.Instance.IsDummyAccessWarning && !m_oResult.IsWarning())
						{
							m_oResult.SetDummyWarning();
						}

						APIAccessOnline.UpdateResult(m_nId, m_oResult);
						ApiTimer_DisplayTime(TimerState.PROCCESS_RESULT_UPDATE);

						if (!m_notStartDownloadAPIs.Contains(m_nId))
						{
							ApiTimer_DisplayTime(TimerState.DOWNLOAD_START);
							DownloadManager.Instance.StartAction = delegate(Dictionary<string, object> d)
							{
								SetHasDownloadableContent(true);
							};
							DownloadManager.Instance.StartDownload(
								delegate
								{
									SetHasDownloadableContent(false);
									ActionForEnd(null);
								},
								false,
								m_oRequest.UseDownloadBarIfCount()
							);
						}

						// プロダクトデータ情報通信
						if (CheckThenRequestProducts())
						{
							while (m_bIsRequestProducts)
							{
								yield return null;
							}
						}
					}
					
					if (m_oResult.IsSuccess())
					{
						// 成功した場合のコールバック呼び出し
						SetCallbackForSuccess();
						
						if (m_oResult.IsAnyError())
						{
							if (CheckOption(OPT_FLAG_REPORT_ERROR))
							{
								ShowErrorDialog(m_oResult.GetErrorTitle(), m_oResult.GetErrorMessage(), m_oResult.GetErrorCode());
							}
							else
							{
								// エラーあり仕様時は補完処理の起動を止める
								// コールバック
								ActionForEnd(null);
							}
						}
						else if (m_oResult.IsWarning() && !CheckOption(OPT_FLAG_IGNORE_WARNING))
						{
							ShowWarningDialog(
								m_oResult.GetWarningTitle(),
								m_oResult.GetWarningMessage(),
								m_oResult.GetWarningCode(),
								m_oRequest.GetRequestIds()
							);
						}
						else
						{
							// コールバック
							ActionForEnd(null);
						}
					}
					else if (m_oResult.IsApplicationError())
					{
						ShowErrorDialogForApplicationError(m_oRequest.GetRequestIds());
					}
					else if (m_oResult.IsBlockedUser())
					{
						ShowErrorDialogForBlockedUser();
					}
					else if (m_oResult.IsMaintenance())
					{
						ShowErrorDialogForMaintenance();
					}
					// 非同期 データバージョンチェック成功時
					else if (m_oResult.IsApplicationVersionUpdated())
					{
						ShowErrorDialogForApplicationUpdated();
					}
					else if (m_oResult.IsAssetBundleVersionUpdated())
					{
						ShowErrorDialogForAssetBundleUpdated();
					}
					else if (m_oResult.IsMasterDataVersionUpdated())
					{
						ShowErrorDialogForMasterDataUpdated();
					}
					else if (CheckOption(OPT_FLAG_REPORT_ERROR))
					{
						string code = m_oResult.GetErrorCode();
						if (code == "E-WD50")
						{
							ActionForEnd(null);
						}
						else
						{
							if(APIAccessCheckError.IsPlayerLoginFail(code) || APIAccessCheckError.IsNotLatestUserDevice(code))
							{
								m_bIsRetryForError = false;
							}
							
							Debug.Log("IsNOTSuccess <color=red>errorCode:" + code + "</color>");
							ShowErrorDialog(m_oResult.GetErrorTitle(), m_oResult.GetErrorMessage(), m_oResult.GetErrorCode(), m_oRequest.GetRequestIds());
						}
					}
					else
					{
						// エラー仕様時は補完処理の起動を止める
						// コールバック
						ActionForEnd(null);
					}
				}
				else // 通信失敗
				{
					if (CheckOption(OPT_FLAG_REPORT_ERROR))
					{
						ShowErrorDialogForNetworkError(m_oRequest.IsTimeOut(), m_oRequest.GetRequestIds());
					}
					else
					{
						// エラー仕様時は補完処理の起動を止める
						ActionForEnd(null);
					}
				}
			}

			// もしAPIのアクセスがある状態なら空データにする
			// (a retry set in ActionForEnd has already started its own request, which stays)
			if (!m_bIsReady && !m_oRequest.IsConnect())
			{
				m_oRequest.Reset();
			}
		}

		yield break;
	}

	/// <summary>
	/// エラーダイアログ
	/// </summary>
	private void ShowErrorDialog(string strTitle, string strMess, string errorCode, string reqids = "")
	{
		if (reqids.Length > 0)
		{
		    UIUtil.reportError(
				masterDataManager.REPORT_NET_ERROR.SERVER_ERR,
				"API_DIALOG_ERR",
				errorCode,
				strTitle,
				reqids,
				null
			);
		}

		SetDialog(
			strTitle,
			strMess,
			errorCode,
			ActionForEnd, // ボタン押下時デリゲート
			true, // リトライを常に有効にする
			m_bIsRetryForError,
			false
		);
	}

	/// <summary>
	/// AppErrorダイアログ
	/// </summary>
	private void ShowErrorDialogForApplicationError(string reqids = "")
	{
		string errCode = "E-CL100";
		string strTitle = UIManager.LocalizeTitleKey("ERROR_FATAL", null);
		UIUtil.reportError(
			masterDataManager.REPORT_NET_ERROR.SERVER_ERR,
			"API_DIALOG_APPERR",
			errCode,
			strTitle,
			reqids,
			null
		);

		ShowErrorDialog(
			strTitle,
			UIManager.LocalizeKey("ERROR_FATAL", null),
			errCode
		);
	}

	/// <summary>
	/// ブロックされたユーザーへのエラーダイアログ
	/// </summary>
	private void ShowErrorDialogForBlockedUser()
	{
		ShowErrorDialog(
			UIManager.LocalizeTitleKey("ERROR_ACCESS_MESSAGE", null),
			UIManager.LocalizeKey("ERROR_ACCESS_MESSAGE", null),
			"E-CL101"
		);
	}

	/// <summary>
	/// 同期 メンテナンス時
	/// </summary>
	private void ShowErrorDialogForMaintenance()
	{
		// メンテステータス設定
		Dictionary<string, object> extendedInfo = new Dictionary<string, object>();
		extendedInfo.Add("Message", m_oResult.GetErrorMessage());

		string titleKey = null;
		int maintType = m_oResult.GetErrorType();
		switch (maintType)
		{
			case 1:
				titleKey = UIManager.LocalizeKey("MAINTENANCE_POPUP_TITLE_TEMP", "緊急メンテナンス中");
				break;
			case 2:
				titleKey = UIManager.LocalizeKey("MAINTENANCE_POPUP_TITLE", "定期メンテナンス中");
				break;
			case 3:
				titleKey = UIManager.LocalizeKey("MAINTENANCE_POPUP_TITLE_UNEXPECTED", "緊急メンテナンス中");
				break;
			case 4:
				titleKey = " ";
				break;
		}
		if(!string.IsNullOrEmpty(titleKey))
		{
			extendedInfo.Add("Title", titleKey);
		}

		APIAgent.Instance.IsMaintenance = true;
		UIManager.CloseOverlay("SpinnerBottomLeft");
		UIManager.ShowModal("ModalMaintenance", extendedInfo, (x) =>
		{
			m_bIsRetryForError = false;
			CallbackForClient();
			Reset();

			if (UIManager.CurrentScreen() != null)
			{
				if (UIManager.CurrentScreen().Name == "ScreenDownloadTitle")
				{
					(UIManager.CurrentScreen() as ScreenDownloadTitle).MaintenanceMode();
				}
				else
				{
					APIAgent.Instance.CallScreenForLogin();
				}
			}
		}, false);

	}

	/// <summary>
	/// 同期 アプリケーションアップデート時
	/// </summary>
	private void ShowErrorDialogForApplicationUpdated()
	{
		m_bIsRetryForError = false;
		SetDialog(
			UIManager.LocalizeTitleKey("POPUP_APP_UPDATE_ANDROID", null),
			UIManager.LocalizeKey("POPUP_APP_UPDATE_ANDROID", null),
			"E-CL103",
			ActionForAppliUpdate,
			true,
			false,
			true
		);
	}

	/// <summary>
	/// 同期 マスターデータアップデート時
	/// </summary>
	private void ShowErrorDialogForMasterDataUpdated()
	{
		m_bIsRetryForError = false;
		ShowErrorDialog(
			"データ更新",
			"新しいデータがあります。｜ダウンロード画面へ移動します。",
			"E-CL104"
		);
	}

	/// <summary>
	/// 同期 アセットバンドルアップデート時
	/// </summary>
	private void ShowErrorDialogForAssetBundleUpdated()
	{
		m_bIsRetryForError = false;
		ShowErrorDialog(
			UIManager.LocalizeTitleKey("ERROR_VERSION_UPDATE", null),
			UIManager.LocalizeKey("ERROR_VERSION_UPDATE", null),
			"E-CL105"
		);
	}

	/// <summary>
	/// 通信エラーダイアログ
	/// </summary>
	private void ShowErrorDialogForNetworkError(bool isTimeOut, string reqids = "")
	{
		string strTitle;
		string strMess;
		string errCode;
		if (UIUtil.isNetworkDead())
		{
			strTitle = UIManager.LocalizeTitleKey("ERROR_WEAK_SIGNAL_USER", null);
			strMess = UIManager.LocalizeKey("ERROR_WEAK_SIGNAL_USER", null);
			errCode = "E-CL199";
		}
		else if (isTimeOut)
		{
			strTitle = UIManager.LocalizeTitleKey("ERROR_ACCESS_LIMIT", null);
			strMess = UIManager.LocalizeKey("ERROR_ACCESS_LIMIT", null);
			errCode = "E-CL198";
		}
		else
		{
			strTitle = UIManager.LocalizeTitleKey("ERROR_ACCESS_LIMIT", null);
			strMess = UIManager.LocalizeKey("ERROR_ACCESS_LIMIT", null);
			errCode = "E-CL199";
		}

		if (reqids.Length > 0)
		{
			UIUtil.reportError(
				masterDataManager.REPORT_NET_ERROR.CL_ERR,
				"API_DIALOG_NETERR",
				errCode,
				strTitle,
				reqids,
				null
			);
		}

		SetDialog(
			strTitle,
			strMess,
			errCode,
			ActionForEnd,
			true,
			m_bIsRetryForError,
			false
		);
	}

	/// <summary>
	/// ワーニングダイアログ
	/// </summary>
	private void ShowWarningDialog(string strTitle, string strMess, string warningCode, string reqids = "")
	{
		if (reqids.Length > 0)
		{
			UIUtil.reportError(
				masterDataManager.REPORT_NET_ERROR.SERVER_ERR,
				"API_DIALOG_WARNING",
				warningCode,
				strTitle,
				reqids,
				null
			);
		}

		SetDialog(
			strTitle,
			strMess,
			warningCode,
			ActionForEnd,
			true,
			false,
			false
		);
	}

	/// <summary>
	/// 終了時処理
	/// </summary>
	private void ActionForEnd(Dictionary<string, object> select)
	{
		if (CheckThenRequestAdditionalAccess())
		{
			return;
		}

		if (CheckEventExpiredThenGotoWorldTop())
		{
			return;
		}

		if (m_oClient != null && CheckAssetBundleDownload())
		{
			return;
		}

		bool isScreenChanged = false;
		ApiTimer_DisplayTime(TimerState.ACTION_START);

		if (m_oResult.IsError())
		{
			if (APIAccessCheckError.IsPlayerDataBroken(m_oResult.GetErrorCode()))
			{
				m_bIsRetryForError = false;
				APIAgent.Instance.CallScreenForLogin();
				isScreenChanged = true;
			}
			else if (APIAccessCheckError.IsPlayerAlreadyTransfered(m_oResult.GetErrorCode()))
			{
				m_bIsRetryForError = false;
				APIAgent.Instance.CallScreenForPlayerChange();
				isScreenChanged = true;
			}
			else if (APIAccessCheckError.IsPlayerLoginFail(m_oResult.GetErrorCode()))
			{
				m_bIsRetryForError = false;
				APIAgent.Instance.CallScreenForLogin();
				isScreenChanged = true;
			}
			else if (APIAccessCheckError.IsNotLatestUserDevice(m_oResult.GetErrorCode()))
			{
				m_bIsRetryForError = false;
				APIAgent.Instance.CallScreenForUpdateLatestDevice();
				isScreenChanged = true;
			}
			else
			{
				UserTemporary userTemporary = masterDataManager.Instance.userTemporary;
				userTemporary.ClearVersionError();
				if (m_oResult.IsMasterDataVersionUpdated())
				{
					userTemporary.SetMasterDataVersionError(m_oResult.GetMasterDataVersion());
				}
				if (m_oResult.IsAssetBundleVersionUpdated())
				{
					userTemporary.SetAssetBundleVersionError(m_oResult.GetAssetBundleVersion());
				}
				if (userTemporary.CheckErrorForUpdateScene())
				{
					APIAgent.Instance.CallScreenForDataUpdate();
					isScreenChanged = true;
				}
			}
		}

		if (m_oResult.IsAnyError() && m_bIsRetryForError)
		{
			// リトライ
			SetAccess(m_nId, m_oClient, m_strCallbackForSuccess, m_strCallbackForError, m_oParam, m_bIsRetryForError);
			ApiTimer_DisplayTime(TimerState.ACTION_FINISH);
		}
		else
		{
			if (!isScreenChanged)
			{
				CallbackForClient();
			}
			ApiTimer_DisplayTime(TimerState.ACTION_FINISH);
			Reset();
		}
	}

	/// <summary>
	/// 追加アクセスがあればリクエストする
	/// </summary>
	private bool CheckThenRequestAdditionalAccess()
	{
		if (m_oResult.IsSuccess() && m_oResult.IsAdditionalAccessValid())
		{
			APIAccessId.ID additionalId = m_oResult.GetAdditionalAccessId();
			Component client = m_oClient;
			string strSuccessCB = m_strCallbackForSuccess;
			string strErrorCB = m_strCallbackForError;
			APIAccessParameter additionalParam = m_oResult.GetAdditionalAccessParam();
			SetAccess(additionalId, client, strSuccessCB, strErrorCB, additionalParam, false);
			return true;
		}
		return false;
	}

	/// <summary>
	/// イベント期限切れならワールドトップへ
	/// </summary>
	private bool CheckEventExpiredThenGotoWorldTop()
	{
		if (m_oResult.IsError())
		{
			if (m_oResult.GetErrorCode() == "E-GA08" || m_oResult.GetErrorCode() == "E-SH01")
			{
				APIAgent.Instance.CallScreenForEventExpired();
				Reset();
				return true;
			}
		}
		return false;
	}

	/// <summary>
	/// アセットバンドルダウンロード中か
	/// </summary>
	private bool CheckAssetBundleDownload()
	{
		return m_hasDownloadingContent;
	}

	/// <summary>
	/// アプリ更新ボタン押下時
	/// </summary>
	private void ActionForAppliUpdate(Dictionary<string, object> select)
	{
		APIAgent.Instance.OpenAppStore();
		string log = "uuid:" + NpOAuthController.getUuid() + " userid:" + NpOAuthController.getUserId() + " guid:" + NpOAuthController.getGuid();
		UIUtil.reportGeneralLog(log, UIUtil.GENERAL_LOG_TYPE.TYPE_UPDATE_STORE_BUTTON, null, null);
		Reset();
	}

	/// <summary>
	/// クライアントへのコールバック
	/// </summary>
	protected override void CallbackForClient()
	{
		UIManager.CloseOverlay("SpinnerBottomLeft");

		if (m_oClient != null && m_oClient.gameObject != null && m_oClient.gameObject.activeSelf && m_strCallbackForEnd != null)
		{
			APIAccessCallbackArgument arg = new APIAccessCallbackArgument(m_nId, m_oResult);
			string errorCode = arg.m_oResult.GetErrorCode();
			if (ErrorCode.CheckSetting(errorCode, ErrorCode.Setting.GoToWorldMap))
			{
				UIManager.ChangeScreen("ScreenWorldMap", null, null, true);
				return;
			}
			m_oClient.SendMessage(m_strCallbackForEnd, arg);
		}

		foreach (APIAccessId.ID reserveId in m_strReserveForEnd.Keys)
		{
			if (m_oReserveClient.ContainsKey(reserveId)
				&& m_oReserveClient[reserveId] != null
				&& m_oReserveClient[reserveId].gameObject != null
				&& m_oReserveClient[reserveId].gameObject.activeSelf
				&& m_strReserveForEnd[reserveId] != null)
			{
				m_oReserveClient[reserveId].SendMessage(m_strReserveForEnd[reserveId]);
				m_oReserveClient.Remove(reserveId);
			}
		}
	}

	/// <summary>
	/// オプションフラグチェック
	/// </summary>
	public bool CheckOption(int checkFlag)
	{
		return (m_nOption & checkFlag) != 0;
	}

	/// <summary>
	/// API IDごとのオプション設定
	/// </summary>
	protected void SetOption(APIAccessId.ID id)
	{
		m_nOption = OPT_FLAG_UI_BLOCK | OPT_FLAG_CONNECT_DIALOG | OPT_FLAG_REPORT_ERROR;

		switch (id)
		{
			case APIAccessId.ID.SYSTEM_START:
			case APIAccessId.ID.SYSTEM_REPORT_GENERAL_LOG:
			case APIAccessId.ID.SCHEME_REFERER:
				m_nOption = OPT_FLAG_NO_VERSION_CHECK | OPT_FLAG_IGNORE_WARNING | OPT_FLAG_NO_ASSET_VER_CHECK | OPT_FLAG_NO_LATEST_GUID_CHECK;
				break;
			case APIAccessId.ID.SYSTEM_REPORT_SYSTEM_INFO:
				m_nOption = OPT_FLAG_NO_VERSION_CHECK | OPT_FLAG_IGNORE_WARNING;
				break;
			case APIAccessId.ID.SAVE_ONCE_STATUS:
				m_nOption = OPT_FLAG_IGNORE_WARNING | OPT_FLAG_NO_ASSET_VER_CHECK | OPT_FLAG_NO_LATEST_GUID_CHECK;
				break;
			case APIAccessId.ID.SYSTEM_LOGIN:
				m_nOption |= OPT_FLAG_NO_ASSET_VER_CHECK;
				break;
			case APIAccessId.ID.SYSTEM_SET_USER_NAME:
			case APIAccessId.ID.SYSTEM_SET_USER_COMMENT:
			case APIAccessId.ID.SYSTEM_SET_USER_LEADER:
			case APIAccessId.ID.SYSTEM_GET_MASTER_DATA_INFO:
			case APIAccessId.ID.SYSTEM_GET_ASSET_BUNDLE_INFO:
			case APIAccessId.ID.GUILD_WAR_BATTLE_RESULT:
			case APIAccessId.ID.SOCIAL_SEND_CAMPAIGN_CODE:
			case APIAccessId.ID.ARENA_BATTLE_RESULT:
			case APIAccessId.ID.WORLD_DUNGEON_RESULT:
				m_nOption |= OPT_FLAG_NO_VERSION_CHECK;
				m_nOption |= OPT_FLAG_NO_ASSET_VER_CHECK;
				break;
			case APIAccessId.ID.SOCIAL_REWARD_CODE_REGIST:
				m_nOption |= OPT_FLAG_NO_ASSET_VER_CHECK;
				break;
			case APIAccessId.ID.TUTORIAL_END:
				if (!masterDataManager.Instance.tutorialData.IsTutorial)
				{
					m_nOption = OPT_FLAG_UI_BLOCK | OPT_FLAG_SKIP;
				}
				break;
			case APIAccessId.ID.SYSTEM_GET_GLOBAL_ANNOUNCEMENT:
			case APIAccessId.ID.ADDITIONAL_TUTORIAL_SET_STEP:
				m_nOption = OPT_FLAG_REPORT_ERROR;
				break;
			case APIAccessId.ID.SYSTEM_ACCEPT_GLOBAL_ANNOUNCEMENT:
				m_nOption = OPT_FLAG_REPORT_ERROR | OPT_FLAG_NO_VERSION_CHECK | OPT_FLAG_NO_ASSET_VER_CHECK;
				break;
			case APIAccessId.ID.SYSTEM_GET_INFORMATION_LIST:
				m_nOption = 0;
				break;
			case APIAccessId.ID.SHOP_GET_LIST:
				m_nOption = OPT_FLAG_UI_BLOCK | OPT_FLAG_REPORT_ERROR | OPT_FLAG_REQUEST_PRODUCTS;
				break;
			case APIAccessId.ID.AFGACHA_GET_ARTIFACT_LIST:
			case APIAccessId.ID.MISSION_LIST:
			case APIAccessId.ID.MISSION_PRIZE_RECEIVE:
			case APIAccessId.ID.GACHA_GET_MONSTER_LIST:
				m_nOption = OPT_FLAG_UI_BLOCK | OPT_FLAG_REPORT_ERROR;
				break;
			case APIAccessId.ID.COMMON_WORLD_MAP_ACTION_INFO_SAVE:
				m_nOption = OPT_FLAG_REPORT_ERROR;
				break;
			case APIAccessId.ID.API_SEND_MULTI_PLAY:
				m_nOption = OPT_FLAG_REPORT_ERROR;
				break;
			case APIAccessId.ID.SOCIAL_LOBI_SET_RECORDING:
			case APIAccessId.ID.SOCIAL_LOBI_SET_SHARE:
			case APIAccessId.ID.ANARIZE_FRIEND_INVITE:
			case APIAccessId.ID.WEAPON_ASSETBUNDLE:
			case APIAccessId.ID.MONSTER_ASSETBUNDLE:
				m_nOption = OPT_FLAG_UI_BLOCK | OPT_FLAG_NO_VERSION_CHECK;
				break;
			case APIAccessId.ID.WORLD_ACTIVITY_LOG:
				m_nOption = OPT_FLAG_NO_VERSION_CHECK;
				break;
			case APIAccessId.ID.SAVE_LATEST_USER_DEVICE:
			case APIAccessId.ID.SYSTEM_GET_TRANSFER_DESCRIPTION_URL:
				m_nOption |= OPT_FLAG_NO_ASSET_VER_CHECK | OPT_FLAG_NO_LATEST_GUID_CHECK;
				break;
			case APIAccessId.ID.SYSTEM_SEND_TRANSFER_CODE:
			case APIAccessId.ID.SYSTEM_GET_COMPASS_SUPPORT_URL:
			case APIAccessId.ID.SYSTEM_GET_FASTEST_CONF:
				m_nOption |= OPT_FLAG_NO_VERSION_CHECK | OPT_FLAG_NO_ASSET_VER_CHECK | OPT_FLAG_NO_LATEST_GUID_CHECK;
				break;
			case APIAccessId.ID.GET_ANY_USERINFO:
				m_nOption |= OPT_FLAG_NO_ASSET_VER_CHECK | OPT_FLAG_NO_LATEST_GUID_CHECK;
				break;
			case APIAccessId.ID.SYSTEM_GET_USER_PROFILE_INFO:
				m_nOption &= ~OPT_FLAG_CONNECT_DIALOG;
				break;
			case APIAccessId.ID.CHAT_GET_LIST:
				m_nOption &= ~OPT_FLAG_CONNECT_DIALOG;
				m_nOption &= ~OPT_FLAG_REPORT_ERROR;
				break;
			case APIAccessId.ID.WORLD_GUILD_RAID_TURN_DAMAGE:
				m_nOption |= OPT_FLAG_NO_VERSION_CHECK;
				m_nOption |= OPT_FLAG_NO_ASSET_VER_CHECK;
				m_nOption &= ~OPT_FLAG_CONNECT_DIALOG;
				m_nOption &= ~OPT_FLAG_REPORT_ERROR;
				break;
			case APIAccessId.ID.SYSTEM_PC_TRANSFER:
			case APIAccessId.ID.SYSTEM_CHECK_PC_USER:
			case APIAccessId.ID.SYSTEM_UPDATE_PC_USER:
			case APIAccessId.ID.GUID_CHECK:
			case APIAccessId.ID.GUID_RESTORE:
			case APIAccessId.ID.SHOP_PURCHASE_ANDAPP:
				m_nOption |= OPT_FLAG_NO_ASSET_VER_CHECK;
				break;
		}
	}

	/// <summary>
	/// 必要ならプロダクト情報をリクエストする
	/// </summary>
	private bool CheckThenRequestProducts()
	{
		if (!CheckOption(OPT_FLAG_REQUEST_PRODUCTS))
		{
			m_bIsRequestProducts = false;
			return false;
		}

		m_bIsRequestProducts = true;

		ShopData shopData = masterDataManager.Instance.shopData;
		ShopBothUserData firstSaleData = shopData.shopStarPieceUserDataForFirst;
		ShopBothUserData[] defaultDataArray = shopData.shopDefaultUserDataArray;
		ShopBothUserData[] recommendDataArray = shopData.shopRecommendUserDataArray;

		if (PurchaseManager.IsPurchaseBuild)
		{
			List<string> productIds = new List<string>();
			if (shopData.IsFirstSaleValid)
			{
				productIds.Add(firstSaleData.ProductId);
			}
			foreach (ShopBothUserData data in defaultDataArray)
			{
				if (!string.IsNullOrEmpty(data.ProductId))
				{
					productIds.Add(data.ProductId);
				}
			}
			foreach (ShopBothUserData data in recommendDataArray)
			{
				if (!string.IsNullOrEmpty(data.ProductId))
				{
					productIds.Add(data.ProductId);
				}
			}

			Singleton<PurchaseManager>.Instance.RequestProducts(
				new NpPurchaseParentController.requestCallback(cbSuccessForRequestProducts),
				new NpPurchaseParentController.requestErrorCallback(cbErrorForRequestProducts),
				productIds.ToArray()
			);
		}
		else
		{
			// 課金無効ビルド時はダミーのプロダクト情報を作成
			string products = string.Empty;

			if (shopData.IsFirstSaleValid)
			{
				int price = 100;
				string productId = firstSaleData.ProductId;
				products += "{\"description\":\"" + productId + "\",\"currencyCode\":\"JPY\",\"priceNumber\":\"" + price + "\",\"price\":\"￥" + price + "\",\"sku\":\"" + productId + "\",\"title\":\"" + productId + " (sampleneptune)\",\"type\":\"inapp\"}";
			}

			foreach (ShopBothUserData data in defaultDataArray)
			{
				int price = 999;
				string productId = data.ProductId;
				if (!string.IsNullOrEmpty(productId))
				{
					data.Price = "￥" + price;
					if (products.Length > 0)
					{
						products += ",";
					}
					products += "{\"description\":\"" + productId + "\",\"currencyCode\":\"JPY\",\"priceNumber\":\"" + price + "\",\"price\":\"￥" + price + "\",\"sku\":\"" + productId + "\",\"title\":\"" + productId + " (sampleneptune)\",\"type\":\"inapp\"}";
				}
			}

			foreach (ShopBothUserData data in recommendDataArray)
			{
				int price = 999;
				string productId = data.ProductId;
				if (!string.IsNullOrEmpty(productId))
				{
					data.Price = "￥" + price;
					if (products.Length > 0)
					{
						products += ",";
					}
					products += "{\"description\":\"" + productId + "\",\"currencyCode\":\"JPY\",\"priceNumber\":\"" + price + "\",\"price\":\"￥" + price + "\",\"sku\":\"" + productId + "\",\"title\":\"" + productId + " (sampleneptune)\",\"type\":\"inapp\"}";
				}
			}

			products = "[" + products + "]";
			cbSuccessForRequestProducts(products);
		}

		return true;
	}

	/// <summary>
	/// プロダクト情報取得成功コールバック
	/// </summary>
	private void cbSuccessForRequestProducts(string response)
	{
		m_callbackChecker.AddToCallbackList(new System.Action<string>(_cbSuccessForRequestProducts), response);
	}

	private void _cbSuccessForRequestProducts(string response)
	{
		ShopBothUserData firstSaleData = masterDataManager.Instance.shopData.shopStarPieceUserDataForFirst;
		ShopBothUserData[] defaultDataArray = masterDataManager.Instance.shopData.shopDefaultUserDataArray;
		ShopBothUserData[] recommendDataArray = masterDataManager.Instance.shopData.shopRecommendUserDataArray;

		JSONObject json = new JSONObject(response);
		if (json.IsProperArray("sku"))
		{
			for (int i = 0; i < json.Count; i++)
			{
				string sku = json[i].GetString("sku", string.Empty);
				string price = json[i].GetString("price", string.Empty);

				ShopBothUserData target = null;
				if (sku.Equals(firstSaleData.ProductId))
				{
					target = firstSaleData;
				}
				else
				{
					foreach (ShopBothUserData data in defaultDataArray)
					{
						if (sku.Equals(data.ProductId))
						{
							target = data;
							break;
						}
					}
					if (target == null)
					{
						foreach (ShopBothUserData data in recommendDataArray)
						{
							if (sku.Equals(data.ProductId))
							{
								target = data;
								break;
							}
						}
					}
				}

				if (target != null)
				{
					target.Price = price;
					CacheProductMgr.PushInfo(new CacheProductInfo()
					{
						ProductId = sku,
						Title = json[i].GetString("title", string.Empty),
						Description = json[i].GetString("description", string.Empty),
						Price = price,
						PriceNumber = json[i].GetString("priceNumber", string.Empty),
						CurrencyCode = json[i].GetString("currencyCode", string.Empty),
						Type = json[i].GetString("type", string.Empty),
						ShopPurchaseIdInGame = target.ShopAssetId,
						TitleInGame = target.ProductName,
						NumInGame = target.ItemNum
					});
				}
			}
		}

		m_bIsRequestProducts = false;
	}

	/// <summary>
	/// プロダクト情報取得失敗コールバック
	/// </summary>
	private void cbErrorForRequestProducts(int state, string errCode)
	{
		DebugEx.LogLime("auDebug アイテムリスト取得失敗 エラーコード:" + errCode);
		m_callbackChecker.AddToCallbackList(new System.Action<int>(_cbErrorForRequestProducts), state);
	}

	private void _cbErrorForRequestProducts(int state)
	{
		masterDataManager.Instance.shopData.shopDefaultUserDataArray = new ShopBothUserData[0];
		masterDataManager.Instance.shopData.shopRecommendUserDataArray = new ShopBothUserData[0];
		m_oResult.SetError(
			UIManager.LocalizeKey("STORE_LOGIN_ERROR_TITLE", null),
			UIManager.LocalizeKey("STORE_LOGIN_ERROR_TEXT_ANDROID", null),
			"E-CL120"
		);
		m_bIsRequestProducts = false;
	}

	[System.Diagnostics.Conditional("DEBUG_API_ACCESS")]
	private void _DebugLog(object message)
	{
		Debug.Log(message);
	}
}
