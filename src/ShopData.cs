/// <summary>
/// Keeps the client's shop lists (paid products split into normal and recommended arrays, game
/// money, exchanges and box packs) together with a separate first-sale product. The constructor
/// sets every array to empty and creates the first-sale entry, so lookups can loop and read without
/// null checks. Each search runs through the normal array before the recommended one and returns
/// the first match in array order. CostPriceForSale uses that order to pick a display price for the
/// first sale, falling back to the first-sale entry's own price.
/// </summary>
public class ShopData
{

	public enum CURRENCY_TYPE
	{
		NONE = 0,
		PURCHASE = 1,
		CRYSTAL = 2, 
		MANA = 3,
	}
	public enum SHOP_ITEM
	{
		ELEMENTAL_CARD = 0,
		ARENA_FREE_PASS = 1,
        PREMIUM_CARD = 2,
        SILVER_CARD = 3,
        /// <summary>
        /// Having no explicit value, this member takes 4, one more than SILVER_CARD.
        /// </summary>
        DISPLAY_NEAREST_ELEMENTAL_CARD,
	}
    public enum EXCHANGE_ITEM
    {
        MANA_5000 = 1,//UserAsset.CATEGORY_ASSET_ID_MANA;
        MANA_30000 = 2,//UserAsset.CATEGORY_ASSET_MANA2;
        MANA_60000 = 3,//UserAsset.CATEGORY_ASSET_MANA3;
        MANA_100000 = 4,//UserAsset.CATEGORY_ASSET_MANA4;
        MANA_250000 = 5,//UserAsset.CATEGORY_ASSET_MANA5;
        MANA_500000 = 6,//UserAsset.CATEGORY_ASSET_MANA6;
        MANA_1000 = 7,//UserAsset.CATEGORY_ASSET_MANA_EXCHANGE;
        BOOST_ITEM = 8,//UserAsset.CATEGORY_ASSET_BOOST;
    }
    public enum SHOP_TAB_TYPE
    {
        NONE = 0,//なし
        RECOMMEND = 1,//おすすめ描画サーバーは2
        NORMAL = 2,//通常描画サーバーは1
    }
	public enum AGE_TYPE
	{
		NONE = 0,
		UNDER_16 = 1,
		UNDER_20 = 2,
        AND_OVER_20 = 3,
	}

    /// <summary>
    /// ★星のかけマスタ
    /// </summary>
    public ShopBothUserData shopStarPieceUserDataForFirst;

    /// <summary>
    /// ★星のかけマスタ
    /// </summary>
    public ShopStarPieceUserData[] ShopPurchaseItemList;
    /// <summary>
    /// ゲーム通貨マスタ
    /// </summary>
    public ShopGameMoneyUserData[] shopGameMoneyUserDataArray;
    /// <summary>
    /// 交換マスタ
    /// </summary>
    public ShopExchangeUserData[] shopExchangeUserDataArray;

    /// <summary>
    /// ボックスパック特設用マスタ
    /// </summary>
    public ShopExchangeUserData[] shopMonsterPackUserDataArray;

    /// <summary>
    /// スターピース・通常
    /// </summary>
    public ShopBothUserData[] shopDefaultUserDataArray;
    /// <summary>
    /// スターピース・おすすめ
    /// </summary>
    public ShopBothUserData[] shopRecommendUserDataArray;

    /// <summary>
    /// Only declared and set to false here; no member of this class reads it.
    /// </summary>
    public bool isFirstSaleDoneOnLocal = false;

    /// <summary>
    /// 起動時リクエストなのか購入のため再リクエストなのかを判断　
    /// trueの場合は全て＆全部再取得
    /// </summary>
    public bool needRequestShopList = false;

    /// <summary>
    /// 課金ボーナス
    /// </summary>
    public ExtraRewardOverall extraRewardOverall;

    public ShopData()
    {
        shopStarPieceUserDataForFirst = new ShopBothUserData();
        ShopPurchaseItemList = new ShopStarPieceUserData[0];
        shopGameMoneyUserDataArray = new ShopGameMoneyUserData[0];
        shopExchangeUserDataArray = new ShopExchangeUserData[0];
        shopMonsterPackUserDataArray = new ShopExchangeUserData[0];
        shopDefaultUserDataArray = new ShopBothUserData[0];
        shopRecommendUserDataArray = new ShopBothUserData[0];
    }
  
    public bool IsFirstSaleValid
    {
        // Becomes true once a non-empty ProductId is assigned to the first-sale entry. Its
        // ProductId starts as an empty string, so a fresh ShopData reports false.
        get { return shopStarPieceUserDataForFirst.ProductId.Length > 0; }
    }

    /// <summary>
    /// 初回販売金額を返却 / 表示の都合上、超初回限定販売に表示されている額と同等の額の販売額を選択する。
    /// 置き換えるやつがもし見つからなかったら強制初回限定金額を表示
    /// </summary>
    public string CostPriceForSale
    {
        get
        {
            // Takes the first product in array order whose ItemNum is at least the first-sale
            // amount, not the closest one. With a first-sale amount of 100 and normal-list amounts
            // 50, 120 and 300, the 120 entry's formatted Price is returned. If the normal list has
            // no match, the recommended list is searched the same way.
            int itemNum = shopStarPieceUserDataForFirst.ItemNum;

            // 通常販売リストを探索
            for (int i = 0; i < shopDefaultUserDataArray.Length; i++)
            {
                if (shopDefaultUserDataArray[i].ItemNum >= itemNum)
                {
                    return shopDefaultUserDataArray[i].Price;
                }
            }

            // 通常販売リストになければおすすめ販売リストを探索
            for (int i = 0; i < shopRecommendUserDataArray.Length; i++)
            {
                if (shopRecommendUserDataArray[i].ItemNum >= itemNum)
                {
                    return shopRecommendUserDataArray[i].Price;
                }
            }

            // ここまで検索しても見つからなかったら例の表示されている値段を返却
            return shopStarPieceUserDataForFirst.Price;
        }
    }

    /// <summary>
    /// 購入対象のプロダクトIDを教えて
    /// </summary>
    /// <param name="assetId"></param>
    /// <returns></returns>
    public string getPruductId(int assetId)
    {
        // 通常販売商品の中から探索
        for (int i = 0; i < shopDefaultUserDataArray.Length; i++)
        {
            // Returns the first ProductId whose ShopAssetId matches, with normal products taking
            // precedence over recommended ones. An unknown ID gives an empty string rather than
            // null.
            if (shopDefaultUserDataArray[i].ShopAssetId == assetId)
            {
                return shopDefaultUserDataArray[i].ProductId;
            }
        }

        // オススメ販売商品の中から探索
        for (int i = 0; i < shopRecommendUserDataArray.Length; i++)
        {
            if (shopRecommendUserDataArray[i].ShopAssetId == assetId)
            {
                return shopRecommendUserDataArray[i].ProductId;
            }
        }
        // 見つからなかったら空データ返却
        return string.Empty;
    }

    public ShopBothUserData GetProduct(string productId)
    {
        // 通常販売商品の中から探索
        for (int i = 0; i < shopDefaultUserDataArray.Length; i++)
        {
            // String equality compares contents, and the first match found in the normal array is
            // returned. A product ID found in neither array gives null, so callers must check for
            // it.
            if (shopDefaultUserDataArray[i].ProductId == productId)
            {
                return shopDefaultUserDataArray[i];
            }
        }

        // オススメ販売商品の中から探索
        for (int i = 0; i < shopRecommendUserDataArray.Length; i++)
        {
            if (shopRecommendUserDataArray[i].ProductId == productId)
            {
                return shopRecommendUserDataArray[i];
            }
        }
        return null;
    }

    public ShopBothUserData GetProductByCategory(AssetData.CATEGORY category)
    {
        for (int i = 0; i < shopDefaultUserDataArray.Length; i++)
        {
            // The category enum is cast to int to match the stored ProductCategoryId. The result
            // is the first product in that category, searching the normal array first, or null
            // when none exists.
            if (shopDefaultUserDataArray[i].ProductCategoryId == (int)category)
            {
                return shopDefaultUserDataArray[i];
            }
        }

        for (int i = 0; i < shopRecommendUserDataArray.Length; i++)
        {
            if (shopRecommendUserDataArray[i].ProductCategoryId == (int)category)
            {
                return shopRecommendUserDataArray[i];
            }
        }
        return null;
    }

    public bool GetRecommendListNewFlag()
    {
        // Looks only at the recommended array. It is true as soon as any entry has NewFlg set, and
        // false when the array is empty.
        for (int i = 0; i < shopRecommendUserDataArray.Length; i++)
        {
            if (shopRecommendUserDataArray[i].NewFlg)
            {
                return true;
            }
        }
        return false;
    }

	public void DumpProduct()
	{
	}	
}
