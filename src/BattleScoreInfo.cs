/// <summary>
/// Stores eleven integer scoring values and computes nothing itself. Three values are named for
/// gold, silver and copper star scores. The rest are base points with correction or adjusted
/// values: max damage and bomb creation each have a base point and a correction or adjusted value.
/// Chain has a base point and a correction value. Clear turn has only a base point, and continue
/// has only an adjusted value. The constructor sets every value to 0, and each property reads or
/// writes its field unchanged. Any formula that combines these numbers lives with whatever code
/// reads them.
/// </summary>
public class BattleScoreInfo
{
	private int goldStarScore;

	private int silverStarScore;

	private int copperStarScore;

	private int maxDamageBasePoint;

	private int maxDamageCorrectionValue;

	private int createBomBasePoint;

	private int createBomAdjustedValue;

	private int clearTurnBasePoint;

	private int chainBasePoint;

	private int chainCorrectionValue;

	private int continueAdjustedValue;

	public BattleScoreInfo()
	{
		this.goldStarScore = 0;
		this.silverStarScore = 0;
		this.copperStarScore = 0;
		this.maxDamageBasePoint = 0;
		this.maxDamageCorrectionValue = 0;
		this.createBomBasePoint = 0;
		this.createBomAdjustedValue = 0;
		this.clearTurnBasePoint = 0;
		this.chainBasePoint = 0;
		this.chainCorrectionValue = 0;
		this.continueAdjustedValue = 0;
	}

	public int GoldStarScore
	{
		get
		{
			return this.goldStarScore;
		}
		set
		{
			this.goldStarScore = value;
		}
	}

	public int SilverStarScore
	{
		get
		{
			return this.silverStarScore;
		}
		set
		{
			this.silverStarScore = value;
		}
	}

	public int CopperStarScore
	{
		get
		{
			return this.copperStarScore;
		}
		set
		{
			this.copperStarScore = value;
		}
	}

	public int MaxDamageBasePoint
	{
		get
		{
			return this.maxDamageBasePoint;
		}
		set
		{
			this.maxDamageBasePoint = value;
		}
	}

	public int MaxDamageCorrectionValue
	{
		get
		{
			return this.maxDamageCorrectionValue;
		}
		set
		{
			this.maxDamageCorrectionValue = value;
		}
	}

	public int CreateBomBasePoint
	{
		get
		{
			return this.createBomBasePoint;
		}
		set
		{
			this.createBomBasePoint = value;
		}
	}

	public int CreateBomAdjustedValue
	{
		get
		{
			return this.createBomAdjustedValue;
		}
		set
		{
			this.createBomAdjustedValue = value;
		}
	}

	public int ClearTurnBasePoint
	{
		get
		{
			return this.clearTurnBasePoint;
		}
		set
		{
			this.clearTurnBasePoint = value;
		}
	}

	public int ChainBasePoint
	{
		get
		{
			return this.chainBasePoint;
		}
		set
		{
			this.chainBasePoint = value;
		}
	}

	public int ChainCorrectionValue
	{
		get
		{
			return this.chainCorrectionValue;
		}
		set
		{
			this.chainCorrectionValue = value;
		}
	}

	public int ContinueAdjustedValue
	{
		get
		{
			return this.continueAdjustedValue;
		}
		set
		{
			this.continueAdjustedValue = value;
		}
	}

	public void DumpLog()
	{
	}
}
