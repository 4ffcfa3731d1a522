/*
 * Shows a party as three tabs of icons: monsters with a defeated mark, artifacts and weapons.
 * SetContentData destroys the icons it loaded last time, then loads one common widget for each
 * filled slot under the matching root transform and records it in m_loaded. SetTab only switches
 * which tab content and which highlighted button are active, so the two calls can come in either
 * order.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

/// <summary>
/// 相手 (や自分) のパーティをタブで見せる部品: モンスター、聖具、武器。
/// SetContentData で中身を受け取り、SetTab で見せるタブを選ぶ。
/// </summary>
public class WidgetPartyTabs : MonoBehaviour
{
	/// <summary>見せるタブ</summary>
	public enum DeckDispType
	{
		Monster,
		Artifact,
		Weapon,
	}

	[SerializeField] private List<GameObject> m_tabContents;
	[SerializeField] private List<GameObject> m_tabButtonsOn;
	[SerializeField] private List<Transform> m_monsterRoots;
	[SerializeField] private List<GameObject> m_deadMarks;
	[SerializeField] private List<Transform> m_artifactRoots;
	[SerializeField] private List<Transform> m_weaponRoots;

	/// <summary>
	/// Every icon this widget created, so the next SetContentData can destroy them; the dead marks
	/// are not in it because they are only toggled, never created.
	/// </summary>
	private readonly List<GameObject> m_loaded = new List<GameObject>();

	/// <summary>
	/// モンスター (と倒されたか)、聖具と武器のアイコンのデータ (WidgetArtifactIcon / WidgetWeaponIcon に渡す形) を並べる。
	/// </summary>
	public void SetContentData(List<UIMonsterData> monsters, List<bool> deadList, List<Dictionary<string, object>> artifacts, List<Dictionary<string, object>> weapons)
	{
		foreach (GameObject obj in m_loaded)
		{
			if (obj != null)
			{
				Destroy(obj);
			}
		}
		m_loaded.Clear();

		// Slots follow m_monsterRoots; a missing or null entry in monsters leaves the slot empty,
		// and its dead mark shows only when the slot has a monster.
		for (int i = 0; m_monsterRoots != null && i < m_monsterRoots.Count; i++)
		{
			UIMonsterData monster = (monsters != null && i < monsters.Count) ? monsters[i] : null;
			bool dead = deadList != null && i < deadList.Count && deadList[i];
			if (m_deadMarks != null && i < m_deadMarks.Count)
			{
				UIUtil.SetActive(m_deadMarks[i], monster != null && dead);
			}
			if (monster == null)
			{
				continue;
			}
			MonsterIconLight icon = (MonsterIconLight)UIManager.LoadCommonWidget("WidgetMonsterIconLight", null, m_monsterRoots[i], true);
			if (icon != null)
			{
				icon.SetMonster(monster, true);
				m_loaded.Add(icon.gameObject);
			}
		}
		LoadIcons("WidgetArtifactIcon", artifacts, m_artifactRoots);
		LoadIcons("WidgetWeaponIcon", weapons, m_weaponRoots);
	}

	private void LoadIcons(string widgetName, List<Dictionary<string, object>> list, List<Transform> roots)
	{
		// Stops at the shorter of the data list and the roots, so data beyond the last slot is not
		// shown; each dictionary is handed to the widget as its data.
		for (int i = 0; list != null && roots != null && i < list.Count && i < roots.Count; i++)
		{
			UIBase icon = UIManager.LoadCommonWidget(widgetName, list[i], roots[i], true);
			if (icon != null)
			{
				m_loaded.Add(icon.gameObject);
			}
		}
	}

	public void SetTab(DeckDispType type)
	{
		// The enum value is used as the list index, so both lists must be ordered Monster,
		// Artifact, Weapon; for example Weapon (2) activates only index 2.
		for (int i = 0; m_tabContents != null && i < m_tabContents.Count; i++)
		{
			UIUtil.SetActive(m_tabContents[i], i == (int)type);
		}
		for (int i = 0; m_tabButtonsOn != null && i < m_tabButtonsOn.Count; i++)
		{
			UIUtil.SetActive(m_tabButtonsOn[i], i == (int)type);
		}
	}
}
