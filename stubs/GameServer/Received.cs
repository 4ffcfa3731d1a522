// Stand-in for what the game server keeps of a user's receipts and entries, each user's own:
// - the news presents received (INFORMATION_GET_PRESENT, 900002: the news of its userInfoIds, or every news of the
//   list, 900001, when it names none) are answered with their prizes, a row each (detailList), and leave the news list
//   (900001's infoList rows lose their prizeList, from which the client offers the receive), so a present is received
//   once;
// - the missions whose prizes are received (MISSION_PRIZE_RECEIVE, 100002: missionInfoList's eventType, missionId and
//   segmentId) are no longer cleared in the mission list (100001: their aBf's Clear bit, 64, off, by which the client
//   counts the missions to receive, and its AlreadyReceive bit, 128, on);
// - a championship entry (CHAMPIONSHIP_MATCH_ENTRY, 190302) enters the user in today's match: the entry's reply and the
//   match status (190301) from then on are 190301's with status 2 (OK_ENTRIED), an entry id and the match's times,
//   today's start to its end (the client counts the user entered until resultUxTime).
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.Json.Nodes;

sealed class Received
{
	// The news whose presents each user has received, by their userInfoId.
	readonly Dictionary<long, HashSet<string>> news = new Dictionary<long, HashSet<string>>();
	// The missions whose prizes each user has received: eventType, missionId and segmentId.
	readonly Dictionary<long, HashSet<(string, string, string)>> missions = new Dictionary<long, HashSet<(string, string, string)>>();
	// Each user's championship entry: the match status fields that it sets.
	readonly Dictionary<long, JsonObject> entries = new Dictionary<long, JsonObject>();

	/// <summary>Keeps the call's receipts and entry (list) as the user's and lays them over the results; data gives the
	/// data folder's reply to an id.</summary>
	public void Apply(JsonObject list, JsonObject results, long userId, Func<string, JsonNode> data)
	{
		lock (news)
		{
			HashSet<string> got = news.TryGetValue(userId, out HashSet<string> held) ? held : news[userId] = new HashSet<string>();
			if (list["900002"] is JsonObject receive && data("900001")["infoList"] is JsonArray infoList)
			{
				string[] asked = (receive["userInfoIds"] as JsonArray)?.Select(id => id.ToString()).ToArray();
				JsonArray details = new JsonArray();
				foreach (JsonNode info in infoList.Where(i => asked == null || asked.Contains(i["userInfoId"]?.ToString())))
				{
					if (got.Add(info["userInfoId"]?.ToString()) && info["prizeList"] is JsonArray prizes)
					{
						foreach (JsonNode prize in prizes)
						{
							details.Add(new JsonObject
							{
								["assetCategoryId"] = prize["assetCategoryId"]?.DeepClone(), ["assetNum"] = prize["assetNum"]?.DeepClone(),
								["assetValue"] = prize["assetValue"]?.DeepClone(), ["message"] = info["title"]?.DeepClone(), ["updateTime"] = info["openTime"]?.DeepClone(),
							});
						}
					}
				}
				results["900002"]["detailList"] = details;
			}
			if (results["900001"]?["infoList"] is JsonArray shown)
			{
				foreach (JsonNode info in shown.Where(i => got.Contains(i["userInfoId"]?.ToString())))
				{
					info.AsObject().Remove("prizeList");
				}
			}

			HashSet<(string, string, string)> done = missions.TryGetValue(userId, out var kept) ? kept : missions[userId] = new HashSet<(string, string, string)>();
			if (list["100002"]?["missionInfoList"] is JsonArray prized)
			{
				foreach (JsonNode mission in prized)
				{
					done.Add((mission["eventType"]?.ToString(), mission["missionId"]?.ToString(), mission["segmentId"]?.ToString()));
				}
			}
			if (results["100001"] is JsonObject missionList)
			{
				foreach (JsonNode mission in missionList.Select(tab => tab.Value).OfType<JsonArray>().SelectMany(tab => tab)
					.Where(m => done.Contains((m["eType"]?.ToString(), m["miId"]?.ToString(), m["segId"]?.ToString()))))
				{
					mission["aBf"] = (((int?)mission["aBf"] ?? 0) & ~64) | 128;
				}
			}

			if (entries.TryGetValue(userId, out JsonObject entry) && (long)entry["resultUxTime"] < DateTimeOffset.UtcNow.ToUnixTimeSeconds())
			{
				entries.Remove(userId);
			}
			if (list["190302"] != null && !entries.ContainsKey(userId))
			{
				DateTimeOffset today = new DateTimeOffset(DateTime.Today);
				entries[userId] = new JsonObject
				{
					["status"] = 2, ["championshipMatchEntryId"] = userId + "-" + today.ToString("yyyyMMdd"), ["segmentId"] = today.ToString("yyyyMMdd"),
					["startUxTime"] = today.ToUnixTimeSeconds(), ["endUxTime"] = today.AddDays(1).ToUnixTimeSeconds() - 1,
					["resultUxTime"] = today.AddDays(1).ToUnixTimeSeconds() - 1,
				};
			}
			foreach (string id in new[] { "190301", "190302" }.Where(id => list[id] != null && entries.ContainsKey(userId)))
			{
				JsonObject status = data("190301").AsObject();
				foreach (KeyValuePair<string, JsonNode> field in entries[userId])
				{
					status[field.Key] = field.Value?.DeepClone();
				}
				results[id] = status;
			}
		}
	}
}
