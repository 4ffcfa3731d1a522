/*
 * Asks the user to confirm calling guild members. Initialize sets the return data to "cancel" and
 * collects members whose ids are in the guild manager's request list. It shows up to three as
 * member parts, a count label for any beyond three, and a push message chosen by push type; when
 * there is nobody to call, the send button is grayed. OnTapSend sends one request at a time.
 * Success records "success" and hides; failure passes the error code to a "refresh" callback taken
 * from the data. While the request is pending, Hide does nothing, so the popup stays until a reply
 * arrives.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 呼出モーダル
/// </summary>
public class PopupGuildCallConfirm : UIWindow {

	private const int				DISP_BROTHER_MAX		= 3;	// 表示ブラザー数

	#region Serialize Variables
	[Header("DisplayParameter")]

	[SerializeField] private GameObject[]	m_listPartBrothers;
	[SerializeField] private UILabel		m_dispMaxOverLabel;
	[SerializeField] private UILabel		m_pushMessageLabel;
	[SerializeField] private GameObject		m_pushMessageObj;
	[SerializeField] private GameObject		m_noReceiverObj;
	[SerializeField] private GameObject		m_pushBtn;
	#endregion Serialize Variables

	#region Properties

	private GuildManager GM { get { return Singleton<GuildManager>.Instance; } }

	#endregion Properties

	#region Local
	/// <summary>
	/// Set on send and cleared by either callback; it blocks repeat sends and closing.
	/// </summary>
	private bool isWaitAPI;	// APIリクエスト送り中
	#endregion Local

	#region Intialize Imp

	public override void Initialize( Dictionary<string, object> data, Action<Dictionary<string, object>> cb )
	{
		base.Initialize( data, cb );
		// Stays "cancel" unless the success callback overwrites it.
		AddToReturnData( "Response", "cancel" );

		//ブラザー表示計算
		List<GuildMemberData>	brotherDatas	= new List<GuildMemberData>();
		List<GuildMemberData>	members			= GM.GetMyGuildMembers( false );//ギルドメンバーデータ
		foreach( GuildMemberData member in members ){
			if( GM.IsContainsReqUserIdList(member.UserId) ){
				brotherDatas.Add( member );
			}
		}
		int sendCount	= brotherDatas.Count;//送信対象数
		Debug.Log( "will send Brother Count:" + sendCount );

		//ブラザー通知メッセージ
		if( m_pushMessageObj != null && m_noReceiverObj != null ){
			if( sendCount > 0 ){	// ブラザー表示
				m_pushMessageObj.SetActive( true );
				m_noReceiverObj.SetActive( false );
			}	else {				// ブラザーなし表示
				m_pushMessageObj.SetActive( false );
				m_noReceiverObj.SetActive( true );
				UIUtil.SetGray( m_pushBtn, true, true, true );
			}
		}

		//呼び出す相手を表示 あと[＋３？]
		if( m_dispMaxOverLabel != null ){
			// Five receivers give 2 and show the label; three or fewer give zero or less, and the
			// label is formatted but hidden.
			int	dispOverCount	= sendCount - DISP_BROTHER_MAX;
			m_dispMaxOverLabel.text	= string.Format( UIManager.LocalizeKey( "BROTHER_CALL_CONFIRM_OTHERS" ), dispOverCount );
			m_dispMaxOverLabel.gameObject.SetActive( dispOverCount > 0 );
		}

		//ブラザー通知に送信するテキスト
		if( m_pushMessageLabel != null ){
			//ブラザープッシュ文面変更
			GuildManager.PUSH_TYPE	pushType	= Singleton<GuildManager>.Instance.GetPushType();
			switch(pushType){
				case GuildManager.PUSH_TYPE.MULTI_BUY:
					m_pushMessageLabel.text = string.Format(
							UIManager.LocalizeKey( "PUSH_NOTIFICATION_BROTHER_CALL_MULTI" ),
							masterDataManager.Instance.userDataInfo.Name	);
					break;
				case GuildManager.PUSH_TYPE.EVENT:
					m_pushMessageLabel.text = string.Format(
							UIManager.LocalizeKey( "PUSH_NOTIFICATION_GUILD_EVENT_CALL" ),
							masterDataManager.Instance.userDataInfo.Name	);
					break;
				default:
					// Any other push type clears the message.
					m_pushMessageLabel.text = string.Empty;
					break;
			}
		}

		// Slots missing from the array or null are skipped, and slots past the receiver count are
		// hidden. Every other slot gets a member part loaded into it.
		for( int i = 0; i < DISP_BROTHER_MAX; i++ ) {
			//Widgetがセットされていなきゃ次へ
			if( m_listPartBrothers.Length <= i ||
				m_listPartBrothers[i] == null )		{ continue; }

			//表示数以下なら非表示なら次へ
			if( sendCount <= i ){
				m_listPartBrothers[i].SetActive( false );
				continue;
			}

			//ユーザー分非表示のパーツのため、リストパーツ自体はインスタンス
			Dictionary<string, object> listPartParam = new Dictionary<string, object>{
				{ "GuildMember", brotherDatas[i] },
				{ "viewType", ListPartGuildMember.VIEW_TYPE.CALL_CONFIRM },
			};
			UIManager.LoadCommonWidget( "ListPartGuildMember", listPartParam, m_listPartBrothers[i].transform, true );
		}
	}

	public override void OnFinal() {
		base.OnFinal();
	}

	public override void Hide() {
		// Keeps the popup open while the request is pending.
		if( isWaitAPI ) return;

		base.Hide();
	}
	#endregion Intialize Imp

	#region Event

	public void OnTapSend() {
		if( isWaitAPI ) return;

		isWaitAPI = true;
		// The callback method names are passed as strings and must match cbPushSuccess and
		// cbPushFail.
		APIAgent.Instance.Access( APIAccessId.ID.BROTHER_PUSH_MULTI_CALL, this, "cbPushSuccess", "cbPushFail", null, false );
	}

	private void cbPushSuccess() {
		isWaitAPI = false;
		AddToReturnData( "Response", "success" );
		Hide();
	}
	private void cbPushFail( APIAccessCallbackArgument _arg ) {
		// On failure the return data stays "cancel" and the popup stays open. The flag is cleared,
		// so send can be tapped again.
		var errorCode = _arg.m_oResult.GetErrorCode();
		var callback = GetData<Action<string>>( "refresh", null );
		if( callback != null ) {
			callback.Invoke( errorCode );
		}
		isWaitAPI = false;
	} 
	#endregion // Event

}
