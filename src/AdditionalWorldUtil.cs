/*
 * Defines the shared settings for the extra worlds (underground and collabo): the two event kinds,
 * a modal type constant, the prefab name of the stage list parts, and the slide pages of the
 * sub-tutorials. Each sub-tutorial property calls CreateSlideParam, which turns a text key, an
 * image name and a page count into a list of page dictionaries for WidgetTipsSlide.
 */
using System.Collections.Generic;

/// <summary>
/// 追加ワールド (地下世界・コラボ) の共通定義: イベントの種類、リスト部品のプレハブ名、サブチュートリアルのスライド。
/// </summary>
public static class AdditionalWorldUtil
{
	public enum EventType
	{
		Collabo,
		Underground,
	}

	/// <summary>ゲートのモーダルの見た目の種類 (ゲート情報の ModalType の値)</summary>
	public static class ModalType
	{
		public const int CollaboSp = 1;
	}

	/// <summary>
	/// ステージ一覧のリスト部品のプレハブ名。コラボはゲートのリスト種類が 0 以外なら名前の後ろに番号が付く。
	/// </summary>
	public static string GetListPartPrefabName(EventType eventType, int listType)
	{
		switch (eventType)
		{
		case EventType.Collabo:
			// A list type of 0 uses the base name, and any other value is appended as is, so list
			// type 3 gives "ListPartUndergroundCollabo3". Every other event kind ignores listType.
			return listType == 0 ? "ListPartUndergroundCollabo" : "ListPartUndergroundCollabo" + listType;
		default:
			return "ListPartUnderground";
		}
	}

	/// <summary>地下世界が開いたとき</summary>
	public static List<Dictionary<string, object>> OpenSubTutoParam { get { return CreateSlideParam("UNDERGROUND_SUBTUTO_OPEN", "Tutorial_Underground_Open", 1); } }

	/// <summary>地下世界に初めて入ったとき</summary>
	public static List<Dictionary<string, object>> FirstSubTutoParam { get { return CreateSlideParam("UNDERGROUND_SUBTUTO_FIRST", "Tutorial_Underground_First", 2); } }

	/// <summary>地下世界を初めてクリアしたとき</summary>
	public static List<Dictionary<string, object>> FirstClearSubTutoParam { get { return CreateSlideParam("UNDERGROUND_SUBTUTO_FIRST_CLEAR", "Tutorial_Underground_FirstClear", 1); } }

	/// <summary>地下世界に 2 回目に入ったとき</summary>
	public static List<Dictionary<string, object>> SecondSubTutoParam { get { return CreateSlideParam("UNDERGROUND_SUBTUTO_SECOND", "Tutorial_Underground_Second", 1); } }

	/// <summary>コラボに初めて入ったとき</summary>
	public static List<Dictionary<string, object>> CollaboFirstSubTutoParam { get { return CreateSlideParam("COLLABO_SUBTUTO_FIRST", "Tutorial_Collabo_First", 2); } }

	/// <summary>コラボに 2 回目に入ったとき</summary>
	public static List<Dictionary<string, object>> CollaboSecondSubTutoParam { get { return CreateSlideParam("COLLABO_SUBTUTO_SECOND", "Tutorial_Collabo_Second", 1); } }

	/// <summary>WidgetTipsSlide の各ページのパラメータ: 文言は key_01.. 、画像は image_001..</summary>
	private static List<Dictionary<string, object>> CreateSlideParam(string key, string image, int count)
	{
		// The getters above call this on every access, so each read builds a new list and looks up
		// the localized text again.
		List<Dictionary<string, object>> result = new List<Dictionary<string, object>>();
		// Pages are numbered from 1, so a count of 0 or less returns an empty list.
		for (int i = 1; i <= count; i++)
		{
			// Title and description share one key, so for key "X" page 2 reads "X_02" from both
			// the title and the text tables, while the image for that page is "image_002".
			string textKey = UIUtil.Format("{0}_{1:D2}", key, i);
			result.Add(new Dictionary<string, object>()
			{
				{ "WidgetName", WidgetTipsSlide.SELFNAME },
				{ "Title", UIManager.LocalizeTitleKey(textKey, null) },
				{ "Description", UIManager.LocalizeKey(textKey, null) },
				{ "ImageFileName", UIUtil.Format("{0}_{1:D3}", image, i) },
			});
		}
		return result;
	}
}
