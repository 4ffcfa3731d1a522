/// <summary>
/// Pairs a userMonsterData with an icon state, an entry limit type and a disable flag. Constructors
/// take existing data or build a new userMonsterData from an id pair, a LeaderMonsterData or a
/// dungeon deck entry; the id-pair form sets the skin override to 0, and the leader form sets it
/// only for a skin above 0. Given a base copy, IsPowerUp reports a higher evolution step, level or
/// souls, or a newly unlocked ability or extra ability, and IsSeasonalPowerUp also needs a seasonal
/// powerUp. ToOriginal puts the base back as data and clears it, so both then return false.
/// </summary>
public class UIMonsterData
{
	public enum ICON_STATE
	{
		NONE = 0,
		ALBUM = 1,
		ALBUM_OWN_MONSTER = 2,
		BLANK = 3,
		SIMPLE = 4,
		PVP_ENEMY_MONSTER = 5,
		PARTY_MONSTER = 6,
		PARTY_SELECT = 7,
		PARTY_SELECT_SELECTED = 8,
		PARTY_SELECT_NOT_SELECTED = 9,
		PARTY_SELECT_CANT_SELECT = 10,
		MONSTER_LIST = 11,
		ENTRY_LIMIT = 12
	}

	public UIMonsterData.ICON_STATE IconState = UIMonsterData.ICON_STATE.MONSTER_LIST;

	public LeaderMonsterData leaderMonsterData;

	public userMonsterData data;

	public userMonsterData baseData;

	public MonsterPowerUp powerUp;

	public MonsterIcon comMonsterIcon;

	public EntryLimitData.ENTRY_LIMIT_TYPE EntryLimitType;

	public bool IsDisable;

	public int monsterMaterialId;

	public UIMonsterData()
	{
	}

	public UIMonsterData(int uniqueId, int monsterId)
	{
		this.data = new userMonsterData();
		this.data.UserMonsterId = uniqueId;
		this.data.MonsterId = monsterId;
		this.data.OverrideSkinId = new int?(0);
	}

	public UIMonsterData(int uniqueId, LeaderMonsterData leader)
	{
		this.leaderMonsterData = leader;
		this.data = new userMonsterData();
		this.data.UserMonsterId = uniqueId;
		this.data.MonsterId = leader.MonsterId;
		if (leader.MonsterSkinId > 0)
		{
			this.data.OverrideSkinId = new int?(leader.MonsterSkinId);
		}
	}

	public UIMonsterData(userMonsterData monster)
	{
		this.data = monster;
	}

	public UIMonsterData(int uniqueId, DungeonDeckMonster dungeonDeckMonster)
	{
		this.data = new userMonsterData();
		this.data.UserMonsterId = uniqueId;
		this.data.MonsterId = dungeonDeckMonster.MonsterId;
		this.data.Level = dungeonDeckMonster.Level;
		this.data.Souls = dungeonDeckMonster.Soul;
		this.data.OverrideSkinId = new int?(dungeonDeckMonster.SkinId);
	}

	public UIMonsterData(userMonsterData data, MonsterPowerUp powerUp, userMonsterData baseData)
	{
		this.data = data;
		this.powerUp = powerUp;
		this.baseData = baseData;
	}

	/// <summary>
	/// UIMonster的に設定された情報を元に戻します
	/// </summary>
	/// <returns></returns>
	public UIMonsterData ToOriginal()
	{
		if (baseData != null) // 設定されたdataがある場合は、baseに保存されているデフォルトに戻します
		{
			data = baseData;    // データを代入
			baseData = null;    // 不要なので削除
		}

		return this;
	}

	public bool IsPowerUp
	{
		get
		{
			if (baseData == null)
			{
				return false;
			}

			bool isEvo = data.EvolutionStep > baseData.EvolutionStep;
			// Compares the preview level against the base level.
			bool isLevelUp = data.Level > baseData.Level;
			bool isSoulUp = data.Souls > baseData.Souls;
			bool isAbilityUnlock = MonsterManager.IsAbilityUnlocked(data, baseData.MonsterMaster.SecretAbilityId1) && !MonsterManager.IsAbilityUnlocked(baseData, baseData.MonsterMaster.SecretAbilityId1);
			bool isExAbilityUnlock = MonsterManager.IsExAbilityUnlock(data) && !MonsterManager.IsExAbilityUnlock(baseData);
			return isEvo || isLevelUp || isSoulUp || isAbilityUnlock || isExAbilityUnlock;
		}
	}

	public bool IsSeasonalPowerUp
	{
		get
		{
			if (baseData == null)
			{
				return false;
			}
			if (powerUp == null)
			{
				return false;
			}
			return IsPowerUp && powerUp.IsSeasonal;
		}
	}
}
