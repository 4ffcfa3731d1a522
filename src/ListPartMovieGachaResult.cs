/*
 * Fills one list cell for a single gacha pull result: monster name, icon, attributes, tribe,
 * rarity marker, recommended level, ownership badge and a gacha ball textured by the monster's
 * base rarity. Initialize reads the cell's data dictionary, turns off its buttons, then builds the
 * UI in SetUpData. The buttons stay off until OnFinishAllAnim turns them back on.
 * PlayAnimGachaBallOpen stores a callback and either fires the Animator's "OpenGachaBall" trigger
 * or, for an already opened cell, calls back at once through OnFinishGachaBallOpen. Selection is
 * shared with the PopupMovieGachaResultList passed in data, which receives the list index on
 * select and decides the initial highlight.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class ListPartMovieGachaResult : UICommonWidget
{
	[SerializeField]
	UIWidget		m_wrapWidget						= null;
	[SerializeField]
	UILabel			m_monsterName						= null;
	[SerializeField]
	UITexture		m_monsterIcon						= null;
	[SerializeField]
	UISprite		m_attribute							= null;
	[SerializeField]
	UISprite		m_subAttribute						= null;
	[SerializeField]
	UITexture		m_tribe								= null;
	[SerializeField]
	UILabel			m_rarity							= null;
	[SerializeField]
	List< GameObject > m_rarityTextList					= null;
	[SerializeField]
	List< GameObject >	m_recommendLevelList			= null;
	[SerializeField]
	GameObject		m_selected							= null;
	[SerializeField]
	GameObject		m_notSelected						= null;
	[SerializeField]
	GameObject		m_isHave							= null;
	[SerializeField]
	GameObject		m_isNotHave							= null;
	[SerializeField]
	List< Texture > m_gachaBallTexturesTop				= null;
	[SerializeField]
	List< Texture > m_gachaBallTexturesBottom			= null;
	[SerializeField]
	GameObject		m_gachaBallTop						= null;
	[SerializeField]
	GameObject		m_gachaBallBottom					= null;
	[SerializeField]
	GameObject		m_revealEffect						= null;
	[SerializeField]
	List< GameObject >	m_buttonList					= null;

	PopupMovieGachaResultList	m_popupMovieGachaResultList		= null;
	GachaResult					m_gachaResult					= null;
	userMonsterData				m_userMonsterData				= null;
	/// <summary>
	/// Stays -1 when "ListIndex" is absent from the data.
	/// </summary>
	int							m_listIndex						= -1;
	/// <summary>
	/// When true, a monster the user does not own is still not flagged as new.
	/// </summary>
	bool						m_isOverlap						= false;
	/// <summary>
	/// True when this ball was opened before; the open animation is skipped and the callback runs
	/// at once.
	/// </summary>
	bool						m_isOpened						= false;

	/// <summary>
	/// Set by PlayAnimGachaBallOpen and run by OnFinishGachaBallOpen; a later call replaces the
	/// earlier callback.
	/// </summary>
	System.Action				m_cbOpenGachaBall				= null;

	public UIWidget GetWrapWidget()
	{
		return m_wrapWidget;
	}
	public int GetListIndex()
	{
		return m_listIndex;
	}

	public override void Initialize( Dictionary<string, object> data, Action<Dictionary<string, object>> cb )
	{
		base.Initialize( data, cb );

		// Buttons start disabled so they can't be tapped during the reveal; only objects that
		// carry both a UIButton and a BoxCollider are touched, and OnFinishAllAnim reverses this.
		foreach( GameObject obj in m_buttonList )
		{
			UIButton uiButton = obj.GetComponent< UIButton >();
			BoxCollider boxCollider = obj.GetComponent< BoxCollider >();
			if( obj != null && uiButton != null && boxCollider != null )
			{
				uiButton.enabled = false;
				boxCollider.enabled = false;
			}
		}

		SetUpData();
		// Hidden until EnableRevealEffect is called.
		UIUtil.SetActive( m_revealEffect, false );
	}

	void SetUpData()
	{
		// Missing keys fall back to the defaults given here.
		m_popupMovieGachaResultList			= UIUtil.GetData< PopupMovieGachaResultList >( m_data, "PopupMovieGachaResultList", null );
		m_gachaResult						= UIUtil.GetData< GachaResult >( m_data, "GachaResult", null );
		m_listIndex							= UIUtil.GetData< int >( m_data, "ListIndex", -1 );
		m_isOverlap							= UIUtil.GetData< bool >( m_data, "isOverlap", false );
		m_isOpened							= UIUtil.GetData< bool >( m_data, "isOpened", false );

		// Without a GachaResult, the cell keeps only the fields read above and gets no Animator
		// trigger, textures or text.
		if( m_gachaResult == null )
		{
			return;
		}

		// "SkipOpen" shows the opened state directly, while "Reset" puts the ball back in its
		// closed state.
		if( m_isOpened )
		{
			GetComponent< Animator >().SetTrigger( "SkipOpen" );
		}
		else
		{
			GetComponent< Animator >().SetTrigger( "Reset" );
		}

		monsterMasterData md = masterDataManager.Instance.getMonsterMasterData( m_gachaResult.m_hitMonsterId );
		// Ownership is looked up by monster category, so any owned monster of the same category
		// makes this result count as owned.
		m_userMonsterData = masterDataManager.Instance.userMonster.getMonsterByCategory( md.MonsterCategoryId );

		// Example: BaseRare 3 gives texture index 2, and BaseRare 0 or below is clamped to index
		// 0.
		int baseRareInt = md.BaseRare - 1;
		if( baseRareInt < 0 )
		{
			baseRareInt = 0;
		}
		UIUtil.UITexture_SetTexture( m_gachaBallTop, m_gachaBallTexturesTop[ baseRareInt ] );
		UIUtil.UITexture_SetTexture( m_gachaBallBottom, m_gachaBallTexturesBottom[ baseRareInt ] );

		UIUtil.SetText( m_monsterName, md.MonsterName );
		UIUtil.SetText( m_rarity, md.Rare.ToString() );
		// Example: Rare 4 shows only entry 3; a Rare outside 1..Count hides every entry.
		for( int i = 0 ; i < m_rarityTextList.Count ; ++i )
		{
			GameObject rarityText = m_rarityTextList[ i ];
			if( i == md.Rare - 1 )
			{
				UIUtil.SetActive( rarityText, true );
			}
			else
			{
				UIUtil.SetActive( rarityText, false );
			}
		}

		// Example: m_recommendLv 2 gives index 1. A level of 0 or one above the list size fails
		// the check, and the markers keep whatever active state they already had.
		int recommendLv = m_gachaResult.m_recommendLv - 1;
		if( m_recommendLevelList != null && recommendLv >= 0 && m_recommendLevelList.Count > recommendLv )
		{
			for( int i = 0 ; i < m_recommendLevelList.Count ; ++i )
			{
				GameObject recommendLevel = m_recommendLevelList[ i ];
				if( i == recommendLv )
				{
					UIUtil.SetActive( recommendLevel, true );
				}
				else
				{
					UIUtil.SetActive( recommendLevel, false );
				}
			}
		}

		MonsterManager.SetMonsterIconTexture( md.MonsterId, m_monsterIcon );
		MonsterManager.SetAttributeSprite( md.Attribute, m_attribute, md.AttributeSub, m_subAttribute );
		MonsterManager.SetTribeTexture( md.Tribe, m_tribe );
		
		// The "isNew" Animator flag is set only for an unowned monster that is not an overlap.
		if( m_userMonsterData != null )
		{
			UIUtil.SetActive( m_isHave, true );
			UIUtil.SetActive( m_isNotHave, false );
			GetComponent< Animator >().SetBool( "isNew", false );
		}
		else
		{
			UIUtil.SetActive( m_isHave, false );
			UIUtil.SetActive( m_isNotHave, true );
			GetComponent< Animator >().SetBool( "isNew", !m_isOverlap );
		}

		// The cell starts highlighted only if the parent's selected index equals this cell's
		// index.
		SwitchSelect( m_popupMovieGachaResultList.GetSelectIndex() == m_listIndex );
	}

	void SwitchSelect( bool isSelected )
	{
		UIUtil.SetActive( m_selected, isSelected );
		UIUtil.SetActive( m_notSelected, !isSelected );
	}

	/// <summary>
	/// Plays the OK sound, reports this index to the parent, then highlights this cell; clearing
	/// the other cells is left to OnUnselect.
	/// </summary>
	public void OnSelect()
	{
		GameSoundManager.Instance.playSE( GameSoundManager._SOUND_SE._SOUND_SE_OK );
		if( m_popupMovieGachaResultList != null )
		{
			m_popupMovieGachaResultList.OnSelectMonster( m_listIndex );
		}
		SwitchSelect( true );
	}

	public void OnUnselect()
	{
		SwitchSelect( false );
	}

	/// <summary>
	/// Opens an information modal for the hit. For a monster, it builds the data from the owned
	/// record plus this pull's level and souls. For a weapon, it passes the hit id as "WeaponId".
	/// Other categories open nothing.
	/// </summary>
	public void OnInfo()
	{
		Dictionary< string, object > data = new Dictionary< string, object >();
		if( m_gachaResult != null && m_gachaResult.m_hitAssetCategory == AssetData.CATEGORY.MONSTER )
		{
			userMonsterData monster = null;
			if( m_userMonsterData != null )
			{
				monster = new userMonsterData( m_userMonsterData );
				// The level is only raised, never lowered: owned Lv 10 with hit Lv 1 stays at 10.
				if( monster.Level < m_gachaResult.m_hitMonsterLv )
				{
					monster.Level = m_gachaResult.m_hitMonsterLv;
				}
				monster.Souls += m_gachaResult.m_hitMonsterSoul;
			}
			else
			{
				monster = userMonsterData.CreateUserMonsterData( m_gachaResult.m_hitMonsterId, m_gachaResult.m_hitMonsterLv, m_gachaResult.m_hitMonsterSoul );
			}

			// Example: owned souls 95 plus 10 from the hit gives 105, which is capped to 99.
			if( monster.Souls > 99 )
			{
				monster.Souls = 99;
			}

			data.Add( "monster:userMonsterData", monster );
			data.Add( "GachaTop", true );
			data.Add( "NoEquip", true );
			UIManager.ShowModal( "ModalMonsterInformation", data );
		}
		else if( m_gachaResult != null && m_gachaResult.m_hitAssetCategory == AssetData.CATEGORY.WEAPON )
		{
			data.Add( "WeaponId", m_gachaResult.m_hitMonsterId );
			data.Add( "GachaTop", true );
			UIManager.ShowModal( "ModalWeaponInformation", data );
		}
	}

	public void PlayAnimGachaBallOpen( Action callback )
	{
		m_cbOpenGachaBall = callback;

		if( m_isOpened )
		{
			OnFinishGachaBallOpen();
		}
		else
		{
			// An Animator trigger stays set until it is consumed, so the "Reset" set in SetUpData
			// is cleared first to keep it from firing after the open.
			GetComponent< Animator >().ResetTrigger( "Reset" );
			GetComponent< Animator >().SetTrigger( "OpenGachaBall" );
		}
	}

	public void OnFinishShake()
	{
		monsterMasterData md = masterDataManager.Instance.getMonsterMasterData( m_gachaResult.m_hitMonsterId );
		// Rare 5 and above hand control to the parent's ModalHide with this index instead of
		// opening the ball; lower rarities go straight to "OpenGachaBall".
		if( md.Rare >= 5 )
		{
			m_popupMovieGachaResultList.ModalHide( m_listIndex );
		}
		else
		{
			GetComponent< Animator >().SetTrigger( "OpenGachaBall" );
		}
	}

	public void OnFinishGachaBallOpen()
	{
		if( m_cbOpenGachaBall != null )
		{
			m_cbOpenGachaBall();
		}
	}

	/// <summary>
	/// Turns back on the buttons that Initialize disabled, under the same UIButton-and-BoxCollider
	/// condition.
	/// </summary>
	public void OnFinishAllAnim()
	{
		foreach( GameObject obj in m_buttonList )
		{
			UIButton uiButton = obj.GetComponent< UIButton >();
			BoxCollider boxCollider = obj.GetComponent< BoxCollider >();
			if( obj != null && uiButton != null && boxCollider != null )
			{
				boxCollider.enabled = true;
				uiButton.enabled = true;
			}
		}
	}
	
	public void EnableRevealEffect()
	{
		UIUtil.SetActive( m_revealEffect, true );
	}

	void SE_BallOpen()
	{
		GameSoundManager.Instance.playSE( GameSoundManager._SOUND_SE._SOUND_SE_GACHA_BALL_OPEN );
	}

	void SE_MonsterGet()
	{
		GameSoundManager.Instance.playSE( GameSoundManager._SOUND_SE._SOUND_SE_GACHA_MONSTER_GET_SHORT );
	}
}
