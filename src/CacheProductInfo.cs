/*
 * Mutable record for one store product. It pairs store-side text fields (id, title, description,
 * price, numeric price, currency code, type) with in-game fields (shop purchase id, in-game title,
 * quantity). The constructor starts every string empty and every int at zero. CacheProductMgr keys
 * stored instances by ProductId.
 */
using UnityEngine;

public class CacheProductInfo
{
    private string product_id;
    private string title;
    private string description;
    private string price;
    /// <summary>
    /// Both the display price and the numeric price are kept as strings.
    /// </summary>
    private string price_number;
    private string currency_code;
    private string type;

    /// <summary>
    /// The in-game fields default to 0 and empty and are filled only through their setters.
    /// </summary>
    private int shop_purchase_id_in_game;
    private string title_in_game;
    private int num_in_game;

    public CacheProductInfo()
    {
        product_id = string.Empty;
        title = string.Empty;
        description = string.Empty;
        price = string.Empty;
        price_number = string.Empty;
        currency_code = string.Empty;
        type = string.Empty;
        shop_purchase_id_in_game = 0;
        title_in_game = string.Empty;
        num_in_game = 0;
    }

    /// <summary>
    /// CacheProductMgr.PushInfo uses this value as the dictionary key. Changing it after pushing
    /// leaves the entry stored under the old id.
    /// </summary>
    public string ProductId
    {
        get { return product_id; }
        set { product_id = value; }
    }

    public string Title
    {
        get { return title; }
        set { title = value; }
    }

    public string Description
    {
        get { return description; }
        set { description = value; }
    }

    public string Price
    {
        get { return price; }
        set { price = value; }
    }

    public string PriceNumber
    {
        get { return price_number; }
        set { price_number = value; }
    }

    public string CurrencyCode
    {
        get { return currency_code; }
        set { currency_code = value; }
    }

    public string Type
    {
        get { return type; }
        set { type = value; }
    }

    public int ShopPurchaseIdInGame
    {
        get { return shop_purchase_id_in_game; }
        set { shop_purchase_id_in_game = value; }
    }

    public string TitleInGame
    {
        get { return title_in_game; }
        set { title_in_game = value; }
    }

    public int NumInGame
    {
        get { return num_in_game; }
        set { num_in_game = value; }
    }

    public void DumpLog()
    {
    }
}
