/*
 * Lists a mission's MissionDecent entries in a drum-roll view. MissionData has to be set before
 * Start for any rows to appear. Start passes rows the shared Data list, registers LoadMissionData,
 * runs the base Start and rebuilds the rows.
 */
using System.Collections.Generic;
using UnityEngine;

public class DrumRollViewMissionOrdeal : DrumRollView
{
    public Mission MissionData { get; set; }

    protected override void Start()
    {
        PassingParameter = new Dictionary<string, object>();
        PassingParameter.Add("Data", Data);
        LoadData = LoadMissionData;
        base.Start();
        RebuildDrumRow();

    }
    
    private void LoadMissionData()
    {
        if (MissionData != null)
        {
            foreach (MissionDecent decent in MissionData.DecentList)
            {
                Data.Add(decent);
            }
        }
    }

    public UIPanel GetUIPanel()
    {
        return ScrollView.GetComponent<UIPanel>();
    }
}
