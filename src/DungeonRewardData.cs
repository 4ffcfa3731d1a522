/// <summary>
/// One reward of a result ("prizeList" of a dungeon, PvP or raid result), or a reward that a
/// screen puts together itself to show a monster piece and the like.
/// </summary>
public class DungeonRewardData
{
	public DungeonRewardData(JSONObject json)
	{
		if (json == null)
		{
			return;
		}
		this.prizeCategory		= json.GetInt("prizeCategory");
		this.prizeId			= json.GetInt("prizeId");
		this.assetCategory		= json.GetInt("assetCategory");
		this.assetId			= json.GetInt("assetId");
		this.num				= json.GetInt("num");
		this.ribbonType			= json.GetInt("ribbonType");
		this.ribbonId			= json.GetInt("ribbonId");
		this.exValue			= json.GetInt("exValue");
		this.overrideMsg		= json.GetString("msg", string.Empty);
		// Like DungeonEventDropData, the monster icon info is the prize id as text.
		this.monsterIconInfoStr	= json.GetString("prizeId", string.Empty);
	}

	public DungeonRewardData(int prizeCategory, int prizeId, int assetCategory, int assetId, int num, int ribbonType, int ribbonId, int exValue = 0)
	{
		this.prizeCategory		= prizeCategory;
		this.prizeId			= prizeId;
		this.assetCategory		= assetCategory;
		this.assetId			= assetId;
		this.num				= num;
		this.ribbonType			= ribbonType;
		this.ribbonId			= ribbonId;
		this.exValue			= exValue;
		this.overrideMsg		= string.Empty;
		this.monsterIconInfoStr	= prizeId.ToString();
	}

	public int prizeCategory { get; private set; }
	public int prizeId { get; private set; }
	public int assetCategory { get; private set; }
	public int assetId { get; private set; }
	public int num { get; private set; }
	public int ribbonType { get; private set; }
	public int ribbonId { get; private set; }
	public int exValue { get; private set; }
	public string overrideMsg { get; private set; }
	public string monsterIconInfoStr { get; private set; }
}
