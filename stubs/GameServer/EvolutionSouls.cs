// Stand-in for the game server's souls offered to an evolution (MONSTER_EVOLUTION_SOUL, 010305): for the user's monster
// asked (baseMonster, a row of 020101's userMonsterList), each count of souls that can be added, from 1 up while the
// monster's soul piece group (MonsterTable's soul_piece_group_id_) has a row for each soul level past the monster's own
// souls and the user holds (020106) the pieces that those levels' rows ask together; each costs that many times the
// master constant EVOLUTION_SOUL_MANA in mana. A monster with no group, or a user short of the first level's pieces, is
// offered none.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.Json.Nodes;

static class EvolutionSouls
{
	const string Tables = "asset/DataBaseAsset/";

	/// <summary>010305's reply to the request; data gives the data folders' file of a name (without .json).</summary>
	public static JsonObject Offer(JsonObject request, Func<string, JsonNode> data)
	{
		JsonArray offer = new JsonArray();
		JsonNode monster = (data("020101")["userMonsterList"] as JsonArray)?.FirstOrDefault(m => m["userMonsterId"]?.ToString() == request["baseMonster"]?.ToString());
		JsonNode master = Rows(data, "MonsterTable").FirstOrDefault(m => m["monster_id_"]?.ToString() == monster?["monsterId"]?.ToString());
		int group = (int?)master?["soul_piece_group_id_"] ?? 0;
		JsonNode pieces = data("020106")["userMonsterSoulPieceList"];
		int[] ids = (pieces?["monsterSoulPieceIds"] as JsonArray)?.Select(n => (int)n).ToArray() ?? new int[0];
		int[] nums = (pieces?["nums"] as JsonArray)?.Select(n => (int)n).ToArray() ?? new int[0];
		int mana = (int?)Rows(data, "ConstantNumberTable").FirstOrDefault(c => (string)c["name_"] == "EVOLUTION_SOUL_MANA")?["value_"] ?? 0;
		Dictionary<int, int> needed = new Dictionary<int, int>();
		JsonObject[] rows = group == 0 ? new JsonObject[0] : Rows(data, "MonsterSoulPieceGroupTable").Where(r => (int)r["group_id_"] == group).ToArray();
		for (int soul = 1; ; soul++)
		{
			int level = ((int?)monster?["souls"] ?? 0) + soul;
			JsonObject[] levelRows = rows.Where(r => (int)r["souls_"] == level).ToArray();
			foreach (JsonObject row in levelRows)
			{
				int piece = (int)row["monster_soul_piece_id_"];
				needed[piece] = needed.GetValueOrDefault(piece) + (int)row["num_"];
			}
			if (levelRows.Length == 0 || needed.Any(n => Array.IndexOf(ids, n.Key) < 0 || nums[Array.IndexOf(ids, n.Key)] < n.Value))
			{
				break;
			}
			// assetCategoryId 4: mana (AssetData.CATEGORY.GAME_MONEY).
			offer.Add(new JsonObject { ["soul"] = soul, ["assetCategoryId"] = 4, ["assetValue"] = 0, ["assetNum"] = soul * mana });
		}
		return new JsonObject { ["monsterEvolutionSoulList"] = offer };
	}

	static IEnumerable<JsonObject> Rows(Func<string, JsonNode> data, string table)
	{
		return (data(Tables + table + ".unity3d/" + table)["data_list"] as JsonArray)?.OfType<JsonObject>() ?? Enumerable.Empty<JsonObject>();
	}
}
