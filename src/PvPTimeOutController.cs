/*
 * Keeps two kinds of clock, both in Time.realtimeSinceStartup seconds: m_checkMeStartTime for the
 * player's own echo, and m_otherCheckTime for each opponent. StartPingPongMe loads the limits and
 * starts a loop that sends check messages every ping interval while the socket is connected and
 * checking is on; am_i_Receive moves the clocks forward when checks arrive. Update,
 * ResumFromBackGround and the network-loss coroutine compare the clocks against the limits. Every
 * failure goes through CallTimeOut, which keeps only the first. UseTimeOut arms the checks and
 * restarts every clock; ResetTimeOutController clears the state for the next match.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Times out a PvP match as RumbleTimeOutController does a rumble: pings itself and the opponents
/// through PvPSystem.Socket, watches the replies, the background time of both sides and the
/// network, and reports the first failure once through CallTimeOut into PvPSystem.PvPInfo.
/// </summary>
public class PvPTimeOutController : MonoBehaviour
{
	public class PvPStateKey
	{
		/// <summary>
		/// Single-letter keys used on the wire; they must match the peer.
		/// </summary>
		public static string ME_CHECK		= "M";
		public static string OTHER_CHECK	= "O";
	}

	float m_checkMeStartTime;
	/// <summary>
	/// StartPingPongMe overwrites these -1 values with the configured or default limits.
	/// </summary>
	float m_PingPongTime = -1f;
	float m_TimeOut = -1f;
	float m_BackGroundCloseTime = -1f;
	/// <summary>
	/// This extra grace is added to an opponent's background limit; it starts at 0 and changes only
	/// through ChangeBackGroundTime.
	/// </summary>
	float m_BackGroundMarginTime = 0f;
	/// <summary>
	/// -1 means no background start time is recorded.
	/// </summary>
	float m_BackGroundStartTime = -1f;
	bool m_useTimeOut = false;
	bool m_isBackGround = false;
	bool m_isCalledTimeOut = false;
	/// <summary>
	/// -1 while no network loss is being timed; otherwise it holds the moment the loss was first
	/// seen.
	/// </summary>
	float m_networkDeadStartTime = -1f;

	// 相手ごとの最後に届いた時刻とバックグラウンドに入った時刻
	Dictionary<int, float> m_otherCheckTime = new Dictionary<int, float>();
	Dictionary<int, float> m_otherBackGroundTime = new Dictionary<int, float>();

	/// <summary>
	/// タイムアウトを通知済みか
	/// </summary>
	public bool IsCalledTimeOut
	{
		get { return m_isCalledTimeOut; }
	}

	public void StartPingPongMe()
	{
		m_PingPongTime = masterDataManager.Instance.userTemporary.m_SocketTimeData.PvP.HostKeepAliveSec;
		m_TimeOut = masterDataManager.Instance.userTemporary.m_SocketTimeData.PvP.TimeOutSec;
		m_BackGroundCloseTime = masterDataManager.Instance.userTemporary.m_SocketTimeData.PvP.BackGroundLimit;
		// Configured values of zero or below fall back to defaults: 45 s background, 5 s ping, 30
		// s timeout.
		if (m_BackGroundCloseTime <= 0f)
		{ m_BackGroundCloseTime = 45f; }
		if (m_PingPongTime <= 0f)
		{ m_PingPongTime = 5f; }
		if (m_TimeOut <= 0f)
		{ m_TimeOut = 30f; }

		m_checkMeStartTime = Time.realtimeSinceStartup;
		if (PvPSystem.Socket != null)
		{
			// The handler is registered only when a socket exists; without one, the ping loop also
			// ends at once.
			PvPSystem.Socket.addReceiveAction(am_i_Receive);
		}
		StartCoroutine("_StartPingPong");
	}

	/// <summary>
	/// 相手の生存確認を始める
	/// </summary>
	public void StartPingPongToOther(int _userID)
	{
		m_otherCheckTime[_userID] = Time.realtimeSinceStartup;
		// A re-added opponent gets a fresh clock and loses any old background mark.
		m_otherBackGroundTime.Remove(_userID);
	}

	IEnumerator _StartPingPong()
	{
		while (PvPSystem.Socket != null && PvPSystem.Socket.IsConnected)
		{
			// Sending pauses while checks are off or the app is in the background, but the loop
			// keeps waiting, so it resumes without a restart.
			if (m_useTimeOut && !m_isBackGround)
			{
				send_check(PvPStateKey.ME_CHECK, new List<int> { PvPSystem.Instance.UserID });
				if (m_otherCheckTime.Count > 0)
				{
					// All tracked opponents are addressed in one OTHER_CHECK message.
					send_check(PvPStateKey.OTHER_CHECK, new List<int>(m_otherCheckTime.Keys));
				}
			}
			yield return new WaitForSeconds(m_PingPongTime);
		}
	}

	void send_check(string _key, List<int> _to)
	{
		int userID = PvPSystem.Instance.UserID;
		Message message = new Message(SendCategory.SEND_ONCE, null, null, userID, PvPSystem.PvPInfo.CurrentSocketIndexType);
		for (int i = 0; i < _to.Count; i++)
		{
			message.socketAddToList(_to[i].ToString());
		}
		// The payload is just the key with value 1, which is what am_i_Receive looks for.
		message.socketAddDataList(_key, 1);
		PvPSystem.Socket.Send(message);
	}

	void am_i_Receive(JSONObject data)
	{
		if (data == null)
		{ return; }
		float now = Time.realtimeSinceStartup;
		if (data[PvPStateKey.ME_CHECK] != null && data.GetInt(PvPStateKey.ME_CHECK) == 1)
		{
			// Each received check value of 1 restarts the timeout clock.
			m_checkMeStartTime = now;
		}
		if (data[PvPStateKey.OTHER_CHECK] != null && data.GetInt(PvPStateKey.OTHER_CHECK) == 1)
		{
			int from = data.GetInt("from", 0);
			// Checks from user IDs not registered through StartPingPongToOther are ignored and add
			// no entries.
			if (m_otherCheckTime.ContainsKey(from))
			{
				m_otherCheckTime[from] = now;
			}
		}
	}

	/// <summary>
	/// タイムアウト判定を使う(時計は今から数える)
	/// </summary>
	public void UseTimeOut()
	{
		float now = Time.realtimeSinceStartup;
		m_useTimeOut = true;
		m_checkMeStartTime = now;
		// The keys are copied first because changing a dictionary while enumerating it throws.
		List<int> others = new List<int>(m_otherCheckTime.Keys);
		for (int i = 0; i < others.Count; i++)
		{
			m_otherCheckTime[others[i]] = now;
		}
	}

	/// <summary>
	/// タイムアウト判定を止める
	/// </summary>
	public void DoNotUseTimeOut()
	{
		m_useTimeOut = false;
	}

	/// <summary>
	/// 対戦中のバックグラウンドの制限時間と相手を待つ猶予
	/// </summary>
	public void ChangeBackGroundTime(float _limit, float _margin)
	{
		// A limit of zero or below keeps the current limit, and a negative margin keeps the
		// current margin.
		if (_limit > 0f)
		{ m_BackGroundCloseTime = _limit; }
		if (_margin >= 0f)
		{ m_BackGroundMarginTime = _margin; }
	}

	public void UpdateBackGroundStartTime(float _time)
	{
		m_BackGroundStartTime = _time;
	}

	public void GoToBackGround()
	{
		m_isBackGround = true;
		m_BackGroundStartTime = Time.realtimeSinceStartup;
	}

	/// <summary>
	/// バックグラウンドから戻った: 制限時間を越えていれば自分の切断とする
	/// </summary>
	public void ResumFromBackGround()
	{
		m_isBackGround = false;
		float now = Time.realtimeSinceStartup;
		// Example: with a 45 s limit, leaving at 100 s and returning at 150 s gives 50 > 45, so
		// the player is reported as disconnected and the clocks are not restarted.
		if (m_BackGroundStartTime >= 0f && now - m_BackGroundStartTime > m_BackGroundCloseTime)
		{
			PvPSystem.PvPInfo.MyStatus.IsBackGroundDead = true;
			PvPSystem.PvPError error = new PvPSystem.PvPError(PvPSystem.PvPInfo.MyStatus.MAIN_STATE, PvPSystem.Instance.UserID);
			error.CallBy = "ResumFromBackGround_TimeOut";
			CallTimeOut(error);
			return;
		}
		// After a short absence, the own clock restarts now, so time spent in the background does
		// not count toward the ping timeout.
		m_BackGroundStartTime = -1f;
		m_checkMeStartTime = now;
	}

	public void OtherGoToBackGround(int _userID)
	{
		m_otherBackGroundTime[_userID] = Time.realtimeSinceStartup;
	}

	public void OtherResumFromBackGround(int _userID)
	{
		m_otherBackGroundTime.Remove(_userID);
		if (m_otherCheckTime.ContainsKey(_userID))
		{
			m_otherCheckTime[_userID] = Time.realtimeSinceStartup;
		}
		PvPSystem.PvPInfo.IsResumeBackGround = true;
	}

	/// <summary>
	/// タイムアウトを通知する(最初の1回だけ)
	/// </summary>
	public void CallTimeOut(PvPSystem.PvPError _error)
	{
		if (m_isCalledTimeOut)
		{ return; }
		// The flag is set and checking is turned off before the PvPInfo null check, so later
		// failures are dropped even when nothing was recorded.
		m_isCalledTimeOut = true;
		m_useTimeOut = false;

		PvPInfomation info = PvPSystem.PvPInfo;
		if (info == null)
		{ return; }
		info.IsTimeOut = true;
		info.TimeOutCallBy = _error.CallBy;
		// Retire is checked first; otherwise the error's user ID decides whether the player or an
		// opponent disconnected.
		if (_error.IsRetire)
		{
			info.ReasonType = APIAccessParameter.PVP_REASON_TYPE.RETIRE;
		}
		else if (_error.UserID == PvPSystem.Instance.UserID)
		{
			info.ReasonType = APIAccessParameter.PVP_REASON_TYPE.DISCONECTED_BY_SELF;
		}
		else
		{
			info.ReasonType = APIAccessParameter.PVP_REASON_TYPE.DISCONECTED_BY_ENEMY;
		}
	}

	public void ResetTimeOutController()
	{
		// The coroutine is stopped by the same name string used to start it; the network-loss
		// coroutine is stopped separately.
		StopCoroutine("_StartPingPong");
		m_useTimeOut = false;
		m_isBackGround = false;
		m_isCalledTimeOut = false;
		m_BackGroundStartTime = -1f;
		m_otherCheckTime.Clear();
		m_otherBackGroundTime.Clear();
	}

	/// <summary>
	/// 通信断(機内モードなど)の検知を始める
	/// </summary>
	public void StartDetectAirPlaneMode()
	{
		m_networkDeadStartTime = -1f;
		StartCoroutine("_DetectAirPlaneMode");
	}

	public void StopDetectAirPlaneMode()
	{
		StopCoroutine("_DetectAirPlaneMode");
	}

	IEnumerator _DetectAirPlaneMode()
	{
		while (true)
		{
			if (m_useTimeOut && !m_isBackGround && UIUtil.isNetworkDead())
			{
				// The first dead tick only records the start; the timeout fires once the loss has
				// lasted longer than m_TimeOut, for example 30 s, checked once a second.
				if (m_networkDeadStartTime < 0f)
				{ m_networkDeadStartTime = Time.realtimeSinceStartup; }
				else if (Time.realtimeSinceStartup - m_networkDeadStartTime > m_TimeOut)
				{
					PvPSystem.PvPError error = new PvPSystem.PvPError(PvPSystem.PvPInfo.MyStatus.MAIN_STATE, PvPSystem.Instance.UserID);
					error.CallBy = "DetectAirPlaneMode";
					// CallTimeOut turns checking off, so the next tick takes the reset branch
					// instead of calling again.
					CallTimeOut(error);
				}
			}
			else
			{
				// Any tick with the network up, checking off or the app in the background resets
				// the loss clock.
				m_networkDeadStartTime = -1f;
			}
			yield return new WaitForSeconds(1f);
		}
	}

	void Update()
	{
		if (!m_useTimeOut || m_isBackGround || m_isCalledTimeOut)
		{ return; }

		float now = Time.realtimeSinceStartup;
		// Example: with a 30 s timeout and the last own echo at 100 s, the timeout fires on the
		// first frame after 130 s.
		if (now - m_checkMeStartTime > m_TimeOut)
		{
			PvPSystem.PvPError error = new PvPSystem.PvPError(PvPSystem.PvPInfo.MyStatus.MAIN_STATE, PvPSystem.Instance.UserID);
			error.CallBy = "CheckMe_TimeOut";
			CallTimeOut(error);
			return;
		}

		foreach (KeyValuePair<int, float> other in m_otherCheckTime)
		{
			// An opponent in the background gets its background limit plus the margin instead of
			// the ping timeout.
			float limit = m_TimeOut;
			float start = other.Value;
			if (m_otherBackGroundTime.ContainsKey(other.Key))
			{
				limit = m_BackGroundCloseTime + m_BackGroundMarginTime;
				start = m_otherBackGroundTime[other.Key];
			}
			if (now - start > limit)
			{
				// An opponent's timeout carries state NONE and that opponent's user ID rather than
				// the player's.
				PvPSystem.PvPError error = new PvPSystem.PvPError(PvPInfomation.MainState.NONE, other.Key);
				error.CallBy = "CheckOther_" + other.Key + "_TimeOut";
				CallTimeOut(error);
				// Returning here also ends the foreach, so only the first expired opponent is
				// reported this frame.
				return;
			}
		}
	}
}
