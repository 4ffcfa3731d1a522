/*
 * Fills one row of a recycled scroll list with seed, berry or item icons, each entry being a
 * SeedBerryWrapper. CreateColumn builds the object from whichever of seed, berry or itemId is set,
 * checked in that order. UpdateColumns rebinds icon i to entry m_IndexToData plus i, up to Column.
 * SetDataByIndex always re-enables touch but pushes new data only when the icon is empty or shows
 * a different kind or id.
 */
using System.Collections.Generic;
using UnityEngine;

public class DRVRowSeedList : DRVRow
{
    List<object> data;

    protected override void CreateColumn(int index)
    {
        data = (List<object>)PassingParameter["Data"];

        // The cast requires every entry in "Data" to be a SeedBerryWrapper.
        SeedBerryWrapper swd = (SeedBerryWrapper)data[index];

        GameObject SeedObj = null;

        if (swd.seed != null)
        {
            SeedObj = swd.seed.CreatePrefab();
        }
        else if (swd.berry != null)
        {
            SeedObj = swd.berry.CreatePrefab();
        }
        else if (swd.itemId != null)
        {
            var tempDic = new Dictionary<string, object>();
            tempDic.Add("ItemId", (int)swd.itemId);
            SeedObj = ((WidgetSeedIcon)UIManager.LoadCommonWidget("WidgetSeedIcon", tempDic, null)).gameObject;
        }

        UIUtil.RecursiveLayerChange(SeedObj.transform, UIManager.LayerNoBlur);

        NGUITools.AddChildWithoutInstantiate(gameObject, SeedObj);
        m_Childs.Add(SeedObj);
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
                DRVColumn drvCol = m_Childs[i].GetComponent<SeedIcon>();
                SetDataByIndex(m_IndexToData + i, drvCol);
            }
        }
    }

    protected override void SetDataByIndex(int index, DRVColumn drvcol, bool IsInit = false)
    {
        SeedBerryWrapper swd = (SeedBerryWrapper)data[index];

        SeedIcon uiSeedIcon = (SeedIcon)drvcol;

        uiSeedIcon.setTouchEnabled(true);

        bool IsAlreadyIn = false;
        // An icon is refreshed in four cases: it has no master data yet, it holds a berry but the
        // entry has none, it holds a seed but the entry has none, or it holds the same kind with a
        // different id. For example, an icon showing berry ID 5 bound to berry ID 7 refreshes,
        // while a bind to the same berry is skipped.
        if (uiSeedIcon.SeedMasterData == null && uiSeedIcon.BerryMasterData == null)
        {
            // まだ属性マスターデータがセットされていないので、初期化
            IsAlreadyIn = true;
        }
        else if (uiSeedIcon.uBerryData != null && swd.berry == null)
        {
            IsAlreadyIn = true;
        }
        else if (uiSeedIcon.SeedData != null && swd.seed == null)
        {
            IsAlreadyIn = true;
        }
        else if (uiSeedIcon.uBerryData != null && swd.berry != null && uiSeedIcon.uBerryData.BerryID != swd.berry.BerryID)
        {   
            IsAlreadyIn = true;
        }
        else if (uiSeedIcon.SeedData != null && swd.seed != null && uiSeedIcon.SeedData.SeedID != swd.seed.SeedID)
        {   
            IsAlreadyIn = true;
        }
        
        if (IsAlreadyIn)
        {
            var tempDic = new Dictionary<string, object>();
            // Only one key is passed, using the same seed, berry, item priority as CreateColumn.
            if (swd.seed != null)
            {
                tempDic.Add("SeedData", swd.seed);
            }
            else if (swd.berry != null)
            {
                tempDic.Add("userBerryData", swd.berry);
            }
            else if (swd.itemId != null)
            {
                tempDic.Add("ItemId", (int)swd.itemId);
            }

            uiSeedIcon.UpdateData(tempDic, null);
        }
    }
}
