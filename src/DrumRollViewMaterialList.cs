/*
 * Uses the same on-demand set-up as the chunk list, but its loader fills Data with the user's
 * material entries instead of chunk ids.
 */
using UnityEngine;
using System.Collections.Generic;

public class DrumRollViewMaterialList : DrumRollView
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
	    // A fresh dictionary on each Setup keeps the loader's Add calls from meeting keys left by
	    // an earlier run, which would throw.
	    PassingParameter = new Dictionary<string, object>();
        LoadData = LoadMonsterData;
        base.Start();
        isSetup = true;
        DRVWrap.SortBasedOnScrollMovement();
    }
    
    protected override void Start()
    {
    }
    
    private void LoadMonsterData()
    {
	    // Keeps entries that have a master record, a Type other than 1 and a count above zero; a
	    // Type 1 material is skipped even when held.
	    foreach(KeyValuePair<int , userMaterialData> item in masterDataManager.Instance.userMonster.GetUserMaterialDataList())
	    {
		    MaterialTable.MaterialData materialData = MasterDataAssets.GetEvolutionMaterialRecord( item.Value.MaterialId );
		    //進化素材以外 かつ 所持数0以上
		    if (materialData != null && materialData.Type != 1
			    && item.Value.MaterialNum > 0)
		    {
			    Data.Add(item.Value);
		    }
	    }
	    PassingParameter.Add("Data" , Data);
	    PassingParameter.Add("ParentWindow" , parentWindow);
    }
}
