/*
 * Drives the tower map screen: it shows the shared header and footer window, asks the server for
 * tower map info when DataAgent says a request is due, and waits in a coroutine until the map
 * assets, the WorldMap component and the server reply are all ready before marking the screen
 * READY. The API callbacks and the coroutine talk through the IsApiFinish and IsApiReturn flags.
 * Update then follows the map's state to lock or unlock buttons, runs a pending forced transit
 * once, and refreshes fever, notification and mission badges. Pausing and resuming the app can
 * send the player to ScreenPassthrough after long absences.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class ScreenTowerMap : UIScreen
{
	private const float VALIDITY_CHECK_TIME = 5f;

	private GameObject m_worldMap  = null;
	private WorldMap m_map = null;
	/// <summary>
	/// Shared header/footer window from Initialize; ToogleButtonsDisable and Update use it, so it
	/// must exist before either runs.
	/// </summary>
	private WindowIndicator indicator = null;

	[SerializeField]
	private GameObject TravelBack;

	[SerializeField]
	private GameObject MissionObj;

	[SerializeField]
	private GameObject BackToWorldObj;

	[SerializeField]
	private GameObject InfoIcon;

	[SerializeField]
	private UILabel InfoLabel;

	[SerializeField]
	private GameObject m_eventBannerObject = null;

	[SerializeField]
	private UITexture m_eventBanner = null;

	[SerializeField]
	private UILabel m_eventBannerLabel = null;

	/// <summary>
	/// Each entry is "bottom,top" as two integers, read in order by ShowUIButton, one per shown
	/// button.
	/// </summary>
	[Header("For Anchor [bottom,top]")]
	[SerializeField]
	private List<string> m_anchorPos=null;

	[SerializeField]
	private List<GameObject> m_buttons=null;

	/// <summary>
	/// Filled by ShowUIButton only when the event has an exchange; OnTapTradeButton sends them, so
	/// they stay 0 until then.
	/// </summary>
	private int m_exchangeType;
	private int m_exchangeId;

	[SerializeField][Header("For Mission")]
	protected GameObject OpenMissionListButton = null;

	[SerializeField]
	protected GameObject MissionEffect = null;

	[SerializeField]
	protected GameObject NewMissionParent = null;

	// ゲームサイクル中新着ミッション数
	[SerializeField]
	protected UILabel NewMissionCountLabel = null;

	[SerializeField]
	protected GameObject ClearMissionParent = null;

	// ゲームサイクル中達成ミッション数
	[SerializeField]
	protected UILabel ClearMissionCountLabel = null;

	/// <summary>
	/// IsApiFinish is set only on a successful reply, IsApiReturn on any reply; the loading
	/// coroutine waits on IsApiReturn, while popups and the map-state handling in Update need
	/// IsApiFinish.
	/// </summary>
	bool IsApiFinish = false;
	bool IsApiReturn = false;

	int NotificationCount = 0;

	/// <summary>
	/// Starts at LOAD so the first other state Update sees runs the matching branch of its switch.
	/// </summary>
	WorldMap.MapState m_mapState = WorldMap.MapState.LOAD;

	/// <summary>
	/// isEnableForceTransit allows a forced transit once the map data is ready; doneForceTransit
	/// stops it from running again until it is re-armed on resume or by reEnableForceTransit.
	/// </summary>
	bool isEnableForceTransit;
	bool doneForceTransit;

	// Fever checker
	bool m_isFever = false;
	/// <summary>
	/// Starts negative so the first non-forced UpdateFever call evaluates at once.
	/// </summary>
	float m_feverCheckTimer = -1.0f;

	// control flag
	bool m_abortTower = false;

	// background refresh
	float m_backgroundTimer = -1.0f;


	public ScreenTowerMap()
	{

	}

	public override void Initialize(Dictionary<string, object> data, System.Action<Dictionary<string, object>> cb)
	{
		base.Initialize(data, cb);
		m_abortTower = false;
		isEnableForceTransit = false;
		doneForceTransit = false;

		// Select the world before any tower data is read.
		masterDataManager.Instance.worldQuestData.SetCurrentWorld(2);

		//マップ専用の低fps設定に変更
		UIUtil.changeFrameRate(UIUtil.eFrameRateType.LOW, UIUtil.eFrameRateType.SUPER_LOW);

		indicator = UIManager.ShowCommonWindow("WindowIndicator",null) as WindowIndicator;
		indicator.footer.SwitchFooterTab(true);
		indicator.footer.SwitchBackButton(false);
		indicator.header.SwitchMembers(true);
		GameSoundManager.Instance.playBGM(GameSoundManager._SOUND_BGM._SOUND_BGM_TOWER_MAP,-1,0);

		// Only ask the server when DataAgent says the tower init request is due; otherwise reuse
		// the current data and act as if the call had already succeeded.
		if (DataAgent.Instance.IsValidTowerInitRequest())
		{
			// Buttons stay locked while the request is out; Update unlocks them when the map
			// reaches FREE.
			ToogleButtonsDisable(true);
			APIAccessParameter param = new APIAccessParameter();
			param.m_parameterDictionary = new Dictionary<string, object>();
			param.m_parameterDictionary.Add("needGuild", true);
			// Success and failure come back by method name, so renaming GetInformatinSuccess or
			// GetInformatinFail breaks this call.
			APIAgent.Instance.Access(APIAccessId.ID.WORLD_GET_TOWER_MAP_INFO, this, "GetInformatinSuccess", "GetInformatinFail", param, false);
			DataAgent.Instance.SetTowerInitRequestTimer();
		}
		else
		{
			ToogleButtonsDisable(false);
			IsApiFinish = true;
			IsApiReturn = true;
			isEnableForceTransit = true;
			UpdateFever(true);
		}

		// LOADING keeps Update idle until _WaitForLoadedMap sets READY.
		m_state = UIBase.UIState.LOADING;
		StartCoroutine(_WaitForLoadedMap());		

		ToogleInfoCount();
		
		ToggleMissionCount();

		LoadBannerTexture();
	}

	private void ShowUIButton()
	{
		// Keys are button indices in the order of BUTTON_NAME; information and help are always
		// shown, ranking and trade only when the event allows.
		Dictionary<int, bool> useDic = new Dictionary<int, bool>
		{
			{0, true}, {1, true},
		};

		WorldTowerEventInfo eventInfo = masterDataManager.Instance.worldQuestData.towerEventInfo;
		if (eventInfo != null && eventInfo.IsValid && eventInfo.IsRanking) 
		{
			useDic.Add(2, true);
		}

		if (eventInfo != null && eventInfo.ExchangeType > 0 && eventInfo.ExchangeId > 0) 
		{
			useDic.Add(3, true);
			m_exchangeType = eventInfo.ExchangeType;
			m_exchangeId = eventInfo.ExchangeId;
		}

		// ii counts shown buttons, so anchor entries are used in order of shown buttons, not
		// button index. Example: no ranking but an exchange shows buttons 0, 1 and 3, and button 3
		// takes entry 2.
		int ii = 0;
		for (int i = 0; i < m_buttons.Count; i++) 
		{
			UIUtil.SetActive(m_buttons[i], useDic.ContainsKey(i));
			if (useDic.ContainsKey(i)) 
			{
				UISprite sprite = m_buttons[i].GetComponent<UISprite>();
				string[] anchorX = m_anchorPos[ii].Split(',');
				// An entry without a comma is skipped without advancing ii, so the next shown
				// button reads the same entry.
				if (anchorX.Length < 2) continue;

				try
				{
					sprite.bottomAnchor.absolute = int.Parse(anchorX[0]);
					sprite.topAnchor.absolute = int.Parse(anchorX[1]);
				}
				catch (System.Exception) 
				{
					// A parse failure is logged but ii still advances.
					Debug.LogError("m_anchorPosの設定が間違い:"+m_anchorPos[ii]);
				}

				ii++;
			}
		}
	}

	private void ToogleInfoCount()
	{
		if (HasNotification() == true)
		{
			InfoIcon.SetActive(true);
			InfoLabel.text = DataAgent.Instance.InfoCount.ToString();
		}
		else
		{
			InfoIcon.SetActive(false);
		}
	}

	private bool HasNotification()
	{
		return DataAgent.Instance.InfoCount > 0;
	}

	public override void OnBack()
	{
		OnClick_ReturnToWorldMap();
	}

	/// <summary>
	/// Waits for asset loading, then the map object, then the WorldMap load, then the server reply
	/// and a map state other than LOAD, and only then shows buttons and sets READY.
	/// </summary>
	IEnumerator _WaitForLoadedMap()
	{
		//マップが生成完了したかチェック
		while(!TowerMapDataManager.Instance.IsFinishedLoadingAssets())
		{
			yield return new WaitForEndOfFrame();
		}

		while(TowerMapDataManager.Instance.TowerMap == null)
		{
			// On a load error the screen is left for the world map and m_abortTower makes the API
			// callbacks ignore any late reply.
			if (TowerMapDataManager.Instance.IsLoadingError())
			{
				m_abortTower = true;
				UIManager.ChangeScreen("ScreenWorldMap", null, "FadeImage", true);
			}
			yield return new WaitForEndOfFrame();
		}

		m_worldMap = TowerMapDataManager.Instance.TowerMap;
		m_map = m_worldMap.GetComponent<WorldMap>();

		// An inactive map is activated here; in that case its objects are refreshed, and advent
		// quests are rechecked too when the API has already finished.
		bool wasInactive = false;
		if (!m_worldMap.activeSelf)
		{
			m_worldMap.SetActive(true);
			wasInactive = true;
		}

		while(!m_map.IsLoaded())
		{
			yield return new WaitForEndOfFrame();
		}

		m_map.UpdateAvatar();
		if (wasInactive)
		{
			m_map.RefreshObjets();
			if(IsApiFinish)
			{
				m_map.RefreshObjets();
				m_map.RecheckAdventQuests();
			}
		}

		while(((!IsApiReturn) || (m_map.CurrentMapState == WorldMap.MapState.LOAD)))
		{
			yield return new WaitForEndOfFrame();
		}

		ShowUIButton();
		SetWorldBackgroundAnimations();

		m_state = UIBase.UIState.READY;

		//画面遷移が終わるまで待つ
		while(UIManager.IsInTransition())
		{
			yield return new WaitForEndOfFrame();
		}

		Singleton<ChatManager>.Instance.ShowOverlayChat();
		indicator.footer.UpdateFrame();

		m_map.SetScreenChangeComplete();
		// A non-zero TowerForceHowTo flag opens the intro once and clears it; otherwise the
		// mission notice is shown.
		if (PlayerPrefs.GetInt("TowerForceHowTo") != 0)
		{
			OnClick_OpenIntro();
			PlayerPrefs.SetInt("TowerForceHowTo", 0);
			PlayerPrefs.Save();
		}
		else
		{
			ShowMissonAlert();
		}

		// Screen data may ask to jump to a stage; the presence of ForceTouchJump alone, whatever
		// its value, turns on the forced touch.
		if(m_data != null && m_data.ContainsKey("JumpToLevel"))
		{
			int stageID = (int)m_data["JumpToLevel"];
			bool forceTouch = false;
			if(m_data.ContainsKey("ForceTouchJump")) { forceTouch = true; }
			m_map.JumpToLevel(stageID, false, false, forceTouch);
		}

		if(m_data != null && m_data.ContainsKey("JumpToObject"))
		{
			 MapObject mObj = (MapObject) m_data["JumpToObject"];
			 m_map.MoveCameraToObject(mObj, m_map.DefaultZoomToPercent(), ()=>{ return; } );

		}

	}

	public void OnClick_OpenIntro()
	{
		WorldTowerEventInfo eventInfo = masterDataManager.Instance.worldQuestData.towerEventInfo;
		// Opens the news popup at the first information item whose ID matches the event's intro
		// information; nothing opens if none matches.
		for (int i = 0; i < masterDataManager.Instance.userEtcData.informationListItems.Length; i++)
		{
			int informationId = masterDataManager.Instance.userEtcData.informationListItems[i].InformationId;
			if (informationId == eventInfo.GetIntroInformation)
			{
				Dictionary<string, object> dic = new Dictionary<string, object>();
				dic.Add("index", i);
				dic.Add("EventID", eventInfo.WorldTowerEventId);
				dic.Add("EventType", eventInfo.WorldTowerEventType);
				UIManager.ShowModal("PopupNewsInfo", dic);
				break;
			}
		}
	}

	public void OnClick_OpenHowTo() 
	{
		WorldTowerEventInfo eventInfo = masterDataManager.Instance.worldQuestData.towerEventInfo;
		Dictionary<string, object> dic = new Dictionary<string, object>();
		dic.Add("EventID", eventInfo.WorldTowerEventId);
		dic.Add("EventType", eventInfo.WorldTowerEventType);
		UIUtil.OpenInformationWindow(eventInfo.GetHowToInformation, dic);
	}

	public void OnClick_EventBanner() 
	{
		WorldTowerEventInfo eventInfo = masterDataManager.Instance.worldQuestData.towerEventInfo;
		Dictionary<string, object> dic = new Dictionary<string, object>();
		dic.Add("EventID", eventInfo.WorldTowerEventId);
		dic.Add("EventType", eventInfo.WorldTowerEventType);
		UIUtil.OpenInformationWindow(eventInfo.GetCharacterInformation, dic);
	}

	public void LoadBannerTexture() 
	{
		WorldTowerEventInfo eventInfo = masterDataManager.Instance.worldQuestData.towerEventInfo;
		if (eventInfo != null && eventInfo.IsValid && !string.IsNullOrEmpty(eventInfo.InnerBannerImagePath)) 
		{
			// The banner is shown only when the texture loads; otherwise it is left as it was.
			Texture texture = AssetManager.LoadTexture(eventInfo.InnerBannerImagePath, 1);
			if (texture != null) 
			{
				m_eventBanner.mainTexture = texture;
				m_eventBannerObject.SetActive(true);
			}
		}
	}

	/// <summary>
	/// The bonus rate is the sum of the boost of each member of the last used party plus the base
	/// boost when positive, clamped to 0–100. Example: members giving 30, 50 and 40 plus a base of
	/// 10 give 130, shown as 100.
	/// </summary>
	public void UpdateBossRate(WorldMapAvatar avatar) 
	{
		int rate = 0;
		if(masterDataManager.Instance != null)
		{
			int lastParty = DataAgent.Instance.LastUsedParty;
			// Party index out of range skips the party, leaving only the base boost.
			if(lastParty >= 0 && lastParty < masterDataManager.Instance.userDataInfo.DeckNumMax)
			{
				int[] memberIds = Singleton<MonsterManager>.Instance.GetMonsterIDsByDeck(lastParty, false);
				for(int i=0; i< memberIds.Length; i++)
				{
					if(memberIds[i] > 0) { rate += TowerMapDataManager.Instance.GetMonsterBossBoost(memberIds[i]); }
				}
			}
		}
		if(TowerMapDataManager.Instance.GetBaseBossBoost() > 0) { rate += TowerMapDataManager.Instance.GetBaseBossBoost(); }
		if(rate > 100){ rate = 100; }
		if(rate < 0){ rate = 0; }

		WorldTowerEventInfo eventInfo = masterDataManager.Instance.worldQuestData.towerEventInfo;
		if (eventInfo != null && eventInfo.IsValid && eventInfo.UseAvatarBonusFlag) 
		{
			avatar.TurnOnBonusPanel(rate);
		}
		else
		{
			avatar.HideBonusPanel();
		}

		// The shadow campaign on the avatar is hidden when the close manager disables the gate
		// campaign.
		if (TW_CloseManager.Instance.DisableSwitchDic[TW_CloseManager.DisableSwitchEnum.IsDisableGateCompain] == true) 
		{
			avatar.TW_HideShadowCampain();
		}
	}

	/// <summary>
	/// Re-evaluates about once a second: Time.deltaTime counts the timer down from 1, and force
	/// skips the wait. Map fever mode and the tower init timer are touched only when the fever
	/// state changes or on force.
	/// </summary>
	public void UpdateFever(bool force = false) 
	{
		m_feverCheckTimer -= Time.deltaTime;
		if(m_feverCheckTimer < 0.0f || force)
		{
			m_feverCheckTimer = 1.0f;

			bool isFev = false;
			string label = null;

			WorldTowerEventInfo eventInfo = masterDataManager.Instance.worldQuestData.towerEventInfo;
			if (eventInfo != null) 
			{
				isFev = eventInfo.IsFever;
				if (isFev)
				{
					label = eventInfo.FeverTimeLeft;
				}
				else 
				{
					label = eventInfo.TimeTillFever;
				}
			}
			// With no event info the label is set to null.
			m_eventBannerLabel.text = label;

			if(m_map != null)
			{
				if(force || m_isFever != isFev)
				{
					m_isFever = isFev;
					m_map.SetFeverMode(isFev);
					m_map.RefreshObjets();

					DataAgent.Instance.ResetTowerInitTimer();
				}

				if(eventInfo != null)
				{
					// The fever count is saved only during fever and only when it differs from the
					// stored value, so it is written once per fever period.
					if(isFev && 
					   ClientDataMgr.GetClientData(ClientDataMgr.DATA_ID.TOWER_FEVER_COUNT) != eventInfo.FeverCount)
					{
						ClientDataMgr.SetClientData(ClientDataMgr.DATA_ID.TOWER_FEVER_COUNT, eventInfo.FeverCount);
						ClientDataMgr.SaveAll();
					}
				}
			}
		}
	}

	public void GoLobiCommunity()
	{
		CommunityBridge.OfficialCommunityHandler();
	}

	public void OnClick_ReturnToWorldMap()
	{
		UIManager.ChangeScreen("ScreenWorldMap");
	}

	/// <summary>
	/// Sends the player back to the world map when there is no valid tower event, besides returning
	/// false.
	/// </summary>
	public bool CheckIfEventAvailable()
	{
		bool isAvailable = false;
		if (masterDataManager.Instance.worldQuestData.towerEventInfo != null && masterDataManager.Instance.worldQuestData.towerEventInfo.IsValid) 
		{
			isAvailable = true;
		}

		if (!isAvailable)
		{
			UIManager.ChangeScreen("ScreenWorldMap");
		}
		return isAvailable;
	}

	public void OpenInformationPopup()
	{
		// Ignored during the tutorial or until a successful server reply.
		if (TutorialManager.Instance.IsTutorial == true || IsApiFinish == false)
		{
			return;
		}
		GameSoundManager.Instance.playSE(GameSoundManager._SOUND_SE._SOUND_SE_OK);
		UIManager.ShowModal("PopupNewsList");
	}

	public void OnTapMissionListBtn()
	{
		if (TutorialManager.Instance.IsTutorial == true || IsApiFinish == false)
		{
			return;
		}
		// The popup gets FlashMissionButtonObject so it can refresh this screen's mission badges.
		Dictionary<string, object> modalData = new Dictionary<string, object>
		{
			{ "UpdateMissionButton", new System.Action(FlashMissionButtonObject) }
		};
		UIManager.ShowModal("PopupMission", modalData);
	}

	/// <summary>
	/// ワールドマップ交換所
	/// </summary>
	public void OnTapTradeButton() 
	{
		Dictionary<string, object> modalData = new Dictionary<string, object>
		{
			{ "Type", m_exchangeType }, { "ExchangeId", m_exchangeId }
		};
		UIManager.ShowModal("PopupTrade", modalData);
	}

	/// <summary>
	/// ミッションボタン点滅処理
	/// </summary>
	public void FlashMissionButtonObject()
	{
		// 新着ミッションの表示
		int newCount = MissionManager.NewCount;
		if (newCount > 0)
		{
			UIUtil.SetActive(NewMissionParent, true);
			UIUtil.SetText(NewMissionCountLabel, newCount.ToString());
		}
		else
		{
			UIUtil.SetActive(NewMissionParent, false);
		}

		// 達成ミッションの表示
		int clearCount = MissionManager.ClearCount;
		if (clearCount > 0)
		{
			UIUtil.SetActive(ClearMissionParent, true);
			UIUtil.SetText(ClearMissionCountLabel, clearCount.ToString());
		}
		else
		{
			UIUtil.SetActive(ClearMissionParent, false);
		}

		// 上記いづれかのミッションが存在すればエフェクトを表示
		UIUtil.SetActive(MissionEffect, (newCount > 0) || (clearCount > 0));
	}

	public void OpenRankList() 
	{
		WorldTowerEventInfo eventInfo = masterDataManager.Instance.worldQuestData.towerEventInfo;
		if (eventInfo != null && eventInfo.IsValid) 
		{
			RankingManager.Instance.SetupRequestData(eventInfo.WorldTowerEventId, eventInfo.WorldTowerEventType, null);
			RankingManager.OpenRankingList(EventData.EVENT_TYPE.TOWER_MAP, eventInfo.WorldTowerEventTitle, false);
		}
	}

	/// <summary>
	/// ミッション表示
	/// </summary>
	private void ToggleMissionCount()
	{
		// 新着ミッションの表示
		int newCount = MissionManager.NewCount;
		if (newCount > 0)
		{
			UIUtil.SetActive(NewMissionParent, true);
			UIUtil.SetText(NewMissionCountLabel, newCount.ToString());
		}
		else
		{
			UIUtil.SetActive(NewMissionParent, false);
		}

		// 達成ミッションの表示
		int clearCount = MissionManager.ClearCount;
		if (clearCount > 0)
		{
			UIUtil.SetActive(ClearMissionParent, true);
			UIUtil.SetText(ClearMissionCountLabel, clearCount.ToString());
		}
		else
		{
			UIUtil.SetActive(ClearMissionParent, false);
		}

		// 上記いづれかのミッションが存在すればエフェクトを表示
		UIUtil.SetActive(MissionEffect, (newCount > 0) || (clearCount > 0));
	}

	/// <summary>
	/// On pause the real time is stored only when a background refresh timeout is set; that stored
	/// time is also what the return-to-title check below needs.
	/// </summary>
	private void OnApplicationPause(bool pauseStatus)
	{
		if(pauseStatus)
		{
			if(masterDataManager.Instance.backgroundRefreshTimeout > 0)
			{
				m_backgroundTimer = Time.realtimeSinceStartup;
			}
		}
		else
		{
			// Resuming re-arms a forced transit if the map data was ready.
			if(isEnableForceTransit)
			{
				doneForceTransit = false;
			}

			ConstantNumberTable.ConstantNumberData towerReload = MasterDataAssets.GetConstantNumber("TOWER_RETURN_TO_TITLE"); ;
			// Checked first: past the TOWER_RETURN_TO_TITLE limit the screen goes to
			// ScreenPassthrough with no data and returns early. Example: paused at 100 s and
			// resumed at 400 s gives 300 s, compared with that value.
			if(towerReload != null && towerReload.Value > 0 && m_backgroundTimer > -1.0f)
			{
				float diff = (Time.realtimeSinceStartup - m_backgroundTimer);
				if(diff > towerReload.Value && !UIManager.IsInTransition())
				{
					UIManager.ChangeScreen("ScreenPassthrough");
					return;
				}
			}

			// Past the refresh timeout the screen goes through ScreenPassthrough with the current
			// screen's name, so it can come back to this screen.
			if(masterDataManager.Instance.backgroundRefreshTimeout > 0 && m_backgroundTimer > -1.0f)
			{
				float diff = (Time.realtimeSinceStartup - m_backgroundTimer);
				m_backgroundTimer = -1.0f;
				if(diff > masterDataManager.Instance.backgroundRefreshTimeout && !UIManager.IsInTransition())
				{
					Dictionary<string, object> dic = new Dictionary<string, object>();
					dic.Add("ChangeToScreen", UIManager.CurrentScreen().name);
					UIManager.ChangeScreen("ScreenPassthrough", dic);
				}
			}
			// Back to the "no pause recorded" value.
			m_backgroundTimer = -1.0f;
		}
	}

	private void SetWorldBackgroundAnimations() 
	{
		if (m_map != null) 
		{
			string theme = null;
			WorldTowerEventInfo eventInfo = masterDataManager.Instance.worldQuestData.towerEventInfo;
			if (eventInfo != null) 
			{
				theme = eventInfo.BackgroundTheme;
			}

			m_map.SetBackgroundAnimations(theme);
		}
	}

	/// <summary>
	/// Clean-up runs only for the parts that were loaded; base.OnFinal is called last.
	/// </summary>
	public override void OnFinal()
	{
		if(m_worldMap != null)
		{
			UIManager.controlCacheBeforeChangeScreen();
		}

		if(m_map != null)
		{
			m_map.ResetWorldState();
		}

		//低fps設定に戻す
		UIUtil.changeFrameRate(UIUtil.eFrameRateType.LOW, UIUtil.eFrameRateType.SUPER_LOW);

		base.OnFinal();
	}

	/// <summary>
	/// Ignored once the tower load was aborted; otherwise it marks the API done, rechecks advent
	/// quests when the map exists, and refreshes background, fever and mission badges.
	/// </summary>
	private void GetInformatinSuccess()
	{
		if(m_abortTower) { return; }

		IsApiFinish = true;
		IsApiReturn = true;

		StartCoroutine(RecheckAdvent());
		SetWorldBackgroundAnimations();
		UpdateFever(true);
		ToggleMissionCount();
	}

	/// <summary>
	/// Failure sets only IsApiReturn, so loading can finish but IsApiFinish stays false and the
	/// popups and map-state handling in Update stay off.
	/// </summary>
	private void GetInformatinFail()
	{
		if(m_abortTower) { return; }

		IsApiReturn = true;
		UpdateFever(true);
	}

	/// <summary>
	/// Waits for _WaitForLoadedMap to assign m_map, then enables forced transit, so a transit never
	/// runs before the map data is refreshed.
	/// </summary>
	IEnumerator RecheckAdvent()
	{
		while(m_map == null)
		{
			yield return new WaitForEndOfFrame();
		}

		m_map.RecheckAdventQuests();
		m_map.RefreshObjets();

		isEnableForceTransit = true;

	}

	/// <summary>
	/// Re-arms the forced transit only when it was already enabled; returns whether it did.
	/// </summary>
	public bool reEnableForceTransit()
	{
		if(isEnableForceTransit)
		{
			doneForceTransit = false;
			return true;
		}
		return false;
	}


	public void TravelBackButton()
	{
		m_map.MoveCameraToPlayer();
	}

	//API送信中はキー操作や一部ボタンの入力をロックする。
	public void ToogleButtonsDisable( bool TurnOff ){

		indicator.DisableButton(TravelBack.transform, TurnOff);
		indicator.DisableButton(MissionObj.transform, TurnOff);
		indicator.DisableButton(BackToWorldObj.transform, TurnOff);

		// Only buttons active right now are affected, so buttons hidden by ShowUIButton are left
		// alone.
		for (int i = 0; i < m_buttons.Count; i++) 
		{
			if (m_buttons[i].activeSelf)
			{
				indicator.DisableButton(m_buttons[i].transform, TurnOff);
			}
		}

		// When unlocking, the multiplayer button stays disabled if multiplayer is unavailable;
		// when locking it is always disabled.
		if (TurnOff == false) 
		{
			indicator.footer.DisableMultiButton(MultiplayerSystem.Instance.IsUnavailable());
		}
		else 
		{
			indicator.footer.DisableMultiButton(true);
		}

		indicator.footer.ToggleItemEventTab();
		indicator.footer.ToogleGachaEventTab();
		indicator.footer.ToogleShopEventTab();
		indicator.footer.ToggleMonsterEventTab();
		indicator.footer.ToggleGuild();
	}

	// ミッション達成数表示
	private void ShowMissonAlert()
	{
		MissionManager.PopupMissionNotice ();
	}

	private enum BUTTON_NAME{
		INFORMATION = 0,
		HELP,
		RANKING,
		TRADE,
	}
	/// <summary>
	/// UI更新
	/// </summary>
	void Update ()
	{
		// Nothing runs until loading has finished, so m_map is set below.
		if(m_state != UIBase.UIState.READY)
		{
			return;
		}

		// EVENT and OBJECT_CONTROL lock the header, footer and buttons; FREE unlocks them and may
		// show the guild notice. Only state changes are handled, and only after a successful
		// reply.
		if (IsApiFinish && m_mapState != m_map.CurrentMapState) 
		{
			m_mapState = m_map.CurrentMapState;
			switch (m_mapState) 
			{
			case WorldMap.MapState.LOAD:
				break;

			case WorldMap.MapState.EVENT:
				indicator.header.TutorialHalt(true);
				indicator.footer.TutorialHalt(true);
				ToogleButtonsDisable(true);
				break;

			case WorldMap.MapState.FREE:
				indicator.header.TutorialHalt(false);
				indicator.footer.TutorialHalt(false);
				ToogleButtonsDisable(false);
				TryShowGuildNotice();
				break;

			case WorldMap.MapState.OBJECT_CONTROL:
				indicator.header.TutorialHalt(true);
				indicator.footer.TutorialHalt(true);
				ToogleButtonsDisable(true);
				break;
			}
		}

		// A pending forced transit is tried only while the map is FREE; _forceTransit sets
		// doneForceTransit unless it is told to wait.
		if(m_mapState == WorldMap.MapState.FREE && isEnableForceTransit && !doneForceTransit)
		{
			_forceTransit();
		}

		//Fever check
		UpdateFever();

		//ワールドマップ上でのUI表示切替
		if (UIManager.GetModalCount() < 1) 
		{
			Singleton<FirstExecManager>.Instance.checkReservedForceTransitForRestore();
			TravelBack.SetActive(!m_map.IsAvatarOnScreen());
		}
		
		if( NotificationCount != DataAgent.Instance.InfoCount ){

			NotificationCount = DataAgent.Instance.InfoCount;
			ToogleInfoCount();
		}

		// 必要な更新が残っているか
		if (ScreenWorldMap.MissionBadgeDirtyFlg) 
		{
			if( !(TutorialManager.Instance.IsTutorial == true || IsApiFinish == false || m_mapState != WorldMap.MapState.FREE) )
			{
				// 更新実施
				ToggleMissionCount();
			}
			ScreenWorldMap.MissionBadgeDirtyFlg = false;
		}

	}

	/// <summary>
	/// Returns false when no transit is active, when it is cancelled, or when this route is not
	/// taken; a hold returns true without marking it done, so it is tried again next frame.
	/// </summary>
	private bool _forceTransit()
	{
		FirstExecManager fem = Singleton<FirstExecManager>.Instance;

		if(!fem.isForceTransitActive())
		{
			return false;
		}

		ForceTransitSchemeData.TransitType tranType = fem.forceTransitSchemeData.GetTransitType;

		if(ScreenWorldMap.checkForceTransitCancels())
		{
			doneForceTransit = true;
			return false;
		}

		//1フレーム後に登録したいからreturn
		if(ScreenWorldMap.checkForceTransitHolds())
		{
			return true;
		}

		// Marked done before the route check, so a failed route check is not retried.
		doneForceTransit = true;

		if(!fem.forceTransitSchemeData.transitedRoute("ScreenTowerMap"))
		{
			return false;
		}


		// For multiplayer joins, the host jumps by touching its last hosted stage's level object,
		// or cancels; a guest gets the join popup with the host code. Other transit types just
		// close the join popup and cancel.
		if(tranType == ForceTransitSchemeData.TransitType.MULTIJOIN ||tranType == ForceTransitSchemeData.TransitType.PUSHMULTICALL)
		{
			if(fem.forceTransitSchemeData.isHostEqualSelf())
			{
				int lastHostStage = fem.GetLastHostedStageId();
				if(lastHostStage>0)
				{
					TowerMap map = TowerMapDataManager.Instance.TowerMap.GetComponent<TowerMap>();
					MapObject mObj = map.GetMapObjectFromStageId(lastHostStage);

					if(mObj != null  && mObj.GetType() == MapObject.MapObjectType.LEVEL)
					{
						mObj.ForceTouch();
					}else{
						fem.cancelForceTransit(true);
					}
				}else{
					fem.cancelForceTransit(true);
				}
			}else{
				fem.closePopupForJoin();
				Dictionary<string, object> d = new Dictionary<string, object>();
				d.Add("HostUserCode", fem.forceTransitSchemeData.HostUserCode);
				d.Add("RoomType", MultiplayerLobbySystem.ROOM_TYPE.SNS);
				UIManager.ShowModal("PopupMultiplayerJoin", d);
				fem.cancelForceTransit(true);
			}
		}else{
			fem.closePopupForJoin();
			fem.cancelForceTransit(true);
		}


		return true;
	}


	public void PlayMissionIconAnimation()
	{
		if(MissionObj != null)
		{
			Animation anim = MissionObj.GetComponent<Animation>();
			anim.Play();

		}
	}


	/// <summary>
	/// Destroys the tower map data only if the world map is loaded.
	/// </summary>
	public static void ResetWithDestroyWorld()
	{
		if (TowerMapDataManager.Instance.IsWorldMapLoaded())
		{
			TowerMapDataManager.Instance.DestroyDataManager();
		}
	}

	private void TryShowGuildNotice() 
	{
		Singleton<GuildManager>.Instance.TryShowGuildNotice();
	}
}
