/// <summary>
/// The purchase master data's ids.
/// </summary>
public class PURCHASE_TABLE
{
	public enum ID
	{
		MANA_53,
	}
}
