/*
 * Reads subjugation battle data from a JSONObject: boss type, boss level, key item id and a reward
 * list. A null json leaves every value at its default and EncounterFlag false. Any non-null json
 * sets EncounterFlag true, whether or not the keys are present, and missing keys read as 0.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// バトルデータ
/// 討伐戦用データ解析クラス
/// </summary>
public class BattleEncounterInfo {
	
	/// <summary>
	/// 討伐戦かどうか
	/// </summary>
	private bool encounterFlag;
	/// <summary>
	/// BOSSの種別
	/// </summary>
	private int bossType;
	/// <summary>
	/// Bossレベル
	/// </summary>
	private int bossLv;
	
	/// <summary>
	/// 報酬情報
	/// </summary>
	public List<RewardInfo> rewardInfoList = new List<RewardInfo>();
	
	/// <summary>
	/// コンストラクタ
	/// </summary>
	public BattleEncounterInfo(JSONObject json) {
		encounterFlag	= false;
		bossType			= 0;
		bossLv				= 0;
		
		rewardInfoList.Clear();
		
		if (json == null)
			return;
		
		//討伐戦判定
		bossType = json.GetInt ("bossType", 0);
		bossLv   = json.GetInt ("bossLv", 0);
		KeyItemId = json.GetInt("keyItemId", 0);
		
		//報酬取得
		JSONObject	rewardDataList	= json.GetJSONObject ("rewardList");
		// Rewards are parsed only when rewardList exists, is not the JSON null literal, is an
		// array and has at least one element. Otherwise the list stays empty, but the flag below
		// is still set.
		if(!(rewardDataList == null || rewardDataList.ToString() == "null" || !rewardDataList.IsArray || rewardDataList.Count <= 0)) {
			for(int ii=0; ii<rewardDataList.Count; ii++) {
				RewardInfo rewardInfo = new RewardInfo();
				rewardInfo.rewardType	= rewardDataList[ii].GetInt ("rewardType", 0);
				rewardInfo.num			= rewardDataList[ii].GetInt ("num", 0);
				rewardInfo.point		= rewardDataList[ii].GetInt ("point", 0);
				rewardInfoList.Add(rewardInfo);
			}
		}
		
		//Encounterです
		encounterFlag = true;
	}
	
	public bool EncounterFlag {
		get {
			return encounterFlag;
		}
		set {
			encounterFlag = value;
		}
	}
	
	public int BossType {
		get {
			return bossType;
		}
		set {
			bossType = value;
		}
	}
	
	public int BossLv {
		get {
			return bossLv;
		}
		set {
			bossLv = value;
		}
	}
	
	public int KeyItemId
	{
		get;
		set;
	}

	/// <summary>
	/// 討伐戦報酬構造体
	/// </summary>
	public struct RewardInfo {
		public int rewardType;
		public int num;
		public int point;
	}
}
