/*
 * Lists the user's owned items whose master-data Type is 28, as item id and count pairs, for a
 * scrolling view whose rows also receive parentWindow through PassingParameter.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class DrumRollViewStuffList : DrumRollView
{
	[SerializeField]
	private UIWindow parentWindow;
	public bool isSetup { get; set; }
	[SerializeField]
	protected UIWrapContent DRVWrap;

	public void Setup()
	{
		PassingParameter = new Dictionary<string, object>();

		this.LoadData = LoadMonsterStuffData;

		base.Start();

		this.isSetup = true;

		DRVWrap.SortBasedOnScrollMovement();
	}

	protected override void Start()
	{/*何もしない*/}

	void LoadMonsterStuffData()
	{
		// まずリストにアイテムを追加する
		Dictionary<int, int> items = masterDataManager.Instance.userDataInfo.ItemList;
		// A null item list ends loading before Data and parentWindow are placed in
		// PassingParameter.
		if (items == null)
			return;

		foreach (var item in items)
		{
			int itemId = item.Key;
			ItemTable.ItemData itemData = MasterDataAssets.GetItemData(itemId);
			// アイテム情報取得
			if (itemData != null && itemData.Type == 28)
				Data.Add(item);
		}
		
		if (Data != null)
		{
			PassingParameter.Add("Data", Data);
			PassingParameter.Add("ParentWindow", parentWindow);
		}
	}
}
