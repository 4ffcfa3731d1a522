/*
 * Fills one row of a recycled scroll list with the same rebirth item widget as
 * DRVRowRebirthItemList, taking entries from "Data". CreateColumn loads one widget per entry with
 * tapping enabled and a parent window. SetDataByIndex passes the entry and parent window to the
 * widget on every bind, with no check for unchanged data.
 */
using System.Collections.Generic;
using UnityEngine;

public class DRVRowStuffList : DRVRow
{
    List<object> data;

    protected override void CreateColumn(int index)
    {
        // Stored for SetDataByIndex, which indexes it without a bounds check of its own.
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
        // Column order and data indexes come entirely from the base class.
        base.UpdateColumns();
    }

    protected override void SetDataByIndex(int index, DRVColumn drvcol, bool IsInit = false)
    {
        Dictionary<string, object> tempDic = new Dictionary<string, object>();
        tempDic.Add("ParentWindow", (UIWindow)PassingParameter["ParentWindow"]);
        tempDic.Add("rebirthItemKvp", data[index]);

        WidgetRebirthItemIcon NewIcon = (WidgetRebirthItemIcon)drvcol;
        NewIcon.UpdateData(tempDic, null);
    }
}
