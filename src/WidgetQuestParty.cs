/*
 * Shows one quest party on the quest confirm screen: a row of monster icons, an artifact deck
 * slot, a party group icon, a background, and buttons for editing, renting, chat posting and
 * seasonal bonuses. Initialize takes its party from a rental deck, a dummy empty party or the
 * manager by party number, then builds the icons and sets the background and arrows. Icon taps go
 * through OnClickMonster, which checks the lock, tutorial and confirm-popup state before opening
 * an information or edit modal. Those modals close back into UpdateParty, which reloads the party,
 * refreshes every dependent view and then notifies the container and the registered callbacks.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class WidgetQuestParty : UICommonWidget {
	
	/// <summary>
	/// The order matters: UpdateBackground compares (int)bgImage with the index into {PartyBgList0,
	/// PartyBgList1}, so DEFAULT must stay 0 and PVP must stay 1 for the tint to reach the right
	/// list.
	/// </summary>
	public enum BG_IMAGE {
    DEFAULT,
    PVP,
		COLLABO_SP,
		TUTORIAL,
		NONE,
	}

	/// <summary>
	/// Initialize unboxes this key's value as bool; when it is true, every entry of SlideArrowList
	/// is deactivated.
	/// </summary>
	public const string INITKEY_HIDE_SLIDE_ARROW = "hideSA";	// [Key: Byte] スライドアロー隠す
	private const int DefaultMonsterIconID = 0;

	[SerializeField]
	UIWidget VisibleChecker;
	public UIWidget Checker	{ get { return VisibleChecker; } }

	[SerializeField]
	GameObject AllEditButton;
	[SerializeField]
	Color RentalBgColor;
	[SerializeField]
	List<UISprite> PartyBgList0;
	[SerializeField]
	List<UISprite> PartyBgList1;
	[SerializeField]
	List<UITexture> PartyBgList2;
	[SerializeField]
	List<GameObject> ArtifactSlotPosList;
	
	[SerializeField]
	List<GameObject> MonsterIconList;

	[SerializeField]
	List<GameObject> SlideArrowList;
	
	[SerializeField]
	GameObject m_SeasonalMessageObj;
	[SerializeField]
	GameObject m_SeasonalBonusButton;

	/// <summary>
	/// Holds one icon per MonsterIconList slot in the same order, so index i here, in
	/// MonsterIconList and in PartyData.monsterData all refer to the same party position.
	/// </summary>
	private List<MonsterIcon> MonsterIcons = new List<MonsterIcon>();
	private UIMonsterParty PartyData;

	/// <summary>
	/// Stays -1 until Initialize reads "PartyNumber"; it is the total party index used for manager
	/// lookups, artifact decks and the container callbacks.
	/// </summary>
	private int PartyNumber = -1;

	/// <summary>
	/// Created on the first LoadArtifactSlotWidget call that finds a deck, then reused through
	/// UpdateSlotAll.
	/// </summary>
	private WidgetArtifactSlot artifactSlot;

	/// <summary>
	/// Set by SetContainer, and also replaced by SetLoadButtonActive, which stores null when no
	/// container is passed.
	/// </summary>
	private WidgetQuestPartyContainer m_container;

	#region PartyGroupChange
	[SerializeField, Header("##### PartyGroupChange")]
	GameObject GrpChangeButton;
	[SerializeField]
	GameObject GrpChangeNew;
	[SerializeField]
	UILabel GrpChangeBtnLabel;
	[SerializeField]
	UITexture m_partyGrpIconTex;
	[SerializeField]
	UISprite m_partyGrpIconSpr;
	[SerializeField]
	UILabel m_partyGrpIconLabel;
	[SerializeField]
	UIAtlas m_atlasMonsterIconFrame;
	#endregion

	[SerializeField]
	GameObject LoadButton;

	[SerializeField]
	GameObject BallonTextObj;
	[SerializeField]
	UILabel BallonTextLabel;

	private int m_stageId;
	private int m_ordealMonsterId;
	private string m_questTitle;

	[Header("Buttons")]
	[SerializeField]
	GameObject m_chatPostBtn;
	[SerializeField]
	GameObject m_rentalPartyBtn;
	[SerializeField]
	GameObject m_rentalPartyNew;
	[SerializeField]
	GameObject m_rentalPartyMark;
	[SerializeField]
	GameObject m_usedInEvent;

	[Header("##### TutorialObject")]
	[SerializeField]
	List<UITexture> TutoPartyBgList;

	public RentalDeckDetail RentalDeck { get; private set; }
	System.Action<RentalDeckDetail> m_RentalDeckChanged;

	// スライドアローを隠すか
	private bool hideSlideArrow;

	/// <summary>
	/// Comes from the required "CanPressWidget" entry; when it returns false, OnClickMonster drops
	/// the tap and clears the lock.
	/// </summary>
	System.Func<bool> m_CanPress;
  private UIAtlas m_atlasMonsterIcon;
  private bool m_isDummyEmptyParty;

  bool hideBg = false;

	/// <summary>
	/// When false, OnClickMonster opens nothing and plays no sound.
	/// </summary>
	public bool AllowCallback = true;

	/// <summary>
	/// "PartyNumber" and "CanPressWidget" are read with the indexer, so init data without them
	/// throws. PowerUpDic and the stage id are read before BuildMonsterIcons because the icons and
	/// the entry-limit check use both.
	/// </summary>
	public override void Initialize( Dictionary< string, object > data, Action< Dictionary< string, object > > cb)
	{
		base.Initialize( data, cb );

    if(data.ContainsKey( "PowerUpDic")) {
      PowerUpDic = this.GetData<Dictionary<int, MonsterPowerUp>>("PowerUpDic", null);
    }

    // The atlas is cached from the group icon sprite only once; UpdatePartyGroupChangeObjs passes
    // it to SetPartyGroupIcon.
    if (m_atlasMonsterIcon == null) {
      m_atlasMonsterIcon = m_partyGrpIconSpr.atlas;
    }

    RentalDeck = this.GetData<RentalDeckDetail>("RentalDeck", null);

		// 初回
		AlviVoTween tween = base.gameObject.GetComponent<AlviVoTween>();
		// Assumes an AlviVoTween component on this GameObject and sets it to move along the local
		// X axis with a cubic ease-out.
		tween.Ease = new CpEaseCubicOut();
		AlviVoTweenMoveXTo moveTween = new AlviVoTweenMoveXTo();
		moveTween.IsLocal = true;
		tween.Tween = moveTween;

		PartyNumber = (int)data["PartyNumber"];

		m_CanPress = (System.Func<bool>)data[ "CanPressWidget"];

    m_isDummyEmptyParty = UIUtil.GetData<bool>(data, "DummyEmptyParty", false);

		// The source is picked in priority order: rental deck first, then a new empty party when
		// DummyEmptyParty is set, otherwise the saved party for PartyNumber.
		if (RentalDeck != null) {
			PartyData = RentalDeck.MonsterParty;
    }
    else if (m_isDummyEmptyParty) {
      PartyData = new UIMonsterParty();
    }
    else {
			PartyData = MonsterManager.Instance.GetPartyByNo(PartyNumber);
		}

		m_stageId = UIUtil.GetData<int>(data, "StageId", 0);

		BuildMonsterIcons();

		if (data.ContainsKey("hideBg"))
			hideBg = (bool)data["hideBg"];
		
		if (data.ContainsKey(INITKEY_HIDE_SLIDE_ARROW))
			hideSlideArrow = (bool)data[INITKEY_HIDE_SLIDE_ARROW];
		
		if (data.ContainsKey("PopupQuestConfirm"))
			m_PopupQuestConfirm = (PopupQuestConfirm)data["PopupQuestConfirm"];

		// Only hideBg decides the background here; UpdateBackground later lets PartySetting
		// override it.
		BG_IMAGE bgImage = BG_IMAGE.DEFAULT;
		
		if(hideBg)
			bgImage = BG_IMAGE.NONE;
		
		SetPartyBg(bgImage);

		
		// 矢印を隠すフラグがfalseのときのみスライドアローをすべて表示する(デフォルトで表示)
		if (hideSlideArrow) {
			foreach (GameObject slideArrow in SlideArrowList) {
				UIUtil.SetActive(slideArrow, false);
			}
		}

		// The load button stays hidden until a caller turns it on through SetLoadButtonActive.
		LoadButton.SetActive(false);

		// Called after the atlas is cached; it reuses GrpChangeButton.activeSelf, so the button
		// keeps its current visibility, gated again by the deck count.
		UpdatePartyGroupChangeObjs();

		SetUpSeasonalObj();
	}

	/// <summary>
	/// Maps a monster category id to its power-up; the icons, the information popup and the
	/// seasonal bonus button all read it.
	/// </summary>
	private Dictionary<int, MonsterPowerUp> PowerUpDic { get; set; }
  private QuestManager.QuestPartySetting PartySetting { get; set; }

  public void SetContainer(WidgetQuestPartyContainer container) {
    m_container = container;
  }

	public void SetActiveArrow(bool _isActive) {
		foreach(GameObject slideArrow in SlideArrowList) {
			UIUtil.SetActive(slideArrow, _isActive);
		}
	}

	
	public void SetLoadButtonActive(bool value, WidgetQuestPartyContainer container = null)
	{
		m_container = container;

		LoadButton.SetActive(value);
	}

	/// <summary>
	/// Each part is null-checked on its own, and the label text is written even when the balloon is
	/// being hidden.
	/// </summary>
	public void BallonTextActive(bool active, string text="") {
		if(BallonTextObj != null) {
			BallonTextObj.SetActive(active);
		}

		if(BallonTextLabel != null) {
			BallonTextLabel.text = text;
		}
	}

	/// <summary>
	/// Passing true hides the edit and group-change buttons and disables every icon collider so the
	/// slots cannot be tapped; false restores all three.
	/// </summary>
	public void TutorialMode( bool Flag ) {
		AllEditButton.SetActive(!Flag);
		SetGrpChangeBtn(!Flag);

		foreach(GameObject MonsterIcon in MonsterIconList) {

			BoxCollider collider = MonsterIcon.GetComponentInChildren<BoxCollider>();

			if(collider != null) {
				collider.enabled = !Flag;
			}
		}
	}

	public void AllEditButtonEnable(bool flag) {
		// With no PartySetting the flag alone decides; with one, IsEditFlag must also be true.
		AllEditButton.SetActive(flag && (PartySetting == null || PartySetting.IsEditFlag));
	}

	public void ChatPostButtonEnable(bool flag, string questTitle=null) {
		m_questTitle = questTitle;

		if( m_chatPostBtn != null)
			UIUtil.SetActive(m_chatPostBtn, flag && ChatManager.Instance.IsGuildChatActive && ChatManager.Instance.IsTcpActive);
	}

	public void RentalPartyButtonEnable(bool flag, bool newFlag=false, System.Action<RentalDeckDetail> callback=null) {
		// The callback is stored even when the button is absent, because OnTapRenalParty forwards
		// it to the rental popup.
		m_RentalDeckChanged = callback;
		if( m_rentalPartyBtn != null) {
			UIUtil.SetActive(m_rentalPartyBtn, flag);
			UIUtil.SetActive(m_rentalPartyNew, newFlag);
		}
	}

	public void SetPartyGUISetting(QuestManager.QuestPartySetting _setting) {
      // Stores the setting that AllEditButtonEnable, UpdateRentalPartyMark, UpdateBackground and
      // the artifact logic read later. Colliders are only switched off when IsShowMonsterDetail is
      // false and are never switched back on here. The power-up map is replaced, or cleared for a
      // null setting, but the icons only pick it up on the next UpdateMonsterIcons.
      Debug.LogWarning("SetPartyGUISetting(" + _setting + ")");
      PartySetting = _setting;

      if(_setting != null) {
        if(AllEditButton != null) {
          AllEditButton.SetActive(_setting.IsEditFlag);
        }
        SetGrpChangeBtn(_setting.IsGrpEditFlag);

        if(_setting.IsShowMonsterDetail == false) {
          foreach(GameObject MonsterIcon in MonsterIconList) {
            BoxCollider collider = MonsterIcon.GetComponentInChildren<BoxCollider>();

            if(collider != null) {
              collider.enabled = _setting.IsShowMonsterDetail;
            }
          }
        }

        PowerUpDic = _setting.PowerUpDic;
      } else {
        PowerUpDic = null;
      }
		}

    /// <summary>
    /// The deck slot is attached only under position index 0 (dispIndex). For example, with three
    /// positions, entry 0 gets the slot, is shown and its collider follows IsArtifactTap, while
    /// entries 1 and 2 are hidden. If decks are enabled but no deck data comes back, nothing
    /// changes at all.
    /// </summary>
    public void LoadArtifactSlotWidget() {
    QuestManager.QuestPartySetting setting = PartySetting;
    bool isArtifactDispSetting = true;
    int dispIndex = 0;
    bool isArtifactTapEnable = true;
    if (setting != null) {
      isArtifactDispSetting = setting.IsArtifactDisp;
      isArtifactTapEnable = setting.IsArtifactTap;
    }
    // A rental deck shows its artifacts even when the user's own deck feature is off; the
    // setting's IsArtifactDisp can still suppress both.
    if ((ArtifactManager.Instance.IsEnableDeck() || RentalDeck != null) && isArtifactDispSetting) {
      UserArtifactDeckData afDeckData = null;
			if (RentalDeck != null)
				afDeckData = RentalDeck.ArtifactDeck;
			else
				afDeckData = ArtifactManager.Instance.GetUserArtifactDeck(PartyNumber);

      if(afDeckData != null) {
        if (artifactSlot == null) {
          Dictionary<string, object> afslot_dict = new Dictionary<string, object>();
          afslot_dict.Add("iconType", WidgetArtifactIcon.TYPE.QUEST_CONFIRM);
          afslot_dict.Add("afDatas", afDeckData.RefUserArtifactDatas);
          artifactSlot = UIManager.LoadCommonWidget("WidgetArtifactSlot", afslot_dict) as WidgetArtifactSlot;
        } else {
          // The second argument is true only for a rental deck.
          artifactSlot.UpdateSlotAll(afDeckData.RefUserArtifactDatas, (RentalDeck == null) ? false : true);
        }

        for(int n = 0; n < ArtifactSlotPosList.Count; n++) {
          if(ArtifactSlotPosList[n] == null) {
            continue;
          }

          if(n == dispIndex) {
            // Reparents the already existing slot object under this position instead of
            // instantiating a copy.
            NGUITools.AddChildWithoutInstantiate(ArtifactSlotPosList[n], artifactSlot.gameObject);
            UIUtil.SetActive(ArtifactSlotPosList[n], true);
            BoxCollider bc = ArtifactSlotPosList[n].GetComponent<BoxCollider>();
            if( bc != null) {
              bc.enabled = isArtifactTapEnable;
            }
          } else {
            UIUtil.SetActive(ArtifactSlotPosList[n], false);
          }
        }
      }
    } else {
      // No deck to show: every position is hidden and its collider disabled, so a hidden slot
      // cannot still catch taps.
      for(int n = 0; n < ArtifactSlotPosList.Count; n++) {
        if(ArtifactSlotPosList[n] == null) {
          continue;
        }

        BoxCollider bc = ArtifactSlotPosList[n].GetComponent<BoxCollider>();
        if( bc != null) {
          bc.enabled = false;
        }

        UIUtil.SetActive(ArtifactSlotPosList[n], false);
      }
    }
  }

  /// <summary>
  /// First stamps each filled party member with its entry-limit result for m_stageId, then creates
  /// one icon per MonsterIconList slot. Slot i reads PartyData.monsterData[i], so monsterData must
  /// be at least as long as MonsterIconList. An empty slot, or a missing party, gets a blank icon
  /// with id 0.
  /// </summary>
  private void BuildMonsterIcons() {
    MonsterIcons = new List<MonsterIcon>();

    if (PartyData != null) {
      foreach (var mon in PartyData.monsterData) {
        if (mon == null || mon.data == null) {
          continue;
        }

        mon.EntryLimitType = QuestManager.Instance.CheckEntryLimitMonster(mon.data.MonsterId, m_stageId);
      }
    }

		for(int i = 0; i < MonsterIconList.Count; i++) {
			GameObject prefab = null;
      
			if(PartyData != null && PartyData.monsterData[i] != null) {
        int userMonsterId = PartyData.monsterData[i].data != null ? PartyData.monsterData[i].data.UserMonsterId : 0;
        prefab = MonsterManager.LoadMonsterIconPrefab( PartyData.monsterData[i], this.PowerUpDic);
			}
			else {
				prefab = MonsterManager.LoadMonsterIconPrefab( 0, UIMonsterData.ICON_STATE.BLANK, this.PowerUpDic);
			}

			// Moves the whole icon hierarchy onto the no-blur UI layer so it renders like the rest
			// of the widget.
			UIUtil.RecursiveLayerChange( prefab.transform, UIManager.LayerNoBlur );
			MonsterIcon icon = prefab.GetComponent<MonsterIcon>();
			
			MonsterIcons.Add(icon);

			NGUITools.AddChildWithoutInstantiate( MonsterIconList[i], prefab );
			
			// Runs after MonsterIcons.Add, because ResetCallBack reads MonsterIcons[i].
			ResetCallBack(i);
		}
	}
	
	/// <summary>
	/// Removes the icon's existing UIEventTrigger components and adds a fresh one, so repeated
	/// refreshes replace the click handler instead of adding more.
	/// </summary>
	private void ResetCallBack(int index) {
		UIEventTrigger[] events = MonsterIcons[index].gameObject.GetComponents<UIEventTrigger>();

		if (events != null && events.Length > 0) {
			foreach (UIEventTrigger evtr in events) {
				GameObject.Destroy(evtr);
			}
		}
		
		UIEventTrigger newEevnt = MonsterIcons[index].gameObject.AddComponent<UIEventTrigger>();
		EventDelegate OnClick = new EventDelegate();
		// Binds by method name, so renaming OnClickMonster would silently break the icon taps;
		// parameter 0 carries the slot index as its int argument.
		OnClick.Set(this, "OnClickMonster");
		OnClick.parameters[0] = new EventDelegate.Parameter(index);
		newEevnt.onClick.Add(OnClick);
	}

  /// <summary>
  /// Reuses the icons built by BuildMonsterIcons and refreshes the entry limits. Filled slots have
  /// their shared UIMonsterData switched to PARTY_MONSTER, and null slots get a new blank
  /// UIMonsterData; the click handlers are rebuilt each time.
  /// </summary>
  private void UpdateMonsterIcons(bool forceBorder = false) {
    if (PartyData == null) {
      return;
    }

    foreach (var mon in PartyData.monsterData) {
      if (mon == null || mon.data == null) {
        continue;
      }

      mon.EntryLimitType = QuestManager.Instance.CheckEntryLimitMonster(mon.data.MonsterId, m_stageId);
    }

    for (int i = 0; i < MonsterIcons.Count; i++) {
      UIMonsterData data = null;
      if (PartyData.monsterData[i] != null) {
        data = PartyData.monsterData[i];
        data.IconState = UIMonsterData.ICON_STATE.PARTY_MONSTER;
      }
      else {
        data = new UIMonsterData();
        data.IconState = UIMonsterData.ICON_STATE.BLANK;
      }

      MonsterIcons[i].UpdateData(data, this.PowerUpDic);

      ResetCallBack(i);
		}
	}

	/// <summary>
	/// A stored icon id of 0 means none was chosen, so a default is derived from the group index
	/// that PartyNumber falls in.
	/// </summary>
	public void UpdatePartyGroupChangeObjs() {
		// パーティアイコン
		int currentPartyIcon = masterDataManager.Instance.userDataInfo.CurrentPartyGroupIconId;
		if (currentPartyIcon == 0)
			currentPartyIcon = MonsterManager.CalcDefaultPartyGrpIcon(userData.CalcPartyGrpIdxByTotalPartyIdx(PartyNumber));

    MonsterManager.SetPartyGroupIcon(currentPartyIcon, m_partyGrpIconTex, m_partyGrpIconSpr, m_partyGrpIconLabel, m_atlasMonsterIconFrame, m_atlasMonsterIcon, false);

		// ボタン本体
		SetGrpChangeBtn(GrpChangeButton.activeSelf);
	}

	/// <summary>
	/// The button appears only when requested and the user has at least one added deck (AddDeckNum
	/// &gt; 0); the New badge needs the button shown and the PTGRP_NEW_SHOWED pref still at 0.
	/// </summary>
	private void SetGrpChangeBtn(bool active) {
		if( GrpChangeButton != null) {
			GrpChangeButton.SetActive(active && masterDataManager.Instance.userDataInfo.AddDeckNum > 0);
			
			bool bNew = false;
			if (GrpChangeButton.activeSelf && TeldevoPrefs.GetInt(TeldevoPrefs.GKEY.PTGRP_NEW_SHOWED) == 0)
				bNew = true;
			GrpChangeNew.SetActive(bNew);
		}
	}
	
	/// <summary>
	/// When true, OnClickMonster and OnPartyGroupChange return at once; UnLock clears it at the end
	/// of both.
	/// </summary>
	bool IsLock;

	private void Lock()
	{
		IsLock = true;
	}

	private void UnLock()
	{
		IsLock = false;
	}

	/// <summary>
	/// Optional; set from Initialize data. Its wait-response flag serves as a busy latch shared
	/// between this widget and that popup.
	/// </summary>
	private PopupQuestConfirm m_PopupQuestConfirm;

	/// <summary>
	/// Indices 0 to 3 are monster slots and higher ones mean edit. For example, tapping slot 2
	/// opens the information modal if it holds a monster and the edit window if it is empty, and
	/// index 5 always goes to editing. The checks run in order: lock, tutorial, confirm-popup
	/// state, tutorial overlay cursor, then the press gate.
	/// </summary>
	public void OnClickMonster(int ButtonIndex) {
    if (IsLock) return;
    if( TutorialManager.Instance.IsTutorial ) return;
    GameObject o = UIManager.Internal.GetOverlay("TutorialOverlay", false);

		if ( m_PopupQuestConfirm )
		{
			// While the boss sub popup is active, only its own lock blocks the tap; otherwise a
			// pending response does.
			if(m_PopupQuestConfirm.IsActiveSubPopAdventBoss()){
				if (m_PopupQuestConfirm.IsLockedSubPop())
					return;
			}
			else if(m_PopupQuestConfirm.getWaitResponse())
					return;

			// Latches the popup as busy. The early returns below clear it again, and the
			// information modal's close callback or UpdateParty clears it after a modal.
			m_PopupQuestConfirm.setWaitResponse(true);
			// When the tutorial monster check passes, the tap is consumed, and the balloon plays
			// only when LastUsedParty is 1.
			if(m_PopupQuestConfirm.getTransTutorialResponse() && TutorialManager.Instance.TransTutorialMonserCheck()==true)
			{
				m_PopupQuestConfirm.setWaitResponse(false);
				if(DataAgent.Instance.LastUsedParty == 1)
				{
					StopCoroutine("TransBallonViewAnimation");
					StartCoroutine("TransBallonViewAnimation");
				}
				return;
			}
			else if( m_PopupQuestConfirm.getTransTutorialResponse() && ButtonIndex != 5 ) // 不正解
			{
				m_PopupQuestConfirm.setWaitResponse(false);
				return;
			}
			else if( m_PopupQuestConfirm.getTransTutorialResponse() && ButtonIndex == 5 &&
					 o != null && o.GetComponent<TutorialOverlayManager>().IsAnyCursorActive() == false ) // 外野にタッチした(チュートリアル開始前など)
			{
				m_PopupQuestConfirm.setWaitResponse(false);
				return;
			}
		}

    // While the tutorial overlay shows a cursor, taps on the monster slots 0 to 3 are ignored; o
    // may be null when no overlay exists.
    if ( o != null && (o.GetComponent<TutorialOverlayManager>().IsAnyCursorActive() && ButtonIndex < 4 )) {
			if( m_PopupQuestConfirm )
				m_PopupQuestConfirm.setWaitResponse(false);
			return;
		}

		if ( (m_CanPress != null && m_CanPress() == false) || AllowCallback == false )
		{
			if( m_PopupQuestConfirm )
				m_PopupQuestConfirm.setWaitResponse(false);

			UnLock();
			return;
		}

		// The OK sound plays only after every gate has passed.
		GameSoundManager.Instance.playSE(GameSoundManager._SOUND_SE._SOUND_SE_OK, false, false, 3);

		if( ButtonIndex < 4 )
		{
			if( PartyData.monsterData[ ButtonIndex ] != null )
				OpenMonsterInformationPopup( ButtonIndex );
			else
				OpenQuestMonsterPartyEditPopup( ButtonIndex );
		}
		else
		{
			OpenQuestMonsterPartyEditPopup( ButtonIndex );
		}

		UnLock();
	}

	///
	/// チュート用処理
	///
	IEnumerator TransBallonViewAnimation()
	{
		string msg = UIManager.LocalizeKey("TRANS_TUTO_QUEST_PARTY");
		BallonTextActive(true, msg);

		yield return new WaitForSeconds(2.5f);

		BallonTextActive(false, msg);
	}

	///
	/// イベントモンス読み込み
	///
	public void OnEventMonsterLoad()
	{
		if(IsLockedByQuestConfirm())
			return;

		WidgetQuestPartyContainer container = m_container;

		
	  if(container == null) {
      container = QuestManager.Instance.getQuestPartyContainer(null);
	  }

		if (container != null) {
			container.OnEventMonsterLoad();
		}
	}

	///
	/// パーティグループ変更ボタン
	///
	public void OnPartyGroupChange()
	{
		if(IsLock || IsLockedByQuestConfirm())
			return;

    if( TutorialManager.Instance.IsTutorial ) return;

    Dictionary<string, object> dict = new Dictionary<string, object>();
		GestureManager.Instance.IsOtherUI = true;
		dict.Add("CallerPtTotalIdx", PartyNumber);
		UIManager.ShowModal("PopupPartyGroup", dict, PartyGroupChanged, false);
		
		UnLock();
	}



	/////////////////////////////////////////
	///  パーティ操作系の共通メソッド
	/////////////////////////////////////////
	/// <summary>
	/// 戻り値 true：Lock中
	/// </summary>
	bool IsLockedByQuestConfirm()
	{
		if ( m_PopupQuestConfirm )
		{
			if(m_PopupQuestConfirm.IsActiveSubPopAdventBoss()){
				if (m_PopupQuestConfirm.IsLockedSubPop())
					return true;
			}
			else if(m_PopupQuestConfirm.getWaitResponse())
				return true;

			if(m_PopupQuestConfirm.getTransTutorialResponse())
				return true;

			if(TutorialManager.isDispExpQuestTuto == true)
			{
				return true;
			}
			else if(DataAgent.Instance.ShowPartyHint == true)
			{
				return true;
			}
		}

		return false;
	}

	/// <summary>
	/// For a non-rental monster whose category has a power-up, the modal gets the powered-up data
	/// and the raw data as the backup. For example, a category present in PowerUpDic gives
	/// (GetPowerUpData result, raw); a rental monster gives (raw, null).
	/// </summary>
	private void OpenMonsterInformationPopup( int index )
	{
		if( PartyData.monsterData[ index ] != null )
		{
			UIMonsterData monsterData = PartyData.monsterData[ index ];

			int category = monsterData.data.MonsterMaster.MonsterCategoryId;
			
			Dictionary< string, object > arg = new Dictionary< string, object >();
			arg.Add("monster:userMonsterData", (monsterData.data.IsRental == false) && (PowerUpDic != null) && PowerUpDic.ContainsKey( category ) ? monsterData.data.GetPowerUpData( PowerUpDic[ category ] ) : monsterData.data );
			arg.Add("monster:bkUserMonsterData", (monsterData.data.IsRental == false) && (PowerUpDic != null) && PowerUpDic.ContainsKey( category ) ? monsterData.data : null );
			arg.Add("window:WidgetQuestParty", this );
			arg.Add("isKiller", m_container != null && m_container.IsKiller( index ));
			arg.Add("QuestPartySelect",true);
			if (PartyData.UsedInDefense)
        arg.Add("NoEquip", true);

			GestureManager.Instance.IsOtherUI = true;
			// On close it refreshes the party only when the modal asks for it, releases the
			// gesture flag and the popup latch, and reports weapon edits to the container and the
			// weapon callback.
			UIManager.ShowModal("ModalMonsterInformation", arg, ( dict ) => {
				if(dict.ContainsKey("RequiresMonsterUpdate")) {
					UpdateParty(null);
				}
				GestureManager.Instance.IsOtherUI = false;
				if(m_PopupQuestConfirm) m_PopupQuestConfirm.setWaitResponse(false);
				if (WeaponManager.Instance.IsDirtyUserWeaponData(true)) {
          if (m_container != null) {
            m_container.CbWeaponEdited(PartyNumber);
          }

          if (m_weaponChangedCallback != null) {
            m_weaponChangedCallback();
          }
        }
			} );
		}
	}
	
	/// <summary>
	/// Parties used in defense cannot be edited, so it returns without opening anything. The boss
	/// capture sub popup is closed first, stage and ordeal ids are forwarded only when positive,
	/// and the window's result comes back through UpdateParty.
	/// </summary>
	private void OpenQuestMonsterPartyEditPopup( int EditMonsterMode )
	{
    if (PartyData.UsedInDefense) {
      return;
    }
		if( m_PopupQuestConfirm )
			m_PopupQuestConfirm.OnTapCloseSubPopBossCapture();

        EditMonsterMode = 5;

		Dictionary< string, object > arg = new Dictionary< string, object >();
		arg.Add("CurrentEditParty", PartyNumber );
		arg.Add("EditMonsterMode", EditMonsterMode );
		arg.Add("SaveImmediately", true );
		arg.Add("PowerUpDic", PowerUpDic);
		if (m_stageId > 0)
			arg.Add("StageId", m_stageId);
		if (m_ordealMonsterId > 0)
			arg.Add("OrdealMonsterId", m_ordealMonsterId);
    
		GestureManager.Instance.IsOtherUI = true;
		UIManager.ShowModal("WindowMonsterPartyEdit", arg, UpdateParty );

	}



	/// <summary>
	/// レンタルデッキ設定
	/// </summary>
	public void SetRentalDeck(RentalDeckDetail rentalDeck) {
		RentalDeck = rentalDeck;
	}

	/// <summary>
	/// PartyDataを更新する
	/// </summary>
	/// <param name="data">"IgnoreCb": Callback無視フラグ</param>
	public void UpdateParty(Dictionary< string, object > data) {
		bool ignoreCb = UIUtil.GetData<bool>(data, "IgnoreCb", false);
		UpdateParty(ignoreCb);
	}

	/// <summary>
	/// Reloads PartyData from the rental deck or the manager, then refreshes icons, group objects,
	/// seasonal objects, the event mark, the popup latch and artifacts in that order. The rental
	/// block runs afterwards so its lockdown of arrows, group button, edit button and seasonal
	/// objects wins over the earlier steps.
	/// </summary>
	public void UpdateParty(bool ignoreCb) {
		if (RentalDeck != null) {
			PartyData = RentalDeck.MonsterParty;
		} else {
			PartyData = MonsterManager.Instance.GetPartyByNo(PartyNumber);
		}

		UpdateMonsterIcons();

		UpdatePartyGroupChangeObjs();
		
		SetUpSeasonalObj();

		UpdateEventUsedMark(PartyData.UsedInDefense);

		GestureManager.Instance.IsOtherUI = false;

		if(m_PopupQuestConfirm) m_PopupQuestConfirm.setWaitResponse(false);

		LoadArtifactSlotWidget();

		if (RentalDeck != null) {
			SetActiveArrow(false);
			SetGrpChangeBtn(false);
			AllEditButtonEnable(false);

			SetUpSeasonalObj(true);
			UpdateRentalPartyMark(true);
		} else {
			UpdateRentalPartyMark(false);
		}
		
		UpdateBackground();

		// Skipping here still leaves every view refreshed; only the container and
		// m_EditedParyCallBack are not told.
		if (ignoreCb)
			return;
		
		if (m_container != null) m_container.CbPartyEdited(PartyNumber);
		if (m_EditedParyCallBack != null) m_EditedParyCallBack();
	}

	/// <summary>
	/// A rental mark that was asked for is still hidden when the setting turns ShowRentalMark off.
	/// </summary>
	private void UpdateRentalPartyMark(bool value) {
		if (value && PartySetting != null && !PartySetting.ShowRentalMark) {
			value = false;
		}

		UIUtil.SetActive(m_rentalPartyMark, value);
	}

	/// <summary>
	/// The event-used mark and the edit button are driven in opposite directions, so a party used
	/// in an event cannot be edited from here.
	/// </summary>
	private void UpdateEventUsedMark(bool value) {
		UIUtil.SetActive(m_usedInEvent, value);
		AllEditButtonEnable(!value);
	}

	/// <summary>
	/// IsHideBackGroundImage forces NONE, otherwise BgIndex is used. Only indices 0 and 1 get a
	/// tint: for PVP (1), every sprite in PartyBgList1 turns RentalBgColor for a rental deck and
	/// white otherwise. NONE and the other values tint nothing.
	/// </summary>
	private void UpdateBackground() {
		// 初期化
		List<UISprite> bg0 = null;	// 0:通常 1:PvP
		List<UISprite> bg1 = null;	// 0:通常 1:PvP

		BG_IMAGE bgImage = BG_IMAGE.DEFAULT;
		bool bShowTitle = false;
		
		// 設定があれば上書きする
		if (PartySetting != null){
			bShowTitle = PartySetting.IsHideBackGroundImage;
			if(bShowTitle)
				bgImage = BG_IMAGE.NONE;
			else
				bgImage = PartySetting.BgIndex;
		}
      
    Debug.LogWarning("UpdateBackground setting=" + PartySetting + " index=" + bgImage + " hide=" + bShowTitle);
		SetPartyBg(bgImage);

		// リストで囲っておく
		List< List< UISprite > > wrapper = new List< List< UISprite > >() { PartyBgList0, PartyBgList1 };
		for (int i = 0; i < wrapper.Count; i++) {
			if (wrapper[i] == null)
				continue;
			
			// 出すやつだけ色設定しなおして表示
			if (i == ((int)bgImage)) {
				foreach (var item in wrapper[i]) {
					if (RentalDeck != null) {
						item.color = RentalBgColor;
					}
					else {
						item.color = Color.white;
					}
				}
			}
		}
	}

	/// <summary>
	/// If _partyNum is not this widget's party, each icon's effect is cleared with an empty
	/// setting; otherwise icon i takes _settings[i], so the array must cover every icon.
	/// </summary>
	public void SetMonsterIconEffect(int _partyNum, MonsterIcon.MonsterIconSetting[] _settings) {
		for(int i = 0; i < MonsterIcons.Count; i++) {
			if(PartyNumber != _partyNum) {
				MonsterIcons[i].SetMonsterEffect(new MonsterIcon.MonsterIconSetting(){});
			} else {
				MonsterIcons[i].SetMonsterEffect(_settings[i]);
			}
		}
	}

  /// <summary>
  /// The group icon refresh is always requested; a missing GrpChangedPtIdx reads as -1, which means
  /// no party changed and stops before the change callbacks.
  /// </summary>
  public void PartyGroupChanged(Dictionary<string,object> data) {
    // pt更新
    if (m_container != null) {
      m_container.CbPartyGrpIconUpdate();
    }

    int grpChangedPtTotalIdx = UIUtil.GetData<int>(data, "GrpChangedPtIdx", -1);
    if (grpChangedPtTotalIdx < 0) {
      return;
    }

    if (m_container != null) {
      m_container.CbPartyGrpChanged(grpChangedPtTotalIdx);
    }

    if (m_groupChangedCallback != null) {
      m_groupChangedCallback(grpChangedPtTotalIdx);
    }
  }

	public void SetStageId( int _stageId )
	{
		m_stageId = _stageId;
	}

	public void SetOrdealMonsterId( int _monsterId )
	{
		m_ordealMonsterId = _monsterId;
	}

	private System.Action m_EditedParyCallBack = null;
  private System.Action<int> m_groupChangedCallback = null;
	public void RegisterUpdateCallBack(System.Action _callBack) {
		m_EditedParyCallBack = _callBack;
	}

  public void RegisterGrpChangedCallback(System.Action<int> _callBack) {
    m_groupChangedCallback = _callBack;
  }

  // 武器変更コールバック
  private Action m_weaponChangedCallback = null;

  public void RegisterWeaponChangedCallback(Action _callBack)
  {
    m_weaponChangedCallback = _callBack;
  }

  /// <summary>
  /// Clears the edit and group callbacks only; the weapon callback stays registered.
  /// </summary>
  public void ResetUpdateCallBack() {
		m_EditedParyCallBack = null;
    m_groupChangedCallback = null;
	}

  /// <summary>
  /// Only stores the index; the party is reloaded from it on the next UpdateParty.
  /// </summary>
  public void SetPartyNumber(int _partyIdxByTotal) {
    PartyNumber = _partyIdxByTotal;
  }

	/// <summary>
	/// Editing is offered when decks are enabled or a rental deck exists. The rental deck is passed
	/// as the deck data, defense-used parties open read-only, and the result refreshes the party.
	/// </summary>
	public void ArtifactIconListOnTap() {
    if (!ArtifactManager.Instance.IsEnableDeck() && RentalDeck == null) {
      return;
    }

		// ボタンロック中ならデッキ変更できないように
    if (IsLockedByQuestConfirm()) {
      return;
    }

		Dictionary<string, object> dict = new Dictionary<string, object>();
    dict.Add("partyIdx", PartyNumber);
		if (RentalDeck != null) {
			dict.Add("uafDeckData", RentalDeck.ArtifactDeck);
		}
    if (PartyData.UsedInDefense) {
      dict.Add("disableEdit", true);
    }

		UIManager.ShowModal("WidgetEquipArtifact", dict, UpdateParty);
	}
	
	/// <summary>
	/// forceOff, or a PvP battle-ready modal on top, hides both objects. Otherwise the message
	/// shows when any icon is flagged seasonal, and the bonus button follows the first non-null
	/// power-up met while enumerating PowerUpDic, also gated by IsSeasonalValid.
	/// </summary>
	void SetUpSeasonalObj(bool forceOff = false)
	{
		if (forceOff)
		{
			UIUtil.SetActive(m_SeasonalMessageObj, false);
			UIUtil.SetActive(m_SeasonalBonusButton, false);
			return;
		}

		// 特定ポップアップが開いているときは制御を行わない
		var topModal = UIManager.GetTopModal();
		if (topModal is PopupPvPBattleReady)
		{
			UIUtil.SetActive(m_SeasonalMessageObj, false);
			UIUtil.SetActive(m_SeasonalBonusButton, false);
			return;
		}

		bool isSeasonalPowerUp = IsSeasonalPowerUp;
		bool flagSeasonalPowerUpDictionary = false;
		if (PowerUpDic != null)
		{
					foreach (KeyValuePair<int, MonsterPowerUp> pair in PowerUpDic)
					{
						if (pair.Value == null)
							continue;
			
						flagSeasonalPowerUpDictionary = pair.Value.IsSeasonal;
						break;
					}
		}

		UIUtil.SetActive(m_SeasonalMessageObj, isSeasonalPowerUp);
		UIUtil.SetActive(m_SeasonalBonusButton, flagSeasonalPowerUpDictionary && MonsterManager.Instance.IsSeasonalValid == true);
	}
	
	public void OnTapSeasonalMonsterList()
	{
		Dictionary< string, object > data = new Dictionary< string, object >();
		data.Add("IsLevelUp", true);
		UIManager.ShowModal("PopupSeasonalList", data);
	}

	public void ChatPostParty() {
		Dictionary<string, object> data = new Dictionary<string, object>();
		data.Add("MonsterData", PartyData.monsterData);
		data.Add("QuestTitle", m_questTitle);
		UIManager.ShowModal("ModalChatPartyPostMessage", data);
	}

	/// <summary>
	/// The stored rental-deck callback and the current deck go to the popup, and the event type is
	/// added only when a setting exists.
	/// </summary>
	public void OnTapRenalParty() {
		Dictionary<string, object> data = new Dictionary<string, object>();
		if (PartySetting != null) {
			data.Add("EventType", PartySetting.EventType);
		}
		data.Add("OnRentalDeckChanged", m_RentalDeckChanged);
		data.Add("CurrentRentalDeck", RentalDeck);
		UIManager.ShowModal("PopupRentalParty", data, UpdateParty);
	}

	/// <summary>
	/// True only when every slot holds a monster with data; a null party gives false, and an empty
	/// monster list gives true.
	/// </summary>
	public bool IsMonsterMax() {
		if (PartyData == null)
			return false;

		foreach (var mon in PartyData.monsterData) {
			if (mon == null)
				return false;
			if (mon.data == null)
				return false;
		}

		return true;
	}

  /// <summary>
  /// The tutorial overrides any requested image. Each list is shown only for its own enum value, so
  /// NONE hides them all. The collabo texture is assigned to each PartyBgList2 entry even when it
  /// stays hidden.
  /// </summary>
  private void SetPartyBg(BG_IMAGE bgImage) {
      if( TutorialManager.Instance.IsTutorial ) { bgImage = BG_IMAGE.TUTORIAL; }

      for(int i=0;i<this.TutoPartyBgList.Count;++i) {
          UIUtil.SetActive(this.TutoPartyBgList[i], bgImage == BG_IMAGE.TUTORIAL);
          if (bgImage == BG_IMAGE.TUTORIAL) {
            UIUtil.UITexture_SetTexture(this.TutoPartyBgList[i], AssetManager.Tutorial.GetTexture("QuestStart_Party_Bg_Tuto"));
          }
      }

      for(int i=0;i<PartyBgList0.Count;++i) {
          UIUtil.SetActive(PartyBgList0[i], bgImage == BG_IMAGE.DEFAULT );
      }

      for(int i=0;i<PartyBgList1.Count;++i) {
          UIUtil.SetActive(PartyBgList1[i], bgImage == BG_IMAGE.PVP );
      }

      for(int i=0;i<PartyBgList2.Count;++i) {
          UIUtil.SetActive(PartyBgList2[i], bgImage == BG_IMAGE.COLLABO_SP ); // Collabosp Party BG 
          SetTexture(PartyBgList2[i], AssetManager.Underground, "Collabo_sp_party_frame" );
      }
  }

  /// <summary>
  /// True when any built icon's data is flagged as a seasonal power-up; false with no icons.
  /// </summary>
  bool IsSeasonalPowerUp {
    get {
			if (MonsterIcons == null || MonsterIcons.Count == 0)
				return false;

			bool flag = false;

			for(int i = 0; i < MonsterIcons.Count; i++) {
				if (MonsterIcons == null)
					continue;
				UIMonsterData uimd = MonsterIcons[i].uimd;
				if (uimd == null)
					continue;
				flag |= uimd.IsSeasonalPowerUp;
			}

			return flag;
    }
  }
}
