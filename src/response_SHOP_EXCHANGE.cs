/// <summary>
/// Builds the extra-reward summary from the whole exchange reply and exposes it read-only.
/// </summary>
public class response_SHOP_EXCHANGE : responseBase
{
	public ExtraRewardOverall extraRewardOverall { get; private set; }

	public response_SHOP_EXCHANGE( JSONObject json )
	{
		this.extraRewardOverall = ExtraRewardOverall.CreateExtraRewardsByJson( json );
	}
}
