/*
 * Holds one asset category record: an integer id and a title, which are read-only once the object
 * exists. Records come either from the public constructor or from makeInstance, which reads a JSON
 * object. The JSON key names depend on the source: camelCase keys for server data, snake_case keys
 * for data from the older documents directory.
 */
using UnityEngine;

/// <summary>
/// アセットカテゴリマスターデータ
/// </summary>
public class AssetCategoryMasterData
{
	// ----------------------------------------------
	//
	// プロパティ
	//
	// ----------------------------------------------
	#region プロパティ
	private int asset_category_id;
	
	public int AssetCategoryId
	{
		get { return asset_category_id; }
	}
	
	private string asset_title;
	
	public string AssetTitle
	{
		get { return asset_title; }
	}
	#endregion

	// ----------------------------------------------
	//
	// コンストラクタ
	//
	// ----------------------------------------------
	#region コンストラクタ
	// コンストラクタ
	public AssetCategoryMasterData(int _id,string _name)
	{
		asset_category_id = _id;
		asset_title	= _name;
	}

	// プライベート
	private AssetCategoryMasterData() { }
	#endregion

	// ----------------------------------------------
	//
	// public メソッド
	//
	// ----------------------------------------------
	#region public メソッド
	/// <summary>
	/// マスター取得処理
	/// </summary>
	/// <param name="json"></param>
	/// <param name="isFromServer">サーバーから取得時true</param>
	/// <returns></returns>
	public static AssetCategoryMasterData makeInstance(JSONObject json, bool isFromServer, int i)
	{
		// Starts from the private constructor so that both fields are set only from the JSON
		// below.
		AssetCategoryMasterData data = new AssetCategoryMasterData();
		// The two branches read the same two fields under different key spellings, so the caller
		// must pass the flag that matches the source. With the wrong flag, both lookups miss and
		// the record becomes id 0 with an empty title.
		if ( isFromServer ) {							// サーバーからのデータ
			data.asset_category_id = json.GetInt( "assetCategoryId", 0 );
			data.asset_title       = json.GetString( "assetTitle",   string.Empty );
		}
		else {											// 旧 docyments ディレクトリからのデータ
			data.asset_category_id = json.GetInt( "asset_category_id", 0 );
			data.asset_title       = json.GetString( "asset_title", string.Empty );
		}

		return data;
	}

	/// <summary>
	/// デバックログ出力
	/// </summary>
	public void DumpLog(int i) {
	}
	#endregion
}
