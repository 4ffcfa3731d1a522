/*
 * One row of the "other" menu, driven by an OtherMenuType read from the data under "menuType".
 * SetupUI turns that type into a localized title, hides the row for NONE and gives DATA_TRANSFER
 * an alternate button sprite. OnPush sends a tap to the matching method on the
 * OtherScreenController from "modalOther". The static IsEnable decides from master data and API
 * flags whether a given type should be offered at all. It can be called before any row exists.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class ListPartOther : UICommonWidget
{
	/// <summary>
	/// Each value needs a case in SetupUI, OnPush and IsEnable. A value left out keeps its title
	/// unchanged, does nothing on tap and counts as enabled.
	/// </summary>
	public enum OtherMenuType
	{
		NONE,
		FRIEND_INVITE,
		PROFILE,
		DATA_TRANSFER,
		DATA_PC_TRANSFER,
		VOLUME,
		EXCHANGE,
		GUILD_SETTING,
		GOOGLE_TROPHY,
		OFFICILA_SITE,
		OFFICILA_ACCOUNT,
		LOBI_COMMUNITY,
		PUSH_SETTING,
		PLAY_MOVIE,
		HINT,
		HISTORY,
		POLICY,
		INQUIRY,
		PRIVACY_POLICY,
		/// <summary>
		/// REGAL_1 and REGAL_2 use the agreement keys 2 and 3 and call GoRule1 and GoRule2;
		/// PRIVACY_POLICY calls GoRule3.
		/// </summary>
		REGAL_1,
		REGAL_2,
		OPTION_SAFEMODE,
		/// <summary>
		/// Both debug types are always rejected by IsEnable.
		/// </summary>
		DEBUG_MENU,
		DEBUG_ACCESSIBILITY,
	}

	[SerializeField]
	UILabel		m_title					= null;
	[SerializeField]
	UISprite	m_buttonSprite			= null;

	/// <summary>
	/// Target of every tap; when it is null, OnPush does nothing.
	/// </summary>
	OtherScreenController m_modalOther = null;
	OtherMenuType m_menuType = OtherMenuType.NONE;

	public override void Initialize( Dictionary<string, object> data, Action<Dictionary<string, object>> cb )
	{
		base.Initialize( data, cb );

		m_modalOther = GetData<OtherScreenController>("modalOther");
		m_menuType = GetData<OtherMenuType>("menuType");
		SetupUI();
	}

	/// <summary>
	/// Only forwards to the base; the title and sprite are not rebuilt when data changes.
	/// </summary>
	protected override void OnUpdateData( Dictionary<string, object> data, Action<Dictionary<string, object>> cb )
	{
		base.OnUpdateData( data, cb );
	}

	void SetupUI()
	{
		// Read before the null check on m_buttonSprite below.
		UIButton uiButton = m_buttonSprite.GetComponent<UIButton>();

		switch( m_menuType )
		{
			case OtherMenuType.FRIEND_INVITE:
				UIUtil.SetText( m_title,	UIManager.LocalizeKey("OPTION_FRIEND") );
				break;
			case OtherMenuType.PROFILE:
				UIUtil.SetText( m_title,	UIManager.LocalizeKey("OPTION_USER") );
				break;
			case OtherMenuType.DATA_TRANSFER:
				UIUtil.SetText( m_title,	UIManager.LocalizeKey("USER_TAKEOVER") );
				// The sprite name and the button's normalSprite are set together so that the
				// button's normal state shows the alternate sprite as well.
				if( m_buttonSprite != null )
				{
					m_buttonSprite.spriteName = "Button_Square_Alt";
					 }
				if( uiButton != null )
				{
					uiButton.normalSprite = "Button_Square_Alt";
				}
				break;
			case OtherMenuType.DATA_PC_TRANSFER:
				UIUtil.SetText( m_title,	UIManager.LocalizeKey("ANDAPP_MENU") );
				break;
			case OtherMenuType.VOLUME:
				UIUtil.SetText( m_title,	UIManager.LocalizeKey("OPTION_TITLE") );
				break;
			case OtherMenuType.EXCHANGE:
				UIUtil.SetText( m_title,	UIManager.LocalizeKey("OPTION_TRADE") );
				break;
			case OtherMenuType.GUILD_SETTING:
				UIUtil.SetText( m_title,	UIManager.LocalizeKey("OPTION_GUILD") );
				break;
			case OtherMenuType.GOOGLE_TROPHY:
				UIUtil.SetText( m_title,	UIManager.LocalizeKey("ACHIEVEMENT_ANDROID_BTN") );
				break;
			case OtherMenuType.OFFICILA_SITE:
				UIUtil.SetText( m_title,	UIManager.LocalizeKey("OPTION_SITE") );
				break;
			case OtherMenuType.OFFICILA_ACCOUNT:
				UIUtil.SetText( m_title,	UIManager.LocalizeKey("OFFICIAL_ACCOUNT") );
				break;
			case OtherMenuType.LOBI_COMMUNITY:
				UIUtil.SetText( m_title,	UIManager.LocalizeKey("OPTION_LOBI") );
				break;
			case OtherMenuType.PUSH_SETTING:
				UIUtil.SetText( m_title,	UIManager.LocalizeKey("OPTION_TITLE2") );
				break;
			case OtherMenuType.PLAY_MOVIE:
				UIUtil.SetText( m_title,	UIManager.LocalizeKey("OPTION_LOBI_PLAY") );
				break;
			case OtherMenuType.HINT:
				UIUtil.SetText( m_title,	UIManager.LocalizeKey("TIPS_LIST_TITLE") );
				break;
			case OtherMenuType.HISTORY:
				UIUtil.SetText( m_title,	UIManager.LocalizeKey("USER_HISTORY") );
				break;
			case OtherMenuType.POLICY:
				UIUtil.SetText( m_title,	UIManager.LocalizeKey("OTHERS_AGREEMENT1") );
				break;
			case OtherMenuType.INQUIRY:
				UIUtil.SetText( m_title,	UIManager.LocalizeKey("OPTION_HELP") );
				break;
			case OtherMenuType.PRIVACY_POLICY:
				UIUtil.SetText( m_title,	UIManager.LocalizeKey("PRIVACY_POLICY") );
				break;
			case OtherMenuType.REGAL_1:
				UIUtil.SetText( m_title,	UIManager.LocalizeKey("OTHERS_AGREEMENT2") );
				break;
			case OtherMenuType.REGAL_2:
				UIUtil.SetText( m_title,	UIManager.LocalizeKey("OTHERS_AGREEMENT3") );
				break;
			case OtherMenuType.OPTION_SAFEMODE:
				UIUtil.SetText( m_title,	UIManager.LocalizeKey("OPTION_ENERGY_LABEL") );
				break;
			// NONE hides both the title and the button, leaving an empty row.
			case OtherMenuType.NONE:
				UIUtil.SetActive( m_title, false );
				UIUtil.SetActive( m_buttonSprite, false );
				break;
			// The debug titles are fixed strings and are not localized.
			case OtherMenuType.DEBUG_MENU:
				UIUtil.SetText( m_title,	"DEBUG!!" );
				break;
			case OtherMenuType.DEBUG_ACCESSIBILITY:
				UIUtil.SetText( m_title,	"ACCESSIBILITY" );
				break;
		}
	}

	public void OnPush()
	{
		if( m_modalOther == null )
		{
			return;
		}

		// Each type maps to exactly one controller method; NONE does nothing.
		switch( m_menuType )
		{
			case OtherMenuType.FRIEND_INVITE:
				m_modalOther.GoFriendInvite();
				break;
			case OtherMenuType.PROFILE:
				m_modalOther.GoUserInfo();
				break;
			case OtherMenuType.DATA_TRANSFER:
				m_modalOther.GoTransfer();
				break;
			case OtherMenuType.DATA_PC_TRANSFER:
				m_modalOther.OnTapPcTrans();
				break;
			case OtherMenuType.VOLUME:
				m_modalOther.GoOptions();
				break;
			case OtherMenuType.EXCHANGE:
				m_modalOther.OnTrade();
				break;
			case OtherMenuType.GUILD_SETTING:
				m_modalOther.GoGuildOptions();
				break;
			case OtherMenuType.GOOGLE_TROPHY:
				m_modalOther.OnAchievement();
				break;
			case OtherMenuType.OFFICILA_SITE:
				m_modalOther.GoWebsite();
				break;
			case OtherMenuType.OFFICILA_ACCOUNT:
				m_modalOther.GoAccount();
				break;
			case OtherMenuType.LOBI_COMMUNITY:
				m_modalOther.GoLobiCommunity();
				break;
			case OtherMenuType.PUSH_SETTING:
				m_modalOther.GoPushOptions();
				break;
			case OtherMenuType.PLAY_MOVIE:
				m_modalOther.GoLobiPlay();
				break;
			case OtherMenuType.HINT:
				m_modalOther.GoTipsList();
				break;
			case OtherMenuType.HISTORY:
				m_modalOther.GoHistory();
				break;
			case OtherMenuType.POLICY:
				m_modalOther.GoPolicy();
				break;
			case OtherMenuType.INQUIRY:
				m_modalOther.GoHelp();
				break;
			case OtherMenuType.PRIVACY_POLICY:
				m_modalOther.GoRule3();
				break;
			case OtherMenuType.REGAL_1:
				m_modalOther.GoRule1();
				break;
			case OtherMenuType.REGAL_2:
				m_modalOther.GoRule2();
				break;
			case OtherMenuType.OPTION_SAFEMODE:
				m_modalOther.GoEnergy();
				break;
			case OtherMenuType.NONE:
				break;
			case OtherMenuType.DEBUG_MENU:
				m_modalOther.GoDebugMenu();
				break;
			case OtherMenuType.DEBUG_ACCESSIBILITY:
				m_modalOther.GoAccessibility();
				break;
		}
	}

	/// <summary>
	/// Checks are made in order and the first failing one returns false. If all pass, the result is
	/// true, and NONE is always true. Most types need only their isEnableMenu flag.
	/// </summary>
	public static bool IsEnable( OtherMenuType menuType )
	{
		switch( menuType )
		{
			case OtherMenuType.FRIEND_INVITE:
				// Friend invite also needs isFriendInviteAvailable to be true.
				if( !masterDataManager.Instance.isEnableMenu( masterDataManager.MENU_LIST.FRIEND_INVITE ) ) { return false; }
				if( !masterDataManager.Instance.isFriendInviteAvailable() ) { return false; }
				break;
			case OtherMenuType.PROFILE:
				if( !masterDataManager.Instance.isEnableMenu( masterDataManager.MENU_LIST.PROFILE ) ) { return false; }
				break;
			case OtherMenuType.DATA_TRANSFER:
				if( !masterDataManager.Instance.isEnableMenu( masterDataManager.MENU_LIST.DATA_TRANSFER ) ) { return false; }
				break;
			case OtherMenuType.DATA_PC_TRANSFER:
				if( !masterDataManager.Instance.isEnableMenu( masterDataManager.MENU_LIST.DATA_PC_TRANSFER ) ) { return false; }
				break;
			case OtherMenuType.VOLUME:
				if( !masterDataManager.Instance.isEnableMenu( masterDataManager.MENU_LIST.VOLUME ) ) { return false; }
				break;
			case OtherMenuType.EXCHANGE:
				if( !masterDataManager.Instance.isEnableMenu( masterDataManager.MENU_LIST.EXCHANGE ) ) { return false; }
				break;
			case OtherMenuType.GUILD_SETTING:
				if( !masterDataManager.Instance.isEnableMenu( masterDataManager.MENU_LIST.GUILD_SETTING ) ) { return false; }
				// The guild row also needs the guild feature enabled for MAIN_UI.
				if( !masterDataManager.Instance.isEnableGuild( masterDataManager.CTRL_GUILD.MAIN_UI ) ) { return false; }
				break;
			case OtherMenuType.GOOGLE_TROPHY:
				if( !masterDataManager.Instance.isEnableMenu( masterDataManager.MENU_LIST.GOOGLE_TROPHY ) ) { return false; }
				if( !masterDataManager.Instance.useAchievementFlg ) { return false; }
				break;
			case OtherMenuType.OFFICILA_SITE:
				if( !masterDataManager.Instance.isEnableMenu( masterDataManager.MENU_LIST.OFFICILA_SITE ) ) { return false; }
				break;
			case OtherMenuType.OFFICILA_ACCOUNT:
				if( !masterDataManager.Instance.isEnableMenu( masterDataManager.MENU_LIST.OFFICILA_ACCOUNT ) ) { return false; }
				break;
			case OtherMenuType.LOBI_COMMUNITY:
				if( !masterDataManager.Instance.isEnableMenu( masterDataManager.MENU_LIST.LOBI_COMMUNITY ) ) { return false; }
				// Both the LOBI_COMMUNITY and PLAY_MOVIE rows also need lobiUseFlg.
				if( !masterDataManager.Instance.lobiUseFlg ) { return false; }
				break;
			case OtherMenuType.PUSH_SETTING:
				if( !masterDataManager.Instance.isEnableMenu( masterDataManager.MENU_LIST.PUSH_SETTING ) ) { return false; }
				break;
			case OtherMenuType.PLAY_MOVIE:
				if( !masterDataManager.Instance.isEnableMenu( masterDataManager.MENU_LIST.PLAY_MOVIE ) ) { return false; }
				if( !masterDataManager.Instance.lobiUseFlg ) { return false; }
				break;
			case OtherMenuType.HINT:
				if( !masterDataManager.Instance.isEnableMenu( masterDataManager.MENU_LIST.HINT ) ) { return false; }
				break;
			case OtherMenuType.HISTORY:
				if( !masterDataManager.Instance.isEnableMenu( masterDataManager.MENU_LIST.HISTORY ) ) { return false; }
				break;
			case OtherMenuType.POLICY:
				if( !masterDataManager.Instance.isEnableMenu( masterDataManager.MENU_LIST.POLICY ) ) { return false; }
				break;
			case OtherMenuType.INQUIRY:
				if( !masterDataManager.Instance.isEnableMenu( masterDataManager.MENU_LIST.INQUIRY ) ) { return false; }
				break;
			case OtherMenuType.PRIVACY_POLICY:
				if( !masterDataManager.Instance.isEnableMenu( masterDataManager.MENU_LIST.PRIVACY_POLICY ) ) { return false; }
				break;
			case OtherMenuType.REGAL_1:
				if( !masterDataManager.Instance.isEnableMenu( masterDataManager.MENU_LIST.REGAL_1 ) ) { return false; }
				break;
			case OtherMenuType.REGAL_2:
				if( !masterDataManager.Instance.isEnableMenu( masterDataManager.MENU_LIST.REGAL_2 ) ) { return false; }
				break;
			case OtherMenuType.OPTION_SAFEMODE:
				// Safe mode is offered only when it is not forced, safeModeFlg is above 0 and its
				// menu flag is on. Example: not forced, safeModeFlg 1 and the menu on gives true;
				// safeModeFlg 0 gives false.
				if( APIAgent.Instance.IsForceSafeMode ) { return false; }
				if( masterDataManager.Instance.safeModeFlg <= 0 ) { return false; }
				if( !masterDataManager.Instance.isEnableMenu( masterDataManager.MENU_LIST.OPTION_SAFEMODE ) ) { return false; }
				break;
			case OtherMenuType.NONE:
				break;
			case OtherMenuType.DEBUG_MENU:
			// Returns false whatever the master data says.
			case OtherMenuType.DEBUG_ACCESSIBILITY:
				return false;
		}

		return true;
	}
}
