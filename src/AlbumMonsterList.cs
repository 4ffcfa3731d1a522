/*
 * Builds the monster album: released monsters from master data, sorted by MonsterCollectionId, are
 * turned into icon data, shown in a scroll view, and summarised as an owned/total count.
 * SetScrollViewSystem must run before LoadMonster, because SetMonsterList writes into
 * m_viewSystem. m_Monsterlist holds the full list and is built only once, while m_ShowMonsterList
 * is the subset on screen. SetRefineMonster rebuilds that subset from the full list and
 * repopulates the view, so it needs LoadMonster to have run first.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using MonsterIconData = System.Collections.Generic.Dictionary<string, object>;

public class AlbumMonsterList : MonoBehaviour
{
	private ScrollViewSystem m_viewSystem;

	private List<UIMonsterData> m_Monsterlist;

	private List<UIMonsterData> m_ShowMonsterList;

	[SerializeField]
	private UIPanel m_ScrollBarPanel;

	[SerializeField]
	private UILabel m_MonsterCount;

	public void SetScrollViewSystem(ScrollViewSystem _system, UIBase _parent)
	{
		this.m_viewSystem = _system;
		this.m_viewSystem.Init();
		// The same release handler is registered for both scroll view actions.
		Action a = new Action(Singleton<MonsterManager>.Instance._MonsterIconOnRelease);
		this.m_viewSystem.SetScrollViewAction(a, a);
		// Both panels are placed one depth step relative to the parent. The scroll bar panel is
		// optional and skipped when unassigned.
		_parent.SetPanelDepthByParent(this.m_viewSystem.ScrollView.panel, 1);
		if (this.m_ScrollBarPanel != null)
		{
			_parent.SetPanelDepthByParent(this.m_ScrollBarPanel, 1);
		}
	}

	public void LoadMonster(bool enableNotHave = false)
	{
		// On a later call m_Monsterlist already exists, so nothing is appended and the existing
		// shown list is displayed again.
		if (this.m_ShowMonsterList == null)
		{
			this.m_ShowMonsterList = new List<UIMonsterData>();
		}
		if (this.m_Monsterlist == null)
		{
			var orderedEnumerable =
				from x in masterDataManager.Instance.monsterMasterDataList.Values.ToArray<monsterMasterData>()
				where x.ReleaseFlg == true
				orderby x.MonsterCollectionId
				select x;
			// num counts every released master entry and becomes the total. num2 counts owned
			// icons added. In the skin branch one entry adds one icon per skin, so an owned
			// monster with 3 skins adds 3 to num2 but 1 to num.
			int num = 0;
			int num2 = 0;
			this.m_Monsterlist = new List<UIMonsterData>();
			using (IEnumerator<monsterMasterData> enumerator = orderedEnumerable.GetEnumerator())
			{
				while (enumerator.MoveNext())
				{
					monsterMasterData monsterData = enumerator.Current;
					// With enableNotHave every released entry is listed, and unowned ones get the
					// ALBUM state. Without it only owned entries appear. The flag only matters on
					// the first call, which builds the list.
					if (enableNotHave)
					{
						UIMonsterData uIMonsterData_MonsterDataTable = MonsterManager.CreateMD_FromMID(monsterData.MonsterId);
						if (this.HasMonster(monsterData.MonsterId, monsterData.MonsterCategoryId))
						{
							uIMonsterData_MonsterDataTable.IconState = UIMonsterData.ICON_STATE.ALBUM_OWN_MONSTER;
							num2++;
							this.m_Monsterlist.Add(uIMonsterData_MonsterDataTable);
							this.m_ShowMonsterList.Add(uIMonsterData_MonsterDataTable);
						}
						else
						{
							uIMonsterData_MonsterDataTable.IconState = UIMonsterData.ICON_STATE.ALBUM;
							this.m_Monsterlist.Add(uIMonsterData_MonsterDataTable);
							this.m_ShowMonsterList.Add(uIMonsterData_MonsterDataTable);
						}
					}
					else if (this.HasMonster(monsterData.MonsterId, monsterData.MonsterCategoryId))
					{
						userMonsterData monsterByCategory = masterDataManager.Instance.userMonster.getMonsterByCategory(monsterData.MonsterCategoryId);
						UserSkinInfoForMonster userSkinInfoForMonster = masterDataManager.Instance.userMonster.userMonsterSkin.GetUserSkinInfoForMonster(monsterByCategory);
						// Without skin info the owned monster gets a single icon with skin id 0.
						if (userSkinInfoForMonster == null)
						{
							UIMonsterData uIMonsterData_MonsterDataTable = MonsterManager.CreateMD_FromLeader(new LeaderMonsterData(monsterData.MonsterId, 0));
							uIMonsterData_MonsterDataTable.IconState = UIMonsterData.ICON_STATE.ALBUM_OWN_MONSTER;
							num2++;
							this.m_Monsterlist.Add(uIMonsterData_MonsterDataTable);
							this.m_ShowMonsterList.Add(uIMonsterData_MonsterDataTable);
						}
						else
						{
							// Otherwise one icon is added per skin returned for this entry's
							// evolution step.
							foreach (UserMonsterSkinData current in userSkinInfoForMonster.SkinListForLeader(monsterData.EvolutionStep))
							{
								UIMonsterData uIMonsterData_MonsterDataTable = MonsterManager.CreateMD_FromLeader(new LeaderMonsterData(monsterData.MonsterId, current.skinId));
								uIMonsterData_MonsterDataTable.IconState = UIMonsterData.ICON_STATE.ALBUM_OWN_MONSTER;
								num2++;
								this.m_Monsterlist.Add(uIMonsterData_MonsterDataTable);
								this.m_ShowMonsterList.Add(uIMonsterData_MonsterDataTable);
							}
						}
					}
					num++;
				}
			}
			// Shows "owned/total" with group separators, for example 1,234/2,000.
			UIUtil.SetText(this.m_MonsterCount, UIUtil.Format("{0:n0}", new object[]
			{
				num2
			}) + "/" + UIUtil.Format("{0:n0}", new object[]
			{
				num
			}));
		}
		this.SetMonsterList();
	}

	private void SetMonsterList()
	{
		// Each shown entry is wrapped in a dictionary under "UIMonsterData" with "SetEventTrigger"
		// set to true. The view then builds "WidgetMonsterIcon" items from them and scrolls back
		// to the start.
		List<MonsterIconData> list = new List<MonsterIconData>();
		for (int i = 0; i < this.m_ShowMonsterList.Count; i++)
		{
			MonsterIconData monsterIconData = new MonsterIconData();
			monsterIconData.Add("UIMonsterData", this.m_ShowMonsterList[i]);
			monsterIconData.Add("SetEventTrigger", true);
			list.Add(monsterIconData);
		}
		this.m_viewSystem.SetData("WidgetMonsterIcon", list, null, true);
		this.m_viewSystem.OffBoxCollider();
		this.m_viewSystem.ScrollView.ResetPosition();
	}

	/// <summary>
	/// The user owns an entry if they have a monster in that category whose evolution step is at
	/// least the entry's step. A user at step 2 therefore owns the step 1 and step 2 entries but
	/// not step 3. An unknown monster id returns false.
	/// </summary>
	private bool HasMonster(int _monsterID, int _categoryID)
	{
		userMonsterData monsterByCategory = masterDataManager.Instance.userMonster.getMonsterByCategory(_categoryID);
		if (monsterByCategory == null)
		{
			return false;
		}
		monsterMasterData monsterMasterData = masterDataManager.Instance.getMonsterMasterData(_monsterID);
		return monsterMasterData != null && monsterByCategory.EvolutionStep >= monsterMasterData.EvolutionStep;
	}

	public void SetRefineMonster(List<int> _attr, List<int> _rare, List<int> _tribe, List<int> _gender)
	{
		// A null or empty filter list disables that filter. A monster is shown only if it passes
		// every active filter.
		bool flag = _attr != null && _attr.Count > 0;
		bool flag2 = _rare != null && _rare.Count > 0;
		bool flag3 = _tribe != null && _tribe.Count > 0;
		bool flag4 = _gender != null && _gender.Count > 0;
		this.m_ShowMonsterList.Clear();
		for (int i = 0; i < this.m_Monsterlist.Count; i++)
		{
			if (flag && !_attr.Contains(this.m_Monsterlist[i].data.Attribute))
			{
				continue;
			}
			if (flag2 && !_rare.Contains(this.m_Monsterlist[i].data.Rarity))
			{
				continue;
			}
			if (flag3 && !_tribe.Contains(this.m_Monsterlist[i].data.Tribe))
			{
				continue;
			}
			if (flag4)
			{
				monsterMasterData monsterMasterData = masterDataManager.Instance.getMonsterMasterData(this.m_Monsterlist[i].data.MonsterId);
				// Gender comes from master data. If that lookup fails, the gender filter does not
				// exclude the monster.
				if (monsterMasterData != null && !_gender.Contains(monsterMasterData.Gender))
				{
					continue;
				}
			}
			this.m_ShowMonsterList.Add(this.m_Monsterlist[i]);
		}
		// The view is cleared and re-initialised, and the release handler registered again, before
		// the filtered list is set.
		this.m_viewSystem.Clear();
		this.m_viewSystem.Init();
		Action a = new Action(Singleton<MonsterManager>.Instance._MonsterIconOnRelease);
		this.m_viewSystem.SetScrollViewAction(a, a);
		this.SetMonsterList();
	}
}
