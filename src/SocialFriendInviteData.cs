/*
 * Holds the invite count and the URL, title and message texts, which start at zero and empty
 * strings. The channel enum starts at 1, so a value of 0 matches no member.
 */
using UnityEngine;

public class SocialFriendInviteData
{
	public enum INVITE_TYPE
	{
		FACEBOOK 	= 1,
		TWITTER		= 2,
		LINE 		= 3,
		MAIL 		= 4,
		FRIEND_CODE = 5,
		LINE_MULTI  = 6,    //!< LINEマルチ招待
		COPY        = 7,    //!< URLをコピーして招待
		LINE_BROTHER = 8,   //!< LINEブラザー招待
	}

    public int   inviteNum              {get; set;}  // 招待人数.
    public string inviteUrl				{get; set;}
    public string inviteTitle			{get; set;}
    public string inviteMessage			{get; set;}
    public string twitterAdditionalMsg  {get; set;}

    public SocialFriendInviteData()
    {
        inviteNum   = 0;
        inviteUrl	= string.Empty;
        inviteTitle	= string.Empty;
        inviteMessage = string.Empty;
        twitterAdditionalMsg = string.Empty;
    }
}
