/*
 * Holds the invite top screen data: an open and close period as unix times, counts, type and id
 * numbers, and the reward rows. InviteCntNew compares inviteCnt with the value saved under a key
 * that contains friendInviteId. SaveInviteCnt stores the current count under that key, so
 * InviteCntNew stays false afterwards until inviteCnt rises.
 */
using System.Collections.Generic;
using UnityEngine;

public class SocialFriendInviteTopData
{
    public enum BG_TYPE
    {
        NORMAL = 0,
        FREE_GACHA = 1,
    }

    public enum USE_CODE_TYPE
    {
        DONT = 0,
        USE_WITH_ID = 1,
        USE_WITH_URL = 2,
        USE_ALL = 3,
    }

    public enum IMG_TYPE
    {
        NORMA = 1,
        MONSTER = 2,
    }

    public enum INVITE_TYPE
    {
        NORMAL_INVITE = 1,
        COMEBACK_INVITE = 2,
    }

    public int openUnixTime { get; set; }
    public int closeUnixTime { get; set; }
    public int friendInviteNum { get; set; }

    public bool cautionFlg { get; set; }

    public string assetbundlePath { get; set; }
    public string accessPath { get; set; }

    public int UseCode { get; set; }
    public int ImgType { get; set; }

    public int friendInviteType { get; set; }
    public int friendInviteId { get; set; }

    public int inviteCnt { get; set; }

    public BG_TYPE m_bgType;

    public List<SocialFriendInviteTopListData> inviteList = new List<SocialFriendInviteTopListData>();

	public bool OpenAdditionalInvite
	{
		get {
			// True only when friendInviteType is 2.
			return friendInviteType == ( int ) INVITE_TYPE.COMEBACK_INVITE;
		}
	}

	public bool InviteCntNew
	{
		get 
		{
			// For example, friendInviteId 7 gives the key "FRIEND_INVITED_CNT_7". Each invite id
			// keeps its own count.
			string key = UIUtil.Format( "FRIEND_INVITED_CNT_{0}",friendInviteId );
			int old = TeldevoPrefs.GetInt( key );

			return ( inviteCnt > old );
		}
	}

    public void SaveInviteCnt()
    {
        string key = UIUtil.Format("FRIEND_INVITED_CNT_{0}", friendInviteId);
        TeldevoPrefs.SetInt(key, inviteCnt);
        TeldevoPrefs.Save();
    }

    /// <summary>
    /// A read-only view of m_bgType. The field itself is public and can still be set directly.
    /// </summary>
    public BG_TYPE BgType
    {
        get { return m_bgType; }
    }

    public SocialFriendInviteTopData()
    {

    }

}
