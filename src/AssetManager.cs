/*
 * Stores downloaded assets under the persistent data path, checks them against MD5 hashes, unzips
 * archives on a worker thread, and loads objects from asset bundles, falling back to Resources
 * when a bundle or asset is missing. The static s_savDirectory decides where SaveAsset, Save and
 * GetUnZipPath write, so SetSavDirectory has to run before them. The singleton object owns the
 * kept bundles, the object cache and a load queue that Update drains one entry per frame.
 * DeleteAllAssets closes everything held before it removes files.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;

/// <summary>
/// アセット管理.
/// ダウンロードしたアセット(アセットバンドル、画像、テーブル)を保存パス(Application.persistentDataPath)以下に置き、
/// アセットバンドルを開いてテクスチャやプレハブを読み込む. 保存パスに無いものは Resources から読む.
/// </summary>
public partial class AssetManager : MonoBehaviour
{
	#region enum

	/// <summary>
	/// アセットバンドル情報を取得するダウンロード種別(サーバーへは数値で送る).
	/// </summary>
	public enum DownloadType
	{
		/// <summary>
		/// Members take the implicit values 0, 1, 2 in declaration order, and that number is what
		/// the server receives, so inserting or reordering members changes the request.
		/// </summary>
		OnDemand,
		Tutorial,
		CommonUI,
	}

	/// <summary>
	/// オンデマンドダウンロードの対象(サーバーへは数値で送る).
	/// </summary>
	public enum DownloadSubType
	{
		/// <summary>
		/// As with DownloadType, the number sent is the declaration position (Arena is 0, Encounter
		/// is 6), so new members belong at the end.
		/// </summary>
		Arena,
		Astral,
		Exchange,
		GuildWar,
		DivinePalace,
		GuildEvents,
		Encounter,
	}

	/// <summary>
	/// 保存・展開・ハッシュ検証の結果.
	/// </summary>
	public enum ErrorType
	{
		/// <summary>
		/// NONE is the only success value; the save, hash and unzip paths return one of these for
		/// the failures they handle instead of throwing.
		/// </summary>
		NONE,
		FILE_SIZE,
		OTHER,
		HASH_FAIL,
		UNZIP_FAIL,
	}

	/// <summary>
	/// 名前で指定できるアセットバンドル(ABTextureLoader がインスペクタの文字列から変換する).
	/// </summary>
	public enum Bundle
	{
		Encounter,
		ItemResources,
	}

	/// <summary>
	/// アセットのカテゴリ.
	/// </summary>
	public enum ASSET_CATEGORY
	{
		MANA,
		STAR_PIECE,
		MATERIAL,
	}

	/// <summary>
	/// 保存パス変更時の旧パスのアセット削除結果(PlayerPrefs "ClrAssetsByChgPermi" のビット).
	/// </summary>
	[Flags]
	public enum CLEAR_RESULT
	{
		/// <summary>
		/// The bits are stored in PlayerPrefs and read back on later runs, so the shifts must not
		/// change; both bits can be set at once (value 3).
		/// </summary>
		HASOLDPATH = 1 << 0,
		REPORTSUCCESS = 1 << 1,
	}

	/// <summary>
	/// キャッシュした武器画像.
	/// </summary>
	public class WeaponTexture
	{
		public Texture tex;
	}

	#endregion

	#region instance

	private static AssetManager s_instance = null;

	/// <summary>
	/// 初回参照時に生成する. シーンをまたいで保持される.
	/// </summary>
	public static AssetManager Instance
	{
		get
		{
			// The first access creates a GameObject, which is a Unity API call, so it has to come
			// from the main thread. DontDestroyOnLoad keeps the bundles, cache and queue alive
			// across scene loads.
			if( s_instance == null )
			{
				GameObject obj = new GameObject( "SINGLETON::AssetManager" );
				DontDestroyOnLoad( obj );
				s_instance = obj.AddComponent<AssetManager>();
			}
			return s_instance;
		}
	}

	#endregion

	#region save path

	/// <summary>SaveAsset / Save の保存先(保存パスからの相対ディレクトリ).</summary>
	private static string s_savDirectory = "/";

	/// <summary>
	/// アセットの保存パス.
	/// </summary>
	public static string SavPath()
	{
		return Application.persistentDataPath;
	}

	/// <summary>
	/// 保存パスからの相対パスを絶対パスにする.
	/// </summary>
	private static string FullPath( string relativePath )
	{
		// Three cases. Null or empty gives the root itself. A path already under the root is
		// returned unchanged, so passing a FullPath result in again does no harm. Anything else is
		// joined with one slash, so "/img/a.png" becomes root + "/img/a.png".
		if( string.IsNullOrEmpty( relativePath ) ) { return SavPath(); }
		if( relativePath.StartsWith( SavPath() ) ) { return relativePath; }
		return SavPath() + "/" + relativePath.TrimStart( '/' );
	}

	/// <summary>
	/// 以降の SaveAsset / Save の保存先ディレクトリ(保存パスからの相対、"/" で終わる)を設定する.
	/// </summary>
	public static void SetSavDirectory( string directory )
	{
		// The value is joined to names by plain concatenation, so it must end with "/": "data/" +
		// "x" gives "data/x", but "data" + "x" gives "datax".
		s_savDirectory = string.IsNullOrEmpty( directory ) ? "/" : directory;
	}

	/// <summary>
	/// zip の展開先(現在の保存先ディレクトリ).
	/// </summary>
	public static string GetUnZipPath()
	{
		// Follows the current s_savDirectory, so read it only after SetSavDirectory.
		return FullPath( s_savDirectory );
	}

	/// <summary>
	/// ダウンロードしたデータを保存先ディレクトリに name で保存する.
	/// 暗号化アセットも受け取ったままのバイト列で保存する(読み込み側が扱う).
	/// </summary>
	public static ErrorType SaveAsset( byte[] bytes, string name, bool encrypted )
	{
		// Empty data is rejected as FILE_SIZE before the disk is touched, so no zero-length file
		// is left behind.
		if( bytes == null || bytes.Length == 0 ) { return ErrorType.FILE_SIZE; }
		return WriteFile( FullPath( s_savDirectory + name ), bytes );
	}

	/// <summary>
	/// アセットバンドルから取り出したアセットを保存先ディレクトリにアセット名で保存する.
	/// 保存できるのはバイト列を持つ TextAsset.
	/// </summary>
	public static ErrorType Save( UnityEngine.Object obj )
	{
		TextAsset text = obj as TextAsset;
		// Only TextAsset bytes can be written; any other object, or null, gives OTHER.
		if( text == null || text.bytes == null ) { return ErrorType.OTHER; }
		return WriteFile( FullPath( s_savDirectory + obj.name ), text.bytes );
	}

	/// <summary>
	/// 絶対パスにバイト列を書き込む.
	/// </summary>
	public static void SaveWrite( string path, byte[] bytes )
	{
		// The ErrorType is dropped, so a failure shows only as WriteFile's log warning. The path
		// is used as given, not passed through FullPath.
		WriteFile( path, bytes );
	}

	private static ErrorType WriteFile( string path, byte[] bytes )
	{
		try
		{
			// Missing parent directories are created first, because File.WriteAllBytes does not
			// create them. Only I/O and permission errors become OTHER; any other exception
			// reaches the caller.
			string dir = Path.GetDirectoryName( path );
			if( !string.IsNullOrEmpty( dir ) ) { Directory.CreateDirectory( dir ); }
			File.WriteAllBytes( path, bytes );
			return ErrorType.NONE;
		}
		catch( IOException e )
		{
			Debug.LogWarning( "AssetManager save failed: " + path + " " + e.Message );
			return ErrorType.OTHER;
		}
		catch( UnauthorizedAccessException e )
		{
			Debug.LogWarning( "AssetManager save failed: " + path + " " + e.Message );
			return ErrorType.OTHER;
		}
	}

	/// <summary>
	/// ストリームを最後まで読む.
	/// </summary>
	public static byte[] LoadAllBytes( Stream stream )
	{
		using( MemoryStream ms = new MemoryStream() )
		{
			// Copies from the stream's current position to its end and leaves the stream open for
			// the caller to dispose.
			stream.CopyTo( ms );
			return ms.ToArray();
		}
	}

	/// <summary>
	/// 保存パス以下のファイルを消す.
	/// </summary>
	public static void DeleteFile( string relativePath )
	{
		string path = FullPath( relativePath );
		if( File.Exists( path ) ) { File.Delete( path ); }
	}

	/// <summary>
	/// 保存パス以下のアセットをすべて消す(再ダウンロード用). ユーザー設定(TeldevoPrefs)のディレクトリは残す.
	/// </summary>
	public static void DeleteAllAssets()
	{
		// Bundles are closed first so that none stays loaded from files that are about to go; this
		// also empties the object cache.
		Instance.CloseAllBundles();
		string root = SavPath();
		if( !Directory.Exists( root ) ) { return; }
		foreach( string dir in Directory.GetDirectories( root ) )
		{
			// Only a top-level directory with exactly this name survives. Every other directory is
			// removed recursively, and every file directly under the root is deleted.
			if( Path.GetFileName( dir ) == TeldevoPrefs.RootDirName ) { continue; }
			Directory.Delete( dir, true );
		}
		foreach( string file in Directory.GetFiles( root ) )
		{
			File.Delete( file );
		}
	}

	/// <summary>
	/// 保存パス以下のファイルの更新日時を今にする.
	/// </summary>
	public static void Touch( string relativePath )
	{
		// Goes through FindStoredFile, so an extensionless path still finds a file saved with an
		// extension. When nothing matches, nothing happens.
		string path = FindStoredFile( FullPath( relativePath ) );
		if( path != null ) { File.SetLastWriteTimeUtc( path, DateTime.UtcNow ); }
	}

	/// <summary>
	/// 保存パス以下に画像(アセット)ファイルがあるか(展開済みのバンドルはディレクトリ).
	/// </summary>
	public static bool IsImageExists( string relativePath )
	{
		if( string.IsNullOrEmpty( relativePath ) ) { return false; }
		string path = FullPath( relativePath );
		// A directory also counts, for unzipped bundles. Unlike Touch, no extension is tried, so
		// the name must match exactly.
		return File.Exists( path ) || Directory.Exists( path );
	}

	/// <summary>
	/// モンスター画像のアセットがあるか.
	/// </summary>
	public static bool IsMonsterImageExists( int monsterId )
	{
		return MonsterManager.IsMonsterImageExists( monsterId );
	}

	/// <summary>
	/// 省電力モードか.
	/// </summary>
	public static bool IsSafeMode()
	{
		return masterDataManager.Instance.isSafeMode > 0;
	}

	#endregion

	#region hash / unzip

	/// <summary>
	/// バイト列のMD5(16進小文字)が hash と一致するか. hash が空なら検証しない.
	/// </summary>
	public static ErrorType HashCheck( byte[] bytes, string hash )
	{
		// An empty expected hash skips verification and reports success, even when bytes is null.
		if( string.IsNullOrEmpty( hash ) ) { return ErrorType.NONE; }
		if( bytes == null ) { return ErrorType.FILE_SIZE; }
		// Md5 returns lowercase hex, but the comparison ignores case, so an uppercase hash matches
		// too.
		return string.Equals( Md5( bytes ), hash, StringComparison.OrdinalIgnoreCase ) ? ErrorType.NONE : ErrorType.HASH_FAIL;
	}

	/// <summary>
	/// 保存パス以下のファイルのMD5が hash と一致するか. hash が空なら検証しない.
	/// </summary>
	public static ErrorType HashCheckFile( string relativePath, string hash )
	{
		if( string.IsNullOrEmpty( hash ) ) { return ErrorType.NONE; }
		// A missing file gives FILE_SIZE; otherwise the whole file is read into memory for
		// hashing.
		string path = FindStoredFile( FullPath( relativePath ) );
		if( path == null ) { return ErrorType.FILE_SIZE; }
		return HashCheck( File.ReadAllBytes( path ), hash );
	}

	/// <summary>
	/// 保存したファイル. 拡張子を付けて保存したもの(AssetExtension)は拡張子なしのパスでも見つける.
	/// </summary>
	private static string FindStoredFile( string path )
	{
		if( File.Exists( path ) ) { return path; }
		string dir = Path.GetDirectoryName( path );
		if( string.IsNullOrEmpty( dir ) || !Directory.Exists( dir ) ) { return null; }
		// After an exact match fails, "dir/a" matches files such as "dir/a.png" through the
		// pattern "a.*". With several matches, the first one Directory.GetFiles returns is used,
		// and that order is not guaranteed.
		string[] files = Directory.GetFiles( dir, Path.GetFileName( path ) + ".*" );
		return files.Length > 0 ? files[ 0 ] : null;
	}

	private static string Md5( byte[] bytes )
	{
		using( System.Security.Cryptography.MD5 md5 = System.Security.Cryptography.MD5.Create() )
		{
			byte[] digest = md5.ComputeHash( bytes );
			System.Text.StringBuilder sb = new System.Text.StringBuilder();
			for( int i = 0; i < digest.Length; i++ )
			{
				// "x2" writes two lowercase hex digits per byte (0x0f becomes "0f"), giving 32
				// characters.
				sb.Append( digest[ i ].ToString( "x2" ) );
			}
			return sb.ToString();
		}
	}

	/// <summary>
	/// zip を別スレッドで path に展開する. 進捗と結果はコールバックで返す(呼び出し側は状態を見て待つ).
	/// tryCatchIsolated ならエントリごとに失敗を受け止めて残りを展開し、最後に UNZIP_FAIL を返す.
	/// </summary>
	public static void UnzipAsync( byte[] bytes, Action<ErrorType> complete, Action<float> progress, string path, bool tryCatchIsolated )
	{
		// The work runs on a thread-pool thread, so progress and complete are called on that
		// thread, not Unity's main thread. complete runs once in every outcome and carries the
		// result.
		System.Threading.Tasks.Task.Run( () => {
			ErrorType result = ErrorType.NONE;
			try
			{
				using( MemoryStream ms = new MemoryStream( bytes ) )
				using( ZipArchive zip = new ZipArchive( ms, ZipArchiveMode.Read ) )
				{
					// Progress is reported after each entry as (i + 1) / count, so four entries
					// give 0.25, 0.5, 0.75 and 1. An empty archive never reports progress and
					// completes with NONE.
					int count = zip.Entries.Count;
					for( int i = 0; i < count; i++ )
					{
						if( tryCatchIsolated )
						{
							try
							{
								ExtractEntry( zip.Entries[ i ], path );
							}
							catch( Exception e )
							{
								Debug.LogWarning( "unzip failed: " + zip.Entries[ i ].FullName + " " + e.Message );
								// The failure is recorded but the loop continues, so later entries
								// are still extracted and the final result is UNZIP_FAIL.
								result = ErrorType.UNZIP_FAIL;
							}
						}
						else
						{
							// Without isolation, the first failing entry jumps to the outer catch,
							// and entries extracted before it stay on disk.
							ExtractEntry( zip.Entries[ i ], path );
						}
						if( progress != null ) { progress( (float)( i + 1 ) / count ); }
					}
				}
			}
			catch( Exception e )
			{
				Debug.LogWarning( "unzip failed: " + e.Message );
				result = ErrorType.UNZIP_FAIL;
			}
			if( complete != null ) { complete( result ); }
		} );
	}

	private static void ExtractEntry( ZipArchiveEntry entry, string path )
	{
		// ".." parts are resolved first; any entry whose resolved path does not start with the
		// target directory is refused.
		string dest = Path.GetFullPath( Path.Combine( path, entry.FullName ) );
		if( !dest.StartsWith( Path.GetFullPath( path ) ) ) { throw new IOException( "entry outside of the target: " + entry.FullName ); }
		// An entry with an empty Name is a directory entry, so only the directory is created.
		if( string.IsNullOrEmpty( entry.Name ) )
		{
			Directory.CreateDirectory( dest );
			return;
		}
		Directory.CreateDirectory( Path.GetDirectoryName( dest ) );
		// Parent directories are created because an archive need not hold separate directory
		// entries. Existing files are overwritten.
		entry.ExtractToFile( dest, true );
	}

	#endregion

	#region asset bundle

	/// <summary>
	/// Bundles kept by keepOpen, keyed by the path string exactly as passed, so "a" and "/a" are
	/// separate keys. Only CloseAllBundles empties this.
	/// </summary>
	private Dictionary<string, AssetBundle> m_openBundles = new Dictionary<string, AssetBundle>();
	private Dictionary<string, UnityEngine.Object> m_objectCache = new Dictionary<string, UnityEngine.Object>();

	/// <summary>
	/// 保存パス以下のアセットバンドルを開く. 無ければ null.
	/// keepOpen なら開いたものを保持し、次回は同じものを返す(閉じるのは呼び出し側ではなく AssetManager).
	/// encrypted のバンドルも保存されたまま開く.
	/// </summary>
	public static AssetBundle OpenAssetBundle( string path, bool keepOpen, bool encrypted )
	{
		AssetBundle bundle;
		// A kept bundle is returned whatever keepOpen is now. A destroyed bundle compares equal to
		// null in Unity, so it gets reopened.
		if( Instance.m_openBundles.TryGetValue( path, out bundle ) && bundle != null )
		{
			return bundle;
		}
		try
		{
			bundle = AssetBundle.CreateFromFile( FullPath( path ) );
		}
		catch( InvalidDataException )
		{
			Debug.LogWarning( "OpenAssetBundle: not a bundle " + path );
			return null;
		}
		// A null result is not cached. Without keepOpen the caller owns the bundle and must Unload
		// it, as LoadGameObject does.
		if( bundle != null && keepOpen )
		{
			Instance.m_openBundles[ path ] = bundle;
		}
		return bundle;
	}

	private void CloseAllBundles()
	{
		foreach( AssetBundle bundle in m_openBundles.Values )
		{
			// Unload(false) frees the bundle data but leaves objects already loaded from it alive.
			if( bundle != null ) { bundle.Unload( false ); }
		}
		m_openBundles.Clear();
		m_objectCache.Clear();
		ReleaseWeaponBundles();
	}

	/// <summary>
	/// Resources 上のパス. バンドルのパスの最後がアセット名ならそのまま、違えばアセット名を足す.
	/// </summary>
	private static string ResourcePath( string path, string name )
	{
		// Path "Images/Foo" with name "Foo" gives "Images/Foo"; path "/Images/Pack" with name
		// "Foo" gives "Images/Pack/Foo".
		if( string.IsNullOrEmpty( name ) || Path.GetFileName( path ) == name ) { return path.TrimStart( '/' ); }
		return path.TrimStart( '/' ) + "/" + name;
	}

	/// <summary>
	/// アセットバンドル path から name のアセットを読む. bundle が渡されればそれから読む.
	/// 保存パスに無いアセットは Resources から読む(持っていないアセットはプレースホルダー).
	/// writeCache なら読んだものをキャッシュし、次回はキャッシュから返す.
	/// useScriptObject / keepScriptObject / doNotUseMemPool はこのビルドでは読み込み方を変えない.
	/// </summary>
	public static UnityEngine.Object LoadGameObject( string path, string name = "", Type type = null, bool writeCache = false, bool useScriptObject = false, bool keepScriptObject = false, bool doNotUseMemPool = false, AssetBundle bundle = null )
	{
		if( type == null ) { type = typeof( UnityEngine.Object ); }
		// The type name is part of the key, so one asset loaded as Texture and as Object is cached
		// twice. The cache is checked even when writeCache is false.
		string key = path + "|" + name + "|" + type.Name;
		UnityEngine.Object obj;
		if( Instance.m_objectCache.TryGetValue( key, out obj ) && obj != null )
		{
			return obj;
		}

		bool opened = false;
		if( bundle == null )
		{
			bundle = OpenAssetBundle( path, false, false );
			// opened is true only when this call opened a bundle that is not kept, so only such a
			// bundle is unloaded below; a bundle passed in by the caller is never unloaded here.
			opened = ( bundle != null && !Instance.m_openBundles.ContainsValue( bundle ) );
		}
		if( bundle != null )
		{
			obj = string.IsNullOrEmpty( name ) ? bundle.mainAsset : bundle.Load( name, type );
			if( opened ) { bundle.Unload( false ); }
		}
		if( obj == null )
		{
			// Resources is tried both when no bundle opens and when the bundle lacks the asset.
			obj = Resources.Load( ResourcePath( path, name ), type );
		}

		if( writeCache && obj != null )
		{
			Instance.m_objectCache[ key ] = obj;
		}
		return obj;
	}

	/// <summary>
	/// アセットバンドル path の type のアセットをすべて読む.
	/// </summary>
	public static UnityEngine.Object[] LoadAllGameObject( string path, Type type, bool writeCache, bool useScriptObject, bool keepScriptObject, bool doNotUseMemPool, AssetBundle bundle )
	{
		bool opened = false;
		if( bundle == null )
		{
			bundle = OpenAssetBundle( path, false, false );
			opened = ( bundle != null && !Instance.m_openBundles.ContainsValue( bundle ) );
		}
		if( bundle == null )
		{
			// Resources.LoadAll runs only when no bundle opens; a bundle with nothing of the type
			// gives an empty array instead.
			return Resources.LoadAll( path.TrimStart( '/' ), type );
		}
		UnityEngine.Object[] objs = bundle.LoadAll( type );
		if( opened ) { bundle.Unload( false ); }
		return objs;
	}

	/// <summary>
	/// テーブルなどの保存されたアセット(アセットバンドル path の name)を読んで callback に渡す.
	/// forceLocal ならダウンロード済みのものを使わず Resources から読む.
	/// </summary>
	public static void LoadEncryptedObject( string path, string name, Type type, Action<UnityEngine.Object> callback, bool forceLocal )
	{
		UnityEngine.Object obj = null;
		if( !forceLocal )
		{
			AssetBundle bundle = OpenAssetBundle( path, false, true );
			if( bundle != null )
			{
				obj = bundle.Load( name, type );
				bundle.Unload( false );
			}
		}
		if( obj == null )
		{
			// The callback runs synchronously inside this call and may receive null.
			obj = Resources.Load( ResourcePath( path, name ), type );
		}
		if( callback != null ) { callback( obj ); }
	}

	/// <summary>
	/// LoadEncryptedObject のコルーチン版. 1フレーム待ってから読む.
	/// </summary>
	public static IEnumerator LoadEncryptedObjectAsync( string path, string name, Type type, Action<UnityEngine.Object> callback, bool forceLocal )
	{
		// Has to be started with StartCoroutine; yielding null moves the synchronous load to the
		// next frame.
		yield return null;
		LoadEncryptedObject( path, name, type, callback, forceLocal );
	}

	private class QueuedLoad
	{
		public string path;
		public string name;
		public Type type;
		public Action<UnityEngine.Object> callback;
		public bool writeCache;
		public Action<float> onProgress;
		public Action<string> onError;
		public bool useScriptObject;
		public bool keepScriptObject;
		public AssetBundle bundle;
	}

	private Queue<QueuedLoad> m_loadQueue = new Queue<QueuedLoad>();

	/// <summary>
	/// 読み込みを順番待ちに積む. 1フレームに1件ずつ読んで callback に渡す. 読み終えると onProgress に 1 を,
	/// 読めなかった時は onError にパスを渡す. フラグとバンドルは LoadGameObject と同じ.
	/// </summary>
	public static void LoadGameObjectAsync( string path, string name, Type type, Action<UnityEngine.Object> callback, bool writeCache = true, Action<float> onProgress = null, Action<string> onError = null, bool useScriptObject = false, bool keepScriptObject = false, AssetBundle bundle = null )
	{
		// Nothing loads here. writeCache defaults to true, unlike LoadGameObject. With 30 entries
		// queued, the last callback arrives 30 frames later.
		Instance.m_loadQueue.Enqueue( new QueuedLoad { path = path, name = name, type = type, callback = callback, writeCache = writeCache, onProgress = onProgress, onError = onError, useScriptObject = useScriptObject, keepScriptObject = keepScriptObject, bundle = bundle } );
	}

	/// <summary>
	/// 順番待ちの読み込みをすべて取り消す(コールバックは呼ばない).
	/// </summary>
	public static void RemoveAllQueuedLoads()
	{
		// Dropped entries never get callback, onProgress or onError.
		Instance.m_loadQueue.Clear();
	}

	void Update()
	{
		if( m_loadQueue.Count == 0 ) { return; }
		QueuedLoad load = m_loadQueue.Dequeue();
		UnityEngine.Object obj = LoadGameObject( load.path, load.name, load.type, load.writeCache, load.useScriptObject, load.keepScriptObject, false, load.bundle );
		// On failure, onError runs before callback; onProgress runs only on success. callback
		// always runs, with null when nothing loaded.
		if( obj == null && load.onError != null ) { load.onError( load.path ); }
		if( obj != null && load.onProgress != null ) { load.onProgress( 1f ); }
		if( load.callback != null ) { load.callback( obj ); }
	}

	#endregion

	#region texture file

	/// <summary>
	/// 保存パス以下の画像ファイル(ダウンロードした生画像)を読む. 読めない時は retryCount 回まで
	/// retryInterval ミリ秒あけて読み直す. ファイルが無ければ Resources から読む.
	/// </summary>
	public static Texture LoadTexture( string path, int retryInterval = 1, int retryCount = 1, TextureFormat format = TextureFormat.RGBA4444, bool mipmap = false, bool linear = false )
	{
		string fullPath = FullPath( path );
		if( File.Exists( fullPath ) )
		{
			// retryCount counts extra attempts, so the default 1 allows up to two reads; a
			// negative value skips the loop and returns null.
			for( int i = 0; i <= retryCount; i++ )
			{
				try
				{
					byte[] bytes = File.ReadAllBytes( fullPath );
					// The 1x1 size is a placeholder; LoadImage resizes the texture to the decoded
					// image, and undecodable data makes it return false, which also retries.
					Texture2D tex = new Texture2D( 1, 1, format, mipmap );
					tex.name = Path.GetFileName( path );
					if( tex.LoadImage( bytes ) ) { return tex; }
				}
				catch( IOException e )
				{
					Debug.LogWarning( "LoadTexture failed: " + path + " " + e.Message );
				}
				// Sleeps only between attempts and blocks the calling thread; a negative interval
				// becomes 0.
				if( i < retryCount ) { System.Threading.Thread.Sleep( Math.Max( 0, retryInterval ) ); }
			}
			// When the file exists but every attempt fails, the result is null with no Resources
			// fallback.
			return null;
		}
		return Resources.Load( path.TrimStart( '/' ), typeof( Texture ) ) as Texture;
	}

	#endregion
}
