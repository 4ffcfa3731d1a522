/*
 * Fills one arena history row from the PvPHistory stored under "HistoryData": the opponent's name,
 * monster icon, name frame and title, and a win or lose mark. Setup is the only drawing path, and
 * both Initialize and OnUpdateData call it.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// アリーナの対戦履歴の 1 行 (プレハブ "ListPartPvPHistory")。
/// データは "HistoryData" (PvPHistory)。ドラムロールで使い回すので UpdateData でも描き直す。
/// </summary>
public class WidgetPvPHistory : DRVColumn
{
	[SerializeField] private UILabel m_nameLabel;
	[SerializeField] private UITexture m_monsterTexture;
	[SerializeField] private UISprite m_nameFrame;
	[SerializeField] private UILabel m_titleLabel;
	[SerializeField] private UISprite m_mainTitleSprite;
	[SerializeField] private UITexture m_subTitleTexture;
	[SerializeField] private UITexture m_eventTitleTexture;
	[SerializeField] private UITexture m_freeTitleTexture;
	[SerializeField] private GameObject m_winObject;
	[SerializeField] private GameObject m_loseObject;

	private PvPHistory m_history;

	public override void Initialize(Dictionary<string, object> data, Action<Dictionary<string, object>> cb)
	{
		base.Initialize(data, cb);
		Setup();
	}

	protected override void OnUpdateData(Dictionary<string, object> data = null, Action<Dictionary<string, object>> callback = null)
	{
		Setup();
	}

	private void Setup()
	{
		m_history = GetData<PvPHistory>("HistoryData", null);
		if (m_history == null)
		{
			// With no data, the row keeps whatever it showed before.
			return;
		}
		UIUtil.SetText(m_nameLabel, m_history.m_targetName);
		if (m_monsterTexture != null)
		{
			MonsterManager.SetMonsterIconTexture(m_history.m_targetMonster, m_monsterTexture);
		}
		if (m_nameFrame != null)
		{
			m_nameFrame.spriteName = UserFrame.GetNameFrameSprite(m_history.m_frameId);
		}
		UserTitle.SetupTitle(m_titleLabel, m_mainTitleSprite, m_subTitleTexture, m_history.m_titleId, false, m_eventTitleTexture, m_freeTitleTexture);
		// 勝敗 (1 が勝ち)
		UIUtil.SetActive(m_winObject, m_history.m_result == 1);
		// Any result other than 1 shows the lose mark, so exactly one of the two marks is active.
		UIUtil.SetActive(m_loseObject, m_history.m_result != 1);
	}
}
