/// <summary>
/// Item ids that the client names.
/// </summary>
public class ItemData
{
	public enum CATEGORY
	{
		SOLO_TOWER_KEY,
	}
}
