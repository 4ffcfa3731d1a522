/*
 * Parses the friend invitation top reply into private fields and a list of row objects, then
 * copies them into a SocialFriendInviteTopData on request. Values the reply leaves out keep 0,
 * false or empty-string defaults. Each "inviteList" element becomes a
 * response_SOCIAL_FRIEND_INVITE_TOP_LIST built from that element, kept in reply order.
 */
using System.Collections.Generic;

/// <summary>
/// Reply of the friend invitation top: its term, counts, banner, kind and reward rows.
/// </summary>
public class response_SOCIAL_FRIEND_INVITE_TOP : responseBase
{
    public response_SOCIAL_FRIEND_INVITE_TOP(JSONObject json)
    {
        // A missing reply gives an empty top (no invitation running).
        if (json == null)
        {
            return;
        }
        openUnixTime = json.GetInt("openUnixTime", 0);
        closeUnixTime = json.GetInt("closeUnixTime", 0);
        friendInviteNum = json.GetInt("friendInviteNum", 0);
        // The caution flag arrives as an integer, and any nonzero value reads as true.
        cautionFlg = json.GetInt("cautionFlg", 0) != 0;
        useCode = json.GetInt("useCode", 0);
        imgType = json.GetInt("imgType", 0);
        friendInviteType = json.GetInt("friendInviteType", 0);
        friendInviteId = json.GetInt("friendInviteId", 0);
        inviteCnt = json.GetInt("inviteCnt", 0);
        bgType = json.GetInt("bgType", 0);
        // The two paths stay empty strings when "assetbundle" is absent or null-valued.
        JSONObject assetbundle = json.GetJSONObject("assetbundle");
        if (assetbundle != null && !assetbundle.IsNull)
        {
            assetbundlePath = assetbundle.GetString("assetbundlePath", string.Empty);
            accessPath = assetbundle.GetString("accessPath", string.Empty);
        }
        JSONObject list = json.GetJSONObject("inviteList");
        // A missing or non-array "inviteList" leaves no rows, so the copy gets an empty
        // inviteList.
        if (list != null && list.IsArray)
        {
            foreach (JSONObject row in list.list)
            {
                inviteList.Add(new response_SOCIAL_FRIEND_INVITE_TOP_LIST(row));
            }
        }
    }

    /// <summary>
    /// Copies the reply into a new data object; each call returns a fresh instance.
    /// </summary>
    public SocialFriendInviteTopData CreateSocialFriendInviteTopData()
    {
        SocialFriendInviteTopData data = new SocialFriendInviteTopData();
        data.openUnixTime = openUnixTime;
        data.closeUnixTime = closeUnixTime;
        data.friendInviteNum = friendInviteNum;
        data.cautionFlg = cautionFlg;
        data.assetbundlePath = assetbundlePath;
        data.accessPath = accessPath;
        data.UseCode = useCode;
        data.ImgType = imgType;
        data.friendInviteType = friendInviteType;
        data.friendInviteId = friendInviteId;
        data.inviteCnt = inviteCnt;
        // The stored integer is cast directly to BG_TYPE; an absent "bgType" gives the member
        // whose value is 0.
        data.m_bgType = (SocialFriendInviteTopData.BG_TYPE)bgType;
        foreach (response_SOCIAL_FRIEND_INVITE_TOP_LIST row in inviteList)
        {
            // Each parsed row gets its own SocialFriendInviteTopListData, filled by init, and rows
            // are added in reply order.
            SocialFriendInviteTopListData listData = new SocialFriendInviteTopListData();
            listData.init(row);
            data.inviteList.Add(listData);
        }
        return data;
    }

    int openUnixTime;
    int closeUnixTime;
    int friendInviteNum;
    bool cautionFlg;
    /// <summary>
    /// Both paths start as empty strings, so a reply without "assetbundle" gives empty paths rather
    /// than null ones.
    /// </summary>
    string assetbundlePath = string.Empty;
    string accessPath = string.Empty;
    int useCode;
    int imgType;
    int friendInviteType;
    int friendInviteId;
    int inviteCnt;
    int bgType;
    List<response_SOCIAL_FRIEND_INVITE_TOP_LIST> inviteList = new List<response_SOCIAL_FRIEND_INVITE_TOP_LIST>();
}
