namespace MasterDataTable
{
	/// <summary>
	/// Limited tickets of the master data (item ids).
	/// </summary>
	public enum LIMITED_TICKET_TYPE
	{
		ODIN_DIVINE_TICKET,
	}
}
