using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// ギルド関係の通信
/// </summary>
public class APIAccessForGuild
{
	// 加入依頼・招待への返事（approvalT）
	public enum APPROVAL_TYPE
	{
		ALLOW = 1,		// 承認
		DENY = 2,		// 拒否
	}

	/// <summary>
	/// GUILD_USER_RECRUIT通信:リクエスト（自分が加入依頼をかけているギルド）
	/// addCReq が true なら他の通信にまとめる共通リクエストとして積みます
	/// </summary>
	public static void setRequestOnline_GUILD_USER_RECRUIT(APIRequest request, APIAccessParameter param)
	{
		bool addCReq = param != null && UIUtil.GetData(param.m_parameterDictionary, "addCReq", false);
		request.SetRequestId(APIRequest.REQUEST_ID.GUILD_USER_RECRUIT, addCReq);
	}

	/// <summary>
	/// GUILD_USER_RECRUIT通信:レスポンス
	/// </summary>
	public static void updateOnline_GUILD_USER_RECRUIT(APIRequestResult result)
	{
		JSONObject json = result.GetActivityResponse(APIRequest.REQUEST_ID.GUILD_USER_RECRUIT);
		if (json == null)
		{
			return;
		}

		GuildManager manager = Singleton<GuildManager>.Instance;
		manager.ClearJoinRequestingGuildList();
		JSONObject list = json.IsArray ? json : json.GetJSONObject("guildList");
		if (list == null || !list.IsArray)
		{
			return;
		}
		foreach (JSONObject guildJson in list.list)
		{
			manager.AddJoinRequestingGuildList(new GuildData(guildJson));
		}
	}
}
