/*
 * Represents a stone item as an id and a count. It has an empty constructor, an id-and-count
 * constructor and a copy constructor. CreatePrefab loads the "WidgetStoneIcon" common widget,
 * passing this instance under the key "StoneData", and returns its GameObject. StoneRanks numbers
 * its ranks 1 to 3.
 */
using UnityEngine;
using System.Collections.Generic;

public class userStoneData {

	//--------------------------------------
	//! @breif enum
	//--------------------------------------
	public enum StoneRanks
	{
		Silver				= 1,
		Gold				= 2,
		Rainbow				= 3,
	}

	//--------------------------------------
	//! @breif メンバー
	//--------------------------------------
	protected	int	stone_id;
	protected	int	stone_count;

	//--------------------------------------
	//! @breif Getter/Setter
	//--------------------------------------
	//! ID
	public int StoneID {
		set{ stone_id = value; }
		get{ return stone_id; }
	}
	//! 個数
	public int StoneCount {
		set{ stone_count = value; }
		get{ return stone_count; }
	}

	//--------------------------------------
	//! @breif コンストラクタ
	//--------------------------------------
	//! デフォルトコンストラクタ
	public userStoneData() {
	}


	//--------------------------------------
	//! @breif コンストラクタ
	//--------------------------------------
	public userStoneData(int id, int count) {
		stone_id =  id;
		stone_count =  count;
	}
	//--------------------------------------
	//! @breif コピーコンストラクタ
	//--------------------------------------
	public userStoneData(userStoneData data) {
		// The source must not be null; only the id and count are copied.
		stone_id =  data.StoneID;
		stone_count =  data.StoneCount;
	}

	//--------------------------------------
	//! @brief	プレハブ作成
	//--------------------------------------
	public GameObject CreatePrefab()
	{
		Dictionary<string, object> wDic = new Dictionary<string, object>();
		// The instance itself goes into the dictionary, not a copy, so later changes to StoneID or
		// StoneCount are visible to anything that keeps the reference.
		wDic.Add("StoneData",this);
		GameObject obj = UIManager.LoadCommonWidget("WidgetStoneIcon", wDic).gameObject;
		return obj;
	}

	//--------------------------------------
	//! デバッグ用のログ出力
	//--------------------------------------
	public void DumpLog(int i)
	{
	}

}
