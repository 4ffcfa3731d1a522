/*
 * Builds and refreshes the columns of the mission-ordeal drum roll. Each column is a
 * ListPartMissionOrdeal widget that gets the MissionDecent at its index in the shared "Data" list.
 */
using System.Collections.Generic;
using UnityEngine;

public class DrumRollViewMissionRowOrdeal : DRVRow
{
    private List<object> data;

    protected override void CreateColumn(int index)
    {
        // data is assigned only here, so SetDataByIndex depends on CreateColumn having run at
        // least once.
        data = (List<object>)PassingParameter["Data"];
        MissionDecent decent = (MissionDecent)data[index];
        Dictionary<string, object> param = new Dictionary<string, object>();
        param.Add("MissionDecentData", decent);
        UIBase b = UIManager.LoadCommonWidget("ListPartMissionOrdeal", param);

        // The widget is moved to the no-blur layer, attached as a child without a new instance and
        // tracked in m_Childs.
        UIUtil.RecursiveLayerChange(b.transform, UIManager.LayerNoBlur);

        NGUITools.AddChildWithoutInstantiate(gameObject, b.gameObject);
        m_Childs.Add(b.gameObject);
        
    }

    protected override void SetDataByIndex(int index, DRVColumn drvcol, bool IsInit = false)
    {
        MissionDecent decent = (MissionDecent)data[index];
        Dictionary<string, object> param = new Dictionary<string, object>();
        param.Add("MissionDecentData", decent);
        ((WidgetMissionOrdeal)drvcol).UpdateData(param);
    }
}
