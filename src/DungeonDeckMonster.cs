//
// ダンジョン デッキのモンスター情報
//

public class DungeonDeckMonster : LocalBaseData
{
	int		owner_user_id;
	int		user_monster_id;
	string	owner_User_NickName;
	int		monster_id;
	int		skin_id;
	int		soul;
	int		level;
	int		brother;
	int		beginner;
	int		hp;
	int		attack;
	/// <summary>
	/// These two lists are outside the string form and stay null unless assigned.
	/// </summary>
	public int[]	ActionSkillIdList { get; set; }
	public int[]	AbilityId { get; set; }
	int		parameter_up;
	BattleWeaponData	weaponData;	// 戦闘で使う武器情報

	public DungeonDeckMonster()
	{
		// The constructor zeroes most fields but leaves user_monster_id and soul at 0 and the
		// nickname null.
		owner_user_id	= 0;
		monster_id		= 0;
		skin_id			= 0;
		level			= 0;
		brother			= 0;
		beginner		= 0;
		hp				= 0;
		attack			= 0;
		parameter_up	= 0;
		weaponData		= null;

		// Sets the separator used by the LocalBaseData string helpers to the shared value from
		// SaveDataMgr.
		SetSepVal( SaveDataMgr.s_cSepVal );
	}


	//--------------------------------------------------------------------------------
	public int OwnerUserId
	{
		get { return owner_user_id;		}
		set { owner_user_id = value;	}
	}
	//--------------------------------------------------------------------------------
	public int UserMonsterId
	{
		get { return user_monster_id;		}
		set { user_monster_id = value;	}
	}
	//--------------------------------------------------------------------------------
	public string OwnerUserNickName
	{
		get { return owner_User_NickName;		}
		set { owner_User_NickName = value;	}
	}
	//--------------------------------------------------------------------------------
	public int MonsterId
	{
		get { return monster_id;		}
		set { monster_id = value;		}
	}
	//--------------------------------------------------------------------------------
	public int SkinId
	{
		get { return skin_id;		}
		set { skin_id = value;		}
	}
	//--------------------------------------------------------------------------------
	public int Soul
	{
		get { return soul;		}
		set { soul = value;		}
	}
	//--------------------------------------------------------------------------------
	public int Level
	{
		get { return level;		}
		set { level = value;	}
	}
	//--------------------------------------------------------------------------------
	public int Brother
	{
		get { return brother;		}
		set { brother = value;	}
	}
	//--------------------------------------------------------------------------------
	public int Beginner
	{
		get { return beginner;		}
		set { beginner = value;	}
	}
	//--------------------------------------------------------------------------------
	public int Hp
	{
		get { return hp;		}
		set { hp = value;		}
	}
	//--------------------------------------------------------------------------------
	public int Attack
	{
		get { return attack;	}
		set { attack = value;	}
	}
	//--------------------------------------------------------------------------------
	public int ParameterUp
	{
		get { return parameter_up;		}
		set { parameter_up = value;		}
	}
    //--------------------------------------------------------------------------------
    public BattleWeaponData WeaponData {
		get { return weaponData;	}
		set { weaponData = value;	}
	}

	//--------------------------------------------------------------------------------
	public void DumpLog( int id )
	{
	}

	//--------------------------------------------------------------------------------
	public override bool LoadDataString( string strData )
	{
		// Values are popped in the same order GetDataString pushes them, and reordering either
		// side shifts every value. Only owner ID, monster ID, level, brother, beginner, hp and
		// attack come from the string. Skin, soul, parameter up, weapon, nickname, user monster ID
		// and skill lists keep whatever they held before. The method always returns true.
		SetStringData( strData );

		owner_user_id	= PopInt();
		monster_id		= PopInt();
		level			= PopInt();
		brother			= PopInt();
		beginner		= PopInt();
		hp				= PopInt();
		attack			= PopInt();

		return	true;
	}
	//--------------------------------------------------------------------------------
	public override string GetDataString()
	{
		// The push order below must match the pop order in LoadDataString, seven ints in total.
		ResetWork();

		PushData( owner_user_id );
		PushData( monster_id );
		PushData( level );
		PushData( brother );
		PushData( beginner );
		PushData( hp );
		PushData( attack );

		// Returns the string built up by the pushes above.
		return	m_oStrData;
	}

}
