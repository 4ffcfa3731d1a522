/*
 * Shows one monster's details in a modal. Initialize takes an owned monster or, failing that, a
 * master entry found by "MonsterId", fills in the name and icon, then loads the status and skill
 * widgets under their roots and can play an opening effect. LoadStatus and LoadSkill read the
 * fields set at the start of Initialize, so they must run after those assignments. The back button
 * is ignored until an optional number of unscaled seconds has passed.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

/// <summary>
/// モンスターの詳細モーダル。ステータス (WidgetMonsterStatus) とスキル (WidgetSkillComponent) を読み込んで並べる。
/// データ: "monster:userMonsterData" (所持モンスター) か "MonsterId" (図鑑などのマスター表示)、
/// "AnimationMode" (強化・進化などのあとに開くときの演出)、開いた元 ("GachaTop"、"IsGacha"、"MultiUserMonsterData")。
/// </summary>
public class ModalMonsterInformation : UIWindow
{
	/// <summary>開いたときに流す演出</summary>
	public enum MIAnimationMode
	{
		/// <summary>
		/// Each name must equal a clip on m_effectAnimation, because PlayAnimation plays the clip
		/// named by ToString; renaming a member silently stops its effect.
		/// </summary>
		LEVELUP,
		SOUL,
		SOULBURST,
		SOULEVO,
		EVO,
		REBIRTH,
	}

	/// <summary>どこから開いたか (スキル欄の出し方が変わる)</summary>
	public enum FROM_WHERE
	{
		/// <summary>
		/// Sent to the skill widget as its int value, so reordering members changes what an
		/// existing number means; FromWhere only produces MULTI, GACHA and GACHA_TOP.
		/// </summary>
		MULTI,
		GACHA,
		GACHA_TOP,
		BATTLE_RESULT,
		MONSTER_CAMP,
		RENTAl_PARTY,
	}

	[SerializeField] private GameObject m_rootWidgetMonsterStatus;
	[SerializeField] private GameObject m_rootWidgetSkillComponent;
	[SerializeField] private UILabel m_monsterNameLabel;
	[SerializeField] private UITexture m_monsterTexture;
	/// <summary>AnimationMode の名前のクリップを持つ演出</summary>
	[SerializeField] private Animation m_effectAnimation;

	private userMonsterData m_userMonster;
	private monsterMasterData m_monsterMaster;
	/// <summary>
	/// A point in realtimeSinceStartup, so a paused or slowed timeScale does not shorten the wait.
	/// For example, opening at 100.0 with "UncloseableTime" 1.5 blocks back until 101.5, and a time
	/// of 0 blocks nothing.
	/// </summary>
	private float m_uncloseableUntil;

	public override void Initialize(Dictionary<string, object> data, Action<Dictionary<string, object>> cb)
	{
		base.Initialize(data, cb);

		m_userMonster = UIUtil.GetData<userMonsterData>(data, "monster:userMonsterData", null);
		// An owned monster takes priority; without one, the id comes from "MonsterId" and defaults
		// to 0.
		int monsterId = m_userMonster != null ? m_userMonster.MonsterId : UIUtil.GetData<int>(data, "MonsterId", 0);
		m_monsterMaster = masterDataManager.Instance.getMonsterMasterData(monsterId);
		// 閉じられない時間 (秒)
		m_uncloseableUntil = Time.realtimeSinceStartup + UIUtil.GetData<float>(data, "UncloseableTime", 0f);

		if (m_monsterMaster != null)
		{
			UIUtil.SetText(m_monsterNameLabel, m_monsterMaster.MonsterName);
			if (m_monsterTexture != null)
			{
				MonsterManager.SetMonsterIconTexture(m_monsterMaster.MonsterId, m_monsterTexture, UIUtil.GetData<int>(data, "OverrideSkinId", 0));
			}
		}

		LoadStatus();
		LoadSkill(data);

		if (data != null && data.ContainsKey("AnimationMode"))
		{
			// The stored value is unboxed as an int and then cast, so a number outside the enum
			// gives a clip name that matches no member.
			PlayAnimation((MIAnimationMode)(int)data["AnimationMode"]);
		}
	}

	private void LoadStatus()
	{
		if (m_rootWidgetMonsterStatus == null)
		{
			return;
		}
		Dictionary<string, object> statusData = new Dictionary<string, object>();
		if (m_userMonster != null)
		{
			statusData.Add("UserMonsterData", m_userMonster);
		}
		else if (m_monsterMaster != null)
		{
			statusData.Add("MonsterMasterData", m_monsterMaster);
		}
		UIBase status = UIManager.LoadCommonWidget("WidgetMonsterStatus", statusData, m_rootWidgetMonsterStatus.transform);
		if (status != null)
		{
			status.SetParent(this);
		}
	}

	private void LoadSkill(Dictionary<string, object> data)
	{
		// Skills are shown only for an owned monster; a master-only view gets no skill widget.
		if (m_rootWidgetSkillComponent == null || m_userMonster == null)
		{
			return;
		}
		// 呼び出し元のデータ (編成中か、ガチャからかなど) をそのまま渡し、このモーダルとどこから開いたかを足す
		Dictionary<string, object> skillData = data == null ? new Dictionary<string, object>() : new Dictionary<string, object>(data);
		skillData["window:ModalMonsterInformation"] = this;
		FROM_WHERE? from = FromWhere(data);
		if (from != null)
		{
			skillData["fromWhere"] = (int)from.Value;
		}
		UIBase skill = UIManager.LoadCommonWidget("WidgetSkillComponent", skillData, m_rootWidgetSkillComponent.transform, true);
		if (skill != null)
		{
			skill.SetParent(this);
		}
	}

	/// <summary>呼び出し元のデータから分かる、開いた元 (分からなければ null)</summary>
	private static FROM_WHERE? FromWhere(Dictionary<string, object> data)
	{
		if (data == null)
		{
			return null;
		}
		// Checked in this order, so data with both "GachaTop" and "IsGacha" set to true reports
		// GACHA_TOP.
		if (UIUtil.GetData<bool>(data, "GachaTop", false))
		{
			return FROM_WHERE.GACHA_TOP;
		}
		if (UIUtil.GetData<bool>(data, "IsGacha", false))
		{
			return FROM_WHERE.GACHA;
		}
		if (data.ContainsKey("MultiUserMonsterData"))
		{
			return FROM_WHERE.MULTI;
		}
		return null;
	}

	private void PlayAnimation(MIAnimationMode mode)
	{
		if (m_effectAnimation == null)
		{
			return;
		}
		string clip = mode.ToString();
		if (m_effectAnimation[clip] != null)
		{
			m_effectAnimation.Play(clip);
		}
	}

	public override void OnBack()
	{
		if (Time.realtimeSinceStartup < m_uncloseableUntil)
		{
			return;
		}
		base.OnBack();
	}
}
