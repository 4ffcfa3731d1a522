/*
 * Shows the star conditions of an encounter stage, one list part per floor, built from the
 * EncounterStageInfo passed under "stageInfo". Each floor is numbered from 1, and the last is
 * titled as the boss floor. After the parts are created the table is laid out, and one frame later
 * every part's rainbow is turned on. Setting the serialized Reposition flag makes Update lay the
 * table out again once.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class ModalEncounterStarCondition : UIWindow
{
	[SerializeField]
	private UIPanel m_scrollPanel = null;

	[SerializeField]
	private Transform m_gridTransform = null;
	[SerializeField]
	private UITable m_table = null;

	EncounterStageInfo m_stageInfo = null;
	[SerializeField]
	private bool Reposition = false;

	private List<ListPartEncounterStarCondition> m_partList = new List<ListPartEncounterStarCondition>();

	public override void Initialize(Dictionary<string, object> data, System.Action<Dictionary<string,object>> cb)
	{
		base.Initialize(data, cb);

		// Nothing is built when no stage info is passed.
		base.SetPanelDepthByParent(m_scrollPanel, 1);

		m_stageInfo = UIUtil.GetData<EncounterStageInfo>(data, "stageInfo", null);

		if (m_stageInfo == null)
		{
			return;
		}

		// Floors are numbered from 1: with three floors, 1 and 2 get the floor title and 3 gets
		// the boss title.
		int i = 1;

		foreach (EncounterFloorInfo floorInfo in m_stageInfo.FloorList)
		{
			CreateFloorInfo(i, floorInfo, (i >= m_stageInfo.FloorList.Count));

			i++;
		}

		m_table.Reposition();

		StartCoroutine(WaitForRainbow());
	}

	private IEnumerator WaitForRainbow()
	{
		// 1フレーム待たないと動かない
		yield return null;

		foreach(var part in m_partList)
		{
			part.TurnOnRainbow();
		}
	}

	void Update()
	{
		if (Reposition)
		{
			// Cleared first, so each set of the flag causes one reposition.
			Reposition = false;
			m_table.Reposition();
		}
	}

	private void CreateFloorInfo(int index, EncounterFloorInfo floorInfo, bool isLast)
	{
		Dictionary<string, object> data = new Dictionary<string, object>();
		data.Add("challengeList", floorInfo.ChallengeList);

		if (isLast)
		{
			data.Add("title", UIUtil.Format(UIManager.LocalizeKey("ENCOUNTER_FLOOR_BOSS_TITLE"), index));
		}
		else
		{
			data.Add("title", UIUtil.Format(UIManager.LocalizeKey("SCORE_EVENT_FLOOR_NAME"), index));
		}

		var part = (ListPartEncounterStarCondition)UIManager.LoadCommonWidget("ListPartEncounterStarCondition", data, m_gridTransform.transform, true);
		// Index 2 appends "0002", so each part's object name differs.
		part.gameObject.name = part.gameObject.name + index.ToString("D4");

		m_partList.Add(part);
	}
}
