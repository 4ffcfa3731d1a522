/*
 * Works out a stage ID, a boss monster and a life cost from whichever data set the caller passed,
 * then starts that stage's quest. Rebirth data is checked before encounter data, and encounter
 * data before raid data. With none of them, or a stage ID of zero or below, the labels stay unset
 * and the start button does nothing. Starting goes through LifeCheckAndGoToGame, which may detour
 * through the stamina refill modal, then ChangeToGameScreen, which sets m_isWaitResponse until
 * QuestManager reports success or error. While that flag is set, back is ignored; in raids the
 * raid screen can also read the flag.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

/// <summary>
/// ボスのクエストの確認。呼び出し元ごとにデータが違い、それぞれのステージのクエストを始める:
/// 転生 (ScreenRebirthTop): "MonsterMaster" (転生先、その RebirthStageId)、"prevMonsterMaster"、"userMonster"、
/// "isRebirthItemUse"。開始は注意の確認 (PopupRebirthAttentionConfirm) を経て LifeCheckAndGoToGame から。
/// 遭遇 (ModalEncounterLevelSelect): "encounterInfo" (選んだレベルの EncounterStageInfo)、"PowerUpDic"、
/// "DirectEncounter" (リザルトから直接来たか)。
/// ギルドレイド (ScreenGuildRaid.OpenConfirm): "raidInfo" (その日の RaidDailyInfo)、"raidDifficulty" (無ければ挑戦中の
/// ボス)、"setDontRefresh" (開始の応答を待つ間は画面の更新を止める)、"refresh" (開始に失敗したら画面を更新)。
/// </summary>
public class PopupRebirthQuestConfirm : UIWindow
{
	[SerializeField] private UILabel m_stageNameLabel;
	[SerializeField] private UILabel m_monsterNameLabel;
	[SerializeField] private UITexture m_monsterTexture;
	[SerializeField] private UILabel m_lifeLabel;
	[SerializeField] private GameObject m_itemUseObject;

	private monsterMasterData m_monsterMaster;
	private bool m_isWaitResponse;
	private bool m_isRebirth;
	private int m_stageId;
	/// <summary>
	/// -1 means no raid cost is known, so ConsumeLife falls back to the stage's consume life.
	/// </summary>
	private int m_raidLifeCost;
	private string m_bossUniqueId;
	private bool m_directEncounter;

	private int StageId { get { return m_stageId; } }

	// レイドのボスのライフ (-1 はサーバーが送らなかった: ステージの消費ライフ)
	private int ConsumeLife { get { return m_raidLifeCost >= 0 ? m_raidLifeCost : DataAgent.Instance.GetConsumeLife(StageId); } }

	public override void Initialize(Dictionary<string, object> data, Action<Dictionary<string, object>> cb)
	{
		base.Initialize(data, cb);
		m_isWaitResponse = false;
		m_stageId = 0;
		// All per-quest state is reset on each Initialize, so values from an earlier opening do
		// not carry over.
		m_raidLifeCost = -1;
		m_bossUniqueId = null;
		m_directEncounter = UIUtil.GetData<bool>(data, "DirectEncounter", false);
		m_monsterMaster = UIUtil.GetData<monsterMasterData>(data, "MonsterMaster", null);
		// A master monster passed in by the caller is what marks the rebirth path.
		m_isRebirth = m_monsterMaster != null;
		EncounterStageInfo encounterStage = UIUtil.GetData<EncounterStageInfo>(data, "encounterInfo", null);
		RaidDailyInfo raidInfo = UIUtil.GetData<RaidDailyInfo>(data, "raidInfo", null);
		if (m_isRebirth)
		{
			m_stageId = m_monsterMaster.RebirthStageId;
		}
		else if (encounterStage != null)
		{
			m_stageId = encounterStage.StageId;
			m_monsterMaster = encounterStage.BossMasterData;
		}
		else if (raidInfo != null)
		{
			RaidDailyInfo.Difficulty? difficulty = UIUtil.GetData<RaidDailyInfo.Difficulty?>(data, "raidDifficulty", null);
			// A given difficulty picks that boss from the master info; otherwise the currently
			// active boss is used.
			RaidBossInfo boss = difficulty != null ? raidInfo.GetMasterBossInfo(difficulty.Value) : raidInfo.ActiveBossData;
			// Without a boss, the stage ID stays 0, so the labels below are skipped and start does
			// nothing.
			if (boss != null)
			{
				m_stageId = boss.StageId;
				m_raidLifeCost = boss.LifeCost;
			}
			m_bossUniqueId = raidInfo.BossUniqueId;
			m_monsterMaster = masterDataManager.Instance.getMonsterMasterData(raidInfo.BossMonsterId);
			Action<Func<bool>> setDontRefresh = UIUtil.GetData<Action<Func<bool>>>(data, "setDontRefresh", null);
			if (setDontRefresh != null)
			{
				// The raid screen receives a getter, not a value, so each time it asks it reads
				// the current waiting flag.
				setDontRefresh(() => m_isWaitResponse);
			}
		}
		UIUtil.SetActive(m_itemUseObject, UIUtil.GetData<bool>(data, "isRebirthItemUse", false));
		if (StageId <= 0)
		{
			return;
		}
		if (m_monsterMaster != null)
		{
			UIUtil.SetText(m_monsterNameLabel, m_monsterMaster.MonsterName);
			if (m_monsterTexture != null)
			{
				MonsterManager.SetMonsterIconTexture(m_monsterMaster.MonsterId, m_monsterTexture);
			}
		}
		WorldStageTable.WorldStageData stage = MasterDataAssets.GetWorldStageMasterByDungeonID(StageId);
		UIUtil.SetText(m_stageNameLabel, stage != null ? stage.Name : string.Empty);
		UIUtil.SetText(m_lifeLabel, ConsumeLife.ToString());
	}

	/// <summary>開始ボタン: 転生は注意の確認を出し、ほかはすぐクエストを始める</summary>
	public void OnQuestStart()
	{
		if (m_isWaitResponse || StageId <= 0)
		{
			return;
		}
		GameSoundManager.Instance.playSE(GameSoundManager._SOUND_SE._SOUND_SE_OK);
		if (!m_isRebirth)
		{
			LifeCheckAndGoToGame();
			return;
		}
		Dictionary<string, object> data = new Dictionary<string, object>();
		// The attention modal is handed this window so that it can call back into
		// LifeCheckAndGoToGame.
		data.Add("PopupRebirthQuestConfirm", this);
		UIManager.ShowModal("PopupRebirthAttentionConfirm", data);
	}

	/// <summary>
	/// ライフを確かめてクエストを始める。満タンが必要なのに足りなければ回復を勧め、
	/// 回復しても足りないほど少なければ知らせる (PopupQuestConfirm と同じ)。
	/// </summary>
	public void LifeCheckAndGoToGame()
	{
		int reducedLife = ConsumeLife;
		int stamina = masterDataManager.Instance.userDataInfo.Stamina;
		int staminaMax = masterDataManager.Instance.userDataInfo.StaminaMax;
		// A refill is offered when stamina is short but stamina plus max would cover the cost. For
		// a cost of 30, stamina 10 and max 25: 10 < 30 and 35 >= 30, so the refill modal opens
		// with ChangeToGameScreen as its success callback.
		if (stamina < reducedLife && stamina + staminaMax >= reducedLife)
		{
			Dictionary<string, object> dict = new Dictionary<string, object>();
			dict.Add("SuccessCB", (Action)ChangeToGameScreen);
			dict.Add("hideBanner", true);
			UIManager.ShowModal("PopupRefillStamina", dict);
		}
		else if (reducedLife > stamina)
		{
			Dictionary<string, object> dict = new Dictionary<string, object>();
			dict.Add("Title", UIManager.LocalizeTitleKey("ERROR_NO_STAMINA", "エラー"));
			dict.Add("Message", UIManager.LocalizeKey("ERROR_NO_STAMINA"));
			UIManager.ShowModal("ModalMessage", dict);
		}
		else
		{
			ChangeToGameScreen();
		}
	}

	private void ChangeToGameScreen()
	{
		m_isWaitResponse = true;
		// The stage is stored on QuestManager before the start request is made.
		QuestManager.Instance.DungeonID = StageId;
		QuestManager.Instance.QuestStartForRebirth(StageConnectSuccess, StageConnectError, m_bossUniqueId, m_directEncounter);
	}

	private void StageConnectSuccess()
	{
		m_isWaitResponse = false;
		GameSoundManager.Instance.playBGM(GameSoundManager._SOUND_BGM._SOUND_BGM_START_QUEST, -1, 0, 0, false, true);
		Dictionary<string, object> arg = new Dictionary<string, object>();
		arg.Add("transitionType", UITransitionComponent.TRANSITION_TYPE.SOLO_BATTLE);
		arg.Add("minWaitTime", masterDataManager.Instance.BATTLE_LOAD_WAIT_TIME);
		UIManager.ChangeScreen("ScreenBattle", arg, "FadeImage", true);
		// All modals, this one included, are hidden after the screen change is requested.
		UIManager.HideAllModals();
	}

	private void StageConnectError(APIAccessCallbackArgument arg)
	{
		m_isWaitResponse = false;
		// Raid callers pass a refresh to run on failure; other callers pass none, and nothing more
		// happens.
		Action refresh = GetData<Action>("refresh", null);
		if (refresh != null)
		{
			refresh();
		}
	}

	public override void OnBack()
	{
		if (m_isWaitResponse)
		{
			return;
		}
		base.OnBack();
	}
}
