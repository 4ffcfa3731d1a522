/*
 * Shows the guild list returned by a search, lets the user switch between recommended results and
 * condition or name searches, and offers to cancel a pending join request. Initialize sets the
 * panel depths, chooses the tab and close-button layout in Setup, then asks for the recommended
 * list. That list either reuses GuildManager's cached result while its interval is still running,
 * or sends a GUILD_LIST request. Search popups opened from here get this window and call
 * RequestGuildListForParam, whose success callback rebuilds the list through LoadList. m_isLock
 * blocks the buttons and Hide while a request or child modal is open, and m_isListRequesting keeps
 * that lock when a name-search modal closes during a request.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Diagnostics;

public class PopupGuildSearchResult : UIWindow {
	[SerializeField]
	[HeaderAttribute("Scrolls")]
	private UIPanel m_scrollPanel;
	[SerializeField]
	private UIPanel m_scrollBarPanel;
	[SerializeField]
	private UIWrapContent m_wrapContent;
	[SerializeField]
	[HeaderAttribute("Buttons")]
	private GameObject m_btnCloseCenter;
	[SerializeField]
	private GameObject m_btnCloseLeft;
	[SerializeField]
	private GameObject m_btnRequestingRight;
	[SerializeField]
	private GameObject m_btnReNameSearch;
	[SerializeField]
	[HeaderAttribute("Tabs")]
	private GameObject m_tabRecommendCover;
	[SerializeField]
	private GameObject m_tabConditionCover;
	[SerializeField]
	[HeaderAttribute("Other")]
	private GameObject m_noListObj;

	/// <summary>
	/// Type of the search whose result is shown or pending; it decides which tab cover is active
	/// and whether the rename-search button can appear.
	/// </summary>
	private GuildManager.GSEARCH_TYPE m_searchType;
	private bool m_isLock;
	private bool m_isListRequesting;
	/// <summary>
	/// One widget parameter set per guild in the current result; UpdateSeriesListPart indexes into
	/// it, so it must be rebuilt before the wrap content is set up again.
	/// </summary>
	private List<Dictionary<string, object>> m_paramList;

	public override void Initialize( Dictionary<string,object> data, System.Action<Dictionary<string,object>> cb )
	{
		base.Initialize( data, cb );
		SetPanelDepthByParent( m_scrollPanel, 1 );
		SetPanelDepthByParent( m_scrollBarPanel, 2 );
		Setup();
		RequestRecommendGuildListWithInterval( false );
	}
	/// <summary>
	/// Ignored while locked, so the window cannot close under a pending API call or an open child
	/// modal.
	/// </summary>
	public override void Hide()
	{
		if ( m_isLock )
		{
			return;
		}
		base.Hide();
	}


	private void Setup()
	{
		GuildData requestingGuild = Singleton<GuildManager>.Instance.GetJoinRequestingGuild();

		// With a pending join request, the centre close button gives way to a left close button
		// plus a right button for that request.
		bool isRequesting = !( requestingGuild == null );
		m_btnCloseCenter.SetActive( !isRequesting );
		m_btnCloseLeft.SetActive( isRequesting );
		m_btnRequestingRight.SetActive( isRequesting );

		// Only the tab is reset to recommended here; the list itself is loaded separately.
		m_searchType = GuildManager.GSEARCH_TYPE.RECOMMEND;
		SetupSearchType();
	}

	/// <summary>
	/// If the last search was a recommended one and its interval has not run out, the cached result
	/// is shown without a server call. With lastDispCheck true (the tab button) and the recommended
	/// tab already showing, nothing is redone.
	/// </summary>
	private void RequestRecommendGuildListWithInterval( bool lastDispCheck = false )
	{
		if ( Singleton<GuildManager>.Instance.LastSearchTypeGuild == GuildManager.GSEARCH_TYPE.RECOMMEND &&
			 !Singleton<GuildManager>.Instance.CanDoInterval( GuildManager.INTERVAL_TYPE.RECOMMEND_GUILDS ) )
		{
			if ( lastDispCheck && m_searchType == GuildManager.GSEARCH_TYPE.RECOMMEND )
			{
				return;
			}

			LoadList();
			SetupSearchType();
		}
		else
		{
			RequestRecommendGuildList();
		}
	}

	private void RequestRecommendGuildList()
	{
		APIAccessParameter aparam = new APIAccessParameter();
		aparam.m_parameterDictionary = new Dictionary<string, object>();
		aparam.m_parameterDictionary.Add( "sType", GuildManager.GSEARCH_TYPE.RECOMMEND );
		RequestGuildListForParam( aparam );
	}

	public void RequestGuildListForParam( APIAccessParameter aparam )
	{
		// Locks until cbListSuccess or cbListFail runs; sType becomes m_searchType, or NONE when
		// it is missing, which shows the default tab cover.
		m_isLock = true;
		m_isListRequesting = true;
		m_searchType = UIUtil.GetData<GuildManager.GSEARCH_TYPE>( aparam.m_parameterDictionary, "sType", GuildManager.GSEARCH_TYPE.NONE );
		APIAgent.Instance.Access( APIAccessId.ID.GUILD_LIST, this, "cbListSuccess", "cbListFail", aparam, false );
	}

	private void SetupSearchType()
	{
		switch ( m_searchType )
		{
			// Name and condition searches cover the recommend tab; RECOMMEND and NONE cover the
			// condition tab instead.
			case GuildManager.GSEARCH_TYPE.NAME:
			case GuildManager.GSEARCH_TYPE.CONDITION:
				m_tabRecommendCover.SetActive( true );
				m_tabConditionCover.SetActive( false );
				break;
			default:
				m_tabRecommendCover.SetActive( false );
				m_tabConditionCover.SetActive( true );
				break;
		}
	}

	private void cbListSuccess()
	{
		m_isLock = false;
		m_isListRequesting = false;

		// Only a fresh recommended search restarts the interval that lets later opens reuse its
		// result.
		if ( m_searchType == GuildManager.GSEARCH_TYPE.RECOMMEND )
		{
			Singleton<GuildManager>.Instance.RestartInterval( GuildManager.INTERVAL_TYPE.RECOMMEND_GUILDS );
		}

		LoadList();
		SetupSearchType();
	}

	private void cbListFail( object _cbarg = null )
	{
		m_isLock = false;
		m_isListRequesting = false;

		Singleton<GuildManager>.Instance.HandleAPIError( _cbarg, this, false );
	}

	/// <summary>
	/// Builds one parameter set per guild, destroys the old rows and creates at most four rows,
	/// which the wrap content then reuses while scrolling.
	/// </summary>
	private void LoadList()
	{
		List<GuildData> guildList = Singleton<GuildManager>.Instance.GetSearchGuildResult();

		m_paramList = new List<Dictionary<string, object>>();

		for ( int i = 0; i < guildList.Count; i++ )
		{
			m_paramList.Add( new Dictionary<string, object>()
			{
				{ "GuildData", guildList[i] },
				{ "viewType", ListPartGuild.VIEW_TYPE.JOIN_LIST },
			} );
		}

		// 一旦子供をすべてdestroy(毎回new→実質最適化)
		for ( int i = m_wrapContent.transform.childCount - 1; 0 <= i; i-- )
		{
			Transform child = m_wrapContent.transform.GetChild( i );
			// Detaching first keeps the old rows out of the wrap content's children, because
			// Destroy only takes effect at the end of the frame.
			child.parent = null;
			GameObject.Destroy( child.gameObject );
		}

		int minCount = 4;

		for ( int i = 0; i < m_paramList.Count && i < minCount; i++ )
		{
			GameObject CopyObj = UIManager.LoadCommonWidget( "ListPartGuild", m_paramList[i], m_wrapContent.transform, true ).gameObject;

			// 位置設定
			var pos = m_wrapContent.itemSize * -i;
			CopyObj.transform.localPosition = new Vector3( CopyObj.transform.localPosition.x, pos, 0 );

			// 初期アイテム操作
			UpdateSeriesListPart( CopyObj, i, i );
		}

		// no one
		bool isNoOneEvent = m_paramList.Count == 0;
		m_noListObj.SetActive( isNoOneEvent );
		m_btnReNameSearch.SetActive( isNoOneEvent && m_searchType == GuildManager.GSEARCH_TYPE.NAME );

		m_wrapContent.ResetFirstTime();
		m_wrapContent.onInitializeItem = UpdateSeriesListPart;
		// Indices run from 0 down to -(Count-1) because rows extend downward; with 10 guilds
		// minIndex is -9, and UpdateSeriesListPart negates the index back.
		m_wrapContent.minIndex = -( m_paramList.Count - 1 );
		// The scroll bar is forced on from three guilds (minCount - 1) upward.
		if ( m_paramList.Count >= minCount - 1 )
		{
			m_wrapContent.forceShowScrollBar = true;
		}
		m_wrapContent.InitialSetup();
		m_scrollPanel.gameObject.GetComponent<UIScrollView>().ResetPosition();
		// Scrolling and the scroll bar panel are only enabled with more than two guilds.
		m_scrollPanel.gameObject.GetComponent<UIScrollView>().enabled = ( m_paramList.Count > 2 );
		m_scrollBarPanel.gameObject.SetActive( m_paramList.Count > 2 );
	}


	public void UpdateSeriesListPart( GameObject gobj, int index, int realIndex )
	{
		// Negative indices from the wrap content map back to list positions, so -3 becomes 3; an
		// index outside the list leaves the row unchanged.
		realIndex = ( realIndex < 0 ) ? -realIndex : realIndex;
		if ( realIndex >= 0 && realIndex < m_paramList.Count )
		{
			Dictionary<string, object> datas = m_paramList[realIndex];
			UICommonWidget widget = gobj.GetComponent<UICommonWidget>();
			if ( widget != null )
			{
				widget.UpdateData( datas, null );
			}
		}
	}

	public void BtnRecommendSearch()
	{
		if ( m_isLock )
		{
			return;
		}

		RequestRecommendGuildListWithInterval( true );
	}

	/// <summary>
	/// Opens the search-type picker and passes this window along so the later search can report
	/// back here; the lock lifts when the picker closes.
	/// </summary>
	public void BtnConditionSearch()
	{
		if ( m_isLock )
		{
			return;
		}
		m_isLock = true;

		Dictionary<string, object> popupParams = new Dictionary<string, object>();
		popupParams.Add( "GuildSearchResult", this );
		UIManager.ShowModal( "PopupGuildSearchSelect", popupParams, ( Dictionary<string, object> result ) =>
		{
			m_isLock = false;
		}, false );
	}

	/// <summary>
	/// When the join-request popup closes, Setup reads the pending request again so the buttons
	/// reflect a cancel; it also resets the tab to recommended without reloading the list.
	/// </summary>
	public void BtnRequesting()
	{
		if ( m_isLock )
		{
			return;
		}
		m_isLock = true;

		Dictionary<string, object> paramDic = new Dictionary<string, object>();
		paramDic.Add( "GuildData", Singleton<GuildManager>.Instance.GetJoinRequestingGuild() );
		paramDic.Add( "ReqType", PopupGuildRequest.REQUEST_TYPE.JOIN_CANCEL );

		UIManager.ShowModal( "PopupGuildRequest", paramDic, ( Dictionary<string, object> result ) =>
		{
			Setup();
			m_isLock = false;
		}, false );
	}

	public void BtnReNameSearch()
	{
		if ( m_isLock )
		{
			return;
		}
		m_isLock = true;

		Dictionary<string, object> popupParams = new Dictionary<string, object>();
		popupParams.Add( "dispType", PopupGuildSearch.DISP_TYPE.NAME );
		popupParams.Add( "GuildSearchResult", this );
		UIManager.ShowModal( "PopupGuildSearch", popupParams, ( Dictionary<string, object> result ) =>
		{
			// If the name-search modal started a list request, the lock stays on until that
			// request's callback clears it.
			m_isLock = m_isListRequesting;
		}, false );
	}

	[Conditional( "DEBUG_GUILD_SEARCH_RESULT" )]
	private void _DebugLog( object message )
	{
		UnityEngine.Debug.Log( "<color=#ad22e6ff>[GuildSearchResult]" + message + "</color>" );
	}
}
