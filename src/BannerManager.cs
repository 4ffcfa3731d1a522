/*
 * Builds download URLs, local save paths and save IDs for banner images from master-data banner
 * records, then hands them to DownloadManager. StartDownloadBannerGeneral looks a record up by a
 * general management ID. StartDownloadBannerEx looks one up by banner type and fills the record's
 * download path with a per-type ID. Both pass the record through GetBannerFullUrl,
 * GetBannerSavePath and GetBannerSaveId, and return the save path as soon as the download is
 * requested. The static domain set by Init prefixes every URL, so Init should run before any
 * download; DeleteBannerFilesEx prunes the saved files of one type's folder.
 */
using UnityEngine;
using System;
using System.IO;
using System.Collections.Generic;

public class BannerManager : Singleton<BannerManager> {
	/// <summary>
	/// Banner types of StartDownloadBannerEx: each is the BANNER_TYPE of its banners.
	/// </summary>
	public enum BannerTypeEx
	{
		/// <summary>
		/// Holds 1, the same number as BANNER_TYPE.ARTIFACT_GACHA_M, so its int value selects the
		/// same master-data record when used as bannerType.
		/// </summary>
		ArtifactGachaListItem = BANNER_TYPE.ARTIFACT_GACHA_M,
	}


//------------------------------------------------
// ENUM
//------------------------------------------------
	#region ENUM
	public enum BANNER_TYPE
	{
		/// <summary>
		/// Type 0 is the only type that uses the record's ManageId and the shared Images/Banners/
		/// folder; every other type gets a t&lt;type&gt;/ subfolder and needs a per-type ID.
		/// </summary>
		GENERAL					= 0,	// 汎用
		ARTIFACT_GACHA_M		= 1,	// 砲引きアーティファクト
	}
	
	public enum GENERAL_BANNER_MNG_ID
	{
		/// <summary>
		/// Cast to int and passed to MasterDataAssets.GetBannerDataByGeneralMngId by
		/// StartDownloadBannerGeneral.
		/// </summary>
		CLOUD_BACKUP_DETAIL		= 1,	// クラウドバックアップ画面
	}
	#endregion // ENUM
	
//------------------------------------------------
// static CONSTANTS
//------------------------------------------------
	#region static CONSTANTS
	private const string			BANNER_SAVE_ID_HEAD			= "bnrmng";
	private const string			BANNER_SAVE_PATH			= "Images/Banners/";
	/// <summary>
	/// DeleteBannerFilesEx matches this same prefix with its literal "bnr*" filter; changing one
	/// without the other stops deletion from finding saved files.
	/// </summary>
	private const string			BANNER_SAVE_FILE_HEAD		= "bnr";
	#endregion // static CONSTANTS
	
//------------------------------------------------
// static private
//------------------------------------------------
	#region static private
	private static string			m_bannerDomain;
	#endregion // static private
	
//------------------------------------------------
// MonoBehaviour
//------------------------------------------------	
	#region MonoBehaviour 
	void Awake()
	{
		// A second BannerManager component destroys itself here and leaves the existing Instance
		// in place; the surviving one is kept across scene loads.
		if (this != Instance)
		{
			Debug.LogError("BannerManager Awake DoubleInstance");
	    	Destroy(this);
			return;
		}
		
		DontDestroyOnLoad(gameObject);
	}
	#endregion // MonoBehaviour
	
//------------------------------------------------
// public functions
//------------------------------------------------
	#region public functions
	/// <summary>
	///  BannerManager初期化
	/// </summary>
	/// <param name="bannerDomain"> バナードメイン </param>
	public void Init(string bannerDomain)
	{
		Debug.Log("<color=orange>bannerDomain="+bannerDomain+"</color>");
		// Static, so the value is shared by every instance and kept until the next Init; a null
		// domain concatenates as empty, which leaves URLs that start with the record's download
		// path.
		m_bannerDomain = bannerDomain;
	}
	
	/// <summary>
	///  バナー画像ダウンロード開始(汎用バナー)
	/// </summary>
	/// <param name="bannerMngId">バナー管理ID</param>
	/// <param name="successCallback">ダウンロード成功時のコールバック</param>
	/// <returns>
	/// 保存したバナーのPath(AssetManager.SavePath以下)
	/// 例：Images/Banners/bnr500000001
	/// </returns>
	public string StartDownloadBannerGeneral(GENERAL_BANNER_MNG_ID bannerMngId, Action<string> successCallback = null)
	{
		int manageId = (int)bannerMngId;
		BannerTable.BannerData bnData = MasterDataAssets.GetBannerDataByGeneralMngId(manageId);
		// Missing master data, like an empty URL below, returns an empty string and starts no
		// download, so callers should treat empty as failure.
		if (bnData == null)
			return string.Empty;
		
		//バナーのFullUrl取得
		string fullUrl = GetBannerFullUrl(bnData);
		if (string.IsNullOrEmpty(fullUrl))
			return string.Empty;
		
		//バナー保存情報取得
		string bannerImagePath	= GetBannerSavePath(bnData);
		// The path and ID need no empty checks here: with mngIdByType left at -1, a non-GENERAL
		// record has already failed in GetBannerFullUrl, and a GENERAL record always yields both.
		// Example: ManageId 310 gives Images/Banners/bnr310 and bnrmng310.
		string saveId			= GetBannerSaveId(bnData);
		
		//バナー画像のダウンロード開始
		if (successCallback != null)
		{
			// The wrapper captures bannerImagePath, so the caller's callback receives the save
			// path once the download succeeds.
			Action onSuccess = () =>
			{
				successCallback(bannerImagePath);
			};
			DownloadManager.Instance.StartDownloadRawImage(bannerImagePath, fullUrl, saveId, onSuccess);
		}
		else
		{
		 	DownloadManager.Instance.StartDownloadRawImage(bannerImagePath, fullUrl, saveId);
		}
		
		// Returned as soon as the download is requested, before the file is known to exist.
		return bannerImagePath;
	}
	
	/// <summary>
	///  バナー画像ダウンロード開始(タイプ付きバナー)
	/// </summary>
	/// <param name="bannerType">バナータイプ</param>
	/// <param name="bannerMngIdByType">バナー管理ID(タイプ内)</param>
	/// <param name="successCallback">ダウンロード成功時のコールバック</param>
	/// <returns>
	///  保存したバナーのPath(AssetManager.SavePath以下)
	///  例：Images/Banners/bnr500000001
	/// </returns>
	public string StartDownloadBannerEx(int bannerType, int bannerMngIdByType, int extVer = -1, Action<string> successCallback = null)
	{
		//バナーデータ取得
		BannerTable.BannerData bnData = MasterDataAssets.GetBannerDataByType(bannerType);
		// The record is chosen by type alone; bannerMngIdByType only varies the URL, path and ID.
		// If bannerType is GENERAL (0), the per-type ID is ignored and the record's ManageId is
		// used.
		if (bnData == null)
			return string.Empty;
		
		//バナーのFullUrl取得
		string fullUrl = GetBannerFullUrl(bnData, bannerMngIdByType, extVer);
		// Example: type 1, bannerMngIdByType 200000009 and extVer 3 give the domain plus DlPath
		// formatted with 200000009 plus "?ver=3", the path Images/Banners/t1/bnr200000009 and the
		// save ID bnrmngt1_200000009. A negative bannerMngIdByType makes each helper log and
		// return empty.
		if (string.IsNullOrEmpty(fullUrl))
			return string.Empty;
		
		//バナー保存情報取得
		string bannerImagePath	= GetBannerSavePath(bnData, bannerMngIdByType);
		if (string.IsNullOrEmpty(bannerImagePath))
			return string.Empty;
		string saveId			= GetBannerSaveId(bnData, bannerMngIdByType);
		if (string.IsNullOrEmpty(saveId))
			return string.Empty;
		
		
		//バナー画像のダウンロード開始
		if (successCallback != null)
		{
			Action onSuccess = () =>
			{
				successCallback(bannerImagePath);
			};
			DownloadManager.Instance.StartDownloadRawImage(bannerImagePath, fullUrl, saveId, onSuccess);
		}
		else
		{
		 	DownloadManager.Instance.StartDownloadRawImage(bannerImagePath, fullUrl, saveId);
		}
		
		return bannerImagePath;
	}
	
	/// <summary>
	///  バナー画像を削除
	/// </summary>
	/// <param name="bannerType">バナータイプ</param>
	/// <param name="excludeBannerMngIdsByType">削除対象外のバナー管理ID(タイプ内)一覧</param>
	public void DeleteBannerFilesEx(int bannerType, List<int> excludeBannerMngIdsByType)
	{
		//バナーデータ取得
		BannerTable.BannerData bnData = MasterDataAssets.GetBannerDataByType(bannerType);
		if (bnData == null)
			return;
		
		// GENERAL banners share the root folder and have no type subfolder, so they are never
		// pruned here.
		if (bannerType == (int)BANNER_TYPE.GENERAL)
			return;
		
		//バナー削除フォルダ情報取得
		string deletePath	= AssetManager.SavPath() + "/" + GetBannerSaveFolderName(bnData);
		// Only top-level files whose names start with bnr are candidates; other files in the type
		// folder are left alone.
		string filter		= "bnr*";
		
		//バナー削除
		try
		{
			string[] deleteFiles = System.IO.Directory.GetFiles(deletePath, filter, SearchOption.TopDirectoryOnly);
			
			foreach(string deleteFile in deleteFiles)
			{
				bool isDelete = true;
				// A file is kept when its full path contains bnr followed by any excluded ID; an
				// empty exclusion list deletes every candidate.
				foreach (int excludeBannerMngId in excludeBannerMngIdsByType)
				{
					if (deleteFile.IndexOf(GetBannerSaveFileName(excludeBannerMngId)) >= 0)
					{
						isDelete = false;
						break;
					}
				}
				
				if (isDelete) 
				{
					// Resetting the attributes first clears a read-only flag that would otherwise
					// make File.Delete fail.
					File.SetAttributes(deleteFile, FileAttributes.Normal);
					File.Delete(deleteFile);
				}
			}
		}
		catch(Exception e)
		{
			// A missing folder or a failed delete lands here, and files after the failing one are
			// not attempted.
			UnityEngine.Debug.LogWarning("Exception in Delete Folder -> " + e.Message );
		}
	}
	#endregion // public functions
	
//------------------------------------------------
// private functions
//------------------------------------------------
	#region private functions
	/// <summary>
	///  バナーデータからバナーのFullURLを取得
	/// </summary>
	/// <param name="bnData"> バナーデータ </param>
	/// <param name="mngIdByType"> バナー管理ID(タイプ内) </param>
	/// <returns>
	/// バナーのFullURL
	/// </returns>
	private string GetBannerFullUrl(BannerTable.BannerData bnData, int mngIdByType = -1, int extVer = -1)
	{
		int manageId = bnData.ManageId;
		
		//ダウンロードパスが無い
		if (string.IsNullOrEmpty(bnData.DlPath))
		{
			UnityEngine.Debug.LogError("Banner URL empty manageId=" + manageId);
			return string.Empty;
		}
		
		string downloadPath = "";
		// The version defaults to 1. Only non-GENERAL banners with an extVer of 0 or more override
		// it, and GENERAL banners ignore extVer.
		int version = 1;
		
		if (bnData.Type == (int)BANNER_TYPE.GENERAL)
		{
			// 汎用バナーのダウンロードパス.
			downloadPath = bnData.DlPath;
		}
		else
		{
			// 汎用以外のダウンロードパス
			if (mngIdByType < 0)
			{
				UnityEngine.Debug.LogError("GetBannerFullUrl No mngIdByType Type=" + bnData.Type);
				return string.Empty;
			}
			
			// For typed banners DlPath is used as a format string, with the per-type ID as
			// argument {0}.
			downloadPath = string.Format(bnData.DlPath, mngIdByType);
			if (extVer >= 0)
			{
				// 引き数に拡張バージョンが指定されていたらそれで上書き.
		 		version = extVer;
			}
		}

		return m_bannerDomain + downloadPath + "?ver=" + version;
	}
	
	/// <summary>
	/// バナー画像保存IDを作成
	/// </summary>
	/// <param name="bnData"> バナーデータ </param>
	/// <param name="mngIdByType"> バナー管理ID(タイプ内) </param>
	/// <returns>
	/// バナー画像保存ID
	/// 例：bnrmng310
	///     bnrmngt1_200000009
	/// </returns>
	private string GetBannerSaveId(BannerTable.BannerData bnData, int mngIdByType = -1)
	{
		int targetId;
		
		int type = bnData.Type;
		if (type == (int)BANNER_TYPE.GENERAL)
		{
			targetId = bnData.ManageId;
			
			return BANNER_SAVE_ID_HEAD + targetId.ToString();
		}
		else
		{
			//汎用以外
			if (mngIdByType < 0)
			{
				UnityEngine.Debug.LogError("GetBannerSaveId No mngIdByType Type=" + bnData.Type);
				return string.Empty;
			}
			
			// The t prefix and the underscore keep type and ID apart: type 1 with ID 23 gives
			// bnrmngt1_23, while type 12 with ID 3 gives bnrmngt12_3.
			targetId = mngIdByType;
			
			//typeを挟み込むことにより、管理IDと連結された時に数値膨張しないようにしている
			return BANNER_SAVE_ID_HEAD + "t" + type + "_" + targetId.ToString();
		}
	}
	
	/// <summary>
	/// バナー画像保存パスを作成
	/// </summary>
	/// <param name="bnData"> バナーデータ </param>
	/// <param name="mngIdByType"> バナー管理ID(タイプ内) </param>
	/// <returns>
	/// AssetManager.SavePath以下の、バナー画像保存パス
	/// 例：Images/Banners/bnr310
	///     Images/Banners/t1/bnr200000009
	/// </returns>
	private string GetBannerSavePath(BannerTable.BannerData bnData, int mngIdByType = -1)
	{
		int targetId;
		
		int type = bnData.Type;
		if (type == (int)BANNER_TYPE.GENERAL)
		{
			targetId = bnData.ManageId;
			
			return GetBannerSaveFolderName(bnData) + GetBannerSaveFileName(targetId);
		}
		else
		{
			//汎用以外
			if (mngIdByType < 0)
			{
				UnityEngine.Debug.LogError("GetBannerSavePath No mngIdByType Type=" + bnData.Type);
				return string.Empty;
			}
			
			targetId = mngIdByType;
			
			// The two branches differ only in the ID; the type folder keeps files of different
			// types that share a number apart.
			return GetBannerSaveFolderName(bnData) + GetBannerSaveFileName(targetId);
		}
	}
	
	/// <summary>
	/// バナーファイル名を作成
	/// </summary>
	/// <param name="manageId"> バナー管理ID </param>
	/// <returns>
	///  例：bnr310
	/// </returns>
	private string GetBannerSaveFileName(int manageId)
	{
		// There is no separator between prefix and ID, so files are kept unique across types by
		// their folder, not by the file name.
		return BANNER_SAVE_FILE_HEAD + manageId;
	}
	
	/// <summary>
	/// バナーデータからバナー保存先フォルダ名を作成
	/// </summary>
	/// <param name="bnData"> バナーデータ </param>
	/// <returns>
	///  例：Images/Banners/
	///      Images/Banners/t2/
	/// </returns>
	private string GetBannerSaveFolderName(BannerTable.BannerData bnData)
	{
		int type = bnData.Type;
		if (type == (int)BANNER_TYPE.GENERAL)
		{
			return BANNER_SAVE_PATH;
		}
		else
		{
			//汎用以外は、タイプ別の専用フォルダを切る
			return BANNER_SAVE_PATH + "t" + type + "/";
		}
	}
	#endregion // private functions
	
//------------------------------------------------
// デバッグログ
//------------------------------------------------	
	#region デバッグログ
	[System.Diagnostics.Conditional ("DEBUG_BANNER_MANAGER")]
	void _DebugLogBanner(object message)
	{
		// Calls to this method, including the evaluation of their arguments, are removed at
		// compile time unless DEBUG_BANNER_MANAGER is defined.
		UnityEngine.Debug.Log("<color=orange>"+ message + "</color>");
	}
	#endregion // デバッグログ
}
