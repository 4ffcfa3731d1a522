/*
 * Persists and restores an in-progress quest on the device so the app can resume it after a
 * restart. Each save path turns a dictionary or JSON response into a JSON string, encrypts it
 * through one shared cipher object in _Save, and writes it to a folder under
 * AssetManager.SavPath(). _Load reverses this, and jsonToDict rebuilds the values, recreating
 * structs from a stored "object_type" entry. ResumeAction ties it together: it checks that the
 * world and other files both exist, calls Load_WORLD_START_DUNGEON to push the saved state into
 * the game managers, and then asks the player whether to continue. The static SavePath field is
 * overwritten by every existence check, save and load, so the delete helpers rely on running their
 * own check right before they delete.
 */
using MiniJSON;
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using UnityEngine;

// ローカルクエストの開始処理とゲーム中データの復元を行うクラス
public static class LocalQuestMgr
{
	//========================================================================================
	// 外部行き来用兼端末内保存ファイル
	#region SnsSchemeData
	private const string SnsSchemeDataDirName = "elesns";
	private const string SnsSchemeFileVer = "001";
	private const string SnsSchemeFileName = "mjesfi";
	/// <summary>
	/// Public so callers can store and read the stage id entry with Add_SnsSchemeSaveData and
	/// Read_SnsSchemeSaveData under the same key.
	/// </summary>
	public const string SnsSchemeDataKey_STAGEID = "lastHostStageId";
	#endregion SnsSchemeData

	/// <summary>
	/// Builds the path from the same base as the other checks but leaves SavePath alone, so calling
	/// it does not change where a later delete points.
	/// </summary>
	public static bool isExistFile(string dirName ,string fileName)
	{
		return Directory.Exists( AssetManager.SavPath() + "/" + dirName ) &&  File.Exists( AssetManager.SavPath() + "/" + dirName + "/" + fileName );
	}

	//========================================================================================
	#region QuestSaveData
	private static System.Action bgc;

	private static System.Action<Dictionary<string,object>> bgd;

	//暗号をかけるオブジェクト(セーブ、ロード用)
	private static CpAesCrypto AesCryptoObj = null;

	private static string SaveDirName = "battleData";
	private static string SaveWorldFileName = "world";
	private static string SaveGameFileName = "games";
	private static string SaveOtherFileName = "other";
	/// <summary>
	/// Scratch path shared by the whole class: every isExist* check, _Save and _Load overwrite it
	/// with the folder they looked at, and DeleteSaveFile and DeleteOtherDataFile read it right
	/// after their own check.
	/// </summary>
	private static string SavePath = string.Empty;

	//データ保存用オブジェクト
	private static Dictionary<string,object> SaveOtherData = null;
	/// <summary>
	/// Read cache for the "other" file, filled by the first Load_OtherData call and kept after
	/// that; values added through Add_SaveData go to SaveOtherData and never update this cache.
	/// </summary>
	private static Dictionary<string,object> LoadOtherData = null;

	private static string SaveOtherDataDirName = "otherData";
	private static string SaveOtherDataFileName = "data";

	//データ保存用オブジェクト
	private static Dictionary<string,object> OtherSaveData = null;
	/// <summary>
	/// Read cache for the otherData JSON file, filled by the first Load_OtherFileData call and kept
	/// after that.
	/// </summary>
	private static Dictionary<string,object> OtherLoadData = null;
	/// <summary>
	/// Holds values added with _asString set; each entry is written as its own encrypted file,
	/// named after its key, in the otherData folder instead of inside the JSON file.
	/// </summary>
	private static Dictionary<string,string> SaveAsString = null;

	//SNS行き来用データ保存オブジェクト
	private static Dictionary<string,object> SnsSchemeSaveData = null;

	/// <summary>
	/// 保存データファイル存在チェック(WORLD_START_DUNGEON)
	/// </summary>
	/// <returns><c>true</c>, if exist world file was ised, <c>false</c> otherwise.</returns>
	public static bool isExistWorldFile()
	{
		SavePath = AssetManager.SavPath() + "/" + SaveDirName;

		return Directory.Exists( SavePath ) &&  File.Exists( SavePath + "/" + SaveWorldFileName );
	}
	
	/// <summary>
	/// 保存データファイル存在チェック(ゲーム中のデータ)
	/// </summary>
	/// <returns><c>true</c>, if exist game file was ised, <c>false</c> otherwise.</returns>
	public static bool isExistGameFile()
	{
		SavePath = AssetManager.SavPath() + "/" + SaveDirName;
		
		return Directory.Exists( SavePath ) &&  File.Exists( SavePath + "/" + SaveGameFileName );
	}

	/// <summary>
	/// 保存データファイル存在チェック(ゲーム中のその他のデータ)
	/// </summary>
	/// <returns><c>true</c>, if exist other file was ised, <c>false</c> otherwise.</returns>
	public static bool isExiteOtherFile()
	{
		SavePath = AssetManager.SavPath() + "/" + SaveDirName;
		
		return Directory.Exists( SavePath ) &&  File.Exists( SavePath + "/" + SaveOtherFileName );
	}
	
	/// <summary>
	/// 保存データファイル存在チェック(全部)
	/// </summary>
	/// <returns><c>true</c>, if exist save file was ised, <c>false</c> otherwise.</returns>
	public static bool isExistSaveFile()
	{		
		// Only the world and other files are required, and the game file written by Save_GAME_DATA
		// is optional; a failed check still removes all three.
		bool result = isExistWorldFile() && isExiteOtherFile();

		//保存データファイルが1つでも揃っていなかったら削除する
		if( result == false )
		{
			DeleteSaveFile();
		}

		return result;
	}
	
	/// <summary>
	/// 保存データファイル削除(WORLD_START_DUNGEON, ゲーム中)
	/// </summary>
	public static void DeleteSaveFile()
	{	
		Debug.Log( "<color=yellow>delete quest save file called !</color>" );
		
		// Because the multiplayer resume flag is cleared here, every delete path also cancels a
		// pending resume, including the one at the end of ResumeAction.
		MultiplayerSystem.Instance.isResume = false;

		// Each check resets SavePath to the battleData folder, and the File.Delete that follows
		// depends on that path.
		if( isExistWorldFile() )
		{
			File.Delete( SavePath + "/" + SaveWorldFileName );
		}
		
		if( isExistGameFile() )
		{
			File.Delete( SavePath + "/" + SaveGameFileName );
		}

		if( isExiteOtherFile() )
		{
			File.Delete( SavePath + "/" + SaveOtherFileName );
		}
	}

	/// <summary>
	/// ゲーム中データ追記(ゲーム中のその他のデータ)
	/// </summary>
	/// <returns><c>true</c>, if save data was added, <c>false</c> otherwise.</returns>
	/// <param name="dirKeyName">Dir key name.</param>
	/// <param name="data">Data.</param>
	public static bool Add_SaveData( string dirKeyName, object data )
	{
		// The map is created on the first add, and a later add with the same key overwrites the
		// earlier value; the method always returns true.
		if( SaveOtherData == null )
		{
			SaveOtherData = new Dictionary<string, object>();
		}

		if( SaveOtherData.ContainsKey( dirKeyName ) == false )
		{
			SaveOtherData.Add( dirKeyName, data );
		}
		else
		{
			SaveOtherData[ dirKeyName ] = data;
		}

		return true;
	}
	
	/// <summary>
	/// ゲーム中のデータをファイルに保存(ゲーム中のその他のデータ)
	/// </summary>
	public static void Save_OtherData()
	{
		// When nothing was added, nothing is written and any existing file stays as it was.
		if( SaveOtherData == null )
		{
			return;
		}

		//バージョン情報
		if( SaveOtherData.ContainsKey( "app_version" ) == false )
		{
			// The version is added only when it is missing, so the first version recorded in this
			// session is the one saved; Load_WORLD_START_DUNGEON rejects the save when it differs
			// from the running app's version.
			SaveOtherData.Add( "app_version", NpDeviceInfoController.GetAppVersion() );
		}

		// bePrimitive turns structs, enums and arrays into dictionaries, ints and lists before
		// MiniJSON serializes the map.
		string saveString = Json.Serialize( bePrimitive( SaveOtherData ) );

		_Save( SaveDirName, saveString, SaveOtherFileName );
	}

	/// <summary>
	/// ゲーム中のデータから参照したいデータを取得するメソッド(ゲーム中のその他のデータ)
	/// </summary>
	/// <returns>The other data.</returns>
	/// <param name="loadKeyName">Load key name.</param>
	public static object Load_OtherData(string loadKeyName)
	{
		// The file is read only on the first call. If it is missing or empty, the cache stays an
		// empty dictionary, so later calls return null without reading the file again.
		if( LoadOtherData == null )
		{
			LoadOtherData = new Dictionary<string, object>();

			string loadedString = _Load( SaveDirName, SaveOtherFileName );

			// _Load reports a missing, unreadable or empty file as string.Empty.
			if( loadedString == string.Empty || loadedString == null )
			{
				return null;
			}

			JSONObject json = new JSONObject( loadedString );

			if( json != null )
			{
				LoadOtherData = jsonToDict( json );
			}
		}

		// Values come back in the shapes jsonToDict produces: for example, a saved enum returns as
		// an int and a saved struct as a new instance of its stored type.
		if( LoadOtherData.ContainsKey( loadKeyName ) )
		{
			return LoadOtherData[ loadKeyName ];
		}

		return null;
	}

	/// <summary>
	/// データ保存用ファイルが、存在するかどうか
	/// </summary>
	/// <returns><c>true</c>, if other data file was ised, <c>false</c> otherwise.</returns>
	public static bool isExistOtherDataFile()
	{
		// Points SavePath at the otherData folder, and DeleteOtherDataFile then deletes through
		// that path.
		SavePath = AssetManager.SavPath() + "/" + SaveOtherDataDirName;
		
		return Directory.Exists( SavePath ) &&  File.Exists( SavePath + "/" + SaveOtherDataFileName );
	}

	/// <summary>
	/// 保存データファイルを削除
	/// </summary>
	public static void DeleteFileByName( string _fileName )
	{
		// Removes one per-key file, such as one written by Save_OhterFileData for a value added
		// with _asString.
		if( isExistFile(SaveOtherDataDirName, _fileName) )
		{
			File.Delete( AssetManager.SavPath() + "/" + SaveOtherDataDirName + "/" + _fileName );
		}
	}

	public static void DeleteOtherDataFile()
	{
		if( isExistOtherDataFile() )
		{
			File.Delete( SavePath + "/" + SaveOtherDataFileName );
		}
	}

	/// <summary>
	/// データを追記する
	/// 文字にしかしないわけではないが、必要であらば文字にして追加する
	/// </summary>
	/// <param name="_asString">If set to <c>true</c> as string.</param>
	public static void Add_OtherSaveData(string dictKeyName, object data, bool _asString = false)
	{
		if( OtherSaveData == null )
		{
			OtherSaveData = new Dictionary<string, object>();
		}

		if( SaveAsString == null )
		{
			SaveAsString = new Dictionary<string, string>();
		}

		// With _asString set, the value is kept as its ToString() text in SaveAsString instead of
		// in OtherSaveData, so the same key can sit in both maps and be written to both places.
		if( _asString )
		{
			if( SaveAsString.ContainsKey( dictKeyName ) == false )
			{
				SaveAsString.Add( dictKeyName, data.ToString() );
			}
			else
			{
				SaveAsString[ dictKeyName ] = data.ToString();
			}
		}
		else if( OtherSaveData.ContainsKey( dictKeyName ) == false )
		{
			OtherSaveData.Add( dictKeyName, data );
		}
		else
		{
			OtherSaveData[ dictKeyName ] = data;
		}
	}

	/// <summary>
	/// データの保存
	/// </summary>
	public static void Save_OhterFileData()
	{
		// The JSON map goes to the data file first, and then each string value gets its own
		// encrypted file whose name is its key.
		if( OtherSaveData != null )
		{
			//バージョン情報
			if( OtherSaveData.ContainsKey( "app_version" ) == false )
			{
				OtherSaveData.Add( "app_version", NpDeviceInfoController.GetAppVersion() );
			}
			
			string saveString = Json.Serialize( bePrimitive( OtherSaveData ) );
			
			_Save( SaveOtherDataDirName, saveString, SaveOtherDataFileName );
		}

		if( SaveAsString != null )
		{
			foreach( string keyName in SaveAsString.Keys )
			{
				_Save( SaveOtherDataDirName, SaveAsString[ keyName ], keyName );
			}
		}
	}

	/// <summary>
	/// ファイルからデータの呼び出し
	/// </summary>
	/// <returns>The other file data.</returns>
	/// <param name="loadKeyName">Load key name.</param>
	public static object Load_OtherFileData(string loadKeyName)
	{
		// Uses the same one-time cache as Load_OtherData, so the JSON file is read only on the
		// first call.
		if( OtherLoadData == null )
		{
			OtherLoadData = new Dictionary<string, object>();
			
			string loadedString = _Load( SaveOtherDataDirName, SaveOtherDataFileName );
			
			if( string.IsNullOrEmpty( loadedString ) == true )
			{
				return null;
			}
			
			JSONObject json = new JSONObject( loadedString );
			
			if( json != null )
			{
				OtherLoadData = jsonToDict( json );
			}
		}
		
		if( OtherLoadData.ContainsKey( loadKeyName ) )
		{
			return OtherLoadData[ loadKeyName ];
		}
		else
		{
			// A key that is not in the JSON map falls back to a per-key file from the _asString
			// path. That file is read and decrypted on every call, and its text is returned as a
			// string.
			if( isExistFile( SaveOtherDataDirName, loadKeyName ) )
			{
				return _Load( SaveOtherDataDirName, loadKeyName );
			}
		}
		
		return null;
	}
	#endregion QuestSaveData
	//========================================================================================
	#region SnsSchemeData
	/// <summary> SNS行き来データ保存 </summary>
	public static void Add_SnsSchemeSaveData( string dictKeyName, object data )
	{
		// The field is passed by ref so that _addSaveData can replace a null field with the
		// dictionary it creates.
		_addSaveData( ref SnsSchemeSaveData, dictKeyName, data );
	}

	/// <summary> SNS行き来データファイル書き出し </summary>
	public static void Write_SnsSchemeSaveData()
	{
		// Nothing is written if no entry was added since startup.
		_writeSaveData( ref SnsSchemeSaveData, SnsSchemeFileVer, SnsSchemeFileName, SnsSchemeDataDirName );
	}

	/// <summary> SNS行き来データファイル読み込み </summary>
	public static object Read_SnsSchemeSaveData(string loadKeyName)
	{
		// Unlike the other loaders, this one keeps no cache: each call reads, decrypts and parses
		// the whole file again.
		return _readSaveData( loadKeyName, SnsSchemeFileVer, SnsSchemeFileName, SnsSchemeDataDirName );
	}

	/// <summary> SNS行き来データファイルの存在確認 </summary>
	public static bool isExistSnsSchemeSaveData()
	{
		// Uses a local path, so SavePath is left untouched.
		string path = AssetManager.SavPath() + "/" + SnsSchemeDataDirName;
		if( Directory.Exists(path) && File.Exists(path + "/" + SnsSchemeFileName) )
		{ return true; }
		return false;
	}

	/// <summary> SNS行き来データファイル削除 </summary>
	public static void DeleteSnsSchemeSaveData()
	{
		string path = AssetManager.SavPath() + "/" + SnsSchemeDataDirName;
		if( isExistSnsSchemeSaveData() )
		{
			File.Delete(path + "/" + SnsSchemeFileName);
		}
	}
	#endregion
	//========================================================================================
	#region Function
	// setting data information into dictionary(for json serialize)
	private static void _addSaveData(ref Dictionary<string,object> targetDic, string dictKeyName, object data)
	{
		if( targetDic == null )
		{
			// Without ref, this new dictionary would be assigned only to the parameter, and the
			// caller's static field would stay null.
			targetDic = new Dictionary<string, object>();
		}

		if( targetDic.ContainsKey( dictKeyName ) == false )
		{
			targetDic.Add( dictKeyName, data );
		}
		else
		{
			targetDic[ dictKeyName ] = data;
		}
	}

	// write out saving datafile
	private static void _writeSaveData(ref Dictionary<string,object> targetDic, string fileVer, string fileName, string dirName)
	{
		if( targetDic == null ) return;

		//バージョン情報
		if( targetDic.ContainsKey( "file_ver" ) == false )
		{
			// Tags the file with the given format version; the tag is added once and then kept on
			// later writes.
			targetDic.Add( "file_ver", fileVer );
		}

		string saveString = Json.Serialize( bePrimitive( targetDic ) );

		_Save( dirName, saveString, fileName );
	}

	// reading file and if data exist, return
	public static object _readSaveData(string loadKeyName, string fileVer, string fileName, string dirName)
	{
		Dictionary<string,object> loadData;

		//[!] json file reading
		string loadedString = _Load( dirName, fileName );
		
		// A missing file, empty text and a missing key all return null, so callers cannot tell
		// which one happened.
		if( string.IsNullOrEmpty( loadedString ) == true )
		{
			return null;
		}
		
		JSONObject json = new JSONObject( loadedString );
		
		if( json != null )
		{
			loadData = jsonToDict( json );
		}
		else {
			return null;
		}
		
		// if key exist, return
		if( loadData.ContainsKey( loadKeyName ) )
		{
			return loadData[ loadKeyName ];
		}
		
		return null;
	}

	//セーブ可能に値を変更(structはディクショナリ、enumは数値に変換)
	private static Dictionary<string, object> bePrimitive( Dictionary<string, object> data  )
	{
		// Converts only the top level: each value becomes a struct dictionary, an enum int, a list
		// for arrays, or is passed through unchanged. For example, an enum member whose value is 2
		// is stored as 2 and comes back from jsonToDict as int 2.
		if( data == null ) return null;
		
		Dictionary<string, object> ret = new Dictionary<string, object>();
		
		foreach( string key in data.Keys )
		{
			//一番上の階層はデータのtypeの設定はしない
			//元のデータがstructだった場合(元データはシリアライズ可能な物を入れてください)
			if( IsStruct( data[ key ].GetType() ) )
			{
				// structToDictionary adds an "object_type" entry for the type, and jsonToDict
				// needs that entry to rebuild the struct.
				ret.Add( key, structToDictionary( data[ key ], data[ key ].GetType() ) );
			}
			else if( data[ key ] is Enum )
			{		
				ret.Add( key, (int)data[ key ] );
			}
			//ネストしているのでやむをえずここにも書く|(TT)|
			else if( data[ key ].GetType().IsArray )
			{
				// Arrays go through structArrayToDictObj, so struct elements and nested arrays are
				// converted as well.
				ret.Add( key, structArrayToDictObj( data[ key ] ) );
			}
			else {
				ret.Add( key, data[ key ] );
			}
		}

		return ret;
	}

	/// <summary>
	/// Returns false only when the file write throws; an exception from encryption or from creating
	/// the folder reaches the caller.
	/// </summary>
	private static bool _Save(string saveDirName, string saveString, string saveFileName)
	{
		if( AesCryptoObj == null )
		{
			// The cipher object is built on first use by either _Save or _Load and then shared, so
			// both directions use the same settings.
			AesCryptoObj = new CpAesCrypto( NpLocalDbController.createKey(), NpAddrController.AES_IV, 1000, 128 );
		}

		byte[] encryptString = AesCryptoObj.EncryptText( saveString );
		
		SavePath = AssetManager.SavPath() + "/" + saveDirName;

		if( Directory.Exists(SavePath ) == false )
		{
			// Creates the folder on the first save so that WriteAllBytes has a target.
			Directory.CreateDirectory( SavePath );
		}

		bool result = false;

		try
		{
			File.WriteAllBytes( SavePath + "/" + saveFileName, encryptString );
			
			result = true;
		}
		catch
		{
			result = false;
		}
		
		return result;
	}
	
	/// <summary>
	/// Returns string.Empty when the folder or file is missing, when the read throws, or when the
	/// file has no bytes; otherwise it returns the decrypted text. Decryption errors are not caught
	/// here.
	/// </summary>
	private static string _Load(string loadDirName, string loadFileName)
	{
		if( AesCryptoObj == null )
		{
			AesCryptoObj = new CpAesCrypto( NpLocalDbController.createKey(), NpAddrController.AES_IV, 1000, 128 );
		}

		byte[] getFileData = new byte[0];
		
		SavePath = AssetManager.SavPath() + "/" + loadDirName;
		
		if( Directory.Exists( SavePath ) &&  File.Exists( SavePath + "/" + loadFileName ) )
		{
			try
			{
				getFileData = File.ReadAllBytes( SavePath + "/" + loadFileName );
			}
			catch
			{
				return string.Empty;
			}
			
			if( getFileData != null && getFileData.Length > 0 )
			{
				return AesCryptoObj.DecryptText( getFileData  );
			}
		}
		
		return string.Empty;
	}
	#endregion Function
	//========================================================================================

	#region SaveLoadMethodList_WORLD_START_DUNGEON
	//[!]WORLD_START_DUNGEON のレスポンス部分を保存する(暗号化付き)
	/// <summary>
	/// ゲーム中のデータを保存(WORLD_START_DUNGEON)
	/// </summary>
	/// <returns><c>true</c>, if  world start dungeon was saved, <c>false</c> otherwise.</returns>
	/// <param name="json">Json.</param>
	public static bool Save_WORLD_START_DUNGEON( JSONObject json )
	{
		// The server response is stored as raw JSON text without going through bePrimitive;
		// Load_WORLD_START_DUNGEON parses it back into a response object.
		string saveString = json.ToString();
		
		return _Save( SaveDirName, saveString, SaveWorldFileName );
	}

	/// <summary>
	/// 必要であれば呼び出す。Load_WORLD_START_DUNGEONでキャッシュを使用後、スリープした際にクリアをかけるのでその際に
	/// </summary>
	public static void Clear_WORLD_START_DUNGEON()
	{
		// Resets both dungeon ids; SelectDungeonId is the one Load_WORLD_START_DUNGEON sets from
		// the saved BasicData.
		GameManager.instance.PrevDungeonId = 0;
		GameManager.instance.SelectDungeonId = 0;
	}
	
	/// <summary>
	/// [!]保存データをロードして、必要なデータをCacheしたりセットする。 (暗号化付き)
	/// 必ず、戻り値のtrue/falseで判定して先の処理に進むようにお願いします！
	/// </summary>
	/// <returns><c>true</c>, if dungeon start data was loaded, <c>false</c> otherwise.</returns>
	public static bool Load_WORLD_START_DUNGEON()
	{
		// Order matters here. The world file must load, BasicData and app_version must be in the
		// other file, and the saved version must equal the running app's version, all before any
		// game state is touched.
		string loadString = _Load( SaveDirName, SaveWorldFileName );
		
		if( loadString == string.Empty || loadString == null )
		{
			return false;
		}

		//必ずロードする必要のある「その他データ」を先に読み込む(BasicData)
		object temp = LocalQuestMgr.Load_OtherData("BasicData");
		if( temp == null ) 
		{
			return false;
		}
		object subTemp = LocalQuestMgr.Load_OtherData("app_version");
		if( subTemp == null )
		{
			return false;
		}
		//バージョンが変わっていたら終了
		string version = subTemp.ToString();
		if( version.Equals(NpDeviceInfoController.GetAppVersion()) == false )
		{
			return false;
		}

		// From this point GameManager and TutorialManager are changed, so a false return further
		// down leaves these values set.
		BasicData basicData = (BasicData)temp;
		GameManager.instance.SelectDungeonId = basicData.DungeonID;
		// bePrimitive saved the enums as ints, so they are cast back to their enum types here.
		GameManager.instance.GameMode = (GameManager.GAME_MODE)basicData.GameMode;
		TutorialManager.Instance.Sequence = (TutorialManager._SEQ_TUTORIAL)basicData.tutorialSequence;
		
		DungeonStartData dungeonStartData = null;
		WorldQuestData worldQuestData = null;
		// ソロモード
		if (GameManager.instance.GameMode == GameManager.GAME_MODE.GAME_MODE_NORMAL)
		{
			JSONObject json = new JSONObject(loadString);
			if( json == null || json.IsNull )
			{
				Debug.LogError("Njobj is null " + (json == null));
				return false;
			}
			response_WORLD_START_DUNGEON res = new response_WORLD_START_DUNGEON(json);
			worldQuestData = masterDataManager.Instance.worldQuestData;
			if(res != null)
			{
				dungeonStartData = res.CreateDungeonStartData();

				UserTemporary ut = masterDataManager.Instance.userTemporary;

				// Merges the saved asset bundle versions into the user data. Entries already
				// present keep their value, and only new keys are added: an existing {a} merged
				// with a saved {a, b} gives the existing a plus b. When the user dictionary is
				// null or empty, it is replaced by the saved one.
				Dictionary<string, AssetBundleVersionInfo> getVersionDic = res.CreateAssetBundleVersionInfoDict();

				// クエスト中にダウンロードしたアセットバンドル情報が存在する場合は、重複していないものを登録
				if (ut.m_oDictAssetBundleInfo != null && ut.m_oDictAssetBundleInfo.Count > 0)
				{
					foreach (string rKey in getVersionDic.Keys)
					{
						if (!ut.m_oDictAssetBundleInfo.ContainsKey(rKey))
							ut.m_oDictAssetBundleInfo.Add (rKey, getVersionDic[rKey]);
					}
				}
				// 存在しない場合は、取得したデータをそのまま登録
				else
				{
					ut.m_oDictAssetBundleInfo = getVersionDic;
				}
			}
			else
			{
				return false;
			}
		}
		// マルチモード
		else if (GameManager.instance.GameMode == GameManager.GAME_MODE.GAME_MODE_MULTI)
		{
			JSONObject json = new JSONObject(loadString);
			if( json == null || json.IsNull )
			{
				Debug.LogError("Mjobj is null " + (json == null));
				return false;
			}
			
			response_WORLD_START_MULTI_DUNGEON res = new response_WORLD_START_MULTI_DUNGEON(json);
			// The multi response object reports whether its data loaded completely; if it did not,
			// the resume is refused before any multiplayer state is changed.
			if( res.isFinishLoadData == false ) return false;

			worldQuestData = masterDataManager.Instance.worldQuestData;
			
			// スリープ前のゲストサポート許可状態を流し込み
			MultiplayerSystem.Instance.EnableGuestSingleMode = res.isEnableGuestSingle;
			// スリープ前のゲストサポートオプション状態を流し込み
			MultiplayerSystem.Instance.NeedSomeoneGuestSingle = res.isGuestSingleRequire;

			// merge load data & create player & create myPartyCursor
			if( MultiplayerSystem.Game.LoadMultiData() == false ) return false;

			if(res != null)
			{
				// The start data is created first, and then the socket system is rebuilt from the
				// loaded state.
				dungeonStartData = res.CreateDungeonStartData();
	
				//通信後と同じ事をやっておく
				MultiplayerSystem.Instance.CreateSocketSystemFromLoad();

				//通信後と同じ事をやっておく
				UserTemporary ut = masterDataManager.Instance.userTemporary;

				// Follows the same merge rule as the solo branch.
				Dictionary<string, AssetBundleVersionInfo> getVersionDic = res.CreateAssetBundleVersionInfoDict();

				// クエスト中にダウンロードしたアセットバンドル情報が存在する場合は、重複していないものを登録
				if (ut.m_oDictAssetBundleInfo != null && ut.m_oDictAssetBundleInfo.Count > 0)
				{
					foreach (string rKey in getVersionDic.Keys)
					{
						if (!ut.m_oDictAssetBundleInfo.ContainsKey(rKey))
							ut.m_oDictAssetBundleInfo.Add (rKey, getVersionDic[rKey]);
					}
				}
				// 存在しない場合は、取得したデータをそのまま登録
				else
				{
					ut.m_oDictAssetBundleInfo = getVersionDic;
				}
			}
			else
			{
				return false;
			}
		}
		
		// [!]注意!!: ここ重要!!
		if( dungeonStartData != null )
		{
			// [!]WORLD_START_DUNGEON の情報を保存
			worldQuestData.dungeonStartData = dungeonStartData;
			// This is the only path that returns true. For a GameMode other than normal or multi,
			// dungeonStartData stays null and the method returns false.
			return true;
		}
		//ここに来てはだめ
		else
		{
			return false;
		}

	}

	#region AutoSave
	/// <summary>
	/// Saves a game-state dictionary to the games file after bePrimitive converts its structs,
	/// enums and arrays, and returns whether the write succeeded.
	/// </summary>
	public static bool Save_GAME_DATA( Dictionary<string,object> data )
	{
		Dictionary<string,object> saveData = bePrimitive( data );

		string saveString = Json.Serialize( saveData );

		return _Save( SaveDirName, saveString, SaveGameFileName );
	}
	#endregion AutoSave

	/// <summary>
	/// Walks any IEnumerable recursively: struct elements become dictionaries, array elements
	/// become nested lists, and anything else is kept as is. Input that is not enumerable yields an
	/// empty list. For example, an int[][] holding {1,2} and {3} becomes a list of two lists.
	/// </summary>
	private static List<object> structArrayToDictObj( object data )
	{
		List<object> outList = new List<object>();

		//IEnumerableに無理やり変更しているので、変な物が登録された場合は不具合の原因になるかも
		System.Collections.IEnumerable tempEnumerable = data as System.Collections.IEnumerable;
		if( tempEnumerable != null )
		{
			foreach( object obj in tempEnumerable )
			{
				if( IsStruct( obj.GetType() ) )
				{
					outList.Add( structToDictionary( obj, obj.GetType() ) );
				}
				else if( obj.GetType().IsArray )
				{
					outList.Add( structArrayToDictObj( obj ) );
				}
				else {
					outList.Add( obj );
				}
			}
		}
	
		return outList;
	}
	
	/// <summary>
	/// Builds a map from each member name of enum type t to its value, so members A = 0 and B = 1
	/// give {A:0, B:1}. The foreach casts each value to int, so an int-backed enum is expected.
	/// </summary>
	private static Dictionary<string, object> enumToDict( Type t )
	{
		Dictionary<string, object> dict = new Dictionary<string, object>();

	    foreach (int i in Enum.GetValues(t)) {
			string name = Enum.GetName(t, i);
	        dict.Add(name, i);
	    }

		return dict;
	}

	// serialize structure type
	private static Dictionary<string, object> structToDictionary( object data, Type t )
	{
		Dictionary<string, object> dict = new Dictionary<string, object>();

		// Only public fields are copied, because GetMembers returns public members, and properties
		// are skipped. The Type stored under "object_type" is read back by jsonToDict as a name
		// string for Type.GetType.
		System.Reflection.MemberInfo[] m = t.GetMembers();
		foreach (System.Reflection.MemberInfo info in m)
		{
			if (info.MemberType == System.Reflection.MemberTypes.Field)
			{
				System.Reflection.FieldInfo finfo = t.GetField(info.Name);
				
				object value = finfo.GetValue(data);
				dict.Add(info.Name, value);
			}
		}

		dict.Add( "object_type", t );
		
		return dict;
	}

	/// <summary>
	/// Any exception during loading or parsing is swallowed and reported as null, the same as a
	/// missing file.
	/// </summary>
	public static Dictionary<string, object> Load_GAME_DATA()
	{
		try
		{	
			string getString = _Load( SaveDirName, SaveGameFileName );

			if( getString == string.Empty || getString == null )
			{
				return null;
			}

			JSONObject json = new JSONObject( getString );

			if( json != null )
			{
				return jsonToDict( json );
			}

		}
		catch 
		{
		}

		return null;
	}

	// 読み込む用
	private static Dictionary<string, object> jsonToDict(JSONObject obj)
	{
		// A null object, or one with no key list, yields null rather than an empty dictionary.
		if (obj == null)
		{
			Debug.Log("json object is null!");
			return null;
		}
		List<string> keys = obj.keys;
		
		if (keys == null)
		{
			Debug.Log("json object has no keys!");
			return null;
		}

		Debug.Log(" load suucess");

		// Chooses a conversion for each value type. Numbers go through jsonToArrayObj, which gives
		// an int if the text parses as one and a float otherwise. Strings and booleans are read
		// directly. Objects with an "object_type" become new instances of that type, other objects
		// become string maps, and arrays become object arrays. Keys whose value is JSON null are
		// not added.
		Dictionary<string, object> dict = new Dictionary<string, object>();
		for (int i = 0; i < keys.Count; i++)
		{
				// int float だった場合の処置
				if (obj[keys[i]].type == JSONObject.Type.NUMBER)
				{
					dict.Add(keys[i], jsonToArrayObj(obj[keys[i]]));
				}
				else if (obj[keys[i]].type == JSONObject.Type.STRING)
				{
					dict.Add(keys[i], obj.GetString(keys[i], string.Empty));
				}
				else if (obj[keys[i]].type == JSONObject.Type.BOOL)
				{
					dict.Add(keys[i], bool.Parse(obj.GetString(keys[i], string.Empty)));
				}
				else if (obj[keys[i]].type == JSONObject.Type.OBJECT)
				{
					// [!]structはここにくる

					//structであったら、これがtypeでjsonからクラスに復元する
						JSONObject resultJsonObj = obj.GetJSONObject(keys[i]);
						string objTypeName = resultJsonObj.GetString( "object_type", string.Empty );

						if( string.IsNullOrEmpty( objTypeName ) )
						{
							dict.Add(keys[i], toDict( resultJsonObj ));
						}
						else {
							Type type = System.Type.GetType( objTypeName );
							// For a struct, Activator.CreateInstance returns the value boxed.
							// GetStructObj writes the fields into that same box, and the box is
							// what gets stored in the dictionary.
							object resultObj = Activator.CreateInstance( type );
							
							GetStructObj( ref resultObj, type, resultJsonObj );
							
							dict.Add(keys[i], resultObj);
						}
				}//[!]structはここまで
				else if (obj[keys[i]].type == JSONObject.Type.ARRAY)
				{
					dict.Add(keys[i], jsonToArrayObj(obj[keys[i]]));
				}
		}
		
		return dict;
	}
	
	//structをキーにして入っているキーたちだけ返す
	private static object toDict( JSONObject json )
	{
		// Each value is read with GetString and an empty default, so nothing is rebuilt into a
		// typed value here.
		Dictionary<object, object> dict = new Dictionary<object, object>();
		
		List<string> keys = json.keys;
		
		if (keys == null) return dict;
		
		for (int i = 0; i < keys.Count; i++)
		{
			dict.Add( keys[ i ], json.GetString(keys[i], string.Empty) );
		}
		
		return dict;
	}
	
	// ネストされた配列をオブジェクトにして返す
	private static object jsonToArrayObj( JSONObject json )
	{
		if(json == null) return null;
		
		//１次元の配列
		if( json.type == JSONObject.Type.ARRAY )
		{
			// An empty JSON array returns null, not a zero-length array. Elements are converted
			// recursively, so [[1,2],[3]] becomes an object[] holding object[]{1,2} and
			// object[]{3}.
			if( json.Count <= 0 ) return null;
			
			object[] arrayObj = new object[ json.Count ];
			
			for( int i = 0 ; i < json.Count ; ++i)
			{
				arrayObj[ i ] = jsonToArrayObj( json[i] );
			}
			
			return arrayObj;
		}
		else if ( json.type == JSONObject.Type.OBJECT )	// structにしか来ないはず
		{
			// Objects are rebuilt the same way as in jsonToDict: a stored type name gives a new
			// instance filled by GetStructObj, and otherwise the object becomes a string map.
			string typeName = json.GetString( "object_type", string.Empty );
			
			object resultObj = null;

			if( string.IsNullOrEmpty( typeName ) )
			{
				Debug.Log("load type is empty");

				resultObj = toDict( json );
			}
			else {
				Type type = System.Type.GetType( typeName );
				resultObj = Activator.CreateInstance( type );

				GetStructObj( ref resultObj, type, json );
			}
			
			return resultObj;
		}
		else if( json.type == JSONObject.Type.NUMBER )
		{
			int intResult;
			// Tries int first, then float: "7" becomes int 7, while "2.5" fails as an int and
			// becomes float 2.5. Text that neither parser accepts is returned as the string
			// itself.
			if( int.TryParse( json.ToString(), out intResult) )
			{
				return intResult;
			}
			
			float floatResult;
			if( float.TryParse( json.ToString(), out floatResult) )
			{
				return floatResult;
			}
			
			return json.ToString();
		}
		else if( json.type == JSONObject.Type.STRING )
		{
			string stringResult;

			stringResult = json.str;
			
			return stringResult;
		}
		else if( json.type == JSONObject.Type.BOOL )
		{
			bool boolean;
			// A BOOL whose text fails TryParse, and any other JSON type such as null, falls
			// through to the final return of null.
			if( bool.TryParse( json.ToString(), out boolean  ) )
			{
				return boolean;
			}
		}
		
		return null;
	}

	//structのデータを読み込んでobjに入れて返す
	private static void GetStructObj( ref object obj, Type t, JSONObject json )
	{
		// Fills each public field of the boxed instance from the JSON key with the same name.
		// Fields of types other than int, float, bool, string, or arrays of these, keep their
		// default values.
		System.Reflection.MemberInfo[] m = t.GetMembers();
		foreach (System.Reflection.MemberInfo info in m)
		{
			if (info.MemberType == System.Reflection.MemberTypes.Field)
			{
				System.Reflection.FieldInfo finfo = t.GetField(info.Name);

				//多次元の配列の場合、jsonから取れないのでarray["null","null",,,,]になるので、１つ目が"null"の場合はスルー
				if( json[ info.Name ].ToString() == "null" ) continue;

				if( finfo.FieldType == typeof(int) )
				{
					finfo.SetValue(obj, json.GetInt(info.Name, 0))	;
				}
				else if( finfo.FieldType == typeof(float) )
				{
					finfo.SetValue(obj, json.GetFloat(info.Name, 0f))	;
				}
				else if( finfo.FieldType == typeof(bool) )
				{
					finfo.SetValue(obj, bool.Parse( json.GetString(info.Name, string.Empty) )) ;
				}
				else if( finfo.FieldType == typeof(string) )
				{
					finfo.SetValue(obj, json.GetString(info.Name, string.Empty))	;
				}
				else if( finfo.FieldType.IsArray )
				{
					Type elementType = finfo.FieldType.GetElementType();
					
					if( elementType == typeof(int) )
					{
						// No first element (an empty array, written as []), or a first element of
						// null, marks the array as empty, so it becomes a zero-length array.
						if( json[info.Name].Count == 0 || json[info.Name][ 0 ].ToString() == "null"  )
						{
							finfo.SetValue( obj, new int[0] );
						}
						else {
							finfo.SetValue( obj, json.GetIntArray(info.Name) );
						}
					}
					else if( elementType == typeof(float) )
					{
						if( json[info.Name].Count == 0 || json[info.Name][ 0 ].ToString() == "null"  )
						{
							finfo.SetValue( obj, new float[0] );
						}
						else {
							float[] floatArray = new float[json[info.Name].Count];
							for( int i = 0 ; i < json[info.Name].Count; ++i )
							{
								// Each element is parsed from its own text, so [1.5, 2] gives
								// {1.5f, 2f}.
								floatArray[i] = float.Parse(json[info.Name][i].ToString());
							}

							finfo.SetValue( obj, floatArray );
						}
					}
					else if( elementType == typeof(bool) )
					{
						if( json[info.Name].Count == 0 || json[info.Name][ 0 ].ToString() == "null"  )
						{
							finfo.SetValue( obj, new bool[0] );
						}
						else {
							bool[] boolArray = new bool[json[info.Name].Count];
							for( int i = 0 ; i < json[info.Name].Count; ++i )
							{
								boolArray[i] = bool.Parse(json[info.Name][i].ToString());
							}
							
							finfo.SetValue( obj, boolArray );
						}
					}
					else if( elementType == typeof(string) )
					{
						// String arrays skip the empty-marker check and are taken straight from
						// GetStringArray.
						finfo.SetValue( obj, json.GetStringArray(info.Name) );
					}
				}
			}
		}
	}
	#endregion SaveLoadMethodList_WORLD_START_DUNGEON

	/// <summary>
	/// Treats value types that are neither primitive, enum nor decimal as structs: a user struct or
	/// DateTime counts, but int, bool and enums do not. bePrimitive and structArrayToDictObj use
	/// this test to pick the dictionary conversion.
	/// </summary>
	public static bool IsStruct(this Type type)
	{
		return type.IsValueType && !type.IsPrimitive && !type.IsEnum && type != typeof(decimal);
	}

	/// <summary>
	/// 外部コールで使う場合が多い物を詰め合わせてみた
	/// </summary>
	public static void DeleteSaveAndGotoWorldMap()
	{
		// Resume and multiplayer state are reset before the files are deleted and the mode is
		// cleared; controlCacheBeforeChangeScreen runs after the world map screen change has been
		// requested.
		GameManager.instance.Resume = false;

		MultiplayerSystem.Instance.State = MultiplayerSystem.MultiplayerState.NOT_IN_USE;
		MultiplayerSystem.Instance.userType = UserType.NONE;
		//[!]Delete SaveFile
		LocalQuestMgr.DeleteSaveFile();

		GameManager.instance.GameMode = GameManager.GAME_MODE.GAME_MODE_NONE;
		//[!]goto WorldMap
		UIManager.ChangeScreen("ScreenWorldMap", null, "FadeImage", false );
		UIManager.controlCacheBeforeChangeScreen();
	}

	/// <summary>
	/// アプリ再開時の処理をまとめたもの
	/// </summary>
	public static bool ResumeAction()
	{
		// Returns true only when a resume dialog is scheduled, and the caller then stays in its
		// loading state. Any false result deletes the save files at the end, so a failed or
		// skipped resume does not leave them behind.
		bool resultFlag = false;
		if ( GameManager.instance.Resume)
		{
			//明らかにゲーム中データで無い場合は行かせない
			if( LocalQuestMgr.isExistSaveFile() )
			{
				// dataの取得 データが取得できた場合はダイアログ表示用のaction実行。trueで返してLoading状態から動かさせない。	データが間違っていた場合はfalseで返す
				bool checkFlag = false;
				
				try
				{
					// An exception thrown while loading is logged and treated as a failed resume.
					checkFlag = LocalQuestMgr.Load_WORLD_START_DUNGEON();
				}
				catch (Exception ex)
				{
					checkFlag = false;
					Debug.LogError("Load_WORLD_START_DUNGEON:" + ex.ToString());
				}
				                                 
				if( checkFlag )
				{
					// The dialog is built inside the callback passed to StartDownload rather than
					// right away.
					DownloadManager.Instance.StartDownload( () =>
					                                       {
						Dictionary<string, object> modalDic = new Dictionary<string, object>();
						modalDic.Add("Title", UIManager.LocalizeTitleKey("RESUME_MESSAGE", "ゲーム中データの復活"));
						modalDic.Add("Message", UIManager.LocalizeKey("RESUME_MESSAGE", "前回遊んでいたクエストを\n続けますか？"));
						modalDic.Add("Layout", ModalMessage.Layout.TWO_BUTTON);
						
						//２秒後にキャンセルが出来る
						modalDic.Add("LockCancelTimer", 2.0f);
						
						UIWindow modal = (UIWindow)UIManager.ShowModal("ModalMessage", modalDic, (param) =>
						                                               {
							// Only the "success" response resumes the quest; any other response
							// clears the dungeon ids and asks QuestManager to retire the quest.
							string response = (string)param["Response"];
							
							//続きからクエストを再開
							if (response.Equals("success"))
							{	
								Singleton<FirstExecManager>.Instance.cancelForceTransit(true);

								MultiplayerSystem.Instance.isResume = true;

								GameSoundManager.Instance.stopBGM();
								GameSoundManager.Instance.playBGM( GameSoundManager._SOUND_BGM._SOUND_BGM_START_QUEST , -1, 0, 0, false, true);

								// チェックフラグ
								masterDataManager.Instance.skipLoginRequestOnce = false;
								
								//塔復帰だったら、塔情報取ってくる
								//astral復帰だったら、アストラル情報取ってくる
								int worldID = WorldMapManager.GetWorldId( GameManager.instance.SelectDungeonId );
								if( worldID == 2 )
								{
									TowerMapDataManager.Instance.GetTowerInfoToBattle();
								}
								else if( worldID == 3 )
								{
									// The area id falls back to 0 when no stage master data exists
									// for the selected dungeon.
									int areaId = 0;
									WorldStageMasterData wsmData = masterDataManager.Instance.getWorldStageMasterData( GameManager.instance.SelectDungeonId );
									if (wsmData != null) { areaId = wsmData.WorldAreaID; }
									AstralMapDataManager.Instance.GetAstralInfoToBattle( areaId );
								}
								
								Dictionary<string, object> modalDicTra = new Dictionary<string, object>();
								modalDicTra.Add("transitionType", UITransitionComponent.TRANSITION_TYPE.SOLO_BATTLE);
								modalDicTra.Add("minWaitTime", masterDataManager.Instance.BATTLE_LOAD_WAIT_TIME);
								UIManager.ChangeScreen("ScreenBattle", modalDicTra, "FadeImage", false);
							}
							else
							{
								// キャッシュをクリアする(キャッシュを使用して、最初から始めるので)
								LocalQuestMgr.Clear_WORLD_START_DUNGEON();
								
								QuestManager.Instance.RequestRetireApi();
							}
						}, false);
						// Touches outside the dialog do not close it, so the player has to pick
						// one of the two buttons.
						modal.CloseOnOutsideTouch = false;
					}, true, -1);
					
					resultFlag = true;
				}
				// 再開失敗 アプリ起動時の処理に進ませる 
				else
				{
					GameManager.instance.Resume = false;
				}
			}
			else
			{
				// When the world or other file is missing, isExistSaveFile has already deleted the
				// remaining files.
				GameManager.instance.Resume = false;
			}
			              
		}
		if(!resultFlag)
		{
			LocalQuestMgr.DeleteSaveFile();
		}
		return resultFlag;
	}
	
	/// <summary>
	/// Coroutine that checks the current map's assets once per frame, at the end of the frame, and
	/// destroys the world map data once they are ready.
	/// </summary>
	private static IEnumerator _WaitForMapAssets()
	{
		while (!WorldMapManager.CheckAssetsNowMap())
			yield return new WaitForEndOfFrame();

		WorldMapDataManager.Instance.DestroyWorld();

	}


}
