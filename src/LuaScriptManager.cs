/*
 * Caches compiled Lua script bytes from the "System/ScriptData" asset bundle in a dictionary and
 * serves them to the script runtime by name. The first Instance access during play creates the
 * hidden singleton and registers the nested loader with CpLuaFileUtility. That loader's Readable
 * and OpenFile calls go back through Exists and GetData. Lookups hash the requested name with
 * ConvertToCRC, so they only match assets whose names are already in that hashed text form.
 * LoadLuaScripts has to run before scripts are requested, and ClearScriptData empties the cache.
 */
using UnityEngine;
using System.IO;
using System.Collections.Generic;
using System.Security.Cryptography;
using SELLEVIK.Zenbevan.Core;
using SELLEVIK.Zenbevan.Script;

public class LuaScriptManager : MonoBehaviour
{
	private static LuaScriptManager _instance = null;
	private static readonly object padlock = new object();
	
	public static LuaScriptManager Instance
	{
		get
		{
			// The lock stops two threads from both creating a singleton. Outside play mode nothing
			// is created, and null is returned if no instance exists yet.
			lock(padlock)
			{
				if(_instance == null && Application.isPlaying)
				{
					GameObject go = new GameObject("SINGLETON::LuaScriptManager");
					_instance = go.AddComponent<LuaScriptManager>();
					
					//コード用のローダーを追加
					CpLuaFileUtility.AddLoader(new ElestoLuaFileLoader());
				}
				return _instance;
			}
		}
	}
	
	/// <summary>
	/// Keyed by asset name; Exists and GetData compare these keys against the ConvertToCRC text of
	/// the requested script name.
	/// </summary>
	private Dictionary<string, byte[]> m_scriptData = new Dictionary<string, byte[]>();
	
	/// <summary>
	/// インスタンスを作成する
	/// </summary>
	public void CreateInstance()
	{
		Debug.Log("LuaScriptManager::CreateInstance");
	}
	
	/// <summary>
	/// スクリプトデータを解放する
	/// </summary>
	public void ClearScriptData()
	{
		// 全削除
		m_scriptData.Clear();
	}
	
	/// <summary>
	/// スクリプトデータを読み込む
	/// </summary>
	public void LoadLuaScripts()
	{
		LoadScriptDataFromBundle();
	}
	
	/// <summary>
	/// アセットバンドルからスクリプトデータを読み込む
	/// </summary>
	private void LoadScriptDataFromBundle()
	{
		AssetBundle ab = AssetManager.OpenAssetBundle("System/ScriptData", false, true);
		// A missing bundle leaves the cache as it was.
		if(ab == null)
		{
			return;
		}
		
		// 全アセットを取得
		Object[] objs = ab.LoadAll(typeof(TextAsset));
		
		// 名前で確実に分離
		foreach(Object obj in objs)
		{
			// Assets whose name contains "__data" are skipped. An asset whose name is already a
			// key overwrites the earlier bytes.
			if(obj.name.Contains("__data")) continue;
			m_scriptData[obj.name] = ((TextAsset)obj).bytes;
		}
		
		// Unloading with true also unloads the TextAssets loaded from the bundle; the cache keeps
		// the byte arrays read just before.
		ab.Unload(true);
		ab = null;
	}
	
	/// <summary>
	/// リソースフォルダからスクリプトデータを読み込む
	/// </summary>
	private void LoadScriptDataFromResources()
	{
		TextAsset[] tas = Resources.LoadAll<TextAsset>("LuaCompiled");
		foreach(TextAsset ta in tas)
		{
			m_scriptData[ta.name] = ta.bytes;
		}
	}
	
	/// <summary>
	/// 指定したスクリプトはあるかどうか
	/// </summary>
	public bool Exists(string name)
	{
		string key = ConvertToCRC(name);
		if(m_scriptData.ContainsKey(key)) return true;
		return false;
	}
	
	/// <summary>
	/// 指定したスクリプトを取得する
	/// </summary>
	public byte[] GetData(string name)
	{
		string key = ConvertToCRC(name);
		if(m_scriptData.ContainsKey(key)) return m_scriptData[key];
		return null;
	}
	
	/// <summary>
	/// スクリプト名をCRCのハッシュに変換する
	/// </summary>
	private string ConvertToCRC(string name)
	{
		// Stripping the extension makes "foo.lua" and "foo" map to the same key.
		if(name.EndsWith(".lua"))
		{
			name = name.Substring(0, name.Length - ".lua".Length);
		}
		return CpCrc32.Compute(name).ToString();
	}

	public static void CreateCompiledData()
	{
	}
	
	private class ElestoLuaFileLoader : ICpLuaFileLoader
	{
		public Stream OpenFile(string file_name)
		{
			return new MemoryStream(LuaScriptManager.Instance.GetData(file_name));
		}
		
		public bool Readable(string file_name)
		{
			return LuaScriptManager.Instance.Exists(file_name);
		}
	}
}
