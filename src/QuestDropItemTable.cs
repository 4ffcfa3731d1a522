/// <summary>
/// The quest drop item master data's values.
/// </summary>
public class QuestDropItemTable
{
	public class DropItemTable
	{
		// ドロップの種別（DropItem.prizeCategory の値）
		public static class CATEGORY
		{
			public const int MONSTER = 0;
			public const int MONSTER_ALL = 1;
			public const int ITEM = 2;
		}
	}
}
