// Stand-in for the game server's profiles of the users that its own replies name (the guild's members and requests,
// the rankings' rows, the brothers): such a user's profile (020002 asked by its targetUserId) is its player info from
// the first row of the data folders' replies that names it (its userId and name), with the level, leader monster,
// frame (below 1 the first, as the client reads it) and title that the row holds.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.Json.Nodes;

static class Profiles
{
	/// <summary>The profile of the user that a reply of the data folders (dataDir, separated as PATH is) names, else null.</summary>
	public static JsonObject Named(long userId, string dataDir)
	{
		JsonObject row = dataDir.Split(Path.PathSeparator).Where(Directory.Exists).SelectMany(d => Directory.GetFiles(d, "*.json").OrderBy(f => f))
			.SelectMany(f => Rows(JsonNode.Parse(File.ReadAllText(f))))
			.FirstOrDefault(r => r["userId"]?.ToString() == userId.ToString() && (r["name"] ?? r["nickName"] ?? r["nickname"]) != null);
		if (row == null)
		{
			return null;
		}
		JsonNode monster = row["leaderMonster"]?.DeepClone()
			?? new JsonObject { ["monsterId"] = row["mId"]?.DeepClone(), ["skinId"] = row["skinId"]?.DeepClone() ?? 0, ["level"] = 1 };
		return new JsonObject
		{
			["playerInfo"] = new JsonObject
			{
				["userId"] = userId, ["userCode"] = userId.ToString(), ["nickname"] = (row["name"] ?? row["nickName"] ?? row["nickname"]).DeepClone(),
				["level"] = (row["lv"] ?? row["level"] ?? row["userRank"])?.DeepClone() ?? 1, ["description"] = "",
				["frameId"] = Math.Max(1, (int?)(row["frameId"] ?? row["fId"]) ?? 1), ["titleId"] = (row["titleId"] ?? row["tId"])?.DeepClone() ?? 0,
				["leaderMonster"] = monster,
			},
		};
	}

	/// <summary>The objects in a reply, at any depth.</summary>
	static IEnumerable<JsonObject> Rows(JsonNode node)
	{
		IEnumerable<JsonNode> children = node is JsonObject o ? o.Select(f => f.Value) : node is JsonArray a ? a : Enumerable.Empty<JsonNode>();
		return (node is JsonObject self ? new[] { self } : Enumerable.Empty<JsonObject>()).Concat(children.Where(c => c != null).SelectMany(Rows));
	}
}
