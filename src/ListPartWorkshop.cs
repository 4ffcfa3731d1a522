/*
 * Shows one workshop exchange entry and runs its exchange. Initialize reads the reward, cost list,
 * mana cost and parent popup from the data dictionary. It then has InitDropItem build or refresh
 * the prize icon, and BuildCostUI set the message, tag, buttons, level icons and precondition
 * view. A button tap runs OnExchange, which for weapon prizes opens a confirm popup whose callback
 * runs ExchangeExec; that either routes to the mana shop or sends the exchange request. On success
 * the result effect plays, then the item get modal. The parent's IsLock flag is shared across all
 * these steps and is what makes OnExchange ignore taps while an exchange is in progress.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public partial class ListPartWorkshop : UICommonWidget
{
	/// <summary>
	/// Parent transform under which InitDropItem loads the prize icon widget.
	/// </summary>
	[SerializeField] UnityEngine.GameObject m_iconWrap = default( UnityEngine.GameObject );
	[SerializeField] UILabel m_itemName = default;
	[SerializeField] UnityEngine.GameObject m_createBtn = default( UnityEngine.GameObject );
	[SerializeField] UnityEngine.GameObject m_refineBtn = default( UnityEngine.GameObject );
	/// <summary>
	/// Shows the entry's description text and is hidden when that text is empty.
	/// </summary>
	[SerializeField]	UILabel		m_remainingTimeLimit = default;
	[SerializeField] UnityEngine.GameObject m_detailWrap = default( UnityEngine.GameObject );
	[SerializeField]	UITexture	m_tagTex = default;
	/// <summary>
	/// Difficulty icons: the first difficulty entries get one texture and the rest get another.
	/// </summary>
	[SerializeField]	List<UITexture>	m_levelIconList = default;
	
	// 必要条件
	[SerializeField] UnityEngine.GameObject m_preconditionObj = default( UnityEngine.GameObject );
	[SerializeField] UILabel m_preconditionLabel = default;
	
	/// <summary>
	/// Built from the first prize only and also handed to the item get modal after a successful
	/// exchange.
	/// </summary>
	DropItem m_dropItem = default;		/// 入手アイテム.
	ExchangeRewardData m_exchangeRewardData = default;		/// 交換アイテム
	/// <summary>
	/// Keeps 1 when the data has no Type key.
	/// </summary>
	int m_exchangeType = 1;		/// 交換タイプ
	/// <summary>
	/// Starts empty so that BuildCostUI finds no shortfall when the data has no NeedAssetGroup key.
	/// </summary>
	List< AssetData >	m_needAssetList = new List< AssetData >();		/// 必要アイテム
	/// <summary>
	/// The prize asset paired with the player's held count at the time InitDropItem runs, passed to
	/// the effect modal as BaseAsset.
	/// </summary>
	AssetData 			m_baseAsset = default;
	/// <summary>
	/// Mana one exchange costs, compared in ExchangeExec with the user's Gamemoney before any
	/// request is sent.
	/// </summary>
	int					m_needMana;
	/// <summary>
	/// Created on the first InitDropItem call and updated in place on later calls.
	/// </summary>
	DropItemObject		m_dropItemObj;
	/// <summary>
	/// Owner whose IsLock flag gates OnExchange and is set and cleared across the exchange flow;
	/// every use is null-checked.
	/// </summary>
	PopupWorkshop		m_parentPopup;
	/// <summary>
	/// The weapon confirm modal, hidden after the effect finishes or when returning from the mana
	/// shop.
	/// </summary>
	UIBase				m_confirmPopup;
	
	[SerializeField]	UILabel		lbCreateMessage;
	
	/// <summary>
	/// Set when the item get modal closes; PlayWorkshopEffect polls it once per frame.
	/// </summary>
	bool m_isFinishGetInim = false;

	/// <summary>
	/// Reads the optional keys first, then builds the icon and the cost UI, both of which read
	/// m_exchangeRewardData, so an ExchangeRewardData entry is needed.
	/// </summary>
	public override void Initialize( Dictionary<string, object> data , System.Action<Dictionary<string, object>> cb)
	{
		base.Initialize( data , cb );
		if( data != null && data.ContainsKey( "ExchangeRewardData" ) ) {
			m_exchangeRewardData = (ExchangeRewardData)data[ "ExchangeRewardData" ];
			// Only index 0 of the prize group becomes the icon; any other prizes are reached
			// through OnPrizeDetail.
			m_dropItem = new DropItem(m_exchangeRewardData.prizeAssetGroup[0].AssetCategoryId, m_exchangeRewardData.prizeAssetGroup[0].AssetValue, string.Empty, DropItem.ITEM_STATE.NONE, 0 );
			m_dropItem.Num = m_exchangeRewardData.prizeAssetGroup[0].AssetNum;
		}
		if( data != null && data.ContainsKey( "Type" ) ) {
			m_exchangeType = (int)data[ "Type" ];
		}
		if( data != null && data.ContainsKey( "NeedAssetGroup" ) ) {
			m_needAssetList = GetData< List< AssetData> >("NeedAssetGroup", null );
		}
		// Defaults to 0, which passes the mana check in ExchangeExec for any non-negative
		// Gamemoney.
		m_needMana	 = GetData<int>( "needMana", 0 );
		m_parentPopup = GetData<PopupWorkshop> ("PopupWorkshop", null);

		InitDropItem();
		BuildCostUI();
	}
	
	// ドロップアイテムの生成.
	void InitDropItem()
	{
		Dictionary< string, object > dropParam = new Dictionary< string, object >();
		dropParam.Add( "DropItem", m_dropItem );
		dropParam.Add( "IsMonsterInfoRebirthTab", true );
		dropParam.Add( "useBgFrame", false );
		dropParam.Add( "IsUseText", false );

		//精製の時は精製後の数を渡す
		if(m_exchangeRewardData.buttonType == ExchangeRewardData.BUTTON_TYPE.REFINE && m_exchangeRewardData.precondition.Length <= 0) {
			// Refine entries with no precondition pass the post-refine count to the icon widget.
			dropParam.Add( "AfterRefineSoul", m_dropItem.Num );
		}
		
		// The tap handler is attached only when there are several prizes or a separate icon asset,
		// and it opens the full prize list.
		if(m_exchangeRewardData.prizeAssetGroup.Count > 1 || m_exchangeRewardData.iconAssetData != null) {
			var onClick = new System.Action( () => OnPrizeDetail() );
			dropParam.Add( "onTap", onClick );
		}
		
		// The first call loads the widget and enables touch; later calls reuse the same widget
		// with the new parameters.
		if(m_dropItemObj == null) {
			UIBase obj = UIManager.LoadCommonWidget( "DropItemObject", dropParam, m_iconWrap.transform );
			m_dropItemObj = obj.transform.GetComponent<DropItemObject>();
			m_dropItemObj.setTouchenabled(true);
		}
		else {
			m_dropItemObj.UpdateData( dropParam);
		}
		UIUtil.SetText( m_itemName, AssetData.GetAssetName( (int)m_dropItem.AssetCategory , m_dropItem.IconID , m_dropItem.Num ) );

		// The held count is read here, before any exchange is sent, and later reaches the effect
		// modal as BaseAsset.
		m_baseAsset = new AssetData( m_dropItem.AssetCategory, m_dropItem.IconID, AssetData.GetHaveCount(m_dropItem.AssetCategory, m_dropItem.IconID) );
	}

	// コスト指定.
	private void BuildCostUI()
	{
		// Any required asset held in a smaller amount than needed switches to the shortfall text.
		// For example, needing 5 with 3 held sets enable to false. An empty list keeps the enough
		// text.
		bool enable = true; 
		for( int j = 0; j < m_needAssetList.Count; j++ ) {
			int assetNum = m_needAssetList[j].AssetNum;
			int assethave = AssetData.GetHaveCount( m_needAssetList[j].AssetCategoryId , m_needAssetList[j].AssetValue );
			if( assetNum > assethave ) {
				enable = false;
			}
		}
		if( enable ) {
			UIUtil.SetText( lbCreateMessage, UIManager.LocalizeKey( "WORKSHOP_LIST_ENOUGH_ASSETS") );
			lbCreateMessage.color = new Color( 1.0f, 1.0f, 1.0f );
		} else {
			UIUtil.SetText( lbCreateMessage, UIManager.LocalizeKey( "WORKSHOP_LIST_NEED_ASSETS") );
			lbCreateMessage.color = new Color( 1.0f, 0.7f, 0.0f );
		}
		
		if( m_tagTex != null ) {
            if( m_exchangeRewardData.tagType > 0 ) {
				// Builds the texture name with the 000 format, so tagType 3 gives WorkshopTag_003;
				// a tagType of 0 or less hides the tag.
				m_tagTex.mainTexture = AssetManager.GetGeneralTexture( "WorkshopTag_" + m_exchangeRewardData.tagType.ToString( "000" ) );
                UIUtil.SetActive(m_tagTex, true);
			} else {
				UIUtil.SetActive(m_tagTex, false);
			}
		}
		// CREATE shows only the create button and REFINE shows only the refine button; any other
		// type shows neither.
		UIUtil.SetActive( m_createBtn, m_exchangeRewardData.buttonType == ExchangeRewardData.BUTTON_TYPE.CREATE );
		UIUtil.SetActive( m_refineBtn, m_exchangeRewardData.buttonType == ExchangeRewardData.BUTTON_TYPE.REFINE );

		for(int i = 0; i < m_levelIconList.Count; i++) {
			// With difficulty 2 and five icons, indices 0 and 1 get WorkshopLevel_001 and indices
			// 2 to 4 get WorkshopLevel_002.
			if(m_exchangeRewardData.difficulty > i) {
				AssetManager.GeneralImages.SetTexture(m_levelIconList[i], "WorkshopLevel_001");
			}
			else {
				AssetManager.GeneralImages.SetTexture(m_levelIconList[i], "WorkshopLevel_002");
			}
		}

		if(m_exchangeRewardData.description.Length > 0) {
			m_remainingTimeLimit.gameObject.SetActive(true);
			UIUtil.SetText(m_remainingTimeLimit, m_exchangeRewardData.description);
		}
		else {
			m_remainingTimeLimit.text = string.Empty;
			m_remainingTimeLimit.gameObject.SetActive(false);
		}
		
		// A non-empty precondition replaces the detail area with the precondition text and passes
		// true to disable both buttons. An empty one restores the detail area and passes false.
		if(m_exchangeRewardData.precondition.Length > 0){
			UIUtil.SetActive( m_preconditionObj, true );
			UIUtil.SetActive( m_detailWrap, false );
			UIUtil.SetText( m_preconditionLabel, m_exchangeRewardData.precondition );
			UIUtil.SetDisableButtonWithLabel(m_refineBtn, true, false, 0.6f);
			UIUtil.SetDisableButtonWithLabel(m_createBtn, true, false, 0.6f);
		}
		else {
			UIUtil.SetActive( m_preconditionObj, false );
			UIUtil.SetActive( m_detailWrap, true );
			UIUtil.SetDisableButtonWithLabel(m_refineBtn, false, false, 0.6f);
			UIUtil.SetDisableButtonWithLabel(m_createBtn, false, false, 0.6f);
		}

	}
	
	/// <summary>
	/// Returns false when the remaining exchange count is exactly 0, or when any needAssetGroup
	/// entry is short. For example, needing 10 with 9 held returns false.
	/// </summary>
	private bool IsExchangable() {
		if( m_exchangeRewardData != null && m_exchangeRewardData.remainNum == 0 ) {
			//交換制限数に達している場合は交換不可
			return false;
		}
		
		int haveAsset = 0;
		foreach( var asset in m_exchangeRewardData.needAssetGroup ) {
			haveAsset = AssetData.GetHaveCount(asset.AssetCategoryId, asset.AssetValue);
			
			//必要アイテム数不足
			if(haveAsset < asset.AssetNum)
				return false;
		}
		
		return true;
	}
	
	/// <summary>
	/// Opens the same overview modal as OnPrizeDetail, but lists the required assets, flags
	/// IsExchangeNeed and uses the detail button text as title.
	/// </summary>
	public void OnNeedDetail()
	{
		Dictionary<string, object> Param = new Dictionary<string, object>();
		Param.Add("DataList",          m_exchangeRewardData.needAssetGroup);
		Param.Add("IsExchangeNeed",    true);
		Param.Add("Title",             UIManager.LocalizeKey("WORKSHOP_LIST_DETAIL_BTN") );
		UIManager.ShowModal("ModalPrizeOverview", Param, null, false );
	}
	
	/// <summary>
	/// This shows the prize list of the exchange entry. It is wired as the prize icon's tap
	/// handler.
	/// </summary>
	public void OnPrizeDetail()
	{
		Dictionary<string, object> Param = new Dictionary<string, object>();
		Param.Add("DataList",          m_exchangeRewardData.prizeAssetGroup );
		Param.Add("IsExchange",        true );
		UIManager.ShowModal("ModalPrizeOverview", Param, null, false );
	}
	
	public void OnExchange()
	{
		// Taps are dropped while the parent is locked or the API layer is blocking UI, so two
		// exchanges cannot start together.
		if(m_parentPopup != null && m_parentPopup.IsLock) {
			return;
		}
		if(APIAgent.Instance.IsBlockUI()) return;
		
		if(m_parentPopup) m_parentPopup.IsLock = true;

		var param = new Dictionary< string, object >();
		
		// Only the first prize decides whether the confirm path is taken.
		var data = m_exchangeRewardData.prizeAssetGroup[0];
		if(data != null) {
			// Only weapon prizes open a confirm. For other categories the parent lock is
			// released right away, since no confirm close callback will clear it.
			switch(data.AssetCategoryId) {
				case AssetData.CATEGORY.WEAPON:
				{
					param.Add("WeaponId", data.AssetValue);
					if(m_exchangeRewardData.buttonType == ExchangeRewardData.BUTTON_TYPE.REFINE){
						// Refine passes the count as AfterRefineSoul and create passes it as
						// ForceDispSoul, the same split InitDropItem uses.
						param.Add("AfterRefineSoul", data.AssetNum);
					}
					else{
						param.Add("ForceDispSoul", data.AssetNum);
					}
					param.Add("ExchangeRewardData", m_exchangeRewardData);
					param.Add("RefineData", m_exchangeRewardData.needAssetGroup );
					var exchangeSelect = new System.Action(() => ExchangeExec());
					param.Add("cbExchangeExec", exchangeSelect);
					// The close callback clears the parent lock, and ExchangeExec sets it again on
					// entry.
					m_confirmPopup = UIManager.ShowModal("PopupWorkshopConfirm", param, (x) => { if( m_parentPopup ) m_parentPopup.IsLock = false; }, false);
				}
				break;
				default:
					if(m_parentPopup) m_parentPopup.IsLock = false;
				break;
			}
		}
	}
	
	/// <summary>
	/// Runs as the confirm popup's exchange callback.
	/// </summary>
	private void ExchangeExec()
	{
		if(m_parentPopup) m_parentPopup.IsLock = true;
		
		APIAccessParameter reqParam = new APIAccessParameter();
		// With too little mana, a two-button message offers the shop and the method returns
		// without sending a request.
		if( m_needMana > masterDataManager.Instance.userDataInfo.Gamemoney ) {
			Dictionary< string, object > Param = new Dictionary< string, object >();
			Param.Add("Title",      UIManager.LocalizeKey("REQUIRE_MANA_TITLE", "マナが不足しています") );
			Param.Add("Message",    UIManager.LocalizeKey("QUEST_ITEM_EMPTY_GOTO_SHOP", "SHOPへ移動しますか？") );
			Param.Add("Layout",     ModalMessage.Layout.TWO_BUTTON );
			
			// Passed to the shop as both of its callbacks; it unlocks and reloads the parent and
			// hides the confirm popup.
			System.Action cbAction = new System.Action( () => {
				if(m_parentPopup) {
					m_parentPopup.IsLock = false;
					m_parentPopup.ChildCallTopReload();
					//ポップアップが表示されていた場合に閉じる
					if(m_confirmPopup != null) {
						// Hide
						m_confirmPopup.Hide();
					}
				}
			});

			//必要なマナ
			UIManager.ShowModal("ModalMessage", Param, (x) => { 
				if(x.ContainsKey("Response") && (string)x["Response"] == "success" ) {
					// For example, needMana 500 with 320 held passes 180 to the shop as the
					// shortfall.
					int insufficientMana = m_needMana - masterDataManager.Instance.userDataInfo.Gamemoney;
					ShopManager.OpenShop( PopupShop.SHOP_LIST_TYPE.MANASHOP, false, cbAction, cbAction, null, false, false, ShopManager.FromWhrere.NONE, insufficientMana );
				}
			});
			return;
		}
		
		// Each request exchanges one unit, keyed by the reward id.
		reqParam.m_nShopAssetIdForExchange = m_exchangeRewardData.rewardId;
		reqParam.m_nPurchaseNum = 1;
		reqParam.m_parameterDictionary = new Dictionary<string, object>();
		reqParam.m_parameterDictionary.Add("prizeAssetGroup", m_exchangeRewardData.prizeAssetGroup);

		// A monster prize qualifies when its final evolution exists and no quest image is found
		// for the prize id (id 12 checks monster_0012); the final form's id then becomes the
		// consume list. Each match replaces the array, so the last match wins.
		foreach(var reward in m_exchangeRewardData.prizeAssetGroup){
			if(reward.AssetCategoryId == AssetData.CATEGORY.MONSTER){
				monsterMasterData mdata = GetMonsterData(reward.AssetValue);
				if(mdata != null) {
					string QuestMonsterBaseName = "Images/QuestMonster/monster_" + reward.AssetValue.ToString("D4");
					if(AssetManager.IsImageExists(QuestMonsterBaseName) == false){
						var assetList = new List< int >();
						assetList.Add(mdata.MonsterId);
						reqParam.m_naMonsterIdsForConsume = assetList.ToArray();
					}
				}
			}
		}

		// The agent is given this component and the names ExchangeSuccess and ExchangeFail as its
		// result handlers.
		APIAgent.Instance.Access( APIAccessId.ID.EXCHANGE_WORKSHOP_EXEC, this, "ExchangeSuccess", "ExchangeFail", reqParam);
		
	}
	
	/// <summary>
	/// Follows EvolutionAfterID links recursively and returns the last form. For example, 10 to 11
	/// to 12, where 12 has no next id, returns 12's data. A link to an id with no master data
	/// returns null.
	/// </summary>
	monsterMasterData GetMonsterData(int _id)
	{
		monsterMasterData data = masterDataManager.Instance.getMonsterMasterData(_id);
		if(data != null && data.EvolutionAfterID > 0) {
			data = GetMonsterData(data.EvolutionAfterID);
		}
		return data;
	}
	
	private void ExchangeSuccess()
	{	
		// The parent stays locked until the effect coroutine finishes.
		StartCoroutine(PlayWorkshopEffect());
	}
		
	/// <summary>
	/// Releases the parent lock so the workshop can be used again after a failed exchange.
	/// </summary>
	private void ExchangeFail()
	{
		if(m_parentPopup) m_parentPopup.IsLock = false;
	}
	
	/// <summary>
	/// Waits for the effect modal to close, then, on a SUCCESS result only, waits for the item get
	/// modal. Finally it hides the confirm popup and unlocks and reloads the parent.
	/// </summary>
	private IEnumerator PlayWorkshopEffect(){

		bool isWait = true;
		
		Dictionary< string, object > param = new Dictionary< string, object >();
		
		List< string > effectNames = new List< string >();
		// The effect name and result type both come from the workshop result that
		// masterDataManager holds.
		effectNames.Add(masterDataManager.Instance.workshopData.workshopResult.EffectName);
		param.Add("ExchangeRewardData", m_exchangeRewardData);
		param.Add("EffectNames", effectNames);
		
		param.Add("BaseAsset", m_baseAsset);
		param.Add("NeedAssetList", m_needAssetList);
		// The close callback is the only thing that ends the frame-by-frame wait below.
		UIManager.ShowModal("ModalWorkshopEffect", param, (data) => {isWait = false;} );

		while(isWait){
			yield return new WaitForEndOfFrame();
		}
			
		// 失敗以外のときだけアニメーション再生.
		if( masterDataManager.Instance.workshopData.workshopResult.ResultType == WorkshopResult.WORKSHOP_RESULT_TYPE.SUCCESS ) {
			// Reset before starting, so a flag left over from an earlier run cannot end the wait
			// at once.
			m_isFinishGetInim = false;
			StartCoroutine(ItemGetAnimation());
			while( !m_isFinishGetInim) yield return new WaitForEndOfFrame();
		}
		
		// 残っている全てのPOPUPを閉じる.
		if(m_confirmPopup) m_confirmPopup.Hide();
		
		// 親を更新.
		if(m_parentPopup) {
			m_parentPopup.IsLock = false;	
			m_parentPopup.ChildCallTopReload();
		}
	}

	/// <summary>
	/// 入手アイテムの獲得演出: shows the item get modal for m_dropItem; m_isFinishGetInim is set
	/// when it closes (at once if it could not be shown).
	/// </summary>
	private IEnumerator ItemGetAnimation(){
		Dictionary< string, object > param = new Dictionary< string, object >();
		param.Add("IsTreasure", false);
		// The modal is shown first and then filled with m_dropItem through its InitDropItem.
		UIBase modal = UIManager.ShowModalNoBgmFade("ModalStageClearItemGet", param, (data) => {m_isFinishGetInim = true;} );
		if(modal == null) {
			m_isFinishGetInim = true;
			yield break;
		}
		modal.GetComponent<ModalStageClearItemGet>().InitDropItem(m_dropItem);
	}
}
