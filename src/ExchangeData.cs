/*
 * Holds exchange lists keyed by exchange type number and answers lookups between exchange types,
 * exchange ids and the items tied to an exchange. Each ExchangeListData carries userItemCnt, a
 * list of assets; the lookups scan those for entries whose AssetValue equals an item id, most of
 * them only for ITEM-category assets. Arena and general types resolve to fixed item ids without
 * consulting the lists. The fields are public; the constructor starts both lists empty and leaves
 * the extra reward and workshop result null.
 */
using System.Collections.Generic;

public class ExchangeData
{
	public enum EXCHANGE_STATUS
	{
		OPEN_ANNOUNCE = 1,
		OPEN,
		FINISH_ANNOUNCE,
		CLOSE
	}

	public enum EXCHANGE_TYPE
	{
		EXCHANGE_TYPE_ARENA = 1,
		EXCHANGE_TYPE_GENRAL,
		EXCHANGE_TYPE_EXCHANGE_CHARACTER,
		EXCHANGE_TYPE_LOGIN_COIN,
		/// <summary>
		/// Value 5 is skipped: ANNIVERSARY_COIN is pinned to 6, so TOPAZ, S_RANK_MONSTER and
		/// COLLABO_FARITAIL become 7, 8 and 9.
		/// </summary>
		EXCHANGE_TYPE_ANNIVERSARY_COIN = 6,
		EXCHANGE_TYPE_TOPAZ,
		EXCHANGE_TYPE_S_RANK_MONSTER,
		EXCHANGE_TYPE_COLLABO_FARITAIL
	}

	/// <summary>
	/// Keyed by an EXCHANGE_TYPE cast to int, which is how GetExchangeItemId and
	/// GetExchengeIdFromItemID index it.
	/// </summary>
	public Dictionary<int, List<ExchangeListData>> exchangeList;

	public List<AssetData> exchangeAssetList;

	public ExtraRewardOverall extraRewardOverall;

	public WorkshopResult workshopResult;

	public ExchangeData()
	{
		exchangeList = new Dictionary<int, List<ExchangeListData>>();
		exchangeAssetList = new List<AssetData>();
		extraRewardOverall = null;
		workshopResult = null;
	}

	/// <summary>
	/// For other types only one list entry is inspected: the first whose assetExchangeId equals
	/// exchangeId, or the very first entry when exchangeId is 0. The last ITEM-category asset in
	/// its userItemCnt gives the result; 0 means no list, no match or no ITEM asset.
	/// </summary>
	public int GetExchangeItemId(EXCHANGE_TYPE type, int exchangeId = 0)
	{
		if (type == EXCHANGE_TYPE.EXCHANGE_TYPE_ARENA)
		{
			return 3;
		}
		if (type == EXCHANGE_TYPE.EXCHANGE_TYPE_GENRAL)
		{
			return 6;
		}
		int num = 0;
		if (exchangeList != null && exchangeList.Count > 0 && exchangeList.ContainsKey((int)type) && exchangeList[(int)type] != null)
		{
			List<ExchangeListData> list = exchangeList[(int)type];
			foreach (ExchangeListData item in list)
			{
				if (exchangeId != 0 && exchangeId != item.assetExchangeId)
				{
					continue;
				}
				foreach (AssetData userItemCnt in item.userItemCnt)
				{
					if (userItemCnt.AssetCategoryId == AssetData.CATEGORY.ITEM)
					{
						num = userItemCnt.AssetValue;
					}
				}
				return num;
			}
			return num;
		}
		return num;
	}

	/// <summary>
	/// Returns the first dictionary key whose lists hold an ITEM asset with this value, or -1; when
	/// several types match, the Dictionary's key order decides which is returned.
	/// </summary>
	public int GetExchangeTypeByItemID(int _itemID)
	{
		if (exchangeList == null || exchangeList.Count == 0)
		{
			return -1;
		}
		foreach (int key in exchangeList.Keys)
		{
			if (exchangeList[key] == null)
			{
				continue;
			}
			for (int i = 0; i < exchangeList[key].Count; i++)
			{
				if (exchangeList[key][i] == null)
				{
					continue;
				}
				for (int j = 0; j < exchangeList[key][i].userItemCnt.Count; j++)
				{
					if (exchangeList[key][i].userItemCnt[j] != null)
					{
						AssetData assetData = exchangeList[key][i].userItemCnt[j];
						if (assetData.AssetCategoryId == AssetData.CATEGORY.ITEM && assetData.AssetValue == _itemID)
						{
							return key;
						}
					}
				}
			}
		}
		return -1;
	}

	/// <summary>
	/// Same scan as GetExchangeTypeByItemID but returns the matching entry's assetExchangeId; not
	/// found is -1 here, unlike the 0 returned by GetExchengeIdFromItemID.
	/// </summary>
	public int GetExchangeIdByItemID(int _itemID)
	{
		if (exchangeList == null || exchangeList.Count == 0)
		{
			return -1;
		}
		foreach (int key in exchangeList.Keys)
		{
			if (exchangeList[key] == null)
			{
				continue;
			}
			for (int i = 0; i < exchangeList[key].Count; i++)
			{
				foreach (AssetData userItemCnt in exchangeList[key][i].userItemCnt)
				{
					if (userItemCnt != null && userItemCnt.AssetCategoryId == AssetData.CATEGORY.ITEM && userItemCnt.AssetValue == _itemID)
					{
						return exchangeList[key][i].assetExchangeId;
					}
				}
			}
		}
		return -1;
	}

	/// <summary>
	/// Searches only the list under one type and matches on AssetValue alone, whatever the asset
	/// category; returns 0 when the type is absent or nothing matches.
	/// </summary>
	public int GetExchengeIdFromItemID(int type, int _itemId)
	{
		if (exchangeList == null || exchangeList.Count == 0 || !exchangeList.ContainsKey(type) || exchangeList[type] == null)
		{
			return 0;
		}
		List<ExchangeListData> list = exchangeList[type];
		foreach (ExchangeListData item in list)
		{
			if (item.userItemCnt == null || item.userItemCnt.Count == 0)
			{
				continue;
			}
			foreach (AssetData userItemCnt in item.userItemCnt)
			{
				if (userItemCnt.AssetValue == _itemId)
				{
					return item.assetExchangeId;
				}
			}
		}
		return 0;
	}
}
