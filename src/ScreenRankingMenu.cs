using UnityEngine;

/// <summary>
/// ランキングのメニュー画面。ランキング取得の種類を定める。
/// </summary>
public class ScreenRankingMenu : UIScreen
{
	/// <summary>RankingManager.SetupRequestData に渡すランキングの種類</summary>
	public enum RankingRequestType
	{
		SCORE,
	}
}
