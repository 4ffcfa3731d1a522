/*
 * Builds the secret gacha shop state from a server JSON reply: status, type, attribute, background
 * and the item lineup. After parsing the lineup, the JSON constructor flattens every item's pickup
 * monster assets into assetBundleVersionList. CreateAssetBundleVersionInfoDict later turns that
 * list into a lookup keyed by file name. A status of 0 stops parsing right after the header
 * fields.
 */
using System.Runtime;
using System.Collections.Generic;
using UnityEngine;

#region MERCHANT_GACHA TYPE

/// <summary>
/// 秘密のガシャ
/// </summary>
public class SecretGachaMerchantInfo
{
	// 秘密のガシャタイプ
	public enum MERCHANT_GACHA_TYPE
	{
		/// <summary>
		/// The members take the implicit values 0 and 1.
		/// </summary>
		A_TYPE,
		B_TYPE,
	}
	
	private int merchant_shop_status;		//ガシャのステータス
	private int merchant_shop_type;			//秘密ガシャのタイプ
	
	private int merchant_shop_attribute;						// 属性
	/// <summary>
	/// Initialised here so the list exists even when the JSON constructor returns before building
	/// its own.
	/// </summary>
	private List<SecretGachaMerchantItem> m_itemList = new List<SecretGachaMerchantItem>();			// ガシャラインナップ
	
	private int background_type;								// 背景

	/// <summary>
	/// Only the JSON constructor fills this list, with one entry per pickup asset of each item in
	/// lineup order, so the same asset can appear more than once.
	/// </summary>
	public List<response_GET_ASSET_BUNDLE_INFO_ITEM> assetBundleVersionList = new List<response_GET_ASSET_BUNDLE_INFO_ITEM>();	//Pickup monster list with the latest version

	public SecretGachaMerchantInfo()
	{
		Debug.LogWarning ("makign dummy merchant");
		// This fixed JSON has two items under the keys "1" and "2" and no backgroundType, so the
		// background stays 0; assetBundleVersionList is not filled here.
		JSONObject shopInfo = new JSONObject(@"{""status"" : 1,""type"" : 0,""description"" : ""test description"",""attribute"" : 1,""shopInfo"" : {	""1"":{	""itemId"" : 1,	""categoryId"" : 39,""itemCost"" : 30,""itemType"" : 1,""itemDescription"" : ""test description"",""currency"" : 980, ""itemCount"" : 1, ""paymentType"" : 1 },""2"":{	""itemId"" : 1,	""categoryId"" : 39,""itemCost"" : 30,""itemType"" : 1,""itemDescription"" : ""test description"",""currency"" : 980, ""itemCount"" : 1, ""paymentType"" : 1 }}}");
		
		merchant_shop_status = shopInfo.GetInt("status", 0);		
		merchant_shop_type = shopInfo.GetInt("type", 0);

		merchant_shop_attribute = shopInfo.GetInt("attribute", 0);
		background_type = shopInfo.GetInt("backgroundType",0);
		JSONObject _shopInfo = shopInfo.GetJSONObject("shopInfo");
		
		m_itemList = new List<SecretGachaMerchantItem>();
		if (_shopInfo != null && _shopInfo.keys != null) {
			foreach (string index in _shopInfo.keys)
			{
				Debug.LogWarning("parsing item " + index);
				JSONObject itemInfo = _shopInfo.GetJSONObject(index);
				m_itemList.Add(new SecretGachaMerchantItem(itemInfo));
			}
		}
	}

	public SecretGachaMerchantInfo(JSONObject json)
	{
		merchant_shop_status = json.GetInt ("status",0);
		merchant_shop_type = json.GetInt ("type",0);
		int errorCode = json.GetInt ("errorCode", 0);
		
		merchant_shop_attribute = json.GetInt ("attribute",0);
		background_type = json.GetInt ("backgroundType",0);

		// On failure the method returns early, so the item list stays empty.
		if (merchant_shop_status == 0) {
			Debug.Log("Shop miss, reason: "+ errorCode);
			return;
		}

		JSONObject shopInfo = json.GetJSONObject("shopInfo");

		m_itemList = new List<SecretGachaMerchantItem>();
		
		if (shopInfo != null && shopInfo.keys != null) {
			foreach (string index in shopInfo.keys)
			{
				JSONObject itemInfo = shopInfo.GetJSONObject(index);
				m_itemList.Add(new SecretGachaMerchantItem(itemInfo));
			}
		}
	
		// Flattens the lineup: items with 2 and 1 pickup assets give 3 entries, the first item's
		// two placed before the second item's one.
		for(int i = 0; i < m_itemList.Count; i++){
			for(int j = 0; j < m_itemList[i].pickUpMonsterAsset.Count; j++)
			{
				assetBundleVersionList.Add(new response_GET_ASSET_BUNDLE_INFO_ITEM(m_itemList[i].pickUpMonsterAsset[j], false, 0));
			}
		}
	}
	
	#region 各パラメータの関数群
	
	public int MerchantShopStatus {
		get{ return merchant_shop_status;}
		set{ merchant_shop_status = value;}
	}

	public int MerchantShopType {
		get{ return merchant_shop_type;}
		set{ merchant_shop_type = value;}
	}

	public int MerchantShopAttribute {
		get{ return merchant_shop_attribute;}
		set{ merchant_shop_attribute = value;}
	}
	
	public List<SecretGachaMerchantItem> ItemList
	{
		get{ return m_itemList;}
		set{ m_itemList = value;}
	}

	public int BackgroundType
	{
		get{ return background_type;}
		set{ background_type = value;}
	}
	
	/// <summary>
	/// Appends to the lineup only; the item's pickup assets are not added to
	/// assetBundleVersionList.
	/// </summary>
	public void AddItem(SecretGachaMerchantItem item)
	{
		m_itemList.Add(item);
	}

	/// <summary>
	/// Builds a new dictionary on each call and skips null entries; when two entries share a file
	/// name, the first is kept and later ones are dropped.
	/// </summary>
	public Dictionary<string, AssetBundleVersionInfo> CreateAssetBundleVersionInfoDict()
	{
		Dictionary<string, AssetBundleVersionInfo> result = new Dictionary<string, AssetBundleVersionInfo>();
		
		for(int i = 0; i < assetBundleVersionList.Count; i++) {
			if(assetBundleVersionList[i] != null) {
				var bundleInfo = assetBundleVersionList[i].CreateAssetBundleVersionInfo();
				if(!result.ContainsKey(bundleInfo.FileName)){
					result.Add(bundleInfo.FileName, bundleInfo);
				}
			}
		}
		return result;
	}
	#endregion
}
#endregion
