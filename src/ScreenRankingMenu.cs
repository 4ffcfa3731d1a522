using UnityEngine;

/// <summary>
/// ランキングのメニュー画面。ランキング取得の種類を定める。
/// </summary>
public class ScreenRankingMenu : UIScreen
{
	/// <summary>RankingManager.SetupRequestData に渡すランキングの種類 (viewType として送られる)</summary>
	public enum RankingRequestType
	{
		SCORE = 1,	// スコアのランキング: 他のスコア・ステージのランキング (PopupScore など) と同じく viewType 1 (自分の周り)
	}
}
