/*
 * A base request item whose ToJson returns an empty string, plus subclasses that hand-build a JSON
 * object by string concatenation. The dungeon and mission items write their public int fields as
 * bare numbers in a fixed order. The option item reads push and client flags from ClientDataMgr at
 * the moment ToJson runs. It writes each flag as a quoted "1" or "0" under a quoted numeric key.
 */
using UnityEngine;

public class APIRequestItem
{
    public APIRequestItem()
    {
    }

    // Jsonへ変換
    public virtual string ToJson()
    {
        // The base class yields an empty string rather than "{}", so only the subclasses produce
        // an object.
        return string.Empty;
    }
}

/// <summary>
/// ダンジョン開始
/// </summary>
public class APIRequestItem_ITEM_FOR_DUNGEON_START : APIRequestItem {
    public int itemId;
    public int itemNum;
    // コンストラクタ
    public APIRequestItem_ITEM_FOR_DUNGEON_START() {
    }
    // Jsonへ変換
    public override string ToJson() {
        // For example, itemId=3 and itemNum=2 give {"itemId":3,"itemNum":2}.
        string s = "{";
        s += "\"itemId\":" + itemId + ",";
        s += "\"itemNum\":" + itemNum;
        s += "}";
        return s;
    }
}


/// <summary>
/// loginTutorial_mission_info_list
/// </summary>
public class APIRequestItem_MISSION_INFO_LIST : APIRequestItem
{
    public int eventType;
    public int missionId;
    public int segmentId;

    // コンストラクタ
    public APIRequestItem_MISSION_INFO_LIST()
    {
    }

    // Jsonへ変換
    public override string ToJson()
    {
        // With eventType=1, missionId=20 and segmentId=0, this gives
        // {"eventType":1,"missionId":20,"segmentId":0}.
        string json = "{";
        json += "\"eventType\":" + eventType + ",";
        json += "\"missionId\":" + missionId + ",";
        json += "\"segmentId\":" + segmentId;

        json += "}";
        return json;

    }
}

/// <summary>
/// loginTutorial_mission_mission_new_reserved
/// </summary>
public class APIRequestItem_MISSION_NEW_RESERVED : APIRequestItem
{
    public int eventType;
    public int missionId;

    // コンストラクタ
    public APIRequestItem_MISSION_NEW_RESERVED()
    {
    }

    // Jsonへ変換
    public override string ToJson()
    {
        // Produces the same two-field shape as the list-window item below, for example
        // {"eventType":1,"missionId":20}.
        string json = "{";
        json += "\"eventType\":" + eventType + ",";
        json += "\"missionId\":" + missionId;

        json += "}";
        return json;

    }
}

/// <summary>
/// loginTutorial_mission_list_window_new_read
/// </summary>
public class APIRequestItem_MISSION_LIST_WINDOW_NEW_READ : APIRequestItem
{
    public int eventType;
    public int missionId;

    // コンストラクタ
    public APIRequestItem_MISSION_LIST_WINDOW_NEW_READ()
    {
    }

    // Jsonへ変換
    public override string ToJson()
    {
        // The output is identical in form to the new-reserved item, with eventType followed by
        // missionId.
        string json = "{";
        json += "\"eventType\":" + eventType + ",";
        json += "\"missionId\":" + missionId;
        
        json += "}";
        return json;

    }
}

/// <summary>
/// Push通知：OptionType
/// </summary>
public class APIRequestItem_ITEM_FOR_SET_OPTION : APIRequestItem
{
/// <summary>
/// These values supply the keys "8" to "11", which follow the literal keys "1" to "7" written
/// directly in ToJson.
/// </summary>
public	enum OPTION_TYPE
	{
		PUSH_BROTHER_MULTI_CALL = 8,
		PUSH_CHAMPIONSHIP = 9,
		PUSH_GLOBAL_ANNOUNCEMENT = 10,
		OTHER_GUILD_INVITE = 11
	}
 
	public APIRequestItem_ITEM_FOR_SET_OPTION()
	{
	}
 
	public override string ToJson()
	{
		// Builds eleven pairs, all with quoted keys and quoted values. A value is "1" when the
		// ClientDataMgr flag is set, otherwise "0". The flags are read at call time, so the result
		// reflects the current client settings.
		string json = "{";
		json += "\"1\":" + "\"" + ((ClientDataMgr.CheckClientFlag(ClientDataMgr.DATA_ID.PUSH_UPDATE)) ? "1" : "0") + "\",";
		json += "\"2\":" + "\"" + ((ClientDataMgr.CheckClientFlag(ClientDataMgr.DATA_ID.PUSH_EVENT)) ? "1" : "0") + "\",";
		json += "\"3\":" + "\"" + ((ClientDataMgr.CheckClientFlag(ClientDataMgr.DATA_ID.PUSH_RECIEVE_FRIEND_REQUEST)) ? "1" : "0") + "\",";
		json += "\"4\":" + "\"" + ((ClientDataMgr.CheckClientFlag(ClientDataMgr.DATA_ID.PUSH_RECIEVE_PROFILE_COMMENT)) ? "1" : "0") + "\",";
		// Key "5" is filled from the IS_VIEW_COLLECTION flag.
		json += "\"5\":" + "\"" + ((ClientDataMgr.CheckClientFlag(ClientDataMgr.DATA_ID.IS_VIEW_COLLECTION)) ? "1" : "0") + "\",";
		json += "\"6\":" + "\"" + ((ClientDataMgr.CheckClientFlag(ClientDataMgr.DATA_ID.PUSH_LIFE)) ? "1" : "0") + "\",";
		json += "\"7\":" + "\"" + ((ClientDataMgr.CheckClientFlag(ClientDataMgr.DATA_ID.PUSH_MANA_WELL)) ? "1" : "0") + "\",";
		json += string.Format("\"{0}\":\"{1}\",", (int)OPTION_TYPE.PUSH_BROTHER_MULTI_CALL, ((ClientDataMgr.CheckClientFlag(ClientDataMgr.DATA_ID.PUSH_BROTHER_MULTI_CALL)) ? "1" : "0"));
		json += string.Format("\"{0}\":\"{1}\",", (int)OPTION_TYPE.PUSH_CHAMPIONSHIP, ((ClientDataMgr.CheckClientFlag(ClientDataMgr.DATA_ID.PUSH_CHAMPIONSHIP)) ? "1" : "0"));
		json += string.Format("\"{0}\":\"{1}\",", (int)OPTION_TYPE.PUSH_GLOBAL_ANNOUNCEMENT, ((ClientDataMgr.CheckClientFlag(ClientDataMgr.DATA_ID.PUSH_GLOBAL_ANNOUNCEMENT)) ? "1" : "0"));
		// This last pair has no trailing comma, so the closing brace ends a well-formed object
		// such as {"1":"1",…,"11":"0"}.
		json += string.Format("\"{0}\":\"{1}\"", (int)OPTION_TYPE.OTHER_GUILD_INVITE, ((ClientDataMgr.CheckClientFlag(ClientDataMgr.DATA_ID.OTHER_GUILD_INVITE)) ? "1" : "0"));
 
		json += "}";
		return json;
	}
}
