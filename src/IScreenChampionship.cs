/*
 * What a championship screen exposes to its sub-screens: the current round and sub-screen, display
 * info, button-press and entry flags, sub-screen switching, a top API call and back handling.
 */
using UnityEngine;

// 画面インターフェイス
public interface IScreenChampionship {
	UIScreen UI { get; }
	PvPInfomation.RoundType CurrentRound { get; }
	ScreenChampionship.SubScreen CurrentSubScreen { get; }
	ScreenChampionship.ChampionshipDisplayInfo DisplayInfo { get; }
	bool IsButtonPressed { get; set; }
	bool IsChangingSubScreen { get; }
	bool IsEntry { get; set; }
	
	void CallTopAPI();
	
	void ChangeSubScreen( ScreenChampionship.SubScreen targetSubScreen, bool isRefresh = false );
	
	// バックボタン用メソッド
	void OnBack();
	// バックボタン用メソッド
	void OnBack( bool isRefresh );
}
