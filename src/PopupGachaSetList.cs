/*
 * Shows a popup that lists a gacha monster and the assets in its set. Initialize reads the
 * "gachaMonster" entry. If it is present, Initialize starts the LoadList coroutine; if not, it
 * closes the spinner overlay and hides. LoadList clears old parts and puts the base monster into
 * one widget under the base asset. It then builds one parameter dictionary per set asset and
 * creates up to seven widgets in the wrap content. It also hands UpdateSeriesListPart to the wrap
 * content, so recycled widgets are refilled by index. OnFinal closes the spinner so it is not left
 * open if the window ends before LoadList does.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
public class PopupGachaSetList : UIWindow
{
	[SerializeField] private UIPanel							m_scrollPanel;		// スクロールパネル
	[SerializeField] private UIWrapContent						m_wrapContent;		// 画面内で生成するUIリストパーツの上限値
	[SerializeField] private GameObject							m_wrapBaseAsset;	// リストの基になるアセット（自身の横に置いて透明にして表示しつつ大きさ決めに使う）

	private List<Dictionary<string, object>>					m_paramList = new List<Dictionary<string, object>>();	// リストのパラメータ

	private GachaMonster										m_gachaMonster;	// ガチャモンスターのマスターデータ

	public override	void	Initialize( Dictionary<string, object> data, System.Action<Dictionary<string, object>> cb )
	{
		base.Initialize( data, cb );

		SetPanelDepthByParent( m_scrollPanel, 1 );

		// ガチャモンスターデータ
		m_gachaMonster = UIUtil.GetData<GachaMonster>( m_data, "gachaMonster", null );

		// Without master data nothing can be listed, and LoadList, which would close the spinner,
		// never runs, so it is closed here.
		if( m_gachaMonster != null ) {
			StartCoroutine( LoadList() );
		}
		else {
			UIManager.CloseOverlay( "Spinner" );

			Hide();
		}
	}

	private IEnumerator	LoadList()
	{
		// The spinner stays up until the last step of LoadList.
		UIManager.ShowOverlay( "Spinner" );

		// delay
		yield return new WaitForEndOfFrame();
		yield return new WaitForEndOfFrame();
		yield return new WaitForEndOfFrame();

		// Leftover parts under the wrap content are destroyed so only the widgets built below
		// remain.
		m_paramList.Clear();

		foreach( Transform t in m_wrapContent.transform ) {
			Destroy( ( t.gameObject ) );
		}
		m_wrapContent.ClearChildren();

		// delay
		yield return new WaitForEndOfFrame();

		// ガチャ通常モンスター
		Dictionary<string, object> param = new Dictionary<string, object>();
		{
			param.Add( "GachaMonster", m_gachaMonster );
			// Only this base entry carries "isSetBase"; the set entries built below leave it out.
			param.Add( "isSetBase"   , true );
			param.Add( "gachaIndex"  , m_data["gachaIndex"] );

			// The base widget is parented under m_wrapBaseAsset, outside the wrap content, so it
			// is neither recycled nor part of m_paramList.
			WidgetGachaList part = UIManager.LoadCommonWidget( "ListPartGachamonster", param, m_wrapBaseAsset.transform, true ).GetComponent<WidgetGachaList>();
			if( part != null ) {
				part.UpdateData( param, null );
			}
		}

		// Each set asset becomes a new GachaMonster holding only its id and category; three set
		// assets give an m_paramList of three entries.
		foreach( GachaMonster.GachaSetAsset setAsset in m_gachaMonster.setAssetList ) {
			param = new Dictionary<string, object>();
			{
				GachaMonster gachaMonster = new GachaMonster();
				gachaMonster = new GachaMonster();
				gachaMonster.monsterId     = setAsset.assetId;
				gachaMonster.assetCategory = setAsset.assetCategory;
				param.Add( "GachaMonster", gachaMonster );
				param.Add( "gachaIndex"  , m_data["gachaIndex"] );

				m_paramList.Add( param );
			}
		}

		// At most seven widgets exist; longer lists reuse them through onInitializeItem as the
		// view scrolls.
		int		maxObjectCache = 7;

		for( int i = 0; i < m_paramList.Count && i < maxObjectCache; i++ ) {
			GameObject newPart = UIManager.LoadCommonWidget( "ListPartGachamonster", m_paramList[i], m_wrapContent.transform, true ).gameObject;

			// 自前でオブジェクト配置
			float posY = m_wrapContent.itemSize * -i;
			// Widgets stack downward by itemSize; with an itemSize of 100, index 2 lands at y
			// -200.
			newPart.transform.localPosition = new Vector3( newPart.transform.localPosition.x, posY );

			// Each starting widget is filled with the entry at its own index.
			UpdateSeriesListPart( newPart, i, i );
		}

		m_wrapContent.ResetFirstTime();
		// Later recycling calls UpdateSeriesListPart with the wrap content's real index.
		m_wrapContent.onInitializeItem = UpdateSeriesListPart;	// ラッパーのUpdate関数を受け取る

		// スクロールバーの表示制御
		if( m_paramList.Count > 3 ) {
			// More than three entries force the scroll bar on; three or fewer keep it off.
			m_wrapContent.forceShowScrollBar = true;
		}
		else {
			m_wrapContent.forceShowScrollBar = false;
		}

		// The list grows downward, so indexes run negative; five entries give a minIndex of -4.
		m_wrapContent.minIndex = -(m_paramList.Count - 1);
		m_wrapContent.InitialSetup();

		UIManager.CloseOverlay( "Spinner" );
	}

	public void	UpdateSeriesListPart( GameObject gobj, int index, int realIndex )
	{
		// Negative indexes from downward scrolling map to positive entries, so -3 reads entry 3.
		// Out-of-range indexes leave the widget unchanged.
		realIndex = ( realIndex < 0 ) ? -realIndex : realIndex;

		if( realIndex >= 0 && realIndex < m_paramList.Count ) {
			Dictionary<string, object>	param = m_paramList[realIndex];

			WidgetGachaList				part  = gobj.GetComponent<WidgetGachaList>();
			if( part != null ) {
				part.UpdateData( param, null );
			}
		}
	}

	public override	void	OnFinal()
	{
		// Closes the spinner before the base teardown.
		UIManager.CloseOverlay( "Spinner" );

		base.OnFinal();
	}
}
