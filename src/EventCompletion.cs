/// イベントコンプリート情報
/// 3種類のJSONデータをパースして管理する
/// 1. プロフィールJson
/// 2. モンスター情報Json
/// 3. 報酬Json
using System.Collections.Generic;
using LitJson;
using System.Text;
using UnityEngine;

/// <summary>
/// Holds the ordeal event state from the server: open flag, reward status, trophy data and
/// recommendations. The recently summoned monster list is kept on the device.
/// </summary>
public class EventCompletion {

	/// <summary>
	/// 報酬受領ステータス
	/// </summary>
	public enum RewardStatus
	{
		NONE,
		TROPHY_REWARD,
		SERIES_REWARD,
		NO_REWARD = NONE,
	}

	private EventCompletionProfile 			m_profileData;
	private EventCompletionTrophyMasterData m_trophyMasterData;
	private EventCompletionSeriesData 		m_seriesData;
	private EventCompletionRewardData 		m_rewardData;
	private EventCompletionMonsterData 		m_monsterData;

	public bool outOfDivinePalaceFlg;

	/// <summary>
	/// Base Constructor
	/// </summary>
	public EventCompletion()
	{
		// Only the monster data exists from the start; profile, trophy, series and reward data
		// stay null until their parse calls run.
		m_monsterData	= new EventCompletionMonsterData();
	}

	/// <summary>
	/// Is the event currently available?
	/// </summary>
	public bool IsOpen
	{
		get; private set;
	}	

    /// <summary>
    /// Has the user not received a reward?
    /// </summary>
    public RewardStatus GetRewardStatus
    {
        get; private set;
    }
	
    /// <summary>
    /// value of users trophies (or rank?)
    /// </summary>
    public int RewardValue
    {
        get; private set;
    }

    /// <summary>
    /// トロフィー表示の「このイベントがお勧め！」用シリーズ
    /// </summary>
    public int RecommendSeries
    {
        get; private set;
    }

    /// <summary>
    /// トロフィー表示の「このイベントがお勧め！」用モンスター
    /// </summary>
    public int RecommendMonster
    {
        get; private set;
    }

    /// <summary>
    /// トロフィー表示の「このイベントがお勧め！」侵攻メッセージ
    /// </summary>
    public string RecommendMessage
    {
        get; private set;
    }

	public bool AstralAvailable
	{
		get; private set;
	}

	public int AstralNeedTrophy
	{
		get; private set;
	}

	public bool AstralIsOpen
	{
		get{
			// Opens only when the feature is enabled, a positive trophy threshold has arrived from
			// the server, and the player has reached it. A threshold of 0 keeps it closed.
			return ( AstralAvailable && AstralNeedTrophy > 0
				&& masterDataManager.Instance.userDataInfo.TrophyCount >= AstralNeedTrophy ) ? true : false;
		}
	}


	//----------------------------------------------------------------------
	// utils
	//----------------------------------------------------------------------
	public int TroPhyCount
	{
		get{
			// Item 16 is the trophy item; GetTrophyId returns the same value, so the two must
			// change together.
			return  masterDataManager.Instance.userDataInfo.GetItemCount(16);
		}
	}

	public static void GoToDivinePalace()
	{
		UIManager.ChangeScreen("ScreenDivinePalaceTop", null, "FadeDivinePalace", false );
	}

	/// <summary>
	/// Loads the series texture.
	/// </summary>
	/// <returns>The series texture.</returns>
	/// <param name="seriesId">Series identifier.</param>
    public static UnityEngine.Texture LoadSeriesTexture(int seriesId)
    {
        // Series 7 loads "Bnr_OrdealSeries_007", because the ID is padded to three digits.
        string textureName = "Bnr_OrdealSeries_" + seriesId.ToString("D3");
		var bannerTexture = AssetManager.DivinePalace.GetTexture(textureName);

        return bannerTexture;
    }	


	/// <summary>
	/// API resulting json data を処理する
	/// </summary>
	/// <param name="json">Json.</param>
	public void SetDivinePalaceInfo(JSONObject json)
	{
		var divineJson = json.GetJSONObject("divinePalaceEventInfo");
		if (divineJson == null)
		{
			// Without the event block, every field keeps its previous value.
			return;
		}

        // The status from before this update decides whether the saved series reward value must
        // replace the server's value below.
        var prevRewardStatus = GetRewardStatus;

		IsOpen 					= divineJson.GetInt("openFlg", 0) > 0;
		// The server integer is cast straight to the enum, so 0, 1 and 2 map to NONE,
		// TROPHY_REWARD and SERIES_REWARD.
		GetRewardStatus 		= (RewardStatus)divineJson.GetInt("rewardFlg", 0);
		RewardValue 			= divineJson.GetInt("rewardValue", 0);
		string[] astralInfo 	= divineJson.GetStringArray("astralInfo");
		AstralAvailable			= masterDataManager.Instance.astralOpenFlg;

		// If astralInfo is missing or empty, AstralNeedTrophy keeps its old value. An entry that
		// does not parse sets it to 0, which closes the feature.
		if ( astralInfo != null && astralInfo.Length > 0 ){
			int trophyCount = 0;
			int.TryParse( astralInfo[0], out trophyCount );
			AstralNeedTrophy = trophyCount;
		}

        // The series reward flag is saved on the device so it survives later responses that no
        // longer report it.
        if (GetRewardStatus == RewardStatus.SERIES_REWARD)
        {
            // シリーズの終了報酬が有るならセーブ
            ClientDataMgr.SetClientData(ClientDataMgr.DATA_ID.DIVINE_PALACE_HAS_SERIES_REWARD, 1);
            ClientDataMgr.SaveAll();
        }

        // The flag is cleared by writing -1, so any positive stored value means a pending reward.
        if (ClientDataMgr.GetClientData(ClientDataMgr.DATA_ID.DIVINE_PALACE_HAS_SERIES_REWARD, 0) > 0)
        {
            // シリーズの終了報酬を保管していたらこれを優先する
            GetRewardStatus = RewardStatus.SERIES_REWARD;

            // シリーズ終了の前にリワードステータスを更新した場合、
            // シリーズの途中達成報酬で上書きされることを防ぐ
            if (prevRewardStatus != GetRewardStatus)
            {
                // Only on the first switch to SERIES_REWARD; after that, the RewardValue from this
                // response stays.
                RewardValue = ClientDataMgr.GetClientData(ClientDataMgr.DATA_ID.DIVINE_PALACE_PREVIOUS_SERIES_REWARD, 0);
            }
        }

        Debug.LogWarning(
			"Set completion info : isOpen: " + IsOpen 
			+ "   rewardStatus: " + GetRewardStatus
            + "  real status: " + GetRewardStatus
			+ "   rewardValue: " + RewardValue 
	    );
	}

    /// <summary>
    /// This clears only the in-memory status; the next SetDivinePalaceInfo overwrites it with the
    /// server's value.
    /// </summary>
    public void SetTrophyRewardsReceived()
    {
        if (GetRewardStatus == RewardStatus.TROPHY_REWARD)
        {
            GetRewardStatus = RewardStatus.NONE;
        }
    }

    public void SetEventCompleteRewardsReceived()
    {
        if (GetRewardStatus == RewardStatus.SERIES_REWARD)
        {
            GetRewardStatus = RewardStatus.NONE;
        }

        // The saved flag is cleared even when the status was not SERIES_REWARD, so that one call
        // always drops a pending series reward.
        ClientDataMgr.SetClientData(ClientDataMgr.DATA_ID.DIVINE_PALACE_HAS_SERIES_REWARD, -1);
        ClientDataMgr.SaveAll();
    }

	public bool CanShowTrophyInfo()
	{
		// Trophy info needs the event open and at least one trophy held.
		if ( IsOpen == false ){
			return false;
		}

		if (TroPhyCount <= 0 ){
			return false;
		}

		return true;
	}

	/// <summary>
	/// Json -> Profile data
	/// </summary>
	/// <param name="json">Json.</param>
	public void ParseProfileJson( JSONObject json )
	{
		if( json != null ) {
			// Each part is built from its own key; a missing key passes null to that constructor.
			m_profileData 		= new EventCompletionProfile(json.GetJSONObject("profile"));
			m_trophyMasterData 	= new EventCompletionTrophyMasterData(json.GetJSONObject("trophyData"));
			m_seriesData 		= new EventCompletionSeriesData(json.GetJSONObject("seriesList"));
			m_monsterData.BuildMonsterListData(json.GetJSONObject("stageGroupList"));

			// Set the recommendation messagee here, since we can only get the current, actual
			// long message string from the main menu API... (Not the curtiously unfilled Completion message).
			JSONObject recommendajson = json.GetJSONObject("recommendEvent");
			if (recommendajson != null)
			{
				RecommendSeries = recommendajson.GetInt("seriesId", 0);
				RecommendMonster = recommendajson.GetInt("monsterId", 0);
				RecommendMessage = recommendajson.GetString("message", string.Empty);				
			} else
			{
				// -1 and a null message mark that the response had no recommendation, unlike 0 and
				// an empty string from a partial one.
				RecommendSeries = -1;
				RecommendMonster = -1;
				RecommendMessage = null;
			}
		}
	}
	
	/// <summary>
	/// Json -> Monster trophy data
	/// </summary>
	/// <param name="json">Json.</param>
	public void ParseMonsterDataJson( JSONObject json )
	{
		if( json != null ) {
			// The trophy master data is replaced here too, so whichever parse runs last wins.
			m_trophyMasterData = new EventCompletionTrophyMasterData(json.GetJSONObject("trophyData"));

			JSONObject stageDataJson = json.GetJSONObject("stageGroupList");
			if (stageDataJson != null)
			{
				m_monsterData.BuildMonsterData(stageDataJson);	
			} else
			{
				Debug.LogError("NO MONSTER LIST");
			}
		}
	}
	
	/// <summary>
	/// Json -> Reward data
	/// </summary>
	public void ParseRewardJson( JSONObject json )
	{
		if( json != null ) {
			m_rewardData = new EventCompletionRewardData(json);
		}
	}

	/// <summary>
	/// Reset this instance.
	/// </summary>
	public void Reset()
	{
		// Only the profile is cleared, which is enough to make IsDataAvailable false; the other
		// data stays.
		m_profileData = null;
	}

	/// <summary>
	/// イベント中のモンスターIDリストを取得
	/// </summary>
	/// <returns>The current event monster list.</returns>
	public int[] GetCurrentEventMonsterList()
	{
		// World events are added first and then tower events; a monster present in both appears
		// twice and is counted twice below.
		List<int> list = new List<int>();

		//-- ワールドイベント
		Dictionary<int, WorldEventInfo> dicWorldEvent = masterDataManager.Instance.worldQuestData.GetWorldEventInfoByMapType(WorldMap.MapType.WORLD);
		if ( dicWorldEvent != null && dicWorldEvent.Count > 0 ){
			foreach (KeyValuePair<int, WorldEventInfo> kvp in dicWorldEvent) {
				if (kvp.Value != null && kvp.Value.MonsterId1 > 0 && kvp.Value.IsValid ){
					list.Add(kvp.Value.MonsterId1);
				}
            }
		} 

		//-- Towerイベント
		dicWorldEvent = masterDataManager.Instance.worldQuestData.GetWorldEventInfoByMapType(WorldMap.MapType.TOWER);
		if ( dicWorldEvent != null && dicWorldEvent.Count > 0 ){
			foreach (KeyValuePair<int, WorldEventInfo> kvp in dicWorldEvent) {
				if (kvp.Value != null && kvp.Value.MonsterId1 > 0 && kvp.Value.IsValid){
					list.Add(kvp.Value.MonsterId1);
				}
			}
		}

		return list.ToArray();
	}
	
	/// <summary>
	/// Creates the series item for current,  ongoing events.
	/// </summary>
	/// <returns>The event series item from open events.</returns>
	public EventCompletionSeriesItem CreateSeriesItemFromOpenEvents()
	{
		string name = UIManager.LocalizeKey("DIVINE_ORDEAL_DETAIL_OPEN_EVENTS");

		int[] monsterList = GetCurrentEventMonsterList();

		// Calc trophies from current events
		int currentTrophies = 0;
		int maxTrophies = 0;

		// Monsters with no trophy info are logged and add nothing to either total.
		foreach (int monsterId in monsterList)
		{
			EventCompletionMonsterItem monsterItem = m_monsterData.GetMonsterItemData(monsterId);
			if(monsterItem != null){
				currentTrophies += monsterItem.CurrentTrophies;
				maxTrophies += monsterItem.MaxTrophies;
			}
			else
			{
				Debug.LogWarning("Monster " + monsterId + "  has no trophy info!");

			}
		}

		EventCompletionSeriesItem item = new EventCompletionSeriesItem(name, 
																		currentTrophies, 
																		maxTrophies, 
																		monsterList);
		return item;
	}
	

	//--------------------------------------------
	// Getter/Setters
	//--------------------------------------------

	/// <summary>
	/// データ有無
	/// </summary>
	public bool IsDataAvailable()
	{
		return m_profileData != null;
	}

	/// <summary>
	/// Gets the reward data.
	/// </summary>
	/// <returns>The reward data.</returns>
	public EventCompletionRewardData GetRewardData()
	{
		return m_rewardData;
	}

	/// <summary>
	/// Gets the event profile.
	/// </summary>
	/// <returns>The event profile.</returns>
	public EventCompletionProfile GetEventProfile()
	{
		return m_profileData;
	}

	/// <summary>
	/// Gets the trophy master data.
	/// </summary>
	/// <returns>The trophy master data.</returns>
	public EventCompletionTrophyMasterData GetTrophyMasterData()
	{
		return m_trophyMasterData;
	}

	/// <summary>
	/// Gets the series data.
	/// </summary>
	/// <returns>The series data.</returns>
	public EventCompletionSeriesData GetSeriesData()
	{
		return m_seriesData;
	}

	/// <summary>
	/// Gets the monster data.
	/// </summary>
	/// <returns>The monster data.</returns>
	public EventCompletionMonsterData GetMonsterData()
	{
		return m_monsterData;
	}

	/// <summary>
	/// Get's the trophy ID of the trophies
	/// </summary>
	/// <returns>The trophy identifier.</returns>
	public static int GetTrophyId()
	{
		return 16;
	}

	/// <summary>
	/// Determines if the previous summoned monsters cookie has
	/// any IDs, and presents them as an array.
	/// </summary>
	/// <returns>The previous monsters.</returns>
	public static int[] GetPreviousMonsters()
	{
		// The device list is stored as JSON of the form { "idList" : [..] }; with nothing stored,
		// an empty array comes back.
		string monsterJson = UnityEngine.PlayerPrefs.GetString ("DIVINE_PREVIOUS_MONSTERS");
		if (string.IsNullOrEmpty(monsterJson) == false)
		{
			JSONObject json = new JSONObject(monsterJson);
			if (json != null)
			{
				int[] ids = json.GetIntArray ("idList");
				return ids;	
			}
		}

		return new int[0];
	}
	
	/// <summary>
	/// Saves the previous monster to cookie.
	/// </summary>
	/// <param name="monsterId">Monster identifier.</param>
	public static void SavePreviousMonsters(int monsterId)
	{
		int[] ids = GetPreviousMonsters ();

		List<int> idList = new List<int>();
		if (ids != null && ids.Length > 0)
		{
			foreach (int id in ids)
			{
				idList.Add(id);
			}
		}

		// Duplicates are not re-added, and a repeat summon does not move the ID to the end.
		if (idList.Contains(monsterId))
		{
			return;
		}

		idList.Add(monsterId);

		// Keeps only the three most recent; adding a fourth drops the oldest. Example: [1,2,3]
		// plus 4 becomes [2,3,4].
		if (idList.Count > 3)
		{
			idList.RemoveAt(0);
		}

		// The JSON is built by hand in the same shape GetPreviousMonsters reads back.
		string newValue = "{ \"idList\" : [";
		for(int i = 0; i < idList.Count; i++)
		{
			if (i > 0)
			{
				newValue += ",";
			}
			newValue += idList[i].ToString();
		}
		newValue += "] }";

		UnityEngine.PlayerPrefs.SetString ("DIVINE_PREVIOUS_MONSTERS", newValue);
		UnityEngine.PlayerPrefs.Save ();
	}
	
	/// <summary>
	/// Resets the previous monsters.
	/// </summary>
	public static void ResetPreviousMonsters()
	{
		UnityEngine.PlayerPrefs.SetString ("DIVINE_PREVIOUS_MONSTERS", "{ \"idList\" : [] }");
		UnityEngine.PlayerPrefs.Save ();
	}

	//--------------------------------------------
	// Log methods
	//--------------------------------------------

	/// <summary>
	/// Logs a bunch of info
	/// </summary>
	/// <param name="json">Json.</param>
	private void DumpLogProfile(JSONObject json)
	{
		StringBuilder sb = new StringBuilder();

		sb.Append("-----Shiren Completion Dump------\n");

		if (m_profileData!=null)
		{
			sb.Append(m_profileData.ToString()+ "\n");
		}
		if (m_trophyMasterData!=null)
		{
			sb.Append(m_trophyMasterData.ToString()+"\n");
		}
		if (m_seriesData!=null)
		{
			sb.Append(m_seriesData.ToString()+"\n");
		}
		if (m_monsterData!=null)
		{
			sb.Append(m_monsterData.ToString()+"\n");
		}
		sb.Append("PreviousMonsters : ");
		int[] prevMonsters = GetPreviousMonsters ();
		foreach (var item in prevMonsters) {
			sb.Append(item);
			sb.Append (",");
		}
		sb.Append("\n");

		Debug.LogWarning(sb.ToString());
		Debug.LogWarning("json dump: " + json.ToString());
	}

	/// <summary>
	/// Logs a bunch of data
	/// </summary>
	/// <param name="json">Json.</param>
	private void DumpLogReward(JSONObject json)
	{
		StringBuilder sb = new StringBuilder();

		sb.Append("-----Shiren Completion Reward Dump------\n");
		if (m_rewardData == null)
		{
			sb.Append("reward data is NULL");
			Debug.LogWarning(sb.ToString());
			return;
		}

		sb.Append(m_rewardData.ToString()+ "\n");

		Debug.LogWarning(sb.ToString());
		Debug.LogWarning("json dump: " + json.ToString());
	}

	/// <summary>
	/// Returns null when either the monster or its difficulty data is missing.
	/// </summary>
	public EventCompletionMonsterTrophyStage GetTrophyStageDataByDifficulty( int monsterId, WorldEventDifficultyInfo.DIFFICULTY diff )
	{
		EventCompletionMonsterItem monsterItem = null;
		EventCompletionMonsterData monsterData = GetMonsterData();
		if ( monsterData != null ){
			monsterItem = monsterData.GetMonsterItemData(monsterId);
			if ( monsterItem != null ){
				return monsterItem.GetDifficultyData( diff );
			}
		}
		return null;
	}
}
