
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

	/// <summary>SE の優先度 (GameSoundManager.playSE の int の優先度に渡す)</summary>
	public static class _SE_PRIORITY_TYPE
	{
		public const int _SE_PRIORITY_LOW = 0;
	}
}
