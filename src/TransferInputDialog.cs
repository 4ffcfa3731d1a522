/*
 * Lets the player enter a transfer user code and a transfer code, and sends them to the server.
 * InputButton cancels pending first-run work and logs in through OAuth if needed; runCode then
 * reads and checks both fields before sending the request. SendOK wipes the local game data and
 * the weapon list and opens the completion or close popup; SendFail only releases the lock.
 */
using System;
using UnityEngine;

///////////////////////////////////////////////////////////////////////
///	引継ぎアカウント登録ポップアップ
/// 引継ぎIDとパスコードを入力させるポップアップ。
///////////////////////////////////////////////////////////////////////
public class TransferInputDialog : UIWindow 
{
	#region 変数

	/// <summary>
	/// APIアクセス中
	/// </summary>
	private bool m_apiLock = false;

	#endregion

 
	#region 外部リンク

	// Inputボタン押下
	public void InputButton()
	{
		if( m_apiLock == true ){
			return;
		}

		// 復帰命令キャンセル
		Singleton<FirstExecManager>.Instance.cancelRewardCodeSend();
		Singleton<FirstExecManager>.Instance.cancelForceTransit(true);

		// When OAuth is not ready, runCode runs from cbSuccessForOAuth instead; if OAuth fails,
		// nothing is sent and the button can be pressed again.
		if( !NpOAuthController.isInitialized() ){
			APIAgent.Instance.AccessOAuth( this, "cbSuccessForOAuth", "cbErrorForOAuth" );
		}else{
			runCode();
		}
	}

	/// <summary>
	/// OAuth Init AccessOAuth時のサーバ通信失敗時のみコールバックされます
	/// </summary>
	public void cbErrorForOAuth(){
		//コールバック失敗してもinitで通信してないだけで、initできていれば次回OAuthは有効なので、対処しない。
	}

	/// <summary>
	/// OAuth Init AccessOAuth時のサーバ通信成功時のみコールバックされます
	/// </summary>
	public void cbSuccessForOAuth(){
		runCode();
	}

	private void runCode(){
		string transUserCode = GameObject.Find("Box_Txt_ID").GetComponent<UILabel>().text;
		string transferCode = GameObject.Find("Box_Txt_Code").GetComponent<UILabel>().text;

		// Both codes must be 1 to 20 characters long; otherwise nothing is sent and no message is
		// shown.
		if(IsValid(transUserCode, 20) && IsValid(transferCode, 20))
		{
			APIAccessParameter param = new APIAccessParameter();
			
			param.m_oStrTransferUserCode = transUserCode;		// ユーザーコード
			param.m_oStrTransferCode = transferCode;			// 引継ぎ用アカウントのパスワード

			// Held from here until SendFail; SendOK does not clear it.
			m_apiLock = true;
			APIAgent.Instance.Access( APIAccessId.ID.SYSTEM_SEND_TRANSFER_CODE, this, "SendOK", "SendFail", param );
		}
	}

	public void SendFail()
	{
		m_apiLock = false;

		//引継ぎ処理で失敗は失敗だが対処は何もしていないようです
		return;
	}

	public void SendOK()
	{
		CloudDataManager.DestroyGameData();

		//複数回の引継ぎ対策
		Singleton<WeaponManager>.Instance.TW_Clear_WeaponDataList();
		if( masterDataManager.Instance.isEnableCloudBackup ) {
			// ポップアップ作成(成功)
			UIManager.ShowModal("PopupTransferIdComplete");
		}else{
			UIManager.ShowModal("PopupTransferClose");
	 	}
	}


	//文字列チェック
	public bool IsValid(string text, int maxLength)
	{
		bool ret = true;

		// For example, null or an empty string fails, a 21-character string fails with maxLength
		// 20, and a 20-character string passes.
		if(String.IsNullOrEmpty(text))	{ ret = false; }
		else if(text.Length > maxLength){ ret = false; }

		return ret;
	}


	// Backボタン押下
	public void BackButton()
	{
		OnBack();
	}

	#endregion

}
