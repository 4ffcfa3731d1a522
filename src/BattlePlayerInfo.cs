/// <summary>
/// Holds who a battle participant is, plus NPC AI settings. These are a user id, name, guild name,
/// and frame, title, arena class and guild flag ids, two flags marking NPC and dummy users, and the
/// NPC AI type, level and skill priority index. The constructor sets the strings empty, the ints 0
/// and both flags false. m_userGuildFlagId is not set there but holds the int default 0. The class
/// has only a parameterless constructor, so every value arrives through setters, and the NPC AI
/// values are stored whatever IsNpc holds.
/// </summary>
public class BattlePlayerInfo
{
	private int m_userId;
	private string m_userName;
	private string m_userGuildName;
	private int m_userFrameId;
	private int m_userTitleId;
	private int m_userArenaClassId;
	private int m_userGuildFlagId;
	private bool m_isNpc;
	private bool m_isDummyUser;
	private int m_npcAiType;
	private int m_npcAiLevel;
	private int m_npcAiSkillPriorityIndex;

	public int UserId
	{
		get
		{
			return this.m_userId;
		}
		set
		{
			this.m_userId = value;
		}
	}

	public string UserName
	{
		get
		{
			return this.m_userName;
		}
		set
		{
			this.m_userName = value;
		}
	}

	public string UserGuildName
	{
		get
		{
			return this.m_userGuildName;
		}
		set
		{
			this.m_userGuildName = value;
		}
	}

	public int UserFrameId
	{
		get
		{
			return this.m_userFrameId;
		}
		set
		{
			this.m_userFrameId = value;
		}
	}

	public int UserTitleId
	{
		get
		{
			return this.m_userTitleId;
		}
		set
		{
			this.m_userTitleId = value;
		}
	}

	public int UserArenaClassId
	{
		get
		{
			return this.m_userArenaClassId;
		}
		set
		{
			this.m_userArenaClassId = value;
		}
	}

	public int UserGuildFlagId
	{
		get
		{
			return this.m_userGuildFlagId;
		}
		set
		{
			this.m_userGuildFlagId = value;
		}
	}

	public bool IsNpc
	{
		get
		{
			return this.m_isNpc;
		}
		set
		{
			this.m_isNpc = value;
		}
	}

	public bool IsDummyUser
	{
		get
		{
			return this.m_isDummyUser;
		}
		set
		{
			this.m_isDummyUser = value;
		}
	}

	public int NpcAiType
	{
		get
		{
			return this.m_npcAiType;
		}
		set
		{
			this.m_npcAiType = value;
		}
	}

	public int NpcAiLevel
	{
		get
		{
			return this.m_npcAiLevel;
		}
		set
		{
			this.m_npcAiLevel = value;
		}
	}

	public int NpcAiSkillPriorityIndex
	{
		get
		{
			return this.m_npcAiSkillPriorityIndex;
		}
		set
		{
			this.m_npcAiSkillPriorityIndex = value;
		}
	}

	public BattlePlayerInfo()
	{
		this.m_userId = 0;
		this.m_userName = string.Empty;
		this.m_userGuildName = string.Empty;
		this.m_userFrameId = 0;
		this.m_userTitleId = 0;
		this.m_userArenaClassId = 0;
		this.m_isNpc = false;
		this.m_isDummyUser = false;
		this.m_npcAiType = 0;
		this.m_npcAiLevel = 0;
		this.m_npcAiSkillPriorityIndex = 0;
	}
}
