/*
 * Collects gacha drop entries keyed by monster ID from one or more responses; a later entry for
 * the same monster replaces the earlier one, across calls as well.
 */
using UnityEngine;

using System.Collections.Generic;
//モンスターのドロップ情報
public class MonsterDropInfo
{

	public Dictionary<int,MonsterDropInfoItem> MonsterDropList = new Dictionary<int, MonsterDropInfoItem>();

	public MonsterDropInfo(){

	}

	public void AddInfo(JSONObject json){
		if(json ==null){return ;}
		JSONObject drop = json.GetJSONObject("dropPositionList");
		if(drop == null){ return ;}

		// Only an array "dropPositionList" is read; anything else returns without clearing
		// existing entries.
		if(drop.IsArray != true){return ;}
		for(int i = 0 ; i < drop.Count ; i ++){
			MonsterDropInfoItem add = new MonsterDropInfoItem(drop[i]);

			if(MonsterDropList.ContainsKey(add.monsterId)){
				MonsterDropList[add.monsterId] = add;
			}else{
				MonsterDropList.Add(add.monsterId,add );
			}

		}

	}


	public MonsterDropInfoItem GetDropInfoItem(int _monsterID){
	
		if ( MonsterDropList.ContainsKey(_monsterID) == false ) {
			return null;
		}
		return MonsterDropList[ _monsterID ];
	}
}
