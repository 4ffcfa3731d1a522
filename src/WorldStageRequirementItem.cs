/*
 * Describes one item a stage asks for, built from rows of a JSON integer array, and checks it
 * against what the player holds now. HasNum reads the live count by category from the user data on
 * masterDataManager, so HasNumString and CanGoQuest reflect the moment they are read, not
 * construction time. Name and DropEventInfo are looked up on first read and cached in private
 * fields once a value is found.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

public class WorldStageRequirementItem
{
    public enum ReqType
    {
        HAS_ITEM,
    }

    /// <summary>
    /// クエスト必要アイテムタイプ
    /// </summary>
    public enum REQ_TYPE
    {
        TYPE_USE = 1,
        TYPE_OWN,
    };
    private string _Name;
    private WorldEventInfo _DropEventInfo;
    public int AvailableRate;

    public WorldStageRequirementItem(int type, int category, int itemId, int needNum, int dropStageId )
    {
        Type = type;
        Category = category;
        ItemId = itemId;
        ReqNum = needNum;
        DropStageId = dropStageId;
    }

    /// <summary>
    /// Each inner array of "requirementList" is read by position as type, category, item id,
    /// required count and drop stage id. Rows with fewer than five values are skipped and values
    /// after the fifth are ignored, so [1, 3, 25, 10, 40] asks for ten of item 25.
    /// </summary>
    public static List<WorldStageRequirementItem> ConvertJSONtoReItemList(JSONObject json)
    {
        List<WorldStageRequirementItem> list = new List<WorldStageRequirementItem>();
        int[][] arrayList = json.GetIntArray2D("requirementList");
        foreach (int[] item in arrayList)
        {
            if (item.Length < 5) { continue; }
            list.Add(new WorldStageRequirementItem(item[0], item[1], item[2], item[3], item[4]));
        }
        return list;
    }

    public int Type
    {
        get;
        private set;
    }

    public string Name
    {
        get
        {
            // The cache is only filled for the three handled categories; for any other category
            // _Name stays null, the lookup reruns on every read, and null is returned.
            if (_Name == null || _Name.Length == 0)
            {
                switch (Category)
                {
                    case (int)AssetManager.ASSET_CATEGORY.MANA: _Name = UIManager.LocalizeKey("SHOP_MANA"); break;
                    case (int)AssetManager.ASSET_CATEGORY.STAR_PIECE: _Name = UIManager.LocalizeKey("SHOP_CRYSTAL"); break;
                    case (int)AssetManager.ASSET_CATEGORY.MATERIAL: _Name = AssetData.GetAssetName(Category, ItemId); break;
                }
            }

            return _Name;
        }
    }

    public int Category
    {
        get;
        private set;
    }

    public int ItemId
    {
        get;
        private set;
    }

    public int ReqNum
    {
        get;
        private set;
    }

    public string ReqNumString
    {
        get
        {
            // "n0" adds group separators and no decimals under the current culture, so 12345
            // becomes "12,345" under an English culture.
            return ReqNum.ToString("n0");
        }
    }

    public int HasNum
    {
        get
        {
            // Categories other than mana, star piece and material count as 0 held, so CanGoQuest
            // is false for them unless ReqNum is 0 or less.
            switch(Category)
            {
                case (int)AssetManager.ASSET_CATEGORY.MANA:
                    return masterDataManager.Instance.userDataInfo.Gamemoney;
                case (int)AssetManager.ASSET_CATEGORY.STAR_PIECE:
                    return masterDataManager.Instance.userDataInfo.StarPiece;
                case (int)AssetManager.ASSET_CATEGORY.MATERIAL:
                    return masterDataManager.Instance.userDataInfo.GetItemCount( ItemId );
                default:
                    return 0;
            }
        }
    }

    public string HasNumString
    {
        get
        {
            return HasNum.ToString("n0");
        }
    }

    public int DropStageId
    {
        get;
        private set;
    }

    public WorldEventInfo DropEventInfo
    {
        get
        {
            // World map events are searched before the tower map, so a stage id found in both
            // resolves to the world entry. A miss is not cached, so both searches rerun on each
            // read until a match exists.
            if(_DropEventInfo == null)
            {
                Dictionary<int, WorldEventInfo> dropStageList = masterDataManager.Instance.worldQuestData.GetWorldEventInfoByMapType(WorldMap.MapType.WORLD);

                foreach(KeyValuePair<int, WorldEventInfo> e in dropStageList)
                {
                    if(e.Value.WorldStageId == DropStageId)
                    {
                        _DropEventInfo = e.Value;
                        break;
                    }
                }
            }

            if(_DropEventInfo == null)
            {
                Dictionary<int, WorldEventInfo> dropTowerList = masterDataManager.Instance.worldQuestData.GetWorldEventInfoByMapType(WorldMap.MapType.TOWER);

                if(dropTowerList != null && dropTowerList.Count > 0)
                {
                    foreach(KeyValuePair<int, WorldEventInfo> e in dropTowerList)
                    {
                        if(e.Value.WorldStageId == DropStageId)
                        {
                            _DropEventInfo = e.Value;
                            break;
                        }
                    }
                }
            }

            return _DropEventInfo;
        }
    }

    public bool CanGoQuest
    {
        get
        {
            // Reaching the count exactly is enough: needing 10 and holding 10 gives true, holding
            // 9 gives false.
            return HasNum >= ReqNum;
        }

    }
}
