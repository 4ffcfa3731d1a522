/*
 * Read-only record of one world stage's master settings, built only through makeInstance from a
 * WorldStageTable row, since the constructor is private. It also holds the enums that classify
 * stages, multiplay types and ranking state. A few getters derive values: the intro flags turn any
 * non-zero number into true, Background_param_Array parses the background string, and makeInstance
 * turns the comma-separated sub-boss IDs into a list.
 */
using UnityEngine;

public class WorldStageMasterData
{
	/// <summary>
	/// Values of Type that the quest confirm popup tells apart: the tower is STAGE_TYPE's, the others
	/// are none of STAGE_TYPE's and follow its last value.
	/// </summary>
	public enum ExecType
	{
		/// <summary>
		/// With GUILD_RAID at 13, these are 14, 15 and 16, so they do not share a number with any
		/// STAGE_TYPE value; TYPE_TOWER reuses 8.
		/// </summary>
		TYPE_AVALON = (int)STAGE_TYPE.GUILD_RAID + 1,
		TYPE_RACE,
		TYPE_GVG,
		TYPE_TOWER = (int)STAGE_TYPE.TOWER,
	}

	public enum CATEGORY
	{
		QUEST,
	}

	/// <summary>
	/// Type as its callers tell stages apart, in STAGE_TYPE's values: the Borg bonus's stage, the reverse quest
	/// (the rebirth stage of getRebirthMonsterMasterDataFromStageId), the guild raid's boss and the event stage whose
	/// boss has completion trophies (Type 2 in APIAccessForWorld).
	/// </summary>
	public enum TYPE
	{
		/// <summary>
		/// Aliases of the STAGE_TYPE values 4, 11, 13 and 2.
		/// </summary>
		ENHANCE = (int)STAGE_TYPE.BORG,
		REVERSE = (int)STAGE_TYPE.REBIRTH_STAGE,
		RB = (int)STAGE_TYPE.GUILD_RAID,
		WORLD = (int)STAGE_TYPE.EVENT,
	}

	public enum DifficultLevel
	{
		Easy,
		Normal,
		hard,
	}

	public enum BATTLE_TYPE
	{
		EVENT,
	}

	/// <summary>
	/// ExecType starts right after GUILD_RAID, so a new value here past 13 would share a number
	/// with TYPE_AVALON.
	/// </summary>
	public enum STAGE_TYPE
	{
		NONE		= 0,
		NORMAL		= 1,
		EVENT		= 2,
		TUTORIAL	= 3,
		BORG		= 4,
		SINGLE		= 5,		// 一本道ダンジョン
		DAILY		= 6,		// 新ダンジョン
		PVP			= 7,		// PVP
		TOWER		= 8,		// 塔
		SCORE_EVENT	= 9,		// スコアイベント
		TOWER_SPECIAL_STAGE = 10,// 塔のスペシャルステージ
		REBIRTH_STAGE	= 11,	// 復刻ステージ
		CHAMPIONSHIP    = 12,	// チャンピオンシップ
		GUILD_RAID = 13,        //ギルドレイド
	}

	public enum RANKING_STATUS
	{
		RANKING_OFF = 0,
		RANKING_ON	= 1,
		/// <summary>
		/// NOT and VALID are aliases for 0 and 1, and DISABLE takes the next number after VALID,
		/// which is 2.
		/// </summary>
		NOT = RANKING_OFF,
		VALID = RANKING_ON,
		DISABLE,
	}

	public enum MULTIPLAY_PERSON_TYPE
	{
		/// <summary>
		/// WorldStageLifeInfo passes these values to QuestManager.CheckMultiPlayParsonType with
		/// each life entry's type to sort entries into single and multi play.
		/// </summary>
		NONE = 0,
		SINGLE_ONLY = 1,
		MULTI_ONLY	= 2,
	}
	
	public enum MULTIPLAY_BATTLE_TYPE
	{
		NORMAL_BATTLE = 0,
		BREAK_BATTLE = 10,
		NORMAL_BREAK = 20,
	}

	/// <summary>
	/// Private properties used as storage; within this class only makeInstance writes them.
	/// </summary>
	private int world_stage_id {get;set;}
	private int world_area_id {get;set;}
	private string name {get;set;}
	private int rare {get;set;}
	private string description {get;set;}
	private int prerequisite_stage_ids {get;set;}
	private int type {get;set;}
	private int attribute {get;set;}
	private int multiplay_type {get;set;}
	private int view_stage_ids {get;set;}
	private string boss_message {get;set;}

	private System.Collections.Generic.List<int> sub_boss_monster_ids {get;set;}
	private int floor_num {get;set;}
	private string drop_puzzle_type {get;set;}
	private int need_stamina {get;set;}
	private int min_orb {get;set;}
	private int max_orb {get;set;}
	private int bgm {get;set;}
	private int bgm_intro_flg {get;set;}
	private int boss_bgm {get;set;}
	private int boss_bgm_intro_flg {get;set;}

	private string background {get;set;}
	private string background_texture {get;set;}
	private int refundStaminaFlg {get;set;}
	private RANKING_STATUS rankingStatus {get;set;}
	private string canForceOpenTime {get;set;}
	private bool canForceOpenFlg {get;set;}


	/// <summary>
	/// デフォルトコンストラクタ禁止
	/// </summary>
	private WorldStageMasterData()
	{
	}

	public int WorldStageID { get { return world_stage_id; } }

	public int WorldAreaID { get { return world_area_id; } }

	public string Name { get { return name; } }

	public int Rare { get { return rare; } }

	public string Description { get { return description; } }

	public int PrerequisiteStageIds { get { return prerequisite_stage_ids; } }

	public int Type { get { return type; } }

	public int Attribute { get { return attribute; } }

	public int MultiplayType { get { return multiplay_type; } }

	public int ViewStageIds { get { return view_stage_ids; } }

	public string BossMessage { get { return boss_message; } }

	public System.Collections.Generic.List<int> SubBossMonsterIds { get { return sub_boss_monster_ids; } }

	public int FloorNum { get { return floor_num; } }

	public string DropPuzzleType { get { return drop_puzzle_type; } }

	public int NeedStamina { get { return need_stamina; } }

	public int MinOrb { get { return min_orb; } }

	public int MaxOrb { get { return max_orb; } }

	public int Bgm { get { return bgm; } }

	/// <summary>
	/// Any non-zero stored value reads as true.
	/// </summary>
	public bool BgmIntroFlg { get { return bgm_intro_flg == 0 ? false : true; } }

	public int BossBgm { get { return boss_bgm; } }

	public bool BossBgmIntroFlg { get { return boss_bgm_intro_flg == 0 ? false : true; } }

	public string Background { get	{ return background; } }

	/// <summary>
	/// ステージエフェクトの引数
	/// </summary>
	public int[] Background_param_Array { get
		{
			// Splits the background on '_' and turns each piece into an int, using 0 for a piece
			// that is not a number. Example: "3_abc_7" gives [3, 0, 7], and an empty string gives
			// [0].
			string[] _array = background.Split('_');
			int[] returnArray = new int[_array.Length];

			for (int i = 0; i < _array.Length; i++)
			{
				int _intValue;
				if (int.TryParse(_array[i], out _intValue))
				{
					returnArray[i] = _intValue;
				}
				else
				{
					returnArray[i] = 0;
				}
			}

			return returnArray;
		}
	}

	public string BackgroundTexture { get { return background_texture; } }
	
	/// <summary>
	/// Set only by makeInstance; difficultyLevel and bossMonsterID below can also be changed from
	/// outside.
	/// </summary>
	public int materialId { get; private set; }
	
	public int difficulty { get; private set; }
	
	public int difficultyLevel { get; set; }

	/// <summary>
	/// クエストの主幻ID
	/// </summary>
	public int bossMonsterID { get; set; }

	public int RefundStaminaFlg { get { return refundStaminaFlg; } }
	public RANKING_STATUS RankingStatus { get { return rankingStatus; } }
	public string CanForceOpenTime { get { return canForceOpenTime; } }
	public bool CanForceOpenFlg { get { return canForceOpenFlg; } }


	public static WorldStageMasterData makeInstance( WorldStageTable.WorldStageData data )
	{

		// Uses the private constructor; every field below is copied from the table row.
		WorldStageMasterData wsm = new WorldStageMasterData();

		wsm.world_stage_id = data.WorldStageId;
		wsm.world_area_id = data.WorldAreaId;
		wsm.name = data.Name;
		wsm.rare = data.Rare;
		wsm.description = data.Description;
		wsm.prerequisite_stage_ids = data.PrerequisiteStageIds;
		wsm.type = data.Type;
		wsm.attribute = data.Attribute;
		wsm.multiplay_type = data.MultiplayType;
		wsm.view_stage_ids = data.ViewStageIds;
		wsm.boss_message = data.BossMessage;
		wsm.floor_num = data.FloorNum;
		wsm.drop_puzzle_type = data.DropPuzzleType.ToString();
		wsm.need_stamina = data.NeedStamina;
		wsm.min_orb = data.MinOrb;
		wsm.max_orb = data.MaxOrb;
		wsm.bgm = data.Bgm;
		wsm.bgm_intro_flg = data.BgmIntroFlg;
		wsm.bossMonsterID = data.BossMonsterId;
		wsm.boss_bgm = data.BossBgm;
		wsm.boss_bgm_intro_flg = data.BossBgmIntroFlg;
		wsm.materialId = data.MaterialId;
		wsm.background = data.Background;
		wsm.background_texture = data.BackgroundTexture.ToString();
		wsm.difficulty = data.Difficulty;
		wsm.difficultyLevel = data.DifficultyLevel;
		wsm.refundStaminaFlg = data.RefundStaminaFlg;
		// Cast without a range check, so a number outside the listed values is kept as is.
		wsm.rankingStatus = (RANKING_STATUS)data.RankingStatus;
		wsm.canForceOpenTime = data.CanForceOpenTime;
		// Any positive number enables force open; 0 or a negative number disables it.
		wsm.canForceOpenFlg = (data.CanForceOpenFlg > 0 );
		
		wsm.sub_boss_monster_ids = new System.Collections.Generic.List<int>(); 
		wsm.sub_boss_monster_ids.Clear();
		// An empty string or "0" means no sub-bosses and leaves an empty list. Otherwise each
		// comma-separated piece goes through int.Parse, so "12,34" gives [12, 34], and a piece
		// that is not a number throws FormatException.
		if ( !string.IsNullOrEmpty ( data.SubBossMonsterIds )	
		&& !data.SubBossMonsterIds.Equals( "0" ) )
		{
			string[] sub_boss_monster_ids = data.SubBossMonsterIds.Split(',');
			if(sub_boss_monster_ids.Length>0){
				foreach(string str in sub_boss_monster_ids){
					wsm.sub_boss_monster_ids.Add(int.Parse(str));
				}
			}
		}

		return wsm;
	}
	

	public void DumpLog(int i)
	{
	}
}
