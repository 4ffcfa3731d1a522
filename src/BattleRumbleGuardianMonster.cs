/// <summary>
/// Carries an owner user id, user monster id, monster id and ability id, all 0 at construction,
/// plus a board form string. The board form starts as string.Empty rather than null, so it can be
/// read before any assignment. Every property stores and returns its field unchanged.
/// </summary>
public class BattleRumbleGuardianMonster
{
	private int ownerUserId;

	private int userMonsterId;

	private int monsterId;

	private int abilityId;

	private string boardForm;

	public BattleRumbleGuardianMonster()
	{
		this.ownerUserId = 0;
		this.userMonsterId = 0;
		this.monsterId = 0;
		this.abilityId = 0;
		this.boardForm = string.Empty;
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

	public int AbilityId
	{
		get
		{
			return this.abilityId;
		}
		set
		{
			this.abilityId = value;
		}
	}

	public string BoardForm
	{
		get
		{
			return this.boardForm;
		}
		set
		{
			this.boardForm = value;
		}
	}

	public void FixData()
	{
	}
}
