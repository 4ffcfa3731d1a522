/*
 * Keeps a self-check ping running over the rumble socket. StartPingPongMe loads intervals from the
 * PvP settings with fallbacks, hooks a receive handler and starts a coroutine that sends a check
 * message at each interval while the socket stays connected. Replies carrying the check key
 * refresh a timestamp, which Update compares against the timeout each frame while checking is on.
 */
using UnityEngine;
using System.Collections;



public class RumbleTimeOutController : MonoBehaviour
{
	public class RumbleStateKey
	{
		public static string ME_CHECK		= "M";
		public static string OTHER_CHECK	= "O";
	}



	/// <summary>
	/// realtimeSinceStartup of the last check reply; it is 0 until the first reply arrives.
	/// </summary>
	float m_checkMeStartTime;
	float m_PingPongTime = -1f;
	float m_TimeOut = -1f;
	float m_BackGroundCloseTime = -1f;
	bool m_useTimeOut = false;

	public void StartPingPongMe()
	{
		m_PingPongTime = masterDataManager.Instance.userTemporary.m_SocketTimeData.PvP.HostKeepAliveSec;
		m_TimeOut = masterDataManager.Instance.userTemporary.m_SocketTimeData.PvP.TimeOutSec;

		m_useTimeOut = true;

		m_BackGroundCloseTime = masterDataManager.Instance.userTemporary.m_SocketTimeData.PvP.BackGroundLimit;
		// Non-positive settings fall back to 45, 5 and 30 seconds for the background limit, the
		// ping interval and the timeout.
		if (m_BackGroundCloseTime <= 0f)
		{ m_BackGroundCloseTime = 45f; }
		
		RumbleSystem.Socket.addReceiveAction(am_i_Receive);
		if (m_PingPongTime <= 0f)
		{ m_PingPongTime = 5f; }
		if (m_TimeOut <= 0f)
		{ m_TimeOut = 30f; }
		
		StartCoroutine("_StartPingPongMe");
	}

	public void StopPingPongMe()
	{
		m_useTimeOut = false;
		// Stopping by string works only because the coroutine was started with the same name.
		StopCoroutine("_StartPingPongMe");
	}
	
	IEnumerator _StartPingPongMe()
	{
		// The loop ends when the socket is gone or disconnected; StartPingPongMe must then be
		// called again to resume.
		while (RumbleSystem.Socket != null && RumbleSystem.Socket.IsConnected)
		{
			if (m_useTimeOut)
			{
				am_i_connect();
			}
			// The interval is read again on every pass.
			yield return new WaitForSeconds(m_PingPongTime);
		}
	}

	void am_i_Receive(JSONObject data)
	{
		if (data == null)
		{ return; }
		if (data[RumbleStateKey.ME_CHECK] == null)
		{ return; }
		// Only a value of 1 under the check key counts as a reply.
		if (data.GetInt(RumbleStateKey.ME_CHECK) == 1)
		{
			m_checkMeStartTime = Time.realtimeSinceStartup;
		}
	}

	void am_i_connect()
	{
        int userID = MultiplayerBridgeCode.GetUserIDFromGame();
		// A single message addressed to the player's own user ID, carrying the check key with
		// value 1.
		Message message = new Message( SendCategory.SEND_ONCE, null, null, userID, SOCKET_INDEX_TYPE.FOR_RUMBLE );
		message.socketAddToList(userID.ToString());
		message.socketAddDataList(RumbleStateKey.ME_CHECK, 1);
        // Serialized as text or as bytes depending on the MessagePack setting.
        if(RumbleSystem.BaseInfo.useMessagePack == false)
        {
            RumbleSystem.Socket.AddMessage(message.GetString());
        }
        else
        {
            RumbleSystem.Socket.AddMessage(message.GetByte());
        }
	}

	void CheckMe_TimeOut()
	{
		if (m_useTimeOut && Time.realtimeSinceStartup - m_checkMeStartTime > m_TimeOut)
		{
		}
	}

	void Update()
	{
		if (m_useTimeOut)
		{
			CheckMe_TimeOut();
		}
	}

}
