/// <summary>
/// 課金リスト.
/// </summary>
public class response_SHOP_GET_LIST_BOTH_SHOP_ITEM : responseBase
{
    /** ショップ交換ID */
    public int m_purchaseId;

    // あまりにもインスタンス毎に値が違いすぎて管理するのが大変なため、妥協
    /** メインアセットカテゴリID */
    public int MainAssetCategoryId;
    public string productTitle;
    public string productDescription;
    public string productId;
    public string price = string.Empty;
    //残り秒数
    public int remainingSeconds = -1;
    //毎回最大購入数
    public int limitCount;

    /// <summary>
    /// The field default of 1 survives only for a null payload or one of neither shape. A purchase
    /// entry reads displayType with 0 as its fallback.
    /// </summary>
    public int displayType = 1;

    public string banner;

    //上位表示する時に隠れたいものをいれ込む時にどうぞ
    public int detourFlg;

    public bool m_newFlg;

    // NEW
    public int recommendId = -1;

    /** [JP-3105]MEDIUMのバナー画像番号*/
    public int bannerSection = -1;

    /** [JP-3105]商品詳細画面のシートに使う商品画像*/
    public string detailImg = string.Empty;

    // CRYSTAL
    public string exchangeDetailBanner;

    // TICKET
    public string ticketCloseTime;
    public string ticketCampaignTitle;
    public int[] exchangeMonsterList;



    // 交換
    public int shopExchangeId;

    /** ショップ名 */
    public string shopName;

    /** 商品名　*/
    public string description;

    /** NEWフラグ */
    public bool isNew;

    /** 備考　*/
    public string notes;

    /** 毎回最大数 */
    public int limitNum;

    /** 限界数 */
    public int limit;

    /** 必要ゲームマネー */
    public response_ASSET_DATA needList;

    /** 交換商品 */
    public response_ASSET_DATA acquireList;

    /** TAB */
    public ShopData.SHOP_TAB_TYPE tabType;

    /// <summary>
    /// Filled by both shapes. Purchase entries fill it from the first acquireList group when that
    /// group passes the assetCategoryId array check. Exchange entries fill it whenever that group
    /// has entries. Otherwise it stays null.
    /// </summary>
    public AcquireAssetData[] acquireDetailList;

    public bool isCrystalSet;

    /** ガチャ神殿(キャンペーンやる限りにいんで) */
    public bool isCampaign;

	/// <summary>
	/// コンストラクタ
	/// </summary>
	/// <param name="json"></param>
	public response_SHOP_GET_LIST_BOTH_SHOP_ITEM( JSONObject json, ShopData.SHOP_TAB_TYPE _tabType , string sname = "")
	{
            // The constructor tells the two payload shapes apart by key: shopPurchaseId marks a
            // paid product and shopExchangeId marks an exchange product. A payload with neither
            // key keeps the field defaults, and a null payload gets explicit empty values.
            if (json != null)
            {
                if (json.HasField("shopPurchaseId"))
                {
                    this.m_purchaseId = json.GetInt("shopPurchaseId", 0);
    				this.productTitle = json.GetString("productTitle", string.Empty);
                    this.productDescription = json.GetString("productDescription", string.Empty);
                    this.productId = json.GetString("productId", string.Empty);
                    this.price = json.GetString("price", string.Empty);
                    // remainingSecond is read with -1 as its fallback, and the Create methods turn
                    // that into IsTimeLimited false.
                    this.remainingSeconds = json.GetInt("remainingSecond", -1);
                    this.limitCount = json.GetInt("limitCount", 0);
                    this.displayType = json.GetInt("displayType", 0);
                    this.recommendId = json.GetInt("recommendId", -1);
                    this.banner = json.GetString("banner", string.Empty);
                    this.bannerSection = json.GetInt("bannerSection", -1);
                    this.detailImg = json.GetString("detailImg", string.Empty);
                    this.detourFlg = json.GetInt("detourFlg", 0);
                    this.m_newFlg = json.GetInt("newFlg", 0) > 0;

                    this.exchangeDetailBanner = json.GetString("exchangeDetailBanner", string.Empty);

                    this.ticketCloseTime = json.GetString("ticketCloseTime", string.Empty);
                    this.ticketCampaignTitle = json.GetString("ticketCampaignTitle", string.Empty);
                    this.exchangeMonsterList = json.GetIntArray("exchangeMonsterList");
                    this.MainAssetCategoryId = json.GetInt("mainAssetCategoryId", 0);

                    // tabType is stored in both shapes so the Create methods can hand it on.
                    this.tabType = _tabType;


                    this.isCrystalSet = json.GetInt("isCrystalSet", 0) > 0;

                    // [JP-3740] ガチャ神殿
                    this.isCampaign = json.GetInt("campaignFlg", 0) > 0;

                    JSONObject acquireList = json.GetJSONObject("acquireList");
                    // acquireList is an array of groups. Only the first group is read, and each of
                    // its entries becomes one AcquireAssetData.
                    JSONObject acquireData = acquireList[0];
                    if (acquireData.IsProperArray("assetCategoryId"))
                    {
                        this.acquireDetailList = new AcquireAssetData[acquireData.Count];
                    
                        for (int i = 0; i < acquireData.Count; i++)
                        {
                            this.acquireDetailList[i] = new AcquireAssetData(acquireData[i]);
                        }
                    }
                }
                else if(json.HasField("shopExchangeId"))
                {
                    // 交換所共通
                    this.shopExchangeId = json.GetInt("shopExchangeId", 0);
                    this.productTitle = json.GetString("productTitle", string.Empty);
                    this.description = json.GetString("description", string.Empty);
                    this.isNew = json.GetInt("newFlg", 0) > 0;
                    this.notes = json.GetString("notes", string.Empty);
                    this.remainingSeconds = json.GetInt("remainingSecond", -1);
                    this.limitNum = json.GetInt("limitNum", 0);
                    this.limit = json.GetInt("limit", 0);

                    this.banner = json.GetString("banner", string.Empty);
                    this.bannerSection = json.GetInt("bannerSection", -1);
                    this.detailImg = json.GetString("detailImg", string.Empty);

                    // The shop name is not part of the item JSON. The listing parser passes the
                    // shop title for exchange entries and an empty string otherwise.
                    this.shopName = sname;
                    this.tabType = _tabType;

                    JSONObject needJson = json.GetJSONObject("needList");
                    if (needJson != null)
                    {
                        // needList and acquireList each keep the first entry of their first group
                        // as the single summary asset.
                        JSONObject needData = needJson[0];
                        this.needList = new response_ASSET_DATA(needData[0]);
                    }
                    else
                    {
                        this.needList = null;
                    }

                    JSONObject acquireJson = json.GetJSONObject("acquireList");
                    if (acquireJson != null)
                    {
                        JSONObject acquireData = acquireJson[0];
                        this.acquireList = new response_ASSET_DATA(acquireData[0]);
            
                        // Set to null before the count check, so an empty group leaves the detail
                        // list null rather than an empty array.
                        this.acquireDetailList = null;

                        if (acquireData.Count > 0)
                        {
                            this.acquireDetailList = new AcquireAssetData[acquireData.Count];

                            for (int i = 0; i < acquireData.Count; i++)
                            {
                                this.acquireDetailList[i] = new AcquireAssetData(acquireData[i]);
                            }
                        }
                    }
                    else
                    {
                        this.acquireList = null;
                    }
                }
            }
            else
			{
				// A null payload gets explicit empty values and displayType 1. The exchange fields
				// keep their defaults.
				this.m_purchaseId = 0;
				this.productTitle = string.Empty;
                this.productDescription = string.Empty;
                this.productId = string.Empty;
                this.limitCount = 0;
                this.displayType = 1;

                this.tabType = _tabType;
			}
	}

    /// <summary>
   ///  指定された 獲得カテゴリの　index を取得する
   /// </summary>
    int GetMainAssetdataIndex(int _categoryID)
    {
        if (acquireDetailList == null)
        {
            return 0;
        }

        int result = 0;
        for (int i = 0; i < acquireDetailList.Length;i++ )
        {
            if(acquireDetailList[i].assetCategoryId==_categoryID)
            {
                result = i;
            }
        }
        return result;
    }



    /// <summary>
    /// 通常課金：蝶の商品データ準備.
    /// </summary>
    /// <returns></returns>
    public ShopBothUserData CreateShopStarPieceUserData()
    {
        // Builds display data for a paid product. The single-item fields come from the entry
        // chosen by MainAssetCategoryId, while itemList holds every acquired asset in order.
        ShopBothUserData userData = new ShopBothUserData();

        userData.DataType = ShopBothUserData.DATA_TYPE.TYPE_CRYSTAL;

        userData.PurchaseId = m_purchaseId;
        userData.ProductName = productTitle;
        userData.ProductDescription = productDescription;
        userData.ProductId = productId;
        userData.Price = price;
        userData.RecommendId = recommendId;
        userData.TabType = tabType;

        userData.IsCrystalSet = isCrystalSet;
        
        // 獲得カテゴリからIndex求める
        int mainIndex = GetMainAssetdataIndex(MainAssetCategoryId);
        
        // Without a detail list, the main item fields and itemList are not set here.
        if (acquireDetailList != null)
        {
            userData.ItemNum = acquireDetailList[mainIndex].assetNum;
            userData.ProductValue = acquireDetailList[mainIndex].assetValue;
            userData.ProductCategoryId = acquireDetailList[mainIndex].assetCategoryId;
            
            //        アイテムデータ
            userData.itemList = new AssetData[acquireDetailList.Length];
            for (int i = 0; i < acquireDetailList.Length; ++i)
            {
                userData.itemList[i] = acquireDetailList[i].CreateAssetData();
            }
        }

        userData.RemainingSeconds = remainingSeconds;
        // Only a positive count marks the product as time limited, so 0 and the -1 fallback do
        // not.
        userData.IsTimeLimited = (remainingSeconds > 0);
        userData.LimitCount = limitCount;
        userData.DisplayType = displayType;
        
        // SPECIAL
        userData.Banner = banner;

        // detourFlg is cast straight to DETOUR_TYPE with no range check, so the server value
        // should be one of that enum's numbers.
        userData.DetourFlg = (ShopBothUserData.DETOUR_TYPE)detourFlg;
        
        userData.NewFlg = m_newFlg;
        
        // CRYSTAL
        userData.ExchangeDetailBanner = exchangeDetailBanner;

        
        // TICKET
        userData.TicketCloseTime = ticketCloseTime;
        userData.TicketCampaignTitle = ticketCampaignTitle;
        userData.ExchangeMonsterList = exchangeMonsterList;

        // [JP-3740] ガチャ神殿
        userData.IsCampaign = isCampaign;

        return userData;
    }

    public ShopBothUserData CreateShopGameMoneyUserData()
    {
        // Reads acquireList and needList without a null check, so it only suits exchange-shaped
        // items where both lists were present in the JSON.
        return new ShopBothUserData()
        {
            DataType = ShopBothUserData.DATA_TYPE.TYPE_GAMEMONEY,
            ShopAssetId = shopExchangeId,
            ProductName = productTitle,
            GameMoneyNum = acquireList.assetNum,
            PriceExchange = needList.assetNum,
            TabType = tabType,
            NewFlg = isNew
        };
    }


    /// <summary>
    /// データ準備.
    /// </summary>
    /// <returns></returns>
    public ShopBothUserData CreateShopExchangeUserData()
    {
        // Builds display data for an exchange product. The need and acquire summaries are copied
        // only when present, and those fields are left unset otherwise.
        ShopBothUserData userData = new ShopBothUserData();

        userData.DataType = ShopBothUserData.DATA_TYPE.TYPE_EXCHANGE;
        
        userData.ShopAssetId = shopExchangeId;
        userData.ShopName = shopName;
        userData.ProductName = productTitle;
        userData.Banner = banner;
        userData.BannerSection = bannerSection;
        userData.DetailImg = detailImg;

        //必要品情報
        if (needList != null)
        {
            userData.NeedCategoryId = needList.assetCategoryId;
            userData.NeedAssetValue = needList.assetValue;
            userData.NeedAssetNum = needList.assetNum;
        }

        //交換品情報(複数表示)
        if (acquireList != null)
        {
            userData.AquireCategoryId = acquireList.assetCategoryId;
            userData.AquireAssetValue = acquireList.assetValue;
            userData.AquireAssetNum = acquireList.assetNum;
        }

        //交換品情報(減少設定時)
        if (acquireDetailList != null && acquireDetailList.Length > 0)
        {
            // AquireAssetData lists the parsed entries themselves, while itemList holds the
            // AssetData each entry creates. A null entry or a null conversion keeps a null in its
            // slot, so the indexes of both arrays stay aligned.
            userData.AquireAssetData = new AcquireAssetData[acquireDetailList.Length];
            for (int i = 0; i < acquireDetailList.Length; ++i)
            {
                userData.AquireAssetData[i] = acquireDetailList[i];
            }

            userData.itemList = new AssetData[acquireDetailList.Length];
            for (int i = 0; i < acquireDetailList.Length; ++i)
            {
                if (acquireDetailList[i] != null)
                {
                    AssetData data = acquireDetailList[i].CreateAssetData();
                    if (data != null)
                        userData.itemList[i] = data;
                    else
                        userData.itemList[i] = null;
                }
                else
                    userData.itemList[i] = null;
            }
        }

        userData.TabType = tabType;
        userData.NewFlg = isNew;
        // Turns each literal backslash followed by n from the server into a real line break, while
        // null or empty notes pass through as they are. Example: A, backslash, n, B shows as A and
        // B on two lines.
        userData.Notes = string.IsNullOrEmpty(notes) ? notes : notes.Replace("\\n", "\n");
        userData.RemainingSeconds = remainingSeconds;
        userData.IsTimeLimited = (remainingSeconds > 0);
        userData.LimitNum = limitNum;
        userData.Limit = limit;

        return userData;
    }

}
