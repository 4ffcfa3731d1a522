/*
 * Describes one dungeon floor: number, type, experience, puzzle board form, start and end
 * messages, missions, a gimmick and its monsters. LoadDataString and GetDataString convert part of
 * this to and from the separator-joined string of LocalBaseData. Each monster's own string form is
 * nested inside an array, so the two methods must handle the same fields in the same order. Floor
 * ID, missions, gimmick and the start and end names and texts are not written, and they keep their
 * earlier values across a load.
 */
using System.Collections.Generic;

//
// フロア情報
//
public class DungeonFloor : LocalBaseData
{
	//--------------------------------------------------------------------------------

	public enum TYPE
	{
		/// <summary>
		/// Types are stored as their int position, starting with NONE at 0, so inserting a member
		/// before the end changes the meaning of saved floor types.
		/// </summary>
		NONE,		// なし
		NORMAL,		// モンスターフロア
		BOSS,		// ボスフロア
		AREA_BOSS,	// 部族ボスフロア
		WORLD_BOSS,	// ワールドのボスフロア
		AROUSAL_BOSS,	// 賦活ボスフロア
		BONUS,		// ボーナスフロア
	}
	/// <summary>
	/// floor_id is set by neither the constructor nor the string form, so it stays 0 until assigned
	/// through FloorId.
	/// </summary>
	private int			floor_id;
	private int			floor_no;
	private TYPE		floor_type;
	private int			exp;
	private string		puzzle_board_form;
	private List<BattleFloorMission>	battleFloorMissionList;
	private BattleFloorGimmick			battleFloorGimmickInfo;
	private int[]		start_message_ids;
	private int[]		end_message_ids;
	private string		start_name;
	private string		start_message;
	private string		end_name;
	private string		end_message;
	private DungeonFloorMonster[] monsters;
	//--------------------------------------------------------------------------------
	public int FloorId
	{
		get { return floor_id;         }
		set { floor_id = value;		}
	}
	//--------------------------------------------------------------------------------
	public int FloorNo
	{
		get { return floor_no; }
		set { floor_no = value; }
	}
	//--------------------------------------------------------------------------------
	public TYPE FloorType
	{
		get { return floor_type; }
		set { floor_type = value; }
	}
	//--------------------------------------------------------------------------------
	public int Exp
	{
		get { return exp; }
		set { exp = value; }
	}
	//--------------------------------------------------------------------------------
	public string Puzzle_board_form
	{
		get { return puzzle_board_form; }
		set { puzzle_board_form = value; }
	}
	//--------------------------------------------------------------------------------
	public List<BattleFloorMission> BattleFloorMissionList
	{
		get { return battleFloorMissionList; }
		set { battleFloorMissionList = value; }
	}
	//--------------------------------------------------------------------------------
	public BattleFloorGimmick BattleFloorGimmickInfo
	{
		get { return battleFloorGimmickInfo; }
		set { battleFloorGimmickInfo = value; }
	}

	//--------------------------------------------------------------------------------
	public int[] StartMessageIds
	{
		get { return start_message_ids; }
		set { start_message_ids = value;}
	}
	//--------------------------------------------------------------------------------
	public int[] EndMessageIds
	{
		get { return end_message_ids; }
		set { end_message_ids = value; }
	}
	//--------------------------------------------------------------------------------
	public string StartName
	{
		get { return start_name;	}
		set { start_name = value;   }
	}
	//--------------------------------------------------------------------------------
	public string StartMessage
	{
		get { return start_message;	}
		set { start_message = value;    }
	}
	//--------------------------------------------------------------------------------
	public string EndName
	{
		get { return end_name;    }
		set { end_name = value;   }
	}
	//--------------------------------------------------------------------------------
	public string EndMessage
	{
		get { return end_message;    }
		set { end_message = value;   }
	}
	//--------------------------------------------------------------------------------
	public DungeonFloorMonster[] Monsters
	{
		get { return monsters; }
		set { monsters = value; }
	}
	//--------------------------------------------------------------------------------
	public DungeonFloor()
	{
		// Arrays and the mission list start empty rather than null, and the board form starts as
		// "0". A fresh floor can therefore be serialized with no monsters.
		floor_no		= 0;
		floor_type		= TYPE.NONE;
		exp				= 0;
		puzzle_board_form = "0";
		battleFloorMissionList = new List<BattleFloorMission>();
		battleFloorGimmickInfo = null;
		start_message_ids = new int[ 0 ];
		end_message_ids = new int[ 0 ];
		monsters		= new DungeonFloorMonster[ 0 ];
		start_name		= string.Empty;
		start_message	= string.Empty;
		end_name		= string.Empty;
		end_message		= string.Empty;

		// This uses the same shared separator as the monster strings nested inside this floor.
		SetSepVal( SaveDataMgr.s_cSepVal );
	}

	//--------------------------------------------------------------------------------
	public void DumpLog( int id )
	{
	}
	//--------------------------------------------------------------------------------
	public override bool LoadDataString( string strData )
	{
		SetStringData( strData );

		// Values are popped in exactly the order GetDataString pushes them: number, type, exp,
		// board form, the two message ID arrays, then the monster strings.
		floor_no		= PopInt();
		// The int is cast to TYPE without a range check, so a number past the last member becomes
		// an unnamed enum value rather than NONE.
		floor_type		= (TYPE)PopInt();
		exp				= PopInt();
		puzzle_board_form = PopString();
		start_message_ids = PopIntArray();
		end_message_ids = PopIntArray();
		// The earlier monster array is replaced. Two monster strings give a two-element array
		// loaded in order, and an empty array gives no monsters.
		string[] arrMonsterData = PopStringArray();

		//	モンスター情報
		monsters = new DungeonFloorMonster[ arrMonsterData.Length ];
		for ( int i = 0; i < arrMonsterData.Length; i++ )
		{
			monsters[i] = new DungeonFloorMonster();
			monsters[i].LoadDataString( arrMonsterData[i] );
		}

		return	true;
	}
	//--------------------------------------------------------------------------------
	public override string GetDataString()
	{
		ResetWork();

		PushData( floor_no );
		PushData( (int)floor_type );
		PushData( exp );
		PushData( puzzle_board_form );
		PushData( start_message_ids );
		PushData( end_message_ids );
		// Monsters must not have been set to null, because Length is read here.
		int iSzData = monsters.Length;
		string[] arrMonsterData = new string[ iSzData ];

		for ( int i = 0; i < iSzData; i++ )
		{
			// Each monster is serialized on its own, and the strings are pushed as one array that
			// LoadDataString splits back into monsters.
			arrMonsterData[i] = monsters[i].GetDataString();
		}
		PushData( arrMonsterData );

		return	m_oStrData;
	}
}
