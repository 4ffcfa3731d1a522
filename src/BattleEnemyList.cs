/**
 * バトルで利用する敵のデータ
 */
public class BattleEnemyList {

	//=========================================================================
	/**
	 * 敵の種別
	 */
	public enum MONSTER_TYPE {
		MONSTER_TYPE_NORMAL,	// 通常
		MONSTER_TYPE_RESERVE,	// 交代待機
	};
	
	//=========================================================================
	/**
	 * ワールドの敵の固有ID
	 */
	private int					wolrdEnemyId;

	/**
	 * モンスターID
	 */
	private int					monsterId;

	/**
	 * モンスターの種別
	 */
	private int					monsterType;

	/**
	 * 設置される場所
	 */
	private int					floor;

	/**
	 * HP
	 */
	private int					hp;

	/**
	 * 攻撃力
	 */
	private int					attack;

	/**
	 * 防御力
	 */
	private int					deffence;

	/**
	 * 攻撃対象の種別
	 */
	private int					attackTargetType;

	/**
	 * 最初の攻撃までのターン数
	 */
	private int					firstAttackTern;

	/**
	 * 攻撃から次の攻撃までのターン数
	 */
	private int					attackTern;

	/**
	 * 体の大きさの種別
	 */
	private int					scale;

	/**
	 * 敵の行動AI
	 */
	private DungeonFloorMonsterAI	aiData;

	/**
	 * ドロップするモンスターのID
	 */
	private int					dropMonsterId;

	/**
	 * ドロップする魔力
	 */
	private int					dropMana;

	/**
	 * ドロップする経験値
	 */
	private int					dropExp;

	/**
	 * 逃げるターン
	 */
	private int					escape_trun;

	/**
	 * 逃げるターンが終了後、逃げれるか(プッチモンの音符が0になったら逃げる)
	 */
	private int					escape;

	/**
	 * ボスのフラグ
	 */
	private bool				boss;
	/**
	 * 属性
	 */
	private int					attribute;
	/**
	 * サブ属性
	 */
	private int					subAttribute;
	/**
	 * 種族
	 */
	private int					tribe;
	/**
	 * 性別
	 */
	private int					gender;
	/**
	 * レア度
	 */
	private int					rarity;
	

	//-------------------------------------------------------------------------------
	/**
	 * コンストラクタ
	 */
	public BattleEnemyList() {
		// Every numeric field starts at 0, and aiData starts as a fresh object, so AiData is never
		// null before BattleData assigns the real AI.
		wolrdEnemyId		= 0;
		monsterId			= 0;
		monsterType			= 0;
		floor				= 0;
		hp					= 0;
		attack				= 0;
		deffence			= 0;
		attackTargetType	= 0;
		firstAttackTern		= 0;
		attackTern			= 0;
		scale				= 0;
		aiData				= new DungeonFloorMonsterAI();
		dropMonsterId		= 0;
		dropMana			= 0;
		dropExp				= 0;
		escape_trun			= 0;
		escape				= 0;
		boss				= false;
		// The five fields from attribute to rarity are not set by BattleData's copy step. FixData
		// fills them from the monster master data.
		attribute			= 0;
		subAttribute			= 0;
		tribe					= 0;
		gender					= 0;
		rarity					= 0;
	}

	/**
	 * ワールドの敵の固有ID
	 */
	public int WolrdEnemyId {
		get {
			return wolrdEnemyId;
		}
		set {
			wolrdEnemyId = value;
		}
	}
	
	/**
	 * モンスターID
	 */
	public int MonsterId {
		get {
			return monsterId;
		}
		set {
			monsterId = value;
		}
	}
	
	/**
	 * モンスターの種別
	 */
	public int MonsterType {
		get {
			return monsterType;
		}
		set {
			monsterType = value;
		}
	}
	
	/**
	 * 設置される場所
	 */
	public int Floor {
		get {
			return floor;
		}
		set {
			floor = value;
		}
	}
	
	/**
	 * HP
	 */
	public int Hp {
		get {
			return hp;
		}
		set {
			hp = value;
		}
	}

	/**
	 * 攻撃力
	 */
	public int Attack {
		get {
			return attack;
		}
		set {
			attack = value;
		}
	}

	/**
	 * 防御力
	 */
	public int Deffence {
		get {
			return deffence;
		}
		set {
			deffence = value;
		}
	}

	/**
	 * 攻撃対象の種別
	 */
	public int AttackTargetType {
		get {
			return attackTargetType;
		}
		set {
			attackTargetType = value;
		}
	}

	/**
	 * 最初の攻撃までのターン数
	 */
	public int FirstAttackTern {
		get {
			return firstAttackTern;
		}
		set {
			firstAttackTern = value;
		}
	}

	/**
	 * 攻撃から次の攻撃までのターン数
	 */
	public int AttackTern {
		get {
			return attackTern;
		}
		set {
			attackTern = value;
		}
	}

	/**
	 * 体の大きさの種別
	 */
	public int Scale {
		get {
			return scale;
		}
		set {
			scale = value;
		}
	}

	/**
	 * 敵の行動AI
	 */
	public DungeonFloorMonsterAI AiData {
		get {
			return aiData;
		}
		set {
			aiData = value;
		}
	}

	/**
	 * ドロップするモンスターのID
	 */
	public int DropMonsterId {
		// Stays 0 when the source drop list has no monster drop with a positive count. Otherwise
		// it holds the AssetValue of the last such drop.
		get {
			return dropMonsterId;
		}
		set {
			dropMonsterId = value;
		}
	}
	
	/**
	 * ドロップする魔力
	 */
	public int DropMana {
		// Holds the sum of all game-money drop counts, built by BattleData's enemy helper.
		get {
			return dropMana;
		}
		set {
			dropMana = value;
		}
	}
	
	/**
	 * ドロップする経験値
	 */
	public int DropExp {
		get {
			return dropExp;
		}
		set {
			dropExp = value;
		}
	}

	/**
	 * 逃げるターン
	 */
	public int Escape_trun {
		get {
			return escape_trun;
		}
		set {
			escape_trun = value;
		}
	}

	/**
	 * 逃げるターンが終了後、逃げれるか(プッチモンの音符が0になったら逃げる)
	 */
	public int Escape {
		// Stored as an int, not a bool, and copied from the source data without any change.
		get {
			return escape;
		}
		set {
			escape = value;
		}
	}
	/**
	 * ボスのフラグ
	 */
	public bool Boss {
		get {
			return boss;
		}
		set {
			boss = value;
		}
	}
	/**
	 * 属性
	 */
	public int Attribute {
		// A value set here is overwritten the next time FixData runs.
		get {
			return attribute;
		}
		set {
			attribute = value;
		}
	}
	/**
	 * サブ属性
	 */
	public int SubAttribute {
		get {
			return subAttribute;
		}
		set {
			subAttribute = value;
		}
	}
	/**
	 * 種族
	 */
	public int Tribe {
		get {
			return tribe;
		}
		set {
			tribe = value;
		}
	}
	/**
	 * 性別
	 */
	public int Gender {
		get {
			return gender;
		}
		set {
			gender = value;
		}
	}
	/**
	 * レア度
	 */
	public int Rarity {
		get {
			return rarity;
		}
		set {
			rarity = value;
		}
	}
	
	/*
	 * モンスターマスターのデータ補完
	 */
	public void FixData()
	{
		// Looks up the master record for the current monsterId and copies its attribute, sub
		// attribute, tribe, gender and rarity. If the lookup returns null, all five are set to 0,
		// replacing any values set earlier through the setters.
		monsterMasterData	monsterData = masterDataManager.Instance.getMonsterMasterData(monsterId);

		if (monsterData != null) {
			attribute		= monsterData.Attribute;
			subAttribute	= monsterData.AttributeSub;
			tribe			= monsterData.Tribe;
			gender			= monsterData.Gender;
			rarity			= monsterData.Rare;
		}
		else {
			attribute		= 0;
			subAttribute	= 0;
			tribe			= 0;
			gender			= 0;
			rarity			= 0;
		}
	}


	/**
	 * ログのダンプ
	 */
	public void DumpLog() {
	}
}
