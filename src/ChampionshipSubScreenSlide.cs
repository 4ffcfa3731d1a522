/*
 * Drives the championship top panel that slides open and closed. Initialization loads the three
 * round backgrounds, writes the next semifinal and final dates, shows the current league's
 * decorations, picks the slide button sprite by league and sets the semifinal button's state from
 * today's round. The slide button toggles the panel through the base class's enter and leave
 * coroutines. IsDisplay changes only in their completion callbacks. All tap handlers share
 * m_Screen.IsButtonPressed as a lock that is released when an animation or popup finishes.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

/// <summary>
/// チャンピオンシップ下部画面
/// </summary>
public class ChampionshipSubScreenSlide : ChampionshipSubScreenBase {

	// ----------------------------------------------- editor property -----------------------------------------------

	[Header("For Control")]
	[SerializeField]
	private	UIPanel		BasePanel;			// 基準となるパネル
	[SerializeField]
	public	GameObject	SlideButton;		// スライド開閉ボタン
	[SerializeField]
	private	GameObject	ParentObject;		// 親オブジェクト

	[SerializeField]
	private	UITexture	QualifyingBg;
	[SerializeField]
	private	UITexture	SemifinalBg;
	[SerializeField]
	private	UITexture	FinalBg;
	[SerializeField]
	private	UILabel		SemifinalNextDateLabel;
	[SerializeField]
	private	GameObject	SemifinalButton;
	[SerializeField]
	private	UILabel		FinalNextDateLabel;
	[SerializeField]
	private	GameObject	FinalButton;

	// リーグレベル別装飾
	[SerializeField]
	private	List<GameObject>	DecorationListRookie;
	[SerializeField]
	private	List<GameObject>	DecorationListVeteran;

	// NEW 表示

	[SerializeField]
	private	GameObject	SlideNewObj;
	[SerializeField]
	private	GameObject	SemifinalNewObj;
	[SerializeField]
	private	GameObject	FinalNewObj;


	[SerializeField]
	private ScrollViewSystem	ViewSystem;		// 統計ダイアログリスト生成処理

	private bool m_NeedToReadPrefs = true;		// NEW表示用PlayerPrefs情報を読み込む必要がある

	// ----------------------------------------------- property -----------------------------------------------

	// 表示用装飾リスト
	private List<GameObject> DecorationList {
		// Each read hides every object of the other league's list and returns the current league's
		// list, or null for any other league type. SetupDecoration reads it repeatedly, so the
		// hiding repeats.
		get {
			switch( masterDataManager.Instance.userDataInfo.LeagueLevelType ) {
			case PvPInfomation.LeagueLevelType.ROOKIE:		// ルーキーリーグ
				for( int i = 0; i < DecorationListVeteran.Count; ++i ) {
					UIUtil.SetActive( DecorationListVeteran[ i ], false );
				}
				return DecorationListRookie;
			case PvPInfomation.LeagueLevelType.VETERAN:		// ベテランリーグ
				for( int i = 0; i < DecorationListRookie.Count; ++i ) {
					UIUtil.SetActive( DecorationListRookie[ i ], false );
				}
				return DecorationListVeteran;
			default:
				return null;
			}
		}
	}

	public override ScreenChampionship.SubScreen SubScreen {
		get {
			return ScreenChampionship.SubScreen.TOP;
		}
	}
	protected override GameObject SwitchObject {
		get {
			// Uses ParentObject when assigned, otherwise this component's own GameObject.
			return ParentObject ?? gameObject;
		}
	}
	/// <summary>
	/// Whether the panel is slid open; it starts false, so the first slide tap enters.
	/// </summary>
	private bool IsDisplay {
		get;
		set;
	}

	// 準決勝大会情報
	private string SemifinalNextDate {
		get {
			// Each missing level (TopInfo, WeekData, NextDate) yields an empty string, so the
			// label is cleared instead of failing.
			if( TopInfo == null ) {
				return string.Empty;
			}
			if( TopInfo.WeekData == null ) {
				return string.Empty;
			}
			return TopInfo.WeekData.NextDate ?? string.Empty;
		}
	}

	// 決勝大会情報
	private string FinalNextDate {
		get {
			if( TopInfo == null ) {
				return string.Empty;
			}
			// Same fallback chain as SemifinalNextDate, but read from the monthly data.
			if( TopInfo.MonthData == null ) {
				return string.Empty;
			}
			return TopInfo.MonthData.NextDate ?? string.Empty;;
		}
	}

	// 初期化
	protected override void InitializeSubScreen( Dictionary<string, object> param ) {

		// 各セットアップ
		Setup();

		InitializeFinish();
	}
	private void Setup() {
		SetupBg();
		SetupNextDate();
		SetupDecoration();
		SetupLeagueLevel();
		SetupButton();
	}

	// リーグレベルのセットアップ
	private void SetupLeagueLevel() {
		string spritename;
		// Only ROOKIE gets the green sprite; VETERAN and any other league type use the same
		// default sprite.
		switch( masterDataManager.Instance.userDataInfo.LeagueLevelType ) {
		case PvPInfomation.LeagueLevelType.ROOKIE:		// ルーキーリーグ
			spritename = "Button_Trapezoid_002_Green";
			break;
		case PvPInfomation.LeagueLevelType.VETERAN:		// ベテランリーグ
			spritename = "Button_Trapezoid_002";
			break;
		default:
			spritename = "Button_Trapezoid_002";
			break;
		}

		// SlideButton must carry a UIButton; the chosen sprite is set as its normal sprite.
		SlideButton.GetComponent<UIButton>().normalSprite = spritename;
	}

	// 背景をセットアップ
	private void SetupBg() {
		AssetManager.PvP.SetTexture( QualifyingBg, "PVP_RoadtoChampionship_000" );
		AssetManager.PvP.SetTexture( SemifinalBg, "PVP_RoadtoChampionship_001" );
		AssetManager.PvP.SetTexture( FinalBg, "PVP_RoadtoChampionship_002" );
	}

	// 次回開催をセットアップ
	private void SetupNextDate() {
		UIUtil.SetText( SemifinalNextDateLabel, SemifinalNextDate );
		UIUtil.SetText( FinalNextDateLabel, FinalNextDate );
	}

	// ボタンをセットアップ
	private void SetupButton() {

		if( TodaySchedule == null ) {
			return;
		}
		
		// The second argument is true only when today's round is FINAL; with no schedule the
		// button is left untouched.
		UIUtil.SetDisableButtonWithLabel( SemifinalButton, TodaySchedule.RoundType == PvPInfomation.RoundType.FINAL, false, 0.6f, false );
	}

	// 表示用装飾をセットアップ
	private void SetupDecoration() {

		if( DecorationList == null ) {
			return;
		}
		if( TodaySchedule == null ) {
			return;
		}

		for( int i = 0; i < DecorationList.Count; ++i ) {
			if( DecorationList[ i ] == null ) {
				continue;
			}
			// Every decoration of the current league is shown regardless of round. The other
			// league's objects were already hidden by the property read.
			DecorationList[ i ].SetActive( true );
		}
	}

	// スライドボタンをタップ
	public void OnTapSlideButton() {

		if( m_Screen.IsButtonPressed ) {
			return;
		}
		m_Screen.IsButtonPressed = true;

		// The lock is released only when the coroutine invokes its callback, so taps during the
		// slide animation are ignored; IsDisplay flips at that same moment.
		if( IsDisplay ) {
			Action action = () => {
				IsDisplay = false;
				m_Screen.IsButtonPressed = false;
			};
			StartCoroutine( LeaveSubScreen( action ) );
		}
		else {
			Action action = () => {
				IsDisplay = true;
				m_Screen.IsButtonPressed = false;
			};
			StartCoroutine( EnterSubScreen( action ) );
		}
	}

	// 準決勝大会ボタンをタップ
	public void OnTapSemifinalTournament() {

		if( m_Screen.IsButtonPressed ) {
			return;
		}
		m_Screen.IsButtonPressed = true;

		// Opens the tournament popup for the semifinal round with UpdateSeed false; the lock
		// clears when the popup calls back.
		PvPInfomation.RoundType roundType = PvPInfomation.RoundType.SEMIFINALS;
		Dictionary<string, object> param = new Dictionary<string, object>() {
			{ "RoundType", roundType },
			{ "UpdateSeed", false }
		};
		UIManager.ShowModal( "PopupChampionshipTournament", param, ( res ) => {
			m_Screen.IsButtonPressed = false;
		} );
	}

	// 決勝大会ボタンをタップ
	public void OnTapFinalTournament() {

		if( m_Screen.IsButtonPressed ) {
			return;
		}
		m_Screen.IsButtonPressed = true;

		// Same as the semifinal handler, but for the FINAL round.
		PvPInfomation.RoundType roundType = PvPInfomation.RoundType.FINAL;
		Dictionary<string, object> param = new Dictionary<string, object>() {
			{ "RoundType", roundType },
			{ "UpdateSeed", false }
		};
		UIManager.ShowModal( "PopupChampionshipTournament", param, ( res ) => {
			m_Screen.IsButtonPressed = false;
		} );
	}

	// 入り切り
	public override void EnterAnimationEnd() {

		base.EnterAnimationEnd();
	}

	// 出切り
	public override void LeaveAnimationEnd() {

		base.LeaveAnimationEnd();
	}
}
