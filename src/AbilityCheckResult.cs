/// <summary>
/// Fixed values of an ability check.
/// </summary>
public class AbilityCheckResult
{
	// 能力の位置（SIZE は位置の数）
	public enum POSITION
	{
		EE_ALL,
		KAKUSEI_ABI,
		SIZE,
	}
}
