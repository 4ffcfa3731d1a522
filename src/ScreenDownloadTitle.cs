/*
 * Runs the title screen's startup sequence. Update calls the StateAction delegate every frame, and
 * each state method either waits or replaces it, so control moves from the opening animation
 * through OAuth and the fastest-config request, tap to start, system login, the asset bundle check
 * and download, the agreement modal and the user data request, and on to the world map. While
 * StateAction is DownloadAction, WaitForAgree or AgreeDownloadWait, a second delegate,
 * DownloadStateAction, carries the download sub-phases. Server replies arrive in callbacks whose
 * names are passed as strings to APIAgent, and those callbacks move StateAction on. isLock stops
 * the option, Google and banner buttons from opening a second action while one is pending.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Collections;
using System.IO;

/// <summary>
/// Update calls StateAction with no null check, so Initialize has to run first; it sets StateAction
/// to ConnectingWait.
/// </summary>
public class ScreenDownloadTitle : UIScreen
{
	/// <summary>
	/// Tutorial status values, as their names number them.
	/// </summary>
	public enum _TUTORIAL_STATUS
	{
		/// <summary>
		/// Sent from endAgreeAction once the user accepts the agreement.
		/// </summary>
		_90_FLOW_COMP = 90,
		/// <summary>
		/// Reserved from PostTap once the data tables have loaded.
		/// </summary>
		_9_2_ACTIVITY_START = 92,
		/// <summary>
		/// Reserved from NextScreenAction on the tutorial path.
		/// </summary>
		_100_TUTORIAL_INIT_STATUSE = 100,
	}

	/// <summary>
	/// Values of GKEY.MONSTER_GREP_NEW; 0 (unset) still shows [New].
	/// </summary>
	public enum MONSTER_GREP_NEW_STATES
	{
		SHOWED_ONCE = 1,
	}

	/// <summary>
	/// Values of GKEY.PTGRP_NEW_SHOWED; 0 (unset) still shows [New].
	/// </summary>
	public enum PTGRP_NEW_STATES
	{
		SHOWED = 1,
	}

	/// <summary>
	/// Values of GKEY.SUBPOP_ADVBOSS_NEW_SHOWED; 0 (unset) is not shown yet.
	/// </summary>
	public enum SUBPOP_ADVBOSS_NEW_STATES
	{
		SHOWED = 1,
	}

	/// <summary>
	/// Values of GKEY.FIRST_AUTOSIGN_A.
	/// </summary>
	public enum GOOGLE_CLOUD_STATES
	{
		/// <summary>
		/// Value 0. Both first-time auto sign-in paths act only while the key still reads this
		/// value.
		/// </summary>
		NOT_SIGNED_IN,
		/// <summary>
		/// Written and saved before auto sign-in is turned on, so the equality check on
		/// NOT_SIGNED_IN fails on later starts and the first-time sign-in does not repeat.
		/// </summary>
		WAIT_RESET_ACHV,
	}

	/// <summary>
	/// Tracking event ids of the title screen.
	/// </summary>
	public enum FOX_TRACK_STAGEID
	{
		/// <summary>
		/// Value 0, sent with the user code once the terms are accepted.
		/// </summary>
		AGREED_TO_TERMS,
	}

	/// <summary>
	/// Each state method writes the phase it is running into m_titleState.
	/// </summary>
	enum TitleState
	{
		CONNECTING_WAIT = 0,
		WAIT_FOR_AGREE = 1,
		NEXT_SCREEN_ACTION = 2,
		DOWNLOAD_ACTION = 3,
		WAITING_CLOUD_LOAD = 4,
		LOGIN_CONNECT_ACTION = 5,
		OAUTH_CONNECT_ACTION = 6,
		TAP_WAIT_ACTION = 7,
		AGREE_DOWNLOAD_WAIT = 8,
		DOWNLOAD_MANAGER_ACTION = 9,
		USER_DATA_CONNECT = 10,
		DOWNLOAD_USER_DATA = 11,
		END_ACTION = 12,
	}

	[SerializeField] UILabel versionText;
	[SerializeField] UILabel downloadNumber;
	[SerializeField] GameObject barObject;
	[SerializeField] UIProgressBar ssgBar;
	[SerializeField] GameObject tapStartObject;
	[SerializeField] GameObject transferButtonObject;
	[SerializeField] GameObject firstDescription;
	[SerializeField] UITexture m_DownloadImage;
	[SerializeField] UITexture m_DownloadImageNext;
	[SerializeField] UILabel m_DownloadText;
	[SerializeField] UILabel m_DownloadTextNext;
	[SerializeField] UILabel m_DownloadTitle;
	[SerializeField] UILabel m_DownloadTitleNext;
	[SerializeField] Animation m_DownloadAnimation;
	[SerializeField] Animation m_OpeningAnimation;
	[SerializeField] GameObject m_TouchEffect;
	[SerializeField] GameObject m_btnGoogle;
	[SerializeField] GameObject m_BannerObj;
	[SerializeField] UITexture m_BannerTexture;
	/// <summary>
	/// Serialized so the phase of the running state method shows on the component.
	/// </summary>
	[SerializeField] TitleState m_titleState = TitleState.CONNECTING_WAIT;

	/// <summary>
	/// Called once per frame by Update. Each phase sets the next one, and ConnectingWait idles
	/// until a callback replaces it.
	/// </summary>
	private Action StateAction = null;
	/// <summary>
	/// Run through DownloadAction. AssetBundleUpdate sets it to DownloadAssetBundle, DownloadWite
	/// holds it while work is in flight, and ConnectDownload sets it to DownloadUserData when it
	/// finishes.
	/// </summary>
	private Action DownloadStateAction = null;
	private int downloadCount = 0;
	/// <summary>
	/// AssetBundleUpdate adds to this on every login on this screen instance instead of resetting
	/// it.
	/// </summary>
	private int downloadMax = 0;
	/// <summary>
	/// Rebuilt by AssetBundleUpdate. ConnectDownload may cut it down to a single restart bundle.
	/// </summary>
	private List<AssetBundleVersionInfo> m_downloadList;
	/// <summary>
	/// Set true when DownloadAssetBundle starts and cleared only in cbSuccessForUserData. It keeps
	/// AgreeDownloadWait waiting, makes DownloadUserData request user data, and stops a second
	/// asset download from starting.
	/// </summary>
	private bool m_isUserDataDownloading = false;
	/// <summary>
	/// Set when a button starts a modal or action, and cleared by the modal callback, UnLock or
	/// OpenUpdateInfo.
	/// </summary>
	bool isLock = false;
	/// <summary>
	/// Values of the TitleThemeLoad pref. LoadBackground writes FAIL before it tries the theme
	/// asset, and TurnOnStartTap writes SUCCESS back, so a start that ends before tap-to-start is
	/// reached uses the default background next time.
	/// </summary>
	private const int BACKGROUND_LOAD_SUCCESS = 0;
	private const int BACKGROUND_LOAD_FAIL = 1;
	/// <summary>
	/// Taken from the label text in Initialize and later used as a composite format with two
	/// arguments, the count and the total.
	/// </summary>
	string downloadText = "";
	/// <summary>
	/// Set by MaintenanceMode; it makes the option button open the maintenance popup.
	/// </summary>
	private bool isMaintenance = false;

	/// <summary>
	/// Cleared by AgreeAction, so a download started from the agreement path shows neither the bar
	/// nor the description slides.
	/// </summary>
	bool m_isUsingDownloadBar = true;
	/// <summary>
	/// Set when the agreement was already accepted but the first download has not finished;
	/// NextScreenAction then records FIRST_DOWNLOAD_COMPLETE.
	/// </summary>
	bool m_isUsingFirstDownloadImages = false;

	/// <summary>
	/// Resources paths of the slides, indexed modulo the array length. SetDownloadResources
	/// replaces this array.
	/// </summary>
	private string[] m_DownloadImages =
	{
		"Images/FirstDownload/first_description_1",
		"Images/FirstDownload/first_description_2",
		"Images/FirstDownload/first_description_3",
		"Images/FirstDownload/first_description_4",
		"Images/FirstDownload/first_description_5",
	};
	/// <summary>
	/// Localization keys, paired by index with the slide images.
	/// </summary>
	private string[] m_DownloadImageText =
	{
		"GAME_DESCRIPTION_1",
		"GAME_DESCRIPTION_2",
		"GAME_DESCRIPTION_3",
		"GAME_DESCRIPTION_4",
		"GAME_DESCRIPTION_5",
	};
	/// <summary>
	/// Seconds each slide stays up. DownloadImageTransition picks an entry by (index - 1) modulo
	/// this array's own length.
	/// </summary>
	private float[] m_DownloadTimers =
	{
		8.5f,
		10.0f,
		9.0f,
		8f,
		10.0f,
	};

	/// <summary>
	/// Set from the DownloadOnly entry. It skips the background, taps start automatically in
	/// TapWaitAction, and keeps ConnectDownload from narrowing the list to a restart bundle.
	/// </summary>
	private bool m_jumpToDownload = false;
	private int m_DownloadImageIndex = 0;
	private float m_DownloadImageTimer = 0;

	/// <summary>
	/// Chooses where an OAuth or config success continues: back to tap wait while false, into login
	/// once true.
	/// </summary>
	private bool m_startTapped = false;

	/// <summary>
	/// Set when the title option popup reports DataCleared. ConnectDownload then downloads the full
	/// list instead of only the first restart bundle.
	/// </summary>
	private bool m_ignoreForceRestart = false;

	/// <summary>
	/// Written by coroutines and callbacks and copied into ssgBar every frame by Update.
	/// </summary>
	private float m_barValue = 0.0f;
	
	/// <summary>
	/// These three read through to masterDataManager on every access.
	/// </summary>
	private bool HasUpdateInfo { get { return masterDataManager.Instance.HasUpdateInfo; } }
	private int UpdateInfoId { get { return masterDataManager.Instance.UpdateInfoId; } }
	private string UpdateInfoUrl { get { return masterDataManager.Instance.UpdateInfoUrl; } }

	/// <summary>
	/// Once the low-memory warning has been shown, cbSuccessForAssetBundleUpdate skips the memory
	/// check.
	/// </summary>
	bool MemoryWarningDisplayed = false;

	/// <summary>
	/// Set by endAgreeAction; WaitForAgree then moves on to AgreeDownloadWait.
	/// </summary>
	bool m_agreePressed = false;

	/// <summary>
	/// GetFastConfFail retries while this is above zero. Starting at 2, the request is made three
	/// times; after the third failure the flow moves on unless maintenance is active.
	/// </summary>
	private int m_retryGetFastestConfigCount = 2;
	/// <summary>
	/// Once true, cbSuccessForOAuth stops requesting the config and moves on to tap-to-start or
	/// login.
	/// </summary>
	private bool m_isGotFastestConfig = false;

	/// <summary>
	/// Cleared when the time-difference modal closes, so that check runs at most once.
	/// </summary>
	private bool waitTimeDiffAlert = true;

	/// <summary>
	/// Steps of checkResumeData, which moves forward at most one step per call.
	/// </summary>
	public enum _SEQ_CHECK_RESUME_DATA
	{
		INIT = 0,
		CONNECT_INIT ,
		CONNECT ,
		END ,
	}
	
	public _SEQ_CHECK_RESUME_DATA	m_seqCheckResumeData = _SEQ_CHECK_RESUME_DATA.INIT ;

	/// <summary>
	/// Records the TITLE start-up state, may release cached bundles, prepares the UI, and starts
	/// the coroutine that waits for the opening animation and then starts the connection chain.
	/// </summary>
	public override void Initialize(Dictionary<string, object> data, Action<Dictionary<string, object>> cb)
	{
		base.Initialize(data, cb);
		
		// Saved at once, so the start-up state is on disk even if startup stops partway;
		// NextScreenAction later writes GAME.
		ClientDataMgr.SetClientData(ClientDataMgr.DATA_ID.START_UP_STATE, (int)ClientDataMgr.START_UP_STATES.TITLE);
		ClientDataMgr.SaveAll();
		if (masterDataManager.Instance != null)
		{
			if (masterDataManager.Instance.fastConfIsReleaseBundlesAtTitle)
			{
				//モンスター、SE、武器、エモじのバンドル強制開放
				MonsterManager.Instance.ReleaseBundles();
				GameSoundManager.Instance.ReleaseSoundBundle();
				AssetManager.Instance.ReleaseWeaponBundles();
				ChatManager.Instance.ClearEmotionTextures();
				AssetManager.UIAtlas.ResetCache();	//ここでさっきカタコンベが参照されるかもしれないので最後の方で消しています
			}
		}

		// A missing DownloadOnly entry reads as false.
		bool downloadOnly = UIUtil.GetData<bool>(data, "DownloadOnly", false);
		if (downloadOnly)
		{
			m_jumpToDownload = true;
		}
		else
		{
			//タイトルにチュートリアルマネージャを残しておくと、toColorがキャッシュされたまま変わるので破棄しておく
			TutorialManager.DestroyManager();
		}

		PollingManager.Instance.Init();
		WeaponManager.Instance.Init();

		// If LoadBackground throws, the error is only logged, so the rest of setup still runs
		// without a background.
		try
		{
			if (!m_jumpToDownload)
			{
				LoadBackground();
			}
		}
		catch (Exception e)
		{
			Debug.LogError("Load Background failed: " + e.Message);
		}

		// The bar and its source value are zeroed together so the first Update draws an empty bar.
		ssgBar.value = 0.0f;
		m_barValue = 0.0f;
		versionText.text = NpDeviceInfoController.GetAppVersion();
		barObject.SetActive(false);
		m_btnGoogle.SetActive(false);

		GameSoundManager.Instance.playBGM(GameSoundManager._SOUND_BGM._SOUND_BGM_TITLE, -1, 0.0f, 0.0f, true, true);

		// Fills the first slide and its successor right away; at index 0 that is slide 0 shown and
		// slide 1 queued.
		if (m_jumpToDownload)
		{
			SetDownloadResources();
			firstDescription.SetActive(true);
			m_DownloadImage.mainTexture = Resources.Load(m_DownloadImages[m_DownloadImageIndex % m_DownloadImages.Length]) as Texture;
			m_DownloadImageNext.mainTexture = Resources.Load(m_DownloadImages[(m_DownloadImageIndex +1) % m_DownloadImages.Length]) as Texture;
			m_DownloadText.text = UIManager.LocalizeKey(m_DownloadImageText[m_DownloadImageIndex % m_DownloadImages.Length]);
			m_DownloadTextNext.text = UIManager.LocalizeKey(m_DownloadImageText[(m_DownloadImageIndex + 1) % m_DownloadImages.Length]);
			m_DownloadTitle.text = UIManager.LocalizeTitleKey(m_DownloadImageText[m_DownloadImageIndex % m_DownloadImages.Length]);
			m_DownloadTitleNext.text = UIManager.LocalizeTitleKey(m_DownloadImageText[(m_DownloadImageIndex + 1) % m_DownloadImages.Length]);
		}

		StateAction = ConnectingWait;

		StartCoroutine(WaitForOpeningAnimation());

		// Read before UpdateBar or ConnectDownload overwrite the label, because both replace its
		// text with formatted output.
		downloadText = downloadNumber.text;

		m_seqCheckResumeData = _SEQ_CHECK_RESUME_DATA.INIT ;
		
		// Stays set until NextScreenAction clears it once login has gone through.
		FirstExecManager.Instance.LockTillLogin = true;
		SetupUpdateBanner();
	}

	/// <summary>
	/// Hides the banner and shows it again only when update info exists and the banner texture
	/// loads; if either serialized reference is null, the banner is left untouched.
	/// </summary>
	void SetupUpdateBanner()
	{
		if (m_BannerObj == null)
		{
			return;
		}

		if (m_BannerTexture == null)
		{
			return;
		}

		UIUtil.SetActive(m_BannerObj, false);

		if (!HasUpdateInfo)
		{
			return;
		}

		Texture tex = AssetManager.Title.GetTexture("Bnr_update_1");
		if (tex == null)
		{
			return;
		}
		m_BannerTexture.mainTexture = tex;

		UIUtil.SetActive(m_BannerObj, true);
	}

	public void OnTapUpdateBanner()
	{
		// A negative id means there is no update to open.
		if (UpdateInfoId < 0)
		{
			return;
		}

		if (isLock)
		{
			return;
		}
		// isLock is cleared in OpenUpdateInfo only after a URL has been found.
		isLock = true;
		OpenUpdateInfo();
	}

	void OpenUpdateInfo()
	{
		// 申請URLが設定されていなかった場合中断
		if (string.IsNullOrEmpty(UpdateInfoUrl))
		{
			return;
		}
		isLock = false;
		// The URL is used as a format string with the user code as its first argument.
		Application.OpenURL(UIUtil.Format(UpdateInfoUrl, masterDataManager.Instance.userDataInfo.UserCode));
	}

	/// <summary>
	/// Guards against a theme background that fails to load. The pref is set to FAIL and saved
	/// before the attempt, so if the app stops during that load, the next start reads FAIL and goes
	/// straight to the default prefab.
	/// </summary>
	void LoadBackground()
	{
		int Loaded = PlayerPrefs.GetInt("TitleThemeLoad", BACKGROUND_LOAD_SUCCESS);
		PlayerPrefs.SetInt("TitleThemeLoad", BACKGROUND_LOAD_FAIL);
		PlayerPrefs.Save();
		GameObject bg = null;

		if(Loaded == BACKGROUND_LOAD_SUCCESS)
		{
			try
			{
				bg = AssetManager.Title.GetObject<GameObject>("ThemeBackground");
				if (bg != null)
				{
					bg = GameObject.Instantiate(bg);
				}
			}
			catch (Exception e)
			{
				bg = null;
				Debug.LogWarning("Error Loading Title Background Asset! " + e.Message);
			}
		}

		if (bg == null)
		{
			bg = Resources.Load("UIPrefabs/ThemeBackgroundDefault") as GameObject;
			if (bg != null)
			{
				bg = GameObject.Instantiate(bg);
			}
		}

		if (bg != null)
		{
			// The background's own Animation replaces the serialized one, and
			// WaitForOpeningAnimation waits on it; it is null if the prefab has none.
			m_OpeningAnimation = bg.GetComponent<Animation>();
			Transform parent = transform;
			// A BgLocator child, if present, becomes the parent instead of the screen itself.
			Transform bgLocator = transform.FindChild("BgLocator");
			if (bgLocator != null)
			{
				parent = bgLocator;
			}
			UIUtil.SetParent(bg.transform, parent);
		}
	}

	/// <summary>
	/// Waits two frame ends, makes every clip play once so isPlaying can turn false, and waits for
	/// the clips for at most 6 seconds. It then starts OAuth if the controller is not initialized,
	/// or shows tap-to-start.
	/// </summary>
	IEnumerator WaitForOpeningAnimation()
	{
		yield return new WaitForEndOfFrame();
		yield return new WaitForEndOfFrame(); //いくつかあるから
		if (m_OpeningAnimation != null)
		{
			foreach (AnimationState state in m_OpeningAnimation)
			{
				// With WrapMode.Once a looping clip also stops, so the wait loop can end before
				// the timeout.
				state.wrapMode = WrapMode.Once;
			}
		}

		// The timeout adds up deltaTime, so at 60 fps the 6 second limit comes after about 360
		// frames.
		float timeout = 0;
		while (m_OpeningAnimation != null && m_OpeningAnimation.isPlaying) 
		{
			timeout += Time.deltaTime;
			if (timeout > 6.0f)
			{
				Debug.LogWarning("Opening animation too long! breaking out");
				break;
			}
			yield return new WaitForEndOfFrame();
		}

		if (!NpOAuthController.isInitialized())
		{
			OAuthConnectAction();
			StateAction = ConnectingWait;
		}
		else
		{
			TurnOnStartTap();
		}
	}
	
	/// <summary>
	/// Hides the spinner and makes the option button open the maintenance popup.
	/// </summary>
	public void MaintenanceMode()
	{
		UIManager.CloseOverlay("SpinnerBottomLeft");
		isMaintenance = true;
	}

	public override void OnFinal()
	{
		base.OnFinal();
	}

	/// <summary>
	/// The back input does nothing on this screen.
	/// </summary>
	public override void OnBack()
	{
	}


	public void OnGooglePGSBtn()
	{
		if (isLock)
		{
			return;
		}
		isLock = true;

		Dictionary<string, object> d = new Dictionary<string, object>();
		// Asks the popup to check OAuth; isLock is released when the popup closes.
		d.Add("NeedOAuthChk", true);

		UIManager.ShowModal( "PopupAchievementAndroid", d,
			( Dictionary<string, object> dict ) =>
			{
				isLock = false ;

			}, false);
	}

	public void OnOptionOpen()
	{
		if (isLock)
		{
			return;
		}
		isLock = true;

		if (isMaintenance)
		{
			UIManager.ShowModal("PopupMaintenanceTitleOption", null
				, (Dictionary<string, object> d) =>
				{
					UnLock();
				}, false);
		}
		else
		{
			UIManager.ShowModal("PopupTitleOption", null
				, (Dictionary<string, object> d) =>
				{
					UnLock();
					// DataCleared only needs to be present; its value is not read.
					if (d != null &&
						d.ContainsKey("DataCleared"))
					{
						{
							m_ignoreForceRestart = true;
						}
					}
				}, false);
		}
	}

	/// <summary>
	/// Acts only while StateAction is TapWaitAction, so a second tap during login is ignored.
	/// </summary>
	public void OnTapStart()
	{
		if (StateAction != TapWaitAction)
		{
			return;
		}
		// OnTapStart itself is passed in; a true result ends this tap here.
		if(CloudDataManager.Instance.CheckResToreFromServer( OnTapStart ) ){
			return;
		}
		tapStartObject.SetActive(false);
		transferButtonObject.SetActive(false);
		m_btnGoogle.SetActive(false);
		UIUtil.SetActive( m_BannerObj , false );
		// StateAction is moved off TapWaitAction first, so taps arriving before PostTap finishes
		// hit the early return.
		StateAction = ConnectingWait;
		m_startTapped = true;
		StartCoroutine(PostTap());
		// Keeps the device awake through login and download; NextScreenAction restores the system
		// setting.
		Screen.sleepTimeout = SleepTimeout.NeverSleep;
	}

	/// <summary>
	/// Shows the spinner, makes sure the data tables are loaded, reserves tutorial step 92, and
	/// then logs in or runs OAuth first.
	/// </summary>
	IEnumerator PostTap()
	{
		UIManager.ShowOverlay("SpinnerBottomLeft");

		yield return new WaitForEndOfFrame();
		yield return new WaitForEndOfFrame();//あといくつかある

		if (!DataAssetManager.Instance.AreTablesLoaded())
		{
			// Loads synchronously; the loop below still waits in case the tables report not
			// loaded.
			DataAssetManager.Instance.LoadAllTables_Sync();
			UIUtil.DeleteLobiFiles();
		}


		while (!DataAssetManager.Instance.AreTablesLoaded())
		{
			yield return new WaitForEndOfFrame();
		}

		TutorialStatusChange((int)_TUTORIAL_STATUS._9_2_ACTIVITY_START);

		if (NpOAuthController.isInitialized())
		{
			TapToLogin();
		}
		else
		{
			OAuthConnectAction();
			StateAction = ConnectingWait;
		}
	}

	/// <summary>
	/// If a device update is pending, asks for confirmation first. Accepting saves the device and
	/// then logs in, and cancelling returns to tap-to-start.
	/// </summary>
	void TapToLogin()
	{
		if ( CloudDataManager.Instance.GetCloudBitFlag(CloudDataManager.CLOUD_PREFS_BITFLAG.NEED_LATEST_DEVICE_UPDATE) )
		{
			Dictionary<string, object> d = new Dictionary<string, object>();


			d.Add("Title", UIManager.LocalizeTitleKey("UPDATE_LATEST_DEVICE_CONFIRM"));
			d.Add("Message", UIManager.LocalizeKey("UPDATE_LATEST_DEVICE_CONFIRM"));
			d.Add("Layout", ModalMessage.Layout.TWO_BUTTON);

			UIManager.ShowModal("ModalMessage", d,
				delegate(Dictionary<string, object> result)
				{
					if (result.ContainsKey("Response"))
					{
					// responce will be either success or cancel now
						string response = (string)result["Response"];
						if (response.Equals("success"))
						{
							// The current user id is kept on CloudDataManager before the device
							// update request is sent.
							CloudDataManager.Instance.oldUserId = NpOAuthController.getUserId();
							APIAgent.Instance.Access(APIAccessId.ID.SAVE_LATEST_USER_DEVICE, this, "SaveLatestDeviceSuccess", "SaveLatestDeviceFail", null, false);
						}
						else if (response.Equals("cancel"))
						{
							UIManager.CloseOverlay("SpinnerBottomLeft");
							TurnOnStartTap();
						}
					}
				}, false);
		}
		else
		{
			doLogin();
		}
	}

	/// <summary>
	/// Queues LoginConnectAction for the next frame, starts loading version data in a coroutine,
	/// and starts purchase setup only when online.
	/// </summary>
	void doLogin()
	{
		StateAction = LoginConnectAction;
		
		LocalInitAction();
		if (APIAgent.Instance.IsOnline)
		{
			nativeInitializeStart();
		}
	}

	void SaveLatestDeviceSuccess()
	{
		Debug.Log("<color=magenta>resultUpdateLatestDevice:" + CloudDataManager.Instance.resultUpdateLatestDevice + "</color>");
		// Values outside 1 to 3 are only logged; the flag is still cleared and login goes ahead.
		if(CloudDataManager.Instance.resultUpdateLatestDevice < 1 || CloudDataManager.Instance.resultUpdateLatestDevice > 3)
		{
			Debug.LogError("resultUpdateLatestDevice=" + CloudDataManager.Instance.resultUpdateLatestDevice);
		}
		CloudDataManager.Instance.SetCloudBitFlag(CloudDataManager.CLOUD_PREFS_BITFLAG.NEED_LATEST_DEVICE_UPDATE, false);
		doLogin();
	}

	/// <summary>
	/// A failed device save puts the user back at tap-to-start without logging in.
	/// </summary>
	void SaveLatestDeviceFail()
	{
		Debug.Log("<color=magenta>SaveLatestDeviceFail</color>");
		UIManager.CloseOverlay("SpinnerBottomLeft");
		TurnOnStartTap();
	}

	void Update()
	{
		if (ssgBar != null)
		{
			ssgBar.value = m_barValue;
		}

		// StateAction may replace itself during this call; the new state runs on the next frame.
		StateAction();
	}

	/// <summary>
	/// Queues OAuthConnectAction for the next frame.
	/// </summary>
	void StartAction()
	{
		StateAction = OAuthConnectAction;
	}

	/// <summary>
	/// Idle state; a callback or coroutine replaces it.
	/// </summary>
	void ConnectingWait()
	{
		m_titleState = TitleState.CONNECTING_WAIT;
	}

	/// <summary>
	/// Goes straight on to CompleteCloudLoad in the same frame.
	/// </summary>
	void WaitingCloudLoad()
	{
		m_titleState = TitleState.WAITING_CLOUD_LOAD;
		CompleteCloudLoad();
	}

	/// <summary>
	/// Same branching as the end of cbSuccessForOAuth: tap wait if start has not been tapped yet,
	/// otherwise login.
	/// </summary>
	void CompleteCloudLoad()
	{

		if (!m_startTapped)
		{
			TurnOnStartTap();
		}
		else
		{
			TapToLogin();
		}
	}

	/// <summary>
	/// Used both as a direct call and as a state. It resets StateAction to ConnectingWait, so the
	/// request is sent only once.
	/// </summary>
	void OAuthConnectAction()
	{
		m_titleState = TitleState.OAUTH_CONNECT_ACTION;
		UIManager.ShowOverlay("SpinnerBottomLeft");

		APIAgent.Instance.AccessOAuth(this, "cbSuccessForOAuth", "cbErrorForOAuth");
		StateAction = ConnectingWait;
	}

	/// <summary>
	/// Also clears m_startTapped, so the next OAuth or config success returns here. It writes the
	/// background pref back to SUCCESS now that the title has come up.
	/// </summary>
	void TurnOnStartTap()
	{
		StateAction = TapWaitAction;
		m_startTapped = false;
		tapStartObject.SetActive(true);
		transferButtonObject.SetActive(true);
		PlayerPrefs.SetInt("TitleThemeLoad", BACKGROUND_LOAD_SUCCESS);
		PlayerPrefs.Save();
	}

	void LocalInitAction()
	{
		StartCoroutine(_LocalInitAction());
	}

	/// <summary>
	/// Loads version data and then yields one frame.
	/// </summary>
	IEnumerator _LocalInitAction()
	{
		VersionDataMgr.LoadAll();
		yield return null;

	}

	/// <summary>
	/// In download-only mode the first frame of tap wait taps start automatically.
	/// </summary>
	void TapWaitAction()
	{
		m_titleState = TitleState.TAP_WAIT_ACTION;
		if (m_jumpToDownload)
		{
			OnTapStart();
		}
	}

	/// <summary>
	/// Starts the asset download before the agreement is shown, unless it is already running, so
	/// downloading continues while the modal is open. Declining passes through PopupTopPolicy and
	/// back to tap-to-start.
	/// </summary>
	void AgreeAction()
	{
		m_isUsingDownloadBar = false;

		//ここでダウンロード開始
		if (!m_isUserDataDownloading)
		{
			DownloadAssetBundle();
		}
		
		//なんか出ているかもしれないので一回消しとく
		UIManager.CloseOverlay("SpinnerBottomLeft");
		GestureManager.Instance.TapSetting(null);
		
		Dictionary<string, object> d = new Dictionary<string, object>();
		d["gameStart"] = true;

		UIManager.ShowModal("PopupAgreement", d
			, (Dictionary<string, object> res) =>
			{
				// A missing Agree entry counts as declined.
				bool agree = UIUtil.GetData<bool>(res, "Agree", false);
				if (agree)
				{
					endAgreeAction(res);
				}
				else
				{
					UIManager.ShowModal("PopupTopPolicy", null
						, delegate(Dictionary<string, object> cb)
						{
							TurnOnStartTap();
						}, false);
				}
			}, false);

		// From the next frame on, WaitForAgree keeps the download sub-phase running while the
		// modal is up.
		StateAction = WaitForAgree;
	}

	/// <summary>
	/// Runs DownloadStateAction every frame until the agreement is accepted.
	/// </summary>
	void WaitForAgree()
	{
		m_titleState = TitleState.WAIT_FOR_AGREE;
		DownloadAction();

		if (m_agreePressed == true)
		{
			StateAction = AgreeDownloadWait;
		}
	}

	/// <summary>
	/// Keeps running the download sub-phase until cbSuccessForUserData clears
	/// m_isUserDataDownloading.
	/// </summary>
	void AgreeDownloadWait()
	{
		m_titleState = TitleState.AGREE_DOWNLOAD_WAIT;
		Debug.Log("AgreeDownloadWait -> isUserDataDownloading? " + m_isUserDataDownloading);
		DownloadAction();
		if (!m_isUserDataDownloading)
		{
			// A lambda is used because NextScreenAction has an optional parameter, and a method
			// group of that signature cannot bind to Action.
			StateAction = () => { NextScreenAction(); }; 
		}
	}

	/// <summary>
	/// Runs once: it zeroes the bar, initializes the guild and gacha managers, sends SYSTEM_LOGIN,
	/// and goes idle until cbSuccessForAssetBundleUpdate or cbErrorForLogin is called.
	/// </summary>
	void LoginConnectAction()
	{
		m_titleState = TitleState.LOGIN_CONNECT_ACTION;
		m_barValue = 0;
		GuildManager.Instance.Init();
		GachaManager.Instance.Init();
		APIAgent.Instance.Access(APIAccessId.ID.SYSTEM_LOGIN, this, "cbSuccessForAssetBundleUpdate", "cbErrorForLogin",null,true);
		StateAction = ConnectingWait;

	}

	/// <summary>
	/// Runs whichever download sub-phase is current; it is also called from WaitForAgree and
	/// AgreeDownloadWait.
	/// </summary>
	void DownloadAction()
	{
		m_titleState = TitleState.DOWNLOAD_ACTION;
		DownloadStateAction();
	}

	/// <summary>
	/// Runs every frame as StateAction and returns early until each gate passes: reward code
	/// handling, master data loaded, no API request active, map assets ready unless that wait is
	/// switched off, and resume data checked. It ends by switching StateAction to EndAction, so the
	/// work after the gates runs once.
	/// </summary>
	void NextScreenAction(bool canProceed = false)
	{
		m_titleState = TitleState.NEXT_SCREEN_ACTION;
		FirstExecManager.Instance.LockTillLogin = false;

		// While a reward code send is active this returns every frame; a brother-apply code is
		// cancelled when LINE apply is disabled.
		if (FirstExecManager.Instance.isRewardCodeSendActive())
		{
			if (FirstExecManager.Instance.rewardCodeSchemeData.RewardCodeType == RewardCodeSchemeData.REWARD_CODE_TYPE.BROTHER_APPLY
			  && !masterDataManager.Instance.isEnableGuild(masterDataManager.CTRL_GUILD.LINE_APPLY))
			{
				FirstExecManager.Instance.cancelRewardCodeSend();
			}
			return;
		}
		// This sits before the gates, so it runs on every frame the gates are still failing.
		if (masterDataManager.Instance.useLuaFlg)
		{
			LuaScriptManager.Instance.LoadLuaScripts();
		}
		if (!VersionDataMgr.IsMasterDataLoaded())
		{
			return;
		}
		else if (APIAgent.Instance.IsActive())
		{
			return;
		}
		else if (!masterDataManager.Instance.isEnableFlexibleBf(masterDataManager.FC_FLEXIBLE_BF.DONTWAIT_PRELOADMAP_AT_TITLE) &&
				!WorldMapManager.CheckAssetsNowMap())
		{
			return;
		}
		else if (!checkResumeData())
		{
			return;
		}

		MonsterManager.SetupMonsterManager();
		MonsterManager.UpdateMonsterParty();

		// A true result keeps this state, and the whole check runs again on the next frame.
		if (WeaponManager.Instance.CheckForceUnEquipWeapon())
		{
			return;
		}

		// Loop mode is used unless the flag for synchronous SE loading at the title is set.
		bool isLoopMode = !masterDataManager.Instance.isEnableFlexibleBf(masterDataManager.FC_FLEXIBLE_BF.SYNC_LOADALLSE_AT_TITLE);
		GameSoundManager.Instance.loadAllSEofType(isLoopMode, GameSoundManager._SOUND_SE_TYPE.SOUND_SE_MAP);

		if (m_isUsingFirstDownloadImages && !ClientDataMgr.CheckClientFlag(ClientDataMgr.DATA_ID.FIRST_DOWNLOAD_COMPLETE))
		{
			ClientDataMgr.SetClientFlag(ClientDataMgr.DATA_ID.FIRST_DOWNLOAD_COMPLETE, true);
			ClientDataMgr.SaveAll();
		}

		TutorialManager.Instance.StopIdle();

		// Tutorial path: cancels forced transit, reserves tutorial step 100, and marks the three
		// [New] markers as already shown.
		if (TutorialManager.Instance.IsTutorial)
		{
			FirstExecManager.Instance.cancelForceTransit(true);

			TutorialStatusChange((int)_TUTORIAL_STATUS._100_TUTORIAL_INIT_STATUSE, true);
			
			masterDataManager.Instance.skipLoginRequestOnce = false;

			if (!masterDataManager.Instance.isEnableFlexibleBf(masterDataManager.FC_FLEXIBLE_BF.SHOW_GREP_NEW_ICON_FOR_ROOKIE)) {
				TeldevoPrefs.SetInt(TeldevoPrefs.GKEY.MONSTER_GREP_NEW, (int)MONSTER_GREP_NEW_STATES.SHOWED_ONCE);
			}
			TeldevoPrefs.SetInt(TeldevoPrefs.GKEY.PTGRP_NEW_SHOWED, (int)PTGRP_NEW_STATES.SHOWED);
			TeldevoPrefs.SetInt(TeldevoPrefs.GKEY.SUBPOP_ADVBOSS_NEW_SHOWED, (int)SUBPOP_ADVBOSS_NEW_STATES.SHOWED);
			
			//チュートリアル初回、ログイン情報リセット後のみセーブ紐づけ
			if (masterDataManager.Instance.isEnableCloudBackupBf(masterDataManager.FC_CLOUD_BACKUP_BF.ENABLE_FIRST_AUTO_SIGNIN_ANDROID_ATAP)){
				// A missing LastLoginTime pref is taken as a first login.
				if(!PlayerPrefs.HasKey("LastLoginTime")){
					if(TeldevoPrefs.GetInt(TeldevoPrefs.GKEY.FIRST_AUTOSIGN_A) == (int)GOOGLE_CLOUD_STATES.NOT_SIGNED_IN){
						TeldevoPrefs.SetInt(TeldevoPrefs.GKEY.FIRST_AUTOSIGN_A, (int)GOOGLE_CLOUD_STATES.WAIT_RESET_ACHV);
						TeldevoPrefs.Save();
						CloudDataManager.Instance.SetAutoSignIn(true);
					}
				}
			}
		}
		else
		{
			checkForceTransitCancels();
			DataAgent.Instance.SyncSubTutorialToServer();

			// If local quest resume does not take over, the screen changes to the world map.
			if (!LocalQuestMgr.ResumeAction())
			{
				ChangeScreen();
			}
		}
		
		//ここで自動ログインする
		if (masterDataManager.Instance.isEnableCloudBackupBf(masterDataManager.FC_CLOUD_BACKUP_BF.ENABLE_AUTO_SIGNIN_ANDROID)){
			if(CloudDataManager.Instance.GetAutoSignIn()){
				CloudDataManager.Instance.TryAutoSignIn();
			}
		}

		UIManager.CloseOverlay("SpinnerBottomLeft");

		StateAction = EndAction;
		ClientDataMgr.SetClientData(ClientDataMgr.DATA_ID.START_UP_STATE, (int)ClientDataMgr.START_UP_STATES.GAME);

		// Resets the start-up counter along with the GAME state and saves both at once.
		ClientDataMgr.SetClientData(ClientDataMgr.DATA_ID.START_UP_STATE_COUNT, 0);

		ClientDataMgr.SaveAll();

		if (DataAgent.Instance.ReSyncLocalSubTutorial)
		{
			DataAgent.Instance.ReSyncLocalSubTutorial = false;
			DataAgent.Instance.SyncSubTutorialFlag();
		}
		
		Screen.sleepTimeout = SleepTimeout.SystemSetting;
		GestureManager.Instance.TapSetting(null);
	}

	/// <summary>
	/// Switches to the world map with a named transition: FadeImage by default, or FadeTrailer when
	/// a special gacha or a mission balloon stage is set and a trailer is available.
	/// </summary>
	void ChangeScreen()
	{
		string nextScreen = null;

		switch (masterDataManager.Instance.startLoadingScreen)
		{
		// Every startLoadingScreen value, including 0, falls through to FadeImage.
		case 0://ノーマル
		default:
			nextScreen = "FadeImage";
			break;
		}
		
		if (masterDataManager.Instance.specialGachaOpenFlg || masterDataManager.Instance.missionCmBalloonStageId > 0)
		{
			if (TrailerManager.IsTrailerAvailable)
			{
				nextScreen = "FadeTrailer";
			}
		}

		// Without a trailer, the world map camera is told not to focus on the player.
		if (!TrailerManager.IsTrailerAvailable){
			WorldMapDataManager.Instance.SetCameraFocusOnPlayer(false);
		}

		Dictionary<string, object> d = new Dictionary<string, object>();
		d.Add("startingScreen", true);

		UIManager.ChangeScreen("ScreenWorldMap", d, nextScreen);
		UIManager.controlCacheBeforeChangeScreen();
	}

	/// <summary>
	/// Cancels a pending forced transit whose feature is switched off; other transit types are
	/// kept.
	/// </summary>
	void checkForceTransitCancels()
	{
		FirstExecManager mgr = FirstExecManager.Instance;
		if (!mgr.isForceTransitActive()) { return; }

		switch (mgr.forceTransitSchemeData.GetTransitType)
		{
			case ForceTransitSchemeData.TransitType.MULTIJOIN:
					if (!masterDataManager.Instance.useLineMultiSystemFlg) { mgr.cancelForceTransit(true); }
				break;
			case ForceTransitSchemeData.TransitType.BROTHERAPPLY:
					if (!masterDataManager.Instance.isEnableGuild(masterDataManager.CTRL_GUILD.LINE_APPLY)) { mgr.cancelForceTransit(true); }
				break;
			case ForceTransitSchemeData.TransitType.PUSHMULTICALL:
					if (!masterDataManager.Instance.isEnableGuild(masterDataManager.CTRL_GUILD.PUSH_MULTI_CALL)) { mgr.cancelForceTransit(true); }
				break;
			default:
				break;
		}
	}

	/// <summary>
	/// Advances one step per call and returns true only at END. With Resume set, another file
	/// present and no world file, the first call moves to CONNECT_INIT, the next sends
	/// WORLD_GET_RESUME_INFO and moves to CONNECT, and the success callback then sets END. In any
	/// other case the first call goes straight to END.
	/// </summary>
	bool checkResumeData()
	{
		bool retBool = false ;
		
		switch ( m_seqCheckResumeData )
		{
			case _SEQ_CHECK_RESUME_DATA.INIT :
				if ( GameManager.instance.Resume == true &&
				     LocalQuestMgr.isExiteOtherFile() == true &&
				     LocalQuestMgr.isExistWorldFile() == false )
				{
					m_seqCheckResumeData = _SEQ_CHECK_RESUME_DATA.CONNECT_INIT ;

				}
				else
				{
					m_seqCheckResumeData = _SEQ_CHECK_RESUME_DATA.END ;
				}
				break;

			case _SEQ_CHECK_RESUME_DATA.CONNECT_INIT :
				APIAgent.Instance.Access( APIAccessId.ID.WORLD_GET_RESUME_INFO , this , "resumeInfoConnectSuccess" , "resumeInfoConnectError" ) ;

				m_seqCheckResumeData = _SEQ_CHECK_RESUME_DATA.CONNECT ;
				break;

			case _SEQ_CHECK_RESUME_DATA.CONNECT :
				break;
				
			case _SEQ_CHECK_RESUME_DATA.END :
				retBool = true ;
				
				break;
		}


		return retBool ;
	}


	void resumeInfoConnectSuccess()
	{
		m_seqCheckResumeData = _SEQ_CHECK_RESUME_DATA.END ;
	}

	/// <summary>
	/// Retrying sends the sequence back to CONNECT_INIT, so the next pass of NextScreenAction
	/// repeats the request; cancelling gives up on the resume info by setting END.
	/// </summary>
	void resumeInfoConnectError()
	{
		Dictionary<string, object> d = new Dictionary<string, object>();
		d.Add("Title", UIManager.LocalizeTitleKey("RESUME_DATA_RETRY_MESSAGE", "復帰データの取得失敗"));
		d.Add("Message", UIManager.LocalizeKey("RESUME_DATA_RETRY_MESSAGE", "前回遊んでいたクエストデータの取得に失敗しました\n再取得を行いますか？"));
		d.Add("Layout", ModalMessage.Layout.TWO_BUTTON);
		UIManager.ShowModal("ModalMessage", d,
		                    delegate(Dictionary<string, object> param)
		                    {
			// responce will be either success or cancel now
			string response = (string)param["Response"];
			if (response.Equals("success"))
			{
				m_seqCheckResumeData = _SEQ_CHECK_RESUME_DATA.CONNECT_INIT ;
			}
			else
			{
				m_seqCheckResumeData = _SEQ_CHECK_RESUME_DATA.END ;
			}
		}, false);

	}


		/// <summary>
		/// Set as StateAction by the DownloadManager start callback registered in DownloadUserData;
		/// it mirrors the manager's progress on the bar.
		/// </summary>
		void DownloadManagerAction()
	{
		m_titleState = TitleState.DOWNLOAD_MANAGER_ACTION;
		UpdateBar(DownloadManager.Instance.downloadCount, DownloadManager.Instance.downloadMax);
	}

	void EndAction()
	{
		m_titleState = TitleState.END_ACTION;
	}

#region subFunctions

	/// <summary>
	/// Every call in this class uses the default reserve mode, which queues the step through
	/// ReserveAccess instead of sending it at once.
	/// </summary>
	void TutorialStatusChange(int Status, bool ReserveMode = true)
	{
		APIAccessParameter param = new APIAccessParameter();
		param.m_nTutorialStep = Status;
		
		if (ReserveMode)
		{
			APIAgent.Instance.ReserveAccess(APIAccessId.ID.TUTORIAL_SET_STEP, param);
		}
		else
		{
			APIAgent.Instance.Access(APIAccessId.ID.TUTORIAL_SET_STEP, this, "CBSuccessForTutorial", "CBErrorForTutorial", param);
		}
	}

	void endAgreeAction(Dictionary<string, object> param)
	{
		// Here a missing Agree entry defaults to true; the modal callback has already checked it
		// as true before calling.
		bool agree = UIUtil.GetData<bool>(param, "Agree", true);
		if (agree)
		{
			Debug.Log("#=#=# endAgreeAction");
			UIManager.ShowOverlay("SpinnerBottomLeft");
			TutorialStatusChange((int)_TUTORIAL_STATUS._90_FLOW_COMP);
			ClientDataMgr.SetClientFlag(ClientDataMgr.DATA_ID.SYSTEM_AGREEMENT, true);
			ClientDataMgr.SaveAll();
			TWFoxtrack.sendEvent((int)FOX_TRACK_STAGEID.AGREED_TO_TERMS, masterDataManager.Instance.userDataInfo.UserCode);	//利用規約開始
			
			m_agreePressed = true;
			// Moves on directly, without waiting for WaitForAgree to see m_agreePressed.
			StateAction = AgreeDownloadWait;
		}
		else
		{
			TurnOnStartTap();
		}
	}

	
#endregion

	/// <summary>
	/// Runs once as DownloadStateAction and ends by switching to DownloadWite. The user-data flag
	/// is set even when the list is empty, so DownloadUserData still requests user data afterwards.
	/// </summary>
	void DownloadAssetBundle()
	{
		System.GC.Collect();

		m_isUserDataDownloading = true;
		Debug.Log("<color=aqua>start download:" + downloadCount + "/" + downloadMax + "</color>");
		if (m_downloadList.Count > 0)
		{
			// When anything is to be downloaded, the skip-login-request flag is cleared.
			masterDataManager.Instance.skipLoginRequestOnce = false;
			if (m_isUsingDownloadBar)
			{
				barObject.SetActive(true);
			}
		}
		if (m_isUsingDownloadBar && !ClientDataMgr.CheckClientFlag(ClientDataMgr.DATA_ID.FIRST_DOWNLOAD_COMPLETE))
		{
			SetDownloadResources();
			// Started by name so that ConnectDownload can stop it with StopCoroutine(string),
			// which only stops coroutines started by name.
			StartCoroutine("DownloadImageTransition");
		}
		UIManager.ShowOverlay("SpinnerBottomLeft");
		StartCoroutine(ConnectDownload());

		DownloadStateAction = DownloadWite;
	}

	/// <summary>
	/// Waits for master data. It then either sends SYSTEM_START and registers a DownloadManager
	/// start callback that shows the bar and switches to DownloadManagerAction, or goes straight to
	/// the next screen or the agreement.
	/// </summary>
	void DownloadUserData()
	{
		m_titleState = TitleState.DOWNLOAD_USER_DATA;
		if (!VersionDataMgr.IsMasterDataLoaded())
		{
			return;
		}

		// The request is sent when an asset download has just run or the stored user data is not
		// valid.
		if ( m_isUserDataDownloading == true || masterDataManager.Instance.IsUserDataValid == false )
		{
			APIAgent.Instance.Access(APIAccessId.ID.SYSTEM_START, this, "cbSuccessForUserData", "cbErrorForUserData");

			DownloadStateAction = DownloadWite;
			DownloadManager.Instance.StartAction = (Dictionary<string, object> d)=>{
				m_barValue = 0.0f;
				if (m_isUsingDownloadBar)
				{
					barObject.SetActive(true);
				}
				StateAction = DownloadManagerAction;
			};

		}
		else
		{
			if (ClientDataMgr.CheckClientFlag(ClientDataMgr.DATA_ID.SYSTEM_AGREEMENT))
			{
				StateAction = () => { NextScreenAction(); };
			}
			else
			{
				StateAction = WaitForAgree;
			}
			DownloadStateAction = DownloadWite;
		}
	}

	/// <summary>
	/// Idle sub-phase; ConnectDownload or a server callback replaces it.
	/// </summary>
	void DownloadWite()
	{
	//even more waiting
	}

	/// <summary>
	/// Shows progress as count over max and labels it count + 1, so with count 3 and max 10 the bar
	/// is at 0.3 and the label shows 4 and 10. A max of 0 fills the bar.
	/// </summary>
	void UpdateBar(int count, int max)
	{
		if (max == 0)
		{
			m_barValue = 1.0f;
		}
		else
		{
			m_barValue = (float)count / (float)max;
		}
		downloadNumber.text = string.Format(downloadText, count + 1, max);
	}

	/// <summary>
	/// Shows slide 0 with slide 1 queued and moves the index to 1. Each loop waits for the timer at
	/// (index - 1) modulo the timer count; after SetDownloadResources that is first 8.5 and then 10
	/// seconds. It then pauses the download, plays the swap animation, loads the next pair, and
	/// resumes.
	/// </summary>
	IEnumerator DownloadImageTransition()
	{
		m_DownloadImage.mainTexture = Resources.Load(m_DownloadImages[m_DownloadImageIndex % m_DownloadImages.Length]) as Texture;
		m_DownloadImageNext.mainTexture = Resources.Load(m_DownloadImages[(m_DownloadImageIndex+1) % m_DownloadImages.Length]) as Texture;
		m_DownloadText.text = UIManager.LocalizeKey(m_DownloadImageText[m_DownloadImageIndex % m_DownloadImages.Length]);
		m_DownloadTextNext.text = UIManager.LocalizeKey(m_DownloadImageText[(m_DownloadImageIndex + 1) % m_DownloadImages.Length]);
		m_DownloadTitle.text = UIManager.LocalizeTitleKey(m_DownloadImageText[m_DownloadImageIndex % m_DownloadImages.Length]);
		m_DownloadTitleNext.text = UIManager.LocalizeTitleKey(m_DownloadImageText[(m_DownloadImageIndex + 1) % m_DownloadImages.Length]);
		++m_DownloadImageIndex;
		while (true)
		{


			float switch_Time = 10.0f;
			int timeIndex = (m_DownloadImageIndex - 1) % m_DownloadTimers.Length;
			if (timeIndex >= 0 && timeIndex < m_DownloadTimers.Length)
				switch_Time = m_DownloadTimers[timeIndex];
			while (m_DownloadImageTimer < switch_Time)
			{
				m_DownloadImageTimer += Time.deltaTime;
				yield return new WaitForEndOfFrame();
			}

			// Downloads are paused while the slide animation plays and resumed at the end of the
			// loop.
			DownloadManager.Instance.PauseDownload(true);

			Debug.Log("starting animation");
			// If the animation object is inactive, the slide does not advance, but the timer still
			// resets.
			if (m_DownloadAnimation.gameObject.activeInHierarchy)
			{
				m_DownloadAnimation.Play("FirstLoadingImage");
				yield return new WaitForEndOfFrame();
				while (m_DownloadAnimation.isPlaying)
				{
					yield return new WaitForEndOfFrame();
				}
				// Replaying, setting time 0, sampling and stopping return the animated objects to
				// the first frame before the new textures are set.
				m_DownloadAnimation.Play("FirstLoadingImage");
				m_DownloadAnimation["FirstLoadingImage"].time = 0f;
				m_DownloadAnimation.Sample();
				m_DownloadAnimation.Stop();
				m_DownloadImage.mainTexture = Resources.Load(m_DownloadImages[m_DownloadImageIndex % m_DownloadImages.Length]) as Texture;
				m_DownloadImageNext.mainTexture = Resources.Load(m_DownloadImages[(m_DownloadImageIndex+1) % m_DownloadImages.Length]) as Texture;
				m_DownloadText.text = UIManager.LocalizeKey(m_DownloadImageText[m_DownloadImageIndex % m_DownloadImages.Length]);
				m_DownloadTextNext.text = UIManager.LocalizeKey(m_DownloadImageText[(m_DownloadImageIndex + 1) % m_DownloadImages.Length]);
				m_DownloadTitle.text = UIManager.LocalizeTitleKey(m_DownloadImageText[m_DownloadImageIndex % m_DownloadImages.Length]);
				m_DownloadTitleNext.text = UIManager.LocalizeTitleKey(m_DownloadImageText[(m_DownloadImageIndex + 1) % m_DownloadImages.Length]);
				m_DownloadImageIndex++;
				// Frees the textures of earlier slides that Resources.Load left loaded.
				Resources.UnloadUnusedAssets();
			}

			DownloadManager.Instance.PauseDownload(false);

			m_DownloadImageTimer = 0;
			yield return new WaitForEndOfFrame();
		}
	}

	/// <summary>
	/// Downloads the list while the label and bar track it, may preload the world map, reloads this
	/// screen when a restart bundle was downloaded, and otherwise waits for the tables, stores the
	/// bundle version, reloads master data and hands over to DownloadUserData.
	/// </summary>
	IEnumerator ConnectDownload()
	{
		var startTime = Time.realtimeSinceStartup;
		if (m_downloadList.Count > 0)
		{
			bool needsRestart = false;
			bool canPreloadMap = true;
			foreach (AssetBundleVersionInfo abvi in m_downloadList)
			{
				// While the world map archive is in the list, the map preload is not started.
				if (abvi.FileName == "WorldMap/WorldMap.zip")
				{
					canPreloadMap = false;
				}
			}
			if (canPreloadMap && !masterDataManager.Instance.isEnableFlexibleBf(masterDataManager.FC_FLEXIBLE_BF.SKIP_PRELOADMAP_AT_TITLE))
			{
				//Background load for ass
				WorldMapDataManager.Instance.StartCoroutine(WorldMapDataManager.Instance.PreloadMapAssets());
			}
			// The first entry whose SaveType contains _Restart becomes the only entry; once it is
			// downloaded, the screen reloads itself and the next AssetBundleUpdate lists whatever
			// is left.
			if (!m_ignoreForceRestart && !m_jumpToDownload)
			{
				foreach (AssetBundleVersionInfo abvi in m_downloadList)
				{
					if (abvi.SaveType.Contains("_Restart"))
					{
						m_downloadList.Clear();
						m_downloadList.Add(abvi);
						needsRestart = true;
						abvi.NeedsRestart = true;
						break;
					}
				}
			}

			bool waitForDownload = true;
			DownloadManager.Instance.StartDownloadFromList(m_downloadList, delegate
			{
				waitForDownload = false;
			});


			// Starting at -1 makes the label update on the first frame.
			int currentDownloadCount = -1;
			while (waitForDownload)
			{
				if (currentDownloadCount != DownloadManager.Instance.downloadCount)
				{
					currentDownloadCount = DownloadManager.Instance.downloadCount;
					downloadNumber.text = String.Format(downloadText, currentDownloadCount, DownloadManager.Instance.downloadMax);
				}
				m_barValue = DownloadManager.Instance.CurrentFileProgress;
				yield return new WaitForEndOfFrame();
			}

			if (needsRestart)
			{
				Debug.Log("Requiring Restart");
				SetDownloadResources();
				StopCoroutine("DownloadImageTransition");
				// Reloads this same screen, so Initialize runs again from the start.
				UIManager.ChangeScreen("ScreenDownloadTitle", null, "FadeBlack", true);
				yield break;
			}

		}
		else
		{
			if (!masterDataManager.Instance.isEnableFlexibleBf(masterDataManager.FC_FLEXIBLE_BF.SKIP_PRELOADMAP_AT_TITLE))
			{
				WorldMapDataManager.Instance.StartCoroutine(WorldMapDataManager.Instance.PreloadMapAssets());
			}
		}
		System.GC.Collect();
		yield return null;

		while (!DataAssetManager.Instance.AreTablesLoaded())
		{
			yield return new WaitForEndOfFrame();
		}

		Debug.LogWarning("all download -> total time(seconds) : " + (Time.realtimeSinceStartup - startTime));

		// The version is read before ClearAssetBundleVersionError and written back afterwards, so
		// clearing the error keeps it.
		int parentVersion = masterDataManager.Instance.userTemporary.m_nAssetBundleVersion;
		masterDataManager.Instance.userTemporary.ClearAssetBundleVersionError();
		masterDataManager.Instance.userTemporary.m_nAssetBundleVersion = parentVersion;
		VersionDataMgr.UpdateAssetBundleVersion(parentVersion);

		masterDataManager.Instance.Init();
		MasterDataAssets.LoadAllMasterDataFromAssets();

		DownloadStateAction = DownloadUserData;
	}

	/// <summary>
	/// Reports the error type with the file name and shows a dialog; closing it runs
	/// ConnectDownload again with the same list. The NONE case adds no title or message.
	/// </summary>
	void ErrorDialog(AssetManager.ErrorType type,string filename)
	{
		Dictionary<string, object> d = new Dictionary<string, object>();
		switch (type)
		{
		case AssetManager.ErrorType.NONE:

		{
			UIUtil.reportError(masterDataManager.REPORT_NET_ERROR.AB_DL_ERR, "TITLE_ErrorDialog", "NONE", string.Empty, filename);
			break;
		}
		
		case AssetManager.ErrorType.FILE_SIZE:

		{
			UIUtil.reportError(masterDataManager.REPORT_NET_ERROR.AB_DL_ERR, "TITLE_ErrorDialog", "FILE_SIZE", string.Empty, filename);
			
			d.Add("Title", UIManager.LocalizeKey("ERROR_OTHER_TITLE1"));
			d.Add("Message", UIManager.LocalizeKey("ERROR_OTHER_MESSAGE1"));
			break;
		}
		case AssetManager.ErrorType.OTHER:

		{
			UIUtil.reportError(masterDataManager.REPORT_NET_ERROR.AB_DL_ERR, "TITLE_ErrorDialog", "OTHER", string.Empty, filename);
			d.Add("Title", UIManager.LocalizeKey("ERROR_OTHER_TITLE2"));
			d.Add("Message", UIManager.LocalizeKey("ERROR_OTHER_MESSAGE2"));
			break;
		}
		case AssetManager.ErrorType.HASH_FAIL:

		{
			UIUtil.reportError(masterDataManager.REPORT_NET_ERROR.AB_DL_ERR, "TITLE_ErrorDialog", "HASH_FAIL", string.Empty, filename);
			d.Add("Title", UIManager.LocalizeKey("ERROR_OTHER_TITLE2"));
			d.Add("Message", UIManager.LocalizeKey("ERROR_OTHER_MESSAGE2"));
			break;
		}
		case AssetManager.ErrorType.UNZIP_FAIL:

		{
			UIUtil.reportError(masterDataManager.REPORT_NET_ERROR.AB_DL_ERR, "TITLE_ErrorDialog", "UNZIP_FAIL", string.Empty, filename);
			d.Add("Title", UIManager.LocalizeKey("ERROR_OTHER_TITLE3"));
			d.Add("Message", UIManager.LocalizeKey("ERROR_OTHER_MESSAGE3"));
			break;
		}
		default:
			UIUtil.reportError(masterDataManager.REPORT_NET_ERROR.AB_DL_ERR, "TITLE_ErrorDialog", "OTHER", string.Empty, filename);
			d.Add("Title", UIManager.LocalizeKey("ERROR_OTHER_TITLE2"));
			d.Add("Message", UIManager.LocalizeKey("ERROR_OTHER_MESSAGE2"));
			break;
		}

		UIManager.ShowModal("ModalMessage", d, (Dictionary<string, object> x) =>
		{
			StartCoroutine(ConnectDownload());
		}, false);
	}
	
	/// <summary>
	/// Marks the config as received, may send a one-time report on the old asset path, may turn on
	/// first-time auto sign-in before the tap, and then continues through cbSuccessForOAuth.
	/// </summary>
	void GetFastConfSuccess()
	{
		m_isGotFastestConfig = true;
		if (masterDataManager.Instance.isEnableFastConfReport(masterDataManager.FC_SB_REPORT_BF.OLD_ASSETPATH_RESULT))
		{
			int res = PlayerPrefs.GetInt("ClrAssetsByChgPermi", 0);
			if (res != 0 &&		//実行してる場合
				(res & (int)AssetManager.CLEAR_RESULT.HASOLDPATH) == 0 &&	//旧パスのファイルが消されてなくて
				(res & (int)AssetManager.CLEAR_RESULT.REPORTSUCCESS) == 0)	//まだレポート送信してない
			{
				string msg = "result:" + res + " permiRes:" + (int)UIUtil.chgWritePermiResult + " newPath:" + AssetManager.SavPath() + " oldPath:" + NpDeviceInfoController.GetExternalFilesDir();
				UIUtil.reportGeneralLog(msg, UIUtil.GENERAL_LOG_TYPE.TYPE_OLD_ASSETPATH_RESULT, this, "cbReportOldPathResultSuccess");
			}
		}

		//ゲームスタート時オート ON
		//かつ勝手連携未確認
		//かつアカウントに未紐づけ
		//の場合のみ
		if (!m_startTapped && masterDataManager.Instance.isEnableCloudBackupBf(masterDataManager.FC_CLOUD_BACKUP_BF.ENABLE_FIRST_AUTO_SIGNIN_ANDROID_BTAP)){
			// A missing LastLoginTime pref is taken as a first login, as in NextScreenAction.
			if(!PlayerPrefs.HasKey("LastLoginTime")){
				if(TeldevoPrefs.GetInt(TeldevoPrefs.GKEY.FIRST_AUTOSIGN_A) == (int)GOOGLE_CLOUD_STATES.NOT_SIGNED_IN){
					TeldevoPrefs.SetInt(TeldevoPrefs.GKEY.FIRST_AUTOSIGN_A, (int)GOOGLE_CLOUD_STATES.WAIT_RESET_ACHV);
					TeldevoPrefs.Save();
					
					//フラグオンした時点で自動的にサインインするかも
					CloudDataManager.Instance.SetAutoSignIn(true);
					CloudDataManager.Instance.TryAutoSignIn();
				}
			}
		}
		// m_isGotFastestConfig is already true, so this goes on to tap-to-start or login.
		cbSuccessForOAuth();

		StartCoroutine(APIAgent.Instance.GetHString(9900));
	}
	/// <summary>
	/// Each retry goes through cbSuccessForOAuth, which sends the request again while the config
	/// flag is false. After the last retry, the flag is set unless maintenance is active, and while
	/// maintenance is active the request keeps being sent.
	/// </summary>
	void GetFastConfFail()
	{
		if (m_retryGetFastestConfigCount > 0)
		{
			--m_retryGetFastestConfigCount ;
			cbSuccessForOAuth();

		}
		else
		{
			if (!APIAgent.Instance.IsMaintenance)
			{
				m_isGotFastestConfig = true;
			}
			cbSuccessForOAuth();

		}
		
	}

	/// <summary>
	/// Setting the REPORTSUCCESS bit makes the check in GetFastConfSuccess skip the report from
	/// then on.
	/// </summary>
	void cbReportOldPathResultSuccess()
	{
		int res = PlayerPrefs.GetInt("ClrAssetsByChgPermi", 0);
		res |= (int)AssetManager.CLEAR_RESULT.REPORTSUCCESS;
		PlayerPrefs.SetInt("ClrAssetsByChgPermi", res);
	}
	
	/// <summary>
	/// Called after OAuth and after every config attempt. It requests the fastest config until it
	/// has been received, then shows tap-to-start or logs in depending on m_startTapped.
	/// </summary>
	void cbSuccessForOAuth()
	{
		if (!m_isGotFastestConfig)
		{
			APIAgent.Instance.Access(APIAccessId.ID.SYSTEM_GET_FASTEST_CONF, this, "GetFastConfSuccess", "GetFastConfFail");
		}
		else
		{
			if (!m_startTapped)
			{
				TurnOnStartTap();
			}
			else
			{
				TapToLogin();
			}
		}
	}
	
	void CBSuccessForTutorial()
	{
	}
	
	void CBErrorForTutorial()
	{
	//no retries, just ignore
	}
	
	/// <summary>
	/// OAuth failure, like login failure, returns to tap-to-start for another try.
	/// </summary>
	void cbErrorForOAuth()
	{
		Debug.LogWarning("Oauth failed");
		TurnOnStartTap();
	}
	
	void cbErrorForLogin()
	{
		TurnOnStartTap();
	}

	/// <summary>
	/// Handles a successful SYSTEM_LOGIN. With a 300 second limit and a 420 second gap between
	/// server and device time, it shows the alert and returns, and closing the alert runs this
	/// method again with the check off. It then runs the memory check once and goes on to
	/// AssetBundleUpdate.
	/// </summary>
	void cbSuccessForAssetBundleUpdate()
	{
		if (waitTimeDiffAlert
		    && masterDataManager.Instance.DiffTimeValue > 0)
		{
			int diff = (int)Math.Abs(UIUtil.UtcNowTimeDouble - UIUtil.DeviceUtcNowTimeDouble);
			if (diff > masterDataManager.Instance.DiffTimeValue && masterDataManager.Instance.DiffAlert.Length > 0)
			{
				var d = new Dictionary<string, object>();
				d["Message"] = masterDataManager.Instance.DiffAlert;
				UIManager.ShowModal("ModalMessage", d, (Dictionary<string, object> x) =>
				{
					waitTimeDiffAlert = false;
					cbSuccessForAssetBundleUpdate();
				}, false);
				return;
			}
		}
		masterDataManager.Instance.skipLoginRequestOnce = masterDataManager.Instance.isEnableFlexibleBf(masterDataManager.FC_FLEXIBLE_BF.SKIP_LOGIN_REQUEST_ONCE);

		if (!MemoryWarningDisplayed)
		{
						
			long availMem = NpDeviceInfoController.GetSystemAvailMem();
			
			Debug.Log("Memory Check ->  current : " + availMem + "   required : " + masterDataManager.Instance.alertMemory);
			
			bool displayMemoryWarning = false;
			
			// A value of 0 or less is treated as unknown and gives no warning.
			if (availMem > 0  && availMem < masterDataManager.Instance.alertMemory)
			{
				displayMemoryWarning = true;
				masterDataManager.Instance.reportNetErrorBf = 0;
				this.reportSystemInfo(availMem, 1);
			}
			else
			{
				this.reportSystemInfo(availMem, 0);
			}
			//---system-info-report---
			if (displayMemoryWarning)
			{

				UIUtil.isLowmemory = true;
				MemoryWarningDisplayed = true;

				Dictionary<string, object> d = new Dictionary<string, object>();
				d.Add("Title", UIManager.LocalizeTitleKey("MEMORY_LOW", "快適にお楽しみ頂く為に"));
				d.Add("Message", UIManager.LocalizeKey("MEMORY_LOW", "メモリが不足しているため、アプリの動作が不安定になる可能性があります\n別の起動しているアプリを終了することで安全かつ快適に遊んでいただくことができます"));
				d.Add("ConfirmText", UIManager.LocalizeKey("BATTLEMENU_BUTTON1", "閉じる"));
				UIManager.ShowModal("ModalMessage", d, (Dictionary<string, object> x) =>
				{
					AssetBundleUpdate();
				}, false); 

			}
			else
			{
					AssetBundleUpdate();

			}
			// This runs as soon as the warning modal opens, not when it closes. Unity reports
			// systemMemorySize in megabytes, so devices with 512 MB or less get the low frame rate
			// and safe mode 2.
			if (SystemInfo.systemMemorySize <= 512 || UIUtil.WarnedLowMemoryCnt > 0)
			{
				UIUtil.maximumFrameRate = UIUtil.eFrameRateType.LOW;
				masterDataManager.Instance.isSafeMode = 2;
			}
		}
		else
		{
			AssetBundleUpdate();
		}
	}

	/// <summary>
	/// Yields frames until waitTimeDiffAlert turns false.
	/// </summary>
	System.Collections.IEnumerator WaitResponse()
	{
		while (waitTimeDiffAlert)
		{
			yield return new WaitForEndOfFrame();
		}
	}

	/// <summary>
	/// Stores available memory in MB, for example 400000 KB as 390, along with the warning count,
	/// even when reporting is switched off.
	/// </summary>
	void reportSystemInfo(long _availableMemoryKB, int _warnedLowMemoryCnt)
	{
		//---system-info-report---
		UIUtil.AvailableMemoryMB = (int)(_availableMemoryKB / 1024);
		UIUtil.WarnedLowMemoryCnt = _warnedLowMemoryCnt;
		if (masterDataManager.Instance.reportSystemInfo <= 0)
		{
			return;
		}
		APIAgent.Instance.Access(APIAccessId.ID.SYSTEM_REPORT_SYSTEM_INFO,  null, null, null);
		//---system-info-report---
	}

	/// <summary>
	/// Opens the friend referral URL once per install, builds the list of bundles to download, and
	/// sets the next state: the agreement if it is not yet accepted, otherwise DownloadAction.
	/// </summary>
	void AssetBundleUpdate()
	{
		if (PlayerPrefs.GetInt("FriendReferal") != 1)
		{
			var data = masterDataManager.Instance.userEtcData;
			if (data != null && !string.IsNullOrEmpty(data.friendReferalUrl))
			{
				Application.OpenURL(data.friendReferalUrl);
			}
			PlayerPrefs.SetInt("FriendReferal", 1);
			PlayerPrefs.Save();
		}

		bool isUserDataInvalid = false;
		m_downloadList = new List<AssetBundleVersionInfo>();
		// A null bundle dictionary leaves the list empty, so the flow goes on with nothing to
		// download.
		if (masterDataManager.Instance.userTemporary.m_oDictAssetBundleInfo == null)
		{
			Debug.LogError("AssetBundleUpdate m_oDictAssetBundleInfo is null");
			isUserDataInvalid = true;
		}
		if (!isUserDataInvalid)
		{
			foreach (string key in masterDataManager.Instance.userTemporary.m_oDictAssetBundleInfo.Keys)
			{
				AssetBundleVersionInfo info = masterDataManager.Instance.userTemporary.m_oDictAssetBundleInfo[key];
				if (NeedDownload(info))
				{
					m_downloadList.Add(info);
				}
			}
		}

		// Added to, not replaced, so the total covers every download started by this screen. A
		// download still running from an earlier check keeps its own step.
		if (!m_isUserDataDownloading)
		{
			downloadMax += m_downloadList.Count;
			DownloadStateAction = DownloadAssetBundle;
		}
		// downloadCount stays 0 here, so the label starts at 1 of the total.
		UpdateBar(downloadCount, downloadMax);
		if (!ClientDataMgr.CheckClientFlag(ClientDataMgr.DATA_ID.SYSTEM_AGREEMENT))
		{
			StateAction = AgreeAction;
		}
		else
		{
			if (!ClientDataMgr.CheckClientFlag(ClientDataMgr.DATA_ID.FIRST_DOWNLOAD_COMPLETE))
			{
				m_isUsingFirstDownloadImages = true;
				firstDescription.SetActive(true);
			}
			StateAction = DownloadAction;
		}
	}

	/// <summary>
	/// Compares against the unpacked path, built from the directory and the name without extension;
	/// for example WorldMap/WorldMap.zip is checked at SavPath + /WorldMap/WorldMap. Entries with
	/// no name, and the friend_invite_banner entry, never need a download.
	/// </summary>
	bool NeedDownload(AssetBundleVersionInfo info)
	{

		if (string.IsNullOrEmpty(info.FileName))
		{
			return false;
		}
		string filePath = AssetManager.SavPath() + "/"
			+ Path.GetDirectoryName(info.FileName) + "/"
			+ Path.GetFileNameWithoutExtension(info.FileName);
		//friend_invite_banner.txtを元に画像を作る時点で消える前提のため、ここでは保存フォルダの方を見る(*.zipはDL時に解凍しその直後に削除する為存在は絶対にない 参照しても無駄)
		if (Path.GetFileNameWithoutExtension(info.FileName) != "friend_invite_banner")
		{
			if ( !UIUtil.FileExists( filePath ))
			{
				return true;
			}
			if (VersionDataMgr.CheckAssetBundleVersionInfoUpdated(info))
			{
				return true;
			}
		}
	return false;
}

/// <summary>
/// Replaces the slide arrays. Image i pairs with text key i, while the six timers are indexed by
/// their own modulo.
/// </summary>
void SetDownloadResources()
{
	m_DownloadImages =	//デフォルトでは初回ダウンロードしかない
	new string[]{
		"Images/FirstDownload/first_description_1",
		"Images/FirstDownload/first_description_2",
		"Images/FirstDownload/first_description_3",
		"Images/FirstDownload/first_description_4",
		"Images/FirstDownload/first_description_5",
			};

	m_DownloadImageText =
			new string[]{
			"GAME_DESCRIPTION_1",
			"GAME_DESCRIPTION_2",
			"GAME_DESCRIPTION_5",
			"GAME_DESCRIPTION_4",
			"GAME_DESCRIPTION_6",
	};

	m_DownloadTimers = new float[]{
		8.5f,
		10.0f,
		10.0f,
		9f,
		8f,
		10.0f,
	};
}

	/// <summary>
	/// Errors from the player-prefs report and the account name are only logged, so the flow still
	/// moves on.
	/// </summary>
	void cbSuccessForUserData()
	{
		try
		{
			string pUuid = PlayerPrefs.GetString("uuid");
			UIUtil.checkPlayerPrefsReport(masterDataManager.Instance.userDataInfo.UserCode, pUuid);
			
			CoreWrapper.SetAccountName(masterDataManager.Instance.userDataInfo.Name);
		}
		catch (System.Exception _e)
		{
			Debug.LogError("checkPlayerPrefsReport:" + _e.Message);
		}


		// Clearing the flag releases AgreeDownloadWait.
		m_isUserDataDownloading = false;
		if (ClientDataMgr.CheckClientFlag(ClientDataMgr.DATA_ID.SYSTEM_AGREEMENT))
		{
			StateAction = () => { NextScreenAction(); };
		}
		else
		{
			StateAction = WaitForAgree;
		}
		barObject.SetActive(false);
	}

	void cbErrorForUserData()
	{
		DebugEx.LogLime("cbErrorForUserData");
		barObject.SetActive(false); //bar stops when error popup comes up
		UIManager.ShowOverlay("SpinnerBottomLeft");
		// The next run of DownloadAction sends SYSTEM_START again.
		DownloadStateAction = DownloadUserData;
	}
	
	
	void UnLock()
	{
		isLock = false;
	}

	void nativeInitializeStart()
	{
		//課金系の初期化

		PurchaseManager.Instance.Init(APIAgent.Instance.purchaseRetrySuccess, purchaseInitRetryTransactionCallback);
	}

	/// <summary>
	/// Only logs the retry state, data and error code.
	/// </summary>
	void purchaseInitRetryTransactionCallback(int retryState, string responseData, string errorCode)
	{
		Debug.Log("Purchase init retry transaction callback ->  state: " + retryState + "   data: " + responseData + ",errorCode:" + errorCode);
	}

}
