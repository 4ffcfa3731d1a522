/*
 * Describes one purchasable shop product: ids, name, store product id, price text, contained
 * items, purchase limits and display flags. It is filled through properties after construction.
 * IsSellable then decides whether it may be offered, using the item fields, the clock-based
 * remaining time and, for game-money products, the exchange list held in masterDataManager's shop
 * data. GetAssetItemData looks up one contained item by category and an optional value.
 */
using System;

public class ShopStarPieceUserData
{
    public enum DISPLAY_TYPE
    {
        SINGLE = 1,	// PopupShop.CheckShopData counts only DisplayType 1 (1列) and the products start with 1
    }

    /// <summary>
    /// Products in this category are validated through their matching exchange entry instead of by
    /// price.
    /// </summary>
    private const int GAMEMONEY_CATEGORY_ID = 4;

    private int m_purchaseId;
    private string product_name;
    private string product_description;
    private int itemNum;
    private int m_productValue;
    private int m_productCategoryId;
    /// <summary>
    /// Raw price text. Price formats it on read through Misc.AdjustCommaForNumberString, while
    /// IsSellable checks this raw value.
    /// </summary>
    private string price;
    private string productId;

    private int remainingSeconds;
    /// <summary>
    /// Purchases already made, compared with limitCount by IsSellable.
    /// </summary>
    private int purchseCount;
    private int limitCount;
    private int displayType;
    private bool isLimited;
    private int recommendId;

    public AssetData[] itemList;

    private DETOUR_TYPE detourFlg;

    public string Banner { get; set; }
    ShopData.SHOP_TAB_TYPE tabType;
    /// <summary>
    /// Local-clock seconds since the Unix epoch, taken in the constructor as the start point for
    /// the RemainingSeconds countdown.
    /// </summary>
    int creationTimeStamp;
    public enum DETOUR_TYPE
    {
        /// <summary>
        /// プラットフォーム起動
        /// </summary>
        OPEN_PLATFORM = 0,
        /// <summary>
        /// ミニショップ起動
        /// </summary>
        OPEN_SHOP_DETAIL,
        /// <summary>
        /// ショートカット
        /// </summary>
        OPEN_QUICK_BUY,
        /// <summary>
        /// ショートカット（クチコミ表記入り）
        /// </summary>
        OPEN_QUICK_BUY_DISCRIPTION,
        /// <summary>
        /// ガチャトップへ遷移
        /// </summary>
        MOVE_GACHA_TOP,
    }

    /// <summary>
    /// ShopAssetId and PurchaseId are two names for the same m_purchaseId.
    /// </summary>
    public int ShopAssetId { get { return m_purchaseId; } set { m_purchaseId = value; } }
    public int PurchaseId { get { return m_purchaseId; } set { m_purchaseId = value; } }
    public string ProductName { get { return product_name; } set { product_name = value; } }
    public string ProductDescription { get { return product_description; } set { product_description = value; } }
    public int ItemNum { get { return itemNum; } set { itemNum = value; } }
    public int ProductValue { get { return m_productValue; } set { m_productValue = value; } }
    public int ProductCategoryId { get { return m_productCategoryId; } set { m_productCategoryId = value; } }
    public string Price { get { return Misc.AdjustCommaForNumberString( price ); } set { price = value; } }
    public string ProductId { get { return productId; } set { productId = value; } }

    public int RemainingSeconds {
        get {
            TimeSpan ts = DateTime.Now - new DateTime( 1970, 1, 1 );
            int nowTimeStamp = (int)ts.TotalSeconds;
            // Counts down from construction time: a value of 600 read 60 seconds after
            // construction returns 540.
            int timeStamp = nowTimeStamp - creationTimeStamp;
            return remainingSeconds - timeStamp;
        }
        set {
            remainingSeconds = value;
        }
    }
    public int PurchseCount { get { return purchseCount; } set { purchseCount = value; } }
    public int LimitCount { get { return limitCount; } set { limitCount = value; } }
    public int DisplayType { get { return displayType; } set { displayType = value; } }
    public bool IsTimeLimited { get { return isLimited; } set { isLimited = value; } }
    public int RecommendId { get { return recommendId; } set { recommendId = value; } }
    public DETOUR_TYPE DetourFlg { get; set; }
    public string ExchangeDetailBanner { get; set; }
    public string TicketCloseTime { get; set; }
    public string TicketCampaignTitle { get; set; }
    public int[] ExchangeMonsterList { get; set; }
    public bool IsShopReload { get; set; }
    public bool IsCrystalSet{ get; set; }
    public bool NewFlg { get; set; }

    public ShopData.SHOP_TAB_TYPE TabType { get{return tabType; } set{ tabType = value; } }

    public bool IsCampaign{ get; set; }
    public ShopStarPieceUserData()
    {
        m_purchaseId = 0;
        product_name = string.Empty;
        m_productCategoryId = 0;
        itemNum = 0;
        m_productValue = 0;
        price = string.Empty;
        productId = string.Empty;
        isLimited = false;
        limitCount = 0;
        // The default display type 1 matches DISPLAY_TYPE.SINGLE.
        displayType = 1;
        purchseCount = 0;
        detourFlg = DETOUR_TYPE.OPEN_PLATFORM;
        itemList = null;
        TimeSpan ts = DateTime.Now - new DateTime( 1970, 1, 1 );
        creationTimeStamp = (int)ts.TotalSeconds;

        NewFlg=false;
        IsCampaign=false;
    }
    /// <summary>
    /// A _value of zero or more matches on both value and category; the default of -1 matches on
    /// category alone.
    /// </summary>
    public AssetData GetAssetItemData(AssetData.CATEGORY _category, int _value = -1 )
    {
        //	AssetItemDataが設定されてなければnullで返す
        if( itemList == null || itemList.Length == 0 ) {
            return null;
        }
        //	マッチするデータを返す
        AssetData data = null;
        // The loop does not stop at a match, so the last matching item wins. With two items of the
        // same category and values 10 and 20, a category-only search returns the entry with value
        // 20.
        foreach( AssetData asset in itemList )
        {
            //	値が設定されてたらbyCategory
            if (0 <= _value)
            {
                if (asset.AssetValue == _value && asset.AssetCategoryId == _category)
                    data = asset;
            }
            // byCateong
            else
            {
                if (asset.AssetCategoryId == _category)
                    data = asset;
            }
        }
        return data;
    }

    /// <summary>
    /// 購入可能かチェック
    /// </summary>
    /// <returns></returns>
    public bool IsSellable(bool _checkPrice = true)
    {
        // Each check runs and logs on its own instead of returning early, so one call logs every
        // failed rule before the summary line.
        bool result = true;
        if( m_purchaseId == 0 ) {
            result = false;
            DebugEx.LogLime("shop_asset_id is 0");
        }
        // Null is tested first, so an unset name fails the check rather than throwing.
        if( product_name == null || product_name.Equals( string.Empty ) ) {
            result = false;
            DebugEx.LogLime("product_name is nothing");
        }
        if( itemNum == 0 ) {
            result = false;
            DebugEx.LogLime("starPieceNum is 0");
        }
        if (ProductCategoryId == GAMEMONEY_CATEGORY_ID)
        {
            int productIdInt = 0;
            // A ProductId that is not a number parses to 0 and fails the check below.
            int.TryParse( ProductId, out productIdInt );
            if ( productIdInt <= 0 )
            {
                result = false;
                DebugEx.LogLime("ProductCategoryId is GameMoney(VIP) but ProductId is 0");
            }
            else
            {
                ShopExchangeUserData data = null;
                // The exchange entry whose ShopAssetId equals the parsed ProductId must exist and
                // hold a non-empty TW_ExchangeList; the loop takes the first match.
                foreach (ShopExchangeUserData mdata in masterDataManager.Instance.shopData.shopExchangeUserDataArray)
                {
                    if (mdata.ShopAssetId.Equals( productIdInt) )
                    {
                        data = mdata;
                        break;
                    }
                }
                if ( data == null )
                {
                    result = false;
                    DebugEx.LogLime( "Vip's ShopExchangeData is Null" );
                }
                else if ( data.TW_ExchangeList == null )
                {
                    result = false;
                    DebugEx.LogLime( "Vip's TW_ExchangeList is Null" );
                }
                else if ( data.TW_ExchangeList.Length == 0 )
                {
                    result = false;
                    DebugEx.LogLime( "Vip's TW_ExchangeList.Length is 0" );
                }
            }
        }
        if ( _checkPrice )
        {
            if ( price == null || price.Equals( string.Empty ) )
            {
                // Game-money products may have an empty price, and passing false skips the price
                // rule for every product.
                if ( ProductCategoryId != GAMEMONEY_CATEGORY_ID )
                {
                    result = false;
                    DebugEx.LogLime("price is nothing");
                }
            }
        }
        // productId is required for every category, including game-money products already checked
        // by number above.
        if( productId == null || productId.Equals( string.Empty ) ) {
            result = false;
            DebugEx.LogLime("productId is nothing");
        }
        // With IsTimeLimited set, the product is refused once the countdown reaches zero.
        if( IsTimeLimited && ( RemainingSeconds <= 0 ) ) {
            result = false;
            DebugEx.LogLime("invalid");
        }
        // A limitCount of zero means unlimited; with limitCount 1, a single earlier purchase
        // already blocks the sale.
        if( limitCount > 0 && purchseCount >= limitCount ) {
            result = false;
            DebugEx.LogLime("not limited");
        }
        if( !result ) {
            DebugEx.LogLime("id : " + m_purchaseId + " is invalid...");
        }
        return result;
    }

    public bool IsUserStatusSellable()
    {
        return true;
    }

    public void DumpLog( int id )
    {
    }

    //==========================================
    //	デバック用
    /// <summary>
    /// 生成
    /// </summary>
    public void CreateTestData()
    {
    }
}
