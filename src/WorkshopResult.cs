/// <summary>
/// 工房演出の結果クラス
/// </summary>
public class WorkshopResult
{
	/// <summary>
	/// 工房演出の結果タイプ
	/// </summary>
	public enum WORKSHOP_RESULT_TYPE
	{
		SUCCESS = 1,
		FAILED
	}

	public WORKSHOP_RESULT_TYPE ResultType;
	public string EffectName;

	private WorkshopResult()
	{
		// FAILED is only the starting value, because the factory always overwrites it.
		ResultType = WORKSHOP_RESULT_TYPE.FAILED;
		EffectName = string.Empty;
	}

	/// <summary>
	/// 工房演出結果情報
	/// </summary>
	public static WorkshopResult CreateExtraRewardsByJson(JSONObject json)
	{
		if (json == null)
		{
			return null;
		}

		var result = new WorkshopResult();

		// A missing status key gives SUCCESS. The int is cast without a check, so a value other
		// than 1 or 2 becomes an unnamed enum value.
		result.ResultType = (WORKSHOP_RESULT_TYPE)json.GetInt("status", (int)WORKSHOP_RESULT_TYPE.SUCCESS);
		result.EffectName = json.GetString("effectName", string.Empty);

		return result;
	}
}
