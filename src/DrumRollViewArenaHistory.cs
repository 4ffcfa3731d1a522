/*
 * Lists the player's PvP battle history in a drum-roll view. Start passes rows the shared Data
 * list and the owning ModalArenaHistory through PassingParameter, registers LoadHistoryData, runs
 * the base Start and then rebuilds the rows.
 */
using System.Collections.Generic;
using UnityEngine;

public class DrumRollViewArenaHistory : DrumRollView
{
    [SerializeField]
    private UIPanel panel;
    public UIPanel Panel
    {
        get
        {
            return panel;
        }
    }
    public ModalArenaHistory baseUIWindow;
    
    protected override void Start()
    {
        PassingParameter = new Dictionary<string, object>();
        PassingParameter.Add("Data", Data);
        PassingParameter.Add("ModalArenaHistory", baseUIWindow);
        LoadData = LoadHistoryData;
        base.Start();
        RebuildDrumRow();

    }

    /// <summary>
    /// 対戦履歴のデータロード
    /// </summary>
    private void LoadHistoryData()
    {
        foreach (PvPHistory history in PvPSystem.Instance.PvPHistoryList)
        {
            Data.Add(history);
        }
    }
}
