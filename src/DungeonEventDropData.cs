/*
 * Carries one event dungeon reward as read-only values. The parameterless constructor gives
 * neutral defaults, and the JSON constructor copies each value from its key.
 */
using System.Text;

/// <summary>
/// イベントダンジョン報酬データ
/// </summary>
public class DungeonEventDropData
{
	public enum PRIZE_CATEGORY
	{
		RESULT_MONSTER,
	}

	public DungeonEventDropData()
	{
		this.prizeCategory		= 0;
		this.prizeId			= 0;
		this.assetCategory		= 0;
		this.assetId			= 0;
		this.eventType			= 0;
		this.eventId			= 0;
		this.itemId				= 0;
		this.itemName			= string.Empty;
		this.num				= 0;
		this.totalNum			= 0;
		// This path defaults bonusRate to 100, while the JSON path passes no default for
		// bonusRate, so a missing key can give a different value there.
		this.bonusRate			= 100;
		this.bonusType			= 0;
		// overrideMsg and monsterIconInfoStr default to null, unlike the other strings, which
		// default to empty.
		this.overrideMsg		= null;
		this.monsterIconInfoStr = null;
		this.unitFormat			= string.Empty;
	}

	public DungeonEventDropData(JSONObject json)
	{
		this.prizeCategory		= json.GetInt("prizeCategory");
		this.prizeId			= json.GetInt("prizeId");
		this.assetCategory		= json.GetInt("assetCategory");
		this.assetId			= json.GetInt("assetId");
		this.eventType			= json.GetInt("eventType");
		this.eventId			= json.GetInt("eventId");
		this.itemId				= json.GetInt("itemId");
		this.itemName			= json.GetString("itemName", string.Empty);
		this.num				= json.GetInt("num");
		// totalNum is read from the exValue key.
		this.totalNum			= json.GetInt("exValue");
		this.bonusRate			= json.GetInt("bonusRate");
		this.bonusType			= json.GetInt("bonusType");
		this.overrideMsg		= json.GetString("msg");
		// This reads the same prizeId key as prizeId, but as a string.
		this.monsterIconInfoStr = json.GetString("prizeId");
		this.unitFormat			= json.GetString("unit", string.Empty);

		// weaponId and weaponSoul are set only on the JSON path, and weaponSoul becomes 1 when its
		// key is absent. The parameterless constructor leaves both at 0.
		weaponId				= json.GetInt("weaponId");
		weaponSoul				= json.GetInt("weaponSoul", 1);
	}

	public int prizeCategory
	{
		get;
		private set;
	}

	public int prizeId
	{
		get;
		private set;
	}

	public int assetCategory
	{
		get;
		private set;
	}

	public int assetId
	{
		get;
		private set;
	}

	public int num
	{
		get;
		private set;
	}

	public int eventType
	{
		get;
		private set;
	}

	public int eventId
	{
		get;
		private set;
	}

	public int itemId
	{
		get;
		private set;
	}

	public string itemName
	{
		get;
		private set;
	}

	public int totalNum
	{
		get;
		private set;
	}

	public int bonusRate
	{
		get;
		private set;
	}

	public int bonusType
	{
		get;
		private set;
	}

	public string overrideMsg
	{
		get;
		private set;
	}

	public string monsterIconInfoStr
	{
		get;
		private set;
	}

	public string unitFormat
	{
		get;
		private set;
	}

	public int weaponId
	{
		get;
		private set;
	}

	public int weaponSoul
	{
		get;
		private set;
	}
}
