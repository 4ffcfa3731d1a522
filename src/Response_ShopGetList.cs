/// <summary>
/// Turns a shop-list JSON reply into five category arrays, then into the display records each shop
/// tab uses. The constructor builds the crystal, purchase, exchange, default and recommend shops.
/// Each shop wraps a header, a featured saleProduct and a productList of items, and purchase and
/// crystal items turn their own JSON into fields plus an acquire detail list. The Create methods
/// run after construction and walk those arrays, usually in two passes: a count that sizes the
/// result array, then a fill that must pick exactly the same items. Crystal is parsed before
/// purchase so that every purchase ID seen in crystal can be dropped from the purchase lists.
/// </summary>
public class response_SHOP_GET_LIST : responseBase
{
    /// <summary>
    /// Purchase-category shops, minus any item whose purchase ID already appears in crystal; the
    /// field stays null when the reply has no "purchase" key.
    /// </summary>
    public response_SHOP_GET_LIST_PURCHASE_SHOP[] purchase;
    /// <summary>交換カテゴリ情報</summary>
    public response_SHOP_GET_LIST_EXCHANGE_SHOP[] exchange;

    /// <summary>クリスタルカテゴリ情報</summary>
    public response_SHOP_GET_LIST_PURCHASE_SHOP[] crystal;

    /// <summary>デフォルトカテゴリ情報</summary>
    public response_SHOP_GET_LIST_BOTH_SHOP[] shopDefault;

    /// <summary>
    /// Recommend-category shops, parsed with the RECOMMEND tab type; the array is empty when the
    /// key is missing or fails the array check.
    /// </summary>
    public response_SHOP_GET_LIST_BOTH_SHOP[] shoprecommend;


    public response_SHOP_GET_LIST(JSONObject json)
    {
        // Purchase IDs gathered from every crystal item, each kept once; it becomes the exclusion
        // list for the purchase shops, so it must be complete before the purchase list is parsed.
        System.Collections.Generic.List<int> purchaseIDList = new System.Collections.Generic.List<int>();

        JSONObject crystalList = json.GetJSONObject("crystal");
        // A missing key, or a value that fails IsProperArray("shopId"), yields an empty array
        // rather than null, so later loops over crystal need no null check.
        if (crystalList != null && crystalList.IsProperArray("shopId"))
        {
            this.crystal = new response_SHOP_GET_LIST_PURCHASE_SHOP[crystalList.Count];

            for (int i = 0; i < crystalList.Count; i++)
            {
                this.crystal[i] = new response_SHOP_GET_LIST_PURCHASE_SHOP(crystalList[i], ShopData.SHOP_TAB_TYPE.NORMAL);

                for (int j = 0; j < this.crystal[i].productList.Length; j++)
                {
                    if (!purchaseIDList.Contains(this.crystal[i].productList[j].m_purchaseId))
                    {
                        purchaseIDList.Add(this.crystal[i].productList[j].m_purchaseId);
                    }
                }
            }
        }
        else
        {
            this.crystal = new response_SHOP_GET_LIST_PURCHASE_SHOP[0];
        }

        JSONObject purchaseList = json.GetJSONObject("purchase");
        // Unlike crystal, a missing "purchase" key leaves this field null; only a present key that
        // fails the array check gives an empty array.
        if (purchaseList != null)
        {
            if (purchaseList.IsProperArray("shopId"))
            {
                this.purchase = new response_SHOP_GET_LIST_PURCHASE_SHOP[purchaseList.Count];

                for (int i = 0; i < purchaseList.Count; i++)
                {
                    // Each purchase shop drops any product whose m_purchaseId is in
                    // purchaseIDList; e.g. crystal IDs {10, 11} and purchase products 10 and 12
                    // leave only 12.
                    this.purchase[i] = new response_SHOP_GET_LIST_PURCHASE_SHOP(purchaseList[i], ShopData.SHOP_TAB_TYPE.RECOMMEND, purchaseIDList);
                }
            }
            else
            {
                this.purchase = new response_SHOP_GET_LIST_PURCHASE_SHOP[0];
            }
        }

        JSONObject exchangeList = json.GetJSONObject("exchange");
        // Same pattern as purchase: no key leaves exchange null, and a value that is not a proper
        // array gives an empty array.
        if (exchangeList != null)
        {
            if (exchangeList.IsProperArray("shopId"))
            {
                this.exchange = new response_SHOP_GET_LIST_EXCHANGE_SHOP[exchangeList.Count];
                for (int i = 0; i < exchangeList.Count; i++)
                {
                    // Exchange shops get no exclusion list, so their items are kept as parsed.
                    this.exchange[i] = new response_SHOP_GET_LIST_EXCHANGE_SHOP(exchangeList[i], ShopData.SHOP_TAB_TYPE.NORMAL);
                }
            }
            else
            {
                this.exchange = new response_SHOP_GET_LIST_EXCHANGE_SHOP[0];
            }
        }
        JSONObject defaultShopList = json.GetJSONObject("default");
        // Default and recommend shops fall back to empty arrays like crystal does; they differ
        // only in the tab type passed to each shop.
        if (defaultShopList != null && defaultShopList.IsProperArray("shopId"))
        {

            this.shopDefault = new response_SHOP_GET_LIST_BOTH_SHOP[defaultShopList.Count];

            for (int i = 0; i < defaultShopList.Count; i++)
            {
                this.shopDefault[i] = new response_SHOP_GET_LIST_BOTH_SHOP(defaultShopList[i], ShopData.SHOP_TAB_TYPE.NORMAL, null);
            }
        }
        else
        {
            this.shopDefault = new response_SHOP_GET_LIST_BOTH_SHOP[0];
        }

        JSONObject recommendShopList = json.GetJSONObject("recommend");
        if (recommendShopList != null && recommendShopList.IsProperArray("shopId"))
        {
            this.shoprecommend = new response_SHOP_GET_LIST_BOTH_SHOP[recommendShopList.Count];

            for (int i = 0; i < recommendShopList.Count; i++)
            {
                this.shoprecommend[i] = new response_SHOP_GET_LIST_BOTH_SHOP(recommendShopList[i], ShopData.SHOP_TAB_TYPE.RECOMMEND, null);
            }
        }
        else
        {
            this.shoprecommend = new response_SHOP_GET_LIST_BOTH_SHOP[0];
        }
    }

    /// <summary>スターピースタブの表示データを作成</summary>
    public ShopStarPieceUserData CreateShopStarPieceUserDataForFirst()
    {
        // Only the featured saleProduct of each shop is checked, not its productList; crystal
        // shops are searched first, then purchase shops, and the first category 2 or 4 wins.
        for (int i = 0; i < this.crystal.Length; i++)
        {
            if (this.crystal[i].saleProduct.MainAssetCategoryId == 2 || this.crystal[i].saleProduct.MainAssetCategoryId == 4)
            {
                return this.crystal[i].saleProduct.CreateShopStarPieceUserData();
            }
        }

        for (int i = 0; i < this.purchase.Length; i++)
        {
            if (this.purchase[i].saleProduct.MainAssetCategoryId == 2 || this.purchase[i].saleProduct.MainAssetCategoryId == 4)
            {
                return this.purchase[i].saleProduct.CreateShopStarPieceUserData();
            }
        }

        // With no match, a new default ShopStarPieceUserData is returned instead of null.
        return new ShopStarPieceUserData();
    }

    /// <summary>
    /// スターピースタブの表示データを作成
    /// </summary>
    public ShopStarPieceUserData[] CreateShopStarPieceUserDataArray()
    {
        // The first pass counts qualifying items so the result has an exact size. The category set
        // {2, 4, 18, 24, 25, 11, 101} must be identical in all four checks, or the fill pass runs
        // past retValue or leaves null slots.
        int num = 0;
        for (int i = 0; i < this.crystal.Length; i++)
        {
            response_SHOP_GET_LIST_PURCHASE_SHOP_ITEM[] itemList = this.crystal[i].productList;
            for (int j = 0; j < itemList.Length; j++)
            {
                if (itemList[j].MainAssetCategoryId == 2
                || itemList[j].MainAssetCategoryId == 4
                || itemList[j].MainAssetCategoryId == 18
                || itemList[j].MainAssetCategoryId == 24
                || itemList[j].MainAssetCategoryId == 25
                || itemList[j].MainAssetCategoryId == 11
                || itemList[j].MainAssetCategoryId == 101)
                {
                    num++;
                }
            }
        }
        for (int i = 0; i < this.purchase.Length; i++)
        {
            response_SHOP_GET_LIST_PURCHASE_SHOP_ITEM[] itemList = this.purchase[i].productList;
            for (int j = 0; j < itemList.Length; j++)
            {
                if (itemList[j].MainAssetCategoryId == 2
                || itemList[j].MainAssetCategoryId == 4
                || itemList[j].MainAssetCategoryId == 18
                || itemList[j].MainAssetCategoryId == 24
                || itemList[j].MainAssetCategoryId == 25
                || itemList[j].MainAssetCategoryId == 11
                || itemList[j].MainAssetCategoryId == 101)
                {
                    num++;
                }
            }
        }

        // The second pass fills in the same order as the count: every crystal shop's items, then
        // every purchase shop's. E.g. crystal items with categories 2, 7 and 18 plus a purchase
        // item with 101 give num = 3 and entries [crystal 2, crystal 18, purchase 101].
        int counter = 0;
        ShopStarPieceUserData[] retValue = new ShopStarPieceUserData[num];
        for (int i = 0; i < this.crystal.Length; i++)
        {
            response_SHOP_GET_LIST_PURCHASE_SHOP_ITEM[] itemList = this.crystal[i].productList;
            for (int j = 0; j < itemList.Length; j++)
            {
                if (itemList[j].MainAssetCategoryId == 2
                || itemList[j].MainAssetCategoryId == 4
                || itemList[j].MainAssetCategoryId == 18
                || itemList[j].MainAssetCategoryId == 24
                || itemList[j].MainAssetCategoryId == 25
                || itemList[j].MainAssetCategoryId == 11
                || itemList[j].MainAssetCategoryId == 101)
                {
                    retValue[counter++] = itemList[j].CreateShopStarPieceUserData();
                }
            }
        }
        for (int i = 0; i < this.purchase.Length; i++)
        {
            response_SHOP_GET_LIST_PURCHASE_SHOP_ITEM[] itemList = this.purchase[i].productList;
            for (int j = 0; j < itemList.Length; j++)
            {
                if (itemList[j].MainAssetCategoryId == 2
                || itemList[j].MainAssetCategoryId == 4
                || itemList[j].MainAssetCategoryId == 18
                || itemList[j].MainAssetCategoryId == 24
                || itemList[j].MainAssetCategoryId == 25
                || itemList[j].MainAssetCategoryId == 11
                || itemList[j].MainAssetCategoryId == 101)
                {
                    retValue[counter++] = itemList[j].CreateShopStarPieceUserData();
                }
            }
        }
        return retValue;

    }

    /// <summary>お金タブの表示データを作成</summary>
    public ShopGameMoneyUserData[] CreateShopGameMoneyUserDataArray()
    {
        // Counts exchange items that need category 2 and acquire category 4; needList and
        // acquireList are dereferenced without a check here, so every exchange item must have both
        // set.
        int num = 0;
        for (int i = 0; i < this.exchange.Length; i++)
        {
            response_SHOP_GET_LIST_EXCHANGE_SHOP_ITEM[] itemList = this.exchange[i].productList;
            for (int j = 0; j < itemList.Length; j++)
            {
                if (itemList[j].needList.assetCategoryId == 2
                && itemList[j].acquireList.assetCategoryId == 4)
                {
                    num++;
                }
            }
        }

        // The fill pass repeats the same condition, so counter ends exactly at num.
        int counter = 0;
        ShopGameMoneyUserData[] retValue = new ShopGameMoneyUserData[num];
        for (int i = 0; i < this.exchange.Length; i++)
        {
            response_SHOP_GET_LIST_EXCHANGE_SHOP_ITEM[] itemList = this.exchange[i].productList;
            for (int j = 0; j < itemList.Length; j++)
            {
                if (itemList[j].needList.assetCategoryId == 2
                    && itemList[j].acquireList.assetCategoryId == 4)
                {
                    retValue[counter++] = itemList[j].CreateShopGameMoneyUserData();
                }
            }
        }
        return retValue;

    }

    /// <summary>交換タブの表示データを作成</summary>
    public ShopExchangeUserData[] CreateShopExchangeUserDataArray()
    {
        // Every exchange item is included, so the count is just the sum of the productList
        // lengths; e.g. shops with 3 and 0 items give an array of 3.
        int num = 0;
        for (int i = 0; i < this.exchange.Length; i++)
        {
            response_SHOP_GET_LIST_EXCHANGE_SHOP_ITEM[] itemList = this.exchange[i].productList;
            for (int j = 0; j < itemList.Length; j++)
            {
                num++;
            }
        }

        int counter = 0;
        ShopExchangeUserData[] retValue = new ShopExchangeUserData[num];
        for (int i = 0; i < this.exchange.Length; i++)
        {
            response_SHOP_GET_LIST_EXCHANGE_SHOP_ITEM[] itemList = this.exchange[i].productList;
            for (int j = 0; j < itemList.Length; j++)
            {
                retValue[counter++] = itemList[j].CreateShopExchangeUserData();
            }
        }
        return retValue;

    }

    /// <summary>
    /// スターピースタブの表示データを作成
    /// </summary>
    public ShopBothUserData CreateShopBothUserDataForFirst()
    {
        // Only a saleProduct with MainAssetCategoryId 2 matches here (category 4 does not, unlike
        // the crystal variant); default shops are searched before recommend shops, and a miss
        // returns a new default ShopBothUserData.
        for (int i = 0; i < this.shopDefault.Length; i++)
        {
            if (this.shopDefault[i].saleProduct.MainAssetCategoryId == 2)
            {
                return this.shopDefault[i].saleProduct.CreateShopStarPieceUserData();
            }
        }

        for (int i = 0; i < this.shoprecommend.Length; i++)
        {
            if (this.shoprecommend[i].saleProduct.MainAssetCategoryId == 2)
            {
                return this.shoprecommend[i].saleProduct.CreateShopStarPieceUserData();
            }
        }

        return new ShopBothUserData();
    }

    /// <summary>
    /// デフォルトタブの表示データを作成
    /// defaultShopListカテゴリ
    /// </summary>
    public ShopBothUserData[] CreateShopDefaultUserDataArray()
    {
        // The size is one slot per shop whose saleProduct has category 2, plus one slot per
        // product item, because each item below always produces exactly one entry.
        int num = 0;
        for (int i = 0; i < this.shopDefault.Length; i++)
        {
            if (this.shopDefault[i].saleProduct.MainAssetCategoryId == 2)
            {
                num++;
            }
        }
        for (int i = 0; i < this.shopDefault.Length; i++)
        {
            response_SHOP_GET_LIST_BOTH_SHOP_ITEM[] itemList = this.shopDefault[i].productList;
            num += itemList.Length;
        }

        int counter = 0;
        ShopBothUserData[] retValue = new ShopBothUserData[num];
        // Featured sale products fill the front of the array in shop order, before any items.
        for (int i = 0; i < this.shopDefault.Length; i++)
        {
            if (this.shopDefault[i].saleProduct.MainAssetCategoryId == 2)
            {
                retValue[counter++] = this.shopDefault[i].saleProduct.CreateShopStarPieceUserData();
            }

        }
        // E.g. two shops, the first with saleProduct category 2 and 3 items, the second with
        // category 5 and 1 item, give num = 1 + 4 = 5: slot 0 is the first sale product and slots
        // 1 to 4 are the items in shop order.
        for (int i = 0; i < this.shopDefault.Length; i++)
        {
            response_SHOP_GET_LIST_BOTH_SHOP_ITEM[] itemList = this.shopDefault[i].productList;
            for (int j = 0; j < itemList.Length; j++)
            {
                // Category 4 is not in this set, so a category 4 item falls through to the
                // need/acquire check below.
                if (itemList[j].MainAssetCategoryId == 2
                || itemList[j].MainAssetCategoryId == 18
                || itemList[j].MainAssetCategoryId == 24
                || itemList[j].MainAssetCategoryId == 25
                || itemList[j].MainAssetCategoryId == 11
                || itemList[j].MainAssetCategoryId == 101)
                {
                    retValue[counter++] = itemList[j].CreateShopStarPieceUserData();

                }
                else
                {
                    // Items lacking needList or acquireList become exchange data, as do
                    // need/acquire pairs other than 2 and 4.
                    if (itemList[j].needList != null && itemList[j].acquireList != null)
                    {
                        if (itemList[j].needList.assetCategoryId == 2
                            && itemList[j].acquireList.assetCategoryId == 4)
                        {
                            //お金タブ
                            retValue[counter++] = itemList[j].CreateShopGameMoneyUserData();

                        }
                        else
                        {
                            //ラッキータブ
                            //通常交換
                            retValue[counter++] = itemList[j].CreateShopExchangeUserData();
                        }
                    }
                    else
                    {
                        //ラッキータブ
                        //通常交換
                        retValue[counter++] = itemList[j].CreateShopExchangeUserData();
                    }
                }
            }
        }
        return retValue;

    }

    /// <summary>
    /// デフォルトタブの表示データを作成
    /// recommendShopListカテゴリ
    /// </summary>
    public ShopBothUserData[] CreateShopRecommendUserDataArray()
    {
        // This has the same sizing and layout as CreateShopDefaultUserDataArray, applied to
        // shoprecommend; the category sets and branches of the two methods are kept in step.
        int num = 0;
        for (int i = 0; i < this.shoprecommend.Length; i++)
        {
            if (this.shoprecommend[i].saleProduct.MainAssetCategoryId == 2)
            {
                num++;
            }
        }
        for (int i = 0; i < this.shoprecommend.Length; i++)
        {
            response_SHOP_GET_LIST_BOTH_SHOP_ITEM[] itemList = this.shoprecommend[i].productList;
            num += itemList.Length;
        }

        int counter = 0;
        ShopBothUserData[] retValue = new ShopBothUserData[num];
        for (int i = 0; i < this.shoprecommend.Length; i++)
        {
            if (this.shoprecommend[i].saleProduct.MainAssetCategoryId == 2)
            {
                retValue[counter++] = this.shoprecommend[i].saleProduct.CreateShopStarPieceUserData();
            }

        }
        for (int i = 0; i < this.shoprecommend.Length; i++)
        {
            response_SHOP_GET_LIST_BOTH_SHOP_ITEM[] itemList = this.shoprecommend[i].productList;
            for (int j = 0; j < itemList.Length; j++)
            {
                // Every item takes exactly one of the three branches, which keeps counter equal to
                // num at the end.
                if (itemList[j].MainAssetCategoryId == 2
                || itemList[j].MainAssetCategoryId == 18
                || itemList[j].MainAssetCategoryId == 24
                || itemList[j].MainAssetCategoryId == 25
                || itemList[j].MainAssetCategoryId == 11
                || itemList[j].MainAssetCategoryId == 101)
                {
                    retValue[counter++] = itemList[j].CreateShopStarPieceUserData();
                }
                else
                {
                    if (itemList[j].needList != null && itemList[j].acquireList != null)
                    {
                        if (itemList[j].needList.assetCategoryId == 2
                            && itemList[j].acquireList.assetCategoryId == 4)
                        {
                            //お金タブ
                            retValue[counter++] = itemList[j].CreateShopGameMoneyUserData();
                        }
                        else
                        {
                            //ラッキータブ
                            //通常交換
                            retValue[counter++] = itemList[j].CreateShopExchangeUserData();
                        }
                    }
                    else
                    {
                        //ラッキータブ
                        //通常交換
                        retValue[counter++] = itemList[j].CreateShopExchangeUserData();
                    }
                }
            }
        }
        return retValue;
    }
}

/// <summary>Shopリストの購入カテゴリのデータを保持します。</summary>
public class response_SHOP_GET_LIST_PURCHASE_SHOP : responseBase
{
    /// <summary>管理ID(メイン？)</summary>
    public int shopId;
    /// <summary>カテゴリタイトル</summary>
    public string shopTitle;
    /// <summary>特集枠商品情報</summary>
    public response_SHOP_GET_LIST_PURCHASE_SHOP_ITEM saleProduct;

    /// <summary>商品情報配列</summary>
    public response_SHOP_GET_LIST_PURCHASE_SHOP_ITEM[] productList;

    /// <summary>
    /// Parses one shop header, its featured saleProduct and its productList; crystal shops pass no
    /// excludeIdList, so every item is kept.
    /// </summary>
    public response_SHOP_GET_LIST_PURCHASE_SHOP(JSONObject json, ShopData.SHOP_TAB_TYPE _tabType, System.Collections.Generic.List<int> excludeIdList = null)
    {
        this.shopId = json.GetInt("shopId", 0);
        this.shopTitle = json.GetString("shopTitle", string.Empty);
        // If the "saleProduct" lookup gives null, the item constructor falls back to placeholder
        // values with purchase ID 0.
        this.saleProduct = new response_SHOP_GET_LIST_PURCHASE_SHOP_ITEM(json.GetJSONObject("saleProduct"), _tabType);

        JSONObject productJson = json.GetJSONObject("productList");
        if (productJson.IsProperArray("shopId"))
        {
            // Items are collected in a list first because the count after exclusion is only known
            // once all are parsed; the list is then copied into an exactly sized array.
            System.Collections.Generic.List<response_SHOP_GET_LIST_PURCHASE_SHOP_ITEM> tmpList =
                new System.Collections.Generic.List<response_SHOP_GET_LIST_PURCHASE_SHOP_ITEM>();

            for (int i = 0; i < productJson.Count; i++)
            {
                response_SHOP_GET_LIST_PURCHASE_SHOP_ITEM GetObj = new response_SHOP_GET_LIST_PURCHASE_SHOP_ITEM(productJson[i], _tabType);
                // Each item is fully parsed before its ID is checked, and a match skips it.
                if (null != excludeIdList &&
                    excludeIdList.Contains(GetObj.m_purchaseId))
                { continue; }

                tmpList.Add(GetObj);
            }

            this.productList = new response_SHOP_GET_LIST_PURCHASE_SHOP_ITEM[tmpList.Count];
            for (int i = 0; i < tmpList.Count; i++)
            {
                this.productList[i] = tmpList[i];
            }
        }
        else
        {
            // Anything failing IsProperArray("shopId") gives an empty productList, never null.
            this.productList = new response_SHOP_GET_LIST_PURCHASE_SHOP_ITEM[0];
        }
    }   
}

/// <summary>ショップの購入カテゴリ商品情報データを保持します。</summary>
public class response_SHOP_GET_LIST_PURCHASE_SHOP_ITEM : responseBase
{
    /// <summary>ショップ購入ID</summary>
    public int m_purchaseId;

    //========================================
    /// <summary>報酬種類</summary>
    public int MainAssetCategoryId;
    //========================================

    /// <summary>商品名タイトル</summary>
    public string productTitle;
    /// <summary>商品説明</summary>
    public string productDescription;
    //========================================
    /// <summary>価格</summary>
    public string price = string.Empty;
    //========================================
    /// <summary>商品プロダクトID</summary>
    public string productId;
    //========================================
    /// <summary>残り秒数</summary>
    public int remainingSeconds = -1;
    /// <summary>チケット交換上限</summary>
    public int limitCount;
    /// <summary>表示タイプ</summary>
    public int displayType = 1;
    /// <summary>サムネ</summary>
    public string banner;
    /// <summary>寄り道報酬フラグ</summary>
    public int detourFlg;
    /// <summary>おすすめ商品id</summary>
    public int recommendId = -1;
    /// <summary>NEWフラグ</summary>
    public bool m_newFlg;
    /// <summary>detail画面のバナーURL</summary>
    public string exchangeDetailBanner;
    /// <summary>detail画面表記の交換チケットルーレット締切日付</summary>
    public string ticketCloseTime;
    /// <summary>detail画面表記の交換チケットタイトル</summary>
    public string ticketCampaignTitle;
    /// <summary>交換対象モンスター一覧</summary>
    public int[] exchangeMonsterList;
    /// <summary>購入タブ種類</summary>
    public ShopData.SHOP_TAB_TYPE tabType;
    /// <summary>クリスタルセットかどうか</summary>
    public bool isCrystalSet;
    /// <summary>報酬内容配列(2つ以上の報酬数がある場合に使用)</summary>
    public response_ASSET_DATA[] acquireDetailList;

    /// <summary>キャンペーンフラグ</summary>
    public bool isCampaign;

    /// <summary>
    /// The fields are read only when json is non-null and has "shopPurchaseId"; otherwise the else
    /// branch sets placeholder values.
    /// </summary>
    public response_SHOP_GET_LIST_PURCHASE_SHOP_ITEM(JSONObject json, ShopData.SHOP_TAB_TYPE _tabType)
    {
        if (json != null && json.HasField("shopPurchaseId"))
        {
            this.m_purchaseId = json.GetInt("shopPurchaseId", 0);
            this.productTitle = json.GetString("productTitle", string.Empty);
            this.productDescription = json.GetString("productDescription", string.Empty);
            this.productId = json.GetString("productId", string.Empty);
            this.price = json.GetString("price", string.Empty);
            // The JSON key is "remainingSecond" (singular). When it is absent the value is -1,
            // which CreateShopStarPieceUserData treats as not time-limited.
            this.remainingSeconds = json.GetInt("remainingSecond", -1);
            this.limitCount = json.GetInt("limitCount", 0);
            // A missing displayType becomes 0 here, while the placeholder branch and the field
            // initializer use 1.
            this.displayType = json.GetInt("displayType", 0);
            this.recommendId = json.GetInt("recommendId", -1);

            this.banner = json.GetString("banner", string.Empty);
            this.detourFlg = json.GetInt("detourFlg", 0);
            // newFlg, isCrystalSet and campaignFlg are ints in the JSON, and any positive value
            // counts as true.
            this.m_newFlg = json.GetInt("newFlg", 0) > 0;
            this.exchangeDetailBanner = json.GetString("exchangeDetailBanner", string.Empty);
            this.ticketCloseTime = json.GetString("ticketCloseTime", string.Empty);
            this.ticketCampaignTitle = json.GetString("ticketCampaignTitle", string.Empty);
            this.exchangeMonsterList = json.GetIntArray("exchangeMonsterList");
            this.MainAssetCategoryId = json.GetInt("mainAssetCategoryId", 0);
            this.tabType = _tabType;
            this.isCrystalSet = json.GetInt("isCrystalSet", 0) > 0;
            this.isCampaign = json.GetInt("campaignFlg", 0) > 0;
            JSONObject acquire = json.GetJSONObject("acquireList");
            // Only the first element of acquireList is used, and that element is itself read as
            // the array of asset entries; if it fails IsProperArray("assetCategoryId"),
            // acquireDetailList stays null.
            JSONObject data = acquire[0];
            if (data.IsProperArray("assetCategoryId"))
            {
                this.acquireDetailList = new response_ASSET_DATA[data.Count];
                for (int i = 0; i < data.Count; i++)
                {
                    this.acquireDetailList[i] = new response_ASSET_DATA(data[i]);
                }
            }
        }
        else
        {
            // In the placeholder branch, price, remainingSeconds and recommendId keep their
            // initializers (empty, -1, -1), tabType is not assigned and acquireDetailList stays
            // null.
            this.m_purchaseId = 0;
            this.productTitle = string.Empty;
            this.productDescription = string.Empty;
            this.productId = string.Empty;
            this.limitCount = 0;
            this.displayType = 1;
        }
    }

    /// <summary>
    /// NeedIDからIndexを割り出すための
    /// </summary>
    private int GetMainAssetdataIndex(int _categoryID)
    {
        if (acquireDetailList == null)
        {
            return 0;
        }
        // The loop does not break, so the last matching index wins: categories [4, 2, 2] with
        // _categoryID 2 give 2. No match, or a null list, gives 0, so the first entry serves as
        // the main asset.
        int retValue = 0;
        for (int i = 0; i < this.acquireDetailList.Length; i++)
        {
            if (this.acquireDetailList[i].assetCategoryId == _categoryID)
            {
                retValue = i;
            }
        }
        return retValue;
    }

    public ShopStarPieceUserData CreateShopStarPieceUserData()
    {
        ShopStarPieceUserData shopStarPieceUserData = new ShopStarPieceUserData();

        shopStarPieceUserData.PurchaseId = this.m_purchaseId;
        shopStarPieceUserData.ProductName = this.productTitle;
        shopStarPieceUserData.ProductDescription = this.productDescription;
        shopStarPieceUserData.ProductId = this.productId;

        shopStarPieceUserData.Price = this.price;
        shopStarPieceUserData.RecommendId = this.recommendId;
        shopStarPieceUserData.TabType = this.tabType;
        shopStarPieceUserData.IsCrystalSet = this.isCrystalSet;

        // The entry at this index supplies the headline ItemNum, ProductValue and
        // ProductCategoryId.
        int dataindex = GetMainAssetdataIndex(MainAssetCategoryId);

        // Without acquireDetailList, ItemNum, ProductValue, ProductCategoryId and itemList keep
        // whatever ShopStarPieceUserData sets on construction.
        if (acquireDetailList != null)
        {
            shopStarPieceUserData.ItemNum = acquireDetailList[dataindex].assetNum;
            shopStarPieceUserData.ProductValue = acquireDetailList[dataindex].assetValue;
            shopStarPieceUserData.ProductCategoryId = acquireDetailList[dataindex].assetCategoryId;
            // itemList holds every acquire entry, including the main one, in JSON order.
            shopStarPieceUserData.itemList = new AssetData[this.acquireDetailList.Length];

            for (int i = 0; i < this.acquireDetailList.Length; i++)
            {
                shopStarPieceUserData.itemList[i] = acquireDetailList[i].CreateAssetData();
            }
        }


        shopStarPieceUserData.RemainingSeconds = this.remainingSeconds;
        // Only a positive remaining time marks the product as time-limited; 0 and the default -1
        // do not.
        shopStarPieceUserData.IsTimeLimited = (0 < shopStarPieceUserData.RemainingSeconds);
        shopStarPieceUserData.LimitCount = this.limitCount;
        shopStarPieceUserData.DisplayType = this.displayType;
        shopStarPieceUserData.Banner = this.banner;

        // The int is cast to DETOUR_TYPE without a range check, so an unknown number is kept as an
        // unnamed enum value.
        shopStarPieceUserData.DetourFlg = (ShopStarPieceUserData.DETOUR_TYPE)this.detourFlg;
        shopStarPieceUserData.NewFlg = this.m_newFlg;
        shopStarPieceUserData.ExchangeDetailBanner = this.exchangeDetailBanner;
        shopStarPieceUserData.TicketCloseTime = this.ticketCloseTime;
        shopStarPieceUserData.TicketCampaignTitle = this.ticketCampaignTitle;
        // The array is assigned by reference, so both objects share the same int array.
        shopStarPieceUserData.ExchangeMonsterList = this.exchangeMonsterList;

        shopStarPieceUserData.IsCampaign = this.isCampaign;

        return shopStarPieceUserData;
    }
}

/// <summary>Shopリストの交換カテゴリのデータを保持します。</summary>
public class response_SHOP_GET_LIST_EXCHANGE_SHOP : responseBase
{
    /// <summary>管理ID</summary>
    public int shopId;
    /// <summary>大枠タイトル名</summary>
    public string shopTitle;
    /// <summary>カテゴリ画像のURL</summary>
    public string topBanner = string.Empty;
    /// <summary>商品情報配列</summary>
    public response_SHOP_GET_LIST_EXCHANGE_SHOP_ITEM[] productList;

    /// <summary>
    /// Maps a group key ("attribute1" to "attribute5") to its non-empty title; the map is null when
    /// the reply has no "groupTitleList".
    /// </summary>
    private System.Collections.Generic.Dictionary<string,string> groupTitleList;
    /// <summary>
    /// The five group keys, used both for group titles and for the grouped productList layout.
    /// </summary>
    private string[] KEY_NAME = new string[5] { "attribute1", "attribute2", "attribute3", "attribute4", "attribute5" };

    public response_SHOP_GET_LIST_EXCHANGE_SHOP(JSONObject json, ShopData.SHOP_TAB_TYPE _tabType)
    {
        this.shopId = json.GetInt("shopId", 0);
        this.shopTitle = json.GetString("shopTitle", string.Empty);
		
		JSONObject groupTitle = json.GetJSONObject("groupTitleList");
		if( null != groupTitle )
		{
			// Keys with a missing or empty title are left out, so a later ContainsKey tells
			// whether a group has a title.
			groupTitleList = new System.Collections.Generic.Dictionary<string, string>();
			for( int i = 0; i < KEY_NAME.Length; i++ )
			{
				string title = groupTitle.GetString(KEY_NAME[i], string.Empty);
				if( false == string.IsNullOrEmpty(title) )
				{
					groupTitleList.Add( KEY_NAME[i], title );
				}
			}
		}

        this.topBanner = json.GetString("topBanner", string.Empty);

        JSONObject productJson = json.GetJSONObject("productList");
        // A flat product array gets no group, group title or banner.
        if (productJson.IsProperArray("shopExchangeId"))
        {
            this.productList = new response_SHOP_GET_LIST_EXCHANGE_SHOP_ITEM[productJson.Count];
            for (int i = 0; i < productJson.Count; i++)
            {
                this.productList[i] = new response_SHOP_GET_LIST_EXCHANGE_SHOP_ITEM(productJson[i], this.shopTitle, _tabType, string.Empty, string.Empty, string.Empty);
            }
        }
        else
        {
			// Otherwise productList is read as an object whose attribute1 to attribute5 members
			// are each an array of products, flattened into jsons under keys like "attribute2_0".
			System.Collections.Generic.Dictionary<string,JSONObject> jsons = new System.Collections.Generic.Dictionary<string, JSONObject>();
            int num = 0;
            for (int i = 0; i < KEY_NAME.Length; i++)
            {
                JSONObject tmpJson = productJson.GetJSONObject(KEY_NAME[i]);
                if (null != tmpJson)
                {
                    num += tmpJson.Count;
                    for (int j = 0; j < tmpJson.Count; j++)
                    {
                        // Each key combines the group and the index, so keys are unique, Add
                        // cannot collide, and num equals jsons.Count.
                        jsons.Add(KEY_NAME[i] + "_" + j, tmpJson[j]);
                    }
                }
            }

            // If none of the five members is present, the result is an empty array.
            this.productList = new response_SHOP_GET_LIST_EXCHANGE_SHOP_ITEM[num];
            if (jsons.Count > 0)
            {
				int i = 0;
				foreach (System.Collections.Generic.KeyValuePair<string,JSONObject> data in jsons)
				{
					// The text before '_' is the group key; e.g. "attribute3_1" gives
					// "attribute3".
					string groupType = data.Key.Split('_')[0];
					// A group with a title gets that title and the shop's topBanner, and other
					// groups get empty strings for both. E.g. members attribute1 [a, b] and
					// attribute3 [c], with only attribute1 titled, give a and b the title and
					// banner, and c neither.
					if (null != groupTitleList && groupTitleList.ContainsKey(groupType))
					{
						this.productList[i] = new response_SHOP_GET_LIST_EXCHANGE_SHOP_ITEM( data.Value, this.shopTitle, _tabType, groupType, groupTitleList[groupType], topBanner);
					}
					else
					{
						this.productList[i] = new response_SHOP_GET_LIST_EXCHANGE_SHOP_ITEM( data.Value, this.shopTitle, _tabType, groupType, string.Empty, string.Empty);
					}
					i++;
				}
            }
        }
    }
}
