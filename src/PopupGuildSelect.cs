/*
 * Entry popup for a player with no guild, offering to create a guild, search for one or view help.
 * Setup compares the player's level with the rank needed to create a guild. It then either shows
 * the mana cost or disables the create button behind a lock message. Each button sets m_isLock
 * until its modal closes.
 */
using UnityEngine;
using System.Collections.Generic;

public class PopupGuildSelect : UIWindow
{
	[SerializeField]
	private GameObject m_btnGuildEdit;
	[SerializeField]
	private GameObject m_makePriceObject;
	[SerializeField]
	private UILabel m_manaLabel;
	[SerializeField]
	private GameObject m_makeLockObject;
	[SerializeField]
	private UILabel m_makeLockLabel;

	private bool m_isLock;

	public override void Initialize( Dictionary<string, object> data, System.Action<Dictionary<string, object>> cb )
	{
		base.Initialize( data, cb );
		m_isLock = false;

		Setup();
	}

	public override void Hide()
	{
		base.Hide();
	}

	private void Setup()
	{
		int rank = Singleton<GuildManager>.Instance.GetNeedRankGuildMake();
		int myLV = masterDataManager.Instance.userDataInfo.Lv;
		// A level equal to the required rank is enough: with rank 20, level 20 unlocks creation.
		if ( myLV >= rank )
		{
			m_makeLockObject.SetActive( false );
			m_makePriceObject.SetActive( true );
			// {0:n0} adds digit grouping, so 12000 shows as 12,000 in an English culture.
			m_manaLabel.text = UIUtil.Format( "{0:n0}", Singleton<GuildManager>.Instance.GetNeedManaGuildMake() );
		}
		else
		{
			m_makeLockObject.SetActive( true );
			m_makePriceObject.SetActive( false );
			UIUtil.SetDisableButtonWithLabel( m_btnGuildEdit, true, false, 0.6f, false );
			m_makeLockLabel.text = UIUtil.Format( UIManager.LocalizeKey("GUILD_LOCK_TEXT", null), rank );
		}
	}

	public void BtnGuildEdit()
	{
		if ( m_isLock )
		{
			return;
		}
		m_isLock = true;

		Dictionary<string, object> paramDic = new Dictionary<string, object>();
		paramDic.Add( "ParamList", WidgetGuildEditStep.GetSlideHelpParam( WidgetGuildEditStep.SLIDE_TYPE.GUILD_MAKE ) );
		UIManager.ShowModal( "PopupSlideGuildEdit", paramDic, ( Dictionary<string, object> result ) =>
		{
			// After the creation slides close, this popup hides itself and opens the guild top
			// only if the player is now in a guild.
			m_isLock = false;

			Hide();
			if ( Singleton<GuildManager>.Instance.IsInGuild() )
			{
				GuildManager.ShowGuildTop( null, false );
			}
		}, false );
	}

	public void BtnGuildSearch()
	{
		if ( m_isLock )
		{
			return;
		}
		m_isLock = true;

		Dictionary<string, object> paramDic = new Dictionary<string, object>();
		UIManager.ShowModal( "PopupGuildSearchResult", paramDic, ( Dictionary<string, object> result ) =>
		{
			m_isLock = false;
		}, false );
	}


	public void BtnShowHint()
	{
		if ( m_isLock )
		{
			return;
		}
		m_isLock = true;

		Dictionary<string, object> modalParams = new Dictionary<string, object>();
		modalParams.Add("ParamList", WidgetTipsSlide.GetSlideHelpParam(WidgetTipsSlide.SLIDE_TYPE.GUILD_MAIN_HELP));
		UIManager.ShowModal("PopupSlideHelp", modalParams, (res) =>
		{
			m_isLock = false;
		}, false);
	}
}
