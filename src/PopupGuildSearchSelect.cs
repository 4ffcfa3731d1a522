/*
 * Lets the user choose between a name search and a condition search, each opening PopupGuildSearch
 * in the matching display mode. The PopupGuildSearchResult taken from the data is passed on when
 * present, so the search can send its results back to that window. m_isLock stops a second tap
 * from opening another modal until the first one closes.
 */
using UnityEngine;
using System.Collections.Generic;

public class PopupGuildSearchSelect : UIWindow
{

	private bool m_isLock;
	private PopupGuildSearchResult m_guildSearchResult;

	public override void Initialize( Dictionary<string, object> data, System.Action<Dictionary<string, object>> cb )
	{
		base.Initialize( data, cb );

		m_guildSearchResult = UIUtil.GetData<PopupGuildSearchResult>( data, "GuildSearchResult", null );

		m_isLock = false;
	}

	public override void Hide()
	{
		base.Hide();

	}

	public void BtnSearchByName()
	{
		if ( m_isLock )
		{
			return;
		}
		m_isLock = true;

		Dictionary<string, object> popupParams = new Dictionary<string, object>();
		popupParams.Add( "dispType", PopupGuildSearch.DISP_TYPE.NAME );
		// Without a result window, the search popup gets only its display type.
		if ( m_guildSearchResult != null )
		{
			popupParams.Add( "GuildSearchResult", m_guildSearchResult );
		}
		UIManager.ShowModal( "PopupGuildSearch", popupParams, ( Dictionary<string, object> result ) =>
		{
			m_isLock = false;
		}, false );

	}

	public void BtnSearchByCondition()
	{
		if ( m_isLock )
		{
			return;
		}
		m_isLock = true;

		Dictionary<string, object> popupParams = new Dictionary<string, object>();
		popupParams.Add( "dispType", PopupGuildSearch.DISP_TYPE.CONDITION );
		if ( m_guildSearchResult != null )
		{
			popupParams.Add( "GuildSearchResult", m_guildSearchResult );
		}
		UIManager.ShowModal( "PopupGuildSearch", popupParams, ( Dictionary<string, object> result ) =>
		{
			m_isLock = false;
		}, false );

	}
}
