/// <summary>
/// Holds a campaign status number and message, which start at 0 and an empty string.
/// </summary>
public class SocialCampaignCodeData
{
    public int campaignStatus{ get; set; }
    public string campaignMessage { get; set; }

    public SocialCampaignCodeData()
    {
        campaignStatus = 0;
        campaignMessage = string.Empty;
    }
}
