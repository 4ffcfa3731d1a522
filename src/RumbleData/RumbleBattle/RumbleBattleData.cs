/*
 * Holds client-side state for a rumble battle: per-user records keyed by user ID, plus lobby and
 * game info objects that are torn down and rebuilt on demand. RumbleBattleData creates a record
 * for the local player in its constructor. InitializeLobby and InitializeGame replace the lobby
 * and game objects, and ResetData releases everything, after which user lookups return null. Each
 * user record lazily builds its own lobby and game sub-data on first access. LobbyCallBackArg
 * wraps a success or failure state for lobby callbacks.
 */
using System.Collections.Generic;

namespace RumbleData.RumbleBattle
{
	public class RumbleKey
	{
		
	}
	public class RumbleSocketAccessKey
	{
        public const string CREATE_RUMBLE_ROOM  = "";
        public const string SINGLE_ENTRY_RUMBLE = "";
        public const string ENTRY_RUMBLE        = "";

		
	}
	


	public class RumbleBattleData : RumbleDataCommon
	{
		//ユーザー情報
		private Dictionary<int, RumbleBattleUserData> m_UserDataDict;
		public Dictionary<int, RumbleBattleUserData> UserDataDict
		{
			get{ return m_UserDataDict; }
		}
		//ロビー情報
		private RumbleBattleLobbyInfo m_LobbyInfo;
		public RumbleBattleLobbyInfo LobbyInfo
		{
			get{ return m_LobbyInfo; }
		}
		//ゲームチーム情報
		private RumbleBattleGameInfo m_GameInfo;
		public RumbleBattleGameInfo GameInfo
		{
			get{ return m_GameInfo; }
		}





        /// <summary>
        /// -1 marks the ID as not yet fetched. The getter asks MultiplayerBridgeCode on each access
        /// until it gets a non-negative ID, then caches it.
        /// </summary>
        private int m_MyUserID = -1;
		public int MyUserID
		{
			get
            {
                if (m_MyUserID < 0)
                { m_MyUserID = MultiplayerBridgeCode.GetUserIDFromGame(); }
                return m_MyUserID;
            }
		}

		
		public RumbleBattleData()
		{
			// On a fresh object every member is still null, so this changes nothing; the user
			// dictionary is built afterwards.
			ResetData();

            m_UserDataDict = new Dictionary<int, RumbleBattleUserData>();
            // Seeds the dictionary with the local player's record, named from masterDataManager's
            // user data.
            RumbleBattleUserData my_user_data = new RumbleBattleUserData(MyUserID, masterDataManager.Instance.userDataInfo.Name);
            m_UserDataDict.Add(MyUserID, my_user_data);
		}

		public void InitializeLobby()
		{
			if (m_LobbyInfo != null)
			{
				m_LobbyInfo.ResetData();
				m_LobbyInfo = null;
			}
			// Any previous lobby info is reset first, so each call starts with a new lobby object
			// pointing back at this data.
			m_LobbyInfo = new RumbleBattleLobbyInfo(this);
		}

		public void InitializeGame()
		{
			if (m_GameInfo != null)
			{
				m_GameInfo.ResetData();
				m_GameInfo = null;
			}
			m_GameInfo = new RumbleBattleGameInfo(this);
		}



		public void ResetUserData()
		{
			if (m_UserDataDict == null)
			{
				return;
			}
			// Only the values are reset while iterating Keys; the dictionary itself is cleared
			// after the loop, so enumeration is not disturbed.
			foreach (int user_id in m_UserDataDict.Keys)
			{
				if (m_UserDataDict[user_id] != null)
				{
					m_UserDataDict[user_id].ResetData();
				}
			}
			m_UserDataDict.Clear();
			// With the dictionary gone, GetUserData and GetMyData return null until a new
			// RumbleBattleData is made.
			m_UserDataDict = null;
		}

        public RumbleBattleUserData GetUserData(int _userID)
        {
            // Returns null for an unknown ID or after ResetUserData instead of throwing.
            if (m_UserDataDict == null || !m_UserDataDict.ContainsKey(_userID))
            { return null; }
            return m_UserDataDict[_userID];
        }

        public RumbleBattleUserData GetMyData()
        {
            return GetUserData(MyUserID);
        }

		public void ResetData()
		{
			if (m_LobbyInfo != null)
			{
				m_LobbyInfo.ResetData();
				m_LobbyInfo = null;
			}
			if (m_GameInfo != null)
			{
				m_GameInfo.ResetData();
				m_GameInfo = null;
			}
			// Lobby and game objects are reset before the user records, and the dictionary is
			// dropped rather than re-seeded.
			ResetUserData();
		}
	}

	public class RumbleBattleUserData : RumbleDataCommon
	{
		private string m_NickName = string.Empty;
		private RumbleUserType m_UserType;



		private RumbleGameState m_GameState;
		public RumbleGameState GameState
		{
			get{ return m_GameState; }
			set{ m_GameState = value; }
		}

		private RumbleLobbyState m_LobbyState;
		public RumbleLobbyState LobbyState
		{
			get{ return m_LobbyState; }
			set{ m_LobbyState = value; }
		}


		private int m_UserID;
		public int UserID
		{
			get{ return m_UserID; }
		}


		private ForLobbyData m_LobbyData;
		public ForLobbyData LobbyData
		{
			// Built on first read, so this getter does not return null.
			get
			{
				if (m_LobbyData == null)
				{
					InitializeLobbyData();
				}
				return m_LobbyData;
			}
		}

		private ForGameData m_GameData;
		public ForGameData GameData
		{
			get
			{
				if (m_GameData == null)
				{
					InitializeGameData();
				}
				return m_GameData;
			}
		}

        public string NickName
        {
            get{ return m_NickName; }
        }

		public RumbleUserType UserType
		{
			get{ return m_UserType; }
		}



		public RumbleBattleUserData(int _userID, string _nickName)
		{
            m_UserID    = _userID;
            m_NickName  = _nickName;
		}

		/// <summary>
		/// Drops both sub-data objects; the next LobbyData or GameData read builds fresh ones.
		/// </summary>
		public void ResetData()
		{
            if (m_LobbyData != null)
			{
				m_LobbyData.ResetData();
				m_LobbyData = null;
			}
			if (m_GameData != null)
			{
				m_GameData.ResetData();
				m_GameData = null;
			}
		}

		/// <summary>
		/// Unlike the lazy getter, this always replaces an existing ForLobbyData with a new empty
		/// one.
		/// </summary>
		public void InitializeLobbyData()
		{
			if (m_LobbyData != null)
			{
				m_LobbyData.ResetData();
				m_LobbyData = null;
			}
			m_LobbyData = new ForLobbyData();
		}	

		public void InitializeGameData()
		{
			if (m_GameData != null)
			{
				m_GameData.ResetData();
				m_GameData = null;
			}
			m_GameData = new ForGameData();
		}


		public class ForLobbyData : RumbleDataCommon
		{
			//選手状況
			private List<List<userMonsterData>> m_DeckMonsterList;
			public List<List<userMonsterData>> DeckMonsterList
			{
				get{ return m_DeckMonsterList; }
			}
			

			public ForLobbyData()
			{
				m_DeckMonsterList = new List<List<userMonsterData>>();
			}

            public void ResetData()
            {
                // Clears every inner deck list, then the outer one, and leaves DeckMonsterList
                // null on this object.
                if (m_DeckMonsterList != null)
                {
                    for (int i = 0; i < m_DeckMonsterList.Count; ++i)
                    { m_DeckMonsterList[i].Clear(); }
                    m_DeckMonsterList.Clear();
                    m_DeckMonsterList = null;
                }
            }
		}

		public class ForGameData : RumbleDataCommon
		{
			public ForGameData()
			{

			}

            public void ResetData()
            {

            }
		}
	}



	public class RumbleBattleGameInfo : RumbleDataCommon
	{
		public RumbleBattleGameInfo(RumbleBattleData _commonData)
		{
		}

        public void ResetData()
        {

        }
	}
	
	public class RumbleBattleLobbyInfo : RumbleDataCommon
	{

		/// <summary>
		/// Starts at 0; ResetData sets it to -1.
		/// </summary>
		private int m_lobbyID;
		public int LobbyID
		{
			get{ return m_lobbyID; }
		}

		private RumbleBattleData m_BattleData;

		public RumbleBattleLobbyInfo(RumbleBattleData _commonData)
		{
			m_BattleData = _commonData;
		}

        /// <summary>
        /// Also drops the back reference to the owning RumbleBattleData.
        /// </summary>
        public void ResetData()
        {
            m_lobbyID = -1;
            if (m_BattleData != null)
            {
                m_BattleData = null;
            }
        }
	}

	public class LobbyCallBackArg
	{
        public enum CallBackState
        {
            NONE    = 0,
            SUCCESS = 1,
            FAILUER = 2
        }

		/// <summary>
		/// Fixed at construction; there is no setter.
		/// </summary>
		private CallBackState m_state;
		public CallBackState STATE
		{
			get{ return m_state; }
		}

		public LobbyCallBackArg(CallBackState _state)
		{
			m_state = _state;
		}
	}
	
}
