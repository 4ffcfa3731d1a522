/*
 * Builds the secret crystal shop state from a server JSON reply: status, view type, background
 * type and the purchasable items. When the reply has status 0, or has view type 0 with no
 * background set, the constructor falls back to the "shopPopList" array. A nonzero background from
 * that array switches the status to 1 and marks the display as forced. RemainingSecond stores an
 * absolute end time in Unix seconds, so the countdown stays correct whenever it is read.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class SecretCrystalMerchantInfo
{
	private int merchant_shop_status;
	/// <summary>
	/// -1 means no end time has been set, and RemainingSecond then returns -1.
	/// </summary>
	private int time_end = -1;
	private int view_type;
	private int background_type;
	private List<SecretCrystalMerchantItem> m_itemList;

	private bool m_isForcedDisplay;

	public SecretCrystalMerchantInfo()
	{
		Debug.LogWarning ("makign dummy merchant");
		// Only status and viewType are read from this fixed JSON; its shopInfo items are not
		// parsed, so the item list starts empty.
		JSONObject shopInfo = new JSONObject(@"{""status"" : 1,  ""viewType"" : 1  , ""backgroundType"" : 103 , ""shopInfo"" : { ""1"":{	""itemCost"" : 30,""currency"" : 980, ""itemCount"" : 100, ""description"" : ""クリスタル購入説明"", ""mes1"" : ""初心者おうえん"", ""mes2"" : ""キャンペーン"", ""mes3"" : ""通常価格100個/1,480円"" , ""mes4"" : ""初回トライアル価格"", ""mes5"" : ""100個/120円"", ""mes6"" : ""95個分無料"", ""mes7"" : ""※本来5個120円のところ"" } } }");
		
		merchant_shop_status = shopInfo.GetInt("status", 0);
		view_type = shopInfo.GetInt("viewType", 0);
		m_itemList = new List<SecretCrystalMerchantItem>();
		
		m_isForcedDisplay = false;
	}

	public SecretCrystalMerchantInfo(JSONObject json)
	{
		merchant_shop_status = json.GetInt ("status",0);
		view_type = json.GetInt ("viewType",0);

		// The top-level backgroundType is only a starting value; the pop-list and item loops below
		// may overwrite it.
		background_type = json.GetInt ("backgroundType",0);
		int errorCode = json.GetInt ("errorCode",0);
		m_itemList = new List<SecretCrystalMerchantItem>();
		JSONObject shopInfo = json.GetJSONObject("shopInfo");
		JSONObject backgroundInfo = json.GetJSONObject("shopPopList");

		m_isForcedDisplay = false;

		if (merchant_shop_status == 0) {
			Debug.Log("Shop miss, reason: "+ errorCode);

			if (backgroundInfo != null) {
				if(backgroundInfo.IsProperArray("backgroundType")){
					for (int i = 0; i < backgroundInfo.Count; i++) {
						// Each element overwrites the value, so the last one wins: elements
						// holding 3 and then 0 leave background_type at 0, and the display is not
						// forced.
						background_type = backgroundInfo[i].GetInt("backgroundType",0);
					}
				}

				if(background_type != 0){
					merchant_shop_status = 1;
					m_isForcedDisplay = true;
				}
			}
			return;
		}
		
		if (shopInfo != null && shopInfo.keys != null) {
			foreach (string index in shopInfo.keys)
			{
				JSONObject itemInfo = shopInfo.GetJSONObject(index);
				m_itemList.Add(new SecretCrystalMerchantItem(itemInfo));
				
				// An item that carries backgroundType overrides the shop value; with several such
				// items, the last key visited wins.
				if(itemInfo.HasField("backgroundType")){
					background_type = itemInfo.GetInt("backgroundType",0);
				}
			}
		}
		
		//Force open the background
		if (view_type == 0 && 
		    background_type == 0) {
			
			if (backgroundInfo != null) {
				if(backgroundInfo.IsProperArray("backgroundType")){
					for (int i = 0; i < backgroundInfo.Count; i++) {
						background_type = backgroundInfo[i].GetInt("backgroundType",0);
					}
				}
				
				if(background_type != 0){
					merchant_shop_status = 1;
					m_isForcedDisplay = true;
				}
			}
		}
	}

	#region properties

	public int MerchantShopStatus {
		get{ return merchant_shop_status;}
		set{ merchant_shop_status = value;}
	}

	public int ViewType {
		get{ return view_type;}
		set{ view_type = value;}
	}

	public int BackgroundType {
		get{ return background_type;}
		set{ background_type = value;}
	}

	public List<SecretCrystalMerchantItem> ItemList
	{
		get{ return m_itemList;}
		set{ m_itemList = value;}
	}

	public void AddItem(SecretCrystalMerchantItem item)
	{
		m_itemList.Add(item);
	}

	public int RemainingSecond
	{
		get
		{
			if(time_end == -1){
				return -1;
			}

			// Seconds since the Unix epoch. The setter stores now plus value, so setting 600 at
			// second 1000 gives 1600, and a read at second 1300 returns 300; the result goes
			// negative once the end passes.
			TimeSpan t = DateTime.UtcNow - new DateTime(1970, 1, 1);
			return time_end - (int)t.TotalSeconds;
		}
		set
		{
			TimeSpan t = DateTime.UtcNow - new DateTime(1970, 1, 1);
			time_end = (int)t.TotalSeconds + value;
		}
	}

	public bool IsForcedDisplay {
		get { return m_isForcedDisplay; }
		set { m_isForcedDisplay = value; }
	}

	#endregion

}
