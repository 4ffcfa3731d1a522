/*
 * Sets up the drum-roll view on demand: Setup creates a fresh parameter dictionary, installs the
 * chunk loader, runs the base start-up, marks the view as set up and sorts the wrap content.
 */
using UnityEngine;
using System.Collections.Generic;

public class DrumRollViewChunkList : DrumRollView
{
    [SerializeField] private UIWindow parentWindow;
    [SerializeField] protected UIWrapContent DRVWrap;
    public bool isSetup
    {
        get;
        set;
    }
    
    public void Setup()
    {
	    PassingParameter = new Dictionary<string, object>();
        LoadData = LoadMonsterChunkData;
        base.Start();
        isSetup = true;
        DRVWrap.SortBasedOnScrollMovement();

    }
    
    /// <summary>
    /// The empty override replaces the base Start, so the base start-up runs only through Setup.
    /// </summary>
    protected override void Start()
    {
    }
    
    private void LoadMonsterChunkData()
    {
	    // Only the keys of the chunk dictionary go into Data.
	    foreach(int item in masterDataManager.Instance.userMonster.monsterChunkDataList.Keys)
	    {
		    Data.Add(item);
	    }
	    PassingParameter.Add("Data" , Data);
	    PassingParameter.Add("ParentWindow" , parentWindow);
    }
    
}
