/*
 * Fills one list row with a monster's icon, name, collection number, action skill icon, name and
 * description, and rarity stars, all looked up from the "MonsterId" entry of the row data.
 * OnUpdateData runs Setup each time data arrives, and each setup step returns early when its
 * widget is not assigned. Tapping the row opens the monster information modal for the same id with
 * GachaTop set.
 */
using System;
using UnityEngine;
using System.Collections.Generic;

public class ListPartTicketMonster : UICommonWidget
{
	// -----------------------------------------------
	
	[SerializeField]
	private	UITexture				MonsterIcon;
	[SerializeField]
	private	UILabel					MonsterName;
	[SerializeField]
	private	UILabel					MonsterNumber;
	[SerializeField]
	private	UISprite				SkillIcon;
	[SerializeField]
	private	UILabel					SkillIconText;
	[SerializeField]
	private	UILabel					SkillName;
	[SerializeField]
	private	UILabel					SkillDescription;

	[SerializeField] private	List<GameObject>		RarityStarList;

	/////////////////////////////////////////////////
	//  プロパティ
	/////////////////////////////////////////////////

	private int MonsterId
	{
		get
		{
			// Falls back to 0 when the row data has no "MonsterId".
			return UIUtil.GetData<int>( m_data,	"MonsterId", 0 );
		}
	}
	/// <summary>
	/// Looked up again on every access; SkillData goes through this to find the monster's action
	/// skill.
	/// </summary>
	private monsterMasterData MonsterData
	{
		get
		{
			return masterDataManager.Instance.getMonsterMasterData( MonsterId );
		}
	}
	private actionSkillMasterData SkillData
	{
		get
		{
			return masterDataManager.Instance.getActionSkillMasterData( MonsterData.ActionSkillId );
		}
	}

	public override	void	Initialize( Dictionary<string, object> data,	Action<Dictionary<string, object>> cb=null ) {

		base.Initialize(	data,	cb );
	}

	protected override	void	OnUpdateData( Dictionary<string, object> data,	Action<Dictionary<string, object>> cb=null ) {
		base.OnUpdateData(	data,	cb );

		Setup();
	}

	// -----------------------------------------------
	// Setup

	void	Setup()
	{
		SetupMonsterIcon();
		SetupMonsterName();
		SetupMonsterNumber();
		SetupSkillIcon();
		SetupSkillName();
		SetupSkillDescription();
		SetupRarityStar();
	}

	void	SetupMonsterIcon()
	{
		if( MonsterIcon == null )
		{
			return;
		}

		MonsterManager.SetMonsterIconTexture( MonsterId,	this.MonsterIcon,	0 );
	}

	void	SetupMonsterName()
	{
		if( MonsterName == null )
		{
			return;
		}

		MonsterName.text = MonsterData.MonsterName;
	}

	void	SetupMonsterNumber()
	{
		if( MonsterNumber == null )
		{
			return;
		}

		// Prefixes the collection id, so id 25 shows as "No.25".
		MonsterNumber.text = "No." + MonsterData.MonsterCollectionId;
	}

	void	SetupSkillIcon()
	{
		if( SkillIcon == null )
		{
			return;
		}
		// The skill icon is set only when both the sprite and its text label are assigned.
		if( SkillIconText == null )
		{
			return;
		}

		MonsterManager.SetMonsterIconTexture( MonsterId,	this.MonsterIcon,	0 );
		MonsterManager.SetSkillIconTexture( MonsterData.ActionSkillId,	SkillIcon,	SkillIconText );
	}

	void	SetupSkillName()
	{
		if( SkillName == null )
		{
			return;
		}

		SkillName.text = SkillData.SkillName;
	}

	void	SetupSkillDescription()
	{
		if( SkillDescription == null )
		{
			return;
		}

		SkillDescription.text = SkillData.SkillDescription;
	}

	void	SetupRarityStar()
	{
		if( RarityStarList == null )
		{
			return;
		}

		for( int i=0; i<RarityStarList.Count; ++i )
		{
			GameObject	starObj = RarityStarList[i];
			if( starObj == null	)
			{
				continue;
			}

			// Star i is on when i is below the monster's Rare value: with Rare 3 and five stars
			// the first three show and the last two are hidden; unassigned entries are skipped.
			if( i < MonsterData.Rare )
			{
				starObj.SetActive( true );
			}
			else
			{
				starObj.SetActive( false );
			}
		}
	}
	
	public void OnTapMonster()
	{
		Dictionary<string, object>	param = new Dictionary<string, object>()
		{
			{ "MonsterId",	MonsterId },
			{ "GachaTop",	true },
		};

		UIManager.ShowModal( "ModalMonsterInformation",	param );
	}
	
	// -----------------------------------------------
}
