/*
 * Asks whether to retire from a stage. The mode, mana, exp, stageid and stageName entries are cast
 * directly, so they must be present with those types. Modes 3 and 4 show only the given stage
 * name; other modes look up stage and area names and show mana and exp. Both buttons clear the
 * return data and return ButtonIndex 0 for retire or 1 for close.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class ModalRetireConfirmation : UIWindow
{
	[SerializeField]
	private UILabel m_messageDetail;
	[SerializeField]
	private UILabel m_messageStaminaRefund;
	private UILabel comStageName;
	private UILabel comWorldName;
	private UILabel comMana;
	private UILabel comExp;
	private void Awake()
	{
	}

	public override void Initialize(Dictionary<string, object> data, Action<Dictionary<string, object>> cb)
	{
		base.Initialize(data, cb);
		Transform transform = base.transform.FindChild("Wrap");
		int num = (int)data["mode"];
		int num2 = (int)data["mana"];
		int num3 = (int)data["exp"];
		int stageid = (int)data["stageid"];
		string text = (string)data["stageName"];
		string text2 = string.Empty;
		if (data.ContainsKey("addMessage"))
		{
			text2 = (string)data["addMessage"];
		}
		if (num == 3 || num == 4)
		{
			comStageName = transform.FindChild("StageName/StageName").GetComponent<UILabel>();
			comStageName.text = text;
		}
		else
		{
			comStageName = transform.FindChild("StageName/StageName").GetComponent<UILabel>();
			comWorldName = transform.FindChild("StageName/WorldName").GetComponent<UILabel>();
			comMana = transform.FindChild("Mana/ManaNum").GetComponent<UILabel>();
			comExp = transform.FindChild("Exp/ExpNum").GetComponent<UILabel>();
			// The n0 format adds group separators with no decimals, for example 12345 becomes
			// "12,345" under a culture that uses commas.
			comMana.text = $"{num2:n0}";
			comExp.text = $"{num3:n0}";
			WorldStageMasterData worldStageMasterData = null;
			WorldAreaTable.WorldAreaData worldAreaData = null;
			worldStageMasterData = masterDataManager.Instance.getWorldStageMasterData(stageid);
			if (worldStageMasterData != null)
			{
				worldAreaData = MasterDataAssets.GetWorldArea(worldStageMasterData.WorldAreaID);
				comStageName.text = worldStageMasterData.Name;
			}
			else
			{
				comStageName.text = string.Empty;
			}
			if (worldAreaData != null)
			{
				comWorldName.text = worldAreaData.Name;
			}
			else
			{
				comWorldName.text = string.Empty;
			}
		}
		// A non-empty addMessage replaces the detail text; otherwise the window keeps its existing
		// text.
		if (text2 != null && !text2.Equals(string.Empty))
		{
			m_messageDetail.text = text2;
		}
		// The life refund message appears only when the refund flag is set and the view status
		// equals 4.
		if (masterDataManager.Instance.refundStaminaFlg && QuestManager.Instance.StaminaRefundViewStatus == 4)
		{
			m_messageStaminaRefund.text = UIManager.LocalizeKey("RETIRE_CONFIRM_LIFE_REFUND_MESSAGE", string.Empty);
			m_messageStaminaRefund.gameObject.SetActive(true);
		}
	}

	public void RetireButtonPressed()
	{
		// Clearing first leaves ButtonIndex as the only returned entry.
		m_returnData.Clear();
		AddToReturnData("ButtonIndex", 0);
		Hide();
	}

	public void CloseButtonPressed()
	{
		m_returnData.Clear();
		AddToReturnData("ButtonIndex", 1);
		Hide();
	}
}
