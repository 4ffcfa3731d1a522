/*
 * Models a merchant shop as a status value plus a list of SecretMerchantItem entries, each parsed
 * from one keyed object under shopInfo. The JSON constructor reads status first and stops when it
 * is 0. The parameterless constructor instead parses a built-in JSON literal and logs warnings as
 * it goes. SecretMerchantItem maps the id, type, payment type, cost and count fields onto typed
 * properties, casting the numeric type fields to its enums.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// secret merchant
/// </summary>
public class SecretMerchantInfo
{
    int merchant_shop_status;

    List<SecretMerchantItem> m_itemList;

    public SecretMerchantInfo()
    {
        Debug.LogWarning("makign dummy merchant");

        // The parameterless constructor runs the same parsing path as the JSON constructor on this
        // embedded literal, so the result has status 1 and one item per shopInfo key.
        string json = "{\"status\" : 1,\"shopInfo\" : {\t\"1\":{\t\"shopItemId\" : 1,\t\"itemId\" : 37,\"itemType\" : 0,\"paymentType\" : 0,\"itemCost\" : 10000,\"itemCount\" : 1},\"2\":{\"shopItemId\" : 2,\"itemId\" : 175,\"itemType\" : 0,\"paymentType\" : 0,\"itemCost\" : 55000,\"itemCount\" : 2},\"3\":{\"shopItemId\" : 3,\"itemId\" : 367,\"itemType\" : 0,\"paymentType\" : 1,\"itemCost\" : 30,\"itemCount\" : 10}}}";
        JSONObject obj = new JSONObject(json);

        merchant_shop_status = obj.GetInt("status", 0);
        JSONObject itemList = obj.GetJSONObject("shopInfo");

        m_itemList = new List<SecretMerchantItem>();

        // Items are added in the order of itemList.keys; a missing shopInfo leaves the list empty
        // but non-null.
        if (itemList != null && itemList.keys != null)
        {
            foreach(string key in itemList.keys)
            {
                Debug.LogWarning("parsing item " + key);

                JSONObject o = itemList.GetJSONObject(key);
                m_itemList.Add(new SecretMerchantItem(o));
            }

        }
    }

    public SecretMerchantInfo(JSONObject json)
    {
        merchant_shop_status = json.GetInt("status", 0);
        int errCode = json.GetInt("errorCode", 0);

        // On status 0 the error code is only logged and m_itemList is never assigned, so ItemList
        // stays null for such a shop.
        if (merchant_shop_status == 0)
        {
            Debug.Log("Shop miss, reason: " + errCode);
            return;
        }

        JSONObject itemList = json.GetJSONObject("shopInfo");

        m_itemList = new List<SecretMerchantItem>();

        if (itemList != null && itemList.keys != null)
        {
            foreach (string key in itemList.keys)
            {
                JSONObject o = itemList.GetJSONObject(key);
                m_itemList.Add(new SecretMerchantItem(o));
            }

        }
    }

    public int MerchantShopStatus
    {
        get { return merchant_shop_status; }
        set { merchant_shop_status = value; }
    }

    public List<SecretMerchantItem> ItemList
    {
        get { return m_itemList; }
        set { m_itemList = value; }
    }

    public void AddItem(SecretMerchantItem item)
    {
        m_itemList.Add(item);
    }
                    
}


public class SecretMerchantItem
{
    int shopItem_id;
    int item_id;
    ITEM_TYPE item_type;

    /// <summary>
    /// Only the value 15 has a name; other numbers still cast into this enum without any check.
    /// </summary>
    public enum ITEM_TYPE
    {
        MONSTER = 15,
    }

    PAYMENT_TYPE payment_type;

    public enum PAYMENT_TYPE
    {
        MANA = 0,
        CRYSTALS = 1,
    }

    int item_cost;
    int item_count;

    public SecretMerchantItem()
    {
        shopItem_id = 0;
        item_id = 0;
        item_type = ITEM_TYPE.MONSTER;
        payment_type = PAYMENT_TYPE.MANA;
        item_cost = 0;
        // The default count here is 1, whereas a JSON object without itemCount gives 0.
        item_count = 1;
    }

    public SecretMerchantItem(JSONObject json)
    {
        shopItem_id = json.GetInt("shopItemId", 0);
        item_id = json.GetInt("itemId", 0);
        // Casting does not validate, so a missing itemType yields (ITEM_TYPE)0, which is not a
        // named member; paymentType 0 maps to MANA and 1 to CRYSTALS.
        item_type = (ITEM_TYPE)json.GetInt("itemType", 0);
        payment_type = (PAYMENT_TYPE)json.GetInt("paymentType", 0);
        item_cost = json.GetInt("itemCost", 0);
        item_count = json.GetInt("itemCount", 0);
    }

    public int ShopItemId
    {
        get { return shopItem_id; }
        set { shopItem_id = value; }
    }

    public int ItemId
    {
        get { return item_id; }
        set { item_id = value; }
    }

    public ITEM_TYPE ItemType
    {
        get { return item_type; }
        set { item_type = value; }
    }

    public PAYMENT_TYPE PaymentType
    {
        get { return payment_type; }
        set { payment_type = value; }
    }

    public int ItemCost
    {
        get { return item_cost; }
        set { item_cost = value; }
    }

    public int ItemCount
    {
        get { return item_count; }
        set { item_count = value; }
    }
}
