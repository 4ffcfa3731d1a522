/*
 * Holds one shop product, filled in through its setters, whose DataType decides which fields
 * matter: crystal (paid) products, game money products or item exchanges. The object stamps its
 * creation time, so RemainingSeconds counts down from the value it was given. IsSellable and
 * IsExchangable check the raw fields for the current DataType, and Price formats the stored price
 * only when it is read. GetAssetItemData searches the reward list, itemList, by category and
 * value.
 */
using UnityEngine;

public class ShopBothUserData
{
    public enum DATA_TYPE
    {
        /// <summary>
        /// [0]無し
        /// </summary>
        NONE = 0,

        /// <summary>
        /// [1]スターピース
        /// </summary>
        TYPE_CRYSTAL = 1,

        /// <summary>
        /// [2]ゲーム内通貨
        /// </summary>
        TYPE_GAMEMONEY = 2,

        /// <summary>
        /// [3]交換
        /// </summary>
        TYPE_EXCHANGE = 3,
    }

    public enum DETOUR_TYPE
    {
        /// <summary>
        /// [0]アイテムリスト
        /// </summary>
        OPEN_PLATFORM = 0,
        /// <summary>
        /// [1]課金商品詳細
        /// </summary>
        OPEN_SHOP_DETAIL = 1,
        /// <summary>
        /// [2]通常直接購入
        /// </summary>
        OPEN_QUICK_BUY = 2,
        /// <summary>
        /// [3]説明付き直接購入
        /// </summary>
        OPEN_QUICK_BUY_DISCRIPTION = 3,
        /// <summary>
        /// [4]課金ガチャTOP
        /// </summary>
        MOVE_GACHA_TOP = 4,
    }


    /// <summary>
    /// Chooses which checks IsSellable and IsExchangable apply. NONE passes both unchecked.
    /// </summary>
    private DATA_TYPE data_type;

    /// <summary>
    /// MasterData.Shop.ShopAssetで参照するShopAssetIdと同じ値
    /// </summary>
    private int shop_asset_id;

	private string product_name;

    private string product_description;

	/// <summary>
	/// ItemNumの値
	/// </summary>
	private int itemNum;

    /// <summary>
    /// ProductValueの値
    /// </summary>
    private int m_productValue;

    /// <summary>
    /// ProductCategoryIdの値
    /// </summary>
    private int m_productCategoryId;


    /// <summary>
    /// 金額
    /// </summary>
    private string price;

    /// <summary>
    /// プロダクトID
    /// </summary>
    private string productId;


    /// <summary>
    /// 残り時間
    /// </summary>
    private int remainingSeconds;

    /// <summary>
    /// 購入済み数
    /// </summary>
    private int purchseCount;

    /// <summary>
    /// 購入制限回数
    /// </summary>
    private int limitCount;

    /// <summary>
    /// 表示種別
    /// </summary>
    private int displayType;

    /// <summary>
    /// 限定商品が否か
    /// </summary>
    private bool isLimited;

    /// <summary>
    /// Only stored and returned here; the constructor does not set it, so it starts at 0.
    /// </summary>
    private int recommendId;

    /// <summary>
    /// Reward entries searched by GetAssetItemData. The constructor sets it to null, which that
    /// method treats like an empty list.
    /// </summary>
    public AssetData[] itemList;

    public DETOUR_TYPE DetourFlg { get; set; }

    private ShopData.SHOP_TAB_TYPE tabType;

    /// <summary>
    /// 現在のタイムスタンプ
    /// </summary>
    private int creationTimeStamp;

    public ShopBothUserData()
    {
        data_type = ShopBothUserData.DATA_TYPE.NONE;
        shop_asset_id = 0;
        product_name = string.Empty;
        m_productCategoryId = 0;
        itemNum = 0;
        m_productValue = 0;
        price = string.Empty;
        productId = string.Empty;
        isLimited = false;
        limitCount = 0;
        // DisplayType starts at 1 rather than 0.
        displayType = 1;
        purchseCount = 0;
        DetourFlg = DETOUR_TYPE.OPEN_PLATFORM;
        itemList = null;
        // Local DateTime.Now is used here and in RemainingSeconds. Because both use the same base,
        // their difference is still the elapsed seconds.
        System.TimeSpan SpanForTimeStamp = System.DateTime.Now - new System.DateTime(1970, 1, 1);
        creationTimeStamp = (int)SpanForTimeStamp.TotalSeconds;
        NewFlg = false;
        IsCampaign = false;

        // The reset for the exchange and game money fields also assigns some fields again that
        // were already set above. product_description, remainingSeconds, limitNum and the banner
        // properties are not assigned and keep their defaults.
        product_name = string.Empty;
        m_needCategoryId = 0;
        m_needAssetValue = 0;
        m_needAssetNum = 0;
        m_aquireCategoryId = 0;
        m_aquireAssetValue = 0;
        m_aquireAssetNum = 0;
        m_aquireAssetData = null;
        itemList = null;
        limit = 0;

        ProductKey = string.Empty;
        shop_asset_id = 0;
        product_name = string.Empty;
        gameMoneyNum = 0;
        priceExchange = 0;
        tabType = ShopData.SHOP_TAB_TYPE.NONE;
    }
    public DATA_TYPE DataType
    {
        get { return data_type; }
        set { data_type = value; }
    }
    public int ShopAssetId
    {
        get { return shop_asset_id; }
        set { shop_asset_id = value; }
    }
    public int PurchaseId//ShopIdとPurchaseIdは同じ物だが、意味の差別化をするため、両方をわかりやすい名称にした
    {
        get { return shop_asset_id; }
        set { shop_asset_id = value; }
    }
    public string ProductName
    {
        get { return product_name; }
        set { product_name = value; }
    }
    public string ProductDescription
    {
        get { return product_description; }

        set { product_description = value; }
    }
    /// <summary>
    /// 欠片数
    /// </summary>
    public int ItemNum
    {
        get { return itemNum; }
        set { itemNum = value; }
    }

    /// <summary>
    /// 個数
    /// </summary>
    public int ProductValue
    {
        get { return m_productValue; }
        set { m_productValue = value; }
    }

    /// <summary>
    /// カテゴリID
    /// </summary>
    public int ProductCategoryId
    {
        get { return m_productCategoryId; }
        set { m_productCategoryId = value; }
    }

    public string Price
    {
        // Only the getter formats the value. The validity checks read the raw price field, so an
        // empty stored price fails them whatever the formatting returns.
        get { return Misc.AdjustCommaForNumberString(price); }
        set { price = value; }
    }
    public string ProductId
    {
        get { return productId; }
        set { productId = value; }
    }

    public int RemainingSeconds
    {
        get
        {
            // Elapsed time counts from object creation, not from when the setter ran. If 3600 is
            // set and read 600 seconds after creation, the result is 3000. It goes below zero
            // after expiry, and the checks test for 0 or less.
            System.TimeSpan SpanForTimeStamp = System.DateTime.Now - new System.DateTime(1970, 1, 1);
            int TmpCurrentTime = (int)SpanForTimeStamp.TotalSeconds;
            int TmpTimeStamp = TmpCurrentTime - creationTimeStamp;
            return remainingSeconds - TmpTimeStamp;
        }
        set { remainingSeconds = value; }
    }
    public int PurchseCount
    {
        get { return purchseCount; }
        set { purchseCount = value; }
    }
    public int LimitCount
    {
        get { return limitCount; }
        set { limitCount = value; }
    }
    public int DisplayType
    {
        get { return displayType; }
        set { displayType = value; }
    }
    public bool IsTimeLimited
    {
        get { return isLimited; }
        set { isLimited = value; }
    }
    public int RecommendId
    {
        get { return recommendId; }
        set { recommendId = value; }
    }

    public string Banner { get; set; }

    /// <summary>
    /// どのパーツにバナーを表示するか
    /// </summary>

    public int BannerSection { get; set; }

    /// <summary>
    /// 課金特設の詳細バナー
    /// </summary>
    public string DetailImg { get; set; }

    /// <summary>
    /// 交換特設の詳細バナー
    /// </summary>
    public string ExchangeDetailBanner { get; set; }

    /// <summary>
    /// 交換チケットの終了時間
    /// </summary>
    public string TicketCloseTime { get; set; }

    /// <summary>
    /// 交換チケットのキャンペーンの名前
    /// </summary>
    public string TicketCampaignTitle { get; set; }

    /// <summary>
    /// 交換チケットのモンスターリスト
    /// </summary>
    public int[] ExchangeMonsterList { get; set; }
    public bool IsShopReload { get; set; }

    public bool IsCrystalSet { get; set; }
    public bool NewFlg { get; set; }

    public ShopData.SHOP_TAB_TYPE TabType
    {
        get { return tabType; }
        set { tabType = value; }
    }

    /// <summary>
    /// 期間限定ラベルに使用
    /// </summary>
    public bool IsCampaign { get; set; }

    private string shop_name;
    /// <summary>
    /// 商品名
    /// </summary>
    public string ShopName
    {
        get { return shop_name; }
        set { shop_name = value; }
    }

    private int m_needCategoryId;
    /// <summary>
    /// 必要アイテムカテゴリーID
    /// </summary>
    public int NeedCategoryId
    {
        get { return m_needCategoryId; }
        set { m_needCategoryId = value; }
    }

    private int m_needAssetValue;
    /// <summary>
    /// 必要アイテムID
    /// </summary>
    public int NeedAssetValue
    {
        get { return m_needAssetValue; }
        set { m_needAssetValue = value; }
    }

    private int m_needAssetNum;
    /// <summary>
    /// 必要アイテム数
    /// </summary>
    public int NeedAssetNum
    {
        get { return m_needAssetNum; }
        set { m_needAssetNum = value; }
    }

    private int m_aquireCategoryId;
    /// <summary>
    /// 報酬アイテムカテゴリーID
    /// </summary>
    public int AquireCategoryId
    {
        get { return m_aquireCategoryId; }
        set { m_aquireCategoryId = value; }
    }

    private int m_aquireAssetValue;
    /// <summary>
    /// 報酬アイテムID
    /// </summary>
    public int AquireAssetValue
    {
        get { return m_aquireAssetValue; }
        set { m_aquireAssetValue = value; }
    }

    private int m_aquireAssetNum;
    /// <summary>
    /// 報酬アイテム数
    /// </summary>
    public int AquireAssetNum
    {
        get { return m_aquireAssetNum; }
        set { m_aquireAssetNum = value; }
    }

    private AcquireAssetData[] m_aquireAssetData;
    /// <summary>
    /// 報酬アイテムデータ
    /// </summary>
    public AcquireAssetData[] AquireAssetData
    {
        get { return m_aquireAssetData; }
        set { m_aquireAssetData = value; }
    }

    /// <summary>
    /// 備考
    /// </summary>
    public string Notes { get; set; }

    private int limitNum;
    /// <summary>
    /// 交換数上限
    /// </summary>
    public int LimitNum
    {
        get { return limitNum; }
        set { limitNum = value; }
    }

    private int limit;
    /// <summary>
    /// 交換数
    /// </summary>
    public int Limit
    {
        get { return limit; }
        set { limit = value; }
    }

    public string ProductKey { get; set; }

    private bool imgViewFlg;
    public bool ImgViewFlg
    {
        get { return imgViewFlg; }
        set { imgViewFlg = value; }
    }

    private int gameMoneyNum;

    /// <summary>
    /// ゲーム通貨獲得量
    /// </summary>
    public int GameMoneyNum
    {
        set { gameMoneyNum = value; }
        get { return gameMoneyNum; }
    }

    private int priceExchange;

    /// <summary>
    /// 交換価格
    /// </summary>
    public int PriceExchange
    {
        set { priceExchange = value; }
        get { return priceExchange; }
    }

    /// <summary>
    /// 購入報酬の情報を全部持っているので、その中から
    /// カテゴリ・値が一致するAssetDataを探し出してその結果を返す
    /// 引数の_valueに-1が入っていた場合は、_categoryの値で探し出す
    /// itemListがnullの場合はnullを返す
    /// </summary>
    /// <param name="_category"></param>
    /// <param name="_value"></param>
    /// <returns></returns>
    public AssetData GetAssetItemData(AssetData.CATEGORY _category, int _value = -1)
    {
        // A null or empty itemList gives null before any search.
        if (itemList == null || itemList.Length == 0)
            return null;

        AssetData returnValue = null;
        // The loop does not stop at a match, so the last matching entry wins. If two entries share
        // the category and _value is -1, the second one is returned. No match leaves null.
        for (int i = 0; i < itemList.Length; ++i)
        {
            // A _value of 0 or more must match both value and category. Any negative value, not
            // just the default -1, matches on category alone.
            if (_value >= 0)
            {
                if (itemList[i].AssetValue == _value && itemList[i].AssetCategoryId == _category)
                    returnValue = itemList[i];
            }
            else
            {
                if (itemList[i].AssetCategoryId == _category)
                    returnValue = itemList[i];
            }
        }
        return returnValue;
    }

    /// <summary>
    /// Only TYPE_CRYSTAL products are checked. Every other DataType returns true. Each check runs
    /// even after one has failed, so every failing reason gets logged before the final summary
    /// line.
    /// </summary>
    public bool IsSellable(bool _checkPrice = true)
    {
        bool isSellable = true;

        if (data_type == DATA_TYPE.TYPE_CRYSTAL)
        {
            if (shop_asset_id == 0)
            {
                isSellable = false;
                DebugEx.LogLime("shop_asset_id is 0");
            }

            if (product_name == null || product_name.Equals(string.Empty))
            {
                isSellable = false;
                DebugEx.LogLime("product_name is nothing");
            }

            if (itemNum == 0)
            {
                isSellable = false;
                DebugEx.LogLime("starPieceNum is 0");
            }

            // Passing false skips only the price test, for callers that do not have a price yet.
            if (_checkPrice)
            {
                if (price == null || price.Equals(string.Empty))
                {
                    isSellable = false;
                    DebugEx.LogLime("price is nothing");
                }
            }

            if (productId == null || productId.Equals(string.Empty))
            {
                isSellable = false;
                DebugEx.LogLime("productId is nothing");
            }

            if (IsTimeLimited && RemainingSeconds <= 0)
            {
                isSellable = false;
                DebugEx.LogLime("invalid");
            }

            // A limitCount of 0 means no purchase limit. With limitCount 3, a purchseCount of 3
            // already blocks the sale.
            if (limitCount > 0 && purchseCount >= limitCount)
            {
                isSellable = false;
                DebugEx.LogLime("not limited");
            }

            if (!isSellable)
            {
                DebugEx.LogLime("id : " + shop_asset_id + " is invalid...");
            }
        }
        return isSellable;
    }

    /// <summary>
    /// ユーザーの状態に依存してリクエスト可能かを返します。
    /// </summary>
    /// <returns></returns>
    public bool IsUserStatusSellable()
    {
        return true;
    }

    /// <summary>
    /// The crystal branch repeats the IsSellable checks one for one. The other branches test
    /// without logging, and NONE returns true.
    /// </summary>
    public bool IsExchangable(bool _checkPrice = true)
    {
        bool isExchangable = true;

        if (data_type == DATA_TYPE.TYPE_CRYSTAL)
        {
            if (shop_asset_id == 0)
            {
                isExchangable = false;
                DebugEx.LogLime("shop_asset_id is 0");
            }

            if (product_name == null || product_name.Equals(string.Empty))
            {
                isExchangable = false;
                DebugEx.LogLime("product_name is nothing");
            }

            if (itemNum == 0)
            {
                isExchangable = false;
                DebugEx.LogLime("starPieceNum is 0");
            }

            if (_checkPrice)
            {
                if (price == null || price.Equals(string.Empty))
                {
                    isExchangable = false;
                    DebugEx.LogLime("price is nothing");
                }
            }

            if (productId == null || productId.Equals(string.Empty))
            {
                isExchangable = false;
                DebugEx.LogLime("productId is nothing");
            }

            if (IsTimeLimited && RemainingSeconds <= 0)
            {
                isExchangable = false;
                DebugEx.LogLime("invalid");
            }

            if (limitCount > 0 && purchseCount >= limitCount)
            {
                isExchangable = false;
                DebugEx.LogLime("not limited");
            }

            if (!isExchangable)
            {
                DebugEx.LogLime("id : " + shop_asset_id + " is invalid...");
            }
        }
        else if (data_type == DATA_TYPE.TYPE_GAMEMONEY)
        {
            // A game money product needs a nonzero ID, a non-empty name, a nonzero amount granted
            // and a nonzero exchange price. It has no time or purchase-count limit here.
            isExchangable = shop_asset_id != 0 && !product_name.Equals(string.Empty) && gameMoneyNum != 0 && priceExchange != 0;
        }
        else if (data_type == DATA_TYPE.TYPE_EXCHANGE)
        {
            // An exchange needs all six need and acquire values to be nonzero, in addition to the
            // ID and the name. The time limit is checked after that, so an expired entry fails
            // even when every field is filled.
            isExchangable = shop_asset_id != 0 && !product_name.Equals(string.Empty) && m_needCategoryId != 0 && m_needAssetValue != 0 && m_needAssetNum != 0 && m_aquireCategoryId != 0 && m_aquireAssetValue != 0 && m_aquireAssetNum != 0;

            if (IsTimeLimited && RemainingSeconds <= 0)
            {
                isExchangable = false;
                DebugEx.LogLime("invalid");
            }

        }
        return isExchangable;
    }
}
