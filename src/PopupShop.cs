/*
 * Runs a shop popup window. Initialize reads the open options, sets the shared static state and
 * the topaz tutorial flag, then InitShop scans shop data into per-tab summaries, shows a spinner
 * and requests the shop list. Success and failure both lead through WaitForAnimation to
 * ShopSuccess, which rescans, unlocks page switching, builds a ListViewShop child once and scrolls
 * it two frames later. Tab taps destroy the current list and reuse that same path without a new
 * request. m_shopType, m_currentShopType, the two TabStatus objects and m_canSwitchPage tie these
 * steps together, and Hide undoes the shared state.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/**
	ショップ
**/
public class PopupShop : UIWindow
{
	// ショップ状態
	public enum SHOPSTATE
	{
		DEACTIVE,
		ACTIVE,
	}
	/// <summary>
	/// Static, so it is shared by every instance. Initialize sets it to ACTIVE, and Hide sets it
	/// back to DEACTIVE unless AllDone is true.
	/// </summary>
	public static SHOPSTATE STATE = SHOPSTATE.DEACTIVE;

	// 購入アイテム
	public enum SHOP_ITEM_TYPE
	{
		NONE,
		CRYSTAL,
		MANA,
		EXCHANGE,		// Type 3
		LEGAL,			// Type 4
		CARDPURCHASE,	// Type 5
		CRYSTALSHOP_BANNER,		// Type 6
		CRYSTALSHOP_L_BANNER,	// Type 7
		PACK_EXCHANGE,
		SIMPLE,
	}
	public enum SHOP_LIST_TYPE
	{
		NONE,
		RECOMMEND,
		CRYSTALSHOP,
		MANASHOP,
		NORMALTOP,
	}

	/// <summary>
	/// A one-shot flag. InitShop copies it into IsBattle and clears it, and Hide clears it as well.
	/// </summary>
	public static bool CrystalOnly = false;
	public static bool AllDone = false;

	[SerializeField] private GameObject m_viewPos = null;
	[SerializeField] private GameObject GOListViewShop = null;
	[SerializeField] private GameObject ShopTerminateLabel = null;

	[SerializeField] private GameObject m_TopazHintObj;

	// 新規バナー類
	[SerializeField] private UILabel m_TabRecoLabel;

	[SerializeField] private GameObject m_TabRecommend;
	[SerializeField] private GameObject m_TabRecommendActive;
	[SerializeField] private GameObject m_TabRecommendNew;
	[SerializeField] private GameObject m_TabRecommendPickup;

	[SerializeField] private GameObject m_TabNormal;
	[SerializeField] private GameObject m_TabNormalActive;
	[SerializeField] private GameObject m_TabNormalNew;

	[SerializeField] private GameObject m_ShopNoItemLabel;

	[SerializeField] private GameObject m_TransBannerObjRecommend;
	[SerializeField] private GameObject m_TransBannerObjNormal;
	[SerializeField] private UITexture m_TransBannerTexRecommend;
	[SerializeField] private UITexture m_TransBannerTexNormal;

	/// <summary>
	/// The list type that has been requested. It can be changed by CheckShopData, BuildShop, the
	/// tab taps and Hide.
	/// </summary>
	private SHOP_LIST_TYPE m_shopType = SHOP_LIST_TYPE.RECOMMEND;
	/// <summary>
	/// The list type that is actually built. NONE lets the next BuildShop go ahead whatever type it
	/// is given.
	/// </summary>
	private SHOP_LIST_TYPE m_currentShopType = SHOP_LIST_TYPE.NONE;
	private ShopData.SHOP_TAB_TYPE m_shopTabType;
	private GameObject CurrentShopView = null;
	private ListViewShop m_shopView = null;
	/// <summary>
	/// False from InitShop until the first ShopSuccess. While false, the page switch methods,
	/// ShopRebuild and both tab taps return at once.
	/// </summary>
	private bool m_canSwitchPage;
	public bool IsBattle = false;
	/// <summary>
	/// ShopSuccess builds the list only while this is false. BuildShop sets it, and the tab taps
	/// clear it to force a rebuild.
	/// </summary>
	private bool IsLoaded = false;
	private System.Action QuickFail = null;

	/// <summary>
	/// True after InitShop so GetTabType may fall back to another tab. A tab tap sets it false so
	/// the tapped tab is kept even when it is empty.
	/// </summary>
	private bool m_autoTabSwitch = true;
	private bool m_isSaleCrystal = false;
	private bool m_isDispSaleCrystal = false;
	private bool m_isTopazTutorial = false;

	// タブステータス保持クラス
	private class TabStatus
	{
		public int ItemCount = 0;
		public bool IsNewItem = false;
		public bool IsCrystalEntry = false;
	}

	private TabStatus m_recoTabStatus = null;
	private TabStatus m_normalTabStatus = null;

	private bool m_beforeIsOtherUI = false;
	/// <summary>
	/// Starts at -5 so the first Initialize always passes the 5-second retry check: -5 + 5 = 0,
	/// which is below any later realtimeSinceStartup.
	/// </summary>
	private float m_lastRetryTime = -5.0f;
	private ShopManager.FromWhrere m_from = ShopManager.FromWhrere.NONE;
	private int[] m_newShopItemList = new int[0];
	/// <summary>
	/// Product to scroll to. InitShop sets it from "productId", and CheckShopData overrides it only
	/// with a non-empty ShopManager result.
	/// </summary>
	private string m_scrollProductId = string.Empty;
	/// <summary>
	/// Set by SetViewPos after scrolling the recommend list to a product. ShopRebuild does nothing
	/// until BuildShop, RefreshItems or a tab tap clears it.
	/// </summary>
	private bool m_isViewScroll = false;
	public override void Initialize( Dictionary<string, object> data, System.Action<Dictionary<string, object>> cb ){
		base.Initialize( data, cb );

		m_shopType = UIUtil.GetData( m_data, "ShopType", SHOP_LIST_TYPE.RECOMMEND );

		STATE = SHOPSTATE.ACTIVE;
		m_currentShopType = SHOP_LIST_TYPE.NONE;

		UIUtil.SetActive( m_TopazHintObj, false );
		m_isSaleCrystal = UIUtil.GetData(data, "IsSaleCrystal", false);

		// Retries are throttled to one per 5 seconds. If the window opens at 3s, a reopen at 7s
		// skips the retry (8 < 7 is false), and a reopen at 9s retries.
		if ((masterDataManager.Instance.shopData != null) &&
			((m_lastRetryTime + 5.0f) < Time.realtimeSinceStartup)) {

			m_lastRetryTime = Time.realtimeSinceStartup;
			PurchaseManager.Instance.RetryTransaction();
		}

		// Reset on every open. OnFinal shows the invite popup only if the key was passed and
		// friend invites are available.
		ShopManager.SetDisplayInviteDialog(false);
		if ((data.ContainsKey("EnableInviteDialog")) &&
			(masterDataManager.Instance.isFriendInviteAvailable())) {

			ShopManager.SetDisplayInviteDialog(true);
		}
		// Cleared when the key is absent, so Hide cannot rerun a callback left over from an
		// earlier open.
		if(data.ContainsKey("QuickFail")){
			QuickFail = (System.Action)data["QuickFail"];
		}
		else {
			QuickFail = null;
		}

		m_from = UIUtil.GetData(data, "from", ShopManager.FromWhrere.NONE);

		// The tutorial fires at most once. It needs topaz in use, a level of at least
		// TOPAZ_TUTO_RANK (default 10), a saved pref of 0 and an open from the header or footer.
		// The pref is saved at once, so later opens skip it.
		m_isTopazTutorial = false;
		if ((masterDataManager.Instance.IsUseTopaz) &&
			(masterDataManager.Instance.userDataInfo.Lv >= UIUtil.GetConstantNumber("TOPAZ_TUTO_RANK", 10)) &&
			(TeldevoPrefs.GetInt(TeldevoPrefs.GKEY.TOPAZ_TUTORIAL) == 0)) {

			if ((m_from == ShopManager.FromWhrere.FROM_HEADER) ||
				(m_from == ShopManager.FromWhrere.FROM_FOOTER)) {
				TeldevoPrefs.SetData(TeldevoPrefs.GKEY.TOPAZ_TUTORIAL, 1);
				TeldevoPrefs.Save();
				m_isTopazTutorial = true;
			}
		}

		// Created lazily and kept across opens, so CheckShopData and SwitchTabUI can rely on them
		// being non-null.
		if(m_recoTabStatus == null){
			m_recoTabStatus = new TabStatus();
		}
		if(m_normalTabStatus == null){
			m_normalTabStatus = new TabStatus();
		}

		UIUtil.SetActive( m_TabRecommendNew, false );
		UIUtil.SetActive( m_TabRecommendPickup, false );
		UIUtil.SetActive( m_TabNormalNew, false );
		UIUtil.SetActive( ShopTerminateLabel, false );
		UIUtil.SetActive( m_ShopNoItemLabel, false );

		// 新規バナー類
		if (TW_CloseManager.Instance.DisableSwitchDic[TW_CloseManager.DisableSwitchEnum.IsDisableShop]){
			m_BtnSingle.SetActive(false);
			m_TransBannerObjNormal.SetActive(false);
			m_TransBannerObjRecommend.SetActive(false);

			m_BtnSingleTw.SetActive(true);
		}else{
			m_BtnSingle.SetActive(true);
			m_BtnSingleTw.SetActive(false);
			UIUtil.SetActive( m_TransBannerObjNormal, false );
			UIUtil.SetActive( m_TransBannerObjRecommend, false );
		}

		// Saved here so Hide can restore it, because ShopSuccess forces it to true.
		m_beforeIsOtherUI = GestureManager.Instance.IsOtherUI;

		if (m_TransBannerTexRecommend != null) {
			m_TransBannerTexRecommend.mainTexture = AssetManager.GetShopBannerTexture("Bnr_Shop_transition_002");
		}
		if (m_TransBannerTexNormal != null) {
			m_TransBannerTexNormal.mainTexture = AssetManager.GetShopBannerTexture("Bnr_Shop_transition_001");
		}
		m_isViewScroll = false;
		// Runs last because it depends on m_isSaleCrystal, m_from and the tab statuses set above.
		InitShop();
	}
	
	/// <summary>
	/// Recounts both tabs from scratch. Only items that pass the sellable, user-status and
	/// exchangable checks and have DisplayType 1 are counted. It also sets m_isDispSaleCrystal, may
	/// mark a crystal entry, may switch m_shopType to CRYSTALSHOP and may replace the scroll
	/// target. InitShop, ShopSuccess and ShopRebuild call it.
	/// </summary>
	void CheckShopData()
	{
		m_recoTabStatus.ItemCount = 0;
		m_normalTabStatus.ItemCount = 0;
		m_isDispSaleCrystal = false;

		foreach( var shopItem in masterDataManager.Instance.shopData.shopDefaultUserDataArray )
		{
			if( shopItem == null )
				continue;

			if( !shopItem.IsSellable() )	// 消化ずみブースターチェック
				continue;

			if( !shopItem.IsUserStatusSellable() )	// 所持上限アラートチェック
				continue;

			if( !shopItem.IsExchangable() ) // 条件付きアイテムチェック 若干重いので注意
				continue;

			if( shopItem.DisplayType != 1 )	// 1列以外
				continue;

			m_normalTabStatus.ItemCount++;
			if( shopItem.NewFlg ){
				m_normalTabStatus.IsNewItem = true;
			}
			// Only time-limited campaign items count as a displayed sale. RemainingSeconds 0
			// counts, while -1 does not.
			if( shopItem.IsCampaign && shopItem.IsTimeLimited ) {
				int remainTime = shopItem.RemainingSeconds;
				if( remainTime >= 0 ) {
					m_isDispSaleCrystal = true;
				}
			}
		}

		foreach( var shopItem in masterDataManager.Instance.shopData.shopRecommendUserDataArray )
		{
			if( shopItem == null )
				continue;

			if( !shopItem.IsExchangable() ) // 条件付きアイテムチェック 若干重いので注意
				continue;

			if( !shopItem.IsSellable() )	// 消化ずみブースターチェック
				continue;

			if( !shopItem.IsUserStatusSellable() )	// 所持上限アラートチェック
				continue;

			if( shopItem.DisplayType != 1 )	// 1列以外
				continue;

			m_recoTabStatus.ItemCount++;
			if( shopItem.NewFlg ){
				m_recoTabStatus.IsNewItem = true;
			}

			// An item holds crystal if it is a crystal set or any of its assets is a STAR_PIECE.
			bool isCrystalGot = false;
			if( shopItem.IsCrystalSet ){
				isCrystalGot = true;
			}else{
				foreach( AssetData assetData in shopItem.itemList ){
					if( assetData.AssetCategoryId == AssetData.CATEGORY.STAR_PIECE ){
						isCrystalGot = true;
					}
				}
			}

			// Only set while the crystal shop is requested, and only InitShop clears it, so it
			// survives later rescans.
			if( (m_shopType == SHOP_LIST_TYPE.CRYSTALSHOP) && (isCrystalGot == true) ){
				m_recoTabStatus.IsCrystalEntry = true;
			}
		}
		// Opening from the footer during a displayed sale always shows the crystal list.
		if( m_isDispSaleCrystal && (m_from == ShopManager.FromWhrere.FROM_FOOTER) ) {
			m_shopType = SHOP_LIST_TYPE.CRYSTALSHOP;
		}
		// Both values default to -1. The tab type passed uses m_shopType as it stands after the
		// footer switch above.
		int needCrystal = UIUtil.GetData<int>(m_data, "needCrystal", -1);
		int needMana = UIUtil.GetData<int>(m_data, "needMana", -1);
		string scrollProductId = string.Empty;
		scrollProductId = ShopManager.GetScrollProductId(GetTabType(m_shopType), needCrystal, needMana);
		if (string.IsNullOrEmpty(scrollProductId) == false) {
			m_scrollProductId = scrollProductId;
		}
	}

	/// <summary>
	/// The order matters. The scan has to come before GetTabType so the tab counts are current, and
	/// the spinner stays up until ShopSuccess or Hide closes it.
	/// </summary>
	void InitShop()
	{
		m_canSwitchPage = false;
		m_autoTabSwitch = true;
		m_scrollProductId = UIUtil.GetData<string>(m_data, "productId", string.Empty);
		m_recoTabStatus.IsCrystalEntry = false;
		CheckShopData();

		if( CrystalOnly ){
			IsBattle = CrystalOnly;
			CrystalOnly = false;
		}else{
			IsBattle = false;
		}

		UIManager.ShowOverlay( "Spinner" );

		IsLoaded = false;

		if( m_shopView != null ){
			m_shopView.ResetList();
		}

		m_shopTabType = GetTabType( m_shopType );
		// The callbacks are given as method-name strings, so renaming WaitForSuccess or ShopFail
		// must keep these strings in step.
		APIAgent.Instance.Access( APIAccessId.ID.SHOP_GET_LIST, this, "WaitForSuccess", "ShopFail" );
	}
	/// <summary>
	/// Clears the scroll lock first, since ShopRebuild ignores calls while it is set.
	/// </summary>
	public void RefreshItems()
	{
		m_isViewScroll = false;
		ShopRebuild();
	}

	/// <summary>
	/// Does nothing if no list view has been built yet.
	/// </summary>
	void ClearNewMark()
	{
		if( m_shopView != null ){
			m_shopView.AllOffItemNewMark();
		}
	}

	void WaitForSuccess()
	{
		StartCoroutine( WaitForAnimation() );
	}
	/// <summary>
	/// Waits two frames, then waits frame by frame while IsAnimationPlaying is true, and only then
	/// builds the shop.
	/// </summary>
	IEnumerator WaitForAnimation()
	{
		// 3Dの引き出し待ちなどがありモーダルを一発で起き出せないので２フレーム取る
		yield return new WaitForEndOfFrame();
		yield return new WaitForEndOfFrame();

		// 引き出しが終わるまで
		while( IsAnimationPlaying() ){
			yield return new WaitForEndOfFrame();
		}

		ShopSuccess();
	}
	/// <summary>
	/// Runs for both success and failure of the list request.
	/// </summary>
	void ShopSuccess()
	{
		CheckShopData();

		m_canSwitchPage = true;

		WindowIndicator indicator = UIManager.GetWindow("WindowIndicator") as WindowIndicator;
		// The footer new-item banner is switched off only outside battle and when no crystal sale
		// is passed in or displayed.
		if( (indicator != null) && (IsBattle == false) && (m_isSaleCrystal == false) && (m_isDispSaleCrystal == false) ) {
			indicator.footer.SwitchShopNewItemBanner( false );
		}

		// NEW! 表示のための新規アイテムIDリストを取得する
		m_newShopItemList = masterDataManager.Instance.newShopItemList;
		masterDataManager.Instance.shopBalloonState = masterDataManager.SHOP_BALLOON_STATE.HIDE;

		// Skipped once a list is built, so a repeat callback will not rebuild it. Tab taps clear
		// IsLoaded to pass this check.
		if( IsLoaded == false ){
			BuildShop( m_shopType );
			// Scrolling waits two more frames after the build before SetViewPos runs.
			StartCoroutine(_SetScrollPosition());
		}

		UIManager.CloseOverlay( "Spinner" );

		GestureManager.Instance.IsOtherUI = true;

		if( m_shopView != null ){
			m_shopView.CheckItemValidityRebuild();
		}
	}

	/// <summary>
	/// スクロールポジションの調整
	/// </summary>
	private IEnumerator _SetScrollPosition()
	{
		yield return new WaitForEndOfFrame();
		yield return new WaitForEndOfFrame();
		SetViewPos();

	}
	/// <summary>
	/// A failed request still opens the shop from whatever shopData already holds.
	/// </summary>
	public void ShopFail()
	{
		ShopSuccess();
	}

	/// <summary>
	/// Ignored before the first load. BuildShop also returns if the crystal list is already shown.
	/// </summary>
	public void ShowCrystalShop()
	{
		if( m_canSwitchPage == false )
			return;

		BuildShop( SHOP_LIST_TYPE.CRYSTALSHOP );
	}
	public void ShowManaShop()
	{
		if( m_canSwitchPage == false )
			return;

		BuildShop( SHOP_LIST_TYPE.MANASHOP );
	}

	/// <summary>
	/// An empty recommend tab falls through to OnTapTabNormal. The normal tab rebuilds as
	/// CRYSTALSHOP rather than NORMALTOP. Resetting m_currentShopType lets BuildShop rebuild the
	/// same type.
	/// </summary>
	public void ShopRebuild()
	{
		if( m_canSwitchPage == false )
			return;

		if( m_isViewScroll ){
			return;
		}
		m_currentShopType = SHOP_LIST_TYPE.NONE;
		CheckShopData();

		if( m_shopTabType == ShopData.SHOP_TAB_TYPE.RECOMMEND ){
			if( m_recoTabStatus.ItemCount == 0 ){
				OnTapTabNormal();
			}else{
				BuildShop( SHOP_LIST_TYPE.RECOMMEND );
			}
		}else{
			BuildShop( SHOP_LIST_TYPE.CRYSTALSHOP );
		}
	}

	/// <summary>
	/// Destroys the old view, updates both type fields and the tab visuals, then creates the
	/// ListViewShop prefab under m_viewPos and loads it from the dictionary. CrystalCount and
	/// ShopItemCount both come from the default array length.
	/// </summary>
	void BuildShop( SHOP_LIST_TYPE type )
	{
		if( m_currentShopType == type )
			return;

		m_isViewScroll = false;

		RemoveShop();

		m_shopType = type;
		m_currentShopType = type;

		m_shopTabType = GetTabType( m_currentShopType );
		SwitchTabUI( m_shopTabType );

		ShopData data = masterDataManager.Instance.shopData;
		int shopItemCount = GetShopItemCount( data );
		int crystalCount = data.shopDefaultUserDataArray.Length;

		Dictionary<string, object> initDic = new Dictionary<string, object>();
		initDic.Add( "ShopData", data );
		initDic.Add( "CrystalCount", crystalCount );
		initDic.Add( "ShopItemCount", shopItemCount );
		initDic.Add( "ShopType", m_shopType );
		initDic.Add( "TabType", m_shopTabType );
		initDic.Add( "ShopReference", this );
		initDic.Add( "IsBattle", IsBattle );
		initDic.Add( "ShopTerminate", ShopTerminateLabel );
		initDic.Add( "ShopNoItem", m_ShopNoItemLabel );
		initDic.Add( "NewList", m_newShopItemList );
		CurrentShopView = NGUITools.AddChild( m_viewPos, GOListViewShop );
		m_shopView = CurrentShopView.GetComponent<ListViewShop>();
		m_shopView.Load( initDic );
		// The list panel is placed one step above this window's panel and its bar two steps above.
		SetPanelDepthByParent( m_shopView.GetUIPanel(), 1 );
		SetPanelDepthByParent( m_shopView.GetUIBarPanel(), 2 );


		IsLoaded = true;
	}
	/// <summary>
	/// For example, RECOMMEND with 0 items gives NORMAL while auto switching is on. After a tab tap
	/// turns it off, RECOMMEND is kept even when empty.
	/// </summary>
	private ShopData.SHOP_TAB_TYPE GetTabType( SHOP_LIST_TYPE shopType ){
		ShopData.SHOP_TAB_TYPE tabType = ShopData.SHOP_TAB_TYPE.NORMAL;
		switch( shopType ){
		case SHOP_LIST_TYPE.RECOMMEND:
			// アイテムが無い場合はノーマルタブから開く
			if( (m_autoTabSwitch == true) && (m_recoTabStatus.ItemCount <= 0) ) {
				tabType = ShopData.SHOP_TAB_TYPE.NORMAL;
			} else {
				tabType = ShopData.SHOP_TAB_TYPE.RECOMMEND;
			}
			break;
		// For CRYSTALSHOP, a passed-in sale or a footer open during a displayed sale gives NORMAL.
		// Otherwise it gives RECOMMEND only when auto switching is on and a crystal entry exists.
		case SHOP_LIST_TYPE.CRYSTALSHOP:
			if( m_isSaleCrystal == true ) {
				// セール中の場合は常時ノーマルタブ
				tabType = ShopData.SHOP_TAB_TYPE.NORMAL;
			} else if( (m_isDispSaleCrystal == true) && (m_from == ShopManager.FromWhrere.FROM_FOOTER) ) {
				// フッターから来た場合はセール中でも無条件で通常タブ
				tabType = ShopData.SHOP_TAB_TYPE.NORMAL;
			} else{
				// クリスタルコンテンツが有れば
				if( (m_autoTabSwitch == true) && (m_recoTabStatus.IsCrystalEntry == true) ) {
					tabType = ShopData.SHOP_TAB_TYPE.RECOMMEND;
				} else {
					tabType = ShopData.SHOP_TAB_TYPE.NORMAL;
				}
			}
			break;
		case SHOP_LIST_TYPE.MANASHOP:
		case SHOP_LIST_TYPE.NORMALTOP:
			tabType = ShopData.SHOP_TAB_TYPE.NORMAL;
			break;
		}

		return tabType;
	}
	/// <summary>
	/// Returns 0 for null data, otherwise the length of the default array.
	/// </summary>
	int GetShopItemCount( ShopData shopdata ){
		int itemCount = 0;
		if( shopdata == null ){
			return (itemCount);
		}

		itemCount += shopdata.shopDefaultUserDataArray.Length;

		return itemCount;
	}

	void RemoveShop()
	{
		if( CurrentShopView != null ){
			Destroy( CurrentShopView );
		}
	}

	/// <summary>
	/// While purchases are halted, the window stays open and nothing is reset.
	/// </summary>
	public override void Hide()
	{
		if (DataAgent.Instance.HaltPurchase) {
			return;
		}
		base.Hide();

		CrystalOnly = false;
		m_data.Remove("productId");
		m_shopType = SHOP_LIST_TYPE.RECOMMEND;
		if( AllDone == false )
			STATE = SHOPSTATE.DEACTIVE;

		GestureManager.Instance.IsOtherUI = m_beforeIsOtherUI;

		UIManager.CloseOverlay( "Spinner" );

		// The callback runs at most once, because it is cleared right after the call.
		if( QuickFail != null ){
			QuickFail();
			QuickFail = null;
		}
	}
	/// <summary>
	/// No request is sent. Clearing IsLoaded and calling WaitForSuccess rebuilds the list from the
	/// shopData already held. The spinner is skipped when the top modal's name contains
	/// PopupShopConfirm.
	/// </summary>
	public void OnTapTabNormal()
	{
		if (DataAgent.Instance.HaltPurchase) {
			return;
		}
		if( m_canSwitchPage == false )
			return;

		m_isViewScroll = false;
		m_from = ShopManager.FromWhrere.NONE;
		UIBase topModal = UIManager.GetTopModal();
		if ((topModal == null) || (topModal.Name.IndexOf("PopupShopConfirm") < 0)) {
			UIManager.ShowOverlay( "Spinner" );
		}
		RemoveShop();

		m_shopType = SHOP_LIST_TYPE.NORMALTOP;
		m_autoTabSwitch = false;
		IsLoaded = false;
		// The scroll target and the need keys are cleared so the next CheckShopData cannot pick a
		// new scroll target.
		m_scrollProductId = string.Empty;
		m_data.Remove("needCrystal");
		m_data.Remove("needMana");
		WaitForSuccess();
	}
	public void OnTapTabRecommend()
	{
		if (DataAgent.Instance.HaltPurchase) {
			return;
		}
		if( m_canSwitchPage == false )
			return;

		m_isViewScroll = false;
		m_from = ShopManager.FromWhrere.NONE;
		UIBase topModal = UIManager.GetTopModal();
		if ((topModal == null) || (topModal.Name.IndexOf("PopupShopConfirm") < 0)) {
			UIManager.ShowOverlay( "Spinner" );
		}
		RemoveShop();

		m_shopType = SHOP_LIST_TYPE.RECOMMEND;
		m_autoTabSwitch = false;
		IsLoaded = false;
		// The scroll target is kept only when the recommend tab has crystal content to scroll to.
		if (m_recoTabStatus.IsCrystalEntry == false) {
			m_scrollProductId = string.Empty;
		}
		m_data.Remove("needCrystal");
		m_data.Remove("needMana");
		WaitForSuccess();
	}

	[SerializeField] private GameObject m_BtnSingle;
	[SerializeField] private GameObject m_BtnSingleTw;
	/// <summary>
	/// Sets the active and inactive tab art and the banners, and shows the no-item label only if
	/// the terminate label is hidden and the shown tab has 0 items. Pickup replaces NEW when a
	/// crystal entry exists. An empty recommend tab is greyed and its badges and banners are
	/// hidden.
	/// </summary>
	private void SwitchTabUI( ShopData.SHOP_TAB_TYPE type ){
		UIUtil.SetActive( m_TabRecoLabel, true );
		switch( type ){
		case ShopData.SHOP_TAB_TYPE.NORMAL:
			UIUtil.SetActive( m_TabNormal, false );
			UIUtil.SetActive( m_TabNormalActive, true );
			UIUtil.SetActive( m_TabRecommend, true );
			UIUtil.SetActive( m_TabRecommendActive, false );

			if (TW_CloseManager.Instance.DisableSwitchDic[TW_CloseManager.DisableSwitchEnum.IsDisableShop]){
				m_BtnSingle.SetActive(false);
				m_TransBannerObjNormal.SetActive(false);
				m_TransBannerObjRecommend.SetActive(false);

				m_BtnSingleTw.SetActive(true);
			}else{
				m_BtnSingle.SetActive(true);
				m_BtnSingleTw.SetActive(false);
				UIUtil.SetActive( m_TransBannerObjNormal, false );
				UIUtil.SetActive( m_TransBannerObjRecommend, masterDataManager.Instance.enableShopUnderTab );
			}

			UIUtil.SetActive( m_TopazHintObj, masterDataManager.Instance.IsUseTopaz );			
			if( (ShopTerminateLabel.activeSelf == false) &&
				(m_normalTabStatus.ItemCount == 0) ) {
				UIUtil.SetActive( m_ShopNoItemLabel, true );
			} else {
				UIUtil.SetActive( m_ShopNoItemLabel, false );
			}
			if( masterDataManager.Instance.enableShopUnderTab ) {
				// Needs a TweenScale on the banner whenever enableShopUnderTab is set. Its scale
				// is reset to the tween's start.
				m_TransBannerObjRecommend.transform.localScale = m_TransBannerObjRecommend.GetComponent<TweenScale>().from;
			}
			break;
		case ShopData.SHOP_TAB_TYPE.RECOMMEND:
			UIUtil.SetActive( m_TabNormal, true );
			UIUtil.SetActive( m_TabNormalActive, false );
			UIUtil.SetActive( m_TabRecommend, false );
			UIUtil.SetActive( m_TabRecommendActive, true );

			if (TW_CloseManager.Instance.DisableSwitchDic[TW_CloseManager.DisableSwitchEnum.IsDisableShop]){
				m_BtnSingle.SetActive(false);
				m_TransBannerObjNormal.SetActive(false);
				m_TransBannerObjRecommend.SetActive(false);

				m_BtnSingleTw.SetActive(true);
			}else{
				m_BtnSingle.SetActive(true);
				m_BtnSingleTw.SetActive(false);
				UIUtil.SetActive( m_TransBannerObjNormal, masterDataManager.Instance.enableShopUnderTab );
				UIUtil.SetActive( m_TransBannerObjRecommend, false );
			}
			UIUtil.SetActive( m_TopazHintObj, false );
			if( (ShopTerminateLabel.activeSelf == false) &&
				(m_recoTabStatus.ItemCount == 0) ) {
				UIUtil.SetActive( m_ShopNoItemLabel, true );
			} else {
				UIUtil.SetActive( m_ShopNoItemLabel, false );
			}
			if( masterDataManager.Instance.enableShopUnderTab ) {
				m_TransBannerObjNormal.transform.localScale = m_TransBannerObjNormal.GetComponent<TweenScale>().from;
			}
			break;
		}

		// Pickup/NEWの事前準備
		UIUtil.SetActive( m_TabRecommendNew, m_recoTabStatus.IsNewItem );
		UIUtil.SetActive( m_TabRecommendPickup, false );
		if( m_recoTabStatus.IsCrystalEntry ){
			UIUtil.SetActive( m_TabRecommendNew, false );
			UIUtil.SetActive( m_TabRecommendPickup, true );
		}
		UIUtil.SetActive( m_TabNormalNew, m_normalTabStatus.IsNewItem );

		// NEW/Pickup表示判定
		if( m_recoTabStatus.ItemCount == 0 ){
			UIUtil.SetDisableButtonWithLabel(m_TabRecommend, true, false, 0.6f );
			m_TabRecoLabel.color = Color.gray;
			UIUtil.SetActive( m_TabRecommendNew, false );
			UIUtil.SetActive( m_TabRecommendPickup, false );

			if (TW_CloseManager.Instance.DisableSwitchDic[TW_CloseManager.DisableSwitchEnum.IsDisableShop]){
				m_BtnSingle.SetActive(false);
				m_TransBannerObjNormal.SetActive(false);
				m_TransBannerObjRecommend.SetActive(false);

				m_BtnSingleTw.SetActive(true);
			}else{
				m_BtnSingle.SetActive(true);
				m_BtnSingleTw.SetActive(false);
				UIUtil.SetActive( m_TransBannerObjNormal, false );
				UIUtil.SetActive( m_TransBannerObjRecommend, false );
			}
		}else{
			UIUtil.SetDisableButtonWithLabel(m_TabRecommend, false, false, 0.6f );
			m_TabRecoLabel.color = Color.white;
		}

		// Runs on every tab change to release assets the old list view left unused.
		Resources.UnloadUnusedAssets();
	}

	public void OnTapHelp()
	{
		Dictionary<string, object> data = new Dictionary<string, object>();
		data.Add("url", APIAgent.Instance.GetUrl(APIAgent.URL.URL_TOPAZ_HELP));
		data.Add("title", UIManager.LocalizeKey("TOPAZ_HELP_TITLE"));
		UIManager.ShowModal("ModalWebWindow", data, null, false);
	}

	/// <summary>
	/// Shows the invite popup after the window finishes, unless it was force-destroyed.
	/// </summary>
	public override void OnFinal()
	{
		base.OnFinal();
		if (IsForceDestroy) {
			return;
		}

		if (ShopManager.IsDisplayInviteDialog()) {
			UIManager.ShowModal("PopupInvite", null, null, false);
		}
	}

	/// <summary>
	/// Scrolls by priority: the product id first, then the crystal section for the topaz tutorial,
	/// then the current list type. Only a product scroll on the recommend list locks ShopRebuild.
	/// </summary>
	private void SetViewPos()
	{
		if (m_shopView == null) {
			return;
		}

		if (string.IsNullOrEmpty(m_scrollProductId) == false) {
			if (m_shopType == SHOP_LIST_TYPE.RECOMMEND) {
				m_isViewScroll = true;
			}
			m_shopView.SetScrollPosition(m_scrollProductId);
		} else if (m_isTopazTutorial) {
			m_shopView.SetScrollPosition(SHOP_LIST_TYPE.CRYSTALSHOP);
		} else {
			m_shopView.SetScrollPosition(m_shopType);
		}
	}
}
