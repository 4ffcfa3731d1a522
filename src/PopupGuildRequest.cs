/*
 * Confirms one of three guild actions before sending it: asking to join a guild, withdrawing such
 * a request, or answering a guild invitation. Initialize takes the guild as GuildData or as a
 * GuildId, the ReqType and an optional target user; a bare id first fetches the guild through
 * GUILD_INFO, then Setup fills the title, message, buttons, a guild list part and the user
 * profile. BtnDecide and BtnCancel send the matching API call, and the callbacks put "done" and
 * "cbType" into the return data for the caller before closing. m_isLock blocks closing and both
 * buttons while a request is pending.
 */
using UnityEngine;

using System;
using System.Collections.Generic;

// ---------------------------------------------
//	ギルドリクエスト系確認画面（確認メッセージ）
// ---------------------------------------------
public class PopupGuildRequest : UIWindow
{
	public enum REQUEST_TYPE
	{
		NONE,
		JOIN_REQ,		// 加入申請
		JOIN_CANCEL,	// 加入申請キャンセル
		INVITE_REPLY,	// ギルド招待リプライ
	}

	private int MyUserId { get { return masterDataManager.Instance.userDataInfo.UserId ; } }
	
	[SerializeField] private UILabel m_titleLabel;
	[SerializeField] private UILabel m_confirmLabel;
	[SerializeField] private GameObject m_infoObj;	
	[SerializeField] private GameObject m_btnNo;
	[SerializeField] private GameObject m_btnDeny;

	[SerializeField] private UILabel m_labelBtnYes;

	[Header( "pos setting" )]
	[SerializeField] private Vector2[] m_guildPartsPosList;
	[SerializeField] private GameObject m_guildPartsRoot;

	[SerializeField] [Header( "user profile" )] private GameObject m_userProfObj;
	[SerializeField] private UILabel m_userNameLabel;
	[SerializeField] private UILabel m_userRankLabel;
	[SerializeField] private UISprite m_userNameFrame;
	[SerializeField] private GameObject m_rootMonsterIcon;

	private GuildData m_guildData = null;
	private int m_guildId;
	private REQUEST_TYPE m_reqType = REQUEST_TYPE.NONE;
	private userData m_targetUserData = null;

	private bool m_isLock = false;

	// ================================================================
	
	public override void Initialize(Dictionary<string, object> data, Action<Dictionary<string, object>> cb)
	{
		base.Initialize( data, cb );

		// Guild Data
		m_guildData = UIUtil.GetData<GuildData>( data, "GuildData" );
		m_guildId = UIUtil.GetData<int>( data, "GuildId", 0 );
		// request type
		m_reqType = UIUtil.GetData<REQUEST_TYPE>( data, "ReqType", REQUEST_TYPE.NONE );
		// Target user
		m_targetUserData = UIUtil.GetData<userData>( data, "UserData" );

		// At least one way to identify the guild and a real request type are needed; otherwise the
		// popup closes at once.
		if( ( m_guildData == null && m_guildId == 0 ) || m_reqType == REQUEST_TYPE.NONE )
		{
			// 渡されてこないので終了
			Hide();
			return;
		}

		// Target user profile hide
		m_userProfObj.SetActive( false );

		m_isLock = false; 

		// ギルドリスト情報からの表示の場合ギルド情報のリクエストなし
		if( m_guildData != null )
		{
			Setup();
		}
		else
		{
			RequestGuildInfo();
		}
	}

	public override void Hide()
	{
		if( m_isLock == true )
		{
			return;
		}

		base.Hide();
	}

    // ================================================================
	private void RequestGuildInfo()
	{
		if( m_isLock == true )
		{
			return;
		}
		m_isLock = true;

		var param = new APIAccessParameter();
		param.m_parameterDictionary = new Dictionary<string, object>();
		param.m_parameterDictionary.Add( "gdId", m_guildId );
		// The guild is fetched as another player's guild, which is why the success handler reads
		// GetOtherGuild.
		param.m_parameterDictionary.Add( "isSelf", false );
		param.m_parameterDictionary.Add( "addMLReq", false );
		param.m_parameterDictionary.Add( "addALReq", false );

		APIAgent.Instance.Access( APIAccessId.ID.GUILD_INFO, this, "cbReqGuildInfoSuccess", "cbReqGuildInfoFail", param );
	}
	private void cbReqGuildInfoSuccess()
	{
		// The lock is cleared before Setup or Hide, since Hide returns early while it is set.
		m_isLock = false;

		// 表示ギルド情報の読み込み
		m_guildData = GuildManager.Instance.GetOtherGuild();

		Setup();
	}
	private void cbReqGuildInfoFail( object _cbarg = null )
	{
		m_isLock = false;

		// Closing comes before the error handling, and works only because the lock was cleared
		// just above.
		Hide();

		GuildManager.Instance.HandleAPIError( _cbarg, this, true );
	}

	private void Setup()
	{
		string titleStr = string.Empty;
		string mesgStr = string.Empty;
		string okBtnStr = string.Empty;

		switch( m_reqType )
		{
		case REQUEST_TYPE.JOIN_REQ:
			// Only the title varies with whether a target user was given; the message and button
			// text are the same either way.
			if( m_targetUserData == null )
			{
				// ギルドからの加入申請
				titleStr = UIManager.LocalizeKey( "GUILD_REQUEST_TITLE" );
			}
			else
			{
				// プレイヤーからの加入申請
				titleStr = UIManager.LocalizeKey( "GUILD_REQUEST_TITLE_PLAYER" );
			}
			// Guilds that accept automatically get a different confirmation text, since joining
			// them takes effect at once.
			mesgStr = UIManager.LocalizeKey( m_guildData.IsAutoAccept ? "GUILD_REQUEST_CONFIRM_AUTO" : "GUILD_REQUEST_COMFIRM" );
			okBtnStr = UIManager.LocalizeKey( "TEXT_YES" );		
			break;
		case REQUEST_TYPE.JOIN_CANCEL:
			titleStr = UIManager.LocalizeKey( "GUILD_REQUEST_TITLE_CANCEL" );
			mesgStr = UIManager.LocalizeKey( "GUILD_REQUEST_COMFIRM_CANCEL" );
			okBtnStr = UIManager.LocalizeKey( "TEXT_YES" );
			break;
		case REQUEST_TYPE.INVITE_REPLY:
			titleStr = UIManager.LocalizeKey( "GUILD_INVITE_TITLE" );
			mesgStr = UIManager.LocalizeKey( "GUILD_JOIN_REPLY_CONFIRM" );
			okBtnStr = UIManager.LocalizeKey( "USER_PROFILE_TO_GUILD_PROFILE" );
			break;
		}

		// An invitation reply shows a Deny button in place of No, because its cancel action sends
		// a refusal rather than just closing.
		m_btnNo.SetActive( m_reqType != REQUEST_TYPE.INVITE_REPLY );
		m_btnDeny.SetActive( m_reqType == REQUEST_TYPE.INVITE_REPLY );
		m_titleLabel.text = titleStr;
		m_confirmLabel.text = mesgStr;
		m_labelBtnYes.text = okBtnStr;

		// リスト生成
		if( m_infoObj )
		{
			Dictionary<string, object> param = new Dictionary<string, object>()
			{
				{ "GuildData", m_guildData },
				{ "viewType", ListPartGuild.VIEW_TYPE.CONFIRM },
			};

			// targetがある場合
			if( m_targetUserData != null )
			{
				// The guild part receives the target user only when one was given.
				param[ "UserData" ] = m_targetUserData;
			}

			ListPartGuild tmpList = ( ListPartGuild )UIManager.LoadCommonWidget( "ListPartGuild", param );
			// The widget is created free and then parented under m_infoObj.
			NGUITools.AddChildWithoutInstantiate( m_infoObj, tmpList.gameObject );
		}

		// ユーザープロフィール
		SetupUserProfile();
	}

	// ユーザープロフィール情報表示
	private void SetupUserProfile()
	{
		if( m_targetUserData != null )
		{
			// user profile dsiplay
			m_userProfObj.SetActive( true );

			// user data
			m_userNameLabel.text = m_targetUserData.Name;
			m_userRankLabel.text = m_targetUserData.Lv.ToString();

			// user frame
			m_userNameFrame.spriteName = UserFrame.GetNameFrameSprite( m_targetUserData.FrameId );

			// leaderMonster
			MonsterIconLight iconLight = ( MonsterIconLight )UIManager.LoadCommonWidget( "WidgetMonsterIconLight", null, m_rootMonsterIcon.transform );
			if( iconLight != null )
			{
				// The icon is filled only when master data exists for the leader monster; an
				// unawakened leader gets attribute 0 for its border.
				monsterMasterData masterData = masterDataManager.Instance.getMonsterMasterData( m_targetUserData.LeaderMonster.MonsterId );
				if( masterData != null )
				{
					iconLight.SetMonster( m_targetUserData.LeaderMonster );
					MonsterManager.SetMonsterBorderTexture( m_targetUserData.LeaderMonster.MonsterAwakend ? masterData.Attribute : 0, iconLight.MonsterBorder, iconLight.MonsterKakusei, m_targetUserData.LeaderMonster.MonsterExUnlock );
				}
			}

			// ギルド情報の上位置
			Util.SetLocalY( m_guildPartsRoot.transform, m_guildPartsPosList[ 1 ].y );
		}
		else
		{
			m_userProfObj.SetActive( false );

			// ギルド情報の下位置
			Util.SetLocalY( m_guildPartsRoot.transform, m_guildPartsPosList[ 0 ].y );
		}
	}

	//==========================================================================
	// ボタン関連
	public void BtnDecide()
	{
		if( m_isLock == true )
		{
			return;
		}
		// Locked here and cleared in cbReqSuccess or cbReqFail, which stops a second tap from
		// sending the request twice.
		m_isLock = true;

		var param = new APIAccessParameter();
		param.m_parameterDictionary = new Dictionary<string, object>();

		if( m_reqType == REQUEST_TYPE.JOIN_REQ )
		{
			// 加入申請
			param.m_parameterDictionary.Add( "gdId", m_guildData.GuildId );
			// The player's own id is sent as the target user of the join request.
			param.m_parameterDictionary.Add( "tageUsrId", MyUserId );
			
			APIAgent.Instance.Access( APIAccessId.ID.GUILD_JOIN_REQUEST, this, "cbReqSuccess", "cbReqFail", param );
		}
		else if( m_reqType == REQUEST_TYPE.JOIN_CANCEL )
		{
			// 加入申請キャンセル
			param.m_parameterDictionary.Add( "gdId", m_guildData.GuildId );

			APIAgent.Instance.Access( APIAccessId.ID.GUILD_JOIN_CANCEL, this, "cbReqSuccess", "cbReqFail", param );
		}
		else if( m_reqType == REQUEST_TYPE.INVITE_REPLY )
		{
			// リプライ
			param.m_parameterDictionary.Add( "gdId", m_guildData.GuildId );
			param.m_parameterDictionary.Add( "approvalT", APIAccessForGuild.APPROVAL_TYPE.ALLOW );

			APIAgent.Instance.Access( APIAccessId.ID.GUILD_INVITE_REPLY, this, "cbReqSuccess", "cbReqFail", param );
		}
	}

	public void BtnCancel()
	{
		if( m_isLock == true )
		{
			return;
		}

		var param = new APIAccessParameter();
		param.m_parameterDictionary = new Dictionary<string, object>();

		// For the two join types the cancel button only closes; nothing is sent to the server.
		if( m_reqType == REQUEST_TYPE.JOIN_REQ )
		{
			// とくになし
			Hide();
		}
		else if( m_reqType == REQUEST_TYPE.JOIN_CANCEL )
		{
			Hide();
		}
		else if( m_reqType == REQUEST_TYPE.INVITE_REPLY )
		{
			// Only the invitation refusal sends a request, so only this branch takes the lock.
			m_isLock = true;

			// 拒否
			param.m_parameterDictionary.Add( "gdId", m_guildData.GuildId );
			param.m_parameterDictionary.Add( "approvalT", APIAccessForGuild.APPROVAL_TYPE.DENY );

			// A successful refusal goes to cbReqCancelSuccess rather than cbReqSuccess, while
			// failure shares cbReqFail.
			APIAgent.Instance.Access( APIAccessId.ID.GUILD_INVITE_REPLY, this, "cbReqCancelSuccess", "cbReqFail", param );
		}
	}

	// 成功
	private void cbReqSuccess()
	{
		m_isLock = false;

		// "done" is recorded for every successful request, whatever the type.
		AddToReturnData( "done", true );

		if( m_reqType == REQUEST_TYPE.JOIN_REQ )
		{
			// 参加リクエスト結果表示
			switch( GuildManager.Instance.GuildJoinReqResult )
			{
			case GuildManager.RESULT_JOIN_REQ_TYPE.WAIT_ACCEPT:
				// リクエスト成功
				AddToReturnData( "cbType", ListPartGuild.CB_TYPE.DATACHG );
				GuildManager.ShowToast( UIManager.LocalizeKey( "GUILD_JOIN_REQ_DONE" ) );
				break;
			// An instant join changes the player's guild, so the caller is told GUILDCHG rather
			// than DATACHG.
			case GuildManager.RESULT_JOIN_REQ_TYPE.AUTO_JOINED:
				// 自動加入完了
				AddToReturnData( "cbType", ListPartGuild.CB_TYPE.GUILDCHG );

				// ギルドチャットルーム加入
				string chId = masterDataManager.Instance.userDataInfo.GuildRoomId;
				// The chat room is joined and shown only when the user data already holds a room
				// id.
				if( string.IsNullOrEmpty( chId ) == false )
				{
					ChatManager.Instance.JoinGuildChat( chId, roomData : GuildManager.Instance.GetActiveData() );

					// ギルドチャットを画面表示
					ChatManager.Instance.ShowOverlayChat();
					ChatManager.Instance.SetGuilBtnSlected();
				}

				// 加入完了表示
				GuildManager.ShowToast( UIManager.LocalizeKey( "GUILD_JOIN_DONE" ), () =>
				{
					// 新規加入者用チュートリアル表示確認
					if( GuildManager.Instance.CanShowGuildTop() == true )
					{
						UIManager.HideAllModals();
						GuildManager.ShowGuildTop();
					}
					else
					{
						// いまいち表示処理できなかったのでフラグONで後ほど処理
						TeldevoPrefs.SetInt( TeldevoPrefs.GKEY.GUILD_NEED_JOINER_TUTO, 1 );
						TeldevoPrefs.Save();
					}
				} );
				break;
			}

			Hide();
		}
		else if( m_reqType == REQUEST_TYPE.JOIN_CANCEL )
		{
			// リクエストキャンセル
			AddToReturnData( "cbType", ListPartGuild.CB_TYPE.DATACHG );
			GuildManager.ShowToast( UIManager.LocalizeKey( "GUILD_JOIN_REQ_CANCEL_DONE" ) );
			Hide();
		}
		else if( m_reqType == REQUEST_TYPE.INVITE_REPLY )
		{
			// ギルド招待処理
			AddToReturnData( "cbType", ListPartGuild.CB_TYPE.GUILDCHG );

			// ギルドチャットルーム加入
			string chId = masterDataManager.Instance.userDataInfo.GuildRoomId;
			if( string.IsNullOrEmpty( chId ) == false )
			{
				ChatManager.Instance.JoinGuildChat( chId, roomData : GuildManager.Instance.GetActiveData() );

				// ギルドチャットを画面表示
				ChatManager.Instance.ShowOverlayChat();
				ChatManager.Instance.SetGuilBtnSlected();
			}

			// ギルド加入完了トースト
			GuildManager.ShowToast( UIManager.LocalizeKey( "GUILD_JOIN_DONE" ) );

			Hide();
		}
	}
	private void cbReqCancelSuccess()
	{
		m_isLock = false;

		// 親側データ変更
		AddToReturnData( "cbType", ListPartGuild.CB_TYPE.DATACHG );

		if( m_reqType == REQUEST_TYPE.INVITE_REPLY )
		{
			// 拒否
			Hide();
		}
		else
		{
			// Reached only if this handler were used for a type other than the invitation refusal.
			Debug.LogError( "unsupport " + m_reqType );
		}
	}
	// 失敗
	private void cbReqFail()
	{
		m_isLock = false;

		// A failed invitation reply still tells the caller its data changed and closes; the join
		// types stay open with the lock cleared, so the player can try again.
		if( m_reqType == REQUEST_TYPE.INVITE_REPLY )
		{
			// 親側データ変更
			AddToReturnData( "cbType", ListPartGuild.CB_TYPE.DATACHG );
			Hide();
		}
	}
}
