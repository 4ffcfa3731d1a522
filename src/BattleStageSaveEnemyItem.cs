/// <summary>
/// Records one live enemy's saved state: world enemy id, hp, position id, revive and call values.
/// The JSON constructor reads the keys "id", "hp", "pos", "rev" and "call", each defaulting to 0.
/// The parameterless constructor starts all five at 0 so callers can fill them through the setters.
/// </summary>
public class BattleStageSaveEnemyItem
{
	private int worldEnemyId;

	private int hp;

	private int positionId;

	private int revive;

	private int call;

	public BattleStageSaveEnemyItem()
	{
		this.worldEnemyId = 0;
		this.hp = 0;
		this.positionId = 0;
		this.revive = 0;
		this.call = 0;
	}

	public BattleStageSaveEnemyItem(JSONObject json)
	{
		this.worldEnemyId = json.GetInt("id", 0);
		this.hp = json.GetInt("hp", 0);
		this.positionId = json.GetInt("pos", 0);
		this.revive = json.GetInt("rev", 0);
		this.call = json.GetInt("call", 0);
	}

	public int WorldEnemyId
	{
		get
		{
			return this.worldEnemyId;
		}
		set
		{
			this.worldEnemyId = value;
		}
	}

	public int Hp
	{
		get
		{
			return this.hp;
		}
		set
		{
			this.hp = value;
		}
	}

	public int PositionId
	{
		get
		{
			return this.positionId;
		}
		set
		{
			this.positionId = value;
		}
	}

	public int Revive
	{
		get
		{
			return this.revive;
		}
		set
		{
			this.revive = value;
		}
	}

	public int Call
	{
		get
		{
			return this.call;
		}
		set
		{
			this.call = value;
		}
	}
}
