/*
 * Shows a workshop create-or-refine confirmation built from the dictionary passed to Initialize,
 * and runs a caller-supplied action once the player confirms. Initialize copies four entries into
 * fields and then calls three setup methods that read those fields. The first sets the header:
 * title, item names, button text and pickup balloons. The second shows the prize icon, period text
 * and difficulty textures. The third lists each required material with owned and needed counts,
 * and can disable the button. Tapping the button opens a two-button modal, and the stored action
 * runs only when that modal reports success.
 */
using System.Collections.Generic;
using UnityEngine;

public class PopupWorkshopConfirm : UIWindow
{
	//----------------------------------------------------------------
	[Header("上段")]
	[SerializeField]
	private UILabel lbTitle;
	[SerializeField]
	private GameObject goRefineItemIcon;
	[SerializeField]
	private UITexture[] txRefineRateList;
	[SerializeField]
	private UILabel lbRefinePeriod;
	[SerializeField]
	private GameObject goRefineItemNameWrap;
	[SerializeField]
	private GameObject goCreateItemNameWrap;
	[SerializeField]
	private UILabel lbBeforeRefineName;
	[SerializeField]
	private UILabel lbAfterRefineName;
	[SerializeField]
	private UILabel lbCreateItemName;

	[Header("下段")]
	[SerializeField]
	private GameObject goBaloonRise;
	[SerializeField]
	private GameObject goBaloonCollabo;
	[SerializeField]
	private GameObject[] goRefineItemList;
	[SerializeField]
	private GameObject[] goItemIconList;
	[SerializeField]
	private UILabel[] lbItemHasNumList;
	[SerializeField]
	private UILabel[] lbItemNeedNumList;

	[Header("ボタン")]
	[SerializeField]
	private GameObject goBtnRefine;

	//----------------------------------------------------------------
	private List<AssetData> refineNeedAssetData = null;
	private ExchangeRewardData exchangeRewardData = null;
	private System.Action afterRefineCallback = null;
	/// <summary>
	/// Soul value of the weapon after refining; defaults to 1 when the data has no
	/// "AfterRefineSoul" entry.
	/// </summary>
	private int afterRefineSoul = 1;

	//----------------------------------------------------------------
	public override void Initialize(Dictionary<string, object> data, System.Action<Dictionary<string, object>> cb)
	{
		base.Initialize(data, cb);

		refineNeedAssetData = UIUtil.GetData<List<AssetData>>(data, "RefineData", null);
		exchangeRewardData = UIUtil.GetData<ExchangeRewardData>(data, "ExchangeRewardData", null);
		afterRefineCallback = UIUtil.GetData<System.Action>(data, "cbExchangeExec", null);
		afterRefineSoul = UIUtil.GetData<int>(data, "AfterRefineSoul", 1);

		// Order matters only in that all three steps read the fields assigned just above; none of
		// them depends on another's output.
		SetInitInfo();
		SetRefineItemInfo();
		SetNeedItemList();
	}

	//----------------------------------------------------------------
	private void SetInitInfo()
	{
		// Only the first prize entry is shown, so a prize group with several assets displays just
		// index 0.
		AssetData prizeAssetData = exchangeRewardData.prizeAssetGroup[0];

		// Both name areas are hidden first, so a buttonType other than CREATE or REFINE leaves
		// them both hidden and the button text unchanged.
		UIUtil.SetActive(goRefineItemNameWrap, false);
		UIUtil.SetActive(goCreateItemNameWrap, false);

		UILabel btnText = goBtnRefine.GetComponentInChildren<UILabel>();
		switch (exchangeRewardData.buttonType)
		{
			case ExchangeRewardData.BUTTON_TYPE.CREATE:
				UIUtil.SetText(lbTitle, UIManager.LocalizeKey("WORKSHOP_CREATE_BUTTON"));
				UIUtil.SetActive(goCreateItemNameWrap, true);
				UIUtil.SetText(lbCreateItemName, prizeAssetData.AssetName);
				UIUtil.SetText(btnText, UIManager.LocalizeKey("BTN_DO_CREATE"));
				break;

			case ExchangeRewardData.BUTTON_TYPE.REFINE:
				UIUtil.SetText(lbTitle, UIManager.LocalizeKey("WORKSHOP_REFINE_BUTTON"));
				string beforeWeponName = null;
				string afterWeponName = null;

				// Before and after names are looked up only for weapons; for any other category
				// both stay null and the two labels get null text.
				switch (prizeAssetData.AssetCategoryId)
				{
					case AssetData.CATEGORY.WEAPON:
						// Looks up the growth entry at the target soul, then finds the user's copy
						// of that weapon by master id and looks up its entry at the user's current
						// soul, giving the before name.
						WeaponGrowthMasterCache afterWeaponMaster = Singleton<WeaponManager>.Instance.GetWeaponGrowthMaster(prizeAssetData.AssetValue, afterRefineSoul);
						
						if (afterWeaponMaster != null)
						{
							afterWeponName = afterWeaponMaster.WpnName;
							UserWeaponData useWeaponUserData = Singleton<WeaponManager>.Instance.GetUserWeaponDataByMasterId(afterWeaponMaster.WpnId);
							WeaponGrowthMasterCache userWeaponMaster = Singleton<WeaponManager>.Instance.GetWeaponGrowthMaster(useWeaponUserData.WeaponId, useWeaponUserData.Soul);
						
							if (userWeaponMaster != null)
							{
								beforeWeponName = userWeaponMaster.WpnName;
							}
						}
						break;

					default:
						break;
				}
				UIUtil.SetActive(goRefineItemNameWrap, true);
				UIUtil.SetText(lbBeforeRefineName, beforeWeponName);
				UIUtil.SetText(lbAfterRefineName, afterWeponName);

				UIUtil.SetText(btnText, UIManager.LocalizeKey("BTN_DO_REFINE"));
				break;
		}

		// ピックアップバルーンの表示
		switch (exchangeRewardData.tagType)
		{
			case 1:
				UIUtil.SetActive(goBaloonRise,true);
				break;
			case 2:
				UIUtil.SetActive(goBaloonCollabo,true);
				break;
			case 3:
				UIUtil.SetActive(goBaloonRise,true);
				UIUtil.SetActive(goBaloonCollabo,true);
				break;
		}
	}

	//----------------------------------------------------------------
	private void SetRefineItemInfo()
	{
		AssetData prizeAssetData = exchangeRewardData.prizeAssetGroup[0];
		var item = new DropItem(prizeAssetData.AssetCategoryId, prizeAssetData.AssetValue, string.Empty, DropItem.ITEM_STATE.NONE,0f);

		Dictionary<string, object> param = new Dictionary<string, object>();
		param.Add("useBgFrame", false);
		param.Add("DropItem", item);
		param.Add("IsUseText", false);

		// The soul value goes to the icon widget only when it is above the default of 1.
		if (afterRefineSoul > 1)
		{
			param.Add("AfterRefineSoul", afterRefineSoul);
		}
		UIBase dropItemObject = UIManager.LoadCommonWidget("DropItemObject", param, goRefineItemIcon.transform);
		
		var dropItemObjectComponent = dropItemObject.transform.GetComponent<DropItemObject>();
		dropItemObjectComponent.setTouchenabled(true);

		if (string.IsNullOrEmpty(exchangeRewardData.description))
		{
			UIUtil.SetText(lbRefinePeriod, UIManager.LocalizeKey("REFINE_PERIOD_EVER"));
		}
		else
		{
			UIUtil.SetText(lbRefinePeriod, exchangeRewardData.description);
		}

		// Fills one difficulty slot per texture: slots below difficulty get "WorkshopLevel_001"
		// and the rest "WorkshopLevel_002"; with difficulty 3 and five slots, slots 0–2 get the
		// first and 3–4 the second. Null slots are skipped.
		for(int i=0; i<txRefineRateList.Length; i++)
		{
			if(txRefineRateList[i] != null)
			{
				if(exchangeRewardData.difficulty > i)
				{
					txRefineRateList[i].mainTexture = AssetManager.GetGeneralTexture("WorkshopLevel_001");
				}
				else
				{
					txRefineRateList[i].mainTexture = AssetManager.GetGeneralTexture("WorkshopLevel_002");
				}
			}
		}
	}

	//----------------------------------------------------------------
	private void SetNeedItemList()
	{
		// Stays true unless some non-money material is short; a shortage of game money alone does
		// not disable the button.
		bool bUsedAll = true;

		// Row i of every list below is used for material i, so the lists must be at least as long
		// as the material count; rows past that count are never touched.
		for (int i = 0; i < refineNeedAssetData.Count; i++)
		{
			AssetData needAssetData = refineNeedAssetData[i];
			UIUtil.SetActive(goRefineItemList[i], true);
			
			// アイテム持ち数
			int hasItemNum = 0;
			switch (needAssetData.AssetCategoryId)
			{
				case AssetData.CATEGORY.ITEM:
					hasItemNum = masterDataManager.Instance.userDataInfo.GetItemCount(needAssetData.AssetValue);
					break;

				case AssetData.CATEGORY.GAME_MONEY:
					hasItemNum = masterDataManager.Instance.userDataInfo.Gamemoney;
					break;
			}
			// "#,0" inserts group separators, so 12345 shows as "12,345" in a culture that uses
			// commas.
			UIUtil.SetText(lbItemHasNumList[i],string.Format("{0:#,0}", hasItemNum));

			// アイテム必要数
			UIUtil.SetText(lbItemNeedNumList[i],string.Format("{0:#,0}", needAssetData.AssetNum));

			// A short row gets its owned count tinted orange (1, 0.7, 0), whether the shortage is
			// items or game money.
			if (needAssetData.AssetNum > hasItemNum)
			{
				if (needAssetData.AssetCategoryId != AssetData.CATEGORY.GAME_MONEY)
				{
					bUsedAll = false;
				}
				if(lbItemHasNumList[i] != null)
				{
					lbItemHasNumList[i].color = new Color(1.0f, 0.7f, 0.0f);
				}
			}

			//アイテムのアイコン
			var item = new DropItem(needAssetData.AssetCategoryId, needAssetData.AssetValue, string.Empty, DropItem.ITEM_STATE.NONE, 0f);

			Dictionary<string, object> param = new Dictionary<string, object>();
			param.Add("useBgFrame", false);
			param.Add("DropItem", item);
			param.Add("IsUseText", false);

			UIBase dropItemObject = UIManager.LoadCommonWidget("DropItemObject", param, goItemIconList[i].transform);
			var dropItemObjectComponent = dropItemObject.transform.GetComponent<DropItemObject>();
			dropItemObjectComponent.setTouchenabled(true);
		}

		if (!bUsedAll)
		{
			UIUtil.SetDisableButtonWithLabel(goBtnRefine, true, false);
		}
	}

	//----------------------------------------------------------------
	public void OnTapBtnRefine()
	{
		Dictionary<string, object> param = new Dictionary<string, object>();
		param.Add("Title", UIManager.LocalizeTitleKey("WORKSHOP_CONFIRM"));
		param.Add("Message", UIManager.LocalizeKey("WORKSHOP_CONFIRM"));
		param.Add("Layout", ModalMessage.Layout.TWO_BUTTON);

		UIManager.ShowModal("ModalMessage", param, (returnValue) =>
		{
			// ContainsValue checks the dictionary's values, not its keys, for the string
			// "success".
			if (afterRefineCallback != null && returnValue.ContainsValue("success"))
			{
				afterRefineCallback();
			}
		});
	}
}
