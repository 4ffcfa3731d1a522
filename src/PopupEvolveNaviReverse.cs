/**
 * @brief 進化ナビゲーション
 * @note 逆引き
 */

using UnityEngine;
using System;
using System.Collections.Generic;

public class PopupEvolveNaviReverse : UIWindow 
{
	[SerializeField] private UIPanel m_scrollPanel;
	[SerializeField] private UIPanel m_scrollBarPanel;
	[SerializeField] private UIWrapContent m_wrapContent;
	[SerializeField] private UILabel m_titleText;

	// 進化情報
	private List<Dictionary<string, object>> m_paramList = null;

	private string	m_monsterName = string.Empty;

	public override void Initialize(Dictionary<string, object> data, Action<Dictionary<string, object>> cb)
	{
		base.Initialize(data, cb);

		SetPanelDepthByParent(m_scrollPanel, 1);
		SetPanelDepthByParent(m_scrollBarPanel, 2);

		// Both values are read from m_data after base initialization. A missing paramList leaves
		// the list empty and the title unset, because LoadList returns early.
		m_paramList = UIUtil.GetData<List<Dictionary<string, object>>>(m_data, "paramList", null);
		m_monsterName = UIUtil.GetData<string>(m_data, "MonsterName", string.Empty);

		LoadList();
	}

	/**
	 * @brief モンスターマスタリストからパラメータ作成
	 * 
	 **/ 
	public static List<Dictionary<string, object>> CreateNaviList(WorldEventInfo eventInfo)
	{
		// Keeps only rebirth entries with NeedType 1 whose base category the user either does not
		// own or has not finished rebirthing. Each kept entry becomes the "rebirthData" value of
		// its own dictionary, in RebirthData order.
		List<Dictionary<string, object>> dataList = new List<Dictionary<string, object>>();

		List<MonsterRebirthRelationTable.MonsterRebirthRelationData> rebirthDataList = eventInfo.RebirthData;
		foreach (MonsterRebirthRelationTable.MonsterRebirthRelationData data in rebirthDataList)
		{
			//IDではなく、モンスターカテゴリで指定していことに注意
			if (data.NeedType == 1)
			{
				userMonsterData userMonsterData = masterDataManager.Instance.userMonster.getMonsterByCategory(data.BaseMonsterCategoryId);
				if (userMonsterData == null || userMonsterData.RebirthState != UserMonster.REBIRTH_STATE.COMPLETE)
				{
					// 条件を満たしていない状態のみ表示

					Dictionary<string, object> param = new Dictionary<string, object>();
					param.Add("rebirthData", data);

					dataList.Add(param);
				}
			}
		}
		return dataList;
	}

	private void LoadList()
	{
		if (m_paramList == null || m_paramList.Count <= 0)
			return;

		// Four widgets are created and then recycled by the wrap content; with four or more
		// entries the scroll bar is forced to show.
		int maxObjectCache = 4;
		for (int i = 0; i < m_paramList.Count && i < maxObjectCache; i++)
		{
			GameObject newPart = UIManager.LoadCommonWidget("ListPartEvolveNavi", m_paramList[i], m_wrapContent.transform, true).gameObject;
			float posY = m_wrapContent.itemSize * -i;
			newPart.transform.localPosition = new Vector3(newPart.transform.localPosition.x, posY, 0);
			UpdateSeriesListPart(newPart, i, i);
		}

		m_wrapContent.ResetFirstTime();
		m_wrapContent.onInitializeItem = UpdateSeriesListPart;
		// Entries sit at zero or negative indices, so 6 entries give minIndex -5, and
		// UpdateSeriesListPart turns realIndex -5 into entry 5.
		m_wrapContent.minIndex = -(m_paramList.Count-1);
		if (m_paramList.Count >= maxObjectCache) m_wrapContent.forceShowScrollBar = true;
		m_wrapContent.InitialSetup();

		// The monster name is the single format argument to the localized title string.
		m_titleText.text = string.Format(UIManager.LocalizeKey("EVOLVE_NAVI_REVERSE_TITLE"), m_monsterName);
	}

	/// <summary>
	/// リストパーツデータ更新.
	/// </summary>
	public void UpdateSeriesListPart(GameObject gobj, int index, int realIndex)
	{
		realIndex = realIndex < 0 ? -realIndex : realIndex;
		
		if (realIndex >= 0 && realIndex < m_paramList.Count) 
		{
			Dictionary<string, object> param = m_paramList[realIndex];
			
			// Any UICommonWidget on the recycled object receives the data; objects without one are
			// left unchanged.
			UICommonWidget part = gobj.GetComponent<UICommonWidget>();
			if (part != null)
			{
				part.UpdateData(param);
			}
		}
	}
}
