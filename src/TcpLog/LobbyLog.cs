/*
 * Converts multiplayer lobby info between LobbyData, a JSONObject and a compact JSON string whose
 * keys are the single-digit strings in the Keys region. JsonSerialize writes the same keys the
 * JSON constructor reads, so its output can be parsed back, with Beginner stored as 1 or 0.
 */
namespace TcpLog
{
	public class LobbyLog
	{
		public LobbyLog(JSONObject json)
		{
			this.RoomId = json.GetInt(KEY_MULTI_ROOM_ID, 0);
			this.StageId = json.GetInt(KEY_STAGE_ID, 0);
			this.HostUserId = json.GetInt(KEY_HOST_USER, 0);
			this.HostUserName = json.GetString(KEY_HOST_NAME, string.Empty);
			// A missing socket number defaults to 1, not 0.
			this.SocketNo = json.GetInt(KEY_SOCKET_NO, 1);
			this.Beginner = json.GetInt(KEY_BEGINNER, 0) > 0;
			this.Msg = json.GetString(KEY_MESSAGE, string.Empty);
		}

		/// <summary>
		/// Msg is not part of LobbyData, so it stays null here until it is set.
		/// </summary>
		public LobbyLog(LobbyData data)
{
			this.RoomId = data.LobbyID;
			this.StageId = data.StageID;
			this.HostUserId = data.HostID;
			this.HostUserName = data.HostName;
			this.SocketNo = data.wsNo;
			this.Beginner = data.IsBeginner;
		}

		public int RoomId { get; private set; }
		public int StageId { get; private set; }
		public int HostUserId { get; private set; }
		public string HostUserName { get; private set; }
		public int SocketNo { get; private set; }
		public bool Beginner { get; private set; }
		public string Msg { get; set;}

		public string JsonSerialize()
		{
			JSONObject json = new JSONObject(JSONObject.Type.OBJECT);
			json.AddField(KEY_MULTI_ROOM_ID, this.RoomId);
			json.AddField(KEY_STAGE_ID, this.StageId);
			json.AddField(KEY_HOST_USER, this.HostUserId);
			json.AddField(KEY_HOST_NAME, this.HostUserName);
			json.AddField(KEY_SOCKET_NO, this.SocketNo);
			json.AddField(KEY_BEGINNER, this.Beginner ? 1 : 0);
			json.AddField(KEY_MESSAGE, this.Msg);

			return json.ToString();
		}

		/// <summary>
		/// Msg is dropped in this conversion.
		/// </summary>
		public LobbyData ConverToLobbyData()
		{
			return new LobbyData()
			{
				LobbyID = this.RoomId,
				StageID = this.StageId,
				HostID = this.HostUserId,
				HostName = this.HostUserName,
				wsNo = this.SocketNo,
				IsBeginner = this.Beginner,
			};
		}

		#region Keys

		/// <summary>
		/// These keys form the format shared by JsonSerialize and the JSON constructor; changing
		/// one stops older strings from being read back.
		/// </summary>
		private const string KEY_MULTI_ROOM_ID = "0";
		private const string KEY_STAGE_ID = "1";
		private const string KEY_HOST_USER = "2";
		private const string KEY_HOST_NAME = "3";
		private const string KEY_SOCKET_NO = "4";
		private const string KEY_BEGINNER = "5";
		private const string KEY_MESSAGE = "6";

		#endregion
	}
}
