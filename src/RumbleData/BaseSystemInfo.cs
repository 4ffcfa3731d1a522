/*
 * Mutable settings for the rumble socket connection: message format, beta and exchange flags,
 * server URL and a socket number. RumbleSystem reads the URL and format when connecting, and an
 * empty URL makes the connection fail at once.
 */
namespace RumbleData
{
	public class BaseSystemInfo 
	{
		private bool _useMessagePack = true;
		public bool useMessagePack
		{
			get{ return _useMessagePack; }
			set{ _useMessagePack = value; }
		}
		private bool m_IsBeta = false;
		public bool IsBeta
		{
			get{ return m_IsBeta; }
			set{ m_IsBeta = value; }
		}
		private bool m_IsExchangeable = false;
		public bool IsExchangeable
		{
			get{ return m_IsExchangeable; }
			set{ m_IsExchangeable = value; }
		}

		private string _socketConnectURL = string.Empty;
		public string socketConnectURL
		{
			get{ return _socketConnectURL; }
			set{ _socketConnectURL = value; }
		}
		private int m_SocketNum = -1;
		public int SocketNum
		{
			get{ return m_SocketNum; }
			set{ m_SocketNum = value; }
		}
	}
}
