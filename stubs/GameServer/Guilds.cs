// Stand-in for the game server's guild membership: a guild that a user creates (GUILD_CREATE, 220101, answered
// with result 1) is held by the server with the request's name, comment and settings and the user as its leader; from
// then on the user's player info (020001's playerInfo.guild) names it, and the guild's info and member list (220001,
// 220002 asked for its gdId) answer it, with its leader as its one member. The creation's reply carries the user's
// info (020001), as a reply may carry the common user info. A user who leaves a guild or breaks it up (220109, 220108)
// is in no guild from then on. A guild's settings that its leader edits (GUILD_UPDATE_INFO, 220102, answered with
// result 1: the request's gdId and the fields changed) are the guild's from then on, as a created guild's are: its info
// (220001 asked for its gdId) and the name of its members' guild (020001's playerInfo.guild) hold them. A join request
// that the guild has answered (GUILD_JOIN_REPLY, 220105) leaves the guild's join request list (220004, viewT 1); one
// allowed (approvalT 1) is a member of the guild's list (220002). An invite that the user has answered (GUILD_INVITE_REPLY,
// 220202, by the inviting guild's gdId) leaves the user's invites (220005) and their counts (220006: inviteCnt, and
// newInviteCnt for a new one, isN 1); one allowed (approvalT 1) puts the user in that guild (its 220005 row, one member
// more) from then on, as a created guild is its creator's, the user a member (role 0) of its list (220002) beside the
// members held for it.
// A member search by name (GUILD_SEARCH_MEMBER_CANDIDATE, 220007, sType 1) answers the candidates whose names hold the
// nickname asked for. The guild war's parties that a user sets (GUILD_WAR_SET_PARTY, 230102: deckData, a row of user
// monster ids a deck, 0 for an empty slot, and selectDeckNum) are its parties' reply (230101) from then on.
// A user's guild so kept is also that of its profile that another user asks for (020002's playerInfo.guild).
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.Json.Nodes;

sealed class Guilds
{
	// Each user's guild as the server has changed it: the guild's info, or null for none.
	readonly Dictionary<long, JsonObject> membership = new Dictionary<long, JsonObject>();
	int lastId = 1000;
	// The join requests answered, by the guild's id and the requester's: the answer (approvalT).
	readonly Dictionary<(string, string), int> answered = new Dictionary<(string, string), int>();
	// The invites that each user has answered, by the user and the inviting guild's id.
	readonly HashSet<(long, string)> invitesAnswered = new HashSet<(long, string)>();
	// Each user's guild war parties as it has set them.
	readonly Dictionary<long, JsonObject> warParties = new Dictionary<long, JsonObject>();
	// The guilds' settings as their leaders have edited them, by the guild's id: the fields changed.
	readonly Dictionary<string, JsonObject> edits = new Dictionary<string, JsonObject>();

	/// <summary>Applies the call's guild activities (list) to the user's membership and lays it over the results;
	/// data gives the data folder's reply to an id.</summary>
	public void Apply(JsonObject list, JsonObject results, long userId, Func<string, JsonNode> data)
	{
		lock (membership)
		{
			if (list["220101"] is JsonObject create && (int?)results["220101"]?["result"] == 1)
			{
				JsonObject player = (data("020001")["playerInfo"] as JsonObject) ?? new JsonObject();
				int id = ++lastId;
				membership[userId] = new JsonObject
				{
					["gdId"] = id, ["gdName"] = create["gdName"]?.DeepClone(), ["gdComm"] = create["gdComm"]?.DeepClone(),
					["moodT"] = create["moodT"]?.DeepClone(), ["timeT"] = create["timeT"]?.DeepClone(), ["setBf"] = create["setBf"]?.DeepClone(),
					["mCnt"] = 1, ["mMax"] = 30, ["leId"] = userId, ["leName"] = player["nickname"]?.DeepClone(), ["leLv"] = player["level"]?.DeepClone(),
					["iconId"] = player["leaderMonster"]?["monsterId"]?.DeepClone(), ["skinId"] = 0, ["mStatBf"] = 0,
					["roomId"] = "guild" + id, ["joinReqCnt"] = 0,
				};
				results["020001"] ??= data("020001");
			}
			if (list["220108"] != null || list["220109"] != null)
			{
				membership[userId] = null;
			}
			if (list["220102"] is JsonObject update && (int?)results["220102"]?["result"] == 1)
			{
				string id = update["gdId"]?.ToString();
				JsonObject edit = edits.TryGetValue(id, out JsonObject held) ? held : edits[id] = new JsonObject();
				JsonObject own = membership.GetValueOrDefault(userId);
				foreach (KeyValuePair<string, JsonNode> field in update.Where(f => f.Key != "gdId"))
				{
					edit[field.Key] = field.Value?.DeepClone();
					if (own?["gdId"]?.ToString() == id)
					{
						own[field.Key] = field.Value?.DeepClone();
					}
				}
			}
			if (results["220001"] is JsonObject shown && edits.TryGetValue(shown["gdId"]?.ToString() ?? "", out JsonObject settings))
			{
				foreach (KeyValuePair<string, JsonNode> field in settings)
				{
					shown[field.Key] = field.Value?.DeepClone();
				}
			}
			if (list["220105"] is JsonObject reply)
			{
				answered[(reply["gdId"]?.ToString(), reply["tageUsrId"]?.ToString())] = int.Parse(reply["approvalT"]?.ToString() ?? "0");
			}
			if (list["220202"] is JsonObject invite)
			{
				string id = invite["gdId"]?.ToString();
				invitesAnswered.Add((userId, id));
				if (invite["approvalT"]?.ToString() == "1" && (data("220005")["guildList"] as JsonArray)?.FirstOrDefault(g => g["gdId"]?.ToString() == id) is JsonObject inviting)
				{
					JsonObject entered = inviting.DeepClone().AsObject();
					entered.Remove("usComm");
					entered.Remove("isN");
					entered["mCnt"] = ((int?)inviting["mCnt"] ?? 0) + 1;
					entered["roomId"] = "guild" + id;
					entered["joinReqCnt"] = 0;
					membership[userId] = entered;
					results["020001"] ??= data("020001");
				}
			}
			if (list["220005"] != null && results["220005"]?["guildList"] is JsonArray invites)
			{
				foreach (JsonNode row in invites.Where(r => invitesAnswered.Contains((userId, r["gdId"]?.ToString()))).ToArray())
				{
					invites.Remove(row);
				}
			}
			if (results["220006"] is JsonObject counts && data("220005")["guildList"] is JsonArray invited)
			{
				JsonNode[] gone = invited.Where(r => invitesAnswered.Contains((userId, r["gdId"]?.ToString()))).ToArray();
				counts["inviteCnt"] = ((int?)counts["inviteCnt"] ?? 0) - gone.Length;
				counts["newInviteCnt"] = ((int?)counts["newInviteCnt"] ?? 0) - gone.Count(r => (int?)r["isN"] == 1);
			}
			if (list["220004"] is JsonObject asked && asked["viewT"]?.ToString() == "1" && results["220004"]?["memberList"] is JsonArray requests)
			{
				foreach (JsonNode row in requests.Where(r => answered.ContainsKey((asked["gdId"]?.ToString(), r["userId"]?.ToString()))).ToArray())
				{
					requests.Remove(row);
				}
				results["220004"]["joinReqCnt"] = requests.Count;
			}
			if (list["220007"] is JsonObject search && search["sType"]?.ToString() == "1" && results["220007"]?["memberList"] is JsonArray candidates)
			{
				string name = search["nickname"]?.ToString() ?? "";
				foreach (JsonNode row in candidates.Where(r => r["name"]?.ToString().Contains(name, StringComparison.OrdinalIgnoreCase) != true).ToArray())
				{
					candidates.Remove(row);
				}
			}
			if (list["220002"] is JsonObject members && results["220002"]?["memberList"] is JsonArray memberList && data("220004")["memberList"] is JsonArray joined)
			{
				foreach (JsonNode row in joined.Where(r => answered.GetValueOrDefault((members["gdId"]?.ToString(), r["userId"]?.ToString())) == 1))
				{
					JsonObject member = row.DeepClone().AsObject();
					member["guildId"] = members["gdId"]?.DeepClone();
					memberList.Add(member);
				}
			}
			if (list["230102"] is JsonObject set && set["deckData"] is JsonArray decks)
			{
				JsonArray deckList = new JsonArray();
				for (int i = 0; i < decks.Count; i++)
				{
					deckList.Add(new JsonObject { ["deckNum"] = i + 1, ["userMonsterIds"] = new JsonArray(decks[i].AsArray().Where(m => (int)m != 0).Select(m => (JsonNode)(int)m).ToArray()) });
				}
				warParties[userId] = new JsonObject { ["selectDeckNum"] = set["selectDeckNum"]?.DeepClone(), ["deckList"] = deckList };
			}
			if (list["230101"] != null && warParties.TryGetValue(userId, out JsonObject parties))
			{
				results["230101"] = parties.DeepClone();
			}
			if (results["020001"]?["playerInfo"] is JsonObject info)
			{
				LayOver(info, userId);
			}
			if (!membership.TryGetValue(userId, out JsonObject guild) || guild == null)
			{
				return;
			}
			if (Asks(list, "220001", guild))
			{
				results["220001"] = guild.DeepClone();
			}
			if (Asks(list, "220002", guild) && !Leads(guild, userId) && results["220002"]?["memberList"] is JsonArray guildMembers)
			{
				JsonObject player = (data("020001")["playerInfo"] as JsonObject) ?? new JsonObject();
				guildMembers.Add(new JsonObject
				{
					["userId"] = userId, ["name"] = player["nickname"]?.DeepClone(), ["lv"] = player["level"]?.DeepClone(),
					["mId"] = player["leaderMonster"]?["monsterId"]?.DeepClone(), ["role"] = 0, ["guildId"] = guild["gdId"]?.DeepClone(),
				});
			}
			else if (Asks(list, "220002", guild))
			{
				results["220002"] = new JsonObject
				{
					["memberList"] = new JsonArray(new JsonObject
					{
						["userId"] = userId, ["name"] = guild["leName"]?.DeepClone(), ["lv"] = guild["leLv"]?.DeepClone(),
						["mId"] = guild["iconId"]?.DeepClone(), ["role"] = 1, ["guildId"] = guild["gdId"]?.DeepClone(),
					}),
				};
			}
		}
	}

	/// <summary>Lays the user's guild as the server keeps it over a player info (the user's own, 020001's, or its profile
	/// that another user asks for) and returns it: the guild it created, none once it left, the name as its leader edited it.</summary>
	public JsonObject LayOver(JsonObject info, long userId)
	{
		lock (membership)
		{
			if (info["guild"] is JsonObject named && edits.TryGetValue(named["id"]?.ToString() ?? "", out JsonObject renamed) && renamed["gdName"] != null)
			{
				named["name"] = renamed["gdName"].DeepClone();
			}
			if (membership.TryGetValue(userId, out JsonObject guild))
			{
				info.Remove("guild");
				if (guild != null)
				{
					info["guild"] = new JsonObject
					{
						["id"] = guild["gdId"]?.DeepClone(), ["name"] = guild["gdName"]?.DeepClone(), ["roomId"] = guild["roomId"]?.DeepClone(),
						["role"] = Leads(guild, userId) ? 1 : 0, ["iconId"] = guild["iconId"]?.DeepClone(), ["skinId"] = 0, ["mStatBf"] = 0,
					};
				}
			}
			return info;
		}
	}

	static bool Leads(JsonObject guild, long userId)
	{
		return guild["leId"]?.ToString() == userId.ToString();
	}

	static bool Asks(JsonObject list, string id, JsonObject guild)
	{
		return list[id]?["gdId"]?.ToString() == guild["gdId"].ToString();
	}
}
