/*
 * Records, as bits in one integer, which one-time statuses the server has already saved, and sends
 * the save request for a status on demand. DoneRequest starts a coroutine that calls _DoneRequest
 * once a second until the requester is idle; it then sends the SAVE_ONCE_STATUS request and waits.
 * The success callback ORs the requested bit into the stored field, and the failure callback only
 * returns to idle. Instance creates its own GameObject on first use, and Awake keeps it across
 * scene loads.
 */
using UnityEngine;
using System.Collections;
using System.Diagnostics;

/// <summary>
/// 1回だけ実行するようなリクエストの管理用クラス.
/// </summary>
public sealed class OnceStatusRequester : MonoBehaviour
{
	public enum ONCE_REQUEST_BF
	{
		CLOUD_BACKUP_SUCCESS = 1 << 0,
	}

	private enum STAT
	{
		IDLE,
		WAIT_RES,
	}

	private const int CATEGORY_COMMON_ONCE_REQUEST = 1;

	
	private int m_onceRequestStatusBf;

	private int			 m_lastRequestStatusBf;
	
	private STAT			 m_state;

	static OnceStatusRequester s_instance;

	public static OnceStatusRequester Instance {
		get {
			if (s_instance == null) {
				CreateNewInstance();
			}
			return s_instance;
		}
	}

	public int OnceRequestStatusBf {
		get { return m_onceRequestStatusBf; }
		set { m_onceRequestStatusBf = value; }
	}

	void Awake()
	{
		s_instance = this;
		DontDestroyOnLoad(gameObject);

	}

	static void CreateNewInstance()
	{
		GameObject g = new GameObject("SINGLETON::OnceStatusRequester");
		s_instance = g.AddComponent<OnceStatusRequester>();
	}

	/// <summary>
	/// サーバにリクエストを投げなければならないか判定.
	/// </summary>
	/// <param name="onceReqBf"></param>
	/// <returns></returns>
	public bool IsNeedRequest(ONCE_REQUEST_BF onceReqBf)
	{
		// True unless every bit of the flag is already set; with the stored field at 1 and
		// CLOUD_BACKUP_SUCCESS (1), 1 & 1 == 1, so it returns false.
		return !((m_onceRequestStatusBf & (int)onceReqBf) == (int)onceReqBf);
	}

	public void DoneRequest(ONCE_REQUEST_BF onceReqBf)
	{
		StartCoroutine("CoDelayedDoneRequest", onceReqBf);
	}
	
	IEnumerator CoDelayedDoneRequest(ONCE_REQUEST_BF onceReqBf)
	{
		// Only one request can be in flight because m_lastRequestStatusBf holds a single value, so
		// a second DoneRequest waits here until a callback resets the state to IDLE.
		while (!_DoneRequest(onceReqBf))
		{
			yield return new WaitForSeconds(1.0f);
		}
	}

	bool _DoneRequest(ONCE_REQUEST_BF onceReqBf)
	{
		if (m_state != STAT.IDLE)
		{
			return false;
		}
		// Set before the API call so other coroutines see WAIT_RES and keep waiting.
		m_state = STAT.WAIT_RES;
		m_lastRequestStatusBf = (int)onceReqBf;
		APIAccessParameter parameter = new APIAccessParameter();
		parameter.m_parameterDictionary = new System.Collections.Generic.Dictionary<string, object>();
		parameter.m_parameterDictionary.Add("category", CATEGORY_COMMON_ONCE_REQUEST);
		parameter.m_parameterDictionary.Add("statusId", m_lastRequestStatusBf);
		
        // The callbacks are named by string, so renaming CbRequestSuccess or CbRequestFail means
        // changing these strings too.
        APIAgent.Instance.Access(APIAccessId.ID.SAVE_ONCE_STATUS, this, "CbRequestSuccess", "CbRequestFail", parameter, false);

		return true;
	}

	public void CbRequestSuccess()
	{
		m_onceRequestStatusBf |= m_lastRequestStatusBf;
		m_state = STAT.IDLE;
	}
	
	/// <summary>
	/// Nothing retries after a failure; the bit stays clear, so IsNeedRequest keeps returning true
	/// for it.
	/// </summary>
	public void CbRequestFail()
	{
		m_state = STAT.IDLE;
	}
	
	[Conditional("DEBUG_ONCE_STATUS_REQUESTER")]
	void _DebugLog( object message )
	{
		UnityEngine.Debug.Log("<color=green>[OnceRequester]" + message + "</color>");
	}

}
