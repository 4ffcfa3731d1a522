/*
 * Collects the client's social feature state: invite data, the campaign code result, community
 * info and the community list, LINE scheme info, tweet life recovery responses, and the LOBI
 * banner URL and pass. The constructor creates only SocialCampaignCodeData and the community list.
 * Every other reference field starts null, so readers must null-check it. inviteRegistStatus can
 * be changed only through SetInviteRegistStatus.
 */
using System.Collections.Generic;
using UnityEngine;

public class SocialData
{
	public int inviteRegistStatus { get; private set; }
	public SocialFriendInviteData friendInviteData = null;			// INIEVTからの情報、twitter説明テキストで使用
	public SocialFriendInviteTopData friendInviteTopData = null;
	public response_SOCIAL_INVITED_LIST invitedListData = null;
	public SocialCampaignCodeData SocialCampaignCodeData = null;
	public bool isReqdFriendInviteData = false;
	public response_SOCIAL_LINE_URLSCHEME_INFO lineUrlschemeInfo = null;

    private response_SOCIAL_COMMUNITY_INFO m_communityInfo = null;

    /// <summary>
    /// Created in the constructor. GetCommunityList returns this list itself, not a copy.
    /// </summary>
    private List<CommunityData> m_communityList = null;

    public response_TWEET_LIFE_RECOVERY_INFO tweetLifeRecoveryInfo = null;
    public response_TWEET_LIFE_RECOVERY tweetLifeRecovery = null;

    /// <summary>
    /// LOBIバナー
    /// </summary>
    private string m_lobiBannerUrl = string.Empty;
    /// <summary>
    /// Stored exactly as given to SetLobiBannerPass.
    /// </summary>
    private string m_lobiBannerPass = string.Empty;

    public SocialData()
    {
        inviteRegistStatus = 0;

        SocialCampaignCodeData = new SocialCampaignCodeData();

        m_communityList = new List<CommunityData>();
    }

    public response_SOCIAL_COMMUNITY_INFO GetCommunityInfo()
    {
        return m_communityInfo;
    }

    public void SetCommunityInfo( response_SOCIAL_COMMUNITY_INFO value )
    {
        m_communityInfo = value;
    }

    public void SetInviteRegistStatus( int status )
    {
        inviteRegistStatus = status;
    }

    /// <summary>
    /// LOBIバナーURL
    /// </summary>
    /// <param name="value"></param>
    public void SetLobiBannerUrl(string value)
    {
        m_lobiBannerUrl = value;
    }
    public string GetLobiBannerUrl()
    {
        return m_lobiBannerUrl;
    }

    public void SetLobiBannerPass(string value)
    {
        m_lobiBannerPass = value;
    }
    public string GetLobiBannerPass()
    {
        return m_lobiBannerPass;
    }

    /// <summary>
    /// 追加機能のコミュ情報
    /// </summary>
    /// <param name="data"></param>
    public void AddCommunityList(CommunityData data)
    {
        // Duplicates are not checked, so adding the same data twice lists it twice.
        m_communityList.Add(data);
    }
    public List<CommunityData> GetCommunityList()
    {
        return m_communityList;
    }

    /// <summary>
    /// 追加機能コミュ情報の削除
    /// </summary>
    public void ClearCommunityList()
    {
        // Empties the list in place, so references obtained from GetCommunityList see it empty.
        if (m_communityList != null)
        {
            m_communityList.Clear();
        }
    }
}
