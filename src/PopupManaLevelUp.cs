/**
 *	PopupManaLevelUp.cs
 *	@brief マナでモンスターのレベルを上げる
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// マナによるレベルアップ。ScreenMonsterManage の強化ボタンから "UserMonster" (編集中のモンスター) を受け取り、
/// 上げるレベルを選んで MONSTER_POWER_UP を送る。閉じるときに強化後のモンスターを "ReturningMonster" で返す。
/// </summary>
public class PopupManaLevelUp : UIWindow
{
	// マナ1で経験値2 (ScreenMonsterManage と同じ)
	private const int MANA_TO_EXP_MULTIPLIER = 2;

	[SerializeField]
	private UILabel		m_levelBefore;
	[SerializeField]
	private UILabel		m_levelAfter;
	[SerializeField]
	private UILabel		m_manaCost;
	[SerializeField]
	private UILabel		m_manaHave;

	/// <summary>
	/// Initialize dereferences this at once, so the window must be opened with "UserMonster"
	/// present.
	/// </summary>
	private userMonsterData		m_userMonster = null;
	private monsterMasterData	m_masterMonster = null;
	private int					m_targetLevel = 0;
	private bool				m_isLock = false;

	public override void Initialize(Dictionary<string, object> data, Action<Dictionary<string, object>> cb)
	{
		base.Initialize(data, cb);
		m_isLock = false;
		m_userMonster = UIUtil.GetData<userMonsterData>(data, "UserMonster", null);
		m_masterMonster = masterDataManager.Instance.getMonsterMasterData(m_userMonster.MonsterId);
		// The selection starts one level above the current level, capped at MaxLevel; for example,
		// level 10 with a max of 50 starts at 11, and level 50 with a max of 50 stays at 50.
		m_targetLevel = Math.Min(m_userMonster.Level + 1, m_masterMonster.MaxLevel);
		UpdateView();
	}

	/// <summary>選んだレベルまでに足りない経験値</summary>
	private int AddExp(int level)
	{
		// This is the cumulative exp for the target level minus the monster's current exp, floored
		// at zero.
		return Math.Max(0, CalcMonster.CalcExp(m_masterMonster, level) - m_userMonster.Exp);
	}

	/// <summary>選んだレベルまでのマナ (端数は切り上げ)</summary>
	private int ManaCost(int level)
	{
		// Ceiling division by 2: 7 exp needed gives (7 + 1) / 2 = 4 mana, 8 gives 4 and 0 gives 0.
		return (AddExp(level) + MANA_TO_EXP_MULTIPLIER - 1) / MANA_TO_EXP_MULTIPLIER;
	}

	private void UpdateView()
	{
		UIUtil.SetText(m_levelBefore, m_userMonster.Level.ToString());
		UIUtil.SetText(m_levelAfter, m_targetLevel.ToString());
		UIUtil.SetText(m_manaCost, ManaCost(m_targetLevel).ToString("n0"));
		UIUtil.SetText(m_manaHave, masterDataManager.Instance.userDataInfo.Gamemoney.ToString("n0"));
	}

	public void OnPlus()
	{
		// Going up is refused at max level, or when the next level would cost more mana than the
		// player holds at the time of the tap.
		if (m_isLock || CalcMonster.IsLevelMax(m_masterMonster, m_targetLevel)
			|| ManaCost(m_targetLevel + 1) > masterDataManager.Instance.userDataInfo.Gamemoney)
		{
			return;
		}
		++m_targetLevel;
		UpdateView();
	}

	public void OnMinus()
	{
		// The selection never drops below the current level + 1.
		if (m_isLock || m_targetLevel <= m_userMonster.Level + 1)
		{
			return;
		}
		--m_targetLevel;
		UpdateView();
	}

	// OKボタン
	public void OnOK()
	{
		// A monster already at max level keeps the target equal to its level, so OK does nothing.
		if (m_isLock || m_targetLevel <= m_userMonster.Level)
		{
			return;
		}
		int cost = ManaCost(m_targetLevel);
		int mana = masterDataManager.Instance.userDataInfo.Gamemoney;
		// Mana is read again at submit time; if it no longer covers the cost, the shortage message
		// is shown and nothing is sent.
		if (cost > mana)
		{
			Dictionary<string, object> param = new Dictionary<string, object>();
			param.Add("Title", UIManager.LocalizeTitleKey("KYOKA_MANA_TARINAI"));
			param.Add("Message", UIManager.LocalizeKey("KYOKA_MANA_TARINAI"));
			UIManager.ShowModal("ModalMessage", param);
			return;
		}
		m_isLock = true;

		APIAccessParameter arg = new APIAccessParameter();
		// aftExp is the cumulative exp for the target level, which equals befExp + addExp whenever
		// the monster was below it.
		arg.m_parameterDictionary = new Dictionary<string, object>
		{
			{ "baseMonster", m_userMonster.UserMonsterId },
			{ "addExp", AddExp(m_targetLevel) },
			{ "befLv", m_userMonster.Level },
			{ "befExp", m_userMonster.Exp },
			{ "befMana", mana },
			{ "aftLv", m_targetLevel },
			{ "aftExp", CalcMonster.CalcExp(m_masterMonster, m_targetLevel) },
			{ "aftMana", mana - cost },
		};
		APIAgent.Instance.Access(APIAccessId.ID.MONSTER_POWER_UP, this, "PowerUpSuccess", "PowerUpError", arg);
	}

	// キャンセルボタン
	public void OnCancel()
	{
		if (m_isLock)
		{
			return;
		}
		Hide();
	}

	private void PowerUpSuccess()
	{
		m_isLock = false;
		// マナ不足で強化に失敗しても API は通り、結果は status 0 で届く
		UserTemporary ut = masterDataManager.Instance.userTemporary;
		// A missing result counts as status 0, the same as a failed power-up.
		int status = ut.m_nPowerUpResult != null ? ut.m_nPowerUpResult.status : 0;
		// The result is cleared once read, so a later power-up does not see this one.
		ut.m_nPowerUpResult = null;
		// Monster data is refreshed before either branch, so it is updated even when the power-up
		// failed.
		MonsterManager.UpdateMonsterData();
		if (status == 0)
		{
			Dictionary<string, object> param = new Dictionary<string, object>();
			param.Add("Title", UIManager.LocalizeTitleKey("KYOKA_MANA_TARINAI"));
			param.Add("Message", UIManager.LocalizeKey("KYOKA_MANA_TARINAI"));
			UIManager.ShowModal("ModalMessage", param);
			return;
		}
		AddToReturnData("ReturningMonster", masterDataManager.Instance.userMonster.GetUserMonsterData(m_userMonster.MonsterId));
		Hide();
	}

	private void PowerUpError()
	{
		// This only unlocks; the window stays open so the player can try again.
		m_isLock = false;
	}
}
