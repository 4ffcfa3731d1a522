/// <summary>
/// Holds the state of a guild raid battle, read once from a JSON object and then kept as plain
/// settable properties. The constructor first sets defaults. When json is not null, it reads each
/// value with 0 or an empty string as the fallback. StartTime and EndTime come from the keys
/// "startUnixTime" and "endUnixTime". IsSendLog is true only when "isSendLog" is above 0: 1 or 2
/// give true, and 0 or a negative value give false. AttackMaxNum is not set for a null json, so it
/// keeps the int default 0.
/// </summary>
public class BattleGuildRaidInfo
{
	private string bossUniqueId;
	private int nowBossHp;
	private int historyId;
	private int startTime;
	private int endTime;
	private int joinNum;
	private bool isSendLog;
	private int attackMaxNum;

	public string BossUniqueId
	{
		get
		{
			return this.bossUniqueId;
		}
		set
		{
			this.bossUniqueId = value;
		}
	}

	public int NowBossHp
	{
		get
		{
			return this.nowBossHp;
		}
		set
		{
			this.nowBossHp = value;
		}
	}

	public int HistoryId
	{
		get
		{
			return this.historyId;
		}
		set
		{
			this.historyId = value;
		}
	}

	public int StartTime
	{
		get
		{
			return this.startTime;
		}
		set
		{
			this.startTime = value;
		}
	}

	public int EndTime
	{
		get
		{
			return this.endTime;
		}
		set
		{
			this.endTime = value;
		}
	}

	public int JoinNum
	{
		get
		{
			return this.joinNum;
		}
		set
		{
			this.joinNum = value;
		}
	}

	public bool IsSendLog
	{
		get
		{
			return this.isSendLog;
		}
		set
		{
			this.isSendLog = value;
		}
	}

	public int AttackMaxNum
	{
		get
		{
			return this.attackMaxNum;
		}
		set
		{
			this.attackMaxNum = value;
		}
	}

	public BattleGuildRaidInfo(JSONObject json)
	{
		this.bossUniqueId = string.Empty;
		this.nowBossHp = 0;
		this.historyId = 0;
		this.startTime = 0;
		this.endTime = 0;
		this.joinNum = 0;
		this.isSendLog = false;
		if (json != null)
		{
			this.bossUniqueId = json.GetString("bossUniqueId", string.Empty);
			this.nowBossHp = json.GetInt("nowBossHp", 0);
			this.historyId = json.GetInt("historyId", 0);
			this.startTime = json.GetInt("startUnixTime", 0);
			this.endTime = json.GetInt("endUnixTime", 0);
			this.joinNum = json.GetInt("joinNum", 0);
			this.isSendLog = (json.GetInt("isSendLog", 0) > 0);
			this.attackMaxNum = json.GetInt("attackMaxNum", 0);
		}
	}
}
