/*
 * Holds one item offered by a gacha-style merchant, built either with fixed defaults or from a
 * JSON object, together with the pick-up monsters listed for it. Both constructors use the same
 * fallbacks: cost 5, count 1, and 0 or empty for everything else. Every field is then exposed
 * through a read-write property.
 */
using System.Collections.Generic;

public class SecretGachaMerchantItem
{
    int item_id;
    int theme_id;
    int category_id;
    int item_cost;
    int item_count;
    int currency;
    int m_shopPurchaseId;
    int minRare;
    int maxRare;
    string buy_description;

    public List<int> pickUpMonsterId = new List<int>();
    public List<JSONObject> pickUpMonsterAsset = new List<JSONObject>();

    /// <summary>
    /// item_id is not assigned here and keeps its field default of 0.
    /// </summary>
    public SecretGachaMerchantItem()
    {
        theme_id = 0;
        category_id = 0;

        item_cost = 5;
        item_count = 1;

        currency = 0;

        m_shopPurchaseId = 0;

        minRare = 0;
        maxRare = 0;

        buy_description = string.Empty;

        pickUpMonsterId.Clear();
        pickUpMonsterAsset.Clear();
    }

    /// <summary>
    /// Missing keys fall back to the same values the parameterless constructor uses; json itself
    /// must not be null.
    /// </summary>
    public SecretGachaMerchantItem(JSONObject json)
    {
        item_id = json.GetInt("itemId", 0);
        theme_id = json.GetInt("themeId", 0);
        category_id = json.GetInt("categoryId", 0);
        item_cost = json.GetInt("itemCost", 5);
        item_count = json.GetInt("itemCount", 1);
        currency = json.GetInt("currency", 0);
        m_shopPurchaseId = json.GetInt("shopPurchaseId", 0);

        minRare = json.GetInt("minRare", 0);
        maxRare = json.GetInt("maxRare", 0);

        buy_description = json.GetString("description", string.Empty);

        pickUpMonsterId.Clear();
        pickUpMonsterAsset.Clear();

        JSONObject monsterIdList = json.GetJSONObject("monsterList");
        // A missing or JSON-null monsterList leaves both pick-up lists empty.
        if (monsterIdList != null && !monsterIdList.IsNull)
        {
            // Each entry adds a monster id, using 0 when monsterId is missing.
            for (int i = 0; i < monsterIdList.Count; ++i)
            {
                pickUpMonsterId.Add(monsterIdList[i].GetInt("monsterId", 0));

                JSONObject jsonHead = monsterIdList[i].GetJSONObject("assetbundle");
                // An asset is added only for entries that carry an assetbundle object.
                // pickUpMonsterAsset can therefore be shorter than pickUpMonsterId, and positions
                // in the two lists need not correspond.
                if (jsonHead != null && !jsonHead.IsNull)
                    pickUpMonsterAsset.Add(jsonHead);
            }
        }
    }

    public int ItemId
    {
        get { return item_id; }
        set { item_id = value; }
    }

    public int ThemeId
    {
        get { return theme_id; }
        set { theme_id = value; }
    }

    public int CategoryId
    {
        get { return category_id; }
        set { category_id = value; }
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

    public int Currency
    {
        get { return currency; }
        set { currency = value; }
    }

    public int ShopPurchaseId
    {
        get { return m_shopPurchaseId; }
        set { m_shopPurchaseId = value; }
    }

    public int MinRare
    {
        get { return minRare; }
        set { minRare = value; }
    }

    public int MaxRare
    {
        get { return maxRare; }
        set { maxRare = value; }
    }

    public string BuyDescription
    {
        get { return buy_description; }
        set { buy_description = value; }
    }
}
