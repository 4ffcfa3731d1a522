/*
 * Shows the player's guild's pending join requests or its outstanding invitations as a scrolling
 * list, with one tab per kind. Initialize reads the guild and the player's role, selects the
 * join-request tab and fetches the list; the success callback rebuilds the row parameters from
 * GuildManager's recruit list and creates at most seven rows, which the wrap content then recycles
 * through UpdateListPart. m_isLock is set while a list request is pending and blocks both tab
 * switching and closing. Closing after a list has loaded marks join requests as read.
 */
using UnityEngine;

using System;
using System.Collections.Generic;

public class PopupGuildRecruit : UIWindow
{
	[SerializeField] private UIPanel m_scrollPanel;
	[SerializeField] private UIPanel m_scrollBarPanel;
	[SerializeField] private UIWrapContent m_wrapContent;
	[SerializeField] private GameObject m_noListObj;
	[SerializeField] private GameObject m_tabJoinReqActive;
	[SerializeField] private GameObject m_tabInvitingActive;

	[SerializeField] private GameObject m_badgeJoinTop;
	[SerializeField] private UILabel m_badgeJoinCntLabel;

	/// <summary>
	/// True from sending a list request until either callback runs.
	/// </summary>
	private bool m_isLock = false;
	/// <summary>
	/// One parameter dictionary per list entry, indexed by the wrap content's real index, so rows
	/// can be refilled as they recycle.
	/// </summary>
	private List<Dictionary<string, object>> m_paramList = null;

	private GuildData m_myGuild = null;
	private GuildManager.VIEW_TYPE m_viewType = GuildManager.VIEW_TYPE.JOIN_REQ;

	private GuildMemberData.ROLE m_myRole = GuildMemberData.ROLE.GERERAL;	// self

	private bool m_isLoaded = false;
	
	// ------------------------------------------------------------------

	public override void Initialize( Dictionary<string, object> data, Action<Dictionary<string, object>> cb )
	{
		base.Initialize( data, cb );

		m_myGuild = GuildManager.Instance.GetMyGuild();
		m_myRole = GuildManager.Instance.GetSelfRole();

		SetPanelDepthByParent( m_scrollPanel, 1 );
		SetPanelDepthByParent( m_scrollBarPanel, 2 );

		m_viewType = GuildManager.VIEW_TYPE.JOIN_REQ;
		SetupTab();

		RequestGuildRecruitList();
	}

	public override void Hide()
	{
		if( m_isLock == true )
		{
			return;
		}

		// Join requests are marked read only if a list was actually shown, not when the popup
		// closes before the first load.
		if( m_isLoaded == true )
		{
			GuildManager.Instance.SetJoinReqAlreadyRead();
		}

		base.Hide();
	}

	// ------------------------------------------------------------------

	private void SetupTab()
	{
		if( m_viewType == GuildManager.VIEW_TYPE.JOIN_REQ )
		{
			m_tabJoinReqActive.SetActive( true );
			m_tabInvitingActive.SetActive( false );
		}
		else if( m_viewType == GuildManager.VIEW_TYPE.INVITING )
		{
			m_tabJoinReqActive.SetActive( false );
			m_tabInvitingActive.SetActive( true );
		}
		else
		{
			Debug.LogError( "Guild recruit view type unknown = " + m_viewType );
		}
	}

	private void RequestGuildRecruitList()
	{
		m_isLock = true;

		var param = new APIAccessParameter();
		param.m_parameterDictionary = new Dictionary<string, object>();
		param.m_parameterDictionary.Add( "gdId", m_myGuild.GuildId );
		param.m_parameterDictionary.Add( "viewT", m_viewType );
		
		// The handlers are named as strings, so these two names must match the callback methods
		// below.
		APIAgent.Instance.Access( APIAccessId.ID.GUILD_RECRUIT_LIST, this, "cbListSuccess", "cbListFail", param );
	}
	private void cbListSuccess()
	{
		m_isLock = false;

		// list data load
		LoadList();

        // join req count badge
        m_badgeJoinTop.SetActive( false );
        // The badge is hidden first so that a count of zero leaves no stale number on screen.
        int joinCnt = GuildManager.Instance.OtherJoinReqCntForMyGuild;
        if( joinCnt > 0 )
        {
            m_badgeJoinTop.SetActive( true );
            m_badgeJoinCntLabel.text = joinCnt.ToString();
        }
	}
	private void cbListFail( object _cbarg = null )
	{
		m_isLock = false;

		GuildManager.Instance.HandleAPIError( _cbarg, this );
	}

	private void LoadList()
	{
		List<GuildMemberData> tmpList = GuildManager.Instance.GetRecruitList( m_viewType );

		m_paramList = new List<Dictionary<string, object>>();
		// Shared by every row; it ignores cbtype and refetches whichever tab is current, so a row
		// action refreshes the list it was taken from.
		Action<int> reloadCallBack = delegate( int cbtype ) 
		{
			// 申請リスト再度取得
			RequestGuildRecruitList();

			// 拡張ギルド情報リストダーティ
			GuildManager.Instance.AddDirtyData( GuildManager.DIRTY.GUILD_EXT_INFO );
		};

		// リストの作成
		for( int i = 0; i < tmpList.Count; i++ )
		{
			// canOperate is the same for every row because it depends only on the viewer's role.
			m_paramList.Add( new Dictionary<string, object>()
			{
				{ "GuildMember", tmpList[ i ] },
				{ "viewType", m_viewType == GuildManager.VIEW_TYPE.JOIN_REQ ? ListPartGuildMember.VIEW_TYPE.JOIN_REQ : ListPartGuildMember.VIEW_TYPE.INVITING },
				{ "canOperate", GuildMemberData.IsPermission( m_myRole, GuildMemberData.PERMISSION.RECRUIT_ACT ) },
				{ "reloadCallBack", reloadCallBack }
			} );
		}

		// ワイドコンテントの子を削除
		for( int i = m_wrapContent.transform.childCount - 1 ; i >= 0 ; i-- )
		{
			// Destroy only removes the object later in the frame, so each child is detached first
			// to keep the old rows out of the wrap content's children while the new ones are
			// built.
			Transform tmpObj = m_wrapContent.transform.GetChild( i );
			tmpObj.parent = null;
			GameObject.Destroy( tmpObj.gameObject );								
		}
				
		// リストレコード作成
		int maxDispNum = 7;
		// Only the first maxDispNum rows get objects; the wrap content reuses them for later
		// entries as the list scrolls.
		for( int i = 0; i < m_paramList.Count && i < maxDispNum; i++ )
		{
			GameObject tmpItem = UIManager.LoadCommonWidget( "ListPartGuildMember", m_paramList[ i ], m_wrapContent.transform, true ).gameObject;
			
			// Rows stack downward from zero; with an itemSize of 100, row 3 sits at y = -300.
			float yPos = m_wrapContent.itemSize * -i;

			tmpItem.transform.localPosition = new Vector3( tmpItem.transform.localPosition.x, yPos, 0 );

			// アップデート
			UpdateListPart( tmpItem, i, i );
		}

		// 何もないときはHIDE
		m_noListObj.SetActive( m_paramList.Count == 0 );

		// ワイドコンテント リセット
		m_wrapContent.ResetFirstTime();
		m_wrapContent.onInitializeItem = UpdateListPart;
		// Indexes run negative in the downward direction, so ten entries give a minIndex of -9.
		m_wrapContent.minIndex = -( m_paramList.Count - 1 );

		// ワイプコンテント初期化
		if( m_paramList.Count >= maxDispNum ){ m_wrapContent.forceShowScrollBar = true; }
		// forceShowScrollBar is set only when the list holds seven or more entries; with fewer,
		// the scroll bar is left to the wrap content.
		m_wrapContent.InitialSetup();

		// スクロールパネル
		m_scrollPanel.gameObject.GetComponent<UIScrollView>().ResetPosition();

		// スクロールバーOFF
		m_scrollBarPanel.gameObject.SetActive( m_paramList.Count == 0 ? false : true );

		// ロード済み
		m_isLoaded = true;
	}

	public void UpdateListPart( GameObject gobj, int index, int realIndex )
	{
		// マイナス値で返ってくるようなので変換
		realIndex = realIndex < 0 ? -realIndex : realIndex;

		// Indexes outside the list, such as those of spare rows past the end, leave the row
		// untouched.
		if( realIndex >= 0 && realIndex < m_paramList.Count )
		{
			Dictionary<string, object> tmpParamData = m_paramList[ realIndex ];

			// リストの再設定
			UICommonWidget listPart = gobj.GetComponent<UICommonWidget>();		
			if( listPart != null )
			{
				listPart.UpdateData( tmpParamData );
			}
		}
	}

	//==========================================================================
	// ボタン関連
	public void BtnJoinReqUserList()
	{
		if( m_isLock == true )
		{
			return;
		}
		m_viewType = GuildManager.VIEW_TYPE.JOIN_REQ;
		SetupTab();
		RequestGuildRecruitList();
	}

	public void BtnInvitingUserList()
	{
		if( m_isLock == true )
		{
			return;
		}
		m_viewType = GuildManager.VIEW_TYPE.INVITING;
		SetupTab();
		RequestGuildRecruitList();
	}

	// ==================================================================
	[System.Diagnostics.Conditional("DEBUG_GUILD_RECRUIT")]
	private void _DebugLog( object message )
	{
		Debug.Log( "<color=#ad22e6ff>[GuildRecruit]" + message + "</color>" );
	}
}
