/*
 * Final wizard step, confirming the edited guild. Setup shows a guild preview built from the edit
 * guild, the user's mana and, when creating, the mana cost. Creation plays a mana countdown before
 * calling the base request, and a failure restores the mana display before the base error
 * handling.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class WidgetGuildEditStep3 : WidgetGuildEditStep
{
	[SerializeField] GameObject m_rootGuild;
	[SerializeField] GameObject  m_needManaWrap;
	[SerializeField] UILabel m_needManaLabel;
	[SerializeField] UILabel m_messageLabel;
	[SerializeField] UILabel m_myMana;
	
	[SerializeField] GameObject m_manaAnimationObj;
	[SerializeField] UILabel m_needManaAnimationLabel;
	
	
	public override void Initialize(Dictionary<string, object> data, Action<Dictionary<string,object>> cb)
	{
		base.Initialize(data, cb);
		Setup();
	}
	void Setup(){
		
		GuildData dataGuild = Singleton<GuildManager>.Instance.GetEditGuild();
		
		Dictionary<string, object> data = new Dictionary<string, object> ();
		data.Add ("GuildData", dataGuild);
		
		data.Add("viewType", ListPartGuild.VIEW_TYPE.DEFAULT);
		UIManager.LoadCommonWidget("ListPartGuild", data, m_rootGuild.transform, true);

		// "{0:n0}" formats with digit grouping and no decimals, for example 12000 as 12,000 under
		// an English culture.
		UIUtil.SetText(m_myMana, UIUtil.Format("{0:n0}", masterDataManager.Instance.userDataInfo.Gamemoney));
		// The cost is shown only when creating.
		m_needManaWrap.SetActive(m_isCreate);
		m_needManaLabel.text = 	UIUtil.Format("{0:n0}", Singleton<GuildManager>.Instance.GetNeedManaGuildMake());
		m_needManaAnimationLabel.text = m_needManaLabel.text;
		m_manaAnimationObj.SetActive(false);
		// The key is chosen by current guild membership, not by m_isCreate.
		m_messageLabel.text = UIManager.LocalizeKey( (Singleton<GuildManager>.Instance.IsInGuild()) ? "GUILD_EDIT_REQUEST" : "GUILD_REQUEST", "");
		Util.SetLocalY(m_messageLabel.transform, ((m_isCreate) ? -185 : -144));
		UnlockButton(true);
	}

	/// <summary>
	/// Refreshes the mana shown after returning from the shop opened by the base mana check.
	/// </summary>
	protected override void ReturnFromShop(){
		UIUtil.SetText(m_myMana, UIUtil.Format("{0:n0}", masterDataManager.Instance.userDataInfo.Gamemoney));
	}
	

	protected override void RequestGuildCreate(){
		// Locks first, so button presses are ignored during the countdown.
		m_isLock = true;
		UIUtil.SetText(m_myMana, UIUtil.Format("{0:n0}", masterDataManager.Instance.userDataInfo.Gamemoney));
		m_manaAnimationObj.SetActive(true);
		m_manaAnimationObj.animation.Play();
		// Counts the displayed mana down by the cost over 1.0 seconds, then sends the request. For
		// example, 12,000 with a 10,000 cost ends at 2,000; the base mana check runs first, so the
		// target is not negative.
		m_myMana.InterpolateNumbers(masterDataManager.Instance.userDataInfo.Gamemoney, 
            masterDataManager.Instance.userDataInfo.Gamemoney - Singleton<GuildManager>.Instance.GetNeedManaGuildMake(), 
            1.0f,
			()=>{
				base.RequestGuildCreate();
			},
			0, "{0:n0}", GameSoundManager._SOUND_SE._SOUND_SE_NONE);
	}
	protected override void cbCreateFail(object _cbarg = null){
		// Hides the countdown and shows the unchanged mana again.
		m_manaAnimationObj.SetActive(false);
		UIUtil.SetText(m_myMana, UIUtil.Format("{0:n0}", masterDataManager.Instance.userDataInfo.Gamemoney));
		base.cbCreateFail(_cbarg);
	}

	public override void OnTapDoEdit()
	{
		base.OnTapDoEdit();
	}
	public override void OnBackButton(){
		base.OnBackButton();
	}
}
