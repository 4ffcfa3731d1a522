/// <summary>
/// Groups four integer ids: owner user, user monster, monster and skill. The constructor zeroes all
/// four, and each has a plain getter and setter. No validation or master-data lookup happens here,
/// so callers must supply consistent ids.
/// </summary>
public class BattleRumbleInstatMonsterList
{
	private int ownerUserId;

	private int userMonsterId;

	private int monsterId;

	private int skillId;

	public BattleRumbleInstatMonsterList()
	{
		this.ownerUserId = 0;
		this.userMonsterId = 0;
		this.monsterId = 0;
		this.skillId = 0;
	}

	public int OwnerUserId
	{
		get
		{
			return this.ownerUserId;
		}
		set
		{
			this.ownerUserId = value;
		}
	}

	public int UserMonsterId
	{
		get
		{
			return this.userMonsterId;
		}
		set
		{
			this.userMonsterId = value;
		}
	}

	public int MonsterId
	{
		get
		{
			return this.monsterId;
		}
		set
		{
			this.monsterId = value;
		}
	}

	public int SkillId
	{
		get
		{
			return this.skillId;
		}
		set
		{
			this.skillId = value;
		}
	}

	public void FixData()
	{
	}
}
