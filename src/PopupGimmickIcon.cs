/*
 * Shows a three-column grid of gimmick hint icons built from the enemy skill tips in master data.
 * SetupParamList makes one parameter dictionary per tip. It adds "useFlash" only when an
 * "EnemySkillList" was passed, and sets it to whether that list holds the tip's skill type.
 * SetupUI clears the wrap content, creates up to twelve icon parts, places them by column and row
 * and fills them through UpdateTradePart. The wrap content also calls UpdateTradePart when it
 * recycles parts. SetTipsOpenWindowLock and IsLockedTipsWindow share one flag that also decides
 * whether the tutorial backdrop is shown.
 */
using System.Collections.Generic;
using UnityEngine;

public class PopupGimmickIcon : UIWindow
{
	#region Constant

	private const int GIMMICK_LIST_ROW = 4;
	private const int GIMMICK_LIST_COLUMN = 3;

	/// <summary>
	/// Spacing in local units between icon columns and between rows.
	/// </summary>
	private const int GIMMICK_LIST_WIDGET_WIDTH = 180;
	private const int GIMMICK_LIST_WIDGET_HEIGHT = 195;

	/// <summary>
	/// More than six tips turn the scroll bar on; twice this value caps how many parts are created.
	/// </summary>
	private const int GIMMICK_LIST_UNSCROLLABLE_COUNT = 6;


	#endregion Constant

	#region Variable

	[SerializeField] private UILabel m_titleLabel;
	[SerializeField] private UILabel m_subtitleLabel;
	[SerializeField] private GameObject m_forceOpenWidgetPrefab;
	[SerializeField] private UIScrollView m_scrollView;
	[SerializeField] private UIPanel m_scrollbarPanel;
	[SerializeField] private UIWrapContent m_wrapContent;
	[SerializeField] private GameObject m_tutorialBG; //チュートリアル時の拡大表示を受け持つパネル
	[SerializeField] private GameObject m_gimmickHelpBanner = null;

	private List<Dictionary<string, object>> m_gimmickWidgetParamList = new List<Dictionary<string, object>>();

	private bool m_tipsOpenLock = false;	// 参照リスト表示による当ウィジェットを閉じられてないかのフラグ
	/// <summary>
	/// Null when no list was passed, and then no entry gets "useFlash".
	/// </summary>
	private List<int> m_enemySkillList = null;
	#endregion Variable
	#region Initialize

	public override void Initialize( Dictionary<string, object> data, System.Action<Dictionary<string, object>> cb )
	{
		base.Initialize( data, cb );

		// The lock starts off on every Initialize, matching the hidden backdrop set up in SetupUI.
		m_tipsOpenLock = false;

		m_enemySkillList = UIUtil.GetData<List<int>>( data, "EnemySkillList", null );


		SetupParamList();

		SetupUI();
	}

	#endregion Initialize

	private void SetupParamList()
	{

		// Entries keep the order master data returns, and that order decides each tip's grid slot.
		List<TipsTable.TipsData> tipsList = MasterDataAssets.GetTipsList( (int)TipsTable.TIPS_TYPE.ENEMY_SKILL, 0, 0, false );

		for( int i = 0; i < tipsList.Count; i++ ) {
			Dictionary<string, object> dicData = new Dictionary<string, object>();
			dicData.Add( "PopupGimmickIcon", this );

			dicData.Add( "gimmickName", tipsList[i].Description );
			dicData.Add( "iconId", tipsList[i].IconId );
			dicData.Add( "tipsId", tipsList[i].TipsId );

			if( m_enemySkillList != null ) {
				dicData.Add( "useFlash", m_enemySkillList.Contains( tipsList[i].SkillType ) );
			}

			m_gimmickWidgetParamList.Add( dicData );
		}

	}

	private void SetupUI()
	{
		UIUtil.SetText( m_titleLabel.gameObject, UIManager.LocalizeTitleKey( "GIMMICK_HINT" ) );
		UIUtil.SetText( m_subtitleLabel.gameObject, UIManager.LocalizeKey( "GIMMICK_HINT" ) );

		//チュートリアル時に拡大するパネルを用意
		SetPanelDepthByParent( m_scrollView.panel, 1 );
		// Offsets 1, 2 and 3 order the scroll view, its bar and the tutorial backdrop.
		SetPanelDepthByParent( m_scrollbarPanel, 2 );

		if( m_tutorialBG != null ) {
			SetPanelDepthByParent( m_tutorialBG.GetComponent<UIPanel>(), 3 ); //ほんの少し大きくなるので、モーダルの壁としての機能も保有しています
			// The backdrop starts hidden; SetTipsOpenWindowLock shows it.
			UIUtil.SetActive( m_tutorialBG, false );
		}

		// Walking from the last child keeps indexes valid. Detaching each child first drops it
		// from childCount at once, since Destroy only takes effect at the end of the frame.
		for( int i = m_wrapContent.transform.childCount - 1; i >= 0; i-- ) {
			var child = m_wrapContent.transform.GetChild( i );
			child.parent = null;
			GameObject.Destroy( child.gameObject );
		}

		List<ListpartGimmickIcon> listPart = new List<ListpartGimmickIcon>();
		listPart.Clear();

		// Twelve parts give four rows of three.
		int setPartsMaxIconNum = GIMMICK_LIST_UNSCROLLABLE_COUNT * 2;

		for( int i = 0; i < m_gimmickWidgetParamList.Count && i < setPartsMaxIconNum; i++ ) {


			GameObject newObjcet = GameObject.Instantiate( m_forceOpenWidgetPrefab );
			UIUtil.SetParent( newObjcet.transform, m_wrapContent.transform, true );

			ListpartGimmickIcon part = newObjcet.GetComponent<ListpartGimmickIcon>();
			// ListIndex fixes the part's column; UpdateTradePart reads it instead of the index the
			// wrap content passes.
			part.ListIndex = i;

			listPart.Add( part );
		}

		// NGUIの仕様上ScrollViewのセンターが変わるので、X基準で作る必要がある
		m_wrapContent.itemSize = GIMMICK_LIST_WIDGET_HEIGHT / 3;

		// itemSize was just set to a third of the row height, 195 / 3 = 65 in integer division,
		// before the wrap content is reset.
		m_wrapContent.ResetFirstTime();
		m_wrapContent.onInitializeItem = UpdateTradePart;	// ラッパーのUpdate関数を受け取る

		// The list grows downward, so twenty tips give a minIndex of -19.
		m_wrapContent.minIndex = -(m_gimmickWidgetParamList.Count - 1);
		m_wrapContent.InitialSetup();

		//スクロール設定
		if( m_gimmickWidgetParamList.Count > GIMMICK_LIST_UNSCROLLABLE_COUNT ) {
			// The bar and thumb show only when there are more than six tips.
			m_wrapContent.m_scrollBar.gameObject.SetActive( true );
			m_wrapContent.m_scrollThumb.gameObject.SetActive( true );
		}
		else {
			m_wrapContent.m_scrollBar.gameObject.SetActive( false );
			m_wrapContent.m_scrollThumb.gameObject.SetActive( false );
		}

		for( int i = 0; i < listPart.Count; i++ ) {
			// Columns 0, 1 and 2 land at x -180, 0 and 180, so the middle one is centred. Each row
			// steps down 195. Part 4 is column 1, row 1, so it sits at (0, -195).
			float x = ( i % GIMMICK_LIST_COLUMN - 1 ) * GIMMICK_LIST_WIDGET_WIDTH; // 中央
			float y = ( i / GIMMICK_LIST_COLUMN ) * -GIMMICK_LIST_WIDGET_HEIGHT; // 上

			listPart[i].transform.localPosition = new Vector3( x, y );
			// The row argument is the index of the row's first entry: part 4 passes 4 / 3 * 3 = 3.
			UpdateTradePart( listPart[i].gameObject, i, i / GIMMICK_LIST_COLUMN * GIMMICK_LIST_COLUMN );
		}

		m_scrollView.ResetPosition();
		// The scroll view's local y, as it stands after the first reset, is added to the wrap
		// content's y. The second reset then recalculates the view with the moved content.
		Util.SetLocalY( m_wrapContent.transform, m_wrapContent.transform.localPosition.y + m_scrollView.transform.localPosition.y );
		m_scrollView.ResetPosition();

		Texture bannerTexture = null;

		// The banner texture is loaded, assigned to the UITexture, then set again through UIUtil.
		bannerTexture = AssetManager.LoadGameObject( "Images/EventBanners/Bnr_gimmick_hint", "Bnr_gimmick_hint", typeof( Texture ) ) as Texture;
		m_gimmickHelpBanner.GetComponent<UITexture>().mainTexture = bannerTexture;

		UIUtil.UITexture_SetTexture( m_gimmickHelpBanner, bannerTexture );
	}

	/// <summary>
	/// Looks up the entry at the absolute row value plus the column taken from ListIndex; a part
	/// with ListIndex 5 (column 2) on row 3 gets entry 5. Parts past the end are hidden, so a short
	/// last row shows no empty slots.
	/// </summary>
	public void UpdateTradePart( GameObject gobj, int index, int row )
	{
		ListpartGimmickIcon part = gobj.GetComponent<ListpartGimmickIcon>();
		index = part.ListIndex;

		int realIndex = 0;

		int tmpRow = ( row < 0 ) ? -row : row;

		realIndex = tmpRow + ( index % GIMMICK_LIST_COLUMN );

		realIndex = ( realIndex < 0 ) ? -realIndex : realIndex;

		if( realIndex >= 0 && realIndex < m_gimmickWidgetParamList.Count ) {
			gobj.SetActive( true );
			Dictionary<string, object> param = m_gimmickWidgetParamList[realIndex];

			if( part != null ) {
				part.Initialize( param, null );
			}
		}
		else {
			gobj.SetActive( false );
		}
	}

	#region Function

	/// <summary>
	/// チュートリアル表示期間のみ、閲覧中ウィジェットが拡大して見える機能を受け持つフラグ
	/// </summary>
	/// <param name="_lock"></param>
	public void SetTipsOpenWindowLock( bool _lock )
	{
		// Returns early when unchanged, so the backdrop toggles only on a real change.
		if( m_tipsOpenLock == _lock )
			return;

		m_tipsOpenLock = _lock;
		UIUtil.SetActive( m_tutorialBG, _lock );
	}

	public bool IsLockedTipsWindow()
	{
		return m_tipsOpenLock;
	}
	#endregion Function

}
