/// <summary>
/// WORLDマップ時のポップアップ種類
/// </summary>
public enum MissionWorldPopupType
{
	None = 0,
	Monster = 1,
	/// <summary>
	/// Count sentinel; keep it last.
	/// </summary>
	Max
}
