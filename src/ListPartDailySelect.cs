/*
 * Renders one row of a daily-stage selection popup and handles spending crystals to force a gate
 * open. Initialize reads the stage data and the owning PopupDailySelect from the data dictionary,
 * then picks one of four display modes. Update runs a countdown only for the row whose stage
 * matches the popup's daily event. OnButton checks the popup's shared IsLock flag and compares
 * StarPiece with the cost from forceStageInfo. It then walks through confirmation modals to
 * UnlockGate, whose API call reports back to Success or Cancel; a crystal shortage opens the
 * crystal shop instead, and closing that shop also ends in Cancel.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class ListPartDailySelect : UICommonWidget
{
	[SerializeField] UISprite m_attributeIcon;
	[SerializeField] UILabel m_stageName;
	[SerializeField] UILabel m_timeTitle;
	[SerializeField] UILabel m_timeValue;
	[SerializeField] GameObject m_buttonGameObject;

	private WorldStageTable.WorldStageData m_stageData;
	private PopupDailySelect m_popupDailySelect;

	/// <summary>
	/// Crystal cost, loaded from master data in OnButton before UseItemConfirm and UnlockGate read
	/// it; it stays -1 until the button is first pressed.
	/// </summary>
	private int m_useCrystal = -1;
	/// <summary>
	/// Passed to RefreshEvent on success; it is cleared when the user agrees to replace a
	/// crystal-opened gate, and Cancel sets it back to true.
	/// </summary>
	private bool m_useUnlockEffect = true;

	public override void Initialize(Dictionary<string, object> data, Action<Dictionary<string, object>> cb)
	{
		base.Initialize(data, cb);
		m_stageData = UIUtil.GetData<WorldStageTable.WorldStageData>(data, "StageData", null);
		m_popupDailySelect = UIUtil.GetData<PopupDailySelect>(data, "PopupDailySelect", null);

		// Both entries are required; without either, the row hides itself and Update returns early
		// on its null checks.
		if (m_stageData != null && m_popupDailySelect != null)
		{
			MonsterManager.SetAttributeSprite(m_stageData.Attribute, m_attributeIcon);
			m_stageName.text = m_stageData.Name;

			// Branch order matters: a free-open event beats a crystal-open one, then the daily
			// event is checked, and only otherwise is the weekday shown. Open rows get a disabled
			// button and a one-time snapshot of the closing time.
			if (m_popupDailySelect.OpenEventInfo != null && m_stageData.WorldStageId == m_popupDailySelect.OpenEventInfo.WorldStageId)
			{
				UIUtil.SetDisableButtonWithLabel(m_buttonGameObject, true, false, 0.6f);
				m_timeTitle.text = UIManager.LocalizeKey("CLOSE_TIME");
				m_timeValue.text = LIstPartEvolveInfo.GetTimeString(m_popupDailySelect.OpenEventInfo.TimeTillClose);
			}
			else if (m_popupDailySelect.OpenEventCrystalInfo != null && m_stageData.WorldStageId == m_popupDailySelect.OpenEventCrystalInfo.WorldStageId)
			{
				UIUtil.SetDisableButtonWithLabel(m_buttonGameObject, true, false, 0.6f);
				m_timeTitle.text = UIManager.LocalizeKey("CLOSE_TIME");
				m_timeValue.text = LIstPartEvolveInfo.GetTimeString(m_popupDailySelect.OpenEventCrystalInfo.TimeTillClose);
			}
			else if (m_popupDailySelect.DailyEventInfo != null && m_stageData.WorldStageId == m_popupDailySelect.DailyEventInfo.stageId)
			{
				// Only the title is set here; Update rewrites m_timeValue every frame with the
				// remaining time.
				m_timeTitle.text = UIManager.LocalizeKey("OPEN_TIME");
			}
			else
			{
				SetingDaily();
			}
		}
		else
		{
			Hide();
		}
	}

	public void OnButton()
	{
		// IsLock lives on the popup, so one pending purchase blocks the buttons of every row.
		if (m_popupDailySelect.IsLock)
		{
			return;
		}

		m_popupDailySelect.IsLock = true;

		var key = masterDataManager.Instance.forceStageInfo.GetItem(10, 2);
		m_useCrystal = key.assetNum;

		// Example: a cost of 5 with StarPiece 5 proceeds, while StarPiece 4 shows the shortage
		// modal.
		if (masterDataManager.Instance.userDataInfo.StarPiece >= m_useCrystal)
		{
			// When a gate is already crystal-opened, the user must confirm opening this one;
			// declining only releases the lock.
			if (m_popupDailySelect.OpenEventCrystalInfo != null)
			{
				var dungeonData = MasterDataAssets.GetWorldStageMasterByDungeonID(m_popupDailySelect.OpenEventCrystalInfo.WorldStageId);
				var dic = new Dictionary<string, object>();
				dic.Add("Title", UIManager.LocalizeTitleKey("SOUL_GATE_FORCE_OPEN"));
				dic.Add("Message", UIUtil.Format(UIManager.LocalizeKey("SOUL_GATE_FORCE_OPEN"), dungeonData.Name));
				dic.Add("Layout", ModalMessage.Layout.TWO_BUTTON);
				dic.Add("DisableTimer", 1.5f);
				UIManager.ShowModal("ModalMessage", dic, (Dictionary<string, object> x) =>
				{
					if (x.ContainsKey("Response") && (string)x["Response"] == "success")
					{
						m_useUnlockEffect = false;
						UseItemConfirm();
					}
					else
					{
						m_popupDailySelect.IsLock = false;
					}
				});
			}
			else
			{
				UseItemConfirm();
			}
		}
		else
		{
			var dic = new Dictionary<string, object>();
			dic.Add("Title", UIManager.LocalizeTitleKey("BOOST_ITEM_CRYSTAL_LACK"));
			dic.Add("Message", UIManager.LocalizeKey("BOOST_ITEM_CRYSTAL_LACK"));
			dic.Add("Layout", ModalMessage.Layout.TWO_BUTTON);
			UIManager.ShowModal("ModalMessage", dic, OpenCrystalShop);
		}
	}

	private void Update()
	{
		if (m_popupDailySelect == null || m_popupDailySelect.DailyEventInfo == null || m_stageData == null || m_stageData.WorldStageId != m_popupDailySelect.DailyEventInfo.stageId
			|| (m_popupDailySelect.OpenEventInfo != null && m_stageData.WorldStageId == m_popupDailySelect.OpenEventInfo.WorldStageId)
			|| (m_popupDailySelect.OpenEventCrystalInfo != null && m_stageData.WorldStageId == m_popupDailySelect.OpenEventCrystalInfo.WorldStageId))
		{
			return;
		}

		// Subtracts the whole seconds elapsed since InfoGetTime from the fetched remaining time.
		// Example: remainUxTime 4000 with 10.7 s elapsed gives 4000 - 10 = 3990. At zero or below
		// nothing is written, so the label keeps its last value.
		var remainSeconds = m_popupDailySelect.DailyEventInfo.remainUxTime - (int)(Time.time - m_popupDailySelect.InfoGetTime);
		var isTimeOver = remainSeconds <= 0;

		if (!isTimeOver)
		{
			var time = remainSeconds;
			// Example: 3990 gives 1 h, 390 / 60 = 6 min, 30 s, shown as 01:06:30. Hours are capped
			// at 99 to keep two digits.
			var hour = time / 3600;
			var min = (time % 3600) / 60;
			var sec = (time % 3600) % 60;

			if (hour >= 100)
			{
				hour = 99;
			}
			m_timeValue.text = string.Format("{0:d2}:{1:d2}:{2:d2}", hour, min, sec);
		}
	}

	void UseItemConfirm()
	{
		var param = new Dictionary<string, object>();
		var itemList = new List<WorldStageRequirementItem>();
		itemList.Add(new WorldStageRequirementItem(1, 2, 0, m_useCrystal, 0));
		param.Add("UseItemList", itemList);
		param.Add("Title", m_stageData.Name);
		param.Add("TitleSub", UIManager.LocalizeKey("QUEST_USE_ITEM"));
		// The lock is released while the confirm popup is open; UnlockGate takes it again when the
		// success callback fires.
		m_popupDailySelect.IsLock = false;
		System.Action success = () => { UnlockGate(); };
		param.Add("SuccessCallback", success);
		UIManager.ShowModal("PopupUseTicketConfirm", param, cb =>
		{
			if (!cb.ContainsKey("Response"))
			{
				m_popupDailySelect.IsLock = false;
			}
		});
	}

	void UnlockGate()
	{
		m_popupDailySelect.IsLock = true;
		var param = new APIAccessParameter();
		var paramDic = new Dictionary<string, object>();
		paramDic.Add("areaId", 10);
		paramDic.Add("worldStageId", m_stageData.WorldStageId);
		paramDic.Add("subId", 2);
		paramDic.Add("useAssetNum", m_useCrystal);
		param.m_parameterDictionary = paramDic;
		// The strings name this component's Success and Cancel methods as the result handlers for
		// the unlock request.
		APIAgent.Instance.Access(APIAccessId.ID.WORLD_UNLOCK_GATE, this, "Success", "Cancel", param);
	}

	void OpenCrystalShop(Dictionary<string, object> cb)
	{
		if (cb.ContainsKey("Response") && (string)cb["Response"] == "success")
		{
			// The required crystal count is passed to the shop, and both of the shop's callbacks
			// end in Cancel.
			var reqStarPiece = m_useCrystal;
			ShopManager.OpenShop(PopupShop.SHOP_LIST_TYPE.CRYSTALSHOP, false, () => Cancel(), () => Cancel(), null, false, true, ShopManager.FromWhrere.NONE, reqStarPiece);
		}
		else
		{
			Cancel();
		}
	}

	void Success()
	{
		// RefreshEvent is optional; the flag it gets is true unless the user agreed to replace an
		// open gate.
		if (m_popupDailySelect.RefreshEvent != null)
		{
			m_popupDailySelect.RefreshEvent(m_useUnlockEffect);
		}

		m_popupDailySelect.IsLock = false;
		m_popupDailySelect.Hide();
	}

	void Cancel()
	{
		// API failures and exits from the crystal shop end here: system config is requested with
		// no receiver, then the shared state is reset.
		APIAgent.Instance.Access(APIAccessId.ID.GET_SYSTEM_CONF, null, null, null, null);
		m_popupDailySelect.IsLock = false;
		m_useUnlockEffect = true;
	}

	void SetingDaily()
	{
		m_timeTitle.text = UIManager.LocalizeKey("EVENT_DATE");
		// Each attribute value from 1 to 5 maps to a weekday key; any other value leaves
		// m_timeValue unchanged.
		switch (m_stageData.Attribute)
		{
			case 5:
				m_timeValue.text = UIManager.LocalizeKey("MONDAY");
				break;
			case 1:
				m_timeValue.text = UIManager.LocalizeKey("TUESDAY");
				break;
			case 2:
				m_timeValue.text = UIManager.LocalizeKey("WEDNESDAY");
				break;
			case 3:
				m_timeValue.text = UIManager.LocalizeKey("THURSDAY");
				break;
			case 4:
				m_timeValue.text = UIManager.LocalizeKey("FRIDAY");
				break;
		}
	}
}
