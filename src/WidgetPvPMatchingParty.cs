/*
 * Runs a roulette of monster icons while the opponent is chosen, then settles on the opponent's
 * party. SetIcon fills m_monsters, and the Roulette coroutine cycles those monsters through the
 * icon slots every ROULETTE_INTERVAL. ShowMatchingParty clears m_isRolling so the coroutine exits
 * when it next wakes, draws the final icons and attributes, plays the stop animation and then runs
 * the registered callback. The callback has to be registered before ShowMatchingParty is called.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// アリーナの対戦準備で、相手のパーティが決まるまで回るルーレット。
/// SE_RouletteStart で回し始め、SetIcon で相手のモンスターを入れて ShowMatchingParty で止める。
/// 止まりきったら RegisterStopAnimationCallBack で渡された処理を呼ぶ。
/// </summary>
public class WidgetPvPMatchingParty : UICommonWidget
{
	/// <summary>ルーレットのアイコンが切り替わる間隔 (秒)</summary>
	private const float ROULETTE_INTERVAL = 0.08f;
	/// <summary>止まってから呼び出し元に知らせるまで (秒)</summary>
	private const float STOP_WAIT = 0.5f;

	[SerializeField] private UIPanel m_panel;
	[SerializeField] private List<UITexture> m_iconList;
	[SerializeField] private List<UISprite> m_attributeList;
	[SerializeField] private Animation m_stopAnimation;

	public UIPanel GetPanel { get { return m_panel; } }

	private Action m_stopCallback;
	private readonly List<DungeonDeckMonster> m_monsters = new List<DungeonDeckMonster>();
	private bool m_isRolling;

	public void RegisterStopAnimationCallBack(Action callback)
	{
		m_stopCallback = callback;
	}

	/// <summary>ルーレットを回し始める (音付き)</summary>
	public void SE_RouletteStart()
	{
		GameSoundManager.Instance.playSE(GameSoundManager._SOUND_SE._SOUND_SE_CHAMPIONSHIP_RESULT_ROLL);
		// m_isRolling keeps a second roulette coroutine from starting; the sound plays even when
		// no roulette starts.
		if (!m_isRolling && gameObject.activeInHierarchy)
		{
			StartCoroutine(Roulette());
		}
	}

	/// <summary>index 番目の枠に相手のモンスターを入れる (ShowMatchingParty で見せる)</summary>
	public void SetIcon(int index, DungeonDeckMonster monster)
	{
		// Pads with nulls so indices can be filled out of order; for example SetIcon(2, m) on an
		// empty list gives [null, null, m].
		while (m_monsters.Count <= index)
		{
			m_monsters.Add(null);
		}
		m_monsters[index] = monster;
	}

	/// <summary>ルーレットを止めて相手のパーティを見せる</summary>
	public void ShowMatchingParty()
	{
		m_isRolling = false;
		for (int i = 0; m_iconList != null && i < m_iconList.Count; i++)
		{
			DungeonDeckMonster monster = i < m_monsters.Count ? m_monsters[i] : null;
			UIUtil.SetActive(m_iconList[i], monster != null);
			if (monster != null)
			{
				MonsterManager.SetMonsterIconTexture(monster.MonsterId, m_iconList[i], monster.SkinId);
				SetAttribute(i, monster.MonsterId);
			}
		}
		if (m_stopAnimation != null)
		{
			m_stopAnimation.Play();
		}
		// No coroutine can run on an inactive object, so the callback fires at once, without the
		// STOP_WAIT delay.
		if (gameObject.activeInHierarchy)
		{
			StartCoroutine(NotifyStop());
		}
		else if (m_stopCallback != null)
		{
			m_stopCallback();
		}
	}

	private IEnumerator NotifyStop()
	{
		yield return new WaitForSeconds(STOP_WAIT);
		if (m_stopCallback != null)
		{
			m_stopCallback();
		}
	}

	/// <summary>止まるまで、枠のアイコンを入れてあるモンスターの中で回す</summary>
	private IEnumerator Roulette()
	{
		m_isRolling = true;
		int offset = 0;
		while (m_isRolling)
		{
			// Slot i shows monster (i + offset) mod count, so every tick shifts each slot by one;
			// with 3 monsters and offset 4, slot 0 shows monster 1. A null entry leaves that
			// slot's previous texture in place.
			for (int i = 0; m_iconList != null && i < m_iconList.Count && m_monsters.Count > 0; i++)
			{
				DungeonDeckMonster monster = m_monsters[(i + offset) % m_monsters.Count];
				if (monster != null)
				{
					MonsterManager.SetMonsterIconTexture(monster.MonsterId, m_iconList[i], monster.SkinId);
				}
			}
			offset++;
			yield return new WaitForSeconds(ROULETTE_INTERVAL);
		}
	}

	private void SetAttribute(int index, int monsterId)
	{
		if (m_attributeList == null || index >= m_attributeList.Count)
		{
			return;
		}
		monsterMasterData master = masterDataManager.Instance.getMonsterMasterData(monsterId);
		if (master != null)
		{
			MonsterManager.SetAttributeSprite(master.Attribute, m_attributeList[index]);
		}
	}
}
