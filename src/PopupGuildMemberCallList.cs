/*
 * Lists the player's guild members so some can be picked to receive a call, then sends to that
 * selection through a confirmation modal. Initialize checks that a guild exists, fills the bottom
 * note, clears the selection held in GuildManager and requests the member list from the server. It
 * then starts a coroutine that waits for the window animation and the request before building the
 * list. m_isLock blocks Hide and sending while the request is in flight. The list uses a
 * UIWrapContent with at most six widgets, mapping scroll indexes back to m_paramList, and
 * m_paramIndex maps user ids to list positions so online status can be marked.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class PopupGuildMemberCallList : UIWindow
{
	public const string INITKEY_CALL_STAGE_ID = "cstageId";		// 呼びかける協力クエストのstageID

	#region ControlActive
	[Header("ControlActive")]
	[SerializeField]
	private GameObject					m_TxtNoBrother;										// "兄弟がいないジャマ"
	[SerializeField]
	private GameObject					m_ScrollBarContainer;								// スクロールバー
	[SerializeField]
	private GameObject					m_ScrollViewSystem;									// ListPart表示
	#endregion
	#region SetDepth
	[Header("SetDepth")]
	[SerializeField]
	private UIScrollView				m_scrollView;										// ScrollView
	[SerializeField]
	private UIPanel						m_scrollBar;										// ScrollBar
	#endregion
	#region CreateChildren
	[Header("CreateChildren")]
	[SerializeField]
	private UIWrapContent					m_wrapContent;										// WrapContent
	#endregion
	#region VariableLabel
	[SerializeField,Header("VariableLabel")]
	private UILabel						m_bottomDescriptionLabel;							// 画面下部の注釈
	[SerializeField]
	private UILabel						m_sendLimitLabel;									// 現在の選択人数/最大選択数
	#endregion
	/// <summary>
	/// True from the start of the member request until its success or fail callback runs.
	/// </summary>
	private bool												m_isLock = false;					// ユーザー入力制限
	private GuildData											m_myGuild;							// 自分のギルドデータ
	/// <summary>
	/// One parameter dictionary per member other than the player, in the order GetMyGuildMembers
	/// returns them.
	/// </summary>
	private List<Dictionary<string,object>>						m_paramList = new List<Dictionary<string, object>>();
	/// <summary>
	/// User id to index in m_paramList.
	/// </summary>
	private Dictionary<int, int>								m_paramIndex = new Dictionary<int, int>();
	/// <summary>
	/// Last count written to the limit label; -1 matches no real count.
	/// </summary>
	private int													m_sendCheckedNum = -1;

	private GuildManager	GM	{ get { return GuildManager.Instance; } }

	#region SERVER

	public override void Initialize( Dictionary<string, object> data, System.Action<Dictionary<string, object>> cb )
	{
		base.Initialize( data, cb );
		m_myGuild = GuildManager.Instance.GetMyGuild();

		// サーバー返り値がnullならやめたほうがいい
		if( m_myGuild == null )
		{
			Debug.LogError( "Calling for multi but no guild!" );
			Hide();
			return;
		}

		// $PREFAB$での注釈の表示が重複しないように、ここでセットする
		if( m_bottomDescriptionLabel != null )
		{
			m_bottomDescriptionLabel.text = string.Format(
				UIManager.LocalizeKey( "BROTHER_CALL_LIST_ATTENTION" ),
				GM.GUILD_PUSH_CALL_ONCE_MAX
			) ;
		}

		UpdateDispSendLimit();
		GM.ClearReqInfo();
		RequestGuildMemberList();
		StartCoroutine( WaitForAnimation() );
	}

	private void RequestGuildMemberList()
	{
		m_isLock = true;

		APIAccessParameter param = new APIAccessParameter() ;
		param.m_parameterDictionary = new Dictionary<string, object>();
		param.m_parameterDictionary.Add( "gdId", m_myGuild.GuildId );
		param.m_parameterDictionary.Add("isSelf", true);

		// The success and fail callbacks are passed by method name, so they must keep these names.
		APIAgent.Instance.Access(
			APIAccessId.ID.GUILD_MEMBER_LIST,
			this,
			"cbListSuccess",
			"cbListFail",
			param,
			false
		) ;
	}

	private void cbListSuccess()
	{
		m_isLock = false;
	}

	private void cbListFail( object _cbarg = null )
	{
		m_isLock = false;
		GuildManager.Instance.HandleAPIError( _cbarg,this );
	}
	#endregion

	/// <summary>
	/// Waits two frames, then until the animation has ended and the request has returned, then one
	/// more frame. If the request never returns, the loop keeps waiting.
	/// </summary>
	private IEnumerator WaitForAnimation()
	{
		//! 2フレーム以上待つ
		yield return new WaitForEndOfFrame();
		yield return new WaitForEndOfFrame();

		while (IsAnimationPlaying() || m_isLock)
		{
			yield return new WaitForEndOfFrame();
		}

		yield return new WaitForEndOfFrame();

		CreateBrotherList();
		GetLoginStatus();
	}

	#region OVERRIDE METHODS

	public override void OnFinal()
	{
		base.OnFinal();
	}

	/// <summary>
	/// Ignored while the member request is pending; this also covers the Hide triggered by a
	/// successful send.
	/// </summary>
	public override void Hide()
	{
		if( m_isLock ){
			return;
		}

		base.Hide();
	}
	#endregion

	private void Update()
	{
		// Refreshes the label whenever the selection count in GuildManager differs from the last
		// count shown.
		if( m_sendCheckedNum != GM.CountReqUserIdList() )
		{
			UpdateDispSendLimit();
		}
	}

	#region TAP EVENT

	public void OnSendBtn()
	{
		// ロック無視
		if( m_isLock )
		{
			return;
		}

		// 何も選択されていない時
		if( GM.CountReqUserIdList() <= 0 )
		{
			Dictionary<string,object> param = new Dictionary<string, object>();
			param.Add( "Title", UIManager.LocalizeTitleKey( "ERROR_BROTHER_PUSH_INVALID_USER_NUM" ) );
			param.Add( "Message", UIManager.LocalizeKey( "ERROR_BROTHER_PUSH_INVALID_USER_NUM" ) );
			UIManager.ShowModal( "ModalMessage", param, null );
			return;
		}

		// 選択しているユーザーにプッシュ通知を送る
		Dictionary<string,object> param2 = null;
		UIManager.ShowModal(
			"PopupGuildCallConfirm",
			param2,
			( Dictionary<string,object> result ) => {
				// The list closes only when the confirmation reports a Response of "success".
				if( result.ContainsKey("Response") && ((string)result["Response"]).Equals("success") )
				{
					Hide();
				}
			}
		);

	}
	#endregion

	private void UpdateDispSendLimit()
	{
		m_sendCheckedNum = GM.CountReqUserIdList();

		if( m_sendLimitLabel != null )
		{
			// For example, 2 selected with a maximum of 5 fills the template with 2 and 5.
			m_sendLimitLabel.text = string.Format(
				UIManager.LocalizeKey( "BROTHER_CALL_LIST_ATTENTION_NUMS" ),
				m_sendCheckedNum,
				GM.GUILD_PUSH_CALL_ONCE_MAX
			);
		}
	}

	#region Member UI
	private void CreateBrotherList()
	{
		// If this count is zero, only the no-members text is shown.
		int cnt = GM.GetMyGuildMembers( false ).Count;		// 兄弟の人数 (自分以外)

		if (cnt == 0)
		{
			m_TxtNoBrother.SetActive(true);
			m_ScrollBarContainer.SetActive(false);
			m_ScrollViewSystem.SetActive(false);
			return;
		}
		else
		{
			m_TxtNoBrother.SetActive(false);
			m_ScrollBarContainer.SetActive(true);
			m_ScrollViewSystem.SetActive(true);
		}

		SetPanelDepthByParent(m_scrollView.panel, 1);
		SetPanelDepthByParent(m_scrollBar, 1);

		m_paramList.Clear();
		m_paramIndex.Clear();

		#region パラメータリストの作成

		foreach( GuildMemberData member in GM.GetMyGuildMembers( false ) )
		{
			// Skips the player's own entry, since members cannot call themselves.
			if( member.UserId == masterDataManager.Instance.userDataInfo.UserId ){ continue; }

			Dictionary<string, object> memberParam = new Dictionary<string, object>();
			memberParam.Add( "GuildMember", member );
			memberParam.Add("viewType", ListPartGuildMember.VIEW_TYPE.CAN_CALL );

			m_paramList.Add( memberParam );
			m_paramIndex[ member.UserId ] = m_paramList.Count-1;
		}
		#endregion

		// 画面に表示されるユーザー数、通常は 3.5 が切れない最大数
		const int SHOW_USER_NUM = 6;
		// Creates at most six widgets stacked downward by itemSize. For example, an itemSize of
		// 100 places them at y 0, -100, and so on down to -500.
		for( int i=0; i<m_paramList.Count && i<SHOW_USER_NUM; i++ )
		{
			GameObject member = UIManager.LoadCommonWidget( "ListPartGuildMember",m_paramList[i],m_wrapContent.transform,true ).gameObject;
			float targetY = m_wrapContent.itemSize * -i;
			member.transform.localPosition = new Vector3( member.transform.localPosition.x, targetY, 0 );
			UpdateSeriesListPart( member, i, i );
		}
		#region スクロールの最初を作る

		m_wrapContent.ResetFirstTime();
		m_wrapContent.onInitializeItem = UpdateSeriesListPart;
		// Indexes run downward into negatives. For example, 10 members give a minIndex of -9,
		// which UpdateSeriesListPart turns back into positive indexes.
		m_wrapContent.minIndex = -( m_paramList.Count - 1 );

		// N人より人数が多い時にスクロールバーを作る
		if( m_paramList.Count >= SHOW_USER_NUM ){
			m_wrapContent.forceShowScrollBar = true;
		}
		m_wrapContent.InitialSetup();

		#endregion
	}

	public void UpdateSeriesListPart( GameObject gobj, int index, int realIndex )
	{
		// For example, -3 becomes 3; an index out of range leaves the widget unchanged.
		realIndex = (realIndex<0) ? -realIndex : realIndex ;
		if( realIndex>=0 && realIndex<m_paramList.Count )
		{
			Dictionary<string, object> param = m_paramList[realIndex];
			UICommonWidget widget = gobj.GetComponent<UICommonWidget>();
			if( widget != null )
			{
				widget.UpdateData( param );
			}
		}
	}

	private void GetLoginStatus()
	{
		// Marks members online by setting Active on the GuildMemberData objects held in
		// m_paramList; user ids that are not in the list are skipped.
		System.Action<List<int>> callback = ( List<int> listuserIds ) =>
		{
			for( int i = 0; i < listuserIds.Count; i++ )
			{
				int userId = listuserIds[i];
				if( !m_paramIndex.ContainsKey( userId ) ){ continue; }

				if( m_paramList[ m_paramIndex[userId] ] != null &&
					m_paramList[ m_paramIndex[userId] ].ContainsKey( "GuildMember" ) )

				{
					GuildMemberData member = (GuildMemberData)m_paramList[ m_paramIndex[userId] ]["GuildMember"];
					if (member != null)
					{
						member.Active = true;
					}
				}
			}
		};

		ChatManager.Instance.GetOnlineGuildMember( callback );
	}

	#endregion
}
