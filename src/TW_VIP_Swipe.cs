/*
 * Fills one VIP page: UPdateData turns the zero-based page index into a VIP level and looks that
 * level up in the table. If the level is missing, the whole page is hidden. Otherwise the page
 * shows the level title, the crystal cost, one line for each positive benefit, and the current or
 * locked mark compared with the player's vip_lv.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// One page of the VIP screen's swipe view: a VIP level (the page index, from 1), what reaching it
/// costs, what it gives, and whether it is the player's level or still ahead.
/// </summary>
public class TW_VIP_Swipe : MonoBehaviour
{
	[SerializeField] private UILabel m_levelLabel;
	[SerializeField] private UILabel m_needCrystalLabel;
	[SerializeField] private UILabel m_benefitLabel;
	[SerializeField] private GameObject m_currentMark;
	[SerializeField] private GameObject m_lockedMark;

	public void UPdateData(TW_VIP.UserVipData userVipData, int index, Dictionary<int, VipTable.VipData> vipTable)
	{
		// Pages start at 0 and levels at 1, so page 0 shows level 1; the same level drives both
		// the table lookup and the mark comparison.
		int level = index + 1;
		VipTable.VipData data;
		if (!vipTable.TryGetValue(level, out data))
		{
			gameObject.SetActive(false);
			return;
		}
		gameObject.SetActive(true);
		UIUtil.SetText(m_levelLabel, UIUtil.Format(UIManager.LocalizeKey("TW_VIP_LEVEL", "VIP{0}"), data.VipLv));
		// "n0" groups thousands with no decimals, so 12000 shows as 12,000 in a culture that uses
		// commas.
		UIUtil.SetText(m_needCrystalLabel, data.NeedCrystal.ToString("n0"));
		List<string> benefits = new List<string>();
		AddBenefit(benefits, "TW_VIP_EVOLUTION_SOUL_ADD", data.EvolutionSoulAdd);
		AddBenefit(benefits, "TW_VIP_FLOW_SPEED_ADD", data.FlowSpeedAdd);
		AddBenefit(benefits, "TW_VIP_FLOW_MAX_ADD", data.FlowMaxAdd);
		AddBenefit(benefits, "TW_VIP_DROP_RATE_ADD", data.DropRateAdd);
		AddBenefit(benefits, "TW_VIP_FREE_EXP_COIN", data.FreeExpCoin);
		AddBenefit(benefits, "TW_VIP_ACTION_ADD", data.ActionAdd);
		AddBenefit(benefits, "TW_VIP_STAGE_SPEED_UP", data.StageSpeedUp);
		AddBenefit(benefits, "TW_VIP_FREE_SOUL_BERRY", data.FreeSoulBerry);
		AddBenefit(benefits, "TW_VIP_GACHA_ADD_COIN", data.GachaAddCoin);
		AddBenefit(benefits, "TW_VIP_FREE_VIP_TICKET", data.FreeVipTicket);
		// Benefits appear in the fixed order of the calls above, one per line; with no positive
		// benefit the label becomes empty.
		UIUtil.SetText(m_benefitLabel, string.Join("\n", benefits.ToArray()));
		// Only one mark can show: with vip_lv 3, level 3 is current, level 4 is locked, and level
		// 2 shows neither.
		UIUtil.SetActive(m_currentMark, userVipData.vip_lv == level);
		UIUtil.SetActive(m_lockedMark, userVipData.vip_lv < level);
	}

	// 0 の特典は出さない
	private static void AddBenefit(List<string> benefits, string key, int value)
	{
		// Negative values are dropped as well, not only zero.
		if (value > 0)
		{
			benefits.Add(UIUtil.Format(UIManager.LocalizeKey(key, "{0}"), value));
		}
	}
}
