/*
 * Runs quest start requests and answers quest-related lookups as a lazily created Unity singleton.
 * Every public QuestStart* wrapper funnels into the private QuestStart. That method writes the
 * dungeon and mode into GameManager, saves local data, builds an APIAccessParameter from the
 * selected party and items, locks, and sends WORLD_DUNGEON_START. APIAgent then calls
 * StageConnectSuccess or StageConnectError by name; these unlock, run the stored callback once and
 * clear it. DungeonID must be set, directly or through OpenWorldEvent or OpenTowerMultipleStage,
 * before a start call. The rest builds drop lists, resolves stage names, checks entry limits and
 * drives the retire and stamina-refund popups; the party container and prize data are static, so
 * every instance shares them.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using JsonFx.Json;

/// <summary>
/// A MonoBehaviour so it can run coroutines (OpenWorldEventDelay) and act as the parent object that
/// keeps the hidden party container alive.
/// </summary>
public sealed class QuestManager : MonoBehaviour
{
	public enum AreaType
	{
		NORMAL,
		EVENT,
	}

	enum TUTO_CHECK_STAGE : int
	{
		STAGE_3 = 3,
		STAGE_4 = 4,
		STAGE_5 = 5,
		STAGE_7 = 7,
		STAGE_10 = 10,
	}

	/// <summary>
	/// Stored as an int in StaminaRefundViewStatus; StageConnectSuccess reads it and moves it to
	/// VIEW_DATA_SEND or NONE.
	/// </summary>
	public enum STAMINA_REFUND_STATUS
	{
		NONE = 0,
		CONFIRM_VIEW = 1,
		CONFIRM_VIEW_MULTI = 2,
		CONFIRM_VIEW_COMMON = 3,
		VIEW_DATA_SEND = 4,
		RETIRE_VIEW = 5,
	};

	/// <summary>
	/// Assigned in Awake, so whichever QuestManager component woke last is the one Instance
	/// returns.
	/// </summary>
	static QuestManager instance = null;

	/// <summary>
	/// Error code of the last failed start; FillSuccess checks it after the fill request and clears
	/// it only when it matches the RequestLifeInfo setting.
	/// </summary>
	string		m_ErrorCode = string.Empty;
	/// <summary>
	/// The boost fields up to isBoostLimited are filled by response_WORLD_GET_DUNGEON_INFO; Reset
	/// puts boostItemId back to its default of 2.
	/// </summary>
	bool		m_isBuyableDropBoost = false;
	BoostItem	boostItemInfo = null;
	int			m_boostShopExchangeId = 0;
	int			boostItemId = 2;
	bool		isBoostLimited = false;
	/// <summary>
	/// True while a WORLD_DUNGEON_START request is pending; QuestStart returns at once while it is
	/// set, so a second tap cannot overwrite the callbacks below.
	/// </summary>
	bool 		IsLock = false;
	/// <summary>
	/// Callbacks for the pending start; one of them is invoked by the connect handlers and then
	/// both are cleared by RemoveCallback.
	/// </summary>
	Action SuccessCB = null;
	Action<APIAccessCallbackArgument> FailCB = null;

	/// <summary>
	/// Static, so it outlives any one manager; created lazily by getQuestPartyContainer and dropped
	/// by ResetQuestParty.
	/// </summary>
	static WidgetQuestPartyContainer questPartyContainer;

	public WorldQuestData.WORLD_AREA AstralSelectArea = WorldQuestData.WORLD_AREA.ASTRAL_SPIRIT;

	/// <summary>
	/// Stage id that QuestStart sends; callers or OpenWorldEvent and OpenTowerMultipleStage must
	/// set it before a start.
	/// </summary>
	public int DungeonID;

	// stamina
	public int		StaminaRefundViewStatus;
	/// <summary>
	/// Zeroed by RequestRetireApi before the retire request; after a successful response,
	/// PopupStaminaRefund shows the refund message only when this is non-zero.
	/// </summary>
	public int		StaminaRefundNum;
	public MacroWarnning MacroWarnning;


	/// <summary>
	/// Creates the singleton on first access; Unity runs Awake inside AddComponent, so instance is
	/// already set when CreateNewInstance assigns it.
	/// </summary>
	public static QuestManager Instance
	{
		get
		{
			if ( instance == null )
			{
				CreateNewInstance();
			}
			return instance;
		}
	}

	/// <summary>
	/// Restores the per-quest fields to their defaults; the static container and prize data,
	/// AstralSelectArea and MacroWarnning are left untouched.
	/// </summary>
	public void Reset()
	{
		m_ErrorCode = string.Empty;

		m_isBuyableDropBoost = false;
		boostItemInfo = null;
		m_boostShopExchangeId = 0;
		boostItemId = 2;
		isBoostLimited = false;
		IsLock = false;
		SuccessCB = null;
		FailCB = null;

		DungeonID = 0;
		// stamina
		StaminaRefundViewStatus = 0;
		StaminaRefundNum = 0;
	}
		
	void Awake()
	{
		instance = this;
		DebugEx.LogLime("awake!!");
		// Each Awake adds another MacroWarnning component to this object and keeps a reference to
		// the newest one.
		MacroWarnning =	gameObject.AddComponent<MacroWarnning>();
	}

	public bool IsBuyableDropBoost
	{
		get{ return m_isBuyableDropBoost; }
	}

	public bool IsBoostLimited
	{
		get{ return isBoostLimited; }
	}

	public int BoostShopExchangeId
	{
		get{ return m_boostShopExchangeId; }
	}

	public int BoostItemId
	{
		get{ return boostItemId; }
	}

	//コンテナを取るもの
	public WidgetQuestPartyContainer getQuestPartyContainer(QuestPartySetting _setting = null)
	{
		
		if (questPartyContainer == null)
		{
			Dictionary<string, object> arg = new Dictionary<string, object> ();
			arg.Add ("Setting", _setting);
			// The loader's result is cast through object before it becomes a
			// WidgetQuestPartyContainer.
			questPartyContainer = (WidgetQuestPartyContainer)(object)UIManager.LoadCommonWidget( "WidgetQuestPartyContainer", arg );
		}else{
			questPartyContainer.SetWidgetQuestPartyGUISetting (_setting);
		}
		questPartyContainer.ResetDisplay();
		questPartyContainer.ResetUpdatePartyEditCallBack();

		return questPartyContainer;
	}

	static PrizeData s_prizeData;
	/// <summary>
	/// Returns the stored message only when all three keys match the last setPrizeInfo call. For
	/// example, after setPrizeInfo(1, 2, 30, ...), asking for (1, 2, 31) gives an empty string.
	/// </summary>
	public string getPrizeGetString(int prizeId, int prizeCategory, int stageId)
	{
		if (s_prizeData != null && s_prizeData.prizeId == prizeId && s_prizeData.prizeCategory == prizeCategory && s_prizeData.stageId == stageId)
		{
			return s_prizeData.message;
		}

		return string.Empty;
	}

	/// <summary>
	/// Same three-key match as getPrizeGetString, but returns null instead of an empty string on a
	/// mismatch or when nothing has been stored.
	/// </summary>
	public int[] getPrizeMonsterList(int prizeId, int prizeCategory, int stageId)
	{
		if (s_prizeData != null && s_prizeData.prizeId == prizeId && s_prizeData.prizeCategory == prizeCategory && s_prizeData.stageId == stageId)
		{
			return s_prizeData.monsterList;
		}
		return null;
	}

	/// <summary>
	/// Holds one prize at a time: the single static object is reused, so each call replaces the
	/// previous keys, and the array is kept by reference.
	/// </summary>
	public void setPrizeInfo(int prizeId, int prizeCategory, int stageId, string message, int[] monsterList)
	{
		if (s_prizeData == null) s_prizeData = new PrizeData();

		s_prizeData.prizeId			= prizeId;
		s_prizeData.stageId			= stageId;
		s_prizeData.prizeCategory	= prizeCategory;
		s_prizeData.message			= message;
		s_prizeData.monsterList		= monsterList;
	}

	/// <summary>
	/// Goes through getQuestPartyContainer, so the container is created if missing and its display
	/// reset; it is then parented under the manager and hidden to keep it across screens.
	/// </summary>
	public void HoldQuestPartyContainer()
	{
		WidgetQuestPartyContainer container = QuestManager.Instance.getQuestPartyContainer();
		container.ChangeParent(QuestManager.Instance.gameObject, false);
		container.gameObject.SetActive(false);
	}

	/*
	 * 呼び出す時はダイアログを表示している時だけにしてください。
	 */
	public void ResetQuestParty()
	{
		// The reference is cleared even if Destroy throws, so the next getQuestPartyContainer call
		// always builds a fresh widget.
		if (questPartyContainer != null)
		{
			try{
				GameObject.Destroy(questPartyContainer.gameObject);
			}catch(Exception e){
				Debug.Log(e.Message);
			}
			questPartyContainer = null;
		}
	}

	/// <summary>
	/// Clears the buyable and limited flags, then scans every stageShopInfo entry. Because each
	/// entry overwrites the previous one, the last entry carrying "limit" decides isBoostLimited,
	/// and the last entry with item id 2 or 4 decides the exchange id and item id. For example,
	/// [{itemId 2, id 10}, {itemId 4, id 11, limit 1}] leaves buyable true, exchange 11, item 4 and
	/// limited true. When no entry matches, the exchange id and item id keep their earlier values.
	/// </summary>
	public void response_WORLD_GET_DUNGEON_INFO(JSONObject json)
	{
		SetBuyableDropBoost(false);
		isBoostLimited = false;
		if(json.HasField("stageShopInfo") == true)
		{
			JSONObject stageShopInfo = json.GetJSONObject("stageShopInfo");
			if(stageShopInfo != null && stageShopInfo.IsArray == true)
			{
				for(int  i = 0; i < stageShopInfo.Count; i++)
				{
					int shopExchangeId	= stageShopInfo[i].GetInt("shopExchangeId", 0);
					int itemId			= stageShopInfo[i].GetInt("itemId", 0);
					
					if(stageShopInfo[i].HasField("limit") == true)
					{
						isBoostLimited = (stageShopInfo[i].GetInt("limit", 0) > 0) ? true : false;
					}
					if(itemId == 2 || itemId == 4 )
					{
						SetBuyableDropBoost(true);
						m_boostShopExchangeId = shopExchangeId;
						boostItemId = itemId;
					}
				}
			}
		}
	}

	public void SetBuyableDropBoost(bool isBuyable)
	{
		m_isBuyableDropBoost = isBuyable;
	}

	public void SetShopExchangeId(int shopExchangeId)
	{
		m_boostShopExchangeId = shopExchangeId;
	}

	/// <summary>
	/// Read from the client flag store rather than a field, so the choice persists across sessions
	/// and manager instances.
	/// </summary>
	public bool IsUseDropBoost
	{
		get{ return ClientDataMgr.CheckClientFlag(ClientDataMgr.DATA_ID.IS_DROP_BOOST); }
	}

	/// <summary>
	/// Saves all client data immediately, so the flag survives a crash before the next save.
	/// </summary>
	public void SetUseDropBoost(bool isUseDropBoost)
	{
		//recodeに保存
		ClientDataMgr.SetClientFlag(ClientDataMgr.DATA_ID.IS_DROP_BOOST, isUseDropBoost);
		ClientDataMgr.SaveAll();
	}

	public bool IsUseTowerItem
	{
		get{ return ClientDataMgr.CheckClientFlag(ClientDataMgr.DATA_ID.IS_USE_TOWER_ITEM); }
	}

	public void SetUseTowerItem(bool isUseTowerItem)
	{
		//recodeに保存
		ClientDataMgr.SetClientFlag(ClientDataMgr.DATA_ID.IS_USE_TOWER_ITEM, isUseTowerItem);
		ClientDataMgr.SaveAll();
	}


	public BoostItem GetBoostItemInfo()
	{
		return boostItemInfo;
	}

	/// <summary>
	/// Replaces any earlier boost info with one built from this response.
	/// </summary>
	public void response_SHOP_STAGE_INFO(JSONObject json)
	{
		boostItemInfo = new BoostItem(json);
	}

	/// <summary>
	/// Creates a named GameObject to host the manager when no instance exists yet.
	/// </summary>
	private static void CreateNewInstance()
	{
		GameObject go = new GameObject("SINGLETON::QuestManager");
		instance = go.AddComponent<QuestManager>();
	}
	
	/// <summary>
	/// ドロップブースト不使用でフィールド画面から戦闘画面に遷移します
	/// </summary>
	public void QuestStartDefault()
	{
		// No tutorial step, no item and DefaultCB, so a successful start moves to the battle
		// screen.
		QuestStart(0, 0, 0, DefaultCB, null );
		
	}
	
	/// <summary>
	/// ドロップブースト不使用でフィールド画面から戦闘画面に遷移します
	/// </summary>
	public void QuestStartWithCB(Action _SuccessCB, Action<APIAccessCallbackArgument> _FailCB)
	{
		// A null success callback falls back to DefaultCB, so a successful start still changes
		// screen.
		if(null == _SuccessCB){
			_SuccessCB = DefaultCB;
		}
		QuestStart(0, 0, 0, _SuccessCB, _FailCB );
		
	}
	
	public void PvPQuestStart( Action _SuccessCB, Action<APIAccessCallbackArgument> _FailCB )
	{
		if(null == _SuccessCB){
			_SuccessCB = DefaultCB;
		}
		QuestStart(0, 0, 0, _SuccessCB, _FailCB, false, GameManager.GAME_MODE.GAME_MODE_PVP );
	}

	/// <summary>
	/// Sends tutorial step 1 with ForceRetry; unlike the other wrappers, a null success callback is
	/// not replaced, so success then leaves the screen unchanged.
	/// </summary>
	public void TutorialQuestStart(Action _SuccessCB, Action<APIAccessCallbackArgument> _FailCB)
	{
		QuestStart(1, 0, 0, _SuccessCB, _FailCB, true);
	}

	//ドロップジェム使用時
	public void QuestStartWithBooster(int _ItemAmount, Action _SuccessCB, Action<APIAccessCallbackArgument> _FailCB )
	{
		bool isBuyableDropBoost = IsBuyableDropBoost;
		
		QuestStart(0, m_boostShopExchangeId, _ItemAmount, _SuccessCB, _FailCB,false,GameManager.GAME_MODE.GAME_MODE_NORMAL,isBuyableDropBoost);

	}
	
	public void QuestStartWithBooster(int _ItemAmount, Action<APIAccessCallbackArgument> _FailCB = null )
	{
		bool isBuyableDropBoost = IsBuyableDropBoost;
		
		QuestStart(0, m_boostShopExchangeId, _ItemAmount,DefaultCB,  _FailCB,false,GameManager.GAME_MODE.GAME_MODE_NORMAL,isBuyableDropBoost);
		
	}

	//ドロップジェム
	public void QuestStartWithItem(int itemId,int _ItemAmount, Action _SuccessCB, Action<APIAccessCallbackArgument> _FailCB )
	{
		QuestStart(0, itemId, _ItemAmount, _SuccessCB, _FailCB );
	}

	/// <summary>
	/// The boss unique id is sent only when it is non-empty; directEncounter chooses which
	/// GameManager encounter fields QuestStart updates.
	/// </summary>
	public void QuestStartForRebirth(Action _SuccessCB, Action<APIAccessCallbackArgument> _FailCB, string bossUniqueId, bool directEncounter)
	{
		if(null == _SuccessCB){
			_SuccessCB = DefaultCB;
		}
		string uid = bossUniqueId;
		bool dir = directEncounter;
		QuestStart(0, 0, 0, _SuccessCB, _FailCB, false, GameManager.GAME_MODE.GAME_MODE_NORMAL, false, uid, dir);
	}
	
	/// <summary>
	/// ドロップジェム使用可能な場合始めるクエスト
	/// 使用しないようにしたらめんどくさいのでこちらを使う
	/// </summary>
	void QuestStart(int _TutorialStep, int _ItemID, int _ItemAmount, Action _SuccessCB, Action<APIAccessCallbackArgument> _FailCB, bool ForceRetry = false, GameManager.GAME_MODE _Mode = GameManager.GAME_MODE.GAME_MODE_NORMAL, bool _UseBooster = false, string bossUniqueId = null, bool directEncounter = false )
	{
		if (IsLock) return;

		// チュートリアル時の応急処置
		if (MonsterManager.Instance.monsterPartyList == null)
		{
			Debug.LogError("monsterPartyList is null");
			return;
		}

		// On a retry, remembers the dungeon being replaced before SelectDungeonId is overwritten
		// below.
		if (GameManager.instance.TryAgain)
		{
			GameManager.instance.PrevDungeonId = GameManager.instance.SelectDungeonId;
		}
		
		GameManager.instance.SelectDungeonId	= DungeonID;
		GameManager.instance.GameMode = _Mode;

		// A direct encounter removes the encounter treasure's boss animation; only non-direct
		// starts update LastDungeonIdExceptDirectEncounter.
		if (directEncounter)
		{
			GameManager.instance.DirectEncounter = true;
			TreasureEventInfo treasure = masterDataManager.Instance.worldQuestData.GetTreasureEventByType(EventData.EVENT_TYPE.ENCOUNTER);
			if (treasure != null)
			{
				treasure.RemoveBossAnimation();
			}
		}
		else
		{
			GameManager.instance.DirectEncounter = false;
			GameManager.instance.LastDungeonIdExceptDirectEncounter = DungeonID;
		}

		//ローカルセーブにSelectDungeonIDとゲームモードを保存
		BasicData _BasicData = new BasicData ();
		// BasicData is saved locally before the request is sent, so the selected dungeon, mode and
		// tutorial sequence are stored even if the request fails.
		_BasicData.DungeonID = GameManager.instance.SelectDungeonId;
		_BasicData.GameMode = (int)GameManager.instance.GameMode;
		_BasicData.tutorialSequence = (int)TutorialManager.Instance.Sequence;

		// StageEventType is filled only when a world event exists for the selected dungeon;
		// otherwise BasicData keeps its default.
		if(DataAgent.Instance.GetWorldEventInfo( GameManager.instance.SelectDungeonId ) != null)
		{
			_BasicData.StageEventType = DataAgent.Instance.GetWorldEventInfo( GameManager.instance.SelectDungeonId ).EventType;
		}

		LocalQuestMgr.Add_SaveData ("BasicData", _BasicData);
		LocalQuestMgr.Save_OtherData();
		
		MultiplayerSystem.Instance.ResetReportUserInfo ();

		//協力者の情報リセットしてからコールバック保存して
		MultiplayerSystem.Instance.ResetBrotherInfo ();
		SuccessCB = _SuccessCB;
		FailCB = _FailCB;
		List<int> materialIdList = new List<int>();
		List<int> dropBoostItemId = new List<int>();

		//とりあえずなんかある場合のみ
		if (_UseBooster) {
			if (_ItemID != 0) dropBoostItemId.Add (_ItemID);
		} else if (_ItemID != 0) {
			materialIdList.Add( _ItemID  );
		}

		//リブーにサーバーにリクエストを出してスタート
		//パーティー、ステージIDを送信します
		APIAccessParameter param = new APIAccessParameter();
		param.m_parameterDictionary = new Dictionary<string, object>();
		param.m_nWorldDungeonIdForStart = DungeonID;
		// The server deck number is one-based: LastUsedParty 0 is sent as deck 1.
		param.m_nWorldDeckNoForStart = DataAgent.Instance.LastUsedParty + 1;
		param.m_nTutorialStep = _TutorialStep;
		param.m_nWorldUseShopExchangeList = dropBoostItemId;
		param.m_nWorldUseItemList = materialIdList;
		param.m_nPlayType = 0;

		param.m_nLobiRecStatus = RecWrapper.Instance.RecStatus;

		if (_UseBooster)
		{
			param.m_nBoostFlg = 1;
		}
		else
		{
			param.m_nBoostFlg = 0;
		}
		if (!string.IsNullOrEmpty(bossUniqueId))
		{
			param.m_parameterDictionary.Add("bossUniqueId", bossUniqueId);
		}

		param.m_nWorldId = masterDataManager.Instance.worldQuestData.GetCurrentWorld();
		// -1 unless the life-cost campaign below sets an override.
		param.m_nWorldOverrideNeedLife = -1;

		List<int> campaignIDList = new List<int>();

		// The campaign applies only when it exists and reports IsValid.
		CampaignListItem item = masterDataManager.Instance.userEtcData.GetCampaignOfType(CampaignListItem.CAMPAIGN_TYPE.LIFE_COST_DOWN_CAMPAIGN);
		if (item != null && item.IsValid == true)
		{
			int originalLifeValue = DataAgent.Instance.GetConsumeLife(DungeonID, false, false);
			int downLifeValue = DataAgent.Instance.GetConsumeLife(DungeonID, false, true);
			// GetConsumeLife gives the campaign cost without its last argument and the master cost
			// with it, so the override and campaign id 52 are sent only when the discounted cost
			// is lower than the full cost.
			if (originalLifeValue < downLifeValue)
			{
				param.m_nWorldOverrideNeedLife = originalLifeValue;
				campaignIDList.Add(52);
			}
		}

		// useCampaignList is added only when some campaign was applied.
		if (campaignIDList.Count > 0)
		{
			param.m_parameterDictionary.Add("useCampaignList", campaignIDList);
		}


		List<int> monsterIdList = new List<int>();

		int partyNumber = 0;
		int lastUsedPartyNumber = DataAgent.Instance.LastUsedParty;
		// An out-of-range saved party index falls back to party 0 and is written back. For
		// example, with 5 parties and LastUsedParty 7, party 0 is used and LastUsedParty becomes
		// 0.
		if (lastUsedPartyNumber < MonsterManager.Instance.monsterPartyList.Count)
		{
			partyNumber = lastUsedPartyNumber;
		}
		else
		{
			DataAgent.Instance.LastUsedParty = partyNumber;
		}
		UIMonsterParty party = MonsterManager.Instance.monsterPartyList[partyNumber];

		for (int i = 0; i < party.monsterData.Count; i++)
		{
			if (party.monsterData[i] != null)
			{
				monsterIdList.Add(party.monsterData[i].data.MonsterId);
			}
			else
			{
				// An empty slot is sent as -1, so each position in deckMonsterIds still matches a
				// slot in the party.
				monsterIdList.Add(-1);
			}
		}

		param.m_parameterDictionary.Add("deckMonsterIds", monsterIdList);

		//クエストを選択した時点でパーティーのロック、内容の保存
		Lock ();

		param.m_parameterDictionary.Add("worldId", masterDataManager.Instance.worldQuestData.GetCurrentWorld());

		WorldStageMasterData stageData = GetWorldStageData(DungeonID);
		// areaId is added only when the stage master data is found.
		if (stageData != null)
		{
			param.m_parameterDictionary.Add("areaId", stageData.WorldAreaID);
		}


		// The success and error handlers are named by string, so renaming StageConnectSuccess or
		// StageConnectError would stop the callbacks from firing.
		if (ForceRetry) {
			APIAgent.Instance.Access(APIAccessId.ID.WORLD_DUNGEON_START, this, "StageConnectSuccess", "StageConnectError", param, ForceRetry);
		}
		else
		{
			APIAgent.Instance.Access(APIAccessId.ID.WORLD_DUNGEON_START, this, "StageConnectSuccess", "StageConnectError", param);
		}
	}

	/// <summary>
	/// Starts the quest BGM and changes to ScreenBattle with a solo-battle transition and the
	/// master minimum load wait.
	/// </summary>
	public void DefaultCB()
	{
		GameSoundManager.Instance.playBGM(GameSoundManager._SOUND_BGM._SOUND_BGM_START_QUEST,-1,0,0,false,true);
		
		Dictionary<string, object> arg = new Dictionary<string, object> ();
		arg.Add ("transitionType", UITransitionComponent.TRANSITION_TYPE.SOLO_BATTLE);
		arg.Add ("minWaitTime", masterDataManager.Instance.BATTLE_LOAD_WAIT_TIME);
		
		//画面の遷移と同時に戦闘シーンの読み込み開始
		UIManager.ChangeScreen ("ScreenBattle", arg, "FadeImage");
	}

	void StageConnectSuccess()
	{
		// CONFIRM_VIEW and CONFIRM_VIEW_COMMON advance to VIEW_DATA_SEND and store 1. Every other
		// status, including CONFIRM_VIEW_MULTI, resets to NONE and stores 0.
		if( StaminaRefundViewStatus == (int)STAMINA_REFUND_STATUS.CONFIRM_VIEW ||
		    StaminaRefundViewStatus == (int)STAMINA_REFUND_STATUS.CONFIRM_VIEW_COMMON )
		{
			StaminaRefundViewStatus = (int)STAMINA_REFUND_STATUS.VIEW_DATA_SEND;
			PlayerPrefs.SetInt("StaminaRefundViewFlg", 1);
			PlayerPrefs.Save();
		}
		else
		{
			//common
			StaminaRefundViewStatus = (int)STAMINA_REFUND_STATUS.NONE;
			PlayerPrefs.SetInt("StaminaRefundViewFlg", 0);
			PlayerPrefs.Save();
		}
		// Unlocks before invoking the callback, so the callback can start another quest; if the
		// callback throws, RemoveCallback is skipped.
		Unlock ();

		if (SuccessCB != null) SuccessCB.Invoke();
		RemoveCallback();
	}
	/// <summary>
	/// Keeps the error code for FillSuccess and sends a WORLD_FILLING request with forced retry
	/// before passing the original error to FailCB.
	/// </summary>
	void StageConnectError(APIAccessCallbackArgument _arg)
	{
		Unlock ();
		m_ErrorCode = _arg.m_oResult.GetErrorCode();

		APIAgent.Instance.Access( APIAccessId.ID.WORLD_FILLING, this, "FillSuccess", "FillError", null, true);	// forceRetry param("true")

		if (FailCB != null) FailCB.Invoke(_arg);
		RemoveCallback();
	}

	/// <summary>
	/// Closes the confirm and multiplayer-join windows only when the stored start error is
	/// configured to request life info.
	/// </summary>
	void FillSuccess()
	{
		if( ErrorCode.CheckSetting( m_ErrorCode, ErrorCode.Setting.RequestLifeInfo ) )
		{
			CloseConfrimAndReqLifeInfo ();
			m_ErrorCode = string.Empty;
		}
	}

	/// <summary>
	/// Sends the same WORLD_FILLING request again; each error leads to another attempt, with no
	/// count.
	/// </summary>
	void FillError()
	{
		APIAgent.Instance.Access( APIAccessId.ID.WORLD_FILLING, this, "FillSuccess", "FillError", null , true);	// forceRetry param("true")
	}

	/// <summary>
	/// Hides whichever of the two windows is currently found; a missing window is skipped.
	/// </summary>
	public void CloseConfrimAndReqLifeInfo()
	{
		UIBase confirm = UIManager.GetWindowLike (masterDataManager.Instance.confirmWindowName);
		if (confirm != null)
		{
			confirm.Hide();
		}
		UIBase multiplayerJoin = UIManager.GetWindowLike ("PopupMultiplayerJoin");
		if (multiplayerJoin != null)
		{
			multiplayerJoin.Hide();
		}
	}

	void Unlock()
	{
		IsLock = false;
		// Mirrors the lock into DataAgent.TemporaryBlock so that DataAgent sees the same pending
		// state.
		DataAgent.Instance.TemporaryBlock = IsLock;
	}

	void Lock()
	{
		IsLock = true;
		DataAgent.Instance.TemporaryBlock = IsLock;
	}

	/// <summary>
	/// True from the moment QuestStart sends its request until StageConnectSuccess or
	/// StageConnectError unlocks.
	/// </summary>
	public bool IsWaitingResponse
	{
		get { 
			return IsLock;
		}
	}
	void RemoveCallback()
	{
		SuccessCB = null;
		FailCB = null;
	}

	/// <summary>
	/// ドロップアイテム一覧取得
	/// </summary>
	/// <param name="dungeonID"></param>
	/// <param name="story"></param>
	/// <param name="isGuest">マルチプレイでゲスト参加なら true</param>
	/// <param name="isMulti">マルチプレイなら true</param>
	/// <returns></returns>
	public List<DropItem> GetDropItemList(int dungeonID, int story = 0, bool isGuest = false, bool isMulti = false)
	{
		Debug.LogWarning("GetDropItemList(" + dungeonID + ", " + story + ", " + isGuest + ", " + isMulti + ")");

		List<DropItem> l = new List<DropItem>();
		List<DropItem> l_TreasureList = GetTreasureDropList(dungeonID, story);
		List<DropItem> l_localList = new List<DropItem>();
		List<DropItem> l_buffList = DataAgent.Instance.GetDropItemList(dungeonID, story);

		// とりあえずクロ見れればいいや
		if (story == 0)
		{
			List<WorldStageChunkTable.WorldStageChunkData> chunkList = MasterDataAssets.GetWorldStageChunkItem(
					dungeonID);

			foreach (WorldStageChunkTable.WorldStageChunkData chunk in chunkList)
			{
				DropItem _itemChunk = new DropItem();
				_itemChunk.IconID = chunk.AssetValue;
				_itemChunk.StageId = dungeonID;
				_itemChunk.AssetCategory = (AssetData.CATEGORY)chunk.AssetCategory;
				
				// For category 7 the icon becomes the chunk id and the label names the monster and
				// piece; if no chunk record is found, the raw asset value stays.
				if (chunk.AssetCategory == 7)    // 7はMonsterChunkのこと
				{
					MonsterChunkTable.MonsterChunkData data = MasterDataAssets.GetMonsterChunkRecord(chunk.AssetValue);
					if (data != null)
					{
						_itemChunk.IconID = data.MonsterChunkId;
						_itemChunk.Info = GetChunkLabel(data.MonsterId, data.SortId);
					}
				}
				// Skips a chunk when an entry with the same category and icon id is already
				// listed, so duplicate chunk rows appear once.
				if (l_localList.Find((x) => x.AssetCategory == _itemChunk.AssetCategory && x.IconID == _itemChunk.IconID) == null)
				{
					l_localList.Add(_itemChunk);
				}
			}
		}

		if (l_TreasureList != null)
		{
			string treasureStr = "GetDropItemList tresure = ";
			foreach (DropItem item in l_TreasureList)
			{
				treasureStr += string.Format("\n  prize={0},{1},{2} asset={3},{4},{5} rare={6}({7})",
				    (ResultItem.PRIZE_CATEGORY)item.prizeCategory, item.prizeId, item.RewardType,
					item.AssetCategory, item.IconID, item.Num, item.Rarity, item.Rate);
			}
			Debug.LogWarning(treasureStr);
		}

		if (l_localList != null)
		{
			string localChunk = "GetDropItemList local = ";
			foreach (DropItem item in l_localList)
			{
				localChunk += string.Format("\n  prize={0},{1},{2} asset={3},{4},{5} rare={6}({7})",
				    (ResultItem.PRIZE_CATEGORY)item.prizeCategory, item.prizeId, item.RewardType,
					item.AssetCategory, item.IconID, item.Num, item.Rarity, item.Rate);
			}
			Debug.LogWarning(localChunk);
		}

		if (l_buffList != null)
		{
			string serverChunk = "GetDropItemList server = ";
			foreach (DropItem item in l_buffList)
			{
				serverChunk += string.Format("\n  prize={0},{1},{2} asset={3},{4},{5} rare={6}({7})",
				    (ResultItem.PRIZE_CATEGORY)item.prizeCategory, item.prizeId, item.RewardType,
					item.AssetCategory, item.IconID, item.Num, item.Rarity, item.Rate);
			}
			Debug.LogWarning(serverChunk);
		}

		if (l_TreasureList != null) l.AddRange(l_TreasureList);
		if (l_localList != null) l.AddRange(l_localList);
		if (l_buffList != null) l.AddRange(l_buffList);

		if (isMulti)
		{
			// In multiplayer, every entry matching FilterDropItemMulti is removed first, then the
			// guest or host filter depending on isGuest.
			l.RemoveAll(DropItem.FilterDropItemMulti);
			if (isGuest)
			{
				l.RemoveAll(DropItem.FilterDropItemMultiGuest);
			}
			else
			{
				l.RemoveAll(DropItem.FilterDropItemMultiHost);
			}
		}

		// The sort runs after all filtering, so the final order depends only on CompareDropItem.
		l.Sort(DropItem.CompareDropItem);

		if (l != null)
		{
			string lastStr = "GetDropItemList last = ";
			foreach (DropItem item in l)
			{
				lastStr += string.Format("\n  prize={0},{1},{2} asset={3},{4},{5} rare={6}({7})",
				    (ResultItem.PRIZE_CATEGORY)item.prizeCategory, item.prizeId, item.RewardType,
					item.AssetCategory, item.IconID, item.Num, item.Rarity, item.Rate);
			}
			Debug.LogWarning(lastStr);
		}
		return l;
	}

	// --------------------------------------------------------
	// 財宝イベントアイテムリスト
	// --------------------------------------------------------
		public List<DropItem> GetTreasureDropList(int dungeonID, int story = 0)
		{
			List<DropItem> l = new List<DropItem>();
			
			// チュートリアルの途中だったら確認しない
			if ( TutorialManager.Instance.IsTutorial == false )
			{
				// 0=クリア前 5=クリア後
				if (story == 0 || story == 5) {
					List<int> treasureEventItem = DataAgent.Instance.GetTreasureEventItem (dungeonID);
					if (treasureEventItem != null && treasureEventItem.Count > 0) {
						for (int i = 0; i < treasureEventItem.Count; i++) {
							string info = UIManager.LocalizeKey ("TREASURE_EVENT_ITEM", string.Empty);
							info += "\n";
							info += DataAgent.Instance.GetTreasureEventItemName ();
							int iconId = treasureEventItem [i];

							DropItem _drop = new DropItem ();
							_drop.AssetCategory = AssetData.CATEGORY.TREASURE_EVENT;
							_drop.IconID = iconId;
							_drop.Info = info;
							_drop.StageId = dungeonID;
							
												
							l.Add(_drop);
						}
					}
				}
			}
			return l;
	}

		
	/// <summary>
	/// バトル素材ドロップリスト取得
	/// </summary>
	/// <param name="dungeonID"></param>
	/// <param name="story"></param>
	/// <returns></returns>
	public List<DropItem> GetCrystalDropList(int dungeonID, int story = 0, bool isGuest = false, bool isMulti = false)
	{
		List<DropItem> l_Drop = new List<DropItem> ();
		List<DropItem> l = DataAgent.Instance.GetCrystalDropList(dungeonID, story);
		for(int i = 0; i < l.Count; i++)
		{
			//マルチプレイ以外での受け取り判定
			if( isMulti == true && ( l[i].prizeCategory == 6 || 
			    l[i].prizeCategory == 10 ) )
			{
				continue;
			}
			l_Drop.Add( l[i] );
		}
		return l_Drop;
	}

	/// <summary>
	/// モンスタードロップリスト取得
	/// </summary>
	/// <param name="dungeonID"></param>
	/// <param name="story"></param>
	/// <returns></returns>
	public List<DropItem> GetMonsterDropList(int dungeonID, int story = 0, bool isGuest = false, bool isMulti = false)
	{
		List<DropItem> l_Drop = new List<DropItem> ();
		List<DropItem> l = DataAgent.Instance.GetMonsterDropList(dungeonID, story);
		for(int i = 0; i < l.Count; i++)
		{

			//回避アイテムは表示しない
			if((int)l[i].Rarity == 0)
				continue;

			//ゲスト好感度用レアリティフィルター
			if(isGuest == true && l[i].Rarity == DropItem.DROP_RARITY.ABSOLUTE)
				continue;

			//マルチプレイ以外での受け取り判定
			if( isMulti == true && ( l[i].prizeCategory == 6 || 
			    l[i].prizeCategory == 10 ) )
			{
				continue;
			}

			l_Drop.Add( l[i] );
		}
		return l_Drop;
	}

	/// <summary>
	/// ステージがある島の情報を取得する関数
	/// </summary>
	public string GetAreaName( int _stageId )
	{
		WorldStageMasterData stageData = GetWorldStageData(_stageId);
		if (stageData != null)
		{
			int areaId = stageData.WorldAreaID;
			WorldAreaTable.WorldAreaData areaData = MasterDataAssets.GetWorldArea(areaId);
			if (areaData != null)
			{
				return areaData.Name;
			}
		}
		
		return string.Empty;

	}

	public string GetStageNameWithAreaName( int _stageId )
	{
		string areaName = GetAreaName(_stageId);
		string stageName = GetNormalQuestTitle( _stageId );

		// The area name is prefixed with one space only when present, for example "AreaX" and
		// "Stage1" become "AreaX Stage1".
		if( !string.IsNullOrEmpty(areaName) )
		{
			stageName =  areaName + " " + stageName;
		}
		
		return stageName;
	}

	/// <summary>
	/// ボスのメッセージを取得する
	/// </summary>
	public string GetBossMessage( int DungeonID )
	{
		WorldStageMasterData stageData = GetWorldStageData(DungeonID);
		if (stageData != null)
		{
			return stageData.BossMessage;
		}

		return string.Empty;
	}

	/// <summary>
	/// ステージのデータを取得する
	/// </summary>
	/// <returns>The world stage data.</returns>
	/// <param name="_stageId">Stage identifier.</param>
	private WorldStageMasterData GetWorldStageData( int _stageId )
	{
		return masterDataManager.Instance.getWorldStageMasterData(_stageId);
	}

	/// <summary>
	/// クエストのタイトルを取得する
	/// </summary>
	/// <returns>クエストのタイトル</returns>
	public string GetNormalQuestTitle( int _stageId )
	{
		WorldStageMasterData stageData = GetWorldStageData(_stageId);
		if (stageData != null)
		{
			return stageData.Name;
		}
		
		return string.Empty;
	}

	/// <summary>
	/// クリアしているか取得
	/// </summary>
	/// <param name="dungeonId"></param>
	/// <param name="story"></param>
	/// <returns></returns>
	public bool IsStageComplete( int dungeonId, int story = 0)
	{
		Dictionary<int, int> m_material_dic = DataAgent.Instance.GetMaterialInfo(dungeonId, story );
		if (m_material_dic != null)
		{
			foreach (KeyValuePair<int, int> pair in m_material_dic)
			{
				int materialId = pair.Key;
				if (!masterDataManager.Instance.userMonster.hasMaterial(materialId))
					return false;
			}
		}
		return true;	
	}

	/// <summary>
	/// バトル素材ドロップリスト取得
	/// </summary>
	/// <param name="dungeonID"></param>
	/// <param name="story"></param>
	/// <returns></returns>
	public List<DropItem> GetMaterialDropList(int dungeonID, int story=0, bool isGuest = false, bool isMulti = false)
	{
		List<DropItem> l_Drop = new List<DropItem> ();
		List<DropItem> l = DataAgent.Instance.GetMaterialDropList(dungeonID, story);
		for(int i = 0; i < l.Count; i++)
		{
			//マルチプレイ以外での受け取り判定
			if( isMulti == true && ( l[i].prizeCategory == 6 || 
			    l[i].prizeCategory == 10 ) )
			{
				continue;
			}

			//ゲスト好感度用レアリティフィルター
			if ((isGuest == true) && (l[i].Rarity == DropItem.DROP_RARITY.ABSOLUTE))
			{
				continue;
			}

			l_Drop.Add( l[i] );
		}
		return l_Drop;
	}

	/// <summary>
	/// 欠片リスト取得
	/// </summary>
	/// <param name="dungeonID"></param>
	/// <param name="story"></param>
	/// <returns></returns>
	public List<DropItem> GetChunkDropList( int dungeonID, int story=0)
	{
		List<DropItem> l = new List<DropItem> ();
		List<MonsterChunkTable.MonsterChunkData>  chunklist= DataAgent.Instance.ChunkDataList(dungeonID);
		if (chunklist != null && chunklist.Count>0) {
				foreach(MonsterChunkTable.MonsterChunkData data in chunklist) {
					DropItem _drop = new DropItem();
					_drop.AssetCategory = AssetData.CATEGORY.MONSTER_CHUNK;
					_drop.IconID = data.MonsterChunkId;
					_drop.Info = GetChunkLabel(data.MonsterId, data.SortId);
					_drop.StageId = dungeonID;

					l.Add(_drop);
				}
		}

		return l;
	}


	/// <summary>
	/// True only when stage 4 is asked for and main path 0 has progress of 4 or less; no current
	/// map or path gives false.
	/// </summary>
	public bool CheckMyMonsterWebViewRead(int _stageId)
	{
	

		WorldMap nowWorldMap = WorldMapManager.GetNowWorldMap();
		if (nowWorldMap == null)
		{
			return false;
		}

		MapPath path = nowWorldMap.GetPathByNumber(0);
		if (path == null)
		{
			return false;
		}
		
		int mainProgress = path.GetProgress();

		if( mainProgress > 4 )
		{
			return false;
		}

		if( _stageId == 4 )
		{
			return true;
		}

		return false;
	}


	public string GetChunkLabel(int monsterID, int sortId)
	{
		string str = string.Empty;
		
		monsterMasterData _mmd = masterDataManager.Instance.getMonsterMasterData(monsterID);

		if (_mmd != null) {
			string _monsterName = _mmd.MonsterName;
			
			string _monsterSelectStr = UIManager.LocalizeKey ("ITEM_MONSTER_PIECE", "かけら");
			
			// Names longer than 7 characters get no line break before the piece text, so an
			// 8-character name stays on one line with it.
			string _monsterSpaceStr = _monsterName.Length > 7 ? string.Empty : "\n";
			
			// The piece-number suffix comes from a key built from sortId and falls back to an
			// empty string.
			string _monsterSelectNumStr = UIManager.LocalizeKey ("MONSTER_PIECE_NUMBER_NAME_"+sortId, string.Empty);
			
			str = _monsterName + _monsterSpaceStr + _monsterSelectStr + _monsterSelectNumStr;
		}
		
		return str;
	}

	/// <summary>
	/// Uses the current SelectDungeonId. For stage types QUEST, TOWER, 6 and 4, it opens the
	/// confirm window in Normal retry mode, passing the current top modal, and returns true. Other
	/// types go through OpenWorldEvent with difficulty choice skipped and retry on. Missing stage
	/// data gives false.
	/// </summary>
	public bool OpenRetryConf()
	{
		// 通常クエスト、エンカ、塔以外はリトライフローイベントを行わずにすぐリトライ
		WorldStageMasterData stageData = masterDataManager.Instance.getWorldStageMasterData( GameManager.instance.SelectDungeonId );
		if (stageData == null)
		{
			return false;
		}
		
		if (stageData.Type == (int)WorldMap.MapType.QUEST || stageData.Type == (int)WorldMap.MapType.TOWER || 
			stageData.Type == 6 || stageData.Type == 4)

		{
			Dictionary<string, object> arg = new Dictionary<string, object> ();
			arg.Add ("Mode", "Normal");
			arg.Add ("DungeonID", GameManager.instance.SelectDungeonId);
			arg.Add ("IsRetry", true);
			arg.Add ("ResultModal", UIManager.GetTopModal ());
			
			// The close callback does nothing; the confirm window handles the retry itself.
			UIManager.ShowModal( masterDataManager.Instance.confirmWindowName, arg, delegate(Dictionary<string, object> obj) {return;});

			return true;
		}
		
		bool ignoreDifficultyChoice = true;
		bool isForceOpened			= false;
		bool isRetry				= true;
		
		return Instance.OpenWorldEvent( GameManager.instance.SelectDungeonId, ignoreDifficultyChoice, isForceOpened, isRetry);
	}

	/// <summary>
	/// イベント用のモーダルを開く
	/// </summary>
	/// <param name="dungeonId"></param>
	/// <returns></returns>
	public bool OpenWorldEvent(int dungeonId, bool ignoreDifficultyChoice = false, bool isForceOpened = false, bool isRetry = false)
	{
		WorldEventInfo info = masterDataManager.Instance.getWorldEventInfo( dungeonId, false );
		if( info == null )
		{
			return false;
		}
		
		Dictionary<string, object> arg = new Dictionary<string, object>();
		instance.DungeonID = dungeonId;
		
		arg.Add ("isForceOpened", isForceOpened);
		
		if( info.GetDifficultyCount() > 1 && !ignoreDifficultyChoice )
		{
			arg.Add ("EventInfo", info);
			
			WorldStageMasterData stageData = masterDataManager.Instance.getWorldStageMasterData( info.WorldStageId );
			arg["StageMasterData"] = stageData;
			
			if( UIManager.ShowModal("PopupQuestPublicity", arg) == null ) return false;
		}
		else if( info.GetDifficultyCount() == 1 || ignoreDifficultyChoice )
		{
			arg.Add ("WorldEventId", info.WorldEventId);
			arg.Add ("MonsterID", info.MonsterId1);
			arg.Add ("Attribute", info.Attribute);
			arg.Add ("MonsterName", info.MonsterName);
			arg.Add ("Mode", "Event");
			arg.Add ("IsRetry", isRetry);
			
			if(isRetry)
			{
				arg.Add ("ResultModal", UIManager.GetTopModal ());
			}
			
			// When the difficulty choice is skipped, the passed id and its own difficulty info are
			// used; otherwise the event's base stage and its current difficulty are used.
			if (ignoreDifficultyChoice)
			{
				arg.Add ("DungeonID", dungeonId);
				arg.Add ("WorldEventDifficultyInfo", info.GetDifficultyInfoByStageId(dungeonId));
			}
			else
			{
				arg.Add ("DungeonID", info.WorldStageId);
				arg.Add ("WorldEventDifficultyInfo", info.GetDifficultyInfo(info.GetDifficulty()));
			}
			
			if( UIManager.ShowModal(masterDataManager.Instance.confirmWindowName, arg) == null )return false;
		}
		
		return true;
	}

	/// <summary>
	/// 遅延させてOpenWorldEvent
	/// </summary>
	/// <param name="seconds"></param>
	/// <param name="dungeonId"></param>
	/// <param name="ignoreDifficultyChoice"></param>
	/// <param name="isForceOpened"></param>
	public void OpenWorldEventDelay( float seconds, int dungeonId, bool ignoreDifficultyChoice = false, bool isForceOpened = false )
	{
		StartCoroutine( _OpenWorldEvent( seconds, dungeonId, ignoreDifficultyChoice, isForceOpened ) );
	}

	IEnumerator _OpenWorldEvent( float seconds, int dungeonId, bool ignoreDifficultyChoice = false, bool isForceOpened = false)
	{
		yield return new WaitForSeconds(seconds);
		
		OpenWorldEvent( dungeonId, ignoreDifficultyChoice, isForceOpened );
	}

	/// <summary>
	/// 塔の難易度選択モーダルを開く。
	/// </summary>
	/// <param name="worldStageId">World stage identifier.</param>
	public bool OpenTowerMultipleStage( int worldStageCategoryId, int worldStageId )
	{
		// Sets the dungeon before the difficulty modal opens; the id stays set even if the modal
		// fails to open.
		instance.DungeonID = worldStageId;
		
		Dictionary<string, object> arg = new Dictionary<string, object>();
		arg.Add ("TowerMultipleStageCategoryId", worldStageCategoryId);
		if( UIManager.ShowModal("ModalQuestDifficulty", arg) == null ) 
		{
			return false;
		}
		return true;
	}
	
		/// <summary>
		/// 難易度による文字列を返します
		/// </summary>
		/// <param name="_diff"></param>
		/// <returns></returns>
		public string GetDifficultyString( int _diff )
		{
			string diffStr = string.Empty;
			switch ( (WorldEventDifficultyInfo.DIFFICULTY)_diff )
			{
			case WorldEventDifficultyInfo.DIFFICULTY.EASY:
				diffStr = UIManager.LocalizeKey( "LOBI_META_DIFF_01", "[EASY]" );
				break;
			case WorldEventDifficultyInfo.DIFFICULTY.NORMAL:
				diffStr = UIManager.LocalizeKey( "LOBI_META_DIFF_02", "[NORMAL]" );
				break;
			case WorldEventDifficultyInfo.DIFFICULTY.HARD:
				diffStr = UIManager.LocalizeKey( "LOBI_META_DIFF_03", "[HARD]" );
				break;
			default:
				diffStr = string.Empty;
				break;
			}
			return diffStr;
		}

	/// <summary>
	/// 返還対象のステージかどうか
	/// </summary>
	public bool CheckStaminaRefundStage(int _stageId)
	{
		bool isCheck = false;
		MapObject clickObj = null;

		// そもそも返還なしなら返す
		if(!masterDataManager.Instance.refundStaminaFlg)
		{
			return false;
		}

		// ステージがクリアされていない事を確認
		if (UIManager.CurrentScreen () != null)
		{
			WorldMap nowWorldMap = WorldMapManager.GetNowWorldMap();
			if (nowWorldMap != null)
			{
				clickObj = nowWorldMap.GetMapObjectFromStageId(_stageId);
			}
		}

		if (clickObj == null)
		{
			return false;
		}

		MapPath mapPath = clickObj.GetPathObject();
		if (mapPath.GetProgress() > clickObj.GetUnlockProgress())
		{
			isCheck = true;
		}
		else
		{
			isCheck = false;
		}

		if (isCheck)
		{
			return false;
		}

		// 這のクエストデータを取得
		WorldStageMasterData stageData = GetWorldStageData(_stageId);

		if(stageData != null && stageData.RefundStaminaFlg == 1)
		{
			return true;
		}

		return false;
	}

	/// <summary>
	/// Uses the same progress test as CheckStaminaRefundStage; with no screen, map or map object it
	/// returns false, so the stage counts as not cleared.
	/// </summary>
	public bool IsStageCleared(int _stageId)
	{
		// ステージがクリアされていない事を確認
		MapObject clickObj = null;
		if (UIManager.CurrentScreen () != null)
		{
			WorldMap nowWorldMap = WorldMapManager.GetNowWorldMap();
			if (nowWorldMap != null)
			{
				clickObj = nowWorldMap.GetMapObjectFromStageId(_stageId);
			}
		}
		
		if (clickObj == null)
		{
			return false;
		}
		
		MapPath mapPath = clickObj.GetPathObject();
		if (mapPath.GetProgress() > clickObj.GetUnlockProgress())
		{
			return true;
		}

		return false;
	}

	//
	// 戦闘結果待ちで途中で放棄した場合は消費ライフが返還されます
	//
	public void RequestRetireApi()
	{
		if(!masterDataManager.Instance.refundStaminaFlg)
		{
			// フラグが存在していないかFALSEの場合終了処理
			LocalQuestMgr.DeleteSaveAndGotoWorldMap();
			return;
		}

		StaminaRefundNum = 0;

		//背水用のパラメータを送信
		APIAccessParameter param = new APIAccessParameter();
		param.m_nWorldDungeonBattleResult = 2;
		APIAgent.Instance.Access( APIAccessId.ID.WORLD_DUNGEON_RESULT_RETIRE, this, "PopupStaminaRefund", "PopupRetryStaminaRefund", param );
	}

	//
	// ライフ返還表示処理
	//
	private void PopupStaminaRefund()
	{
		if(StaminaRefundNum == 0)
		{
			// 返還されない場合は終了
			LocalQuestMgr.DeleteSaveAndGotoWorldMap();
		}
		else
		{
			Dictionary<string, object> arg = new Dictionary<string, object>();
			arg.Add("Title", UIManager.LocalizeTitleKey("RESUME_LIFE_REFUND_MESSAGE", "ライフ回復"));
			arg.Add("Message", UIManager.LocalizeKey("RESUME_LIFE_REFUND_MESSAGE", "リタイアしたため、\\n消費したライフは回復されました"));
			arg.Add("Layout", ModalMessage.Layout.ONE_BUTTON);	// 表示ボタンは１つ
			UIManager.ShowModal("ModalMessage", arg, delegate(Dictionary<string, object> obj) 
			{
				StaminaRefundNum = 0;
				LocalQuestMgr.DeleteSaveAndGotoWorldMap();
			});
		}
	}

	/// <summary>
	/// Its only button re-sends the retire request.
	/// </summary>
	private void PopupRetryStaminaRefund()
	{
		Dictionary<string, object> arg = new Dictionary<string, object>();
		arg.Add("Title", UIManager.LocalizeTitleKey("ERROR_RETRY_RESUME_LIFE_REFUND", "通信エラー"));
		arg.Add("Message", UIManager.LocalizeKey("ERROR_RETRY_RESUME_LIFE_REFUND", "電波状況が悪くなっています\\n電波のよいところで再度お試しください"));
		arg.Add("Layout", ModalMessage.Layout.ONE_BUTTON);	// 表示ボタンは１つ
		UIManager.ShowModal("ModalMessage", arg, delegate(Dictionary<string, object> obj) 
		{
			RequestRetireApi();
		});
	}

	/// <summary>
	/// クエストに必要なアイテムを取得
	/// </summary>
	/// <returns>WorldStageRequirementItem 必要アイテム数など</returns>
	/// <param name="worldId">World identifier.</param>
	/// <param name="stageId">Stage identifier.</param>
	public WorldStageRequirementItem GetNeedItemForQuest(int worldId, int stageId)
	{
		WorldStageRequirementItem reqItem = null;
		WorldQuestData wq = masterDataManager.Instance.worldQuestData;

		if(wq != null)
		{
			reqItem = wq.GetWorldStageRequirementItem(worldId, stageId, 0);
		}

		return reqItem;
	}

	/// <summary>
	/// クエストに必要なアイテムリストを取得（塔の階層などで複数取得）
	/// </summary>
	/// <returns>WorldStageRequirementItem 必要アイテムリスト（数など含む）</returns>
	/// <param name="worldId">World identifier.</param>
	/// <param name="stageId">Stage identifier.</param>
	public List<WorldStageRequirementItem> GetNeedItemListForQuest(int worldId, int stageId)
	{
		List<WorldStageRequirementItem> reqList = null;
		WorldQuestData wq = masterDataManager.Instance.worldQuestData;
		
		if(wq != null)
		{
			reqList = wq.GetWorldStageRequirementItemList(worldId, stageId);
		}
		
		return reqList;
	}

	/// <summary>
	/// 指定モンスターをドロップするステージをリストで返却します
	/// </summary>
	/// <returns>The monster drop stages.</returns>
	/// <param name="_monsterId">Monster identifier.</param>
	public List<UserStageData> GetMonsterDropStages(int _monsterId)
	{
		List<UserStageData> dropStages = new List<UserStageData>();

		int worldId = 1;

		if( !masterDataManager.Instance.worldQuestData.userStageDataList.ContainsKey(worldId) ) return dropStages;
		
		//指定したモンスターと同一のモンスターがドロップしているか判定
		foreach(int stageId in masterDataManager.Instance.worldQuestData.userStageDataList[worldId].Keys)
		{
			if(masterDataManager.Instance.worldQuestData.userStageDataList[worldId][stageId].monster.ContainsKey(_monsterId))
			{
				UserStageData stageData	= masterDataManager.Instance.worldQuestData.userStageDataList[worldId][stageId];
				//通常クエストまたはクエストエクストラ、塔、ふしぎのダンジョン以外のイベントはリストアップしない
				if(stageData.Type == (int)WorldMap.MapType.QUEST || stageData.Type == (int)WorldMap.MapType.QUEST_EX || stageData.Type == 5)
				{
					dropStages.Add( stageData );
				}
			}
		}
		
		return dropStages;
	}

	/// <summary>
	/// ブースト可能かを返す
	/// </summary>
	/// <param name="stageId">Stage identifier.</param>
	public bool IsBoostAvailable( int stageId )
	{
		int	worldId = masterDataManager.Instance.worldQuestData.GetCurrentWorld();
		if ( worldId < 1 )
		{
			return false;
		}

		List<DropItem> chunkDropList = GetChunkDropList( stageId, 0 );
		if( chunkDropList.Count > 0 )
		{
			return true;
		}
		
		WorldQuestData worldQData = masterDataManager.Instance.worldQuestData;
		if(!worldQData.userStageDataList.ContainsKey (worldId) 
		   || !worldQData.userStageDataList [worldId].ContainsKey (stageId))
		{
			return false;
		}
		
		UserStageData userStageData = worldQData.userStageDataList [worldId] [stageId];
		if (userStageData != null)
		{
			List<DropItem> dropList = userStageData.m_dropItemList;
			foreach(DropItem dropItem in dropList)
			{
				if (dropItem.AssetCategory == AssetData.CATEGORY.ITEM)
				{
					if(dropItem.GetMaterialRarity () != DropItem.DROP_RARITY.ABSOLUTE)
					{
						return true;
					}
				}
				else if (dropItem.AssetCategory == AssetData.CATEGORY.MATERIAL)
				{
					if(dropItem.GetMaterialRarity () != DropItem.DROP_RARITY.ABSOLUTE 
					   && dropItem.State == DropItem.ITEM_STATE.NOT_GET)
					{
						return true;
					}
				}
			}

		}

		return false;
	}

	/// <summary>
	/// 残り秒数を返す
	/// </summary>
	static public int GetOrdealRestSec(WorldEventInfo eventInfo)
	{
		if (eventInfo == null) {
			return -1;
		}

		int lastSec = 0;
		if (eventInfo.IsForceOpend) {
			if (eventInfo.ForceExpireTime <= 0)
			{
				return -1;
			}
			lastSec = eventInfo.ForceExpireTime - UIUtil.UtcNowTime;
		}
		else if (eventInfo.RecommendType == WorldEventInfo.RECOMMEND_PRIORITY.TYPE_ONLY_SERVER_WORD)
		{
			lastSec = -1;
		}
		else if (eventInfo.CloseTime != null && !eventInfo.CloseTime.Equals(string.Empty))
		{
			// long.Parse throws if CloseTime is not a whole number.
			lastSec = (int)(long.Parse(eventInfo.CloseTime) - UIUtil.UtcNowTime);
			lastSec = lastSec < 0 ? eventInfo.RemainingSecond : lastSec;
		}

		return lastSec;
	}

	/// <summary>
	/// 試練ステージに入るための諸条件をチェックする
	/// 
	/// ・プレイヤーレベルが10以上
	/// ・レア４以上のステージの存在
	/// </summary>
	/// <returns><c>true</c>, if challenge rare4 event stage was ised, <c>false</c> otherwise.</returns>
	public bool IsChallengeRare4EventStage()
	{
		int playerLevel = masterDataManager.Instance.userDataInfo.Lv;
		ForceStageInfoItem forceStageItem	= masterDataManager.Instance.forceStageInfo.GetItemTargetRare(
				7,	// ボーナスワールド
				4);		// レア４
		
		if ( forceStageItem == null)
		{
			return false;
		}

		if (playerLevel < forceStageItem.playableUserLevel )
		{
			return false;
		}

		if( masterDataManager.Instance.worldQuestData.GetWorldEventInfoByMapType( WorldMap.MapType.WORLD ) == null || 
		    masterDataManager.Instance.worldQuestData.GetWorldEventInfoByMapType( WorldMap.MapType.WORLD ).Count == 0 )
		{
			return false;
		}

		foreach( KeyValuePair< int, WorldEventInfo > _pair in masterDataManager.Instance.worldQuestData.GetWorldEventInfoByMapType( WorldMap.MapType.WORLD ) )
		{
			WorldStageTable.WorldStageData stageMasterStageData = MasterDataAssets.GetWorldStageMasterByDungeonID(_pair.Value.WorldStageId);
			if( stageMasterStageData == null )
			{
				continue;
			}

			if( stageMasterStageData.Rare == 3 )
			{
				return false;
			}
		}

		return true;
	}
	/// <summary>
	/// 指定したパーティが満員かどうか
	/// </summary>
	/// <param name="deckNum">Deck number.</param>
	public bool IsMonsterFull( int deckNum )
	{
		if( deckNum < 0 || deckNum >= MonsterManager.Instance.monsterPartyList.Count )
		{
			return false;
		}

		int deckCount	= MonsterManager.Instance.monsterPartyList[deckNum].monsterData.Count;
		bool isFull		= true;
		
		for( int i = 0; i < deckCount; i++ )
		{
			if(MonsterManager.Instance.monsterPartyList [deckNum].monsterData [i] == null)
			{
				isFull = false;
			}
		}

		return isFull;
	}

	/// <summary>
	/// そのステージが塔と関係しているか調べて返す
	/// </summary>
	/// <returns><c>true</c> if this instance is tower event the specified stageData; otherwise, <c>false</c>.</returns>
	/// <param name="stageData">Stage data.</param>
	public bool IsTowerEvent( WorldStageMasterData stageData )
	{
		if( stageData != null )
		{
			switch( stageData.Type )
			{
			case (int)WorldMap.MapType.TOWER:
			case (int)WorldMap.MapType.TOWER_MULTIPLE:
				return true;
			}
		}

		return false;
	}

	/// <summary>
	/// ボーナスモンスター確認対象のステージか
	/// </summary>
	/// <returns><c>true</c> if this instance is bonus monster event the specified stageData; otherwise, <c>false</c>.</returns>
	/// <param name="stageData">Stage data.</param>
	public bool IsBonusMonsterEvent( WorldStageMasterData stageData )
	{
		if (IsTowerEvent(stageData))
		{
			return true;
		}
		
		if ( TutorialManager.Instance.IsTutorial == false && masterDataManager.Instance.worldQuestData.IsTreasureOpened() )
		{
			return true;
		}
		
		return false;
	}

	/// <summary>
	/// 強制進軍対象であるか調べて返す
	/// </summary>
	/// <returns><c>true</c>If this instance is can force open stage the specified _stageId; otherwise, <c>false</c>.</returns>
	/// <param name="_stageId">Stage identifier.</param>
	public bool IsCanForceOpenStage( int _stageId )
	{

		// ステージの情報、ステージのボスの情報を取得
		WorldStageMasterData stageData = GetWorldStageData(_stageId);
		
		if (stageData != null)
		{
			if( !stageData.CanForceOpenFlg )
			{
				return false;
			}

			monsterMasterData bossData = masterDataManager.Instance.getMonsterMasterData( stageData.bossMonsterID );
			if( bossData == null || !bossData.ReleaseFlg )
			{
				return false;
			}

			// タイマーで設定されている時刻と現在時刻を比べる
			if((System.DateTime.Now - System.DateTime.Parse (stageData.CanForceOpenTime)).TotalSeconds > 0)
			{
				return true;
			}
		}

		return false;
	}

	/// <summary>
	/// 指定したマルチプレイタイプが、C2Cかどうか
	/// </summary>
	/// <returns><c>true</c>, if multi play type is c2c, <c>false</c> otherwise.</returns>
	/// <param name="multiPlayType">Multi play type.</param>
	public bool CheckMultiPlayParsonType( int multiPlayType, WorldStageMasterData.MULTIPLAY_PERSON_TYPE checkType)
	{
		// Keeps the ones digit of the type: 123 becomes 3 and is compared with checkType.
		multiPlayType %= 10;
		if (multiPlayType == (int)checkType)
		{
			return true;
		}

		return false;
	}

	/// <summary>
	/// 指定したマルチプレイタイプが、指定した対戦タイプかどうか
	/// </summary>
	/// <returns><c>true</c>, if multi play type matches, <c>false</c> otherwise.</returns>
	/// <param name="multiPlayType">Multi play type.</param>
	public bool CheckMultiPlayBattleType( int multiPlayType, WorldStageMasterData.MULTIPLAY_BATTLE_TYPE checkType )
	{
		// Keeps the tens digit as a multiple of ten: 123 becomes 23, then 20, which is compared
		// with checkType.
		multiPlayType %= 100;
		multiPlayType -= multiPlayType % 10;

		if (multiPlayType == (int)checkType)
		{
			return true;
		}

		return false;
	}
	/// <summary>
	/// 指定したモンスターリストが参加制限を満たしているかどうか
	/// </summary>
	/// <param name="deckNum">Deck number.</param>
	/// <param name="stageId">Stage identifier.</param>
	public bool CheckEntryLimitAll( int deckNum, int stageId )
	{
		if( deckNum < 0 || deckNum >= MonsterManager.Instance.monsterPartyList.Count )
		{
			return false;
		}

		IStageInfo data = masterDataManager.Instance.worldQuestData.GetStageInfo(stageId);
		if( data == null || data.EntryLimitList.Count <= 0)
		{
			return false;
		}
		
		foreach( EntryLimitData entryLimit in data.EntryLimitList )
		{
			if(CheckEntryLimit( deckNum, entryLimit ))
			{
				return true;
			}
		}
		
		return false;
	}

	/// <summary>
	/// 参加制限を満たしているかどうか
	/// </summary>
	/// <param name="deckNum">Deck number.</param>
	/// <param name="limit">Limit.</param>
	public bool CheckEntryLimit( int deckNum, EntryLimitData limit )
	{
		// PartyDataの中に該当するモンスターがいなければ即終了
		switch( limit.LimitType )
		{
		case EntryLimitData.ENTRY_LIMIT_TYPE.NEED_AND:
			foreach(int monsterCategory in limit.MonsterCategoryList)
			{
				if( !CheckMonsterCategoryInParty( deckNum, monsterCategory) )
				{
					return true;
				}
			}
			break;

		case EntryLimitData.ENTRY_LIMIT_TYPE.NEED_OR:
			bool bFind = false;
			foreach( int monsterCategory in limit.MonsterCategoryList)
			{
				if( CheckMonsterCategoryInParty( deckNum, monsterCategory ) )
				{
					bFind = true;
					break;
				}
			}
			if(!bFind)
			{
				return true;
			}
			break;

		case EntryLimitData.ENTRY_LIMIT_TYPE.DENY:
			foreach( int monsterCategory in limit.MonsterCategoryList)
			{
				if( CheckMonsterCategoryInParty( deckNum, monsterCategory ) )
				{
					return true;
				}
			}
			break;
		}

		return false;
	}

	/// <summary>
	/// 指定したパーティにモンスターいるかチェックする
	/// </summary>
	/// <param name="deckNum">パーティ番号</param>
	/// <param name="monsterCategory">Category.</param>
	public bool CheckMonsterCategoryInParty( int deckNum, int monsterCategory )
	{
		if( deckNum < 0 || deckNum >= MonsterManager.Instance.monsterPartyList.Count )
		{
			return false;
		}

		int monsterCount = MonsterManager.Instance.monsterPartyList[deckNum].monsterData.Count;
		for( int i = 0; i < monsterCount; i++ )
		{
			UIMonsterData md = MonsterManager.Instance.monsterPartyList [deckNum].monsterData [i];
			
			if ( md == null || md.data == null)
			{
				continue;
			}
			
			monsterMasterData _monster_data = masterDataManager.Instance.getMonsterMasterData( md.data.MonsterId );
			
			if( _monster_data == null)
			{
				continue;
			}
			
			if( _monster_data.MonsterCategoryId == monsterCategory )
			{
				return true;
			}
		}

		return false;
	}
	
	/// <summary>
	/// 氷モンスターのイベント制限確認
	/// </summary>
	/// <param name="monsterId">Monster identifier.</param>
	/// <param name="stageId">Stage identifier.</param>
	public EntryLimitData.ENTRY_LIMIT_TYPE CheckEntryLimitMonster(int monsterId, int stageId)
	{
		
		monsterMasterData data = masterDataManager.Instance.getMonsterMasterData( monsterId );
		
		if( data == null)
		{
			return EntryLimitData.ENTRY_LIMIT_TYPE.NONE;
		}
		
		IStageInfo _info = masterDataManager.Instance.worldQuestData.GetStageInfo( stageId );
		
		if( _info == null || _info.EntryLimitList == null|| _info.EntryLimitList.Count <= 0)
		{
			return EntryLimitData.ENTRY_LIMIT_TYPE.NONE;
		}
		
		foreach(EntryLimitData limit in _info.EntryLimitList)
		{
			foreach(int monsterCategory in limit.MonsterCategoryList)
			{
				if(data.MonsterCategoryId == monsterCategory)
				{
					return limit.LimitType;
				}
			}
		}
		return EntryLimitData.ENTRY_LIMIT_TYPE.NONE;
	}

	/// <summary>
	/// クエストパーティに表示するのに必要な基本情報が詰まったクラス
	/// </summary>
	/// <returns>The quest party setting.</returns>
	public class QuestPartySetting
	{
		public QuestPartySetting
		(
			bool _Edit = true, 
			bool _ShowDetail = true, 
			bool _hideImage = false, 
			bool _IsArtifactDisp = true, 
			int _ArtifactPosIdx = 0, 
			bool _IsArtifactTap = true, 
			WidgetQuestParty.BG_IMAGE bgIndex = default(WidgetQuestParty.BG_IMAGE), 
			bool _GrpEdit = true, 
			Dictionary<int, MonsterPowerUp> powerUpDic = null,
			EventData.EVENT_TYPE eventType = default(EventData.EVENT_TYPE),
			bool _ShowRentalMark = true
			)
		{
			m_IsEditFlag			= _Edit;
			m_IsShowMonsterDetail	= _ShowDetail;
			m_IsHideBackGroundImage	= _hideImage;
			m_IsArtifactDisp		= _IsArtifactDisp;
			m_artifactPosIdx		= _ArtifactPosIdx;
			m_IsArtifactTap			= _IsArtifactTap;
			BgIndex					= bgIndex;
			m_IsGrpEditFlag			= _GrpEdit;
			PowerUpDic				= powerUpDic;
			EventType				= eventType;
			ShowRentalMark			= _ShowRentalMark;
		}

		private bool m_IsEditFlag;
		private bool m_IsArtifactDisp = true;
		private int  m_artifactPosIdx;
		private bool m_IsArtifactTap = true;
		private bool m_IsShowMonsterDetail;
		private bool m_IsHideBackGroundImage;
		private bool m_IsGrpEditFlag;


		public bool IsEditFlag{get{return m_IsEditFlag;}}
		public bool IsArtifactDisp{get{return m_IsArtifactDisp;}}
		public int ArtifactPosIdx{get{return m_artifactPosIdx;}}
		public bool IsArtifactTap{get{return m_IsArtifactTap;}}
		public bool IsShowMonsterDetail{get{return m_IsShowMonsterDetail;}}
		public bool IsHideBackGroundImage{get{return m_IsHideBackGroundImage;}}
		public WidgetQuestParty.BG_IMAGE BgIndex{ get; private set;}
		public bool IsGrpEditFlag{get{return m_IsGrpEditFlag;}}
		public Dictionary<int, MonsterPowerUp> PowerUpDic{ get; private set;}
		public EventData.EVENT_TYPE EventType{ get; private set; }
		public bool ShowRentalMark{ get; private set;}
	}

	/// <summary>
	/// 獲得報酬に関するデータを格納しておくためのクラス.
	/// </summary>
	private class PrizeData
	{
		public int prizeId;
		public int prizeCategory;
		public int stageId;
		public string message;
		public int[] monsterList;
	}
}
