/*
 * Drives a monster camp screen with two modes: a swipeable carousel of party widgets and an
 * upgrade panel for one selected monster. In party mode, three widget slots are recycled around a
 * group-relative party index. Each swipe tweens two slots, and once both tweens finish the hidden
 * slot is reloaded with the next neighbouring party. In upgrade mode, Update pumps mana into a
 * local editable copy of the monster while the enhance flag is set, and accumulates the gained exp
 * in m_totalExpAdded. Process_API sends that total to the server before any evolution, rebirth,
 * quest or back transition continues. Chained one-time tutorial popups and tutorial overlays are
 * gated by persisted preference flags and by the current manage state.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Implements IAlviVoTweenListener so that the two slot tweens started by Move report completion
/// back here through OnTweenComplete.
/// </summary>
public class ScreenMonsterManage : UIScreen, IAlviVoTweenListener
{
	#region Variables
    /// <summary>
    /// Horizontal local offset between carousel slots: the centre slot sits at 0 and its neighbours
    /// at +900 and -900.
    /// </summary>
    private const float PARTYSIZE = 900f;
    /// <summary>
    /// Slowest enhance speed and the value m_currentEnhanceSpeed restarts from; InjectMana divides
    /// per-frame consumption by the speed, so a larger value consumes mana more slowly.
    /// </summary>
    private const float STARTING_ENHANCE_SPEED = 3.0f;
    /// <summary>
    /// Lower clamp for m_currentEnhanceSpeed, which gives the fastest consumption; once reached,
    /// InjectMana switches from a computed pitch to SlowlyRaisePitch.
    /// </summary>
    private const float MAX_ENHANCE_SPEED = 1.15f;
    // スピード上昇する割合。スピード上昇は1/(init - time * rate)で求める。
    private const float ENHANCE_ACCELERATION = 1.15f;
    /// <summary>
    /// Each mana unit spent yields this much exp, so mana and exp convert at a ratio of 1 to 2
    /// throughout the enhance, refund and level-to-max code.
    /// </summary>
    private const int MANA_TO_EXP_MULTIPLIER = 2;
    /// <summary>
    /// Seconds that a full level's worth of leftover exp takes to animate back into mana in
    /// ReverseLeftOverMana; partial levels scale this time down proportionally.
    /// </summary>
    private const float REVERSE_TIME = 0.3f;
    //////////////StateManage//////////////
    public enum ManageState
    {
        /// <summary>
        /// NONE is the state Initialize resets to, so that the following ChangeManageState call
        /// sees a real transition and runs its UI switching.
        /// </summary>
        NONE,
        PARTY,                  // パーティ状態
        UPGRADE,                // モンスターの強化状態
    }
    /// <summary>
    /// Passed to Process_API, and stored in m_changeScreenType, to pick what happens after any
    /// pending enhance exp has been committed.
    /// </summary>
    public enum eCHANGESCREEN
    {
        CHANGEMONSTER,          // パーティ変更用のリストに飛ぶ (何かパーティ変更した時に使われる？)
        BACKSCREEN,             // バックで戻る
        EVOLUTION,              // 進化用
        REBIRTH,                // 転生用
        QUEST,                  // クエスト取得用
    }
    /// <summary>
    /// Minimum mana that the enhance tutorial in CheckEnhanceTutorial requires before it locks the
    /// other buttons, unless the tutorial flag forces it.
    /// </summary>
    private const int TUTORIAL_ENHANCE_MANA_THRESHOLD = 100;
    /// <summary>
    /// Monsters at this rarity or above that sit at their last evolution in the NORMAL rebirth
    /// state get the rebirth how-to button instead of a greyed evolve button.
    /// </summary>
    private const int REBIRTH_HINT_RARITY = 4;
    /// <summary>
    /// Persisted marker for the soul master slide help; values of zero or below mean it has not
    /// been shown yet, and the setter saves the preferences immediately so the flag survives a
    /// restart.
    /// </summary>
    public int SoulMasterTutorialStatus
    {
        get
        {
            return TeldevoPrefs.GetInt(TeldevoPrefs.GKEY.SOUL_MASTER_SUB_TUTO);
        }
        set
        {
            TeldevoPrefs.SetInt(TeldevoPrefs.GKEY.SOUL_MASTER_SUB_TUTO, value);
            TeldevoPrefs.Save();
        }
    }
	/// <summary>
	/// The two roots that ChangeManageState toggles against each other: party objects for carousel
	/// mode and upgrade objects for the enhance panel.
	/// </summary>
	[SerializeField] GameObject m_partyObjects;
	[SerializeField] GameObject m_upgradeObjects;
	[SerializeField] GameObject m_partyObjects_MonsterSynergyPartyBtn;
	[SerializeField] GameObject Container, m_swipePanel;
	[SerializeField] GameObject IndicatorSpawnPoint;
	/// <summary>
	/// Needs at least two entries: index 0 places the page indicator when artifact decks are
	/// disabled, and index 1 places it otherwise.
	/// </summary>
	[SerializeField] Vector2[] PartyIndicatorPosition;
	[Header("##### PartyGroupChange")]
	[SerializeField] GameObject GrpChangeButton = null;
	[SerializeField] GameObject GrpChangeNew = null;
	[SerializeField] UILabel GrpChangeBtnLabel = null;
	[SerializeField] UITexture m_partyGrpIconTex = null;
	[SerializeField] UISprite m_partyGrpIconSpr = null;
	[SerializeField] UILabel m_partyGrpIconLabel = null;
	[SerializeField] UIAtlas m_atlasMonsterIconFrame = null;
	[Header("##### Weapon")]
	[SerializeField] GameObject m_listNew = null;

	/// <summary>
	/// The carousel slots, created once by LoadParty (VisibleItem of them) and reused across later
	/// Initialize calls through ReupdateMonsterParty.
	/// </summary>
	private List<GameObject> m_pMonsterParty;
	/// <summary>
	/// Common header and footer window; the tutorial code toggles its back button and header
	/// visibility.
	/// </summary>
	private WindowIndicator Indicator;
	private PageIndicator PartyIndicator;		// パーティが何枚あるか表示する、箱庭の時にあったアレ。

	// m_partyGrpIconSpr`s atlas
	private UIAtlas	m_atlasMonsterIcon = null;
    /// <summary>
    /// Checked by UnlockGesture, Update, OnBack and the popup chain so that gestures and tutorials
    /// stay suppressed while the upgrade panel is showing.
    /// </summary>
    private ManageState m_manageState = ManageState.NONE;

	#region Parameter
	/// <summary>
	/// The enum values double as signs: Move multiplies them by PARTYSIZE to get the tween end
	/// position of the slot leaving the centre.
	/// </summary>
	private enum DIRECTION
    {
		LEFT = -1,
		RIGHT = 1,
    }
    /// <summary>
    /// Counts the swipe and its two tween completions: MoveParty raises it from 0 to 1, each
    /// completion adds one, and the modulo 3 in finish brings it back to 0, which unlocks the next
    /// swipe.
    /// </summary>
    private int m_sTweenCount = 0;
    private DIRECTION m_tmpDirection;
    private int VisibleItem;
    /// <summary>
    /// CurrentIndex is the slot in m_pMonsterParty currently at the centre, while PartyIdxByGrp is
    /// the party number within the current group shown there; the two move together on every swipe.
    /// </summary>
    private int CurrentIndex;
    private int PartyIdxByGrp;
    private float TweenTime;
    /// <summary>
    /// Number of parties in the current group; every use clamps it to
    /// MonsterManager.DeckNumTotalMax before using it as a modulo.
    /// </summary>
    private int PartyMax;
    private bool m_isDeckTemp = false;
	private bool m_isPartySet = false;
	private bool m_isArtifactTutorial = false;
    private DelayUpgradeMonster m_delayUpgradeMonster = null;
	/// <summary>
	/// Holds an upgrade request that arrived while PopupPartyGroup was open; the popup's close
	/// callback in OnTapPartyGrpChangeButton replays it through UpgradeMonster and clears it.
	/// </summary>
	private class DelayUpgradeMonster
	{
		public userMonsterData umd;
		public bool openSoulUpgrade;

		public DelayUpgradeMonster(userMonsterData _umd, bool _openSoulUpgrade)
		{
			umd = _umd;
			openSoulUpgrade = _openSoulUpgrade;
		}
	}

	#endregion

    #region Initialize Function

    /// <summary>
    /// Fixes the carousel at three slots and a 0.4 second slide. The shared parameter dictionary
    /// built here is reused by CbUpdatedWidgetParty for every follow-up widget refresh.
    /// </summary>
    public ScreenMonsterManage()
    {
        VisibleItem = 3;
        TweenTime = 0.4f;
        m_updateParamWMP = new Dictionary<string, object>()
        {
            // WidgetMonsterPartyへのキャラ詳細更新依頼の時は撤去要求のコールバックは無効にする。
            { "IgnoreCb", true },
        };
    }
    			
    public bool IsArtifactTutorial { get { return m_isArtifactTutorial; } }

	/// <summary>
	/// Runs every time the screen is shown, and m_pMonsterParty decides whether the widgets are
	/// built or only refreshed. The screen is then deactivated and left in LOADING, and WaitAFrame
	/// turns it back on one frame later.
	/// </summary>
	public override void Initialize(Dictionary<string, object> data, System.Action<Dictionary<string, object>> cb)
    {
        base.Initialize(data, cb);
        m_isDeckTemp = UIUtil.GetData<bool>(data, "IsDeckTemp", false);
		m_isPartySet = UIUtil.GetData<bool>(data, "IsPartySet", false);
		// The null check keeps the atlas taken on the first Initialize, so later calls reuse it
		// even after SetPartyGroupIcon has changed what the sprite shows.
		if (m_atlasMonsterIcon == null)
		{
			m_atlasMonsterIcon = m_partyGrpIconSpr.atlas;
		}
		m_delayUpgradeMonster = null;
		// The artifact tutorial is pending only if its preference flag is still 0 and artifact
		// decks are enabled; Process_API recomputes the same condition on the way back from the
		// upgrade panel.
		m_isArtifactTutorial = TeldevoPrefs.GetInt(TeldevoPrefs.GKEY.ARTIFACT_TUTORIAL_DISP) == 0 && Singleton<ArtifactManager>.Instance.IsEnableDeck();

		MonsterManager.PartyEditFrom = MonsterManager.FROM_PARTY_EDIT.FROM_MONSTER_CAMP;

        GameSoundManager.Instance.playBGM(GameSoundManager._SOUND_BGM._SOUND_BGM_MYPAGE, -1, 0, 0, true, true);

        GestureManager.Instance.IsOtherUI = false;

        // ウィンドウを表示する
        Indicator = UIManager.ShowCommonWindow("WindowIndicator") as WindowIndicator;
        UIManager.ShowCommonWindow("BackgroundWindow");
        Indicator.footer.SwitchFooterTab(false);
        Indicator.footer.SwitchBackButton(true);
        Indicator.header.SwitchMembers(false);

        // Monster data and parties are reloaded before any widget is built, so that LoadParty and
        // ReupdateMonsterParty read current values.
        MonsterManager.UpdateMonsterData();
        MonsterManager.UpdateMonsterParty();

        CurrentIndex = 0;
        // Starts at the last used party: its total index is converted into a position inside the
        // current group, and CurrentIndex is reset so that slot 0 is the centre.
        int currTotalPartyIdx = DataAgent.Instance.LastUsedParty;
        PartyIdxByGrp = userData.ConvertTotalPartyIdxToByGrp(currTotalPartyIdx);

        // MonsterPartyの表示を更新する
        if (m_pMonsterParty == null)
        {
            // First showing: the slot widgets and the page indicator are created; on later
            // showings the existing slots are re-filled and repositioned instead.
            LoadParty();
            LoadPartyIndicator();
        }
        else
        {
            ReupdateMonsterParty();
            updatePartyIndicatorPosition();
        }
        // スクリーンUI自体のPreload中はスワイプ設定を行わない。
        if (!UIManager.IsPreloading())
        {
            // スワイプ設定
            SetSwipe();
        }

        // A non-null userMonsterData in the data opens the upgrade panel directly; the mere
        // presence of an OpenSoulUpgrade key, whatever its value, also opens soul enhancement.
        m_manageState = ManageState.NONE;
        if ((data != null) && data.ContainsKey("userMonsterData"))
        {
            userMonsterData umd = (userMonsterData)data["userMonsterData"];
            if (umd != null)
            {
                UpgradeMonster(umd, data.ContainsKey("OpenSoulUpgrade"));
            }
            else
            {
                ChangeManageState(ManageState.PARTY);
            }
        }
        else
        {
            ChangeManageState(ManageState.PARTY);
        }

        if (m_partyObjects_MonsterSynergyPartyBtn != null)
        {
            m_partyObjects_MonsterSynergyPartyBtn.SetActive(masterDataManager.Instance.monsterTopPartyHintButtonFlg);
        }
        m_listNew.SetActive(Singleton<WeaponManager>.Instance.IsShowEquipNew());

        UpdatePartyGroupChangeObjs();

		// ポップアップチュートリアルは末尾
		UIManager.Internal.StartCoroutine(WaitAFrame());

		// The coroutine is started on UIManager.Internal rather than on this component, because a
		// coroutine owned by this GameObject would stop when it is deactivated on the next line.
		m_state = UIState.LOADING;
		gameObject.SetActive(false);
		// オーバーレイチャット
		ChatManager.Instance.ShowOverlayChat(() => { GestureManager.Instance.IsOtherUI = true; }, () => { UnlockGesture(); });
	}

	/// <summary>
	/// Waits until the end of the frame, then reactivates the screen and marks it READY. It shows
	/// the optional party-set message and waits for a tap on it, then starts the tutorial popup
	/// chain.
	/// </summary>
	IEnumerator WaitAFrame()
	{
		yield return new WaitForEndOfFrame();
		gameObject.SetActive(true);
		m_state = UIState.READY;

		// The confirmation overlay appears only when the screen was opened with both the
		// IsDeckTemp and IsPartySet flags; the loop polls each frame until the overlay's tap
		// handler sets _isClose.
		if (m_isDeckTemp && m_isPartySet)
		{
			#region IconMessage
			bool _isClose = false;

			TutorialOverlayManager TOM = UIManager.ShowOverlay("TutorialOverlay").GetComponent<TutorialOverlayManager>();
			TOM.ShowMessage("已設定到隊伍", TutorialOverlayManager.Middle, true);
			TOM.OnTap = delegate ()
			{
				UIManager.CloseOverlay("TutorialOverlay");
				_isClose = true;
			};
			while (!_isClose)
			{
				yield return new WaitForEndOfFrame();
			}
			#endregion
		}
		// Tutorials start only if this screen is still the current one, and only after any screen
		// transition has finished plus one extra frame.
		UIBase CUR = UIManager.CurrentScreen();
		if (CUR != null && CUR.GetType() == typeof(ScreenMonsterManage))
		{
			while (UIManager.IsInTransition())
			{
				yield return new WaitForEndOfFrame();
			}
			yield return new WaitForEndOfFrame();
			PopupArtifactTutorial();
		}
	}

    /// <summary>
    /// With no monster given, it upgrades the monster selected in the centre widget. If
    /// PopupPartyGroup is open, the request is stored and the popups are closed, and the popup's
    /// close callback repeats this call later.
    /// </summary>
    public void UpgradeMonster(userMonsterData umd = null, bool openSoulUpgrade = false)
    {
        UIBase _partyGroup = UIManager.GetWindowLike( "PopupPartyGroup");
        if (_partyGroup != null)
        {
            // ポップアップが開かれているならとりあえず終了させる
            m_delayUpgradeMonster = new DelayUpgradeMonster(umd, openSoulUpgrade);
            ClosePopups();
            return;
        }
        ClosePopups();

        ChangeManageState(ManageState.UPGRADE);

        // The widget is captured before the null check on umd, so InitializeMonsterUpgrade gets
        // the centre slot even when the monster came from the caller.
        WidgetMonsterParty widgetMonsterParty = null;
        if (m_pMonsterParty[CurrentIndex] != null)
        {
            widgetMonsterParty = m_pMonsterParty[CurrentIndex].GetComponent<WidgetMonsterParty>();
            if (umd == null)
                umd = widgetMonsterParty.GetSelectedUserMonster();
        }
        if (umd == null)
            return;

        // Soul enhancement can open only after InitializeMonsterUpgrade, because
        // OnPress_SoulEnhanceSelect reads m_userMonsterData, which that call sets.
        InitializeMonsterUpgrade(umd, masterDataManager.Instance.getMonsterMasterData(umd.MonsterId), widgetMonsterParty);
        if (openSoulUpgrade)
        {
            OnPress_SoulEnhanceSelect();
        }
    }
	
	/// <summary>
	/// Refreshes the party-group button: its icon falls back to a default computed from the group
	/// index when the stored icon id is 0. The label key depends on whether extra decks exist, and
	/// the new badge stays until the PTGRP_NEW_SHOWED flag becomes non-zero.
	/// </summary>
	void UpdatePartyGroupChangeObjs()
	{
		// ボタンは表示状態にしておく
		GrpChangeButton.SetActive(true);
		// ボタンのラベルを更新
		int currIcon = masterDataManager.Instance.userDataInfo.CurrentPartyGroupIconId;
		if (currIcon == 0)
		{
			currIcon = MonsterManager.CalcDefaultPartyGrpIcon(masterDataManager.Instance.userDataInfo.CurrentPartyGroupIdx);
		}
		MonsterManager.SetPartyGroupIcon(currIcon, m_partyGrpIconTex, m_partyGrpIconSpr, 
			m_partyGrpIconLabel, m_atlasMonsterIconFrame, m_atlasMonsterIcon);
		string labelKey;
		if (masterDataManager.Instance.userDataInfo.AddDeckNum > 0)
		{
			labelKey = "MONSTER_PARTY_EDIT";
		}
		else
		{
			labelKey = "MONSTER_PARTY_EDIT_FIRST";
		}
		GrpChangeBtnLabel.text = UIManager.LocalizeKey(labelKey); // パーティ編成
		// 初回見せたかどうか
		GrpChangeNew.SetActive(TeldevoPrefs.GetInt(TeldevoPrefs.GKEY.PTGRP_NEW_SHOWED) == 0);
	}

    /// <summary>
    /// Hides each of four windows by name when present; UpgradeMonster calls it so that the upgrade
    /// panel never opens beneath one of them.
    /// </summary>
    public void ClosePopups()
    {
        // 強化選択画面は閉じる
        UIBase _list = UIManager.GetWindowLike( "ModalMonsterList");
        if( _list != null)
        {
            _list.Hide();
        }

        // モンスターパーティ編集画面を閉じる
        UIBase _partyEdit = UIManager.GetWindowLike( "WindowMonsterPartyEdit");
        if (_partyEdit != null)
        {
            _partyEdit.Hide();
        }

        // モンスター詳細確認画面を閉じる
        UIBase _info = UIManager.GetWindowLike( "ModalMonsterInformation");
        if (_info != null)
        {
            _info.Hide();
        }

        // パーティ編集を閉じる
        UIBase _partyGroup = UIManager.GetWindowLike( "PopupPartyGroup");
        if (_partyGroup != null)
        {
            _partyGroup.Hide();
        }
    }

    /// <summary>
    /// UI objects and the gesture lock change only when the state actually changes, so repeated
    /// calls are harmless. The state field is written for every value, including NONE, which has no
    /// UI case.
    /// </summary>
    void ChangeManageState(ManageState state)
    {
        switch (state)
        {
            case ManageState.PARTY:
                if (m_manageState != ManageState.PARTY)
                {
                    m_partyObjects.SetActive(true);
                    m_upgradeObjects.SetActive(false);
                    m_enhanceStatus.SetActive(false);
                    // Leaving the upgrade panel drops the monster references and pending enhance
                    // data through ResetUpgradeUI, and returns the centre widget to party display.
                    ResetUpgradeUI();

                    WidgetMonsterParty widgetMonsterParty = null;
                    if (m_pMonsterParty[CurrentIndex] != null)
                    {
                        widgetMonsterParty = m_pMonsterParty[CurrentIndex].GetComponent<WidgetMonsterParty>();
                    }
                    if (widgetMonsterParty != null)
                    {
                        widgetMonsterParty.SetDisplayMode(WidgetMonsterParty.Mode.PARTY);
                    }

                    GestureManager.Instance.IsOtherUI = false;
                }
                break;
            case ManageState.UPGRADE:
                if (m_manageState != ManageState.UPGRADE)
                {
                    m_partyObjects.SetActive(false);
                    m_upgradeObjects.SetActive(true);
                    m_enhanceStatus.SetActive(false);
                    GestureManager.Instance.IsOtherUI = true;
                }
                break;
        }
        m_manageState = state;
    }

    /// <summary>
    /// Re-fills every slot from its slot number, so slot 0 shows the current party at x 0, slot 1
    /// the next party at +900 and slot 2 the previous party at -900. Only slot 0 is flagged as
    /// centre.
    /// </summary>
    void ReupdateMonsterParty()
    {
        int count = 0;
        foreach (var obj in m_pMonsterParty)
        {
            int total = GetTotalPartyIdx(count);
            WidgetMonsterParty party = obj.GetComponent<WidgetMonsterParty>();
            UpdateParty(total, obj, (count == 0));
            ArragePosition(count, obj);
            party.SetDisplayMode(WidgetMonsterParty.Mode.PARTY);
            count++;
        }
        PartyIndicator.UpdateIndicator(PartyIdxByGrp);
    }

    /// <summary>
    /// 編成・スキン画面への遷移
    /// </summary>
    public void ChangeToMonsterListScreen()
    {
		OpenModalMonsterList();
    }
    /// <summary>
    /// Opens the monster list with gestures locked; the close callback unlocks them and refreshes
    /// skins on all slots when the modal reports SkinChanged.
    /// </summary>
    public void OpenModalMonsterList(Dictionary<string, object> param = null)
    {
        GameSoundManager.Instance.playSE(GameSoundManager._SOUND_SE._SOUND_SE_OK, false, false, 3);

        //listボタンにnewを表示
        if (m_listNew.activeSelf == true)
            m_listNew.SetActive(false);

        GestureManager.Instance.IsOtherUI = true;
        UIManager.ShowModal( "ModalMonsterList", param, delegate(Dictionary<string, object> dict)
        {
            UnlockGesture();
            // スキン変更判定
            if (UIUtil.GetData<bool>( dict, "SkinChanged", false))
            {
                NoticeSkinChange();
            }
        });
    }
    
    /// <summary>
    /// Releases the gesture lock only when no modal remains open and the upgrade panel is not
    /// active; otherwise the lock set by the caller stays.
    /// </summary>
    void UnlockGesture()
    {
        // モーダルが開いていないなら解除しておく
        if (UIManager.GetTopModal() == null && m_manageState != ManageState.UPGRADE)
        {
            GestureManager.Instance.IsOtherUI = false;
        }
    }

    /// <summary>
    /// Opens the party group popup for the current party, passed as a total index. On close it
    /// refreshes the button, re-centres the carousel on any newly chosen party and replays a
    /// deferred upgrade request.
    /// </summary>
    public void OnTapPartyGrpChangeButton()
    {
        Dictionary<string, object> p = new Dictionary<string, object>();
		int totalPartyIdx = masterDataManager.Instance.userDataInfo.ConvertPartyIdxByGrpToTotal(PartyIdxByGrp);
        p.Add("CallerPtTotalIdx", totalPartyIdx);
        GestureManager.Instance.IsOtherUI = true;
        UIManager.ShowModal( "PopupPartyGroup", p, delegate(Dictionary<string, object> dict)
        {
            UnlockGesture();
            UpdatePartyGroupChangeObjs();
            // The popup reports -1 when no party was chosen. A valid total index is converted to a
            // group-relative index and the carousel restarts at slot 0, which ReupdateMonsterParty
            // places in the centre.
            int changedPtIdx = UIUtil.GetData<int>( dict, "GrpChangedPtIdx", -1);
            if (changedPtIdx >= 0)
            {
                PartyIdxByGrp = userData.ConvertTotalPartyIdxToByGrp(changedPtIdx);
                PartyMax = masterDataManager.Instance.userDataInfo.CurrentDeckNumByGrp;
                CurrentIndex = 0;
                ReupdateMonsterParty();
                UpdatePartyIndicator();
                updatePartyIndicatorPosition();
                // Clears the centre flag on all slots before SetCenterAura on the new centre, so
                // that only one slot ends up marked.
                foreach (GameObject go in m_pMonsterParty)
                {
                    go.GetComponent<WidgetMonsterParty>().IsCenter = false;
                }
                m_pMonsterParty[CurrentIndex].GetComponent<WidgetMonsterParty>().SetCenterAura();
            }
            if (m_delayUpgradeMonster != null)
            {
                UpgradeMonster(m_delayUpgradeMonster.umd, m_delayUpgradeMonster.openSoulUpgrade);
                m_delayUpgradeMonster = null;
            }
        }, false);
    }

    /// <summary>
    /// Builds the page indicator with one bulb per party in the group, capped at DeckNumTotalMax,
    /// and attaches the widget under IndicatorSpawnPoint on the blur layer.
    /// </summary>
    void LoadPartyIndicator()
    {
        int count = masterDataManager.Instance.userDataInfo.CurrentDeckNumByGrp; // パーティがいくつ

		if (count > MonsterManager.DeckNumTotalMax)
			count = MonsterManager.DeckNumTotalMax;

        UIBase w = UIManager.LoadCommonWidget("PartyIndicator");
        PartyIndicator = w.GetComponent<PageIndicator>();
        PartyIndicator.BuildIndicator(count, 4, true);
        UIUtil.RecursiveLayerChange(w.gameObject.transform, UIManager.LayerBlur);

        NGUITools.AddChildWithoutInstantiate(IndicatorSpawnPoint, w.gameObject);
        updatePartyIndicatorPosition();
        PartyIndicator.UpdateIndicator(PartyIdxByGrp);
    }

    /// <summary>
    /// Adds or removes only the difference in bulbs: for example, an indicator with 3 bulbs and a
    /// group with 5 parties gets AddSubIndicator(2), and 5 bulbs with 3 parties gets -2.
    /// </summary>
    void UpdatePartyIndicator()
    {
        int newPageCount = masterDataManager.Instance.userDataInfo.CurrentDeckNumByGrp;
		if (newPageCount > MonsterManager.DeckNumTotalMax)
			newPageCount = MonsterManager.DeckNumTotalMax;

		int diffPageCount = newPageCount - PartyIndicator.BulbCount;
        PartyIndicator.AddSubIndicator(diffPageCount);
        PartyIndicator.UpdateIndicator(PartyIdxByGrp);
    }

    /// <summary>
    /// Returns early when the indicator is not created yet; this lets Initialize call it before
    /// LoadPartyIndicator.
    /// </summary>
    void updatePartyIndicatorPosition()
    {
        if (PartyIndicator == null)
            return;

        if (!Singleton<ArtifactManager>.Instance.IsEnableDeck())
        {
            PartyIndicator.AdjustPosition(PartyIndicatorPosition[0].x, PartyIndicatorPosition[0].y, 0);
        }
        else
        {
            PartyIndicator.AdjustPosition(PartyIndicatorPosition[1].x, PartyIndicatorPosition[1].y, 0);
        }
    }

    #endregion
    
    #region Callback Function
    
    /// <summary>
    /// Asks every slot widget to redraw its equipped weapon; when the slots are not built yet, the
    /// list is null and nothing happens.
    /// </summary>
    public void NoticeEquipWeaponChange()
    {
        if (m_pMonsterParty != null)
        {
            foreach (GameObject m_go in m_pMonsterParty)
            {
                WidgetMonsterParty m_party = m_go.GetComponent<WidgetMonsterParty>();
                m_party.UpdateEquippedWeapon();
            }
        }
    }
    public void NoticeSkinChange()
    {
        if (m_pMonsterParty != null)
        {
            foreach (GameObject m_go in m_pMonsterParty)
            {
                WidgetMonsterParty m_party = m_go.GetComponent<WidgetMonsterParty>();
                m_party.SkinChangeUpdate();
            }
        }
    }

    public void OnMonsterAlbum()
    {
        UIManager.ChangeScreen("ScreenMonsterAlbumList");
    }

    /// <summary>
    /// In upgrade mode, back only leaves the panel through OnBackFromUpgrade. Otherwise it ends any
    /// swipe and returns to the world map with a transition chosen from the trailer flag and the
    /// screen's input data.
    /// </summary>
    public override void OnBack()
    {
        if (m_manageState == ManageState.UPGRADE)
        {
            OnBackFromUpgrade();
            return;
        }

        GestureManager.Instance.FinishSwipe();

        if (TrailerManager.IsTrailerAvailable)
        {
            m_TransitionName = "FadeTrailer";
        }
        // An EvolveSuccess key in the screen data overrides the trailer transition with a tips
        // fade; when it is absent, any leftover passing parameters are cleared before the world
        // map transition.
        if (m_data != null && m_data.ContainsKey("EvolveSuccess"))
        {
            m_ScreenPassingParameters = new Dictionary<string,object>()
            {
                { "transitionType", UITransitionComponent.TRANSITION_TYPE.TIPS },
                { "tipsSearchKey", "LOADING_HINT_MULTI_DROP" },
            };
            m_TransitionName = "FadeImage";
        }
        else if (m_ScreenPassingParameters != null)
        {
            m_ScreenPassingParameters.Clear();
        }

        // ワールドマップが生存していればワールドマップへ戻る
        WorldMapStaticInterface.ChangeScreenToCurrentWorld( m_ScreenPassingParameters, m_TransitionName);
    }
    #endregion

    #region Indicator
    /// <summary>
    /// Creates VisibleItem slot widgets under Container, giving each one this screen as owner, its
    /// party number and its start position. Without a swipe panel it leaves an empty list and sets
    /// nothing else.
    /// </summary>
    void LoadParty()
    {
        m_pMonsterParty = new List<GameObject>();
        if (m_swipePanel == null)
        {
            return;
        }

        // PartyMax has to be set before the loop, because GetTotalPartyIdx uses it as the modulo
        // for the neighbouring slots.
        PartyMax = masterDataManager.Instance.userDataInfo.CurrentDeckNumByGrp;

		// この3回の loop で表示される箱庭ウィンドウを生成し物をm_pMonsterPartyに記録しておく。
        for (int i = 0;i<VisibleItem;i++)
        {
            UIBase w = UIManager.LoadCommonWidget("WidgetMonsterParty", null, Container.transform);
            w.gameObject.name = "MonsterParty" + (i + 1);
            WidgetMonsterParty widgetParty = w.gameObject.GetComponent<WidgetMonsterParty>();

			widgetParty.ManageScreen = this;

			int total = GetTotalPartyIdx(i);
			widgetParty.PartyNumber = total;
			if (i == 0)
                widgetParty.IsCenter = true;

            widgetParty.BuildParty();
            ArragePosition(i, w.gameObject);

            m_pMonsterParty.Add(w.gameObject);
        }
    }

    /// <summary>
    /// 位置語を計算して総合パーティ数で返す。
    /// 返し値はサーバーの管理しているparty_idxと同じだと思われる。
    /// 生成される３つの箱庭は、中央のものは今のパーティ位置語、それから、配置位置 i の値で左右にずれた番号となる。
    /// </summary>
    int GetTotalPartyIdx(int i)
    {
        // Maps slot 0 to the current party, slot 1 to the next party and the last slot to the
        // previous party, wrapping around the group. For example, with 4 parties and PartyIdxByGrp
        // 3, slot 1 gives (3+1)%4 = 0 and slot 2 gives (3+3)%4 = 2. The party count must be at
        // least one for the modulo.
        int ptCount = PartyMax;
		if (ptCount > MonsterManager.DeckNumTotalMax)
			ptCount = MonsterManager.DeckNumTotalMax;

        int partyIdxByGrp = 0;
		// 箱庭一番中央のパーティ番号は今のグループのパーティ番号で
        if (i == 0)
        {
            partyIdxByGrp = PartyIdxByGrp;
        }
		// 右寄りのパーティ番号はインデックス番号に +1 した物、
        else if (i < VisibleItem - 1)
        {
            partyIdxByGrp = Mathf.Abs((PartyIdxByGrp + 1) % ptCount);
        }
		// 左寄りのパーティ番号はインデックス番号に -1 した物
        else
        {
            partyIdxByGrp = Mathf.Abs((PartyIdxByGrp + (ptCount - 1)) % ptCount);
        }
		// The group-relative index is converted to the total index that widgets use as
		// PartyNumber.
		int total = masterDataManager.Instance.userDataInfo.ConvertPartyIdxByGrpToTotal(partyIdxByGrp);
        return total;
    }

    /// <summary>
    /// Positions by slot number only: 0 at the centre, 1 to the right and 2 to the left. Any other
    /// index leaves the transform untouched.
    /// </summary>
    void ArragePosition(int Index, GameObject go)
    {
        Transform tm = go.transform;
        switch (Index)
        {
            // パーティ位置語順でローカル位置を語指定している。
            case 0:
                Util.SetLocalX(tm, 0f);
                break;
            case 1:
                Util.SetLocalX(tm, PARTYSIZE);
                break;
            case 2:
                Util.SetLocalX(tm, -PARTYSIZE);
                break;
        }
    }

	/// <summary>
	/// Registers the two swipe handlers with GestureManager for m_swipePanel, the LEFT handler
	/// first and the RIGHT handler second.
	/// </summary>
	void SetSwipe()
	{
		List<System.Action> actionList = new List<System.Action>();
		actionList.Add(delegate { MoveParty(DIRECTION.LEFT); });
		actionList.Add(delegate { MoveParty(DIRECTION.RIGHT); });

		GestureManager.Instance.SetSwipeInfo(m_swipePanel, actionList);
	}

    /// <summary>
    /// Ignores a swipe while a previous one is still tweening. Otherwise it advances CurrentIndex
    /// and PartyIdxByGrp in the swipe direction, starts the two slide tweens, and moves the centre
    /// aura to the new slot.
    /// </summary>
    void MoveParty(DIRECTION direction)
    {
        int ptCount = PartyMax;
		if (ptCount > MonsterManager.DeckNumTotalMax)
			ptCount = MonsterManager.DeckNumTotalMax;

        // tween中でない状態?
        if (m_sTweenCount == 0)
		{
			m_sTweenCount++;

			// 移動中はボタンのコールバックを止める。
			ToogleButtonOnSwipe(false);
            switch (direction)
			{
				case DIRECTION.LEFT:
                    m_tmpDirection = DIRECTION.LEFT;
                    int NextLeft = 0;
                    // For LEFT, the slot to the right becomes the centre: with CurrentIndex 0 the
                    // target is slot 1, and the party index moves forward by one, wrapping at the
                    // group size.
                    NextLeft = Mathf.Abs((CurrentIndex + 1) % VisibleItem);
                    PartyIdxByGrp = Mathf.Abs((PartyIdxByGrp + 1) % ptCount);

                    Move(NextLeft, direction);
                    break;
			case DIRECTION.RIGHT:
                    m_tmpDirection = DIRECTION.RIGHT;
                    int NextRight = 0;
                    // For RIGHT, adding VisibleItem - 1 steps back one slot without a negative
                    // modulo: slot 0 becomes slot 2, and the party index moves back one, for
                    // example from 0 to 3 in a group of 4.
                    NextRight = Mathf.Abs((CurrentIndex + (VisibleItem - 1)) % VisibleItem);
                    PartyIdxByGrp = Mathf.Abs((PartyIdxByGrp + ptCount - 1) % ptCount);

                    Move(NextRight, direction);
                    break;
            }
            PartyIndicator.UpdateIndicator(PartyIdxByGrp,true);

            // The centre flag is cleared on all slots first, so SetCenterAura marks only the slot
            // that CurrentIndex now points to.
            foreach( GameObject go in m_pMonsterParty)
            {
                go.GetComponent<WidgetMonsterParty>().IsCenter = false;
            }

            m_pMonsterParty[CurrentIndex].GetComponent<WidgetMonsterParty>().SetCenterAura();
        }
    }

    /// <summary>
    /// Slides the current centre slot out to direction times PARTYSIZE and the target slot into x
    /// 0. The third slot is left where it is, and finish repositions and reloads it after both
    /// tweens complete.
    /// </summary>
    void Move(int NextOrBack,DIRECTION direction)
    {
        GameObject Cgo = m_pMonsterParty[Mathf.Abs(CurrentIndex)];
        GameObject Tgo = m_pMonsterParty[NextOrBack];

        Vector3 CPos = Cgo.transform.localPosition;
        Vector3 TPos = Tgo.transform.localPosition;

        // Whatever drag offset the swipe panel has is folded into the two moving slots and the
        // panel is reset to 0, so the tweens start from where the user released.
        float current = m_swipePanel.transform.localPosition.x; // 現在位置

        Util.SetX(m_swipePanel.transform, 0);

        CPos.x = CPos.x + current;
        TPos.x = TPos.x + current;

        Cgo.transform.localPosition = CPos;
        Tgo.transform.localPosition = TPos;

        // Both tweens report to this screen, and OnTweenComplete therefore runs twice per swipe,
        // which the modulo-3 count in finish relies on.
        AlviVoTween Ctween = Cgo.GetComponent<AlviVoTween>();
        Ctween.Listener = this;
        (Ctween.Tween as AlviVoTweenMoveXTo).End =  (int)direction * PARTYSIZE;
        Ctween.DurationTime = TweenTime; // tweenする時間
        Ctween.Play();

        AlviVoTween Ttween = Tgo.GetComponent<AlviVoTween>();
        Ttween.Listener = this;
        (Ttween.Tween as AlviVoTweenMoveXTo).End = 0 ;  // 終端時に中央へ移動するため
        Ttween.DurationTime = TweenTime; // tweenする時間
        Ttween.Play();

        // CurrentIndex is updated at once, so MoveParty's aura update and finish both treat the
        // target slot as the centre.
        CurrentIndex = NextOrBack;
    }

    public void OnTweenStart(AlviVoTween context)
    {
    }

    public void OnTweenUpdate(float value, AlviVoTween context)
    {
    }

    /// <summary>
    /// Each of the two slide tweens ends here; only the second completion passes the counter check
    /// in finish.
    /// </summary>
    public void OnTweenComplete(AlviVoTween context)
    {
        finish();
    }

    public void OnTweenPause(AlviVoTween context)
    {
    }

    /// <summary>
    /// After the second tween completes, it re-enables swiping and slot buttons, and moves the
    /// off-screen slot to the side the user is heading towards, loaded with the next party in that
    /// direction.
    /// </summary>
    void finish()
    {
        int ptCount = PartyMax;
		if (ptCount > MonsterManager.DeckNumTotalMax)
			ptCount = MonsterManager.DeckNumTotalMax;

        // Example: MoveParty left the counter at 1; the first completion makes it 2, and the
        // second makes it 3, which the modulo turns into 0 and which unlocks the body below.
        m_sTweenCount++;
        m_sTweenCount %= 3;
		// 3だけ通過
        if (m_sTweenCount < 1)
        {
            GestureManager.Instance.CanSwipe = true;
            // 元の場所から次の場所に移動
            int TNEXT = Mathf.Abs((CurrentIndex + 1) % VisibleItem);
            int TBack = Mathf.Abs((CurrentIndex + (VisibleItem - 1)) % VisibleItem);
            // 左の場合
            if (m_tmpDirection == DIRECTION.LEFT)
            {
                m_pMonsterParty[TNEXT].SetActive(true); //姿を見せる
                m_pMonsterParty[TNEXT].transform.localPosition = new Vector3(PARTYSIZE, 0, 0);
                // 次にダウンロードする箱のインデックス値を計算する。
                int nextPtIdx = Mathf.Abs((PartyIdxByGrp + 1) % ptCount);
				// The loaded party is one beyond the new centre in the swipe direction, converted
				// to a total index for the widget.
				nextPtIdx = masterDataManager.Instance.userDataInfo.ConvertPartyIdxByGrpToTotal(nextPtIdx);

                UpdateParty(nextPtIdx, m_pMonsterParty[TNEXT]);
            }
            else
            {
                m_pMonsterParty[TBack].SetActive(true); //姿を見せる
                m_pMonsterParty[TBack].transform.localPosition = new Vector3(-PARTYSIZE, 0, 0);
				int nextPtIdx = Mathf.Abs((PartyIdxByGrp + (ptCount -1)) % ptCount);
				nextPtIdx = masterDataManager.Instance.userDataInfo.ConvertPartyIdxByGrpToTotal(nextPtIdx);

				UpdateParty(nextPtIdx, m_pMonsterParty[TBack]);
			}
            ToogleButtonOnSwipe(true);
        }
    }

	/// <summary>
	/// キャラ詳細表示を特定群箱に対して更新依頼する
	/// </summary>
    void UpdateParty(int _totalPartyIdx, GameObject PartyGameObject, bool IsCenter = false)
	{
        // Sets the widget's party number and requests a full redraw with DirtyFlags, then
        // refreshes its label; only ReupdateMonsterParty passes true for IsCenter.
        WidgetMonsterParty m_party = PartyGameObject.GetComponent<WidgetMonsterParty>();

        m_party.PartyNumber = _totalPartyIdx;
		var updateParam = new Dictionary<string, object>
		{
			{ "IsCenter", IsCenter },
			{ "DirtyFlags", true },
		};
		m_party.UpdateParty(updateParam);
        m_party.SetPartyLabel();
    }

    /// <summary>
    /// Switches button callbacks on every slot widget; MoveParty disables them for the duration of
    /// a slide and finish restores them.
    /// </summary>
    void ToogleButtonOnSwipe(bool flag)
    {
        foreach (GameObject go in m_pMonsterParty)
        {
            WidgetMonsterParty w = go.GetComponent<WidgetMonsterParty>();
            w.AllowCallback = flag;
        }
    }

    /// <summary>
    /// Shared, read-only parameters for the follow-up refreshes in CbUpdatedWidgetParty; the
    /// IgnoreCb entry keeps those refreshes from issuing removal callbacks.
    /// </summary>
    readonly Dictionary<string, object> m_updateParamWMP;

	/// <summary>
	/// Widget側でパーティ表示更新完了した時に返ってくるコールバック
	/// </summary>
	public void CbUpdatedWidgetParty(int _totalPartyIdx)
	{
		// When one widget finishes updating a party, every other slot that shows the same total
		// party index is refreshed too; the centre slot is skipped, and nothing happens before the
		// slots exist.
		if (m_pMonsterParty == null)
			return;
		// パーティ表示している箱庭リストを回していくわけだ。
		for (int i = 0; i < m_pMonsterParty.Count; i++)
		{
			var goElem = m_pMonsterParty[i];
			int totalPartyIdx = GetTotalPartyIdx(i);
			if (totalPartyIdx != _totalPartyIdx)
				continue;
			if (i == CurrentIndex)
				continue;
			WidgetMonsterParty widwetMonsterPt = goElem.GetComponent<WidgetMonsterParty>();
			widwetMonsterPt.UpdateParty(m_updateParamWMP);
		}
	}

	#endregion

	/// <summary>
	/// UIScreenが破棄される際に呼ばれる処理。
	/// 現在選択しているパーティを最後に使用したパーティとして保存しておく
	/// </summary>
	public override void OnFinal()
    {
        GestureManager.Instance.IsOtherUI = false;
        if (Singleton<MonsterManager>.Instance != null)
        {
			// The centre party is saved as last used only if its total index is within DeckNumMax
			// and the party has members; otherwise the previously saved party stays.
			int ptId = masterDataManager.Instance.userDataInfo.ConvertPartyIdxByGrpToTotal(PartyIdxByGrp);
			if (ptId < masterDataManager.Instance.userDataInfo.DeckNumMax && !MonsterManager.IsEmptyParty(ptId))
			{
                // 最後に使われた箱庭を管理する部分かなぁ
				MonsterManager.SaveLastUsedParty(ptId);
			}
        }
        // Clears aura, centre state and textures on each slot widget that still has its component,
        // and only then lets the base class finish.
        foreach (GameObject go in m_pMonsterParty)
        {
            WidgetMonsterParty party = go.GetComponent<WidgetMonsterParty>();
			if (party != null)
			{
	            party.ResetAura();
	            party.ResetCenter();
	            party.RemoveTextures();
			}
        }

        base.OnFinal();
    }

	/// <summary>
	/// First link of the tutorial chain: the artifact slides show only outside upgrade mode and
	/// while the artifact flag is pending. Closing them sets the flag and moves on to the party
	/// group tutorial, and the else branch skips straight to it.
	/// </summary>
	private void PopupArtifactTutorial()
	{
		if (m_manageState != ManageState.UPGRADE && m_isArtifactTutorial)
		{
			Dictionary<string, object> param = new Dictionary<string, object>();
			param.Add("ParamList", WidgetArtifactFirstGet.ArtifactFirstGetParam);
			UIManager.ShowModal("PopupSlideHelp", param, (x) =>
			{
				// The flag is saved when the popup closes, not when it opens, so closing the app
				// mid-tutorial shows it again next time.
				TeldevoPrefs.SetData(TeldevoPrefs.GKEY.ARTIFACT_TUTORIAL_DISP, 1);
				TeldevoPrefs.Save();
				PopupPartyGroupSubTutorial();
			});
		}
		else
		{
			PopupPartyGroupSubTutorial();
		}
	}

	/// <summary>
	/// Second link: the party group slides appear only when extra decks exist and
	/// PTGRP_SUBTUTO_SHOWED is still 0. Either way the chain continues to the weapon tutorial, but
	/// nothing runs at all in upgrade mode.
	/// </summary>
	private void PopupPartyGroupSubTutorial()
	{
		if (m_manageState != ManageState.UPGRADE)
		{
			if (masterDataManager.Instance.userDataInfo.AddDeckNum > 0
				&& TeldevoPrefs.GetInt(TeldevoPrefs.GKEY.PTGRP_SUBTUTO_SHOWED) == 0)
			{
				Dictionary<string, object> param = new Dictionary<string, object>();
				param.Add("ParamList", WidgetTipsSlide.GetSlideHelpParam(WidgetTipsSlide.SLIDE_TYPE.PARTY_GRP_TUTO));
				UIManager.ShowModal("PopupSlideHelp", param, (x) =>
				{
					TeldevoPrefs.SetData(TeldevoPrefs.GKEY.PTGRP_SUBTUTO_SHOWED, 1);
					TeldevoPrefs.Save();
					PopupWeaponSubTutorial();
				});
			}
			else
			{
				PopupWeaponSubTutorial();
			}
		}
	}

	/// <summary>
	/// Last link: the weapon slides show once, when equipping is enabled and WEAPON_SUBTUTO_SHOWED
	/// is 0; there is no further step after it.
	/// </summary>
	private void PopupWeaponSubTutorial()
	{
		if (m_manageState == ManageState.UPGRADE)
			return;
		if (Singleton<WeaponManager>.Instance.IsEnableEquip(false)
            && TeldevoPrefs.GetInt(TeldevoPrefs.GKEY.WEAPON_SUBTUTO_SHOWED) == 0)
        {
			Dictionary<string, object> param = new Dictionary<string, object>();
			param.Add("ParamList", WidgetTipsSlide.GetSlideHelpParam(WidgetTipsSlide.SLIDE_TYPE.WEAPON_SUB_TUTO));
			UIManager.ShowModal("PopupSlideHelp", param, (x) =>
			{
				TeldevoPrefs.SetData(TeldevoPrefs.GKEY.WEAPON_SUBTUTO_SHOWED, 1);
				TeldevoPrefs.Save();
			});
		}
	}

	#region For Enhance
	[Header("For Enhance")]
	[SerializeField] GameObject m_enhanceStatus = null;
	/// <summary>
	/// Gauge widget for mana injection: SetMana takes the fraction of the current level filled, and
	/// the pitch calls drive its sound during hold-to-enhance.
	/// </summary>
	[SerializeField] EnhanceDisc m_enhanceDisc = null;
	[SerializeField] GameObject m_levelUpTextObject = null;
	[SerializeField] UILabel m_userManaLabel = null;
	[SerializeField] UITexture m_evolveIcon = null;
    [SerializeField] UIButton m_evolveButton = null;
    [SerializeField] UILabel m_evolveLabel = null;
	[SerializeField] UIButton m_soulButton = null;
    [SerializeField] UIButton m_soulBurstButton = null;
    [SerializeField] GameObject m_soulMasterBalloon = null;
	[SerializeField] UILabel m_soulLabel = null;
    [SerializeField] UIButton m_awakeButton = null;
    [SerializeField] UILabel m_awakeLabel = null;
    [SerializeField] UIButton m_enhanceButton = null;
    [SerializeField] UILabel m_enhanceLabel = null;

    #region For Rebirth
    [Header("For Rebirth")]
    [SerializeField] GameObject m_evolveButtonObj = null;
    [SerializeField] GameObject m_rebirthInfoButtonObj = null;
    [SerializeField] GameObject m_rebirthEvolveButtonObj = null;
    [SerializeField] GameObject m_rebirthLabelObj = null;
    [SerializeField] UILabel m_rebirthLabel = null;
    /// <summary>
    /// Indexed 0, 1 and 2 for the rebirth states shown by the rebirth label, so the array needs at
    /// least three entries.
    /// </summary>
    [SerializeField] GameObject[] m_rebirthButtonEffects = null;
    #endregion

    #region For Rebirth
    [SerializeField] GameObject m_rebirthHowToButtonObj = null;
    #endregion
    #region For MedalIaland
    [Header("For MedalIaland")]
    [SerializeField] GameObject m_medalIalandToButtonObj = null;
    [SerializeField] UILabel m_medalIalandCoinNum = null;
    #endregion
    #region For MedalIaland Ribbon
    [SerializeField] GameObject m_medalIalandRibbonToButtonObj = null;
    #endregion
    #region For KakuseiCampaign
    [Header("Kakusei Campaign")]
    [SerializeField] GameObject m_kakuseiCampaignObj = null;
    [SerializeField] UITexture m_kakuseiCampaignTexture = null;
    #endregion

    [Header("For Effects")]
    [SerializeField] ParticleSystem FX_EnhanceMana = null;
    [SerializeField] ParticleSystem FX_LevelMax = null;
    /// <summary>
    /// Template for the level-up burst; Awake clones it into a pool of five so that overlapping
    /// level-ups can each play an effect.
    /// </summary>
    [SerializeField] ParticleSystem FX_LevelUpDisc = null;
    ParticleSystem[] FX_LevelUpDiscPool;

	/// <summary>
	/// Tracks which pool entries played most recently, front first; PlayLevelUpDiscEffect derives
	/// render queues from it so that newer bursts draw on top.
	/// </summary>
	List<int> m_levelUpDiscEffectOrder = new List<int>();
	/// <summary>
	/// iTween settings for the mana particle. Its completion callback calls ManaFlow again, which
	/// restarts the flight from manaStartPosition, so the flow loops until StopManaFlow stops the
	/// tween by name.
	/// </summary>
	Hashtable manaFlowTween = new Hashtable()
    {
        {"name", "ManaFlowTween"},
        {"time", 0.5},
        {"position", Vector3.zero},
        {"easetype", iTween.EaseType.easeOutCirc},
        {"oncomplete", "ManaFlow"},
    };
    Vector3 manaStartPosition = Vector3.zero;

    /// <summary>
    /// Drives the stat popup over the enhance panel: STARTING shows it with IN and LEVELUP
    /// animations, RUNNING redraws on level changes, ENDING waits two seconds before the OUT
    /// animation, and NONE keeps it idle.
    /// </summary>
    struct StatusDisplay
    {        
        public enum STATE
        {
            NONE,
            STARTING,
            RUNNING,
            ENDING,
        }

        /// <summary>
        /// The values evaluate to 100, 101 and 102 and are compared against each UITweener's
        /// tweenGroup to pick which animations to play.
        /// </summary>
        public enum ANIM
        {
            IN = (102 - 2),
            OUT = (103 - 2),
            LEVELUP = (104 - 2),
        }

        public STATE state;
        public int startingLevel;
        public int currentLevel;
        public float time;
        public UILabel labelLevel;
        public UILabel labelAtk;
        public UILabel labelAtkAdd;
        public UILabel labelHp;
        public UILabel labelHpAdd;
        public UITweener[] tweeners;
    }
    StatusDisplay m_statusDisplay;

    /// <summary>
    /// Gauge value captured when mana runs out mid-press; Update makes the gauge jitter around it
    /// while the press continues.
    /// </summary>
    float m_stoppedManaValue = 0f;
    public struct EnhanceDiff
    {
        public int beforeLv;
        public int beforeExp;
        public int beforeMana;
        public int afterLv;
        public int afterExp;
        public int afterMana;
    }
    /// <summary>
    /// Static before and after snapshot of level, exp and mana, filled only when
    /// masterDataManager.Instance.isEnhanceValidate is set: the before values by
    /// InitializeMonsterUpgrade and the after values just before the power-up call.
    /// </summary>
    public static EnhanceDiff enhanceDiff;
    #endregion

    #region Variables
    /// <summary>
    /// m_userMonsterData holds the server-side state as loaded, while m_editUserMonsterData is a
    /// copy that mana injection changes locally until Process_API commits the exp.
    /// </summary>
    userMonsterData m_userMonsterData;
    userMonsterData m_editUserMonsterData;
    monsterMasterData m_masterMonsterData;

    WidgetMonsterParty m_monsterParty;

    /// <summary>
    /// Fractional mana owed by InjectMana; only whole units are deducted each frame and the
    /// remainder carries into the next frame.
    /// </summary>
    float m_consumePool = 0f;
    float m_currentEnhanceSpeed = STARTING_ENHANCE_SPEED;
    APIAccessParameter m_apiParam = new APIAccessParameter();
    /// <summary>
    /// Exp gained since the last commit; each level-up adds to it, Process_API sends it with
    /// MONSTER_POWER_UP when non-zero, and the success callbacks reset it.
    /// </summary>
    int m_totalExpAdded = 0;

    /// <summary>
    /// Quest jump callbacks supplied by the evolve info popup through SetCallbackForQuest; they run
    /// after pending exp has been committed or the commit has failed.
    /// </summary>
    System.Action m_goQuest = null;
    System.Action m_goQuestError = null;

    /// <summary>
    /// -1 never equals a mana count, so the first Update always writes the mana label.
    /// </summary>
    int m_lastManaCount = -1;
    /// <summary>
    /// Level that the stat popup compares against for its +ATK and +HP deltas; it follows the
    /// current level only while enhance is held.
    /// </summary>
    int m_previousEnhancedLevel = 0;

    bool m_canEvolve = false;
    bool m_isEvolveTutorial = false;
    bool m_returnToWorldMap = false;

	/// <summary>
	/// m_manaEnhanceStarted is the mana balance at the start of the current level; m_manaModulo
	/// carries an odd exp unit that could not be converted to whole mana at the previous level-up.
	/// </summary>
	int m_manaEnhanceStarted = 0;
    int m_manaModulo = 0;

    bool m_isInitialized = false;
    bool m_isTutorialFlag = false;
    /// <summary>
    /// Set while _WaitForLoadedMap is loading the world map, so repeated quest taps do not start
    /// another wait.
    /// </summary>
    bool m_isMapLoadLock = false;

    #region For Backbutton Hint -Tutorial-
    bool m_isShowBackButtonHint = false;
    #endregion

    #region For Rebirth
    UserMonster.REBIRTH_STATE m_rebirthState = UserMonster.REBIRTH_STATE.NORMAL;
    #endregion

    #endregion

    // Button
    eCHANGESCREEN m_changeScreenType = eCHANGESCREEN.BACKSCREEN;
    /// <summary>
    /// Enhance hold state: while m_isEnhancedPressed is set, Update calls InjectMana each frame;
    /// while m_isEnhancedStillPressed alone is set and mana is zero, the gauge jitters instead.
    /// Either flag blocks OnBackFromUpgrade.
    /// </summary>
    bool m_isEnhancedPressed = false;
    bool m_isEnhancedStillPressed = false;

    /// <summary>
    /// Set for the duration of each server call made from this panel; Update stops injecting mana
    /// and most button handlers return early while it is set.
    /// </summary>
    bool m_isApiLock = false;

    /// <summary>
    /// Fills the pool of five level-up bursts: index 0 reuses the serialized effect and the rest
    /// are clones with the same parent, scale and position. It also caches the stat popup labels
    /// and tweeners.
    /// </summary>
    void Awake()
    {
        FX_LevelUpDiscPool = new ParticleSystem[5];
        for (int i = 0; i < 5; i++)
        {
            // The order list is seeded with the values 1 to 5; PlayLevelUpDiscEffect later moves
            // the played pool index to its front.
            m_levelUpDiscEffectOrder.Add(i + 1);
            if (i != 0)
            {
                GameObject discClone = Instantiate(FX_LevelUpDisc.gameObject);
                discClone.transform.parent = FX_LevelUpDisc.transform.parent;
                discClone.transform.localScale = FX_LevelUpDisc.transform.localScale;
                discClone.transform.localPosition = FX_LevelUpDisc.transform.localPosition;
                FX_LevelUpDiscPool[i] = discClone.GetComponent<ParticleSystem>();
            }
            else
            {
                FX_LevelUpDiscPool[i] = FX_LevelUpDisc;
            }
        }
        m_statusDisplay.labelAtk = m_enhanceStatus.transform.FindChild("ATK/STATUS").GetComponent<UILabel>();
        m_statusDisplay.labelAtkAdd = m_enhanceStatus.transform.FindChild("ATK/ADD").GetComponent<UILabel>();
        m_statusDisplay.labelHp = m_enhanceStatus.transform.FindChild("HP/STATUS").GetComponent<UILabel>();
        m_statusDisplay.labelHpAdd = m_enhanceStatus.transform.FindChild("HP/ADD").GetComponent<UILabel>();
        m_enhanceStatus.SetActive(false);
        // The true argument also collects tweeners under inactive children, which is needed
        // because m_enhanceStatus was just deactivated.
        m_statusDisplay.tweeners = m_enhanceStatus.GetComponentsInChildren<UITweener>(true);
    }

    /// <summary>
    /// Loads a monster into the upgrade panel: a fresh editable copy is made, and the evolve or
    /// rebirth, enhance, soul and awake buttons, the medal shortcut and the campaign badge are all
    /// set from its state. Tutorial checks follow, and m_isInitialized is set only at the end, so
    /// Update ignores the panel until then.
    /// </summary>
    public void InitializeMonsterUpgrade(userMonsterData user, monsterMasterData master, WidgetMonsterParty partyWidget)
    {
        // Re-initializing first clears pending enhance data and locks from the previous monster,
        // so its uncommitted local exp is discarded.
        if (m_isInitialized)
        {
            ResetUpgradeUI();
        }

        m_userMonsterData = user;
        m_masterMonsterData = master;
        // Initializeの後で初めて鳥籠と羽が表示される、わけではないので気を付けて。
        m_editUserMonsterData = new userMonsterData( m_userMonsterData);
        // The party widget switches to EDIT display for the duration of the upgrade;
        // ChangeManageState returns the centre slot to PARTY display on the way out.
        m_monsterParty = partyWidget;
        m_monsterParty.SetDisplayMode(WidgetMonsterParty.Mode.EDIT);

        UpdateMonsterStatus();
        StopManaFlow();



        // Monsters not in a rebirth cycle (NORMAL or COMPLETE) use the regular evolve button; the
        // other rebirth states replace it with rebirth info or rebirth evolve buttons in the else
        // branch.
        if ((user.RebirthState == UserMonster.REBIRTH_STATE.NORMAL) || (user.RebirthState == UserMonster.REBIRTH_STATE.COMPLETE))
        {
            m_evolveButtonObj.SetActive(true);
            m_rebirthInfoButtonObj.SetActive(false);
            m_rebirthEvolveButtonObj.SetActive(false);
            m_rebirthLabelObj.SetActive(false);
            m_rebirthHowToButtonObj.SetActive(false);

            int lastEvolutionId = MonsterManager.GetLastEvolutionMonsterId(m_masterMonsterData.MonsterId);
            m_canEvolve = masterDataManager.Instance.userMonster.isEvolvable(m_masterMonsterData.MonsterId);
            m_evolveIcon.gameObject.SetActive(m_canEvolve);
            if (m_canEvolve)
            {
                MonsterManager.SetEvolutionMaterialIconTexture(m_masterMonsterData.MaterialId, m_evolveIcon);
            }
            // At the last evolution of its line, a monster can only show the rebirth how-to (rare
            // enough and NORMAL state, with evolution not disabled) or a greyed-out evolve button.
            if (lastEvolutionId == m_masterMonsterData.MonsterId)
            {
                bool btnFlag = false;
                if ((m_masterMonsterData.Rare >= REBIRTH_HINT_RARITY) && (user.RebirthState == UserMonster.REBIRTH_STATE.NORMAL))
                {
                    btnFlag = true;
                }

                if( TW_CloseManager.Instance.DisableSwitchDic[TW_CloseManager.DisableSwitchEnum.IsDisableEVOLVE] == true )
                {
                    btnFlag = false;
                }


                if (btnFlag)
                {
                    //レア４以上の場合はハウツー表示
                    m_evolveButtonObj.SetActive(false);
                    m_rebirthHowToButtonObj.SetActive(true);
                }
                else
                {
                    // Disabling means turning off the button, its press tween, greying the sprite
                    // and fading the label to 0.1 alpha; the same pattern is repeated for the
                    // other buttons below.
                    m_evolveButton.enabled = false;
                    m_evolveButton.gameObject.GetComponent<UIPlayTween>().enabled = false;
                    m_evolveButton.gameObject.GetComponent<UISprite>().color = Color.grey;
                    m_evolveLabel.color = new Color(1,1,1,0.1f);

                }
            }
            else
            {
                m_evolveButton.enabled = true;
                m_evolveButton.gameObject.GetComponent<UIPlayTween>().enabled = true;
                m_evolveButton.gameObject.GetComponent<UISprite>().color = Color.white;
                m_evolveLabel.color = Color.white;
            }
        }
        else
        {
            // When evolution is disabled through TW_CloseManager, the rebirth controls are hidden
            // and the evolve button is greyed, whatever the rebirth state.
            if (TW_CloseManager.Instance.DisableSwitchDic[TW_CloseManager.DisableSwitchEnum.IsDisableEVOLVE] == true)
            {

                m_rebirthInfoButtonObj.SetActive(false);
                m_rebirthEvolveButtonObj.SetActive(false);
                m_rebirthLabelObj.SetActive(false);
                m_evolveButton.enabled = false;
                m_evolveButton.gameObject.GetComponent<UIPlayTween>().enabled = false;
                m_evolveButton.gameObject.GetComponent<UISprite>().color = Color.grey;
                m_evolveLabel.color = new Color(1, 1, 1, 0.1f);

            }
            else
            {
                m_evolveButtonObj.SetActive(false);
                m_rebirthLabelObj.SetActive(true);
                m_rebirthHowToButtonObj.SetActive(false);
                foreach (GameObject go in m_rebirthButtonEffects)
                {
                    go.SetActive(false);
                }

                // CAN_EVOLVE shows the rebirth evolve button and sets m_canEvolve, so that
                // OnPress_EvolveButton sends the evolution request; the other states show the info
                // button with a label and effect picked by state.
                if (user.RebirthState == UserMonster.REBIRTH_STATE.CAN_EVOLVE)
                {
                    m_rebirthInfoButtonObj.SetActive(false);
                    m_rebirthEvolveButtonObj.SetActive(true);
                    m_canEvolve = true;
                    m_rebirthLabel.text = UIManager.LocalizeKey("REBIRTH_BUTTON_DESCRIPTION_3");

                    m_rebirthButtonEffects[2].SetActive(true);
                }
                else
                {
                    m_rebirthInfoButtonObj.SetActive(true);
                    m_rebirthEvolveButtonObj.SetActive(false);

                    if (user.RebirthState == UserMonster.REBIRTH_STATE.CAN_BATTLE)
                    {
                        m_rebirthLabel.text = UIManager.LocalizeKey("REBIRTH_BUTTON_DESCRIPTION_2");
                        m_rebirthButtonEffects[1].SetActive(true);
                    }
                    else
                    {
                        m_rebirthLabel.text = UIManager.LocalizeKey("REBIRTH_BUTTON_DESCRIPTION_1");
                        m_rebirthButtonEffects[0].SetActive(true);
                    }
                }

            }

        }



        // At max level, the collider is also disabled so the enhance button cannot be tapped at
        // all, not just drawn as inactive.
        if (m_userMonsterData.IsLevelMax)
        {
            m_enhanceButton.enabled = false;
            m_enhanceButton.gameObject.GetComponent<UIPlayTween>().enabled = false;
            m_enhanceButton.gameObject.GetComponent<UISprite>().color = new Color(0.5f, 0.5f, 0.5f, 1.0f);
            m_enhanceLabel.color = new Color(1, 1, 1, 0.1f);

            m_enhanceButton.gameObject.collider.enabled = false;

            // If tutorial is running ...
            m_isShowBackButtonHint = false;
        }
        else
        {
            m_enhanceButton.enabled = true;
            m_enhanceButton.gameObject.GetComponent<UIPlayTween>().enabled = true;
            m_enhanceButton.gameObject.GetComponent<UISprite>().color = Color.white;
            m_enhanceLabel.color = Color.white;

            m_enhanceButton.gameObject.collider.enabled = true;

            // If tutorial is running ...
            m_isShowBackButtonHint = false;
        }
        // For Soul
        if (!m_editUserMonsterData.IsSoulBurst && m_userMonsterData.IsSoulMax && m_userMonsterData.CanSoulBurst)
        {
            // A monster at soul max that can burst and has not burst yet swaps the soul button for
            // the burst button; otherwise the soul button stays, with a soul master label only at
            // soul max.
            m_soulButton.gameObject.SetActive(false);
            m_soulBurstButton.gameObject.SetActive(true);
        }
        else if (!m_editUserMonsterData.IsSoulBurst && m_userMonsterData.IsSoulMax)
        {
            m_soulButton.gameObject.SetActive(true);
            m_soulBurstButton.gameObject.SetActive(false);
            m_soulLabel.text = UIManager.LocalizeKey("SOUL_MASTER_BTN_TEXT_1");
        }
        else
        {
            m_soulButton.gameObject.SetActive(true);
            m_soulBurstButton.gameObject.SetActive(false);
            m_soulLabel.text = UIManager.LocalizeKey("MONSTER_CAMP_SOUL");
        }
        // The balloon is hidden first and re-shown only for a monster that has not burst, is at
        // soul max and has not seen the soul master tutorial.
        m_soulMasterBalloon.SetActive(false);
        if (m_userMonsterData.IsSoulBurst)
        {
            m_soulButton.enabled = false;
            m_soulButton.gameObject.GetComponent<UIPlayTween>().enabled = false;
            UISprite soulButtonUISprite = m_soulButton.gameObject.GetComponent<UISprite>();
            soulButtonUISprite.color = new Color(0.5f, 0.5f, 0.5f, 1.0f);
            m_soulLabel.color = new Color(1, 1, 1, 0.1f);
        }
        else
        {
            m_soulButton.enabled = true;
            m_soulButton.gameObject.GetComponent<UIPlayTween>().enabled = true;
            UISprite soulButtonUISprite = m_soulButton.gameObject.GetComponent<UISprite>();
            soulButtonUISprite.color = Color.white;
            m_soulLabel.color = Color.white;
            if (m_userMonsterData.IsSoulMax && SoulMasterTutorialStatus <= 0)
            {
                m_soulMasterBalloon.SetActive(true);
            }
        }

        // For Awake
        monsterMasterData mstMaster = masterDataManager.Instance.getMonsterMasterData(m_userMonsterData.MonsterId);
        // Awakening is offered only while the first secret ability is locked; TW_CloseManager
        // below can still grey it out.
        if (MonsterManager.IsAbilityUnlocked(m_userMonsterData, mstMaster.SecretAbilityId1))
        {
            m_awakeButton.enabled = false;
            m_awakeButton.gameObject.GetComponent<UIPlayTween>().enabled = false;
            UISprite awakeButtonUISprite = m_awakeButton.gameObject.GetComponent<UISprite>();
            awakeButtonUISprite.color = new Color(0.5f, 0.5f, 0.5f, 1.0f);
            m_awakeLabel.color = new Color(1, 1, 1, 0.1f);
        }
        else
        {
            m_awakeButton.enabled = true;
            m_awakeButton.gameObject.GetComponent<UIPlayTween>().enabled = true;
            UISprite awakeButtonUISprite = m_awakeButton.gameObject.GetComponent<UISprite>();
            awakeButtonUISprite.color = Color.white;
            m_awakeLabel.color = Color.white;
        }

        #region メダル儲
        // The medal shortcut appears only when the count is positive, and the label is then
        // formatted with thousands separators.
        int medalCoinNum = masterDataManager.Instance.userDataInfo.GetItemCount(1);
        if (medalCoinNum > 0)
        {
            m_medalIalandCoinNum.text = medalCoinNum.ToString("N0");
        }
        UIUtil.SetActive(m_medalIalandToButtonObj, (medalCoinNum > 0));
        #endregion

        //TW強制クローズ関連
        if (TW_CloseManager.Instance.DisableSwitchDic[TW_CloseManager.DisableSwitchEnum.IsDisableAwkae] == true)
        {
            m_awakeButton.enabled = false;
            m_awakeButton.gameObject.GetComponent<UIPlayTween>().enabled = false;
            UISprite awakeButtonUISprite = m_awakeButton.gameObject.GetComponent<UISprite>();
            awakeButtonUISprite.color = new Color(0.5f, 0.5f, 0.5f, 1.0f);
            m_awakeLabel.color = new Color(1, 1, 1, 0.1f); 
        }

        // Runs after all buttons are set, because the tutorial disables some of them again.
        CheckEvolveTutorial();

        // Records the before values of the enhance snapshot; the after values are zeroed and
        // filled in just before Process_API sends MONSTER_POWER_UP.
        if (masterDataManager.Instance.isEnhanceValidate)
        {
            enhanceDiff.beforeExp = m_editUserMonsterData.Exp;
            enhanceDiff.beforeLv = m_editUserMonsterData.Level;
            enhanceDiff.beforeMana = masterDataManager.Instance.userDataInfo.RealGamemoney;
            enhanceDiff.afterLv = enhanceDiff.afterExp = enhanceDiff.afterMana = 0;
        }

        #region For MedalIaland Ribbon
        CampaignListItem medalIalandCampaign = masterDataManager.Instance.userEtcData.GetCampaignOfType(CampaignListItem.CAMPAIGN_TYPE.METAL_PARADISE);
        if (medalIalandCampaign != null)
        {
            m_medalIalandRibbonToButtonObj.SetActive(true);
        }
        else
        {
            m_medalIalandRibbonToButtonObj.SetActive(false);
        }
        #endregion

        #region For KakuseiCampaign
        // The campaign badge shows only for a monster whose first secret ability is still locked,
        // while the campaign exists with a useDailyCount setting present and not "0", and its
        // first evolution stage meets the rarity requirement.
        if (MonsterManager.IsAbilityUnlocked(m_userMonsterData, m_masterMonsterData.SecretAbilityId1) == false)
        {
            CampaignListItem kakuseiCampaign = masterDataManager.Instance.userEtcData.GetCampaignOfType(CampaignListItem.CAMPAIGN_TYPE.KAKUSEI_CAMPAIGN);
            if (kakuseiCampaign != null)
            {
                // サーバとの停止取り決め
                if (kakuseiCampaign.GetSetting("useDailyCount") != null && kakuseiCampaign.GetSetting("useDailyCount") != "0")
                {
                    // A rarityReq setting that fails to parse leaves the requirement at 999, so
                    // the badge then appears only if the first-stage rarity reaches 999.
                    int rarityReq = 999;
                    try
                    {
                        rarityReq = int.Parse(kakuseiCampaign.GetSetting("rarityReq"));
                    }
                    catch
                    {
                        // 失敗ならレア度指定なし
                    }
                    var evo1Data = MasterDataAssets.GetMonsterRecordWithCategoryAndEvolutionStep(m_masterMonsterData.MonsterCategoryId, 1);
                    if (evo1Data != null && evo1Data.Rare >= rarityReq)
                    {
                        m_kakuseiCampaignObj.SetActive(true);
                        // The campaign icon is loaded only once; later initializations keep the
                        // texture already assigned.
                        if (m_kakuseiCampaignTexture.mainTexture == null)
                        {
                            AssetManager.SetGeneralIcon("CMIcon_001", m_kakuseiCampaignTexture);
                        }
                        // With this switch set, the icon is hidden and the sibling text label is
                        // moved into the space it left.
                        if (TW_CloseManager.Instance.DisableSwitchDic[TW_CloseManager.DisableSwitchEnum.IsDisableAnniversary] == true)
                        {
                            UIUtil.SetActive(m_kakuseiCampaignTexture.cachedGameObject, false);
                            Transform textTransform = m_kakuseiCampaignTexture.transform.parent.FindChild("text");
                            UILabel textLabel = textTransform.GetComponent<UILabel>();
                            if (textLabel != null)
                            {
                                textLabel.cachedTransform.localPosition = new Vector3(20, -69, 0);
                            }
                        }

                    }else
                    {
                        m_kakuseiCampaignObj.SetActive(false);
                    }
                }else
                {
                    m_kakuseiCampaignObj.SetActive(false);
                }
            }else
            {
                m_kakuseiCampaignObj.SetActive(false);
            }
        }else
        {
            m_kakuseiCampaignObj.SetActive(false);
        }
        #endregion

        m_isInitialized = true;
    }

    /// <summary>
    /// Runs the evolve tutorial while its sub-step is unfinished. A monster that can evolve locks
    /// every other action and the back button; otherwise a message explains evolution, the step is
    /// saved at once and returning to the world map is scheduled.
    /// </summary>
    void CheckEvolveTutorial()
    {
        // Check Evolve Tutorial
        if (DataAgent.Instance.SubTutorialFlag[DataAgent.SubStep.Evolution] == false)
        {
            // Directly shows Evolve Tutorial if monster can evolve
            if (MonsterManager.IsMonsterCanEvolve(m_editUserMonsterData.MonsterId))
            {
                // Evolvable branch: only the evolve button stays usable, and the overlay is shown
                // with board and cursors hidden.
                m_isEvolveTutorial = true;
                m_enhanceButton.enabled = false;
                m_enhanceButton.gameObject.collider.enabled = false;
                m_enhanceButton.gameObject.GetComponent<UISprite>().color = new Color(1.0f, 1.0f, 1.0f, 0.5f);
                m_enhanceLabel.color = new Color(1.0f, 1.0f, 1.0f, 0.5f);
                m_soulButton.enabled = false;
                m_soulButton.gameObject.GetComponent<UIPlayTween>().enabled = false;
                UISprite soulButtonUISprite = m_soulButton.gameObject.GetComponent<UISprite>();
                soulButtonUISprite.color = new Color(0.5f, 0.5f, 0.5f, 1.0f);
                m_soulLabel.color = new Color(1, 1, 1, 0.1f);
                m_awakeButton.enabled = false;
                m_awakeButton.gameObject.GetComponent<UIPlayTween>().enabled = false;
                UISprite awakeButtonUISprite = m_awakeButton.gameObject.GetComponent<UISprite>();
                awakeButtonUISprite.color = new Color(0.5f, 0.5f, 0.5f, 1.0f);
                m_awakeLabel.color = new Color(1, 1, 1, 0.1f);
                awakeButtonUISprite = m_medalIalandToButtonObj.GetComponent<UISprite>();
                awakeButtonUISprite.color = new Color(0.5f, 0.5f, 0.5f, 1.0f);
                UIUtil.SetActive(m_medalIalandToButtonObj, false);

                Indicator.footer.ActivateBackButton(false);
                Indicator.footer.DisableBackButton(true);

                TutorialOverlayManager TOM = UIManager.ShowOverlay("TutorialOverlay").GetComponent<TutorialOverlayManager>();
                TOM.HideBoard(true);
                TOM.HideCursors();
            }
            else
            {
                // Non-evolvable branch: m_isTutorialFlag forces CheckEnhanceTutorial to run its
                // tutorial after the tap, whatever the mana and level conditions.
                m_isEvolveTutorial = true;
                m_isTutorialFlag = true;
                TutorialOverlayManager TOM = UIManager.ShowOverlay("TutorialOverlay").GetComponent<TutorialOverlayManager>();
                TOM.HideBoard(true);
                TOM.HideCursors();
                TOM.ShowMessage(UIManager.LocalizeKey("MC_EVOLVE_TUTORIAL"), TutorialOverlayManager.Middle, true);
                TOM.GetBoard(TutorialOverlayManager.Middle).transform.FindChild("TabS").GetComponent<BoxCollider>().enabled = true;
                // Tapping the message restores header and back button, ends the evolve tutorial
                // state and hands over to the enhance tutorial check.
                TOM.OnTap = delegate()
                {
                    TOM.HideBoard(true);
                    Indicator.footer.SwitchBackButton(true);
                    Indicator.header.SwitchHeader(true);
                    m_isEvolveTutorial = false;

                    // Check Enhance Tutorial
                    CheckEnhanceTutorial();
                };
                // Hide dummy back button
                Indicator.footer.SwitchBackButton(false);
                Indicator.footer.ActivateBackButton(true);
                Indicator.footer.DisableBackButton(false);
                // The sub-step is saved locally and the tutorial step request is reserved through
                // APIAgent, so the message does not repeat even if the user never taps it.
                DataAgent.Instance.SaveSubTutorialStep(DataAgent.SubStep.Evolution);
                APIAccessParameter param = new APIAccessParameter();
                param.m_nTutorialStep = 65540;
                APIAgent.Instance.ReserveAccess(APIAccessId.ID.TUTORIAL_SET_STEP, param);
                m_returnToWorldMap = true;
            }
        }
        else
        {
            // With the tutorial already done, arriving from a battle sets the static return flag
            // that Process_API uses to go back to the world map after leaving the panel.
            if (UIManager.PreviousScreen() == "ScreenBattle")
            {
                MonsterManager.isReturnToWorldMapFromEvolve = true;
            }
        }
    }

    /// <summary>
    /// Checks the enhance tutorial.
    /// Fusion Sub tutorial is coupled with Enhance Tutorial
    /// </summary>
    void CheckEnhanceTutorial()
    {
        // Check Enhance Tutorial
        if (((DataAgent.Instance.SubTutorialFlag[DataAgent.SubStep.Fusion] == false) && m_isEvolveTutorial == false
			&& UIManager.PreviousScreen() != "ScreenBattle") || m_isTutorialFlag)
        {
            // マナが閾値以上でレベルが最大でない場合、または、チュートリアル中の場合
            if ((masterDataManager.Instance.userDataInfo.Gamemoney >= TUTORIAL_ENHANCE_MANA_THRESHOLD && !CalcMonster.IsLevelMax(m_editUserMonsterData.MonsterId, m_editUserMonsterData.Level)) || m_isTutorialFlag)
            {
                // Reached when the fusion sub-step is unfinished (no evolve tutorial running and
                // not coming from battle) or when m_isTutorialFlag forces it. The mana threshold
                // and a non-max level are required unless forced; every action except enhance and
                // back is then disabled.
                m_isEvolveTutorial = false;
                m_evolveButton.enabled = false;
                m_evolveButton.gameObject.GetComponent<UIPlayTween>().enabled = false;
                m_evolveButton.gameObject.GetComponent<UISprite>().color = new Color(1.0f, 1.0f, 1.0f, 0.5f);
                m_evolveLabel.color = new Color(1.0f, 1.0f, 1.0f, 0.5f);
                m_soulButton.enabled = false;
                m_soulButton.gameObject.GetComponent<UIPlayTween>().enabled = false;
                UISprite soulButtonUISprite = m_soulButton.gameObject.GetComponent<UISprite>();
                soulButtonUISprite.color = new Color(0.5f, 0.5f, 0.5f, 1.0f);
                m_soulLabel.color = new Color(1, 1, 1, 0.1f);
                m_awakeButton.enabled = false;
                m_awakeButton.gameObject.GetComponent<UIPlayTween>().enabled = false;
                UISprite awakeButtonUISprite = m_awakeButton.gameObject.GetComponent<UISprite>();
                awakeButtonUISprite.color = new Color(0.5f, 0.5f, 0.5f, 1.0f);
                m_awakeLabel.color = new Color(1, 1, 1, 0.1f);
                awakeButtonUISprite = m_medalIalandToButtonObj.GetComponent<UISprite>();
                awakeButtonUISprite.color = new Color(0.5f, 0.5f, 0.5f, 1.0f);
                m_medalIalandToButtonObj.SetActive(false);
                Indicator.footer.SwitchBackButton(true);
                Indicator.header.SwitchHeader(true);

                // While the fusion step is still pending, the message overlay comes first and the
                // back hint plus step save happen on tap; otherwise the back hint is shown
                // directly.
                if (DataAgent.Instance.SubTutorialFlag[DataAgent.SubStep.Fusion] == false)
                {
                    // Tutorial
                    TutorialOverlayManager TOM = UIManager.ShowOverlay("TutorialOverlay").GetComponent<TutorialOverlayManager>();
                    TOM.ShowMessage(UIManager.LocalizeKey("MC_ENHANCE_TUTORIAL1"), TutorialOverlayManager.Middle, true);
                    TOM.OnTap = delegate ()
                    {
                        TOM.HideBoard(true);

                        // BackButton Hint
                        ((WindowIndicator)UIManager.GetWindow("WindowIndicator")).footer.ShowBackButtonHint(UIManager.LocalizeKey("TUTORIAL_BACK_BUTTON", "TUTORIAL_BACK_BUTTON"));
                        m_isShowBackButtonHint = true;

                        DataAgent.Instance.SaveSubTutorialStep(DataAgent.SubStep.Fusion);
                    };
                    TOM.GetBoard(TutorialOverlayManager.Middle).transform.FindChild("TabS").GetComponent<BoxCollider>().enabled = true;
                }
                else
                {
                    // BackButton Hint
                    ((WindowIndicator)UIManager.GetWindow("WindowIndicator")).footer.ShowBackButtonHint(UIManager.LocalizeKey("TUTORIAL_BACK_BUTTON", "TUTORIAL_BACK_BUTTON"));
                    m_isShowBackButtonHint = true;
                }
            }
        }
    }

    /// <summary>
    /// Clears the monster references, locks and quest callbacks, and resets enhance progress;
    /// because m_userMonsterData is already null, ResetUpdateData keeps the old edit copy and
    /// UpdateMonsterStatus has no widget to update.
    /// </summary>
    public void ResetUpgradeUI()
    {
        m_userMonsterData = null;
        m_masterMonsterData = null;
        m_monsterParty = null;

        if (m_levelUpTextObject != null)
        {
            m_levelUpTextObject.SetActive(false);
        }

        m_isApiLock = false;
        m_isMapLoadLock = false;
        m_goQuest = null;
        m_goQuestError = null;
        m_canEvolve = false;
        m_isEvolveTutorial = false;

        // ResetUpdateData must run before m_isInitialized is cleared; Update stops injecting mana
        // as soon as the flag is false.
        ResetUpdateData();

        m_isInitialized = false;
    }

    /// <summary>
    /// Resets all per-session enhance progress: pool, speed, reserved parameters, exp total and
    /// stat baseline. It rebuilds the edit copy from the server-side monster when one is loaded.
    /// </summary>
    void ResetUpdateData()
    {
        manaStartPosition = Vector3.zero;
        m_stoppedManaValue = 0f;
        m_consumePool = 0f;
        m_currentEnhanceSpeed = STARTING_ENHANCE_SPEED;
        m_apiParam = new APIAccessParameter();
        m_totalExpAdded = 0;
        m_lastManaCount = -1;
        m_previousEnhancedLevel = 0;
        if (m_userMonsterData != null)
        {
            // 更新用箱を作り直す?
            m_editUserMonsterData = new userMonsterData( m_userMonsterData);
        }
        UpdateMonsterStatus();
    }

    /// <summary>
    /// Ignored while enhance is held or a request is running, and does nothing during the evolve
    /// tutorial. Otherwise it hides the gauge, stops looping sounds and lets Process_API commit exp
    /// before switching back to party mode.
    /// </summary>
    public void OnBackFromUpgrade()
    {
        if (m_isEnhancedPressed || m_isEnhancedStillPressed || m_isApiLock) { return; }
        if (m_isEvolveTutorial)
        {
            /// Do Nothing
        }
        else
        {
            if (m_isShowBackButtonHint)
            {
                WindowIndicator wi = (WindowIndicator)UIManager.GetWindow("WindowIndicator");
                wi.footer.HideBackButtonHint();
            }
            m_enhanceDisc.Show(false);
            GameSoundManager.Instance.stopLoopSe();

            Process_API(eCHANGESCREEN.BACKSCREEN);
            m_isTutorialFlag = false;
        }
    }

    /// <summary>
    /// At max level, a tap only plays the max effect (not restarted while it is running). Below
    /// max, it opens the mana level-up popup, whose ReturningMonster result re-initializes the
    /// panel with the updated monster.
    /// </summary>
    public void OnTap_EnhanceButton()
    {
        if (m_isApiLock)
        {
            return;
        }
        if (m_editUserMonsterData.IsLevelMax)
        {
            if (!FX_LevelMax.isPlaying)
            {
                FX_LevelMax.Play();
                GameSoundManager.Instance.playSE(GameSoundManager._SOUND_SE._SOUND_SE_MONSTER_LV_MAX, false, false, 3);
            }
        }
        else
        {
            Dictionary<string, object> p = new Dictionary<string, object>();
            p.Add("UserMonster", m_editUserMonsterData);
            p.Add("UpgradeCB", new System.Action<int>( MonsterUpgrade));
            UIManager.ShowModal("PopupManaLevelUp", p, delegate(Dictionary<string, object> x)
            {
                if (x.ContainsKey("ReturningMonster"))
                {
                    userMonsterData umd = UIUtil.GetData<userMonsterData>( x, "ReturningMonster", null);
                    if (umd != null)
                    {
                        InitializeMonsterUpgrade(umd, masterDataManager.Instance.getMonsterMasterData(umd.MonsterId), m_monsterParty);
                    }
                }
            });
        }
    }

    public void OnPress_RebirthHowTo()
    {
        Dictionary<string, object> data = new Dictionary<string, object>();
        data.Add("url", APIAgent.Instance.GetUrl(APIAgent.URL.URL_REBIRTH_HOWTO));
        data.Add("title", UIManager.LocalizeKey("TEXT_EVOLVE_REBIRTH_HOWTO_TITLE"));
        UIManager.ShowModal("ModalWebWindow", data, delegate(Dictionary<string, object> x)
        {
        });
    }

    /// <summary>
    /// Rebirth info requires a loaded monster and no running request; Process_API first commits
    /// pending exp, then checks the next evolution's image asset.
    /// </summary>
    public void OnPress_RebirthInfo()
    {
        if (m_isApiLock)
        {
            return;
        }
        if (!m_isInitialized)
        {
            return;
        }
        Process_API(eCHANGESCREEN.REBIRTH);
    }

    /// <summary>
    /// Evolvable monsters either send the evolution request directly (evolve tutorial or rebirth
    /// CAN_EVOLVE) or open the soul evolve popup. Others get the evolve info popup, which can jump
    /// to a quest through SetCallbackForQuest.
    /// </summary>
    public void OnPress_EvolveButton()
    {
        if (m_isApiLock)
        {
            return;
        }
        if (!m_isInitialized)
        {
            return;
        }
        if (m_canEvolve)
        {
            Debug.LogWarning("[TODO] Evolve Tutorial Check");
            if ((m_isEvolveTutorial || m_editUserMonsterData.RebirthState == UserMonster.REBIRTH_STATE.CAN_EVOLVE))
            {
                Process_API(eCHANGESCREEN.EVOLUTION);
            }
            else
            {
                Dictionary<string, object> p = new Dictionary<string, object>();
				p.Add("userMonsterData", m_editUserMonsterData);

				UIManager.ShowModal("PopupEvolveSoul", p);
            }
        }
        else
        {
            // The popup is given SetCallbackForQuest, so choosing a quest there stores its
            // callbacks and runs Process_API with QUEST, which commits exp before jumping.
            m_changeScreenType = eCHANGESCREEN.QUEST;
            System.Action<System.Action, System.Action> setCB = SetCallbackForQuest;
            Dictionary<string, object> p = new Dictionary<string, object>();
            p.Add("userMonsterId", m_editUserMonsterData.UserMonsterId);
            p.Add("QuestCallback", setCB);
            p.Add("UpgradeCB", new System.Action<int>( MonsterUpgrade));
            UIManager.ShowModal("PopupEvolveInfo", p, delegate(Dictionary<string, object> x)
            {
                // Questの情報も更新されているので改めて全体データを読み込む、すでにQuest進行しているかもしれないので待つのが作法的には良い。
                if (x.ContainsKey("ReturningMonster"))
                {
                    // After the info popup returns a monster, all monster and party data are
                    // reloaded before the panel is rebuilt, because the popup may have changed
                    // quest and monster state.
                    MonsterManager.UpdateMonsterData();
                    MonsterManager.UpdateMonsterParty();
                    // ここからあとは強化画面の更新
                    userMonsterData rm = (userMonsterData)x["ReturningMonster"];
                    InitializeMonsterUpgrade(rm, masterDataManager.Instance.getMonsterMasterData(rm.MonsterId), m_monsterParty);
                }
            });
        }
    }

	/// <summary>
	/// Opens the soul master slides: three pages when the monster can burst, or four pages with an
	/// extra introductory page first when it cannot. The callback runs when the slides close.
	/// </summary>
	void SoulMasterSubTutorial(bool canBurst, System.Action cb = null)
	{
        List<List<string>> messages = null;
        if (canBurst)
        {
            messages = new List<List<string>>()
            {
                new List<string>(){"SOUL_MASTER_TUTO_1", "tutorial_soul_master_1"},
                new List<string>(){"SOUL_MASTER_TUTO_2", "tutorial_soul_master_2"},
                new List<string>(){"SOUL_MASTER_TUTO_3", "tutorial_soul_master_3"},
            };
        }
        else
        {
         messages = new List<List<string>>()
            {
                new List<string>(){"SOUL_MASTER_TUTO_4", "tutorial_soul_master_4"},
                new List<string>(){"SOUL_MASTER_TUTO_1", "tutorial_soul_master_1"},
                new List<string>(){"SOUL_MASTER_TUTO_2", "tutorial_soul_master_2"},
                new List<string>(){"SOUL_MASTER_TUTO_3", "tutorial_soul_master_3"},
            };
        }
        UIUtil.OpenSlideHelp(messages, cb); // スライドヘルプを開く
    }

    /// <summary>
    /// Callback handed to the upgrade popups: it looks the monster up by the given id and rebuilds
    /// the panel only if both the user record and the master record exist.
    /// </summary>
    void MonsterUpgrade(int monsterID)
    {
        // 強化対象モンスターデータ、
        userMonsterData u = masterDataManager.Instance.userMonster.GetUserMonsterData(monsterID);
        // マスターデータ
        monsterMasterData m = masterDataManager.Instance.getMonsterMasterData(monsterID);
        if (u != null && m != null)
        {
            InitializeMonsterUpgrade(u, m, m_monsterParty);
        }
    }

    /// <summary>
    /// Soul Button
    /// </summary>
    public void OnPress_SoulEnhanceSelect()
    {
        // Does nothing while a request runs or once the monster has burst. Burst-capable monsters
        // at soul max go to the seed popup, after the tutorial on first use; those at soul max
        // without burst see the tutorial only; all others choose between seed and berry.
        if (m_isApiLock)
        {
            return;
        }
        if (m_userMonsterData.IsSoulBurst)
        {
            return;
        }
        if (m_userMonsterData.CanSoulBurst && m_userMonsterData.IsSoulMax)
		{
			if (SoulMasterTutorialStatus <= 0)
			{
				SoulMasterSubTutorial(true, delegate()
					{
						SoulMasterTutorialStatus = 1;
						m_soulMasterBalloon.SetActive(false);

						OnPress_SoulButton();
					});
			}
			else
			{
				OnPress_SoulButton();
			}
        }
		else if (m_userMonsterData.IsSoulMax)
        {
            // The tutorial status is set right after opening the slides, not on close, so the
            // balloon disappears immediately.
            SoulMasterSubTutorial(false);
            SoulMasterTutorialStatus = 1;
            m_soulMasterBalloon.SetActive(false);
        }
        else
        {
            Dictionary<string, object> p = new Dictionary<string, object>();
            p.Add("UserMonster", m_editUserMonsterData);
            UIManager.ShowModal("ModalSoulUpSelect", p, delegate(Dictionary<string, object> x)
            {
                if (x.ContainsKey("isUseSeed"))
                {
                    OnPress_SoulButton();
                }
                else if (x.ContainsKey("isUseBerry"))
                {
                    OnPress_SoulBerryButton();
                }
            });
        }
    }

    public void OnPress_SoulBerryButton()
    {
        Dictionary<string, object> p = new Dictionary<string, object>();
        p.Add("UserMonster", m_editUserMonsterData);
        UIManager.ShowModal("PopupSoulBerryUse", p, delegate(Dictionary<string, object> x)
        {
            if (x.ContainsKey("ReturningMonster"))
            {
                userMonsterData umd = (userMonsterData)x["ReturningMonster"];
                InitializeMonsterUpgrade(umd, masterDataManager.Instance.getMonsterMasterData(umd.MonsterId), m_monsterParty);
            }
        });
    }

    public void OnPress_SoulButton()
    {
        if (m_isApiLock)
        {
            return;
        }
        // No seed popup for a monster at soul max that cannot burst, or for one that can burst and
        // already has.
        if ((m_userMonsterData.IsSoulMax && !m_userMonsterData.CanSoulBurst) || (m_userMonsterData.IsSoulBurst && m_userMonsterData.CanSoulBurst))
        {
            return;
        }
        Dictionary<string, object> p = new Dictionary<string, object>();
        p.Add("UserMonster", m_editUserMonsterData);
        p.Add("UpgradeCB", new System.Action<int>( MonsterUpgrade));
        UIManager.ShowModal( "PopupSoulSeedConfirm", p, delegate(Dictionary<string, object> x)
        {
            if (x.ContainsKey("ReturningMonster"))
            {
                userMonsterData umd = (userMonsterData)x["ReturningMonster"];
                InitializeMonsterUpgrade(umd, masterDataManager.Instance.getMonsterMasterData(umd.MonsterId), m_monsterParty);
            }
        });
    }

    /// <summary>
    /// Awake Button
    /// </summary>
    public void OnPress_AwakeButton()
    {
        // Awakening is refused once the first secret ability is unlocked; the popup's
        // ReturningMonster result re-initializes the panel.
        if (m_isApiLock)
        {
            return;
        }
        monsterMasterData mstMaster = masterDataManager.Instance.getMonsterMasterData(m_userMonsterData.MonsterId);
        if (MonsterManager.IsAbilityUnlocked(m_userMonsterData, mstMaster.SecretAbilityId1))
        {
            return;
        }
        Dictionary<string, object> p = new Dictionary<string, object>();
        p.Add("UserMonster", m_editUserMonsterData);
        p.Add("UpgradeCB", new System.Action<int>( MonsterUpgrade));
        UIManager.ShowModal("PopupCrystalAwake", p, delegate(Dictionary<string, object> x)
        {
            if (x.ContainsKey("ReturningMonster"))
            {
                userMonsterData umd = UIUtil.GetData<userMonsterData>( x, "ReturningMonster", null);
                if (umd != null)
                {
                    InitializeMonsterUpgrade(umd, masterDataManager.Instance.getMonsterMasterData(umd.MonsterId), m_monsterParty);
                }
                // 無料覚醒だった場合のポップアップを表示する
                CampaignListItem campaignRecord = masterDataManager.Instance.userEtcData.GetCampaignOfType(CampaignListItem.CAMPAIGN_TYPE.KAKUSEI_CAMPAIGN);
                // The free awakening notice appears only when the campaign exists with a
                // useTotalCount setting present and not "0", and the popup reported m_isCampaign.
                if (campaignRecord != null
                    && campaignRecord.GetSetting("useTotalCount") != null && campaignRecord.GetSetting("useTotalCount") != "0"
                    && x.ContainsKey("m_isCampaign"))
                {
					TutorialOverlayManager tutorialOverlay = UIManager.ShowOverlay("TutorialOverlay").GetComponent<TutorialOverlayManager>();
					// The campaign's close time is converted from Unix time to local time and
					// formatted as month/day hour:minute for the message.
					string limitStr = UIUtil.ConvertUnixTimeToLocalDateTime(campaignRecord.CloseTime).ToString("MM/dd HH:mm");
					string messageStr = UIUtil.Format(UIManager.LocalizeKey("FREE_AWAKE_02"),
									campaignRecord.GetSetting("useTotalCount"),
									campaignRecord.GetSetting("useDailyCount"),
									limitStr);
					tutorialOverlay.ShowCommonBoard(UIManager.LocalizeTitleKey("FREE_AWAKE_02"),
						"Campaign_FreeAwake", messageStr, false, false, 0f);
					tutorialOverlay.OnTap = delegate()
					{
						tutorialOverlay.HideBoard(true);
					};
                }
            }
        });
    }
	#endregion

	#region MaxBonus
	/// <summary>
	/// Spends as much of the current mana as full level-ups allow in one step: it sets the edit
	/// copy's level and exp, deducts the mana, plays effects and reserves the exp for the next
	/// commit.
	/// </summary>
	private void ProcessLevelToMax()
    {
        int levelMax = 0;
        int currMana = masterDataManager.Instance.userDataInfo.Gamemoney;
        int expFromLevelForLevelMax = GetAllExpToLevelMaxByGamemoney(out levelMax, currMana);

        // Display Status
        StartMonsterStatusDisplay();
        // Update Experience to gauge.
		m_editUserMonsterData.Level = levelMax;
		m_editUserMonsterData.Exp = CalcMonster.CalcExp(m_masterMonsterData, levelMax);
		// The exp is converted back to mana by integer division; for example, 170 exp deducts 85
		// mana.
		masterDataManager.Instance.userDataInfo.Gamemoney -= expFromLevelForLevelMax / MANA_TO_EXP_MULTIPLIER;

        PlayLevelUpDiscEffect();
        UpdateMonsterStatus();
        AddTotalExpAndStatckEnhanceAPI(expFromLevelForLevelMax);
        // Process for Max-level
        if (m_editUserMonsterData.Level == m_editUserMonsterData.LevelMax)
        {
            // Levelup Max UX
            FX_LevelMax.Play();
            GameSoundManager.Instance.playSE(GameSoundManager._SOUND_SE._SOUND_SE_MONSTER_LV_MAX, false, false, 3);
        }
        else
        {
            PlayLevelUpTextEffect(m_editUserMonsterData.Level);
        }

        UpdateExpBar(); // プログレスバー更新
        UpdateMonsterStatusDisplay();
        EndMonsterStatusDisplay();
    }

    /// <summary>
    /// Walks level by level, adding each level's exp span while the total stays within mana times
    /// 2. Example: mana 100 gives 200; spans of 80, 90 and 100 stop after the second level,
    /// returning 170 and advancing sLevelMax by two.
    /// </summary>
    private int GetAllExpToLevelMaxByGamemoney(out int sLevelMax, int gMony)
    {
        int mana = gMony * MANA_TO_EXP_MULTIPLIER;
        int lastExp = 0;
        int expDifBtwMax = 0;

		// The loop also stops at max level, so a monster already at max returns 0 and its level is
		// unchanged.
		sLevelMax = m_editUserMonsterData.Level;
        while (!CalcMonster.IsLevelMax(m_masterMonsterData, sLevelMax))
        {
			expDifBtwMax += CalcMonster.CalcExp(m_masterMonsterData, sLevelMax + 1) - CalcMonster.CalcExp(m_masterMonsterData, sLevelMax);
            if (expDifBtwMax > mana)
            {
                break;
            }
            lastExp = expDifBtwMax;
            sLevelMax++;
        }

        // If the edit copy has not levelled since loading, exp already owned toward the next level
        // is subtracted, so it is not counted twice.
        if (m_editUserMonsterData.Level == m_userMonsterData.Level)
        {
            lastExp -= m_userMonsterData.ExpFromLevel;
        }

        return lastExp;
    }

    /// <summary>
    /// Api関数
    /// </summary>
    public void Process_API(eCHANGESCREEN eType = eCHANGESCREEN.BACKSCREEN)
    {
        // The target is stored first because a pending exp commit defers it: Cb_Kyouka_OK calls
        // Process_API again with the stored target after the server accepts the exp.
        m_changeScreenType = eType;
        // Non-zero local exp is always committed before anything else, and the request locks the
        // panel until Cb_Kyouka_OK or Cb_Kyouka_Error clears the lock.
        if (m_totalExpAdded != 0)
        {
            APIAccessParameter param = new APIAccessParameter();
            param.m_nMonsterTargetId = m_editUserMonsterData.UserMonsterId;
            param.m_nKyoukaAddMonsterExp = m_totalExpAdded;
            if (masterDataManager.Instance.isEnhanceValidate)
            {
                enhanceDiff.afterExp = m_editUserMonsterData.Exp;
                enhanceDiff.afterLv = m_editUserMonsterData.Level;
                enhanceDiff.afterMana = masterDataManager.Instance.userDataInfo.Gamemoney;
            }
            m_isApiLock = true;
            APIAgent.Instance.Access(APIAccessId.ID.MONSTER_POWER_UP, this, "Cb_Kyouka_OK", "Cb_Kyouka_Error", param);
        }
        else
        {
            // Back with nothing to commit returns to party mode, jumps to the world map if a
            // tutorial or battle flag asked for it, and otherwise re-evaluates and runs the
            // tutorial popup chain.
            if (m_changeScreenType == eCHANGESCREEN.BACKSCREEN)
            {
                ChangeManageState(ManageState.PARTY);
                if (m_returnToWorldMap || MonsterManager.isReturnToWorldMapFromEvolve)
                {
                    m_returnToWorldMap = false;
                    MonsterManager.isReturnToWorldMapFromEvolve = false;
                    WorldMapStaticInterface.ChangeScreenToCurrentWorld(transitionName: "FadeTrailer");
                }
				m_isArtifactTutorial = TeldevoPrefs.GetInt(TeldevoPrefs.GKEY.ARTIFACT_TUTORIAL_DISP) == 0 && Singleton<ArtifactManager>.Instance.IsEnableDeck();
				PopupArtifactTutorial();
            }
            else if (m_changeScreenType == eCHANGESCREEN.EVOLUTION)
            {
                APIAccessParameter param = new APIAccessParameter();
                // During the evolve tutorial, the evolution request also asks for info and gacha
                // reloads.
                if (m_isEvolveTutorial)
                {
                    // Hit-Apis for Tutorial
                    param.m_reloadInfo = true;
                    param.m_reloadGacha = true;
                }
                param.m_nMonsterTargetId = m_editUserMonsterData.UserMonsterId;
                param.m_nMonsterId = m_editUserMonsterData.MonsterId;


                //転生モンスターならダイアログ開く
                if (m_editUserMonsterData.RebirthState == UserMonster.REBIRTH_STATE.CAN_EVOLVE)
                {
                    // The rebirth state is captured before the request, because EvolveSuccess uses
                    // it to choose between the rebirth and the evolve animation screens.
                    m_rebirthState = m_editUserMonsterData.RebirthState;

                    string messageKey = "DO_REBIRTH_CONFIRM";
                    // The confirmation text switches to the weapon variant when equipping is
                    // enabled and this monster has a weapon equipped.
                    if (Singleton<WeaponManager>.Instance.IsEnableEquip(false)
                        && (Singleton<WeaponManager>.Instance.GetEquippedWeapon(m_editUserMonsterData.UserMonsterId) != null)
                        )
                    {
                        messageKey = "DO_REBIRTH_CONFIRM_WITH_WEAPON";
                    }

                    Dictionary<string, object> messageBoxParam = new Dictionary<string, object>();
                    messageBoxParam.Add("Title", UIManager.LocalizeTitleKey(messageKey));
                    messageBoxParam.Add("Message", UIManager.LocalizeKey(messageKey));
                    messageBoxParam.Add("Layout", ModalMessage.Layout.TWO_BUTTON);
                    param.m_parameterDictionary = new Dictionary<string, object>();
                    param.m_parameterDictionary.Add("DoRebirth", true);

                    UIManager.ShowModal("ModalMessage", messageBoxParam, (cb) =>
                    {
                        // The request is sent only when the confirmation modal answers "success";
                        // any other response leaves the panel as it is and unlocked.
                        string res = (string)(cb["Response"]);

                        if (res.Equals("success"))
                        {
                            m_isApiLock = true;
                            // Calling EVOLUTION Api
                            APIAgent.Instance.Access(APIAccessId.ID.MONSTER_EVOLUTION, this, "EvolveSuccess", "EvolveError", param);
                            GameSoundManager.Instance.playSE(GameSoundManager._SOUND_SE._SOUND_SE_OK, false, false, 3);
                        }
                        else
                        {
                            // Do Nothing

                        }


                    });
                    

                }
                else
                {
                    m_isApiLock = true;
                    // Calling EVOLUTION Api
                    APIAgent.Instance.Access(APIAccessId.ID.MONSTER_EVOLUTION, this, "EvolveSuccess", "EvolveError", param);
                    GameSoundManager.Instance.playSE(GameSoundManager._SOUND_SE._SOUND_SE_OK, false, false, 3);
                }


               
            }
            else if (m_changeScreenType == eCHANGESCREEN.REBIRTH)
            {
                // Rebirth needs the next evolution's image: if present locally, it switches
                // screens at once; otherwise it requests the asset bundle and switches on success.
                // An evolution id of 0 or less does nothing.
                int evolutionId = m_masterMonsterData.EvolutionAfterID;
                if (evolutionId > 0)
                {
                    // Check if target assetBundle exists.
                    string monsterPath = "Images/QuestMonster/monster_" + evolutionId.ToString("D4");
                    // D4 zero-pads the id to four digits; for example, id 12 gives the path
                    // Images/QuestMonster/monster_0012.
                    if (AssetManager.IsImageExists(monsterPath))
                    {
                        // Assetbundle Exists, You can transit without any API calls ...
                        GoToRebirthTop();
                    }
                    else
                    {
                        m_isApiLock = true;
                        List<int> evolutionIdList = new List<int>();
                        evolutionIdList.Add(evolutionId);
                        APIAccessParameter param = new APIAccessParameter();
                        param.m_naMonsterIdsForConsume = evolutionIdList.ToArray();
                        APIAgent.Instance.Access(APIAccessId.ID.MONSTER_ASSETBUNDLE, this, "DownloadEvolveSuccess", "DownloadEvolveFail", param);

                    }
                }
            }
            else if (m_changeScreenType == eCHANGESCREEN.QUEST)
            {
                ScreenChangeQuest();
            }
        }
    }


    /// <summary>
    /// api　DownloadSuccess.
    /// </summary>
    public void DownloadEvolveSuccess()
    {
        // The download success callback releases the lock and continues to the rebirth screen.
        m_isApiLock = false;
        GoToRebirthTop();
    }

    /// <summary>
    /// api DownloadFail.
    /// </summary>
    public void DownloadEvolveFail()
    {
        m_isApiLock = false;
    }



    /// <summary>
    /// Goes to the rebirth top.
    /// </summary>
    private void GoToRebirthTop()
    {
        Dictionary<string, object> data = new Dictionary<string, object>();
        data.Add("userMonster", m_editUserMonsterData);
        UIManager.ChangeScreen("ScreenRebirthTop", data);
    }

    /// <summary>
    /// Handles the commit result: it releases the lock, reloads data and refreshes every slot. A
    /// status of 0 discards the local progress and reports insufficient mana; any other status
    /// clears the exp total and repeats Process_API for the stored target.
    /// </summary>
    public void Cb_Kyouka_OK()
    {
        m_isApiLock = false;
        UserTemporary ut = masterDataManager.Instance.userTemporary;
        // The result object is consumed and cleared, so a later callback does not read a stale
        // status; a missing result counts as status 0.
        int statusFlag = 0;
        if (ut.m_nPowerUpResult != null)
        {
            // マナ不足で強化完全に失敗してもAPIが通って情報がutに入る
            statusFlag = ut.m_nPowerUpResult.status;
            ut.m_nPowerUpResult = null;
        }

        MonsterManager.UpdateMonsterData();
        MonsterManager.UpdateMonsterParty();
        
        for (int i = 0 ; i < m_pMonsterParty.Count; i++)
        {
            if( m_pMonsterParty[i] == null)
            {
                continue;
            }
            WidgetMonsterParty wmp = m_pMonsterParty[i].GetComponent<WidgetMonsterParty>();
            if (wmp == null)
            {
                continue;
            }
            wmp.UpdateParty();
            wmp.SetCenterMonster(); // aura振り直し
        }

        if (statusFlag == 0)
        {
            ResetUpdateData();
            // マナでモンスターを強化しようとしたが出来なかったことをユーザに知らせる
            System.Collections.Generic.Dictionary<string, object> param = new Dictionary<string, object>();
            #region COPY
            param.Add("Message", UIManager.LocalizeKey("KYOKA_MANA_TARINAI"));
            param.Add("Title", UIManager.LocalizeTitleKey("KYOKA_MANA_TARINAI"));
            param.Add("ConfirmText", UIManager.LocalizeKey("BATTLEMENU_BUTTON1"));
            #endregion
            UIManager.ShowModal("ModalMessage", param);
        }
        else
        {
            // The total must be cleared before the repeat call, or Process_API would send the same
            // exp again instead of moving on to the transition.
            m_totalExpAdded = 0; // 通過したので強化数はリセット。
            Process_API(m_changeScreenType);
        }
    }

    /// <summary>
    /// A failed commit only unlocks the panel, except for quest jumps, which run their error
    /// callback.
    /// </summary>
    public void Cb_Kyouka_Error()
    {
        m_isApiLock = false;
        if (m_changeScreenType == eCHANGESCREEN.QUEST)
        {
            if (m_goQuestError != null)
            {
                m_goQuestError();
            }
        }
    }

    /// <summary>
    /// After a successful evolution, data is reloaded and the screen changes to either the rebirth
    /// animation or the evolve animation, depending on the rebirth state captured before the
    /// request.
    /// </summary>
    public void EvolveSuccess()
    {
        m_isApiLock = false;
        MonsterManager.UpdateMonsterData();
        MonsterManager.UpdateMonsterParty();

        // 転生の場合は転生演出画面へ
        if ((m_rebirthState == UserMonster.REBIRTH_STATE.CAN_EVOLVE) || (m_rebirthState == UserMonster.REBIRTH_STATE.COMPLETE))
        {
            Dictionary<string, object> dictionary = new Dictionary<string, object>();
            dictionary.Add("userMonsterData", m_editUserMonsterData);
            dictionary.Add("MonsterMaster", m_masterMonsterData.NextEvolveMonster);
            UIManager.ChangeScreen("ScreenRebirthAnimation", dictionary);
        }
        else
        {
            Dictionary<string, object> dictionary = new Dictionary<string, object>();
            dictionary.Add("MonsterID", m_masterMonsterData.MonsterId);
            dictionary.Add("EvolveMonsterID", m_masterMonsterData.EvolutionAfterID);
            UIManager.ChangeScreen("ScreenEvolveAnimation", dictionary);
        }

    }

    public void EvolveError()
    {
        m_isApiLock = false;
    }

    /// <summary>
    /// Stores the quest callbacks and runs the commit flow; ScreenChangeQuest runs the jump once no
    /// exp is pending.
    /// </summary>
    void SetCallbackForQuest(System.Action GoQuestFunc = null, System.Action GoQuestErrorFunc = null)
    {
        m_goQuest = GoQuestFunc;
        m_goQuestError = GoQuestErrorFunc;
        Process_API(eCHANGESCREEN.QUEST);
    }

    void ScreenChangeQuest()
    {
        if (m_goQuest != null)
        {
            m_goQuest();
        }
    }
    #endregion

    #region Enhance
    /// <summary>
    /// Runs once per frame while enhance is held. It converts a time-scaled share of the current
    /// level's exp span into mana spent, and on crossing the next level it snaps exp to the level
    /// base, adjusts the shown mana and reserves the gained exp.
    /// </summary>
    void InjectMana()
    {
        // With no mana left, the hold ends and the gauge value is kept for the jitter shown in
        // Update.
        if (masterDataManager.Instance.userDataInfo.Gamemoney <= 0)
        {
            m_isEnhancedPressed = false;
            m_stoppedManaValue = m_enhanceDisc.GetMana();
            return;
        }

        int expLimit = 0;
        if (CalcMonster.IsLevelMax(m_masterMonsterData, m_editUserMonsterData.Level))
        {
            if (!FX_LevelMax.isPlaying)
            {
                FX_LevelMax.Play();
                GameSoundManager.Instance.playSE(GameSoundManager._SOUND_SE._SOUND_SE_MONSTER_LV_MAX, false, false, 3);
            }
        }
        else
        {
            int expLimitForLevelup = CalcMonster.CalcExp(m_masterMonsterData, m_editUserMonsterData.Level + 1);
            expLimit = expLimitForLevelup - CalcMonster.CalcExp(m_masterMonsterData, m_editUserMonsterData.Level);
            // One level's span is paid in mana over m_currentEnhanceSpeed seconds, which fills a
            // level in half that time at 2 exp per mana. Example: a span of 300 at 60 fps and
            // speed 3 owes about 1.67 mana per frame.
            float onceConsumption = (expLimit * Time.deltaTime) * (1 / (m_currentEnhanceSpeed));
            // The divisor drops by 1.15 per second, from 3.0 to the 1.15 clamp in about 1.6
            // seconds, so consumption speeds up the longer enhance is held.
            m_currentEnhanceSpeed -= ENHANCE_ACCELERATION * Time.deltaTime;
            if (m_currentEnhanceSpeed > MAX_ENHANCE_SPEED)
            {
                // Maps the speed to a pitch between 1 and 2: speed 3.0 gives 1, and speed 2.075
                // gives 0.5 + 1 = 1.5.
                float x = (STARTING_ENHANCE_SPEED - m_currentEnhanceSpeed) / (STARTING_ENHANCE_SPEED - MAX_ENHANCE_SPEED);
                m_enhanceDisc.SetPitch(x + 1f);
            }
            else
            {
                m_enhanceDisc.SlowlyRaisePitch();
            }
            m_currentEnhanceSpeed = Mathf.Clamp(m_currentEnhanceSpeed, MAX_ENHANCE_SPEED, STARTING_ENHANCE_SPEED);
            m_consumePool += onceConsumption;
            // Only whole mana is spent, never more than the balance; the fraction stays in the
            // pool for the following frames.
            int consumeMana = (int)m_consumePool;

            consumeMana = Math.Min(consumeMana, masterDataManager.Instance.userDataInfo.Gamemoney);

            m_consumePool -= consumeMana;

            masterDataManager.Instance.userDataInfo.Gamemoney -= consumeMana;
            // Each mana unit gives MANA_TO_EXP_MULTIPLIER exp.
            m_editUserMonsterData.Exp += consumeMana * MANA_TO_EXP_MULTIPLIER;

            // The level only changes once exp passes the next threshold; the overflow is dropped
            // when exp is reset to the new level's base below.
            if (m_editUserMonsterData.Exp > expLimitForLevelup)
            {
                // The exp credited for this level is its full span, minus exp already owned before
                // enhancing if this is still the loaded level, clamped at 0.
                int spare = expLimit; // Level To be displayed at Upto Max-Levels
                if (m_editUserMonsterData.Level == m_userMonsterData.Level) // If there is no un-registered level up
                {
                    spare -= m_userMonsterData.ExpFromLevel;
                    if (spare < 0)
                        spare = 0;
                }
                // Reaching the max level skips the carry and baseline update, because no further
                // level follows.
                if (m_editUserMonsterData.Level + 1 >= m_masterMonsterData.MaxLevel)
                {
                    m_editUserMonsterData.Level++;
                    FX_LevelMax.Play();
                    GameSoundManager.Instance.playSE(GameSoundManager._SOUND_SE._SOUND_SE_MONSTER_LV_MAX, false, false, 3);

                    // Mana for the level is recomputed from the balance at the start of the level
                    // as exp / MANA_TO_EXP_MULTIPLIER. Any odd exp unit carried from earlier levels is
                    // added first.
                    int displayMana = spare + m_manaModulo;
                    masterDataManager.Instance.userDataInfo.Gamemoney = m_manaEnhanceStarted - displayMana / MANA_TO_EXP_MULTIPLIER;
                }
                else
                {
                    // Example: a credit of 301 with no carry spends 150 mana and carries 1 exp.
                    // The next credit of 299 becomes 300 with the carry and spends 150, carrying
                    // 0.
                    int displayMana = spare + m_manaModulo;
                    m_manaModulo = (displayMana) % MANA_TO_EXP_MULTIPLIER;
                    masterDataManager.Instance.userDataInfo.Gamemoney = m_manaEnhanceStarted - displayMana / MANA_TO_EXP_MULTIPLIER;

                    m_editUserMonsterData.Level++;
                    PlayLevelUpTextEffect(m_editUserMonsterData.Level);
                    // The new level's baseline is the balance after this level's deduction, which
                    // the next level-up subtracts from.
                    m_manaEnhanceStarted = masterDataManager.Instance.userDataInfo.Gamemoney;
                }
                m_editUserMonsterData.Exp = CalcMonster.CalcExp(m_masterMonsterData, m_editUserMonsterData.Level);
                PlayLevelUpDiscEffect();
                UpdateMonsterStatus();
                StartMonsterStatusDisplay();
                // Each level-up adds its credit to the running exp total and re-reserves the
                // power-up request.
                AddTotalExpAndStatckEnhanceAPI(spare);
                m_monsterParty.MonsterLevelUpBlip();
            }
            UpdateExpBar();
        }
    }

    /// <summary>
    /// Starts the stat popup at the current level and replays the IN and LEVELUP tween groups from
    /// the start; the tweens are disabled first so that other groups stop.
    /// </summary>
    void StartMonsterStatusDisplay()
    {
        m_statusDisplay.state = StatusDisplay.STATE.STARTING;
        m_statusDisplay.startingLevel = m_editUserMonsterData.Level;
        m_statusDisplay.currentLevel = m_statusDisplay.startingLevel;

        foreach (UITweener anim in m_statusDisplay.tweeners)
        {
            anim.enabled = false;
            if (anim.tweenGroup == (int)StatusDisplay.ANIM.IN || anim.tweenGroup == (int)StatusDisplay.ANIM.LEVELUP)
            {
                anim.ResetToBeginning();
                anim.PlayForward();
            }
        }
    }

    /// <summary>
    /// Starts the two-second countdown only once; calls made while it is idle or already ending are
    /// ignored.
    /// </summary>
    void EndMonsterStatusDisplay()
    {
        if (m_statusDisplay.state != StatusDisplay.STATE.NONE && m_statusDisplay.state != StatusDisplay.STATE.ENDING)
        {
            m_statusDisplay.state = StatusDisplay.STATE.ENDING;
            m_statusDisplay.time = 0f;
        }
    }

    /// <summary>
    /// Called every frame from Update. In ENDING it counts time and then plays the OUT group. In
    /// STARTING or RUNNING it shows the popup and writes ATK and HP with their deltas, but only
    /// when the level has changed.
    /// </summary>
    void UpdateMonsterStatusDisplay()
    {
        switch (m_statusDisplay.state)
        {
            case StatusDisplay.STATE.NONE:
                return;
            case StatusDisplay.STATE.ENDING:
                // Time out in order to play HIDE motion.
                m_statusDisplay.time += Time.deltaTime;
                if (m_statusDisplay.time >= 2f)
                {
                    foreach (UITweener anim in m_statusDisplay.tweeners)
                    {
                        if (anim.tweenGroup == (int)StatusDisplay.ANIM.OUT)
                        {
                            anim.ResetToBeginning();
                            anim.PlayForward();
                        }
                    }
                    m_statusDisplay.state = StatusDisplay.STATE.NONE;
                }
                break;
            default:
                {
                    m_enhanceStatus.SetActive(true);

                    int currentLevel = m_editUserMonsterData.Level;

                    // While running, the labels are redrawn only when the level changes, so they
                    // are not rebuilt every frame.
                    if (m_statusDisplay.state == StatusDisplay.STATE.RUNNING && currentLevel == m_statusDisplay.currentLevel)
                    {
                        return;
                    }

                    int currentHP = CalcMonster.CalcHp(m_masterMonsterData, currentLevel);
                    int currentATK = CalcMonster.CalcAttack(m_masterMonsterData, currentLevel);
                    // Deltas are measured against m_previousEnhancedLevel, and a delta of zero or
                    // less clears the +N label.
                    int beforeHP = CalcMonster.CalcHp(m_masterMonsterData, m_previousEnhancedLevel);
                    int beforeATK = CalcMonster.CalcAttack(m_masterMonsterData, m_previousEnhancedLevel);
                    int incrementHP = currentHP - beforeHP;
                    int incremementATK = currentATK - beforeATK;

                    bool wasRunning = m_statusDisplay.state == StatusDisplay.STATE.RUNNING;
                    m_statusDisplay.currentLevel = currentLevel;
                    m_statusDisplay.state = StatusDisplay.STATE.RUNNING;

                    m_statusDisplay.labelAtk.text = currentATK.ToString();
                    if (incremementATK > 0)
                    {
                        m_statusDisplay.labelAtkAdd.text = "+" + incremementATK;
                    }
                    else
                    {
                        m_statusDisplay.labelAtkAdd.text = String.Empty;
                    }
                    m_statusDisplay.labelHp.text = currentHP.ToString();
                    if (incrementHP > 0)
                    {
                        m_statusDisplay.labelHpAdd.text = "+" + incrementHP.ToString();
                    }
                    else
                    {
                        m_statusDisplay.labelHpAdd.text = String.Empty;
                    }

                    // The level-up pop replays only for changes after the first draw, since
                    // StartMonsterStatusDisplay already played it.
                    if (wasRunning)
                    {
                        foreach (UITweener anim in m_statusDisplay.tweeners)
                        {
                            if (anim.tweenGroup == (int)StatusDisplay.ANIM.LEVELUP)
                            {
                                anim.ResetToBeginning();
                                anim.PlayForward();
                            }
                        }
                    }
                    // The baseline moves only during a held enhance, so the popup shows the
                    // per-level step while holding.
                    if (m_isEnhancedPressed)
                    {
                        m_previousEnhancedLevel = m_statusDisplay.currentLevel;
                    }
                }
                break;
        }
    }

    /// <summary>
    /// The gauge shows the fraction of the current level earned. At max level the span is forced to
    /// 1 and the gauge, mana flow and sound are stopped. The tiny offset in the divisor keeps it
    /// from being 0.
    /// </summary>
    void UpdateExpBar()
    {
        // Exp progress within the current level: total exp minus the exp at which the current
        // level starts.
        float currExp = m_editUserMonsterData.Exp - CalcMonster.CalcExp(m_masterMonsterData, m_editUserMonsterData.Level);
        // Exp for nextLevel = ((levelup exp) - (current exp));
        float nextLevelExpTotal = 0;
        if (!CalcMonster.IsLevelMax(m_masterMonsterData, m_editUserMonsterData.Level))
        {
            /// Level + 1 でないと、次レベルに必要で、今使っているレベルの経験値の減少分が反映された箱が得られない！
            nextLevelExpTotal = CalcMonster.CalcExp(m_masterMonsterData, m_editUserMonsterData.Level + 1) - CalcMonster.CalcExp(m_masterMonsterData, m_editUserMonsterData.Level);
        }
        else
        {
            nextLevelExpTotal = 1;
            m_enhanceDisc.Show(false);
            StopManaFlow();

            m_enhanceDisc.StopSe();
        }
        float toNextExp = (currExp) / (nextLevelExpTotal + 0.00001f);
        float manaToExpRate = (float)1;
        float value = toNextExp * manaToExpRate;
        m_enhanceDisc.SetMana(value);
    }

    /// <summary>
    /// Adds the exp to the running total and updates the shared parameter object with it before
    /// reserving the power-up request again.
    /// </summary>
    void AddTotalExpAndStatckEnhanceAPI(int exp)
    {
        m_totalExpAdded += exp;

        m_apiParam.m_nMonsterTargetId = m_editUserMonsterData.UserMonsterId;
        m_apiParam.m_nKyoukaAddMonsterExp = m_totalExpAdded;
        APIAgent.Instance.ReserveAccess(APIAccessId.ID.MONSTER_POWER_UP, m_apiParam,
            this, "ReservedEnhanceSucceed", "ReservedEnhanceFailed");
    }

    /// <summary>
    /// Callackfunction for Callback of Reserved Enhance Api.
    /// </summary>
    public void ReservedEnhanceSucceed()
    {
        // Rudimental Purpose
        if (m_totalExpAdded > 0)
        {
            // Acts only when exp is pending: a status of 0 drops local progress and reports
            // insufficient mana; any other status rebuilds the panel from the reloaded monster.
            m_totalExpAdded = 0;
            UserTemporary ut = masterDataManager.Instance.userTemporary;
            int statusFlag = 0;
            if (ut.m_nPowerUpResult != null)
            {
                // マナ不足で強化完全に失敗してもAPIが通って情報がutに入る
                statusFlag = ut.m_nPowerUpResult.status;
                ut.m_nPowerUpResult = null;
            }
            if (statusFlag == 0)
            {
                MonsterManager.UpdateMonsterData();
                ResetUpdateData();
                // マナでモンスターを強化しようとしたが出来なかったことをユーザに知らせる
                System.Collections.Generic.Dictionary<string, object> param = new Dictionary<string, object>();
                #region COPY
                param.Add("Message", UIManager.LocalizeKey("KYOKA_MANA_TARINAI"));
                param.Add("Title", UIManager.LocalizeTitleKey("KYOKA_MANA_TARINAI"));
                param.Add("ConfirmText", UIManager.LocalizeKey("BATTLEMENU_BUTTON1"));
                #endregion
                UIManager.ShowModal("ModalMessage", param);
            }
            else
            {
                MonsterManager.UpdateMonsterData();
                // ここから強化モーダルの再表示依頼
                userMonsterData rm = masterDataManager.Instance.userMonster.GetUserMonsterData(m_userMonsterData.MonsterId);
                InitializeMonsterUpgrade(rm, masterDataManager.Instance.getMonsterMasterData(rm.MonsterId), m_monsterParty);
            }
        }
    }

    /// <summary>
    /// Callackfunction for Failure Callback of Reserved Enhance Api.
    /// </summary>
    public void ReservedEnhanceFailed()
    {
        // Do Nothing.
    }

    /// <summary>
    /// Pushes the edit copy's values to the party widget; it does nothing when no widget is
    /// attached.
    /// </summary>
    void UpdateMonsterStatus()
    {
        if (m_monsterParty != null)
        {
            m_monsterParty.UpdateMonsterStatus(m_editUserMonsterData);
        }
    }

    /// <summary>
    /// Per-frame driver for the upgrade panel: it injects mana while enhance is held and no request
    /// runs, jitters the gauge when mana ran out mid-press, keeps gestures locked in upgrade mode,
    /// updates the stat popup and refreshes the mana label only when the balance changes.
    /// </summary>
    void Update()
    {
        if (!m_isInitialized)
        {
            return;
        }

        if (m_isEnhancedPressed)
        {
            if (m_isApiLock == false)
            {
                InjectMana();
            }
        }
        else if (m_isEnhancedStillPressed)
        {
            if (!m_isApiLock && masterDataManager.Instance.userDataInfo.Gamemoney <= 0)
            {
                // Jitter of up to ±0.01 around the stored gauge value shows the press is still
                // active without changing any data.
                m_enhanceDisc.SetMana(m_stoppedManaValue + UnityEngine.Random.Range(-0.01f, 0.01f));
            }
        }

        // The gesture lock is set again every frame in upgrade mode, so code that releases it
        // elsewhere has no effect here.
        if (m_manageState == ManageState.UPGRADE)
        {
            GestureManager.Instance.IsOtherUI = true;
        }
        UpdateMonsterStatusDisplay();
        if (m_lastManaCount != masterDataManager.Instance.userDataInfo.Gamemoney)
        {
            m_lastManaCount = masterDataManager.Instance.userDataInfo.Gamemoney;
            m_userManaLabel.text = String.Format("{0:n0}", masterDataManager.Instance.userDataInfo.Gamemoney);
        }
    }
    #endregion
    #region For Enhance Effect
    /// <summary>
    /// Shows "LV " and the new level on the floating label, replays its position tween from the
    /// start, and plays the level-up sound even without a label.
    /// </summary>
    void PlayLevelUpTextEffect(int level)
    {
        if (m_levelUpTextObject != null)
        {
            m_levelUpTextObject.SetActive(true);
            m_levelUpTextObject.GetComponent<UILabel>().text = "LV " + level;
            TweenPosition tween = m_levelUpTextObject.GetComponent<TweenPosition>();
            tween.ResetToBeginning();
            tween.PlayForward();
        }
        GameSoundManager.Instance.playSE(GameSoundManager._SOUND_SE._SOUND_SE_MONSTER_LV_UP, false, false, 3);
    }

    public void TurnOffLevelUpLabel()
    {
        if (m_levelUpTextObject != null)
        {
            m_levelUpTextObject.SetActive(false);
        }
    }
    /// <summary>
    /// Plays a level-up burst on the first idle pool entry, or on entry 0 when all are busy, and
    /// raises it above the others by render queue.
    /// </summary>
    void PlayLevelUpDiscEffect()
    {
        int embodimentIndex = -1;
        for (int i = 0; i < FX_LevelUpDiscPool.Length; i++)
        {
            if (!FX_LevelUpDiscPool[i].isPlaying && embodimentIndex == -1)
            {
                embodimentIndex = i;
                break;
            }
        }

        if (embodimentIndex == -1)
        {
            embodimentIndex = 0;
        }
        // The played index moves to the front of the order list. After the first play of entry 0
        // the list is 0,1,2,3,4,5, giving entries 0 to 4 queues 5005, 5004, 5003, 5002 and 5001.
        m_levelUpDiscEffectOrder.Remove(embodimentIndex);
        m_levelUpDiscEffectOrder.Insert(0, embodimentIndex);

        for (int i = 0; i < FX_LevelUpDiscPool.Length; i++)
        {
            FX_LevelUpDiscPool[i].GetComponent<ParticleRenderQueue>().UpdateRenderQueue(FX_LevelUpDiscPool.Length - m_levelUpDiscEffectOrder.IndexOf(i) + 5000, false);
        }
        FX_LevelUpDiscPool[embodimentIndex].Play();
    }

    /// <summary>
    /// Animates unspent progress on the current level back into mana: the exp gained beyond the exp
    /// owned at load is divided by 2, restored over a time proportional to the level fraction, and
    /// finalized on completion. It returns early below 2 exp or at max level.
    /// </summary>
    void ReverseLeftOverMana()
    {
        if (m_editUserMonsterData.ExpFromLevel < MANA_TO_EXP_MULTIPLIER)
            return;
        if (CalcMonster.IsLevelMax(m_masterMonsterData, m_editUserMonsterData.Level))
            return;

        int baseExpForLevel = CalcMonster.CalcExp(m_masterMonsterData, m_editUserMonsterData.Level);
        int reverseCurrentMana = masterDataManager.Instance.userDataInfo.Gamemoney;
        int reverseCurrentExpCache = m_editUserMonsterData.ExpFromLevel;
        int initialExp = 0;
        // Exp owned before enhancing is kept only when the level is unchanged; after a level-up
        // the whole ExpFromLevel counts as refundable.
        if (m_editUserMonsterData.Level == m_userMonsterData.Level)
            initialExp = m_userMonsterData.ExpFromLevel;
        // Example: ExpFromLevel 120 with 20 owned at load refunds 50 mana; with a level span of
        // 400, the animation takes (100 / 400) × 0.3 = 0.075 seconds.
        int manaLeftOver = (m_editUserMonsterData.ExpFromLevel - initialExp) / MANA_TO_EXP_MULTIPLIER;
        float expNext = CalcMonster.CalcExp(m_masterMonsterData, m_editUserMonsterData.Level + 1) - CalcMonster.CalcExp(m_masterMonsterData, m_editUserMonsterData.Level);
        iTween.ValueTo(gameObject, iTween.Hash("name", "Reverse",
            "from", 0, "to", manaLeftOver, "time", ((float)(m_editUserMonsterData.ExpFromLevel - initialExp) / (float)expNext) * REVERSE_TIME,
            "onupdate", (System.Action<float>)delegate(float value)
            {
                // Both callbacks stop updating if enhance is pressed again, so a new press is not
                // overwritten by the refund.
                if (m_isEnhancedPressed)
                    return;
                masterDataManager.Instance.userDataInfo.Gamemoney = (reverseCurrentMana + (int)value);
                m_editUserMonsterData.Exp = baseExpForLevel + (reverseCurrentExpCache - (int)value * MANA_TO_EXP_MULTIPLIER);
                // Gauge position during the refund: owned exp plus the exp not yet refunded,
                // divided by the level span.
                float manaGage = ((float)initialExp + (((float)manaLeftOver - value) * MANA_TO_EXP_MULTIPLIER)) / (float)expNext;
                m_enhanceDisc.SetMana(manaGage);
                m_enhanceDisc.QuicklyDropPitch();
            },
            "onupdatetarget", gameObject,
            "oncomplete", (System.Action<float>)delegate(float value)
            {
                if (m_isEnhancedPressed)
                    return;
                // The completion writes final values directly, since the last update step may not
                // reach manaLeftOver exactly.
                m_editUserMonsterData.Exp = baseExpForLevel + (reverseCurrentExpCache - (manaLeftOver * 2));
                masterDataManager.Instance.userDataInfo.Gamemoney = (reverseCurrentMana + (manaLeftOver));
                StopManaFlow();
                m_enhanceDisc.Show(false);
            },
            "oncompletetarget", gameObject));

        ManaFlowReverse();
    }

    /// <summary>
    /// Cancels any running refund animation and refunds the progress on this level at once: exp
    /// returns to level base plus owned exp, and half the removed exp comes back as mana with
    /// integer division. Example: 121 gained exp returns 60 mana.
    /// </summary>
    void ResetManaEnhance()
    {
        iTween.StopByName(gameObject, "Reverse");

        int tmpEnhancedExp = m_editUserMonsterData.ExpFromLevel;

        int initialExp = 0;
        if (m_editUserMonsterData.Level == m_userMonsterData.Level)
        {
            initialExp = m_userMonsterData.ExpFromLevel;
            tmpEnhancedExp -= initialExp;
        }

        m_editUserMonsterData.Exp = CalcMonster.CalcExp(m_masterMonsterData, m_editUserMonsterData.Level) + initialExp;
        masterDataManager.Instance.userDataInfo.Gamemoney += tmpEnhancedExp / MANA_TO_EXP_MULTIPLIER;
        
        float expRange = CalcMonster.CalcExp(m_masterMonsterData, m_editUserMonsterData.Level + 1) - CalcMonster.CalcExp(m_masterMonsterData, m_editUserMonsterData.Level);
        m_enhanceDisc.SetMana((float)(m_editUserMonsterData.ExpFromLevel) / (float)expRange);
        m_enhanceDisc.Show(false);
        StopManaFlow();
    }

    /// <summary>
    /// Emission is switched together with play and stop, so a stopped mana particle stops emitting
    /// immediately.
    /// </summary>
    void PlayEffect(ParticleSystem effect)
    {
        effect.enableEmission = true;
        effect.Play();
    }

    void StopEffect(ParticleSystem effect)
    {
        effect.Stop();
        effect.enableEmission = false;
    }

    /// <summary>
    /// Flies the mana particle from its parent's position to the disc; ManaFlowReverse swaps the
    /// two ends for refunds.
    /// </summary>
    void ManaFlowForward()
    {
        manaStartPosition = FX_EnhanceMana.transform.parent.transform.position;
        manaFlowTween["position"] = m_enhanceDisc.disc.transform.position;
        ManaFlow();
    }

    void ManaFlowReverse()
    {
        manaStartPosition = m_enhanceDisc.disc.transform.position;
        manaFlowTween["position"] = FX_EnhanceMana.transform.parent.transform.position;
        ManaFlow();
    }

    /// <summary>
    /// Restarts the flight from manaStartPosition; the target is set here because the tween's
    /// oncomplete callback reaches ManaFlow through it, which makes the flight loop.
    /// </summary>
    void ManaFlow()
    {
        manaFlowTween["oncompletetarget"] = gameObject;
        PlayEffect(FX_EnhanceMana);
        FX_EnhanceMana.transform.position = manaStartPosition;
        iTween.MoveTo(FX_EnhanceMana.gameObject, manaFlowTween);
    }

    void StopManaFlow()
    {
        // Stops the loop by tween name and then the particle effect; calling it with no flight
        // running has no visible effect.
        iTween.StopByName(FX_EnhanceMana.gameObject, "ManaFlowTween");
        StopEffect(FX_EnhanceMana);
    }
    #endregion

    /// <summary>
    /// Cons Quest
    /// </summary>
    public void OnGoToBorgQuest()
    {
        // Jumps to a fixed quest on the world map. A request in progress, a map still loading or
        // an uninitialized panel blocks it.
        if (m_isApiLock)
        {
            return;
        }
        if (m_isMapLoadLock)
        {
            return;
        }
        if (!m_isInitialized)
        {
            return;
        }
        WorldMap owner = null;
        // If the world map is not loaded, the other map screens are reset and a coroutine waits
        // for loading, then calls this method again.
        if (!WorldMapDataManager.Instance.IsWorldMapLoaded())
        {
            ScreenTowerMap.ResetWithDestroyWorld();
            ScreenAstralMap.ResetWithDestroyWorld();
            GuildWarManager.DestroyMap();
            GameObject wmObj = WorldMapDataManager.Instance.WorldMapObj;

            m_isMapLoadLock = true;
            StartCoroutine(_WaitForLoadedMap());
            return;
        }
        if (WorldMapDataManager.Instance.WorldMapObj != null)
        {
            owner = WorldMapDataManager.Instance.WorldMapObj.GetComponent<WorldMap>();
        }

        // Prepare 'Jump' process.
        if (owner == null)
        {
            return;
        }
        // Query to Object...
        MapPath path = owner.GetPathByNumber(36);
        // Any missing link (map component, path or first object) ends the jump silently.
        if (path == null)
        {
            return;
        }

        MapObject target = path.GetObjectAt(0);
        if (target == null)
        {
            return;
        }

        // Set data for 'Jump' process.
        Dictionary<string, object> dictionary = new Dictionary<string, object>();
        // The target object goes to the world map screen, which performs the jump with touch
        // forced.
        dictionary.Add("JumpToObject", target);
        dictionary.Add("ForceTouchJump", true);

        // Do 'Jump'
        UIManager.ChangeScreen("ScreenWorldMap", dictionary);
    }

    /// <summary>
    /// Shows a spinner, lets three frames pass, then polls each frame until the world map and its
    /// assets are loaded. It clears the load lock, closes the spinner a frame later and runs the
    /// callback, or retries the quest jump when no callback was given.
    /// </summary>
    private IEnumerator _WaitForLoadedMap( System.Action finishCb = null)
    {
        UIManager.ShowOverlay("SpinnerBottomLeft");

        yield return new WaitForEndOfFrame();
        yield return new WaitForEndOfFrame();
        yield return new WaitForEndOfFrame();

        while (!WorldMapDataManager.Instance.IsWorldMapLoaded() || !WorldMapDataManager.Instance.IsFinishedLoadingAssets())
        {
            yield return new WaitForEndOfFrame();
        }
        // The lock is cleared before the retry, so OnGoToBorgQuest does not reject its own
        // follow-up call.
        m_isMapLoadLock = false;
        yield return new WaitForEndOfFrame();
        UIManager.CloseOverlay("SpinnerBottomLeft");
        if (finishCb != null)
        {
            finishCb();
        }
        else
        {
            OnGoToBorgQuest();
        }
    }
}
