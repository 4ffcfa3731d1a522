namespace MasterDataTable
{
	/// <summary>
	/// The world event title master data's values.
	/// </summary>
	public class WorldEventTitle
	{
		// イベントのテーマ（WorldEventInfo.EventThemeType の値）
		public static class EventThemeType
		{
			public const int DESCENT = (int)WorldEventInfo.EVENT_THEME_TYPE.TYPE_DESCENT;
		}
	}
}
