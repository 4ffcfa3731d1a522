/*
 * Pairs a monster ID with its key; both stay 0 unless the JSON object exists and has monsterId.
 */
using UnityEngine;

public class WorldSingleMonsterData
{
	/// <summary>
	/// モンスターID
	/// </summary>
	public int monsterId;
	
	/// <summary>
	/// モンスターキー 現段階の実装ではwaveNumberに相当する
	/// </summary>
	public int monsterKey;


	public WorldSingleMonsterData(JSONObject _json, int _key)
	{
		if(_json != null && _json.HasField("monsterId"))
		{
			this.monsterKey = _key;
			this.monsterId 	= _json.GetInt("monsterId", 0);
		}
	}
}
