/// <summary>
/// Describes a purchasable boost item: open and close Unix times, a purchase limit, the count
/// already bought, an asset category, a quantity and an item id. The four-argument constructor
/// leaves category, quantity and item id at 0. The JSON constructor reads all six numeric keys with
/// 0 defaults. It takes the item id from QuestManager.Instance.BoostItemId as it is at construction
/// time. All values are read-only afterwards.
/// </summary>
public class BoostItem
{
	private int openUnixTime;

	private int closeUnixTime;

	private int limitNum;

	private int buyNum;

	private int assetCategory;

	private int num;

	private int itemId;

	public BoostItem(int _openUnixTime, int _closeUnixTime, int _limitNum, int _buyNum)
	{
		this.openUnixTime = _openUnixTime;
		this.closeUnixTime = _closeUnixTime;
		this.limitNum = _limitNum;
		this.buyNum = _buyNum;
	}

	public BoostItem(JSONObject json)
	{
		this.openUnixTime = json.GetInt("openTime", 0);
		this.closeUnixTime = json.GetInt("closeTime", 0);
		this.limitNum = json.GetInt("limitNum", 0);
		this.buyNum = json.GetInt("buyNum", 0);
		this.num = json.GetInt("num", 0);
		this.assetCategory = json.GetInt("assetCategory", 0);
		this.itemId = QuestManager.Instance.BoostItemId;
	}

	public int OpenUnixTime
	{
		get
		{
			return this.openUnixTime;
		}
	}

	public int CloseUnixTime
	{
		get
		{
			return this.closeUnixTime;
		}
	}

	public int LimitNum
	{
		get
		{
			return this.limitNum;
		}
	}

	public int BuyNum
	{
		get
		{
			return this.buyNum;
		}
	}

	public int AssetCategory
	{
		get
		{
			return this.assetCategory;
		}
	}

	public int Num
	{
		get
		{
			return this.num;
		}
	}

	public int ItemId
	{
		get
		{
			return this.itemId;
		}
	}
}
