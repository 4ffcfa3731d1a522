/// <summary>
/// Item ids that the client names.
/// </summary>
public class AssetTable
{
	public enum ITEM
	{
		ITEM_TROPHY,
	}
}
