/**
 *	PopupCrystalAwake.cs
 *	@brief クリスタルでモンスターを覚醒させる
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// クリスタル覚醒。ScreenMonsterManage の覚醒ボタンから "UserMonster" を受け取り、必要数を
/// MONSTER_ABILITY_UNLOC_NEED_POINT で取得して MONSTER_ABILITY_UNLOC を送る。無料覚醒キャンペーン中は
/// キャンペーンで覚醒し、閉じるときに "m_isCampaign" を返す。覚醒後のモンスターは "ReturningMonster"。
/// </summary>
public class PopupCrystalAwake : UIWindow
{
	[SerializeField]
	private UILabel		m_needCrystal;
	[SerializeField]
	private UILabel		m_haveCrystal;

	private userMonsterData		m_userMonster = null;
	/// <summary>
	/// True only while a free awakening campaign exists whose "useTotalCount" setting is not "0"; a
	/// missing setting counts as "0".
	/// </summary>
	private bool				m_isCampaign = false;
	/// <summary>
	/// Set while a request is outstanding; OK and Cancel do nothing until a success or error
	/// callback clears it.
	/// </summary>
	private bool				m_isLock = false;

	public override void Initialize(Dictionary<string, object> data, Action<Dictionary<string, object>> cb)
	{
		base.Initialize(data, cb);
		m_userMonster = UIUtil.GetData<userMonsterData>(data, "UserMonster", null);
		CampaignListItem campaign = masterDataManager.Instance.userEtcData.GetCampaignOfType(CampaignListItem.CAMPAIGN_TYPE.KAKUSEI_CAMPAIGN);
		m_isCampaign = campaign != null && campaign.GetSetting("useTotalCount", "0") != "0";

		// 必要数の取得
		m_isLock = true;
		APIAccessParameter arg = new APIAccessParameter();
		arg.m_parameterDictionary = new Dictionary<string, object> { { "baseMonster", m_userMonster.MonsterId } };
		// NeedPointSuccess shows the count from ArousalNeedData through NeedCrystal rather than
		// from an argument of the response.
		APIAgent.Instance.Access(APIAccessId.ID.MONSTER_ABILITY_UNLOC_NEED_POINT, this, "NeedPointSuccess", "AwakeError", arg);
	}

	/// <summary>覚醒に必要なクリスタル数 (不明なら -1)</summary>
	private int NeedCrystal
	{
		get
		{
			MonsterArousalNeedData need = masterDataManager.Instance.userMonster.ArousalNeedData;
			// -1 marks an unknown need, and OnOK refuses to continue on it unless the campaign is
			// on.
			return need != null ? need.GetNeedItemNum(UserMonster.FORCE_AROUSAL_TYPE.BY_CRYSTAL) : -1;
		}
	}

	private void NeedPointSuccess()
	{
		m_isLock = false;
		// Formatted with "n0" in the current culture, so with English separators 1234 shows as
		// 1,234; during the campaign the need always shows 0.
		UIUtil.SetText(m_needCrystal, m_isCampaign ? "0" : NeedCrystal.ToString("n0"));
		UIUtil.SetText(m_haveCrystal, masterDataManager.Instance.userDataInfo.StarPiece.ToString("n0"));
	}

	// OKボタン
	public void OnOK()
	{
		if (m_isLock || (!m_isCampaign && NeedCrystal < 0))
		{
			return;
		}
		// For example, 30 crystals against a need of 50 shows the shortage message and sends
		// nothing, which leaves the popup open and unlocked.
		if (!m_isCampaign && masterDataManager.Instance.userDataInfo.StarPiece < NeedCrystal)
		{
			Dictionary<string, object> param = new Dictionary<string, object>();
			param.Add("Title", UIManager.LocalizeKey("ERROR_CRYSTAL"));
			param.Add("Message", UIManager.LocalizeKey("CRYSTAL_BUY_MESSAGE1"));
			UIManager.ShowModal("ModalMessage", param);
			return;
		}
		m_isLock = true;

		// The campaign sends the free type with num 0; otherwise the request sends the crystal
		// type with the full need.
		UserMonster.FORCE_AROUSAL_TYPE type = m_isCampaign ? UserMonster.FORCE_AROUSAL_TYPE.BY_FREE_CAMPAIGN : UserMonster.FORCE_AROUSAL_TYPE.BY_CRYSTAL;
		APIAccessParameter arg = new APIAccessParameter();
		arg.m_parameterDictionary = new Dictionary<string, object>
		{
			{ "baseMonster", m_userMonster.MonsterId },
			{ "num", m_isCampaign ? 0 : NeedCrystal },
			{ "type", (int)type },
		};
		APIAgent.Instance.Access(APIAccessId.ID.MONSTER_ABILITY_UNLOC, this, "AwakeSuccess", "AwakeError", arg);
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

	private void AwakeSuccess()
	{
		m_isLock = false;
		MonsterManager.UpdateMonsterData();
		// Read again by id after UpdateMonsterData so the returned monster carries the awakened
		// state, rather than the object received when the popup opened.
		AddToReturnData("ReturningMonster", masterDataManager.Instance.userMonster.GetUserMonsterData(m_userMonster.MonsterId));
		if (m_isCampaign)
		{
			AddToReturnData("m_isCampaign", true);
		}
		Hide();
	}

	private void AwakeError()
	{
		m_isLock = false;
	}
}
