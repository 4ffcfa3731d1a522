/*
 * Downloads a set of asset files, checks their hashes, writes or unpacks them to local storage and
 * records their new versions, with separate simpler routines for single images and movies.
 * StartDownload builds its list from the asset bundle info dictionary in masterDataManager's
 * userTemporary. It keeps entries whose local file is missing or whose version check reports an
 * update, then hands the list to the ConnectDownload coroutine. ConnectDownload polls each entry's
 * DownloadState once per frame, starting DownloadFile coroutines within the concurrency limits,
 * calling SaveToDisk and FinishFile as entries reach those states, and requeueing hash failures.
 * Network and extraction errors show a modal whose close restarts the whole run on the same list,
 * while the public counters and CurrentFileProgress expose progress.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Text;
using UnityEngine;
using Debug = UnityEngine.Debug;

public class DownloadManager : MonoBehaviour
{
	/// <summary>
	/// Set by Awake to the newest component and cleared in OnDestroy; Instance falls back to a
	/// scene search while it is null.
	/// </summary>
	private static DownloadManager instance = null;

	/// <summary>
	/// Retry bound: a hash failure with DownloadRetries up to and including this value is queued
	/// again, and image and movie downloads make this many attempts in all.
	/// </summary>
	private const int MaxRetryTime = 3;

	/// <summary>
	/// Concurrency limits read by ConnectDownload every frame: a waiting entry starts only while
	/// fewer than CONSECUTIVE_DOWNLOADS entries are downloading and fewer than
	/// CONSECUTIVE_EXTRACTIONS are saving or extracting. With the defaults one download runs at a
	/// time, and new downloads hold once three entries are past downloading but not finished.
	/// </summary>
	public  static int CONSECUTIVE_DOWNLOADS = 1;
	public  static int CONSECUTIVE_EXTRACTIONS = 3;

	/// <summary>
	/// Working list built by StartDownload; ConnectDownload copies it and then empties it, so it is
	/// empty again once a run has started.
	/// </summary>
	private List<AssetBundleVersionInfo> downloadList = new List<AssetBundleVersionInfo>();

	/// <summary>
	/// downloadCount is the number of entries past downloading (saving, extracting or finished) in
	/// the latest frame; it is forced to downloadMax when a run ends or stops on an error, so
	/// downloadCount/downloadMax reads as complete.
	/// </summary>
	public int downloadCount { get; private set; }
	public int downloadMax { get; private set; }
	/// <summary>
	/// Sum of byte lengths of files that passed the download hash check in the current
	/// ConnectDownload run; reset to zero at every run start, restarts included.
	/// </summary>
	public int totalBytes { get; private set; }
	/// <summary>
	/// Progress of the entry being downloaded, or of an extracting entry while nothing downloads;
	/// set to 0 whenever a new download starts.
	/// </summary>
	public float CurrentFileProgress { get; private set; }

	/// <summary>
	/// Callbacks run once, with a null argument, just before a non-empty download list starts;
	/// cleared at the end of every StartDownload call whether or not they ran.
	/// </summary>
	private List<Action<Dictionary< string, object>>>	startActions = null;

	/// <summary>
	/// Decided by StartDownload from the entry count and threshold, and read by ConnectDownload to
	/// show the download bar overlay.
	/// </summary>
	private bool m_useDownloadBar;

	/// <summary>
	/// Seconds left in a pause; negative means not paused. ConnectDownload subtracts frame time
	/// from it and holds back saving while it is positive.
	/// </summary>
	private float m_downloadPauseTimer = -1f;

	void Awake()
	{
		// The last component to wake replaces any earlier one as the shared instance.
		instance = this;
	}

	void OnDestroy()
	{
		instance = null;
	}

	/// <summary>
	/// Write-only: each non-null assignment appends a callback rather than replacing; assigning
	/// null only creates the empty list.
	/// </summary>
	public Action<Dictionary< string, object>> StartAction
	{
		set
		{
			if( null == startActions ){ startActions = new List<Action<Dictionary<string, object>>>(); }
			if( null == value ){ return; }
			startActions.Add( value );
		}
	}

	public void ClearStartActions()
	{
		if( null == startActions ){ return; }
		startActions.Clear();
	}

	/// <summary>
	/// Returns the component set by Awake, or searches the scene when none is set yet; still null
	/// if no such component exists.
	/// </summary>
	public static DownloadManager  Instance
	{
		get
		{
			if( instance == null )
			{
				instance = ( DownloadManager )FindObjectOfType( typeof( DownloadManager ) );
			}
			return instance;
		}
	}

	// 다운로드 할 리스트를 만들고 다운로드를 준비합니다.
	public void StartDownload(Action onFinish = null,bool callbackIfNoDownload = true, int useDownloadBarIfCount = -1)
	{
		// Every call starts from an empty list. A null info dictionary means nothing to fetch:
		// errors are cleared, onFinish runs only if callbackIfNoDownload is true, and pending
		// start actions are dropped.
		downloadList.Clear();
		if (masterDataManager.Instance.userTemporary.m_oDictAssetBundleInfo == null)
		{
			masterDataManager.Instance.userTemporary.ClearAssetBundleError();
			if (callbackIfNoDownload)
			{
				if (onFinish != null) onFinish();
			}
			if( null != startActions ){ startActions.Clear(); }
			return;
		}
			
		foreach (string id in masterDataManager.Instance.userTemporary.m_oDictAssetBundleInfo.Keys)
		{
			AssetBundleVersionInfo abvi = masterDataManager.Instance.userTemporary.m_oDictAssetBundleInfo[id];
			// Entries without a file name are skipped.
			if (string.IsNullOrEmpty(abvi.FileName)) continue;

			//file exists check
			string path = AssetManager.SavPath() + "/" + Path.GetDirectoryName(abvi.FileName) + "/" + Path.GetFileNameWithoutExtension(abvi.FileName);
			// The local check path drops the extension: for a FileName of Card/card01.asset it is
			// SavPath()/Card/card01. An entry whose base name is friend_invite_banner is never
			// queued.
			if ("friend_invite_banner" == Path.GetFileNameWithoutExtension(abvi.FileName))
			{
				continue;
			}

			// An existing file is queued only when VersionDataMgr reports its version info as
			// updated; a missing file is always queued.
			if (UIUtil.FileExists(path))
			{
				if (VersionDataMgr.CheckAssetBundleVersionInfoUpdated(masterDataManager.Instance.userTemporary.m_oDictAssetBundleInfo[id]) == true)
				{
					downloadList.Add(new AssetBundleVersionInfo(abvi));
				}
			}
			else
			{
				downloadList.Add(new AssetBundleVersionInfo(abvi));
			}
		}

		downloadCount = 0;
		downloadMax = downloadList.Count;

		// A negative threshold means use the stored DownloadBarCount when that is positive; the
		// bar shows only when the entry count exceeds the threshold. Example: threshold 10 with 12
		// entries shows it, with 10 entries it does not; threshold 0 shows it for any download; -1
		// with DownloadBarCount 0 never shows it.
		if (useDownloadBarIfCount < 0 && masterDataManager.Instance.userTemporary.DownloadBarCount > 0)
		{
			 useDownloadBarIfCount = masterDataManager.Instance.userTemporary.DownloadBarCount;
		}

		if(useDownloadBarIfCount >= 0 && downloadMax > useDownloadBarIfCount)
		{
			m_useDownloadBar = true;
		}
		else
		{
			m_useDownloadBar = false;
		}

		if (downloadList.Count > 0)
		{
			if( null != startActions )
			{
				// More than two registered start actions is logged as an error, but all of them
				// still run.
				if( 2 < startActions.Count )
				{
					UnityEngine.Debug.LogError( "irregular startActions.Count=" + startActions.Count + " dlMax=" + downloadMax + " [0].name=" + downloadList[ 0 ].AssetBundleName );
				}
				foreach( Action<Dictionary<string, object>> ac in startActions )
				{
					if( null == ac ){ continue; }
					ac( null );
				}
				startActions.Clear();
			}
			// The wrapper clears asset bundle errors before the caller's onFinish; it runs when
			// the run completes or stops for a restart-required entry.
			StartCoroutine(ConnectDownload(downloadList, () =>
			{
				masterDataManager.Instance.userTemporary.ClearAssetBundleError();
				if (onFinish != null) onFinish();
			}));
		}
		else
		{
			masterDataManager.Instance.userTemporary.ClearAssetBundleError();
			if (callbackIfNoDownload)
			{
				if (onFinish != null) onFinish();
			}
		}
		if( null != startActions ){ startActions.Clear(); }		// コルーチン起動後とはいえ、コルーチンが終了する前に clear される可能性をケア
	}

	// 다운로드 리스트를 받아서 다운로드합니다.
	public void StartDownloadFromList(List<AssetBundleVersionInfo> downloadList, Action onFinish)
	{
		// ConnectDownload empties the passed list once the run starts, so its contents are gone
		// afterwards. A null or empty list calls onFinish straight away.
		if (downloadList != null && downloadList.Count > 0)
		{
			StartCoroutine(ConnectDownload(downloadList, onFinish));
		}
		else if (onFinish != null)
		{
			onFinish();
		}
	}

	/// <summary>
	/// true pauses for five seconds counted by ConnectDownload frames, not indefinitely; false ends
	/// the pause. Example: at 60 frames per second a pause lasts about 300 frames unless renewed.
	/// </summary>
	public void PauseDownload(bool p)
	{
		if (p)
		{
			m_downloadPauseTimer = 5f;
		}
		else
		{
			m_downloadPauseTimer = -1f;
		}
	}

	// 실제 다운로드 진행
	// 맥시멈 다운로드 카운트를 높이면 병렬 다운로드가 가능합니다.
	private IEnumerator ConnectDownload(List<AssetBundleVersionInfo> publicDownloadList, Action onFinish)
	{
		// The overlay is not shown over ScreenDownloadTitle, or when there is no current screen.
		if( m_useDownloadBar )
		{
			if( null != UIManager.CurrentScreen() && UIManager.CurrentScreen().GetType() != typeof(ScreenDownloadTitle) )
			{
				UIManager.ShowOverlay("SpinnerDownloadBar", null);
			}
		}
		// A new run, including a restart after an error dialog, clears any pause.
		m_downloadPauseTimer = -1f;
		// Null entries are dropped and the caller's list is emptied; the restart paths pass this
		// local list back in, and it is copied the same way again.
		List<AssetBundleVersionInfo> localDownloadList = new List<AssetBundleVersionInfo>();
		foreach (AssetBundleVersionInfo ab in publicDownloadList)
		{
			if (ab != null) localDownloadList.Add(ab);
		}

		publicDownloadList.Clear();

		downloadCount = 0;
		downloadMax = localDownloadList.Count;

		totalBytes = 0;
		// Every entry, including any finished in a previous run, has ResetState called before
		// polling begins.
		for (int i = 0; i < localDownloadList.Count; ++i)
		{
			localDownloadList[i].ResetState();
		}
		bool downloadFinished = false;
		// Each pass is one frame. The loop ends after a pass in which no pause is active and no
		// entry is waiting, downloading, retrying, saving or extracting, or when a
		// restart-required entry is met.
		while (!downloadFinished)
		{
			downloadFinished = true;
			m_downloadPauseTimer -= Time.deltaTime;
			if (m_downloadPauseTimer > 0f)
			{
				downloadFinished = false;
			}

			int downloadFinishCount = 0;
			int finishCount = 0;

			// Counts are taken once per pass before any download starts, so downloads started in
			// this pass are added to downloadingCount by hand below.
			int downloadingCount = 0;
			int extractingCount = 0;
			{
				for (int i = 0; i < localDownloadList.Count; i++)
				{
					if (localDownloadList[i].CurrentState == AssetBundleVersionInfo.DownloadState.DOWNLOADING)
					{
						downloadingCount++;
					}
					else if (localDownloadList[i].CurrentState == AssetBundleVersionInfo.DownloadState.EXTRACTING
						|| localDownloadList[i].CurrentState == AssetBundleVersionInfo.DownloadState.EXTRACTING_FINISH
						|| localDownloadList[i].CurrentState == AssetBundleVersionInfo.DownloadState.SAVE_TO_DISK
					 )
					{
						extractingCount++;
					}
				}
			}

			for (int i = 0; i < localDownloadList.Count; i++)
			{
				// A network failure stops this run at once without cancelling other entries; the
				// message depends on whether the network is reported dead, and closing the modal
				// starts a new ConnectDownload on the same list.
				if (localDownloadList[i].CurrentState == AssetBundleVersionInfo.DownloadState.DOWNLOADING_FAIL)
				{
					Resources.UnloadUnusedAssets();
					GC.Collect();

					Dictionary<string, object> param = new Dictionary<string, object>();
					string title, message;
					if (UIUtil.isNetworkDead())
					{
						title = UIManager.LocalizeTitleKey("ERROR_WEAK_SIGNAL_USER");
						message = UIManager.LocalizeKey("ERROR_WEAK_SIGNAL_USER");
					}
					else
					{
						title = UIManager.LocalizeTitleKey("ERROR_ACCESS_LIMIT");
						message = UIManager.LocalizeKey("ERROR_ACCESS_LIMIT");
					}

					param.Add("Title", title);
					param.Add("Message", message);
					UIManager.ShowModal("ModalMessage", param, (_) =>
					{
						StartCoroutine(ConnectDownload(localDownloadList, onFinish));
					});

					// Progress reads as complete while the dialog is up; onFinish is not called
					// here, only by the restarted run.
					downloadCount = downloadMax;
					yield break;
				}
				else if (localDownloadList[i].CurrentState == AssetBundleVersionInfo.DownloadState.FINISH)
				{
					finishCount++;
					downloadFinishCount++;
				}
				else if (localDownloadList[i].CurrentState == AssetBundleVersionInfo.DownloadState.WAITING)
				{
					downloadFinished = false;

					// With CONSECUTIVE_DOWNLOADS at 1, at most one download starts per pass, and
					// later waiting entries stay queued until it leaves DOWNLOADING.
					if (downloadingCount < CONSECUTIVE_DOWNLOADS
						&& extractingCount < CONSECUTIVE_EXTRACTIONS
						)
					{
						StartCoroutine(DownloadFile(localDownloadList[i]));
						downloadingCount++;
						CurrentFileProgress = 0f;
					}
				}
				else if (localDownloadList[i].CurrentState == AssetBundleVersionInfo.DownloadState.DOWNLOADING)
				{
					downloadFinished = false;
					CurrentFileProgress = localDownloadList[i].DownloadProgress;
				}
				else if (localDownloadList[i].CurrentState == AssetBundleVersionInfo.DownloadState.DOWNLOADING_HASH_FAIL)
				{
					// A hash failure from DownloadFile or FinishFile increments the retry count
					// and returns the entry to WAITING for a fresh download.
					downloadFinished = false;
					localDownloadList[i].DownloadRetries++;
					Resources.UnloadUnusedAssets();
					GC.Collect();
					localDownloadList[i].CurrentState = AssetBundleVersionInfo.DownloadState.WAITING;
				}
				else if (localDownloadList[i].CurrentState == AssetBundleVersionInfo.DownloadState.SAVE_TO_DISK)
				{
					// While paused, a downloaded entry waits here with its data in memory; it
					// still counts toward downloadCount.
					downloadFinishCount++;
					if (m_downloadPauseTimer <= 0f)
					{
						downloadFinished = false;
					    SaveToDisk(localDownloadList[i]);
					}
				}
				else if (localDownloadList[i].CurrentState == AssetBundleVersionInfo.DownloadState.EXTRACTING)
				{
					downloadFinished = false;
					downloadFinishCount++;
					// Extraction progress is shown only when nothing is downloading, so the bar
					// follows the active download first.
					if (downloadingCount <= 0)
					{
						CurrentFileProgress = localDownloadList[i].ExtractProgress;
					}
				}
				else if (localDownloadList[i].CurrentState == AssetBundleVersionInfo.DownloadState.EXTRACTING_FINISH)
				{
					downloadFinished = false;
					downloadFinishCount++;
					// Zip entries reach this state from the unzip callback; FinishFile is called
					// without the post-save hash check.
					FinishFile(localDownloadList[i], false);
				}
				else if (localDownloadList[i].CurrentState == AssetBundleVersionInfo.DownloadState.EXTRACTING_FAIL)
				{
					// An extraction or final hash failure cancels every unfinished entry, this one
					// included, shows an error dialog chosen by ErrorType and stops; closing the
					// dialog restarts the run.
					downloadFinished = false;

					//cancel everything

					for (int j = 0; j < localDownloadList.Count; j++)
					{
						if (localDownloadList[j].CurrentState != AssetBundleVersionInfo.DownloadState.FINISH)
						{
							localDownloadList[j].CurrentState = AssetBundleVersionInfo.DownloadState.CANCELED;
						}
					}

					Resources.UnloadUnusedAssets();
					GC.Collect();

					//show message
					ErrorDialog(localDownloadList[i].ErrorType, localDownloadList[i].FileName, localDownloadList, onFinish);
					downloadCount = downloadMax;
					yield break;
				}
				else if (localDownloadList[i].CurrentState == AssetBundleVersionInfo.DownloadState.REQUIRES_RESTART)
				{
					//cancel everything
					for (int j = 0; j < localDownloadList.Count; j++)
					{
						// A restart-required entry cancels all unfinished entries and ends the
						// loop at once; the run then completes normally and onFinish is called.
						if (localDownloadList[j].CurrentState != AssetBundleVersionInfo.DownloadState.FINISH)
						{
							localDownloadList[j].CurrentState = AssetBundleVersionInfo.DownloadState.CANCELED;
						}
					}

					downloadFinished = true;
					break;
				}
				else if (localDownloadList[i].CurrentState == AssetBundleVersionInfo.DownloadState.CANCELED)
				{
				}
			}

			// Finished, saving and extracting entries all count, so a 10-entry run with 3 finished
			// and 1 extracting reports 4 of 10.
			downloadCount = downloadFinishCount;
			
			if (!downloadFinished)
			{
				yield return null;
			}
		}
		// Reached on normal completion or a restart-required stop.
		UnityEngine.Debug.Log("all download (download manager)  total bytes: " + totalBytes);
		downloadCount = downloadMax;
		if (onFinish != null) onFinish();
		yield return null;
	}

	// 다운로드 1건을 시작합니다.
	private IEnumerator DownloadFile(AssetBundleVersionInfo abvi)
	{
		UnityEngine.Debug.LogWarning("DownloadFile : " + abvi.FileName);

		// The state is set before the first yield, so the entry already reads as DOWNLOADING when
		// StartCoroutine returns; HashFailed is cleared for each attempt.
		abvi.CurrentState = AssetBundleVersionInfo.DownloadState.DOWNLOADING;
		abvi.HashFailed = false;
		
		string url = string.Empty;
		// Android replaces backslashes with slashes, other platforms remove them: a\b becomes a/b
		// on Android and ab elsewhere.
		if (DeviceBridge.Device == DeviceBridge.DEVICE.ANDROID)
		{
			StringBuilder path = new StringBuilder(abvi.AccessPath);
			path.Replace("\\", "/");
			url = path.ToString();
		}
		else
		{
			url = RemoveBackslashURL(abvi.AccessPath);
		}

		float elapsedTime = 0f;
		float progress = 0f;

		bool timeOver = false;
		UnityEngine.Debug.Log(this.downloadCount + "/" + this.downloadMax + ":url:" + url);
		

		abvi.www = new WWW(url);

		// The 30-second timeout is a stall limit, not a total limit: the timer restarts whenever
		// progress changes, so a download whose progress keeps moving does not time out.
		while (!abvi.www.isDone)
		{
			if (!Mathf.Approximately(progress, abvi.www.progress))
			{
				elapsedTime = 0f;
				progress = abvi.www.progress;
				abvi.DownloadProgress = progress;

			}
			else
			{
				elapsedTime += Time.deltaTime;
			}

			if (elapsedTime >= 30f)
			{
				timeOver = true;
				UnityEngine.Debug.LogWarning("time out");
				break;
			}

			yield return null;
		}

		// A timeout, an unfinished or failed request, or APIAgent's IsDummyAccessError flag all
		// become DOWNLOADING_FAIL, which ConnectDownload turns into the network error dialog.
		if (timeOver || !abvi.www.isDone || abvi.www.error != null || APIAgent.Instance.IsDummyAccessError)
		{
			UnityEngine.Debug.LogWarning("asset bundle download error:" + abvi.www.error);

			abvi.CurrentState = AssetBundleVersionInfo.DownloadState.DOWNLOADING_FAIL;
			if (abvi.www != null)
			{
				abvi.www.Dispose();
				abvi.www = null;
			}
			yield break;
		}

		abvi.DownloadProgress = 1.0f;
		CurrentFileProgress = 1f;


		// An entry cancelled while downloading only releases its request.
		if (abvi.CurrentState == AssetBundleVersionInfo.DownloadState.CANCELED)
		{
			if (abvi.www != null)
			{
				abvi.www.Dispose();
				abvi.www = null;
			}
			yield break;
		}

		// Downloaded bytes are checked against UseHash. Example: a failure with DownloadRetries at
		// 3 is queued again and ConnectDownload raises the count to 4; the next failure gives up
		// as EXTRACTING_FAIL carrying the hash error type.
		AssetManager.ErrorType hasherror = AssetManager.HashCheck(abvi.www.bytes, abvi.UseHash);
		if (hasherror != AssetManager.ErrorType.NONE)
		{
			UnityEngine.Debug.LogWarning("[HASH CHECK] Download hash check failed for " + abvi.FileName + "   Retry count: " + abvi.DownloadRetries);
			abvi.HashFailed = true;

			if (abvi.DownloadRetries <= MaxRetryTime)
			{
				if (abvi.www != null)
				{
					abvi.www.Dispose();
					abvi.www = null;
				}

				Resources.UnloadUnusedAssets();
				GC.Collect();

				abvi.CurrentState = AssetBundleVersionInfo.DownloadState.DOWNLOADING_HASH_FAIL;
				yield break;
			}

			if (abvi.www != null)
			{
				abvi.www.Dispose();
				abvi.www = null;
			}
			abvi.ErrorType = hasherror;
			abvi.CurrentState = AssetBundleVersionInfo.DownloadState.EXTRACTING_FAIL;
			yield break;
		}

		if ((abvi.www != null) && (abvi.www.bytes != null))
		{
			totalBytes += abvi.www.bytes.Length;
		}

		// The request and its bytes stay on the entry for SaveToDisk, which the ConnectDownload
		// loop calls on a later frame unless a pause is active.
		abvi.CurrentState = AssetBundleVersionInfo.DownloadState.SAVE_TO_DISK;
	}

	/// <summary>
	/// Runs from the ConnectDownload loop for an entry in SAVE_TO_DISK and writes its bytes
	/// according to SaveType, ending in EXTRACTING_FAIL, in FinishFile, or in an asynchronous unzip
	/// that sets the state later.
	/// </summary>
	private void SaveToDisk(AssetBundleVersionInfo abvi)
	{
		if ((abvi.www != null) && (abvi.www.bytes != null))
		{
			UnityEngine.Debug.LogWarning("SaveToDisk : " + abvi.FileName + "   type: " + abvi.SaveType + "  filesize: " + abvi.www.bytes.Length);
		}

		if (abvi.CurrentState == AssetBundleVersionInfo.DownloadState.CANCELED)
		{
			if(abvi.www != null)
			{
				abvi.www.Dispose();
				abvi.www = null;
			}
			return;
		}

		// EXTRACTING keeps the loop from calling this method again for the same entry while it is
		// written or unzipped.
		abvi.CurrentState = AssetBundleVersionInfo.DownloadState.EXTRACTING;

		// Sets the directory for the following AssetManager save calls to the file's directory
		// plus a trailing slash.
		AssetManager.SetSavDirectory(Path.GetDirectoryName(abvi.FileName) + "/");

		// Single-file saves are hash-checked again after writing; the asset bundle branch turns
		// this off.
		bool checkhash = true;
		abvi.ExtractProgress = 0f;
		// Asset saves under the name without its extension, unencrypted.
		if (abvi.SaveType == "Asset")
		{
			UnityEngine.Debug.LogWarning("(DM) Download Asset: " + abvi.FileName);
			AssetManager.ErrorType err = AssetManager.SaveAsset(abvi.www.bytes, Path.GetFileNameWithoutExtension(abvi.FileName), false);
			if (err != AssetManager.ErrorType.NONE)
			{
				if (abvi.www != null)
				{
					abvi.www.Dispose();
					abvi.www = null;
				}
				abvi.ErrorType = err;
				abvi.CurrentState = AssetBundleVersionInfo.DownloadState.EXTRACTING_FAIL;
				return;
			}
		}
		else if (abvi.SaveType == "EncryptedAsset")
		{
			UnityEngine.Debug.LogWarning("(DM) encrypted Asset: " + abvi.FileName);

			string filename = Path.GetFileNameWithoutExtension(abvi.FileName);
			// The encrypted path passes true to SaveAsset; a file whose name contains Table is
			// loaded by DataAssetManager right after saving.
			AssetManager.ErrorType err = AssetManager.SaveAsset(abvi.www.bytes, filename, true);
			if (err != AssetManager.ErrorType.NONE)
			{
				if (abvi.www != null)
				{
					abvi.www.Dispose();
					abvi.www = null;
				}
				abvi.ErrorType = err;
				abvi.CurrentState = AssetBundleVersionInfo.DownloadState.EXTRACTING_FAIL;
				return;
			}

			// 暗号化テーブルの場合はロードしてからキャッシュ
			if (filename.Contains("Table"))
			{
				DataAssetManager.Instance.LoadTable(filename);
			}
		}
		else if (abvi.SaveType == "AssetExtension")
		{
			UnityEngine.Debug.LogWarning("(DM) exten Asset: " + abvi.FileName);
			// AssetExtension keeps the file's extension in the saved name.
			AssetManager.ErrorType err = AssetManager.SaveAsset(abvi.www.bytes, Path.GetFileName(abvi.FileName), false);
			if (err != AssetManager.ErrorType.NONE)
			{
				if (abvi.www != null)
				{
					abvi.www.Dispose();
					abvi.www = null;
				}
				abvi.ErrorType = err;
				abvi.CurrentState = AssetBundleVersionInfo.DownloadState.EXTRACTING_FAIL;
				return;
			}
		}
		else if(abvi.SaveType == "ZipAsset" || abvi.SaveType == "ZipAsset_Restart")
		{
			UnityEngine.Debug.LogWarning("(DM) ZIP Asset: " + abvi.FileName);
			// StarterPack unpacks from the root save directory instead of its own folder.
			if (abvi.FileName == UIUtil.ConvertFilePath("StarterPack/StarterPack.zip"))
			{
				//special case for images in the root assets folder
				AssetManager.SetSavDirectory("/");
			}
			// Zip data is taken from the request before it is released; the unzip runs
			// asynchronously and its callbacks set ExtractProgress and the final state, which the
			// ConnectDownload loop picks up on later frames.
			byte[] databytes = abvi.www.bytes;
			abvi.www.Dispose();
			abvi.www = null;
			var unzippath = AssetManager.GetUnZipPath();
			bool tryCatchIsolated = masterDataManager.Instance.fastConfIsTryCatchIsolated;
			System.Action<AssetManager.ErrorType> completeCallback = zipErr => {
				abvi.ErrorType = zipErr;
				if (zipErr != AssetManager.ErrorType.NONE) {
					abvi.CurrentState = AssetBundleVersionInfo.DownloadState.EXTRACTING_FAIL;
				} else {
					abvi.ExtractProgress = 1f;
					abvi.CurrentState = AssetBundleVersionInfo.DownloadState.EXTRACTING_FINISH;
				}
			};
			System.Action<float> progressCallback = unzipProgress => {
				abvi.ExtractProgress = unzipProgress;
			};
			AssetManager.UnzipAsync(databytes, completeCallback, progressCallback, unzippath, tryCatchIsolated);
			// Returning here skips the release below and the direct FinishFile call.
			return;
		}
		else
		{
			// Any other SaveType is read as an asset bundle whose main text asset lists names
			// separated by commas; each named asset is loaded by file name and saved, and the
			// first save error unloads the bundle and fails the entry.
			var text = abvi.www.assetBundle.mainAsset as TextAsset;
			string[] assetList = text.text.Split(',');
			checkhash = false;
			for (int i = 0; i < assetList.Length; ++i)
			{
				var obj = abvi.www.assetBundle.Load(Path.GetFileName(assetList[i]));
				AssetManager.ErrorType err = AssetManager.Save(obj);
				if (err != AssetManager.ErrorType.NONE)
				{
					UnityEngine.Debug.LogWarning("SaveError");
					abvi.www.assetBundle.Unload(true);
					obj = null;
					abvi.ErrorType = err;
					abvi.CurrentState = AssetBundleVersionInfo.DownloadState.EXTRACTING_FAIL;
					return;
				}
				obj = null;
			}
			abvi.www.assetBundle.Unload(true);
		}

		if (abvi.www != null)
		{
			abvi.www.Dispose();
			abvi.www = null;
		}
		
		abvi.ExtractProgress = 1f;

		FinishFile(abvi, checkhash);
	}

	/// <summary>
	/// The path checked and touched is the directory plus the name without extension, e.g.
	/// Card/card01 for Card/card01.asset, converted by UIUtil.ConvertToLinuxPath.
	/// </summary>
	private void FinishFile(AssetBundleVersionInfo abvi,bool checkPostHash)
	{
		UnityEngine.Debug.LogWarning("FinishFile : " + abvi.FileName);
		string filePath = UIUtil.ConvertToLinuxPath(Path.GetDirectoryName(abvi.FileName) + "/" + Path.GetFileNameWithoutExtension(abvi.FileName));

		if (checkPostHash)
		{
			AssetManager.ErrorType HashPostExtract = AssetManager.HashCheckFile(filePath, abvi.UseHash);
			if (HashPostExtract != AssetManager.ErrorType.NONE)
			{
				UnityEngine.Debug.LogWarning("[HASH POST-CHECK] File hash check failed for " + abvi.FileName + "   Retry count: " + abvi.DownloadRetries);
				abvi.HashFailed = true;

				// Same limit as the download check: the entry goes back through
				// DOWNLOADING_HASH_FAIL until DownloadRetries exceeds MaxRetryTime, then fails
				// with the post-check error.
				if (abvi.DownloadRetries <= MaxRetryTime)
				{
					abvi.CurrentState = AssetBundleVersionInfo.DownloadState.DOWNLOADING_HASH_FAIL;	
					return;
				}

				abvi.ErrorType = HashPostExtract;
				abvi.CurrentState = AssetBundleVersionInfo.DownloadState.EXTRACTING_FAIL;
				return;
			}
		}

		if (abvi.FileName == UIUtil.ConvertFilePath("WorldMap/WorldMap.zip"))
		{
			WorldMapDataManager.Instance.ForceReloadMapAssets();
		}
		AssetManager.Touch(filePath);

		// The stored version is updated only while HashFailed is false.
		if (!abvi.HashFailed)
		{
			VersionDataMgr.UpdateAssetBundleInfoVersion(abvi);
		}

		Resources.UnloadUnusedAssets();
		GC.Collect();
		abvi.CurrentState = AssetBundleVersionInfo.DownloadState.FINISH;
		// NeedsRestart overrides FINISH; ConnectDownload then cancels the rest of the run.
		if (abvi.NeedsRestart)
		{
			abvi.CurrentState = AssetBundleVersionInfo.DownloadState.REQUIRES_RESTART;
		}
	}

	/// <summary>
	/// Every case reports the error with the file name; NONE adds no title or message to the modal,
	/// and the second message pair is shared by OTHER, HASH_FAIL and unlisted types.
	/// </summary>
	private void ErrorDialog(AssetManager.ErrorType type, string filename, List<AssetBundleVersionInfo> localDownloadList, Action onFinish)
	{
		Dictionary<string, object> param = new Dictionary<string, object>();
		switch (type)
		{
			case AssetManager.ErrorType.NONE:
				UIUtil.reportError(masterDataManager.REPORT_NET_ERROR.AB_DL_ERR,"DLManager_ErrorDialog","NONE",String.Empty,filename);
				break;
			case AssetManager.ErrorType.FILE_SIZE:
				UIUtil.reportError(masterDataManager.REPORT_NET_ERROR.AB_DL_ERR, "DLManager_ErrorDialog", "FILE_SIZE",String.Empty,filename);
				param.Add("Title", UIManager.LocalizeKey("ERROR_OTHER_TITLE1"));
				param.Add("Message", UIManager.LocalizeKey("ERROR_OTHER_MESSAGE1"));
				break;
			case AssetManager.ErrorType.OTHER:
				UIUtil.reportError(masterDataManager.REPORT_NET_ERROR.AB_DL_ERR, "DLManager_ErrorDialog", "OTHER",String.Empty,filename);
				param.Add("Title", UIManager.LocalizeKey("ERROR_OTHER_TITLE2"));
				param.Add("Message", UIManager.LocalizeKey("ERROR_OTHER_MESSAGE2"));
				break;
			case AssetManager.ErrorType.HASH_FAIL:
				UIUtil.reportError(masterDataManager.REPORT_NET_ERROR.AB_DL_ERR, "DLManager_ErrorDialog", "HASH_FAIL",String.Empty,filename);
				param.Add("Title", UIManager.LocalizeKey("ERROR_OTHER_TITLE2"));
				param.Add("Message", UIManager.LocalizeKey("ERROR_OTHER_MESSAGE2"));
				break;
			case AssetManager.ErrorType.UNZIP_FAIL:
				UIUtil.reportError(masterDataManager.REPORT_NET_ERROR.AB_DL_ERR, "DLManager_ErrorDialog", "UNZIP_FAIL",String.Empty,filename);
				param.Add("Title", UIManager.LocalizeKey("ERROR_OTHER_TITLE3"));
				param.Add("Message", UIManager.LocalizeKey("ERROR_OTHER_MESSAGE3"));
				break;
			
			default:
				UIUtil.reportError(masterDataManager.REPORT_NET_ERROR.AB_DL_ERR, "DLManager_ErrorDialog", "OTHER",String.Empty,filename);
				param.Add("Title", UIManager.LocalizeKey("ERROR_OTHER_TITLE2"));
				param.Add("Message", UIManager.LocalizeKey("ERROR_OTHER_MESSAGE2"));
				break;
		}

		// Closing the modal starts a new ConnectDownload on the same list, where ResetState runs
		// on every entry.
		UIManager.ShowModal("ModalMessage", param, (_) =>
		{
			StartCoroutine(ConnectDownload(localDownloadList, onFinish));
		});

		
	}

	/// <summary>
	/// Builds a copy with every backslash removed; an empty input gives an empty string. Example:
	/// a\b\c gives abc.
	/// </summary>
	private string RemoveBackslashURL(string pURL_original)
	{
		string ret = string.Empty;

		int i = 0;

		for (i = 0; i < pURL_original.Length; i++)
		{
			if (pURL_original[i] != '\\')
			{
				ret+= pURL_original[i];
			}
		}
		

		return ret ;
	}

	// 이미지 다운로드
	public void StartDownloadRawImage(string FilePath, string URL, string SaveID, Action SuccessCallback = null)
	{
		StartCoroutine(DownloadRawImage(FilePath, URL, SaveID, SuccessCallback));
	}

	// 다운로드 진행
	private IEnumerator DownloadRawImage(string FilePath, string URL, string SaveID, Action DownloadRawImageCallback)
	{
		// Downloads only for a non-empty URL when no URL is stored for SaveID, the stored one
		// differs, or the image is missing; otherwise the callback runs at once, empty URL
		// included.
		bool Downloadable = false;
		if (!string.IsNullOrEmpty(URL))
		{
			string LastUsedAccessURL = TeldevoPrefs.GetStringEx(TeldevoPrefs.PrefsFileName.DL_IMAGE, SaveID);
			if (LastUsedAccessURL.Equals(string.Empty)
				|| !URL.Equals(LastUsedAccessURL)
				|| !AssetManager.IsImageExists(FilePath)
				)
			{
				Downloadable = true;
			}
		}

		if (!Downloadable)
		{
			if (DownloadRawImageCallback != null)
			{
				DownloadRawImageCallback();
				DownloadRawImageCallback = null;
			}
			yield break;
		}

		string url = RemoveBackslashURL(URL);
		int RetryTime = 0;
		// The existing file is deleted first, so after three failed attempts no image remains and
		// the callback is never called.
		AssetManager.DeleteFile(FilePath);

		// RetryTime runs 0, 1, 2, so a MaxRetryTime of 3 means at most three requests; request
		// errors and save errors each use one.
		while (RetryTime < MaxRetryTime)
		{
			using (WWW www = new WWW(url))
			{
				yield return www;

				if (www.error != null)
				{
					RetryTime++;
					www.Dispose();
					continue;
				}

				AssetManager.SetSavDirectory(Path.GetDirectoryName(FilePath) + "/");
				AssetManager.ErrorType err = AssetManager.SaveAsset(www.bytes, Path.GetFileNameWithoutExtension(FilePath), false);
				if (err != AssetManager.ErrorType.NONE)
				{
					RetryTime++;
					AssetManager.DeleteFile(FilePath);
					continue;
				}
				// The URL is stored under SaveID only after a successful save, so a later call
				// with the same URL skips the download while the file exists.
				TeldevoPrefs.SetDataEx(TeldevoPrefs.PrefsFileName.DL_IMAGE, SaveID, URL);
				TeldevoPrefs.SaveEx(TeldevoPrefs.PrefsFileName.DL_IMAGE);
				
				if (DownloadRawImageCallback != null)
				{
					DownloadRawImageCallback();
					DownloadRawImageCallback = null;
				}
				yield break;
			}
		}
		DownloadRawImageCallback = null;
	}

	// 무비 다운로드
	public void StartDownloadMovie(string FilePath, string URL, Action SuccessCallback = null, Action FailCallback = null)
	{
		StartCoroutine(DownloadMovie(FilePath, URL, SuccessCallback, FailCallback));
	}

	// 무비 다운로드 진행
	private IEnumerator DownloadMovie(string FilePath, string URL, Action DownloadMovieCallback, Action FailCallback)
	{
		// Movies go under the movie folder plus FilePath's directory; directory creation errors
		// are ignored before the file name is appended.
		string fullPath = MoviePlayer.GetMovieFolder() + Path.GetDirectoryName(FilePath);
		try {
			Directory.CreateDirectory(fullPath);
		}catch{}
		fullPath = Path.Combine(fullPath, Path.GetFileName(FilePath));

		bool Downloadable = false;
		if (!string.IsNullOrEmpty(URL))
		{
			// Stored URLs are keyed by FilePath here rather than a separate id; the skip rule
			// matches the image download.
			string LastUsedAccessURL = TeldevoPrefs.GetStringEx(TeldevoPrefs.PrefsFileName.DL_MOVIE, FilePath);
			if (LastUsedAccessURL.Equals(string.Empty)
				|| !URL.Equals(LastUsedAccessURL)
				|| !UIUtil.FileExists(fullPath)
				)
			{
				Downloadable = true;
			}
		}

		if (!Downloadable)
		{
			if (DownloadMovieCallback != null)
			{
				DownloadMovieCallback();
				DownloadMovieCallback = null;
			}
			yield break;
		}

		string url = RemoveBackslashURL(URL);
		int RetryTime = 0;
		try {
			if (UIUtil.FileExists(fullPath)) {
				UIUtil.FileDelete(fullPath);
			}
		}catch{}

		while (RetryTime < MaxRetryTime)
		{
			using (WWW www = new WWW(url))
			{
				yield return www;

				if (www.error != null)
				{
					RetryTime++;
					www.Dispose();
					continue;
				}
				// Write errors are swallowed; success is judged by whether the file exists
				// afterwards, and a missing file uses up an attempt.
				try {
					if (UIUtil.FileExists(fullPath)) {
						UIUtil.FileDelete(fullPath);
					}
					UIUtil.FileWriteAllBytes(fullPath, www.bytes);
				}catch{}
				if (!UIUtil.FileExists(fullPath))
				{
					RetryTime++;
					continue;
				}
				TeldevoPrefs.SetDataEx(TeldevoPrefs.PrefsFileName.DL_MOVIE, FilePath, URL);
				TeldevoPrefs.SaveEx(TeldevoPrefs.PrefsFileName.DL_MOVIE);

				if (DownloadMovieCallback != null)
				{
					DownloadMovieCallback();
					DownloadMovieCallback = null;
				}
				yield break;
			}
		}
		// FailCallback runs only after every attempt fails; the empty-URL and up-to-date cases
		// call the success callback instead.
		if (FailCallback != null)
		{
			FailCallback();
			FailCallback = null;
		}
		DownloadMovieCallback = null;
	}

	/// <summary>
	/// Calls are removed at compile time unless DEBUG_ASSET_DOWNLOAD is defined.
	/// </summary>
	[Conditional("DEBUG_ASSET_DOWNLOAD")]
	private void _DebugLog(object message)
	{
		UnityEngine.Debug.Log(message);
	}
}
