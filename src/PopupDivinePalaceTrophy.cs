/*
 * Builds a scrolling trophy popup from the user's event completion profile. It fills per-index
 * clear-count labels, then adds one general widget and one category block per profile group under
 * a grid, and repositions the table once all of them exist. Each block stacks one row per trophy
 * plus a total row and stretches its background sprite to cover them. Initialize loads the profile
 * and format strings first, because every helper reads them.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class PopupDivinePalaceTrophy : UIWindow
{
	[SerializeField]
	private GameObject m_TrophyCategoryPrefab;

	[SerializeField]
	private UIPanel m_scrollPanel;

	[SerializeField]
	private Transform m_gridTransform;

	[SerializeField]
	private UITable m_table;

	[Header("Clear Count"), SerializeField]
	private UILabel[] m_clearTitles;

	[SerializeField]
	private UILabel[] m_clearCount;

    /// <summary>
    /// Inspector toggle: when it is set, the next Update repositions the table once and then clears
    /// the flag.
    /// </summary>
    [SerializeField]
    private bool Reposition;

	private EventCompletionProfile m_profile;
	private string m_currentMaxCountFormat;
	private string m_categoryTotalFormat;
	private string m_clearCategoryFormat;

	public override void Initialize(Dictionary<string, object> data, Action<Dictionary<string, object>> cb)
	{
		base.Initialize(data, cb);
		SetPanelDepthByParent(m_scrollPanel, 1);

		m_profile = masterDataManager.Instance.userCompletionData.GetEventProfile();
		m_currentMaxCountFormat = UIManager.LocalizeKey("BROTHER_CALL_LIST_ATTENTION_NUMS", "{0}/{1}");
		m_categoryTotalFormat = UIManager.LocalizeKey("DIVINE_PALACE_TROPHY_TOTAL", "{0} 総合");
		m_clearCategoryFormat = UIManager.LocalizeKey("ORDEAL_REALITY", null);

		for (int i = 0; i < m_clearTitles.Length; i++)
			SetTitleLabel(m_clearTitles[i], i);
		// Counts are filled after the profile load above, since SetCountLabel reads m_profile and
		// can hide the matching title.
		for (int i = 0; i < m_clearCount.Length; i++)
			SetCountLabel(m_clearCount[i], i);

		CreateGeneralProfile();
		int group_index = 0;
		foreach (EventCompletionProfileGroup profileGroup in m_profile.ProfileGroups)
		{
			CreateProfileGroup(group_index, profileGroup);
			++group_index;
		}

		// Repositions only once, after the general widget and every group block are parented to
		// the grid.
		m_table.Reposition();
	}

    void Update()
    {
        if (Reposition)
        {
            Reposition = false;
            m_table.Reposition();
        }
    }

	private void CreateGeneralProfile()
	{
        GameObject go = UIManager.LoadCommonWidget("WidgetDivinePalaceTrophyAll", null, m_gridTransform, true).gameObject;
		go.transform.localPosition = Vector3.zero;
		// Zero-padded names ("00000000" here, "00000001" onward for groups) make alphabetical
		// order match creation order.
		go.name = 0.ToString("D8");
	}

	private void CreateProfileGroup(int index, EventCompletionProfileGroup pGroup)
	{
		GameObject target = GameObject.Instantiate(m_TrophyCategoryPrefab);
		UIUtil.SetParent(target.transform, m_gridTransform, true);
		target.transform.localPosition = Vector3.zero;
		target.name = (index + 1).ToString("D8");

		Transform sub_title = target.transform.FindChild("Wrap/SubTitle/T_SubTitle");
		if (sub_title != null)
		{
			UILabel title = sub_title.GetComponent<UILabel>();
			title.text = pGroup.Description;
		}

		Transform trophy_root = target.transform.FindChild("Trophies");
		int full_height = 0;
		int total_current_project_count = 0, total_max_project_count = 0;

        Transform back_sprite = target.transform.FindChild("Wrap/PartsBg");
        float scale_factor = 1.0f;
        if (back_sprite != null)
        {
            // Row heights are divided by the sprite's y scale so that its height, measured in its
            // own scaled space, covers them: at scale 0.5, a 60-high row adds 120.
            scale_factor = 1.0f / back_sprite.localScale.y;
        }

		int index_per_group = 0;
		foreach (EventCompletionProfileItem item in pGroup.TrophyList)
		{
			Dictionary<string, object> data = new Dictionary<string, object>();
			data.Add("TrophyCount", string.Format(m_currentMaxCountFormat, item.CurrentTrophies, item.MaxTrophies));
			data.Add("TrophyMessage", masterDataManager.Instance.userCompletionData.GetTrophyMasterData().GetTrophyDescription(item.TrophyId));
			data.Add("TrophyIcon", masterDataManager.Instance.userCompletionData.GetTrophyMasterData().GetTrophyIconId(item.TrophyId));
            GameObject elmentGo = UIManager.LoadCommonWidget("ListPartDivinePalaceTrophy", data, trophy_root, true).gameObject;
			UIWidget widget = elmentGo.GetComponent<UIWidget>();
			// Row i sits i heights below the first row: with height 50, rows go to y 0, -50 and
			// -100.
			elmentGo.transform.localPosition = Vector3.zero - (Vector3.up * (float)widget.height * (float)index_per_group);

			full_height += (int)(widget.height * scale_factor);
			// These sums feed the total row, so items showing 2/5 and 3/3 give 5/8.
			total_current_project_count += item.CurrentTrophies;
			total_max_project_count += item.MaxTrophies;

			++index_per_group;
		}
		Dictionary<string, object> data2 = new Dictionary<string, object>();
		data2.Add("TrophyCount", string.Format(m_currentMaxCountFormat, total_current_project_count, total_max_project_count));
		data2.Add("TrophyMessage", string.Format(m_categoryTotalFormat, pGroup.Description));
		data2.Add("IsTotal", true);
		GameObject elmentGo2 = UIManager.LoadCommonWidget("ListPartDivinePalaceTrophy", data2, trophy_root, true).gameObject;
		UIWidget widget2 = elmentGo2.GetComponent<UIWidget>();
		// index_per_group now equals the item count, so the total row sits directly under the last
		// trophy, or at 0 for an empty group.
		elmentGo2.transform.localPosition = Vector3.zero - (Vector3.up * (float)widget2.height * (float)index_per_group);
		full_height += (int)(widget2.height * scale_factor);

		// fit background
		if (back_sprite != null)
		{
			UISprite sprite = back_sprite.GetComponent<UISprite>();
            // The sprite grows by the summed scaled heights, on top of its prefab height.
            sprite.height += full_height;
		}
	}

	private void SetTitleLabel(UILabel title, int index)
	{
		if (title != null)
		{
			title.text = string.Format(m_clearCategoryFormat, IndexToRarity(index));
		}
	}

	private void SetCountLabel(UILabel count, int index)
	{
		if (count != null)
		{
			// Shows count/max only when the profile has a max above zero at this index; otherwise
			// both the count and its title are hidden. ClearedEventCount is read at the same
			// index, so it must be at least as long as the part of ClearedEventMax that passes
			// this check.
			if (index < m_profile.ClearedEventMax.Length && m_profile.ClearedEventMax[index] > 0)
                count.text = string.Format(m_currentMaxCountFormat, m_profile.ClearedEventCount[index], m_profile.ClearedEventMax[index]);
			else
			{
				count.gameObject.SetActive(false);

                if (index < m_clearTitles.Length && m_clearTitles[index] != null)
				    m_clearTitles[index].gameObject.SetActive(false);
			}
		}
	}

	/// <summary>
	/// Reverses indices 1 to 6 into 6 to 1, so index 2 gives 5; index 0 and any other value give 0.
	/// </summary>
	private int IndexToRarity(int i)
	{
		switch(i)
		{
		case 1:	return 6;
		case 2: return 5;
		case 3: return 4;
		case 4: return 3;
		case 5: return 2;
		case 6: return 1;
		default: return 0;
		}
	}
}
