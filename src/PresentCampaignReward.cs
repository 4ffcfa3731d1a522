/*
 * A plain reward record for a campaign; ToString lists only the numeric fields and leaves out
 * Title and Message.
 */
using UnityEngine;

public class PresentCampaignReward
{
	public int AssetCategoryId = 0;
	public int AssetValue = 0;
	public int AssetNum = 0;
    public int ExtraValue = 0;
    public string Title = null;
    public string Message = null;

    public override string ToString()
    {
        return "AssetCategoryId: " + AssetCategoryId + "   AssetValue: " + AssetValue + "  AssetNum: " + AssetNum + "  ExtraValue: " + ExtraValue;
    }
}
