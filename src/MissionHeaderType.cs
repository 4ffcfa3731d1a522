/// <summary>
/// ミッションのヘッダー種類
/// </summary>
public enum MissionHeaderType
{
	Normal			= 0,		//	Normal
	MyMonster		= 1,	//	MyMonster
	GradeUp			= 2,		//	グレードアップ
	Special			= 3,		//	スペシャル
	/// <summary>
	/// 4 is not used; the values are server ids.
	/// </summary>
	Guild			= 5,        //	ギルド
};
