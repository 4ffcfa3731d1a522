/*
 * Drives a top-of-screen status bar: each frame it reads level, experience, stamina, mana, crystal
 * and item counts from masterDataManager and writes them to NGUI labels and progress bars,
 * animating counter changes and tweening the life gauge. A blur counter, raised and lowered by
 * other windows through ToggleBlur, decides when the leader monster portrait is darkened, whether
 * the crystal button takes clicks and which panel depth the header uses under modals. Initialize
 * must run before these updates because PrepareObjects caches the label and bar components they
 * write to. Click handlers open shops, the profile and frame details unless blurred more than once
 * or in a tutorial, and a separate group of methods plays the heart consumption effects.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;


public sealed class Header : UIWindow
{
	/// <summary>
	/// Picks which remembered counter (LastCrystal, LastMana or m_LastTopazNum) UpdateStatus and
	/// SetLastItemNum write after a change.
	/// </summary>
	private enum UPDATE_ITEM_TYPE{
		CRYSTAL, 
		MANA,
		TOPAZ,
	}

	// The max mana the user can have displayed on the header
	public const int MaxManaDisplayLimit = 99999999;
	// The max crystals the user can have displayed on the header
	public const int MaxCrystalDisplayLimit = 99999;
	// Depth of header parent. 
	public const int HEADER_DEFAULT_DEPTH = 7;

	[SerializeField] private GameObject LevelNumberObject;
	[SerializeField] private GameObject LifeNumberObject;
	[SerializeField] private GameObject LifeMaxNumberObject;
	[SerializeField] private GameObject ManaNumberObject;	
	[SerializeField] private GameObject CrystalNumberObject;
	[SerializeField] private GameObject LifeGaugeObject;
	[SerializeField] private GameObject LevelGagugeObject;
	
	[SerializeField] private GameObject CrystalButton;
	[SerializeField] private GameObject ManaButton;
	[SerializeField] private GameObject ProfileButton;
	
	[SerializeField] private List<GameObject> HideMembers;
	[SerializeField] private GameObject CrystalIcon;
	[SerializeField] private GameObject ManaIcon;
	
	/*Heart animation assets*/
	[SerializeField] private WindowIndicator Parent;
	[SerializeField] private GameObject MovingObject;
	[SerializeField] private UILabel AnimatingLabel;
	[SerializeField] private GameObject AnimatingIconLeft;
	[SerializeField] private GameObject AnimatingIconRight;
	[SerializeField] private ParticleSystem EffectObject;
	[SerializeField] private GameObject HeartIcon;
	[SerializeField] private float Duration, Destination;
	[SerializeField] private Color DisableColor;
	[SerializeField] private UIPanel m_panel;

	[SerializeField] private Animation CrystalIconAnimation;
	[SerializeField] private AnimationClip PropertyAnimClipCrystal;
	[SerializeField] private AnimationClip PropertyAnimClipMana;

	[SerializeField] private Animation ManaIconAnimation;
	//Leader monster
	[SerializeField] private UITexture m_leaderMonsterTexture;
	
	private Material m_leaderMonsterMaterial;

	[SerializeField, HeaderAttribute("For Frame Grade")] private UISprite m_frameBg;
	[SerializeField] private UISprite m_frameBgForOffTopaz;
	[SerializeField] private UISprite m_framePlate;
	[SerializeField] private UISprite m_frameLeaderTitle;
	[SerializeField] private UILabel m_frameConditionText;
	[SerializeField] private GameObject m_frameConditionObject;
	[SerializeField] private GameObject m_frameClearObject;

	[SerializeField, HeaderAttribute("For Topaz")] private GameObject m_TopazContainer;
	[SerializeField] private UILabel m_TopazNumLabel;
	[SerializeField] private GameObject m_TopazIcon;
	private UITexture m_TopazTexture;

	#region New Added
	/// <summary>
	/// Shows the stamina recovery string, copied as-is from userDataInfo every frame by
	/// UpdateHeaderObjects.
	/// </summary>
	public UILabel RecoveryTime;
	#endregion
	
	private UILabel LevelNumber;
	private UILabel LifeNumber;
	private UILabel LifeMaxNumber;
	private UILabel ManaNumber;
	private UILabel CrystalNumber;
	private UIProgressBar LevelProgressBar;
	private UIProgressBar LifeProgressBar;

	/// <summary>
	/// -1 means the life gauge has not been drawn yet, so the first UpdateLifeGauge call snaps to
	/// the value instead of tweening.
	/// </summary>
	int m_Oldlife = -1;
	/// <summary>
	/// Life and max life to display, refreshed every frame in Update; tmpLife follows DataAgent's
	/// animated value while a life animation runs.
	/// </summary>
	int tmpLife;
	int tmpLifeMax;

	/// <summary>
	/// Last value written to each counter label; -1 makes the next UpdateStatus set the label
	/// directly without interpolation.
	/// </summary>
	private int m_LastTopazNum = -1;
	private int LastMana = -1;
	private int LastCrystal = -1;
	
	private LeaderMonsterData m_leaderMonster = null;
	private int blurCount = 0; // tracks the number of other windows "blurring" this. This window unblurs when is zero.
	private bool m_halted = false; // Buttons halted by a tutorial
	/// <summary>
	/// Blur threshold for darkening the leader: the portrait darkens once blurCount goes above it,
	/// so the default 0 darkens it at the first blur layer.
	/// </summary>
	private int m_darkenLeaderAtBlur = 0;

	/// <summary>
	/// Cached grade animation history; loaded lazily in UpdateFrame and dropped by
	/// ResetFrameHistory so the next UpdateFrame reloads it.
	/// </summary>
	private System.Collections.Generic.List<int> m_frameHistoryList;
	
	
	/// <summary>
	/// True from the start of a counter interpolation until its completion callback clears it.
	/// </summary>
	public bool IsUpdateStatus { get; private set; }  //Stop Header Update if Animation is running
	/// <summary>
	/// When true, UpdateHeaderObjects stops syncing mana, crystal and item counters; UpdateMana,
	/// UpdateCrystal and UpdateTopaz set it, and within this class only Initialize clears it.
	/// </summary>
	public bool LockUpdate { get; set; }

	#region Authentic
	public void SwitchHeader(bool flag) 
	{
		// The member list is turned on again when showing, but hiding only deactivates the header
		// object itself.
		gameObject.SetActive(flag);
		
		if(flag)
			SwitchMembers(flag);
	}

	public void SwitchMembers(bool flag)
	{
		if(HideMembers==null)
			return;
		foreach(GameObject _g in HideMembers)
			_g.SetActive(flag);
	}

	
	#endregion
	
	#region Monster Lead

	/// <summary>
	/// With blurCount set to 1, ToggleBlur(true) drops it to 0, brightens the leader under the
	/// threshold still in place, sets the blur layer and restores the default depth; the count and
	/// threshold are then forced to 0.
	/// </summary>
	public void ResetBlur()
	{
		// resets the blur count *and* the blur settings (leader darkening)
		blurCount = 1;
		ToggleBlur(true);
		blurCount = 0;
		ResetLeaderDarkenLevel();
	}

	public void SetLeaderDarkenLevel(int blurCount)
	{
		// Sets the blur level at which the leader monster will be darkened. By default, the leader will be
		// be undarkened no matter what the blur level is.
		m_darkenLeaderAtBlur = blurCount;
	}

	public void ResetLeaderDarkenLevel()
	{
		m_darkenLeaderAtBlur = 0;
	}

	/// <summary>
	/// Despite the parameter name, false adds a blur layer (blurCount++) and true removes one
	/// (blurCount--). Example with threshold 1: the first false call makes the count 1 and the
	/// leader stays bright; the second makes it 2 and darkens it; one true call returns it to 1 and
	/// brightens it again.
	/// </summary>
	public void ToggleBlur(bool blur)
	{
		if (!blur)
		{
			// add a blur layer
			if (blurCount < 0) blurCount = 0; // if the blur count is negative, reset it to zero.
			blurCount++;
			
			// Leader tint and title alpha are lowered first, then the material property is set for
			// the image itself.
			if(blurCount > m_darkenLeaderAtBlur)
			{
				// Darken the monster leader.
				
				m_leaderMonsterTexture.color = new Color32(152, 152, 152, 255);
				m_frameLeaderTitle.color = new Color32(170, 170, 170, 170);		
				
				if(m_leaderMonsterMaterial == null)
				{
					// Get the color adjustment material from the texture.

					m_leaderMonsterMaterial = m_leaderMonsterTexture.material;
				}

				if(m_leaderMonsterMaterial != null)
				{
					// Darken the monster leader image.

					m_leaderMonsterMaterial.SetFloat("_Light", 0.0f);
					// Deactivating and reactivating the texture object makes the changed material
					// value show up.
					m_leaderMonsterTexture.gameObject.SetActive(false);
					m_leaderMonsterTexture.gameObject.SetActive(true);
				}
			}
		}
		else
		{
			blurCount--;
			if (blurCount <= m_darkenLeaderAtBlur)
			{
				// Unblur the monster leader.

				if(m_leaderMonsterMaterial == null)
				{
					// Get the color adjustment material from the texture.

					m_leaderMonsterMaterial = m_leaderMonsterTexture.material;
				}

				if(m_leaderMonsterMaterial != null)
				{
					// Brighten the monster leader image.

					m_leaderMonsterMaterial.SetFloat("_Light", 0.5f);
					m_leaderMonsterTexture.gameObject.SetActive(false);
					m_leaderMonsterTexture.gameObject.SetActive(true);
				}

				m_leaderMonsterTexture.color = Color.white;
				m_frameLeaderTitle.color = Color.white;
			}
			
			// While other layers are still counted, the header only follows the top modal's depth
			// and keeps its current layer.
			if (blurCount > 0) 
			{
				if(blur)
				{
					CrystalButton.GetComponent<Collider>().enabled = true;
				}

				AdjustHeaderDepthForModal();

				return;
			}
			
		}

		// Reached when a layer is added, or when the last layer is removed and the count is 0 or
		// less.
		gameObject.layer = blur ? UIManager.LayerBlur : UIManager.LayerNoBlur;

		if (blur || blurCount < 1)
		{ /* Switching to new window, bring header back to top-level depth. */
			// A tutorial halt keeps the crystal button's collider off even when returning to the
			// top level.
			if(!m_halted)
			{
				CrystalButton.GetComponent<Collider>().enabled = true;
			}
			m_panel.depth = HEADER_DEFAULT_DEPTH;
		}
		else
		{
			/* Adjust layer depth for modals. */
			CrystalButton.GetComponent<Collider>().enabled = false;
			AdjustHeaderDepthForModal();
		}
	}
	
	/// <summary>
	/// Puts the header panel one depth below the top modal's panel, e.g. modal depth 20 gives 19;
	/// with no modal panel found it takes the next unused depth.
	/// </summary>
	private void AdjustHeaderDepthForModal()
	{
		UIBase topModal = UIManager.GetTopModal();
		UIPanel modalPanel = null;
		
		if (topModal != null)
		{
			UIWidget modalWidget = topModal.GetComponent<UIWidget>();
			if (modalWidget != null)
			{
				modalPanel = modalWidget.panel;
			}
		}
		
		if (modalPanel != null)
		{
			this.m_panel.depth = modalPanel.depth - 1;
		}
		else
		{
			this.m_panel.depth = UIPanel.nextUnusedDepth;
		}
	}

	#endregion
	
	
	/// <summary>
	/// Shared by every Header; UpdateStatus only replays the crystal and mana icon animations while
	/// this is true.
	/// </summary>
	public static bool CanAnimateIcon = false; // For Crystal/Mana.
	
	/// <summary>
	/// Returns the world position of the named icon so effects can fly to it; any unrecognised name
	/// falls back to the crystal icon.
	/// </summary>
	public Vector3 GetIconPos(string IconName)
	{
		switch(IconName)
		{
			case "Crystal":
				return CrystalIcon.transform.position;
			case "Mana":
				return ManaIcon.transform.position;
			case "Topaz":
				return m_TopazIcon.transform.position;
		}
		return CrystalIcon.transform.position;
	}

	
	public void OpenBuyCrystalPopup()
	{
		// Clicks are ignored when more than one blur layer is counted; the same guard opens the
		// other click handlers.
		if(this.blurCount > 1)
			return;

		if(TutorialManager.Instance.IsTutorial == true)
		{
			return;
		}
		GameSoundManager.Instance.playSE(GameSoundManager._SOUND_SE._SOUND_SE_OK, false, false, 3);

		// Before the crystal shop, a three-page help slide is shown when the topaz feature is on,
		// the user level is at least the TOPAZ_TUTORIAL rank constant (10 if not set) and the
		// saved pref is still 0. This method does not write that pref, so the slide shows on each
		// click while it stays 0.
		if(true == masterDataManager.Instance.IsUseTopaz &&
			UIUtil.GetConstantNumber("TOPAZ_TUTO_RANK", 10) <= masterDataManager.Instance.userDataInfo.Lv &&
			0 == TeldevoPrefs.GetInt(TeldevoPrefs.GKEY.TOPAZ_TUTORIAL))
		{
			List<Dictionary<string, object>> argument = new List<Dictionary<string,object>>();
			// Builds pages 1 to 3, each keyed by its page number for title, description and image
			// name.
			for(int i = 1; i < 4; i++)
			{
				string pageNo = i.ToString();
				Dictionary<string, object> dic = new Dictionary<string, object>();
				dic.Add("WidgetName", "WidgetArtifactFirstGet");
				dic.Add("Title", UIManager.LocalizeTitleKey("TOPAZ_TUTORIAL_" + pageNo) );
				dic.Add("Description", UIManager.LocalizeKey("TOPAZ_TUTORIAL_" + pageNo));
				dic.Add("ImageFileName", ("Topaz_Tutorial_" + pageNo));
				argument.Add(dic);
			}
			Dictionary<string, object> cbparam = new Dictionary<string, object>();
			cbparam.Add("ParamList", argument);
			// The shop opens only from the help popup's close callback, so it appears after the
			// slides.
			UIManager.ShowModal("PopupSlideHelp", cbparam, (dict) =>
			{
				ShopManager.OpenShop(PopupShop.SHOP_LIST_TYPE.CRYSTALSHOP, false, null, null, null, false, false, ShopManager.FromWhrere.FROM_HEADER, -1, false);
			});
			return;
		}

		ShopManager.OpenShop(PopupShop.SHOP_LIST_TYPE.CRYSTALSHOP, false, null, null, null, false, false, ShopManager.FromWhrere.FROM_HEADER, -1, false);
	}
	
	public void OpenBuyManaPopup()
	{
		if(this.blurCount > 1)
			return;

		if(TutorialManager.Instance.IsTutorial == true)
		{
			return;
		}
		GameSoundManager.Instance.playSE(GameSoundManager._SOUND_SE._SOUND_SE_OK, false, false, 3);
		ShopManager.OpenShop(PopupShop.SHOP_LIST_TYPE.MANASHOP, false, null, null, null, false, false, ShopManager.FromWhrere.NONE, -1, false);
	}

	public void OpenPlayerProfile()
	{
		if(blurCount > 1)
			return;

		if(TutorialManager.Instance.IsTutorial == true)
		{
			return;
		}

		UIManager.ShowModal("PopupUserProfile", null);
	}

	#region HEADER_INITIALIZE
	/// <summary>
	/// Stamina is read before PrepareObjects so the first UpdateLifeGauge has values;
	/// PrepareObjects must come before UpdateHeaderObjects, which writes to the labels it caches.
	/// </summary>
	public override void Initialize(Dictionary<string, object> data, System.Action<Dictionary<string, object>> cb)
	{
		tmpLife = masterDataManager.Instance.userDataInfo.Stamina;
		tmpLifeMax = masterDataManager.Instance.userDataInfo.StaminaMax;
		PrepareObjects();
		UpdateHeaderObjects();
		UpdateFrame();
		
		LockUpdate = false;
	}
	#endregion
	
	
	#region HEADER_CLICK ACTIONS

	/// <summary>
	/// "Halt" removes interaction with the menu header's buttons during tutorials.
	/// </summary>
	/// <param name="halt">Whether or not to remove interactivity or not, the "halt" mode.</param>
	/// <param name="profileColorChange"></param>
	public void TutorialHalt(bool halt = true, bool profileColorChange = false)
	{
		// The close manager's menu disable flag forces halt on, whatever the caller passed.
		if (TW_CloseManager.Instance.IsDisableMenuButton )
		{
			halt = true;
		}

		DisableButton(CrystalButton, halt);	
		DisableButton(ManaButton, halt);
		// The profile button gets no colour change unless profileColorChange is set, while crystal
		// and mana buttons are always tinted.
		DisableButton(ProfileButton, halt, profileColorChange);

		// Un-halting re-enables the frame plate only outside a tutorial; during a tutorial it
		// stays off.
		if(halt)
		{
			m_framePlate.collider.enabled = false;
		}
		else if(TutorialManager.Instance.IsTutorial == false)
		{
			m_framePlate.collider.enabled = true;
		}

		// Read by ToggleBlur so returning to the top level does not re-enable the crystal button
		// while halted.
		m_halted = halt;
	}

	public void ResetFrameHistory()
	{
		m_frameHistoryList = null;
	}

	/// <summary>
	/// Refreshes the grade frame: background and plate sprites from FrameId, a "cleared" marker
	/// when any condition of the frame is met but not yet in the animation history, and a "next
	/// grade" text with the remaining count.
	/// </summary>
	public void UpdateFrame()
	{
		if(TW_CloseManager.Instance.DisableSwitchDic[TW_CloseManager.DisableSwitchEnum.IsDisableFramInfo])
		{
			// This hides the clear object's parent, and nothing in this method shows it again.
			m_frameClearObject.transform.parent.gameObject.SetActive(false);
		}

		if(TutorialManager.Instance.IsTutorial)
		{
			m_framePlate.collider.enabled = false;
		}
		else
		{
			m_framePlate.collider.enabled = true;
		}

		// Only one of the two background sprites is active, depending on whether topaz is in use,
		// and only the active one gets its sprite name set.
		UIUtil.SetActive(m_TopazContainer, masterDataManager.Instance.IsUseTopaz);
		UIUtil.SetActive(m_frameBg.gameObject, masterDataManager.Instance.IsUseTopaz);
		UIUtil.SetActive(m_frameBgForOffTopaz.gameObject, !masterDataManager.Instance.IsUseTopaz);

		if(masterDataManager.Instance.IsUseTopaz)
			m_frameBg.spriteName = UserFrame.GetHeaderBackgroundName(masterDataManager.Instance.userDataInfo.FrameId);
		else
			m_frameBgForOffTopaz.spriteName = UserFrame.GetHeaderBackgroundName(masterDataManager.Instance.userDataInfo.FrameId);
		
		m_framePlate.spriteName = UserFrame.GetHeaderPlateName(masterDataManager.Instance.userDataInfo.FrameId);
		
		// Master data lookups use FrameId + 1 while sprite name lookups take FrameId as-is;
		// FrameId 0 reads frame 1 here.
		FrameTable.FrameData frameData = MasterDataAssets.GetFrameById(masterDataManager.Instance.userDataInfo.FrameId + 1);

		m_frameLeaderTitle.spriteName = UserFrame.GetHeaderLeaderTitle(masterDataManager.Instance.userDataInfo.FrameId);

		m_frameClearObject.SetActive(false);
		if(frameData != null && !TutorialManager.Instance.IsTutorial)
		{
			if(m_frameHistoryList == null)
			{
				m_frameHistoryList = WidgetGradeChallenge.LoadGradeAnimationHistory();
			}

			FrameConditionTable.FrameConditionData[] modelData = MasterDataAssets.GetAllFrameConditionByFrame(masterDataManager.Instance.userDataInfo.FrameId + 1);
			if(modelData == null || modelData.Length == 0)
			{
				Debug.LogError("No condition data for frame " + (masterDataManager.Instance.userDataInfo.FrameId + 1));
			}
			else
			{
				for(int i = 0; i < modelData.Length; i++)
				{
					bool isCleard = UserFrame.IsConditionCleared(modelData[i]);
					// A condition counts as new when its id is not in the loaded history list.
					bool isEffected = !m_frameHistoryList.Contains(modelData[i].FrameConditionId);

					// The first cleared and new condition is enough to show the marker, so the
					// loop stops there.
					if(isCleard && isEffected)
					{
						m_frameClearObject.SetActive(true);
						break;
					}
				}
			}
		}


		if(IsShowFameCondition() && frameData != null)
		{
			m_frameConditionObject.gameObject.SetActive(true);
			int[] frameClear = UserFrame.GetClearAndMaxCount(masterDataManager.Instance.userDataInfo.FrameId + 1);
			m_frameConditionText.gameObject.SetActive(true);
			// Remaining count is element 2 minus element 0 of the returned array, e.g. {3, x, 5}
			// gives 2; at zero or below the condition object is hidden.
			int clearCount = frameClear[2] - frameClear[0];
			if(clearCount > 0)
			{
				m_frameConditionText.text = UIUtil.Format( UIManager.LocalizeKey("NEXT_UP_GRADE"), clearCount);
			}
			else
			{
				m_frameConditionObject.gameObject.SetActive(false);
			}
		}
		else
		{
			m_frameConditionObject.gameObject.SetActive(false);
		}
	}

	public void OnClick_FrameDetails()
	{
		if(blurCount > 1)
			return;
		
		if(TutorialManager.Instance.IsTutorial == true)
		{
			return;
		}

		UserFrame.OpenNextFrameDetails(null);
	}
	
	/// <summary>
	/// Tints the sprite with DisableColor or white only when changeColor is set, and toggles the
	/// collider only when a UIButton is present; objects without either are left unchanged.
	/// </summary>
	private void DisableButton(GameObject g, bool disable, bool changeColor = true)
	{
		if (changeColor)
		{
			UISprite _s = g.GetComponent<UISprite>();
			if(_s!=null)
			{
				if(disable)
					_s.color = DisableColor;
				else
					_s.color = Color.white;
			}		
		}
		
		UIButton _b = g.GetComponent<UIButton>();
		if(_b!=null)
			_b.collider.enabled = !disable;
	}
	#endregion
	
	void Update()
	{
		// While blurred, depth is left to ToggleBlur; once the count reaches zero the default
		// depth and crystal button are restored here.
		if (blurCount > 0)
		{
			/* Do nothing */
		}
		else
		{
			if (m_panel.depth != HEADER_DEFAULT_DEPTH)
			{
				CrystalButton.GetComponent<Collider>().enabled = true;
				m_panel.depth = HEADER_DEFAULT_DEPTH;
			}
		}

		// Counters, level and experience are re-read every frame, so the header follows
		// masterDataManager without explicit refresh calls.
		UpdateHeaderObjects();

		if (DataAgent.Instance.IsLifeAnimation)
			tmpLife = DataAgent.Instance.AnimateLife;
		else
			tmpLife = masterDataManager.Instance.userDataInfo.Stamina;
		tmpLifeMax = masterDataManager.Instance.userDataInfo.StaminaMax;

		// Compares references, so the icon texture reloads only when a different leader object is
		// assigned.
		if(m_leaderMonster != masterDataManager.Instance.userDataInfo.LeaderMonster)
		{
			m_leaderMonster = masterDataManager.Instance.userDataInfo.LeaderMonster;
			MonsterManager.SetMonsterIconTexture(m_leaderMonster, m_leaderMonsterTexture);
		}

		UpdateLifeGauge();
	}

	#region CORE

	/// <summary>
	/// Caches the NGUI components read by the per-frame updates and loads the image of the child
	/// named "Texture" under the topaz icon.
	/// </summary>
	private void PrepareObjects()
	{
		LevelNumber = this.LevelNumberObject.GetComponent<UILabel>();
		LifeNumber = this.LifeNumberObject.GetComponent<UILabel>();
		LifeMaxNumber = this.LifeMaxNumberObject.GetComponent<UILabel>();
		ManaNumber = this.ManaNumberObject.GetComponent<UILabel>();
		CrystalNumber = this.CrystalNumberObject.GetComponent<UILabel>();
		LevelProgressBar = this.LevelGagugeObject.GetComponent<UIProgressBar>();
		LifeProgressBar = this.LifeGaugeObject.GetComponent<UIProgressBar>();

		m_TopazTexture = m_TopazIcon.transform.FindChild("Texture").GetComponent<UITexture>();
		if(m_TopazTexture != null)
		{
			AssetManager.SetItemTextureByImgId(UserItemData.TOPAZ_IMG_ID, m_TopazTexture);
		}
	}

	/// <summary>
	/// Counter updates run only when the value differs from the last one shown or nothing has been
	/// shown yet (-1).
	/// </summary>
	private void UpdateHeaderObjects()
	{
		LevelNumber.text = masterDataManager.Instance.userDataInfo.Lv.ToString();
		LifeMaxNumber.text = GetStringInFormat(masterDataManager.Instance.userDataInfo.StaminaMax);

		UpdateExp(masterDataManager.Instance.userDataInfo.ExpForNextLevel, masterDataManager.Instance.userDataInfo.NowExp);

		RecoveryTime.text = masterDataManager.Instance.userDataInfo.StaminaRecovery;

		if (LockUpdate == false)
		{
			if (LastMana != masterDataManager.Instance.userDataInfo.Gamemoney || LastMana == -1)
				UpdateStatus(ManaNumber, LastMana, masterDataManager.Instance.userDataInfo.Gamemoney, UPDATE_ITEM_TYPE.MANA);

			int iStarPiece = masterDataManager.Instance.userDataInfo.StarPiece;
			if (LastCrystal != iStarPiece || LastCrystal == -1)
				UpdateStatus(CrystalNumber, LastCrystal, iStarPiece, UPDATE_ITEM_TYPE.CRYSTAL);

			// If the item count is -1 (no user data), both sides stay -1 and the direct-set path
			// repeats every frame.
			int iTopaz = GetTopazNum();
			if (m_LastTopazNum != iTopaz || m_LastTopazNum == -1)
				UpdateStatus(m_TopazNumLabel, m_LastTopazNum, iTopaz, UPDATE_ITEM_TYPE.TOPAZ);
		}
	}
	
	/// <summary>
	/// With Before at -1 the label is set at once; otherwise it counts from Before to After and the
	/// remembered value is stored right away, before the interpolation ends.
	/// </summary>
	private void UpdateStatus(UILabel StatusLabel ,int Before, int After, UPDATE_ITEM_TYPE _updateType)
	{
		if(Before == -1)
		{
			SetLastItemNum(After, _updateType);		//Before is Nothing, insert
			// Every counter type is capped at MaxManaDisplayLimit here, e.g. 123456789 shows as
			// 99,999,999 with comma grouping.
			StatusLabel.text = GetStringInFormat(After, Header.MaxManaDisplayLimit);
			return;
		}
		IsUpdateStatus = true;
		StatusLabel.InterpolateNumbers(Before, After, 0.8f, () => IsUpdateStatus = false, 0, "{0:n0}", GameSoundManager._SOUND_SE._SOUND_SE_NONE);
		switch(_updateType)
		{
		case UPDATE_ITEM_TYPE.CRYSTAL:
			LastCrystal = After;
			// A crystal change while the world map is active and the Mana_Well action's path
			// exists requests item data and the information list, naming UpdateTWborg as callback,
			// and shows the footer element at once.
			if (WorldMapDataManager.Instance.TW_Worldmap != null)
			{
				WorldMap _wMap = WorldMapDataManager.Instance.TW_Worldmap.GetComponent<WorldMap>();
				if (_wMap != null && _wMap.gameObject.activeSelf)
				{
					WorldMapAction _wAction = WorldMapDataManager.Instance.GetActionByTag("Action:Mana_Well");
					int _path = _wAction.RequiredPath;
					int _step = _wAction.RequiredProgress;

					if (_wMap.GetPathByNumber(_path) != null)
					{
						APIAgent.Instance.Access(APIAccessId.ID.GET_USER_ITEM_DATA, this, "UpdateTWborg");
						APIAgent.Instance.Access(APIAccessId.ID.SYSTEM_GET_INFORMATION_LIST, this, "UpdateTWborg");

						WindowIndicator _window = (UIManager.GetWindow("WindowIndicator")) as WindowIndicator;
						if (_window != null && _window.footer != null)
						{
							_window.footer.ToggleTW_Borg(true);
						}
					}
				}
			}

			if(CrystalIconAnimation != null && PropertyAnimClipCrystal != null && CanAnimateIcon)
			{
				// The clip is rewound to 0 before Play so an animation already playing restarts
				// from the beginning.
				CrystalIconAnimation[PropertyAnimClipCrystal.name].time = 0;
				CrystalIconAnimation.Play();
			}
			break;
		case UPDATE_ITEM_TYPE.MANA:
			LastMana = After;
			if(ManaIconAnimation != null && PropertyAnimClipMana != null && CanAnimateIcon)
			{
				ManaIconAnimation[PropertyAnimClipMana.name].time = 0;
				ManaIconAnimation.Play();
			}
			break;
		case UPDATE_ITEM_TYPE.TOPAZ:
			m_LastTopazNum = After;
			break;
		}
	}

	public void UpdateTWborg()
	{
		WindowIndicator _window = (UIManager.GetWindow("WindowIndicator")) as WindowIndicator;
		if (_window != null && _window.footer != null)
		{
			_window.footer.ToggleTW_Borg(true);
		}
	}

	/// <summary>
	/// Animates a known change without waiting for the frame sync: target is LastMana + diff,
	/// clamped to 0 and the current mana, e.g. LastMana 1000, diff 500, mana 1300 gives 1300.
	/// LockUpdate stays set so the frame sync does not interrupt.
	/// </summary>
	public void UpdateMana(int diff)
	{
		LockUpdate = true;
		UpdateStatus(ManaNumber, LastMana, Mathf.Clamp(LastMana + diff, 0, masterDataManager.Instance.userDataInfo.Gamemoney), UPDATE_ITEM_TYPE.MANA);
	}

	public void UpdateCrystal(int diff)
	{
		LockUpdate = true;
		UpdateStatus(CrystalNumber, LastCrystal, Mathf.Clamp(LastCrystal + diff, 0, masterDataManager.Instance.userDataInfo.StarPiece), UPDATE_ITEM_TYPE.CRYSTAL);
	}

	/// <summary>
	/// LockUpdate is set before the check, so it stays on even when the count is -1 and nothing
	/// animates.
	/// </summary>
	public void UpdateTopaz(int _diff)
	{
		LockUpdate = true;
		int iTopaz = GetTopazNum();
		if(iTopaz < 0)
		{
			return;
		}
		UpdateStatus(m_TopazNumLabel, m_LastTopazNum, Mathf.Clamp(m_LastTopazNum + _diff, 0, iTopaz), UPDATE_ITEM_TYPE.TOPAZ);
	}

	private void SetLastItemNum(int _num, UPDATE_ITEM_TYPE _type)
	{
		switch(_type)
		{
		case UPDATE_ITEM_TYPE.CRYSTAL:
			LastCrystal = _num;
			break;
		case UPDATE_ITEM_TYPE.MANA:
			LastMana = _num;
			break;
		case UPDATE_ITEM_TYPE.TOPAZ:
			m_LastTopazNum = _num;
			break;
		}
	}

	/// <summary>
	/// Returns the count of item id 50 from user data, or -1 when no user data exists.
	/// </summary>
	private int GetTopazNum()
	{
		int iNum = -1;
		if(masterDataManager.Instance.userDataInfo != null)
		{
			iNum = masterDataManager.Instance.userDataInfo.GetItemCount(50);
		}
		return iNum;
	}

	/// <summary>
	/// Caps Value at MaxValue only when MaxValue is positive, then formats it with group separators
	/// and no decimals.
	/// </summary>
	private string GetStringInFormat (int Value, int MaxValue = 0)
	{
		if(MaxValue > 0)
			Value = (Value > MaxValue) ? MaxValue : Value;
			
		return string.Format("{0:n0}", Value);
	}
	#endregion
	
	#region HEADER_LIFE
	/// <summary>
	/// A life change tweens from the old to the new value over 1.5 seconds; m_Oldlife moves to the
	/// target at once, so a later change starts its tween from that target.
	/// </summary>
	private void UpdateLifeGauge()
	{
		if (m_Oldlife == -1)
		{
			m_Oldlife = tmpLife;
			UpdateLife(tmpLife, tmpLifeMax);
			return;
		}
		
		if (m_Oldlife != tmpLife)
		{
			// The tween is hosted on the level gauge object but its updates write the life bar and
			// label, cast to int at each step.
			iTween.ValueTo(LevelGagugeObject, iTween.Hash("from", (float)m_Oldlife, "to", (float)tmpLife, "time", 1.5F,
			                                              "onupdate", (System.Action<float>)((v) => {UpdateLife((int)v,tmpLifeMax);}),
			                                              "oncomplete", (System.Action<object>)((a) => {UpdateLife(tmpLife,tmpLifeMax);})
			                                              ));
			
			m_Oldlife = tmpLife;
		}
		else UpdateLife(tmpLife,tmpLifeMax);
		
	}

	/// <summary>
	/// Bar value is life / lifeMax, e.g. 45 / 60 = 0.75; a life above max such as 120 / 100 = 1.2
	/// is capped to 1.
	/// </summary>
	private void UpdateLife(float life, float lifeMax) 	// x / Max($x) 
	{
		// update the progress bar.

		LifeProgressBar.value = life / lifeMax;

		if (LifeProgressBar.value > 1)
		{
			// this should never be true, but just in case...
			LifeProgressBar.value = 1;
		}

		// update the life amount display.
		
		if (LifeNumber != null)
		{
			if (life >= 0)
			{
				// Values come from ints, so a float such as 45 prints as "45".
				LifeNumber.text = life.ToString();
			}
			else
			{
				// this should never be true, but just in case...
				LifeNumber.text = "0";
			}
		}
	}

	/// <summary>
	/// Bar value is the plain ratio exp / nextExp, e.g. 300 / 1200 = 0.25; the factor of 1 does not
	/// change it.
	/// </summary>
	private void  UpdateExp(float nextExp, float exp)	// x / Max($x) 
	{
		if (LevelProgressBar != null)
		{
			float curExpPercent = exp/nextExp;

			// max value =(1 / Max)
			float maxValue = 1;
			// next value
			float nextValue = curExpPercent * maxValue;
			
			LevelProgressBar.value = nextValue;
		}
		
	}
	#endregion

	
	#region HEADER_ANIMATION
	
	/// <summary>
	/// Moves the particle effect from the given world position to the heart icon over Duration,
	/// hiding it when the move ends.
	/// </summary>
	public void MoveLifeEffect(Vector3 FromPosition)
	{
		ActiveOnOff(true);
		EffectObject.gameObject.transform.position = FromPosition;
		iTween.MoveTo(EffectObject.gameObject, iTween.Hash("position",HeartIcon.transform.position,
		                                                   "time",this.Duration,
		                                                   "easetype",iTween.EaseType.easeInSine,
		                                                   "oncomplete",(System.Action<float>)(a =>{ActiveOnOff(false);}),
		                                                   "oncompletetarget",this.gameObject));
	}
	
	private void ActiveOnOff(bool Flag)
	{
		if (EffectObject != null)
		{
			GameObject GO = EffectObject.gameObject;
			if (GO != null)
				GO.SetActive(Flag);
		}
	}

	/// <summary>
	/// Hides the effect, stops any tween on the effect object and resets the animation objects;
	/// CanAnimate is left as it is, so a stuck animation still needs ResetAnimationIfLeft.
	/// </summary>
	public void RemoveAllAnimation()
	{
		ActiveOnOff(false);
		
		// Remove all itweens
		if(EffectObject != null)
			RemoveItween(EffectObject.gameObject);
		
		HideAnimationObjects();
	}

	private void RemoveItween(GameObject GO)
	{
		iTween Itween = GO.GetComponent<iTween>();
		if(null != Itween)
		{
			iTween.Stop(GO);
			DestroyObject(Itween);
		}
	}

	/// <summary>
	/// Runs one consumption animation at a time: CanAnimate stays false until the move's completion
	/// calls OnFinishAnimation. The label and icons fade 1 to 0 over Duration while MovingObject
	/// rises by Destination in local y.
	/// </summary>
	public void AnimateLifeConsume(int Amount, System.Action CallBack = null, int Depth=0)
	{
		if(CanAnimate == false)
			return;
		CanAnimate = false;
		ResetAnimationObjects(Amount, Depth);
		iTween.ValueTo(this.gameObject, iTween.Hash("from",1f,
		                                            "to",0f,
		                                            "time",this.Duration,
		                                            "easeType",iTween.EaseType.linear,
		                                            "onupdate",(System.Action<float>)(a => 
		                                            {
			AnimatingIconLeft.GetComponent<UISprite>().alpha = a;
			AnimatingIconRight.GetComponent<UISprite>().alpha = a;
			AnimatingLabel.alpha = a;
		}
		                                            )));
		ActiveOnOff(true);
		StartCoroutine(WaitAndStopEffect());
		iTween.MoveTo(MovingObject, iTween.Hash("y", MovingObject.transform.localPosition.y + this.Destination, 
		                                        "islocal", true,
		                                        "time",this.Duration, 
		                                        "easeType",iTween.EaseType.easeInOutBack, 
		                                        "onComplete", "OnFinishAnimation", 
		                                        "onCompleteTarget", this.gameObject));
	}
	
	/// <summary>
	/// Polls each frame until the particle system stops, then hides its object.
	/// </summary>
	IEnumerator WaitAndStopEffect() 
	{
		while (EffectObject.isPlaying)
		{
			yield return null;
			
		}
		ActiveOnOff(false);
	}
	
	/// <summary>
	/// Shows "-" followed by the amount at full alpha and starts MovingObject at the heart icon,
	/// with its panel at the given depth.
	/// </summary>
	private void ResetAnimationObjects(int Amount, int Depth)
	{
		AnimatingLabel.text = "-" + Amount;
		AnimatingLabel.alpha = 1;
		AnimatingIconLeft.GetComponent<UISprite>().alpha = 1;
		AnimatingIconRight.GetComponent<UISprite>().alpha = 1;
		MovingObject.transform.position = HeartIcon.transform.position;
		MovingObject.SetActive(true);
		MovingObject.GetComponent<UIPanel>().depth = Depth;
	}
	
	private void HideAnimationObjects()
	{
		if(AnimatingLabel != null)
		{
			AnimatingLabel.text = string.Empty;
			AnimatingLabel.alpha = 0;
		}
		
		if(AnimatingIconLeft != null)
		{
			AnimatingIconLeft.GetComponent<UISprite>().alpha = 0;
		}
		
		if(AnimatingIconRight != null)
		{
			AnimatingIconRight.GetComponent<UISprite>().alpha = 0;
		}
		
		if(MovingObject != null)
		{
			// Moved back to its local origin and deactivated, so the next animation starts from
			// ResetAnimationObjects.
			MovingObject.transform.localPosition = Vector3.zero;
			MovingObject.SetActive(false);
		}
	}
	
	private bool CanAnimate = true;
	private void OnFinishAnimation()
	{
		CanAnimate = true;
	}
	
	/// <summary>
	/// Clears an animation left unfinished by restoring the objects with amount 0 and allowing the
	/// next AnimateLifeConsume.
	/// </summary>
	public void ResetAnimationIfLeft()
	{
		if(CanAnimate == false)
		{
			ResetAnimationObjects(0, 0);
			CanAnimate = true;
		}
	}
	#endregion


	/// <summary>
	/// The grade condition text is shown only on the world map screen and outside a tutorial;
	/// without a current screen it is hidden.
	/// </summary>
	private bool IsShowFameCondition()
	{
		if(UIManager.CurrentScreen() == null)
		{
			return false;
		}

		if(UIManager.CurrentScreen().GetType() != typeof(ScreenWorldMap))
		{
			return false;
		}

		if(TutorialManager.Instance.IsTutorial)
		{
			return false;
		}

		return true;
	}
}
