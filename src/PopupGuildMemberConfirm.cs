/*
 * Confirmation popup for guild member actions: answering a join request, expelling a member,
 * cancelling an invite, or making a member leader or sub-leader. Initialize reads the member and
 * the confirm type, and Setup sets the texts and visible buttons and loads the member widget.
 * BtnAllow sends the API request that matches the type. Each success callback shows a toast,
 * returns isListReload true and closes the popup. cbReqFail hands the error to GuildManager.
 * m_isLock blocks repeated presses until a callback clears it.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class PopupGuildMemberConfirm : UIWindow
{
	/// <summary>
	/// NONE means no type was passed in; InterpretParam logs it as an error.
	/// </summary>
	public enum				CONFIRM_TYPE
	{
		NONE = 0,
		JOIN_REQ,
		EXPEL,
		INVITE_CANCEL,
		CHANGE_ROLE_LEADER,
		CHANGE_ROLE_SUBLEADER,
	}

	[SerializeField] UILabel			m_titleLabel			= null;
	[SerializeField] UILabel			m_detailLabel			= null;
	[SerializeField] GameObject			m_cautionObj			= null;
	[SerializeField] GameObject			m_btnYes				= null;
	[SerializeField] GameObject			m_btnNo					= null;
	[SerializeField] GameObject			m_btnAllow				= null;
	[SerializeField] GameObject			m_btnDeny				= null;
	[SerializeField] GameObject			m_rootWidgetGuildMember = null;
	
	/// <summary>
	/// Set by both button handlers and cleared by every API callback; it is not cleared on the
	/// paths that only close the popup.
	/// </summary>
	bool								m_isLock				= false;

	GuildMemberData						m_guildMember			= null;
	CONFIRM_TYPE						m_confirmType			= CONFIRM_TYPE.NONE;
	/// <summary>
	/// Remembers whether the join request was approved, so the success toast matches the answer
	/// sent.
	/// </summary>
	bool								m_isDecideRequest		= false;

	public override void Initialize (Dictionary<string, object> data, System.Action<Dictionary<string, object>> cb)
	{
		base.Initialize (data, cb);
		InterpretParam();
		Setup();
		// The lock is reset after Setup, so the popup accepts input once it is built.
		m_isLock = false;
	}
	public override void Hide()
	{
		base.Hide();

	}
	private void InterpretParam()
	{

		m_guildMember = UIUtil.GetData<GuildMemberData>(m_data, "GuildMember",	null);
		m_confirmType = UIUtil.GetData<CONFIRM_TYPE>(m_data, "confType",		CONFIRM_TYPE.NONE);
		if( CONFIRM_TYPE.NONE==m_confirmType)
		{
			Debug.LogError("need confType");
		}
	}

	private void	Setup()
	{
		// JOIN_REQ shows Allow/Deny and the other types show Yes/No. Only EXPEL shows the caution
		// text and greys out Yes for two seconds.
		bool isJoinRequest		= false;
		bool isEmergency		= false;
		bool isEmergencyComment	= false;

		if( m_confirmType == CONFIRM_TYPE.JOIN_REQ )
		{
			isJoinRequest	= true;

			m_titleLabel.text		= UIManager.LocalizeTitleKey("GUILD_JOIN_REPLY_CONFIRM");
			m_detailLabel.text		= UIManager.LocalizeKey( "GUILD_JOIN_REPLY_CONFIRM" );
		}
		else if( m_confirmType == CONFIRM_TYPE.EXPEL )
		{
			isEmergency				= true;
			isEmergencyComment		= true;

			m_titleLabel.text		= UIManager.LocalizeKey("GUILD_MENU_07");
			m_detailLabel.text		= UIManager.LocalizeKey("GUILD_MEMBER_REMOVE_CONFIRM");
		}
		else if( m_confirmType == CONFIRM_TYPE.INVITE_CANCEL )
		{
			m_titleLabel.text		= UIManager.LocalizeTitleKey("GUILD_RECRUIT_CANCEL_CONFIRM");
			m_detailLabel.text		= UIManager.LocalizeKey("GUILD_RECRUIT_CANCEL_CONFIRM");
		}
		else if( m_confirmType == CONFIRM_TYPE.CHANGE_ROLE_LEADER )
		{
			m_titleLabel.text		= UIManager.LocalizeKey("GUILD_MENU_03");
			m_detailLabel.text		= UIManager.LocalizeKey("GUILD_LEADER_CONFIRM");
		}
		else if( m_confirmType == CONFIRM_TYPE.CHANGE_ROLE_SUBLEADER )
		{
			m_titleLabel.text		= UIManager.LocalizeKey("GUILD_MENU_04");
			m_detailLabel.text		= UIManager.LocalizeKey("GUILD_SUBLEADER_CONFIRM");
		}


		m_btnAllow.SetActive(	isJoinRequest	);
		m_btnDeny.SetActive(	isJoinRequest	);
		m_btnYes.SetActive(	!isJoinRequest	);

		if( isEmergency )
		{
			UIUtil.SetDisableButtonWithLabel( m_btnYes, true, false, 0.6f, false );
			StartCoroutine( WaitDisableEnd( 2, m_btnYes ) );
		}

		m_btnNo.SetActive(		!isJoinRequest	);
		m_cautionObj.SetActive(	isEmergencyComment	);


		var initData = new Dictionary<string, object>()
		{
			{ "GuildMember",	m_guildMember },
			{ "viewType",		ListPartGuildMember.VIEW_TYPE.CONFIRM }
		};

		UIManager.LoadCommonWidget("ListPartGuildMember", initData,  m_rootWidgetGuildMember.transform);
	}

	/// <summary>
	/// Sends the request for the current type; JOIN_REQ sends an approval.
	/// </summary>
	public void	BtnAllow()
	{
		if( m_isLock ){	return;	}m_isLock = true;


		if( m_confirmType == CONFIRM_TYPE.JOIN_REQ )
		{
			RequestJoinReply(true);
		}
		else
		if( m_confirmType== CONFIRM_TYPE.EXPEL)
		{
			RequestExpel();
		}
		else
		if( m_confirmType == CONFIRM_TYPE.INVITE_CANCEL )
		{
			RequestInviteCancel();
		}
		else
		if( m_confirmType == CONFIRM_TYPE.CHANGE_ROLE_LEADER )
		{
			RequestChangeRole();
		}
		else
		if( m_confirmType == CONFIRM_TYPE.CHANGE_ROLE_SUBLEADER )
		{
			RequestChangeRole();
		}
	}
	/// <summary>
	/// JOIN_REQ sends a rejection; every other type just closes the popup.
	/// </summary>
	public void	BtnDeny()
	{
		if( m_isLock ){	return;	}m_isLock = true;
		

			if( m_confirmType == CONFIRM_TYPE.JOIN_REQ )
			{
				RequestJoinReply(false);
			}
			else
			if (m_confirmType == CONFIRM_TYPE.EXPEL)
			{
				Hide();
			}
			else
			if( m_confirmType == CONFIRM_TYPE.INVITE_CANCEL )
			{
				Hide();
			}
			else
			if( m_confirmType == CONFIRM_TYPE.CHANGE_ROLE_LEADER )
			{
				Hide();
			}
			else
			if( m_confirmType == CONFIRM_TYPE.CHANGE_ROLE_SUBLEADER )
			{
				Hide();
			}
	}

	private System.Collections.IEnumerator WaitDisableEnd( float waitTime, GameObject _btnObj )
	{
		yield return new WaitForSeconds(waitTime);
		UIUtil.SetDisableButtonWithLabel( _btnObj, false, false, 0.6f, false );
	}



	private void	RequestJoinReply(bool isDecide)
	{
		m_isLock	=	true;

		m_isDecideRequest	=   isDecide;

		var apiParam	=	new APIAccessParameter();
		apiParam.m_parameterDictionary	=	new Dictionary<string, System.Object>();
		apiParam.m_parameterDictionary.Add( "gdId",				Singleton<GuildManager>.Instance.GetMyGuild().GuildId);
		apiParam.m_parameterDictionary.Add( "tageUsrId",		m_guildMember.UserId);
		// The approval type is sent as 1 for approve and 2 for reject.
		apiParam.m_parameterDictionary.Add( "approvalT",		(APIAccessForGuild.APPROVAL_TYPE)(isDecide ? 1 :2));

		APIAgent.Instance.Access(	APIAccessId.ID.GUILD_JOIN_REPLY, this,
									"cbJoinReplySuccess", "cbReqFail",
									apiParam);
	}
	private void	cbJoinReplySuccess()
	{
		m_isLock		= false;

		if( m_isDecideRequest )
		{	GuildManager.ShowToast( UIManager.LocalizeKey("GUILD_JOIN_ALLOW_DONE") );	}
		else
		{	GuildManager.ShowToast( UIManager.LocalizeKey("GUILD_JOIN_DENY_DONE") );	}

		AddToReturnData("isListReload", true);
		Hide();
	}

	/// <summary>
	/// Clears the lock so the user can try again, and leaves error display and handling to
	/// GuildManager.
	/// </summary>
	private void	cbReqFail( object _cbarg=null )
	{
		m_isLock		= false;
		Singleton<GuildManager>.Instance.HandleAPIError( _cbarg, this, false );
	}


	private void	RequestExpel()
	{
		var apiParam	=	new APIAccessParameter();
		apiParam.m_parameterDictionary	=	new Dictionary<string, System.Object>();
		apiParam.m_parameterDictionary.Add( "gdId",			Singleton<GuildManager>.Instance.GetMyGuild().GuildId );
		apiParam.m_parameterDictionary.Add( "tageUsrId",	m_guildMember.UserId );

		APIAgent.Instance.Access(	APIAccessId.ID.GUILD_EXPEL, this,
									"cbExpelSuccess", "cbReqFail",
									apiParam);
	}
	private void	cbExpelSuccess()
	{
		m_isLock	= false;

		//	追放したユーザーをブラックリストに追加
		Singleton<ChatManager>.Instance.KickGuildMember( m_guildMember.UserId );

		//	おしらせ
		var toast  =UIManager.LocalizeKey("GUILD_EXPEL_DONE");
		GuildManager.ShowToast( toast );

		AddToReturnData("isListReload", true);
		Hide();
	}

	private void	RequestInviteCancel()
	{
		var apiParam	=	new APIAccessParameter();
		apiParam.m_parameterDictionary	=	new Dictionary<string, System.Object>();
		apiParam.m_parameterDictionary.Add( "gdId",			Singleton<GuildManager>.Instance.GetMyGuild().GuildId );
		apiParam.m_parameterDictionary.Add( "tageUsrId",	m_guildMember.UserId );

		APIAgent.Instance.Access(	APIAccessId.ID.GUILD_INVITE_CANCEL, this,
									"cbInviteCancelSuccess", "cbReqFail",
									apiParam);
	}
	private void	cbInviteCancelSuccess()
	{
		m_isLock	= false;

		//	おしらせ
		var toast  =UIManager.LocalizeKey("GUILD_INVITE_CANCEL_DONE");
		GuildManager.ShowToast( toast );

		AddToReturnData("isListReload", true);
		Hide();
	}

	/// <summary>
	/// Chooses the role and the success callback name from the confirm type; the role is sent to
	/// the API as an int.
	/// </summary>
	private void RequestChangeRole()
	{
		string					apiName			= string.Empty;
		GuildMemberData.ROLE	type			= GuildMemberData.ROLE.LEADER;
		if( m_confirmType == CONFIRM_TYPE.CHANGE_ROLE_LEADER )
		{
			type			= GuildMemberData.ROLE.LEADER;
			apiName			= "cbChangeLeaderSuccess";
		}
		else if( m_confirmType == CONFIRM_TYPE.CHANGE_ROLE_SUBLEADER )
		{
			type			= GuildMemberData.ROLE.SUBLEADER;
			apiName			= "cbChangeSubLeaderSuccess";
		}
		else
		{	Debug.LogError("m_confirmType is what's! what's!");	}

		var apiParam	=	new APIAccessParameter();
		apiParam.m_parameterDictionary	=	new Dictionary<string, System.Object>();
		apiParam.m_parameterDictionary.Add( "gdId",			Singleton<GuildManager>.Instance.GetMyGuild().GuildId);
		apiParam.m_parameterDictionary.Add( "tageUsrId",	m_guildMember.UserId);
		apiParam.m_parameterDictionary.Add( "roleT",		(int)type );

		APIAgent.Instance.Access(	APIAccessId.ID.GUILD_UPDATE_MEMBER_ROLE, this,
									apiName, "cbReqFail",
									apiParam);
	}

	private void	cbChangeLeaderSuccess()
	{
		m_isLock	= false;


		//	おしらせ
		var toast  =UIManager.LocalizeKey("GUILD_ROLECHG_LEADER_DONE");
		GuildManager.ShowToast( toast );

		AddToReturnData("isListReload", true);
		Hide();
	}
	private void	cbChangeSubLeaderSuccess()
	{
		m_isLock	= false;

		//	おしらせ
		var toast  =UIManager.LocalizeKey("GUILD_ROLECHG_SUBLEADER_DONE");
		GuildManager.ShowToast( toast );

		AddToReturnData("isListReload", true);
		Hide();
	}

}
