/*
 * Keeps the client's view of one multiplayer lobby: a list of player slots, each either null or a
 * LobbyUser parsed from server JSON, plus a list of user IDs, monster selections and kick and
 * life-override settings. LobbyUser.setData reads the "st", "dd" and "ad" objects of one user
 * entry into a status, a deck of MultiUserMonsterData with asset bundle info, and an artifact
 * list. MultiplayerLobby rebuilds its slots from the "ruld" array in SetUserList, from bare IDs in
 * SetUserListForResume, or by compacting them when a user times out. Most queries scan the slots
 * for a user ID, and a slot's index serves as that player's number. The local user's ID from
 * MultiplayerBridgeCode.GetUserIDFromGame decides host status, the order in SortedUserList and
 * every "my brother" check.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using JsonFx.Json;

/// <summary>
/// One lobby member: a user ID, an optional sub name, and the status, deck and artifact data that
/// setData fills from that member's JSON entry.
/// </summary>
public class LobbyUser
{
		private int _UserID;
		private UserStatus _userStatus;
		private List<DeckData> _deckData;
		private string m_SubName = string.Empty;

		public int UserID {
				set{ _UserID = value; }
				get{ return _UserID; }
		}

		public UserStatus userStatus {
			get{ return _userStatus; }
		}

		public List<DeckData> deckData {
			get { return _deckData; }
		}

		/// <summary>
		/// Null when the entry has no "ad" object or it is JSON null; otherwise built by
		/// BattleArtifactData.CreateListByJson.
		/// </summary>
		public List<BattleArtifactData> artifactDeckData
		{
			get;
			private set;
		}

		public string SubName
		{
				get { 
						return m_SubName; 
				}

				set {
						m_SubName = value;
				}
		}

		/// <summary>
		/// Creates a new empty deck list before setDeckData appends to it, so a second call
		/// replaces the deck instead of adding to it. The status, deck and artifacts are read in
		/// that order from "st", "dd" and "ad".
		/// </summary>
		public void setData (JSONObject data)
		{
				_deckData = new List<DeckData> ();
				setUserStatus (data.GetJSONObject ("st"));
				setDeckData (data.GetJSONObject ("dd"));
				setArtifactDeckData(data.GetJSONObject("ad"));
		}

		/// <summary>
		/// Returns the unlock state of the first deck entry with this monster ID: true when its
		/// abilityUnlockFlg1 is above 0. It returns false when no deck was loaded or no entry
		/// matches.
		/// </summary>
		public bool IsArousal (int _monsreID) {
			if (_deckData == null)
				return false;
			for (int i = 0; i < _deckData.Count; i++)
			{
				if (_deckData [i].userMonserData.monsterId == _monsreID) {
					return _deckData [i].userMonserData.abilityUnlockFlg1 > 0;
				}
			}
			return false;
		}

		/// <summary>
		/// Same first-match lookup as IsArousal, but returns the entry's ExAbilityUnlock value,
		/// which setMonsterData sets only when "ule" equals 1.
		/// </summary>
		public bool IsExUnlock (int _monsreID) {
			if (_deckData == null)
				return false;
			for (int i = 0; i < _deckData.Count; i++)
			{
				if (_deckData [i].userMonserData.monsterId == _monsreID) {
					return _deckData [i].userMonserData.ExAbilityUnlock;
				}
			}
			return false;
		}
		public void setUserStatus (UserStatus st)
		{
				_userStatus = st;
		}

		/// <summary>
		/// A null status object, as for a guest, gives defaults: IDs and flags 0, an empty nick
		/// name, no brother and an empty brother ID array. Otherwise each field comes from its
		/// short key; "bf" counts as having a brother only when it equals 1.
		/// </summary>
		public void setUserStatus (JSONObject status)
		{
				// ゲストのステータスは"st"が空なのであればデフォルト値で返す
				bool isStatusValid = (status != null);
				_userStatus.userId = isStatusValid == true ? status.GetInt ("ui") : 0;
				_userStatus.arenaClassId = isStatusValid == true ? status.GetInt ("ac") : 0;
				_userStatus.nickName = isStatusValid == true ? status.GetString ("nm") : string.Empty;
                _userStatus.IsExistBrother = isStatusValid == true ? status.GetInt("bf") == 1 : false;
                _userStatus.BrotherIDList = isStatusValid == true ? status.GetIntArray("bl") : new int[0];
				_userStatus.frameId = isStatusValid == true ? status.GetInt("fi") : 0;
				_userStatus.titleId = isStatusValid == true ? status.GetInt("ti") : 0;
				_userStatus.userStatDispBf = isStatusValid == true ? status.GetInt("ubf") : 0;
		}

		/// <summary>
		/// Appends one DeckData per element of the "dd" array, in array order. A null element still
		/// adds an entry whose monster data holds setMonsterData's defaults, which keeps deck
		/// indexes aligned with the server array.
		/// </summary>
		public void setDeckData (JSONObject deck)
		{
				if (deck == null)
						return;
				bool isValuesValid = (deck != null);

				for (int i = 0; i < deck.Count; i++) {
						DeckData data = new DeckData ();
						bool isValueValid = (deck[i] != null);
						data.userMonserData = setMonsterData (isValuesValid && isValueValid ? deck [i].GetJSONObject ("umd") : null);
						_deckData.Add (data);
				}
		}

		/// <summary>
		/// A missing object and an explicit JSON null both clear the list to null, so callers must
		/// null-check artifactDeckData.
		/// </summary>
		public void setArtifactDeckData (JSONObject afDeck)
		{
			if (afDeck == null || afDeck.IsNull) {
				this.artifactDeckData = null;
				return;
			}

			this.artifactDeckData = BattleArtifactData.CreateListByJson(afDeck, true);
		}

		/// <summary>
		/// Builds one monster from a "umd" object. A null object gives a monster with every number
		/// 0, no ex unlock and an empty asset dictionary. Asset bundle info and the brother block
		/// under "bd" are read only when the object is present.
		/// </summary>
		public MultiUserMonsterData setMonsterData (JSONObject monsterData)
		{
				// ゲストのデッキで"umd"が空なのであればデフォルト値で返す
				bool isMonsterDataValid = (monsterData != null);
				MultiUserMonsterData multiUserMonsterData = new MultiUserMonsterData ();
				multiUserMonsterData.userMonsterId = isMonsterDataValid == true ? monsterData.GetInt ("um") : 0;
				multiUserMonsterData.userId = isMonsterDataValid == true ? monsterData.GetInt ("ui") : 0;
				multiUserMonsterData.monsterId = isMonsterDataValid == true ? monsterData.GetInt ("m") : 0;
				multiUserMonsterData.skinId = isMonsterDataValid == true ? monsterData.GetInt ("sk") : 0;
				multiUserMonsterData.level = isMonsterDataValid == true ? monsterData.GetInt ("lv") : 0;
				multiUserMonsterData.levelLimitPlus = isMonsterDataValid == true ? monsterData.GetInt ("levelLimitPlus") : 0;
				multiUserMonsterData.ex = isMonsterDataValid == true ? monsterData.GetInt ("ex") : 0;
				multiUserMonsterData.levelEx = isMonsterDataValid == true ? monsterData.GetInt ("levelEx") : 0;
				multiUserMonsterData.nextLevelEx = isMonsterDataValid == true ? monsterData.GetInt ("nextLevelEx") : 0;
				multiUserMonsterData.hp = isMonsterDataValid == true ? monsterData.GetInt ("hp") : 0;
				multiUserMonsterData.attack = isMonsterDataValid == true ? monsterData.GetInt ("at") : 0;
				multiUserMonsterData.abilityUnlockFlg1 = isMonsterDataValid == true ? monsterData.GetInt ("ul") : 0;
				multiUserMonsterData.souls = isMonsterDataValid == true ? monsterData.GetInt ("so") : 0;
				multiUserMonsterData.statusFlgs = isMonsterDataValid == true ? monsterData.GetInt("statusFlgs") : 0;
				multiUserMonsterData.weaponData = BattleWeaponData.CreateByJson (monsterData, true);
				multiUserMonsterData.ExAbilityUnlock = isMonsterDataValid == true ? monsterData.GetInt("ule") == 1 : false;

				// アセットバンドルデータ1体
				response_GET_ASSET_BUNDLE_INFO_ITEM_MINI assetInfo = null;
				if( monsterData != null ){
					response_GET_ASSET_BUNDLE_INFO_ITEM_MINI.ArgData assetBundleInfoItem = new response_GET_ASSET_BUNDLE_INFO_ITEM_MINI.ArgData();
					// The bundle path pads the monster ID to at least four digits with "D4":
					// monster 7 becomes "Images/QuestMonster/monster_0007.unity3d", while 12345
					// stays five digits.
					assetBundleInfoItem.OutPath = "Images/QuestMonster/" + "monster_" + multiUserMonsterData.monsterId.ToString("D4") + ".unity3d";
					assetBundleInfoItem.Version = monsterData.GetInt( "vr" );
					// If both "hs" and "hsa" are present, "hsa" is read second and so wins; "hs"
					// alone still sets the hash but also logs an error.
					if( monsterData.HasField( "hs" ) ){
						assetBundleInfoItem.Hash = monsterData.GetString( "hs" );
						Debug.LogError("MultiplayLobby using OLD hash. Use hashAndroid and hashIos");
					}
					if (monsterData.HasField("hsa")) {
						assetBundleInfoItem.Hash = monsterData.GetString("hsa");
					}
					assetBundleInfoItem.HasResolution = true;
					assetInfo = new response_GET_ASSET_BUNDLE_INFO_ITEM_MINI( assetBundleInfoItem );
				}
				// Holds at most the one entry built above, keyed by the FileName that
				// CreateAssetBundleVersionInfo produces; it stays empty when monsterData is null.
				Dictionary<string, AssetBundleVersionInfo> assetData = new Dictionary<string, AssetBundleVersionInfo>();
				if( assetInfo != null )
				{
					AssetBundleVersionInfo versionInfo = assetInfo.CreateAssetBundleVersionInfo();
					if (!assetData.ContainsKey(versionInfo.FileName))
					{
						assetData.Add(versionInfo.FileName, versionInfo);
					}
				}
				multiUserMonsterData.assetData = assetData;

				// ブラザーモンスター
				if( monsterData != null ){
					// The brother block repeats the main monster's pattern: stats from "m", "at",
					// "hp" and "lv", plus its own one-entry asset dictionary keyed by file name.
					var BrotherMonster = monsterData.GetJSONObject( "bd" );
					if(BrotherMonster != null)
					{
						MultiBrotherMonster multiBrotherMonster = new MultiBrotherMonster ();
						multiBrotherMonster.UpGradeMonsterID = BrotherMonster.GetInt( "m" );
						multiBrotherMonster.UpGradeAttack = BrotherMonster.GetInt( "at" );
						multiBrotherMonster.UpGradeHP = BrotherMonster.GetInt( "hp" );
						multiBrotherMonster.UpGradeLv = BrotherMonster.GetInt( "lv" );

						// アセットバンドルデータ1体
						response_GET_ASSET_BUNDLE_INFO_ITEM_MINI brotherassetInfo = null;
						if( BrotherMonster != null ){
							response_GET_ASSET_BUNDLE_INFO_ITEM_MINI.ArgData assetBundleInfoItem = new response_GET_ASSET_BUNDLE_INFO_ITEM_MINI.ArgData();
							// Same D4 path rule as the main monster, but built from the brother's
							// "m" value, so the brother's bundle can differ from the base
							// monster's.
							assetBundleInfoItem.OutPath = "Images/QuestMonster/" + "monster_" + multiBrotherMonster.UpGradeMonsterID.ToString("D4") + ".unity3d";
							assetBundleInfoItem.Version = BrotherMonster.GetInt( "vr" );
							if( BrotherMonster.HasField( "hs" ) ){
								assetBundleInfoItem.Hash = BrotherMonster.GetString( "hs" );
								Debug.LogError("MultiplayLobby (brother data) using OLD hash. Use hashAndroid and hashIos");
							}
							if (BrotherMonster.HasField("hsa")) {
								assetBundleInfoItem.Hash = BrotherMonster.GetString("hsa");
							}
							assetBundleInfoItem.HasResolution = true;
							brotherassetInfo = new response_GET_ASSET_BUNDLE_INFO_ITEM_MINI( assetBundleInfoItem );
						}
						Dictionary<string, AssetBundleVersionInfo> brotherassetData = new Dictionary<string, AssetBundleVersionInfo>();
						if( brotherassetInfo != null ){
							AssetBundleVersionInfo versionInfo = brotherassetInfo.CreateAssetBundleVersionInfo();
							if (!brotherassetData.ContainsKey(versionInfo.FileName)) {
								brotherassetData.Add(versionInfo.FileName, versionInfo);
							}
						}
						multiBrotherMonster.assetData = brotherassetData;

						multiUserMonsterData.BrotherMonterData = multiBrotherMonster;
					}
				}
				
				return multiUserMonsterData;
		}
}


/// <summary>
/// Lobby state shared across lobby screens. m_UserList is the slot list whose index is the player
/// number, and userIDList holds the IDs of occupied slots. The two are rebuilt together by
/// SetUserList and trimmed together on a timeout.
/// </summary>
public class MultiplayerLobby
{
		/// <summary>
		/// Starts at -1 and is set from the constructor's host argument; GetHostBrotherNum compares
		/// it against slot user IDs.
		/// </summary>
		protected int m_HostID = -1;
		protected string m_HostName = "J.Doe";
		protected List<LobbyUser> m_UserList;

		protected const float POLL_INTERVAL = 5.0f;
		protected float m_PollTimer = POLL_INTERVAL;

		protected int m_LobbyID;
		protected int m_StageID;
		protected bool m_isBeginner;

		/// <summary>
		/// Lazily created by several methods. Entries are matched to users through the first
		/// element of their UserID list.
		/// </summary>
		private List<SelectMonster> selectMonsterList;
		/// <summary>
		/// Seeded with the host in the constructor, then refilled in slot order by SetUserList and
		/// narrowed by SortLobbyUsersForGame and timeouts.
		/// </summary>
		private List<int> userIDList;
		/// <summary>
		/// Set by UpdateSelectListForQuit from the server's "userId"; lastQuitPlayerNum is set
		/// there and in UpdateUserListForTimeOut, from the slot list as it was before the user was
		/// removed.
		/// </summary>
		private int lastQuitUserID;
		private int lastQuitPlayerNum;
		private string LobbyPassWord;
		private int m_arenaClassID;
		public int ArenaClassID {
			get{ return m_arenaClassID; }
			set{ m_arenaClassID = value; }
		}
		private int m_RestKickCnt;
		public int ResetKickCnt {
			get{ return m_RestKickCnt; }
			set{ m_RestKickCnt = value; }
		}
		private bool m_isKickedGuest;
		public bool IsKickedGuest {
			get{ return m_isKickedGuest; }
			set{ m_isKickedGuest = value; }
		}
		private bool m_isFinishedSendAllSelectionData;
		public bool IsFinishedSendAllSelectionData {
			get{ return m_isFinishedSendAllSelectionData; }
			set{ m_isFinishedSendAllSelectionData = value; }
		}
		private float m_SelectionDataSendInterval;
		public float SelectionDataSendInterval {
			get{ return m_SelectionDataSendInterval; }
			set{ m_SelectionDataSendInterval = value; }
		}
		private float m_TimeCounter;
		public float TimeCounter {
			get{ return m_TimeCounter; }
			set{ m_TimeCounter = value; }
		}

		private bool m_isHost;
		public bool IsHost {
			get { return m_isHost; }
		}

		// ルームマスターによってライフ数の上書きが設定されているか
		private bool m_isOverrideLife;
		public bool IsOverrideLife {
			get { return m_isOverrideLife; }
			set { m_isOverrideLife = value; }
		}

		// ルームマスターによってライフ数の上書き設定された値
		private int m_OverrideLife;
		public int OverrideLife {
			get { return m_OverrideLife; }
			set { m_OverrideLife = value; }
		}

        /// <summary>
        /// Read once in the constructor from masterDataManager's socket time settings and never
        /// changed afterwards.
        /// </summary>
        private bool m_UseBrotherSyncSystem;
        public bool UseBrotherSyncSystem {
            get { return m_UseBrotherSyncSystem; }
        }

		// ホストのただのデータキャリア
		private LobbyUser m_dummyHostUser;
		/// <summary>
		/// Created only when the local user is the host; it stays null on guests, so callers should
		/// check IsHost first.
		/// </summary>
		public LobbyUser DummyHostUser {
			get { return m_dummyHostUser; }
		}

		private Dictionary<int, MonsterPowerUp> m_PowerUpDic = new Dictionary<int, MonsterPowerUp>();

		public Dictionary<int, MonsterPowerUp> PowerUpDic {
			get { return m_PowerUpDic; }
			set { m_PowerUpDic = value; }
		}

		// ホストのステータス表示フラグを設定する
		public void SetHostStatusFlag (int flg)
		{
			if (!m_isHost) {
				return;
			}
			
			// Reads the dummy host's status, changes only the display flag and writes it back
			// through setUserStatus, leaving the other fields as they were. Guests return early
			// because they have no dummy host.
			UserStatus st = m_dummyHostUser.userStatus;
			st.userStatDispBf = flg;
			m_dummyHostUser.setUserStatus (st);
		}

		/// <summary>
		/// Starts with MAX_LOBBY_USER_NUM empty slots and a userIDList holding only the host. The
		/// host flag and dummy host user are set when the host ID equals the local user ID.
		/// </summary>
		public MultiplayerLobby (int lobby_id, int stage_id, int host, string hostName, bool isBeginner)
		{
				m_StageID = stage_id;
				m_LobbyID = lobby_id;
				m_HostID = host;
				m_HostName = hostName;
				m_isBeginner = isBeginner;
				m_isKickedGuest = false;
			
				m_isOverrideLife = false;
				m_OverrideLife = 0;

				m_UserList = new List<LobbyUser> ();
				userIDList = new List<int> ();
				userIDList.Add (host);
				m_SelectionDataSendInterval = 3.0f;
                // This reaches masterDataManager.Instance, so the singleton's userTemporary data
                // must already be loaded when a lobby is constructed.
                m_UseBrotherSyncSystem = masterDataManager.Instance.userTemporary.m_SocketTimeData.Multi.UseBrotherSyncSystem;

				// users structure initialization
				for (int i = 0; i < MultiplayerSystem.Lobby.MAX_LOBBY_USER_NUM; i++) {
						LobbyUser user = new LobbyUser ();
						user = null;
						m_UserList.Add (user);
				}

				// ホストの場合、ホストステータスを作る
				if (m_HostID == MultiplayerBridgeCode.GetUserIDFromGame ()) {
						// The dummy host keeps only the host's user ID in its status;
						// SetHostStatusFlag later writes the display flag into it.
						m_dummyHostUser = new LobbyUser ();
						UserStatus st = m_dummyHostUser.userStatus;
						st.userId = m_HostID;
						m_dummyHostUser.setUserStatus (st);
						m_isHost = true;
				} else {
						m_isHost = false;
				}
		}

		/// <summary>
		/// Creates an empty list on first use, so callers never get null. The list returned is the
		/// live one, so changes made to it change lobby state.
		/// </summary>
		public List<SelectMonster> GetSelectMonster ()
		{
				if (selectMonsterList == null) {
						selectMonsterList = new List<SelectMonster> ();
				}
				return selectMonsterList;
		}

		public int GetStageID ()
		{
				return m_StageID;
		}

		public string GetHostName ()
		{
				return m_HostName;
		}

		public bool GetIsBeginner ()
		{
				return m_isBeginner;
		}

		public int GetLobbyID ()
		{
				return m_LobbyID;
		}

		public int GetLastQuitUserID ()
		{
				return lastQuitUserID;
		}

		public int GetLastQuitPlayerNum ()
		{
				return lastQuitPlayerNum;
		}

		public void SetRoomID (int _roomID)
		{
				m_LobbyID = _roomID;
		}

		public void SetLobbyPassWord (string _pass)
		{
				LobbyPassWord = _pass;
		}

		public string GetLobbyPass ()
		{
				return LobbyPassWord;
		}

		/// <summary>
		/// Rebuilds the slots from bare IDs, keeping each slot's position; entries of -1 become
		/// null slots. Only UserID is set on each user, so status, deck and brother data stay empty
		/// until SetUserList runs. userIDList is left untouched.
		/// </summary>
		public void SetUserListForResume (int[] _userList)
		{
				Debug.Log ("called set user list for resumue!!!!!!!!!!!!!!!!!!");

				Debug.Log ("userlist length is " + _userList.Length);
				m_UserList = new List<LobbyUser> ();
				for (int i = 0; i < _userList.Length; i++) {
						Debug.Log (" list : index " + i + " , id ======== >>> " + _userList [i]);
						if (_userList [i] != -1) {
								LobbyUser lu = new LobbyUser ();
								lu.UserID = _userList [i];
								m_UserList.Add (lu);
						} else {
								LobbyUser lu = new LobbyUser ();
								lu = null;
								m_UserList.Add (lu);
						}

				}
		}

		/// <summary>
		/// Sets the name on every slot whose user ID matches, while GetSubName returns the first
		/// match's name or an empty string.
		/// </summary>
		public void SetSubName (int _userID, string _name)
		{
				if (m_UserList == null) {
						return;
				}
				
				for (int i = 0; i < m_UserList.Count; i++) {
						if (m_UserList [i] != null && m_UserList [i].UserID == _userID) {
								m_UserList [i].SubName = _name;
						}
				}
		}

		public string GetSubName (int _userID)
		{
				if (m_UserList == null) {
						return string.Empty;
				}

				for (int i = 0; i < m_UserList.Count; i++) {
						if (m_UserList [i] != null && m_UserList [i].UserID == _userID) {
								return m_UserList [i].SubName;
						}
				}

				return string.Empty;
		}

		/// <summary>
		/// Despite the name nothing is sorted: the IDs come back in slot order, with empty slots
		/// skipped.
		/// </summary>
		public List<int> SortIDByPlayerNum ()
		{
				List<int> list = new List<int> ();
				for (int i = 0; i < m_UserList.Count; i++) {
						if (m_UserList [i] != null) {
								list.Add (m_UserList [i].UserID);
						}
				}
				return list;
		}

		/// <summary>
		/// Returns a new default MultiUserMonsterData when the user is not in any slot. For a found
		/// user, _index must be within that user's deck list.
		/// </summary>
		public MultiUserMonsterData GetOnceMultiMonsterData (int _index, int _userID)
		{
				MultiUserMonsterData _mdata = new MultiUserMonsterData ();
				for (int i = 0; i < m_UserList.Count; i++) {
						if (m_UserList [i] != null && m_UserList [i].UserID == _userID) {
								_mdata = m_UserList [i].deckData [_index].userMonserData;
								break;
						}
				}
				return _mdata;
		}

		public bool IsExistUser (int _userID)
		{
				bool _isExist = false;
				if (m_UserList != null) {
						for (int i = 0; i < m_UserList.Count; i++) {
								if (m_UserList [i] != null && m_UserList [i].UserID == _userID) {
										_isExist = true;
								}
						}
				}
				return _isExist;
		}

		/// <summary>
		/// Returns the index of the last slot holding the local user, counting empty slots. For
		/// slots [A, null, Me] the result is 2; it is -1 if the user is absent.
		/// </summary>
		public int GetPlayerNumber ()
		{
				int userID = MultiplayerBridgeCode.GetUserIDFromGame ();
				int _playNum = -1;
				for (int i = 0; i < m_UserList.Count; i++) {
						if (m_UserList [i] != null && m_UserList [i].UserID == userID) {
								_playNum = i;
						}
				}
				return _playNum;
		}


		public  int GetPlayerNumber (int _userID)
		{
				int _playNum = -1;
				for (int i = 0; i < m_UserList.Count; i++) {
						if (m_UserList [i] != null && m_UserList [i].UserID == _userID) {
								_playNum = i;
						}
				}
				return _playNum;
		}


		/// <summary>
		/// Counts occupied slots but reports 1 for an empty lobby. Slots [A, null, B, null] give 2,
		/// and all-null slots give 1 rather than 0.
		/// </summary>
		public int GetLobbyUserNum ()
		{
				int _num = 0;
				for (int i = 0; i < m_UserList.Count; i++) {
						if (m_UserList [i] != null) {
								_num++;
						}
				}
				return _num == 0 ? 1 : _num;
		}

		public List<LobbyUser> GetUserList ()
		{
				return m_UserList;
		}

		/// <summary>
		/// Puts the local user first, then the other users and the empty slots in their original
		/// order. For [B, Me, null, C] it builds [Me, B, null, C].
		/// </summary>
		public List<LobbyUser> SortedUserList ()
		{
				List<LobbyUser> _sortedUserlist = new List<LobbyUser> ();
				int userID = MultiplayerBridgeCode.GetUserIDFromGame ();
				for (int i = 0; i < m_UserList.Count; i++) {
						if (m_UserList [i] != null && m_UserList [i].UserID == userID) {
								_sortedUserlist.Add (m_UserList [i]);
								break;
						}
				}

				for (int j = 0; j < m_UserList.Count; j++) {
						if (m_UserList [j] != null && m_UserList [j].UserID != userID) {
								_sortedUserlist.Add (m_UserList [j]);
						} else if(m_UserList [j] == null){
							LobbyUser lu = new LobbyUser ();
							lu = null;
							_sortedUserlist.Add (lu);
						}
				}
				// Only a four-entry result is used. Any other count, such as a lobby with a
				// different number of slots, returns the unsorted live slot list instead.
				if(_sortedUserlist.Count != 4)
					return m_UserList;
				return _sortedUserlist;

		}

		public List<int> GetUserIDList ()
		{
				if (userIDList == null) {
						userIDList = new List<int> ();
				}
				return userIDList;
		}

		/// <summary>
		/// Returns a new list, in userIDList order, with every occurrence of the local user's ID
		/// removed.
		/// </summary>
		public List<int> GetOtherUserIDList ()
		{
				int userID = MultiplayerBridgeCode.GetUserIDFromGame ();
				List<int> otherIDList = new List<int> ();
				for (int i = 0; i < userIDList.Count; i++) {
						if (userIDList [i] != userID) {
								otherIDList.Add (userIDList [i]);
						}
				}

				return otherIDList;
		}

		public int GetHostID ()
		{
				return m_HostID;
		}

		/// <summary>
		/// Stores the caller's list itself, so later changes by the caller show up in the lobby.
		/// </summary>
		public void updateSelectMonster (List<SelectMonster> _selectMonsterList)
		{
				if (selectMonsterList == null) {
						selectMonsterList = new List<SelectMonster> ();
				}
				selectMonsterList = _selectMonsterList;
		}

		/// <summary>
		/// Clears both lists, then adds one slot per "ruld" element. An element with "st" becomes a
		/// LobbyUser filled by setData, with its "ui" appended to userIDList; one without "st"
		/// becomes a null slot. A missing "ruld" leaves both lists empty.
		/// </summary>
		public void SetUserList (JSONObject data)
		{
				Debug.Log ("called Set User List");
				// EventHandlerから来るユーザーリストの情報で更新する
				m_UserList.Clear ();
				userIDList.Clear ();
				JSONObject jso = data.GetJSONObject ("ruld");
				if (jso != null) {
						for (int i = 0; i < jso.Count; i++) {
								LobbyUser lu = new LobbyUser ();
								if (jso [i] ["st"] != null) {
										userIDList.Add (jso [i] ["st"].GetInt ("ui"));
										lu.UserID = jso [i] ["st"].GetInt ("ui");
										lu.setData (jso [i]);
								} else {
										lu = null;
								}
								m_UserList.Add (lu);
						}
				}
				
				if (selectMonsterList == null) {
						selectMonsterList = new List<SelectMonster> ();
				}
		}

		/// <summary>
		/// Replaces userIDList with the occupied slots' IDs in slot order, but only when every one
		/// of those IDs is already in userIDList. With userIDList [C, A] and slots [A, null, C] it
		/// becomes [A, C], but a slot ID missing from userIDList leaves the list as it was.
		/// </summary>
		public void SortLobbyUsersForGame ()
		{
				bool isEqual = true;
				
				List<int> newlist = new List<int> ();
				for (int i = 0; i < m_UserList.Count; i++) {
						if (m_UserList [i] != null) {
								newlist.Add (m_UserList [i].UserID);
						}
				}
				for (var i = 0; i < newlist.Count; i++) {
						if (!userIDList.Contains (newlist [i])) {
								isEqual = false;	
						}
				}

				if (!isEqual) {
						return;
				}
				userIDList = newlist;
		}

		/// <summary>
		/// The quitting user's slot index is read before SetUserList replaces the slots; reversing
		/// these steps would return -1.
		/// </summary>
		public void UpdateSelectListForQuit (JSONObject data)
		{
				int id = data.GetInt ("userId");						
				lastQuitUserID = id;
				lastQuitPlayerNum = GetPlayerNumber (id);
				SetUserList (data);

				// selectMonsterList is non-null here because SetUserList creates it. The index is
				// stepped back after each RemoveAt so that the following entry is not skipped.
				for (int i = 0; i < selectMonsterList.Count; i++) {
						bool find = false;
						for (int j = 0; j < userIDList.Count; j++) {
								if (selectMonsterList [i].UserID [0] == userIDList [j]) {
										find = true;
								}						
						}
						if (find != true) {
								selectMonsterList.RemoveAt (i);
								i--;
						}
				}
				
		}


		/// <summary>
		/// Empties the timed-out user's slot, then packs the occupied slots to the front and pads
		/// with nulls to keep the slot count. [A, B, C, null] with B timing out becomes [A, C,
		/// null, null]. The player number is recorded before that shift.
		/// </summary>
		public void UpdateUserListForTimeOut (int userID)
		{
				Debug.Log ("update list for quit called!");
				lastQuitPlayerNum = GetPlayerNumber (userID);
				List<LobbyUser> newlist = new List<LobbyUser> ();
				if (m_UserList != null) {
						int cnt = 0;
						for (int i = 0; i < m_UserList.Count; i++) {
								if (m_UserList [i] != null && m_UserList [i].UserID == userID) {
										m_UserList [i] = null;
								}
								if (m_UserList [i] != null) {
										newlist.Add (m_UserList [i]);
								} else {
										cnt++;
								}
						}
						for (int i = 0; i < cnt; i++) {
								LobbyUser lu = new LobbyUser ();
								lu = null;
								newlist.Add (lu);
						}
						m_UserList = newlist;
				}
				
				
				// Selections are matched by the first element of their UserID list, and every copy
				// of the ID is removed from userIDList.
				if (selectMonsterList != null) {
						selectMonsterList.RemoveAll (s => s.UserID [0] == userID);
				}
				
				
				if (userIDList != null) {
						userIDList.RemoveAll (s => s == userID);
				}
		}

		/// <summary>
		/// Scans for any selection whose UserID list contains the user in any position, but then
		/// removes only the selections whose first UserID is that user.
		/// </summary>
		public void RemoveSelectionDataByUserID (int userID)
		{
				bool isExist = false;

				if (selectMonsterList != null) {
						for (int i = 0; i < selectMonsterList.Count; i++) {
								if (selectMonsterList [i].UserID.Contains (userID)) {
										isExist = true;	
										break;
								}
						}
				}
				
				if (isExist) {
						selectMonsterList.RemoveAll (s => s.UserID [0] == userID);
				}
		}

		public void InitSelectionData (int userID)
		{
				SelectMonster _selectMosnter = new SelectMonster ();
				_selectMosnter.UserID = new List<int> ();
				_selectMosnter.userMonsterId = new List<int> ();
				_selectMosnter.position = new List<int> ();

				if (selectMonsterList == null) {
						selectMonsterList = new List<SelectMonster> ();
				}
		}

		// 不正ユーザーのキック
		int m_KickUserID = -1;

		public void SetKickUserDetail (int _userID)
		{
				m_KickUserID = _userID;
		}

		/// <summary>
		/// Returns the stored kick target only while that user still occupies a slot, so a target
		/// who has left reads as -1 without a reset.
		/// </summary>
		public int GetKickUserID ()
		{
				bool _isExist = false;
				if (m_UserList != null) {
						for (int i = 0; i < m_UserList.Count; i++) {
								if (m_UserList [i] != null && m_UserList [i].UserID == m_KickUserID) {
										_isExist = true;
								}
						}
				}

				if (_isExist) {
						return m_KickUserID;
				} else {
						return -1;
				}
		}

		/// <summary>
		/// Assumes each selection's UserID and userMonsterId lists line up by index. It counts
		/// positions that belong to the local user and have a monster ID above 0, so 0 marks an
		/// empty pick.
		/// </summary>
		public int GetMySelectCount ()
		{
				int _cnt = 0;
				if (selectMonsterList == null) {
						return _cnt;
				}
				for (int i = 0; i < selectMonsterList.Count; i++) {
						for (int j = 0; j < selectMonsterList [i].UserID.Count; j++) {
								if (selectMonsterList [i].UserID [j] == MultiplayerBridgeCode.GetUserIDFromGame ()) {
										if (selectMonsterList [i].userMonsterId [j] > 0) {
												_cnt++;
										}  
								}
						}
				}
				return _cnt;
		}


		public void ResetKickUserData ()
		{
				m_KickUserID = -1;
		}

		// ブラザー
		// lobby_userlist のstatus情報が利用条件
		public bool IsExistBrotherUser (int _userID)
		{
				// Returns the IsExistBrother flag from the status of the first slot matching the
				// ID, which SetUserList reads from "bf". HasBrother gives the same answer for the
				// same ID.
				if (m_UserList == null) {
						Debug.LogError ("userlist is null");
						return false;
				}
				// 存在しているかを照合
				for (int i = 0; i < m_UserList.Count; i++) {
						if (m_UserList [i] != null && m_UserList [i].UserID == _userID) {
								return m_UserList [i].userStatus.IsExistBrother;
						}
				}
				return false;
		}

		// ローカルユーザーのブラザーが、現在のロビーに何人存在しているかを返す
		public int GetMyBrotherNum ()
		{
				// Counts slots whose user appears in the local user's brother ID list. This
				// includes the local user if its own ID is in that list.
				int _member = 0;
				if (m_UserList == null) {
						return _member;
				}
				for (int i = 0; i < m_UserList.Count; i++) {
						if (m_UserList [i] != null && IsMyBrother(m_UserList[i].UserID)) {
								_member++;
						}
				}

				return _member;
		}

		// 指定ユーザーがローカルユーザーのブラザーかどうかを返す
		public bool IsMyBrother (int _userID)
		{
				// Reads the brother list only from the local user's own slot status ("bl"). If the
				// local user has no slot, the result is false for every ID.
				if (m_UserList == null) {
						return false;
				}

				int _myUserId = MultiplayerBridgeCode.GetUserIDFromGame ();

				for (int i = 0; i < m_UserList.Count; i++) {
						if (m_UserList [i] != null) {
								// 自身のステータス情報からブラザーリストを取得
								if( m_UserList[i].userStatus.BrotherIDList != null && m_UserList [i].UserID == _myUserId){		// 自分のステータス情報かどうか
									// _userIDが、自身のステータス情報に含まれているか
									for( var j = 0; j < m_UserList[i].userStatus.BrotherIDList.Length; j++ ){
										if (m_UserList [i].userStatus.BrotherIDList [j] == _userID) {
											return true;
										} 
                                    }
								}
						}
				}

				return false;
		}

		public bool HasBrother (int _userID)
		{
				if (m_UserList == null) {
						return false;
				}

				for (int i = 0; i < m_UserList.Count; i++) {
						if (m_UserList [i] != null && m_UserList [i].UserID == _userID) {
								return m_UserList [i].userStatus.IsExistBrother;
						}
				}
				return false;
		}

		/// <summary>
		/// Same lookup as HasBrother, applied to the local user's ID.
		/// </summary>
		public bool HasMyBrother ()
		{
				if (m_UserList == null) {
						return false;
				}

				int _userID = MultiplayerBridgeCode.GetUserIDFromGame ();

				for (int i = 0; i < m_UserList.Count; i++) {
						if (m_UserList [i] != null && m_UserList [i].UserID == _userID) {
								return m_UserList [i].userStatus.IsExistBrother;
						}
				}
				return false;
		}

		/// <summary>
		/// Returns the length of the host's brother ID list, or 0 when the host has no slot or no
		/// list.
		/// </summary>
		public int GetHostBrotherNum ()
		{
				if (m_UserList == null) {
						return 0;
				}

				for (int i = 0; i < m_UserList.Count; i++) {
						if (m_UserList [i] != null && m_UserList [i].UserID == m_HostID) {
								if (m_UserList [i].userStatus.BrotherIDList != null) {
										return m_UserList [i].userStatus.BrotherIDList.Length;
								}

						}
				}
				return 0;
		}

				public int GetUserIDByPlayerIndex (int _index)
				{
						int userNum = GetLobbyUserNum ();
						int userNumIndex = -1;

						// Maps four play positions onto lobby slots by user count. With one user,
						// positions 0 and 1 map to slot 0; with two, positions 0–1 map to slot 0
						// and 2–3 to slot 1; with three, 0–1, 2 and 3 map to slots 0, 1 and 2.
						// With four, each position is its own slot, and any other count gives -1.
						switch (userNum) {
						case 1:
								{
										if (_index == 0 || _index == 1) {
												userNumIndex = 0;
										}
								}
								break;
						case 2:
						{
								if (_index == 0 || _index == 1) {
									userNumIndex = 0;
								}else if (_index == 2 || _index == 3){
									userNumIndex = 1;
								}
							}

							break;

						case 3:
							{
								if (_index == 0 || _index == 1) {
									userNumIndex = 0;
								}
								if (_index == 2) {
									userNumIndex = 1;
								} else if (_index == 3) {
									userNumIndex = 2;
								}
							}
							break;
						case 4:
								{
										userNumIndex = _index;
								}
								break;
						default:
								break;

						}

						if (userNumIndex < 0)
						return -1;
		
						// The mapped index points into the raw slot list, so an empty slot at that
						// index returns -1 even when users are present.
						if (m_UserList.Count > userNumIndex && m_UserList [userNumIndex] != null) {
							return m_UserList [userNumIndex].UserID;
						}
			return -1;
				}

		public bool IsMyBrotherByPlayerNum (int _playerNum)
		{
				if (m_UserList == null) {
						return false;
				}
				int userID = GetUserIDByPlayerIndex(_playerNum);
				// Only positive IDs are checked, so -1 from an unmapped or empty position gives
				// false.
				if (userID > 0) {
					return IsMyBrother (userID);
				}
				return false;
		}

		// アローザル
		// 利用条件は0より大きい整数の時に開放ずみとみなす
		public bool IsArousalMonster (int _userID ,int _monsterID)
		{
				// Uses the first slot matching the user ID and then LobbyUser.IsArousal, so the
				// answer depends on that user's first deck entry with this monster ID.
				if (m_UserList == null) {
						return false;
				}

				for (int i = 0; i < m_UserList.Count; i++) {
						if (m_UserList [i] != null && m_UserList [i].UserID == _userID) {
								return m_UserList [i].IsArousal (_monsterID);
						}
				}
				return false;
		}

		/// <summary>
		/// Same lookup as IsArousalMonster, but answers with the deck entry's ex unlock state.
		/// </summary>
		public bool IsExUnlockMonster (int _userID ,int _monsterID)
		{
			if (m_UserList == null) {
				return false;
			}
			
			for (int i = 0; i < m_UserList.Count; i++) {
				if (m_UserList [i] != null && m_UserList [i].UserID == _userID) {
					return m_UserList [i].IsExUnlock (_monsterID);
				}
			}
			return false;
		}

		/// <summary>
		/// ロビーデータ初期化
		/// </summary>
		public void ResetLobbyData() {
			// Empties the slot, ID and selection lists, keeping the list objects, and clears the
			// kick state. Host, lobby, stage and life-override settings stay unchanged.
			if (m_UserList != null) {
				m_UserList.Clear();
			}
			if (userIDList != null) {
				userIDList.Clear();
			}
			if (selectMonsterList != null) {
				selectMonsterList.Clear();
			}
			m_isKickedGuest = false;
			ResetKickUserData();
		}
}
