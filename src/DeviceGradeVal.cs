/// <summary>
/// 端末等級判定の緩いやつ
/// </summary>
public enum DeviceGradeVal
{
	/// <summary>
	/// NONE until the device grade is set.
	/// </summary>
	NONE,				// 未確定
	NORMAL,				// 高スペ
	SAFEMODE				// 低スペ級
};
