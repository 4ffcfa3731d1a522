/*
 * Gives callers values taken from masterDataManager, such as stamina, stage drops,
 * campaign-adjusted stamina costs and event items. It also keeps client-side progress in
 * PlayerPrefs: tutorial step bitmasks, island hint flags, the last used party and the world post
 * story. One instance is built on first access to Instance, which loads the sub and main tutorial
 * steps, creates the hidden callback object and reads the island flags, in that order.
 * DestoryDataAgent drops that instance, so the next access repeats the set-up. Sub tutorial
 * progress lives in the SubTutorialStep bitmask, its PlayerPrefs copy and the SubTutorialFlag
 * dictionary, which LoadSubTutorialStep and SaveSubTutorialStep keep in step. Two timers limit how
 * often the world and tower map init requests may be sent.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

/// <summary>
/// データ提供者.
///
///  現状は、一時的な記憶媒体との整合性は無視している
///    ゲーム起動ごと、必要になったらリクエストして情報を取得しなおしている
///
/// </summary>
public class DataAgent
{
    public const int TutorialStageID = 1;
    public const float ScaleForObjectAddToMap = 0.013f;
    public const int MaterialStartNumber = 10000;
    /// <summary>
    /// Set alongside any finished step in the value sent to the server, one bit above the highest
    /// SubStep (1 &lt;&lt; 15). With only Nickname done the sent value is 1 | 65536 = 65537; with
    /// none done it is 0.
    /// </summary>
    private const int SubStepSyncBit = 1 << 16;
    public bool EventBannerLock = false;
    public int LastSeekIndex = 0;
    public bool HaltPurchase = false;

    //アニメーションフラグ
    public bool IsLifeAnimation = false;

    //アニメーション後の最終体力値
    public int AnimateLife = 0;

    [System.ObsoleteAttribute("Do not use!")]
    public bool TemporaryBlock = false;

    public bool ShowPartyHint = false;

    /// <summary>
    /// Created by SetupCBAgent during the first Instance access.
    /// </summary>
    public CallbackAgent CBAgent = null;

    /// <summary>
    /// Bitmask of SubStep values, mirrored in the PlayerPrefs key SubTutorialStep; 0 means no step
    /// is recorded.
    /// </summary>
    private int SubTutorialStep = 0;
    /// <summary>
    /// Main step number as last loaded or saved; unlike the sub steps it is a plain value, not a
    /// mask.
    /// </summary>
    private int MainTutorialStep = 0;
    public bool ReSyncLocalSubTutorial = false;

    public List<List<WorldStoryInfo>> StageAnimationData;
    public List<WorldStoryInfo> StoryAnimationData;

    private static DataAgent instance;
    public static DataAgent Instance
    {
	get
	{
		// LoadSubTutorialStep runs first because it creates and fills SubTutorialFlag, which the
		// later steps and callers read.
		if (instance == null) {
			instance = new DataAgent ();
			instance.LoadSubTutorialStep ();
			instance.LoadMainTutorialStep ();
			instance.SetupCBAgent ();
			instance.SyncIslandFlag ();
		}
		return instance;
	}
    }

    public static void DestoryDataAgent()
    {
	    // The next Instance access builds a new object, reloads everything from PlayerPrefs and
	    // creates another callback GameObject.
	    instance = null;
    }
    
    //MaxLife
    public int MaxLife
    {
	    get
	    {
		    return masterDataManager.Instance.userDataInfo.StaminaMax;
	    }
    }

    //Life
    public int Life
    {
	    get
	    {
                return masterDataManager.Instance.userDataInfo.Stamina;
	    }
    }

    //Crystal
    public int Crystal
    {
	    get
	    {
		    return masterDataManager.Instance.userDataInfo.StarPiece;
	    }
    }
    
    //Infomation
    public int InfoCount
    {
	    get
	    {
		    // Stays 0 when userEtcData is null.
		    int result = 0;

		    UserEtcData userEtcData = masterDataManager.Instance.userEtcData;
		    if( userEtcData != null )
		    {
			    result = userEtcData.unConfirmCnt;
		    }

		    return result;
	    }
    }

    
    /// <summary>
    /// True only when current stamina is below the campaign-adjusted cost but stamina plus the
    /// maximum would cover it. With max 50 and cost 20, stamina 5 gives true (5 &lt; 20, 55 &gt;=
    /// 20) and stamina 25 gives false; a cost of 60 at stamina 5 gives false since 55 &lt; 60.
    /// </summary>
    public bool IsLifeRequire(int DungeonID,bool _isMulti = false)
    {
	    if(masterDataManager.Instance.userDataInfo.Stamina < GetConsumeLife(DungeonID,_isMulti,false) &&
	       masterDataManager.Instance.userDataInfo.Stamina + masterDataManager.Instance.userDataInfo.StaminaMax >=
	       GetConsumeLife(DungeonID,_isMulti,false))
	    {
		    return true;
	    }
	    return false;
    }


    /// <summary>
    /// With _useMasterData the stage's NeedStamina comes back untouched. Otherwise a
    /// LIFE_COST_DOWN_CAMPAIGN lowers it, but only when the campaign is valid, has a value setting,
    /// allows the current play mode and lists the stage's world area.
    /// </summary>
    public int GetConsumeLife(int DungeonID,bool _isMulti = false,bool _useMasterData = false)
    {
	    if(_useMasterData) return GetWorldStageData(DungeonID).NeedStamina;

	    WorldStageMasterData data = GetWorldStageData(DungeonID);
	    int consume = data.NeedStamina;

	    // スタミナ消費減キャンペーンチェック
	    CampaignListItem item = masterDataManager.Instance.userEtcData.GetCampaignOfType(CampaignListItem.CAMPAIGN_TYPE.LIFE_COST_DOWN_CAMPAIGN);

	    if (item != null && item.IsValid && item.GetSetting("value") != null)
	    {
		    // For single play isMultiOK is forced true, and for multiplay isSingleOK is, so only
		    // the check for the current mode can fail; SINGLE_AND_MULTI passes either way.
		    bool isSingleOK	= !_isMulti ? (item.GetMultiplayAvailabilty() == CampaignListItem.MULTI_FLAG.SINGLE_ONLY || item.GetMultiplayAvailabilty() == CampaignListItem.MULTI_FLAG.SINGLE_AND_MULTI) : true;
		    bool isMultiOK	=  _isMulti ? (item.GetMultiplayAvailabilty() == CampaignListItem.MULTI_FLAG.MULTI_ONLY  || item.GetMultiplayAvailabilty() == CampaignListItem.MULTI_FLAG.SINGLE_AND_MULTI) : true;

 		    bool isAreaOK = false;
		    // areaList is a comma-separated list of world area ids; a missing or empty list leaves
		    // isAreaOK false, so no discount applies. With "3,5" and area 5 the second entry
		    // matches; an entry that fails to parse keeps -1 for the comparison.
		    string areaStr = item.GetSetting("areaList");
		    if (!string.IsNullOrEmpty(areaStr))
		    {
			    string[] areas = areaStr.Split(',');
			    if (areas != null)
			    {
			    	foreach (string a in areas)
			    	{
					int val = -1;
					try
					{
						val = int.Parse(a);
					}
					catch
					{
					}
					if (val == data.WorldAreaID)
					{
						isAreaOK = true;
						break;
					}
			    	}
			    }
		    }
		    if (isSingleOK && isMultiOK && isAreaOK)
		    {
			    int rate = 0;
			    // A value that is not an integer leaves the cost unchanged, and zero or below
			    // makes the stage free. Integer division rounds down, so value 50 on a cost of 25
			    // gives 12.
			    if (int.TryParse(item.GetSetting("value"), out rate))
			    {
			    	if (rate <= 0)
			    	{
				    consume = 0;
			    	}
			    	else
			    	{
				    // The value is the share of the cost still paid, in percent: value 50 turns a
				    // cost of 30 into 15 and value 30 turns 30 into 9. A value of 100 or above
				    // leaves the cost as it is.
				    consume = consume * Mathf.Min(rate, 100) / 100;
			    	}
			   }
		    }
	    }

	    return consume;
    }
    
    //ステージ情報から属性を取得
    public int GetEmblemAttr(int DungeonID)
    {
	    // 0 when the stage has no master record.
	    int result = 0;
	    WorldStageTable.WorldStageData record = MasterDataAssets.GetWorldStageMasterByDungeonID(DungeonID);
	    if(record != null)
	    {
		    result = record.Attribute;
	    }
	    return result;
    }
    
    //ステージの相性情報を取得
    public int GetAttr(int DungeonID)
    {
	    // Defaults to 1, not 0, when the stage has no master record.
	    int result = 1;
	    WorldStageTable.WorldStageData record = MasterDataAssets.GetWorldStageMasterByDungeonID(DungeonID);
	    if(record != null)
	    {
		    result = record.BossAttribute;
	    }
	    return result;
    }

    //アニメーション後の消費行動値を設定
    public void ConsumeLife(int DungeonID,bool _isMulti = false)
    {
	    // Only records the stamina expected after the animation; the stored stamina is not changed
	    // here. The result is negative when stamina is below the cost.
	    AnimateLife = masterDataManager.Instance.userDataInfo.Stamina - GetConsumeLife(DungeonID,_isMulti,false);
    }
    
    public void PvPConsumeLife(int Life)
    {
	    // Same as ConsumeLife, but the amount is given directly instead of being taken from a
	    // stage.
	    AnimateLife = masterDataManager.Instance.userDataInfo.Stamina - Life;
    }
    
    //素材名
    public string GetMaterialName(int MaterialID)
    {
	    MaterialTable.MaterialData record = MasterDataAssets.GetEvolutionMaterialRecord (MaterialID);
	    if (record != null)
	    {
		    return record.Name;
	    }
	    // Empty string when the material has no master record.
	    return string.Empty;
    }
    
    //ドロップするモンスターのchunkリストを取得
    public List<MonsterChunkTable.MonsterChunkData> ChunkDataList(int DungeonID)
    {
	    // Collects monster chunk records for the stage's entries whose AssetCategory is 7, one per
	    // distinct AssetValue in first-seen order: values 12, 12, 30 yield two records.
	    List<WorldStageChunkTable.WorldStageChunkData> items = MasterDataAssets.GetWorldStageChunkItem (DungeonID);
	    List<MonsterChunkTable.MonsterChunkData> dataList = new List<MonsterChunkTable.MonsterChunkData>();
	    List<int> chunks = new List<int>();
	    foreach(WorldStageChunkTable.WorldStageChunkData item in items)
	    {
		    if(item.AssetCategory == 7 && !chunks.Contains(item.AssetValue))
		    {
			    dataList.Add(MasterDataAssets.GetMonsterChunkRecord(item.AssetValue));
			    chunks.Add(item.AssetValue);
		    }
	    }
	    return dataList;
    }	
    
    //クリスタルドロップ情報の取得
    public List<DropItem> GetCrystalDropList(int _stageId , int _story = 0 )
    {
	    List<DropItem> result = new List<DropItem>();

	    // Returns an empty list when the stage has no user data. With the default _story of 0,
	    // only items whose FloorNum is 0 are kept.
	    UserStageData temp = GetUserStageData(_stageId);
	    if(temp == null)
	    {
	    	return result;
	    }
    	for(int i = 0 ; i < temp.m_dropItemList.Count ; i++)
    	{
	    if(temp.m_dropItemList[i].AssetCategory == AssetData.CATEGORY.STAR_PIECE && 
	       temp.m_dropItemList[i].FloorNum == _story)
	    {
		    result.Add(temp.m_dropItemList[i]);
	    }
    	}

	    return result;
    }
    
    public string GetTreasureEventItemName()
    {
	    string result = string.Empty;
	    List<TreasureEventInfo> treasureEventInfoList = masterDataManager.Instance.worldQuestData.treasureEventInfo;
	    if (treasureEventInfoList != null && treasureEventInfoList.Count > 0)
	    {
		    // Only the first event entry's name is used; the result is an empty string when there
		    // are none.
		    result = treasureEventInfoList[0].dropItemName;
	    }
	    return result;
    }

    /// <summary>
    /// Returns null when no valid event matches. For each valid event the stage's world area is
    /// tried first, and a match copies that area's ids and stops the search. Otherwise a dungeon id
    /// match copies its ids and the search goes on, so a later event can replace them.
    /// </summary>
    public List<int> GetTreasureEventItem(int DungeonID)
    {
	    List<int> eventItems = null;
	    List<TreasureEventInfo> treasureEventInfoList = masterDataManager.Instance.worldQuestData.treasureEventInfo;
	    if (treasureEventInfoList != null && treasureEventInfoList.Count > 0)
	    {
		    foreach(TreasureEventInfo info in treasureEventInfoList)
		    {
			    if (!info.IsValid)
				    continue;

			    WorldStageMasterData currentWorldStageData = masterDataManager.Instance.getWorldStageMasterData(DungeonID);
			    // When the stage has no master data, only the dungeon id table below is checked.
			    if (currentWorldStageData != null)
			    {
				    int currentWorldAreId = currentWorldStageData.WorldAreaID;
				    Dictionary<int, int[]> eventAreaIds = info.EventAreaIds;
				    if (eventAreaIds != null && eventAreaIds.Count > 0)
				    {
				    	if (eventAreaIds.ContainsKey(currentWorldAreId))
				    	{
						eventItems = new List<int>();
						foreach (int id in eventAreaIds[currentWorldAreId])
						{
				    			eventItems.Add(id);
						}
						break;
				    	}
				    }
			    }

			    // IDに更新が入った時期と被ったエリアがエラーになったのでエリアidがあればダンジョンidはもう見ない
				    Dictionary<int, int[]> eventDungeonIds = info.EventDungeonIds;
				    if (eventDungeonIds != null && eventDungeonIds.Count > 0)
				    {
				   	if (eventDungeonIds.ContainsKey(DungeonID))
				   	{
				   	     eventItems = new List<int>();
				      	  foreach (int id in eventDungeonIds[DungeonID])
				        	    eventItems.Add(id);
				    	}
			  	   }
		    }
	    }
	    return eventItems;
    }

    public int GetBannerCategory(int DungeonID)
    {
	    // Category 1 is used unless the stage's area has an entry in bannerForceArea.
	    int category = 1;

	    List<int> worldStagePath = WorldMapDataManager.Instance.GetPathAndProgress(DungeonID);
	    if (worldStagePath != null && worldStagePath.Count > 0)
	    {
		    // The first element of the path-and-progress list is the path that the area is derived
		    // from.
		    int path = worldStagePath[0];
		    int areaId = (int)WorldMapDataManager.GetAreaByPath(path);
		    Debug.Log("<color=green>Area:" + areaId + "</color>");
		    if (masterDataManager.Instance.bannerForceArea != null)
		    {
		    	Dictionary<int, int> banneforceAreaDic = masterDataManager.Instance.bannerForceArea;
		    	if (banneforceAreaDic.ContainsKey(areaId))
			    	category = banneforceAreaDic[areaId];
		    	Debug.Log("<color=yellow>Category:" + category + "</color>");
		    }
	    }
	    return category;
    }
    
    //素材ドロップ情報の取得
    public List<DropItem> GetMaterialDropList(int _stageId  , int _story = 0)
    {
	// Besides matching the floor, drops of materials the user already holds (checked by IconID)
	// are left out.
	List<DropItem> result = new List<DropItem>();
	UserStageData temp = GetUserStageData(_stageId);
	if(temp == null)
	{
		return result;
	}
	for(int i = 0 ; i < temp.m_dropItemList.Count ; i++)
	{
		if(temp.m_dropItemList[i].AssetCategory == AssetData.CATEGORY.MATERIAL 
		    && !masterDataManager.Instance.userMonster.hasMaterial(temp.m_dropItemList[i].IconID) &&
			temp.m_dropItemList[i].FloorNum == _story)
		{
			result.Add(temp.m_dropItemList[i]);
		}
	}
	    return result;
    }
    
    //モンスタードロップ情報の取得
    public List<DropItem> GetMonsterDropList(int _stageId  , int _story = 0)
    {
	    // Empty when the stage has no user data; otherwise monster drops on the given floor.
	    List<DropItem> result = new List<DropItem>();
	UserStageData temp = GetUserStageData(_stageId);
	if(temp == null)
	{
		return result;
	}
	for(int i = 0;  i < temp.m_dropItemList.Count ; i++)
	{
		if(temp.m_dropItemList[i].AssetCategory == AssetData.CATEGORY.MONSTER && 
		    temp.m_dropItemList[i].FloorNum == _story)
		{
			result.Add(temp.m_dropItemList[i]);
		}
	}
	    return result;
    }

    public List<DropItem> GetDropItemList(int _stageId , int _story = 0)
    {
	    List<DropItem> result = new List<DropItem>();
	    
	    UserStageData temp = GetUserStageData(_stageId);
	    if(temp == null)
	    {
		    return result;
	    }
	    // A positive _story filters by floor. A value of 0 or below returns the stage's own list
	    // object, not a copy, so a caller that changes it changes the stored stage data.
	    if(_story > 0)
	    {
		    for(int i = 0 ; i < temp.m_dropItemList.Count ; i++)
		    {
			    if(temp.m_dropItemList[i].FloorNum == _story)
			    {
				    result.Add(temp.m_dropItemList[i]);
			    }
		    }
	    }
	    else
	    {
		    return temp.m_dropItemList;
	    }
	    return result;
    }
    
    //素材の情報取得
    public Dictionary<int, int> GetMaterialInfo(int DungeonID,int story = 0)
    {
	    // Null when the stage has no user data or the floor has no entry; a story of 0 or below
	    // gives the whole-stage material map.
	    Dictionary<int, int> result = null;
	    UserStageData data = GetUserStageData(DungeonID);
	    if(data == null)
	    {
		    return result;
	    }
	    if(story > 0)
	    {
		    if(data.materialList.ContainsKey(story))
			    result = data.materialList[story];
	    }
	    else
	    {
		    result = data.material;
	    }
	    return result;
    }
    
    public List<UserItemData> GetNeedItemList(int DungeonID)
    {
	    return GetUserStageData(DungeonID).needItemInfo;
    }

    private WorldStageMasterData GetWorldStageData(int DungeonID)
    {
	    return masterDataManager.Instance.getWorldStageMasterData(DungeonID);
    }
    
    public UserStageData GetUserStageData(int DungeonID)
    {
    	// Looks up the world first, then the dungeon within that world; a missing key at either
    	// level gives null.
    	int worldID = WorldMapManager.GetWorldId(DungeonID);
	Dictionary<int, Dictionary<int, UserStageData>> userStageData = masterDataManager.Instance.worldQuestData.userStageDataList;
	if(!userStageData.ContainsKey(worldID))
	{
		return null;
    	}
    	if(userStageData[worldID].ContainsKey(DungeonID))
	{
		return userStageData[worldID][DungeonID];
    	}
    	return null;
    }
    
    public string GetWikiURL(int DungeonID)
    {
	    // The wikiURL template gets the world area id and the dungeon id as its format arguments,
	    // in that order.
	    return UIUtil.Format(masterDataManager.Instance.wikiURL,Instance.GetWorldStageData(DungeonID).WorldAreaID,DungeonID);
    }

    public int ConsumeCrystals
    {
	    get
	    {
		    return masterDataManager.Instance.CONTINUE_CRYSTAL;
	    }
    }

    public void SetupCBAgent()
    {
    	// The GameObject exists only to carry the CallbackAgent; HideAndDontSave keeps it out of
    	// the hierarchy and out of saved scenes.
    	GameObject go = new GameObject();
	CBAgent = go.AddComponent<CallbackAgent>();
	go.hideFlags = HideFlags.HideAndDontSave;
    }
    
    /// <summary>
    /// One bit per step, so any set of finished steps fits in one int. Bits 0 to 15 are used, and
    /// bit 16 is taken by SubStepSyncBit.
    /// </summary>
    public enum SubStep
    {
    	/// <summary>各チュートリアル完了フラグ</summary>
    	Nickname = 1 << 0,				//ニックネーム       
    	Multiplayer = 1 << 1,			//マルチプレイ
    	Evolution = 1 << 2,				//進化
    	Unlockability = 1 << 3,			//アンロックアビリティ
    	Fusion = 1 << 4,				//強化
    	Party = 1 << 5,					//パーティ
    	Soul = 1 << 6,					//獣魂
    	Fountain = 1 << 7,				//噴水
    	EvolutionPiece = 1 << 8,		//進化のカケラ
    	SoulPiece = 1 << 9,				//覚醒のカケラ
    	DailyEvent = 1 << 10 ,			//デイリーイベント説明
    	MyMonsterMission = 1 << 11 ,	//myモンスターミッション説明
    	MyMonsterMission2 = 1 << 12 ,	//myモンスターミッション2説明
		PVPTutoWebView = 1 << 13,		//PVPTutoWebView
		MultiAdventKick = 1 << 14,		//マルチ挨拶（クライアントのみ）
		SecondGacha = 1 << 15,			//2回目ガチャ解禁（クライアントのみ）
    }


    //アイランドチュートリアルフラグ
    public bool SyncSubTutorial
    {
	    get
	    {
		    // A missing key reads as 0, so the flag starts false.
		    return (PlayerPrefs.GetInt("Sync") > 0);
	    }
	    set
	    {
		    PlayerPrefs.SetInt("Sync",value == true ? 1 : 0);
		    PlayerPrefs.Save();
	    }
    }

    //チュートリアルパステーブル
    private int[] CheckPaths = {7 , 3 , 4 , 10 , 5 , 28 , 0 , 43 , 36};
    /// <summary>
    /// One slot per CheckPaths entry, indexed by ConvertCheckPathToFlag. A 1 marks the flag as set
    /// and is mirrored in the PlayerPrefs keys Island0 to Island8.
    /// </summary>
    public int[] IslandHints = new int[9];
    /// <summary>
    /// Returns the path itself when it is in CheckPaths and 0 otherwise: 28 gives 28, 11 gives 0.
    /// Because 0 is also in the table, a result of 0 alone does not tell the two cases apart.
    /// </summary>
    public int ConvertPathToCheckPath(int Path)
    {
	    for(int i = 0 ; i < CheckPaths.Length ; i++)
	    {
		    if(Path == CheckPaths[i])
		    {
			    return CheckPaths[i];
		    }
	    }
	    return 0;
    }
    
    //チュートリアルフラグローカル保存
    public void SyncIslandFlag()
    {
	    // Only turns hints on, so a flag already set in memory is not cleared by a later sync.
	    for(int i = 0 ; i < IslandHints.Length ; i++)
	    {
		    if(PlayerPrefs.GetInt("Island" + i) != 0)
		    {
			    IslandHints[i] = 1;
		    }
	    }
    }
    
    public void SaveIslandFlag(int Index)
    {
	    // Index must be 0 to 8 or the array access throws. Every hint set so far is written, not
	    // just this one.
	    IslandHints[Index] = 1;
	    for(int i = 0 ; i < IslandHints.Length ; i++)
	    {
		    if(IslandHints[i] != 0)
		    {
			    PlayerPrefs.SetInt("Island" + i , 1);
		    }
	    }
	    PlayerPrefs.Save();
    }
    
    /// <summary>
    /// Maps a path to its position in CheckPaths, the index used for IslandHints: 10 gives 3, 36
    /// gives 8. An unknown path logs a warning and returns 0, the same result as path 7.
    /// </summary>
    public int ConvertCheckPathToFlag(int Path)
    {
	    for(int i = 0 ; i < CheckPaths.Length ; i++)
	    {
		    if(Path == CheckPaths[i])
		    {
			    return i;
		    }
	    }
	    Debug.LogWarning("Should'nt Call If You Don't Know Check Path ->  tried path: " + Path);
	    return 0;
    }

    public void SyncSubTutorialFlag()
    {
	    // Copies each finished tutorial from the server data into the local bitmask. Flags are
	    // only added, never cleared, and each SaveSubTutorialStep call reloads and saves
	    // PlayerPrefs.
	    if(masterDataManager.Instance.tutorialData.nickname)
	    {
		    SaveSubTutorialStep(SubStep.Nickname);
	    }
	    if(masterDataManager.Instance.tutorialData.multiplay)
	    {
		    SaveSubTutorialStep(SubStep.Multiplayer);
	    }
	    if(masterDataManager.Instance.tutorialData.evolution)
	    {
		    SaveSubTutorialStep(SubStep.Evolution);
	    }
	    if(masterDataManager.Instance.tutorialData.unlockability)
	    {
		    SaveSubTutorialStep(SubStep.Unlockability);
	    }
	    if(masterDataManager.Instance.tutorialData.fusion)
	    {
		    SaveSubTutorialStep(SubStep.Fusion);
	    }
	    if(masterDataManager.Instance.tutorialData.party)
	    {
		    SaveSubTutorialStep(SubStep.Party);
	    }
	    if(masterDataManager.Instance.tutorialData.soul)
	    {
		    SaveSubTutorialStep(SubStep.Soul);
	    }
	    if(masterDataManager.Instance.tutorialData.fountain)
	    {
		    SaveSubTutorialStep(SubStep.Fountain);
	    }
	    if(masterDataManager.Instance.tutorialData.evolutionPiece)
	    {
		    SaveSubTutorialStep(SubStep.EvolutionPiece);
	    }
	    if(masterDataManager.Instance.tutorialData.soulPiece)
	    {
		    SaveSubTutorialStep(SubStep.SoulPiece);
	    }
	    if(masterDataManager.Instance.tutorialData.dailyEvent)
	    {
		    SaveSubTutorialStep(SubStep.DailyEvent);
	    }

		if (masterDataManager.Instance.tutorialData.myMonsterMission)
		{
			SaveSubTutorialStep(SubStep.MyMonsterMission);
		}

		if (masterDataManager.Instance.tutorialData.myMonsterMission2)
		{
			SaveSubTutorialStep(SubStep.MyMonsterMission2);
		}

		if (masterDataManager.Instance.tutorialData.PVPTutoWebView)
		{
			SaveSubTutorialStep(SubStep.PVPTutoWebView);
		}
		if (masterDataManager.Instance.tutorialData.multiAdventKick)
		{
			SaveSubTutorialStep(SubStep.MultiAdventKick);
		}
		if (masterDataManager.Instance.tutorialData.secondGacha)
		{
			SaveSubTutorialStep(SubStep.SecondGacha);
		}
    }
    
    //チュートリアルフラグのサーバー同期
    public void SyncSubTutorialToServer()
    {
	// チュートリアルは全て上げていく
	int stepFlag = 0;
	// Only the first eleven steps, Nickname to DailyEvent, are sent; MyMonsterMission and the
	// steps after it stay local. Any finished step also sets SubStepSyncBit, so with nothing
	// finished the value sent is 0.
	if(               SubTutorialFlag[SubStep.Nickname]     ) { stepFlag = stepFlag | (int)SubStep.Nickname | SubStepSyncBit;      }
	if(               SubTutorialFlag[SubStep.Multiplayer]  ) { stepFlag = stepFlag | (int)SubStep.Multiplayer | SubStepSyncBit;   }
	if(               SubTutorialFlag[SubStep.Evolution]    ) { stepFlag = stepFlag | (int)SubStep.Evolution | SubStepSyncBit;     }
	if(               SubTutorialFlag[SubStep.Unlockability]) { stepFlag = stepFlag | (int)SubStep.Unlockability | SubStepSyncBit; }
	if(               SubTutorialFlag[SubStep.Fusion]       ) { stepFlag = stepFlag | (int)SubStep.Fusion | SubStepSyncBit;        }
	if(               SubTutorialFlag[SubStep.Party]        ) { stepFlag = stepFlag | (int)SubStep.Party | SubStepSyncBit;         }
	if(               SubTutorialFlag[SubStep.Soul]         ) { stepFlag = stepFlag | (int)SubStep.Soul | SubStepSyncBit;          }
	if(               SubTutorialFlag[SubStep.Fountain]     ) { stepFlag = stepFlag | (int)SubStep.Fountain | SubStepSyncBit;      }
	if(               SubTutorialFlag[SubStep.EvolutionPiece]){ stepFlag = stepFlag | (int)SubStep.EvolutionPiece | SubStepSyncBit; }
	if(               SubTutorialFlag[SubStep.SoulPiece]    ) { stepFlag = stepFlag | (int)SubStep.SoulPiece | SubStepSyncBit;     }
	if(               SubTutorialFlag[SubStep.DailyEvent]   ) { stepFlag = stepFlag | (int)SubStep.DailyEvent | SubStepSyncBit;    }

	//送信
	APIAccessParameter parameter = new APIAccessParameter();
	parameter.m_nTutorialStep = stepFlag;
	APIAgent.Instance.ReserveAccess(APIAccessId.ID.TUTORIAL_SET_STEP,parameter,null,null,null);
    }

    //チュートリアルフラグ初期化
    public void InitTutorialData()
    {
	    // Each step's flag is true when its bit is set in SubTutorialStep. Dictionary.Add throws
	    // on a key already present, so this needs an empty SubTutorialFlag, which
	    // LoadSubTutorialStep creates first.
	    foreach( SubStep step in System.Enum.GetValues( typeof(SubStep) ) )
	    {
		    bool flag = (SubTutorialStep & (int)step) != 0;
		    SubTutorialFlag.Add(step , flag);
	    }
    }

    public Dictionary<SubStep, bool> SubTutorialFlag = new Dictionary<SubStep, bool>();

    //サブチュートリアルステップ
    private void LoadSubTutorialStep()
    {
	    // A stored 0, which is also what a missing key reads as, makes the in-memory value be
	    // written out; any other stored value replaces the in-memory one. The flag dictionary is
	    // then rebuilt from the result.
	    int temp = PlayerPrefs.GetInt("SubTutorialStep");

	    if(temp == 0)
	    {
		    PlayerPrefs.SetInt("SubTutorialStep",SubTutorialStep);
		    PlayerPrefs.Save();
	    }
	    else
	    {
		    SubTutorialStep = temp;
	    }

	    SubTutorialFlag = new Dictionary<SubStep, bool>();
	    InitTutorialData();
    }
    
    //メインチュートリアルステップ
    private void LoadMainTutorialStep()
    {
	    // Same rule as the sub step: a stored 0 is overwritten with the in-memory value, and
	    // anything else is adopted.
	    int temp = PlayerPrefs.GetInt("MainTutorialStep");
	    if(temp == 0)
	    {
		    PlayerPrefs.SetInt("MainTutorialStep",MainTutorialStep);
		    PlayerPrefs.Save();
	    }
	    else
	    {
		    MainTutorialStep = temp;
	    }
    }

    public void SaveSubTutorialStep(SubStep Step)
    {
    	// Reloading first merges bits already in PlayerPrefs before this one is added. Stored 5
    	// (Nickname, Evolution) plus Multiplayer saves 7, and adding Evolution again leaves 5.
    	LoadSubTutorialStep();
	SubTutorialStep |= (int)Step;
	PlayerPrefs.SetInt("SubTutorialStep",SubTutorialStep);
	PlayerPrefs.Save();
	SubTutorialFlag[Step] = true;
    }

    public void SaveMainTutorialStep(int Step)
    {
	// Overwrites rather than merges. A saved 0 is later read by LoadMainTutorialStep as if nothing
	// were stored.
	MainTutorialStep = Step;
	PlayerPrefs.SetInt("MainTutorialStep",MainTutorialStep);
	PlayerPrefs.Save();
    }
    

    /// <summary>
    /// -1 means the value has not been read from PlayerPrefs yet.
    /// </summary>
    private int m_partyIndex = -1;
    public int LastUsedParty
    {
	get
	{
		// During a guild war the guild war deck selection is read and written instead, and the
		// cached index and PlayerPrefs are left alone.
		if (GuildWarManager.InGuildWar == true)
		{
			return GuildWarManager.Deck.SelectedDeckNo;
		}

		if (m_partyIndex < 0)
		{
			m_partyIndex = PlayerPrefs.GetInt("LastUsedParty",0);
		}
		return m_partyIndex;
	}
	set
	{
		if (GuildWarManager.InGuildWar == true)
		{
			GuildWarManager.Deck.SelectedDeckNo = value;
		}
		else
		if (value != m_partyIndex)
		{
			PlayerPrefs.SetInt("LastUsedParty", value);
			PlayerPrefs.Save();
			m_partyIndex = value;
		}
	}
    }

    private KeyValuePair<int , bool> m_TempPartyNumber;
    public KeyValuePair<int , bool> TempPartyNumber
    {
	    get
	    {
		    // A zero default is turned into (-1, false), so an explicitly set (0, false) also
		    // reads back as (-1, false).
		    if(m_TempPartyNumber.Equals(default(KeyValuePair<int , bool>)))
		    {
			    m_TempPartyNumber = new KeyValuePair<int, bool>(-1 , false);
		    }
		    return m_TempPartyNumber;
	    }
	    set
	    {
		    m_TempPartyNumber = value;
	    }
    }

    public int WorldPostStory
    {
	get
	{
		// 0 when never set.
		return PlayerPrefs.GetInt("WorldPostStory");
	}
	set
	{
		PlayerPrefs.SetInt("WorldPostStory",value);
		PlayerPrefs.Save();	
	}
    }


    //ワールドマップOPENINIT送信可能タイム
    private float LastWorldMapReqTime = 0.0f;
    /// <summary>
    /// 300 seconds; the tower timer uses the same interval.
    /// </summary>
    private const float WorldMapInitReqIntervalSec = 300.0f; //ワールドマップを再度送信可能となるインターバル秒
    private float LastTowerMapReqTime = 0.0f;
    ///<summary>
    /// ワールドマップOPENINITのリセット
    /// 初期化した時(起動時、ヘッダーのX押下時など)に呼ぶ
    ///</summary>
    public void ResetWorldInitTimer(){ LastWorldMapReqTime = 0.0f; }

    ///<summary>
    /// ワールドマップOPENINIT送信可能判定
    /// 念のため5分間でもう一度送れるように
    ///</summary>
    ///<return>送信ok
    public bool IsValidWorldInitRequest()
    {
	    bool result = false;
	    // True when the timer was reset to 0 or at least 300 seconds have passed. A true result
	    // restarts the timer, so each true answer uses up the slot. Stamped at 100, a call at 350
	    // gives false (250 < 300), and a call at 400 gives true.
	    if(LastWorldMapReqTime == 0 || (RealTime.time - LastWorldMapReqTime) >= WorldMapInitReqIntervalSec)
	    {
		    result = true;
		    LastWorldMapReqTime = RealTime.time;
	    }
	    else
	    {
		    result = false;
	    }
	    return result;
    }

    ///<summary>
    /// ワールドマップOPENINIT送信タイマ設定
    ///</summary>
    public void SetWorldInitRequestTimer(){  LastWorldMapReqTime = RealTime.time; }

    ///<summary>
    /// タワーマップOPENINIT送信タイマリセット
    ///</summary>
    public void ResetTowerInitTimer(){ LastTowerMapReqTime = 0.0f; }

    ///<summary>
    /// タワーマップOPENINIT送信判定
    ///</summary>
    ///<return>true=送信可能</return>
    public bool IsValidTowerInitRequest()
    {
	    bool result = false;
	    
	    // Same rule as the world map check, with its own timestamp.
	    if(LastTowerMapReqTime == 0.0f || (RealTime.time - LastTowerMapReqTime) >= WorldMapInitReqIntervalSec)
	    {
		    result = true;
		    LastTowerMapReqTime = RealTime.time;
	    }
	    else
	    {
		    result = false;
	    }
	    
	    return result;
    }
    
    ///<summary>
    /// タワーマップOPENINIT送信タイマ設定
    ///</summary>
    public void SetTowerInitRequestTimer(){  LastTowerMapReqTime = RealTime.time; }
    
    /// <summary>
    /// World map events are searched before tower ones, and within each map the first match in
    /// dictionary order wins. The result is null when nothing matches or the quest data is missing.
    /// </summary>
    public WorldEventInfo GetWorldEventInfo(int DungeonID)
    {
	    WorldQuestData worldQuestData = masterDataManager.Instance.worldQuestData;
	    if (worldQuestData != null)
	    {
		    Dictionary<int , WorldEventInfo> worldEventInfo = worldQuestData.GetWorldEventInfoByMapType(WorldMap.MapType.WORLD);
		    if (worldEventInfo != null)
		    {
			    foreach(KeyValuePair<int , WorldEventInfo> kvp in worldEventInfo)
			    {
				    if(kvp.Value.WorldStageId == DungeonID)
				    {
					    return kvp.Value;
				    }
			    }
		    }
		    
		    worldEventInfo = worldQuestData.GetWorldEventInfoByMapType(WorldMap.MapType.TOWER);
		    if (worldEventInfo != null)
		    {	    
			    foreach(KeyValuePair<int , WorldEventInfo> kvp in worldEventInfo)
			    {
				    if(kvp.Value.WorldStageId == DungeonID)
				    {
					    return kvp.Value;
				    }
			    }
		    }
	    }

	    return null;
    }

    /// <summary>
    /// Same search order as GetWorldEventInfo, matching the event id instead of the stage id.
    /// </summary>
    public WorldEventInfo getWorldEventInfoByEventId(int worldEventId)
    {
	    WorldQuestData worldQuestData = masterDataManager.Instance.worldQuestData;
	    if (worldQuestData != null)
	    {
		    Dictionary<int , WorldEventInfo> worldEventInfo = worldQuestData.GetWorldEventInfoByMapType(WorldMap.MapType.WORLD);
		    if (worldEventInfo != null)
		    {
			    foreach(KeyValuePair<int , WorldEventInfo> kvp in worldEventInfo)
			    {
				    if(kvp.Value.WorldEventId == worldEventId)
				    {
					    return kvp.Value;
				    }
			    }
		    }
		    
		    worldEventInfo = worldQuestData.GetWorldEventInfoByMapType(WorldMap.MapType.TOWER);
		    if (worldEventInfo != null)
		    {	    
			    foreach(KeyValuePair<int , WorldEventInfo> kvp in worldEventInfo)
			    {
				    if(kvp.Value.WorldEventId == worldEventId)
				    {
					    return kvp.Value;
				    }
			    }
	    		}
	    }

	    return null;
    }

	public void ShowAndSaveSubTutorial(SubStep _checkStep, string _messageKey, string _image, Action _callback)
	{
		GameObject obj = UIManager.ShowOverlay("TutorialOverlay");
		TutorialOverlayManager TOM = obj.GetComponent<TutorialOverlayManager>();
		TOM.ShowCommonBoardSmall(_image, UIManager.LocalizeKey(_messageKey), false, false);

		// The step is saved only when the board is tapped, after the board is hidden and before
		// _callback runs.
		TOM.OnTap = () =>
		{
			TOM.HideBoard(true);
			Instance.SaveSubTutorialStep(_checkStep);


			if (_callback != null)
			{
				_callback();
			}
			return;
		};
	}

}
