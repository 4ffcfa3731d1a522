using UnityEngine;
using System;
using System.Collections.Generic;

/// <summary>
/// Lists the guilds that invited the player (the world map's brother button), each row answering
/// its invite. An allowed invite closes the window with ToGuild, so the map opens the guild top; a
/// denied or failed one asks the list again. m_isLock blocks Hide while the list request runs.
/// </summary>
public class PopupGuildInviteList : UIWindow {
	[SerializeField]
	[HeaderAttribute("Scrolls")]
	private UIPanel m_scrollPanel;
	[SerializeField]
	private UIPanel m_scrollBarPanel;
	[SerializeField]
	private UIWrapContent m_wrapContent;
	[SerializeField]
	[HeaderAttribute("Other")]
	private GameObject m_noListObj;

	private bool m_isLock;
	private List<Dictionary<string, object>> m_paramList;

	public override void Initialize( Dictionary<string,object> data, System.Action<Dictionary<string,object>> cb )
	{
		base.Initialize( data, cb );
		SetPanelDepthByParent( m_scrollPanel, 1 );
		SetPanelDepthByParent( m_scrollBarPanel, 2 );
		RequestInviteList();
	}
	public override void Hide()
	{
		if ( m_isLock )
		{
			return;
		}
		base.Hide();
	}

	private void RequestInviteList()
	{
		m_isLock = true;
		APIAgent.Instance.Access( APIAccessId.ID.GUILD_USER_INVITE_LIST, this, "cbListSuccess", "cbListFail", null, false );
	}

	private void cbListSuccess()
	{
		m_isLock = false;
		LoadList();
	}

	private void cbListFail( object _cbarg = null )
	{
		m_isLock = false;
		Singleton<GuildManager>.Instance.HandleAPIError( _cbarg, this, false );
	}

	/// <summary>
	/// A row's answer: GUILDCHG (the invite allowed, the player joined) closes the window toward the
	/// guild top, DATACHG (denied, or the answer failed) reloads the invites.
	/// </summary>
	private void OnAnswered( int cbType )
	{
		switch ( (ListPartGuild.CB_TYPE)cbType )
		{
			case ListPartGuild.CB_TYPE.GUILDCHG:
				AddToReturnData( "ToGuild", true );
				Hide();
				break;
			case ListPartGuild.CB_TYPE.DATACHG:
				RequestInviteList();
				break;
		}
	}

	private void LoadList()
	{
		List<GuildData> guildList = Singleton<GuildManager>.Instance.GetInviteMeGuildList();

		m_paramList = new List<Dictionary<string, object>>();
		Action<int> callbackInt = OnAnswered;

		for ( int i = 0; i < guildList.Count; i++ )
		{
			m_paramList.Add( new Dictionary<string, object>()
			{
				{ "GuildData", guildList[i] },
				{ "viewType", ListPartGuild.VIEW_TYPE.REPLY_LIST },
				{ "callbackInt", callbackInt },
			} );
		}

		for ( int i = m_wrapContent.transform.childCount - 1; 0 <= i; i-- )
		{
			Transform child = m_wrapContent.transform.GetChild( i );
			child.parent = null;
			GameObject.Destroy( child.gameObject );
		}

		int minCount = 4;

		for ( int i = 0; i < m_paramList.Count && i < minCount; i++ )
		{
			GameObject CopyObj = UIManager.LoadCommonWidget( "ListPartGuild", m_paramList[i], m_wrapContent.transform, true ).gameObject;

			var pos = m_wrapContent.itemSize * -i;
			CopyObj.transform.localPosition = new Vector3( CopyObj.transform.localPosition.x, pos, 0 );

			UpdateSeriesListPart( CopyObj, i, i );
		}

		m_noListObj.SetActive( m_paramList.Count == 0 );

		m_wrapContent.ResetFirstTime();
		m_wrapContent.onInitializeItem = UpdateSeriesListPart;
		m_wrapContent.minIndex = -( m_paramList.Count - 1 );
		if ( m_paramList.Count >= minCount - 1 )
		{
			m_wrapContent.forceShowScrollBar = true;
		}
		m_wrapContent.InitialSetup();
		m_scrollPanel.gameObject.GetComponent<UIScrollView>().ResetPosition();
		m_scrollPanel.gameObject.GetComponent<UIScrollView>().enabled = ( m_paramList.Count > 2 );
		m_scrollBarPanel.gameObject.SetActive( m_paramList.Count > 2 );
	}

	public void UpdateSeriesListPart( GameObject gobj, int index, int realIndex )
	{
		realIndex = ( realIndex < 0 ) ? -realIndex : realIndex;
		if ( realIndex >= 0 && realIndex < m_paramList.Count )
		{
			UICommonWidget widget = gobj.GetComponent<UICommonWidget>();
			if ( widget != null )
			{
				widget.UpdateData( m_paramList[realIndex], null );
			}
		}
	}
}
