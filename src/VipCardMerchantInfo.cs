/*
 * Parses a merchant offer response into a status, a view type, a background type and an item list,
 * then answers display questions from them. Both constructors start with ClearData. The JSON
 * constructor stops before building the list when the status is INVALID, which leaves the list
 * null. The parameterless constructor parses a fixed JSON literal written inline. IsValid should
 * be checked before GetItem, and borg_flg together with the BUY_FIRST view type switches the
 * background color and prefix.
 */
using System.Collections.Generic;
using UnityEngine;

public class VipCardMerchantInfo
{
	public enum RESPONSE_CODE
	{
		INVALID = 0,
		VALID = 1,
		/// <summary>
		/// Treated as valid like VALID, but IsForcePopup also reports true until SetNotForcePopup
		/// lowers it to VALID.
		/// </summary>
		VALID_FORCE_POPUP = 7
	}

	public enum VIEW_TYPE
	{
		NONE = 0,				//0						
		FREE_NEW_USER = 1,		//1						
		FREE_OLD_USER = 2,		//2
		BUY_FIRST = 3,			//3
		BUY_SECOND_AFTER = 4,	//4
	}
	
	public enum BUTTON_NAME_TYPE
	{
		UNKNOWN = 0,
		RECEIVE,
		PURCHASE_NOW
	}
	
	int response_status;
	int view_type;
	int background_type;
	List<VipCardMerchantItem> m_itemList;

	bool borg_flg;
	
	public VipCardMerchantInfo()
	{
		ClearData();

		Debug.LogWarning("makign dummy merchant");
		JSONObject json = new JSONObject("{\"status\" : 1, \"viewType\" : 3, \"backgroundType\" : 103, \"shopInfo\" : { \"1\":{" +
		                                 "\t\"itemId\" : 1," +
		                                 "\"shopPurchaseId\" : 31," +
		                                 "\"categoryId\" : 414_elementalstory_crystal_70_tier1, " +
		                                 "\"itemCost\" : 5, " +
		                                 "\"itemCount\" : 100, " +
		                                 "\"currency\" : 980, " +
		                                 "\"description\" : \"クリスタル購入説明\"," +
		                                 "  } } }");
		
		response_status = json.GetInt("status", (int)RESPONSE_CODE.INVALID);
		view_type = json.GetInt("viewType", (int)VIEW_TYPE.NONE);
		// The background type defaults to VIEW_TYPE.NONE, which is 0, when the key is missing.
		background_type = json.GetInt("backgroundType", (int)VIEW_TYPE.NONE);
		
		JSONObject item_json = json.GetJSONObject("shopInfo");
		m_itemList = new List<VipCardMerchantItem>();
		if(item_json != null && item_json.keys != null) {
			foreach(string key in item_json.keys)
			{
				Debug.LogWarning("parsing item " + key);
				JSONObject sub = item_json.GetJSONObject(key);
				m_itemList.Add(new VipCardMerchantItem(sub));
			}
		}
	}

	public VipCardMerchantInfo(JSONObject json )
	{
		ClearData();
		response_status = json.GetInt("status", (int)RESPONSE_CODE.INVALID);
		view_type = json.GetInt("viewType", (int)VIEW_TYPE.NONE);
		background_type = json.GetInt("backgroundType", (int)VIEW_TYPE.NONE);

		int code = json.GetInt("errorCode", 0);
		// Returning here leaves m_itemList null from ClearData, so AddItem and GetItem would throw
		// on this object.
		if (response_status == (int)RESPONSE_CODE.INVALID) 
		{
			Debug.Log("Shop miss, reason: " + code);
			return;
		}

		JSONObject item_json = json.GetJSONObject("shopInfo");
		m_itemList = new List<VipCardMerchantItem>();
		// Keys are read in the order item_json.keys gives them, with one VipCardMerchantItem per
		// key; a missing shopInfo gives an empty list.
		if(item_json != null && item_json.keys != null) {
			foreach(string key in item_json.keys)
			{
				JSONObject sub = item_json.GetJSONObject(key);
				m_itemList.Add(new VipCardMerchantItem(sub));
			}
		}
	}

	public int ResponseStatus 
	{
		get{return response_status;} 
		set{response_status=value;}
	}

	public int ViewType
	{
		get{ return view_type;}
	}

	public int BackgroundType
	{
		get{ return background_type;}
	}

	public List<VipCardMerchantItem> ItemList
	{
		get{ return m_itemList;}
		set{ m_itemList = value;}
	}

	public VipCardMerchantItem GetItem()
	{
		// Returns the first item and throws when the list is empty or null, so check IsValid
		// first.
		return m_itemList[0];
	}

	public void AddItem( VipCardMerchantItem item )
	{
		m_itemList.Add( item );
	}

	public bool BorgFlg
	{
		get{ return borg_flg;}
		set{ borg_flg = value;}
	}
	public bool IsValid()
	{
		// The status test comes first, so a null list after an INVALID response is never read.
		if(response_status == (int)RESPONSE_CODE.INVALID) 
		{
			return false;
		}
		if(m_itemList.Count <= 0) 
		{
			return false;
		}
		if(view_type == (int)VIEW_TYPE.NONE) 
		{
			return false;
		}
		return true;
	}

	public bool IsForcePopup()
	{
		if ( response_status == (int)RESPONSE_CODE.VALID_FORCE_POPUP )
		{
			return true;
		}
		return false;
	}
	public bool IsWorldMapPopup()
	{
		// Free view types 1 and 2 return true; every other value, known or not, returns false.
		switch( view_type ) 
		{
			case (int)VIEW_TYPE.FREE_NEW_USER:
			case (int)VIEW_TYPE.FREE_OLD_USER:
			{
				return true;
			}
			case (int)VIEW_TYPE.BUY_FIRST:
			case (int)VIEW_TYPE.BUY_SECOND_AFTER:
			{
				return false;
			}
		}
		return false;
	}

	public bool IsTypeCrystalExChange()
	{
		// Same mapping as IsWorldMapPopup, except that values outside 1 to 4 are also logged.
		switch( view_type ) 
		{
			case (int)VIEW_TYPE.FREE_NEW_USER:
			case (int)VIEW_TYPE.FREE_OLD_USER:
			{
				return true;
			}
			case (int)VIEW_TYPE.BUY_FIRST:
			case (int)VIEW_TYPE.BUY_SECOND_AFTER:
			{
				return false;
			}
			default:
			{
				Debug.Log("<color=cyan>" + "WARNING :  VipCardMerchantInfo viewType " + "</color>");
				break;
			}
		}
		return false;
	}
	
	public bool IsShowTimer()
	{
		// Only BUY_SECOND_AFTER shows the timer; unknown types log and return false.
		switch( view_type ) 
		{
			case (int)VIEW_TYPE.FREE_NEW_USER:
			case (int)VIEW_TYPE.FREE_OLD_USER:
			case (int)VIEW_TYPE.BUY_FIRST:
			{
				return false;
			}
			case (int)VIEW_TYPE.BUY_SECOND_AFTER:
			{
				return true;
			}
			default:
			{
				Debug.Log("<color=cyan>" + "WARNING :  VipCardMerchantInfo isShowTimer " + "</color>");
				break;
			}
		}
		return false;
	}
	public bool IsShowCloseButton()
	{
		// Unlike the other switches, an unknown view type falls through to true, so the close
		// button shows.
		switch( view_type ) 
		{
			case (int)VIEW_TYPE.FREE_NEW_USER:
			case (int)VIEW_TYPE.FREE_OLD_USER:
			{
				return false;
			}
			case (int)VIEW_TYPE.BUY_FIRST:
			case (int)VIEW_TYPE.BUY_SECOND_AFTER:
			{
				return true;
			}
			default:
			{
				Debug.Log("<color=cyan>" + "WARNING :  VipCardMerchantInfo isShowTimer " + "</color>");
				break;
			}
		}
		return true;
	}
	public int ButtonLabelNameType()
	{
		// Unknown view types fall back to PURCHASE_NOW after logging.
		switch( view_type ) 
		{
		case (int)VIEW_TYPE.FREE_NEW_USER:
		case (int)VIEW_TYPE.FREE_OLD_USER:
		{
			return (int)BUTTON_NAME_TYPE.RECEIVE;
		}
		case (int)VIEW_TYPE.BUY_FIRST:
		case (int)VIEW_TYPE.BUY_SECOND_AFTER:
		{
			return (int)BUTTON_NAME_TYPE.PURCHASE_NOW;
		}
		default:
		{
			Debug.Log("<color=cyan>" + "WARNING :  VipCardMerchantInfo ButtonLabelNameType " + "</color>");
			break;
		}
		}
		return (int)BUTTON_NAME_TYPE.PURCHASE_NOW;
	}
	
	public UnityEngine.Color GetBgColor()
	{
		UnityEngine.Color colorData = 	Util.convertColor( 109.0f , 8.0f , 8.0f,255.0f);

		// Uses the same condition as GetBackgroundPrefix, so the dark color and the suffix always
		// change together.
		if( borg_flg && view_type == (int)VIEW_TYPE.BUY_FIRST )
		{
			colorData= Util.convertColor( 4.0f , 4.0f , 4.0f, 255.0f);
		}
		return colorData;
	}
	
	public string GetBackgroundPrefix()
	{
		string ret = string.Empty;
		
		if( borg_flg && view_type == (int)VIEW_TYPE.BUY_FIRST )
		{
			ret = "_borg";
		}
		return ret;
	}

	public void SetNotForcePopup()
	{
		// Any other status, including INVALID, is left as it is.
		if (response_status == (int)RESPONSE_CODE.VALID_FORCE_POPUP )
		{
			response_status = (int)RESPONSE_CODE.VALID;
		}
	}
	
	public void ClearData()
	{
		response_status = (int)RESPONSE_CODE.INVALID;
		view_type = (int)VIEW_TYPE.NONE;
		background_type = (int)VIEW_TYPE.NONE;
		// After ClearData the list is null, so IsValid returns false through the status check
		// before it reaches Count.
		m_itemList = null;
		borg_flg = false;
	}
}
