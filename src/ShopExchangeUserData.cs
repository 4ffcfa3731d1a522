/*
 * Holds one shop exchange offer: what must be paid (need category, value and count), what is
 * received, display data and purchase limits. Callers fill it through the properties after
 * construction. IsExchangable then combines the required fields with the time window and the
 * purchase cap to decide whether the offer can be used. The remaining time is stored once and
 * counts down against the local clock from the moment the object was built.
 */
using System;

public class ShopExchangeUserData
{
	int shop_asset_id;
	string shop_name;
	string product_name;
	int m_needCategoryId;
	int m_needAssetValue;
	int m_needAssetNum;
	int m_aquireCategoryId;
	int m_aquireAssetValue;
	int m_aquireAssetNum;
	AcquireAssetData[] m_aquireAssetData;
    ShopData.SHOP_TAB_TYPE tabType;
    bool newFlg;

	/// <summary>
	/// Seconds left as given to the setter; the getter subtracts the time elapsed since
	/// creationTimeStamp.
	/// </summary>
	int remainingSeconds;
	bool isLimited;
	int limitNum;
	int limit;
    public AssetData[] itemList;
    string topBanner;
    bool saleFlg;
    public int[] BonusItemCategory;
    public string[] BonusItemName;
	/// <summary>
	/// Local-clock seconds since the Unix epoch, captured once in the constructor.
	/// </summary>
	int creationTimeStamp;
    public AssetData[] TW_ExchangeList = null;

    public int ShopAssetId { get{return shop_asset_id; } set{ shop_asset_id = value; } }
    public string ShopName { get{return shop_name; } set{ shop_name = value; } }
    public string ProductName{ get{return product_name; } set{ product_name = value; } }
    public int NeedCategoryId{ get{return m_needCategoryId; } set{ m_needCategoryId = value; } }
    public int NeedAssetValue{ get{return m_needAssetValue; } set{ m_needAssetValue = value; } }
    public int NeedAssetNum{ get{return m_needAssetNum; } set{  m_needAssetNum = value; } }
    public int AquireCategoryId{ get{return m_aquireCategoryId; } set{ m_aquireCategoryId = value; } }
    public int AquireAssetValue{ get{return m_aquireAssetValue; } set{ m_aquireAssetValue = value; } }
    public int AquireAssetNum{ get{return m_aquireAssetNum; } set{ m_aquireAssetNum = value; } }
    public string Banner { get; set; }
    public int BannerSection { get; set; }
    public AcquireAssetData[] AquireAssetData{ get{return m_aquireAssetData; } set{ m_aquireAssetData = value; } }
    public ShopData.SHOP_TAB_TYPE TabType { get{return tabType; } set{ tabType = value; } }
    public bool NewFlg { get{return newFlg; } set{ newFlg=value; } }
    public string DetailImg { get; set; }
    public string Notes { get; set; }

    public int RemainingSeconds
	{ 
		get{
            TimeSpan ts = DateTime.Now - new DateTime( 1970, 1, 1 );
			int nowTimeStamp = (int)ts.TotalSeconds;
			// Elapsed time is measured from construction, not from when the setter ran. Set to
			// 3600 and read 100 seconds after construction, it gives 3500; it goes negative once
			// the time has run out.
			int timeStamp = nowTimeStamp - creationTimeStamp;
			return remainingSeconds - timeStamp;
		}
		set{
			remainingSeconds = value;
		}
    }
	
	public bool IsTimeLimited { get{return isLimited; } set{ isLimited = value; } }
	public int LimitNum { get{return limitNum; } set{ limitNum = value; } }
	public int Limit { get{return limit; } set{ limit = value; } }
    public string ProductKey { get; set; }
	
	public ShopExchangeUserData()
	{
		shop_asset_id = 0;
        product_name = string.Empty;
		m_needCategoryId = 0;
		m_needAssetValue = 0;
		m_needAssetNum = 0;
		m_aquireCategoryId = 0;
		m_aquireAssetValue = 0;
		m_aquireAssetNum = 0;
        TW_ExchangeList = null;
		m_aquireAssetData = null;
        itemList = null;
        TimeSpan ts = DateTime.Now - new DateTime( 1970, 1, 1 );
        creationTimeStamp = (int)ts.TotalSeconds;
        ProductKey = string.Empty;
        saleFlg = false;
        NeedProperPrice = 0;
        NeedExchangeAssetType = 0;
        NeedShopExchangeDetailId = 0;
        GroupName = string.Empty;
        TopBanner=string.Empty;
        BonusItemCategory=null;
        BonusItemName=null;
	}
    public string TopBanner { get{return topBanner;} set{topBanner=value;}}
    public bool SaleFlg { get{return saleFlg;} set{saleFlg=value;}}
    public int NeedProperPrice { get; set; }
    public int NeedExchangeAssetType { get; set; }
    public int NeedShopExchangeDetailId { get; set; }
    public string GroupName { get; set; }
	public bool IsExchangable()
	{
		// Every required field must be nonzero or non-empty. product_name is read with Equals, so
		// ProductName must not be null here.
		bool result =
			shop_asset_id != 0
			&& ! product_name.Equals(string.Empty)
            && m_needCategoryId != 0
            && m_needAssetValue != 0
			&& m_needAssetNum != 0
			&& m_aquireCategoryId != 0
			&& m_aquireAssetValue != 0
			&& m_aquireAssetNum != 0;

        // Only time-limited offers are checked against the clock, and zero seconds left already
        // counts as expired.
        if ( IsTimeLimited && (RemainingSeconds <= 0) ) {
			result = false;
			DebugEx.LogLime("invalid");
		}
		// A LimitNum of zero or less means no cap; with LimitNum 3, a Limit of 3 already blocks
		// the exchange.
		if ( LimitNum > 0 && Limit >= LimitNum ) {
			result = false;
			DebugEx.LogLime("not limited");
		}
		return result;
	}

	public void DumpLog( int id )
	{
	}
}
