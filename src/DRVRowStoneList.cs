/*
 * Fills one row of a recycled scroll list with stone icons built from userStoneData entries.
 * CreateColumn creates each icon from its entry's own prefab and registers it. UpdateColumns
 * rebinds icon i to entry m_IndexToData plus i, up to Column. SetDataByIndex re-enables touch and
 * pushes the entry only when the icon is new or shows another StoneID.
 */
using System.Collections.Generic;
using UnityEngine;

public class DRVRowStoneList : DRVRow
{
    List<object> data;

    protected override void CreateColumn(int index)
    {
        // Re-read on every CreateColumn call; SetDataByIndex depends on it already being set.
        data = (List<object>)PassingParameter["Data"];
        
        userStoneData usd = (userStoneData) data[index];

        GameObject StoneObj = usd.CreatePrefab();
        UIUtil.RecursiveLayerChange(StoneObj.transform, UIManager.LayerNoBlur);
        
        NGUITools.AddChildWithoutInstantiate(gameObject, StoneObj);
        m_Childs.Add(StoneObj);
    }

    protected override void UpdateColumns()
    {
        if (m_Childs != null && m_Childs.Count > 0)
        {
            for (int i = 0; i < m_Childs.Count; i++)
            {
                if (i >= Column)
                {
                    return;
                }
                DRVColumn drvCol = m_Childs[i].GetComponent<StoneIcon>();
                SetDataByIndex(m_IndexToData + i, drvCol);
            }
        }
    }

    protected override void SetDataByIndex(int index, DRVColumn drvcol, bool IsInit = false)
    {
        userStoneData usd = (userStoneData)data[index];     
        
        StoneIcon uiStoneIcon = (StoneIcon)drvcol;

        uiStoneIcon.setTouchEnabled(true);

        bool IsAlreadyIn = false;
        // An icon without master data is always filled; otherwise a matching StoneID skips the
        // update, so rebinding the same stone does no widget work.
        if (uiStoneIcon.StoneMasterData == null)
        {
            // まだストーンマスターデータがセットされていないので、初期化
            IsAlreadyIn = true;
        }
        else
        {
            IsAlreadyIn = (usd.StoneID != uiStoneIcon.StoneData.StoneID);
        }

        if (IsAlreadyIn)
        {
            var tempDic = new Dictionary<string, object>();
            tempDic.Add("StoneData", usd);
            uiStoneIcon.UpdateData(tempDic, null);
        }
    }
}
