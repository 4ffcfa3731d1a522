/*
 * Lists the user's stones with a count above zero in a scrolling view. Setup sets the loader, runs
 * the base startup and sorts the wrap content, while Start does nothing.
 */
using UnityEngine;
using System.Collections.Generic;

public class DrumRollViewStoneList : DrumRollView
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
		foreach (var data in masterDataManager.Instance.userMonster.stoneDataList) {
			if (data.StoneCount > 0)
				Data.Add(data);
		}
		PassingParameter.Add("Data", Data);
	}
}
