/*
 * Builds a scrolling list of soul burst tickets, berries and monster seeds the user holds, each
 * wrapped in a SeedBerryWrapper. Setup must be called explicitly, since Start does nothing.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// LoadSeedData fills only one of seed, berry and itemId per wrapper, leaving the other two null.
/// </summary>
public class SeedBerryWrapper
{
	public int? itemId;
	public userSeedData seed;
	public userBerryData berry;
	
	public SeedBerryWrapper(userSeedData s, userBerryData b, int? i = null)
	{
		this.seed = s;
		this.berry = b;
		this.itemId = i;
	}
}

public class DrumRollViewSeedList : DrumRollView
{
	public bool isSetup { get; set; }
	[SerializeField]
	protected UIWrapContent DRVWrap;

	public void Setup()
	{
		PassingParameter = new Dictionary<string, object>();

		this.LoadData = LoadSeedData;

		base.Start();

		this.isSetup = true;

		DRVWrap.SortBasedOnScrollMovement();
	}

	protected override void Start()
	{/*何もしない*/}

	void LoadSeedData()
	{
		// Order in Data: the ticket entry first when any are owned, then berries, then seeds,
		// skipping zero counts.
		int bonusTicketCount = masterDataManager.Instance.userDataInfo.GetItemCount(masterDataManager.Instance.SOUL_BURST_ITEM_ID);
		if (bonusTicketCount > 0)
			Data.Add(new SeedBerryWrapper(null, null, masterDataManager.Instance.SOUL_BURST_ITEM_ID));

		// ベリー
		var berryList = masterDataManager.Instance.userMonster.GetBerryDataList();
		foreach (var data in berryList)
		{
			if (data.BerryCount > 0)
				Data.Add(new SeedBerryWrapper(null, data));
		}
		// モンスターの種
		var seedList = masterDataManager.Instance.userMonster.GetSeedDataList();
		foreach (var data in seedList)
		{
			if (data.SeedCount > 0)
				Data.Add(new SeedBerryWrapper(data, null));
		}

		PassingParameter.Add("Data", Data);
	}
}
