/*
 * Drives one monster slot on a multiplayer team screen: it records which user and monster fill the
 * slot, draws the icon through a MonsterIconLight widget, and plays the brother power-up effects
 * and level count-up. SetTexture fills the slot from local or lobby-synced data, then
 * CheckBrotherMonster and IsPowerUp decide whether the owner's brother upgrade stats are shown
 * instead. Touch input comes through a UIEventTrigger, and Update turns the press and release
 * flags into either a short tap, which lets the owner clear the slot, or a long press, which opens
 * the monster information modal. The press flags, the click lock and the brother data are shared
 * by these paths, and resetShowFlag has to run after each modal closes, because Update ignores
 * presses while ShowInfoFlag is set.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using UnityEngine;

public class MultiPlayerMonsters : MonoBehaviour
{
	[SerializeField]
	private GameObject[] m_icon = new GameObject[4];

	/// <summary>
	/// Holds -1 until a caller assigns it through MyIndex. It is only read here in the unSetMonster
	/// log line.
	/// </summary>
	private int m_MyIndex = -1;
	private bool isContain = false;
	/// <summary>
	/// A value of -1 marks an empty slot. OnClicked compares it with the local user ID to decide
	/// who may clear the slot, and ShowMonsterInfo uses it to choose between the local lookup and
	/// the download path.
	/// </summary>
	private int ownerUserID = -1;
	private int monsterID = -1;
	private int m_MonsterAttribute = 0; 
	private int m_userMonsterID = -1;

	private bool m_IsPowerUpMonster = false;
	private bool m_IsPlayingLevelAnimation = false;
	private bool m_IsPlayingBrotherEffect = false;

	/// <summary>
	/// Set only by the userMonsterData overload of SetTexture, where it is replaced by the power-up
	/// version when PowerUpDic matches the monster's category.
	/// </summary>
	private userMonsterData Host_MonsterData = null;
	private MultiUserMonsterData Guest_MonsterData;

	private UIEventTrigger m_EventTrigger = null;
	/// <summary>
	/// Set from Time.realtimeSinceStartup on each press. Update measures hold time from it, so it
	/// is not affected by Time.timeScale.
	/// </summary>
	private float StartPressTime = -1f;
	/// <summary>
	/// Threshold for a released press: a press held longer than this opens the info modal on
	/// release instead of counting as a click.
	/// </summary>
	private float ShowInfoTime = 0.5f;
	/// <summary>
	/// Threshold for a press that is still held: once it is exceeded, Update opens the info modal
	/// without waiting for the release.
	/// </summary>
	private float MaxWaitTime = 0.5f;
	private bool OnPressFlag = false;
	private bool OnReleaseFlag = false;
	/// <summary>
	/// Set while the info modal is open or loading. It blocks both Update paths and
	/// OnClickedByTrigger until resetShowFlag or resetShowFlag_byPartyPlayerMonsters clears it.
	/// </summary>
	private bool ShowInfoFlag = false;
	
	/// <summary>
	/// True when SetTexture is called again for the same owner and monster while the slot already
	/// holds a brother monster. ParticleEffectON uses it to avoid replaying effects for an
	/// unchanged upgrade.
	/// </summary>
	private bool IsSameMonster = false;


	public int MyIndex
	{
		get { return m_MyIndex; }
		set { m_MyIndex = value; }
	}

	public int UserMonsterID
	{
		get { return m_userMonsterID; }
	}

	public int MonsterAttribute
	{
		get { return m_MonsterAttribute; }
	}

	public bool IsPowerUpMonster
	{
		get { return m_IsPowerUpMonster; }
	}

	public bool IsPlayingLevelAnimation
	{
		get { return m_IsPlayingLevelAnimation; }
	}

	/// <summary>
	/// Reports true while either the level count-up or the one-second brother effect in
	/// co_EffectWait is still running.
	/// </summary>
	public bool IsPlayingAnimation
	{
		get { return (m_IsPlayingLevelAnimation || m_IsPlayingBrotherEffect); }
	}

	public bool IsExistBrotherMonster
	{
		get { return m_IsBrotherMonster; }
	}


	public GameObject[] Icons
	{
		get { return m_icon; }
	}

	public GameObject TeamItem
	{
		get { return TeamItemObj; }
	}

	public MultiTeamItem MultiTeamItemClass
	{
		get { return m_teamItem; }
	}

	/// <summary>
	/// Keyed by monster category ID. SetTexture uses it only when the slot's monster is not a
	/// brother monster, passing the matching value to GetPowerUpData.
	/// </summary>
	public Dictionary<int,MonsterPowerUp> PowerUpDic { get; set; }


	void Start()
	{

	}

	/// <summary>
	/// Creates the icon widget as a child of this transform, then hooks press, release and click on
	/// the UIEventTrigger of the same GameObject. Without that trigger, no touch handling is wired.
	/// </summary>
	void Awake()
	{



		// create managed monster icon prefab

		m_monsterIcon = (MonsterIconLight)UIManager.LoadCommonWidget("WidgetMonsterIconLight", null, transform, true);
		
		if (m_monsterIcon != null)
		{
			// Starts the icon unselected.
			m_monsterIcon.SetSelectIcon(false);
		}
		
		m_EventTrigger = this.gameObject.GetComponent<UIEventTrigger>();


		EventDelegate onPress = new EventDelegate(OnPressStart);
		EventDelegate OnRelease = new EventDelegate(this.OnRelease);
		EventDelegate handler = new EventDelegate(OnClickedByTrigger);
		if (m_EventTrigger != null)
		{
			m_EventTrigger.onPress.Add(onPress);
			m_EventTrigger.onRelease.Add(OnRelease);
			m_EventTrigger.onClick.Add(handler);
		}
		
	}


	/// <summary>
	/// Counts down the click lock and resolves the current press into a click or an info request.
	/// Example: a press at 10.0 s released at 10.2 s gives an elapsed time of 0.2, which is not
	/// above 0.5, so OnClicked runs if the slot is unlocked. A press still held at 10.6 s opens the
	/// info modal.
	/// </summary>
	void Update()
	{
		// When make mistake about touch on monster spot, make must lock time.
		if(m_waitTime > 0)
		{
			m_waitTime -= Time.deltaTime;
		}
		else
		{
			// m_waitTime can dip below zero on the last decrement. It is clamped here, and the
			// lock is released one frame after the timer runs out.
			m_waitTime = 0;
			
			if(m_isLock)
			{
				m_isLock = false;
			}
		}
		
		// Pressed and still held, with no modal open: opening the modal here sets ShowInfoFlag, so
		// the release that follows is ignored.
		if (OnPressFlag && !OnReleaseFlag && !ShowInfoFlag )
		{
			if ((Time.realtimeSinceStartup - StartPressTime) > MaxWaitTime)
			{
				ShowMonsterInfo();
			}
		}
		// Released: OnClicked and ShowMonsterInfo both clear the press flags, so this branch acts
		// once per press. While locked, the flags stay set and the click is checked again on later
		// frames until the lock expires or the hold time passes ShowInfoTime.
		if (OnPressFlag && OnReleaseFlag && !ShowInfoFlag )
		{
			if ((Time.realtimeSinceStartup - StartPressTime) > ShowInfoTime)
			{
				ShowMonsterInfo();
			}
			else
			{
				if( !m_isLock )
					OnClicked();
			}
		}
	}


	/// <summary>
	/// Empties the slot and detaches it from its team item. Host_MonsterData and Guest_MonsterData
	/// keep their last values.
	/// </summary>
	public void unSetMonster()
	{
		// debug code.

		Debug.Log("<color=red>  unSetMonster  </color>");
		Debug.Log("unset monster called , owneruser ID : " + ownerUserID + " ,monsterID : " 
				  + monsterID + " , my Index = " + m_MyIndex);

		TeamItemObj = null;

		SetDefaultTexture();
		isContain = false;
		m_IsBrotherMonster = false;
		m_userMonsterID = -1;
		ownerUserID = -1;
		monsterID = -1;
		m_IsPowerUpMonster = false;

		ParticleEffectOFF();
	}

	/// <summary>
	/// Clears the press state and locks further clicks for 0.5 s, since both Update and the
	/// trigger's onClick can reach this method for one tap. Only the slot's owner actually empties
	/// it, and the team item is then told through UserSelectFromPlayerMonster.
	/// </summary>
	public void OnClicked()
	{
		Debug.Log("Clicked");

		ShowInfoFlag = false;
        OnPressFlag = false;
        OnReleaseFlag = false;
		m_isLock = true;
		m_waitTime = 0.5f;


		// For an empty slot ownerUserID is -1, so this matches only when the local user's ID is -1
		// as well.
		if (MultiplayerBridgeCode.GetUserIDFromGame() == ownerUserID)
		{
			// unset Monster

			SetDefaultTexture();
			isContain = false;
			m_IsBrotherMonster = false;
			m_IsPowerUpMonster = false;
			m_userMonsterID = -1;
			ownerUserID = -1;
			monsterID = -1;

			ParticleEffectOFF();

			TeamItemObj.GetComponent<MultiTeamItem>().UserSelectFromPlayerMonster();
		}
	}


	/// <summary>
	/// Starts timing a new press and clears any earlier release, so Update measures from this
	/// press.
	/// </summary>
	void OnPressStart()
	{
		Debug.Log("onPress!!!!!!!!!!!");
		OnPressFlag = true;
        OnReleaseFlag = false;
        StartPressTime = Time.realtimeSinceStartup;
	}
	

	void OnRelease()
	{
		Debug.Log("on OnRelease!!!");
		OnReleaseFlag = true;
	}

	/// <summary>
	/// Click path from the trigger's onClick. It does nothing if a modal is up, the lock is active,
	/// or the press lasted longer than ShowInfoTime, because Update handles those cases as a long
	/// press.
	/// </summary>
	private void OnClickedByTrigger()
	{
		if (ShowInfoFlag || m_isLock || (Time.realtimeSinceStartup - StartPressTime) > ShowInfoTime)
		{
			return;
		}
		OnClicked();
	}



	/// <summary>
	/// Chooses which asset bundle info to download: the brother data for a boosted monster,
	/// otherwise the guest data. It opens the information modal once the download finishes.
	/// </summary>
	private void StartDownloadMonsterTexture()
	{
		UserTemporary d = masterDataManager.Instance.userTemporary;

		if(m_IsPowerUpMonster)
		{
			d.m_oDictAssetBundleInfo = m_MultiBrotherMonster.assetData;
		}
		else
		{
			d.m_oDictAssetBundleInfo = Guest_MonsterData.assetData;
		}

		DownloadManager.Instance.StartDownload(() => {

			ShowOtherMonsterInfo(null);
		
		}, true, -1);

	}
	
	/// <summary>
	/// Builds the modal payload from the guest data. For a boosted monster it swaps in the upgrade
	/// ID, attack, HP and level, and it takes the secret ability percent from the local party deck
	/// when the monster is found there.
	/// </summary>
	private void ShowOtherMonsterInfo(Dictionary<string,object> dict)
	{
		// MultiUserMonsterData is a struct, so sendData is a copy: the power-up values written below
		// go to the modal only, and the slot's guest data keeps the values that IsPowerUp compares.
		MultiUserMonsterData sendData = Guest_MonsterData;

		if(m_IsPowerUpMonster)
		{
			sendData.monsterId = m_MultiBrotherMonster.UpGradeMonsterID;
			sendData.attack = m_MultiBrotherMonster.UpGradeAttack;
			sendData.hp = m_MultiBrotherMonster.UpGradeHP;
			sendData.level = m_MultiBrotherMonster.UpGradeLv;

			int selectDeck = MultiplayerSystem.Lobby.GetDeckNum();
			int idx = Singleton<MonsterManager>.Instance.monsterPartyList[selectDeck].monsterData.FindIndex(
				(m) => { return m.data.UserMonsterId == UserMonsterID; }
			);
			if (idx >= 0)
			{
				sendData.secretAbilityPercent = Singleton<MonsterManager>.Instance.monsterPartyList[selectDeck].monsterData[idx].data.SecretAbilityPercent;
			}
		}


		Dictionary<string, object> info_dict = new Dictionary<string, object>();
		info_dict.Add("MultiUserMonsterData", sendData);

		// The waiting dialog is hidden while the modal is shown. resetShowFlag turns it back on
		// when the modal closes.
		m_teamItem.OFF_waitingDialog();

		UIManager.ShowModal("ModalMonsterInformation", info_dict, (temp) => {
			resetShowFlag();
		}, false);
	}
	
	// register from partyPlayerMonster
	
	System.Action reset_callback = null;
	/// <summary>
	/// Only one callback is kept. Each call replaces the previous one, and resetShowFlag invokes it
	/// after clearing its own flags.
	/// </summary>
	public void RegisterResetFlagCallBack( System.Action _reset )
	{
		reset_callback = _reset;
	}
	
	/// <summary>
	/// Clears the press and info flags without calling the registered callback or touching the
	/// waiting dialog.
	/// </summary>
	public void resetShowFlag_byPartyPlayerMonsters()
	{
		ShowInfoFlag = false;
		OnReleaseFlag = false;
		OnPressFlag = false;
	}
	
	/// <summary>
	/// Runs when an info modal closes, or when ShowMonsterInfo cannot find the monster. It clears
	/// the flags so Update accepts presses again, notifies the registered callback, and turns the
	/// team item's waiting dialog back on.
	/// </summary>
	private void resetShowFlag()
	{
		ShowInfoFlag = false;
		OnReleaseFlag = false;
		OnPressFlag = false;
		
		// call reset flag
		if(reset_callback != null)
		{
			reset_callback();
		}
		m_teamItem.ON_waitingDialog();
	}
	
	

	/// <summary>
	/// The owner of a monster that is not boosted sees their own party entry from the selected
	/// deck. Boosted monsters and other users' monsters go through the download path, which shows
	/// the MultiUserMonsterData. For an empty slot no modal is opened.
	/// </summary>
	void ShowMonsterInfo()
	{
		// Show MonsterInformation in detail
		ShowInfoFlag = true;
		OnPressFlag = false;
		OnReleaseFlag = false;

		if(MultiplayerBridgeCode.GetUserIDFromGame() == ownerUserID )
		{
			Dictionary<string, object> info_dict = new Dictionary<string, object>();

			if(m_IsPowerUpMonster)
			{
				StartDownloadMonsterTexture();
			}
			else
			{
				int selectDeck = MultiplayerSystem.Lobby.GetDeckNum();
				int idx = Singleton<MonsterManager>.Instance.monsterPartyList[selectDeck].monsterData.FindIndex( 
					(m) => { return m.data.UserMonsterId == UserMonsterID; }
				);

				// The monster is not in the currently selected deck, so no modal opens and the
				// flags are reset right away.
				if (idx < 0)
				{
					// didn't reshow dialog!!
					resetShowFlag();
					return;
				}
				
				// The local record is passed, the multiplayer slot is left null, and NoEquip is
				// set for the modal.
				info_dict.Add("monster:userMonsterData", Singleton<MonsterManager>.Instance.monsterPartyList[selectDeck].monsterData[idx].data);
				info_dict.Add("MultiUserMonsterData", null);
				info_dict.Add("NoEquip", true);


				m_teamItem.OFF_waitingDialog();

				UIManager.ShowModal("ModalMonsterInformation", info_dict, (temp) => {
					
					resetShowFlag();
					
				}, false);
			}

		}
		else if(ownerUserID != -1)
		{
			StartDownloadMonsterTexture();
			
		}
	}
	// fuction for show  Icons......
	public void SetIconActive( int _index , bool _flag )
	{
		// The null check covers missing entries but not the range, so an index outside the array
		// throws.
		if( m_icon != null && m_icon[_index] != null )
		{
			m_icon[_index].SetActive(_flag);
		}
	}
	
	public void SetLvActive( bool _flag )
	{
	}
	


	public bool isSetPlayerMonster()
	{
		return isContain;
	}

	public int GetContainMonsterID()
	{
		return monsterID;
	}

	public int GetOwnerUserID()
	{
		return ownerUserID;
	}

	public userMonsterData GetHostMonsterData()
	{
		return Host_MonsterData;
	}

	public MultiUserMonsterData GetGuestMonsterData()
	{
		return Guest_MonsterData;
	}


	/// <summary>
	/// Resets the icon to its default look with a white, unscaled level and no weapon. Any
	/// exception, such as a missing icon widget, is logged instead of being passed to the caller.
	/// </summary>
	public void SetDefaultTexture()
	{
		try {
			m_monsterIcon.SetupDefaultIcon(true, false);
			m_monsterIcon.ChangeLvTextColor(Color.white, true, true);
			m_monsterIcon.LvContainer.transform.localScale = Vector3.one;
			m_monsterIcon.SetActiveWeaponEquip(0);
		}
		catch (System.Exception e) {
			Debug.Log(e.Message);
		}
	}
	/// <summary>
	/// Always uses the MultiUserMonsterData overload, with the stored guest data, even when the
	/// slot was first filled from local data.
	/// </summary>
	public void ReSetTexture()
	{
		SetTexture(ownerUserID, monsterID, Guest_MonsterData, TeamItemObj);
	}

	/// <summary>
	/// Fills the slot from the local user's own record. It returns early on null data or a null
	/// team item.
	/// </summary>
	public void SetTexture( int _userID, int _monsterID, userMonsterData _monsterData , GameObject MultiPlayerTeamItem_Object )
	{
		if( _monsterData == null || MultiPlayerTeamItem_Object == null )
		{
			return;
		}

		// This is evaluated before monsterID and ownerUserID are overwritten below. It is true
		// only if the same owner and monster were already in this slot as a brother monster.
		if( GetOwnerUserID() == _userID && monsterID == _monsterID && m_IsBrotherMonster )
		{
			IsSameMonster = true;
		}
		else
		{
			IsSameMonster = false;
		}
		
		monsterID = _monsterID;
		ownerUserID = _userID;
		m_userMonsterID = _monsterData.UserMonsterId;
		m_MonsterAttribute = _monsterData.Attribute;
		isContain = true;

		TeamItemObj = MultiPlayerTeamItem_Object;
		m_teamItem = TeamItemObj.GetComponent<MultiTeamItem>();


		Host_MonsterData = _monsterData;
		// The true flag adds the locally equipped weapon to the guest data.
		Guest_MonsterData = CreateMultiUserMonsterData(_monsterData, true);
		m_IsPowerUpMonster = false;

		// check for check brother monster

		CheckBrotherMonster(_userID, _monsterID);

		// Check PowerUp Monster

		if (PowerUpDic != null && m_IsBrotherMonster == false)
		{
			monsterMasterData monster = masterDataManager.Instance.getMonsterMasterData(_monsterData.MonsterId);
			int MonsterCategoryId = monster.MonsterCategoryId;

			// PowerUp check .. to rebuild PowerUp dic instead of current PowerUp
			if (PowerUpDic.ContainsKey(MonsterCategoryId) == true)
			{
				userMonsterData PowerUpUserMonsterData = _monsterData.GetPowerUpData(PowerUpDic[MonsterCategoryId]);
				Host_MonsterData = PowerUpUserMonsterData;
				Guest_MonsterData = CreateMultiUserMonsterData(PowerUpUserMonsterData, true);
			}
		}



		// Get Host LobbyUser Data
		LobbyUser lbUsr = GetLobbyUser(_userID);

		// IsPowerUp is called only for brother monsters, so for other monsters m_IsPowerUpMonster
		// stays false from above. IsPowerUp compares against Guest_MonsterData, which must already
		// hold the current monster.
		if (IsExistBrotherMonster == true && IsPowerUp() == true)
		{
			// A copy of Guest_MonsterData (a struct): the upgraded ID, attack and HP are shown, and
			// the guest data keeps the values that IsPowerUp compares.
			MultiUserMonsterData PowerUp = Guest_MonsterData;
			
			// PowerUp!!
			
			PowerUp.monsterId = m_MultiBrotherMonster.UpGradeMonsterID;
			PowerUp.attack = m_MultiBrotherMonster.UpGradeAttack;
			PowerUp.hp = m_MultiBrotherMonster.UpGradeHP;
			
			// For a different monster the icon keeps its current level, and ParticleEffectON
			// counts the label up to the upgrade level. For the same monster the upgrade level is
			// shown directly.
			if(IsSameMonster == true)
			{
				PowerUp.level = m_MultiBrotherMonster.UpGradeLv;
			}
			
			userMonsterData PowerUpUserMonsterData = userMonsterData.CreateUserMonsterData(PowerUp);
			m_monsterIcon.SetupMultiplayerMonster(PowerUpUserMonsterData, true, lbUsr);

			ParticleEffectON();
		}
		else
		{
			
			// EffectOff
			if (m_BrotherEffects != null)
			{
				m_BrotherEffects.SetActive(false);
			}
			
			if (m_BrotherAbilityEffects != null)
			{
				m_BrotherAbilityEffects.SetActive(false);
			}
			
			if(lbUsr == null)
			{
				Debug.LogError("lbUsr is null");
			}
			
			m_monsterIcon.SetupMultiplayerMonster(Host_MonsterData, true, lbUsr);
			
			if (m_monsterIcon != null)
			{
				m_monsterIcon.ChangeLvTextColor(Color.white, true, true);
			}
		}

		// The weapon badge comes from the local weapon manager, keyed by the user monster ID.
		// Weapon ID 0 is passed when nothing is equipped.
		UserWeaponData equipData = Singleton<WeaponManager>.Instance.GetEquippedWeapon(_monsterData.UserMonsterId);
		m_monsterIcon.SetActiveWeaponEquip((equipData != null ? equipData.WeaponId : 0));
	}


	/// <summary>
	/// Fills the slot from lobby-synced data. Unlike the other overload, it does not store
	/// Host_MonsterData, and it derives m_MonsterAttribute from the data that is actually drawn.
	/// </summary>
	public void SetTexture(int _userID, int _monsterID, MultiUserMonsterData _monsterData, GameObject MultiPlayerTeamItem_Object)
	{
		if (MultiPlayerTeamItem_Object == null)
		{
			return;
		}

		if (GetOwnerUserID() == _userID && monsterID == _monsterID && m_IsBrotherMonster)
		{
			IsSameMonster = true;
		}
		else
		{
			IsSameMonster = false;
		}

		monsterID = _monsterID;
		ownerUserID = _userID;
		m_userMonsterID = _monsterData.userMonsterId;
		isContain = true;

		TeamItemObj = MultiPlayerTeamItem_Object;
		m_teamItem = TeamItemObj.GetComponent<MultiTeamItem>();

		Guest_MonsterData = _monsterData;

		// check for check brother monster

		CheckBrotherMonster(_userID, _monsterID);

		// Check PowerUp Monster

		if (PowerUpDic != null && m_IsBrotherMonster == false)
		{
			monsterMasterData monster = masterDataManager.Instance.getMonsterMasterData(_monsterData.monsterId);
			int MonsterCategoryId = monster.MonsterCategoryId;

			// PowerUp check .. to rebuild PowerUp dic instead of current PowerUp
			if (PowerUpDic.ContainsKey(MonsterCategoryId) == true)
			{
				userMonsterData OriginalUserMonster = userMonsterData.CreateUserMonsterData(_monsterData);
				userMonsterData PowerUpUserMonsterData = OriginalUserMonster.GetPowerUpData(PowerUpDic[MonsterCategoryId]);

				// isSelf is left false, so this guest copy has no weaponData. The weapon badge
				// below reads from the _monsterData parameter instead.
				Guest_MonsterData = CreateMultiUserMonsterData(PowerUpUserMonsterData);
			}
		}

		// Cleared after the PowerUpDic step, so IsPowerUp below is the only thing that can set it.
		m_IsPowerUpMonster = false;

		// lookup lobbyuser data..  from _userID!!
		LobbyUser lbUsr = GetLobbyUser(_userID);

		if (IsExistBrotherMonster == true && IsPowerUp() == true)
		{
		
			// PowerUp!!

			_monsterData.monsterId = m_MultiBrotherMonster.UpGradeMonsterID;
			_monsterData.attack = m_MultiBrotherMonster.UpGradeAttack;
			_monsterData.hp = m_MultiBrotherMonster.UpGradeHP;
			
			if(IsSameMonster == true)
			{
				_monsterData.level = m_MultiBrotherMonster.UpGradeLv;
			}


            userMonsterData upgrade_userMonData = userMonsterData.CreateUserMonsterData(_monsterData);
			// The attribute is taken from the upgraded data, so it follows the upgrade monster ID
			// when that ID differs from the original.
			m_MonsterAttribute = upgrade_userMonData.Attribute;

			m_monsterIcon.SetupMultiplayerMonster( upgrade_userMonData, true, lbUsr);

			ParticleEffectON();
		}
		else
		{
            userMonsterData userMonData = userMonsterData.CreateUserMonsterData(Guest_MonsterData);
			m_MonsterAttribute = userMonData.Attribute;

			// EffectOff
			if (m_BrotherEffects != null)
			{
				m_BrotherEffects.SetActive(false);
			}

			if (m_BrotherAbilityEffects != null)
			{
				m_BrotherAbilityEffects.SetActive(false);
			}
			
			m_monsterIcon.SetupMultiplayerMonster( userMonData, true, lbUsr);

			if (m_monsterIcon != null)
			{
				m_monsterIcon.ChangeLvTextColor(Color.white, true, true);
			}
		}


		// Weapon ID 0 hides the weapon badge.
		BattleWeaponData weapon = _monsterData.weaponData;

		m_monsterIcon.SetActiveWeaponEquip( (weapon != null ? weapon.WeaponId : 0) );
	}

	/// <summary>
	/// Stopping and then playing restarts the particle system from its beginning, even if it was
	/// already running.
	/// </summary>
	public void StartBrotherAbilityEffect()
	{
		if (m_BrotherAbilityEffects != null)
		{
			ParticleSystem particle = m_BrotherAbilityEffects.GetComponent<ParticleSystem>();

			if (particle != null)
			{
				particle.Stop();
				particle.Play();
			}

			m_BrotherAbilityEffects.SetActive(true);
		}
	}

	public void StopBrotherAbilityEffect()
	{
		if (m_BrotherAbilityEffects != null)
		{
			m_BrotherAbilityEffects.SetActive(false);
		}
	}


	// Particle System is BrotherEffect Part  <- game

	private void ParticleEffectON()
	{
		// When the same brother monster is set again and its upgrade has not changed since the
		// last CheckBrotherMonster, nothing is replayed.
		if( IsSameMonster == true && IsPowerUp_B2B() == false )
		{
			// Not Need to start BrotherEffect and PowerUp
		}
		else
		{
			if (m_teamItem != null)
			{
				m_teamItem.EnableBrotherExistPowerUp();
			}

			if (m_monsterIcon != null &&
				m_monsterIcon.SetIconAnimation != null)
			{
				m_monsterIcon.SetIconAnimation.enabled = true;
				m_monsterIcon.SetIconAnimation.Stop();
				m_monsterIcon.SetIconAnimation.Play();
			}

			if (m_BrotherEffects != null)
			{
				m_BrotherEffects.SetActive(true);
			}

			// co_EffectWait hides m_BrotherEffects after one second and marks IsPlayingAnimation
			// true until then.
			StartCoroutine(co_EffectWait());

			// The level animation counts up from Guest_MonsterData.level, which the boost does not
			// overwrite (it is written to copies).
			if (IsPowerUpLevel())
			{
				StartCoroutine(co_StartLvAnimaion());
			}


			GameSoundManager.Instance.playSE(GameSoundManager._SOUND_SE._SOUND_SE_PUZZLE_SKILL_STATUSUP, false, false, GameSoundManager._SOUND_CATEGORY._SOUND_CATEGORY_3);

		}

	}

	/// <summary>
	/// Stops the icon animation, hides the brother effect and resets the level colour.
	/// m_BrotherAbilityEffects is left as it is.
	/// </summary>
	private void ParticleEffectOFF()
	{
		if (m_monsterIcon != null &&
			m_monsterIcon.SetIconAnimation != null)
		{
			m_monsterIcon.SetIconAnimation.Stop();
			m_monsterIcon.SetIconAnimation.enabled = false;
		}

		if (m_BrotherEffects != null)
		{
			m_BrotherEffects.SetActive(false);
		}

		if (m_monsterIcon != null)
		{
			m_monsterIcon.ChangeLvTextColor(Color.white, true, true);
		}

		m_IsPlayingLevelAnimation = false;
	}

	/// <summary>
	/// Scales the level up over 0.25 s, then counts it up. The whole sequence ends with
	/// finishLvAnim shrinking the level back.
	/// </summary>
	IEnumerator co_StartLvAnimaion()
	{
		StartLvScale();

		yield return new WaitForSeconds(0.25f);

		StartLvAnimation(Guest_MonsterData.level, m_MultiBrotherMonster.UpGradeLv);
	}

	IEnumerator co_EffectWait()
	{
		m_IsPlayingBrotherEffect = true;

		yield return new WaitForSeconds(1.0f);

		m_IsPlayingBrotherEffect = false;

		// EffectOff
		if (m_BrotherEffects != null)
		{
			m_BrotherEffects.SetActive(false);
		}
	}

	// start Scale and lvVal Up
	void StartLvScale()
	{
		m_IsPlayingLevelAnimation = true;

		// Grows the level container from 1.0 to 1.5 over 0.25 s. The z scale stays at 1.
		iTween.ValueTo(gameObject, iTween.Hash("time", 0.25f, "from", 1.0f, "to", 1.5f, "onupdate", (System.Action<float>)((value) => {
			if (m_monsterIcon != null && m_monsterIcon.LvContainer != null)
			{
				m_monsterIcon.LvContainer.transform.localScale = new Vector3(value, value, 1.0f);
			}
		})));
	}

	void StartLvAnimation(int _fromLv, int _toLv)
	{
		if (m_monsterIcon == null)
		{
			m_IsPlayingLevelAnimation = false;
			return;
		}

		// Counts the label from _fromLv to _toLv over 0.5 s. The cast truncates, so an
		// interpolated value of 14.7 shows as 14.
		iTween.ValueTo(gameObject, iTween.Hash("time", 0.5f, "from", _fromLv, "to", _toLv, "onComplete", "finishLvAnim", "onupdate", (System.Action<float>)((value) => {
			if (m_monsterIcon != null && m_monsterIcon.LvNumLabel != null)
			{
				int tmp = (int)value;

				m_monsterIcon.LvNumLabel.text = tmp.ToString();
			}
		})));


		// Drops the blue channel from 1 to 0, so the level text shifts from white to yellow while
		// it counts.
		iTween.ValueTo(gameObject, iTween.Hash("time", 0.5f, "from", 1.0f, "to", 0.0f, "onComplete", "finishLvAnim", "onupdate", (System.Action<float>)((value) => {
			if (m_monsterIcon != null)
			{
				m_monsterIcon.ChangeLvTextColor(new Color(1.0f, 1.0f, value), true, true);
			}
		})));
	}

	void finishLvAnim()
	{
		// Shrinks the level from 1.5 back to 1.0 over 0.25 s. CompleteFinishLevelAnim then clears
		// m_IsPlayingLevelAnimation.
		iTween.ValueTo(gameObject, iTween.Hash("time", 0.25f, "from", 1.5f, "to", 1.0f, "onComplete", "CompleteFinishLevelAnim", "onupdate", (System.Action<float>)((value) => {
			if (m_monsterIcon != null && m_monsterIcon.LvContainer != null)
			{
				m_monsterIcon.LvContainer.transform.localScale = new Vector3(value, value, 1.0f);
			}
		})));
	}

	void CompleteFinishLevelAnim()
	{
		m_IsPlayingLevelAnimation = false;
	}

	/// <summary>
	/// Copies the fields used in multiplayer from a local record. Null input gives a
	/// default-constructed value. isSelf adds the weapon equipped by the local user.
	/// </summary>
	MultiUserMonsterData CreateMultiUserMonsterData(userMonsterData data,bool isSelf = false)
	{
		MultiUserMonsterData sendData = new MultiUserMonsterData();

		if (data == null)
		{
			return sendData;
		}


		sendData.monsterId = data.MonsterId;
		sendData.level = data.Level;

		sendData.userMonsterId = data.UserMonsterId;

		sendData.ex = data.Exp;
		sendData.souls = data.Souls;

		sendData.ExAbilityUnlock = data.ExUnlock;


		// AbilityUnlock Check

		monsterMasterData mst_data = masterDataManager.Instance.getMonsterMasterData(data.MonsterId);

		// The flag is 1 if the first secret ability is unlocked and 0 otherwise.
		if (MonsterManager.IsAbilityUnlocked(data, mst_data.SecretAbilityId1))
		{
			sendData.abilityUnlockFlg1 = 1;
		}
		else
		{
			sendData.abilityUnlockFlg1 = 0;
		}

		if( isSelf == true )
		{
			UserWeaponData userWeaponData = Singleton<WeaponManager>.Instance.GetEquippedWeapon(sendData.userMonsterId);
			
			if (userWeaponData != null)
			{
				sendData.weaponData = BattleWeaponData.CreateByUserWeaponData(userWeaponData);
			}
		}


		return sendData;
	}


	/// <summary>
	/// Searches the lobby user list linearly for a matching ID. If none matches and this client
	/// hosts the lobby, it returns the dummy host user, otherwise null.
	/// </summary>
	LobbyUser GetLobbyUser(int _userID)
	{
		// Get Host LobbyUser Data
		List<LobbyUser> lbUsrList = MultiplayerSystem.Lobby.GetUserList();

		if (lbUsrList != null)
		{	
			for (int i = 0; i < lbUsrList.Count; ++i)
			{
				if (lbUsrList[i] != null && lbUsrList[i].UserID == _userID)
				{
					return lbUsrList[i];
				}
			}
		}


		if (MultiplayerSystem.Lobby.IsSelfHost())
		{
			return MultiplayerSystem.Lobby.GetDummyHostUser();
		}

		return null;
	}


	[SerializeField]
	private GameObject m_BrotherEffects;

	[SerializeField]
	private GameObject m_BrotherAbilityEffects;


	private GameObject TeamItemObj;
	private MultiTeamItem m_teamItem;
	
	MonsterIconLight m_monsterIcon;
	

	
	/// <summary>
	/// Marks the slot as a brother monster when the owning lobby user has a brother and a deck
	/// entry with this monster ID. The first matching entry supplies the brother data.
	/// </summary>
	void CheckBrotherMonster(int _userID, int _monsterID )
	{
		if (MultiplayerSystem.Lobby.UseBrotherSyncSystem == false)
		{
			m_IsBrotherMonster = false;
			return;
		}

		// The previous brother data is saved before the search, so that IsPowerUp_B2B can tell
		// whether the upgrade changed. When nothing matches, m_MultiBrotherMonster keeps its
		// earlier value.
		m_Old_MultiBrotherMonster = m_MultiBrotherMonster;

		// Get User..
		List<LobbyUser> lbUsr = MultiplayerSystem.Lobby.GetUserList();
		
		bool isBrotherMonster = false;
		
		// lookup user with userID
		if (lbUsr != null)
		{	
			for (int j = 0; j < lbUsr.Count; ++j)
			{
				if (lbUsr[j] != null && lbUsr[j].UserID == _userID)
				{
					// check brother monster
					
					if (lbUsr[j].userStatus.IsExistBrother == true)
					{
						for (int i = 0; i < lbUsr[j].deckData.Count; ++i)
						{
							if (lbUsr[j].deckData[i].userMonserData.monsterId == _monsterID)
							{
								isBrotherMonster = true;
								m_MultiBrotherMonster = lbUsr[j].deckData[i].userMonserData.BrotherMonterData;
								break;
							}
						}
					}
				}
				
				if (isBrotherMonster == true)
				{
					break;
				}
			}
		}
		
		m_IsBrotherMonster = isBrotherMonster;
	}

	/// <summary>
	/// Boosted means the upgrade level is higher than the guest level, or a nonzero upgrade ID
	/// differs from the guest monster ID. Example: UpGradeLv 20 against level 15 returns true. As a
	/// side effect it sets m_IsPowerUpMonster, which ShowMonsterInfo and
	/// StartDownloadMonsterTexture read.
	/// </summary>
	bool IsPowerUp()
	{
		if (MultiplayerSystem.Lobby.UseBrotherSyncSystem == false)
		{
			m_IsPowerUpMonster = false;
			return false;
		}

		if (m_MultiBrotherMonster.UpGradeLv > Guest_MonsterData.level ||
			(m_MultiBrotherMonster.UpGradeMonsterID > 0 &&
			 m_MultiBrotherMonster.UpGradeMonsterID != Guest_MonsterData.monsterId ))
		{
			m_IsPowerUpMonster = true;
			return true;
		}

		m_IsPowerUpMonster = false;
		return false;
	}

	/// <summary>
	/// Compares the current brother upgrade with the one saved by the last CheckBrotherMonster.
	/// Example: an old UpGradeLv of 18 and a new one of 20 returns true.
	/// </summary>
	bool IsPowerUp_B2B()
	{
		if (MultiplayerSystem.Lobby.UseBrotherSyncSystem == false)
		{
			return false;
		}

		if (m_MultiBrotherMonster.UpGradeLv > m_Old_MultiBrotherMonster.UpGradeLv ||
			(m_MultiBrotherMonster.UpGradeMonsterID > 0 &&
			 m_MultiBrotherMonster.UpGradeMonsterID != m_Old_MultiBrotherMonster.UpGradeMonsterID ))
		{
			return true;
		}
		
		return false;
	}

	/// <summary>
	/// Starts the level count-up only when the upgrade level is above the guest level. A changed
	/// monster ID alone does not start it.
	/// </summary>
	bool IsPowerUpLevel()
	{
		if (MultiplayerSystem.Lobby.UseBrotherSyncSystem == false)
		{
			return false;
		}

		if (m_MultiBrotherMonster.UpGradeLv > Guest_MonsterData.level)
		{
			return true;
		}
		
		return false;
	}

	MultiBrotherMonster m_MultiBrotherMonster;
	MultiBrotherMonster m_Old_MultiBrotherMonster;

	bool m_IsBrotherMonster = false;
	bool m_isLock = false;
	float m_waitTime = 0f;


}
