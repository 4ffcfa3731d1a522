/*
 * Runs the party-editing window. A drum-roll monster list (DRVMonster) holds the chosen members in
 * SelectedListItem, and UpdateSelectedIcons redraws the large and mini party icons and the
 * eight-slot ability grid per member from that array. Initialize points static MonsterManager
 * hooks at this window, builds the icons and, when the artifact deck is enabled, the artifact slot
 * widgets and list, and may start a tutorial coroutine that blocks input through isTutorialBlock.
 * Saving goes through UpdateParty, which writes the selection into MonsterManager's party list and
 * then sends or reserves an API call that ends in Success or Fail. Hide chooses between closing at
 * once, dropping edits or asking to save, based on dirty flags and edit mode. An advent-boss hint
 * sub-pop can cover the list area, and while its window reports locked it blocks closing and taps.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

public class WindowMonsterPartyEdit : UIWindow
{
	/// <summary>
	/// When m_EditMode equals this value every slot is edited freely. Any other m_EditMode is
	/// treated by UpdateParty as the index of the one slot that receives the monster from
	/// AddedToIndex.
	/// </summary>
	protected const int MultipleEditMode = 5;
	/// <summary>
	/// Hide compares TutorialState with this value. When they are equal it only turns ListGlow off
	/// and leaves the window open.
	/// </summary>
	public const int TutorialEndState = 2;
	/// <summary>
	/// Ability icon slots reserved per party member. abilityIcons is a flat array addressed as
	/// memberIndex * 8 + slot, so member 2 owns entries 16 to 23.
	/// </summary>
	private const int iconNum = 8;
	/// <summary>
	/// Ability icons visible at one time per member. Slots 0 to 3 and 4 to 7 of each member's block
	/// take turns fading in and out.
	/// </summary>
	private const int showIconNum = 4;

	/// <summary>
	/// Selects which half of a member's eight ability icons the fade loop works on. UNTIL_REBIRTH
	/// is the first four slots and FROM_EX the last four.
	/// </summary>
	private enum ABILITY_TYPE
	{
		// ０次覚醒まで
		TYPE_UNTIL_REBIRTH,
		// EX
		TYPE_FROM_EX
	}

	public enum TAB_TYPE
	{
		MONSTER,
		ARTIFACT
	}

	/// <summary>
	/// Zero-based index of the party being edited; titles show it plus one.
	/// </summary>
	protected int m_EditedParty;
	/// <summary>
	/// Either MultipleEditMode or a slot index; see UpdateParty.
	/// </summary>
	protected int m_EditMode;
	/// <summary>
	/// Current tab. Initialize forces MONSTER whenever the artifact deck is disabled.
	/// </summary>
	protected TAB_TYPE m_tabType;

	[SerializeField]
	protected GameObject OrgDrumViewObject;
	[SerializeField]
	protected UILabel SortStatus;
	[SerializeField]
	protected DrumRollViewMonster DRVMonster;
	[SerializeField]
	protected UIWrapContent DRVWrap;
	[SerializeField]
	protected GameObject ProceedButton;
	[SerializeField]
	protected List<GameObject> SelectedIcons;
	[SerializeField]
	protected List<GameObject> SelectedMiniIcons;
	[SerializeField]
	protected List<GameObject> SelectedMiniArtifactIcons;

	[SerializeField]
	private UIPanel		ScrollPanel;
	[SerializeField]
	private Animation	animation;
	[SerializeField]
	private GameObject	TopGlow;
	[SerializeField]
	private GameObject	ListGlow;
	[SerializeField]
	private UILabel PartyTitle;
	[SerializeField]
	private UILabel AbilityTitle;
	[SerializeField]
	private GameObject AbilityNewObj;
	[SerializeField]
	private AbilityIcon[] abilityIcons;
	[SerializeField]
	private GameObject	afBalloon;
	[SerializeField]
	private List<UIButton> buttonList;

	#region For Wrap
	[Header("### For Wrap")]
	[SerializeField] protected GameObject m_wrap;
	[SerializeField] protected GameObject m_wrapMonsterList;
	[SerializeField] protected GameObject m_wrapArtifactList;
	[SerializeField] protected Vector3[] m_wrapPositionSetting;
	/// <summary>
	/// Chosen in Initialize from m_wrapPositionSetting[0] or [1]. AbilityGrepList applies it again
	/// to each rebuilt drum view.
	/// </summary>
	private Vector3 m_wrapPosition = Vector3.zero;
	#endregion

	#region SubPop
	[Header("##### SubPop")]
	[SerializeField] private GameObject m_subPopAdventBossCapture;
	[SerializeField] private GameObject m_rootWidgetAdventBossCapture;
	[SerializeField] private UIPanel[] m_relatedSubPopAdventBossPanel;
	[SerializeField] private UIScrollView m_sclViewSubPopAdventBoss;
	[SerializeField] private GameObject m_btnSubPopAdventBoss;
	[SerializeField] private UITexture m_texSubPopAdventBoss;
	[SerializeField] private GameObject m_newSubPopAdventBoss;
	[SerializeField] private GameObject m_guildWarMark;
	#endregion

	/// <summary>
	/// World stage id passed in by the caller. When it and m_ordealMonsterId are both positive, the
	/// advent-boss hint button is shown.
	/// </summary>
	private int		m_stageId;

	private int		m_ordealMonsterId;

	private List<MonsterIcon> MonsterIcons;
	private List<MonsterIcon> MonsterMiniIcons;
	/// <summary>
	/// isOpen becomes true once in Update, on the first frame the open animation has stopped after
	/// having been seen playing.
	/// </summary>
	private bool isOpen;
	private bool isAnimation;
	/// <summary>
	/// Set while a tutorial coroutine runs. It makes the sort popups and Hide return at once.
	/// </summary>
	private bool isTutorialBlock;
	/// <summary>
	/// Tutorial coroutines set this before a party API call and poll it each frame until
	/// CBRDUpdateSuccess clears it.
	/// </summary>
	private bool isPartyUpdateRequest;

	/// <summary>
	/// True during the transfer-skill tutorial. It blocks sort popups and Hide until
	/// PartyEditTutorialTrans ends.
	/// </summary>
	private bool m_transTutorial;

	/// <summary>
	/// Read from "SaveImmediately" in the window data. When true UpdateToAPI calls the API at once,
	/// otherwise it only reserves the call.
	/// </summary>
	private bool m_saveImmediately;

	private TutorialOverlayManager TOM;

	private int TutorialState;

	private Texture NonSelectedIcon;

	/// <summary>
	/// Decided in Awake, before Initialize. It picks which key ShowMonsterInfo and the list
	/// long-press callback pass to the monster modal.
	/// </summary>
	private bool m_isTutorialStage3;

	private ABILITY_TYPE m_AbilityType;
	/// <summary>
	/// Set by ResetAbilityAnim. While true, _AbilityAnim starts nothing and running tweens force
	/// alpha 1. The pending _waitAbilityAnimComp clears it and restarts the fade from the first
	/// half.
	/// </summary>
	private bool m_IsResetAbilityIcon;

	/// <summary>
	/// Guards OnReleaseSelectedIcons against running again while a release is still being handled.
	/// </summary>
	private bool IsLock;

	/// <summary>
	/// Seconds that split a tap from a long press on a party icon. A release at or under 0.6 s
	/// counts as a tap. Holding longer lets Update open the monster information modal.
	/// </summary>
	private float longPressDuration = 0.6f;

	private float pressedTime;
	private bool isPressing;
	private int	pressedIndex;

	private float releasedTime;
	private float pressDuration;

	/// <summary>
	/// Glow widgets added for tutorial hints; RemoveGlowIcons destroys any that still exist.
	/// </summary>
	private List<GameObject> GlowIconList;
	/// <summary>
	/// Last sort behaviour seen. When MonsterManager.CurrentBehaviour differs, Update refreshes the
	/// sort label and the party icons.
	/// </summary>
	private MonsterManager.MONSTER_SORT_BEHAVIOUR LastBehaviour;

	/// <summary>
	/// When true, Hide skips every dirty check and closes through base.Hide. UpdateParty, Success
	/// and PopupSaveParty set it.
	/// </summary>
	private bool UseBaseHide;

	/// <summary>
	/// The advent-boss sub-pop is loaded on first open and then reused. RemoveSubPopBossCapture
	/// destroys it.
	/// </summary>
	private UIBase m_loadedSubPopWidget;

	#region FOR_ARTIFACT
	[Header("### For Artifact tab")]
	[SerializeField]
	private GameObject m_artifactTabButton;
	[SerializeField]
	private GameObject m_mainButton;
	[SerializeField]
	private UILabel m_labelArtifactPartyTitle;
	[SerializeField]
	private GameObject m_artifactNoHaveObj;
	[SerializeField]
	private ScrollViewSystem ViewSystem;
	[SerializeField]
	private UIPanel m_scrollBarPanel;
	[SerializeField]
	private GameObject ArtifactSlotPosObj;
	[SerializeField]
	private GameObject AfMiniSlotPosObj;

	/// <summary>
	/// Artifact category filter for the list; 0 shows every category.
	/// </summary>
	private int m_selAfGrepCategory;
	private WidgetArtifactSlot artifactSlot;
	private WidgetArtifactSlot artifactMiniSlot;
	/// <summary>
	/// Points at UpdateSlot. It is handed to the slot widget and to each list icon. A non-negative
	/// argument is a list index, and a negative one encodes a deck slot as -(slot + 1).
	/// </summary>
	private System.Action<int> updateSlotCallback;
	/// <summary>
	/// Set once the artifact list has been built. HideArtifact then marks the user's artifacts as
	/// read.
	/// </summary>
	private bool m_isWatchArtifactList;
	/// <summary>
	/// Filled on first read of UsrAfList and kept for the rest of the window's life.
	/// </summary>
	private List<UserArtifactData> m_usrAfList;
	private System.Action<int> tapCallBack;
	#endregion


	/// <summary>
	/// Read from the window data under "PowerUpDic" on every access and not cached, so it can be
	/// null when the caller gave none. ShowMonsterInfo checks for that.
	/// </summary>
	private System.Collections.Generic.Dictionary<int, MonsterPowerUp> PowerUpDic
	{
		get
		{
			return GetData<System.Collections.Generic.Dictionary<int, MonsterPowerUp>>("PowerUpDic");
		}
	}

	public int TutorialStateInfo
	{
		get
		{
			return TutorialState;
		}
	}

	// Use this for initialization
	void Awake()
	{
		// Stage-3 tutorial mode needs the party hint flag, DungeonID 3, and fewer than 12 owned
		// monsters. Example: 11 monsters gives true, and 12 gives false.
		m_isTutorialStage3 = false;

		if( DataAgent.Instance.ShowPartyHint && QuestManager.Instance.DungeonID == 3 )
		{
			Dictionary<int, userMonsterData> userMonsterDatas = masterDataManager.Instance.userMonster.GetUserMonsterDataList();

			if( userMonsterDatas.Count < 12 )
			{
				m_isTutorialStage3 = true;
			}
		}

		// Static hook that MonsterManager calls for a press on a list icon. The closure captures
		// this window. After the modal closes it resyncs and rebuilds only when the modal returned
		// "RequiresMonsterUpdate", and it passes "SkinChanged" on to this window's return data.
		MonsterManager.monsterIconOnPress = (UIMonsterData uimd) =>
		{
			Dictionary<string, object> widgetData = new Dictionary<string, object>();
			widgetData.Add("monster:userMonsterData", uimd.data);
			widgetData.Add("IsPartyEdit", DRVMonster.IsPartyDataGetDirty());
			if( m_isTutorialStage3 )
			{
				widgetData.Add("QuestPartyEditTutorialStage3", this);
			}
			else
			{
				widgetData.Add("QuestPartyEdit", this);
			}
			UIManager.ShowModal("ModalMonsterInformation", widgetData, (Dictionary<string, object> dict) =>
			{
				if( DRVMonster != null && dict.ContainsKey("RequiresMonsterUpdate") )
				{
					DRVMonster.SyncSelectedData();
					UpdateSelectedIcons();
					UpdateMonsterDataList();
				}

				if( UIUtil.GetData<bool>(dict, "SkinChanged", false) )
				{
					AddToReturnData("SkinChanged", true);
				}
			});
		};
	}

	public override void Initialize(Dictionary<string, object> data, System.Action<Dictionary<string, object>> cb)
	{
		base.Initialize(data, cb);

		// Clears save callbacks that an earlier window may have left set.
		MonsterManager.SetPartySaveSuccessCallback(null);
		MonsterManager.SetPartySaveFaildCallback(null);

		UseBaseHide = false;
		// Buttons start enabled. The transfer-skill tutorial branch below disables them again.
		ButtonListEnableSet(true);

		// Both keys must be present: indexing a Dictionary with a missing key throws, and the cast
		// requires boxed ints.
		m_EditedParty = (int)m_data["CurrentEditParty"];
		m_EditMode = (int)m_data["EditMonsterMode"];
		m_tabType = UIUtil.GetData<TAB_TYPE>(data, "tabType", TAB_TYPE.MONSTER);
		if( !Singleton<ArtifactManager>.Instance.IsEnableDeck() )
		{
			m_tabType = TAB_TYPE.MONSTER;
		}

		if (m_data.ContainsKey("SaveImmediately"))
		{
			m_saveImmediately = (bool)m_data["SaveImmediately"];
		}

		m_stageId = UIUtil.GetData<int>(m_data, "StageId", 0);
		m_ordealMonsterId = UIUtil.GetData<int>(m_data, "OrdealMonsterId", 0);
		bool isNewSubPop = false;
		// The hint button appears only when both ids are positive. Its NEW badge stays until
		// OnTapAdventHint first loads the sub-pop and stores SUBPOP_ADVBOSS_NEW_SHOWED.
		if( m_stageId > 0 && m_ordealMonsterId > 0 )
		{
			m_btnSubPopAdventBoss.SetActive( true);
			MonsterManager.SetMonsterIconTexture( m_ordealMonsterId, m_texSubPopAdventBoss);
			if( TeldevoPrefs.GetInt( TeldevoPrefs.GKEY.SUBPOP_ADVBOSS_NEW_SHOWED) == 0 )
			{
				isNewSubPop = true;
			}
		}
		else
		{
			m_btnSubPopAdventBoss.SetActive( false);
		}
		m_subPopAdventBossCapture.SetActive( false);
		m_newSubPopAdventBoss.SetActive( isNewSubPop);


		// These properties must be set before DRVMonster.Setup below. AbilityGrepList sets them
		// again on each new drum view.
		DRVMonster.PartyNumber = m_EditedParty;
		DRVMonster.EditMode = m_EditMode;
		DRVMonster.ParentWindow = this;
		DRVMonster.PowerUpDic = PowerUpDic;
		DRVMonster.WorldStageId = m_stageId;
		m_transTutorial = false;

		MonsterManager.SetMonsterInformationCallback(false, this);

		// MonsterManager's save request is routed to PopupSaveParty, and a touch on a list icon to
		// the drum view's UpdateSelectList. AbilityGrepList re-points the touch hook each time it
		// replaces DRVMonster.
		System.Action PartySaveCallback = PopupSaveParty;
		MonsterManager.SetPartySaveCallback(PartySaveCallback);
		MonsterManager.monsterIconOnTouch = DRVMonster.UpdateSelectList;

		SetPanelDepthByParent(ScrollPanel, 1);

		isOpen = false;
		isAnimation = false;

		// set the last behaviour so no remove
		// will be called in update

		LastBehaviour = MonsterManager.CurrentBehaviour;

		UpdateSortLabel();

		AbilityTitle.text = UIManager.LocalizeKey("PARTY_EDIT_ABISORT");

		AbilityNewObj.SetActive(TeldevoPrefs.GetInt(TeldevoPrefs.GKEY.MONSTER_GREP_NEW) == 0);

		// Creates MonsterIcons and MonsterMiniIcons. UpdateSelectedIcons and the ability animation
		// index into them, so this must come first.
		PrepareSelectIcons();

		// Fill Party Name
		PartyTitle.text = string.Format(PartyTitle.text, (m_EditedParty + 1));

		DRVMonster.Setup();
		initArtifact();

		// Starts the list only after the open animation has finished; see _WaitToFillIcons.
		StartCoroutine(_WaitToFillIcons());

		// The spinner shown for the monster tab is closed by _WaitToFillIcons once the drum view
		// has begun.
		switch(m_tabType)
		{
		case TAB_TYPE.MONSTER:
			m_wrapMonsterList.SetActive(true);
			m_wrapArtifactList.SetActive(false);
            // when transitioning from world map, need to show Spinner to indicate that we are entering updating state
            UIManager.ShowOverlay("Spinner");
			break;
		case TAB_TYPE.ARTIFACT:
			m_wrapMonsterList.SetActive(false);
			m_wrapArtifactList.SetActive(true);
			break;
		default : break;
		}

		UpdateSelectedIcons();

		// With the artifact deck enabled, the slot widgets are always built, the list is built
		// only when opening on the artifact tab, and the list sits at the second preset position.
		// Otherwise the artifact tab is hidden and the position depends on whether the hint button
		// is shown.
		if( Singleton<ArtifactManager>.Instance.IsEnableDeck() )
		{
			loadArtifactSlot();
			switch(m_tabType)
			{
			case TAB_TYPE.MONSTER:
				break;
			case TAB_TYPE.ARTIFACT:
				this.initTabArtifact();
				break;
			default : break;
			}
			m_wrapPosition = m_wrapPositionSetting[1];
		}
		else
		{
			m_artifactTabButton.SetActive(false);
			if( m_btnSubPopAdventBoss.activeSelf )
			{
				m_wrapPosition = m_wrapPositionSetting[1];
			}
			else
			{
				m_wrapPosition = m_wrapPositionSetting[0];
			}
		}

		{
			// Tutorial dispatch, checked in order. With the party hint on and DungeonID 3, more
			// than 12 monsters ends the sub-tutorial at once; otherwise, when opened from the
			// world map, it starts stage 3. The next balloon stage from the world map starts stage
			// 7. The transfer-skill stage starts that tutorial with buttons off. With the hint
			// off, a guild-war sub-tutorial may open instead, or the artifact help is shown once.
			UIBase currentUI = UIManager.CurrentScreen();
			int _nextStageBalloonId = masterDataManager.Instance.missionCmBalloonStageId + 1;
			if( DataAgent.Instance.ShowPartyHint )
			{
				if( QuestManager.Instance.DungeonID == 3 )
				{
					Dictionary<int, userMonsterData> userMonsterDatas = masterDataManager.Instance.userMonster.GetUserMonsterDataList();

					if( userMonsterDatas.Count > 12 )
					{
						FinishSubTutorial();

						if( DataAgent.Instance.ShowPartyHint )
						{
							DataAgent.Instance.ShowPartyHint = false;
						}
					}
					else if( null != currentUI && typeof(ScreenWorldMap) == currentUI.GetType() )
					{
						StartCoroutine(PartyEditTutorialStage3());
					}
				}
				else if( QuestManager.Instance.DungeonID == _nextStageBalloonId
					&& null != currentUI && typeof(ScreenWorldMap) == currentUI.GetType() )
				{
					StartCoroutine(PartyEditTutorialStage7());
				}
				else if( TutorialManager.Instance.NeedTransSkillTutorial()
					&& QuestManager.Instance.DungeonID == masterDataManager.Instance.transSkillTutorialStageId)
				{
					m_transTutorial = true;
					ButtonListEnableSet( false);
					StartCoroutine(PartyEditTutorialTrans());

				}
			}
			else
			{
				if (!(GuildWarManager.InGuildWar && PopupGuildWarParty.CheckAndOpenSubTuto()))
				{
					if (TeldevoPrefs.GetInt(TeldevoPrefs.GKEY.ARTIFACT_TUTORIAL_DISP) == 0 && Singleton<ArtifactManager>.Instance.IsEnableDeck())
					{
						ShowArtifactTutorial();
					}
				}
			}
		}

		// AbilityAnimTrans starts the endless ability fade loop, which reschedules itself every
		// second.
		m_wrap.transform.localPosition = m_wrapPosition;
		AbilityAnimTrans();
		UIUtil.SetActive(m_guildWarMark, GuildWarManager.InGuildWar);
	}

	/// <summary>
	/// Waits two frames, then until the open animation stops, then one more frame. Only after that
	/// does it close the spinner, fill the drum view and sort its wrap content by scroll position.
	/// </summary>
	private IEnumerator _WaitToFillIcons()
	{
		yield return new WaitForEndOfFrame();
		yield return new WaitForEndOfFrame();
		while (IsAnimationPlaying()) yield return new WaitForEndOfFrame();
		yield return new WaitForEndOfFrame();
		UIManager.CloseOverlay("Spinner");
		DRVMonster.Begin();
		DRVWrap.SortBasedOnScrollMovement();
	}

    /// <summary>
    /// Clears the static ability filter and grep state in MonsterManager so they do not carry into
    /// the next screen.
    /// </summary>
    public override void OnFinal()
    {
		RemoveSubPopBossCapture();
        MonsterManager.setForceAbilityGrep(false);
        MonsterManager.ClearGrepData();
        base.OnFinal();
    }

	/// <summary>
	/// Called when the monster modal closes without a monster update. It refreshes only when weapon
	/// data is dirty; the argument true is passed on to IsDirtyUserWeaponData.
	/// </summary>
	public void NoticeMonsterInfoClosed()
	{
		if (Singleton<WeaponManager>.Instance.IsDirtyUserWeaponData(true))
		{
			this.UpdateSelectedIcons();
			this.UpdateMonsterDataList();
		}
	}

	/// <summary>
	/// Ignored during tutorials and while a save is in flight (TemporaryBlock). The list is rebuilt
	/// only when the popup returns "GO".
	/// </summary>
	public void OpenSortPopup()
	{
		if( isTutorialBlock ) return;
		if( m_transTutorial ) return;

		if( DataAgent.Instance.TemporaryBlock ) return;

		GameSoundManager.Instance.playSE(GameSoundManager._SOUND_SE._SOUND_SE_OK, false, false, 3);

		Dictionary<string, object> widgetData = new Dictionary<string, object>();

		UIManager.ShowModal("PopupSortSettings", widgetData, (Dictionary<string, object> dict) => {
			if( dict.ContainsKey("GO") )
			{
				UpdateMonsterDataList ();
			}
		});
	}

	/// <summary>
	/// Opening this popup clears the ability-filter NEW badge and stores MONSTER_GREP_NEW so it
	/// stays hidden later.
	/// </summary>
	public void OpenAbilitySortPopup()
	{
		if( isTutorialBlock ) return;
		if( m_transTutorial ) return;

		if( DataAgent.Instance.TemporaryBlock ) return;

		GameSoundManager.Instance.playSE(GameSoundManager._SOUND_SE._SOUND_SE_OK, false, false, 3);

		Dictionary<string, object> widgetData = new Dictionary<string, object>();

		if( AbilityNewObj.activeSelf )
		{
			TeldevoPrefs.SetInt(TeldevoPrefs.GKEY.MONSTER_GREP_NEW, 1);
			TeldevoPrefs.Save();
			AbilityNewObj.SetActive(false);
		}

		UIManager.ShowModal("PopupViewSettings", widgetData, (Dictionary<string, object> dict) => {
			if( dict.ContainsKey("GO") )
			{
				UpdateMonsterDataList ();
			}
		});
	}

	/**
	 * Tapping on tab
	 */

	public void OnTapTabMonster()
	{
		this.SwitchTab(TAB_TYPE.MONSTER);
	}
	public void OnTapTabArtifact()
	{
		this.SwitchTab(TAB_TYPE.ARTIFACT);
	}
	/// <summary>
	/// The artifact case hides the drum view and lets initTabArtifact swap the wrap roots and build
	/// the list on first use. The monster case swaps them back.
	/// </summary>
	private void SwitchTab(TAB_TYPE _tabType)
	{
		switch(_tabType)
		{
		case TAB_TYPE.MONSTER:
			m_wrapMonsterList.SetActive(true);
			m_wrapArtifactList.SetActive(false);
			DRVMonster.gameObject.SetActive(true);
			break;
		case TAB_TYPE.ARTIFACT:
			DRVMonster.gameObject.SetActive(false);
			this.initTabArtifact();
			break;
		default :
			break;
		}
		m_tabType = _tabType;
	}

	/// <summary>
	/// ValidCheck stops saving an empty first party. UpdateParty is called with AddedToIndex left
	/// at -1.
	/// </summary>
	public void OnClickProceed()
	{
		if( DataAgent.Instance.TemporaryBlock ) return;
		if (!this.ValidCheck())
		{
			return;
		}

		GameSoundManager.Instance.playSE(GameSoundManager._SOUND_SE._SOUND_SE_OK, false, false, 3);
		UpdateParty(m_EditedParty);
		DataAgent.Instance.ShowPartyHint = false;
	}

	/// <summary>
	/// Walks MonsterIcons.Count slots and reads SelectedListItem at the same index, so that array
	/// must be at least as long. Each slot gets a new UIMonsterData, so PARTY_SELECT and
	/// EntryLimitType are set on a copy and not on the entry the drum view holds. Empty slots get a
	/// BLANK icon. The press trigger is rebuilt either way.
	/// </summary>
	public void UpdateSelectedIcons(bool _fromMonstericon = false)
	{
		for( int index = 0; index < MonsterIcons.Count; index += 1 )
		{
			UIMonsterData uimonster = (UIMonsterData)DRVMonster.SelectedListItem[index];
			if( uimonster != null )
			{
				UIMonsterData new_uimonster = new UIMonsterData();
				new_uimonster.data = uimonster.data;
				new_uimonster.baseData = uimonster.baseData;
				new_uimonster.IconState = UIMonsterData.ICON_STATE.PARTY_SELECT;
				// Fill in the quest entry limit
				new_uimonster.EntryLimitType = QuestManager.Instance.CheckEntryLimitMonster(new_uimonster.data.MonsterId , m_stageId);
				MonsterIcons[index].UpdateData(new_uimonster, PowerUpDic);
				// Mini icons receive no power-up dictionary.
				this.MonsterMiniIcons[index].UpdateData(new_uimonster, null);
				ResetCallBack(index);
			}
			else
			{
				UIMonsterData new_uimonster = new UIMonsterData();
				new_uimonster.IconState = UIMonsterData.ICON_STATE.BLANK;
				MonsterIcons[index].UpdateData(new_uimonster, PowerUpDic);
				this.MonsterMiniIcons[index].UpdateData(new_uimonster, null);
				ResetCallBack(index);
			}
			this.setAbilityIcons(index, uimonster);
		}
		// Passing true also restarts the ability fade from the first half so new icons appear at
		// once.
		if (_fromMonstericon) {
			ResetAbilityAnim ();
		}
	}

	/// <summary>
	/// Fills member index's eight ability slots in a fixed order: awakening ability, soul ability,
	/// EX secret ability, rebirth ability, EX ability. Each one present takes the next free slot,
	/// so at most five of the eight are used. Example: index 1 with only the awakening and rebirth
	/// abilities sets entries 8 and 9, and 10 to 15 stay empty.
	/// </summary>
	public void setAbilityIcons(int index, UIMonsterData uimonster)
	{
		int base_index = index*iconNum;
		// All eight slots are cleared first, so removed or empty members leave no stale icons.
		for (int i = 0; i < iconNum; i++) {
			this.abilityIcons [base_index + i].SetEmpty ();
		}

		if (uimonster == null) {
			return;
		}

		// A missing master record leaves the slots empty.
		monsterMasterData mmd = masterDataManager.Instance.getMonsterMasterData (uimonster.data.MonsterId);
		if (mmd == null) {
			return;
		}

		// ０次覚醒スキル
		bool open_ability1 = MonsterManager.IsAbilityUnlocked (uimonster.data.UserMonsterId, uimonster.data.MonsterId, mmd.AbilityId);
		// EXスキル
		bool open_secret_ability1 = MonsterManager.IsAbilityUnlocked (uimonster.data, mmd.SecretAbilityId1);
		// ソウルスキル
		AbilityTable.AbilityData soul_ability_mast = masterDataManager.Instance.getSoulAbilityMasterData(mmd.SoulAbilityGroupId, uimonster.data.Souls);
		// 転生後アビリティ
		bool open_rebirth_abiliy = mmd.RebirthAbilityId > 0;
		// EXアビテ
		bool open_ex_ability = uimonster.data.ExAbilityId > 0;

		if (open_ability1) {
			AbilityTable.AbilityData mast = MasterDataAssets.GetAbilityRecord (mmd.AbilityId);
			if (mast != null) {
				this.abilityIcons [base_index].SetAbilityIcon (mast.AbilityId);
				base_index += 1;
			}
		}
		if (soul_ability_mast != null) {
			AbilityTable.AbilityData mast = MasterDataAssets.GetAbilityRecord (soul_ability_mast.AbilityId);
			if (mast != null) {
				this.abilityIcons [base_index].SetAbilityIcon (mast.AbilityId);
				base_index += 1;
			}
		}
		if (open_secret_ability1) {
			AbilityTable.AbilityData mast = MasterDataAssets.GetAbilityRecord (mmd.SecretAbilityId1);
			if (mast != null) {
				this.abilityIcons [base_index].SetAbilityIcon (mast.AbilityId);
				base_index += 1;
			}
		}
		if (open_rebirth_abiliy) {
			AbilityTable.AbilityData mast = MasterDataAssets.GetAbilityRecord (mmd.RebirthAbilityId);
			if (mast != null) {
				this.abilityIcons [base_index].SetAbilityIcon (mast.AbilityId);
				base_index += 1;
			}
		}
		if (open_ex_ability) {
			AbilityTable.AbilityData mast = MasterDataAssets.GetAbilityRecord (mmd.ExAbilityId);
			if (mast != null) {
				this.abilityIcons [base_index].SetAbilityIcon (mast.AbilityId);
				base_index += 1;
			}
		}
	}

	/// <summary>
	/// Applies the same five tests as setAbilityIcons and reports whether more than four icons
	/// exist. With five kinds at most, this is true only when all five are present, and only then
	/// does that member take part in the fade loop. Out-of-range and empty slots return false.
	/// </summary>
	bool ShowMoreAbilityIcon(int _index)
	{
		if( _index < 0 || DRVMonster.SelectedListItem.Length <= _index)
		{
			return false;
		}
		UIMonsterData uimonster = (UIMonsterData)DRVMonster.SelectedListItem[_index];
		if( uimonster == null || uimonster.data == null)
		{
			return false;
		}

		if (uimonster == null) {
			return false;
		}

		monsterMasterData mmd = masterDataManager.Instance.getMonsterMasterData (uimonster.data.MonsterId);
		if (mmd == null) {
			return false;
		}

		// ０次覚醒スキル
		bool open_ability1 = MonsterManager.IsAbilityUnlocked (uimonster.data.UserMonsterId, uimonster.data.MonsterId, mmd.AbilityId);
		// EXスキル
		bool open_secret_ability1 = MonsterManager.IsAbilityUnlocked (uimonster.data, mmd.SecretAbilityId1);
		// ソウルスキル
		AbilityTable.AbilityData soul_ability_mast = masterDataManager.Instance.getSoulAbilityMasterData(mmd.SoulAbilityGroupId, uimonster.data.Souls);
		// 転生後アビリティ
		bool open_rebirth_abiliy = mmd.RebirthAbilityId > 0;
		// EXアビテ
		bool open_ex_ability = uimonster.data.ExAbilityId > 0;

		// This local count hides the class constant of the same name within this method.
		int iconNum = 0;
		if (open_ability1) iconNum += 1;
		if (open_secret_ability1) iconNum += 1;
		if (soul_ability_mast != null) iconNum += 1;
		if (open_rebirth_abiliy) iconNum += 1;
		if (open_ex_ability) iconNum += 1;
		return iconNum > showIconNum;
	}

	/// <summary>
	/// Shows slots 0 to 3 of every member at full alpha and hides slots 4 to 7. The flag it sets
	/// stops new fades, and the pending completion wait restarts the loop.
	/// </summary>
	void ResetAbilityAnim()
	{
		for (int _thidx = 0; _thidx < MonsterIcons.Count; ++_thidx)
		{
			int _startIndex = _thidx * iconNum;

			for (int _abiIdx = 0; _abiIdx < showIconNum; ++_abiIdx)
			{
				UIUtil.SetActive(abilityIcons[_startIndex + _abiIdx], true);
				abilityIcons[_startIndex + _abiIdx].SetAlpla( 1);
				UIUtil.SetActive(abilityIcons[_startIndex + _abiIdx + showIconNum], false);
				abilityIcons[_startIndex + _abiIdx + showIconNum].SetAlpla( 0f);
			}
		}
		m_IsResetAbilityIcon = true;
	}

	/// <summary>
	/// Flips between the two halves; AbilityAnimTrans calls it after starting each fade-out.
	/// </summary>
	void ChangeAbilityAnimType()
	{
		if(m_AbilityType == ABILITY_TYPE.TYPE_UNTIL_REBIRTH)
		{
			m_AbilityType = ABILITY_TYPE.TYPE_FROM_EX;
		}
		else if(m_AbilityType == ABILITY_TYPE.TYPE_FROM_EX)
		{
			m_AbilityType = ABILITY_TYPE.TYPE_UNTIL_REBIRTH;
		}
	}

	void AbilityAnimOpacity()
	{
		_AbilityAnim(0, 1, () => { AbilityAnimTrans(); } );
	}

	/// <summary>
	/// AbilityAnimTrans and AbilityAnimOpacity call each other through the completion wait, one
	/// second per step. Starting from UNTIL_REBIRTH: slots 0-3 fade out, the type flips, slots 4-7
	/// fade in, slots 4-7 fade out, the type flips back, slots 0-3 fade in, and so on.
	/// </summary>
	void AbilityAnimTrans()
	{
		_AbilityAnim(1, 0, () => { AbilityAnimOpacity(); } );
		ChangeAbilityAnimType();
	}

	/// <summary>
	/// Tweens alpha from _from to _to for the current half of every member that ShowMoreAbilityIcon
	/// accepts, activates that half and hides the other half. The completion wait is started even
	/// when no member qualifies, so the loop keeps ticking. If the reset flag is set it returns
	/// without starting a wait, which would end the loop had ResetAbilityAnim not left one pending.
	/// </summary>
	void _AbilityAnim(float _from, float _to, System.Action _comp)
	{
		if (m_IsResetAbilityIcon)
		{
			return;
		}

		float comp_time = 1f;

		for (int _thidx = 0; _thidx < MonsterIcons.Count; ++_thidx)
		{
			if( ShowMoreAbilityIcon(_thidx) == false)
			{
				continue;
			}

			int _startIndex = _thidx * iconNum;
			if( m_AbilityType == ABILITY_TYPE.TYPE_FROM_EX )
			{
				_startIndex += showIconNum;
			}

			for (int _abiIdx = 0; _abiIdx < showIconNum; ++_abiIdx)
			{
				// Declared inside the loop so each tween callback captures its own index.
				int _abiIndex = _startIndex + _abiIdx;
				StartItweenAnim(abilityIcons[_abiIndex].gameObject, _from, _to, comp_time, iTween.EaseType.linear,
				                (System.Single _v) => {
					if (abilityIcons != null && abilityIcons[_abiIndex] != null)
					{
						abilityIcons[_abiIndex].SetAlpla(m_IsResetAbilityIcon ? 1: _v);
					}
				});
				UIUtil.SetActive(abilityIcons[_abiIndex].gameObject, true);
				// The other half sits four slots away: above it while showing the first half,
				// below it while showing the second.
				UIUtil.SetActive(abilityIcons[(m_AbilityType == ABILITY_TYPE.TYPE_UNTIL_REBIRTH) ? _abiIndex + showIconNum: _abiIndex - showIconNum].gameObject, false);
			}
		}

		StartCoroutine(_waitAbilityAnimComp(_comp, comp_time));
	}

	/// <summary>
	/// After _time seconds it runs the next step, unless a reset came in meanwhile. In that case it
	/// clears the flag, returns to the first half and restarts with AbilityAnimTrans.
	/// </summary>
	IEnumerator _waitAbilityAnimComp(System.Action _comp, float _time)
	{
		yield return new WaitForSeconds( _time);

		if (_comp != null && !m_IsResetAbilityIcon)
		{
			_comp();
		}

		if (m_IsResetAbilityIcon)
		{
			m_IsResetAbilityIcon = false;
			m_AbilityType = ABILITY_TYPE.TYPE_UNTIL_REBIRTH;
			AbilityAnimTrans();
		}
	}

	/// <summary>
	/// iTween.ValueTo interpolates a number from _from to _to over _time seconds and passes each
	/// value to the onupdate callback. A null object or callback starts nothing.
	/// </summary>
	void StartItweenAnim(GameObject _obj, float _from, float _to, float _time, iTween.EaseType _easeType, System.Action<float> _update)
	{
		if (_obj == null || _update == null)
		{
			return;
		}
		iTween.ValueTo(_obj, iTween.Hash(
			"from", _from,
			"to",   _to,
			"time", _time,
			"easetype", _easeType,
			"onupdate", _update
			)
		);
	}

	/// <summary>
	/// Loads one party-select icon per SelectedIcons anchor and one per SelectedMiniIcons anchor,
	/// and moves both to the no-blur layer. Only the large icons get abilities turned off and press
	/// and release triggers.
	/// </summary>
	private void PrepareSelectIcons()
	{
		MonsterIcons = new List<MonsterIcon>();
		for( int idx = 0; idx < this.SelectedIcons.Count; idx += 1 )
		{
			GameObject monster_icon = MonsterManager.LoadMonsterIconPrefab(0, UIMonsterData.ICON_STATE.PARTY_SELECT, PowerUpDic);
			UIUtil.RecursiveLayerChange(monster_icon.transform, UIManager.LayerNoBlur);
			MonsterIcon icon = monster_icon.GetComponent<MonsterIcon>();
			icon.SetCanUseAbilities(false);
			MonsterIcons.Add(icon);
			ResetCallBack(idx);
			NGUITools.AddChildWithoutInstantiate(SelectedIcons[idx], monster_icon);
		}

		MonsterMiniIcons = new List<MonsterIcon>();
		for( int idx = 0; idx < this.SelectedMiniIcons.Count; idx += 1 )
		{
			GameObject monster_icon = MonsterManager.LoadMonsterIconPrefab(0, UIMonsterData.ICON_STATE.PARTY_SELECT, PowerUpDic);
			UIUtil.RecursiveLayerChange(monster_icon.transform, UIManager.LayerNoBlur);
			MonsterIcon icon = monster_icon.GetComponent<MonsterIcon>();
			MonsterMiniIcons.Add(icon);
			NGUITools.AddChildWithoutInstantiate(SelectedMiniIcons[idx], monster_icon);
		}
	}

	/// <summary>
	/// Rebuilds the slot's UIEventTrigger. NGUI's EventDelegate.Set binds the methods by name, and
	/// parameter 0 fixes the slot index passed to OnPressSelectedIcons and OnReleaseSelectedIcons.
	/// </summary>
	private void ResetCallBack(int index)
	{
		UIEventTrigger mTrigger = MonsterIcons[index].gameObject.GetComponent<UIEventTrigger>();
		if( mTrigger != null )
		{
			Destroy(mTrigger);
		}

		mTrigger = MonsterIcons[index].gameObject.AddComponent<UIEventTrigger>();
		EventDelegate pressDelegate = new EventDelegate();
		pressDelegate.Set(this, "OnPressSelectedIcons");
		pressDelegate.parameters[0] = new EventDelegate.Parameter(index);
		mTrigger.onPress.Add(pressDelegate);

		EventDelegate releaseDelegate = new EventDelegate();
		releaseDelegate.Set(this, "OnReleaseSelectedIcons");
		releaseDelegate.parameters[0] = new EventDelegate.Parameter(index);
		mTrigger.onRelease.Add(releaseDelegate);
	}

	private void Lock()
	{
		IsLock = true;
	}

	private void UnLock()
	{
		IsLock = false;
	}

	/// <summary>
	/// Only records when and where the press began; Update detects a long press and
	/// OnReleaseSelectedIcons a tap.
	/// </summary>
	public void OnPressSelectedIcons(int index)
	{
		this.isPressing = true;
		this.pressedTime = Time.time;
		this.pressedIndex = index;
	}

	/// <summary>
	/// A release within longPressDuration is a tap. An empty slot only plays a sound. With the
	/// sub-pop open, the tap shows monster information. Otherwise it clears the slot, rebuilds the
	/// drum row and redraws the icons. Example: press at 10.0 and release at 10.4 removes the
	/// member. A long press has Update set pressedTime to 0, so the duration becomes the whole game
	/// time and nothing is removed.
	/// </summary>
	public void OnReleaseSelectedIcons(int index)
	{
		if( IsLock ) return;
		Lock();
		this.releasedTime = Time.time;
		this.pressDuration = releasedTime - pressedTime;
		if( pressDuration <= this.longPressDuration && !IsLockedSubPop())
		{
			object[] MonstersOld = DRVMonster.SelectedListItem;
			if( MonstersOld[index] == null )
			{
				GameSoundManager.Instance.playSE(GameSoundManager._SOUND_SE._SOUND_SE_OK, false, false, 3);
				UnLock();
				return;
			}
			GameSoundManager.Instance.playSE(GameSoundManager._SOUND_SE._SOUND_SE_CANCEL, false, false, 3);
			if( IsActiveSubPopAdventBoss() )
			{
				UIMonsterData uimd = (UIMonsterData)MonstersOld[pressedIndex];
				ShowMonsterInfo( uimd);
			}
			else
			{
				MonstersOld[index] = null;
				DRVMonster.SelectedListItem = MonstersOld;
				DRVMonster.RebuildDrumRow();
				UpdateSelectedIcons();
			}
		}
		this.releasedTime = 0;
		this.pressedTime = 0;
		this.isPressing = false;
		UnLock();
	}

	private void SubTutorial1()
	{
		StartCoroutine(TutorialWait(0.1f, ()=>{
			TOM = UIManager.ShowOverlay("TutorialOverlay").GetComponent<TutorialOverlayManager>();
			string Mesg = "現在のメンバーをタップすることで\nパーティーメンバーからはずすことが\nできます";
			string LocalizeMesg = UIManager.LocalizeKey("TUTORIAL_PARTY_MESSAGE3", Mesg);
			TOM.ShowCommonBoardSmall("tutorial_party_hint", LocalizeMesg);

			TOM.OnTap = new TutorialOverlayManager.CallBackOnTap(()=>{

				TOM.HideBoard(true);
				AddGlowToSelectedIcons();

			});

		}));
	}

	private void AddGlowToSelectedIcons()
	{
		GlowIconList = new List<GameObject>();
		for( int _idx = 0; _idx < SelectedIcons.Count; _idx += 1 )
		{
			GameObject gobj = UIManager.LoadCommonWidget("MonsterIconGlow").gameObject;
			GlowIconList.Add(gobj);
			Vector3 localPos = gobj.transform.localPosition;
			NGUITools.AddChildWithoutInstantiate(SelectedIcons[_idx], gobj);
			gobj.transform.localPosition = localPos;
		}
	}

	private void AddGlowToListIcons()
	{
		GlowIconList = new List<GameObject>();
		GameObject GOGrid = DRVMonster.WrapViewObject;
		if( GOGrid != null)
		{
			foreach( Transform TM in GOGrid.transform)
			{
				foreach( Transform TmListItem in TM)
				{
					GameObject gobj = UIManager.LoadCommonWidget("MonsterIconGlow").gameObject;
					GlowIconList.Add(gobj);
					Vector3 localPos = gobj.transform.localPosition;
					NGUITools.AddChildWithoutInstantiate(TmListItem.gameObject, gobj);
					UIUtil.RecursiveLayerChange(gobj.transform, UIManager.LayerNoBlur);
					gobj.transform.localPosition = localPos;
				}
			}
		}
	}

	private IEnumerator TutorialWait(float Time, System.Action CallBack)
	{
		yield return new WaitForSeconds( Time);
		if( CallBack != null )
		{
			CallBack();
		}
	}

	/// <summary>
	/// Destroys every glow added for tutorial hints, skipping any already gone.
	/// </summary>
	public void RemoveGlowIcons()
	{
		if( GlowIconList != null )
		{
			foreach( GameObject gobj in GlowIconList)
			{
				if( gobj != null )
				{
					GameObject.Destroy(gobj);
				}
			}
		}
	}

	/// <summary>
	/// Stage-3 tutorial. After a tapped message, it picks an attribute and a monster id from the
	/// last owned monster of rarity 5 or more, in dictionary order. Attributes 5, 1 and 2 become 3.
	/// It then grays everything except the last party slot with that attribute (slot 0 by default)
	/// and waits for its IconState to become PARTY_SELECT_NOT_SELECTED. Next it lights the list
	/// icon with the chosen monster id and waits for PARTY_SELECT_SELECTED, then restores all
	/// icons.
	/// </summary>
	private IEnumerator PartyEditTutorialStage3()
	{
		isTutorialBlock = true;

		yield return new WaitForSeconds( 0.5f);

		if( TOM != null )
		{
			TOM.HideBoard(false);
		}
		else
		{
			TOM = UIManager.ShowOverlay("TutorialOverlay").GetComponent<TutorialOverlayManager>();
		}

		string Mesg = "パーティーを入れ替えましょう";
		string LocalizeMesg = UIManager.LocalizeKey( "TUTORIAL_PARTY_MESSAGE_STAGE3_02", Mesg);
		TOM.ShowMessage( LocalizeMesg, TutorialOverlayManager.Middle, true);
		bool isTapped = false;
		TOM.OnTap = new TutorialOverlayManager.CallBackOnTap(()=>{

			TOM.HideBoard(true);
			isTapped = true;
		});

		while( !isTapped )
		{
			yield return new WaitForEndOfFrame();
		}

		Dictionary<int, userMonsterData> umdDict = masterDataManager.Instance.userMonster.GetUserMonsterDataList();

		int attribute = 5;
		int monsterId = 0;
		foreach( KeyValuePair<int, userMonsterData> kvp in umdDict)
		{
			if( kvp.Value.Rarity >= 5 )
			{
				attribute = kvp.Value.Attribute;
				monsterId = kvp.Value.MonsterId;
			}
		}

		if( attribute == 5 || attribute == 1 || attribute == 2 )
		{
			attribute = 3;
		}

		GameObject GlowObject = null;
		UIMonsterData selectedMonsterData = null;
		int selectIndex = 0;
		UIMonsterData uimonster = null;
		// Party slots are grayed and made untouchable. The loop keeps the last index whose
		// attribute matches.
		for( int i = 0; i < MonsterIcons.Count; ++i )
		{
			uimonster = (UIMonsterData)DRVMonster.SelectedListItem[i];
			if( uimonster != null )
			{
				MonsterIcons[i].SetTouchEnabled(false);
				MonsterIcons[i].SetGray(true);
				if( uimonster.data.Attribute == attribute)
				{
					selectIndex = i;
				}
			}
		}

		uimonster = (UIMonsterData)DRVMonster.SelectedListItem[selectIndex];
		if( uimonster != null )
		{
			MonsterIcons[selectIndex].SetTouchEnabled(true);
			MonsterIcons[selectIndex].SetGray(false);
			GlowObject = UIManager.LoadCommonWidget("MonsterIconGlow").gameObject;
			Vector3 LocalPos = GlowObject.transform.localPosition;
			NGUITools.AddChildWithoutInstantiate(SelectedIcons[selectIndex], GlowObject);
			GlowObject.transform.localPosition = LocalPos;
			selectedMonsterData = uimonster;
		}

		GameObject GOGrid = DRVMonster.WrapViewObject;
		if( GOGrid != null)
		{
			foreach( Transform TM in GOGrid.transform)
			{
				foreach( Transform TmListItem in TM)
				{
					MonsterIcon icon = TmListItem.GetComponent<MonsterIcon>();
					icon.SetTouchEnabled(false);
					icon.SetGray(true);
				}
			}
		}

		// Polled every frame. The coroutine only watches the state, which the icon's own touch
		// handling changes.
		while( selectedMonsterData != null &&
		      selectedMonsterData.IconState != UIMonsterData.ICON_STATE.PARTY_SELECT_NOT_SELECTED )
		{
			yield return new WaitForEndOfFrame();
		}

		if( GlowObject != null )
		{
			GameObject.Destroy(GlowObject);
		}

		// select max rarity monster

		if( GOGrid != null)
		{
			foreach( Transform TM in GOGrid.transform)
			{
				foreach( Transform TmListItem in TM)
				{
					MonsterIcon icon = TmListItem.GetComponent<MonsterIcon>();
					if( icon.uimd.data.MonsterId == monsterId )
					{
						icon.SetTouchEnabled(true);
						icon.SetGray(false);
						GlowObject = UIManager.LoadCommonWidget("MonsterIconGlow").gameObject;
						Vector3 LocalPos = GlowObject.transform.localPosition;
						NGUITools.AddChildWithoutInstantiate(TmListItem.gameObject, GlowObject);
						GlowObject.transform.localPosition = LocalPos;
						selectedMonsterData = icon.uimd;
					}
					else
					{
						icon.SetTouchEnabled(false);
						icon.SetGray(true);
					}
				}
			}
		}

		while( selectedMonsterData != null &&
		      selectedMonsterData.IconState != UIMonsterData.ICON_STATE.PARTY_SELECT_SELECTED )
		{
			yield return new WaitForEndOfFrame();
		}

		// Restores touch on every occupied party slot. List icons become touchable, but only those
		// not selected lose their gray.
		for( int i = 0; i < MonsterIcons.Count; ++i )
		{
			uimonster = (UIMonsterData)DRVMonster.SelectedListItem[i];
			if( uimonster != null )
			{
				MonsterIcons[i].SetTouchEnabled(true);
				MonsterIcons[i].SetGray(false);
			}
		}

		if( GOGrid != null)
		{
			foreach( Transform TM in GOGrid.transform)
			{
				foreach( Transform TmListItem in TM)
				{
					MonsterIcon icon = TmListItem.GetComponent<MonsterIcon>();
					icon.SetTouchEnabled(true);
					if( icon.uimd.IconState == UIMonsterData.ICON_STATE.PARTY_SELECT_NOT_SELECTED )
					{
						icon.SetGray(false);
					}
				}
			}
		}
		if( GlowObject != null )
		{
			GameObject.Destroy(GlowObject);
		}

		Mesg = "編集が完了しました";
		LocalizeMesg = UIManager.LocalizeKey( "TUTORIAL_PARTY_MESSAGE_STAGE3_03", Mesg);
		TOM.ShowMessage(LocalizeMesg, TutorialOverlayManager.Middle, true);
		isTapped = false;
		TOM.OnTap = new TutorialOverlayManager.CallBackOnTap(()=>{

			TOM.HideBoard(true);
			isTapped = true;
		});
		while( !isTapped )
		{
			yield return new WaitForEndOfFrame();
		}

		// The block is lifted before finishing, then the hint flag is cleared so the tutorial does
		// not run again.
		isTutorialBlock = false;
		FinishSubTutorial();
		if( DataAgent.Instance.ShowPartyHint )
		{
			DataAgent.Instance.ShowPartyHint = false;
		}
	}

	private void SubTutorial2(bool NeedHint = false)
	{
		if( TOM != null )
		{
			TOM.HideBoard(false);
		}
		else
		{
			TOM = UIManager.ShowOverlay("TutorialOverlay").GetComponent<TutorialOverlayManager>();
		}

		StartCoroutine(TutorialWait(0.1f, ()=>{
			if( NeedHint )
			{
				string Mesg = "ボックスの中からモンスターを選ぶことで\nモンスターをパーティーに入れられるよ\n長押しでモンスター詳細がみれるよ";
				string LocalizeMesg = UIManager.LocalizeKey("TUTORIAL_PARTY_MESSAGE3", Mesg);
				TOM.ShowCommonBoardSmall("tutorial_party_hint", LocalizeMesg);

				TOM.OnTap = new TutorialOverlayManager.CallBackOnTap(()=>{
					TOM.HideBoard(true);
					AddGlowToListIcons();
				});
			}
			else{
				AddGlowToListIcons();
			}

		}));
	}

	/// <summary>
	/// DungeonID 3 records the party sub-step locally and reserves a TUTORIAL_SET_STEP call with a
	/// fixed step value. The gacha-20 party tutorial instead stores AUTO_PARTY_EDIT_1 and requests
	/// the EditDeck6 step. The tutorial overlay is closed in every case.
	/// </summary>
	private void FinishSubTutorial()
	{
		APIAccessParameter Param = new APIAccessParameter();

		if( QuestManager.Instance.DungeonID == 3 )
		{
			Param.m_nTutorialStep = 0x00010020;
			DataAgent.Instance.SaveSubTutorialStep( DataAgent.SubStep.Party);
			APIAgent.Instance.ReserveAccess( APIAccessId.ID.TUTORIAL_SET_STEP, Param, null, null, null);
		}
		else if( TutorialManager.Instance.IsPartyTutoAfterGacha20( QuestManager.Instance.DungeonID) )
		{
			TeldevoPrefs.SetInt(TeldevoPrefs.GKEY.AUTO_PARTY_EDIT_1, 1);
			TeldevoPrefs.Save();
		    AdditionalTutorialManager.Instance.SaveAndRequestTutorialStep( AdditionalTutorialManager.TUTORIAL_STEP.EditDeck6);
		}

		UIManager.CloseOverlay("TutorialOverlay");
	}

	// Update is called once per frame
	void Update ()
	{
		// isAnimation remembers that the open animation was seen playing. The first frame after it
		// stops sets isOpen, which stays true.
		if (animation.isPlaying)
		{
			isAnimation = animation.isPlaying;
		}
		if (!animation.isPlaying && !isOpen && isAnimation)
		{
			isOpen = true;
			isAnimation = false;
		}

		if (LastBehaviour != MonsterManager.CurrentBehaviour)
		{
			LastBehaviour = MonsterManager.CurrentBehaviour;
			UpdateSortLabel();
			UpdateSelectedIcons();
		}

		// Runs every frame so the proceed button follows the current selection.
		this.ToogleEditButtons ();

		// pressedTime > 0 makes this fire once per press. It is zeroed before the early returns,
		// so an empty slot or a locked sub-pop does not retry each frame. Example: a press at 5.0
		// opens the modal on the first frame at or after 5.6.
		if ( this.isPressing && Time.time - this.pressedTime >= this.longPressDuration && this.pressedTime > 0)
		{
			this.pressedTime = 0;
			object[] Monsters = DRVMonster.SelectedListItem;
			if( Monsters[this.pressedIndex] == null )
			{
				return;
			}
			if( IsLockedSubPop() )
			{
				return;
			}
			UIMonsterData uimd = (UIMonsterData)Monsters[this.pressedIndex];
			Debug.Log("show monster modal now!!!!");
			this.isPressing = false;
			GameSoundManager.Instance.playSE(GameSoundManager._SOUND_SE._SOUND_SE_CANCEL, false, false, 3);
			ShowMonsterInfo( uimd);
		}
	}

	/// <summary>
	/// When PowerUpDic has an entry for the monster's category, the modal gets the power-up-applied
	/// data and the original as the backup entry; otherwise it gets the original and null. Closing
	/// rebuilds when "RequiresMonsterUpdate" is returned; otherwise NoticeMonsterInfoClosed
	/// refreshes only when weapons changed.
	/// </summary>
	private void ShowMonsterInfo( UIMonsterData uimd)
	{
		Debug.Log("show monster modal now!!!!");
		int mcId = uimd.data.MonsterMaster.MonsterCategoryId;
		Dictionary<string, object> widgetData = new Dictionary<string, object>();
		widgetData.Add("monster:userMonsterData", PowerUpDic != null && PowerUpDic.ContainsKey(mcId) ? uimd.data.GetPowerUpData(PowerUpDic[mcId]) : uimd.data);
		widgetData.Add("monster:bkUserMonsterData", PowerUpDic != null && PowerUpDic.ContainsKey(mcId) ? uimd.data : null);

		widgetData.Add("IsPartyEdit", DRVMonster.IsPartyDataGetDirty());
		if( m_isTutorialStage3 )
		{
			widgetData.Add("QuestPartyEditTutorialStage3", this);
		}
		else
		{
			widgetData.Add("QuestPartyEdit", this);
		}
		UIManager.ShowModal("ModalMonsterInformation", widgetData, (Dictionary<string, object> dict) => {
			if( DRVMonster != null )
			{
				if( dict.ContainsKey("RequiresMonsterUpdate") )
				{
					DRVMonster.SyncSelectedData();
					UpdateSelectedIcons();
					UpdateMonsterDataList();
				}
				else
				{
					NoticeMonsterInfoClosed();
				}
			}

			if( UIUtil.GetData<bool>(dict, "SkinChanged", false) )
			{
				AddToReturnData("SkinChanged", true);
			}
		});
	}

	/// <summary>
	/// Shows the spinner and rebuilds the list one frame later so the spinner can draw first. An
	/// active filter resets the filtered list and rebuilds with the filter forced.
	/// </summary>
	public void UpdateMonsterDataList()
	{
		UIManager.ShowOverlay("Spinner");

		if( MonsterManager.IsAnyGrep )
		{
			Singleton<MonsterManager>.Instance.ResetGrepdList();
			StartCoroutine(WaitAndSetup(true));
		}
		else
		{
			StartCoroutine(WaitAndSetup(false));
		}
	}

	IEnumerator WaitAndSetup( bool ForceGrep)
	{
		yield return new WaitForEndOfFrame();
		AbilityGrepList( ForceGrep);
	}

	/// <summary>
	/// Destroys the drum view and instantiates a fresh one from OrgDrumViewObject. The selection
	/// array is saved first and copied back after Setup, so the chosen party survives. Each
	/// property Initialize set must be set again here, and the static touch hook must point at the
	/// new view. ScrollPanel is fetched again because the old panel went away with the old view.
	/// </summary>
	private void AbilityGrepList(bool ForceGrep)
	{
		MonsterManager.setForceAbilityGrep(ForceGrep);
		object[] Monsters = DRVMonster.SelectedListItem;
		GameObject.Destroy(DRVMonster.gameObject);
		DRVMonster = null;
		GameObject drobj = NGUITools.AddChild(gameObject, OrgDrumViewObject);
		DRVMonster = drobj.GetComponent<DrumRollViewMonster>();

		MonsterManager.UpdateMonsterData();

		MonsterManager.monsterIconOnTouch = DRVMonster.UpdateSelectList;
		if (ForceGrep)
		{
			// With a forced filter, the new view shows the filtered list for the current sort
			// behaviour and not its default source.
			List<UIMonsterData> ulst = MonsterManager.GetMonsterDataList(MonsterManager.CurrentBehaviour);
			DRVMonster.ExternalDataSource = ulst;
		}

		DRVWrap = DRVMonster.WrapViewComponent;
		DRVWrap.itemSize = MonsterIcon.GetHeight();
		DRVWrap.SortBasedOnScrollMovement();
		DRVMonster.PartyNumber = m_EditedParty;
		DRVMonster.EditMode = m_EditMode;
		DRVMonster.ParentWindow = this;
		DRVMonster.FirstTime = false;
		DRVMonster.PowerUpDic = PowerUpDic;
		DRVMonster.WorldStageId = m_stageId;

		DRVMonster.Setup();

		// Assumes the new view's SelectedListItem is at least as long as the saved array.
		for (int i = 0; i < Monsters.Length; ++i)
		{
			DRVMonster.SelectedListItem[i] = Monsters[i];
		}

		DRVMonster.Begin();
		UpdateSelectedIcons();

		ScrollPanel = DRVMonster.ScrollViewComponent.gameObject.GetComponent<UIPanel>();
		SetPanelDepthByParent(ScrollPanel, 1);
		DRVMonster.transform.localPosition = m_wrapPosition;
		UIManager.CloseOverlay("Spinner");
	}

	private void UpdateSortLabel()
	{
		if( SortStatus != null )
		{
			string SortMesg = string.Empty;
			string SortMesgKey = MonsterManager.GetSortStatusMsgKey(MonsterManager.CurrentBehaviour);
			// An unknown key falls back to an empty label.
			SortMesg = UIManager.LocalizeKey( SortMesgKey, string.Empty);
			SortStatus.text = SortMesg;
		}
	}

	/// <summary>
	/// Does nothing until the drum view has begun. The button shows when any member is selected or
	/// when the party is not the first one, in line with ValidCheck. Example: party 0 empty hides
	/// it; party 2 empty shows it.
	/// </summary>
	private void ToogleEditButtons()
	{
		if( !DRVMonster.HasBegan )
		{
			return;
		}
		bool show = DRVMonster.NumberOfItemInSelectedList () > 0;

		if (!show)
		{
			show = m_EditedParty > 0;
		}

		ProceedButton.SetActive (show);
	}

	/// <summary>
	/// Builds PartyData from ToOriginal copies of the selection. In multiple mode every slot is
	/// copied as is. Otherwise slot m_EditMode takes the monster from AddedToIndex and that slot
	/// becomes empty. Example: m_EditMode 1 and AddedToIndex 3 turn [a, b, c, d] into [a, d, c,
	/// null] and report slot 1 as updated.
	/// </summary>
	public void UpdateParty(int PartyNumber, int AddedToIndex = -1)
	{
		// Clone the partydata
		List<UIMonsterData> PartyData = new List<UIMonsterData>();
		int dirtySlot = -1;
		for( int i = 0; i < DRVMonster.SelectedListItem.Length; ++i )
		{
			if( m_EditMode != MultipleEditMode )
			{
				if (i == m_EditMode)
				{
					PartyData.Add(((UIMonsterData)(DRVMonster.SelectedListItem[AddedToIndex])).ToOriginal());
					dirtySlot = i;
				}
				else if( i != AddedToIndex )
				{
					if( DRVMonster.SelectedListItem[i] != null )
						PartyData.Add(((UIMonsterData)(DRVMonster.SelectedListItem[i])).ToOriginal());
					else
						PartyData.Add(null);
				}
				else
				{
					PartyData.Add(null);
				}
			}
			else
			{
				if( DRVMonster.SelectedListItem[i] != null )
					PartyData.Add(((UIMonsterData)(DRVMonster.SelectedListItem[i])).ToOriginal());
				else
					PartyData.Add(null);
			}
		}

		bool IsUpdated = DRVMonster.IsPartyDataGetDirty();
		bool IsArtifactUpdated = Singleton<ArtifactManager>.Instance.IsDirtyEditableDeck();

		// The caller reads these return values after the window closes. IsUpdated covers both
		// monster and artifact edits.
		AddToReturnData("DirtyFlags", DRVMonster.GetDirtyFlags());
		if (dirtySlot >= 0) AddToReturnData("UpdatedSlot", dirtySlot);
		AddToReturnData("IsCenter", true);
		AddToReturnData("IsUpdated", IsUpdated || IsArtifactUpdated);

		// In guild war the deck goes to GuildWarManager and its own API. MonsterManager's party
		// list is not changed, and Success or Fail is called by name on the result.
		if (GuildWarManager.InGuildWar)
		{
			GuildWarManager.Deck.SetMonsterDeck(PartyNumber, PartyData);
			APIAgent.Instance.Access(APIAccessId.ID.GUILD_WAR_SET_PARTY, this,
				"Success", "Fail", null);
			return;
		}

		Singleton<MonsterManager>.Instance.monsterPartyList[PartyNumber].monsterData = PartyData;

		// With nothing changed, there is no API call and the window just closes.
		if( IsUpdated || IsArtifactUpdated )
		{
			UpdateToAPI( IsUpdated, IsArtifactUpdated);
		}
		else
		{
			UseBaseHide = true;
			Hide ();
		}
	}

	/// <summary>
	/// The payload holds the default party number (one-based) and every party up to the smaller of
	/// the list count and DeckNumMax. Each party has MonsterPartyMemberMax user monster ids, with 0
	/// for empty slots or a party without member data. Example: 3 parties and DeckNumMax 2 send
	/// party numbers [1, 2]. The artifact deck is flagged by afDeckReq.
	/// </summary>
	public void UpdateToAPI( bool IsUpdated, bool IsArtifactUpdated)
	{
		APIAccessParameter param = new APIAccessParameter();
		Dictionary<string, object> addParam = new Dictionary<string, object>();

		if( IsUpdated )
		{
			addParam.Add("m_nMonsterPartyDefaultNo", m_EditedParty+1);

			int maxParty = Mathf.Min(Singleton<MonsterManager>.Instance.monsterPartyList.Count, masterDataManager.Instance.userDataInfo.DeckNumMax );
			if( maxParty > 0 )
			{
				int[] monsterPartyNos = new int[maxParty];
				int[][] monsterIdsForPartys = new int[maxParty][];
				for (int partyIndex = 0; partyIndex < maxParty; partyIndex += 1)
				{
					monsterPartyNos[partyIndex] = (partyIndex + 1);
					monsterIdsForPartys[partyIndex] = new int[MonsterManager.MonsterPartyMemberMax];
					for (int partyMemberIndex = 0; partyMemberIndex < MonsterManager.MonsterPartyMemberMax; partyMemberIndex += 1)
					{
						if (Singleton<MonsterManager>.Instance.monsterPartyList[partyIndex].monsterData != null)
						{
							if (Singleton<MonsterManager>.Instance.monsterPartyList[partyIndex].monsterData[partyMemberIndex] != null)
							{
								monsterIdsForPartys[partyIndex][partyMemberIndex] = Singleton<MonsterManager>.Instance.monsterPartyList[partyIndex].monsterData[partyMemberIndex].data.UserMonsterId;
							}
							else
							{
								monsterIdsForPartys[partyIndex][partyMemberIndex] = 0;
							}
						}
					}
				}

				addParam.Add("m_naMonsterPartyNos", monsterPartyNos);
				addParam.Add("m_naaMonsterIdsForPartys", monsterIdsForPartys);
			}
		}
		if( IsArtifactUpdated )
		{
			addParam.Add("afDeckReq", true);
		}
		param.m_parameterDictionary = addParam;

		// Set before the call and cleared by Success or Fail. While it is set, Hide, proceed and
		// the sort popups do nothing.
		DataAgent.Instance.TemporaryBlock = true;
		if( m_saveImmediately )
		{
			// A monster change uses MONSTER_SET_PARTY_ALL, which also carries the artifact flag;
			// only an artifact-only change uses ARTIFACT_DECK_EDIT.
			if( IsUpdated )
			{
				APIAgent.Instance.Access(APIAccessId.ID.MONSTER_SET_PARTY_ALL, this, "Success", "Fail", param);
			}
			else if( IsArtifactUpdated )
			{
				APIAgent.Instance.Access(APIAccessId.ID.ARTIFACT_DECK_EDIT, this, "Success", "Fail", param);
			}
		}
		else
		{
			// A reserved access is only queued. No Success or Fail callback is attached here, so
			// Success is run at once to clear the block and close the window.
			APIAgent.Instance.ReserveAccess(APIAccessId.ID.MONSTER_SET_PARTY_ALL, param, null, null, null);
			Success();
		}
	}

	/// <summary>
	/// If the saved party is empty and was the last used one, LastUsedParty moves back to the first
	/// party of its group. Example: 5 parties per group and LastUsedParty 7 give 7 / 5 = 1, so 5. A
	/// non-empty party becomes the last used one. Then it refreshes the world-map avatar, calls the
	/// save-success hook and ResyncArtifactDeckToEditable, and closes through base.Hide.
	/// </summary>
	public void Success()
	{
		DataAgent.Instance.TemporaryBlock = false;
		if (DRVMonster.NumberOfItemInSelectedList() <= 0)
		{
			if (DataAgent.Instance.LastUsedParty == m_EditedParty)
			{
				int lastGroupNum = DataAgent.Instance.LastUsedParty / masterDataManager.Instance.GetConstNumber( masterDataManager.CONST_ID.DECK_PARTY_MAX_BY_GROUP);
				int lastDeckId = lastGroupNum * masterDataManager.Instance.GetConstNumber( masterDataManager.CONST_ID.DECK_PARTY_MAX_BY_GROUP);
				DataAgent.Instance.LastUsedParty = lastDeckId;
			}
		}
		else
		{
			DataAgent.Instance.LastUsedParty = m_EditedParty;
		}
		WorldMap currentWorldMap = WorldMapManager.GetNowWorldMap();
		if (currentWorldMap != null)
		{
			currentWorldMap.UpdateAvatar();
		}

		UseBaseHide = true;
		MonsterManager.GetPartySaveSuccessCallback();
		Singleton<ArtifactManager>.Instance.ResyncArtifactDeckToEditable();
		Hide ();
	}

	/// <summary>
	/// Reloads the parties from MonsterManager with isForceUpdate on only for that call, lifts the
	/// block and calls the save-failure hook. The window stays open.
	/// </summary>
	public void Fail()
	{
		MonsterManager.isForceUpdate = true;
		MonsterManager.UpdateMonsterParty();
		MonsterManager.isForceUpdate = false;
		DataAgent.Instance.TemporaryBlock = false;
		MonsterManager.GetPartySaveFaildCallback();
	}

	/// <summary>
	/// Back first closes an open advent-boss sub-pop; only then does it fall through to the base
	/// behaviour.
	/// </summary>
	public override void OnBack()
	{
		if( IsUseOnBack )
		{
			if( IsActiveSubPopAdventBoss() )
			{
				OnTapCloseSubPopBossCapture();
				return;
			}
			base.OnBack();
		}
	}

	/// <summary>
	/// The guards run in order: tutorial, locked sub-pop, open sub-pop (closed in place of the
	/// window), transfer tutorial, then a save still in flight. The cleanup below runs before any
	/// save prompt, so it happens even if the prompt keeps the window open.
	/// </summary>
	public override void Hide ()
	{
		if( isTutorialBlock ) return;

		// modal child check
		if( IsLockedSubPop() ) return;
		if( IsActiveSubPopAdventBoss() )
		{
			OnTapCloseSubPopBossCapture();
			return;
		}

		if( m_transTutorial ) return;

		UIManager.CloseOverlay("Spinner");

		if( DataAgent.Instance.TemporaryBlock ) return;
		RemoveSubPopBossCapture();

		Singleton<MonsterManager>.Instance.RemoveAllMonstersFromNewList();

		HideArtifact();

		if (UseBaseHide)
		{
			MonsterManager.setForceAbilityGrep(false);
		    MonsterManager.ClearGrepData();
			base.Hide ();
			return;
		}

		// In multiple mode a dirty edit shows a message when the first party is empty, or
		// otherwise asks whether to save; "success" saves and any other answer drops artifact
		// edits and closes. In single-slot mode, or with nothing dirty, edits are dropped without
		// asking.
		if (TutorialState == TutorialEndState)
		{
			ListGlow.SetActive(false);
		}
		else
		{
			if (this.DRVMonster.IsPartyDataGetDirty()
				|| Singleton<ArtifactManager>.Instance.IsDirtyEditableDeck())
			{
				if( m_EditMode == MultipleEditMode)
				{
					if (!ValidCheck())
					{
						Dictionary<string, object> widgetData = new Dictionary<string, object>();
						widgetData.Add("Title", UIManager.LocalizeKey("PARTY_SELECT_TITLE", "隊伍編成"));
						widgetData.Add("Message", UIManager.LocalizeKey("PARTY_SELECT1", "モンスター１体は必ず選択してください"));
						UIManager.ShowModal("ModalMessage", widgetData, null);
					}
					else
					{
						Dictionary<string, object> widgetData = new Dictionary<string, object>();
						widgetData.Add("Title", UIManager.LocalizeKey("PARTY_SELECT_TITLE", "隊伍編成"));
						widgetData.Add("Message", UIManager.LocalizeKey("PARTY_SELECT2", "編成内容を保存しますか？"));
						widgetData.Add("Layout", ModalMessage.Layout.TWO_BUTTON);

						UIManager.ShowModal("ModalMessage", widgetData, (Dictionary<string, object> param) => {

							string responseID = (string)param["Response"];
							UIManager.CloseOverlay("TutorialOverlay");
							if( responseID.Equals("success") )
							{
								UpdateParty(m_EditedParty);
							}
							else
							{
								this.AddToReturnData("IsUpdated", false);
								MonsterManager.setForceAbilityGrep(false);
								MonsterManager.ClearGrepData();
								this.cancelUpdateArtifactSlot();
								base.Hide();
							}
						});
					}
				}
				else
				{
					UIManager.CloseOverlay("TutorialOverlay");

					this.AddToReturnData("IsUpdated", false);
					MonsterManager.setForceAbilityGrep(false);
					MonsterManager.ClearGrepData();
					this.cancelUpdateArtifactSlot();
					base.Hide ();
				}
			}
			else
			{
				UIManager.CloseOverlay("TutorialOverlay");

				AddToReturnData("IsUpdated", false);
				MonsterManager.setForceAbilityGrep(false);
				MonsterManager.ClearGrepData();
				this.cancelUpdateArtifactSlot();
				base.Hide ();
			}
		}
	}

	/// <summary>
	/// Only the first party (index 0) must hold at least one monster; other parties may be empty.
	/// </summary>
	private bool ValidCheck()
	{
		bool valid = true;

		if( m_EditedParty <= 0 )
		{
			if( DRVMonster.NumberOfItemInSelectedList() <= 0 )
			{
				valid = false;
			}
		}

		return valid;
	}

	/// <summary>
	/// Reached through MonsterManager's save hook. It follows Hide's branching but reports through
	/// the save success and failure hooks and does not close the window; it sets UseBaseHide so a
	/// later Hide closes directly. An empty first party reports failure.
	/// </summary>
	public void PopupSaveParty()
	{
		if( DRVMonster.IsPartyDataGetDirty()
			|| Singleton<ArtifactManager>.Instance.IsDirtyEditableDeck())
		{
			if( m_EditMode == MultipleEditMode)
			{
				if (!ValidCheck())
				{
					Dictionary<string, object> widgetData = new Dictionary<string, object>();
					widgetData.Add("Title", UIManager.LocalizeKey("PARTY_SELECT_TITLE", "隊伍編成"));
					widgetData.Add("Message", UIManager.LocalizeKey("PARTY_SELECT1", "モンスター１体は必ず選択してください"));
					UIManager.ShowModal("ModalMessage", widgetData, null);
					MonsterManager.GetPartySaveFaildCallback();
				}
				else
				{
					Dictionary<string, object> widgetData = new Dictionary<string, object>();
					widgetData.Add("Title", UIManager.LocalizeKey("PARTY_SELECT_TITLE", "隊伍編成"));
					widgetData.Add("Message", UIManager.LocalizeKey("PARTY_SELECT2", "編成内容を保存しますか？"));
					widgetData.Add("Layout", ModalMessage.Layout.TWO_BUTTON);

					UIManager.ShowModal("ModalMessage", widgetData, (Dictionary<string, object> param) => {

						string responseID = (string)param["Response"];
						UIManager.CloseOverlay("TutorialOverlay");

						if( responseID.Equals("success") )
						{
							UpdateParty(m_EditedParty);
						}
						else
						{
							this.AddToReturnData("IsUpdated", false);
							UseBaseHide = true;
							MonsterManager.GetPartySaveSuccessCallback();
						}
					});
				}
			}
			else
			{
				UIManager.CloseOverlay("TutorialOverlay");

				this.AddToReturnData("IsUpdated", false);
				UseBaseHide = true;
				MonsterManager.GetPartySaveSuccessCallback();
			}
		}
		else
		{
			UIManager.CloseOverlay("TutorialOverlay");

			AddToReturnData("IsUpdated", false);
			UseBaseHide = true;
			MonsterManager.GetPartySaveSuccessCallback();
		}
	}

	/// <summary>
	/// Stage-7 tutorial. After a tapped message it auto-builds the party through
	/// RequestUpdateParty, waits for CBRDUpdateSuccess, shows a finishing message, and then ends
	/// the sub-tutorial and clears the hint flag.
	/// </summary>
	private IEnumerator PartyEditTutorialStage7()
	{
		isTutorialBlock = true;

		yield return new WaitForSeconds( 0.5f);

		if( TOM != null )
		{
			TOM.HideBoard(false);
		}
		else
		{
			TOM = UIManager.ShowOverlay("TutorialOverlay").GetComponent<TutorialOverlayManager>();
		}

		string Mesg = "パーティーを入れ替えましょう";
		string LocalizeMesg = UIManager.LocalizeKey( "TUTORIAL_PARTY_MESSAGE_STAGE7_02", Mesg);
		TOM.ShowMessage( LocalizeMesg, TutorialOverlayManager.Middle, true);
		bool isTapped = false;
		TOM.OnTap = new TutorialOverlayManager.CallBackOnTap(()=>{

			TOM.HideBoard(true);
			isTapped = true;
		});

		while( !isTapped )
		{
			yield return new WaitForEndOfFrame();
		}

		isPartyUpdateRequest = true;
		RequestUpdateParty();

		while( isPartyUpdateRequest )
		{
			yield return new WaitForEndOfFrame();
		}

		Mesg = "編集が完了しました";
		LocalizeMesg = UIManager.LocalizeKey( "TUTORIAL_PARTY_MESSAGE_STAGE7_03", Mesg);
		TOM.ShowMessage(LocalizeMesg, TutorialOverlayManager.Middle, true);
		isTapped = false;
		TOM.OnTap = new TutorialOverlayManager.CallBackOnTap(()=>{

			TOM.HideBoard(true);
			isTapped = true;
		});
		while( !isTapped )
		{
			yield return new WaitForEndOfFrame();
		}

		isTutorialBlock = false;
		FinishSubTutorial();
		if( DataAgent.Instance.ShowPartyHint )
		{
			DataAgent.Instance.ShowPartyHint = false;
		}
	}

	/// <summary>
	/// Sorts owned monsters by master Rare, highest first, then by ascending UserMonsterId, and
	/// fills the last-used party with the first four. It needs at least four owned monsters.
	/// Example: Rare 5/3/5 with ids 10/11/12 orders them 10, 12, 11. Each slot takes the first
	/// monsterDataList entry with that MonsterId.
	/// </summary>
	private void RequestUpdateParty()
	{
		int partyIndex = DataAgent.Instance.LastUsedParty;
		Dictionary<int, userMonsterData> umdDict = masterDataManager.Instance.userMonster.GetUserMonsterDataList();
		List<userMonsterData> monsterList = new List<userMonsterData>();
		foreach( KeyValuePair<int, userMonsterData> kvp in umdDict)
		{
			monsterList.Add(kvp.Value);
		}
		monsterList.Sort(( x, y)=> {
			monsterMasterData dataX = masterDataManager.Instance.getMonsterMasterData( x.MonsterId);
			monsterMasterData dataY = masterDataManager.Instance.getMonsterMasterData( y.MonsterId);
			if( dataX.Rare != dataY.Rare )
			{
				return dataY.Rare - dataX.Rare;
			}
			else
			{
				return x.UserMonsterId - y.UserMonsterId;
			}
		});
		Singleton<MonsterManager>.Instance.monsterPartyList[partyIndex].monsterData.Clear();
		for( int i = 0; i < 4; ++i )
		{
			UIMonsterData uimd = Singleton<MonsterManager>.Instance.monsterDataList.Find((x) => {
				return x.data.MonsterId == monsterList[i].MonsterId;
			});
			Singleton<MonsterManager>.Instance.monsterPartyList[partyIndex].monsterData.Add(uimd);
		}

		APIAccessParameter param = new APIAccessParameter();
		Dictionary<string, object> addParam = new Dictionary<string, object>();

		addParam.Add("m_nMonsterPartyDefaultNo", partyIndex+1);

		// The same all-parties payload as UpdateToAPI, always with the artifact flag.
		int maxParty = Mathf.Min(Singleton<MonsterManager>.Instance.monsterPartyList.Count, masterDataManager.Instance.userDataInfo.DeckNumMax );
		if( maxParty > 0 )
		{
			int[] monsterPartyNos = new int[maxParty];
			int[][] monsterIdsForPartys = new int[maxParty][];
			for (int pIdx = 0; pIdx < maxParty; pIdx += 1)
			{
				monsterPartyNos[pIdx] = (pIdx + 1);
				monsterIdsForPartys[pIdx] = new int[MonsterManager.MonsterPartyMemberMax];
				for (int pmIdx = 0; pmIdx < MonsterManager.MonsterPartyMemberMax; pmIdx += 1)
				{
					if (Singleton<MonsterManager>.Instance.monsterPartyList[pIdx].monsterData != null)
					{
						if (Singleton<MonsterManager>.Instance.monsterPartyList[pIdx].monsterData[pmIdx] != null)
						{
							monsterIdsForPartys[pIdx][pmIdx] = Singleton<MonsterManager>.Instance.monsterPartyList[pIdx].monsterData[pmIdx].data.UserMonsterId;
						}
						else
						{
							monsterIdsForPartys[pIdx][pmIdx] = 0;
						}
					}
				}
			}

			addParam.Add("m_naMonsterPartyNos", monsterPartyNos);
			addParam.Add("m_naaMonsterIdsForPartys", monsterIdsForPartys);
		}
		addParam.Add("afDeckReq", true);
		param.m_parameterDictionary = addParam;

		// The failure handler is this method's own name.
		APIAgent.Instance.Access(APIAccessId.ID.MONSTER_SET_PARTY_ALL, this, "CBRDUpdateSuccess", "RequestUpdateParty", param);
	}

	/// <summary>
	/// Transfer-skill tutorial. The lesson status picks the board: 1 and 2 show one, and any other
	/// value stops the coroutine here. For status 1 with a positive present monster id, the get
	/// animation plays before the coroutine continues. Party and list icons are locked again after
	/// each tap. After TransPartyUpdate completes, it shows the finishing message, ends the
	/// sub-tutorial and saves through OnClickProceed.
	/// </summary>
	private IEnumerator PartyEditTutorialTrans()
	{
		int transStatus = 0;
		// The TRANS_SKILL tutorial action holds the lesson status. A missing key is treated as 0.
		if( TutorialManager.Instance.TutorialAction.ContainsKey( (int)TutorialManager.TUTORIAL_CHECK_ACTION_ID.TRANS_SKILL))
		{
			transStatus = TutorialManager.Instance.TutorialAction[(int)TutorialManager.TUTORIAL_CHECK_ACTION_ID.TRANS_SKILL];
		}

		// A started lesson hides the overlay's cursors, creating the overlay if needed.
		if( transStatus != 0 )
		{
			if( TOM != null )
			{
				TOM.HideCursors();
			}
			else
			{
				TOM = UIManager.ShowOverlay("TutorialOverlay").GetComponent<TutorialOverlayManager>();
				TOM.HideCursors();
			}
		}
		isTutorialBlock = true;

		yield return new WaitForSeconds( 0.5f);

		if( TOM != null )
		{
			TOM.HideBoard(false);
		}
		else
		{
			TOM = UIManager.ShowOverlay("TutorialOverlay").GetComponent<TutorialOverlayManager>();
		}

		string Mesg = string.Empty;
		string LocalizeMesg = string.Empty;
		if( transStatus == 1 )
		{
			LocalizeMesg = UIManager.LocalizeKey( "BATTLE_TRANSTUTO_04", Mesg);
			string title = UIManager.LocalizeTitleKey("BATTLE_TRANSTUTO_04", Mesg);
			string imagePath = "Battle_Tutorial_10";
			TOM.ShowCommonBoard( title, imagePath, LocalizeMesg);
		}
		else if( transStatus == 2 )
		{
			LocalizeMesg = UIManager.LocalizeKey( "BATTLE_TRANSTUTO_S03", Mesg);
			string title = UIManager.LocalizeTitleKey("BATTLE_TRANSTUTO_S03", Mesg);
			string imagePath = "Battle_Tutorial_10";
			TOM.ShowCommonBoard( title, imagePath, LocalizeMesg);
		}
		else
		{
			yield break;
		}

		MonsterIconsLock();

		bool isTapped = false;
		TOM.OnTap = new TutorialOverlayManager.CallBackOnTap(()=>{

			TOM.HideBoard(true);
			int presentMonsterId = masterDataManager.Instance.TRANS_TUTO_PRESENT_MONSTER;
			if( presentMonsterId > 0 && transStatus == 1 )
			{
				// モンスター付与
				Dictionary<string, object> widgetData = new Dictionary<string, object>();
				widgetData.Add( "MonsterBaseId", presentMonsterId);
				widgetData.Add( "SoulNum", 1);
				widgetData.Add( "ForceFitstGet", true);

				UIManager.ShowModalNoBgmFade("ModalMonsterGetAnimation", widgetData, (Dictionary<string, object> x)=>{
					MonsterIconsLock();
					isTapped = true;
				});		
			}
			else
			{
				MonsterIconsLock();
				isTapped = true;
			}
		});

		while( !isTapped )
		{
			yield return new WaitForEndOfFrame();
		}

		isPartyUpdateRequest = true;
		TransPartyUpdate();

		while( isPartyUpdateRequest )
		{
			yield return new WaitForEndOfFrame();
		}

		string finishMessage = UIManager.LocalizeKey("TRANS_SKILL_PARTY_FINISH");
		if( transStatus == 2 )
		{
			finishMessage = UIManager.LocalizeKey("TRANS_TUTO_ALREADY_START" );
		}
		TOM.ShowMessage(finishMessage, TutorialOverlayManager.Middle, true);
		isTapped = false;
		TOM.OnTap = new TutorialOverlayManager.CallBackOnTap(()=>{

			TOM.HideBoard(true);
			MonsterIconsLock();
			isTapped = true;
		});
		while( !isTapped )
		{
			yield return new WaitForEndOfFrame();
		}

		isTutorialBlock = false;
		FinishSubTutorial();
		if( DataAgent.Instance.ShowPartyHint )
		{
			DataAgent.Instance.ShowPartyHint = false;
		}

		m_transTutorial = false;

		OnClickProceed();
	}

	/// <summary>
	/// Turns off touch on occupied party icons and on every list icon, so the player cannot change
	/// the party the tutorial sets.
	/// </summary>
	private void MonsterIconsLock()
	{
		UIMonsterData uimonster = null;
		for( int i = 0; i < MonsterIcons.Count; ++i )
		{
			uimonster = (UIMonsterData)DRVMonster.SelectedListItem[i];
			if( uimonster != null )
			{
				MonsterIcons[i].SetTouchEnabled(false);
			}
		}

		GameObject GOGrid = DRVMonster.WrapViewObject;
		if( GOGrid != null)
		{
			foreach( Transform TM in GOGrid.transform)
			{
				foreach( Transform TmListItem in TM)
				{
					MonsterIcon icon = TmListItem.GetComponent<MonsterIcon>();
					icon.SetTouchEnabled(false);
				}
			}
		}
	}

	/// <summary>
	/// Builds the last-used party from fixed categories. Each id comes from a constant when
	/// present, otherwise from defaultIds at the same position. Slots 0 to 2 take the last owned
	/// monster whose category matches; slot 0 falls back to the TRANS_TUTO_MONSTER_ID1_2 category.
	/// Slot 3 is always left empty, both in the party and in the drum view's selection.
	/// </summary>
	private void TransPartyUpdate()
	{
		int partyIndex = DataAgent.Instance.LastUsedParty;
		Dictionary<int, userMonsterData> umdDict = masterDataManager.Instance.userMonster.GetUserMonsterDataList();
		List<userMonsterData> monsterList = new List<userMonsterData>();
		foreach( KeyValuePair<int, userMonsterData> kvp in umdDict)
		{
			monsterList.Add(kvp.Value);
		}

		Singleton<MonsterManager>.Instance.monsterPartyList[partyIndex].monsterData.Clear();

		List<int> monsterCategoryIds = new List<int>();
		List<int> defaultIds = new List<int>(){ 21, 51, 224, -1 };
		List<string> constantIds = new List<string>(){ "TRANS_TUTO_MONSTER_ID1_1", "TRANS_TUTO_MONSTER_ID2", "TRANS_TUTO_MONSTER_ID3", "TRANS_TUTO_MONSTER_ID4" };
		for( int i = 0; i < constantIds.Count; ++i )
		{
			ConstantNumberTable.ConstantNumberData constantData = MasterDataAssets.GetConstantNumber(constantIds[i]);
			if( constantData != null )
			{
				monsterCategoryIds.Add(constantData.Value);
			}
			else
			{
				monsterCategoryIds.Add(defaultIds[i]);
			}
		}

		for( int i = 0; i < 4; ++i )
		{
			bool isSelect = false;
			UIMonsterData uimd = new UIMonsterData();
			uimd.IconState = UIMonsterData.ICON_STATE.PARTY_MONSTER;
			for( int j = 0; j < monsterList.Count; ++j )
			{
				monsterMasterData md = masterDataManager.Instance.getMonsterMasterData(monsterList[j].MonsterId);
				if( md.MonsterCategoryId == monsterCategoryIds[i] )
				{
					uimd.data = monsterList[j];
					isSelect = true;
				}
			}
			// チュートリアル:ハルカミで見つからなかったらダイフクを張る
			if( i == 0 && !isSelect )
			{
				for( int j = 0; j < monsterList.Count; ++j )
				{
					monsterMasterData md = masterDataManager.Instance.getMonsterMasterData(monsterList[j].MonsterId);
					ConstantNumberTable.ConstantNumberData constantData = MasterDataAssets.GetConstantNumber("TRANS_TUTO_MONSTER_ID1_2");
					int monsterId2 = 723;	// 723	ダイフク
					if( constantData != null )
					{
						monsterId2 = constantData.Value;
					}
					if( md.MonsterCategoryId == monsterId2 )
					{
						uimd.data = monsterList[j];
						isSelect = true;
					}
				}
			}
			// ノネギンは入れない
			if( i == 3 )
			{
				isSelect = false;
				DRVMonster.SelectedListItem[i] = null;
			}

			if( isSelect )
			{
				Singleton<MonsterManager>.Instance.monsterPartyList[partyIndex].monsterData.Add(uimd);
			}
			else
			{
				uimd = null;
				Singleton<MonsterManager>.Instance.monsterPartyList[partyIndex].monsterData.Add(uimd);
			}
		}

		APIAccessParameter param = new APIAccessParameter();
		Dictionary<string, object> addParam = new Dictionary<string, object>();

		addParam.Add("m_nMonsterPartyDefaultNo", partyIndex+1);

		int maxParty = Mathf.Min(Singleton<MonsterManager>.Instance.monsterPartyList.Count, masterDataManager.Instance.userDataInfo.DeckNumMax );
		if( maxParty > 0 )
		{
			int[] monsterPartyNos = new int[maxParty];
			int[][] monsterIdsForPartys = new int[maxParty][];
			for (int pIdx = 0; pIdx < maxParty; pIdx += 1)
			{
				monsterPartyNos[pIdx] = (pIdx + 1);
				monsterIdsForPartys[pIdx] = new int[MonsterManager.MonsterPartyMemberMax];
				for (int pmIdx = 0; pmIdx < MonsterManager.MonsterPartyMemberMax; pmIdx += 1)
				{
					if (Singleton<MonsterManager>.Instance.monsterPartyList[pIdx].monsterData != null)
					{
						if (Singleton<MonsterManager>.Instance.monsterPartyList[pIdx].monsterData[pmIdx] != null)
						{
							monsterIdsForPartys[pIdx][pmIdx] = Singleton<MonsterManager>.Instance.monsterPartyList[pIdx].monsterData[pmIdx].data.UserMonsterId;
						}
						else
						{
							monsterIdsForPartys[pIdx][pmIdx] = 0;
						}
					}
				}
			}

			addParam.Add("m_naMonsterPartyNos", monsterPartyNos);
			addParam.Add("m_naaMonsterIdsForPartys", monsterIdsForPartys);
		}
		addParam.Add("afDeckReq", true);
		param.m_parameterDictionary = addParam;

		// The failure handler is this method's own name.
		APIAgent.Instance.Access(APIAccessId.ID.MONSTER_SET_PARTY_ALL, this, "CBRDUpdateSuccess", "TransPartyUpdate", param);
	}

	/// <summary>
	/// Refreshes the world-map avatar, resyncs the selection and icons, rebuilds the list, then
	/// clears isPartyUpdateRequest to release the waiting tutorial coroutine.
	/// </summary>
	private void CBRDUpdateSuccess()
	{
		WorldMap currentWorldMap = WorldMapManager.GetNowWorldMap();
		if (currentWorldMap != null)
		{
			currentWorldMap.UpdateAvatar();
		}

		this.DRVMonster.SyncSelectedData();
		this.UpdateSelectedIcons();
		UpdateMonsterDataList();
		isPartyUpdateRequest = false;
	}


	/// <summary>
	/// The slide help is stored as shown only when it closes, but the balloon appears at once.
	/// </summary>
	private void ShowArtifactTutorial()
	{
		Dictionary<string, object> widgetData = new Dictionary<string, object>();
		widgetData.Add("ParamList", WidgetArtifactFirstGet.ArtifactFirstGetParam);
		UIManager.ShowModal("PopupSlideHelp", widgetData, (Dictionary<string, object> x) => {
			TeldevoPrefs.SetData( TeldevoPrefs.GKEY.ARTIFACT_TUTORIAL_DISP, 1);
			TeldevoPrefs.Save();
		});
		ShowArtifactBalloon();
	}
	private void ShowArtifactBalloon()
	{
		if( afBalloon != null )
		{
			afBalloon.SetActive(true);
		}
	}

	// サブポップアドバイスボス
	public void OnTapAdventHint()
	{
		if( IsActiveSubPopAdventBoss() ) return;

		WorldEventDifficultyInfo info = null;
		if( m_data.ContainsKey( "WorldEventDifficultyInfo" ) )
		{
			info = (WorldEventDifficultyInfo)m_data["WorldEventDifficultyInfo"];
		}
		if( info == null )
		{
			WorldEventInfo worldEvent = masterDataManager.Instance.getWorldEventInfo(m_stageId, false);
			if( worldEvent != null )
			{
				info = worldEvent.GetDifficultyInfo(2);
			}
		}

		Dictionary<string, object> subPopParam = new Dictionary<string, object>();
		subPopParam.Add( "stageId", m_stageId);
		if( info != null )
		{
			subPopParam.Add( "MonsterID", info.MonsterId);
			subPopParam.Add( "WorldEventDifficultyInfo", info);
			subPopParam.Add( "NeedTitle", true);
		}
		else
		{
			subPopParam.Add( "NeedTitle", true);
		}

		if( m_tabType == TAB_TYPE.MONSTER )
		{
			DRVMonster.gameObject.SetActive(false);
		}
		else
		{
			SetActiveArtifactSclView(false);
		}

		m_subPopAdventBossCapture.SetActive( true);

		// Loaded only once. The capture panel sits one above this window, and each related panel
		// sits at capture depth + 2 + its index. Example: capture depth 11 gives 13, 14 and so on.
		// The NEW badge and its preference are cleared here.
		if( m_loadedSubPopWidget == null )
		{
			UIBase subPop = UIManager.LoadCommonWidget("UIPrefabs/WidgetAdventBossCapture", subPopParam, m_rootWidgetAdventBossCapture.transform);
			subPop.SetParent(this);
			SetPanelDepthByParent( m_subPopAdventBossCapture.GetComponent<UIPanel>(), 1);

			for( int _idx = 0; _idx < m_relatedSubPopAdventBossPanel.Length; _idx += 1 )
			{
				m_relatedSubPopAdventBossPanel[_idx].depth = _idx + 2 + m_subPopAdventBossCapture.GetComponent<UIPanel>().depth;
			}

			m_loadedSubPopWidget = subPop;
			if( m_newSubPopAdventBoss.activeSelf )
			{
				m_newSubPopAdventBoss.SetActive( false);
				TeldevoPrefs.SetInt(TeldevoPrefs.GKEY.SUBPOP_ADVBOSS_NEW_SHOWED, 1);
				TeldevoPrefs.Save();
			}
		}
		// The scroll view is reset a frame later, after the newly shown content has been laid out.
		StartCoroutine( CoPostProcessSubPop());
	}

	/// <summary>
	/// Any child window hiding closes the sub-pop capture.
	/// </summary>
	public override void OnChildHide(UIBase child)
	{
		OnTapCloseSubPopBossCapture();
	}

	IEnumerator CoPostProcessSubPop()
	{
		yield return new WaitForEndOfFrame();
		m_sclViewSubPopAdventBoss.ResetPosition();
	}

	public bool IsActiveSubPopAdventBoss()
	{
		return m_subPopAdventBossCapture.activeSelf;
	}

	/// <summary>
	/// Refused while locked. Otherwise it hides the capture and shows the list of the current tab
	/// again.
	/// </summary>
	public void OnTapCloseSubPopBossCapture()
	{
		if( IsLockedSubPop() ) return;

		m_subPopAdventBossCapture.SetActive( false);

		if( m_tabType == TAB_TYPE.MONSTER )
		{
			DRVMonster.gameObject.SetActive(true);
		}
		else
		{
			SetActiveArtifactSclView(true);
		}
	}

	/// <summary>
	/// Destroys the loaded sub-pop so the next open loads a fresh one.
	/// </summary>
	void RemoveSubPopBossCapture()
	{
		if( m_loadedSubPopWidget == null ) return;
		GameObject.Destroy( m_loadedSubPopWidget.gameObject);
		m_loadedSubPopWidget = null;
	}

	/// <summary>
	/// Locked only while the sub-pop is loaded and visible and its WindowAdventHint says so. Taps,
	/// closing and long presses check this first.
	/// </summary>
	public bool IsLockedSubPop()
	{
		if( m_loadedSubPopWidget == null || !m_subPopAdventBossCapture.activeSelf)
		{
			return false;
		}
		WindowAdventHint wnd = m_loadedSubPopWidget.transform.GetComponent<WindowAdventHint>();
		return wnd.IsLocked();
	}

	/// <summary>
	/// Null entries in buttonList are skipped.
	/// </summary>
	private void ButtonListEnableSet( bool enable)
	{
		for( int i = 0, max = buttonList.Count; i < max; ++i )
		{
			if( buttonList[i] != null )
			{
				buttonList[i].enabled = enable;
			}
		}
	}

	#region ARTIFACT

	/// <summary>
	/// Fetched once per window and then reused, so artifacts gained while the window is open do not
	/// appear in it.
	/// </summary>
	private List<UserArtifactData> UsrAfList
	{
		get {
			if( m_usrAfList == null )
			{
				m_usrAfList = Singleton<ArtifactManager>.Instance.GetUserArtifactDatas();
			}
			return m_usrAfList;
		}
	}

	/// <summary>
	/// Formats the artifact title with the one-based party number, resets the category filter to
	/// all, and resets the scroll system. Its panel goes one above this window and the scroll bar
	/// two above.
	/// </summary>
	private void initArtifact()
	{
		m_isWatchArtifactList = false;
		m_labelArtifactPartyTitle.text = UIUtil.Format(m_labelArtifactPartyTitle.text, (m_EditedParty +1));
		m_selAfGrepCategory = 0;
		if( ViewSystem != null )
		{
			ViewSystem.Clear();
			ViewSystem.Init();

			if( ViewSystem.ScrollView != null )
			{
				SetPanelDepthByParent(ViewSystem.ScrollView.panel, 1);
				SetPanelDepthByParent(m_scrollBarPanel, 2);
			}
		}
	}

	private void setEmptyView()
	{
		this.m_artifactNoHaveObj.SetActive(true);
	}

	/// <summary>
	/// The slot callback must be set before the dictionary is built, since the delegate's current
	/// value is stored in it. Only the full slot widget gets the callback; the mini slot only
	/// displays the same deck.
	/// </summary>
	private void loadArtifactSlot()
	{
		this.SetCallBak((i)=>{
			this.UpdateSlot(i);
		});

		Dictionary<string, object> widgetData = new Dictionary<string, object>();
		widgetData.Add("iconType", WidgetArtifactIcon.TYPE.PARTY_EDIT_SLOT);
		widgetData.Add("afDatas", Singleton<ArtifactManager>.Instance.GetEditableUserArtifactDeck(m_EditedParty).RefUserArtifactDatas);
		widgetData.Add("partyIndex", m_EditedParty);
		widgetData.Add("updateSlotCallback", this.updateSlotCallback);
		this.artifactSlot = (WidgetArtifactSlot)UIManager.LoadCommonWidget( "WidgetArtifactSlot", widgetData);
		NGUITools.AddChildWithoutInstantiate(ArtifactSlotPosObj, this.artifactSlot.gameObject);

		Dictionary<string, object> miniWidgetData = new Dictionary<string, object>();
		miniWidgetData.Add("iconType", WidgetArtifactIcon.TYPE.PARTY_EDIT_MINISLOT);
		miniWidgetData.Add("afDatas", Singleton<ArtifactManager>.Instance.GetEditableUserArtifactDeck(m_EditedParty).RefUserArtifactDatas);
		miniWidgetData.Add("partyIndex", m_EditedParty);
		this.artifactMiniSlot = (WidgetArtifactSlot)UIManager.LoadCommonWidget( "WidgetArtifactSlot", miniWidgetData);
		NGUITools.AddChildWithoutInstantiate(AfMiniSlotPosObj, this.artifactMiniSlot.gameObject);
	}

	/// <summary>
	/// Drops artifact edits by resyncing the editable deck; called on every discard path in Hide.
	/// </summary>
	private void cancelUpdateArtifactSlot()
	{
		Singleton<ArtifactManager>.Instance.ResyncArtifactDeckToEditable();
	}

	/// <summary>
	/// The list is built only while the scroll system holds no objects, so going back to this tab
	/// keeps the earlier list.
	/// </summary>
	private void initTabArtifact()
	{
		m_wrapMonsterList.SetActive(false);
		m_wrapArtifactList.SetActive(true);
		this.m_artifactNoHaveObj.SetActive(false);

		if( ViewSystem.ObjectList.Count() == 0 )
		{
			CreateUserArtifactList();
		}
	}

	private void SetCallBak(System.Action<int> CallBack)
	{
		this.updateSlotCallback = CallBack;
	}

	/// <summary>
	/// For a list index, an unselectable icon only plays cancel. An artifact already in a slot is
	/// removed from it (a toggle), and otherwise it goes into the first empty slot. A negative
	/// index means a tap on a deck slot: -1 is slot 0 and -2 is slot 1, and that slot is cleared.
	/// With no free slot an error message overlay appears.
	/// </summary>
	private void UpdateSlot(int _index)
	{
		UserArtifactData newUserArtifactData = null;
		int artifactSlotIdx = -1;

		if( _index >= 0 )
		{
			WidgetArtifactIcon icon = ViewSystem.ObjectList[_index].MyGameObject.GetComponent<WidgetArtifactIcon>();

			if( null == icon )
			{
				// アイコンデータが取れない場合はタップできないように処理しない
				return;
			}

			if( icon.IconType == WidgetArtifactIcon.TYPE.PARTY_EDIT_LIST_UNSELECTABLE )
			{
				GameSoundManager.Instance.playSE(GameSoundManager._SOUND_SE._SOUND_SE_CANCEL, false, false, 3);
				return;
			}
			newUserArtifactData = Singleton<ArtifactManager>.Instance.GetUserArtifactDataByMasterId(icon.GetArtifactId());
			if( null != newUserArtifactData )
			{
				artifactSlotIdx = GetExistSlotIdx( newUserArtifactData.UserArtifactId);
			}
		}
		else
		{
			artifactSlotIdx = _index * (-1) -1;
		}

		// Removal path. Both slot widgets are updated, and the list icon loses its check only when
		// the tap came from the list.
		if( artifactSlotIdx >= 0 )
		{
			EditableUserArtifactDeckData editData = Singleton<ArtifactManager>.Instance.GetEditableUserArtifactDeck(m_EditedParty);
			if( null != editData)
			{
				editData.EditSlot(artifactSlotIdx, null);
			}
			this.artifactSlot.UpdateSlot( artifactSlotIdx, _index, null);
			this.artifactMiniSlot.UpdateSlot( artifactSlotIdx, _index, null);
			if( _index >= 0 )
			{
				SetListIconCancelGray( _index);
			}
			GameSoundManager.Instance.playSE(GameSoundManager._SOUND_SE._SOUND_SE_CANCEL, false, false, 3);
		}
		else if( newUserArtifactData != null )
		{
			int emptySlotIdx = GetEmptySlot(newUserArtifactData.UserArtifactId);
			if( emptySlotIdx < 0 )
			{
				// エラー
				string errorMsg = UIManager.LocalizeKey("ARTIFACT_DECK_SET_ERROR", "セットできません");
				TutorialOverlayManager TOM = UIManager.ShowOverlay("TutorialOverlay").GetComponent<TutorialOverlayManager>();
				TOM.ShowMessage(errorMsg, TutorialOverlayManager.Middle, true);
				TOM.OnTap = new TutorialOverlayManager.CallBackOnTap(
					()=>
					{
						UIManager.CloseOverlay("TutorialOverlay");
					}
				);
				return;
			}
			EditableUserArtifactDeckData editData = Singleton<ArtifactManager>.Instance.GetEditableUserArtifactDeck(m_EditedParty);
			if( null != editData)
			{
				editData.EditSlot(emptySlotIdx, newUserArtifactData);
			}
			this.artifactSlot.UpdateSlot( emptySlotIdx, _index, newUserArtifactData);
			this.artifactMiniSlot.UpdateSlot( emptySlotIdx, _index, newUserArtifactData);
			SetListIconGrayAndCheck( _index);
			GameSoundManager.Instance.playSE(GameSoundManager._SOUND_SE._SOUND_SE_OK, false, false, 3);
		}
	}

	/// <summary>
	/// Marks a list icon gray and checked once its artifact is placed in a slot. Indexes past the
	/// end of the list are ignored.
	/// </summary>
	private void SetListIconGrayAndCheck( int _listIndex)
	{
		if( _listIndex >= ViewSystem.ObjectList.Count() )
		{
			return;
		}
		WidgetArtifactIcon icon = ViewSystem.ObjectList[_listIndex].MyGameObject.GetComponent<WidgetArtifactIcon>();
		if( null != icon )
		{
			WidgetArtifactIcon.CTRL_VIEW setView = WidgetArtifactIcon.CTRL_VIEW.GRAY | WidgetArtifactIcon.CTRL_VIEW.CHECK;
			WidgetArtifactIcon.CTRL_VIEW cancelView = WidgetArtifactIcon.CTRL_VIEW.NONE;
			Dictionary<string, object> widgetData = new Dictionary<string, object>();
			widgetData.Add("artifactId", icon.GetArtifactId());
			widgetData.Add("setView", setView);
			widgetData.Add("cancelView", cancelView);
			icon.UpdateData(widgetData);
		}
	}

	/// <summary>
	/// The reverse of SetListIconGrayAndCheck: it clears the gray and check marks.
	/// </summary>
	private void SetListIconCancelGray( int _listIndex)
	{
		if( _listIndex >= ViewSystem.ObjectList.Count() )
		{
			return;
		}
		WidgetArtifactIcon icon = ViewSystem.ObjectList[_listIndex].MyGameObject.GetComponent<WidgetArtifactIcon>();
		if( null != icon )
		{
			WidgetArtifactIcon.CTRL_VIEW setView = WidgetArtifactIcon.CTRL_VIEW.NONE;
			WidgetArtifactIcon.CTRL_VIEW cancelView = WidgetArtifactIcon.CTRL_VIEW.GRAY | WidgetArtifactIcon.CTRL_VIEW.CHECK;
			Dictionary<string, object> widgetData = new Dictionary<string, object>();
			widgetData.Add("artifactId", icon.GetArtifactId());
			widgetData.Add("setView", setView);
			widgetData.Add("cancelView", cancelView);
			icon.UpdateData(widgetData);
		}
	}

	/// <summary>
	/// Returns the first slot below ArtifactSlotNum whose user artifact id matches, or -1.
	/// </summary>
	private int GetExistSlotIdx(int _userArtifactId)
	{
		UserArtifactData[] userArtifactDatas = Singleton<ArtifactManager>.Instance.GetEditableUserArtifactDeck(m_EditedParty).RefUserArtifactDatas;

		for( int idx = 0; idx <= userArtifactDatas.Length; ++idx )
		{
			if( idx >= masterDataManager.Instance.userDataInfo.ArtifactSlotNum )
			{
				continue;
			}

			if( userArtifactDatas[idx] != null )
			{
				if( userArtifactDatas[idx].UserArtifactId == _userArtifactId )
				{
					return idx;
				}
			}
		}
		return -1;
	}

	/// <summary>
	/// Returns the first slot below ArtifactSlotNum that is null or holds ArtifactId 0, or -999
	/// when there is none. If the artifact already sits in any slot the result is -1, and the
	/// caller treats every negative as an error. Example: slots [A, empty, B] give 1 for a new
	/// artifact and -1 for B.
	/// </summary>
	private int GetEmptySlot(int _userArtifactId)
	{
		int result = -999;
		UserArtifactData[] userArtifactDatas = Singleton<ArtifactManager>.Instance.GetEditableUserArtifactDeck(m_EditedParty).RefUserArtifactDatas;

		for( int idx = 0; idx <= userArtifactDatas.Length; ++idx )
		{
			if( idx >= masterDataManager.Instance.userDataInfo.ArtifactSlotNum )
			{
				continue;
			}

			if( result == -999 && userArtifactDatas[idx] == null )
			{
				result = idx;
			}
			if( result == -999 && userArtifactDatas[idx].ArtifactId == 0 )
			{
				result = idx;
			}

			if( userArtifactDatas[idx] != null )
			{
				if( userArtifactDatas[idx].UserArtifactId == _userArtifactId )
				{
					result = -1;
				}
			}
		}
		return result;
	}

	/// <summary>
	/// Marks artifacts as read only if the list was actually built during this visit.
	/// </summary>
	private void HideArtifact()
	{
		if( this.m_isWatchArtifactList )
		{
			Singleton<ArtifactManager>.Instance.SetUserArtifactsAlreadyRead();
		}
	}

	/// <summary>
	/// The popup gets a callback that applies the chosen category, along with the current category
	/// to show as selected.
	/// </summary>
	public void OnTapArtifactViewSetting()
	{
		this.SetArtifactGrepCallBack((i)=>{
			this.SetArtifactGrep(i);
		});

		Dictionary<string, object> widgetData = new Dictionary<string, object>();
		widgetData.Add("tapCallBack", this.tapCallBack);
		widgetData.Add("selAfGrepCategory", this.m_selAfGrepCategory);
		UIManager.ShowModal("PopupArtifactViewSettings", widgetData, null);
	}

	private void SetArtifactGrepCallBack(System.Action<int> _callback)
	{
		this.tapCallBack = _callback;
	}

	/// <summary>
	/// Choosing the current category again does nothing; any other choice clears and rebuilds the
	/// list.
	/// </summary>
	private void SetArtifactGrep(int _category)
	{
		if( this.m_selAfGrepCategory == _category )
		{
			return;
		}

		this.m_artifactNoHaveObj.SetActive(false);
		this.m_selAfGrepCategory = _category;

		this.ViewSystem.Clear();
		this.ViewSystem.Init();
		this.CreateUserArtifactList();
	}

	/// <summary>
	/// Sorts the cached list by artifact id in place and skips artifacts without master data or
	/// outside the filter. listIdx counts only the icons added, so it matches the ViewSystem index
	/// that UpdateSlot receives. Artifacts already in a slot are checked and grayed. Those in the
	/// except-for-deck list become unselectable with extra marks. The spinner opens and closes in
	/// the same frame.
	/// </summary>
	private void CreateUserArtifactList()
	{
		if( this.ViewSystem == null )
		{
			return;
		}

		UIManager.ShowOverlay("Spinner");

		List<Dictionary<string,object>> objectList = new List<Dictionary<string,object>>();
		List<UserArtifactData> _exceptForDeck = Singleton<ArtifactManager>.Instance.GetExceptArtifactForDeck(m_EditedParty);
		int listIdx = 0;
		artifactSlot.ClearListIndex();

		ArtifactManager.SortUserArtifactList( this.UsrAfList, ArtifactManager.AF_SORT.AFID, true);

		foreach( UserArtifactData userAfData in this.UsrAfList )
		{
			ArtifactMasterCache afMaster = Singleton<ArtifactManager>.Instance.GetArtifactMaster( userAfData.ArtifactId);
			if( null == afMaster )
			{
				continue;
			}

			if( m_selAfGrepCategory != 0 && m_selAfGrepCategory != afMaster.AfCategory)
			{
				continue;
			}
			int baseView = (int)(WidgetArtifactIcon.CTRL_VIEW.LV | WidgetArtifactIcon.CTRL_VIEW.NEW | WidgetArtifactIcon.CTRL_VIEW.OVERLAY);
			WidgetArtifactIcon.TYPE iconType = WidgetArtifactIcon.TYPE.PARTY_EDIT_LIST;
			if( userAfData.IsNew )
			{
				baseView |= (int)WidgetArtifactIcon.CTRL_VIEW.NEW;
			}
			// CheckSlotListIndex is given each list index with its user artifact id after
			// ClearListIndex reset it above.
			if( artifactSlot.CheckSlotListIndex( listIdx, userAfData.UserArtifactId) )
			{
				baseView |= (int)(WidgetArtifactIcon.CTRL_VIEW.CHECK | WidgetArtifactIcon.CTRL_VIEW.GRAY);
			}
			if( _exceptForDeck != null && _exceptForDeck.Contains( userAfData) )
			{
				iconType = WidgetArtifactIcon.TYPE.PARTY_EDIT_LIST_UNSELECTABLE;
				baseView |= (int)(WidgetArtifactIcon.CTRL_VIEW.CHECK_GRAY | WidgetArtifactIcon.CTRL_VIEW.ADVICE);
			}

			this.SetCallBak((i)=>{
				this.UpdateSlot(i);
			});
			Dictionary<string, object> widgetData = new Dictionary<string,object>();
			widgetData.Add("index", listIdx);
			widgetData.Add("artifactId", userAfData.ArtifactId);
			widgetData.Add("level", userAfData.Level);
			widgetData.Add("iconType", iconType);
			widgetData.Add("viewBf", baseView);
			widgetData.Add("callback", this.updateSlotCallback);
			objectList.Add(widgetData);


			listIdx++;
		}

		if( objectList.Count > 0 )
		{
			ViewSystem.SetData("WidgetArtifactIcon", objectList);

		}
		// The list's drag collider is turned off after each build.
		BoxCollider scroll = m_wrapArtifactList.transform.FindChild("ScrollViewSystem/Drag").gameObject.GetComponent<BoxCollider>();
		if( scroll != null )
		{
			scroll.enabled = false;
		}

		// An empty result shows the no-artifacts view.
		if( this.ViewSystem.ObjectList.Count() == 0 )
		{
			setEmptyView();
		}

		UIManager.CloseOverlay("Spinner");
		this.m_isWatchArtifactList = true;
	}

	/// <summary>
	/// Used to hide the artifact scroll view while the sub-pop is open and to show it again after.
	/// </summary>
	protected void SetActiveArtifactSclView(bool _isActive)
	{
		ViewSystem.gameObject.SetActive(_isActive);
	}

	#endregion
}
