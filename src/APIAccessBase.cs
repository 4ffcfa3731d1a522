/*
 * Keeps the callback bookkeeping shared by API access objects. There is one main client component
 * with success and error method names, plus extra reserved clients keyed by API ID. SetAccess
 * stores the names and arms the error callback. Only a later SetCallbackForSuccess switches to the
 * success names, so a request that never records success reports the error name. CallbackForClient
 * closes the spinner and sends the chosen method name to the main client through Unity
 * SendMessage, then fires and removes the reserved callbacks. SetDialog shows the error modal, and
 * the lifecycle methods return inactive defaults for subclasses to override.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class APIAccessBase
{
	public static readonly int RETRY_LIMIT = 3;
	public static readonly string QUIT_BUTON_STR = "アプリを終了";

	//--------------------------------------
	// メンバー変数
	//--------------------------------------
	//コールバック用
	protected Component m_oClient;
	protected string m_strCallbackForSuccess;
	protected string m_strCallbackForError;
	protected string m_strCallbackForEnd;
	/// <summary>
	/// Increased on every SetDialog and set back to 0 by SetCallbackForSuccess, so it counts error
	/// dialogs shown since the last success.
	/// </summary>
	private int m_iRetryCnt;

	//予約コールバック用
	protected Dictionary<APIAccessId.ID,Component> m_oReserveClient = new Dictionary<APIAccessId.ID,Component>();
	protected Dictionary<APIAccessId.ID,string> m_strReserveForSuccess = new Dictionary<APIAccessId.ID,string>();
	protected Dictionary<APIAccessId.ID,string> m_strReserveForError = new Dictionary<APIAccessId.ID, string>();
	/// <summary>
	/// Method names that CallbackForClient fires, keyed by ID. They are filled from the success or
	/// error map, and each entry is removed once it has fired.
	/// </summary>
	protected Dictionary<APIAccessId.ID,string> m_strReserveForEnd = new Dictionary<APIAccessId.ID, string>();

	protected bool m_hasDownloadingContent;
	
	
	//--------------------------------------
	// 初期化
	//--------------------------------------
	public virtual void Reset()
	{
		// The collection runs only when a client was really set, so calling Reset on an idle
		// object forces no GC. It is also skipped while APIAgent's IsJsonGcOff is true.
		bool IsCleared = (m_oClient != null);
		m_oClient = null;
		m_strCallbackForSuccess = null;
		m_strCallbackForError = null;
		m_strCallbackForEnd = null;
		m_hasDownloadingContent = false;
		if(IsCleared && !APIAgent.Instance.IsJsonGcOff)
		{
			System.GC.Collect();
		}
	}

	public virtual void SetAccess(Component client,string strSuccessCB,string strErrorCB)
	{
		m_oClient = client;
		m_strCallbackForSuccess = strSuccessCB;
		m_strCallbackForError = strErrorCB;
		// Arming the error names first means any completion that never reaches
		// SetCallbackForSuccess is delivered as a failure.
		SetCallbackForError();
	}

	public void SetReserve(APIAccessId.ID id,Component client,string strSuccessCB,string strErrorCB)
	{
		// Calling this again with the same id overwrites the earlier client and names.
		m_oReserveClient[id] = client;
		m_strReserveForSuccess[id] = strSuccessCB;
		m_strReserveForError[id] = strErrorCB;
	}

	protected void SetCallbackForSuccess()
	{
		m_iRetryCnt = 0;
		m_strCallbackForEnd = m_strCallbackForSuccess;
		// Copies every reserved success name into the end map and overwrites the error name that
		// SetAccess put there for the same id.
		foreach(var id in m_strReserveForSuccess.Keys)
		{
			m_strReserveForEnd[id] = m_strReserveForSuccess[id];
		}
	}

	protected void SetCallbackForError()
	{
		m_strCallbackForEnd = m_strCallbackForError;
		foreach(var id in m_strReserveForError.Keys)
		{
			m_strReserveForEnd[id] = m_strReserveForError[id];
		}
	}	

	//--------------------------------------
	// API通信のライフサイクル
	//--------------------------------------
	public virtual bool IsValid()
	{
		return false;
	}

	public virtual bool IsBlockUI()
	{
		return false;
	}

	public virtual IEnumerator Update()
	{
		return null;
	}

	public void SetHasDownloadableContent(bool download)
	{
		m_hasDownloadingContent = download;
	}

	protected virtual void SetDialog(string strTitle, string strMess, string errorCode, System.Action<Dictionary<string, object>> act, bool isCloseBtnOn = true, bool isRetryBtn = false, bool isStoreBtn = false)
	{
		m_iRetryCnt++;
		
		// The text after a '|' is a contact target. For example "Failed|target" shows "Failed" and
		// uses "target" on confirm. Any further parts are ignored.
		string[] message = strMess.Split('|');

		var dic = new Dictionary<string, object> ();
		dic.Add ("Title", strTitle);
		dic.Add ("Message", message[0]);
		string modalMessageName = "ModalMessage";

		// In this branch isRetryBtn and isStoreBtn are ignored. The confirm button opens the mail
		// form for E-AL80 and opens message[1] as a URL for any other code, then runs the caller's
		// action.
		if (message.Length > 1)
		{
			dic.Add("ConfirmText", UIManager.LocalizeKey("HELP_BUTTON", "お問い合わせ"));
			var modal = UIManager.ShowModal ("ModalMessage", dic, (cb) =>
			{
				if (errorCode.Equals("E-AL80"))
				{
					NpSendMailController.OpenMailForm(message[1], string.Empty, string.Empty, null);
				}
				else
				{
					Application.OpenURL(message[1]);
				}
				
				act(cb);
			}, false);
			((UIWindow)modal).CloseOnOutsideTouch = false;
			
		}
		else
		{
			if (isRetryBtn)
			{
				dic.Add("ConfirmText", UIManager.LocalizeKey("RETRY_BTN", "リトライ"));
			}
			else if (isStoreBtn)
			{
				dic.Add("ConfirmText", UIManager.LocalizeKey("STORE_BTN", "ストアーへ"));
				dic.Add("NeedUpdateHowTo", true);
				dic.Add("LockClose", true);

				// The store case switches to the update modal and closes the spinner, because this
				// dialog can lock closing.
				modalMessageName = "ModalUpdateMessage";
				UIManager.CloseOverlay("SpinnerBottomLeft");
			}
			var modal = UIManager.ShowModal (modalMessageName, dic, act, false);
			((UIWindow)modal).CloseOnOutsideTouch = false;
		}

		// This runs after every dialog. The flag becomes true only for E-GA05 and is set false by
		// any other code.
		masterDataManager.Instance.gachaData.isDataReload = APIAccessCheckError.CheckErrorCodeGachaEnd(errorCode);
	}

	protected virtual void CallbackForClient()
	{
		UIManager.CloseOverlay ("SpinnerBottomLeft");
		
		//コールしているクライアントにコールバックメッセージを返す
		if (m_oClient != null && m_strCallbackForEnd != null)
		{
			//APIアクセスのコールバック
			APIAccessCallbackArgument args = new APIAccessCallbackArgument(APIAccessId.ID.NONE,null);
			// The argument always carries ID NONE and a null result.
			m_oClient.SendMessage(m_strCallbackForEnd, args);
		}

		//予約コールバックの発火
		foreach(var id in new List<APIAccessId.ID>(m_strReserveForEnd.Keys))
		{
			// The reserved success and error names are kept, but the client entry is removed. A
			// reserved id fires again only after a new SetReserve.
			if(m_oReserveClient.ContainsKey(id) && m_oReserveClient[id] != null && m_strReserveForEnd[id] != null)
			{
				m_oReserveClient[id].SendMessage(m_strReserveForEnd[id]);
				m_oReserveClient.Remove(id);
				m_strReserveForEnd.Remove(id);
			}
		}
	}
}
