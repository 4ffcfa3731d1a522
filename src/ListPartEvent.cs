/*
 * Fills one row of the event list popup from a dictionary passed to Initialize, then handles taps
 * on it. Initialize uses one of four data sources (a live event, a scheduled event, a bare
 * push-schedule stage id, or a solo event). From it, Initialize gets the stage master data, checks
 * whether the stage can be reached on the map, and calls the row builders, the tab-specific info
 * panel setup and finally SetView for banner layouts. Taps route by tab: live and recommended rows
 * move the map camera to the stage or open the quest. Schedule rows reserve or cancel a push
 * notification, either on the device or through a server request whose results SetupReserveData
 * walks one by one. Parent.IsLock is set while a server reservation is pending and cleared on
 * error, on decline, or when the result list runs out.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class ListPartEvent : ListPartEventBase {
	/// <summary>
	/// Maps each info layout to its slot in m_InfomationList and is rebuilt in every Initialize.
	/// The two VIEW_BORG layouts have no entry, so looking them up here would throw; SetView
	/// handles them through INFORMAION_ID instead.
	/// </summary>
	private Dictionary<LAYOUT_TYPE, int> m_LayOutToIndex;
	
	/// <summary>
	/// Slot index in m_InfomationList used by the banner layouts in SetView; slot 7 is also the one
	/// whose tag and Balloon children are cached in Initialize.
	/// </summary>
	private enum INFORMAION_ID {
		INFO_BORG_EX2 = 7,
	}
	
	/// <summary>
	/// SetView compares these values as ints against the LayoutType entry of the Initialize data,
	/// so their order matters: NONE is 0 and VIEW_BORG_EX2 is 9.
	/// </summary>
	public enum LAYOUT_TYPE{
		NONE = 0,
		NORMAL,
		MIRAGE,
		EVOVLE_MONSTER,
		NOT_CLEAR_CRYSTAL,
		NOT_COMP_MATERIAL,
		GLOW_SOUL,
		ONLY_SERVER_WORD,
		VIEW_BORG_NORMAL,
		VIEW_BORG_EX2
	}
	
	/// <summary>
	/// Decides which setup runs in Initialize and what OnClicked does. It is overwritten from the
	/// tabType entry, and some branches force it to RECOMMEND or SCHEDULE.
	/// </summary>
	[SerializeField]
	private PopupEventList.TAB_INFO m_TabType;
	[SerializeField]
	private WorldEventInfo.RECOMMEND_PRIORITY m_RecommendType;
	[SerializeField]
	private WorldEventInfo.CLEAR_STATUS m_ClearState;
	[SerializeField]
	private GameObject m_LifeContainer;
	[SerializeField]
	private GameObject m_LifeContainerDouble;
	[SerializeField]
	private GameObject m_LifeContainerTriple;
	[SerializeField]
	private UISprite m_ButtonBG_Sprite;
	[SerializeField]
	private GameObject m_InReserveObj;	// 予約済みイベントの時のみ描画
	[SerializeField]
	private GameObject m_NoReserveObj;	// 未予約イベントの時のみ描画
	[SerializeField]
	private GameObject m_DetailObj;		// イベント詳細描画
	[SerializeField]
	private GameObject m_ArrowObj;		// 矢印描画
	[SerializeField]
	private GameObject m_RecommendBalloonbj;
	
	[SerializeField]
	private UISprite m_MonsterAtrributes;
	[SerializeField]
	private UISprite m_MonsterSubAttribute;
	
	//入れないしるし
	[SerializeField]
	private GameObject NoEntry;
	
	//このモンスター専用のバツ
	[SerializeField]
	private GameObject SingleOnlyObj;
	
	//このモンスター専用のマル
	[SerializeField]
	private GameObject MultiOnlyObj;
	
	//キラーランキング
	[SerializeField]
	private GameObject KillerObj;
	
	/// <summary>
	/// Info panels reached through m_LayOutToIndex (slots 0 to 6) and INFORMAION_ID (slot 7).
	/// Initialize and SetView index slot 7 directly, so the array needs at least eight entries.
	/// </summary>
	[SerializeField]
	private GameObject[] m_InfomationList = new GameObject[8];

    [SerializeField]
    private GameObject m_timeRoot;
	
	/// <summary>
	/// Because this field is named Time, it hides UnityEngine.Time inside the class, which is why
	/// WaitForSingleDownload writes out UnityEngine.Time.deltaTime.
	/// </summary>
	[SerializeField]
	private UILabel Time;
	
	[SerializeField]
	private UILabel TimeAt;	// 日時	
	
	[SerializeField]
	private UILabel TimeSchedule;	// 日時
	
	[SerializeField]
	private UILabel Title;
	
	[SerializeField]
	private UILabel m_EventSubTitle;
	
	[SerializeField]
	private UITexture MonsterTexture;
	
	[SerializeField]
	private GameObject ChallengeButton;
	
	[SerializeField]
	private GameObject	m_ClearStatus_New;
	
	[SerializeField]
	private GameObject	m_ClearStatus_Reserved;
	
	/// <summary>
	/// The owning popup; its IsLock flag stops new push requests from starting while one is
	/// pending.
	/// </summary>
	[SerializeField]
	public PopupEventList Parent;
	
	[SerializeField]
	private GameObject	m_BalloonObj;
	
	[SerializeField]
	private UILabel	m_BalloonLabel;
	
	[SerializeField]
	private GameObject m_monsterIconObj;
	
	// 1人用
	[SerializeField]
	private UITexture m_singleEventTexture;
	
	[SerializeField]
	private UILabel m_singleEventMonsName;
	
	/// <summary>
	/// Cached result of getEventClearStatus from the last SetEventClearStatus call.
	/// </summary>
	private WorldEventInfo.CLEAR_STATUS m_clearStatus;
	private WorldStageMasterData m_WorldStageMasterData = null;
	private WorldEventInfo m_WorldEventInfo = null;
	private WorldSingleEventInfo m_WorldSingleEventInfo = null;
	/// <summary>
	/// Scheduled event shown on the SCHEDULE tab. The push helpers (GetPushId and the rest) read
	/// from it and fall back to 0, empty or false when it is null.
	/// </summary>
	private WorldEventInfo m_scheduleInfo = null;
	/// <summary>
	/// Stage id of a push-schedule row. Any value above 0 marks the row as always reserved and
	/// makes Initialize skip most of its later steps.
	/// </summary>
	private int m_pushSchedule = 0;
	/// <summary>
	/// Set by the first InitMapCamera call. While it is non-null, later calls return the cached
	/// m_Allow instead of searching the map again.
	/// </summary>
	private WorldMap map = null;
	private MapObject m_EventStageObject = null;
	/// <summary>
	/// Whether the player's story progress reaches the event stage, as computed by InitMapCamera.
	/// </summary>
	private bool m_Allow = false;
		
	/// <summary>
	/// ResetVariables sets this to false, then Initialize sets it from isWorld. When true on a row
	/// that is not a push schedule, the balloon replaces the challenge button.
	/// </summary>
	[SerializeField]
	private bool m_isFromWorldEvent;
	
	public WorldStageMasterData StageData
	{
		get{return m_WorldStageMasterData;}
	}
		
	/// <summary>
	/// Invoked after a successful reservation is acknowledged or a server cancel succeeds, so the
	/// owner can refresh the schedule tab.
	/// </summary>
	private System.Action setTabSucheduleAction = null;
	
	public System.Action SetTabSucheduleAction
	{
		set{setTabSucheduleAction = value;}
	}
    /// <summary>
    /// When true, OpenEventQuest moves the map camera to the stage object. Schedule rows,
    /// push-schedule rows and stages missing from the map clear it, so the quest opens directly.
    /// </summary>
    private bool m_useMap = true;
    private GameObject m_information7Tag = null;
    private GameObject m_information7Badge = null;
    /// <summary>
    /// Layout value from the LayoutType data entry, or -1 when that entry is absent; SetView does
    /// nothing for negative values.
    /// </summary>
    private int m_layoutType = -1; 

    // 登録情報削除
    private void ResetVariables()
    {
        // Returns every field and toggled child to its default, so a second Initialize on the same
        // component does not keep the previous entry's data, reservation state or visible panels.
        m_clearStatus = WorldEventInfo.CLEAR_STATUS.NOT_CLEAR;
        m_WorldStageMasterData = null;
        m_WorldEventInfo = null;
        m_scheduleInfo = null;
        m_pushSchedule = 0;
        map = null;
        m_EventStageObject = null;
        m_Allow = false;
        m_useMap = true;
        m_isFromWorldEvent = false;
        setTabSucheduleAction = null;

        if (ChallengeButton) { ChallengeButton.SetActive(false); }
        if (m_ClearStatus_New) { m_ClearStatus_New.SetActive(false); }
        if (m_ClearStatus_Reserved) { m_ClearStatus_Reserved.SetActive(false); }
        if (m_monsterIconObj) { m_monsterIconObj.SetActive(true); }
        if (m_RecommendBalloonbj) { m_RecommendBalloonbj.SetActive(false); }
        if (m_singleEventMonsName) { m_singleEventMonsName.gameObject.SetActive(false); }
        if (m_singleEventTexture) { m_singleEventTexture.gameObject.SetActive(false); }
        if (m_timeRoot) { m_timeRoot.SetActive(true); }
        // These two are only non-null after Initialize has cached the children of slot 7, which is
        // why Initialize looks them up before calling this method.
        if (m_information7Tag) { m_information7Tag.SetActive(false); }
        if (m_information7Badge) { m_information7Badge.SetActive(false); }
        if (MultiOnlyObj) { MultiOnlyObj.SetActive(false); }
        for (int i = 0; i < m_InfomationList.Length; i++)
        {
            if (m_InfomationList[i])
                m_InfomationList[i].SetActive(false);
        }
    }

	/// <summary>
	/// Reads the row data from the dictionary, checking keys in a fixed priority: WorldEventInfo,
	/// then WorldEventScheduleInfo, then PushSchedule, then WorldSingleEventInfo. Only the first
	/// key present is used. The setup calls at the end depend on which of m_WorldEventInfo,
	/// m_scheduleInfo and m_pushSchedule that branch filled.
	/// </summary>
	public override void Initialize(Dictionary<string, object> data, System.Action< Dictionary<string, object> > cb)
	{
		base.Initialize(data, cb);
        
        m_layoutType = -1;
        if (!ReferenceEquals(data, null) && data.ContainsKey("LayoutType"))
        {
            m_layoutType = (int)data["LayoutType"];
        }
        // The tag and Balloon children of slot 7 are cached before ResetVariables runs, so it can
        // hide them on this pass too.
        if (m_InfomationList[7])
        {
            GameObject  Information7 = m_InfomationList[7];
            m_information7Tag = Information7.transform.FindChild("tag").gameObject;
            m_information7Badge = Information7.transform.FindChild("Balloon").gameObject;
        }

        ResetVariables();

        m_LayOutToIndex = new Dictionary<LAYOUT_TYPE, int>();
		
		// The values are slot indices into m_InfomationList, written with leading zeros;
		// SetUp_NORMAL switches from slot 5 to slot 6 for solo stages.
		m_LayOutToIndex.Add(LAYOUT_TYPE.NORMAL, 05);						// 討伐
		m_LayOutToIndex.Add(LAYOUT_TYPE.MIRAGE, 06);						// 幻影
		m_LayOutToIndex.Add(LAYOUT_TYPE.EVOVLE_MONSTER, 00);
		m_LayOutToIndex.Add(LAYOUT_TYPE.NOT_CLEAR_CRYSTAL, 02);
		m_LayOutToIndex.Add(LAYOUT_TYPE.NOT_COMP_MATERIAL, 03);
		m_LayOutToIndex.Add(LAYOUT_TYPE.GLOW_SOUL, 04);
		m_LayOutToIndex.Add(LAYOUT_TYPE.ONLY_SERVER_WORD, 01);
		
		EventType = EVENT_TYPE_FOR_EVENTLIST.NORMAL_EVENT;
		// All three time labels start hidden; InitEventListPart and InitScheduleListPart turn on
		// the ones they fill.
		Time.gameObject.SetActive(false);
		TimeAt.gameObject.SetActive(false);
		TimeSchedule.gameObject.SetActive(false);
		
		m_useMap = true;
		if(data.ContainsKey("isWorld"))
		{
			// The flag is stored inverted: isWorld false makes m_isFromWorldEvent true. That later
			// shows the balloon and hides the challenge button and play-type marks.
			m_isFromWorldEvent = !(bool)data["isWorld"];
		}
		
		if(data.ContainsKey("WorldEventInfo")){
			m_WorldEventInfo = (WorldEventInfo)data["WorldEventInfo"];
			m_WorldStageMasterData = masterDataManager.Instance.getWorldStageMasterData( m_WorldEventInfo.WorldStageId );
			if(m_EventSubTitle != null) {
				m_EventSubTitle.text = m_WorldEventInfo.EventThemeShortName;
			}
			if(data.ContainsKey("tabType")){
				m_TabType = (PopupEventList.TAB_INFO)(int)data["tabType"];
				// A live event that passes IsRecommendEventStage moves to the RECOMMEND tab
				// whatever tabType said. The recommend balloon only appears if no push was
				// received for it.
				if(IsRecommendEventStage(m_WorldEventInfo)){
					if(m_RecommendBalloonbj != null && !m_WorldEventInfo.PushRecivedFlg) {
						m_RecommendBalloonbj.SetActive(true);
					}
					m_TabType = PopupEventList.TAB_INFO.RECOMMEND;
				}
			}
			m_RecommendType = m_WorldEventInfo.RecommendType;
		} else if (data.ContainsKey("WorldEventScheduleInfo")){
			m_scheduleInfo = (WorldEventInfo)data["WorldEventScheduleInfo"];
			m_WorldStageMasterData = masterDataManager.Instance.getWorldStageMasterData( m_scheduleInfo.WorldStageId );
			if(m_EventSubTitle != null) {
				m_EventSubTitle.text = m_scheduleInfo.EventThemeShortName;
			}
			if(data.ContainsKey("tabType")){
				m_TabType = (PopupEventList.TAB_INFO)(int)data["tabType"];
			}
			// Scheduled events are not opened from the map, so reachability is never computed for
			// them.
			m_useMap = false;
		}else if (data.ContainsKey("PushSchedule")){
			// 未踏破ルートのステージ判定を行う
			m_pushSchedule = (int)data["PushSchedule"];
			// Here the stage id is the only data. No event info object exists, so the tab is fixed
			// to SCHEDULE.
			m_WorldStageMasterData = masterDataManager.Instance.getWorldStageMasterData( m_pushSchedule );
			m_TabType = PopupEventList.TAB_INFO.SCHEDULE;
			m_useMap = false;
		}else if( data.ContainsKey( "WorldSingleEventInfo" ) ) {	// 1人用
			WorldSingleEventInfo info = (WorldSingleEventInfo)data[ "WorldSingleEventInfo" ];
			m_WorldSingleEventInfo = info;
			m_WorldStageMasterData = masterDataManager.Instance.getWorldStageMasterData( info.WorldStageId );
			if( m_WorldStageMasterData == null )
			{
				Debug.LogError( "no stage data for id: " + info.WorldStageId );
			}
			else
			{
				// A solo event is wrapped in a WorldEventInfo with a single difficulty entry so
				// the shared row code can read it. HasSingleChallenged is the inverse of NewFlg,
				// so a new event counts as not yet challenged.
				WorldEventInfo _worldEvvnet = new WorldEventInfo();
				_worldEvvnet.WorldStageId = info.WorldStageId;
				_worldEvvnet.WorldPositionId = info.WorldPositionId;
				_worldEvvnet.Attribute = info.Attribute;
				_worldEvvnet.MonsterName = m_WorldStageMasterData.Name;
				_worldEvvnet.OpenTime = info.OpenTime;
				_worldEvvnet.CloseTime = info.CloseTime;
				_worldEvvnet.RemainingSecond = info.RemainingSecond;
				_worldEvvnet.BannerFilePath = info.BannerImagePath;
				
				WorldEventDifficultyInfo _worldEventDifficulty = new WorldEventDifficultyInfo();
				_worldEventDifficulty.Difficulty = 2; // 1人用は二なので
				_worldEventDifficulty.HasSingleChallenged = !info.NewFlg;
				_worldEvvnet.AddDifficultyInfo( _worldEventDifficulty );
				if( data.ContainsKey( "tabType" ) ) {
					m_TabType = (PopupEventList.TAB_INFO)(int)data[ "tabType" ];
				}
				// Only the NOW and SCHEDULE tabs take the wrapped info. On any other tab neither
				// field is set, and the row setup below skips it.
				if( m_TabType == PopupEventList.TAB_INFO.NOW ) {
					m_WorldEventInfo = _worldEvvnet;
				}
				else if( m_TabType == PopupEventList.TAB_INFO.SCHEDULE ) {
					m_scheduleInfo = _worldEvvnet;
					m_scheduleInfo.PushId = info.PushId;
					m_scheduleInfo.PushMessage = info.PushMessage;
					m_scheduleInfo.PushBaseSecond = info.PushBaseSecond;
					m_scheduleInfo.PushRecivedFlg = info.PushRecivedFlg;
				}
				if( m_singleEventTexture != null ) {
					m_singleEventTexture.gameObject.SetActive( true );
					// If the banner has not finished downloading, WaitForSingleDownload polls for
					// it and assigns the texture when it is ready.
					if( info.BannerDownloadFinished ) {
						// 1人用バナー
						m_singleEventTexture.mainTexture = AssetManager.LoadTexture( info.BannerImagePath, 1, 1, TextureFormat.RGBA4444, false, false );
					}
					else {
						StartCoroutine( WaitForSingleDownload( info ) );
					}
				}
			}
			EventType = EVENT_TYPE_FOR_EVENTLIST.SOLO_EVENT;
		}
		
		// 到達可能かを判断する
		if(m_useMap){
			m_Allow = InitMapCamera();
		}
		
		// Each branch above fills at most one of m_WorldEventInfo and m_scheduleInfo, so at most
		// one of these two blocks runs.
		if(m_WorldEventInfo != null)
		{
			InitEventListPart();	// 登録情報の初期化
			SetEventClearStatus(m_WorldEventInfo); // クリア状態情報初期化
		}
		if(m_scheduleInfo != null)
		{
			InitScheduleListPart();	// 登録情報の初期化
			SetEventClearStatus(m_scheduleInfo); // クリア状態情報初期化
		}
		// Push-schedule rows stop here: they never get the detail label, the tab setup or SetView.
		if(m_pushSchedule > 0)
		{
			InitPushListPart();	// 登録情報の初期化
			return;
		}else
		{
			// The balloon replaces the challenge button and both play-type marks, and it needs
			// both balloon objects assigned.
			if (m_BalloonObj != null && m_BalloonLabel != null && m_isFromWorldEvent)
			{
				m_BalloonObj.SetActive(true);
				if (ChallengeButton != null)
				{
					ChallengeButton.SetActive(false);
				}
				if (MultiOnlyObj != null)
				{
					MultiOnlyObj.SetActive(false);
				}
				if (SingleOnlyObj != null)
				{
					SingleOnlyObj.SetActive(false);
				}

			}
		}
		
		ChangeDetailLabel();
		
		// The RECOMMEND case reads the recommend type from m_WorldEventInfo, the field the
		// WorldEventInfo branch fills when it moves a row to that tab.
		switch(m_TabType){
		case PopupEventList.TAB_INFO.NOW:
			SetUp_NORMAL(m_WorldEventInfo);
			break;
		case PopupEventList.TAB_INFO.SCHEDULE:
			SetUp_NORMAL(m_scheduleInfo);
			break;
		case PopupEventList.TAB_INFO.RECOMMEND:
			AllocateFuncByRecommendType(m_WorldEventInfo.RecommendType);
			break;
		default: break;
		}
		
		// バナー部分の処理を行う
		SetView();
	}
	
	// 1人用バナーを取る
	private IEnumerator WaitForSingleDownload( WorldSingleEventInfo singleInfo )
	{
		// Polls once per frame for at most about 10 seconds of frame time. It stops early if the
		// banner texture has been hidden, for example by ResetVariables during a new Initialize.
		float timeout = 10.0f;

		while( !singleInfo.BannerDownloadFinished )
		{
			if( !m_singleEventTexture.gameObject.activeSelf ) {
				yield break;
			}
			// UnityEngine.Time is written out because this class's Time field hides it. At 60
			// frames per second, the 10 second budget runs out after roughly 600 frames.
			timeout -= UnityEngine.Time.deltaTime;
			if( timeout < 0.0f ) {
				yield break;
			}
			yield return new WaitForEndOfFrame();
		}
		m_singleEventTexture.mainTexture = AssetManager.LoadTexture( singleInfo.BannerImagePath, 1, 1, TextureFormat.RGBA4444, false, false );
	}

	// おすすめ情報が存在し、かつ到達可能ならおすすめ対象
	private bool IsRecommendEventStage(WorldEventInfo _eventInfo)
	{
		// A stage counts as recommended only if master data has a recommend entry for it, the
		// stage is reachable on the current map, and the user's level meets the event's required
		// rank. The rank check reads m_WorldEventInfo, which Initialize has already set to the
		// argument before calling this method.
		WorldEventInfo info = masterDataManager.Instance.getWorldRecommendEventInfo( _eventInfo.WorldStageId );
		if(info == null){
			return false;
		}
		//  おすすめ表示/非表示判定
		if(!InitMapCamera()){
			return false;
		}
		
		if( masterDataManager.Instance.userDataInfo.Lv < m_WorldEventInfo.RequiredRank ) {
			return false;
		}
		
		return true;
	}
	
	private void AllocateFuncByRecommendType(WorldEventInfo.RECOMMEND_PRIORITY _RecommendType)
	{
		// Fills the cost display first, then shows the one info panel that matches the recommend
		// priority. Priorities not listed leave every panel as it was.
		SetUpLifeInfo(m_WorldEventInfo);
		
		switch(_RecommendType){
		case WorldEventInfo.RECOMMEND_PRIORITY.TYPE_EVOVLE_MONSTER:
			SetupType_EVOVLE_MONSTER();
			break;
		case WorldEventInfo.RECOMMEND_PRIORITY.TYPE_NOT_CLEAR_CRYSTAL_STAR5:
		case WorldEventInfo.RECOMMEND_PRIORITY.TYPE_NOT_CLEAR_CRYSTAL_STAR4:
			SetupType_NOT_CLEAR_CRYSTAL();
			break;
		case WorldEventInfo.RECOMMEND_PRIORITY.TYPE_NOT_COMP_MATERIAL:
			SetupType_NOT_COMP_MATERIAL();
			break;
		case WorldEventInfo.RECOMMEND_PRIORITY.TYPE_GLOW_SOUL:
			SetupType_GLOW_SOUL();
			break;
		case WorldEventInfo.RECOMMEND_PRIORITY.TYPE_ONLY_SERVER_WORD:
			SetupType_ONLY_SERVER_WORD();
			break;
		default: break;
		}
		
	}
	
	// 消費マナ数の設定
	private void SetUpLifeInfo(WorldEventInfo _worldEventInfo)
	{
		// オブジェクトのnullなら初期化を行わない
		if(m_LifeContainer == null){
			return;
		}
		
		// Chooses between the plain cost view and the required-item views. With no required items,
		// the heart is shown, and its count appears only when some challenge mode costs less than
		// the first one. With one, two or three items, the matching container is filled; any other
		// count hides all three containers.
		int dungeonID = m_WorldStageMasterData.WorldStageID;
		bool single = true;		// 必要アイテムなし
		List<WorldStageRequirementItem> needItem = QuestManager.Instance.GetNeedItemListForQuest(masterDataManager.Instance.worldQuestData.GetCurrentWorld(), dungeonID);
		if(needItem != null && needItem.Count > 0)
			single = false;
				
		UISprite lifeHeart = m_LifeContainer.transform.FindChild("Life_Heart").transform.GetComponent<UISprite>();
		UITexture itemTexture = m_LifeContainer.transform.FindChild("ItemTexture").transform.GetComponent<UITexture>();
		GameObject manaTexture = m_LifeContainer.transform.FindChild("mana_texture").gameObject;
		GameObject crystalTexture = m_LifeContainer.transform.FindChild("crystal_texture").gameObject;
		
		UILabel consumeNum = m_LifeContainer.transform.FindChild("Consume_Num").transform.GetComponent<UILabel>();
		
		// If any child of the single container is missing, the whole update stops and all
		// containers keep their current state.
		if(lifeHeart == null || itemTexture == null || consumeNum == null || manaTexture == null || crystalTexture == null)
			return;
		
		if(single)
		{
			lifeHeart.transform.gameObject.SetActive(true);
			itemTexture.transform.gameObject.SetActive(false);
			manaTexture.SetActive(false);
			crystalTexture.SetActive(false);
			m_LifeContainerDouble.SetActive(false);
			m_LifeContainerTriple.SetActive(false);
			
			// Solo stages show the container only when the difficulty-2 entry is still
			// unchallenged and the first solo play is free.
			if(m_WorldStageMasterData != null && m_WorldStageMasterData.Type == 5)	// 1人用
			{
				WorldEventDifficultyInfo worldEventDifficultyInfo = null;
				if(m_WorldEventInfo != null)
				{
					worldEventDifficultyInfo = m_WorldEventInfo.GetDifficultyInfo(2);
				}
				if(worldEventDifficultyInfo != null && worldEventDifficultyInfo.HasSingleChallenged == false
					&& masterDataManager.Instance.singleEventFirstFreeFlg)
				{
					m_LifeContainer.SetActive(true);
					consumeNum.text = "0";	// どうせ表示しないので
				}
				else
				{
					m_LifeContainer.SetActive(false);
				}
				return;
			}
				
			bool DisplayLifeInfo = false;	// 表示条件判定
			// When IsNotChallenged with these arguments returns true, the container shows 0 and
			// the cost comparison is skipped.
			if(_worldEventInfo != null	// nullコール回避
				&& _worldEventInfo.IsNotChallenged(false, true, false))
			{
				DisplayLifeInfo = true;
				consumeNum.text = "0";
				m_LifeContainer.SetActive(DisplayLifeInfo);
				return;
			}
			
			// The three costs come from GetConsumeLife with different flag pairs. The container is
			// shown only if the second or third cost is below the first, and it then shows the
			// smaller of those two. Example: 3, 2, 1 shows 1; 3, 2, 4 shows 2; 2, 2, 3 stays
			// hidden.
			int fisrtLife = DataAgent.Instance.GetConsumeLife(dungeonID, false, true);
			int secondLife = DataAgent.Instance.GetConsumeLife(dungeonID, false, false);
			int thirdLife = DataAgent.Instance.GetConsumeLife(dungeonID, true, false);
			if(secondLife < fisrtLife || thirdLife < fisrtLife)
			{
				DisplayLifeInfo = true;
				if(secondLife > thirdLife)
				{
					consumeNum.text = thirdLife.ToString();
				}else{
					consumeNum.text = secondLife.ToString();
				}
			}
		
			m_LifeContainer.SetActive(DisplayLifeInfo);
		}
		else
		{
			// Slot children in the double and triple containers are named item01, item02 and
			// item03, built with the D2 format from the loop index plus one.
			switch(needItem.Count){
			case 1:
				m_LifeContainer.SetActive(true);
				m_LifeContainerDouble.SetActive(false);
				m_LifeContainerTriple.SetActive(false);
		
				// Only the first requirement is shown here: its ReqNumString becomes the count and
				// the heart is hidden.
				WorldStageRequirementItem	worldStageRequirementItem	= needItem[ 0 ];
				switch( worldStageRequirementItem.Category )
				{
					case 4:		// マナ
						manaTexture.SetActive( true );
						break;
					case 2:		// クリスタル
						crystalTexture.SetActive( true );
						break;
					default:
						UserItemData.SetItemTexture( worldStageRequirementItem.ItemId, itemTexture );
						itemTexture.transform.gameObject.SetActive( true );
						break;
				}
				consumeNum.text = worldStageRequirementItem.ReqNumString;
				
				lifeHeart.transform.gameObject.SetActive(false);
				break;
			case 2:
				m_LifeContainer.SetActive(false);
				m_LifeContainerDouble.SetActive(true);
				m_LifeContainerTriple.SetActive(false);
				for( int i = 0; i < needItem.Count; ++i ) {
					Transform itemObject = m_LifeContainerDouble.transform.FindChild( "item" + ( i + 1 ).ToString( "D2" ) );
					SetLifeContainerMulti(itemObject, needItem[i]);
				}
				break;
			case 3:
				m_LifeContainer.SetActive(false);
				m_LifeContainerDouble.SetActive(false);
				m_LifeContainerTriple.SetActive(true);
				for( int i = 0; i < needItem.Count; ++i ) {
					Transform itemObject = m_LifeContainerTriple.transform.FindChild( "item" + ( i + 1 ).ToString( "D2" ) );
					SetLifeContainerMulti(itemObject, needItem[i]);
				}
				break;
			default:
				m_LifeContainer.SetActive(false);
				m_LifeContainerDouble.SetActive(false);
				m_LifeContainerTriple.SetActive(false);
				break;
			}		
		}
	}
	
	/// <summary>
	/// Shows exactly one of the three icons for a requirement inside a double or triple slot.
	/// Categories other than 4 and 2 load the item's own texture.
	/// </summary>
	private void SetLifeContainerMulti(Transform parent, WorldStageRequirementItem reqItem){
		GameObject itemTexture = parent.FindChild("ItemTexture").gameObject;
		GameObject manaTexture = parent.FindChild("mana_texture").gameObject;
		GameObject crystalTexture = parent.FindChild("crystal_texture").gameObject;
		switch( reqItem.Category )
		{
			case 4:		// マナ
				itemTexture.SetActive(false);
				manaTexture.SetActive( true );
				crystalTexture.SetActive( false );
				break;
			case 2:		// クリスタル
				itemTexture.SetActive(false);
				manaTexture.SetActive( false );
				crystalTexture.SetActive( true );
				break;
			default:
				UserItemData.SetItemTexture( reqItem.ItemId, itemTexture.GetComponent<UITexture>() );
				itemTexture.SetActive( true );
				manaTexture.SetActive( false );
				crystalTexture.SetActive( false );
				break;
		}
	}
	
	/// <summary>
	/// Builds the NORMAL info panel for the live or scheduled event. Slot 5 must exist and is
	/// hidden first; solo stages (type 5) then switch to slot 6 and take their own branch below.
	/// The chosen slot is only activated at the very end, so an early return never shows it.
	/// </summary>
	private void SetUp_NORMAL(WorldEventInfo _worldEventInfo)
	{
		int infoIndex = m_LayOutToIndex[LAYOUT_TYPE.NORMAL];
		
		if(infoIndex >= 0 && infoIndex < m_InfomationList.Length && m_InfomationList[infoIndex] != null){
			m_InfomationList[infoIndex].SetActive(false);
		}else{
			return;
		}
		
		if(m_WorldStageMasterData == null || _worldEventInfo == null){
			return;
		}
		
		if(m_WorldStageMasterData.Type == 5)	// 1人用
		{
			infoIndex = 6;
		}

		SetUpLifeInfo(_worldEventInfo);
		
		string bossMess = m_WorldStageMasterData.BossMessage;
		
		Transform childObj = m_InfomationList[infoIndex].transform.FindChild("txt01");
		if(childObj == null)
			return;
		
		UILabel txt01 = childObj.GetComponent<UILabel>();
		if(txt01 == null)
			return;
		
		// 改行すると表示がくずれるので対策
		bossMess = bossMess.Replace("\\n", "\n");
		txt01.text = bossMess;
		
		// 未コンプと思われる数量
		int messeNum = _worldEventInfo.GetAllMaterialNum();
		// A negative count stops here: txt01 is already set, but the panel is not activated.
		if(messeNum < 0)
			return;
		
		// txt03 and comp_icon both start hidden, and the switch below turns on at most one of
		// them.
		Transform childObj2 = m_InfomationList[infoIndex].transform.FindChild("txt03");
		if(childObj2 == null)
			return;
		childObj2.gameObject.SetActive(false);
		
		Transform childObj3 = m_InfomationList[infoIndex].transform.FindChild("comp_icon");
		if(childObj3 == null)
			return;
		childObj3.gameObject.SetActive(false);

        UILabel txt03;
        string tmpTxt;
		switch( m_WorldStageMasterData.Type )
		{
		case 5:	// 1人用
			// Solo rows take this branch only when Initialize came through WorldSingleEventInfo.
			// It replaces the monster icon with the stage name and shows the clear icon or txt03,
			// depending on IsClear.
			if( m_WorldSingleEventInfo != null )
			{
				SingleOnlyObj.SetActive( false );
				m_monsterIconObj.SetActive( false );
				if( m_singleEventMonsName != null ) {
					m_singleEventMonsName.gameObject.SetActive( true );
					m_singleEventMonsName.text = m_WorldStageMasterData.Name;
				}
				txt01.text = UIUtil.ReplaceLine( m_WorldStageMasterData.BossMessage );
				childObj3.gameObject.SetActive( m_WorldSingleEventInfo.IsClear );
				childObj2.gameObject.SetActive( !m_WorldSingleEventInfo.IsClear );
			}
			break;
		default:
			// Example: 3 uncollected materials show the REMAINING_MATERIAL_NUM text with 3; a
			// count of 0 shows the completion icon instead.
			if(messeNum > 0)
			{
				txt03 = childObj2.GetComponent<UILabel>();
				if(txt03 == null){
					return;
				}
				tmpTxt = UIManager.LocalizeKey("REMAINING_MATERIAL_NUM", "コンプまで残り{0}枚");
				txt03.text = UIUtil.Format(tmpTxt, messeNum);
				childObj2.gameObject.SetActive(true);
			}
			else
			{
				childObj3.gameObject.SetActive(true);
			}
			break;
		}
		
		m_InfomationList[infoIndex].SetActive(true);
	}
	
	// イベント専用表示
	private void SetupType_EVOVLE_MONSTER()
	{
		// Shows icons for up to four monsters that can evolve with materials this stage drops, and
		// marks the ones that are in the party.
		int infoIndex = m_LayOutToIndex[LAYOUT_TYPE.EVOVLE_MONSTER];
		GameObject	infoObj = null;
		
		if(infoIndex >= 0 && infoIndex < m_InfomationList.Length && m_InfomationList[infoIndex] != null){
			m_InfomationList[infoIndex].SetActive(false);
			infoObj = m_InfomationList[infoIndex];
		}else{
			return;
		}
		
		if(m_WorldStageMasterData == null || infoObj == null || m_WorldEventInfo == null){
			return;
		}
		
		List<DropItem> matDropList = QuestManager.Instance.GetMaterialDropList(m_WorldEventInfo.WorldStageId, 0, false, false);
				
		List<int> tmpList = new List<int>();	// 仮一時種族Idリスト
		
		// 進化が可能なModster検出
		int listCount = 0;
		// The loop stops once four monsters are found, even if more drops remain, so tmpList never
		// holds more entries than the four icon frames.
		for(int i = 0; i < matDropList.Count; i++){
			userMonsterData monsterData = MonsterManager.GetCanEvolveMonsterByMaterialId(matDropList[i].IconID);
			if(monsterData != null){
				tmpList.Add(monsterData.MonsterId);
				listCount += 1;
			}
			// 含めて4つまでしか表示しない
			if(listCount >= 4){
				break;
			}
		}

		GameObject[] ObjArray = new GameObject[4];
		
		// 対象の枠全ての画像追加
		for(int i = 0; i < ObjArray.Length; i++){
			// The frames are MonsterIcon01 to MonsterIcon04, and the texture child inside each is
			// named MonsterIcon_01 to MonsterIcon_04. All four start hidden, and only those with a
			// monster are turned on.
			string objName = "MonsterIcon0" + (i + 1).ToString();
			ObjArray[i] = infoObj.transform.FindChild(objName).gameObject;
			ObjArray[i].SetActive(false);
		}
		
		for(int i = 0; i < tmpList.Count; i++){
			// パーティにいる時目印
			if(MonsterManager.Instance.IsPartyContainMonster(tmpList[i]) >= 0){
				ObjArray[i].transform.FindChild("Party").gameObject.SetActive(true);
			}else{
				ObjArray[i].transform.FindChild("Party").gameObject.SetActive(false);
			}

            string objTextureName = "MonsterIcon_0" + (i + 1).ToString();
			UITexture iconTexture = ObjArray[i].transform.FindChild(objTextureName).GetComponent<UITexture>();
			MonsterManager.SetMonsterIconTexture(tmpList[i],iconTexture);
			ObjArray[i].SetActive(true);
		}
		
		infoObj.SetActive(true);
	}
	
	// ★3のクリアしてないダンジョンで一人コンプだとクリスタルゲットする
	private void SetupType_NOT_CLEAR_CRYSTAL()
	{
		// Shows the crystal reward for clearing solo without continues. It prefers difficulty 1
		// and falls back to difficulty 2 when difficulty 1 is missing or drops no crystals; the
		// difficulty name fills the {0} of the message.
		int infoIndex = m_LayOutToIndex[LAYOUT_TYPE.NOT_CLEAR_CRYSTAL];
		GameObject	infoObj = null;
		if(infoIndex >= 0 && infoIndex < m_InfomationList.Length && m_InfomationList[infoIndex] != null){
			m_InfomationList[infoIndex].SetActive(false);
			infoObj = m_InfomationList[infoIndex];
		}else{
			return;
		}
		
		if(m_WorldStageMasterData == null || infoObj == null || m_WorldEventInfo == null){
			return;
		}

		string tmpStr = UIManager.LocalizeKey("EVENTLIST_NO_CONTINUE_REWARD_MSG", "難易度{0}をひとりで\nノーコンテニュークリア");
		string normalOrHard = string.Empty;
		
		List<DropItem> crystalList = null;
		WorldEventDifficultyInfo difficultyInfo = m_WorldEventInfo.GetDifficultyInfo(1);
		if(difficultyInfo != null){
			crystalList = QuestManager.Instance.GetCrystalDropList(difficultyInfo.WorldStageId, 0, false, false);
			normalOrHard = UIManager.LocalizeKey("LOBI_META_DIFF_01", null);
		}

		// With no difficulty-2 entry, the panel stays hidden. With an entry that has no crystals,
		// the check below returns as well.
		if(crystalList == null || crystalList.Count == 0){
			difficultyInfo = m_WorldEventInfo.GetDifficultyInfo(2);
			if(difficultyInfo != null){
				crystalList = QuestManager.Instance.GetCrystalDropList(difficultyInfo.WorldStageId, 0, false, false);
				normalOrHard = UIManager.LocalizeKey("LOBI_META_DIFF_02", null);
			}else{
				return;
			}
		}
		
		tmpStr = UIUtil.Format(tmpStr, normalOrHard);
		
		if(crystalList == null || crystalList.Count == 0){
			return;
		}
		
		// Only the first crystal drop's Num is shown, appended to the INVITE_REWARD_X text.
		string tmpStr2 = UIManager.LocalizeKey("INVITE_REWARD_X", null) + crystalList[0].Num;
		
		infoObj.transform.FindChild("txt01").GetComponent<UILabel>().text = tmpStr;
		infoObj.transform.FindChild("txt02").GetComponent<UILabel>().text = tmpStr2;
		infoObj.SetActive(true);
	}
	
	// 未コンプの素材一覧
	private void SetupType_NOT_COMP_MATERIAL()
	{
		// Lists up to four uncollected evolution materials as icons (EvolveIcon01 to EvolveIcon04)
		// and shows the total number still missing in txt02. Example: six IDs show four icons and
		// a count of 6.
		int infoIndex = m_LayOutToIndex[LAYOUT_TYPE.NOT_COMP_MATERIAL];
		GameObject	infoObj = null;
		if(infoIndex >= 0 && infoIndex < m_InfomationList.Length && m_InfomationList[infoIndex] != null){
			m_InfomationList[infoIndex].SetActive(false);
			infoObj = m_InfomationList[infoIndex];
		}else{
			return;
		}
		
		if(m_WorldStageMasterData == null || infoObj == null || m_WorldEventInfo == null){
			return;
		}
		
		List<int> tmpIntList = m_WorldEventInfo.GetAllMaterialIDs();
		
		GameObject[] ObjArray = new GameObject[4];
		
		// 対象の枠全ての画像追加
		for(int i = 0; i < ObjArray.Length; i++){
			string objName = "EvolveIcon0" + (i + 1).ToString();
			ObjArray[i] = infoObj.transform.FindChild(objName).gameObject;
			ObjArray[i].SetActive(false);
		}
		
		int setNum = 0;
		// The setNum check stops after the fourth icon, which also keeps i inside the four-element
		// ObjArray.
		for(int i = 0; i < tmpIntList.Count; i++){
			string objNumName = "EvolveIcon_0" + (i + 1).ToString();
			UITexture iconTexture = ObjArray[i].transform.FindChild(objNumName).GetComponent<UITexture>();
			MonsterManager.SetEvolutionMaterialIconTexture(tmpIntList[i], iconTexture);
			ObjArray[i].SetActive(true);
			setNum += 1;
			if(setNum >= 4){
				break;
			}
		}
		
		// 足りてない数の表示
		string tmpString = UIManager.LocalizeKey("REMAINING_MATERIAL_NUM", "コンプまで残り{0}枚");
		infoObj.transform.FindChild("txt02").GetComponent<UILabel>().text = UIUtil.Format(tmpString, tmpIntList.Count);
		infoObj.SetActive(true);
	}
	
	// ソウル覚醒情報
	private void SetupType_GLOW_SOUL()
	{
		// Shows the boss monster's current souls and how many more it needs for the next soul
		// ability.
		int infoIndex = m_LayOutToIndex[LAYOUT_TYPE.GLOW_SOUL];
		GameObject	infoObj = null;
		if(infoIndex >= 0 && infoIndex < m_InfomationList.Length && m_InfomationList[infoIndex] != null){
			m_InfomationList[infoIndex].SetActive(false);
			infoObj = m_InfomationList[infoIndex];
		}else{
			return;
		}
		
		if(m_WorldStageMasterData == null || infoObj == null || m_WorldEventInfo == null){
			return;
		}
		
		UIMonsterData monsterData = MonsterManager.GetMonsterDataByMonsterID(m_WorldStageMasterData.bossMonsterID, true);
		if(monsterData == null){
			return;
		}
		
		//このモンスターの現在のソウル
		string txtStr = UIUtil.Format(UIManager.LocalizeKey("NOW_MONSTER_SOUL_NUM", "このモンスターの現在のソウル:{0}"), monsterData.data.Souls);
		infoObj.transform.FindChild("txt01").GetComponent<UILabel>().text = txtStr;
		
		monsterMasterData monMasterData = masterDataManager.Instance.getMonsterMasterData(monsterData.data.MonsterId);
		if(monMasterData == null){
			return;
		}
		
        // Takes the next growth record above the current soul count. Without one, txt02 keeps its
        // previous text and the panel stays hidden.
        AbilityGrowthTable.AbilityGrowthData abiGrowData = MasterDataAssets.GetNextAbilityGrowthRecord( monMasterData.SoulAbilityGroupId, monsterData.data.Souls );

		// 次項の必須ソウル量
		if(abiGrowData == null){
			return;
		}
		
		// Example: GrowthPoint 50 with 32 souls gives 18 more souls needed.
		int reqSpirits = abiGrowData.GrowthPoint - monsterData.data.Souls;
		// 次項の覚醒スキル
        AbilityTable.AbilityData abiData = MasterDataAssets.GetAbilityRecord( abiGrowData.AbilityId );
		if(abiData == null){
			return;
		}
		
		//あとソウル[必要回数]獲得で次のアビリティである[覚醒スキルの効果説明文]を開放できます
		txtStr = UIUtil.Format(UIManager.LocalizeKey("NEXT_SOUL_AND_NEXT_ABILITY", "あとソウル{0}獲得で次のアビリティである{1}を開放できます"), 
								reqSpirits, abiData.Description);
		
		infoObj.transform.FindChild("txt02").GetComponent<UILabel>().text = txtStr;
		infoObj.SetActive(true);
	}
	
	// 特力情報
	private void SetupType_ONLY_SERVER_WORD()
	{
		// Shows the event's special priority message and the stage's boss message.
		int infoIndex = m_LayOutToIndex[LAYOUT_TYPE.ONLY_SERVER_WORD];
		GameObject	infoObj = null;
		if(infoIndex >= 0 && infoIndex < m_InfomationList.Length && m_InfomationList[infoIndex] != null){
			m_InfomationList[infoIndex].SetActive(false);
			infoObj = m_InfomationList[infoIndex];
		}else{
			return;
		}
		
		if(m_WorldStageMasterData == null || infoObj == null || m_WorldEventInfo == null){
			return;
		}
		
		infoObj.transform.FindChild("txt01").GetComponent<UILabel>().text = m_WorldEventInfo.SpecialPriorityMsg;	// 出現したらセット
		infoObj.transform.FindChild("txt02").GetComponent<UILabel>().text = m_WorldStageMasterData.BossMessage;	// エリアのボスモンスタ
		infoObj.SetActive(true);
	}
	
	// クリアステータスの設定
	private void SetEventClearStatus(WorldEventInfo _argWorldEventInfo)
	{
		// A NEW status shows the new badge. Any other status shows the reserved badge when the
		// live event has a received push. That second check reads m_WorldEventInfo rather than the
		// argument, so rows without a live event leave the reserved badge as ResetVariables left
		// it.
		if(_argWorldEventInfo == null){
			return;
		}
		
		m_clearStatus = _argWorldEventInfo.getEventClearStatus();
		switch(m_clearStatus){
		case WorldEventInfo.CLEAR_STATUS.NEW:
			m_ClearStatus_New.SetActive(true);
			break;
		}
		
		if(m_clearStatus != WorldEventInfo.CLEAR_STATUS.NEW){
			if(m_WorldEventInfo != null){
				UIUtil.SetActive(m_ClearStatus_Reserved, m_WorldEventInfo.PushRecivedFlg);
			}
		}
	}
	
	/// <summary>
	/// Live and recommended rows open the quest. Schedule rows toggle the reservation: they cancel
	/// when IsReserved is true and reserve otherwise.
	/// </summary>
	public void OnClicked()
	{
		Debug.Log("on clicked called!!!!!!!");
		switch(m_TabType){
		case PopupEventList.TAB_INFO.NOW: OpenEventQuest(); break;
		case PopupEventList.TAB_INFO.SCHEDULE: 
				if( IsReserved() ) {
					TapPushCancelButton();
				}
				else {
					TapPushReserveButton();
				}
				break;
		case PopupEventList.TAB_INFO.RECOMMEND: OpenEventQuest(); break;
		default:break;
		}
	}
	
	// MAPの初期化にて到達可能か判別する
	private bool InitMapCamera()
	{
		// The result is computed once per Initialize, because ResetVariables clears map.
		if(map != null){
			return m_Allow;
		}
		
		map = WorldMapManager.GetNowWorldMap();
		
		// A positive WorldPositionId is looked up as an advent object, and a miss turns off map
		// use. Otherwise a positive WorldStageId is looked up as a normal stage object. With
		// neither, or with no live event, m_Allow stays false.
		if(m_WorldEventInfo != null){
			if(m_WorldEventInfo.WorldPositionId > 0){
				m_EventStageObject = map.GetAdventMapObject(m_WorldEventInfo.WorldPositionId);
				if(m_EventStageObject == null){
					// マップ上に対象がないのでここではマップを使わない
					m_useMap = false;
				}
			}else if(m_WorldEventInfo.WorldStageId > 0){
				m_EventStageObject = map.GetMapObjectFromStageId(m_WorldEventInfo.WorldStageId);
			}
		}
		
		// Example: an object with unlock progress 4 on a path whose progress is 5 is reachable; at
		// path progress 3 it is not.
		if(m_EventStageObject != null){
			MapPath eventStagePath = map.GetPathByNumber(m_EventStageObject.GetPath());
			// 現在の世界で登録されているストーリーの進行度が到達可能か判定する
			m_Allow = m_EventStageObject.GetUnlockProgress() <= eventStagePath.GetProgress()? true : false;
		}
		
		return m_Allow;
	}

    private bool IsReserved()
    {
		// Push-schedule rows always count as reserved. Otherwise, either a device push registered
		// under the push id or the server-side received flag counts.
		if(m_pushSchedule > 0){
			return true;
		}
    	return APIAgent.Instance.IsSetByPushId(GetPushId()) || GetPushRecivedFlg();
    }

    private void InitScheduleListPart()
    {
        if (m_scheduleInfo == null)
        {
            return;
        }

        // Fills the title, open date, monster icon, attribute sprites and the single-only or
        // multi-only mark for a scheduled event, then tints the reserve button.
        Title.text = QuestManager.Instance.GetNormalQuestTitle(m_scheduleInfo.WorldStageId);
        int time = (int)(long.Parse(m_scheduleInfo.CloseTime) - (long)UIUtil.UtcNowTime);
        if(time < 0)
        {
            time = m_scheduleInfo.RemainingSecond;
        }

        TimeSchedule.gameObject.SetActive(true);
        // ConvertTimeStampToMonth takes a string and parses it as a long Unix timestamp, so the
        // int OpenTime is converted with ToString first.
        TimeSchedule.text = ConvertTimeStampToMonth(m_scheduleInfo.OpenTime.ToString());
        MonsterManager.SetMonsterIconTexture(m_scheduleInfo.MonsterId1,MonsterTexture);
        monsterMasterData monMastData = masterDataManager.Instance.getMonsterMasterData(m_scheduleInfo.MonsterId1);
        if (monMastData != null)
        {
            MonsterManager.SetAttributeSprite(monMastData.Attribute, m_MonsterAtrributes, monMastData.AttributeSub, m_MonsterSubAttribute);
        }
        
        if (SingleOnlyObj != null)
		{
			// The single-only and multi-only marks come from the stage's MultiplayType; without
			// stage data, both are hidden.
			if (m_WorldStageMasterData != null && QuestManager.Instance.CheckMultiPlayParsonType(m_WorldStageMasterData.MultiplayType, WorldStageMasterData.MULTIPLAY_PERSON_TYPE.SINGLE_ONLY))
			{
				SingleOnlyObj.SetActive(true);
			}else{
				SingleOnlyObj.SetActive(false);
			}
		}
        
        if(MultiOnlyObj != null)
		{
			if (m_WorldStageMasterData != null && QuestManager.Instance.CheckMultiPlayParsonType(m_WorldStageMasterData.MultiplayType, WorldStageMasterData.MULTIPLAY_PERSON_TYPE.MULTI_ONLY))
			{
				MultiOnlyObj.transform.FindChild("Label").GetComponent<UILabel>().text = UIManager.LocalizeKey("QUEST_MULTI_ONLY", null);
				MultiOnlyObj.SetActive(true);
			}else{
				MultiOnlyObj.SetActive(false);
			}
		}
        

        SetPushButton();
    }

    
    private void InitPushListPart()
    {
		Debug.Log("InitPushListPart is called");
		
        if (m_pushSchedule == 0)
        {
            return;
        }
        
        if (m_LifeContainer != null)
        {
            m_LifeContainer.SetActive(false);
        }
		
		// Push-schedule rows reuse the NORMAL panel slot (5) and build it from the stage master
		// data alone, since no event info exists. The time label reads EVENT_UNDECIDED.
		int infoIndex = m_LayOutToIndex[LAYOUT_TYPE.NORMAL];

        Title.text = QuestManager.Instance.GetNormalQuestTitle(m_pushSchedule);

        TimeSchedule.gameObject.SetActive(true);
        TimeSchedule.text = UIManager.LocalizeKey("EVENT_UNDECIDED", null);
        MonsterManager.SetMonsterIconTexture(m_WorldStageMasterData.bossMonsterID,MonsterTexture);
        monsterMasterData monMastData = masterDataManager.Instance.getMonsterMasterData(m_WorldStageMasterData.bossMonsterID);
        MonsterManager.SetAttributeSprite(monMastData.Attribute, m_MonsterAtrributes, monMastData.AttributeSub, m_MonsterSubAttribute);
        
		
		string bossMess = m_WorldStageMasterData.BossMessage;
		
		Transform childObj = m_InfomationList[infoIndex].transform.FindChild("txt01");
		if(childObj == null)
			return;
		
		UILabel txt01 = childObj.GetComponent<UILabel>();
		if(txt01 == null)
			return;
		
		// 改行すると表示がくずれるので対策
		bossMess = bossMess.Replace("\\n", "\n");		
		txt01.text = bossMess;
		
		// The count here is simply the number of material drops for the stage, so it is never
		// negative; a count of 0 shows the completion icon.
		int materialNum = 0;
		List<DropItem> matDropList = QuestManager.Instance.GetMaterialDropList (m_WorldStageMasterData.WorldStageID, 0);
		if (matDropList != null) {
			materialNum = matDropList.Count;
		}
		
		
		if(materialNum < 0)
			return;
		
		Transform childObj2 = m_InfomationList[infoIndex].transform.FindChild("txt03");
		if(childObj2 == null)
			return;
		childObj2.gameObject.SetActive(false);
		
		Transform childObj3 = m_InfomationList[infoIndex].transform.FindChild("comp_icon");
		if(childObj3 == null)
			return;
		childObj3.gameObject.SetActive(false);
			
		if(materialNum > 0){
			UILabel txt03 = childObj2.GetComponent<UILabel>();
			if(txt03 == null){
				return;
			}
			string tmpStr = UIManager.LocalizeKey("REMAINING_MATERIAL_NUM", "コンプまで残り{0}枚");
			txt03.text = UIUtil.Format(tmpStr, materialNum);
			childObj2.gameObject.SetActive(true);
		}else{
			childObj3.gameObject.SetActive(true);
		}

        // The button tint is applied before the panel is shown. With a push schedule,
        // SetPushButton always uses the reserved tint.
        SetPushButton();
        m_InfomationList[infoIndex].SetActive(true);
    }

    /// <summary>
    /// Sets which of the in-reserve, no-reserve, detail and arrow objects are shown for the current
    /// tab. A reserved schedule row shows only the in-reserve object.
    /// </summary>
    private void ChangeDetailLabel()
    {
        if (ChallengeButton != null)
        {
            ChallengeButton.SetActive(true);
        }
        switch (m_TabType)
        {
            case PopupEventList.TAB_INFO.NOW: DetailSetActive(false, false, true, true); break;
            case PopupEventList.TAB_INFO.SCHEDULE:
                if (IsReserved())
                {
                    DetailSetActive(true, false, false, false);
                }
                else
                {
                    DetailSetActive(false, true, false, true);
                }
                break;

            case PopupEventList.TAB_INFO.RECOMMEND: DetailSetActive(false, false, true, true); break;
            default: break;
        }
    }

    private void DetailSetActive(bool _InReserve, bool _NoReserve, bool _DetailEvent, bool _Arrow)
    {
        if (m_InReserveObj != null)
        {
            m_InReserveObj.SetActive(_InReserve);
        }
        if (m_NoReserveObj != null)
        {
            m_NoReserveObj.SetActive(_NoReserve);
        }
        if (m_DetailObj != null)
        {
            m_DetailObj.SetActive(_DetailEvent);
        }
        if (m_ArrowObj != null)
        {
            m_ArrowObj.SetActive(_Arrow);
        }
    }

    /// <summary>
    /// Tints the reserve button background, with one tint for reserved and another for not
    /// reserved. Channel values are given on a 0 to 255 scale and divided by 255 for Color.
    /// </summary>
    private void SetPushButton(bool _reserved)
    {
        //予約ボタン色変更
        if (_reserved)
        {
            m_ButtonBG_Sprite.color = new Color(100.0f / 255f, 169.0f / 255f, 35.0f / 255f);
        }
        else
        {
            m_ButtonBG_Sprite.color = new Color(129.0f / 255f, 87.0f / 255f, 65.0f / 255f);
        }
    }

    /// <summary>
    /// Waits two frames after the device push was requested, then warns if no push is registered
    /// under the id. It refreshes the button tint either way.
    /// </summary>
    private IEnumerator checkPushSet()
    {
        yield return new WaitForEndOfFrame();
        yield return new WaitForEndOfFrame();

        if (!APIAgent.Instance.IsSetByPushId(GetPushId()))
        {
            Dictionary<string, object> ParamAlert = new Dictionary<string, object>();
            ParamAlert.Add("Title", UIManager.LocalizeTitleKey("SCHEDULE_PUSH_FAILED", null));
            ParamAlert.Add("Message", UIManager.LocalizeKey("SCHEDULE_PUSH_FAILED", null));
            UIManager.ShowModal("ModalMessage", ParamAlert);
        }
        SetPushButton();
    }
    /// <summary>
    /// Does nothing unless schedule pushes are enabled in master data. Otherwise push-schedule rows
    /// and rows with a device push get the reserved tint, and the rest follow the server received
    /// flag.
    /// </summary>
    private void SetPushButton()
    {
        if (!masterDataManager.Instance.eventSchedulePushFlg)
        {
            return;
        }

        if (m_pushSchedule > 0)
        {
            SetPushButton(true);
        }
        else
        {
            if (APIAgent.Instance.IsSetByPushId(GetPushId()))
            {
                SetPushButton(true);
            }
            else
            {
                SetPushButton(GetPushRecivedFlg());
            }
        }
    }

    /// <summary>
    /// These getters read from m_scheduleInfo and return 0, empty or false without it, so on live
    /// or push-schedule rows the push id is 0.
    /// </summary>
    private int GetPushId()
    {
        if (m_scheduleInfo != null)
        {
            return m_scheduleInfo.PushId;
        }
        return 0;
    }

    private int GetWorldStageId()
    {
        if (m_scheduleInfo != null)
        {
            return m_scheduleInfo.WorldStageId;
        }
        return 0;
    }

    private int GetOpenTime()
    {
        if (m_scheduleInfo != null)
        {
            return m_scheduleInfo.OpenTime;
        }
        return 0;
    }

    private string GetPushMess()
    {
        if (m_scheduleInfo != null)
        {
            return m_scheduleInfo.PushMessage;
        }
        return string.Empty;
    }

    private int GetPushBaseSecond()
    {
        if (m_scheduleInfo != null)
        {
            return m_scheduleInfo.PushBaseSecond;
        }
        return 0;
    }

    private bool GetPushRecivedFlg()
    {
        if (m_scheduleInfo != null)
        {
            return m_scheduleInfo.PushRecivedFlg;
        }
        return false;
    }

    /// <summary>
    /// Server-side pushes (awsPushFlg) check the lock, the registration limit and a one-time
    /// platform warning before sending a reservation; otherwise a device notification is scheduled
    /// instead. Example: a limit of 10 with 10 already registered shows PUSH_LIMIT_ERROR and sends
    /// nothing.
    /// </summary>
    private void TapPushReserveButton()
    {
        if (masterDataManager.Instance.awsPushFlg)
        {
            if (Parent.IsLock)
            {
                return;
            }

            int pushLimiit = masterDataManager.Instance.awsPushRegistLimit;
            int pushNum = masterDataManager.Instance.worldQuestData.EventScheulePushRegistNum;
            if (pushNum >= pushLimiit)
            {
                pushNum = pushLimiit;
                //予約数がリミット
                Dictionary<string, object> ParamAlert = new Dictionary<string, object>();
                ParamAlert.Add("Title", UIManager.LocalizeTitleKey("PUSH_LIMIT_ERROR", null));
                ParamAlert.Add("Message", UIManager.LocalizeKey("PUSH_LIMIT_ERROR", null));
                UIManager.ShowModal("ModalMessage", ParamAlert);
                return;
            }
            // The ! applies to the call before the comparison, so this branch runs while the
            // verification flag is not yet set. Closing the warning sets and saves the flag, then
            // sends the reservation.
            if (!ClientDataMgr.CheckClientFlag(ClientDataMgr.DATA_ID.ANDROID_PUSH_VERIFICATION) == true)
            {
                Dictionary<string, object> ParamAlert = new Dictionary<string, object>();
                ParamAlert.Add("Title", UIManager.LocalizeTitleKey("PUSH_ANDROID_WARNING", null));
                ParamAlert.Add("Message", UIManager.LocalizeKey("PUSH_ANDROID_WARNING", null));
                UIManager.ShowModal("ModalMessage", ParamAlert, (System.Action< Dictionary<string, object> > )((rDic) => {
                    ClientDataMgr.SetClientFlag(ClientDataMgr.DATA_ID.ANDROID_PUSH_VERIFICATION, true);
                    ClientDataMgr.SaveAll();
                    APIAccessReserve();
                }));
            }
            else
            {
                APIAccessReserve();
            }
        }
        else
        {
            SetPushNotification();
        }
    }

    /// <summary>
    /// The server path asks for confirmation and shows the registered count capped at the limit (12
    /// with a limit of 10 shows 10 of 10). On confirm, push-schedule rows and rows without a device
    /// push send a server cancel with cancelFlg 1, while rows with a device push cancel it on the
    /// device. Declining releases Parent.IsLock.
    /// </summary>
    private void TapPushCancelButton()
    {
        if (masterDataManager.Instance.awsPushFlg)
        {
            if (Parent.IsLock)
            {
                return;
            }
            int pushLimiit = masterDataManager.Instance.awsPushRegistLimit;
            int pushNum = masterDataManager.Instance.worldQuestData.EventScheulePushRegistNum;
            if(pushNum > pushLimiit)
            {
                pushNum = pushLimiit;
            }

            Dictionary<string, object> ParamAlert = new Dictionary<string, object>();
            ParamAlert.Add("Title", UIManager.LocalizeTitleKey("PUSH_RELESE_CONFRMATION", null));
            //予約を解除してよろしいですか？
            ParamAlert.Add("Message", UIUtil.Format(UIManager.LocalizeKey("PUSH_RELESE_CONFRMATION", null), Title.text, pushNum, pushLimiit));
            ParamAlert.Add("Layout", ModalMessage.Layout.TWO_BUTTON);

            UIManager.ShowModal("ModalMessage", ParamAlert, (System.Action< Dictionary<string, object> > )((rDic) => {
                    if ((string)rDic["Response"] == "success")
                    {
                        if( m_pushSchedule > 0 ){
                            APIAccessReserve(1);
                            return;
                        }
		                if (APIAgent.Instance.IsSetByPushId(GetPushId()))
		                {
		                    CancelPushNotification();
		                }
		                else
		                {
		                    APIAccessReserve(1);
		                }
		            }else{
		                Parent.IsLock = false;
		            }
		        return;
            }));
        }
        else
        {
            CancelPushNotification();
        }
    }

    /// <summary>
    /// GetSchedulePushSecond turns the base second into the delay before the notification. A result
    /// of 0 or less means the time has passed, and only a message is shown.
    /// </summary>
    private void SetPushNotification()
    {
        int second = masterDataManager.Instance.worldQuestData.GetSchedulePushSecond(GetPushBaseSecond());
        if (second <= 0)
        {
            Dictionary<string, object> ParamAlert = new Dictionary<string, object>();
            ParamAlert.Add("Title", UIManager.LocalizeTitleKey("SCHEDULE_PUSH_PAST", null));
            ParamAlert.Add("Message", UIManager.LocalizeKey("SCHEDULE_PUSH_PAST", null));
            UIManager.ShowModal("ModalMessage", ParamAlert);
            return;
        }
        // checkPushSet checks the registration two frames later.
        APIAgent.Instance.LocalPushForEventSchedule(GetPushId(), second, GetPushMess());
        StartCoroutine(checkPushSet());
    }

    private void CancelPushNotification()
    {
        // Clears the device notification and resets the button to the unreserved tint without
        // waiting for any confirmation.
        APIAgent.Instance.CancelLocalPushForEventSchedule(GetPushId());
        SetPushButton(false);
    }

    /// <summary>
    /// Fills the live event row: the title from the current difficulty's stage, the remaining time,
    /// the killer mark, the play-type marks, and the boss icon with its attributes.
    /// </summary>
    private void InitEventListPart()
    {
        if (ChallengeButton != null)
        {
			ChallengeButton.SetActive(true);
        }
        
		int diff = m_WorldEventInfo.GetDifficulty();
		// A positive difficulty without matching info logs an error and returns before the time
		// labels, marks and icon are set. A difficulty of 0 or less keeps the existing title.
		if(diff > 0)
		{
	        WorldEventDifficultyInfo diffInfo = m_WorldEventInfo.GetDifficultyInfo(diff);
	        if(diffInfo != null)
	        {
	            Title.text = QuestManager.Instance.GetNormalQuestTitle(diffInfo.WorldStageId);
	        } else {
				Debug.LogError( " _diffInfo is null");
				return;
			}
		}
        Time.gameObject.SetActive(true);
        TimeAt.gameObject.SetActive(true);
        // One-time events, and events whose remaining time IsInfinityPeriod reports as unlimited,
        // show the INFINITY_SYMBOL text. An event with an empty CloseTime leaves Time.text
        // unchanged.
        if (m_WorldEventInfo.OneTimeFlag)
        {
            Time.text = UIManager.LocalizeKey("INFINITY_SYMBOL", "∞");
        }
        else if (m_WorldEventInfo.CloseTime != null && !m_WorldEventInfo.CloseTime.Equals(string.Empty))
        {
            // 終了日が未定かどうか
            int time = m_WorldEventInfo.TimeTillClose;
			if(WorldEventInfo.IsInfinityPeriod(time))
			{
				Time.text = UIManager.LocalizeKey("INFINITY_SYMBOL", "∞");;
			}else{
	            Time.text = UIUtil.ConvertRemainingSecToStringShort(time);
			}
        }
        
        // Both play-type marks start hidden, and a killer monster keeps them hidden so only the
        // killer mark shows.
        bool hasKillerMonster = m_WorldEventInfo.HasKillerMonster;
        UIUtil.SetActive(KillerObj, hasKillerMonster);
		UIUtil.SetActive(SingleOnlyObj, false);
		UIUtil.SetActive(MultiOnlyObj, false);
        
        if (SingleOnlyObj != null && !hasKillerMonster)
		{
			if(m_WorldStageMasterData != null && QuestManager.Instance.CheckMultiPlayParsonType(m_WorldStageMasterData.MultiplayType, WorldStageMasterData.MULTIPLAY_PERSON_TYPE.SINGLE_ONLY)){
				SingleOnlyObj.SetActive(true);
			}else{
				SingleOnlyObj.SetActive(false);
			}
		}
        
        if(MultiOnlyObj != null && !hasKillerMonster)
		{
			if(m_WorldStageMasterData != null && QuestManager.Instance.CheckMultiPlayParsonType(m_WorldStageMasterData.MultiplayType, WorldStageMasterData.MULTIPLAY_PERSON_TYPE.MULTI_ONLY)){
				MultiOnlyObj.transform.FindChild("Label").GetComponent<UILabel>().text = UIManager.LocalizeKey("QUEST_MULTI_ONLY", null);
				MultiOnlyObj.SetActive(true);
			}else{
				MultiOnlyObj.SetActive(false);
			}
		}
		
        if (m_WorldStageMasterData != null)
        {
            MonsterManager.SetMonsterIconTexture(m_WorldStageMasterData.bossMonsterID,MonsterTexture);
            monsterMasterData monMastData = masterDataManager.Instance.getMonsterMasterData(m_WorldStageMasterData.bossMonsterID);
            if( monMastData != null )
            {
            	MonsterManager.SetAttributeSprite(monMastData.Attribute, m_MonsterAtrributes, monMastData.AttributeSub, m_MonsterSubAttribute);
            }
        }
    }

    /// <summary>
    /// On map rows, the camera first moves to the stage object, and the callback runs after the
    /// move. Reachable stages are touched as if the player had tapped them. For unreachable ones,
    /// the code looks backward along the path for the nearest dungeon and shows PopupNoEntry naming
    /// its area and stage. Rows that do not use the map open the quest after a 0.4 second delay.
    /// </summary>
    public void OpenEventQuest()
    {
        UIManager.HideAllModals();
        if(m_useMap)
        {
        	map.MoveCameraToObject(m_EventStageObject, map.DefaultZoomToPercent(), () => {
        	
				if (m_Allow)
				{
					//MapObjectのTouchEventを発動する
					m_EventStageObject.ForceTouch();
				}
				else
				{
					Dictionary<string, object> tmpDic = new Dictionary<string, object>();
					tmpDic.Add("DungeonID",m_WorldEventInfo.WorldStageId);
					tmpDic.Add("MonsterID",m_WorldEventInfo.MonsterId1);
					tmpDic.Add("Attribute",m_WorldEventInfo.Attribute);
					tmpDic.Add("MonsterName",m_WorldEventInfo.MonsterName);
					tmpDic.Add("Mode","Event");

					if (m_Allow)
					{
						QuestManager.Instance.DungeonID = m_WorldEventInfo.WorldStageId;
						QuestManager.Instance.OpenWorldEvent(QuestManager.Instance.DungeonID,false,false,false);
					}
					else
					{
						// The search starts at the path and progress returned by GetBranchFromPath
						// and GetBranchFromProgress of the event's path object.
						MapPath eventStagePath = m_EventStageObject.GetPathObject();
						
						int eventBranch = eventStagePath.GetBranchFromPath();
						int eventProgress = eventStagePath.GetBranchFromProgress();
						
						MapPath eventStagePath2 = map.GetPathByNumber(eventBranch);
						
						MapObject currentMapObject = eventStagePath2.GetObjectAt(eventProgress);
						
                        MapObject mapObject2 = null;
						// Steps back one object at a time until it finds a DUNGEON object. When
						// progress drops below 0, it continues on the path and progress returned
						// by the current path's branch getters. A null object ends the search with
						// nothing to show. Example: starting at progress 3, where object 3 is not
						// a dungeon but object 2 is, the popup names object 2.
						while(mapObject2 == null)
						{
							if(currentMapObject == null)
							{
								break;
							}
							
							int type = (int)currentMapObject.GetType();
							
							if(type == (int)MapObject.MapObjectType.DUNGEON)
							{
								mapObject2 = currentMapObject;
								break;
							}
							else
							{
								eventProgress = eventProgress - 1;
								if(eventProgress < 0)
								{
									eventBranch = eventStagePath2.GetBranchFromPath();
									eventProgress = eventStagePath2.GetBranchFromProgress();
									eventStagePath2 = map.GetPathByNumber(eventBranch);
								}
							}
							currentMapObject = eventStagePath2.GetObjectAt(eventProgress);
						}

						if(currentMapObject != null)
						{	
							int eventID = currentMapObject.GetID();
							string areaName = QuestManager.Instance.GetAreaName(eventID);		
							string eventName = QuestManager.Instance.GetNormalQuestTitle(eventID);
							
							Dictionary<string, object> paramDic = new Dictionary<string, object>();
							paramDic.Add("Area",areaName);
							paramDic.Add("Stage",eventName);
						
							// Closing the popup moves the camera back to the player.
							UIManager.ShowCommonWindow("PopupNoEntry", paramDic, (System.Action< Dictionary<string, object> > )((rDic) => {
								map.MoveCameraToPlayer(null);
							}));
						}
					}
				}
				return;
            });
		}else{
			QuestManager.Instance.OpenWorldEventDelay(
				0.4f
				, m_WorldEventInfo.WorldStageId
				, false
				, false);
		}
    }

    /// <summary>
    /// Both converters parse the string as a Unix timestamp and format it in local time; a string
    /// that cannot be parsed makes long.Parse throw.
    /// </summary>
    private	string	ConvertTimeStampToYearMonth( string TimeStamp )
    {
        return GlobalTime.GetLocalDateFromUnixTimestamp(long.Parse(TimeStamp)).ToString("yyyy/MM/dd HH:mm");
    }

    private	string	ConvertTimeStampToMonth( string TimeStamp )
    {
        return GlobalTime.GetLocalDateFromUnixTimestamp(long.Parse(TimeStamp)).ToString("MM/dd HH:mm");
    }

    /// <summary>
    /// Locks the parent list, then sends one reservation entry. With a push id, the entry carries
    /// it along with the schedule's stage id and open time; without one, it carries m_pushSchedule
    /// as the stage id and zeros. exType is 20 for solo events, and otherwise 10 or 11 for those
    /// two cases. A _cancelFlg of 0 reserves and routes success to ReserveSuccess; any other value
    /// cancels and routes success to ReservedSuccess.
    /// </summary>
    private void APIAccessReserve(int _cancelFlg = 0)
    {
        Parent.IsLock = true;
        APIAccessParameter param = new APIAccessParameter();
        
        
        List<Dictionary<string, long>> exDataList = new List<Dictionary<string, long>>();
        if (GetPushId() > 0)
        {
            Dictionary<string, long> parameter = new Dictionary<string, long>();
            if(EventType == EVENT_TYPE_FOR_EVENTLIST.SOLO_EVENT)
			{
				parameter.Add("exType", 20);
			}else{
				parameter.Add("exType", 10);
			}
            
            parameter.Add("exValue", GetPushId());
            parameter.Add("stageId", GetWorldStageId());
            parameter.Add("openTime", GetOpenTime());
            parameter.Add("cancelFlg", _cancelFlg);
            exDataList.Add(parameter);
        }
        else
        {
			Dictionary<string, long> parameter = new Dictionary<string, long>();
			if(EventType == EVENT_TYPE_FOR_EVENTLIST.SOLO_EVENT)
			{
				parameter.Add("exType", 20);
			}else{
				parameter.Add("exType", 11);
			}
			
            parameter.Add("exValue", 0);
            parameter.Add("stageId", m_pushSchedule);
            parameter.Add("openTime", 0);
            parameter.Add("cancelFlg", _cancelFlg);
            exDataList.Add(parameter);
        }
        
        param.m_parameterDictionary = new Dictionary<string, object>();
        param.m_parameterDictionary["ExData"] = exDataList;
		
        if (_cancelFlg == 0)
        {
            // The handlers are passed as method-name strings along with this component, so
            // renaming ReserveSuccess, ReservedSuccess or ReserveError means updating these
            // strings too.
            APIAgent.Instance.Access(APIAccessId.ID.WORLD_EVENT_SCHEDULE_PUSH_RESERVATION, this, "ReserveSuccess", "ReserveError", param, false);
        }
        else
        {
            APIAgent.Instance.Access(APIAccessId.ID.WORLD_EVENT_SCHEDULE_PUSH_RESERVATION, this, "ReservedSuccess", "ReserveError", param, false);
        }
    }

    private void ReservedSuccess()
    {
        if(setTabSucheduleAction != null)
			setTabSucheduleAction();
    }
            
    private void ReserveSuccess()
    {
        SetupReserveData();
    }
    
    /// <summary>
    /// Releases the lock taken in APIAccessReserve so the row can be tapped again.
    /// </summary>
    private void ReserveError()
    {
        Parent.IsLock = false;
    }
    
    // 集合の結果を検索して結果を与える
    private void SetupReserveData(int _index = 0)
    {
        // Walks the reservation results starting at _index. A successful result shows the
        // completion message and then calls the schedule refresh action. A failed result names the
        // stage that must be cleared first and offers to jump there; declining moves on to the
        // next result. Running past the end of the list releases Parent.IsLock.
        List<EventSchedulePushResult> eventResults = masterDataManager.Instance.worldQuestData.worldEventSchedulePushResult;
        EventSchedulePushResult eventData = new EventSchedulePushResult();
        
        if (_index < eventResults.Count )
        {
            eventData = eventResults[_index];
        }
        else
        {
            Parent.IsLock = false;
            return ;
        }
        
        Dictionary<string, object> ParamAlert = new Dictionary<string, object>();
        if (eventData.successFlg)
        {
            // Example: 11 registered with a limit of 10 is shown as 10 of 10.
            int pushLimit = masterDataManager.Instance.awsPushRegistLimit;
            int pushNum = masterDataManager.Instance.worldQuestData.EventScheulePushRegistNum;
            if (pushNum > pushLimit)
            {
                pushNum = pushLimit;
            }
            ParamAlert.Add("Title", UIManager.LocalizeTitleKey("PUSH_RESERVE_END", null));
            //予約が完了しました。
            ParamAlert.Add("Message", UIUtil.Format(UIManager.LocalizeKey("PUSH_RESERVE_END", null), Title.text, pushNum, pushLimit));
            UIManager.ShowModal("ModalMessage", ParamAlert,
                                (System.Action<Dictionary<string, object>>)((rDic) =>
                {
                    if(setTabSucheduleAction != null)
                    	setTabSucheduleAction();
                    
                }), false);
        }
        else
        {
            string dungeonName = string.Empty;
            WorldStageTable.WorldStageData data = MasterDataAssets.GetWorldStageMasterByDungeonID(eventData.needClearStageId);
            if (data != null)
            {
                dungeonName = data.Name;
            }
            
            ParamAlert.Add("Title", UIManager.LocalizeKey(eventData.title, null));
            ParamAlert.Add("Message", UIUtil.Format(UIManager.LocalizeKey(eventData.detail, null), Title.text, dungeonName));
            ParamAlert.Add("Layout", ModalMessage.Layout.TWO_BUTTON_TEXT);
            ParamAlert.Add("NoBtnText", UIManager.LocalizeKey("NEWS_CLOSE", null));
            ParamAlert.Add("YesBtnText", UIManager.LocalizeKey("EVOLVE_INFO_BUTTON_QUEST", null));
            UIManager.ShowModal("ModalMessage", ParamAlert,
                                (System.Action<Dictionary<string, object>>)((rDic) =>
                {
                    if (rDic.ContainsKey("Response") && (string)rDic["Response"] == "success")
                    {
                        JumpToLevel(eventData.needClearStageId);
                    }
                    else
                    {
                        // 別のindex分の情報を探して調査する
                        SetupReserveData(_index + 1);
                    }
                }), false);
        }
    }
    
    /// <summary>
    /// Releases the lock, then opens the world map screen if it is not the current screen;
    /// otherwise it jumps the current map to the stage and closes all modals.
    /// </summary>
    private void JumpToLevel(int _stageId)
    {
        Parent.IsLock = false;
        Dictionary<string, object> dic = new Dictionary<string, object>();
        if (UIManager.CurrentScreen().GetType() != typeof(ScreenWorldMap))
        {
            UIManager.ChangeScreen("ScreenWorldMap", dic);
        }
        else
        {
            WorldMap worldMap = WorldMapManager.GetNowWorldMap();
            if (worldMap != null)
            {
                worldMap.JumpToLevel(_stageId);
                UIManager.HideAllModals();
            }
        }
    }
    
    /// <summary>
    /// Applies banner layouts after the row is built. Both VIEW_BORG layouts hide every info panel
    /// and show slot 7; the normal one also hides the time area and slot 7's tag and balloon, while
    /// EX2 shows them. MIRAGE shows the infinity text when the event has no open time and no close
    /// time. Afterwards, a visible banner texture is downloaded, and a visible slot 7 gets the
    /// count from GetItemCount(1) in txt03.
    /// </summary>
    private void SetView()
	{
		if(m_layoutType < 0){
			return;
		}
		
		if(m_layoutType == (int)LAYOUT_TYPE.VIEW_BORG_NORMAL || m_layoutType == (int)LAYOUT_TYPE.VIEW_BORG_EX2)
		{
			for(int i = 0; i < m_InfomationList.Length; ++i)
			{
				if(m_InfomationList[i].activeSelf)
				{
					m_InfomationList[i].SetActive(false);
				}
			}
		}
		
		switch(m_layoutType){
		case (int)LAYOUT_TYPE.VIEW_BORG_NORMAL:
			if(Time != null)						Time.gameObject.SetActive(false);
			if(m_monsterIconObj != null)				m_monsterIconObj.SetActive(false);
			if(m_LifeContainer != null)				m_LifeContainer.SetActive(false);
			if(m_timeRoot != null)					m_timeRoot.SetActive(false);
			if(m_information7Tag != null)			m_information7Tag.SetActive(false);
			if(m_information7Badge != null)			m_information7Badge.SetActive(false);
			
			if(m_singleEventTexture != null)		m_singleEventTexture.gameObject.SetActive(true);
			
			// Slot 7 is checked by its literal index and activated through
			// INFORMAION_ID.INFO_BORG_EX2, which has the same value.
			if(m_InfomationList[7] != null){
				m_InfomationList[(int)INFORMAION_ID.INFO_BORG_EX2].SetActive(true);
			}
			break;
		case (int)LAYOUT_TYPE.VIEW_BORG_EX2:
			if(m_monsterIconObj != null)				m_monsterIconObj.SetActive(false);
			if(m_LifeContainer != null)					m_LifeContainer.SetActive(false);
			
			if(m_singleEventTexture != null)			m_singleEventTexture.gameObject.SetActive(true);
			
			if(m_InfomationList[7] != null){
				m_InfomationList[(int)INFORMAION_ID.INFO_BORG_EX2].SetActive(true);
			}
			if(m_information7Tag != null)				m_information7Tag.SetActive(true);
			if(m_information7Badge != null)				m_information7Badge.SetActive(true);
			break;
		case (int)LAYOUT_TYPE.MIRAGE:
	        if (m_WorldEventInfo.OpenTime == 0)
	        {
	            if (m_WorldEventInfo.CloseTime == null || m_WorldEventInfo.CloseTime.Equals(string.Empty))
	            {
	                Time.text = UIManager.LocalizeKey("INFINITY_SYMBOL", "∞");
	            }
	        }
			break;		
		default:
			break;
		}
		
        // バナーを取る
        if (m_singleEventTexture != null && m_singleEventTexture.gameObject.activeSelf && m_WorldEventInfo != null)
        {
            // The texture uses the live event's download URL, file path and save id; rows without
            // a live event skip this step.
            DownloadTexture(m_singleEventTexture, m_WorldEventInfo.ImageDownLoadUrl, m_WorldEventInfo.FilePath, m_WorldEventInfo.ImageSaveId);
        }
        
        if (m_InfomationList[7] != null && m_InfomationList[7].activeSelf)
        {
            UILabel txt03 = m_InfomationList[7].transform.FindChild("txt03").GetComponent<UILabel>();
            if (txt03 != null)
            {
                int count = masterDataManager.Instance.userDataInfo.GetItemCount(1);
                string tmpStr = UIManager.LocalizeKey("USE_COUNT", "{0}回");
                
                txt03.text = UIUtil.Format(tmpStr, count);
            }
        }
	}
	
	/// <summary>
	/// Does nothing without a save path. With a URL and save id, it downloads first, loads the
	/// saved file in the completion callback, and assigns it only when loading succeeds. Otherwise
	/// it loads the file already at the save path.
	/// </summary>
	private void DownloadTexture( UITexture texture, string url, string savePath, string saveId )
	{
		if( savePath != null && savePath.Length > 0 ) {
			if( url != null && url.Length > 0 && saveId != null && saveId.Length > 0 ) {
				Texture tex = null;
				DownloadManager.Instance.StartDownloadRawImage(savePath, url, saveId,
					() => {
            			tex = AssetManager.LoadTexture( savePath, 1, 1, TextureFormat.RGBA4444, false, false );
            			if(tex != null){
                			texture.mainTexture = tex;
            			}
					});
			}
			else {
       			texture.mainTexture = AssetManager.LoadTexture( savePath, 1, 1, TextureFormat.RGBA4444, false, false );
			}
		}
	}
}
