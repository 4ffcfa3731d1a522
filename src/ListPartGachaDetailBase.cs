/*
 * Base for gacha detail list parts. Initialize resolves the gacha list, its header and the
 * top-monster list for the theme id in the data. It then calls InitData on the first call and
 * UpdateData on every later one, so subclasses can rely on these protected fields being set before
 * either hook runs.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class ListPartGachaDetailBase : UICommonWidget
{
	protected ScreenGachaTop m_screenGachaTop;

	protected GachaList m_gachaList;

	protected GachaHeader m_gachaHeader;

	protected List<GachaTopMonster> m_gachaTopMonsterList;

	protected int m_gachaThemeId = -1;

	protected bool isInitialized;

	public override void Initialize(Dictionary<string, object> data, Action<Dictionary<string, object>> cb)
	{
		base.Initialize(data, cb);
		m_screenGachaTop = GetData("ScreenGachaTop", (ScreenGachaTop)null);
		m_gachaThemeId = GetData("GachaThemeId", -1);
		// An unknown theme id (default -1) leaves m_gachaList, and with it m_gachaHeader,
		// unassigned on this call; values from an earlier call stay in place.
		if (masterDataManager.Instance.gachaData.gachaLists.ContainsKey(m_gachaThemeId))
		{
			m_gachaList = masterDataManager.Instance.gachaData.gachaLists[m_gachaThemeId];
		}
		if (m_gachaList != null && masterDataManager.Instance.gachaData.gachaHeader.ContainsKey(m_gachaList.GachaHeaderId))
		{
			m_gachaHeader = masterDataManager.Instance.gachaData.gachaHeader[m_gachaList.GachaHeaderId];
		}
		if (masterDataManager.Instance.gachaData.gcachaTopMonsterList.ContainsKey(m_gachaThemeId))
		{
			m_gachaTopMonsterList = masterDataManager.Instance.gachaData.gcachaTopMonsterList[m_gachaThemeId];
		}
		if (isInitialized)
		{
			UpdateData(data, cb);
		}
		else
		{
			InitData(data, cb);
		}
		// Set after the hook, so the first call always goes to InitData.
		isInitialized = true;
	}

	protected virtual void InitData(Dictionary<string, object> data, Action<Dictionary<string, object>> cb)
	{
	}

	protected virtual void UpdateData(Dictionary<string, object> data, Action<Dictionary<string, object>> cb)
	{
	}
}
