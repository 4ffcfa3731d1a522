/*
 * Parses one arena history entry from JSON in its constructor. Scalar fields fall back to 0 or an
 * empty string when missing. Each list that is present becomes a list of dictionaries keyed with
 * the names the party widgets read. The three lists and the leader monster are created before any
 * parsing, so they are never null, even for an empty entry.
 */
using System.Collections.Generic;

/// <summary>
/// One arena battle of the history list: the opponent, the result and the opponent's party. The
/// party lists hold the widget data that PopupPartyDetail reads (MonsterDataList, ArtifactDataList,
/// WeaponDataList).
/// </summary>
public class PvPHistory
{
	public int m_userId { get; private set; }				// 相手のユーザーID
	public string m_targetName { get; private set; }		// 相手の名前
	public LeaderMonsterData m_targetMonster { get; private set; }	// 相手のリーダーモンスター
	public int m_titleId { get; private set; }				// 相手の称号
	public int m_frameId { get; private set; }				// 相手のフレーム
	public int m_targetArenaClassId { get; private set; }	// 相手のクラス
	public bool m_IsNPC { get; private set; }				// 相手がNPC
	public double m_createUxTime { get; private set; }		// 対戦日時(UNIX時間)
	public int m_result { get; private set; }				// 結果(1:勝ち)
	public int m_CoinId { get; private set; }				// 獲得コインのアイテムID

	public List<Dictionary<string, object>> MonsterList { get; private set; }	// 相手のモンスター
	public List<Dictionary<string, object>> ArtifactList { get; private set; }	// 相手の神器
	public List<Dictionary<string, object>> WeaponList { get; private set; }	// 相手の禁具

	public PvPHistory(JSONObject _json)
	{
		MonsterList = new List<Dictionary<string, object>>();
		ArtifactList = new List<Dictionary<string, object>>();
		WeaponList = new List<Dictionary<string, object>>();
		m_targetName = string.Empty;
		// A leader built from (0, 0) keeps the property set when parsing stops early.
		m_targetMonster = new LeaderMonsterData(0, 0);
		// A null or JSON-null object leaves every field at its default.
		if (_json == null || _json.IsNull)
		{
			return;
		}

		m_userId = _json.GetInt("userId", 0);
		m_targetName = _json.GetString("targetName", string.Empty);
		JSONObject target = _json.GetJSONObject("targetMonster");
		// targetMonster may be a nested object or a bare ID; the ID form builds a leader from that
		// ID with 0 as its second value.
		m_targetMonster = target != null && target.IsObject ? new LeaderMonsterData(target) : new LeaderMonsterData(_json.GetInt("targetMonster", 0), 0);
		m_titleId = _json.GetInt("titleId", 0);
		m_frameId = _json.GetInt("frameId", 0);
		m_targetArenaClassId = _json.GetInt("targetArenaClassId", 0);
		// Only an exact 1 counts as NPC; any other value, or a missing key, gives false.
		m_IsNPC = _json.GetInt("isNpc", 0) == 1;
		m_createUxTime = _json.GetDouble("createUxTime", 0);
		m_result = _json.GetInt("result", 0);
		m_CoinId = _json.GetInt("coinId", 0);

		JSONObject monsters = _json.GetJSONObject("monsterList");
		if (monsters != null && !monsters.IsNull)
		{
			// Each element becomes one row in the server's order, with absent fields read as 0 or
			// false.
			for (int i = 0; i < monsters.Count; i++)
			{
				JSONObject monster = monsters[i];
				MonsterList.Add(new Dictionary<string, object>
				{
					{ "MonsterId", monster.GetInt("monsterId", 0) },
					{ "MonsterLv", monster.GetInt("level", 0) },
					{ "Soul", monster.GetInt("souls", 0) },
					{ "IsArousal", monster.GetInt("unlockFlg", 0) == 1 },
					{ "exUnlock", monster.GetInt("exUnlockFlg", 0) == 1 },
					{ "MonsterSkinId", monster.GetInt("skinId", 0) },
				});
			}
		}

		JSONObject artifacts = _json.GetJSONObject("artifactList");
		if (artifacts != null && !artifacts.IsNull)
		{
			for (int i = 0; i < artifacts.Count; i++)
			{
				JSONObject artifact = artifacts[i];
				ArtifactList.Add(new Dictionary<string, object>
				{
					{ "artifactId", artifact.GetInt("artifactId", 0) },
					{ "level", artifact.GetInt("level", 0) },
					{ "index", i },
				});
			}
		}

		JSONObject weapons = _json.GetJSONObject("weaponList");
		if (weapons != null && !weapons.IsNull)
		{
			for (int i = 0; i < weapons.Count; i++)
			{
				JSONObject weapon = weapons[i];
				// Weapons carry only an ID and a soul value, with no index, unlike artifacts.
				WeaponList.Add(new Dictionary<string, object>
				{
					{ "weaponId", weapon.GetInt("weaponId", 0) },
					{ "soul", weapon.GetInt("soul", 0) },
				});
			}
		}
	}
}
