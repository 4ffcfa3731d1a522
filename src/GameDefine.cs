
/// <summary>
/// ゲーム全体で使う定義。
/// </summary>
public static class GameDefine
{
	/// <summary>アビリティスキル Lv の種類</summary>
	public enum eABILITY_SKILL_LV_TYPE
	{
		NONE,
		ARENA,
		NORMAL,
	}

	/// <summary>SE の優先度</summary>
	public enum _SE_PRIORITY_TYPE
	{
		_SE_PRIORITY_LOW,
	}
}
