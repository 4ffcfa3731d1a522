/*
 * Parses one shop listing from JSON: the shop id and title, a single sale product, and a product
 * list whose shape depends on the tab. Each product becomes a
 * response_SHOP_GET_LIST_BOTH_SHOP_ITEM. Purchase-shaped entries, detected by shopId, can be
 * filtered by an exclusion list of purchase ids. Exchange-shaped entries, detected by
 * shopExchangeId, are kept in full and receive the shop title as their shop name. The two tabs
 * differ only in which shape is tested first.
 */
using System.Collections.Generic;
/// <summary>
/// 課金・交換所リクエスト.
/// </summary>
public class response_SHOP_GET_LIST_BOTH_SHOP : responseBase
{
	/** 通常課金：ショップID */
	public int shopId;

	/** 通常課金：ショップ名 */
	public string shopTitle;

	/** 通常課金：蝶のプレゼント商品 */
	public response_SHOP_GET_LIST_BOTH_SHOP_ITEM saleProduct;

	/** 通常課金：蝶の商品 */
	public response_SHOP_GET_LIST_BOTH_SHOP_ITEM[] productList;

	/// <summary>
	/// コンストラクタ
	/// </summary>
	/// <param name="json"></param>
	public response_SHOP_GET_LIST_BOTH_SHOP( JSONObject json, ShopData.SHOP_TAB_TYPE _tabType, List<int> excludeIdList = null)
	{
		this.shopId = json.GetInt("shopId", 0);
		this.shopTitle = json.GetString("shopTitle", string.Empty);

		// 蝶のプレゼント
        this.saleProduct = new response_SHOP_GET_LIST_BOTH_SHOP_ITEM( json.GetJSONObject("saleProduct"), _tabType, "");

		// 蝶の商品
		JSONObject productJson = json.GetJSONObject("productList");

		// Any tab other than NORMAL and RECOMMEND leaves productList null, while a list that
		// matches neither shape becomes an empty array.
		if(_tabType == ShopData.SHOP_TAB_TYPE.NORMAL)
		{

			if(productJson.IsProperArray("shopId"))
			{

				// うーん非常に手間、もっと効率化する方法があればいいんだけど。
				// 本当は、JSON読み込んで最初からある程度作ってしまったほうが分かりやすいけど、
				List<response_SHOP_GET_LIST_BOTH_SHOP_ITEM> itemList = new List<response_SHOP_GET_LIST_BOTH_SHOP_ITEM>();
				for (int i = 0; i < productJson.Count; i++) {
					// Purchase entries get an empty shop name, because the item constructor only
					// stores the name for exchange-shaped JSON.
					response_SHOP_GET_LIST_BOTH_SHOP_ITEM shop_GET_LIST_BOTH_SHOP = new response_SHOP_GET_LIST_BOTH_SHOP_ITEM( productJson[i], _tabType ,"");

                    // Example: with excludeIdList {5} and entries whose purchase ids are 4, 5 and
                    // 6, the list ends with only the items for 4 and 6.
                    if(excludeIdList != null && excludeIdList.Contains(shop_GET_LIST_BOTH_SHOP.m_purchaseId)){
                        continue;
                    }
					itemList.Add(shop_GET_LIST_BOTH_SHOP);
				}

				// The filtered list is copied into an array sized to the entries that survived, so
				// excluded entries leave no null slots.
				this.productList = new response_SHOP_GET_LIST_BOTH_SHOP_ITEM[itemList.Count];
				for( int i = 0; i < itemList.Count; ++i )
				{
					this.productList[i] = itemList[i];
				}
			}else if(productJson.IsProperArray("shopExchangeId"))
			{
				this.productList = new response_SHOP_GET_LIST_BOTH_SHOP_ITEM[productJson.Count];
				for (int i = 0; i < productJson.Count; i++)
				{
					this.productList[i] = new response_SHOP_GET_LIST_BOTH_SHOP_ITEM(productJson[i], _tabType, this.shopTitle);
				}
			}else
			{
				this.productList = new response_SHOP_GET_LIST_BOTH_SHOP_ITEM[0];
			}
		}else if(_tabType == ShopData.SHOP_TAB_TYPE.RECOMMEND)
		{
			// RECOMMEND tests the exchange shape first, so a list that would pass both checks is
			// read as exchange items here but as purchase items under NORMAL.
			if(productJson.IsProperArray("shopExchangeId"))
			{
				this.productList = new response_SHOP_GET_LIST_BOTH_SHOP_ITEM[productJson.Count];
				for (int i = 0; i < productJson.Count; i++)
				{
					this.productList[i] = new response_SHOP_GET_LIST_BOTH_SHOP_ITEM(productJson[i], _tabType, this.shopTitle);
				}

			}else if(productJson.IsProperArray("shopId"))
			{
				List<response_SHOP_GET_LIST_BOTH_SHOP_ITEM> itemList = new List<response_SHOP_GET_LIST_BOTH_SHOP_ITEM>();
				for (int i = 0; i < productJson.Count; i++) {
					response_SHOP_GET_LIST_BOTH_SHOP_ITEM shop_GET_LIST_BOTH_SHOP = new response_SHOP_GET_LIST_BOTH_SHOP_ITEM( productJson[i], _tabType ,"");

					if(excludeIdList != null && excludeIdList.Contains(shop_GET_LIST_BOTH_SHOP.m_purchaseId)){
						continue;
					}
					itemList.Add(shop_GET_LIST_BOTH_SHOP);
				}

				this.productList = new response_SHOP_GET_LIST_BOTH_SHOP_ITEM[itemList.Count];
				for( int i = 0; i < itemList.Count; ++i )
				{
					this.productList[i] = itemList[i];
				}
			}else
			{
				this.productList = new response_SHOP_GET_LIST_BOTH_SHOP_ITEM[0];
			}
		}

	}   
}
