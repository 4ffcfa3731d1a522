/// <summary>
/// Records a defeated enemy's world enemy id and position id. They can come from the "id" and "pos"
/// JSON keys, with 0 for any missing key, or be set through the properties after the parameterless
/// constructor.
/// </summary>
public class BattleStageSaveDeadEnemyItem
{
	private int worldEnemyId;

	private int positionId;

	public BattleStageSaveDeadEnemyItem()
	{
		this.worldEnemyId = 0;
		this.positionId = 0;
	}

	public BattleStageSaveDeadEnemyItem(JSONObject json)
	{
		this.worldEnemyId = json.GetInt("id", 0);
		this.positionId = json.GetInt("pos", 0);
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
}
