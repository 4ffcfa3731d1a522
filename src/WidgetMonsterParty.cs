/*
 * Drives one party panel of the monster management screen. It reads a party's monster list from
 * MonsterManager by PartyNumber, fills the small border icons, and picks a center monster, whose
 * texture, status, soul platform, rock table, aura effect, weapon and campaign badge it shows.
 * SetDisplayMode switches between the full party view and an edit view that hides most of the
 * panel. Taps and long presses open modal windows that set GestureManager.IsOtherUI while open;
 * the close callbacks of the party edit, information and skin windows feed back into UpdateParty
 * or OnSkinChanged. CenterIndex, the per-party PartyCenterIndexs array, PartySlotDirtyFlags and
 * m_currentCenterMonster together decide what gets redrawn, and Initialize must run before
 * anything that reads PartyCenterIndexs.
 */
using UnityEngine;
using System.Collections.Generic;

public class WidgetMonsterParty : UICommonWidget
{
	/// <summary>
	/// Vertical distance the level-up blip rises; Awake adds it to the position tween's start y to
	/// get its end y.
	/// </summary>
	private const float MONSTER_BLIP_HEIGHT = 40f;

	/// <summary>
	/// PARTY shows the full panel and reloads it from MonsterManager; EDIT hides icons, buttons,
	/// artifact and weapon UI and leaves gestures blocked.
	/// </summary>
	public enum Mode
	{
		PARTY = 0,
		EDIT = 1
	}

	/// <summary>
	/// Carries both the UITexture that Awake caches and the collider that SetDisplayMode enables.
	/// </summary>
	[SerializeField]	GameObject CenterMonster;
	[SerializeField]	GameObject EditButton_Big;
	[SerializeField]	GameObject EditButton_Small;
	[SerializeField]	GameObject ArtifactBalloonObj;
	[SerializeField]	GameObject PartyLabelGameObject;
	/// <summary>
	/// One anchor per party slot; Awake loads a MonsterIcon under each, so m_monsterIcons has the
	/// same count and order.
	/// </summary>
	[SerializeField]	List<UITexture> MonsterBorderIcons;
	[SerializeField] TweenScale monsterBlipTweenScale;
	[SerializeField] TweenPosition monsterBlipTweenPosition;
	[SerializeField]	GameObject ArtifactSlotPosObject;
	[SerializeField]	GameObject m_trainingBtn;
	UILabel PartyLabelText;
	UITexture m_CenterMonsterTexture;
	List<UIMonsterData> m_MonsterData;
	MonsterIcon[] m_monsterIcons;
	WidgetArtifactSlot artifactSlot;
	bool m_IsPressed = false;
	/// <summary>
	/// Slot given to the last OnPressStart or OnPressButton, -1 before any press; FireLongTap falls
	/// back to CenterIndex when it lies past the end of the party list.
	/// </summary>
	int m_PressedMonsterIndex = -1;
	float m_TouchStartTime;
	/// <summary>
	/// How long a press must last before FireLongTap opens the information popup; Initialize resets
	/// it to 0.5 whatever the inspector holds.
	/// </summary>
	[SerializeField] float LongTapTime = 0.5f;	// in seconds
	/// <summary>
	/// Slot of m_MonsterData shown in the center; GetSelectedUserMonster may move it to the first
	/// filled slot.
	/// </summary>
	int CenterIndex;
	/// <summary>
	/// Remembered center slot per party, indexed by m_PartyNumber and sized by Initialize;
	/// UpdateIcons reads a stored 0 as "take the first filled slot".
	/// </summary>
	public int[] PartyCenterIndexs;
	int m_PartyNumber = -1;		// Party Number indexed from 0.
	public ScreenMonsterManage ManageScreen;

	// WidgetMonsterStatus
	[SerializeField] GameObject	m_monsterStatusRoot;
	WidgetMonsterStatus	m_monsterStatus;

	// hotspots for touch
	[SerializeField] GameObject goTrainingButton;
	[SerializeField] GameObject m_wrapObject;
	/// <summary>
	/// Its UITexture receives the rock table art for the center's rarity, or for rarity 1 when the
	/// party is empty.
	/// </summary>
	[SerializeField] GameObject m_rock;

	// Skill Aura
	[SerializeField] GameObject goSkillRoot;

	[SerializeField] GameObject ButtonAddDeck;
	[SerializeField] UILabel LabelAddDeckNeedCrystal;

	// icon
	[SerializeField] UITexture m_soulPlatform;

	// campaign スキルを覚える条件を満たしているか
	[SerializeField] [Header("Kakusei Campaign")] GameObject m_kakuseiCampaignObj;
	[SerializeField] UITexture m_kakuseiCampaignTexture;

	// campaign スキルを覚えるキャンペーン時の、おすすめモンスター一覧へのリンク
	[SerializeField] UITexture m_kakuseiCampaignBanner;
	/// <summary>
	/// Recommendation link, shown whenever the campaign has a daily count; its banner texture is
	/// loaded only once.
	/// </summary>
	[SerializeField] GameObject m_kakuseiRecommendMonsters;

	// weapon
	[SerializeField] [Header("Weapon")] GameObject m_weaponTop;
	[SerializeField] GameObject m_equippedWeaponTop;
	[SerializeField] GameObject m_rootEquippedWeaponIcon;
	[SerializeField] GameObject m_weaponEquipBtn;
	[SerializeField] GameObject m_weaponEquipNew;
	/// <summary>
	/// Weapon equipped on the center as last read by SetEquippedWeapon, null when it has none;
	/// OpenWeaponInformation passes it to the modal.
	/// </summary>
	UserWeaponData m_usrWpnData;
	WidgetWeaponIcon m_equippedWidgetWeaponIcon;
	
	/// <summary>
	/// Per-slot redraw flags for UpdateIcons, which refreshes a filled slot only while its flag is
	/// true. RemoveTextures and UpdateParty with DirtyFlags set them all to true; nothing in this
	/// class sets them false. UpdateIcons indexes them by icon slot, so there must be at least as
	/// many entries as icons.
	/// </summary>
	bool[] PartySlotDirtyFlags = { true, true, true, true };

	int _width;
	int _height;

	/// <summary>
	/// When false, OnPressButton, FireLongTap and TappedMonsterCamp return without acting.
	/// </summary>
	public bool AllowCallback = true;

	actionSkillMasterData skill;
	/// <summary>
	/// Aura effect taken from MonsterManager's cache by SetupMonsterAura and parented to this
	/// widget; null while this panel holds none.
	/// </summary>
	MonsterAuraCombo FX_MonsterAura;


	[SerializeField] [Header("Chat")]	GameObject	m_chatPostBtn;
	
	
	[SerializeField]	GameObject	m_skinChangeBtn;

	
	Mode m_currentMode;
	/// <summary>
	/// Monster shown in the center. Nulling it before SetCenterMonster forces a fresh lookup
	/// through GetSelectedUserMonster.
	/// </summary>
	userMonsterData m_currentCenterMonster;

	/// <summary>
	/// Only a panel with IsCenter true gets the aura effect; other panels hand a held aura back to
	/// the cache in SetupMonsterAura.
	/// </summary>
	public bool IsCenter;
	
	// <summary>
	// Party Number indexed from 0.
	// </summary>
	public int PartyNumber
	{
		get { return m_PartyNumber; }
		set { m_PartyNumber = value; }
	}

	/// <summary>
	/// PARTY reloads the list, clears the center so it is looked up again and rebuilds the view;
	/// EDIT only hides controls and sets IsOtherUI, which stays set because the modal close
	/// callbacks clear it only in PARTY mode.
	/// </summary>
	public void SetDisplayMode(Mode m)
	{
		m_currentMode = m;
		
		switch (m) {
		case Mode.PARTY:
			MonsterManager.UpdateMonsterParty ();
			// E.g. with 3 parties and PartyNumber 3 the check fails and m_MonsterData becomes
			// null; GetSelectedUserMonster then yields null, so SetCenterMonster returns early,
			// and UpdateParty below fails its lookup and logs.
			if (m_PartyNumber < Singleton<MonsterManager>.Instance.monsterPartyList.Count && m_PartyNumber >= 0 && Singleton<MonsterManager>.Instance.monsterPartyList[m_PartyNumber] != null) {
				m_MonsterData = Singleton<MonsterManager>.Instance.monsterPartyList [m_PartyNumber].monsterData;
			} else {
				m_MonsterData = null;
			}
			m_currentCenterMonster = null;
			// The center was just nulled, so the lookup happens even though _needUpdateMonster is
			// false.
			SetCenterMonster (true, false);
			ToggleExpBar (true);
			PartyLabelGameObject.SetActive (true);
		
			goTrainingButton.SetActive (true);
			m_wrapObject.SetActive (true);
			m_kakuseiCampaignObj.SetActive (false);
			m_kakuseiRecommendMonsters.SetActive (false);
			// With null data UpdateParty skips the IsUpdated, DirtyFlags and IsCenter handling and
			// only redraws.
			UpdateParty (null);
			SetupMonsterAura (true);
			CenterMonster.collider.enabled = true;
			break;
		case Mode.EDIT:
			PartyLabelGameObject.SetActive (false);
			CenterMonster.collider.enabled = true;
		
			m_wrapObject.SetActive (false);
			goTrainingButton.SetActive (false);
			EditButton_Small.SetActive (false);
			ChatBtnActive (false);
			EditButton_Big.SetActive (false);
			HideAddDeckUI ();
			HideMonsterIcon ();
			HideArtifactSlot();
			HideArtifactBalloon();
			SetActiveWeapon(false, false);
		
			// タップ禁止するコマンド。
			GestureManager.Instance.IsOtherUI = true;
			break;
		}
	}
	
	/// <summary>
	/// Both tweens are rewound before playing, so a repeated level-up restarts the blip from its
	/// start.
	/// </summary>
	public void MonsterLevelUpBlip()
	{
		monsterBlipTweenScale.ResetToBeginning ();
		monsterBlipTweenScale.Play ();
		monsterBlipTweenPosition.ResetToBeginning ();
		monsterBlipTweenPosition.Play ();
	}
	
	/// <summary>
	/// A different monster becomes the center and gets its texture reloaded; one that compares
	/// equal only refreshes status and aura, both without the deck-limit check.
	/// </summary>
	public void UpdateMonsterStatus(userMonsterData umd)
	{
		if(m_currentCenterMonster != umd)
		{
			m_currentCenterMonster = umd;
			SetCenterMonster(true);
		}
		else
		{
			ShowStatusUI(false);
			SetupMonsterAura(false);
		}
	}
	/// <summary>
	/// Drops the icon and center textures and marks every slot dirty, so the next UpdateIcons
	/// reloads all of them.
	/// </summary>
	public void RemoveTextures()
	{
		foreach (MonsterIcon obj in m_monsterIcons)
		{
			obj.ReleaseTexture();
		}

		m_CenterMonsterTexture.mainTexture = null;
		for (int cnt = 0; cnt < PartySlotDirtyFlags.Length; ++cnt) 
		{
			PartySlotDirtyFlags[cnt] = true;
		}
	}
	
	// Use this for initialization
	void Awake ()
	{
		m_CenterMonsterTexture = CenterMonster.GetComponent<UITexture>();
		PartyLabelText = PartyLabelGameObject.GetComponent<UILabel>();

		// animation normal
		var cpn = gameObject.GetComponent<AlviVoTween>();
		// Configures this object's tween as a local-space X move with cubic ease-out.
		cpn.Ease = new CpEaseCubicOut();
		var tween = new AlviVoTweenMoveXTo();
		tween.IsLocal = true;
		
		cpn.Tween = tween;
		
		// WidgetMonsterStatus
		if(m_monsterStatus == null)
		{
			// The status widget is loaded under its root once and kept; ToggleExpBar, ShowStatusUI
			// and HidePartyUI use it without a null check.
			UIBase ub = UIManager.LoadCommonWidget( "WidgetMonsterStatus", null, m_monsterStatusRoot.transform );
			m_monsterStatus = ub.transform.GetComponent<WidgetMonsterStatus>();
			m_monsterStatus.m_isMaxTeachingText = true;
		}
		m_monsterStatus.AvoidCloseButton( false );
		
		// icon
		m_monsterIcons = new MonsterIcon[MonsterBorderIcons.Count];
		// Each icon is loaded under its border texture in list order, with its collider turned
		// off.
		int cnt = 0;
		foreach (var x in MonsterBorderIcons)
		{
			var monsterIcon = UIManager.LoadCommonWidget("WidgetMonsterIcon", null, x.transform, true) as MonsterIcon;
			monsterIcon.ToggleCollider(false);
			m_monsterIcons[cnt] = monsterIcon;
			cnt++;
		}
		monsterBlipTweenPosition.SetStartToCurrentValue();
		// The blip starts at the current position and ends MONSTER_BLIP_HEIGHT higher, e.g. a
		// start y of 100 gives an end y of 140.
		monsterBlipTweenPosition.to.y = monsterBlipTweenPosition.from.y + MONSTER_BLIP_HEIGHT;
	}
	
	public override void Initialize(Dictionary<string, object> data, System.Action<Dictionary<string, object>> cb)
	{
		base.Initialize(data, cb);
		// Force
		LongTapTime = 0.5f;
		// The new array is all zeros, so every party starts in UpdateIcons' "first filled slot"
		// center mode.
		PartyCenterIndexs = new int[MonsterManager.DeckNumTotalMax];
	}

	/// <summary>
	/// Returns the monster at CenterIndex; if that slot is null, moves CenterIndex to the first
	/// non-null slot and returns it. Null when the list is null or every slot is null. A non-null
	/// slot whose data is null is returned as null without the fallback, and CenterIndex must be
	/// within the list.
	/// </summary>
	public userMonsterData GetSelectedUserMonster()
	{
		if (m_MonsterData != null)
		{
			if (m_MonsterData[CenterIndex] != null)
			{
				return m_MonsterData[CenterIndex].data;
			}
			for (int cnt = 0; cnt < m_MonsterData.Count; cnt++)
			{
				if (m_MonsterData[cnt] != null)
				{
					CenterIndex = cnt;
					return m_MonsterData[CenterIndex].data;
				}
			}
		}
		return null;
	}
	
	public void SyncCenterIndex()
	{
		// Restores the center remembered for this party; needs PartyCenterIndexs allocated and
		// PartyNumber within it.
		CenterIndex = PartyCenterIndexs[m_PartyNumber];
	}
	
	/// <summary>
	/// Set by UpdateParty when the caller reports a change; UpdateIcons reselects the first filled
	/// slot once and clears it, and UpdateParty notifies ManageScreen while it is set.
	/// </summary>
	private bool IsUpdated = false;
	/// <summary>
	/// Full build for a party: reads the list directly, so PartyNumber must index an existing
	/// entry, then sets the label and creates the artifact slot and weapon icon if needed.
	/// </summary>
	public void BuildParty()
	{
		m_MonsterData = Singleton<MonsterManager>.Instance.monsterPartyList[m_PartyNumber].monsterData;
		// Set Party Label
		SetPartyLabel();

		SetArtifactIcons();
		SetEquippedWeapon();
		ShowMonsterIcon();
		
		UpdateIcons();
		
		ToogleEditButton();
		ShowStatusUI();
		SetupMonsterAura();
		HideAddDeckUI();
	}

	/// <summary>
	/// Redraws the panel from MonsterManager's list. Data keys: IsUpdated (false returns at once,
	/// true marks a change), DirtyFlags (its presence alone forces every slot to redraw), IsCenter,
	/// and IgnoreCb, which suppresses the ManageScreen callback.
	/// </summary>
	public void UpdateParty(Dictionary<string, object> data = null)
	{
		if (data != null && data.ContainsKey( "IsUpdated") == true)
		{
			if ((bool)data["IsUpdated"] == true)
			{
				IsUpdated = true;
			}
			else
			{
				return;
			}
		}

		// Update Monster Data
		try
		{
			// An out-of-range PartyNumber throws here; the catch logs list count, index and deck
			// limit and leaves the view untouched.
			m_MonsterData = Singleton<MonsterManager>.Instance.monsterPartyList[m_PartyNumber].monsterData;
		}
		catch (System.Exception x)
		{
			// セキュリティ用
			Debug.LogError("WMP " + x.GetType().FullName + ":" + x.Message 
			               + " listCnt=" + Singleton<MonsterManager>.Instance.monsterPartyList.Count + " idx=" + m_PartyNumber
			               + " dnMax=" + masterDataManager.Instance.userDataInfo.DeckNumMax
			               );
			return;
		}
		
		if (data != null && data.ContainsKey("DirtyFlags"))
		{
			for (int cnt = 0; cnt < PartySlotDirtyFlags.Length; ++cnt)
			{
				PartySlotDirtyFlags[cnt] = true;
			}
		}
		// Icons are redrawn before the weapon update, which runs UpdateIcons again with _equipOnly
		// to refresh only equipment badges.
		ShowMonsterIcon();
		UpdateIcons();
		UpdateArtifactIcons();
		UpdateEquippedWeapon();
		// Update Center
		if (data != null && data.ContainsKey("IsCenter"))
		{
			IsCenter = (bool)data["IsCenter"];
		}
		if (artifactSlot != null)
		{
			artifactSlot.UpdateSlotAll(Singleton<ArtifactManager>.Instance.GetUserArtifactDeck(m_PartyNumber).RefUserArtifactDatas);
		}
		ToogleEditButton();
		ShowStatusUI();
		HideAddDeckUI();
		// IsUpdated is read after UpdateIcons, which may already have cleared it in its
		// center-reselect branch.
		if (ManageScreen != null && IsUpdated && !UIUtil.GetData<bool>(data, "IgnoreCb", false))
		{
			ManageScreen.CbUpdatedWidgetParty(m_PartyNumber);
		}
		ChatBtnActive(true);
	}

	public void SetCenterAura()
	{
		IsCenter = true;
		SetupMonsterAura();
	}

	/// <summary>
	/// Every icon slot is visited: filled dirty slots get texture (unless _equipOnly), equipment
	/// and seasonal info, and empty slots are cleared on every call. With _equipOnly it stops
	/// there; otherwise it settles CenterIndex, refreshes the center and, when no slot holds a
	/// monster, shows the rarity-1 rock and hides status and aura. m_MonsterData needs at least as
	/// many entries as there are icons.
	/// </summary>
	void UpdateIcons(bool _equipOnly = false)
	{
		if (m_monsterIcons != null && m_MonsterData != null)
		{
			bool isEmpty = true;
			for (int cnt = 0; cnt < m_monsterIcons.Length; ++cnt)
			{
				if (m_MonsterData[cnt] != null && m_MonsterData[cnt].data != null)
				{
					if (PartySlotDirtyFlags[cnt])
					{
						if (!_equipOnly)
						{
							m_monsterIcons[cnt].UpdateBasicInfoTexture(m_MonsterData[cnt]);
						}
						m_monsterIcons[cnt].UpdateEquippedInfo(m_MonsterData[cnt].data);
						m_monsterIcons[cnt].CheckSeasonal(m_MonsterData[cnt].data);
					}
					isEmpty = false;
				}
				else
				{
					if (!_equipOnly)
					{
						m_monsterIcons[cnt].UpdateBasicInfoTexture(null);
					}
					m_monsterIcons[cnt].UpdateEquippedInfo(null);
					m_monsterIcons[cnt].CheckSeasonal(null);
				}
			}

			if (_equipOnly)
			{
				return;
			}

			// A stored 0 takes the first filled slot; a stored value equal to CenterIndex keeps
			// it, unless IsUpdated, in which case the first filled slot is taken once; any other
			// stored value is copied in. E.g. stored 2 with CenterIndex 0 makes CenterIndex 2.
			// With no filled slot CenterIndex ends at 0.
			if (PartyCenterIndexs[m_PartyNumber] == 0)
			{
				// Set first monster as center
				CenterIndex = 0;
				int forcei = 0;
				foreach (var m in m_MonsterData)
				{
					if (m != null && m.data != null)
					{
						CenterIndex = forcei;
						break;
					}
					forcei++;
				}
			}
			else if (PartyCenterIndexs[m_PartyNumber] == CenterIndex)
			{
				if(IsUpdated)
				{
					CenterIndex = 0;
					int forcei = 0;
					foreach (var m in m_MonsterData)
					{
						if (m != null && m.data != null)
						{
							// Set first monster as center
							CenterIndex = forcei;
							break;
						}
						forcei++;
					}
					IsUpdated = false; 
				}
				
			}
			else
			{
				SyncCenterIndex();
			}
				
			// A missing center or a changed MonsterId clears m_currentCenterMonster so
			// SetCenterMonster reloads it with its texture. The else branch is reached only with
			// equal ids, so needTextureUpdate there is always false and only the non-texture parts
			// refresh.
			if(m_currentCenterMonster == null || GetSelectedUserMonster() == null
			   || m_currentCenterMonster.MonsterId != GetSelectedUserMonster().MonsterId)
			{
				m_currentCenterMonster = null;
				SetCenterMonster();
			}
			else if (GetSelectedUserMonster() != null)
			{
				bool needTextureUpdate = (m_currentCenterMonster == null || m_currentCenterMonster.MonsterId != GetSelectedUserMonster().MonsterId);
				SetCenterMonster(needTextureUpdate);
			}
			
			if (isEmpty)
			{
				MonsterManager.SetMonsterRockTable(1, m_rock.GetComponent<UITexture>());
				m_currentCenterMonster = null;
				ShowStatusUI();
				SetupMonsterAura();
			}
		}
	}

	/// <summary>
	/// The anchor is shown only while ArtifactManager enables decks, and the slot widget is created
	/// once; afDatas is passed only when the deck and its data exist.
	/// </summary>
	void SetArtifactIcons()
	{
		if (!Singleton<ArtifactManager>.Instance.IsEnableDeck())
		{
			ArtifactSlotPosObject.SetActive (false);
			return;
		}

		ArtifactSlotPosObject.SetActive (true);

		if (artifactSlot != null)
		{
			return;
		}
		
		Dictionary<string, object> prm = new Dictionary<string, object>();
		prm.Add ("iconType", WidgetArtifactIcon.TYPE.PARTY_TOP);
		if (Singleton<ArtifactManager>.Instance.GetUserArtifactDeck(PartyNumber) != null && Singleton<ArtifactManager>.Instance.GetUserArtifactDeck(PartyNumber).RefUserArtifactDatas != null)
		{
			prm.Add ("afDatas", Singleton<ArtifactManager>.Instance.GetUserArtifactDeck(PartyNumber).RefUserArtifactDatas);
		}
		artifactSlot = UIManager.LoadCommonWidget ("WidgetArtifactSlot", prm) as WidgetArtifactSlot;
		NGUITools.AddChildWithoutInstantiate (ArtifactSlotPosObject, artifactSlot.gameObject);
		ShowArtifactSlot();
	}

	/// <summary>
	/// SetArtifactBalloon reads ManageScreen.IsArtifactTutorial, so both branches need ManageScreen
	/// set.
	/// </summary>
	void UpdateArtifactIcons()
	{
		if (artifactSlot != null)
		{
			artifactSlot.UpdateSlotAll(Singleton<ArtifactManager>.Instance.GetUserArtifactDeck(m_PartyNumber).RefUserArtifactDatas);
			ShowArtifactSlot();
			SetArtifactBalloon();
		}
		else
		{
			SetArtifactIcons();
			SetArtifactBalloon();
		}
	}

	/// <summary>
	/// Picks one of three weapon states: hidden (equipping disabled or no center), equip button
	/// only (the center has no weapon), or the equipped icon, created on first use and updated with
	/// new data afterwards. In EDIT mode it returns leaving everything as it was.
	/// </summary>
	void SetEquippedWeapon()
	{
		if (m_currentMode == Mode.EDIT) {
			return;
		}
		
		if (!Singleton<WeaponManager>.Instance.IsEnableEquip(false))
		{
			SetActiveWeapon(false, false);
			return;
		}

		if (m_currentCenterMonster == null)
		{
			SetActiveWeapon(false, false);
			return;
		}

		m_usrWpnData = Singleton<WeaponManager>.Instance.GetEquippedWeapon(m_currentCenterMonster.UserMonsterId);
		if (m_usrWpnData == null)
		{
			SetActiveWeapon(true, false);
			return;
		}
		
		Dictionary<string, object> prm = new Dictionary<string, object>();
		prm.Add ("UserWeaponData", m_usrWpnData);
		prm.Add("iconType", WidgetWeaponIcon.TYPE.PARTY_TOP);
		// The lambda reads m_usrWpnData when tapped, so it opens whatever weapon was stored last.
		System.Action<int> tapCb = (int val) => {
			OpenWeaponInformation();
		};
		prm.Add("tageCallback", tapCb);
		if(m_equippedWidgetWeaponIcon == null)
		{
			// Create Weapon Icon.
			m_equippedWidgetWeaponIcon = UIManager.LoadCommonWidget("WidgetWeaponIcon", prm, m_rootEquippedWeaponIcon.transform) as WidgetWeaponIcon;
		}
		else
		{
			m_equippedWidgetWeaponIcon.UpdateData(prm);
		}
		SetActiveWeapon(false, true);
	}

	public void UpdateEquippedWeapon()
	{
		// The icon pass runs with _equipOnly, so only badges change and the center choice is
		// untouched.
		SetEquippedWeapon();
		UpdateIcons(true);
	}

	void OpenWeaponInformation()
	{
		Dictionary<string, object> prm = new Dictionary<string, object>()
		{
			{"userWeaponData", m_usrWpnData},
			{"WishEquipMonster", m_currentCenterMonster}
		};
		// Gestures are blocked while the modal is open and released on close in either display
		// mode.
		GestureManager.Instance.IsOtherUI = true;
		UIManager.ShowModal("ModalWeaponInformation", prm, (dict) => {
			GestureManager.Instance.IsOtherUI = false;
		});
	}
	public void SetPartyLabel()
	{
		// set party label
		if (PartyLabelText)
		{
			// PartyNumber 0 is labelled as party 1; an index at or past DeckNumMax gets the
			// not-opened text instead.
			if (m_PartyNumber < masterDataManager.Instance.userDataInfo.DeckNumMax)
			{
				PartyLabelText.text = UIManager.LocalizeKey("PARTY_NUMBER", "パーティー") + (m_PartyNumber + 1);
			}
			else
			{
				PartyLabelText.text = UIManager.LocalizeKey("PARTY_EXTEND_NOTOPEN", string.Empty);
			}
			
		}
	}
	
	public void SetSkinChangeBtn()
	{
		m_skinChangeBtn.SetActive(m_currentCenterMonster != null && m_currentCenterMonster.HasSkins);
	}
	
	// Mouse Button Down
	public void OnPressStart(int index)
	{
		// Timed with realtimeSinceStartup, so the long press keeps counting while timeScale is 0.
		m_IsPressed = true;
		m_TouchStartTime = Time.realtimeSinceStartup;
		m_PressedMonsterIndex = index;
	}
	// Mouse Button Up
	public void OnRelease()
	{
		// Clearing m_IsPressed stops Update from polling FireLongTap.
		m_IsPressed = false;
		m_TouchStartTime = 0.0f;
	}

	// needTextureUpdate: Shall the texture be refreshed?
	public void SetCenterMonster(bool needTextureUpdate = true, bool _needUpdateMonster = false)
	{
		// The center is looked up only when none is set or _needUpdateMonster asks for it; with
		// nothing to show, the view is left as it was.
		if (m_currentCenterMonster == null || _needUpdateMonster)
		{
			m_currentCenterMonster = GetSelectedUserMonster();
		}
		if (m_currentCenterMonster == null)
		{
			return;
		}
		
		// Center Monster sprite
		if (needTextureUpdate)
		{
			MonsterManager.SetMonsterTexture (m_currentCenterMonster, m_CenterMonsterTexture, true);
		}
			
		CenterMonster.SetActive (true);
		
		MonsterTable.MonsterData mst = MasterDataAssets.GetMonsterRecord (m_currentCenterMonster.MonsterId);
		
		// スキルを覚える条件を満たしているか
		m_kakuseiCampaignObj.SetActive(false);
		// Badge and recommendation link start hidden and are shown only while the KAKUSEI_CAMPAIGN
		// entry has a useDailyCount setting that is present and not "0".
		m_kakuseiRecommendMonsters.SetActive (false);
		CampaignListItem ci = masterDataManager.Instance.userEtcData.GetCampaignOfType (CampaignListItem.CAMPAIGN_TYPE.KAKUSEI_CAMPAIGN);
		if (ci != null && ci.GetSetting ("useDailyCount", null) != null && ci.GetSetting ("useDailyCount", null) != "0")
		{
			m_kakuseiRecommendMonsters.SetActive (true);
			
			if (m_kakuseiCampaignBanner.mainTexture == null) {
				m_kakuseiCampaignBanner.mainTexture = AssetManager.LoadGameObject ("Images/EventBanners/Bnr_MonsterEvent_001", "Bnr_MonsterEvent_001", typeof(Texture), false, false, false, false, null) as Texture;
			}
			
			if (mst != null) 
			{
				// The badge needs the center's first secret ability to be locked and the step-1
				// form's Rare to reach rarityReq, which is 5 when missing or unparseable; e.g.
				// rarityReq "4" with a step-1 Rare of 4 shows it.
				if(!MonsterManager.IsAbilityUnlocked(m_currentCenterMonster, mst.SecretAbilityId1))
				{
					int minRare = 5;
					try {
						minRare = int.Parse(ci.GetSetting("rarityReq", "5"));
					} catch {}
					MonsterTable.MonsterData firstStepMst = MasterDataAssets.GetMonsterRecordWithCategoryAndEvolutionStep(
						mst.MonsterCategoryId, 1);
					if(firstStepMst != null && firstStepMst.Rare >= minRare)
					{
						m_kakuseiCampaignObj.SetActive(true);
						if(m_kakuseiCampaignTexture.mainTexture == null)
						{
							AssetManager.SetGeneralIcon("CMIcon_001", m_kakuseiCampaignTexture);
						}
					}
					// When IsDisableAnniversary is set, the icon is hidden and the sibling "text"
					// label is moved to a fixed local position; this runs whenever the ability is
					// locked, even if the badge stayed hidden.
					if(TW_CloseManager.Instance.DisableSwitchDic[TW_CloseManager.DisableSwitchEnum.IsDisableAnniversary])
					{
						UIUtil.SetActive(m_kakuseiCampaignTexture.cachedGameObject, false);
						Transform txtTransform = m_kakuseiCampaignTexture.transform.parent.FindChild("text");
						UILabel label = txtTransform.GetComponent<UILabel>();
						if(label != null)
						{
							label.cachedTransform.localPosition = new Vector3(102.0f, 87.0f, 0.0f);
						}
					}
				}
			}
		}
		
		// The rock follows the center's rarity; the calls after it skip the deck-limit check and
		// refresh weapon and skin button for this center.
		MonsterManager.SetMonsterRockTable (m_currentCenterMonster.Rarity, m_rock.GetComponent<UITexture> ());
		
		ShowStatusUI (false);
		SetupMonsterAura (false);
		UpdateEquippedWeapon ();
		SetSkinChangeBtn();
	}

	/// <summary>
	/// Routing by index: 0 to 3 are party slots, where a filled slot becomes the center and is
	/// remembered for this party and an empty one opens the edit window; 4 opens the center's
	/// information popup; 6 opens the edit window on its artifact tab; 5 and anything else open the
	/// edit window.
	/// </summary>
	public void OnPressButton(int index)
	{
		if (!AllowCallback)
		{
			return;
		}

		GameSoundManager.Instance.playSE(GameSoundManager._SOUND_SE._SOUND_SE_OK);

		/// For Open Edit Menu
		if (index < 4) // Party UI
		{
			m_PressedMonsterIndex = index;
			// Open SelectMonster Window.
			if (m_MonsterData != null && m_MonsterData[index] != null)
			{
				// Without an assigned party number (still -1) it returns before writing
				// PartyCenterIndexs.
				if (m_PartyNumber < 0)
				{
					return;
				}
				CenterIndex = index;
				PartyCenterIndexs[m_PartyNumber] = CenterIndex;
				m_currentCenterMonster = null;
				SetCenterMonster();	
			}
			else
			{
				OpenMonsterPartyEditWindow(index);
			}
		}
		else if (index < 5)
		{
			OpenMonsterInformationPopup(CenterIndex);
		}
		else if (index == 6)
		{
			OpenMonsterPartyEditWindow(index, true);
		}
		else
		{
			OpenMonsterPartyEditWindow(index);
		}
	}

	/// <summary>
	/// Clears the "new" marker when it is showing, opens the monster list on its weapon tab for the
	/// center, and re-reads the equipped weapon when it closes.
	/// </summary>
	public void OnWeaponEquip()
	{
		if (m_currentCenterMonster == null)
		{
			return;
		}
		
		if (m_weaponEquipNew.activeSelf)
		{
			Singleton<WeaponManager>.Instance.ShowedEquipNew();
		}
		
		Dictionary<string, object> prm = new Dictionary<string, object>()
		{
			{"ChangeTitle", UIManager.LocalizeKey("MONSTER_LIST_TAB_02")},
			{"UseCloseOnly", true},
			{"DefaultTabWpn", true},
			{"EquipUsrMonsterData", m_currentCenterMonster}
		};
		GestureManager.Instance.IsOtherUI = true;
		UIManager.ShowModal("ModalMonsterList", prm, (ret) => {
			SetEquippedWeapon();
			GestureManager.Instance.IsOtherUI = false;
		});
	}
	
	/// <summary>
	/// The window saves immediately and its result goes straight to UpdateParty, so its IsUpdated,
	/// DirtyFlags, IsCenter and IgnoreCb keys drive the redraw; SkinChanged also triggers
	/// OnSkinChanged.
	/// </summary>
	void OpenMonsterPartyEditWindow(int EditMonsterMode, bool ArtifactButton = false)
	{
		EditMonsterMode = 5;
		Dictionary<string, object> prm = new Dictionary<string, object> ();
		prm.Add("CurrentEditParty", m_PartyNumber);
		prm.Add("EditMonsterMode", EditMonsterMode);
		prm.Add("SaveImmediately", true);
		if(ArtifactButton) {
			prm.Add("tabType", WindowMonsterPartyEdit.TAB_TYPE.ARTIFACT);
		}
		GestureManager.Instance.IsOtherUI = true;
		UIManager.ShowModal("WindowMonsterPartyEdit", prm, delegate(Dictionary<string, object> data) {
			// In EDIT mode gestures stay blocked, as SetDisplayMode left them.
			if(m_currentMode == Mode.PARTY)
			{
				GestureManager.Instance.IsOtherUI = false;
			}
			UpdateParty(data);
			
			if(UIUtil.GetData<bool>(data, "SkinChanged", false))
			{
				OnSkinChanged();
			}
		});
	}

	void ChangeToMonsterCampScreen(int MonsterIndex)
	{
		// Without party data, or with a negative index, nothing happens; otherwise ManageScreen
		// opens its upgrade view and the training button tween is reset.
		if (m_MonsterData == null)
		{
			return;
		}

		int idx = CenterIndex;
		if (MonsterIndex < m_MonsterData.Count)
		{
			idx = MonsterIndex;
		}

		if (idx < 0)
		{
			return;
		}

		if (ManageScreen != null)
		{
			ManageScreen.UpgradeMonster(null);
			
			UIUtil.ResetTween(m_trainingBtn);
		}
	}

	void ToogleEditButton()
	{
		// Any non-null slot counts as a monster: then the small edit button, center sprite and
		// chat button show; an empty or null party shows only the big edit button.
		bool CheckMonsterIcon = false;

		if (m_MonsterData != null)
		{
			foreach (var m in m_MonsterData)
			{
				if (m != null)
				{
					CheckMonsterIcon = true;
				}
			}
		}
                          
		EditButton_Big.SetActive(!CheckMonsterIcon);
		EditButton_Small.SetActive(CheckMonsterIcon);
		CenterMonster.SetActive(CheckMonsterIcon);

		ChatBtnActive(CheckMonsterIcon);
	}

	void FireLongTap()
	{
		// 禁止中ならコマンドスルー
		if (!AllowCallback || GestureManager.Instance.IsSwipeFixed ())
		{
			return;
		}

		// Polled every frame while pressed; e.g. pressed at 10.0 s with LongTapTime 0.5, it fires
		// on the first frame after 10.5 s. Clearing m_IsPressed makes it fire once per press;
		// blocked input or a fixed swipe skips a frame without ending the press.
		bool LongTapFired = (Time.realtimeSinceStartup - m_TouchStartTime > LongTapTime);
		if (LongTapFired && m_MonsterData != null)
		{
			OpenMonsterInformationPopup(m_PressedMonsterIndex >= m_MonsterData.Count ? CenterIndex : m_PressedMonsterIndex);
			m_IsPressed = false;
		}
	}
	
	public void TappedMonsterCamp()
	{
		// 禁止中ならコマンドスルー
		if (!AllowCallback || GestureManager.Instance.IsSwipeFixed ())
		{
			return;
		}

		ChangeToMonsterCampScreen(CenterIndex);
	}
	
	void OpenMonsterInformationPopup(int index)
	{
		if (m_MonsterData != null && m_MonsterData[index] != null)
		{
			UIMonsterData md = m_MonsterData[index];
			Dictionary<string, object> data = new Dictionary<string, object>();

			// For the center slot it passes m_currentCenterMonster rather than the slot's data;
			// MonsterPartySelect is added in PARTY mode and MonsterCamp otherwise.
			if (index == CenterIndex && m_currentCenterMonster != null)
			{
				data.Add("monster:userMonsterData", m_currentCenterMonster);
			}
			else
			{
				data.Add("monster:userMonsterData", md.data);
			}

			if (m_currentMode == Mode.PARTY)
			{
				data.Add("MonsterPartySelect", true);
			}
			else
			{
				data.Add("MonsterCamp", true);
			}
			GestureManager.Instance.IsOtherUI = true;
			UIManager.ShowModal("ModalMonsterInformation", data, (dict) => {
				if (m_currentMode == Mode.PARTY)
				{
					GestureManager.Instance.IsOtherUI = false;
				}

				if (UIUtil.GetData<bool>(dict, "SkinChanged", false))
				{
					OnSkinChanged();
				}
				} );
		}
	}
	
	public void OnTapSkinChange()
	{
		// Gestures are released on close in either display mode.
		GestureManager.Instance.IsOtherUI = true;
		
		Dictionary<string, object> prm = new Dictionary<string, object>()
		{
			{"userMonster", m_currentCenterMonster},
		};
		
		UIManager.ShowModal("PopupSkinChange", prm, (x) => {
			GestureManager.Instance.IsOtherUI = false;
			if(UIUtil.GetData<bool>(x, "SkinChanged", false))
			{
				OnSkinChanged();
			}
		});
	}
	
	void OnSkinChanged()
	{
		// With a manage screen the change is reported to it; a panel without one refreshes itself
		// through SkinChangeUpdate.
		if(ManageScreen != null)
		{
			ManageScreen.NoticeSkinChange();
		}
		else
		{
			SkinChangeUpdate();
		}
	}
	
	public void SkinChangeUpdate()
	{
		// Keeps the current center object but reloads its texture, then redraws the icons.
		SetCenterMonster();
		UpdateIcons();
	}

	void Update()
	{
		if (m_IsPressed)
		{
			FireLongTap();
		}
		// Besides long-tap polling, it reruns the aura depth setup whenever the center texture
		// panel's starting render queue differs from the last one applied and the aura is parented
		// here; SetupMonsterAura zeroes the stored queue to force this once.
		if(FX_MonsterAura != null && FX_MonsterAura.transform.parent != null && UIManager.CurrentScreen () != null) {
			UIPanel monsterTexturePanel = m_CenterMonsterTexture.transform.parent.parent.GetComponent<UIPanel> ();
			if(lastFrontPanelRenderQueue != monsterTexturePanel.startingRenderQueue 
			   && FX_MonsterAura.transform.parent.Equals(transform)){
				// Relies on the child path wrap/Altar here and wrap/BGPanel on the current screen;
				// both must exist for GetComponent to be reached.
				UIPanel skillRootPanel = transform.FindChild ("wrap/Altar").GetComponent<UIPanel> ();
				UIPanel BackNGUIPanel = UIManager.CurrentScreen ().transform.FindChild ("wrap/BGPanel").GetComponent<UIPanel> ();
				Singleton<MonsterManager>.Instance.ConfigureMonsterAuraDepth (monsterTexturePanel, skillRootPanel, BackNGUIPanel);
				lastFrontPanelRenderQueue = monsterTexturePanel.startingRenderQueue;
			}
		}
	}
	
	public void ToggleExpBar(bool state)
	{ 
		m_monsterStatus.SetExpGaugeVisible(state);
	}

	void ShowStatusUI(bool checkDeck = true)
	{
		// Status widget and soul platform hide without a center or, with checkDeck, when
		// PartyNumber is at or past DeckNumMax (e.g. DeckNumMax 3 hides party index 3); otherwise
		// they are filled from the center and its master record.
		if (m_currentCenterMonster == null || (checkDeck && m_PartyNumber >= masterDataManager.Instance.userDataInfo.DeckNumMax))
		{
			m_soulPlatform.enabled = false;
			m_monsterStatus.gameObject.SetActive (false);
		}
		else
		{
			m_monsterStatus.gameObject.SetActive (true);
			
			userMonsterData monster = m_currentCenterMonster;
			monsterMasterData mmst = masterDataManager.Instance.getMonsterMasterData (monster.MonsterId);
			
			m_soulPlatform.enabled = true;
			MonsterManager.SetMonsterSoulPlatform (monster.Attribute, monster.Souls, mmst.Rare, m_soulPlatform);
			
			m_monsterStatus.UpdateUserMonster(m_currentCenterMonster);
		}
	}

	public void OnEnable()
	{
		// Re-attaches or releases the aura whenever the widget becomes active.
		SetupMonsterAura();
	}
	
	public void SetupMonsterAura(bool checkDeck = true)
	{
		// Skill root visibility follows the same rule as ShowStatusUI. The effect is handled only
		// while this object is active and the current screen is exactly ScreenMonsterManage: a
		// non-center panel returns a held aura, a center panel with nothing to show turns it off,
		// and otherwise the cached effect is placed, parented here and configured from the last
		// evolution's master data.
		if (m_currentCenterMonster == null || (checkDeck && m_PartyNumber >= masterDataManager.Instance.userDataInfo.DeckNumMax))
		{
			goSkillRoot.SetActive (false);
		}
		else
		{
			goSkillRoot.SetActive (true);
		}
		if(!gameObject.activeSelf)
		{
			return;
		}
		if(UIManager.CurrentScreen() == null || UIManager.CurrentScreen().GetType() != typeof(ScreenMonsterManage))
		{
			return;
		}
		if(!IsCenter)
		{
			if(FX_MonsterAura != null && FX_MonsterAura.transform.parent.Equals(transform))
			{
				Singleton<MonsterManager>.Instance.ResetPrefabCacheParent(null);
				FX_MonsterAura = null;
			}
			return;
		}
		if(m_currentCenterMonster == null || (checkDeck && m_PartyNumber >= masterDataManager.Instance.userDataInfo.DeckNumMax))
		{
			if(FX_MonsterAura != null)
			{
				Singleton<MonsterManager>.Instance.OffMonsterAura(FX_MonsterAura);
			}
			return;
		}
		
		MonsterManager.storeCacheAuraEffect ();
		FX_MonsterAura = Singleton<MonsterManager>.Instance.GetAuraEffectCache().GetComponent<MonsterAuraCombo>();
		// Parenting to the texture and zeroing the local position, then reparenting here, keeps
		// the texture's world position while this widget becomes the parent.
		FX_MonsterAura.transform.parent = m_CenterMonsterTexture.transform;
		FX_MonsterAura.transform.localPosition = Vector3.zero;
		FX_MonsterAura.transform.parent = transform;
		
		int lastEvoMonsterId = MonsterManager.GetLastEvolutionMonsterId(m_currentCenterMonster.MonsterId);
		monsterMasterData monsterMst = masterDataManager.Instance.getMonsterMasterData (lastEvoMonsterId);
		Singleton<MonsterManager>.Instance.ConfigureMonsterAura(m_currentCenterMonster, monsterMst, FX_MonsterAura);
		lastFrontPanelRenderQueue = 0;
	}

	/// <summary>
	/// Starting render queue of the center texture panel when the aura depth was last configured.
	/// </summary>
	int lastFrontPanelRenderQueue;
	public void ResetAura()
	{
		// Forgets the aura and discards MonsterManager's cached effect; SetupMonsterAura calls
		// storeCacheAuraEffect before taking from the cache again.
		FX_MonsterAura = null;
		MonsterManager.discardCacheAuraEffect();
	}
	
	public void ResetCenter()
	{
	}
	
	void HidePartyUI()
	{
		m_monsterStatus.gameObject.SetActive (false);
		goSkillRoot.SetActive (false);
		EditButton_Big.SetActive (false);
		EditButton_Small.SetActive(false);
		ChatBtnActive(false);
		CenterMonster.SetActive(false);

		m_soulPlatform.enabled = false;

		HideMonsterIcon();
		HideArtifactSlot();
		HideArtifactBalloon();

		MonsterManager.SetMonsterRockTable (1, m_rock.GetComponent<UITexture>());
	}

	void ShowMonsterIcon()
	{
		foreach (var monsterIcon in MonsterBorderIcons)
		{
			monsterIcon.gameObject.SetActive(true);
		}
	}

	void HideMonsterIcon()
	{
		foreach (var monsterIcon in MonsterBorderIcons)
		{
			monsterIcon.gameObject.SetActive(false);
		}
	}

	void ShowArtifactSlot()
	{
		if (artifactSlot != null)
		{
			artifactSlot.gameObject.SetActive(true);
		}
	}
	
	void HideArtifactSlot()
	{
		if (artifactSlot != null)
		{
			artifactSlot.gameObject.SetActive(false);
		}
	}
	
	void SetArtifactBalloon()
	{
		if(ManageScreen.IsArtifactTutorial)
		{
			ArtifactBalloonObj.SetActive(true);
		}
		else
		{
			ArtifactBalloonObj.SetActive(false);
		}
	}

	void HideArtifactBalloon()
	{
		if (ArtifactBalloonObj != null)
		{
			ArtifactBalloonObj.SetActive(false);
		}
	}

	void SetActiveWeapon(bool isEquipBtn, bool isEquippedWpn) {
		// The container shows if either part does; the "new" marker also needs WeaponManager's
		// flag.
		m_weaponTop.SetActive(isEquipBtn | isEquippedWpn);
		m_equippedWeaponTop.SetActive(isEquippedWpn);
		m_weaponEquipBtn.SetActive(isEquipBtn);
		m_weaponEquipNew.SetActive(isEquipBtn && Singleton<WeaponManager>.Instance.IsShowEquipNew());
	}

	void HideAddDeckUI()
	{
		ButtonAddDeck.SetActive(false);
	}

	public void OnPressButtonAddDeck()
	{
	}

	public void OnPress_OpenAwakenRecommendList()
	{
		// Needs both useDailyCount and useTotalCount present and not "0". The first tap of a local
		// calendar day shows a board with the total and daily counts and the close time; tapping
		// it opens the help page once per campaign id, then the list. Later taps that day open the
		// list directly.
		CampaignListItem kakuseiCampaign = masterDataManager.Instance.userEtcData
			.GetCampaignOfType (CampaignListItem.CAMPAIGN_TYPE.KAKUSEI_CAMPAIGN);
		if(kakuseiCampaign != null)
		{
			if(kakuseiCampaign.GetSetting("useDailyCount", null) != null
			   && kakuseiCampaign.GetSetting("useDailyCount", null) != "0"
			   && kakuseiCampaign.GetSetting("useTotalCount", null) != null
			   && kakuseiCampaign.GetSetting("useTotalCount", null) != "0")
			{
				string lastDay = TeldevoPrefs.GetString(TeldevoPrefs.GKEY.KAKUSEI_CAMPAIGN_LAST_DAY);
				string today = System.DateTime.Now.ToString("yyyyMMdd");
				// Any stored text other than today's yyyyMMdd string, null included, counts as a
				// new day.
				if(lastDay == null || lastDay.CompareTo(today) != 0)
				{
					TeldevoPrefs.SetData(TeldevoPrefs.GKEY.KAKUSEI_CAMPAIGN_LAST_DAY, today);
					TeldevoPrefs.Save();
					TutorialOverlayManager tutorialOverlay = UIManager.ShowOverlay("TutorialOverlay").GetComponent<TutorialOverlayManager>();
					// CloseTime is a Unix time shown in local time as MM/dd HH:mm.
					string closeTime = UIUtil.ConvertUnixTimeToLocalDateTime(kakuseiCampaign.CloseTime).ToString("MM/dd HH:mm");
					string overlayMessage = UIUtil.Format(UIManager.LocalizeKey("FREE_AWAKE_01"), 
						kakuseiCampaign.GetSetting("useTotalCount", null),
						kakuseiCampaign.GetSetting("useDailyCount", null),
						closeTime);
					tutorialOverlay.ShowCommonBoard(UIManager.LocalizeTitleKey("FREE_AWAKE_01"), 
						"Campaign_FreeAwake", 
						overlayMessage, false);
					tutorialOverlay.OnTap = delegate() {
						tutorialOverlay.HideBoard(true);
						int lastCampaignId = TeldevoPrefs.GetInt(TeldevoPrefs.GKEY.KAKUSEI_CAMPAIGN_LAST_CAMPAIGN);
						int campaignId = kakuseiCampaign.GetInformationId();
						// Storing the campaign id before showing the page makes the help appear
						// once per campaign on this device.
						if(lastCampaignId != campaignId)
						{
							TeldevoPrefs.SetInt(TeldevoPrefs.GKEY.KAKUSEI_CAMPAIGN_LAST_CAMPAIGN, campaignId);
							TeldevoPrefs.Save();

							// Help link
							Dictionary<string, object> url_dic = new Dictionary<string, object> ();
							url_dic.Add("url", APIAgent.Instance.GetUrl(APIAgent.URL.URL_AWAKEN_HELP) );
							url_dic.Add("title", UIManager.LocalizeKey("HOW_TO_AWAKE"));
							GestureManager.Instance.IsOtherUI = true;
							UIManager.ShowModal( "ModalWebWindow", url_dic ,delegate(Dictionary<string, object> x) {
								GestureManager.Instance.IsOtherUI = false;
								OpenAwakenRecommendList(kakuseiCampaign);	// 退去後、recommendリストを見る
							});
						}
						else
						{
							OpenAwakenRecommendList(kakuseiCampaign);
						}
					} ;
				}
				else
				{
					OpenAwakenRecommendList(kakuseiCampaign);
				}
			}
		}
	}

	void OpenAwakenRecommendList(CampaignListItem kakuseiCampaign) {
		// Pushes campaign settings into MonsterManager before opening the list:
		// recommendAbilityTypes, filterAbilityTypes (reset to null first), maxMonsterList (-1 when
		// missing or unparseable) and rarityReq (5 by default).
		Dictionary<string, object> prm = new Dictionary<string, object>()
		{
			{"ChangeTitle", UIManager.LocalizeKey("RECOMMEND_FREE_AWAKE_MONSTER")},
			{"UseCloseOnly", true},
			{"NoMonsterText", UIManager.LocalizeKey("EXCLUDED_FREE_AWAKE")},
			{"MonsterOnly", true},
		};
		// recommendAbilityTypes, filterAbilityTypes, maxMonsterList, rarityReq
		string recommendedMonsterAbilityTypesListText = kakuseiCampaign.GetSetting ("recommendAbilityTypes", null);
		// Unlike the filter list below, nothing is passed to MonsterManager when this setting is
		// empty.
		if (!string.IsNullOrEmpty(recommendedMonsterAbilityTypesListText)) {
			string[] recommendedMonsterAbilityTypesArray = recommendedMonsterAbilityTypesListText.Split (',');
			if (recommendedMonsterAbilityTypesArray != null) {
				int[] recommendedMonsterAbilityTypesList = new int[recommendedMonsterAbilityTypesArray.Length];
				int index = 0;
				// Parsing runs from the end, so "3,7,x" yields {-1, 7, 3}: the order flips and an
				// unparseable entry becomes -1.
				for (int cnt = recommendedMonsterAbilityTypesArray.Length - 1; cnt >= 0; cnt--) {
					int val = -1;
					try {
						val = int.Parse (recommendedMonsterAbilityTypesArray [cnt]);
					} catch {
					}
					recommendedMonsterAbilityTypesList [index++] = val;
				}
				MonsterManager.setRecommendedMonsterAbilityTypes (recommendedMonsterAbilityTypesList);
			}
		}
		MonsterManager.setRecommendedMonsterAbilityTypesForFilter (null); // default
		string recommendedMonsterAbilityTypesForFilterListText = kakuseiCampaign.GetSetting ("filterAbilityTypes", null);
		if (!string.IsNullOrEmpty(recommendedMonsterAbilityTypesForFilterListText)) {
			string[] recommendedMonsterAbilityTypesForFilterArray = recommendedMonsterAbilityTypesForFilterListText.Split (',');
			if (recommendedMonsterAbilityTypesForFilterArray != null) {
				int[] recommendedMonsterAbilityTypesForFilterList = new int[recommendedMonsterAbilityTypesForFilterArray.Length];
				int index = 0;
				// Same reversed parse as above, e.g. "2,5" becomes {5, 2}.
				for (int cnt = recommendedMonsterAbilityTypesForFilterArray.Length - 1; cnt >= 0; cnt--) {
					int val = -1;
					try {
						val = int.Parse (recommendedMonsterAbilityTypesForFilterArray [cnt]);
					} catch {
					}
					recommendedMonsterAbilityTypesForFilterList [index++] = val;
				}
				MonsterManager.setRecommendedMonsterAbilityTypesForFilter (recommendedMonsterAbilityTypesForFilterList);
			}
		}
		
		// setRecommendedMaxMonsters
		int maxMonsterListValue = -1;
		if (kakuseiCampaign.GetSetting("maxMonsterList", null) != null) {
			try {
				maxMonsterListValue = int.Parse (kakuseiCampaign.GetSetting ("maxMonsterList", null));
			} catch {
				maxMonsterListValue = -1;
			}
		}
		MonsterManager.setRecommendedMaxMonsters (maxMonsterListValue);
		// setRecommendedMonsterGrep
		int minRare = 5;
		try {
			minRare = int.Parse(kakuseiCampaign.GetSetting("rarityReq", "5"));
		} catch {}
		MonsterManager.setRecommendedMonsterGrep (minRare);
		// ModalMonsterList Open
		GestureManager.Instance.IsOtherUI = true;
		UIManager.ShowModal("ModalMonsterList", prm, (ret) => {
			GestureManager.Instance.IsOtherUI = false;
		});
	}

	void ChatBtnActive(bool active)
	{
		// Shown only when the caller allows it and both guild chat and the TCP connection are
		// active.
		UIUtil.SetActive (m_chatPostBtn, Singleton<ChatManager>.Instance.IsGuildChatActive && Singleton<ChatManager>.Instance.IsTcpActive && active);
	}

	public void ChatPostParty()
	{
		Dictionary<string, object> data = new Dictionary<string, object>()
		{
			{"MonsterData", m_MonsterData},
		};
		// Passes the live party list, including any null slots.
		UIManager.ShowModal ("ModalChatPartyPostMessage", data);
	}

	/// <summary>
	/// Compiled out unless DEBUG_WIDGET_MONSTER_PARTY is defined, so both the calls and the
	/// evaluation of their arguments disappear.
	/// </summary>
	[System.Diagnostics.Conditional("DEBUG_WIDGET_MONSTER_PARTY")]
	private void _DebugLog(object message)
	{
		Debug.Log("<color=#ade6d8ff>[" + Name + "] " + message + "</color>");
	}
}
