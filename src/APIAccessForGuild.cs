/*
 * Translates guild screens' parameter dictionaries into guild request ids and parameters on an
 * APIRequest, and writes the matching responses into the GuildManager singleton. Several builders
 * put more than one request id on a single request: GUILD_INFO can add the member list and
 * activity log, and the join family adds the active profile and the recruit list. The matching
 * response handlers then read every stacked response from the same result. Whether a response
 * belongs to the player's own guild is not read from the response itself. It is taken from the
 * isSelf value the server echoes back in the request data, so a builder that wants the own-guild
 * branch must send isSelf. List responses always replace the stored list rather than merge into
 * it, and a missing or non-array list leaves the stored data untouched.
 */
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
		/// <summary>
		/// These are the approvalT codes. Both target-user and join builders add approvalT only
		/// when the key exists in the parameter dictionary, so leaving the key out is different
		/// from sending either answer.
		/// </summary>
		ALLOW = 1,		// 承認
		DENY = 2,		// 拒否
	}

	// 返信でリストを示すキー（GUILD_USER_RECRUIT の guildList と同じ作り）
	const string KEY_GUILD_LIST = "guildList";
	/// <summary>
	/// The member list, the recruit list and the candidate search all read their arrays under this
	/// one key.
	/// </summary>
	const string KEY_MEMBER_LIST = "memberList";
	/// <summary>
	/// The log array sits under this key inside the GUILD_MEMBER_ACTIVITY_LOG response, not at its
	/// top level.
	/// </summary>
	const string KEY_LOG_LIST = "logList";
	// 自ギルドへの加入申請数・結果の種別
	const string KEY_JOIN_REQ_CNT = "joinReqCnt";
	/// <summary>
	/// The edit, invite-request and join handlers read this key. A missing key or a missing
	/// response becomes 0, and that 0 is cast into each result enum.
	/// </summary>
	const string KEY_RESULT = "result";
	// 自分への招待の数・そのうち新しいもの（GUILD_USER_RECRUIT の返信：ワールドマップのブラザーボタンとバッジ）
	const string KEY_INVITE_CNT = "inviteCnt";
	/// <summary>
	/// updateOnline_GUILD_USER_RECRUIT reads both counts before it checks for the guild list, so
	/// the counts are still updated when the list is absent.
	/// </summary>
	const string KEY_NEW_INVITE_CNT = "newInviteCnt";

	/// <summary>
	/// A missing key yields 0, so for example an absent gdId is still sent as gdId 0 rather than
	/// left out.
	/// </summary>
	static int GetInt(APIAccessParameter param, string key)
	{
		return UIUtil.GetData(param.m_parameterDictionary, key, 0);
	}

	// 自ギルドの情報か（サーバーは reqData でリクエストを返すので、返信側はそこから読みます）
	static bool IsSelf(APIRequestResult result, APIRequest.REQUEST_ID id)
	{
		// This reads the request the server echoed back for id, not the response. If that id was
		// not part of this exchange, req is null and the data is treated as another guild's.
		JSONObject req = result.GetActivityRequest(id);
		// Only a value above 0 counts. A builder sends 1 for true and 0 for false, and a missing
		// field also gives 0.
		return req != null && req.GetInt("isSelf", 0) > 0;
	}

	/// <summary>
	/// GUILD_INFO通信:リクエスト（ギルド基本情報。addMLReq でメンバー、addALReq で活動ログも取ります）
	/// </summary>
	public static void setRequestOnline_GUILD_INFO(APIRequest request, APIAccessParameter param)
	{
		int gdId = GetInt(param, "gdId");
		// The screen passes a bool, but the wire value is an int: true is sent as 1 and false as
		// 0.
		int isSelf = UIUtil.GetData(param.m_parameterDictionary, "isSelf", false) ? 1 : 0;
		request.AddRequestParam("gdId", gdId);
		request.AddRequestParam("isSelf", isSelf);
		// Each sub-request gets its parameters added just before its own SetRequestId. For that
		// reason gdId is added again before every later id instead of being shared.
		request.SetRequestId(APIRequest.REQUEST_ID.GUILD_INFO);

		// The member list needs isSelf too, because updateOnline_GUILD_MEMBER_LIST uses IsSelf on
		// its own echoed request to pick which list to refill.
		if (UIUtil.GetData(param.m_parameterDictionary, "addMLReq", false))
		{
			request.AddRequestParam("gdId", gdId);
			request.AddRequestParam("isSelf", isSelf);
			request.SetRequestId(APIRequest.REQUEST_ID.GUILD_MEMBER_LIST);
		}
		// The activity log is sent only gdId. Its response is read by updateOnline_GUILD_INFO and
		// never passes through IsSelf.
		if (UIUtil.GetData(param.m_parameterDictionary, "addALReq", false))
		{
			request.AddRequestParam("gdId", gdId);
			request.SetRequestId(APIRequest.REQUEST_ID.GUILD_MEMBER_ACTIVITY_LOG);
		}
	}

	/// <summary>
	/// GUILD_INFO通信:レスポンス（自ギルドなら自分のギルドと加入申請数、他なら表示用のギルドへ）
	/// </summary>
	public static void updateOnline_GUILD_INFO(APIRequestResult result)
	{
		JSONObject json = result.GetActivityResponse(APIRequest.REQUEST_ID.GUILD_INFO);
		// A response without a guild id leaves both the own and the other guild untouched. Member
		// and log processing below still runs in that case.
		if (json != null && json.HasField(GuildData.KEY_GDID))
		{
			GuildManager manager = Singleton<GuildManager>.Instance;
			if (IsSelf(result, APIRequest.REQUEST_ID.GUILD_INFO))
			{
				manager.SetMyGuild(new GuildData(json));
				// The pending join-request count comes only with the own guild's info. It becomes
				// 0 when the field is absent.
				manager.OtherJoinReqCntForMyGuild = json.GetInt(KEY_JOIN_REQ_CNT, 0);
			}
			else
			{
				manager.SetOtherGuild(new GuildData(json));
			}
		}

		// This is a no-op when addMLReq was not set, because GetList returns null when no
		// GUILD_MEMBER_LIST response exists.
		updateOnline_GUILD_MEMBER_LIST(result);

		JSONObject logs = result.GetActivityResponse(APIRequest.REQUEST_ID.GUILD_MEMBER_ACTIVITY_LOG);
		// A missing log response or a missing logList field both end here as null, and then no
		// logs are added.
		logs = (logs != null) ? logs.GetJSONObject(KEY_LOG_LIST) : null;
		if (logs != null && logs.IsArray)
		{
			foreach (JSONObject logJson in logs.list)
			{
				// Each entry is rebuilt as an ACTIVITY log with no button and 0 in the
				// sixth-from-last slot, and UserId is cast to uint. Entries are appended to what
				// the manager already holds, because nothing in this method clears the logs first.
				ChatLogData log = new ChatLogData(logJson);
				Singleton<GuildManager>.Instance.AddActivityLog(new ChatLogData(log.Id, (uint)log.UserId, log.Msg, log.LeaderMonster, log.LeaderSkin,
					log.Name, 0, log.Time, ChatLogData.LogType.ACTIVITY, ChatLogData.BtnType.NONE));
			}
		}
	}

	/// <summary>
	/// GUILD_MEMBER_LIST通信:リクエスト
	/// </summary>
	public static void setRequestOnline_GUILD_MEMBER_LIST(APIRequest request, APIAccessParameter param)
	{
		// With no gdId and no isSelf in param, this asks for guild 0 as another guild's list.
		request.AddRequestParam("gdId", GetInt(param, "gdId"));
		request.AddRequestParam("isSelf", UIUtil.GetData(param.m_parameterDictionary, "isSelf", false) ? 1 : 0);
		request.SetRequestId(APIRequest.REQUEST_ID.GUILD_MEMBER_LIST);
	}

	/// <summary>
	/// GUILD_MEMBER_LIST通信:レスポンス（自ギルドのメンバーか、他ギルドのメンバーに置き換え）
	/// </summary>
	public static void updateOnline_GUILD_MEMBER_LIST(APIRequestResult result)
	{
		// GetList returns null both when the response is missing and when its list is not an
		// array. In either case the stored members are left as they were.
		JSONObject list = GetList(result, APIRequest.REQUEST_ID.GUILD_MEMBER_LIST, KEY_MEMBER_LIST);
		if (list == null)
		{
			return;
		}

		GuildManager manager = Singleton<GuildManager>.Instance;
		bool isSelf = IsSelf(result, APIRequest.REQUEST_ID.GUILD_MEMBER_LIST);
		// Only the list about to be refilled is cleared. An empty array therefore leaves that list
		// empty, while the other guild's list keeps its entries.
		if (isSelf)
		{
			manager.ClearMyGuildMemberList();
		}
		else
		{
			manager.ClearOtherGuildMemberList();
		}
		foreach (JSONObject memberJson in list.list)
		{
			if (isSelf)
			{
				manager.AddMyGuildMemberList(new GuildMemberData(memberJson));
			}
			else
			{
				manager.AddOtherGuildMemberList(new GuildMemberData(memberJson));
			}
		}
	}

	/// <summary>
	/// GUILD_LIST通信:リクエスト（sType: おすすめ / 名前 sGdName / 条件 sMoodT sTimeT sSetBf）
	/// </summary>
	public static void setRequestOnline_GUILD_LIST(APIRequest request, APIAccessParameter param)
	{
		// With no sType the search defaults to RECOMMEND, which sends sType alone and no other
		// search fields.
		GuildManager.GSEARCH_TYPE sType = UIUtil.GetData(param.m_parameterDictionary, "sType", GuildManager.GSEARCH_TYPE.RECOMMEND);
		request.AddRequestParam("sType", (int)sType);
		if (sType == GuildManager.GSEARCH_TYPE.NAME)
		{
			// A missing name is sent as an empty string, not omitted.
			request.AddRequestParam("sGdName", UIUtil.GetData(param.m_parameterDictionary, "sGdName", string.Empty));
		}
		else if (sType == GuildManager.GSEARCH_TYPE.CONDITION)
		{
			// The three condition values are each sent as 0 when absent from param.
			request.AddRequestParam("sMoodT", GetInt(param, "sMoodT"));
			request.AddRequestParam("sTimeT", GetInt(param, "sTimeT"));
			request.AddRequestParam("sSetBf", GetInt(param, "sSetBf"));
		}
		request.SetRequestId(APIRequest.REQUEST_ID.GUILD_LIST);
	}

	/// <summary>
	/// GUILD_LIST通信:レスポンス
	/// </summary>
	public static void updateOnline_GUILD_LIST(APIRequestResult result)
	{
		JSONObject list = GetList(result, APIRequest.REQUEST_ID.GUILD_LIST, KEY_GUILD_LIST);
		if (list == null)
		{
			return;
		}

		GuildManager manager = Singleton<GuildManager>.Instance;
		JSONObject req = result.GetActivityRequest(APIRequest.REQUEST_ID.GUILD_LIST);
		// The search type is taken from the echoed request rather than from the response. It falls
		// back to the enum value 0 when no request was echoed.
		manager.LastSearchTypeGuild = (GuildManager.GSEARCH_TYPE)((req != null) ? req.GetInt("sType", 0) : 0);
		// Results replace the previous search entirely. An empty array therefore leaves no
		// results.
		manager.ClearSearchGuildResult();
		foreach (JSONObject guildJson in list.list)
		{
			manager.AddSearchGuildResultList(new GuildData(guildJson));
		}
	}

	/// <summary>
	/// GUILD_RECRUIT_LIST通信:リクエスト（viewT: 加入申請 / 招待中）
	/// </summary>
	public static void setRequestOnline_GUILD_RECRUIT_LIST(APIRequest request, APIAccessParameter param)
	{
		request.AddRequestParam("gdId", GetInt(param, "gdId"));
		request.AddRequestParam("viewT", GetInt(param, "viewT"));
		request.SetRequestId(APIRequest.REQUEST_ID.GUILD_RECRUIT_LIST);
	}

	/// <summary>
	/// GUILD_RECRUIT_LIST通信:レスポンス
	/// </summary>
	public static void updateOnline_GUILD_RECRUIT_LIST(APIRequestResult result)
	{
		JSONObject list = GetList(result, APIRequest.REQUEST_ID.GUILD_RECRUIT_LIST, KEY_MEMBER_LIST);
		JSONObject req = result.GetActivityRequest(APIRequest.REQUEST_ID.GUILD_RECRUIT_LIST);
		// Both parts are required here. Without the echoed request there is no viewT, so the code
		// cannot tell which list the entries belong to.
		if (list == null || req == null)
		{
			return;
		}

		GuildManager manager = Singleton<GuildManager>.Instance;
		// viewT selects the list: applications to the guild or outstanding invitations. Only the
		// list for that view is cleared and refilled.
		GuildManager.VIEW_TYPE vType = (GuildManager.VIEW_TYPE)req.GetInt("viewT", 0);
		manager.ClearRecruitList(vType);
		foreach (JSONObject memberJson in list.list)
		{
			manager.AddRecruitList(new GuildMemberData(memberJson), vType);
		}
		// The response is known to be non-null here because GetList returned a list from it. A
		// missing count still becomes 0.
		manager.OtherJoinReqCntForMyGuild = result.GetActivityResponse(APIRequest.REQUEST_ID.GUILD_RECRUIT_LIST).GetInt(KEY_JOIN_REQ_CNT, 0);
	}

	/// <summary>
	/// GUILD_SEARCH_MEMBER_CANDIDATE通信:リクエスト（sType: 名前 nickname / おすすめ）
	/// </summary>
	public static void setRequestOnline_GUILD_SEARCH_MEMBER_CANDIDATE(APIRequest request, APIAccessParameter param)
	{
		// With no sType this defaults to RECOMMEND, and only a NAME search adds nickname.
		GuildManager.USEARCH_TYPE sType = UIUtil.GetData(param.m_parameterDictionary, "sType", GuildManager.USEARCH_TYPE.RECOMMEND);
		request.AddRequestParam("sType", (int)sType);
		if (sType == GuildManager.USEARCH_TYPE.NAME)
		{
			request.AddRequestParam("nickname", UIUtil.GetData(param.m_parameterDictionary, "nickname", string.Empty));
		}
		request.SetRequestId(APIRequest.REQUEST_ID.GUILD_SEARCH_MEMBER_CANDIDATE);
	}

	/// <summary>
	/// GUILD_SEARCH_MEMBER_CANDIDATE通信:レスポンス
	/// </summary>
	public static void updateOnline_GUILD_SEARCH_MEMBER_CANDIDATE(APIRequestResult result)
	{
		JSONObject list = GetList(result, APIRequest.REQUEST_ID.GUILD_SEARCH_MEMBER_CANDIDATE, KEY_MEMBER_LIST);
		if (list == null)
		{
			return;
		}

		GuildManager manager = Singleton<GuildManager>.Instance;
		manager.ClearSearchGuildMemberResult();
		foreach (JSONObject memberJson in list.list)
		{
			manager.AddSearchGuildMemberResultList(new GuildMemberData(memberJson));
		}
	}

	/// <summary>
	/// GUILD_CREATE通信:リクエスト（createGD の名前・コメント・特徴・活動時間・加入設定）
	/// </summary>
	public static void setRequestOnline_GUILD_CREATE(APIRequest request, APIAccessParameter param)
	{
		// createGD must be set. gd is used without a null check, and every field is sent even when
		// empty or zero.
		GuildData gd = UIUtil.GetData<GuildData>(param.m_parameterDictionary, "createGD", null);
		request.AddRequestParam(GuildData.KEY_GDNAME, gd.GuildName);
		request.AddRequestParam(GuildData.KEY_GDCOMMENT, gd.GuildComment);
		// Enums are sent as their int values.
		request.AddRequestParam(GuildData.KEY_MOODTYPE, (int)gd.MoodType);
		request.AddRequestParam(GuildData.KEY_TIMETYPE, (int)gd.TimeType);
		request.AddRequestParam(GuildData.KEY_SETTING_BF, gd.SettingBf);
		request.SetRequestId(APIRequest.REQUEST_ID.GUILD_CREATE);
	}

	/// <summary>
	/// GUILD_UPDATE_INFO通信:リクエスト（updateGD は変更前との差分：変わった項目だけ送ります）
	/// </summary>
	public static void setRequestOnline_GUILD_UPDATE_INFO(APIRequest request, APIAccessParameter param)
	{
		// updateGD carries only the changes. Each field below has a value meaning "unchanged", and
		// a field holding that value is left out of the request, while the guild id is always
		// sent.
		GuildData gd = UIUtil.GetData<GuildData>(param.m_parameterDictionary, "updateGD", null);
		request.AddRequestParam(GuildData.KEY_GDID, gd.GuildId);
		// An empty name or comment means unchanged, so an empty string is never sent through this
		// path.
		if (!string.IsNullOrEmpty(gd.GuildName))
		{
			request.AddRequestParam(GuildData.KEY_GDNAME, gd.GuildName);
		}
		if (!string.IsNullOrEmpty(gd.GuildComment))
		{
			request.AddRequestParam(GuildData.KEY_GDCOMMENT, gd.GuildComment);
		}
		// MOOD_TYPE.NONE and TIME_TYPE.NONE mean unchanged.
		if (gd.MoodType != GuildData.MOOD_TYPE.NONE)
		{
			request.AddRequestParam(GuildData.KEY_MOODTYPE, (int)gd.MoodType);
		}
		if (gd.TimeType != GuildData.TIME_TYPE.NONE)
		{
			request.AddRequestParam(GuildData.KEY_TIMETYPE, (int)gd.TimeType);
		}
		// Any negative SettingBf means unchanged. A value of 0 is sent, while -1 is left out.
		if (gd.SettingBf >= 0)
		{
			request.AddRequestParam(GuildData.KEY_SETTING_BF, gd.SettingBf);
		}
		request.SetRequestId(APIRequest.REQUEST_ID.GUILD_UPDATE_INFO);
	}

	/// <summary>
	/// GUILD_CREATE / GUILD_UPDATE_INFO通信:レスポンス（結果の種別）
	/// </summary>
	public static void updateOnline_GUILD_EDIT(APIRequestResult result, APIRequest.REQUEST_ID id)
	{
		JSONObject json = result.GetActivityResponse(id);
		// The REQUEST_ID is passed in, so GUILD_CREATE and GUILD_UPDATE_INFO share this one
		// handler. A missing response stores the result value 0.
		Singleton<GuildManager>.Instance.GuildEditResult = (GuildManager.RESULT_EDIT_TYPE)((json != null) ? json.GetInt(KEY_RESULT, 0) : 0);
	}

	/// <summary>
	/// 対象ユーザーへの操作（加入依頼への返答・追放・招待の取り消し・権限変更・招待）のリクエスト
	/// </summary>
	public static void setRequestOnline_GUILD_TARGET_USER(APIRequest request, APIAccessParameter param, APIRequest.REQUEST_ID id)
	{
		Dictionary<string, object> dict = param.m_parameterDictionary;
		// gdId and tageUsrId are always sent, each as 0 when absent.
		request.AddRequestParam("gdId", GetInt(param, "gdId"));
		request.AddRequestParam("tageUsrId", GetInt(param, "tageUsrId"));
		// The optional fields are tested with ContainsKey. A key holding 0 is therefore still
		// sent, while an absent key is not.
		if (dict.ContainsKey("approvalT"))
		{
			request.AddRequestParam("approvalT", GetInt(param, "approvalT"));
		}
		if (dict.ContainsKey("roleT"))
		{
			request.AddRequestParam("roleT", GetInt(param, "roleT"));
		}
		// The invite comment defaults to an empty string when its stored value cannot be read, but
		// it is only sent when the key exists.
		if (dict.ContainsKey(GuildData.KEY_USER_INVITE_COMMENT))
		{
			request.AddRequestParam(GuildData.KEY_USER_INVITE_COMMENT, UIUtil.GetData(dict, GuildData.KEY_USER_INVITE_COMMENT, string.Empty));
		}
		request.SetRequestId(id);
	}

	/// <summary>
	/// GUILD_LEAVE / GUILD_BREAK_UP通信:リクエスト（自分のギルド gdId から抜ける・解散する）
	/// </summary>
	public static void setRequestOnline_GUILD_LEAVE(APIRequest request, APIAccessParameter param, APIRequest.REQUEST_ID id)
	{
		request.AddRequestParam("gdId", GetInt(param, "gdId"));
		request.SetRequestId(id);
	}

	/// <summary>
	/// GUILD_LEAVE / GUILD_BREAK_UP通信:レスポンス（ギルドに所属していない状態に戻します：IsInGuild はギルドIDで見ます）
	/// </summary>
	public static void updateOnline_GUILD_LEAVE(APIRequestResult result)
	{
		// The response is not read here. Any result under these ids resets the client to the "not
		// in a guild" state.
		GuildManager manager = Singleton<GuildManager>.Instance;
		manager.SetMyGuild(new GuildData());
		manager.SetSelfMember(new GuildMemberData());
		manager.ClearMyGuildMemberList();
		manager.ClearActivityLogs();
		// The guild chat room id is cleared together with the guild data.
		masterDataManager.Instance.userDataInfo.GuildRoomId = string.Empty;
	}

	/// <summary>
	/// GUILD_INVITE_REQUEST通信:レスポンス（結果の種別）
	/// </summary>
	public static void updateOnline_GUILD_INVITE_REQUEST(APIRequestResult result)
	{
		JSONObject json = result.GetActivityResponse(APIRequest.REQUEST_ID.GUILD_INVITE_REQUEST);
		// A missing response stores the result value 0.
		Singleton<GuildManager>.Instance.GuildInviteReqResult = (GuildManager.RESULT_INVITE_REQ_TYPE)((json != null) ? json.GetInt(KEY_RESULT, 0) : 0);
	}

	/// <summary>
	/// GUILD_JOIN_REQUEST / GUILD_JOIN_CANCEL / GUILD_INVITE_REPLY通信:リクエスト
	/// 加入依頼の一覧（GUILD_USER_RECRUIT）と、加入時にギルドチャットへ出す自分の活動情報（GUILD_USER_ACTIVE_PROFILE）を一緒に取ります
	/// </summary>
	public static void setRequestOnline_GUILD_JOIN(APIRequest request, APIAccessParameter param, APIRequest.REQUEST_ID id)
	{
		Dictionary<string, object> dict = param.m_parameterDictionary;
		request.AddRequestParam("gdId", GetInt(param, "gdId"));
		// tageUsrId and approvalT are optional here. A plain join request sends only gdId.
		if (dict.ContainsKey("tageUsrId"))
		{
			request.AddRequestParam("tageUsrId", GetInt(param, "tageUsrId"));
		}
		if (dict.ContainsKey("approvalT"))
		{
			request.AddRequestParam("approvalT", GetInt(param, "approvalT"));
		}
		// The order of these ids is fixed: the caller's id first, then the active profile, then
		// the recruit list. The recruit builder gets a null param, so its addCReq flag is false.
		request.SetRequestId(id);
		request.SetRequestId(APIRequest.REQUEST_ID.GUILD_USER_ACTIVE_PROFILE);
		setRequestOnline_GUILD_USER_RECRUIT(request, null);
	}

	/// <summary>
	/// GUILD_JOIN_REQUEST / GUILD_JOIN_CANCEL / GUILD_INVITE_REPLY通信:レスポンス
	/// </summary>
	public static void updateOnline_GUILD_JOIN(APIRequestResult result)
	{
		GuildManager manager = Singleton<GuildManager>.Instance;
		// Only the GUILD_JOIN_REQUEST response is read for the result. For GUILD_JOIN_CANCEL and
		// GUILD_INVITE_REPLY, GuildJoinReqResult is set only if that response is also present.
		JSONObject json = result.GetActivityResponse(APIRequest.REQUEST_ID.GUILD_JOIN_REQUEST);
		if (json != null)
		{
			manager.GuildJoinReqResult = (GuildManager.RESULT_JOIN_REQ_TYPE)json.GetInt(KEY_RESULT, 0);
		}
		json = result.GetActivityResponse(APIRequest.REQUEST_ID.GUILD_USER_ACTIVE_PROFILE);
		// An empty profile object does not replace the stored active data.
		if (json != null && !json.IsEmpty)
		{
			manager.SetActiveData(new GuildUserActiveData(json));
		}
		// This refreshes the player's invite counts and the guilds they have asked to join, which
		// the builder requested alongside the join action.
		updateOnline_GUILD_USER_RECRUIT(result);
	}

	// 返信の中のリスト（返信そのものが配列でもよい）
	static JSONObject GetList(APIRequestResult result, APIRequest.REQUEST_ID id, string key)
	{
		JSONObject json = result.GetActivityResponse(id);
		if (json == null)
		{
			return null;
		}
		// The response may be the array itself, or an object holding the array under key. Anything
		// that is not an array is returned as null.
		JSONObject list = json.IsArray ? json : json.GetJSONObject(key);
		return (list != null && list.IsArray) ? list : null;
	}

	/// <summary>
	/// GUILD_USER_INVITE_LIST通信:リクエスト（自分を招待しているギルド）
	/// </summary>
	public static void setRequestOnline_GUILD_USER_INVITE_LIST(APIRequest request, APIAccessParameter param)
	{
		// No parameters are sent, and param is not read.
		request.SetRequestId(APIRequest.REQUEST_ID.GUILD_USER_INVITE_LIST);
	}

	/// <summary>
	/// GUILD_USER_INVITE_LIST通信:レスポンス（guildList は GUILD_USER_RECRUIT のものと同じ作りで、招待のコメントつき）
	/// </summary>
	public static void updateOnline_GUILD_USER_INVITE_LIST(APIRequestResult result)
	{
		JSONObject list = GetList(result, APIRequest.REQUEST_ID.GUILD_USER_INVITE_LIST, KEY_GUILD_LIST);
		if (list == null)
		{
			return;
		}

		GuildManager manager = Singleton<GuildManager>.Instance;
		manager.ClearInviteMeGuildList();
		foreach (JSONObject guildJson in list.list)
		{
			manager.AddInviteMeGuildList(new GuildData(guildJson));
		}
	}

	/// <summary>
	/// GUILD_USER_RECRUIT通信:リクエスト（自分が加入依頼をかけているギルド）
	/// addCReq が true なら他の通信にまとめる共通リクエストとして積みます
	/// </summary>
	public static void setRequestOnline_GUILD_USER_RECRUIT(APIRequest request, APIAccessParameter param)
	{
		// A null param is allowed and means false. setRequestOnline_GUILD_JOIN relies on this when
		// it passes null.
		bool addCReq = param != null && UIUtil.GetData(param.m_parameterDictionary, "addCReq", false);
		request.SetRequestId(APIRequest.REQUEST_ID.GUILD_USER_RECRUIT, addCReq);
	}

	/// <summary>
	/// GUILD_USER_RECRUIT通信:レスポンス（依頼中のギルドと、自分への招待の数：ワールドマップの情報リクエストにまとめて届きます）
	/// </summary>
	public static void updateOnline_GUILD_USER_RECRUIT(APIRequestResult result)
	{
		JSONObject json = result.GetActivityResponse(APIRequest.REQUEST_ID.GUILD_USER_RECRUIT);
		if (json == null)
		{
			return;
		}

		GuildManager manager = Singleton<GuildManager>.Instance;
		// Both counts default to 0 when absent.
		manager.InviteCntForMe = json.GetInt(KEY_INVITE_CNT, 0);
		manager.NewInviteCntForMe = json.GetInt(KEY_NEW_INVITE_CNT, 0);
		// The list is cleared before the list check. A response with counts but no guild array
		// therefore leaves the requesting list empty.
		manager.ClearJoinRequestingGuildList();
		JSONObject list = json.IsArray ? json : json.GetJSONObject(KEY_GUILD_LIST);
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
