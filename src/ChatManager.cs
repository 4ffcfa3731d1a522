/*
 * Routes chat over two transports added to this object in Awake: an HTTP poller for world chat and
 * a TCP client for guild, event and multi rooms. Init has to run first; before it ChatStatus stays
 * CLOSE and the overlay will not open. Settings flags, the user's level and the maintenance flag
 * decide which channels work. Room ids are set on the TCP client before each connect so the
 * connect callback joins the right room.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

// チャットの管理：ワールドチャットは HttpChatSystem（HTTP ポーリング）、ギルド・イベント・マルチは ChatSystem（TCP）で行います。
// 画面には OverlayChat を出します。
public class ChatManager : Singleton<ChatManager>
{
	// チャットの状態（OverlayChat のボタン表示を決めます）
	public enum CHAT_STATUS
	{
		CLOSE,			// まだ始めていない
		GAME_OFF,		// ワールドもギルドも使えない
		GAME_WORLD_OFF,	// ギルドだけ使える
		GAME_GUILD_OFF,	// ワールドだけ使える
		ON,				// ワールドもギルドも使える
		SYSTEM_OFF,		// メンテナンス中
	}

	const string OVERLAY_NAME = "OverlayChat";
	const string EMOTION_PATH = "Images/EmotionTextures/";

	public ChatSettings Settings = new ChatSettings();		// サーバーから受け取る設定

	ChatSystem m_tcp;						// ギルド・イベント・マルチ
	HttpChatSystem m_http;					// ワールド
	bool m_started = false;					// Init を呼んだか
	bool m_initializing = false;			// TCP 接続の初期化中
	bool m_maintenance = false;				// メンテナンス中
	long m_guildReadMsgId = 0;				// 読んだギルドメッセージのID
	bool m_guildNewMsg = false;				// ギルドに未読があるか
	int m_lastDeckPostTime = 0;				// 最後に編成を投稿した時刻
	Dictionary<int, Texture> m_emotionTextures = new Dictionary<int, Texture>();	// エモーション画像
	AssetBundle m_emotionBundle = null;

	public bool TcpInitialized { get; private set; }		// TCP の接続を試し終えたか
	public string MultiRoomId { get; set; }					// マルチのルームID
	public bool CreateMultiWait { get; set; }				// マルチのルーム作成待ち

	void Awake()
	{
		// Sets the singleton field directly. Polling stays off until Init turns it on.
		instance = this;
		DontDestroyOnLoad(gameObject);
		m_tcp = gameObject.AddComponent<ChatSystem>();
		m_http = gameObject.AddComponent<HttpChatSystem>();
		m_http.PollingFlg = false;
	}

	void Update()
	{
		// An attempt counts as finished both when the client ends OFF_LINE and when it becomes
		// active, so TcpInitialized becomes true on failure too.
		if (m_initializing && (m_tcp.Status == ChatSystem.STATUS.OFF_LINE || IsTcpActive))
		{
			m_initializing = false;
			TcpInitialized = true;
		}
	}

	static int MyUserId
	{
		get { return masterDataManager.Instance.userDataInfo.UserId; }
	}

	// 送るログに自分の名前とリーダーを入れます
	static ChatLogData Fill(ChatLogData data)
	{
		userData user = masterDataManager.Instance.userDataInfo;
		// Overwrites whatever the caller put in these fields.
		data.Name = user.Name;
		data.LeaderMonster = user.LeaderMonster.MonsterId;
		data.LeaderSkin = user.LeaderMonster.MonsterSkinId;
		return data;
	}

	//------------------------------------------------------------------
	// 状態
	//------------------------------------------------------------------

	public CHAT_STATUS ChatStatus
	{
		get
		{
			if (!m_started) return CHAT_STATUS.CLOSE;
			// Maintenance wins over every channel flag, and nothing in this class resets
			// m_maintenance.
			if (m_maintenance) return CHAT_STATUS.SYSTEM_OFF;
			bool world = IsWorldChatActive;
			bool guild = Settings.GuildChatOn;
			if (world && guild) return CHAT_STATUS.ON;
			if (world) return CHAT_STATUS.GAME_GUILD_OFF;
			if (guild) return CHAT_STATUS.GAME_WORLD_OFF;
			return CHAT_STATUS.GAME_OFF;
		}
	}

	// ワールドチャットが使えるか（ランクが足りていること）
	public bool IsWorldChatActive
	{
		get
		{
			// With WorldUnlockLv 10, a level 9 user has no world chat even when WorldChatOn is
			// set.
			return Settings.WorldChatOn && !m_maintenance && masterDataManager.Instance.userDataInfo.Lv >= Settings.WorldUnlockLv;
		}
	}

	// ギルドチャットのルームに入っているか
	public bool IsGuildChatActive
	{
		get { return Settings.GuildChatOn && !string.IsNullOrEmpty(m_tcp.GetRoomId(ChatSystem.ROOM_TYPE.GUILD)); }
	}

	public bool IsMultiSystemOn
	{
		get { return Settings.MultiChatOn; }
	}

	// TCP がつながっているか
	public bool IsTcpActive
	{
		get
		{
			ChatSystem.STATUS s = m_tcp.Status;
			// The range test relies on the declaration order of ChatSystem.STATUS: every state
			// from CONNECT to ROOM_CREATE_WAIT, plus ONLINE, counts as connected.
			return (s >= ChatSystem.STATUS.CONNECT && s <= ChatSystem.STATUS.ROOM_CREATE_WAIT) || s == ChatSystem.STATUS.ONLINE;
		}
	}

	public bool IsHttpPolling
	{
		get { return m_http.PollingFlg; }
	}

	public void SetMaintenanceMode()
	{
		m_maintenance = true;
		m_http.PollingFlg = false;
	}

	//------------------------------------------------------------------
	// 開始
	//------------------------------------------------------------------

	// マップの画面に入ったときに呼びます：ワールドのルーム一覧を取り、TCP につないでギルドのルームに入ります
	public void Init()
	{
		bool first = !m_started;
		m_started = true;
		// Interval and polling state are refreshed on every call; the room list is fetched only on
		// the first.
		m_http.SetPollingSec(Settings.WorldBgPollingSec);
		m_http.PollingFlg = IsWorldChatActive;
		if (first && IsWorldChatActive) m_http.GetRoomList();

		if (!Settings.GuildChatOn && !Settings.EventChatOn && !Settings.MultiChatOn)
		{
			// With no TCP channel enabled there is nothing to wait for, so the flag is set at
			// once.
			TcpInitialized = true;
			return;
		}
		// An existing connection is reused and TcpInitialized keeps its value.
		if (IsTcpActive) return;

		TcpInitialized = false;
		m_initializing = true;
		m_tcp.Connect(MyUserId, () =>
		{
			string guildRoomId = masterDataManager.Instance.userDataInfo.GuildRoomId;
			// Joins only when the user has a guild room and none is set yet, so a room joined
			// earlier is not joined twice.
			if (Settings.GuildChatOn && !string.IsNullOrEmpty(guildRoomId) && string.IsNullOrEmpty(m_tcp.GetRoomId(ChatSystem.ROOM_TYPE.GUILD)))
			{
				JoinGuildChat(guildRoomId, true);
			}
		});
	}

	//------------------------------------------------------------------
	// 画面
	//------------------------------------------------------------------

	OverlayChat GetOverlay()
	{
		GameObject obj = UIManager.Internal.GetOverlay(OVERLAY_NAME, false);
		return obj != null ? obj.GetComponent<OverlayChat>() : null;
	}

	// チャットを出します（開いたとき・閉じたときの処理を渡せます）
	public void ShowOverlayChat(Action onOpen = null, Action onClose = null)
	{
		// Does nothing before Init.
		if (ChatStatus == CHAT_STATUS.CLOSE) return;
		GameObject obj = UIManager.ShowOverlay(OVERLAY_NAME);
		OverlayChat chat = obj != null ? obj.GetComponent<OverlayChat>() : null;
		if (chat == null) return;
		chat.SetOnOpenCallback(onOpen);
		chat.SetOnCloseCallback(onClose);
	}

	// ShowOverlayChat の数だけ呼ばれたら消します
	public void HideOverlayChat()
	{
		UIManager.CloseOverlaySoft(OVERLAY_NAME);
	}

	// すぐに消します
	public void CloseOverlayChat()
	{
		UIManager.CloseOverlay(OVERLAY_NAME);
	}

	// ギルドのタブを選びます
	public void SetGuilBtnSlected()
	{
		OverlayChat chat = GetOverlay();
		if (chat != null) chat.SetButtonDefault(OverlayChat.CHAT.GUILD);
	}

	// ギルドのメンバーが変わったら、開いているギルドトップを開き直します（自分が抜けたらギルドのログを消します）
	public void ReloadGuildTop(bool leftSelf)
	{
		if (leftSelf)
		{
			OverlayChat chat = GetOverlay();
			if (chat != null) chat.LeaveGuildChat();
			m_guildNewMsg = false;
		}
		// An open guild top is closed in both cases and reopened only when the user is still a
		// member.
		UIBase top = UIManager.GetWindowLike("ModalGuildTop");
		if (top == null) return;
		top.Hide();
		if (!leftSelf) Singleton<GuildManager>.Instance.ShowCurrentGuildTop();
	}

	//------------------------------------------------------------------
	// ワールド
	//------------------------------------------------------------------

	public int WorldActiveRoomId
	{
		get { return m_http.ActiveRoomId; }
		set { m_http.ActiveRoomId = value; }
	}

	public Dictionary<int, string> WorldRoomList
	{
		get { return m_http.WorldRoomList; }
	}

	public long HttpLastLogId
	{
		get { return m_http.LastMsgId; }
		set { m_http.LastMsgId = value; }
	}

	public Queue<ChatLogData> WorldLogList
	{
		get { return m_http.ChatLog; }
	}

	// ワールドのログに加えます（多すぎる古いものは捨てます）
	public void AddHttpLogQueue(ChatLogData data)
	{
		// With a limit of 100, the 101st message pushes out the oldest.
		m_http.ChatLog.Enqueue(data);
		while (m_http.ChatLog.Count > Settings.WorldLogLimit) m_http.ChatLog.Dequeue();
	}

	public void GetWorldNewLog()
	{
		m_http.GetNewLog();
	}

	public void SetWorldPollingSec(int sec)
	{
		m_http.SetPollingSec(sec);
	}

	public void SendWorldMessage(ChatLogData data)
	{
		// Messages are silently dropped while world chat is inactive.
		if (!IsWorldChatActive) return;
		m_http.SendMessage(WorldActiveRoomId, Fill(data));
	}

	//------------------------------------------------------------------
	// ギルド
	//------------------------------------------------------------------

	public Queue<ChatLogData> GUildLogList
	{
		get { return m_tcp.GetChatLogList(ChatSystem.ROOM_TYPE.GUILD); }
	}

	// 入室時のシステムログの文
	public void SetJoinMessage(string message)
	{
		m_tcp.JoinMessage = message;
	}

	// ギルドのルームに入ります。roomData があれば入ったあとにプロフィールを投稿します。
	public void JoinGuildChat(string roomId, bool history = true, GuildUserActiveData roomData = null)
	{
		if (!Settings.GuildChatOn || string.IsNullOrEmpty(roomId)) return;
		// The room id is stored before connecting so the join inside the callback targets it.
		m_tcp.SetRoomId(ChatSystem.ROOM_TYPE.GUILD, roomId);
		m_tcp.Connect(MyUserId, () =>
		{
			m_tcp.RoomJoin(ChatSystem.ROOM_TYPE.GUILD, history, joined =>
			{
				// The join result is not checked; the profile is posted whenever roomData is
				// given.
				if (roomData == null) return;
				userData user = masterDataManager.Instance.userDataInfo;
				m_tcp.SendChat(ChatSystem.ROOM_TYPE.GUILD, new ChatLogData(0, (uint)user.UserId, roomData.JsonSerialize(),
					user.LeaderMonster.MonsterId, user.LeaderMonster.MonsterSkinId, user.Name, 0, DateTime.Now, ChatLogData.LogType.PROFILE, ChatLogData.BtnType.NONE));
			});
		});
	}

	public void ClearGuildLogs()
	{
		m_tcp.ClearLogList(ChatSystem.ROOM_TYPE.GUILD);
		OverlayChat chat = GetOverlay();
		if (chat != null) chat.ClearGuildLog();
		m_guildNewMsg = false;
	}

	public bool SendGuildMessage(ChatLogData data)
	{
		return m_tcp.SendChat(ChatSystem.ROOM_TYPE.GUILD, Fill(data));
	}

	// 編成を投稿します（DECK_POST_WAIT_TIME 秒に１回まで）
	public bool SendGuildDeck(int[] monsterList, string title)
	{
		// m_lastDeckPostTime starts at 0, so the first post passes, and it is updated only after a
		// successful send. With a wait of 60 and a post at 1000, calls before 1060 return false.
		if (UIUtil.UtcNowTime - m_lastDeckPostTime < ChatSettings.DECK_POST_WAIT_TIME) return false;
		if (!SendGuildMessage(new ChatLogData(monsterList, title))) return false;
		m_lastDeckPostTime = UIUtil.UtcNowTime;
		return true;
	}

	// マルチの募集をギルドに投稿します
	public void SendGuildQuestMessage(string message, LobbyData lobby)
	{
		// Unlike the other senders this skips Fill; name and leader are set directly, and the body
		// is the serialized lobby log.
		TcpLog.LobbyLog log = new TcpLog.LobbyLog(lobby);
		log.Msg = message;
		userData user = masterDataManager.Instance.userDataInfo;
		m_tcp.SendChat(ChatSystem.ROOM_TYPE.GUILD, new ChatLogData(0, (uint)user.UserId, log.JsonSerialize(),
			user.LeaderMonster.MonsterId, user.LeaderMonster.MonsterSkinId, user.Name, 0, DateTime.Now, ChatLogData.LogType.QUEST, ChatLogData.BtnType.NONE));
	}

	// 自分の画面のギルドログにだけ出すシステムメッセージ
	public void SendGuildLocalLog(string message)
	{
		OverlayChat chat = GetOverlay();
		// Added only to an open overlay; without one the message is lost.
		if (chat != null) chat.AddGuildSystemLog(new ChatLogData(message, ChatLogData.LogType.SYSTEM));
	}

	// メンバーをギルドのルームから出します
	public void KickGuildMember(int userId)
	{
		m_tcp.RoomLeaveAction(ChatSystem.ROOM_TYPE.GUILD, userId);
	}

	// ギルドのルームにいるメンバー（いなければ空）
	public void GetOnlineGuildMember(Action<List<int>> callback)
	{
		string roomId = m_tcp.GetRoomId(ChatSystem.ROOM_TYPE.GUILD);
		if (string.IsNullOrEmpty(roomId) || !IsTcpActive)
		{
			// callback is invoked directly, also on this synchronous path, so it must not be null.
			callback(new List<int>());
			return;
		}
		m_tcp.FindActiveUser(roomId, callback);
	}

	// 表示したギルドメッセージ：読んだものより新しければ未読にします
	public void SetGuildMewMsgId(long id)
	{
		// Only a newer id sets the flag. With 10 read, id 12 marks unread, and a later 11 is
		// ignored.
		if (id <= m_guildReadMsgId) return;
		m_guildReadMsgId = id;
		m_guildNewMsg = true;
	}

	public bool GetGuildNewMsgFlg()
	{
		return m_guildNewMsg;
	}

	public void SetOffGuilNewMsgFlg()
	{
		m_guildNewMsg = false;
	}

	//------------------------------------------------------------------
	// イベント
	//------------------------------------------------------------------

	public Queue<ChatLogData> EventLogList
	{
		get { return m_tcp.GetChatLogList(ChatSystem.ROOM_TYPE.EVENT); }
	}

	// イベントのルームに入ります（connect ならつなぎ直してから）
	public void JoinEventChat(string roomId, bool connect, Action callback)
	{
		if (!Settings.EventChatOn || string.IsNullOrEmpty(roomId)) return;
		m_tcp.SetRoomId(ChatSystem.ROOM_TYPE.EVENT, roomId);
		// The join result is ignored; callback runs once the join answers.
		Action join = () => m_tcp.RoomJoin(ChatSystem.ROOM_TYPE.EVENT, true, joined => { if (callback != null) callback(); });
		// With connect false, the join goes out on the current connection.
		if (connect) m_tcp.Connect(MyUserId, join);
		else join();
	}

	public void LeaveEventRoom(Action callback)
	{
		if (string.IsNullOrEmpty(m_tcp.GetRoomId(ChatSystem.ROOM_TYPE.EVENT)))
		{
			// With no event room, the callback runs at once.
			if (callback != null) callback();
			return;
		}
		m_tcp.RoomLeaveAction(ChatSystem.ROOM_TYPE.EVENT, MyUserId, callback);
	}

	//------------------------------------------------------------------
	// マルチ
	//------------------------------------------------------------------

	public Queue<ChatLogData> MultiLogList
	{
		get { return m_tcp.GetChatLogList(ChatSystem.ROOM_TYPE.MULTI); }
	}

	// MultiRoomId をマルチのルームにします
	public void SetMultiRoomId()
	{
		m_tcp.SetRoomId(ChatSystem.ROOM_TYPE.MULTI, MultiRoomId);
	}

	// マルチのルームを作ります（できたルームIDを cb に、失敗は faild に）
	public void CreateMultiRoom(Action<string> cb, Action<string> faild)
	{
		if (!IsMultiSystemOn)
		{
			if (faild != null) faild(null);
			return;
		}
		m_tcp.Connect(MyUserId, () => m_tcp.CreateRoom(ChatSystem.ROOM_TYPE.MULTI, roomId =>
		{
			// The new room becomes both MultiRoomId and the TCP multi room before cb runs.
			MultiRoomId = roomId;
			m_tcp.SetRoomId(ChatSystem.ROOM_TYPE.MULTI, roomId);
			if (cb != null) cb(roomId);
		}, faild));
	}

	// マルチのルームに入ります（isFree なら過去のログは取りません）
	public void JoinMultiChat(bool isFree, Action<string> action)
	{
		if (!IsMultiSystemOn)
		{
			if (action != null) action(null);
			return;
		}
		// The same action serves success and failure, and gets null when multi is off; a free room
		// joins without history.
		m_tcp.Connect(MyUserId, () => m_tcp.RoomJoin(ChatSystem.ROOM_TYPE.MULTI, !isFree, action, action));
	}

	public void SendMultiMessage(ChatLogData data)
	{
		m_tcp.SendChat(ChatSystem.ROOM_TYPE.MULTI, Fill(data));
	}

	public void LeaveMultiRoom(Action callback)
	{
		// MultiRoomId is cleared before leaving, even while the leave is pending.
		MultiRoomId = null;
		if (string.IsNullOrEmpty(m_tcp.GetRoomId(ChatSystem.ROOM_TYPE.MULTI)))
		{
			if (callback != null) callback();
			return;
		}
		m_tcp.RoomLeaveAction(ChatSystem.ROOM_TYPE.MULTI, MyUserId, callback);
	}

	//------------------------------------------------------------------
	// エモーション
	//------------------------------------------------------------------

	public Texture GetEmotionTexture(int emotionId)
	{
		Texture tex;
		if (m_emotionTextures.TryGetValue(emotionId, out tex) && tex != null) return tex;
		// The bundle is opened once and held by this class, not by AssetManager; because it is
		// passed in, LoadGameObject never unloads it. If it fails to open, the next call tries
		// again.
		if (m_emotionBundle == null)
		{
			m_emotionBundle = AssetManager.OpenAssetBundle(EMOTION_PATH + "EmotionTextures", false, false);
		}
		// D3 pads the id, so 7 becomes "Emotion_007"; with no bundle, LoadGameObject falls back to
		// Resources at "Images/EmotionTextures/Emotion_007".
		string name = "Emotion_" + emotionId.ToString("D3");
		tex = AssetManager.LoadGameObject(EMOTION_PATH + name, name, typeof(Texture), false, false, false, false, m_emotionBundle) as Texture;
		// Only found textures are cached, so a missing id is looked up again each time.
		if (tex != null) m_emotionTextures[emotionId] = tex;
		return tex;
	}

	// エモーション画像とそのバンドルを手放します
	public void ClearEmotionTextures()
	{
		m_emotionTextures.Clear();
		if (m_emotionBundle != null)
		{
			// Unload(true) also destroys the textures loaded from the bundle, which is why the
			// cache is emptied first.
			m_emotionBundle.Unload(true);
			m_emotionBundle = null;
		}
	}
}
