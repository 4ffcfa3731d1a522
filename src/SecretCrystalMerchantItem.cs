/// <summary>
/// Holds one purchasable crystal shop entry: an id, cost, count, currency amount, numeric purchase
/// id, string product id, a sales line, sixteen free-text messages and a tab type. It can be built
/// empty or from one entry of the shop's shopInfo object. Every field has a public getter and
/// setter that read or write it directly, with no checks, so any parsed value can later be
/// replaced.
/// </summary>
public class SecretCrystalMerchantItem
{
	private int item_id;//1クリスタル（購入したら、始めて表示される）
	private int item_cost;

	private int item_count;
	private int currency;
	/// <summary>
	/// The numeric shopPurchaseId is kept apart from the string shopProductId stored in
	/// m_shopProductId.
	/// </summary>
	private int m_shopPurchaseId;
	private string m_shopProductId;
	private string buy_description;//購入を促すセリフの文字列
	/// <summary>
	/// message1 through message16 hold the JSON keys mes1 through mes16 in order and are exposed as
	/// Message1 through Message16.
	/// </summary>
	private string message1;
	private string message2;
	private string message3;
	private string message4;
	private string message5;
	private string message6;
	private string message7;
	private string message8;
	private string message9;
	private string message10;
	private string message11;
	private string message12;
	private string message13;
	private string message14;
	private string message15;
	private string message16;
	private int tabType;

	public SecretCrystalMerchantItem()
	{
		item_id = 0;
		// The cost default of 5 and the count default of 1 match the fallbacks the JSON
		// constructor uses, so an item built here equals one parsed from an object with none of
		// these keys.
		item_cost = 5;

		item_count = 1;
		currency = 0;
		m_shopPurchaseId = 0;
		// Every string starts as empty rather than null, so callers can read any message from an
		// item built this way without a null check.
		m_shopProductId = string.Empty;
		buy_description = string.Empty;
		
		message1 = string.Empty;
		message2 = string.Empty;
		message3 = string.Empty;
		message4 = string.Empty;
		message5 = string.Empty;
		message6 = string.Empty;
		message7 = string.Empty;
		message8 = string.Empty;
		message9 = string.Empty;
		message10 = string.Empty;
		message11 = string.Empty;
		message12 = string.Empty;
		message13 = string.Empty;
		message14 = string.Empty;
		message15 = string.Empty;
		message16 = string.Empty;
		
		tabType = 0;
	}
	
	/// <summary>
	/// Reads each field by its JSON key and falls back to the defaults shown when a key is absent.
	/// Keys not read here, such as backgroundType, are handled only by SecretCrystalMerchantInfo.
	/// </summary>
	public SecretCrystalMerchantItem(JSONObject json)
	{
		item_id = json.GetInt("itemId", 0);
		item_cost = json.GetInt("itemCost", 5);
		
		item_count = json.GetInt("itemCount", 1);
		currency = json.GetInt("currency", 0);
		m_shopPurchaseId = json.GetInt("shopPurchaseId", 0);
		m_shopProductId = json.GetString("shopProductId", string.Empty);
		// The description key feeds buy_description and BuyDescription; no field is named after
		// the key itself.
		buy_description = json.GetString("description", string.Empty);
		
		message1 = json.GetString("mes1", string.Empty);
		message2 = json.GetString("mes2", string.Empty);
		message3 = json.GetString("mes3", string.Empty);
		message4 = json.GetString("mes4", string.Empty);
		message5 = json.GetString("mes5", string.Empty);
		message6 = json.GetString("mes6", string.Empty);
		message7 = json.GetString("mes7", string.Empty);
		message8 = json.GetString("mes8", string.Empty);
		message9 = json.GetString("mes9", string.Empty);
		message10 = json.GetString("mes10", string.Empty);
		message11 = json.GetString("mes11", string.Empty);
		message12 = json.GetString("mes12", string.Empty);
		message13 = json.GetString("mes13", string.Empty);
		message14 = json.GetString("mes14", string.Empty);
		message15 = json.GetString("mes15", string.Empty);
		message16 = json.GetString("mes16", string.Empty);
		
		// tabType becomes 0 when the key is absent, the same as in the parameterless constructor.
		tabType = json.GetInt("tabType", 0);
	}
	//Properties
	public int ItemId
	{
		get{ return item_id;}
		set{ item_id = value;}
	}
	public int ItemCost
	{
		get{ return item_cost;}
		set{ item_cost = value;}
	}
	public int ItemCount
	{
		get{ return item_count;}
		set{ item_count = value;}
	}
	public int Currency
	{
		get{ return currency;}
		set{ currency = value;}
	}
	public int ShopPurchaseId
	{
		get{ return m_shopPurchaseId;}
		set{ m_shopPurchaseId = value;}
	}
	public string ShopProductId
	{
		get{ return m_shopProductId;}
		set{ m_shopProductId = value;}
	}
	public string BuyDescription
	{
		get{ return buy_description;}
		set{ buy_description = value;}
	}
	public string Message1
	{
		get{ return message1;}
		set{ message1 = value;}
	}
	public string Message2
	{
		get{ return message2;}
		set{ message2 = value;}
	}
	public string Message3
	{
		get{ return message3;}
		set{ message3 = value;}
	}
	public string Message4
	{
		get{ return message4;}
		set{ message4 = value;}
	}
	public string Message5
	{
		get{ return message5;}
		set{ message5 = value;}
	}
	public string Message6
	{
		get{ return message6;}
		set{ message6 = value;}
	}
	public string Message7
	{
		get{ return message7;}
		set{ message7 = value;}
	}
	public string Message8
	{
		get{ return message8;}
		set{ message8 = value;}
	}
	public string Message9
	{
		get{ return message9;}
		set{ message9 = value;}
	}
	public string Message10
	{
		get{ return message10;}
		set{ message10 = value;}
	}
	public string Message11
	{
		get{ return message11;}
		set{ message11 = value;}
	}
	public string Message12
	{
		get{ return message12;}
		set{ message12 = value;}
	}
	public string Message13
	{
		get{ return message13;}
		set{ message13 = value;}
	}
	public string Message14
	{
		get{ return message14;}
		set{ message14 = value;}
	}
	public string Message15
	{
		get{ return message15;}
		set{ message15 = value;}
	}
	/// <summary>
	/// Message16 is the last message slot; no key after mes16 is read.
	/// </summary>
	public string Message16
	{
		get{ return message16;}
		set{ message16 = value;}
	}
	public int TabType
	{
		get{ return tabType;}
		set{ tabType = value;}
	}
}
