/*
 * Fills one row of a recycled scroll list with rebirth item widgets. CreateColumn reloads the
 * "Data" list and loads one widget per entry with tapping enabled. SetDataByIndex refreshes a
 * widget with its entry on every bind, since nothing skips unchanged data, and the rebind order
 * comes from the base UpdateColumns.
 */
using System.Collections.Generic;
using UnityEngine;

public class DRVRowRebirthItemList : DRVRow
{
    List<object> data;

    protected override void CreateColumn(int index)
    {
        // SetDataByIndex reads this field, so it holds data only after a CreateColumn call.
        data = (List<object>)PassingParameter["Data"];

        Dictionary<string, object> tempDic = new Dictionary<string, object>();
        tempDic.Add("ParentWindow", (UIWindow)PassingParameter["ParentWindow"]);
        tempDic.Add("rebirthItemKvp", data[index]);
        tempDic.Add("tapEventEnable", true);
        WidgetRebirthItemIcon NewIcon = (WidgetRebirthItemIcon)UIManager.LoadCommonWidget("WidgetRebirthItemIcon", tempDic, null);

        GameObject cellObj = NewIcon.gameObject;
        UIUtil.RecursiveLayerChange(cellObj.transform, UIManager.LayerNoBlur);

        NGUITools.AddChildWithoutInstantiate(gameObject, cellObj);
        m_Childs.Add(cellObj);
    }
    
    protected override void UpdateColumns()
    {
        base.UpdateColumns();
    }

    protected override void SetDataByIndex(int index, DRVColumn drvcol, bool IsInit = false)
    {
        Dictionary<string, object> tempDic = new Dictionary<string, object>();
        tempDic.Add("ParentWindow", (UIWindow)PassingParameter["ParentWindow"]);
        // The refresh dictionary leaves out "tapEventEnable", which is passed only at load time.
        tempDic.Add("rebirthItemKvp", data[index]);

        WidgetRebirthItemIcon NewIcon = (WidgetRebirthItemIcon)drvcol;
        NewIcon.UpdateData(tempDic, null);
    }
}
