/*
 * Parses one exchange shop entry from JSON and converts it into ShopGameMoneyUserData or
 * ShopExchangeUserData for display. The constructor reads the first need and acquire groups and
 * keeps every acquired entry as AcquireAssetData. When the group passes the assetCategoryId array
 * check, it also keeps them as a second response_ASSET_DATA list. It may move the entry to the
 * RECOMMEND tab, and turns detailViewList into parallel arrays of bonus category ids and names.
 * Shop name, product key, group and top banner come from the caller, not from the entry's JSON.
 */
using System.Collections.Generic;

/// <summary>
/// ショップ交換所リスト.
/// </summary>
public class response_SHOP_GET_LIST_EXCHANGE_SHOP_ITEM : responseBase
{
    /** ショップ交換ID */
    public int shopExchangeId;

    /** ショップ名 */
    public string shopName;

    /** 商品名ID */
    public string productTitle;

    /** 商品名　*/
    public string description;

    /** 商品アイコン */
    public string productKey = string.Empty;

    /** MEDIUMのバナー番号 */
    public int bannerSection = -1;

    /** 詳細画面で表示する商品アイコン */
    public string detailImg = string.Empty;

    /** NEWフラグ */
    public bool isNew;

    /** 備考　*/
    public string notes;

    /** 残り秒数 */
    public int remainingSeconds = -1;

    /** 毎回最大数 */
    public int limitNum;

    /** 限界数 */
    public int limit;

    // 以下2つはTimeLimitCategoryに対応する

    /** グループ内の表示順番 */
    public string groupName = string.Empty;

    /** 期間限定グループのトップバナー */
    public string topBanner = string.Empty;

    /** TAB */
    public ShopData.SHOP_TAB_TYPE tabType;

    /** 必要ゲームマネー */
    public response_ASSET_DATA needList;

    /** 交換商品 */
    public response_ASSET_DATA acquireList;

    /** [JP-2781] 台湾用:交換商品.数値が100000以下の交換商品はここに格納する */
    private response_ASSET_DATA[] TW_acquireDetailList;

    public AcquireAssetData[] acquireDetailList;

    /** [ky] 買い切り商品を画像にする対応.
     * サーバーからのみ取得可能なフラグです。
     * 外部参照は、ShopGameMoneyUserDataから.*/
    public bool imgViewFlg;

    /** [ky] 取扱期間が終了した有料商品をグレーアウト表示する対応.
     * サーバーからのみ取得可能なフラグです。
     * 外部参照は、ShopGameMoneyUserDataから.*/
    public bool saleFlg;

    /** SPECIAL有効なフラグ */
    public string banner;

    /** 商品内容に表示する報酬カテゴリ */
    public int[] bonusCategoryList;

    /** 商品内容に表示する報酬名 */
    public string[] bonusNameList;

    /// <summary>
    /// コンストラクタ.
    /// </summary>
    /// <param name="json"></param>
    public response_SHOP_GET_LIST_EXCHANGE_SHOP_ITEM( JSONObject json, string sname, ShopData.SHOP_TAB_TYPE _tabType ,string _key = "", string _group = "", string _topBanner = "")
    {
        // The JSON object is used without a null check, so callers must pass a parsed entry.
        this.shopExchangeId = json.GetInt("shopExchangeId", 0);
        this.productTitle = json.GetString("productTitle", string.Empty);
        this.description = json.GetString("description", string.Empty);
        this.isNew = json.GetInt("newFlg", 0) > 0;
        this.notes = json.GetString("notes", string.Empty);
        this.remainingSeconds = json.GetInt("remainingSecond", -1);
        this.limitNum = json.GetInt("limitNum", 0);
        this.limit = json.GetInt("limit", 0);
        this.saleFlg = json.GetInt("saleFlg", 0) > 0;
        this.shopName = sname;
        this.tabType = _tabType;
        this.banner = json.GetString("banner", string.Empty);
        this.bannerSection = json.GetInt("bannerSection", -1);
        this.detailImg = json.GetString("detailImg", string.Empty);

        // [JP-1740] ナインランド限定商品対応
        this.groupName = _group;
        this.topBanner = _topBanner;

        JSONObject needJson = json.GetJSONObject("needList");
        if(needJson != null)
        {
            // Only the first entry of the first needList group is kept, as the single price asset.
            JSONObject needData = needJson[0];
            this.needList = new response_ASSET_DATA(needData[0]);
        }else{
            this.needList = null;
        }
            
        JSONObject acquireJson = json.GetJSONObject("acquireList");
        if(acquireJson != null)
        {
            JSONObject acquireData = acquireJson[0];
            this.acquireList = new response_ASSET_DATA(acquireData[0]);
            
            // TW_acquireDetailList holds the same entries as acquireDetailList, read as
            // response_ASSET_DATA so that CreateShopExchangeUserData can build TW_ExchangeList
            // from them.
            if(acquireData.IsProperArray("assetCategoryId"))
            {
                this.TW_acquireDetailList = new response_ASSET_DATA[acquireData.Count];
                for (int i = 0; i < acquireData.Count; i++)
                {
                    this.TW_acquireDetailList[i] = new response_ASSET_DATA(acquireData[i]);
                }
            }

            this.acquireDetailList = null;

            // An empty first group leaves acquireDetailList null, and the tab changes below are
            // only considered when the group has entries.
            if (acquireData.Count > 0)
            {
                this.acquireDetailList = new AcquireAssetData[acquireData.Count];
                // [JP-653] アビリだった時は変更する
                if (json.GetInt("tabType", 0) == 1)
                {
                    tabType = ShopData.SHOP_TAB_TYPE.RECOMMEND;
                }

                for (int i = 0; i < acquireData.Count; i++)
                {
                    this.acquireDetailList[i] = new AcquireAssetData(acquireData[i]);

                    // 21-2018 ピックアップガチャにVIPチケットが大量になることを避けるためにこうしちゃう
                    if (acquireDetailList[i].assetCategoryId == 17 ||
                        acquireDetailList[i].assetCategoryId == 18 ||
                        acquireDetailList[i].assetCategoryId == 19 ||
                        acquireDetailList[i].assetCategoryId == 24 ||
                        acquireDetailList[i].assetCategoryId == 25 ||
                        acquireDetailList[i].assetCategoryId == 101
                    )
                    {
                        // An entry holding an asset in any of the listed categories also moves to
                        // RECOMMEND, but only while the master data flag vipCardIntoRecommendTab
                        // is set. The flag is read again for each matching asset.
                        if (masterDataManager.Instance.vipCardIntoRecommendTab)
                        {
                            tabType = ShopData.SHOP_TAB_TYPE.RECOMMEND;
                        }
                    }
                }
            }

        }else{
            this.acquireList = null;
        }

        // [JP-3259] ナインランド産 交換所商品の検索時のユニークキー
        this.productKey = _key;

        // 交換ショップに表示する報酬のdetailViewKey(categoryId, name)を取得・保持
        JSONObject detailViewJson = json.GetJSONObject("detailViewList");
        if (detailViewJson != null)
        {
            // The empty dictionary is replaced at once by the result of ToDictionary. Only its
            // keys drive the loop, while the names are read back from the JSON object.
            Dictionary<string, string> detailVewDic = new Dictionary<string, string>();
            detailVewDic = detailViewJson.ToDictionary();

            this.bonusCategoryList = new int[detailVewDic.Count];
            this.bonusNameList = new string[detailVewDic.Count];

            int i = 0;
            string key_categoryId = "categoryId";
            foreach (KeyValuePair<string, string> item in detailVewDic)
            {
                // Each key is expected to start with the categoryId prefix, and the rest of the
                // key is the category id, so categoryId12 gives 12. When the rest does not parse,
                // the slot keeps the array default of 0, but the name is still stored at the same
                // index.
                string categoryIdString = item.Key.Substring(key_categoryId.Length);
                int categoryId = -1;
                if (int.TryParse(categoryIdString, out categoryId))
                {
                    bonusCategoryList[i] = categoryId;
                }

                string categoryName = detailViewJson.GetString(item.Key, string.Empty);
                bonusNameList[i] = categoryName;

                // Both arrays share one index, so the category and the name at the same position
                // describe the same bonus, in the dictionary's enumeration order.
                i++;
            }
        }
    }

    public ShopGameMoneyUserData CreateShopGameMoneyUserData()
    {
        // Reads acquireList and needList without a null check, so both must have been present in
        // the JSON.
        ShopGameMoneyUserData userData = new ShopGameMoneyUserData();

        userData.ShopAssetId = shopExchangeId;
        userData.ProductName = productTitle;
        userData.GameMoneyNum = acquireList.assetNum;
        userData.Price = needList.assetNum;
        userData.TabType = tabType;
        userData.NewFlg = isNew;

        return userData;
    }

    /// <summary>
    /// データ準備.
    /// </summary>
    /// <returns></returns>
    public ShopExchangeUserData CreateShopExchangeUserData()
    {
        ShopExchangeUserData userData = new ShopExchangeUserData();

        userData.ShopAssetId = shopExchangeId;
        userData.ShopName = shopName;
        userData.ProductName = productTitle;
        //必要品情報
        if (needList != null)
        {
            userData.NeedCategoryId = needList.assetCategoryId;
            userData.NeedAssetValue = needList.assetValue;
            userData.NeedAssetNum = needList.assetNum;
            // [JP-925] 本来安価で購入すべきアイテムが以下の金額で購入できるため
            userData.NeedProperPrice = needList.properPrice;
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

        //[JP-2781] 交換品情報(台湾用)
        if (TW_acquireDetailList != null) 
        {
            // Each entry is converted through its own CreateAssetData, in the same order as the
            // acquired entries.
            userData.TW_ExchangeList = new AssetData[TW_acquireDetailList.Length];
            for (int i = 0; i < TW_acquireDetailList.Length; i++) {

                userData.TW_ExchangeList[i] = TW_acquireDetailList[i].CreateAssetData();
            }
        }

        userData.TabType = tabType;
        userData.NewFlg = isNew;
        // Literal backslash-n sequences in the notes become real line breaks, so A, backslash, n,
        // B shows as two lines.
        userData.Notes = notes.Replace("\\n", "\n");

        userData.RemainingSeconds = remainingSeconds;
        // IsTimeLimited is true only for a positive count, so both the -1 fallback and 0 show as
        // unlimited.
        userData.IsTimeLimited = (remainingSeconds > 0);
        userData.LimitNum = limitNum;
        userData.Limit = limit;

        userData.ProductKey = productKey;
 		userData.SaleFlg = saleFlg;
        userData.Banner = banner;
        userData.BannerSection = bannerSection;
        userData.DetailImg = detailImg;
        userData.GroupName = groupName;
        userData.TopBanner = topBanner;

        // The bonus arrays stay null when the JSON had no detailViewList.
        userData.BonusItemCategory = bonusCategoryList;
        userData.BonusItemName = bonusNameList;
        
        return userData;
    }
}
