/*
 * Prepares a chat API access and hands it to APIAgent. It resets state, stores the callbacks, ID
 * and parameters, and applies the options for the ID. It then chooses online or local access,
 * builds the request, marks itself ready and starts the access.
 */
using UnityEngine;

public class APIAccessChat : APIAccess
{

	//--------------------------------------
	// 実行系
	//--------------------------------------
	public override void SetAccess(APIAccessId.ID id,Component client,string strSuccessCB,string strErrorCB,APIAccessParameter param,bool isRetry = false)
	{
		//event用のリクエストをセットする
		Reset();
		base.SetAccess(client,strSuccessCB,strErrorCB);
		m_nId = id;
		m_oParam = param;
		SetOption(m_nId);
		//インターネットアクセス
		m_bIsOnline = APIAgent.Instance.IsOnline && !CheckOption(APIOption.LOCAL_ACCESS);
		ApiTimer_Start();
		//リクエスト情報セット
		if(!CheckOption(APIOption.EVENT_REQUEST) && !CheckOption(APIOption.REMOTE_REQUEST))
		{
			//特殊ケース以外はリクエスト情報セット
			APIAccessOnline.SetAccessRequest(m_oRequest,m_nId,m_oParam);
		}
		else
		{
			// Event and remote requests get no request data; the request is just marked as a local
			// success.
			m_oRequest.SetSuccessForLocal();
		}
		m_bIsRetryForError = isRetry;
		ApiTimer_DisplayTime(APIAccess.TimerState.SET_ACCESS_REQUEST);

		m_bIsReady = true; //通信準備完了
		//通信管理を開始
		APIAgent.Instance.StartAccess(this);
	}
}
