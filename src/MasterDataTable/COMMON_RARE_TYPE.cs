namespace MasterDataTable
{
	/// <summary>
	/// Rarity kinds of the master data.
	/// </summary>
	public enum COMMON_RARE_TYPE
	{
		LR,
	}
}
