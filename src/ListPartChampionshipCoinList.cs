/*
 * Fills one row of the championship coin list. It marks the current row with the player's leader
 * monster icon, then uses ChampionshipCoinInfo for the given round type and setting index to fill
 * up to two labels: a daily win value, and either a first coin amount or a match count with its
 * coin amount.
 */
using UnityEngine;
using System.Collections.Generic;

public class ListPartChampionshipCoinList : UICommonWidget
{
	[SerializeField] private GameObject m_currentObject = null;
	[SerializeField] private GameObject m_currentObjectBackground = null;
	[SerializeField] private UITexture m_currentObjectTexture = null;
	[SerializeField] private UILabel[] m_sections;

	public override void Initialize(Dictionary<string, object> data, System.Action<Dictionary<string, object>> cb)
	{
		base.Initialize(data, cb);
        bool isCurrent = UIUtil.GetData<bool>(data,"isCurrent" ,false);
        int settingIndex = UIUtil.GetData<int>(data,"settingIndex" ,0);
        // Round type defaults to SEMIFINALS and setting index to 0 when absent.
        PvPInfomation.RoundType roundType = UIUtil.GetData<PvPInfomation.RoundType>(data,"roundType" ,PvPInfomation.RoundType.SEMIFINALS);
        ChampionshipCoinInfo coinInfo = UIUtil.GetData<ChampionshipCoinInfo>(data,"coinInfo",null);
		if (isCurrent)
		{
			m_currentObject.SetActive(true);
			MonsterManager.SetMonsterIconTexture(masterDataManager.Instance.userDataInfo.LeaderMonster.MonsterId, m_currentObjectTexture);
		}
		else
		{
			m_currentObject.SetActive(false);
		}

		// 報酬が空だったら終わり
		if (coinInfo == null)
		{
			// The current-row marker is already set before this return, so a row without coin info
			// still shows it.
			return;
		}

		// Each label is filled only if the array is long enough, and labels past the second are
		// never touched.
		if (m_sections.Length > 0)
		{
			m_sections[0].text = UIUtil.Format(UIManager.LocalizeKey("COIN_LIST_DAILY"), coinInfo.GetWinValue(roundType, settingIndex));
		}

		if (m_sections.Length > 1)
		{
			int matchNum = coinInfo.GetMatchNum(roundType, settingIndex);
			int coinNum = coinInfo.GetCoinValue(roundType, settingIndex);
			// For example, a match count of 0 with 10 coins uses the first coin text, while 3
			// matches with 10 coins uses the match count text with both numbers.
			if (matchNum <= 0)
			{
				m_sections[1].text = UIUtil.Format(UIManager.LocalizeKey("CHAMPIONSHIP_FIRST_COIN_NUM"), coinNum);
			}
			else
			{
				m_sections[1].text = UIUtil.Format(UIManager.LocalizeKey("CHAMPIONSHIP_JOIN_MATCH_NUM"), matchNum, coinNum);
			}
		}
	}
}
