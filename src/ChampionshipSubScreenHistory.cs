/*
 * Shows the player's championship record. On initialization it shows one round-specific decoration
 * for the current league. After the screen has entered, it fills a scroll list once with fifteen
 * localized statistic rows taken from TopInfo.UserInfo. Each row is a Title/Count dictionary built
 * by the CreateParamDic overloads, which localize the title key, put the number into a localized
 * format text, and can show a dash for zero. The two tap handlers open history modals and share
 * m_Screen.IsButtonPressed as a lock that is cleared when the modal calls back or a check fails.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// チャンピオンシップ 主な戦績
/// </summary>
public class ChampionshipSubScreenHistory : ChampionshipSubScreenBase {

	[SerializeField]
	private List<GameObject>	DecorationListRookie;
	[SerializeField]
	private List<GameObject>	DecorationListVeteran;

	[SerializeField]
	private ScrollViewSystem	ViewSystem;		// リスト生成処理

	private bool HasScrollView;					// ビューシステムを生成済みかどうか

	// ----------------------------------------------- property -----------------------------------------------

	// 表示用装飾リスト
	private List<GameObject> DecorationList {
		// Each read hides every object of the other league's list before returning the current
		// league's list, and returns null for any other league type. SetupDecoration reads it on
		// every loop step, so the hiding repeats each time.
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
			return ScreenChampionship.SubScreen.HISTORY;
		}
	}

	// 初期化
	protected override void InitializeSubScreen( Dictionary<string, object> param ) {

		// 各セットアップ
		Setup();

		InitializeFinish();
	}
	private void Setup() {
		SetupDecoration();
	}

	// 表示用装飾をセットアップ
	private void SetupDecoration() {

		// Nothing is shown when the league type has no list or today's schedule is missing.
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
			// Only the object whose index equals the numeric value of today's RoundType stays
			// active. For example, if RoundType casts to 2, index 2 is shown and every other entry
			// is hidden. A value outside the list hides all entries, and null entries are skipped.
			DecorationList[ i ].SetActive( i == (int)TodaySchedule.RoundType );
		}
	}

	// スクロールビューをセットアップ
	private void SetupScrollView() {

		// When the object is inactive or ViewSystem or TopInfo is missing, HasScrollView stays
		// false, so a later AfterEnter can still build the list.
		if( this.gameObject.activeSelf == false ) {
			return;
		}

		if( ViewSystem == null ) {
			return;
		}
		if( TopInfo == null ) {
			return;
		}
		if( HasScrollView) {
			return;
		}
		// The flag is set before building, so the list is built at most once per instance even if
		// AfterEnter runs again.
		HasScrollView = true;

		ViewSystem.Init();

		if( ViewSystem.ScrollView != null ) {
			// Both panels take their depth from the parent through the screen's UI, and only when
			// the scroll view exists.
			m_Screen.UI.SetPanelDepthByParent( ViewSystem.ScrollView.panel, 1 );
			m_Screen.UI.SetPanelDepthByParent( ViewSystem.BarContainerPanel, 1 );
		}

		// Rows are listed in display order: entry counts, top counts, ranks, then coin figures.
		// Rows that pass "-" show a dash instead of 0, while plain counts still show 0.
		List<Dictionary<string, object>> list = new List<Dictionary<string, object>>(){

			// 参加回数
			CreateParamDic( "CHAMPIONSHIP_HISTORY_TEXT_01", "RANKING_DISP_STRAIGHT_WINS", TopInfo.UserInfo.TotalEntryCount ),

			// 決勝進出回数
			CreateParamDic( "CHAMPIONSHIP_HISTORY_TEXT_02", "RANKING_DISP_STRAIGHT_WINS", TopInfo.UserInfo.Final.EntryCount ),

			// 準決勝進出回数
			CreateParamDic( "CHAMPIONSHIP_HISTORY_TEXT_03", "RANKING_DISP_STRAIGHT_WINS", TopInfo.UserInfo.Semifinal.EntryCount ),

			// 予選進出回数
			CreateParamDic( "CHAMPIONSHIP_HISTORY_TEXT_04", "RANKING_DISP_STRAIGHT_WINS", TopInfo.UserInfo.Qualifying.EntryCount ),



			// ベスト8進出回数
			CreateParamDic( "CHAMPIONSHIP_HISTORY_TEXT_05", "RANKING_DISP_STRAIGHT_WINS", TopInfo.UserInfo.Final.TopCount ),

			// ベスト16進出回数
			CreateParamDic( "CHAMPIONSHIP_HISTORY_TEXT_06", "RANKING_DISP_STRAIGHT_WINS", TopInfo.UserInfo.Semifinal.TopCount ),

			// ベスト32進出回数
			CreateParamDic( "CHAMPIONSHIP_HISTORY_TEXT_07", "RANKING_DISP_STRAIGHT_WINS", TopInfo.UserInfo.Qualifying.TopCount ),



			// 決勝最高順位
			CreateParamDic( "CHAMPIONSHIP_HISTORY_TEXT_08", "RANKING_UNIT", TopInfo.UserInfo.Final.BestRank, "-" ),

			// 準決勝平均順位
			CreateParamDic( "CHAMPIONSHIP_HISTORY_TEXT_09", "RANKING_UNIT", ( TopInfo.UserInfo.Semifinal.AverageRank ), "-" ),

			// 予選平均順位
			CreateParamDic( "CHAMPIONSHIP_HISTORY_TEXT_10", "RANKING_UNIT", ( TopInfo.UserInfo.Qualifying.AverageRank ), "-" ),



			// 決勝大会 ベスト順位コイン枚数
			CreateParamDic( "CHAMPIONSHIP_HISTORY_TEXT_11", "CHAMPIONSHIP_WEEKLY_COIN_NUM", TopInfo.UserInfo.Final.BestPt ),

			// 準決勝大会 ベスト順位コイン枚数
			CreateParamDic( "CHAMPIONSHIP_HISTORY_TEXT_12", "CHAMPIONSHIP_WEEKLY_COIN_NUM", TopInfo.UserInfo.Semifinal.BestPt ),

			// 予選大会 ベスト順位コイン枚数
			CreateParamDic( "CHAMPIONSHIP_HISTORY_TEXT_13", "CHAMPIONSHIP_WEEKLY_COIN_NUM", TopInfo.UserInfo.Qualifying.BestPt ),

			// 平均コイン投入枚数
			CreateParamDic( "CHAMPIONSHIP_HISTORY_TEXT_14", "CHAMPIONSHIP_WEEKLY_COIN_NUM", TopInfo.UserInfo.AverageBetCoinNum, "-" ),

			// 平均コイン獲得枚数
			CreateParamDic( "CHAMPIONSHIP_HISTORY_TEXT_15", "CHAMPIONSHIP_WEEKLY_COIN_NUM", TopInfo.UserInfo.AverageGetCoinNum, "-" ),
		};
		ViewSystem.SetData( "ListPartChampionshipSummary", list, null, true );
	}

	// 表示用Dicを生成
	private Dictionary<string, object> CreateParamDic( string title, string count ) {
		// Every row ends up here; Title and Count are the keys each list part receives.
		Dictionary<string, object> param = new Dictionary<string,object>();
		param.Add( "Title", title );
		param.Add( "Count", count );
		return param;
	}

	// 表示用Dicを生成
	private Dictionary<string, object> CreateParamDic( string titleKey, string formatKey, int num, string zeroString = null ) {
		// Both keys are localized first, and the localized format text receives the number string
		// from FormatCount as its argument.
		return CreateParamDic( UIManager.LocalizeKey( titleKey ), FormatCount( UIManager.LocalizeKey( formatKey ), num, zeroString ) );
	}
	private string FormatCount( string format, int num, string zeroString = null ) {

		// When zeroString is given and num is 0, zeroString replaces the number. Otherwise
		// num.ToString() is used, so 12 becomes "12" before it is placed into the format text.
		string numString = UIUtil.Format( "{0:n0}", ( zeroString != null && num == 0 ) ? zeroString : num.ToString() );
		return UIUtil.Format( format, numString );
	}

	// 表示用Dicを生成
	private Dictionary<string, object> CreateParamDic( string titleKey, string formatKey, float num, string zeroString = null ) {
		return CreateParamDic( UIManager.LocalizeKey( titleKey ), FormatCount( UIManager.LocalizeKey( formatKey ), num, zeroString ) );
	}
	private string FormatCount( string format, float num, string zeroString = null ) {

		// For a zero value with a non-null zeroString, this overload always writes a literal "-"
		// and does not use zeroString's own text. Other values go through float.ToString, so a
		// fractional average keeps its decimals.
		string numString = UIUtil.Format( "{0:n0}", ( zeroString != null && num == 0 ) ? "-" : num.ToString() );
		return UIUtil.Format( format, numString );
	}

	// トーナメント履歴ボタンをタップ
	public void OnTapTournamentHistory() {

		// The shared lock ignores further taps until the modal closes, and every early return
		// below clears it so the screen is not left locked.
		if( m_Screen.IsButtonPressed ) {
			return;
		}
		m_Screen.IsButtonPressed = true;

		// チャンピオンシップ  大会種別抽選型取得
		// (ラウンド区分のcnt)
		EventListItem championshipEventItem = masterDataManager.Instance.userEtcData.GetEventItemFromEventType( EventData.EVENT_TYPE.EVENT_CHAMPIONSHIP );
		// Without a championship event item no modal opens and the lock is released.
		if( championshipEventItem == null )
		{
			m_Screen.IsButtonPressed = false;
			return;
		}

		// チャンピオンシップ大会種別抽選型は、
		// 例：1を予選(ラウンド区分)、2を準決勝(ラウンド区分)などの対応
		int typeCnt = championshipEventItem.typeCnt;

		// エラーハンドリング
		if( typeCnt < 0 )
		{
			// A negative typeCnt counts as a lookup failure; zero and above are passed to the
			// modal.
			Debug.LogError( "get typecnt from eventList fail..." );
			m_Screen.IsButtonPressed = false;
			return;
		}

		// The modal receives the TOURNAMENT view type together with typeCnt.
		Dictionary<string, object> param = new Dictionary<string, object>();
		param.Add( "viewType", ModalChampionshipTournamentHistory.HistoryViewType.TOURNAMENT );
		param.Add( "typeCnt", typeCnt );

		UIManager.ShowModal( "ModalChampionshipTournamentHistory", param, ( res ) => {
			// The lock is released only from the close callback, so no other button on the screen
			// responds while the modal is open.
			m_Screen.IsButtonPressed = false;
		} );
	}

	// 対戦履歴ボタンをタップ
	public void OnTapRecentHistory() {

		if( m_Screen.IsButtonPressed ) {
			return;
		}
		m_Screen.IsButtonPressed = true;

		// Opens the battle history modal with no parameters, using the same lock pattern as the
		// tournament history button.
		UIManager.ShowModal( "ModalChampionshipBattleHistory", null, ( res ) => {
			m_Screen.IsButtonPressed = false;
		} );
	}

	protected override void AfterEnter( ) {
		// The scroll list is built here after entering rather than during initialization, because
		// SetupScrollView returns early while the object is inactive.
		SetupScrollView();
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
