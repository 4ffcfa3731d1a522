/*
 * Lets the player enter an invite code and sends it to the server with SOCIAL_INVITE_REGIST. When
 * the response arrives, the registration status left in social data picks a success,
 * INVITE_INPUT_OVERLAP or failure message. A lock flag stops a second send while a request is
 * pending.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// 초대 코드 입력 모달
/// </summary>
public class ModalInviteCodeInput : UIWindow {

	/// <summary>
	/// 初期化
	/// </summary>
	/// <param name="data">데이타</param>
	/// <param name="cb">callback</param>
	public override void Initialize( Dictionary<string, object> data, System.Action<Dictionary<string, object>> cb ) {
		base.Initialize( data, cb );
	}


	[SerializeField]
	private UILabel inputCode = null;

	/// <summary>
	/// Set by OnSendCode and cleared by either callback.
	/// </summary>
	bool isLock = false;

	public void OnSendCode() {
		if( isLock ) return;
		isLock = true;

		APIAccessParameter param = new APIAccessParameter();
		// The label text is sent as the request's transfer code.
		param.m_oStrTransferCode = inputCode.text;
		// The API agent calls back by name, so these strings must match the callback methods.
		APIAgent.Instance.Access( APIAccessId.ID.SOCIAL_INVITE_REGIST, this, "AccessCb","ErrorCb",param);
	}

	void AccessCb() {
		SocialData socialData = masterDataManager.Instance.socialData;
		
		// Statuses 1 and 2 close the modal once the message is dismissed, status 0 keeps it open
		// for another try, and any other value shows no message.
		if( socialData.inviteRegistStatus == 1 ) {
			Dictionary<string, object> messageData = new Dictionary<string, object>();
			messageData.Add("Title", UIManager.LocalizeTitleKey("INVITE_INPUT_SUCCESS") );
			messageData.Add("Message", UIManager.LocalizeKey("INVITE_INPUT_SUCCESS") );
			UIManager.ShowModal( "ModalMessage", messageData, (cb) => {
				Hide();
			} );
		}
		else if( socialData.inviteRegistStatus == 2 ) {
			Dictionary<string, object> messageData = new Dictionary<string, object>();
			messageData.Add("Title", UIManager.LocalizeTitleKey("INVITE_INPUT_OVERLAP") );
			messageData.Add("Message", UIManager.LocalizeKey("INVITE_INPUT_OVERLAP") );
			UIManager.ShowModal( "ModalMessage", messageData, (cb) => {
				Hide();
			} );
		}
		else if( socialData.inviteRegistStatus == 0 ) {
			Dictionary<string, object> messageData = new Dictionary<string, object>();
			messageData.Add("Title", UIManager.LocalizeTitleKey("INVITE_INPUT_FAILURE") );
			messageData.Add("Message", UIManager.LocalizeKey("INVITE_INPUT_FAILURE") );
			UIManager.ShowModal( "ModalMessage", messageData, null );
		}

		// The lock is released as soon as the message is opened, not when it is dismissed.
		isLock = false;
	}

	void ErrorCb() {
		isLock = false;
	}
}
