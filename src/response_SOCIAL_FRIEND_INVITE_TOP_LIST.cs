/// <summary>
/// One reward row of the friend invitation top ("inviteList"): what is to be achieved, the reward,
/// its pattern (SocialFriendInviteTopListData.REWARD_PATTERN) and the value checked.
/// </summary>
public class response_SOCIAL_FRIEND_INVITE_TOP_LIST : responseBase
{
    public response_SOCIAL_FRIEND_INVITE_TOP_LIST(JSONObject json)
    {
        achievement = json.GetString("achievement", string.Empty);
        assetCategoryId = json.GetInt("assetCategoryId", 0);
        assetValue = json.GetInt("assetValue", 0);
        assetNum = json.GetInt("assetNum", 0);
        assetInfo = json.GetString("assetInfo", string.Empty);
        patternFlg = json.GetInt("patternFlg", 0);
        checkValue = json.GetInt("checkValue", 0);
        title = json.GetString("title", string.Empty);
        message = json.GetString("message", string.Empty);
    }

    public string achievement;
    public int assetCategoryId;
    public int assetValue;
    public int assetNum;
    public string assetInfo;
    public int patternFlg;
    public int checkValue;
    public string title;
    public string message;
}
