	
/// <summary>
/// Holds one merchant offer item, either with built-in defaults or read from a JSON object. Each
/// missing key falls back to the same defaults: zero for the ids, category and currency, an empty
/// description, cost 5 and count 1.
/// </summary>
public class VipCardMerchantItem
{

	int shop_recommend_id;
	int item_id;
  int m_shopPurchaseId;
  int m_categoryId;
  int item_cost;
  int item_count;
	int currency;
	string buy_description;
		
	public VipCardMerchantItem()
	{
		shop_recommend_id = 0;
		item_id = 0;
    m_shopPurchaseId = 0;
    m_categoryId = 0;
		item_cost = 5;
		item_count = 1;
		currency = 0;
		buy_description = string.Empty;
	}
	
	/// <summary>
	/// The json argument is dereferenced directly and must not be null; VipCardMerchantInfo passes
	/// each entry of its shopInfo object here.
	/// </summary>
	public VipCardMerchantItem( JSONObject json  )
	{
		shop_recommend_id = json.GetInt("shopRecommendId", 0);
		item_id = json.GetInt("itemId", 0);
    m_shopPurchaseId = json.GetInt("shopPurchaseId", 0);
    m_categoryId = json.GetInt("categoryId", 0);
    item_cost = json.GetInt("itemCost", 5);
    item_count = json.GetInt("itemCount", 1);
    currency = json.GetInt("currency", 0);
    buy_description = json.GetString("description", string.Empty);
	}
	
    public int ShopRecommendId { get{ return shop_recommend_id; } set{ shop_recommend_id = value; } }
    public int ItemId { get{ return item_id; } set{ item_id = value; } }
    public int ShopPurchaseId { get{ return m_shopPurchaseId; } set{ m_shopPurchaseId = value; } }
    public int CategoryId { get{ return m_categoryId; } set{ m_categoryId = value; } }
    public int ItemCost { get{ return item_cost; } set{ item_cost = value; } }
    public int ItemCount { get{ return item_count; } set{ item_count = value; } }
    public int Currency { get{ return currency; } set{ currency = value; } }
    public string BuyDescription { get{ return buy_description;  } set{ buy_description = value;}}
}
