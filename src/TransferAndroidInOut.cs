/*
 * Runs the Android cloud backup or restore dialog. Initialize picks the direction and texts, and
 * GoogleYes starts the flow. Coroutines then poll CloudDataManager every half second, first for
 * sign-in and then for save or load status. Each ending shows a modal message whose callback
 * clears isLock and hides the window. isLock blocks repeat taps, Hide and the back button while a
 * transfer runs. A null manager, a dead network or a failed status goes through FailedAction,
 * which shows the sign-in failure message.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// クラウドデータ送受信
/// </summary>
public class TransferAndroidInOut : UIWindow
{

	[SerializeField] UILabel m_titleLabel;
	[SerializeField] UILabel m_messageLabel;

	public enum TRANS_TYPE
	{
		BACKUP,		///< 送信
		RESTORE,	///< 受信
	}

	/// <summary>
	/// Set in Initialize; BACKUP saves to the cloud and RESTORE loads from it.
	/// </summary>
	TRANS_TYPE m_transType = TRANS_TYPE.BACKUP;

	/// <summary>
	/// Set when a transfer starts or the window hides. Only the modal callbacks and the
	/// missing-manager exit in GoogleYes clear it.
	/// </summary>
	bool isLock = false;


	public override void Initialize(Dictionary<string, object> data, System.Action<Dictionary<string, object>> cb)
	{
		base.Initialize(data, cb);

		// If the direction is missing or a label is unassigned, the code logs which labels exist
		// and closes the window at once.
		if (data == null || !data.ContainsKey("transType") ||
			m_titleLabel == null || m_messageLabel == null)
		{
			Debug.LogError("TransferAndroidInOut data is null title:" + (m_titleLabel != null) + " message:" + (m_messageLabel != null));
			Hide();
			return;
		}

		// The stored value is unboxed straight to TRANS_TYPE, so it must hold that enum or an int.
		m_transType = (TRANS_TYPE)data["transType"];

		if (m_transType == TRANS_TYPE.BACKUP)
		{
			m_titleLabel.text = UIManager.LocalizeTitleKey("TRANSFER_CAUTION_04");
			m_messageLabel.text = UIManager.LocalizeKey("TRANSFER_CAUTION_04");
		}
		else
		{
			m_titleLabel.text = UIManager.LocalizeTitleKey("TRANSFER_CAUTION_02");
			m_messageLabel.text = UIManager.LocalizeKey("TRANSFER_CAUTION_02");
		}

	}


	public override void Hide()
	{
		// Hide sets isLock and never clears it, so later Hide calls are ignored. The modal
		// callbacks clear the lock first so that their own Hide goes through.
		if (isLock)
			return;
		isLock = true;
		base.Hide();
	}

	public void GoogleYes()
	{
		if (isLock)
			return;
		isLock = true;

		// If the manager is missing, the lock is released so the button can be pressed again.
		var instance = Singleton<CloudDataManager>.Instance;
		if (instance == null)
		{
			isLock = false;
			Debug.LogError("CloudDataManager is null");
			return;
		}

		UIManager.ShowOverlay("Spinner");
		// When already signed in, the SKIP_SIGNOUT_BEFORE_SIGNIN_ANDROID switch decides: transfer
		// straight away, or sign out first and sign in again.
		if (instance.IsSignedIn())
		{
			if (masterDataManager.Instance.isEnableCloudBackupBf(masterDataManager.FC_CLOUD_BACKUP_BF.SKIP_SIGNOUT_BEFORE_SIGNIN_ANDROID))
			{
				DoBackupOrRestore();
			} else {
				instance.SignOut(0.0f);
				StartCoroutine(coWaitSignOut());
			}
		}
		else
		{
			instance.SignIn();
			StartCoroutine(coWaitSignIn());
		}
	}

	private IEnumerator coWaitSignOut()
	{
		// Waits a fixed second after SignOut(0) before signing back in.
		yield return new WaitForSeconds(1.0f);

		// 一度ログアウトさせた後は再度ログインを試行させる
		Singleton<CloudDataManager>.Instance.SignIn();
		StartCoroutine(coWaitSignIn());
	}

	private IEnumerator coWaitSignIn()
	{
		while (true)
		{

			var cdManager = Singleton<CloudDataManager>.Instance;
			if (cdManager == null || UIUtil.isNetworkDead())
			{
				FailedAction();
				yield break;
			}

			// Polls until the status becomes success or failure; any other status waits 0.5 s and
			// checks again.
			if (cdManager.accountStatus == CloudDataManager.ACCOUNT_SIGN_STATUS.SIGN_IN_SUCCESS)
			{
				DoBackupOrRestore();
				yield break;
			}
			else if (cdManager.accountStatus == CloudDataManager.ACCOUNT_SIGN_STATUS.SIGN_IN_FAIL)
			{
				// Android

				//2.5　＊【１、２追加分の対応】
				//1.Ａ)Ａｎｄｒｏｉｄ端末でＧｏｏｇｌｅ　Ｐｌａｙ　ゲームのバージョン(vanild)が古い場合、
				//‘Ｇｏｏｇｌｅ　Ｐｌａｙ　ゲームのバージョンが古いと引き継ぎが行えません。’というメッセージを
				//表示し、処理を終了してください。
				if (!NpSingleton<Neptune.GameService.NpGameService>.Instance.checkPlayServices())
				{
					// サインインの試行を打ち取りやめる
					UIManager.CloseOverlay("Spinner");

					// When the Play services check fails, a fixed message replaces the generic
					// failure and no sign-out is requested.
					Dictionary<string, object> param = new Dictionary<string, object>();
					param.Add("Title", string.Empty);
					param.Add("Message", "親愛的玩家您好\n因為您的Google play遊戲軟體 的版本過舊麻煩您到Google 商店下載更新Google play遊戲軟體\n感謝您對元素物語支持");
					param.Add("Layout", ModalMessage.Layout.ONE_BUTTON);

					UIManager.ShowModal("ModalMessage", param,
						result =>
						{
							isLock = false;
							Hide();
						}
					);

					yield break;
				}
				else
				{
					// サインインの失敗
					FailedAction();
					yield break;
				}
			}

			yield return new WaitForSeconds(0.5f);
		}
	}

	/// <summary>
	/// 送受信前処理
	/// </summary>
	private void DoBackupOrRestore()
	{

		var cdManager = Singleton<CloudDataManager>.Instance;
		if (cdManager == null)
		{
			FailedAction();
			return;
		}

		// Starts the save or load, then polls its status.
		if (m_transType == TRANS_TYPE.BACKUP)
		{
			cdManager.SaveData();
			StartCoroutine(coWaitSave());
		}
		else
		{
			cdManager.LoadData();
			StartCoroutine(coWaitLoad());
		}
	}

	/// <summary>
	/// 保存完了待ち
	/// </summary>
	private IEnumerator coWaitSave()
	{
		while (true)
		{

			var cdManager = Singleton<CloudDataManager>.Instance;
			if (cdManager == null || UIUtil.isNetworkDead())
			{
				FailedAction();
				yield break;
			}

			CloudDataManager.CLOUD_DATA_STATUS dStatus = cdManager.dataStatus;

			// On a successful save, the session is finalized before the completion message
			// appears.
			if (dStatus == CloudDataManager.CLOUD_DATA_STATUS.SAVE_SUCCESS)
			{
				UIManager.CloseOverlay("Spinner");
				FinalizeSignOut();
				Dictionary<string, object> param = new Dictionary<string, object>();
				param.Add("Title", UIManager.LocalizeTitleKey("TRANSFER_CAUTION_05"));
				param.Add("Message", UIManager.LocalizeKey("TRANSFER_CAUTION_05"));
				param.Add("Layout", ModalMessage.Layout.ONE_BUTTON);
				UIManager.ShowModal("ModalMessage", param,
					result =>
					{
						isLock = false;
						Hide();
					}
				);
				yield break;
			}
			else if (dStatus == CloudDataManager.CLOUD_DATA_STATUS.SAVE_FAILED)
			{
				FailedAction();
				yield break;
			}

			yield return new WaitForSeconds(0.5f);
		}
	}

	/// <summary>
	/// 取得完了待ち
	/// </summary>
	private IEnumerator coWaitLoad()
	{
		while (true)
		{

			var cdManager = Singleton<CloudDataManager>.Instance;
			if (cdManager == null || UIUtil.isNetworkDead())
			{
				FailedAction();
				yield break;
			}

			CloudDataManager.CLOUD_DATA_STATUS dStatus = cdManager.dataStatus;

			if (dStatus == CloudDataManager.CLOUD_DATA_STATUS.LOAD_SUCCESS)
			{

				UIManager.CloseOverlay("Spinner");

				// リスト判定（本来不要）
				var dResult = cdManager.CheckLoadedData();
				// Loaded data matching this account is reported as a duplicate restore. Other data
				// opens PopupTransferBackup, whose callback also unlocks and hides.
				if (dResult == CloudDataManager.LOADED_DATA_RESULT.IS_SELF)
				{
					// 自分のデータ
					// サインアウト
					FinalizeSignOut();
					// エラーメッセージ
					Dictionary<string, object> param = new Dictionary<string, object>();
					param.Add("Title", UIManager.LocalizeTitleKey("TRANSFER_RESTORE_DUPLICATE"));
					param.Add("Message", UIManager.LocalizeKey("TRANSFER_RESTORE_DUPLICATE"));
					param.Add("Layout", ModalMessage.Layout.ONE_BUTTON);
					UIManager.ShowModal("ModalMessage", param,
						result =>
						{
							isLock = false;
							Hide();
						}
					);
				}
				else
				{
					// 別人のデータ
					UIManager.ShowModal("PopupTransferBackup", null,
										result =>
										{
											isLock = false;
											Hide();
										});
				}

				yield break;
			}
			else if (dStatus == CloudDataManager.CLOUD_DATA_STATUS.LOAD_SUCCESS_EMPTY)
			{

				// An empty backup signs out and reports that there is nothing to restore.
				UIManager.CloseOverlay("Spinner");

				// サインアウト
				FinalizeSignOut();
				// エラーメッセージ
				Dictionary<string, object> param = new Dictionary<string, object>();
				param.Add("Title", UIManager.LocalizeTitleKey("TRANSFER_BACKUP_EMPTY"));
				param.Add("Message", UIManager.LocalizeKey("TRANSFER_BACKUP_EMPTY"));
				param.Add("Layout", ModalMessage.Layout.ONE_BUTTON);
				UIManager.ShowModal("ModalMessage", param,
					result =>
					{
						isLock = false;
						Hide();
					}
				);

				yield break;

			}
			else if (dStatus == CloudDataManager.CLOUD_DATA_STATUS.LOAD_FAILED)
			{
				FailedAction();
				yield break;
			}

			yield return new WaitForSeconds(0.5f);
		}
	}

	/// <summary>
	/// サインアウト処理
	/// </summary>
	private void FinalizeSignOut()
	{
		// With SKIP_SIGNOUT_AFTER_SIGNIN_ANDROID set, the session is kept and auto sign-in is
		// enabled; otherwise the code signs out after the configured delay.
		if (masterDataManager.Instance.isEnableCloudBackupBf(masterDataManager.FC_CLOUD_BACKUP_BF.SKIP_SIGNOUT_AFTER_SIGNIN_ANDROID))
		{
			Singleton<CloudDataManager>.Instance.SetAutoSignIn(true);
		}
		else
		{
			Singleton<CloudDataManager>.Instance.SignOut(masterDataManager.Instance.fastConfCloudSignOutDelaySec);
		}
	}

	/// <summary>
	/// 失敗処理
	/// </summary>
	private void FailedAction()
	{
		// Failure signs out whenever the manager exists, regardless of the skip flags.
		UIManager.CloseOverlay("Spinner");

		// サインアウト
		var cdManager = Singleton<CloudDataManager>.Instance;
		if (cdManager != null)
			cdManager.SignOut(masterDataManager.Instance.fastConfCloudSignOutDelaySec);

		// エラーメッセージ
		Dictionary<string, object> param = new Dictionary<string, object>();
		param.Add("Title", UIManager.LocalizeTitleKey("GOOGLE_SIGN_IN_FAIL"));
		param.Add("Message", UIManager.LocalizeKey("GOOGLE_SIGN_IN_FAIL"));
		param.Add("Layout", ModalMessage.Layout.ONE_BUTTON);
		UIManager.ShowModal("ModalMessage", param,
			result =>
			{
				isLock = false;
				Hide();
			}
		);
	}

	/// <summary>
	/// 誤って押された時のエラー防止
	/// </summary>
	public void BackButton()
	{
		// Back is ignored while a transfer runs or after the window has hidden.
		if (isLock)
			return;
		OnBack();
	}
}
