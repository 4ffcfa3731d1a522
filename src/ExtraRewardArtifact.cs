/*
 * Parses one artifact reward from JSON int arrays: base holds action type, artifact id and user
 * artifact id, while after and before hold level, exp and progress. A wrong length in base or
 * after leaves actionType at 0, which makes IsValid false; a before array of the wrong length only
 * leaves the before values at 0.
 */
using System.Diagnostics;

public class ExtraRewardArtifact
{
	public enum ActionType
	{
		NONE,
		NEW,
		EXPUP,
		LVUP,
		LVMAX,
		LVMAXOVER
	}

	/// <summary>
	/// Positions inside base; IDX_COMMON gives the positions inside before and after.
	/// </summary>
	private enum IDX_BASE
	{
		ACTION_TYPE,
		AF_ID,
		USR_AF_ID,
		MAX
	}

	private enum IDX_COMMON
	{
		LEVEL,
		EXP,
		PROGRESS,
		MAX
	}

	public int actionType
	{
		get;
		private set;
	}

	public int userArtifactId
	{
		get;
		private set;
	}

	public int afterArtifactId
	{
		get;
		private set;
	}

	public int afterArtifactLv
	{
		get;
		private set;
	}

	public int afterArtifactExp
	{
		get;
		private set;
	}

	public float afterArtifactExpProg
	{
		get;
		private set;
	}

	public int beforeArtifactLv
	{
		get;
		private set;
	}

	public int beforeArtifactExp
	{
		get;
		private set;
	}

	public float beforeArtifactExpProg
	{
		get;
		private set;
	}

	/// <summary>
	/// Index in the source JSON array, set by ExtraRewardOverall.
	/// </summary>
	public int Order
	{
		get;
		set;
	}

	public bool IsValid => actionType > 0 && afterArtifactId > 0;

	private ExtraRewardArtifact()
	{
	}

	public ExtraRewardArtifact(JSONObject json)
	{
		actionType = 0;
		if (json == null)
		{
			return;
		}
		int[] intArray = json.GetIntArray("base");
		int[] intArray2 = json.GetIntArray("before");
		int[] intArray3 = json.GetIntArray("after");
		if (intArray.Length == 3)
		{
			actionType = intArray[0];
			afterArtifactId = intArray[1];
			userArtifactId = intArray[2];
			if (intArray3.Length != 3)
			{
				actionType = 0;
				return;
			}
			afterArtifactLv = intArray3[0];
			afterArtifactExp = intArray3[1];
			// Progress arrives in tenths, so 455 becomes 45.5.
			afterArtifactExpProg = (float)intArray3[2] / 10f;
			if (intArray2.Length == 3)
			{
				beforeArtifactLv = intArray2[0];
				beforeArtifactExp = intArray2[1];
				beforeArtifactExpProg = (float)intArray2[2] / 10f;
			}
		}
	}

	/// <summary>
	/// Calls are dropped unless DEBUG_EXTRA_REWARD_ARTIFACT is defined.
	/// </summary>
	[Conditional("DEBUG_EXTRA_REWARD_ARTIFACT")]
	protected virtual void _DebugLog(object message)
	{
		UnityEngine.Debug.Log("<color=lightblue>[" + ToString() + "]" + message + "</color>");
	}
}
