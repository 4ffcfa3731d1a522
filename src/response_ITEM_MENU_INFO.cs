/*
 * Builds a menu data dictionary keyed by ITEM_MENU_TYPE from a reply that is either an array of
 * menu objects or a single one. The dictionary is always created; it is empty for a null reply or
 * one without keys.
 */
using UnityEngine;
using System.Collections.Generic;

public class response_ITEM_MENU_INFO : responseBase
{
    public Dictionary<ItemMenuData.ITEM_MENU_TYPE, ItemMenuData>  ItemMenuDataDic;

    public response_ITEM_MENU_INFO(JSONObject json)
    {
        if (json == null || json.keys == null)
        {
            ItemMenuDataDic = new Dictionary<ItemMenuData.ITEM_MENU_TYPE, ItemMenuData>();
            return;
        }

        if (json.IsArray)
        {
            ItemMenuDataDic = new Dictionary<ItemMenuData.ITEM_MENU_TYPE, ItemMenuData>();
            
            foreach (JSONObject data in json.list)
            {
                ItemMenuData itemMenuData = new ItemMenuData(data);
                // Two elements with the same menu type make Add throw.
                ItemMenuDataDic.Add(itemMenuData.MenuType, itemMenuData);
            }
        }
        else
        {
            ItemMenuData itemMenuData = new ItemMenuData(json);
            ItemMenuDataDic = new Dictionary<ItemMenuData.ITEM_MENU_TYPE, ItemMenuData>();
            ItemMenuDataDic.Add(itemMenuData.MenuType, itemMenuData);
        }
    }
}
