/// <summary>
/// Reads a caller record from a JSON payload. Player fields come from the nested userData object,
/// and push type and push value come from the top level. The stage comes from an optional roomData
/// object, and the user code comes from the constructor argument. IsRoomDataEmpty then uses the
/// push type to decide which of those values must be positive for the call to carry room data.
/// </summary>
public class BrotherCallerData
{
    public int UserId { get; private set; }
    /** Nickname */
    public string Nickname { get; private set; }
    public int Level { get; private set; }
    /** 主力モンスターID */
    public int LeadMonsterId { get; private set; }
    public int LeadSkinId { get; private set; }
    public bool IsLeadMonsterAwake { get; private set; }
    public int ArenaClassId { get; private set; }
    public int StageId { get; private set; }
    public string UserCode { get; private set; }

    public int FrameId { get; private set; }
    public int TitleId { get; private set; }

    /** Pushの種別 */
    #region EnumPushType
    public GuildManager.PUSH_TYPE PushType { get; private set; }
    #endregion
    public int PushTypeValue { get; private set; }
    #region Method

    public BrotherCallerData(JSONObject json, string reqUserCode)
    {
        // Both the payload and its userData field are required. Otherwise an error is logged and
        // every property keeps its type default, so UserCode stays null and PushType is the enum's
        // zero value.
        if(json!=null && json.HasField("userData"))
        {
            JSONObject userData = json.GetJSONObject("userData");
            UserId = userData.GetInt("leaderUserId", 0);
            Nickname = userData.GetString("nickName", string.Empty);
            Level = userData.GetInt("level", 0);
            LeadMonsterId = userData.GetInt("monsterId", 0);
            LeadSkinId = userData.GetInt("skinId", 0);
            // Any positive isSecretAbility counts as awake, so 2 gives true while 0 gives false.
            IsLeadMonsterAwake = userData.GetInt("isSecretAbility", 0) > 0;
            ArenaClassId = userData.GetInt("arenaClassId", 0);

            FrameId = userData.GetInt("frameId", 0);
            TitleId = userData.GetInt("titleId", 0);

            PushType = (GuildManager.PUSH_TYPE)json.GetInt("pushType", 0);
            // -1 is passed as the fallback here, and IsRoomDataEmpty treats it as empty for EVENT
            // pushes.
            PushTypeValue = json.GetInt("pushTypeValue", -1);

            JSONObject roomData = json.GetJSONObject("roomData");
            // StageId is set to 0 before roomData is checked, so a payload without roomData reads
            // as an empty MULTI room.
            StageId = 0;
            if(roomData!=null)
            {
                StageId = roomData.GetInt("stageId",0);
            }
            UserCode = reqUserCode;
        }else
        {
            UnityEngine.Debug.LogError("BrotherCallerData constra invalid json");
        }
    }

    /** roomUserIdもしくはPush種別typeValueが 0 もしくはマイナス の場合trueを返却  Callableから転送の際に使用 */
    public bool IsRoomDataEmpty
    {
        // Example: MULTI with StageId 0 gives true and with 12 gives false. EVENT with
        // PushTypeValue -1 or 0 gives true and with 3 gives false. Any other push type always
        // gives true.
        get {
            // if pushtype is multi:ramData is stageid && stageID is 0
            // if pushtype is event:ramData is typeValue  &&  typeValue -1 || 0

            if( PushType == GuildManager.PUSH_TYPE.MULTI)
            {
                return StageId<=0;
            }
            else if(PushType == GuildManager.PUSH_TYPE.EVENT)
            {
                return PushTypeValue<=0;
            }
            else
            {
                return true;
            }
        }
    }

    #endregion
}
