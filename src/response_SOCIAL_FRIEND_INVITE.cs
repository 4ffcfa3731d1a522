/// <summary>
/// Reads the invite URL, title, message and an additional message meant for Twitter from server
/// JSON, each empty when missing. CreateSocialFacebookFriendFetch copies the four strings into a
/// new SocialFriendInviteData on each call.
/// </summary>
public class response_SOCIAL_FRIEND_INVITE : responseBase
{
    public response_SOCIAL_FRIEND_INVITE(JSONObject json)
    {
        inviteUrl = json.GetString("inviteUrl", string.Empty);
        inviteTitle = json.GetString("inviteTitle", string.Empty);
        inviteMessage = json.GetString("inviteMessage", string.Empty);
        twitterAdditionalMsg = json.GetString("twitterAdditionalMsg", string.Empty);
    }

    public SocialFriendInviteData CreateSocialFacebookFriendFetch()
    {
        return new SocialFriendInviteData()
        {
            inviteUrl = inviteUrl,
            inviteTitle = inviteTitle,
            inviteMessage = inviteMessage,
            twitterAdditionalMsg = twitterAdditionalMsg,
        };
    }

    string inviteUrl;
    string inviteTitle;
    string inviteMessage;
    string twitterAdditionalMsg;
}
