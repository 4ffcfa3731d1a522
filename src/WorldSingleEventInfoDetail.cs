/*
 * Parses one stage's single event details from the server JSON: the monsters listed per key and
 * the floor drop items. The default constructor leaves the collections null, while the JSON
 * constructor allocates them before parsing, so callers must expect both states.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class WorldSingleEventInfoDetail
{
	/// <summary>
	/// 単イベント用のモンスターデータ
	/// </summary>
	private List<WorldSingleMonsterData> monsterList;
	
	private Dictionary<int, Dictionary<int, int>> dropMonsterList;
	private Dictionary<int, Dictionary<int, int>> dropMaterialList;
	private Dictionary<int, Dictionary<int, bool>> dropChunkList;
	private List<DropItem> m_SingleEventDropItemList = null;

	public WorldSingleEventInfoDetail()
	{
		worldStageId		= 0;	
		dropMonsterList 	= null;
		dropMaterialList	= null;
		dropChunkList		= null;
	}
	
	public WorldSingleEventInfoDetail(JSONObject _json)
	{
		// Allocated empty before parsing, so these collections are non-null after this constructor
		// even when no drop data is present.
		dropMonsterList 	= new Dictionary<int, Dictionary<int, int>>();
		dropMaterialList	= new Dictionary<int, Dictionary<int, int>>();
		dropChunkList		= new Dictionary<int, Dictionary<int, bool>>();
		m_SingleEventDropItemList = new List<DropItem>();

		worldStageId  = _json.GetInt("worldStageId", 0);

		JSONObject _monsterJsonList = _json.GetJSONObject("monsterList");
		// monsterList is created only inside this block; without a monsterList object that has
		// keys, it stays null.
		if (_monsterJsonList != null && !_monsterJsonList.IsNull && _monsterJsonList.keys != null)
		{
			monsterList = new List<WorldSingleMonsterData>();

			foreach (string _monsterKey in _monsterJsonList.keys)
			{
				int _intKey = 0;
				try
				{
					// Keys are expected to be numbers; a key that fails to parse logs an error,
					// and the monster is still added under key 0.
					_intKey = int.Parse(_monsterKey);
				}
				catch(Exception _exception)
				{
					Debug.LogError("Single Event monster key unable to parse to int : " + _exception.Message);
					_intKey = 0;
				}
				JSONObject _monsterJson = _monsterJsonList.GetJSONObject(_monsterKey);

				monsterList.Add(new WorldSingleMonsterData(_monsterJson, _intKey));
			}
		}

		JSONObject _singleEventDropJsonList = _json.GetJSONObject("singleEventDropList");
		if (_singleEventDropJsonList != null && !_singleEventDropJsonList.IsNull)
		{
			foreach (string _key in _singleEventDropJsonList.keys)
			{
				// Each key names a floor. dropInfo is read first, and then a non-numeric key skips
				// that entry.
				int[][] _dropInfos= _singleEventDropJsonList[_key].GetIntArray2D("dropInfo");

				int _floorID;
				if (!int.TryParse(_key, out _floorID)) { continue; }

				for (int index = 0; index < _dropInfos.Length; index++)
				{
					// Each row of the two-dimensional array becomes one DropItem tied to the
					// floor; rows that the factory rejects come back null and are skipped.
					DropItem _tmpDropItem = DropItem.CreateDropItemFromIntArray(_dropInfos[index], _floorID);
					if (_tmpDropItem == null) { continue; }
					m_SingleEventDropItemList.Add(_tmpDropItem);
				}
			}
		}
	}

	
	/// <summary>
	/// ステージID
	/// </summary>
	private int worldStageId;

		/// <summary>
	/// ステージID
	/// </summary>
	public int WorldStageId
	{
		get{
			return worldStageId;
		}
		set {
			worldStageId = value;
		}
	}
	
	
	/// <summary>
	/// モンスターIDリスト
	/// </summary>
	public List<WorldSingleMonsterData> MonsterList
    {
		get{
			return monsterList;
		}
		set {
			monsterList = value;
		}
	}

	/// <summary>
	/// foreach( 主幻 in wave )
	/// { foreach( 主幻に設定されているドロップ )
	/// {  [ドロップID] + [主幻ID] で管理  } }
	/// </summary>
	public Dictionary<int, Dictionary<int, int>> DropMonsterList
    {
		get{
			return dropMonsterList;
		}
		set {
			dropMonsterList = value;
        }
	}

	/// <summary>
	/// foreach( 主幻 in wave )
	/// { foreach( 主幻に設定されているドロップ )
	/// {  [ドロップID] + [主幻ID] で管理  } }
	/// </summary>
	public Dictionary<int, Dictionary<int, int>> DropMaterialList
    {
		get {
			return dropMaterialList;
		}
		set {
			dropMaterialList = value;
		}
	}
	
	/// <summary>
	/// foreach( 主幻 in wave )
	/// { foreach( 主幻に設定されているドロップ )
	/// {  [ドロップID] + [主幻ID] で管理  } }
	/// </summary>
	public Dictionary<int, Dictionary<int, bool>> DropChunkList
    {
		get {
			return dropChunkList;
		}
		set {
			dropChunkList = value;
		}
	}

	/// <summary>
	/// フロア開始(サイバー)イベントにより開放されるドロップアイテムリスト
	/// </summary>
	public List<DropItem> SingleEventDropItemList { get { return m_SingleEventDropItemList; } }
}
