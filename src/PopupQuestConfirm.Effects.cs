/*
 * Drives the quest confirmation popup's play-button highlight effects, the party monsters' killer
 * and seasonal EX icons, the drop-reward popup, the difficulty display and the gauge-prize panel.
 * SetUpPlayButtonEffect clears the pending solo and multi effects, then SetUpEpisodeEffect and
 * SetUpBreakBattleEffect fill them in that order, then animates from the shown effect to the
 * pending one. m_soloBtnEff and m_multiBtnEff hold the effect currently shown. m_showRewardFlag
 * blocks a second reward popup until a close callback clears it. m_playButtonSELock stops button
 * sounds from overlapping. The nested enums are also declared here.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public partial class PopupQuestConfirm : UIWindow
{
	private void SetUpPlayButtonEffect()
	{
		// Both setup methods only write a slot that is still NONE, so these resets must come
		// first; otherwise a stale target from the previous call would block the new one.
		m_soloBtnEffNext = BUTTON_EFFECT_TYPE.NONE;
		m_multiBtnEffNext = BUTTON_EFFECT_TYPE.NONE;
		// Episode runs before break, so an EX target claims the solo slot first and wins over a
		// break target.
		SetUpEpisodeEffect();
		SetUpBreakBattleEffect();
		if (m_soloBtnEff != m_soloBtnEffNext)
		{
			// With a forced popup or no animator, the effect objects are switched straight to
			// their final state and no animation or sound plays.
			if (!HasForcePopup && m_soloBtnAnim != null)
			{
				switch (m_soloBtnEffNext)
				{
				// Each case is chosen by the pair (target, current); for example EX_BATTLE to NONE
				// plays ExBtnClose. Equal pairs never reach here because of the inequality check
				// above.
				case BUTTON_EFFECT_TYPE.NONE:
					switch (m_soloBtnEff)
					{
					case BUTTON_EFFECT_TYPE.EX_BATTLE:
						m_soloBtnAnim.Play("ExBtnClose");
						break;
					case BUTTON_EFFECT_TYPE.BREAK_BATTLE:
						m_soloBtnAnim.Play("BreakBtnClose");
						break;
					}
					break;
				case BUTTON_EFFECT_TYPE.EX_BATTLE:
					switch (m_soloBtnEff)
					{
					case BUTTON_EFFECT_TYPE.NONE:
						m_soloBtnAnim.Play("ExBtnOpen");
						// Only openings and switches between EX and break queue the delayed sound;
						// closing to NONE is silent.
						StartCoroutine(PlayButtonSEDelay(0.2f));
						break;
					case BUTTON_EFFECT_TYPE.BREAK_BATTLE:
						m_soloBtnAnim.Play("PlayBtnBreakToEx");
						StartCoroutine(PlayButtonSEDelay(0.2f));
						break;
					}
					break;
				case BUTTON_EFFECT_TYPE.BREAK_BATTLE:
					switch (m_soloBtnEff)
					{
					case BUTTON_EFFECT_TYPE.NONE:
						m_soloBtnAnim.Play("BreakBtnOpen");
						StartCoroutine(PlayButtonSEDelay(0.2f));
						break;
					case BUTTON_EFFECT_TYPE.EX_BATTLE:
						m_soloBtnAnim.Play("PlayBtnExToBreak");
						StartCoroutine(PlayButtonSEDelay(0.2f));
						break;
					}
					break;
				}
			}
			else
			{
				UIUtil.SetActive(m_ExEpisodeObj, m_soloBtnEffNext == BUTTON_EFFECT_TYPE.EX_BATTLE);
				UIUtil.SetActive(m_BreakSoloObj, m_soloBtnEffNext == BUTTON_EFFECT_TYPE.BREAK_BATTLE);
			}
			// The new state is stored on both branches, so the next call compares against what is
			// now on screen.
			m_soloBtnEff = m_soloBtnEffNext;
		}
		// Mirrors the solo logic. Of the setup methods here, only SetUpBreakBattleEffect sets a
		// multi target.
		if (m_multiBtnEff != m_multiBtnEffNext)
		{
			if (!HasForcePopup && m_multiBtnAnim != null)
			{
				switch (m_multiBtnEffNext)
				{
				case BUTTON_EFFECT_TYPE.NONE:
					switch (m_multiBtnEff)
					{
					case BUTTON_EFFECT_TYPE.EX_BATTLE:
						m_multiBtnAnim.Play("ExBtnClose");
						break;
					case BUTTON_EFFECT_TYPE.BREAK_BATTLE:
						m_multiBtnAnim.Play("BreakBtnClose");
						break;
					}
					break;
				case BUTTON_EFFECT_TYPE.EX_BATTLE:
					switch (m_multiBtnEff)
					{
					case BUTTON_EFFECT_TYPE.NONE:
						m_multiBtnAnim.Play("ExBtnOpen");
						StartCoroutine(PlayButtonSEDelay(0.2f));
						break;
					case BUTTON_EFFECT_TYPE.BREAK_BATTLE:
						m_multiBtnAnim.Play("PlayBtnBreakToEx");
						StartCoroutine(PlayButtonSEDelay(0.2f));
						break;
					}
					break;
				case BUTTON_EFFECT_TYPE.BREAK_BATTLE:
					switch (m_multiBtnEff)
					{
					case BUTTON_EFFECT_TYPE.NONE:
						m_multiBtnAnim.Play("BreakBtnOpen");
						StartCoroutine(PlayButtonSEDelay(0.2f));
						break;
					case BUTTON_EFFECT_TYPE.EX_BATTLE:
						m_multiBtnAnim.Play("PlayBtnExToBreak");
						StartCoroutine(PlayButtonSEDelay(0.2f));
						break;
					}
					break;
				}
			}
			else
			{
				// The multi button has only a break effect object, so an EX target switches
				// nothing on here.
				UIUtil.SetActive(m_BreakMultiObj, m_multiBtnEffNext == BUTTON_EFFECT_TYPE.BREAK_BATTLE);
			}
			m_multiBtnEff = m_multiBtnEffNext;
		}
	}

	/// <summary>
	/// For each party slot, sets the killer icon if the monster's category is in KillerMonsters.
	/// Among slots whose category is in EpisodeMonsters, it picks the one with the highest rank for
	/// the seasonal EX effect and then requests EX_BATTLE for the solo button.
	/// </summary>
	private void SetUpEpisodeEffect()
	{
		// A null event info, or null arrays, become empty arrays so the loops below just do
		// nothing. With no episode monsters, no EX effect is chosen.
		int[] episodeMonsters = (m_eventInfo != null) ? m_eventInfo.EpisodeMonsters : new int[0];
		int[] killerMonsters = (m_eventInfo != null) ? m_eventInfo.KillerMonsters : new int[0];
		if (episodeMonsters == null)
		{
			episodeMonsters = new int[0];
		}
		if (killerMonsters == null)
		{
			killerMonsters = new int[0];
		}
		bool hasExEffect = false;
		int exMonsterIndex = -1;
		int exMonsterRank = -1;
		// m_currentPartyIndex must be a valid index into monsterPartyList, or this throws.
		int partyCount = Singleton<MonsterManager>.Instance.monsterPartyList[m_currentPartyIndex].monsterData.Count;
		MonsterIcon.MonsterIconSetting[] iconSettings = new MonsterIcon.MonsterIconSetting[partyCount];
		for (int i = 0; i < partyCount; i++)
		{
			MonsterIcon.MonsterIconSetting iconSetting = new MonsterIcon.MonsterIconSetting();
			UIMonsterData monsterData = Singleton<MonsterManager>.Instance.monsterPartyList[m_currentPartyIndex].monsterData[i];
			bool isKiller = false;
			for (int j = 0; j < killerMonsters.Length; j++)
			{
				if (monsterData != null && monsterData.data.MonsterMaster.MonsterCategoryId == killerMonsters[j])
				{
					isKiller = true;
					break;
				}
			}
			for (int k = 0; k < episodeMonsters.Length; k++)
			{
				// Rank 2 when the monster's own ExAbilityId is 0 but its master's is above 0, 1
				// when its own is above 0, and 0 when both are 0. Any other combination leaves -1,
				// which never beats the starting -1.
				int rank = -1;
				if (monsterData != null && monsterData.data.MonsterMaster.MonsterCategoryId == episodeMonsters[k])
				{
					if (monsterData.data.ExAbilityId == 0 && monsterData.data.MonsterMaster.ExAbilityId > 0)
					{
						rank = 2;
					}
					else if (monsterData.data.ExAbilityId > 0)
					{
						rank = 1;
					}
					else if (monsterData.data.ExAbilityId == 0 && monsterData.data.MonsterMaster.ExAbilityId == 0)
					{
						rank = 0;
					}
					// The strict comparison keeps the earliest slot on ties. With ranks [1, 2, 2],
					// slot 1 gets the effect.
					if (exMonsterRank < rank)
					{
						exMonsterRank = rank;
						exMonsterIndex = i;
					}
				}
			}
			iconSetting.ShowKillerIcon = isKiller;
			iconSetting.ShowSeasonalExEffect = false;
			iconSettings[i] = iconSetting;
		}
		if (exMonsterIndex > -1)
		{
			hasExEffect = true;
			iconSettings[exMonsterIndex].ShowSeasonalExEffect = true;
		}
		// Icon settings, killer icons included, are only pushed when some slot earned the EX
		// effect and no popup is forced.
		if (!HasForcePopup && hasExEffect && WQPC != null)
		{
			WQPC.SetPartyMonsterEffect(iconSettings);
		}
		if (hasExEffect && m_soloBtnEffNext == BUTTON_EFFECT_TYPE.NONE)
		{
			m_soloBtnEffNext = BUTTON_EFFECT_TYPE.EX_BATTLE;
		}
	}

	/// <summary>
	/// A button shows the break effect only when its collider is enabled and the stage's multiplay
	/// type matches. Solo accepts BREAK_BATTLE only; multi also accepts NORMAL_BREAK.
	/// </summary>
	private void SetUpBreakBattleEffect()
	{
		bool soloBreak = false;
		bool multiBreak = false;
		if (m_stageData != null && ButtonContainer[0].GetComponent<BoxCollider>().enabled && QuestManager.Instance.CheckMultiPlayBattleType(m_stageData.MultiplayType, WorldStageMasterData.MULTIPLAY_BATTLE_TYPE.BREAK_BATTLE))
		{
			soloBreak = true;
		}
		if (m_stageData != null && ButtonContainer[1].GetComponent<BoxCollider>().enabled && (QuestManager.Instance.CheckMultiPlayBattleType(m_stageData.MultiplayType, WorldStageMasterData.MULTIPLAY_BATTLE_TYPE.BREAK_BATTLE) || QuestManager.Instance.CheckMultiPlayBattleType(m_stageData.MultiplayType, WorldStageMasterData.MULTIPLAY_BATTLE_TYPE.NORMAL_BREAK)))
		{
			multiBreak = true;
		}
		// A break target is written only into a slot still at NONE, so an EX target set earlier
		// stays.
		if (soloBreak && m_soloBtnEffNext == BUTTON_EFFECT_TYPE.NONE)
		{
			m_soloBtnEffNext = BUTTON_EFFECT_TYPE.BREAK_BATTLE;
		}
		if (multiBreak && m_multiBtnEffNext == BUTTON_EFFECT_TYPE.NONE)
		{
			m_multiBtnEffNext = BUTTON_EFFECT_TYPE.BREAK_BATTLE;
		}
	}

	/// <summary>
	/// Pushes an array of default entries, one per party slot, to clear the icon effects, and hides
	/// all three button effect objects. The stored m_soloBtnEff and m_multiBtnEff are not changed.
	/// </summary>
	private void ResetEffects()
	{
		int partyCount = Singleton<MonsterManager>.Instance.monsterPartyList[m_currentPartyIndex].monsterData.Count;
		MonsterIcon.MonsterIconSetting[] iconSettings = new MonsterIcon.MonsterIconSetting[partyCount];
		if (WQPC != null)
		{
			WQPC.SetPartyMonsterEffect(iconSettings);
		}
		UIUtil.SetActive(m_ExEpisodeObj, false);
		UIUtil.SetActive(m_BreakSoloObj, false);
		UIUtil.SetActive(m_BreakMultiObj, false);
	}

	/// <summary>
	/// If solo and multi transitions both start this coroutine in one call, the second finds the
	/// lock set and ends at once, so only one sound plays after the delay.
	/// </summary>
	private IEnumerator PlayButtonSEDelay(float seconds)
	{
		if (!m_playButtonSELock)
		{
			m_playButtonSELock = true;
			yield return new WaitForSeconds(seconds);
			GameSoundManager.Instance.playSE(GameSoundManager._SOUND_SE._SOUND_SE_ABILITY_SIGN_KIN);
			m_playButtonSELock = false;
		}
	}

	/// <summary>
	/// Uses the same category match as the killer loop in SetUpEpisodeEffect. _monsterIndex must be
	/// a valid slot in the current party.
	/// </summary>
	public bool IsKiller(int _monsterIndex)
	{
		int[] killerMonsters = (m_eventInfo != null) ? m_eventInfo.KillerMonsters : new int[0];
		UIMonsterData monsterData = Singleton<MonsterManager>.Instance.monsterPartyList[m_currentPartyIndex].monsterData[_monsterIndex];
		if (monsterData == null || killerMonsters == null)
		{
			return false;
		}
		for (int i = 0; i < killerMonsters.Length; i++)
		{
			if (killerMonsters[i] == monsterData.data.MonsterMaster.MonsterCategoryId)
			{
				return true;
			}
		}
		return false;
	}

	/// <summary>
	/// The flag stays set while a reward popup is open and is cleared by the close callbacks in
	/// ShowReward and OpenNoItemWindow.
	/// </summary>
	public void OnDropDetail()
	{
		if (!m_showRewardFlag)
		{
			ShowReward();
			m_showRewardFlag = true;
		}
	}

	private void ShowReward()
	{
		List<DropItem> dropItemList = QuestManager.Instance.GetDropItemList(DungeonID);
		Dictionary<string, object> dictionary = new Dictionary<string, object>
		{
			{ "DungeonID", DungeonID },
			{ "DropItemList", dropItemList }
		};
		Dictionary<string, object> args = dictionary;
		// An empty drop list shows a no-prize message instead of the drop list modal.
		if (dropItemList.Count > 0)
		{
			UIManager.ShowModal("PopupQuestDropItemList", args, delegate
			{
				m_showRewardFlag = false;
			});
		}
		else
		{
			OpenNoItemWindow();
		}
	}

	private void OpenNoItemWindow()
	{
		Dictionary<string, object> dictionary = new Dictionary<string, object>();
		dictionary.Add("Title", UIManager.LocalizeKey("MULTI_LOBBY_NO_PRIZE_TITLE"));
		dictionary.Add("Message", UIManager.LocalizeKey("MULTI_LOBBY_NO_PRIZE"));
		dictionary.Add("ConfirmText", UIManager.LocalizeKey("BATTLEMENU_BUTTON1"));
		Dictionary<string, object> args = dictionary;
		UIManager.ShowModal("ModalMessage", args, delegate
		{
			m_showRewardFlag = false;
		});
	}

	/// <summary>
	/// Without a gauge prize, the plain item container is shown and the gauge panel is left as it
	/// is.
	/// </summary>
	private void SetGaugeContainer()
	{
		if (m_difficultyInfo == null || m_difficultyInfo.GaugePrize == null)
		{
			UIUtil.SetActive(ItemGetContainer, true);
			return;
		}
		UIUtil.SetActive(ItemGetContainer, false);
		UIUtil.SetActive(m_itemGetContainerGauge, true);
		// The bar is hidden at 0 or below; otherwise its fill is before/max, so before 3 and max
		// 10 gives 0.3.
		if (m_difficultyInfo.GaugePrize.before <= 0)
		{
			UIUtil.SetActive(m_currentGauge, false);
		}
		else
		{
			UIUtil.SetActive(m_currentGauge, true);
			m_currentGauge.value = (float)m_difficultyInfo.GaugePrize.before / (float)m_difficultyInfo.GaugePrize.max;
		}
		UITexture iconTexture = m_monsterObj.transform.FindChild("Texture").GetComponent<UITexture>();
		MonsterManager.SetMonsterIconTexture(m_difficultyInfo.GaugePrize.monsterId, iconTexture);
		UILabel numLabel = m_monsterObj.transform.FindChild("Num").GetComponent<UILabel>();
		numLabel.text = "x1";
		// The localized format string takes NextGetCount as its first argument.
		m_getMeaageLabel.text = string.Format(UIManager.LocalizeKey("MONSTER_GAUGE_REMAIN"), m_difficultyInfo.GaugePrize.NextGetCount);
		m_maxLabel.text = m_difficultyInfo.GaugePrize.MaxCount.ToString();
		m_currentLabel.text = m_difficultyInfo.GaugePrize.CurrentCount.ToString();
	}

	/// <summary>
	/// m_difficultyInfo must not be null here. The background is switched on for every value, but
	/// only difficulties 1 to 3 set its sprite and label, and only difficulty 1 sets up the gauge
	/// panel.
	/// </summary>
	private void SetDifficultyObj()
	{
		UIUtil.SetActive(m_diffBackSp, true);
		switch (m_difficultyInfo.Difficulty)
		{
		case 1:
			SetGaugeContainer();
			m_diffBackSp.spriteName = "diff_easy";
			UIUtil.SetText(m_diffLabel, UIManager.LocalizeKey("DIFFCULTY_EASY"));
			break;
		case 2:
			m_diffBackSp.spriteName = "diff_normal";
			UIUtil.SetText(m_diffLabel, UIManager.LocalizeKey("DIFFCULTY_NOMAL"));
			break;
		case 3:
			m_diffBackSp.spriteName = "diff_hard";
			UIUtil.SetText(m_diffLabel, UIManager.LocalizeKey("DIFFCULTY_HARD"));
			break;
		default:
			break;
		}
	}

	/// <summary>
	/// The info modal opens only for a positive boss ID whose master data exists and has ReleaseFlg
	/// set; otherwise nothing happens.
	/// </summary>
	public void OnMonsterInfo()
	{
		if (m_stageData.bossMonsterID > 0)
		{
			monsterMasterData bossMasterData = masterDataManager.Instance.getMonsterMasterData(m_stageData.bossMonsterID);
			if (bossMasterData != null && bossMasterData.ReleaseFlg)
			{
				Dictionary<string, object> dictionary = new Dictionary<string, object>();
				dictionary.Add("MonsterId", m_stageData.bossMonsterID);
				Dictionary<string, object> args = dictionary;
				UIManager.ShowModal("ModalMonsterInformation", args);
			}
		}
	}

	/// <summary>
	/// PET_ITEM has the same value as SHORT, so the two cannot be told apart at runtime.
	/// </summary>
	private enum BACKGROUND_TYPE
	{
		DEFAULT = 0,
		SHORT = 1,
		PET_ITEM = SHORT,
	}

	/// <summary>
	/// OLD_POPUP has the same value as NORMAL.
	/// </summary>
	private enum BOTTOM_BUTTON_TYPE
	{
		NORMAL = 0,
		SHIREN = 1,
		PVP = 2,
		TUTORIAL = 3,
		GARGOYLE = 4,
		OLD_POPUP = NORMAL,
	}

	/// <summary>
	/// The values used for m_soloBtnEff, m_multiBtnEff and their pending targets.
	/// </summary>
	private enum BUTTON_EFFECT_TYPE
	{
		NONE = 0,
		EX_BATTLE = 1,
		BREAK_BATTLE = 2
	}

	private enum BUTTON_TYPE
	{
		SINGLE = 0,
		MULTI = 1
	}

	public enum BoostItemStatus
	{
		NONE = 0,
		BOOST_OFF = 1,
		BOOST_ON = 2,
		UNAVAILABLE = 3,
		LIMITED = 4,
		TOWER_ITEM_OFF = 5,
		TOWER_ITEM_ON = 6
	}

	private enum LIFE_BAR_TYPE
	{
		LIFE_BAR_TYPE_SINGLE = 0,
		LIFE_BAR_TYPE_DOUBLE = 1,
		LIFE_BAR_TYPE_COIN = 2,
		LIFE_BAR_TYPE_ITEM_DOUBLE = 3,
		LIFE_BAR_TYPE_ITEM_TRIPLE = 4
	}

	private enum LOBI_BUTTON
	{
		ROOT = 0,
		REC = 1,
		MIKE = 2,
		CHECK = 3
	}

	/// <summary>
	/// The values are explicit numbers with gaps, not a running sequence, so casting an int to this
	/// enum only matches these six values.
	/// </summary>
	public enum MONSTER_CHECK_STAGE
	{
		STAGE_3 = 3,
		STAGE_5 = 5,
		STAGE_6 = 6,
		STAGE_7 = 7,
		STAGE_10 = 10,
		STAGE_51 = 51
	}

	private enum ROTATION_OBJECT
	{
		INVITE = 0,
		CAMPAIGN = 1,
		EVENT = 2,
		TREASURE = 3,
		GUILD = 4,
		EXPCARD = 5,
		ABILITY_CARD = 6,
		COMEBACK = 7,
		GET_BONUS_MONSTER = 8
	}

	private enum SELECT_PLAYMODE
	{
		NONE = 0,
		SINGLE = 1,
		MULTI = 2
	}

	private enum SUB_BUTTON_TYPE
	{
		NORMAL = 0,
		CAMPAIGN = 1
	}

	private enum TUTORIAL_HELPER
	{
		SPAWN_POINT = 0,
		SPAWN_POINT_SINGLE = 1
	}

	private enum TUTORIAL_STATUS
	{
		NONE = 0,
		START_QUEST = 1
	}

	private enum WRAP_TYPE
	{
		NORMAL = 0,
		TUTORIAL = 1
	}
}
