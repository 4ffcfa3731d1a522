/// <summary>
/// Bundles one user's id and name with three monster groups: a deck array, an instant-deck array
/// and a single guardian monster. The name starts as string.Empty, but the three monster references
/// start as null, so readers must check them before indexing or dereferencing. The setters store
/// the given array or object reference itself. Because of that, later edits to the array elements
/// also show up through this object.
/// </summary>
public class BattleRumbleUserList
{
	private int userId;

	private string userName;

	private BattlePlayerMonsterList[] deckMonsterLists;

	private BattleRumbleInstatMonsterList[] rumbleInstantDeckMonsterLists;

	private BattleRumbleGuardianMonster rumbleGuardianMonster;

	public BattleRumbleUserList()
	{
		this.userId = 0;
		this.userName = string.Empty;
		this.deckMonsterLists = null;
		this.rumbleInstantDeckMonsterLists = null;
		this.rumbleGuardianMonster = null;
	}

	public int UserId
	{
		get
		{
			return this.userId;
		}
		set
		{
			this.userId = value;
		}
	}

	public string UserName
	{
		get
		{
			return this.userName;
		}
		set
		{
			this.userName = value;
		}
	}

	public BattlePlayerMonsterList[] DeckMonsterLists
	{
		get
		{
			return this.deckMonsterLists;
		}
		set
		{
			this.deckMonsterLists = value;
		}
	}

	public BattleRumbleInstatMonsterList[] RumbleInstantDeckMonsterLists
	{
		get
		{
			return this.rumbleInstantDeckMonsterLists;
		}
		set
		{
			this.rumbleInstantDeckMonsterLists = value;
		}
	}

	public BattleRumbleGuardianMonster RumbleGuardianMonster
	{
		get
		{
			return this.rumbleGuardianMonster;
		}
		set
		{
			this.rumbleGuardianMonster = value;
		}
	}
}
