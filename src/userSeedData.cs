/*
 * Represents a seed item as an id and a count. It has an empty constructor, an id-and-count
 * constructor and a copy constructor. CreatePrefab loads the "WidgetSeedIcon" common widget,
 * passing this instance under the key "SeedData", and returns its GameObject. SeedRanks numbers
 * its ranks 1 to 3.
 */
using UnityEngine;
using System.Collections.Generic;

public class userSeedData {

	//--------------------------------------
	//! @breif enum
	//--------------------------------------
	public enum SeedRanks
	{
		Silver				= 1,
		Gold				= 2,
		Rainbow				= 3,
	}

	//--------------------------------------
	//! @breif メンバー
	//--------------------------------------
	protected	int	seed_id;
	protected	int	seed_count;

	//--------------------------------------
	//! @breif Getter/Setter
	//--------------------------------------
	//! ID
	public int SeedID {
		set{ seed_id = value; }
		get{ return seed_id; }
	}
	//! 個数
	public int SeedCount {
		set{ seed_count = value; }
		get{ return seed_count; }
	}
	
	//--------------------------------------
	//! @breif コンストラクタ
	//--------------------------------------
	//! デフォルトコンストラクタ
	public userSeedData() {
	}


	//--------------------------------------
	//! @breif コンストラクタ
	//--------------------------------------
	public userSeedData(int id, int count) {
		seed_id =  id;
		seed_count =  count;
	}
	//--------------------------------------
	//! @breif コピーコンストラクタ
	//--------------------------------------
	public userSeedData(userSeedData data) {
		// The source must not be null; only the id and count are copied.
		seed_id =  data.SeedID;
		seed_count =  data.SeedCount;
	}

	//--------------------------------------
	//! @brief	プレハブ作成
	//--------------------------------------
	public GameObject CreatePrefab()
	{
		Dictionary<string, object> wDic = new Dictionary<string, object>();
		// The instance itself goes into the dictionary, not a copy, so later changes to SeedID or
		// SeedCount are visible to anything that keeps the reference.
		wDic.Add("SeedData",this);
		GameObject obj = UIManager.LoadCommonWidget("WidgetSeedIcon", wDic).gameObject;
		
		return obj;
	}	

	//--------------------------------------
	//! デバッグ用のログ出力
	//--------------------------------------
	public void DumpLog(int i)
	{
	}

}
