/// <summary>
/// ガチャイベント用のバナー情報を定義
/// </summary>
public class GachaEventData
{
	public string gachaRibbon { get; private set; }
	public int startDateTime { get; private set; }
	public int endDateTime { get; private set; }
	public int informationId { get; private set; }
	public string itemBalloon { get; private set; }
	public string bannerPath { get; private set; }
	public string bannerUrlPath { get; private set; }
	public int slotIndex { get; private set; }
	public informationListItem Information { get; private set; }

	/// <summary>
	/// Text fields start as empty strings and numbers as 0, but Information starts null, so readers
	/// of a default instance must check it.
	/// </summary>
	public GachaEventData()
	{
		gachaRibbon = string.Empty;
		startDateTime = 0;
		endDateTime = 0;
		informationId = 0;
		itemBalloon = string.Empty;
		bannerPath = string.Empty;
		bannerUrlPath = string.Empty;
		slotIndex = 0;
		Information = null;
	}

	/// <summary>
	/// The setters are private, so the values are fixed here. The argument order differs from the
	/// property order: _itemBalloon comes after _slotIndex, and _info comes last.
	/// </summary>
	public GachaEventData(string _gachaRibbon, int _startDateTime, int _endDateTime, int _informationId, string _bannerPath, string _bannerUrlPath, int _slotIndex, string _itemBalloon, informationListItem _info)
	{
		gachaRibbon = _gachaRibbon;
		startDateTime = _startDateTime;
		endDateTime = _endDateTime;
		informationId = _informationId;
		itemBalloon = _itemBalloon;
		bannerPath = _bannerPath;
		bannerUrlPath = _bannerUrlPath;
		slotIndex = _slotIndex;
		Information = _info;
	}
}
