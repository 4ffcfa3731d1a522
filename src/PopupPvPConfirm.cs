/*
 * Drives the arena entry popup. It shows the class icon, the random-match stamina cost, an event
 * ribbon, a discount label and a banner, and it hosts the shared quest-party widget. From here the
 * player starts a friend or random match. Initialize sets up the UI at once and builds the party
 * widget one frame later, and Update re-checks the start buttons against the party every frame. In
 * the arena tutorial, Hide and the back button are disabled, and a hand cursor points at random
 * match; Update hides and restores this guide as other modals open and close.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class PopupPvPConfirm : UIWindow
{
	public enum BUTTON_STATE
	{
		NONE,
		FRIEND,
		WORLD,
		TUTORIAL,
	}

	#region UnityEditor member field

	[SerializeField]
	private GameObject PartyHolder;
	[SerializeField]
	private UIButton StartFriendBattleBtn;
	[SerializeField]
	private UIButton StartRandomBattleBtn;
	[SerializeField]
	private UISprite ClassIcon;
	[SerializeField]
	private UILabel RandomMatchCostLabel;
	[SerializeField]
	private UILabel StartFriendLabel;
	[SerializeField]
	private UILabel StartRandomLabel;
	[SerializeField]
	private UISprite StartFriendIcon;
	[SerializeField]
	private UISprite StartRandomIcon;
	[SerializeField]
	private GameObject eventRibbonObject;
	[SerializeField]
	private UILabel eventRibbonLabel;
	[SerializeField]
	private UILabel eventSubTitleLabel;
	[SerializeField]
	private UILabel m_LifeSaleLabel;
	[SerializeField]
	private GameObject[] m_lobiButtonList; // 0:ルート　1:レックオフ 2:マイク使用可能 3：確認のチェック
	[SerializeField]
	private GameObject m_BackButton;
	[SerializeField] private UITexture RewardTexture;
	#endregion

	#region filed members
	private BUTTON_STATE m_BUTTON_STATE = BUTTON_STATE.NONE;
	private WidgetQuestPartyContainer WQPC;
	/// <summary>
	/// Translucent white (alpha 50 of 255) used to dim the start buttons' labels and icons.
	/// </summary>
	private Color32 dampen = new Color32( 255, 255, 255, 50 );
	/// <summary>
	/// Local Y position the discount label slides to after the party widget loads.
	/// </summary>
	[SerializeField, Header("Setting")]
	private float m_discountLabelPosY;

	private enum LOBI_BUTTON : int
	{
		ROOT= 0,
		REC,
		MIKE,
		CHECK,
	}
	#endregion

	#region override members
	/// <summary>
	/// While true, Hide and both start actions return without doing anything.
	/// </summary>
	private bool IsWaiting = false;
	#endregion
	#region private members
	private bool m_IsTutorial;
	#endregion

	/// <summary>
	/// Records that the tutorial overlay was closed because another modal opened, so Update closes
	/// and restores it only once per change.
	/// </summary>
	private bool m_TutorialOverLayChanged;
	/// <summary>
	/// Modal count captured in SetupUI; Update compares the live count with it to detect modals
	/// opened on top.
	/// </summary>
	private int m_ModalNum;

	#region GameSection override method
	public override void Initialize( Dictionary<string, object> data, Action<Dictionary<string, object>> cb )
	{
		base.Initialize( data, cb );
		QuestManager.Instance.DungeonID = 0;

		// Tutorial mode holds while the ArenaNPCBattle step is not flagged; SetupUI and
		// SetupButtons read it, so it must be set first.
		m_IsTutorial = !AdditionalTutorialManager.Instance.IsFlgOn(AdditionalTutorialManager.TUTORIAL_STEP.ArenaNPCBattle);
		SetupUI();
		PvPSystem.PvPInfo.CurrentPvPType = PvPInfomation.PvPType.BATTLE_ARENA;
		// On a fresh instance WQPC is still null here, so both start buttons begin disabled until
		// Update finds a full party.
		SetupButtons();
		LoadPartyHolder();

		bool isEvent = false;
		// Without event data the ribbon stays hidden and its labels are left untouched.
		if (PvPSystem.Instance.PvPEventData != null)
		{
			isEvent = PvPSystem.Instance.PvPEventData.Open;
		}
		eventRibbonObject.SetActive( isEvent );
		if( isEvent )
		{
			eventRibbonLabel.text = PvPSystem.Instance.PvPEventData.RibbonText;
			eventSubTitleLabel.text = PvPSystem.Instance.PvPEventData.EventText;
			eventSubTitleLabel.color = Util.convertColor(250, 112, 0, 255);
		}

		string saleStr = PvPSystem.Instance.PvPStageDataObject.LifeReduceStr;
		if (!string.IsNullOrEmpty(saleStr))
		{
			if(m_LifeSaleLabel != null)
			{
				m_LifeSaleLabel.text = saleStr;
				// The colour tween is stopped and pinned to a gold tone while the label slides in;
				// finishLabelAnim restarts it when the slide ends.
				m_LifeSaleLabel.gameObject.GetComponent<TweenColor>().enabled = false;
				m_LifeSaleLabel.gameObject.GetComponent<TweenColor>().value = new Color(1.0f, 206.0f / 255.0f, 0.0f);
			}
		}
		else
		{
			if (m_LifeSaleLabel != null)
			{
				m_LifeSaleLabel.text = string.Empty;
			}
		}

		// ROOT and CHECK start hidden. SetLobiView runs only if REC and MIKE are assigned,
		// tutorialData.IsTutorial is false, ArenaNPCBattle is flagged and RecWrapper reports
		// support.
		m_lobiButtonList[(int)LOBI_BUTTON.ROOT].SetActive(false);
		m_lobiButtonList[(int)LOBI_BUTTON.CHECK].SetActive(false);
		if ( m_lobiButtonList[(int)LOBI_BUTTON.REC] != null &&
			m_lobiButtonList[(int)LOBI_BUTTON.MIKE] != null &&
			!masterDataManager.Instance.tutorialData.IsTutorial &&
			AdditionalTutorialManager.Instance.IsFlgOn(AdditionalTutorialManager.TUTORIAL_STEP.ArenaNPCBattle) &&
			RecWrapper.Instance.IsSupported)
		{
			// ロビーのボタン初期化
			SetLobiView();
		}
	}

	private void SetupUI()
	{
		SetTrainingTextureForCollabo();

		PvPSystem.Instance.PvPPlayerData.ClassInfo.SetupOwnClassIcon(ClassIcon);
		RandomMatchCostLabel.text = string.Format("{0:n0}", PvPSystem.Instance.PvPStageDataObject.NeedStamina);

		m_ModalNum = UIManager.GetModalCount();
		// Hiding the back button in the tutorial matches Hide refusing to close in that mode.
		UIUtil.SetActive(m_BackButton, !m_IsTutorial);
		CheckTutorial();
	}
	
	 private void SetTrainingTextureForCollabo()
	{
		EventListItem eventItem = masterDataManager.Instance.userEtcData.GetEventItemFromEventType(EventData.EVENT_TYPE.PVP_BATTLE_ARENA_EVENT);
		// can be null if not the event time
		bool usualTexture = false;
		if (eventItem == null)
		{
			usualTexture = true;
		}
		string eventSetting = string.Empty;
		if (eventItem != null && eventItem.setting != null && eventItem.setting.Count > 0 && eventItem.setting.ContainsKey("trainingConfrimBnrPath"))
		{
			eventSetting = eventItem.setting["trainingConfrimBnrPath"];
		}
		else
		{
			usualTexture = true;
		}
		if (string.IsNullOrEmpty(eventSetting))
		{
			usualTexture = true;
		}

		// The default banner is used when there is no arena event item, no
		// "trainingConfrimBnrPath" setting or an empty path, or when IsChampionshipCollabo is
		// false. Otherwise the event's path is loaded. The default depends on ClassId: 6 gives
		// "bnr_pvp_training_001" and 7 gives "bnr_pvp_training_002".
		if (usualTexture || Singleton<ChampionshipDataManager>.Instance.CommonInfo.IsChampionshipCollabo == false)
		{
                //通常
                SetPvPTexture(RewardTexture, (masterDataManager.Instance.userDataInfo.ClassId <= 6) ? "bnr_pvp_training_001" : "bnr_pvp_training_002");
		}
		else
		{
			SetPvPTexture(RewardTexture, eventSetting);
		}
	}
	
    public void SetPvPTexture(UITexture uiTexture, string fileName)
	{
		if (uiTexture == null)
		{
			return;
		}

		// If the lookup yields null, the widget keeps whatever texture it already had.
		Texture texture = AssetManager.PvP.GetTexture(fileName);
		if (texture == null)
		{
			return;
		}

		uiTexture.mainTexture = texture;
	}

	private void LoadPartyHolder()
	{
		StartCoroutine(_LoadPartyHolder());
	}
	private IEnumerator _LoadPartyHolder()
	{
		// The party widget is built only after the end of the current frame.
		yield return new WaitForEndOfFrame();
			
		Dictionary<int , MonsterPowerUp> seasonalPowerUpDic = Singleton<MonsterManager>.Instance.SeasonalPowerUpDic;

		QuestManager.QuestPartySetting setting = new QuestManager.QuestPartySetting(true, true, false, true, 0, true, WidgetQuestParty.BG_IMAGE.DEFAULT, true, seasonalPowerUpDic, EventData.EVENT_TYPE.PVP_BATTLE_ARENA_EVENT, true);
		// QuestManager supplies the container, which is reparented under PartyHolder. Hide hands
		// it back through HoldQuestPartyContainer, and DestroyPartyWidget destroys it.
		WQPC = QuestManager.Instance.getQuestPartyContainer(setting);
		WQPC.ScrollLock(false);
		WQPC.ChangeParent(PartyHolder, false);
		// Both party callbacks are no-ops, so party changes reach the start buttons only through
		// SetupButtons in Update.
		WQPC.SetPartyGrpChangedCallback((int x) => { });
		WQPC.UpdateQuestParty((int x) => { }, false);
		WQPC.LoadPartyIndicator(this, true);
		// レンタルデッキ選択
		WQPC.RentalPartyButtonEnable(true);
		SetPanelDepthByParent( WQPC.GetDisplayPanel(), 1 );

		if(m_LifeSaleLabel != null)
		{
			// Slides the label to m_discountLabelPosY over 0.5 s with ease-out, after which iTween
			// calls finishLabelAnim on this object by name.
			iTween.MoveTo(m_LifeSaleLabel.gameObject, iTween.Hash("y", m_discountLabelPosY, "islocal", true, "easetype", iTween.EaseType.easeOutQuad, "time", 0.5f, "onComplete", "finishLabelAnim", "onCompleteTarget", gameObject));
		}		
	}

	private void finishLabelAnim()
	{
		if(m_LifeSaleLabel != null)
		{
			m_LifeSaleLabel.gameObject.GetComponent<TweenColor>().enabled = true;
		}
	}

	private void SetupButtons()
	{
		SetupButtonState();
		// The start buttons can be enabled only when the widget exists and reports a full party.
		bool validParty = (WQPC != null) && WQPC.IsMaxPartySelected;
		ToogleButtons(validParty);
	}

	private void SetupButtonState()
	{
		if( m_IsTutorial )
		{
			m_BUTTON_STATE = BUTTON_STATE.TUTORIAL;
		}
		else
		{
			m_BUTTON_STATE = BUTTON_STATE.WORLD;
		}
	}

	private void ToogleButtons(bool ValidParty)
	{
		switch(m_BUTTON_STATE)
		{
			case BUTTON_STATE.NONE:
				{
					StartFriendBattleBtn.isEnabled = false;
					StartRandomBattleBtn.isEnabled = false;
					StartFriendLabel.color = dampen;
					StartFriendIcon.color = dampen;
					StartRandomLabel.color = dampen;
					StartRandomIcon.color = dampen;
					break;
				}
			case BUTTON_STATE.FRIEND:
				{
					StartFriendBattleBtn.isEnabled = ValidParty;
					StartRandomBattleBtn.isEnabled = false;
					if(ValidParty)
					{
						StartRandomLabel.color = Color.white;
						StartRandomIcon.color = Color.white;
                    }
					else
					{
						StartRandomLabel.color = dampen;
						StartRandomIcon.color = dampen;
					}

					StartFriendLabel.color = Color.white;
					StartFriendIcon.color = Color.white;
					StartRandomLabel.color = dampen;
					StartRandomIcon.color = dampen;
					break;
				}
			// Normal mode: both buttons follow the party check and show full colour when enabled,
			// dimmed otherwise.
			case BUTTON_STATE.WORLD:
				{
					StartFriendBattleBtn.isEnabled = ValidParty;
					StartRandomBattleBtn.isEnabled = ValidParty;
					if(ValidParty)
					{
						StartFriendLabel.color = Color.white;
						StartFriendIcon.color = Color.white;
						StartRandomLabel.color = Color.white;
						StartRandomIcon.color = Color.white;
					}
					else
					{
						StartFriendLabel.color = dampen;
						StartFriendIcon.color = dampen;
						StartRandomLabel.color = dampen;
						StartRandomIcon.color = dampen;
					}
					break;
				}
			// Tutorial mode: friend battle is always off and dimmed, and only random match follows
			// the party check, which is the button the hand cursor points at.
			case BUTTON_STATE.TUTORIAL:
				{
					StartFriendBattleBtn.isEnabled = false;
					StartRandomBattleBtn.isEnabled = ValidParty;
					if(ValidParty)
					{
						StartFriendLabel.color = dampen;
						StartFriendIcon.color = dampen;
						StartRandomLabel.color = Color.white;
						StartRandomIcon.color = Color.white;
					}
					else
					{
						StartFriendLabel.color = dampen;
						StartFriendIcon.color = dampen;
						StartRandomLabel.color = dampen;
						StartRandomIcon.color = dampen;
					}
					break;
				}
		}
	}
	#endregion

	#region public methods
	public override void Hide()
	{
		if( IsWaiting )
		{
			return;
		}
		if( m_IsTutorial )
		{
			return;
		}
		// Hands the party container back to QuestManager before the window itself is hidden.
		QuestManager.Instance.HoldQuestPartyContainer();
		base.Hide();
	}

	public void StartFriendBattle()
	{
		if( IsWaiting )
		{
			return;
		}

		Dictionary<string, object> data = new Dictionary<string, object>();

		// When isShowReadyButton is set, the friend popup receives actions that destroy and reload
		// this party widget. The keys "LoadParty" and "DestoryParty" must match the ones
		// PopupPvpSelect_F reads.
		if(PvPSystem.Instance.isShowReadyButton == true)
		{
			Action loadReadyButtonAction = () =>
			{
				LoadPartyHolder();
			};
			data.Add("LoadParty", loadReadyButtonAction);
			data.Add("DestoryParty" , new Action(DestroyPartyWidget));
		}

		// The rental deck is added only when one is selected.
		if(WQPC.SelectedRentalDeck != null)
		{
			data.Add("RentalDeck", WQPC.SelectedRentalDeck);
		}

		UIManager.ShowModal("PopupPvPSelect_F", data, null);
	}

	public void StartRandomMatch()
	{
		if ( IsWaiting )
		{
			return;
		}

		{
			// Example: with Life 4 and NeedStamina 5, this opens the refill popup with this same
			// method as its SuccessCB and stops here.
			if(DataAgent.Instance.Life < PvPSystem.Instance.PvPStageDataObject.NeedStamina)
			{
				CallStaminaRefillPopup(StartRandomMatch);
				return;
			}


			if (PvPSystem.Instance.isShowReadyButton == true)
			{

				// When isShowReadyButton is set, the widget is destroyed before the battle-ready
				// modal opens and rebuilt by that modal's close callback below.
				DestroyPartyWidget();
			}
			
			PvPSystem.PvPInfo.CurrentPvPType = PvPInfomation.PvPType.BATTLE_ARENA;
			Dictionary<string, object> data = new Dictionary<string, object>();
			data.Add("JoinType" , PvPInfomation.JOIN_TYPE.RANDOM_CREATE_ROOM);
			// Unlike the friend path, this key is added even when SelectedRentalDeck is null.
			data.Add("RentalDeck", WQPC.SelectedRentalDeck);

			UIManager.ShowModal("PopupPvPBattleReady", data, delegate (Dictionary<string, object> dict) {
				if (PvPSystem.Instance.isShowReadyButton == true)
				{
					LoadPartyHolder();
				}
			});
		}
	}

	private void DestroyPartyWidget()
	{
			if (WQPC != null)
		{
			try
			{
				// Destroys the WQPC game object, and the field keeps its reference afterwards.
				Destroy(WQPC.gameObject);
			}
			catch (Exception e)
			{
				Debug.LogError("破棄に失敗しました！ " + e.Message);
			}
		}	
	}


	private void CallStaminaRefillPopup(Action RefillSuccessCB)
	{
		Dictionary<string, object> data = new Dictionary<string, object>();
		data.Add("SuccessCB", RefillSuccessCB);
		data.Add("HIDE", true);
		data.Add( "hideBanner", true );
		// SwipeReset is passed as the refill popup's close callback.
		UIManager.ShowModal("PopupRefillStamina", data,GestureManager.Instance.SwipeReset );	
	}

	public void Update()
	{
		// Runs every frame, so the start buttons follow party changes made after Initialize.
		SetupButtons();
		if( m_IsTutorial )
		{
			// Example: with a baseline of 1, opening the refill popup makes the count 2 and the
			// overlay closes once; when the count returns to 1, the hand cursor is shown again.
			if( !m_TutorialOverLayChanged && m_ModalNum != UIManager.GetModalCount() )
			{
				UIManager.CloseOverlay("TutorialOverlay");
				m_TutorialOverLayChanged = true;
			}
			else if( m_TutorialOverLayChanged && m_ModalNum == UIManager.GetModalCount() )
			{
				ShowHand();
				m_TutorialOverLayChanged = false;
			}
        }
	}

	private void SetLobiView()
	{
		// Recording with mic: ROOT, MIKE and CHECK show and REC hides. Recording without mic:
		// ROOT, REC and CHECK show. Neither: only ROOT and REC show.
		if ( RecWrapper.Instance.IsLobiRec &&
			RecWrapper.Instance.IsLobiMic )
		{
			//ルートオン(マイクオン)
			m_lobiButtonList[(int)LOBI_BUTTON.ROOT].SetActive(true);
			m_lobiButtonList[(int)LOBI_BUTTON.REC].SetActive(false);
			m_lobiButtonList[(int)LOBI_BUTTON.MIKE].SetActive(true);
			m_lobiButtonList[(int)LOBI_BUTTON.CHECK].SetActive(true);
		}
		else if (RecWrapper.Instance.IsLobiRec && !RecWrapper.Instance.IsLobiMic)
		{
			//ルートオン(マイクオフ)
			m_lobiButtonList[(int)LOBI_BUTTON.ROOT].SetActive(true);
			m_lobiButtonList[(int)LOBI_BUTTON.REC].SetActive(true);
			m_lobiButtonList[(int)LOBI_BUTTON.MIKE].SetActive(false);
			m_lobiButtonList[(int)LOBI_BUTTON.CHECK].SetActive(true);
		}
		else
		{
			//オフ
			m_lobiButtonList[(int)LOBI_BUTTON.ROOT].SetActive(true);
			m_lobiButtonList[(int)LOBI_BUTTON.REC].SetActive(true);
			m_lobiButtonList[(int)LOBI_BUTTON.MIKE].SetActive(false);
			m_lobiButtonList[(int)LOBI_BUTTON.CHECK].SetActive(false);
		}
	}
	public void OnTapLobi()
	{
		UIManager.ShowModal("PopupLobiSettings", null,
			delegate (Dictionary<string, object> x) {
				// Re-reads the recording settings when the settings popup closes, so the buttons
				// reflect any change.
				SetLobiView();
			});
	}


	private void CheckTutorial()
	{

		if ( !m_IsTutorial )
		{
			return;
		}
		string message = UIManager.LocalizeKey( "ARENA_TUTORIAL_CONFIRM" );

		TutorialOverlayManager overlayTrophyManager = UIManager.ShowOverlay( "TutorialOverlay" ).GetComponent<TutorialOverlayManager>();
		overlayTrophyManager.ShowMessage( message, TutorialOverlayManager.Middle, true );
		// Tapping the message replaces it with the hand cursor on the random match button.
		overlayTrophyManager.OnTap = () =>
		{
			UIManager.CloseOverlay("TutorialOverlay");
			ShowHand();
		};
	}

	private void ShowHand()
	{
		TutorialOverlayManager overlayTrophyManager = UIManager.ShowOverlay( "TutorialOverlay" ).GetComponent<TutorialOverlayManager>();
		// The hand sits at a fixed offset of 85 right and 65 down from the random button's local
		// position.
		var _pos = StartRandomBattleBtn.transform.localPosition + new Vector3( 85f, -65f, 0 );
		overlayTrophyManager.ShowCursor( _pos, TutorialOverlayManager.Hand );
	}

	public void OnTapCaution()
	{
		Dictionary<string, object> data = new Dictionary<string, object>();
		data.Add( "url", APIAgent.Instance.GetUrl( APIAgent.URL.URL_PVP_INFO ) + "?type=4" );
		data.Add( "title", UIManager.LocalizeKey( "PVP_ARENA_HELP" ) );
		UIManager.ShowModal("ModalWebWindow", data);
	}
	#endregion

	#region private methods
	public void OnTapBattleHistory()
	{
		UIManager.ShowModal("ModalArenaHistory");
	}
	#endregion
}
