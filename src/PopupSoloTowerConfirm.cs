/*
 * Shows a confirmation popup before a solo tower stage. Initialize reads the SoloTowerInfo entry
 * from the data dictionary, fills the stamina, stage-name and unplayable-message labels, and greys
 * the start control when the stage cannot be played. It then builds the party picker and its page
 * indicator. While the window is READY, Update re-checks the start button every frame.
 * OnQuestStart either opens the refill modal, shows an error, or calls ChangeToGameScreen, which
 * consumes life and starts the quest; StageConnectSuccess then switches to the battle screen, and
 * StageConnectError turns the button back on. The party container's scrolling is locked while a
 * modal or quest request is open, and SwipeReset and both connect callbacks unlock it.
 */
using UnityEngine;
using System.Collections.Generic;

public class PopupSoloTowerConfirm : UIWindow
{
	private PageIndicator PartyIndicator;
	private global::Header m_header;
	private WidgetQuestPartyContainer WQPC;

	[SerializeField] private GameObject NormalPartyHolder;
	/// <summary>
	/// Index 1 is used when the artifact deck is enabled and index 0 otherwise, so at least two
	/// entries are needed.
	/// </summary>
	[SerializeField] private Vector2[] PartyIndicatorPosition;
	[SerializeField] private GameObject QuestStartButton;
	[SerializeField] private GameObject m_ViewSystemObj;
	[SerializeField] private UILabel L_LIFE_NUM;
	[SerializeField] private UILabel L_STAGE_NAME;
	[SerializeField] private UILabel L_UNPLAYABLE_MASSAGE;
	[SerializeField] private GameObject GO_FREE_LIFE;
	[SerializeField] private GameObject GO_NORMAL_LIFE;
	[SerializeField] private GameObject GO_QUEST_START;
	[SerializeField] private UITexture TX_BANNER;
	/// <summary>
	/// Indexed by LOBI_BUTTON values; Initialize hides entries 0 and 1, so the array needs at least
	/// two.
	/// </summary>
	[SerializeField] private GameObject[] LobiButtonList;

	private enum LOBI_BUTTON
	{
		VIDEO,
		MIKE
	}

	private int CurrentPartyIndex;
	private SoloTowerInfo m_soloTowerInfo;
	/// <summary>
	/// True only when the info is both playable and IsValid; ToogleButton reads it every frame, so
	/// a false value keeps the start button disabled.
	/// </summary>
	private bool m_isPlayable = false;

	//=================================================================//
	// Override methods
	//=================================================================//
	private bool m_isAvailable = true;

	public override void Initialize(Dictionary<string, object> data, System.Action<Dictionary<string, object>> cb)
	{
		base.Initialize(data, cb);

		WindowIndicator window = UIManager.GetWindow("WindowIndicator") as WindowIndicator;
		m_isAvailable = true;
		m_isPlayable = false;

		// Without a SoloTowerInfo entry, the labels, banner and record buttons keep their prefab
		// state and m_isPlayable stays false, but the party holder still loads.
		if (data != null && data.ContainsKey("SoloTowerInfo"))
		{
			m_soloTowerInfo = (SoloTowerInfo)data["SoloTowerInfo"];
			if (m_soloTowerInfo != null)
			{
				// DungeonID set here is later passed to ConsumeLife and SetLastPathAndProgress, so
				// it must be set before any quest start.
				QuestManager.Instance.DungeonID = m_soloTowerInfo.worldStageId;
				// A needStamina of zero or less shows the free-life object instead of a number.
				if (m_soloTowerInfo.needStamina > 0)
				{
					L_LIFE_NUM.text = m_soloTowerInfo.needStamina.ToString();
					GO_FREE_LIFE.SetActive(false);
					GO_NORMAL_LIFE.SetActive(true);
				}
				else
				{
					GO_FREE_LIFE.SetActive(true);
					GO_NORMAL_LIFE.SetActive(false);
				}
				L_STAGE_NAME.text = QuestManager.Instance.GetNormalQuestTitle(m_soloTowerInfo.worldStageId);
				if (m_soloTowerInfo.isPlayable)
				{
					L_UNPLAYABLE_MASSAGE.text = string.Empty;
					// Playable but not IsValid clears the message and greys the button while
					// leaving m_isPlayable false.
					if (m_soloTowerInfo.IsValid)
					{
						m_isPlayable = true;
						SetGray(GO_QUEST_START, false);
					}
					else
					{
						SetGray(GO_QUEST_START, true);
					}
				}
				else
				{
					// An unplayable stage hides both life objects, overriding the choice made just
					// above.
					GO_FREE_LIFE.SetActive(false);
					GO_NORMAL_LIFE.SetActive(false);
					SetGray(GO_QUEST_START, true);
					L_UNPLAYABLE_MASSAGE.text = UIManager.LocalizeKey(m_soloTowerInfo.unplayableMessage);
				}
			}

			InitImage();
			// Both record buttons start hidden; SetLobiView makes one visible only when recording
			// is supported.
			LobiButtonList[0].SetActive(false);
			LobiButtonList[1].SetActive(false);

			if (RecWrapper.Instance.IsSupported)
			{
				SetLobiView();
			}
		}

		LoadPartyHolder();
	}

	private void InitImage()
	{
		// Passed as the completion callback of StartDownloadRawImage, and it loads the texture
		// from the same filePath given to the download.
		System.Action textureLoadAct = () => {
					Texture tex = AssetManager.LoadTexture(m_soloTowerInfo.detailBannerImageData.filePath);

					if (tex != null && TX_BANNER != null)
					{
						TX_BANNER.mainTexture = tex;
					}
				};

		// The download starts only when url is non-null and filePath is not empty; otherwise the
		// banner keeps its prefab texture.
		if (m_soloTowerInfo.detailBannerImageData.url != null && m_soloTowerInfo.detailBannerImageData.filePath != string.Empty)
		{
			DownloadManager.Instance.StartDownloadRawImage(m_soloTowerInfo.detailBannerImageData.filePath,
						m_soloTowerInfo.detailBannerImageData.url, m_soloTowerInfo.detailBannerImageData.filePath, textureLoadAct);
		}
	}
	//=================================================================//
	// other methods
	//=================================================================//
	public void OnQuestStart()
	{
		if (DataAgent.Instance.TemporaryBlock)
		{
			return;
		}
		// The chosen party is stored before the stamina checks, so it is kept even when a refill
		// or error modal appears instead of a quest start.
		DataAgent.Instance.LastUsedParty = CurrentPartyIndex;
		int needStamina = m_soloTowerInfo.needStamina;
		int stamina = masterDataManager.Instance.userDataInfo.Stamina;
		int staminaMax = masterDataManager.Instance.userDataInfo.StaminaMax;

		// Example: stamina 3, need 5, max 10 gives 3 < 5 and 13 >= 5, so the refill popup opens if
		// Life < MaxLife, and a successful refill then calls ChangeToGameScreen.
		if (stamina < needStamina &&
			(stamina + staminaMax) >= needStamina && DataAgent.Instance.Life < DataAgent.Instance.MaxLife)
		{
			CallStaminaRefillPopup(ChangeToGameScreen);
		}
		else if (needStamina > DataAgent.Instance.Life)
		{
			Dictionary<string, object> data = new Dictionary<string, object>();
			data.Add("Title", UIManager.LocalizeTitleKey("ERROR_NO_STAMINA", "エラー"));
			data.Add("Message", UIManager.LocalizeKey("ERROR_NO_STAMINA"));
			UIManager.ShowModal("ModalMessage", data, null, false);
		}
		else
		{
			ChangeToGameScreen();
		}
	}

	private void LoadPartyHolder()
	{
		// The indicator must exist before the callbacks below run, because both of them and the
		// later lines call PartyIndicator.
		LoadPartyIndicator();
		WQPC = QuestManager.Instance.getQuestPartyContainer(null);
		WQPC.ScrollLock(false);
		WQPC.ChangeParent(NormalPartyHolder, false);
		// On a group change the bulb count is resized before the highlight moves, because the deck
		// count can differ between groups.
		WQPC.SetPartyGrpChangedCallback( delegate(int _totalPartyIdx) {
			CurrentPartyIndex = _totalPartyIdx;
			UpdatePartyIndicator();
			PartyIndicator.UpdateIndicator(userData.ConvertTotalPartyIdxToByGrp(_totalPartyIdx));
		});
		WQPC.UpdateQuestParty(delegate(int totalPartyIdx) {
			CurrentPartyIndex = totalPartyIdx;
			PartyIndicator.UpdateIndicator(userData.ConvertTotalPartyIdxToByGrp(totalPartyIdx));	
		});
		if (Singleton<ArtifactManager>.Instance.IsEnableDeck())
		{
			PartyIndicator.AdjustPosition(PartyIndicatorPosition[1].x, PartyIndicatorPosition[1].y, 0);
		}
		else
		{
			PartyIndicator.AdjustPosition(PartyIndicatorPosition[0].x, PartyIndicatorPosition[0].y, 0);
		}
		// Overwrites whatever UpdateQuestParty reported with the saved LastUsedParty, which
		// OnQuestStart writes on each tap.
		CurrentPartyIndex = DataAgent.Instance.LastUsedParty;
		PartyIndicator.UpdateIndicator(userData.ConvertTotalPartyIdxToByGrp( CurrentPartyIndex));
		// The chat post button gets the stage title, or null when there is no tower info.
		WQPC.ChatPostButtonEnable(true, m_soloTowerInfo == null ? null : QuestManager.Instance.GetNormalQuestTitle(m_soloTowerInfo.worldStageId));
		this.SetPanelDepthByParent(WQPC.GetDisplayPanel(), 1);
	}

	private void LoadPartyIndicator()
	{
		int currentDeckNum = masterDataManager.Instance.userDataInfo.CurrentDeckNumByGrp;
		// The widget is moved to the no-blur layer, given a panel depth one above this window, and
		// then parented to this window.
		UIBase UIPartyInd = UIManager.LoadCommonWidget("PartyIndicator");
		PartyIndicator = UIPartyInd.GetComponent<PageIndicator>();
		PartyIndicator.BuildIndicator(currentDeckNum, 4, true);
		UIUtil.RecursiveLayerChange(UIPartyInd.gameObject.transform, UIManager.LayerNoBlur);
		this.SetPanelDepthByParent(UIPartyInd.gameObject.GetComponent<UIPanel>(), 1);
		NGUITools.AddChildWithoutInstantiate(this.gameObject, UIPartyInd.gameObject);
	}

	private void UpdatePartyIndicator()
	{
		int currentDeckNum = masterDataManager.Instance.userDataInfo.CurrentDeckNumByGrp;
		// Example: 5 decks and 3 bulbs give a diff of 2; the diff is negative when the group has
		// fewer decks than bulbs.
		int diff = currentDeckNum - PartyIndicator.BulbCount;
		PartyIndicator.AddSubIndicator(diff);
	}

	public override void Hide()
	{
		UIManager.CloseOverlay("SpinnerBottomLeft");
		UIManager.CloseOverlay("TutorialOverlay");
		// An empty party is never saved; StageConnectSuccess applies the same check.
		if (!(MonsterManager.IsEmptyParty(CurrentPartyIndex)))
		{
			MonsterManager.SaveLastUsedParty(CurrentPartyIndex);
		}
		base.Hide();
	}
	//=================================================================//
	// Override methods
	//=================================================================//
	private void CallStaminaRefillPopup(System.Action RefillSuccessCB = null, bool IsMulti = false)
	{
		#region NPU

		// Scrolling stays locked while the refill modal is open, and SwipeReset unlocks it when
		// the modal closes.
		if (WQPC != null)
		{
			WQPC.ScrollLock(true);
		}

		#endregion // NPU
		Dictionary<string, object> data = new Dictionary<string, object>();
		// Both branches add hideBanner and open the same modal with SwipeReset; the only
		// difference is whether SuccessCB is included.
		if (RefillSuccessCB != null)
		{
			data.Add("SuccessCB", RefillSuccessCB);
			data.Add("hideBanner", true);
			UIManager.ShowModal("PopupRefillStamina", data, SwipeReset);
		}
		else
		{
			data.Add("hideBanner", true);
			UIManager.ShowModal("PopupRefillStamina", data, SwipeReset);	
		}
	}

	//=================================================================//
	// Override methods
	//=================================================================//
	void Update()
	{
		// The button state is re-evaluated only while the window is READY.
		if (m_state != UIState.READY)
		{
			return;
		}
		ToogleButton();
	}

	public void ChangeToGameScreen()
	{
		// The collider is disabled first so the button cannot be tapped again while the request
		// runs; StageConnectError turns it back on.
		ChangeButtonStatus(false);

		#region NPU
		if (WQPC != null)
		{
			WQPC.ScrollLock(true);
		}
		#endregion // NPU
		//ライフ消費
		int Val = m_soloTowerInfo.needStamina;
		// The life animation, sound and ConsumeLife run only for a positive cost; free stages go
		// straight to deleting the save file and starting the quest.
		if (Val > 0)
		{
			//ライフアニメーションセット
			var window = UIManager.GetWindow("WindowIndicator") as WindowIndicator;
			var header = window.header;
			// The header animation is drawn at this window's panel depth so it shows above the
			// popup.
			header.AnimateLifeConsume(Val, null, this.transform.GetComponent<UIWidget>().panel.depth);
			GameSoundManager.Instance.playSE(GameSoundManager._SOUND_SE._SOUND_SE_LIFE_DOWN, false, false, 3);
			// Both connect callbacks clear this flag and reset AnimateLife to 0.
			DataAgent.Instance.IsLifeAnimation = true;

			DataAgent.Instance.ConsumeLife(QuestManager.Instance.DungeonID, false);
		}
		LocalQuestMgr.DeleteSaveFile();
		//クエストスタート
		QuestManager.Instance.QuestStartWithCB(StageConnectSuccess, StageConnectError);
	}

	private void ChangeButtonStatus(bool isAvailable)
	{
		if (isAvailable)
		{
			QuestStartButton.GetComponent<UISprite>().color = new Color(1f, 1f, 1f, 1.0f);
			QuestStartButton.GetComponent<BoxCollider>().enabled = true;
		}
		else
		{
			QuestStartButton.GetComponent<UISprite>().color = new Color(0.678f, 0.678f, 0.678f, 0.623f);
			QuestStartButton.GetComponent<BoxCollider>().enabled = false;
		}
	}

	private void StageConnectSuccess()
	{
		// Records progress, plays BGM, saves the party, resets the life-animation flags and
		// unlocks scrolling before changing to the battle screen. Hide then also saves a non-empty
		// party.
		WorldMapDataManager.Instance.SetLastPathAndProgress(QuestManager.Instance.DungeonID);
		//BGM再生
		GameSoundManager.Instance.playBGM(GameSoundManager._SOUND_BGM._SOUND_BGM_START_QUEST);

		if (!(MonsterManager.IsEmptyParty(CurrentPartyIndex)))
		{
			MonsterManager.SaveLastUsedParty(CurrentPartyIndex);
		}


		DataAgent.Instance.IsLifeAnimation = false;
		DataAgent.Instance.AnimateLife = 0;


		#region NPU
		if (WQPC != null)
		{
			WQPC.ScrollLock(false);
		}
		#endregion // NPU

		var param = new Dictionary<string, object>();
		param.Add("transitionType", UITransitionComponent.TRANSITION_TYPE.SOLO_BATTLE);
		param.Add("minWaitTime", masterDataManager.Instance.BATTLE_LOAD_WAIT_TIME);//LOAD時間短いから
		UIManager.ChangeScreen("ScreenBattle", param, "FadeImage");
		Hide();
	}

	private void ToogleButton()
	{
		// Any of three conditions disables the button. ChangeButtonStatus runs only when the
		// result differs from m_isAvailable, so components are not touched every frame.
		bool isAvailable = true;

		// パーティ選択チェック
		if (MonsterManager.IsEmptyParty(CurrentPartyIndex))
		{
			isAvailable = false;
		}

		// レスポンス待ち
		if (QuestManager.Instance.IsWaitingResponse)
		{
			isAvailable = false;
		}

		if (!m_isPlayable)
		{
			isAvailable = false;
		}

		if (m_isAvailable != isAvailable)
		{
			m_isAvailable = isAvailable;
			ChangeButtonStatus(isAvailable);
		}
	}

	private void StageConnectError(APIAccessCallbackArgument _arg)
	{
		#region NPU
		if (WQPC != null)
		{
			WQPC.ScrollLock(false);
		}
		#endregion // NPU
		DataAgent.Instance.IsLifeAnimation = false;
		DataAgent.Instance.AnimateLife = 0;
		// ChangeButtonStatus does not update m_isAvailable, so ToogleButton changes the button
		// again only when its own computed state changes.
		ChangeButtonStatus(true);
	}

	/// <summary>
	/// Uses the same colours and collider toggle as ChangeButtonStatus, but works on any object and
	/// leaves m_isAvailable untouched.
	/// </summary>
	void SetGray(GameObject obj, bool flg)
	{
		if (flg)
		{
			obj.GetComponent<BoxCollider>().enabled = false;
			obj.GetComponent<UISprite>().color = new Color(0.678f, 0.678f, 0.678f, 0.623f);
		}
		else
		{
			obj.GetComponent<BoxCollider>().enabled = true;
			obj.GetComponent<UISprite>().color = new Color(1f, 1f, 1f, 1.0f);
		}
	}
	//=================================================================//


	public void SwipeReset(Dictionary<string, object> Param)
	{
		// During the tutorial, scrolling stays locked after the refill modal closes.
		if (TutorialManager.Instance.IsTutorial) { return; }
		#region NPU
		if (WQPC != null)
		{
			WQPC.ScrollLock(false);
		}
		#endregion // NPU
	}

	private void SetScrollViewSystem()
	{
		ScrollViewSystem viewSystem = m_ViewSystemObj.GetComponent<ScrollViewSystem>();
		viewSystem.Init();
		if (viewSystem.ScrollView != null)
		{
			this.SetPanelDepthByParent(viewSystem.ScrollView.panel, 1);
		}
		// Builds one dictionary per floor, keyed "DungeonFloorData"; with no tower info, an empty
		// list is passed to SetData.
		var dataList = new List<Dictionary<string, object>>();
		if (m_soloTowerInfo != null)
		{
			for (int i = 0; i < m_soloTowerInfo.floorDataList.Count; ++i)
			{
				var dataDict = new Dictionary<string, object>();
				dataDict.Add("DungeonFloorData", m_soloTowerInfo.floorDataList[i]);
				dataList.Add(dataDict);
			}
		}

		viewSystem.SetData("WidgetFloorBossInfo", dataList);
	}

	private void SetLobiView()
	{
		// Recording with mic shows the mic button checked; recording alone shows the video button
		// checked; otherwise the video button shows unchecked, including mic without recording.
		if (RecWrapper.Instance.IsLobiRec && RecWrapper.Instance.IsLobiMic)
		{
			LobiButtonList[(int)LOBI_BUTTON.VIDEO].SetActive(false);
			LobiButtonList[(int)LOBI_BUTTON.MIKE].SetActive(true);
			LobiButtonList[(int)LOBI_BUTTON.MIKE].transform.FindChild("Check").gameObject.SetActive(true);
		}
		else if (RecWrapper.Instance.IsLobiRec && !RecWrapper.Instance.IsLobiMic)
		{
			LobiButtonList[(int)LOBI_BUTTON.VIDEO].SetActive(true);
			LobiButtonList[(int)LOBI_BUTTON.MIKE].SetActive(false);
			LobiButtonList[(int)LOBI_BUTTON.VIDEO].transform.FindChild("Check").gameObject.SetActive(true);
		}
		else
		{
			LobiButtonList[(int)LOBI_BUTTON.VIDEO].SetActive(true);
			LobiButtonList[(int)LOBI_BUTTON.MIKE].SetActive(false);
			LobiButtonList[(int)LOBI_BUTTON.VIDEO].transform.FindChild("Check").gameObject.SetActive(false);
		}
	}

	public void OnTapLobi()
	{
		// The record buttons are refreshed when the settings modal closes.
		UIManager.ShowModal("PopupLobiSettings", null, x => { SetLobiView(); },false);
	}

	public override void OnFinal()
	{
		base.OnFinal();
	}
}
