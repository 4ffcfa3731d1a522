/*
 * Keeps a player's account recoverable through a cloud save slot and a server-side restore path.
 * Sign-in, load and save calls go to the game service singleton, whose callbacks only update
 * status fields that callers and coroutines poll. A backup is a flat string dictionary serialized
 * to JSON. After a load, CheckLoadedData compares it with the local identity, and
 * RestoreUserWithLoadedBackup wipes local prefs and installs the loaded keys. A successful backup
 * also drives a one-shot mission clear that waits for the world map screen before calling the
 * server and re-showing its alert, while a separate chain of modals and API calls restores a user
 * from the server and ends in DestroyGameData.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Neptune.GameService;

public class CloudDataManager : Singleton<CloudDataManager>
{
	/// <summary>
	/// One status is shared by load and save, so a save started after a load overwrites the load
	/// result; pollers must read the load outcome before starting a save.
	/// </summary>
	public enum CLOUD_DATA_STATUS
	{
		NONE=0,
		LOADING,
		LOAD_SUCCESS,
		LOAD_FAILED,
		LOAD_SUCCESS_EMPTY,
		
		SAVING,
		SAVE_SUCCESS,
		SAVE_FAILED,
	};

	public enum ACCOUNT_SIGN_STATUS
	{
		NONE = 0,
		SIGNING,
		SIGN_IN_SUCCESS,
		SIGN_IN_FAIL,
	};

	/// <summary>
	/// ERROR covers a missing loaded dictionary, an empty loaded uuid or an empty local uuid;
	/// IS_SELF_BUT_NO_USERID means the uuids match but the backup has no usable usrid entry.
	/// </summary>
	public enum LOADED_DATA_RESULT
	{
		ERROR = 0,
		ISNOT_SELF,
		IS_SELF,
		IS_SELF_BUT_NO_USERID,
	};
	
	/// <summary>
	/// Cloud slot key under which the whole backup JSON is stored.
	/// </summary>
	const string DATAKEY_USERBACKUP = "usrbkup";

	/// <summary>
	/// Keys inside the backup dictionary. usrid is the only one written optionally, so readers
	/// check for it first. The uuid key doubles as the PlayerPrefs key for the local uuid, so the
	/// same constant reads both sides.
	/// </summary>
	const string DICKEY1_USERBACKUP_PUKEY = "pukey";
	const string DICKEY2_USERBACKUP_UUID = "uuid";
	const string DICKEY3_USERBACKUP_UC = "uc";
	const string DICKEY4_USERBACKUP_DATE = "date";
	const string DICKEY5_USERBACKUP_USRID = "usrid";

	/// <summary>
	/// Bit masks stored together in the "CloudBf" int pref; a new flag needs its own power of two.
	/// </summary>
	public enum CLOUD_PREFS_BITFLAG
	{
		NEED_LATEST_DEVICE_UPDATE = 0x01,
	};

	[HideInInspector]
	public int resultUpdateLatestDevice = 0;
	/// <summary>
	/// Cleared when a load starts and set again when the player acknowledges the other-user backup
	/// notice in coTryingAutoSave.
	/// </summary>
	[HideInInspector]
	public bool isNeedRetryLoadBackup = true;
	public AnyUserInfo bkupUserInfo = new AnyUserInfo ();

	private CLOUD_DATA_STATUS m_cdStatus = CLOUD_DATA_STATUS.NONE;
	private ACCOUNT_SIGN_STATUS m_acStatus = ACCOUNT_SIGN_STATUS.NONE;
	/// <summary>
	/// Last successfully decoded backup. An empty or failed load leaves the previous dictionary in
	/// place.
	/// </summary>
	private Dictionary<string, string> m_loadedDic = null;

	/// <summary>
	/// Set by the conflict callback during a load and only carried into log lines.
	/// </summary>
	private bool m_isConflicted = false;
	private int m_oldUserId;

	/// <summary>
	/// Default poll interval, in seconds, for coTryingAutoSave; steps that wait on a pending load
	/// use 1 second instead.
	/// </summary>
	private float m_waitTimeAutoSave = 5.0f;
	/// <summary>
	/// Caller's continuation for the server restore check; the no-data and failure handlers invoke
	/// it once and then clear it.
	/// </summary>
	private System.Action m_guidCheckCallBack;

	/// <summary>
	/// True while the pending save is the empty write from ClearSaveData, which changes what the
	/// save-success callback logs and does.
	/// </summary>
	private bool m_isClearSave = false;
	private bool m_isTryingAutoSave = false;

	//add restore.
	static string RestoreTitle
	{
		get { return UIManager.LocalizeTitleKey("GUID_LAST_MESSAGE", "引継ぎ最終確認"); }
	}

	static string RestoreMessage
	{
		get {return UIManager.LocalizeKey("GUID_LAST_MESSAGE","[FF9600]データの引継ぎを行います、本当によろしいですか？\n現在のユーザーデータは上書きされて遊べなくなります\n[FFFFFF]※大事なユーザーデータについては必ず引継ぎコードを発行頂くようお願い申し上げます");}
	}
	/// <summary>
	/// Read by ApiSuccess and ShowConfirm; this class never assigns it.
	/// </summary>
	public RestoreUserData RestoreUserData { get; set;}

	public CLOUD_DATA_STATUS dataStatus
	{
		get {return m_cdStatus;}
	}

	public ACCOUNT_SIGN_STATUS accountStatus
	{
		get { return m_acStatus; }
	}

	public int oldUserId
	{
		get { return m_oldUserId; }
		set {m_oldUserId = value;}
	}

	/* SingleTon */
	void Awake ()
	{
		// Destroy(this) removes only this component, leaving the duplicate's GameObject alive. The
		// surviving instance persists across scene loads and registers the service's sign-out
		// handler.
		if (this != Instance) {
			Debug.LogError ("CloudDataManager Awake DoubleInstance");
			GameObject.Destroy (this);
			return;
		}
		GameObject.DontDestroyOnLoad (gameObject);

		//NpGameService.cs側からアカウント情報に問題があった場合
		NpSingleton<NpGameService>.Instance.SetSignOutCallBack (
			() => { AfterSignOutForAndroidAchievePop(); }
		);
	}

	public void SetCloudBitFlag(CLOUD_PREFS_BITFLAG cpBf,bool isEnable)
	{
		// A missing "CloudBf" pref reads as 0. Example: from 0, enabling NEED_LATEST_DEVICE_UPDATE
		// gives 0 | 0x01 = 1, and disabling it then gives 1 & ~0x01 = 0. Other bits are kept
		// either way.
		int cloudBf = PlayerPrefs.GetInt ("CloudBf");
		int oldBf = cloudBf;
		if (isEnable) {
			cloudBf |= (int)cpBf;
		} else {
			cloudBf &= ~(int)cpBf;
		}
		Debug.Log ("SetCloudBitFlag cloudBf old:" + oldBf + " to " + cloudBf);
		PlayerPrefs.SetInt ("CloudBf", cloudBf);
		PlayerPrefs.Save ();
	}

	public bool GetCloudBitFlag(CLOUD_PREFS_BITFLAG cpBf)
	{
		int cloudBf = PlayerPrefs.GetInt ("CloudBf");
		if ((cloudBf & (int)cpBf) != 0) return true;
		return false;
	}

	public bool IsSignedIn ()
	{
		bool isSigned = NpSingleton<NpGameService>.Instance.IsSignedIn ();

		return isSigned;
	}

	/* SignIn担当 */
	public bool SignIn ()
	{
		// Guards against overlapping sign-ins and returns false, so TryAutoSignIn does not start a
		// second wait loop. The status stays SIGNING until one of the two callbacks fires.
		if (m_acStatus == ACCOUNT_SIGN_STATUS.SIGNING) {
			Debug.LogWarning ("SignIn Multiple called so return");
			return false;
		}
		m_acStatus = ACCOUNT_SIGN_STATUS.SIGNING;
		NpSingleton<NpGameService>.Instance.SignedIn (
			NpGameServiceAndroid.CLIENT_TYPE.CLIENT_TYPE_BACKUP_RESTORE,
			cbSignInSuccess,
			cbSignInFail
		);
		return true;
	}

	void cbSignInSuccess ()
	{
		m_acStatus = ACCOUNT_SIGN_STATUS.SIGN_IN_SUCCESS;
	}

	void cbSignInFail (string errCode)
	{
		// The previous status is captured before it is overwritten, so the report shows which
		// state the failure interrupted.
		ACCOUNT_SIGN_STATUS acOld = m_acStatus;
		m_acStatus = ACCOUNT_SIGN_STATUS.SIGN_IN_FAIL;

		// Error code "108" is reported under the sign-in cancel log type, and every other code
		// goes to the sign-in error type. Each report is sent only when its fast-config report bit
		// is enabled.
		if (errCode == "108") {
			if (masterDataManager.Instance.isEnableFastConfReport (masterDataManager.FC_SB_REPORT_BF.CLOUD_SIGN_CANCEL)) {
				string strLog = "errCode:" + errCode + " acStat:" + acOld + " guid:" + NpDeviceInfoController.GetGuid();
				UIUtil.reportGeneralLog (strLog, UIUtil.GENERAL_LOG_TYPE.TYPE_CLOUD_SIGN_CANCEL);
			}
		}
		else {
			if (masterDataManager.Instance.isEnableFastConfReport (masterDataManager.FC_SB_REPORT_BF.CLOUD_SIGN_ERROR)) {
				string strLog = "errCode:" + errCode + " acStat:" + acOld + " guid:" + NpDeviceInfoController.GetGuid();
				UIUtil.reportGeneralLog (strLog, UIUtil.GENERAL_LOG_TYPE.TYPE_CLOUD_SIGN_ERROR);
			}
		}
	}

	public void SignOut(float delaySec = 0f)
	{
		// A zero or negative delay signs out at once. Otherwise a coroutine waits that many
		// seconds, and it stops early if this object is destroyed or its GameObject is
		// deactivated.
		if (delaySec <= 0f) {
			NpSingleton<NpGameService>.Instance.SignOut ();
		} else {
			StartCoroutine (coDelaySignOut (delaySec));
		}
	}

	IEnumerator coDelaySignOut (float delaySec)
	{
		yield return new WaitForSeconds (delaySec);
		NpSingleton<NpGameService>.Instance.SignOut ();
	}

	/// <summary>
	/// Registered in Awake as the sign-out callback. It requests the fast config again and switches
	/// the auto sign-in pref off.
	/// </summary>
	public void AfterSignOutForAndroidAchievePop()
	{
		//振り直しのためにfastコンフ取得
		APIAgent.Instance.Access(APIAccessId.ID.SYSTEM_GET_FASTEST_CONF, this,null, null,null, false);
		//Android用自動ログインオフ
		Singleton<CloudDataManager>.Instance.SetAutoSignIn(false);
	}

	/* 
	 * Auto SignIn担当
	 */
	public void SetAutoSignIn(bool isAuto)
	{
		// Stored as 1 or 0. GetAutoSignIn treats a missing pref, which reads as 0, as off.
		PlayerPrefs.SetInt ("GoogleAutoLogin", isAuto ? 1 : 0);
		PlayerPrefs.Save ();
	}

	public bool GetAutoSignIn()
	{
		int isAuto = PlayerPrefs.GetInt ("GoogleAutoLogin");
		return (isAuto == 0) ? false : true;
	}

	public void TryAutoSignIn()
	{
		// When already signed in, it reports with already=true and starts no coroutine.
		if (IsSignedIn ()) {
			ReportAutoSignedIn (true);
			return;
		}
		
		// SignIn returns false while another sign-in is pending; in that case no wait loop or auto
		// sign-in handling starts here.
		if (!SignIn ()) return;
		StartCoroutine (coWaitAutoSignIn ());
	}

	IEnumerator coWaitAutoSignIn ()
	{
		// Polls the sign-in status every 0.5 s. A dead network ends polling without touching the
		// pref, a failure turns the auto sign-in pref off, and a success only reports.
		while (true) {
			if (UIUtil.isNetworkDead ())
				yield break;
		
			switch (this.accountStatus) {
			case ACCOUNT_SIGN_STATUS.SIGN_IN_SUCCESS:
				{
					ReportAutoSignedIn (false);
					yield break;
				}
			case ACCOUNT_SIGN_STATUS.SIGN_IN_FAIL:
				{
					SetAutoSignIn (false);
					yield break;
				}
			}
			yield return new WaitForSeconds (0.5f);
		}
	}

	void ReportAutoSignedIn(bool isAlreadySigned)
	{
		// Sends nothing unless the CLOUD_AUTO_SIGNEDIN report bit is on.
		if (!masterDataManager.Instance.isEnableFastConfReport (masterDataManager.FC_SB_REPORT_BF.CLOUD_AUTO_SIGNEDIN))
			return;

		string strLog = " already:" + isAlreadySigned + " usrId:" + NpOAuthController.getUserId() + " guid:" + NpDeviceInfoController.GetGuid();
		UIUtil.reportGeneralLog(strLog, UIUtil.GENERAL_LOG_TYPE.TYPE_CLOUD_AUTO_SIGNEDIN);
	}

	/*
	 * Get担当
	 */
	public bool RestoreUserWithLoadedBackup()
	{
		// Needs a prior successful load. uuid, pukey and uc must be non-empty, while usrid may be
		// absent, in which case the log carries an empty value.
		if (m_loadedDic == null) {
			Debug.LogError("RestoreUserWithLoadedBackup loadedDic is null");
			return false;
		}
		string loadedUserId = m_loadedDic[DICKEY2_USERBACKUP_UUID];
		string loadedPukey = m_loadedDic[DICKEY1_USERBACKUP_PUKEY];
		string loadedDate = m_loadedDic[DICKEY4_USERBACKUP_DATE];
		if (string.IsNullOrEmpty (loadedUserId) ||
		    string.IsNullOrEmpty (loadedPukey) ||
		    string.IsNullOrEmpty (m_loadedDic[DICKEY3_USERBACKUP_UC])) {
			Debug.LogError("RestoreUserWithLoadedBackup loadedData is null");
			return false;
		}

		string loadedUsrId = string.Empty;
		if (m_loadedDic.ContainsKey (DICKEY5_USERBACKUP_USRID)) {
			loadedUsrId = m_loadedDic[DICKEY5_USERBACKUP_USRID];
		}

		if (WorldMapDataManager.IsCreated) {
			WorldMapDataManager.Instance.DestroyDataManager ();
		}
		
		// Captured before the wipe so that oldUserId still names the account being replaced.
		m_oldUserId = NpOAuthController.getUserId ();

		// restore by saved userId and pukey.
		string nowUserId = PlayerPrefs.GetString (DICKEY2_USERBACKUP_UUID);	// download maase暗号化して保存したやつuuid

		// only basic data keeping (selected by manual)
		int nDataReset = PlayerPrefs.GetInt ("ResetAssetsv102",0);	//送られてきたときのが残ってるのかな？
		// These prefs are read before DeleteAll and written back afterwards; every other local
		// pref and all client data are discarded.
		int nForceMessage = PlayerPrefs.GetInt ("MessageForceVer",0);	//処理したforce_Seqnoの最大値
		int cloudBf = PlayerPrefs.GetInt ("CloudBf");

		// Order matters: everything is wiped first, then the loaded pukey and uuid replace the
		// local ones.
		ClientDataMgr.ClearAll ();
		PlayerPrefs.DeleteAll ();
		PlayerPrefs.Save();
		TeldevoPrefs.DeleteAllForUserChange();
		masterDataManager.Instance.userMonster.GetUserMonsterDataList().Clear ();

		PlayerPrefs.SetString ("PerUserKey", loadedPukey);
		PlayerPrefs.SetString (DICKEY2_USERBACKUP_UUID, loadedUserId);
		PlayerPrefs.SetInt ("ResetAssetsv102", nDataReset);
		PlayerPrefs.SetInt ("MessageForceVer", nForceMessage);
		// The kept flags are stored again with NEED_LATEST_DEVICE_UPDATE forced on; for example, a
		// stored 0 becomes 1.
		PlayerPrefs.SetInt ("CloudBf", cloudBf | (int)CLOUD_PREFS_BITFLAG.NEED_LATEST_DEVICE_UPDATE);

		// ClearAll wiped these client flags, so they are set to true again before SaveAll writes
		// them.
		ClientDataMgr.SetClientFlag (ClientDataMgr.DATA_ID.SYSTEM_AGREEMENT, true); //規約は同意済
		ClientDataMgr.SetClientFlag (ClientDataMgr.DATA_ID.FIRST_DOWNLOAD_COMPLETE, true); //ファーストダウン裏方完成
		ClientDataMgr.SetClientFlag (ClientDataMgr.DATA_ID.RETRY_GACHA_FIXED, true);
		ClientDataMgr.SaveAll ();

		PlayerPrefs.Save();

		UIUtil.deleteGeneralNotifyFile ();

		if (masterDataManager.Instance.isEnableFastConfReport (masterDataManager.FC_SB_REPORT_BF.CLOUD_RESTORE)) {
			string strLog = string.Empty;
			// Decryption and lookups sit inside try, so a bad value only shortens the log line;
			// the restore continues and the partial line is still sent.
			try {
				strLog = "bkupUc:" + m_loadedDic[DICKEY3_USERBACKUP_UC]  + " guid:" + NpDeviceInfoController.GetGuid()	+ " date:" + loadedDate;
				strLog += " oldUuid:" + NpAesController.DecryptRJ256 (nowUserId) + " bkupUuid:" + NpAesController.DecryptRJ256 (loadedUserId);
				strLog += " bkupUsrId:" + loadedUsrId + " oldUsrId:" + m_oldUserId.ToString ();
			} catch (System.Exception e) {
				Debug.LogError ("RestoreUserWithLoadedBackup: " + e.Message);
			}
			UIUtil.reportGeneralLog(strLog, UIUtil.GENERAL_LOG_TYPE.TYPE_CLOUD_RESTORE_BKUP);
		}
		
		// Tears down the data agent, inactive UI and tutorial manager, then flags
		// DataAgent.Instance to resync the local sub-tutorial.
		DataAgent.DestoryDataAgent();
		UIManager.Internal.ForceDestroyAllInactive ();
		TutorialManager.DestroyManager();
		DataAgent.Instance.ReSyncLocalSubTutorial = true;
		return true; 
	}

	/// <summary>
	/// Complements RestoreUserWithLoadedBackup, which does neither step. It clears the OAuth
	/// initialized mark and deletes the local quest save, logging a delete error instead of
	/// propagating it.
	/// </summary>
	public void FinalizeRestoreUserWithLoadedBackup()
	{
		//完了マークのつけ直し
		NpOAuthController.clearInitialized();

		//いらないけどセーブファイル削除処理を入れておく
		try {
			LocalQuestMgr.DeleteSaveFile ();
		} catch (System.Exception e) {
			Debug.LogError ("trans2 DeleteSaveFile: " + e.Message);
		}
	}

	/*
	 * Load担当
	 */
	public LOADED_DATA_RESULT CheckLoadedData()
	{
		// Both uuids are compared in their stored form, without decrypting. Example: with matching
		// uuids, a backup usrid of "12345" and a current user id of 12345 give IS_SELF, a usrid of
		// "678" gives ISNOT_SELF, and no usrid gives IS_SELF_BUT_NO_USERID.
		if ((m_loadedDic == null) || (string.IsNullOrEmpty(m_loadedDic[DICKEY2_USERBACKUP_UUID]))) {
			Debug.LogError("Cloud CheckLoadedData is null");
			return LOADED_DATA_RESULT.ERROR;
		}
		string nowUserId = PlayerPrefs.GetString(DICKEY2_USERBACKUP_UUID);
		if (string.IsNullOrEmpty (nowUserId)) {
			Debug.LogError ("Cloud CheckLoadedData uuid is null");
			return LOADED_DATA_RESULT.ERROR;
		}

		if (!m_loadedDic[DICKEY2_USERBACKUP_UUID].Equals(nowUserId)) {
			return LOADED_DATA_RESULT.ISNOT_SELF;
		}

		if (!m_loadedDic.ContainsKey (DICKEY5_USERBACKUP_USRID) ||
			string.IsNullOrEmpty(m_loadedDic[DICKEY5_USERBACKUP_USRID])) {
			return LOADED_DATA_RESULT.IS_SELF_BUT_NO_USERID;
		}

		// The user id is turned into text so that it matches the string form written by
		// GetEncodedDataForUserBackup.
		string strUserId = NpOAuthController.getUserId().ToString();
		if (strUserId.Equals(m_loadedDic[DICKEY5_USERBACKUP_USRID])) {
			return LOADED_DATA_RESULT.IS_SELF;
		} 
		else {
			return LOADED_DATA_RESULT.ISNOT_SELF;
		}
	}

	public string GetLoadedUserCode()
	{
		// Returns an empty string instead of null when no backup or no user code is loaded.
		if ((m_loadedDic == null) || string.IsNullOrEmpty(m_loadedDic[DICKEY3_USERBACKUP_UC])) {
			Debug.LogError("GetLoadedUserCode is null");
			return string.Empty;
		}
		return m_loadedDic [DICKEY3_USERBACKUP_UC];
	}

	public string GetLoadedUuid()
	{
		if ((m_loadedDic == null) || string.IsNullOrEmpty(m_loadedDic[DICKEY2_USERBACKUP_UUID])) {
			Debug.LogError("GetLoadedUuid is null");
			return string.Empty;
		}
		// The stored uuid is decrypted here, so this value cannot be compared directly with the
		// prefs value the way CheckLoadedData does.
		string uuid = NpAesController.DecryptRJ256(m_loadedDic [DICKEY2_USERBACKUP_UUID]);
		return uuid;
	}

	public void LoadData()
	{
		// Clears the conflict flag and marks LOADING before the request; if the call itself
		// throws, the status becomes LOAD_FAILED at once.
		isNeedRetryLoadBackup = false;
		m_cdStatus = CLOUD_DATA_STATUS.LOADING;
		m_isConflicted = false;

		try {
			NpSingleton<NpGameService>.Instance.DataLoad (DATAKEY_USERBACKUP, cbLoadDataSuccess, cbLoadDataFailed, cbLoadDataConflict);
		} catch (System.Exception e) {
			Debug.LogError ("Cloud LoadData:" + e.Message);
			m_cdStatus = CLOUD_DATA_STATUS.LOAD_FAILED;
		}
	}

	void cbLoadDataSuccess (string data = "")
	{
		// Empty data is reported as LOAD_SUCCESS_EMPTY and undecodable data as LOAD_FAILED; only a
		// decoded dictionary leaves LOAD_SUCCESS.
		m_cdStatus = CLOUD_DATA_STATUS.LOAD_SUCCESS;
		if (string.IsNullOrEmpty (data)) {
			m_cdStatus = CLOUD_DATA_STATUS.LOAD_SUCCESS_EMPTY;
			return;
		}
		m_loadedDic = Decode (data);
		if (m_loadedDic == null) {
			m_cdStatus = CLOUD_DATA_STATUS.LOAD_FAILED;
			return;
		}
	}

	void cbLoadDataFailed (string errCode)
	{
		m_cdStatus = CLOUD_DATA_STATUS.LOAD_FAILED;

		if (masterDataManager.Instance.isEnableFastConfReport (masterDataManager.FC_SB_REPORT_BF.CLOUD_LOAD_ERROR)) {
			string strLog = " isConflicted:" + m_isConflicted + " errCode:" + errCode + " guid:" + NpDeviceInfoController.GetGuid();
			UIUtil.reportGeneralLog(strLog, UIUtil.GENERAL_LOG_TYPE.TYPE_CLOUD_LOAD_ERROR);
		}
	}

	void cbLoadDataConflict(string keys)
	{
		// Only records that a conflict happened; the conflicting keys are not used.
		m_isConflicted = true;
	}

	/*
	 * Save
	 */
	public void SaveData()
	{
		// A missing pukey, uuid or user code yields an empty string and SAVE_FAILED without any
		// service call. A normal save resets m_isClearSave, so the success path runs the mission
		// clear.
		string saveDataStr = GetEncodedDataForUserBackup ();
		if (string.IsNullOrEmpty (saveDataStr)) {
			m_cdStatus = CLOUD_DATA_STATUS.SAVE_FAILED;
			return;
		}
		
		m_isClearSave = false;
		_SaveData (saveDataStr);
	}
	
	void _SaveData(string saveDataStr)
	{
		m_cdStatus = CLOUD_DATA_STATUS.SAVING;
		try {
			NpSingleton<NpGameService>.Instance.DataSave(DATAKEY_USERBACKUP, saveDataStr, cbSaveDataSuccess, cbSaveDataFailed);
		} catch (System.Exception e) {
			Debug.LogError ("Cloud SaveData:" + e.Message);
			m_cdStatus = CLOUD_DATA_STATUS.SAVE_FAILED;
		}
	}

	void cbSaveDataSuccess ()
	{
		m_cdStatus = CLOUD_DATA_STATUS.SAVE_SUCCESS;
		// On success, the log carries the current identity. For a clear save it also lists the
		// identity of the loaded backup that was overwritten, with the lookups inside try so a
		// missing loaded dictionary only shortens the line.
		if (masterDataManager.Instance.isEnableFastConfReport (masterDataManager.FC_SB_REPORT_BF.CLOUD_SAVE_SUCCESS)) {
			string strLog = " isConflicted:" + m_isConflicted + " isClear:" + m_isClearSave + " uuid:" + NpOAuthController.getUuid() + " ucode:" + masterDataManager.Instance.userDataInfo.UserCode + " guid:" + NpDeviceInfoController.GetGuid() + " usrid:" + NpOAuthController.getUserId();
			if (m_isClearSave) {
				try {
					strLog += " delUUID:" + GetLoadedUuid ();
					strLog += " delUC:" + GetLoadedUserCode ();
					if (m_loadedDic.ContainsKey (DICKEY4_USERBACKUP_DATE)) {
						strLog += " delDate:" + m_loadedDic [DICKEY4_USERBACKUP_DATE];
					}
					if (m_loadedDic.ContainsKey (DICKEY5_USERBACKUP_USRID)) {
						strLog += " delUsrId:" + m_loadedDic [DICKEY5_USERBACKUP_USRID];
					}
				} catch (System.Exception e) {
					Debug.LogError ("cbSaveDataSuccess: " + e.Message);
				}
			}
			UIUtil.reportGeneralLog (strLog, UIUtil.GENERAL_LOG_TYPE.TYPE_CLOUD_SAVE_SUCCESS);
		}
		// Only a real backup triggers the mission clear and marks the once-only backup request
		// done.
		if (!m_isClearSave) {
			MissionClearByBackup ();

			if (OnceStatusRequester.Instance.IsNeedRequest (OnceStatusRequester.ONCE_REQUEST_BF.CLOUD_BACKUP_SUCCESS)) {
				OnceStatusRequester.Instance.DoneRequest (OnceStatusRequester.ONCE_REQUEST_BF.CLOUD_BACKUP_SUCCESS);
			}
		}
	}

	void cbSaveDataFailed (string errCode)
	{
		m_cdStatus = CLOUD_DATA_STATUS.SAVE_FAILED;

		if (masterDataManager.Instance.isEnableFastConfReport (masterDataManager.FC_SB_REPORT_BF.CLOUD_SAVE_ERROR)) {
			string strLog = " isConflicted:" + m_isConflicted + " isClear:" + m_isClearSave + " errCode:" + errCode + " guid:" + NpDeviceInfoController.GetGuid();
			UIUtil.reportGeneralLog(strLog, UIUtil.GENERAL_LOG_TYPE.TYPE_CLOUD_SAVE_ERROR);
		}
	}

	public void ClearSaveData(bool isWrite = false)
	{
		// Marks the slot as empty locally. With isWrite it also writes an empty string to the
		// cloud slot, flagged as a clear save.
		m_cdStatus = CLOUD_DATA_STATUS.LOAD_SUCCESS_EMPTY;
		if (isWrite) {
			m_isClearSave = true;
			_SaveData (string.Empty);
		}
	}

	public void StopTryAutoSave()
	{
	}
	
	public void TryAutoSave()
	{
		// Runs the mission clear only once the CLOUD_BACKUP_SUCCESS once-request is no longer
		// pending, that is, after it has been marked done.
		if (!OnceStatusRequester.Instance.IsNeedRequest (OnceStatusRequester.ONCE_REQUEST_BF.CLOUD_BACKUP_SUCCESS)) {
			MissionClearByBackup ();
		}
	}

	/// <summary>
	/// State machine polled every waitTime seconds while signed in. NONE starts a load and LOADING
	/// waits. An empty slot or a backup lacking usrid is saved over, an own backup triggers the
	/// mission clear, and another user's backup shows a notice that sends the player to the
	/// download title screen. The loop continues only while m_isTryingAutoSave is true, and every
	/// terminal branch clears it.
	/// </summary>
	IEnumerator coTryingAutoSave ()
	{
		// Resets the shared status so that the first signed-in pass starts a fresh load.
		m_cdStatus = CLOUD_DATA_STATUS.NONE;
		while (true) {
			float waitTime = m_waitTimeAutoSave;
			
			// While not signed in, nothing changes; the loop then waits and retries only if
			// m_isTryingAutoSave is set.
			if (IsSignedIn ()) {
				
				switch (dataStatus) {
				case CLOUD_DATA_STATUS.NONE:
					LoadData ();
					waitTime = 1.0f;
					break;
				case CLOUD_DATA_STATUS.LOAD_SUCCESS:
					LOADED_DATA_RESULT dResult = CheckLoadedData ();
					if (dResult == LOADED_DATA_RESULT.IS_SELF_BUT_NO_USERID) {
						SaveData ();
						m_isTryingAutoSave = false;
					} else if (dResult == LOADED_DATA_RESULT.ERROR) {
						m_isTryingAutoSave = false;
					} else if (dResult == LOADED_DATA_RESULT.IS_SELF) {
						MissionClearByBackup ();

						if (OnceStatusRequester.Instance.IsNeedRequest (OnceStatusRequester.ONCE_REQUEST_BF.CLOUD_BACKUP_SUCCESS)) {
							OnceStatusRequester.Instance.DoneRequest (OnceStatusRequester.ONCE_REQUEST_BF.CLOUD_BACKUP_SUCCESS);
						}

						m_isTryingAutoSave = false;
					} else {
						m_isTryingAutoSave = false;
						Dictionary<string, object> param = new Dictionary<string, object> ();
						param.Add ("Title", UIManager.LocalizeTitleKey ("TRANSFER_BACKUP_NOTICE_PLAYING"));
						param.Add ("Message", UIManager.LocalizeKey ("TRANSFER_BACKUP_NOTICE_PLAYING"));
						UIManager.ShowModal ("ModalMessage", param, (res) => {
							this.isNeedRetryLoadBackup = true;
							UIManager.ChangeScreen ("ScreenDownloadTitle", null, null, true);
						});
					}
					break;
				case CLOUD_DATA_STATUS.LOAD_FAILED:
					m_isTryingAutoSave = false;
					break;
				case CLOUD_DATA_STATUS.LOAD_SUCCESS_EMPTY:
					SaveData ();
					m_isTryingAutoSave = false;
					break;
				case CLOUD_DATA_STATUS.LOADING:
					waitTime = 1.0f;
					break;
				}
			}
			
			if (m_isTryingAutoSave) {
				yield return new WaitForSeconds (waitTime);
			} else {
				break;
			}
		}
	}

	/* ミッションクリア*/
	private enum MISSION_CLEAR_STAT {
		IDLE=0,
		WAITREQUESTABLE,
		CLEARING,
		SUCCESS,
		FAIL,
		WAITPOPABLE,
	}
	/// <summary>
	/// IDLE is the only state from which MissionClearByBackup starts, and every exit of
	/// WaitShowableMissionAlert returns to IDLE.
	/// </summary>
	private MISSION_CLEAR_STAT m_missionClearStat = MISSION_CLEAR_STAT.IDLE;
	private int m_lastClearMissionId = 0;
	/// <summary>
	/// Counts retries after failed MISSION_CLEAR requests; see MissionClearFail.
	/// </summary>
	private int m_missionClearRetryCnt = 0;
	/// <summary>
	/// Counts the 1-second waits of the alert re-show loop and is reset for each mission clear.
	/// </summary>
	private int m_waitShowableMissionAlertCnt = 0;

	public void MissionClearByBackup()
	{
		// Ignores calls while a previous clear is waiting, requesting or showing its alert.
		if (m_missionClearStat != MISSION_CLEAR_STAT.IDLE) {
			//処理中
			return;
		}

		// Only the missions of this category id are considered. A null or empty list ends quietly,
		// and more than one mission logs an error but the first is still used.
		List<Mission> missions = MissionManager.GetMissionByMissionCategoryId (EventData.EVENT_TYPE.NONE, 972);
		if (missions == null) {
			return;
		}
		int mcLen = missions.Count;
		if (mcLen != 1) {
			if (mcLen <= 0) {
				return;
			} else {
				Debug.LogError ("MissionClearByBackup illegular mcnt=" + mcLen);
			}
		}
		Mission mission = missions [0];
		
		if (mission.IsClear == true) {
			return;
		}
		m_missionClearRetryCnt = 0;
		// The id is kept in a field because DoMissionClear and its retries read it later.
		m_lastClearMissionId = mission.MissionId;
		
		//ポップアップの表示が可能になるまで待つ(ordersのため)
		m_missionClearStat = MISSION_CLEAR_STAT.WAITREQUESTABLE;
		m_waitShowableMissionAlertCnt = 0;
		int waitLimitSec = this.WAIT_RESHOW_MISSION_ALERT_LIMIT_SEC;
		StartCoroutine (WaitShowableMissionAlert (waitLimitSec));
	}
	
	private void DoMissionClear()
	{
		if (m_missionClearStat != MISSION_CLEAR_STAT.WAITREQUESTABLE) {
			Debug.LogError ("irreagular state=" + m_missionClearStat);
		}
		m_missionClearStat = MISSION_CLEAR_STAT.CLEARING;

		APIAccessParameter param = new APIAccessParameter ();
		param.m_nInformationId = m_lastClearMissionId;
		// The success and failure handlers are passed to APIAgent by method name as strings, so
		// those names must stay in step with the methods below.
		APIAgent.Instance.Access (APIAccessId.ID.MISSION_CLEAR, this,
		                          "MissionClearSuccess", "MissionClearFail", param: param);
	}
    
	private void MissionClearSuccess () {
		// The API success callback alone is not enough: MissionManager.RegistStatus must also be
		// Success. Otherwise the state becomes FAIL and the waiting coroutine resets to IDLE.
		MissionRegistStatus missionClearReslut = MissionManager.RegistStatus;
		switch (missionClearReslut) {
		case MissionRegistStatus.Success:
			m_missionClearStat = MISSION_CLEAR_STAT.SUCCESS;
			break;
		default:
			m_missionClearStat = MISSION_CLEAR_STAT.FAIL;
			Debug.LogError("MissionClearSuccess but FAIL");
			break;
		}
	}
    
	private void MissionClearFail()
	{
		// Allows two retries. Failures at counts 0 and 1 retry, raising the count to 1 and then 2,
		// and the third failure sets FAIL, so at most three requests are sent.
		if (m_missionClearRetryCnt >= 2) {
			m_missionClearStat = MISSION_CLEAR_STAT.FAIL;
			return;
		}
		m_missionClearRetryCnt++;
		DoMissionClear ();
	}

	private int WAIT_RESHOW_MISSION_ALERT_LIMIT_SEC
	{
		get {
			// Read from master data on each access, with a fallback of 60 when the constant is
			// missing. It is used as a count of 1-second waits.
			ConstantNumberTable.ConstantNumberData cnDat = MasterDataAssets.GetConstantNumber("WAIT_RESHOW_MISSION_ALERT_LIMIT_SEC");
			if (cnDat == null) {
				return 60;
			}
			return cnDat.Value;
		}
	}

	IEnumerator WaitShowableMissionAlert(int waitLimitSec)
	{
		// Waits in 0.5 s steps until the world map screen allows a mission alert. If the world map
		// is not found outside a transition, the clear is abandoned without calling the API. While
		// UIManager is absent or in transition, it just keeps waiting.
		while (m_missionClearStat == MISSION_CLEAR_STAT.WAITREQUESTABLE) {
			if ((UIManager.Internal != null) && (!UIManager.IsInTransition ())) {
				UIBase scrWorld = UIManager.GetWindow ("ScreenWorldMap");
				if (scrWorld != null) {
					ScreenWorldMap scrWorldMap = (ScreenWorldMap)scrWorld;
					if (scrWorldMap.IsEnableShowMissionAlert ()) {
						break;
					}
				} else {
					//Worldじゃないので終了
					m_missionClearStat = MISSION_CLEAR_STAT.IDLE;
					yield break;
				}
			}
			yield return new WaitForSeconds (0.5f);
		}
		//ミッションクリエイトコールを行う
		DoMissionClear ();
		// Polls until MissionClearSuccess or MissionClearFail moves the state out of CLEARING.
		while (m_missionClearStat == MISSION_CLEAR_STAT.CLEARING) {
			yield return new WaitForSeconds (0.5f);
		}
		if (m_missionClearStat != MISSION_CLEAR_STAT.SUCCESS) {
			m_missionClearStat = MISSION_CLEAR_STAT.IDLE;
			yield break;
		}
		//成功時
		//ポップアップ表示
		m_missionClearStat = MISSION_CLEAR_STAT.WAITPOPABLE;
		// Tries to re-show the alert once per second. The post-increment check lets waitLimitSec
		// attempts run, for example 60 with the default, then gives up and returns to IDLE.
		while (m_waitShowableMissionAlertCnt++ < waitLimitSec) {
			if ((UIManager.Internal != null) && (!UIManager.IsInTransition ())) {
				UIBase scrWorld = UIManager.GetWindow ("ScreenWorldMap");
				if (scrWorld != null) {
					ScreenWorldMap scrWorldMap = (ScreenWorldMap)scrWorld;
					if (scrWorldMap.ReShowMissionAlert ()) {
						m_missionClearStat = MISSION_CLEAR_STAT.IDLE;
						yield break;
					}
				} else {
					//Worldじゃないので終了
					m_missionClearStat = MISSION_CLEAR_STAT.IDLE;
					yield break;
				}
			}
			yield return new WaitForSeconds (1);
		}
		m_missionClearStat = MISSION_CLEAR_STAT.IDLE;
	}

	/*
	 * 共通
	 */
	private string GetEncodedDataForUserBackup()
	{
		string pukey = PlayerPrefs.GetString ("PerUserKey");
		string uuid = PlayerPrefs.GetString (DICKEY2_USERBACKUP_UUID);
		string userCode = masterDataManager.Instance.userDataInfo.UserCode;

		// All three of pukey, uuid and user code are required; the empty result tells SaveData to
		// fail.
		if (string.IsNullOrEmpty (pukey) ||
		    string.IsNullOrEmpty (uuid) ||
		    string.IsNullOrEmpty (userCode)) {
			Debug.LogError("GetEncodedDataForUserBackup per:" + string.IsNullOrEmpty(pukey) + " uid:" + string.IsNullOrEmpty(uuid) + " uc:" + string.IsNullOrEmpty(userCode));
			return string.Empty;
		}

		Dictionary<string,string> buDic = new Dictionary<string,string> ();
		buDic.Add (DICKEY1_USERBACKUP_PUKEY, pukey);
		buDic.Add (DICKEY2_USERBACKUP_UUID, uuid);
		buDic.Add (DICKEY3_USERBACKUP_UC, userCode);
		// Local time written as year-month-day and hours:minutes:seconds on a 24-hour clock.
		buDic.Add (DICKEY4_USERBACKUP_DATE, System.DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss"));

		// usrid is optional. If reading the user id throws, the backup is still written without
		// it, and later loads report IS_SELF_BUT_NO_USERID.
		try {
			string loadedUsrId = NpOAuthController.getUserId().ToString();
			buDic.Add (DICKEY5_USERBACKUP_USRID, loadedUsrId);
		} catch (System.Exception e) {
			Debug.LogError ("GetEncodedDataForUserBackup userid:" + e.Message);
		}

		return Encode (buDic);
	}

	private string Encode (Dictionary<string, string> dicPure)
	{
		// Every value is a string, which Decode requires on the way back.
		string strEncoded = MiniJSON.Json.Serialize (dicPure);
		return strEncoded;
	}

	private Dictionary<string,string> Decode (string strLoaded)
	{
		Dictionary<string,string> dicLoaded = null;

		// Returns null when the JSON has no keys or when any value is not a string, such as a
		// number, so a backup with one odd value is rejected whole.
		JSONObject json = new JSONObject (strLoaded);

		if (json == null) {
			Debug.LogError ("CloudDataDecode JSONObject null");
			return null;
		}

		List<string> keys = json.keys;
		if (keys == null) {
			// Cloudの保存データがないとこはくるね
			return null;
		}
		
		dicLoaded = new Dictionary<string, string> ();
		for (int i = 0; i < keys.Count; i++) {
			if (json [keys [i]].type == JSONObject.Type.STRING) {
				dicLoaded.Add (keys [i], json.GetString (keys [i]));
			} else {
				return null;
			}
		}

		return dicLoaded;
	}

	public void DebugTest ()
	{

		// Round-trips the current backup through encode and decode and logs each pair; nothing is
		// saved.
		string savestr = GetEncodedDataForUserBackup ();
		
		Dictionary<string, string> dic = Decode (savestr);
		if (dic == null) {
			return;
		}
		
		foreach (var item in dic) {
			Debug.Log (item.Key + ":" + item.Value);
		}
	}

	public void cbRGLogSuddenlyUcodeChange()
	{
		Debug.Log ("<color=aqua>cbRGLogSuddenlyUcodeChange</color>");
		// Both handlers set the same notify value and differ only in their log text.
		UIUtil.setGeneralNotify (UIUtil.GENERAL_NOTIFY_TYPE.TYPE_EXIST_USER, "0"); //バックアップ復旧先ユーザーは新規ガチャ引けるようにしておく
	}

	public void cbRGLogSuddenlyUcodeChangeWithReset()
	{
		Debug.Log ("<color=aqua>cbRGLogSuddenlyUcodeChangeWithReset</color>");
		UIUtil.setGeneralNotify (UIUtil.GENERAL_NOTIFY_TYPE.TYPE_EXIST_USER, "0"); //バックアップ復旧先ユーザーは新規ガチャ引けるようにしておく
	}

	public bool CheckResToreFromServer(System.Action checkCallBack)
	{
		// Starts the server restore check only when restore is enabled and no cloud account is
		// signed in; a signed-in account disables restore instead. Returns true only when the
		// check request was sent, after which the response handlers decide whether checkCallBack
		// runs.
		if (!NpOAuthController.RestoreEnable ()) {
			return false;
		}

		if (Singleton<CloudDataManager>.Instance.IsSignedIn ()) {
			NpOAuthController.RestoreDisable();
			return false;
		}

		m_guidCheckCallBack = checkCallBack;

		UIManager.ShowOverlay ("SpinnerBottomLeft");
		
		// set up parameter
		APIAccessParameter parameter = new APIAccessParameter();
		parameter.m_parameterDictionary = new Dictionary<string, object>();
		
		// call webAPI
		APIAgent.Instance.Access (APIAccessId.ID.GUID_CHECK, this, "ApiSuccess", "ApiFaild",parameter);

		return true;
	}
	private void ApiSuccess()
	{
		// When there is no restorable user, restore is disabled and control returns through the
		// stored callback. With a user code, the confirmation modals take over and the callback
		// stays stored.
		if (RestoreUserData == null || string.IsNullOrEmpty(RestoreUserData.UserCode)) {
			//データがないというエラー
			NpOAuthController.RestoreDisable();
			UIManager.CloseOverlay ("SpinnerBottomLeft");
			if (m_guidCheckCallBack != null) {
				m_guidCheckCallBack.Invoke();
			}
			m_guidCheckCallBack = null;
			return;
		}
		ShowRestoreConfirm();
		UIManager.CloseOverlay ("SpinnerBottomLeft");
	}
	
	private void ApiFaild()
	{
		//データがないだけで失敗はないはず！
		UIManager.CloseOverlay ("SpinnerBottomLeft");
		if (m_guidCheckCallBack != null) {
			m_guidCheckCallBack.Invoke();
		}
		m_guidCheckCallBack = null;
	}

	private void ShowRestoreConfirm()
	{
		// Declining this first modal disables restore. Accepting leads to the final yes/no
		// message, whose No returns here, so the player cycles until accepting the final message
		// or declining this one.
		UIManager.ShowModal ("ModalRestoration", null, (x) =>
                             {
			if(UIUtil.GetData<string>(x, "Response", string.Empty).Equals("success"))
			{
				ShowConfirm();
			}
			else
			{
				NpOAuthController.RestoreDisable();
			}
		});
	}

	private void ShowConfirm()
	{
		// make result
		Dictionary<string, object> result = new Dictionary<string, object>();
		result["Layout"] = ModalMessage.Layout.TWO_BUTTON_TEXT;
		result["Title"] = RestoreTitle;
		result["Message"] = RestoreMessage;
		result["YesBtnText"] = UIManager.LocalizeKey("YES");
		result["NoBtnText"] = UIManager.LocalizeKey("NO");
		UIManager.ShowModal("ModalMessage", result, (x) => {
			if(UIUtil.GetData<string>(x, "Response", string.Empty).Equals("success"))
			{
				// make param
				APIAccessParameter parameter = new APIAccessParameter ();
				parameter.m_parameterDictionary = new Dictionary<string, object> ();
				// The user code is taken from RestoreUserData at the moment the player confirms.
				parameter.m_parameterDictionary ["userCode"] = RestoreUserData.UserCode;

				// call webAPI
				APIAgent.Instance.Access (APIAccessId.ID.GUID_RESTORE, this,
				"RestoreSuccess", "RestoreFaild", parameter);

			}else
			{
				ShowRestoreConfirm();
			}
		});
	}

	private void RestoreSuccess()
	{
		// Wipes local data first, then asks APIAgent for the login screen.
		DestroyGameData ();
		APIAgent.Instance.CallScreenForLogin ();
	}
	
	private void RestoreFaild()
	{
		//特にこの引継ぎで失敗して怒ることはない！！
	}

	public static void DestroyGameData()
	{
		// Static wipe used after a server restore. It keeps uuid, pukey (only when non-empty) and
		// two version prefs, and discards everything else, including the "CloudBf" flags. It then
		// sets the first-run client flags again, sends a transfer log and deletes the local quest
		// save, logging any delete error.
		if (WorldMapDataManager.IsCreated) {
			WorldMapDataManager.Instance.DestroyDataManager ();
		}

		// only basic data keeping (selected by manual)
		string uuid = PlayerPrefs.GetString (DICKEY2_USERBACKUP_UUID);
		string pukey = PlayerPrefs.GetString ("PerUserKey", string.Empty);

		int nDataReset = PlayerPrefs.GetInt ("ResetAssetsv102",0);	//送られてきたときのが残ってるのかな？
		int nForceMessage = PlayerPrefs.GetInt ("MessageForceVer",0);	//処理したforce_Seqnoの最大値

		ClientDataMgr.ClearAll ();
		PlayerPrefs.DeleteAll ();
		PlayerPrefs.Save();
		TeldevoPrefs.DeleteAllForUserChange();
		masterDataManager.Instance.userMonster.GetUserMonsterDataList().Clear ();
		
		if (!string.IsNullOrEmpty (pukey)) {
			PlayerPrefs.SetString ("PerUserKey", pukey);
		}
		PlayerPrefs.SetString (DICKEY2_USERBACKUP_UUID, uuid);
		PlayerPrefs.SetInt ("ResetAssetsv102", nDataReset);
		PlayerPrefs.SetInt ("MessageForceVer", nForceMessage);

		ClientDataMgr.SetClientFlag (ClientDataMgr.DATA_ID.SYSTEM_AGREEMENT, true); //規約は同意済
		ClientDataMgr.SetClientFlag (ClientDataMgr.DATA_ID.FIRST_DOWNLOAD_COMPLETE, true); //ファーストダウン裏方完成
		ClientDataMgr.SetClientFlag (ClientDataMgr.DATA_ID.RETRY_GACHA_FIXED, true);
		ClientDataMgr.SaveAll ();

		PlayerPrefs.Save();

		if (WorldMapDataManager.IsCreated) {
			WorldMapDataManager.Instance.DestroyDataManager ();
		}

		// Unlike the cloud restore report, this log is sent without checking a fast-config report
		// bit.
		string addStr = "uuid:" + uuid + " userid:" + NpOAuthController.getUserId() + " guid:" + NpOAuthController.getGuid();
		UIUtil.reportGeneralLog(addStr, UIUtil.GENERAL_LOG_TYPE.TYPE_USER_TRANSFER_CLOSE);
		DataAgent.DestoryDataAgent();
		try {
			LocalQuestMgr.DeleteSaveFile ();
		} catch (System.Exception e) {
			Debug.LogError ("trans1 DeleteSaveFile: " + e.Message);
		}

		DataAgent.Instance.ReSyncLocalSubTutorial = true;
	}

	/// <summary>
	/// The Conditional attribute removes every call to this method unless DEBUG_CLOUD is defined,
	/// and with the call its argument is not evaluated either.
	/// </summary>
	[System.Diagnostics.Conditional("DEBUG_CLOUD")]
	void _DebugLogCloud(object message)
	{
		Debug.Log(message);
	}
}
