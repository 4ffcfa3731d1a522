/// <summary>
/// Holds one enemy on a floor. The constructor reads its stats, escape settings, boss flag, drop
/// list and AI. CreateDungeonFloorMonster then converts the drops and the AI into a
/// DungeonFloorMonster.
/// </summary>
public class response_WORLD_START_DUNGEON_FLOOR_MONSTER : responseBase
{
	public int worldEnemyId;

	public int monsterId;

	public int type;

	public int level;

	public int hp;

	public int attack;

	public int defense;

	public int attackTargetType;

	public int initAttackInterval;

	public int attackInterval;

	public int size;

	public int escape_trun;

	public int escape;

	public bool isBoss;

	public response_ASSET_DATA[] drops;

	public response_WORLD_START_DUNGEON_FLOOR_MONSTER_AI ai;

	public response_WORLD_START_DUNGEON_FLOOR_MONSTER(JSONObject json)
	{
		this.worldEnemyId = json.GetInt("worldEnemyId", 0);
		this.monsterId = json.GetInt("monsterId", 0);
		this.type = json.GetInt("type", 0);
		this.level = json.GetInt("level", 0);
		this.hp = json.GetInt("hp", 0);
		this.attack = json.GetInt("attack", 0);
		// Read from the key defence.
		this.defense = json.GetInt("defence", 0);
		this.attackTargetType = json.GetInt("attackTargetType", 0);
		this.initAttackInterval = json.GetInt("initAttackInterval", 0);
		this.attackInterval = json.GetInt("attackInterval", 0);
		this.size = json.GetInt("size", 0);
		this.escape_trun = json.GetInt("escapeTurn", 0);
		this.escape = json.GetInt("escape", 0);
		// Any value above zero under boss marks the enemy as a boss; 0 or a missing key does not.
		this.isBoss = (json.GetInt("boss", 0) > 0);
		JSONObject dropsJson = json.GetJSONObject("drops");
		// Drops failing the IsProperArray check with assetCategoryId become an empty array, so the
		// conversion loop below never meets null.
		if (dropsJson.IsProperArray("assetCategoryId"))
		{
			this.drops = new response_ASSET_DATA[dropsJson.Count];
			for (int i = 0; i < dropsJson.Count; i++)
			{
				this.drops[i] = new response_ASSET_DATA(dropsJson[i]);
			}
		}
		else
		{
			this.drops = new response_ASSET_DATA[0];
		}
		// The AI object is always constructed; a null ai section gives it four empty arrays.
		this.ai = new response_WORLD_START_DUNGEON_FLOOR_MONSTER_AI(json.GetJSONObject("ai"));
	}

	/// <summary>
	/// Drops are converted one by one into AssetData in the same order. FloorNo is not set here;
	/// CreateDungeonFloor sets it afterwards.
	/// </summary>
	public DungeonFloorMonster CreateDungeonFloorMonster()
	{
		AssetData[] dropAssets = new AssetData[this.drops.Length];
		for (int i = 0; i < dropAssets.Length; i++)
		{
			dropAssets[i] = this.drops[i].CreateAssetData();
		}
		return new DungeonFloorMonster
		{
			WorldEnemyId = this.worldEnemyId,
			MonsterId = this.monsterId,
			MonsterType = this.type,
			Hp = this.hp,
			Attack = this.attack,
			Defense = this.defense,
			AttackTargetType = this.attackTargetType,
			InitAttackInterval = this.initAttackInterval,
			AttackInterval = this.attackInterval,
			Size = this.size,
			Escape_trun = this.escape_trun,
			Escape = this.escape,
			Drops = dropAssets,
			AI = this.ai.CreateDungeonFloorMonsterAI(),
			isBoss = this.isBoss
		};
	}
}
