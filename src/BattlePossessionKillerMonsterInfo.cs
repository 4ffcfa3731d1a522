/// <summary>
/// Holds a monster id and skin id read from the "monsterId" and "skinId" JSON keys. A null JSON
/// object or a missing key leaves the value at 0, and both values can be changed later.
/// </summary>
public class BattlePossessionKillerMonsterInfo
{
	private int m_monsterId;

	private int m_skinId;

	public BattlePossessionKillerMonsterInfo(JSONObject json)
	{
		this.m_monsterId = 0;
		this.m_skinId = 0;
		if (json != null)
		{
			this.m_monsterId = json.GetInt("monsterId", 0);
			this.m_skinId = json.GetInt("skinId", 0);
		}
	}

	public int MonsterId
	{
		get
		{
			return this.m_monsterId;
		}
		set
		{
			this.m_monsterId = value;
		}
	}

	public int SkinId
	{
		get
		{
			return this.m_skinId;
		}
		set
		{
			this.m_skinId = value;
		}
	}
}
