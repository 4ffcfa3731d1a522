using UnityEngine;
using System;
using System.Collections.Generic;

/// <summary>
/// 転生クエスト (転生先モンスターの RebirthStageId のステージ) の確認。
/// 開始を押すと注意の確認 (PopupRebirthAttentionConfirm) を出し、そこから LifeCheckAndGoToGame でクエストを始める。
/// データ: "MonsterMaster" (転生先)、"prevMonsterMaster" (転生前)、"userMonster"、"isRebirthItemUse"。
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

	private int StageId { get { return m_monsterMaster != null ? m_monsterMaster.RebirthStageId : 0; } }

	public override void Initialize(Dictionary<string, object> data, Action<Dictionary<string, object>> cb)
	{
		base.Initialize(data, cb);
		m_isWaitResponse = false;
		m_monsterMaster = UIUtil.GetData<monsterMasterData>(data, "MonsterMaster", null);
		UIUtil.SetActive(m_itemUseObject, UIUtil.GetData<bool>(data, "isRebirthItemUse", false));
		if (m_monsterMaster == null)
		{
			return;
		}
		UIUtil.SetText(m_monsterNameLabel, m_monsterMaster.MonsterName);
		if (m_monsterTexture != null)
		{
			MonsterManager.SetMonsterIconTexture(m_monsterMaster.MonsterId, m_monsterTexture);
		}
		WorldStageTable.WorldStageData stage = MasterDataAssets.GetWorldStageMasterByDungeonID(StageId);
		UIUtil.SetText(m_stageNameLabel, stage != null ? stage.Name : string.Empty);
		UIUtil.SetText(m_lifeLabel, DataAgent.Instance.GetConsumeLife(StageId).ToString());
	}

	/// <summary>開始ボタン: 注意の確認を出す</summary>
	public void OnQuestStart()
	{
		if (m_isWaitResponse || StageId <= 0)
		{
			return;
		}
		GameSoundManager.Instance.playSE(GameSoundManager._SOUND_SE._SOUND_SE_OK);
		Dictionary<string, object> data = new Dictionary<string, object>();
		data.Add("PopupRebirthQuestConfirm", this);
		UIManager.ShowModal("PopupRebirthAttentionConfirm", data);
	}

	/// <summary>
	/// ライフを確かめてクエストを始める。満タンが必要なのに足りなければ回復を勧め、
	/// 回復しても足りないほど少なければ知らせる (PopupQuestConfirm と同じ)。
	/// </summary>
	public void LifeCheckAndGoToGame()
	{
		int reducedLife = DataAgent.Instance.GetConsumeLife(StageId);
		int stamina = masterDataManager.Instance.userDataInfo.Stamina;
		int staminaMax = masterDataManager.Instance.userDataInfo.StaminaMax;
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
		QuestManager.Instance.DungeonID = StageId;
		QuestManager.Instance.QuestStartWithCB(StageConnectSuccess, StageConnectError);
	}

	private void StageConnectSuccess()
	{
		m_isWaitResponse = false;
		GameSoundManager.Instance.playBGM(GameSoundManager._SOUND_BGM._SOUND_BGM_START_QUEST, -1, 0, 0, false, true);
		Dictionary<string, object> arg = new Dictionary<string, object>();
		arg.Add("transitionType", UITransitionComponent.TRANSITION_TYPE.SOLO_BATTLE);
		arg.Add("minWaitTime", masterDataManager.Instance.BATTLE_LOAD_WAIT_TIME);
		UIManager.ChangeScreen("ScreenBattle", arg, "FadeImage", true);
		UIManager.HideAllModals();
	}

	private void StageConnectError(APIAccessCallbackArgument arg)
	{
		m_isWaitResponse = false;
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
