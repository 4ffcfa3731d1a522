/*
 * Keeps the client-side state of a guild war (event times, matched guilds, stages, deck) in one
 * lazily created MonoBehaviour and exposes it through static accessors. Server JSON enters through
 * SetupEventInfo, SetupTopInfo and SetupStageInfo, and SetupEventInfo must run first because the
 * top-info step and CurrentStatus read EventInfo. While the guild war screen is open, each frame
 * dequeues one event-chat message into a sequence-keyed store, applies the next consecutive
 * sequence to stages and map objects, and closes stages whose challenge timer has run out. The
 * same instance also serves as the IWorldMapDataManager that loads the map prefab, path data and
 * action list from Resources or asset bundles.
 */
using UnityEngine;
using UI;
using System.Collections;
using System.Collections.Generic;
using System;
public class GuildWarManager : MonoBehaviour,IWorldMapDataManager {
	#region Singleton
	/// <summary>
	/// Any static accessor creates the hidden GameObject on first use, so even reading IsHoldTcp or
	/// Deck builds the manager and starts its Update loop.
	/// </summary>
	private static GuildWarManager _Instance;
	private static readonly object padlock = new object();
	private static GuildWarManager Instance{
		get{
			lock (padlock) {
				if(_Instance == null){
					GameObject hub= new GameObject("SINGLETON::GuildWarManager");
					_Instance= hub.AddComponent<GuildWarManager>();
				}
			}
			return _Instance;
		}
	}
	#endregion
	
	
	#region Field
	/// <summary>
	/// RoomId is the event chat room; CurrentSeq is the last applied message sequence and MaxSeq
	/// the highest one received, and TcpDic holds raw messages by sequence for both applying
	/// updates and building the log list.
	/// </summary>
	private string RoomId;
	private int MaxSeq;
	private int CurrentSeq;
	private Dictionary<int,JSONObject> TcpDic = new Dictionary<int, JSONObject>();
	/// <summary>
	/// When set, both ReceiveTcp and UpdateTcp skip their work, so chat messages stay queued in
	/// ChatManager until it is cleared.
	/// </summary>
	private bool _IsHoldTcp;
	public static bool IsHoldTcp{
		get{
			return Instance._IsHoldTcp;
		}set{
			Instance._IsHoldTcp = value;
		}
	}
	private GuildWarEventInfo _EventInfo;
	public static GuildWarEventInfo EventInfo{
		get{
			return Instance._EventInfo;
		}private set{
			Instance._EventInfo = value;
		}
	}
	/// <summary>
	/// Both dictionaries index the same records and are cleared and rebuilt together in
	/// _SetupTopInfo.
	/// </summary>
	public Dictionary<GuildWarFlagColor,GuildWarMatchGuild> _GuildDic = new Dictionary<GuildWarFlagColor, GuildWarMatchGuild>();
	public Dictionary<int,GuildWarMatchGuild> _GuildDicById = new Dictionary<int, GuildWarMatchGuild>();
	public static Dictionary<GuildWarFlagColor,GuildWarMatchGuild> GuildDic{
		get{
			return Instance._GuildDic;
		}
	}
	public static Dictionary<int,GuildWarMatchGuild> GuildDicById{
		get{
			return Instance._GuildDicById;
		}
	}
	/// <summary>
	/// Returns null when the user's guild is not among the matched guilds.
	/// </summary>
	public static GuildWarMatchGuild MyGuild{
		get{
			if(!GuildDicById.ContainsKey(masterDataManager.Instance.userDataInfo.GuildId)){
				return null;
			}
			return GuildDicById[masterDataManager.Instance.userDataInfo.GuildId];
		}
	}
	public Dictionary<int,GuildWarStageInfo> _StageDic = new Dictionary<int, GuildWarStageInfo>();
	public static Dictionary<int,GuildWarStageInfo> StageDic{
		get{
			return Instance._StageDic;
		}
	}
	/// <summary>
	/// Null unless the current screen is ScreenGuildWar; every per-frame step below returns early
	/// in that case.
	/// </summary>
	public static ScreenGuildWar Screen{
		get{
			if(!(UIManager.CurrentScreen() is ScreenGuildWar)){
				return null;
			}
			return (ScreenGuildWar)UIManager.CurrentScreen();
		}
	}
	public enum GameStatus{
		Matching,
		InGame,
		WaitResult,
		Interval,
		Finish,
		Before,
	}
	/// <summary>
	/// Only ever rises: SetMaxRankingTerm ignores a term id less than or equal to the stored one.
	/// </summary>
	public static int MaxRankingTerm;
	public static void SetMaxRankingTerm(int termId){
		if(termId > MaxRankingTerm){
			MaxRankingTerm = termId;
		}
	}
	public static bool InGuildWar{
		get{
			return Screen != null;
		}
	}
	/// <summary>
	/// True when any modal is on top except the quest-confirm, bonus and log popups, which let
	/// updates through.
	/// </summary>
	public static bool TcpIsBlockedByPopup{
		get{
			
			if(UIManager.GetModalCount()==0){
				return false;
			}
			UIBase top = UIManager.GetTopModal();
			if(top is PopupGuildWarQuestConfirm){
				return false;
			}
			if(top is PopupGuildWarBonus){
				return false;
			}
			if(top is PopupGuildWarLog){
				return false;
			}
			return true;
		}
	}
	public static bool SkipTcpReconnect{
		get;
		set;
	}
	/// <summary>
	/// Checks run in order against EventInfo, which must be set. Example with TermStartTime 1000,
	/// TermEndTime 2000, AnnounceOffset 300, NextMatchingTime 5000: now 2100 gives WaitResult, 2400
	/// gives Interval and 5000 gives Matching; with NextMatchingTime 0, any time from 2300 gives
	/// Finish. GameStatus.Before is not produced here.
	/// </summary>
	public static GameStatus CurrentStatus{
		get{
			int now = UIUtil.UtcNowTime;
			//Matching
			if(now < EventInfo.TermStartTime){
				return GameStatus.Matching;
			}
			//InGame
			if(now < EventInfo.TermEndTime){
				return GameStatus.InGame;
			}
			//WaitResult
			if(now < EventInfo.TermEndTime+EventInfo.AnnounceOffset){
				return GameStatus.WaitResult;
			}
			//Finish
			if(EventInfo.NextMatchingTime==0){
				return GameStatus.Finish;
			}
			//Interval
			if(now < EventInfo.NextMatchingTime){
				return GameStatus.Interval;
			}
			//Matching
			return GameStatus.Matching;
		}
	}
	
	/// <summary>
	/// With the default 900 seconds and TermEndTime 2000, this turns true once now passes 1100, and
	/// only while InGame.
	/// </summary>
	public static bool ShowNearEnd{
		get{
			if(CurrentStatus != GameStatus.InGame){
				return false;
			}
			int nearEnd = UIUtil.GetConstantNumber("GUILD_WAR_NEAR_END_SEC",900);
			return UIUtil.UtcNowTime + nearEnd > EventInfo.TermEndTime;
		}
	}
	/// <summary>
	/// Built on demand; LeaveAction nulls it so the next access creates a fresh holder.
	/// </summary>
	public static EventDeckHolder Deck{
		get{
			if(Instance.deck == null){
				Instance.deck = new EventDeckHolder(3);
			}
			return Instance.deck;
		}private set{
			Instance.deck = value;
		}
	}
	private EventDeckHolder deck;
	
	/// <summary>
	/// Built on first use with five colors; GetFlagColorReal indexes it directly, so a flag color
	/// outside these five throws KeyNotFoundException.
	/// </summary>
	public Dictionary<GuildWarFlagColor,Color> _FlagColorDic;
	public static Dictionary<GuildWarFlagColor,Color> FlagColorDic{
		get{
			if(Instance._FlagColorDic == null){
				Instance._FlagColorDic = new Dictionary<GuildWarFlagColor, Color>{
					{GuildWarFlagColor.White,Color.white},
					{GuildWarFlagColor.Red,Color.red},
					{GuildWarFlagColor.Blue,Color.blue},
					{GuildWarFlagColor.Yellow,Color.yellow},
					{GuildWarFlagColor.Green,Color.green},
				};
			}
			return Instance._FlagColorDic;
		}
	}
	
	/// <summary>
	/// A single delegate called with the stage id whenever a stage changes through a TCP message or
	/// a finished timer.
	/// </summary>
	private Action<int> _TcpListener;
	public static Action<int> TcpListener{
		get{
			return Instance._TcpListener;
		}set{
			Instance._TcpListener = value;
		}
		
	}

	/// <summary>
	/// False when EventInfo is null, otherwise true until LastTermEndTime.
	/// </summary>
	public static bool IsBannerDisplay{
		get{
			return EventInfo != null ? UIUtil.UtcNowTime < EventInfo.LastTermEndTime : false;
		}
	}
	#endregion
	
	#region 静的メソッド
	/// <summary>
	/// Replaces EventInfo entirely; null or empty JSON keeps the previous object.
	/// </summary>
	public static void SetupEventInfo(JSONObject json){
		if(json == null || json.IsEmpty){
			return;
		}
		EventInfo = new GuildWarEventInfo(json);
	}
	public static void SetupTopInfo(JSONObject json){
		Instance._SetupTopInfo(json);
	}
	/// <summary>
	/// Each section is optional and is skipped when missing or empty. stageStaticList rebuilds
	/// StageDic, and stageList only updates ids already in it, so the static list has to be handled
	/// first. Stage keys that are not integers are ignored.
	/// </summary>
	private void _SetupTopInfo(JSONObject json){
		if(json == null || json.IsEmpty){
			return;
		}
		JSONObject eventInfo = json.GetJSONObject("eventInfo");
		if(eventInfo != null && !eventInfo.IsEmpty){
			EventInfo.UpdateEventInfo(eventInfo);
		}
		JSONObject matchGuilds = json.GetJSONObject("matchGuild");
		if(matchGuilds != null && !matchGuilds.IsEmpty){
			// Add throws if two records share a flag color or a guild id.
			GuildDic.Clear();
			GuildDicById.Clear();
			foreach(JSONObject temp in matchGuilds.list){
				GuildWarMatchGuild record = new GuildWarMatchGuild(temp);
				GuildDic.Add(record.FlagColor,record);
				GuildDicById.Add(record.GuildId,record);
			}
		}
		JSONObject stages = json.GetJSONObject("stageStaticList");
		if(stages != null && !stages.IsEmpty){
			StageDic.Clear();
			foreach(string key in stages.keys){
				int id = 0;
				if(int.TryParse(key,out id)){
					StageDic[id] = new GuildWarStageInfo(id,stages[key]);
				}
			}
		}
		JSONObject stageInfos = json.GetJSONObject("stageList");
		
		if(stageInfos != null && !stageInfos.IsEmpty){
			foreach(string key in stageInfos.keys){
				int id = 0;
				if(int.TryParse(key,out id)){
					if(StageDic.ContainsKey(id)){
						StageDic[id].SetStageInfo(stageInfos[key]);
					}
				}
			}
		}
		RoomId = json.GetString("roomId",string.Empty);
		if(!string.IsNullOrEmpty(RoomId)){
			// The inverse of SkipTcpReconnect is passed to the chat join.
			Singleton<ChatManager>.Instance.JoinEventChat(RoomId,!SkipTcpReconnect,null);
		}
		// Resetting both counters to the server's sq means stored or incoming messages at or below
		// it are never applied by UpdateTcp.
		CurrentSeq = json.GetInt("sq",0);
		MaxSeq = CurrentSeq;
		// The flag is consumed here, so it affects only one LeaveAction/SetupTopInfo pair.
		SkipTcpReconnect = false;
	}
	/// <summary>
	/// The deck is always dropped; when SkipTcpReconnect is set, the room id and chat room are kept
	/// for the following SetupTopInfo.
	/// </summary>
	public static void LeaveAction(){
		Deck = null;
		if(SkipTcpReconnect){
			return;
		}
		Instance.RoomId = null;
		Singleton<ChatManager>.Instance.LeaveEventRoom(null);
	}
	/// <summary>
	/// Merges extra data into an existing stage chosen by gummyId; an unknown id is ignored, and
	/// each of the three parts is applied only if present.
	/// </summary>
	public static void SetupStageInfo(JSONObject json){
		if(json == null || json.IsEmpty){
			return;
		}
		int gummyId = json.GetInt("gummyId",0);
		if(!StageDic.ContainsKey(gummyId)){
			return;
		}
		JSONObject staticInfo = json.GetJSONObject("stageStaticInfo");
		if(staticInfo != null && !staticInfo.IsEmpty){
			StageDic[gummyId].AddStageStaticInfo(staticInfo);
		}
		JSONObject stageInfo = json.GetJSONObject("stageInfo");
		if(stageInfo != null && !stageInfo.IsEmpty){
			StageDic[gummyId].AddStageInfo(stageInfo);
		}
		JSONObject defenceMonsters = json.GetJSONObject("defenseDeckList");
		if(defenceMonsters != null && !defenceMonsters.IsEmpty){
			StageDic[gummyId].AddDefenseDeckList(defenceMonsters);
		}
	}
	
	public static int GetPoint(GuildWarFlagColor color){
		if(!GuildDic.ContainsKey(color)){
			return 0;
		}
		if(GuildDic[color] == null){
			return 0;
		}
		return GetPoint(GuildDic[color].GuildId);
	}
	
	/// <summary>
	/// Sums Point over stages owned by this guild; unowned stages (owner 0) never count, so
	/// GetPoint(0) is 0.
	/// </summary>
	public static int GetPoint(int guildId){
		int point = 0;
		foreach(var pair in StageDic){
			GuildWarStageInfo info = pair.Value;
			if(info.OwnGuildId == 0){
				continue;
			}
			if(info.OwnGuildId != guildId){
				continue;
			}
			point += pair.Value.Point;
		}
		return point;
	}
	
	public static float GetShare(GuildWarFlagColor color){
		if(!GuildDic.ContainsKey(color)){
			return 0;
		}
		if(GuildDic[color] == null){
			return 0;
		}
		return GetShare(GuildDic[color].GuildId);
	}
	/// <summary>
	/// The share is taken over owned stages only. Example: A owns 30, B owns 10 and 50 points are
	/// unowned, so A's share is 30/40 = 0.75. With no owned stages, each guild gets an even split,
	/// e.g. 0.25 for four guilds.
	/// </summary>
	public static float GetShare(int guildId){
		int all = 0;
		int g_point = 0;
		foreach(var pair in StageDic){
			GuildWarStageInfo info = pair.Value;
			if(info.OwnGuildId == 0){
				continue;
			}
			all += info.Point;
			if(info.OwnGuildId != guildId){
				continue;
			}
			g_point += pair.Value.Point;
		}
		if(all == 0){
			return 1.0f / GuildDic.Count;
		}
		return Mathf.Clamp01((float)g_point / all);
	}
	
	/// <summary>
	/// Ranks by each guild record's own Point, not by GetPoint. Distinct nonzero points are sorted
	/// descending, so ties share a rank: points 50, 30, 30, 0 give ranks 1, 2, 2, 4. A zero-point
	/// or missing flag falls through to 4.
	/// </summary>
	public static int GetRank(GuildWarFlagColor flag){
		//Rank
		Dictionary<GuildWarFlagColor,int> rankDic = new Dictionary<GuildWarFlagColor, int>();
		List<int> rankList = new List<int>();
		
		foreach(var pair in GuildDic){
			int point = pair.Value.Point;
			rankDic[pair.Key] = point;
			
			if(point == 0){
				continue;
			}
			if(!rankList.Contains(point)){
				rankList.Add(point);
			}
		}
		rankList.Sort((int a,int b)=>{
			return b - a;
		});
		
		for(int i = 0;i<rankList.Count;i++){
			if(rankDic.ContainsKey(flag) && rankDic[flag] == rankList[i]){
				return i+1;
			}
		}
		return 4;
	}
	
	public static GuildWarStageInfo GetStageInfo(int gummyId){
		if(!StageDic.ContainsKey(gummyId)){
			return null;
		}
		return StageDic[gummyId];
	}
	
	public static GuildWarMatchGuild GetGuildInfo(int guildId){
		if(GuildDicById == null || !GuildDicById.ContainsKey(guildId)){
			return null;
		}
		return GuildDicById[guildId];
	}
	
	public static string GetGuildName(int guildId){
		GuildWarMatchGuild info = GetGuildInfo(guildId);
		if(info == null){
			return string.Empty;
		}
		return info.GuildName;
	}
	
	/// <summary>
	/// An unknown guild maps to White, so GetFlagColorReal returns white for it.
	/// </summary>
	public static GuildWarFlagColor GetFlagColor(int guildId){
		GuildWarMatchGuild info = GetGuildInfo(guildId);
		if(info == null){
			return GuildWarFlagColor.White;
		}
		return info.FlagColor;
	}
	
	public static Color GetFlagColorReal(int guildId){
		GuildWarFlagColor color = GetFlagColor(guildId);
		return FlagColorDic[color];
	}
	
	/// <summary>
	/// The callbacks are stored on the instance, so a second call before the response replaces the
	/// first pair. Monster ids come from the chosen deck, with empty slots skipped.
	/// </summary>
	public static void BattleStart(int guildWarStageId,int deckNum,Action onSuccess,Action onFailed){
		Instance.ApiSuccessForBattleCallback = onSuccess;
		Instance.ApiFailedForBattleCallback = onFailed;
		//モンスターを取得
		List<int> monsterIds = new List<int>();
		UIMonsterParty monsterDeck = Deck.GetMonsterDeck(deckNum);
		if(monsterDeck != null && monsterDeck.monsterData != null){
			foreach(UIMonsterData monData in monsterDeck.monsterData){
				if(monData == null || monData.data == null){
					continue;
				}
				monsterIds.Add(monData.data.MonsterId);
			}
		}
		
		APIAccessParameter param = new APIAccessParameter ();
		param.m_parameterDictionary = new Dictionary<string, object> ();
		param.m_parameterDictionary.Add("guildWarStageId",guildWarStageId);
		param.m_parameterDictionary.Add("deckNum",deckNum);
		param.m_parameterDictionary.Add("deckMonsterIds",monsterIds);
		
		// The agent receives the instance and the callback method names as strings, so renaming
		// those two methods breaks the response handling.
		APIAgent.Instance.Access(APIAccessId.ID.GUILD_WAR_BATTLE_START,Instance,"OnApiSuccessForBattle","OnApiFailedForBattle",param,false);
	}
	
	private Action ApiSuccessForBattleCallback;
	private Action ApiFailedForBattleCallback;
	/// <summary>
	/// The caller's callback runs before the game mode, BGM and screen change to ScreenBattle.
	/// </summary>
	public void OnApiSuccessForBattle(){
		if(ApiSuccessForBattleCallback != null){
			ApiSuccessForBattleCallback.Invoke();
		}
		GameManager.instance.GameMode = GameManager.GAME_MODE.GAME_MODE_GUILD_WAR;
		GameSoundManager.Instance.playBGM (GameSoundManager._SOUND_BGM._SOUND_BGM_START_QUEST, -1, 0.0f,0.0f, false, true);
		Dictionary<string, object> parameters = new Dictionary<string, object>();
		parameters.Add ("transitionType", UITransitionComponent.TRANSITION_TYPE.SOLO_BATTLE);
		parameters.Add ("minWaitTime", masterDataManager.Instance.BATTLE_LOAD_WAIT_TIME);
		
		UIManager.ChangeScreen ("ScreenBattle", parameters, "FadeImage", false);
	}
	public void OnApiFailedForBattle(){
		if(ApiFailedForBattleCallback != null){
			ApiFailedForBattleCallback.Invoke();
		}
	}
	
	
	/// <summary>
	/// Builds a fresh record from the stored raw message, or returns null when that sequence is not
	/// held.
	/// </summary>
	public GuildWarLogRecord GetLog(int seq){
		if(!TcpDic.ContainsKey(seq)){
			return null;
		}
		return new GuildWarLogRecord(TcpDic[seq]);
	}
	
	public static List<GuildWarLogRecord> GetLogList(){
		return Instance._GetLogList();
	}
	
	/// <summary>
	/// Walks backward from CurrentSeq and stops at the first missing sequence, so messages above
	/// CurrentSeq are untouched. Hidden records do not count toward the limit of 20, and once 20
	/// are collected older entries are removed from TcpDic. Example: with 1 to 30 all displayable,
	/// 30 down to 11 are returned and 10 down to 1 are deleted.
	/// </summary>
	private List<GuildWarLogRecord> _GetLogList(){
		List<GuildWarLogRecord> recordList = new List<GuildWarLogRecord>();
		for(int seq = CurrentSeq;TcpDic.ContainsKey(seq);seq--){
			GuildWarLogRecord record = new GuildWarLogRecord(TcpDic[seq]);
			if(recordList.Count >= 20){
				TcpDic.Remove(seq);
				continue;
			}
			if(!record.IsDisplay){
				continue;
			}
			recordList.Add(record);
		}
		return recordList;
	}
	
	#endregion
	
	
	
	#region ライフサイクルメソッド
	/// <summary>
	/// The order matters: take in at most one message, apply at most one sequence, then close
	/// expired stage timers.
	/// </summary>
	private void Update(){
		ReceiveTcp();
		UpdateTcp();
		UpdateCheckFinish();
	}
	#endregion
	
	#region プライベートメソッド
	/// <summary>
	/// Takes one chat message per frame while the screen is open and not opening and nothing holds
	/// TCP; a message without sq is still dequeued and then dropped.
	/// </summary>
	private void ReceiveTcp(){
		if(Screen == null){
			return;
		}
		if(Screen.IsOpening){
			return;
		}
		if(IsHoldTcp){
			return;
		}
		
		//チャット取得
		Queue<ChatLogData> chatLogList = Singleton<ChatManager>.Instance.EventLogList;
		if(chatLogList == null || chatLogList.Count == 0){
			return;
		}
		//キュー取得
		ChatLogData chatLog = chatLogList.Dequeue();
		if(chatLog == null){
			return;
		}
		//JSONへ変換
		JSONObject tcpJson = new JSONObject(chatLog.Msg);
		// LogTime records the chat timestamp as Unix time on the stored message.
		tcpJson.AddField("LogTime",UIUtil.ConvertDateTimeToUnixTime(chatLog.Time));
		if(!tcpJson.HasField("sq")){
			return;
		}
		int seq = tcpJson.GetInt("sq",0);
		TcpDic[seq] = tcpJson;
		MaxSeq = seq > MaxSeq ? seq : MaxSeq;
		
		// A new arrival restarts the gap timer used by UpdateTcp.
		WaitNextSeq = false;
		WaitNextTime = 0;
	}
	private bool WaitNextSeq;
	private float WaitNextTime;
	/// <summary>
	/// Messages are applied strictly in order, only CurrentSeq+1. If that one is missing while
	/// MaxSeq is ahead, the gap is timed with deltaTime, and after more than 5 seconds the screen
	/// is asked to reload with DataError. Example: CurrentSeq 10, MaxSeq 12, only 12 stored leads
	/// to waiting, then DataError.
	/// </summary>
	private void UpdateTcp(){
		if(Screen == null){
			return;
		}
		if(Screen.IsOpening){
			return;
		}
		if(IsHoldTcp){
			return;
		}
		if(CurrentSeq >= MaxSeq){
			return;
		}
		if(TcpDic.ContainsKey(CurrentSeq+1)){
			WaitNextSeq = false;
			WaitNextTime = 0;
		}else{
			if(WaitNextSeq){
				WaitNextTime+=Time.deltaTime;
			}else{
				WaitNextSeq = true;
				WaitNextTime = 0;
			}
			if(WaitNextTime > 5f){
				WaitNextSeq = false;
				WaitNextTime = 0;
				Screen.RequireReloadStatus = ScreenGuildWar.ReloadStatus.DataError;
			}
			return;
		}
		CurrentSeq++;
		JSONObject tcp = TcpDic[CurrentSeq];
		int seq = tcp.GetInt("sq",0);
		// Type 1 starts the battle on the stage's map object and type 2 finishes it; any other
		// type only updates stage data.
		int type = tcp.GetInt("tp",0);
		
		// "st" maps stage id strings to stage updates; each stage is passed the message's sequence
		// along with its JSON.
		JSONObject stageList = tcp.GetJSONObject("st");
		if(stageList != null && !stageList.IsEmpty){
			foreach(string key in stageList.keys){
				int stageId = 0;
				if(int.TryParse(key,out stageId)){
					JSONObject json = stageList.GetJSONObject(key);
					if(StageDic.ContainsKey(stageId)){
						StageDic[stageId].UpdateStageInfo(seq,json);
					}
					if(MapObjectDic.ContainsKey(stageId)){
						if(type == 1){
							MapObjectDic[stageId].StartBattle();
						}else if(type == 2){
							MapObjectDic[stageId].FinishBattle(false);
						}
					}
					if(TcpListener != null){
						TcpListener(stageId);
					}
				}
			}
		}
		
		// Every applied message becomes a log entry on the map, even when it has no stage section.
		Screen.UpdateMap(new GuildWarLogRecord(tcp));
	}
	/// <summary>
	/// For each stage with a map object whose ChallengeFinishTime is set and reached, the
	/// challenger and owner are captured before UpdateFinish, which may change them. No challenger
	/// means an interval ended and not a battle.
	/// </summary>
	private void UpdateCheckFinish(){
		if(Screen == null){
			return;
		}
		foreach(var pair in StageDic){
			GuildWarStageInfo stageInfo = pair.Value;
			if(!MapObjectDic.ContainsKey(stageInfo.GummyId)){
				continue;
			}
			if(stageInfo.ChallengeFinishTime == 0){
				continue;
			}
			if(stageInfo.ChallengeFinishTime > UIUtil.UtcNowTime){
				continue;
			}
			bool isInterval = stageInfo.ChallengeGuildId == 0;
			int lastChallenge = stageInfo.ChallengeGuildId;
			int lastOwn = stageInfo.OwnGuildId;
			
			stageInfo.UpdateFinish();
			
			if(isInterval){
				MapObjectDic[stageInfo.GummyId].FinishInterval();
			}else{
				MapObjectDic[stageInfo.GummyId].FinishBattle(false);
			}
			if(TcpListener != null){
				TcpListener(stageInfo.GummyId);
			}
			// GuildDicById is indexed directly, so a challenger or owner id missing from the
			// matched guilds throws.
			string challengeGuildName = lastChallenge > 0 ? GuildDicById[lastChallenge].GuildNameWithBBCode : string.Empty;
			string ownGuildName = lastOwn > 0 ? GuildDicById[lastOwn].GuildNameWithBBCode : string.Empty;
			string stageName = stageInfo.StageName;
			// Interval end uses INTERVAL_FINISH; a battle end uses RECORD_4 when the stage had an
			// owner and RECORD_2 otherwise. Format arguments are challenger, empty, owner and
			// stage name.
			string key = isInterval ? "GUILD_WAR_INTERVAL_FINISH" : lastOwn > 0 ? "GUILD_WAR_LOG_RECORD_4" : "GUILD_WAR_LOG_RECORD_2";
			
			string msg = string.Format(UIManager.LocalizeKey(key,null),challengeGuildName,string.Empty,ownGuildName,stageName);
			string date = UIUtil.ConvertUnixTimeToLocalDateTime(UIUtil.UtcNowTime).ToString("HH:mm");
			
			GuildWarLogRecord record = new GuildWarLogRecord(msg,date,true,false);
			
			Screen.UpdateMap(record);
		}
	}
	
	#endregion
	
	#region IWorldMapDataManager
	/// <summary>
	/// The enum name is appended to map asset and data paths.
	/// </summary>
	private static GuildWarType MapType{
		get{
			return Instance._MapType;
		}set{
			Instance._MapType = value;
		}
	}
	
	private GuildWarType _MapType;
	private WorldMapSpriteMap m_spriteMap;
	private List<int> m_ActionID = new List<int>();
	private List<string> m_ActionTag = new List<string>();
	private List<WorldMapAction> m_ActionList = new List<WorldMapAction>();
	private bool m_forceProgression = false;
	
	public static IWorldMapDataManager DataManager{
		get{
			return Instance;
		}
	}
	
	/// <summary>
	/// Keyed by gummy id; filled by LoadMapFromFile and cleared by DestroyMap. TCP and timer
	/// updates only animate stages listed here.
	/// </summary>
	private Dictionary<int, MapObject_Glotama_GuildWar> MapObjectDic = new Dictionary<int, MapObject_Glotama_GuildWar>();
	
	private GameObject _Map;
	private GameObject _MapAssets;
	private WorldMapSpriteMap _SpriteMap;
	/// <summary>
	/// Built on first access: old map assets are destroyed, the type-specific assets come from an
	/// asset bundle or Resources, and they are parented under the prefab's Root. DungeonDic is
	/// reset so it reloads for the type. On an exception the error is logged and _Map stays null,
	/// so the next access tries again.
	/// </summary>
	public static GameObject Map{
		get{
			if(Instance._Map == null){
				try{
					GameObject map = UnityEngine.Object.Instantiate(Resources.Load("WorldMap/GuildWarMap",typeof(GameObject))) as GameObject;
					GameObject mapAssets = Instance._MapAssets;
					if(mapAssets != null){
						UnityEngine.Object.Destroy(mapAssets);
					}
					string strType = MapType.ToString();
					
					if(APIAgent.Instance!=null && APIAgent.Instance.IsUseAssetBundle ){
						mapAssets = AssetManager.LoadGameObject("WorldMap/GuildWarMap_"+strType,"GuildWarMapAssets_"+strType,typeof(GameObject),true,false,false,false,null) as GameObject;
						mapAssets = UnityEngine.Object.Instantiate(mapAssets);
						mapAssets.name = "GuildWarMapAssets";
					}else{
						mapAssets = UnityEngine.Object.Instantiate(Resources.Load("WorldMap/GuildWarMapAssets_"+strType,typeof(GameObject))) as GameObject;
						mapAssets.name = "GuildWarMapAssets";
					}
					// m_spriteMap, returned by GetSpriteMap, and _SpriteMap both hold this
					// component; only _SpriteMap is cleared in DestroyMap.
					Instance.m_spriteMap = mapAssets.GetComponent<WorldMapSpriteMap>();
					
					Transform parent = map.transform.FindChild("Root");
					UIUtil.SetParent(mapAssets.transform,parent,true);
					map.name = "GuildWarMap";
					Instance._SpriteMap = mapAssets.GetComponent<WorldMapSpriteMap>();
					
					Instance._MapAssets = mapAssets;
					Instance._Map = map;
					DungeonDic = null;
				}catch(Exception ex){
					Debug.LogError("Error Loading GuildWar Map : "+ex);
				}
				Resources.UnloadUnusedAssets();
			}
			
			
			return Instance._Map;
		}
	}
	
	private Dictionary<int, List<int>> _DungeonDic;
	/// <summary>
	/// Each line "dungeonId,downPath,downOffset" becomes dungeonId -&gt; [downPath, downOffset],
	/// e.g. "105,2,-40" gives 105 -&gt; [2, -40]. Values that do not parse become 0, a repeated id
	/// overwrites the earlier one, and a line with fewer than three fields throws.
	/// </summary>
	private static Dictionary<int, List<int>> DungeonDic{
		get{
			if(Instance._DungeonDic == null){
				string strMode = MapType.ToString();
				TextAsset mapData;
				// Without asset bundles the data comes from Resources; otherwise the bundle is
				// tried first, with Resources as fallback. A null APIAgent takes the bundle route.
				if(APIAgent.Instance!=null && !APIAgent.Instance.IsUseAssetBundle ){
					mapData = Resources.Load(strMode + "/GuildWarDungeonData") as TextAsset;
				}else{
					mapData =  AssetManager.LoadGameObject("WorldMap/GuildWarMapData_"+strMode,"GuildWarDungeonData",typeof(TextAsset),true,false,false,false,null) as TextAsset;
					if(mapData == null){
						mapData = Resources.Load(strMode + "/GuildWarDungeonData") as TextAsset;
					}
				}
				
				
				Dictionary<int, List<int>> dictionary = new Dictionary<int, List<int>>();
				
				string[] mapStringArray = mapData.text.Trim().Split('\n');
				
				foreach (string mapString in mapStringArray)
				{
					string[] memberData = mapString.Split(',');
					int dungeonId = 0;
					int.TryParse(memberData[0], out dungeonId);
					int downPath = 0;
					int.TryParse(memberData[1], out downPath);
					int downOffset = 0;
					int.TryParse(memberData[2], out downOffset);
					
					dictionary[dungeonId] = new List<int>{downPath,downOffset};
				}
				Instance._DungeonDic = dictionary;
			}
			return Instance._DungeonDic;
		}
		set{
			Instance._DungeonDic = value;
		}
		
	}
	public Dictionary<int, MapPath> MapPaths{
		get;private set;
	}
	
	public static void DestroyMap(){
		Instance._DestroyMap();
	}
	/// <summary>
	/// Besides destroying the objects, this clears path drawables and forgets the stage map
	/// objects, so later updates no longer animate anything.
	/// </summary>
	private void _DestroyMap(){
		UnityEngine.Object.Destroy(_Map);
		if(_MapAssets!=null){
			UnityEngine.Object.Destroy(_MapAssets);
		}
		_Map = null;
		_MapAssets = null;
		_SpriteMap = null;
		if(MapPaths != null){
			foreach(var mapPair in MapPaths){
				mapPair.Value.ClearDrawables();
			}
		}
		MapObjectDic.Clear();
	}
	
	/// <summary>
	/// The format is "&lt;nextObjectId&gt;&amp;&lt;path&gt;$&lt;path&gt;...", each path
	/// "&lt;a&gt;,&lt;b&gt;,&lt;c&gt;[,&lt;bool&gt;]#&lt;object&gt;%&lt;object&gt;...". The three
	/// ints go to SetBranchInfo and each object's comma fields go to CreateMapObjectFromData.
	/// int.Parse and bool.Parse throw on malformed data. With a null world, objects are created
	/// without GameObjects.
	/// </summary>
	public static List<MapPath> LoadMapFromFile(WorldMap world,GuildWarType guildWarType = GuildWarType.GuildWar)
	{
		Instance.LoadActions();
		
		string strType = guildWarType.ToString();
		List<MapPath> paths = new List<MapPath>();
		
		TextAsset mapData;
		if(APIAgent.Instance!=null && !APIAgent.Instance.IsUseAssetBundle ){
			mapData = Resources.Load(strType + "/GuildWarMapData") as TextAsset;
		}else{
			mapData =  AssetManager.LoadGameObject("WorldMap/GuildWarMapData_"+strType,"GuildWarMapData",typeof(TextAsset),true,false,false,false,null) as TextAsset;
			if(mapData == null){
				mapData = Resources.Load(strType + "/GuildWarMapData") as TextAsset;
			}
		}
		string mapCoords = mapData.text.Trim();
		
		string[] mapRootAndCoordsArray = mapCoords.Split('&');
		// The number before '&' seeds the world's unique object id counter.
		int nextIndex = int.Parse (mapRootAndCoordsArray [0]);
		if(world != null)
		{
			world.SetUniqueObjectID(nextIndex);
		}
		
		mapCoords = mapRootAndCoordsArray [1];
		if(!string.IsNullOrEmpty(mapCoords))
		{
			string[] mapStringArray = mapCoords.Split ('$');
			
			foreach(string mapString in mapStringArray)
			{
				string[] mapRootInfo = mapString.Split('#');
				MapPath path = new MapPath();
				
				string[] mapPathInfoArray = mapRootInfo[0].Split(',');
				path.SetBranchInfo(int.Parse(mapPathInfoArray[0]), int.Parse(mapPathInfoArray[1]), int.Parse(mapPathInfoArray[2]));
				
				if(mapPathInfoArray.Length > 3)
				{
					path.SetLeadingLineDrawn(bool.Parse(mapPathInfoArray[3]));
				}
				
				paths.Add(path);
				
				string[] mapStringSplit = mapRootInfo[1].Split('%');
				
				foreach(string stepString in mapStringSplit)
				{
					string[] mapMemberData = stepString.Split(',');
					
					MapObject mapObject = WorldMapDataManager.Instance.CreateMapObjectFromData(mapMemberData, world);
					
					mapObject.SetPathObject(path);
					
					if(world != null)
					{
						mapObject.SetupGameObject();
					}
					path.AddObjectToPath(mapObject);
					// Guild war stage objects are only pre-set up here; the full Setup waits for
					// SetupMapObject.
					if(mapObject is MapObject_Glotama_GuildWar){
						MapObject_Glotama_GuildWar go = (MapObject_Glotama_GuildWar)mapObject;
						go.PreSetup();
						Instance.MapObjectDic[go.GummyId] = go;
					}
					
					// Progress advances for as long as the object reports another progression step
					// at the current progress.
					while(mapObject.OnProgressionChange(path.GetProgress()))
					{
						path.SetProgress(path.GetProgress() + 1);
					}
				}
				path.ProgressSanityCheck();
			}
		}
		
		return paths;
	}
	
	public static void SetupMapObject(){
		foreach(var pair in Instance.MapObjectDic){
			pair.Value.Setup();
		}
	}
	
	/// <summary>
	/// Each load restarts from a single "Default" action with id 0 and then appends one entry per
	/// line, using column 0 as the id and column 1 as the tag. It returns true in every case.
	/// </summary>
	private bool LoadActions()
	{
		m_ActionTag = new List<string>{"Default"};
		m_ActionID = new List<int>{0};
		m_ActionList = new List<WorldMapAction> {new WorldMapAction(0, "Default")};
		
		
		TextAsset actionList;
		if(APIAgent.Instance!=null && !APIAgent.Instance.IsUseAssetBundle ){
			actionList = Resources.Load("ActionList") as TextAsset;
		}else{
			actionList =  AssetManager.LoadGameObject("WorldMap/WorldMapData","ActionList",typeof(TextAsset),true,false,false,false,null) as TextAsset;
			if(actionList == null){
				actionList = Resources.Load("ActionList") as TextAsset;
			}
		}
		
		if(actionList != null)
		{
			string actionString = actionList.text.Trim();
			
			if(!string.IsNullOrEmpty(actionString))
			{
				string[] actionStringArray = actionString.Split('\n');
				
				foreach(string action in actionStringArray)
				{
					string[] actionInfoArray = action.Split(',');
					int index = int.Parse(actionInfoArray[0]);
					m_ActionID.Add(index);
					
					string tag = actionInfoArray[1];
					m_ActionTag.Add(tag);
					
					m_ActionList.Add(new WorldMapAction(actionInfoArray));
				}
			}
		}
		return true;
	}
	
	
	/// <summary>
	/// Maps path number to current progress; MapPaths must already be built by LoadMapPaths.
	/// </summary>
	private Dictionary<int,int> BuildDictionaryForPathProgress()
	{
		Dictionary<int,int> ret = new Dictionary<int, int>();
		foreach(var pathPair in MapPaths)
		{
			ret.Add(pathPair.Key, pathPair.Value.GetProgress());
		}
		return ret;
	}
	/// <summary>
	/// A path not yet started (progress below 0) that branches off another path is opened once the
	/// parent's progress passes the branch point. Example: parent at 5 with branch point 3 moves
	/// the child from -1 to 0, then keeps advancing it while its object reports progression. The
	/// check makes a single pass over the dictionary.
	/// </summary>
	private void CheckBranchFrom(Dictionary<int, MapPath> pathDict)
	{
		foreach(var pathPair in pathDict)
		{
			if(pathPair.Value.GetProgress() < 0 && pathPair.Value.GetBranchFromPath() >= 0)
			{
				MapPath fromPath = pathDict[pathPair.Value.GetBranchFromPath()];
				if(fromPath.GetProgress() > pathPair.Value.GetBranchFromProgress())
				{
					pathPair.Value.SetProgress(pathPair.Value.GetProgress() + 1);
					MapObject obj = pathPair.Value.GetObjectAt(pathPair.Value.GetProgress());
					while(obj.OnProgressionChange(pathPair.Value.GetProgress()))
					{
						pathPair.Value.SetProgress(pathPair.Value.GetProgress() + 1);
					}
				}
			}
		}
	}
	
	/// <summary>
	/// Always loads the GuildWar type regardless of MapType. A repeated path number makes Add
	/// throw; each path is sorted before branches are resolved.
	/// </summary>
	public Dictionary<int,MapPath> LoadMapPaths(WorldMap world)
	{
		List<MapPath> paths = LoadMapFromFile(world, GuildWarType.GuildWar);
		MapPaths = new Dictionary<int, MapPath>();
		foreach(MapPath path in paths)
		{
			MapPaths.Add(path.GetPathNumber(), path);
			path.Sort();
		}
		CheckBranchFrom(MapPaths);
		
		return MapPaths;
	}
	
	
	
	
	/// <summary>
	/// The guild war map keeps no last path or node, so these return 0 and an empty list.
	/// </summary>
	public int GetLastPathUsed()
	{
		return 0;
	}
	public int GetLastNodeUsed()
	{
		return 0;
	}
	public List<int> GetPathAndProgress(int stageid){
		return new List<int>();
	}
	
	public void ForceAllProgression()
	{
		m_forceProgression = true;
	}
	
	public void SetLastPathAndProgress(int lastPathUsed, int lastNodeUsed)
	{
		//Do nothing
	}
	/// <summary>
	/// Tied to the lazily built Map, so it turns false again after DestroyMap.
	/// </summary>
	public bool IsWorldMapLoaded()
	{
		return _Map != null;
	}
	public WorldMapSpriteMap GetSpriteMap()
	{
		return m_spriteMap;
	}
	
	#endregion
	
}
