/*
 * Shows the secret merchant's offers in fixed slots and runs their purchase flow. Initialize fills
 * slot i from ItemList[i] and shows only monster items; other item types and missing entries leave
 * their slot hidden. A purchase checks the player's balance, may detour through a shop, asks for
 * confirmation, then calls the shop API by name with PurchaseOK or PurchaseFail as callbacks.
 * isLock spans that whole chain of modals, and Hide is refused while it is set. OnFinal drops the
 * merchant info when the window is finalized.
 */
using System.Collections.Generic;
using UnityEngine;
using System;

public class PopupSoulAlchemist : UIWindow {

	[SerializeField]
	private GameObject[] m_purchaseButtons;
	[SerializeField]
	private GameObject[] m_itemObjects;
	/// <summary>
	/// Offer being bought. PurchaseOK and PurchaseFail read it, and both clear it.
	/// </summary>
	private SecretMerchantItem m_currentItem;
	/// <summary>
	/// Owned monster used by the info button. It is filled from the first slot whose category
	/// contains a monster the player owns.
	/// </summary>
	private userMonsterData m_userMonster;
	/// <summary>
	/// Set from the start of a purchase until it ends or is cancelled. It blocks new purchases and
	/// hiding the window.
	/// </summary>
	private bool isLock;
	private Header m_header;

	public override void Initialize(Dictionary<string, object> data, Action<Dictionary<string, object>> cb){
		base.Initialize(data, cb);
		isLock = false;
		List<SecretMerchantItem> shopItems = masterDataManager.Instance.secretMerchantInfo.ItemList;
		for( int i = 0; i < m_itemObjects.Length; i++){
			SecretMerchantItem item = null;
			// A slot index past the list's end leaves item null, which hides that slot.
			if (shopItems.Count > 0 && i < shopItems.Count) {
				item = shopItems[i];
			}
			if( item != null ){
				switch( item.ItemType ){
				case SecretMerchantItem.ITEM_TYPE.MONSTER:					
					LoadMonsterItem(m_itemObjects[i], i, item);
					break;
				default:
					m_itemObjects[i].SetActive( false );
					break;
				}
			}else{
				m_itemObjects[i].SetActive( false );
			}
		}
	}

	/// <summary>
	/// Clears the shared merchant info, so reopening needs fresh data.
	/// </summary>
	public override void OnFinal(){
		Debug.Log("Removing secret shop");
		masterDataManager.Instance.secretMerchantInfo = null;
		base.OnFinal ();
	}

	public void OnClick_ShowMonster(){
		// Does nothing unless an owned monster was found while loading the slots.
		if( m_userMonster != null ){
			Dictionary<string, object> data = new Dictionary<string, object>();
			data.Add ("monster:userMonsterData", m_userMonster);
			data.Add ("MonsterCamp", true);			
			UIManager.ShowModal("ModalMonsterInformation", data, null, false);
		}
	}

	/// <summary>
	/// Fills the slot's name, with the localized soul suffix, plus the icon, soul count and cost. A
	/// monster id with no master record hides the slot instead.
	/// </summary>
	private void LoadMonsterItem(GameObject itemObj, int itemSlot, SecretMerchantItem itemInfo){
		int monsterId = itemInfo.ItemId;
		MonsterTable.MonsterData monsterMaster = MasterDataAssets.GetMonsterRecord(monsterId);
		if( monsterMaster != null ){
			UILabel questName = itemObj.transform.FindChild ("T_Name").GetComponent<UILabel> ();
			questName.text = monsterMaster.MonsterName + UIManager.LocalizeKey("MONSTER_SOUL_SUFFIX", null);

			Transform texObj = itemObj.transform.FindChild("WidgetMonsterSoulIcon/wrap/MonsterTexture");
			UITexture iconTexture = texObj.GetComponent<UITexture>();
			MonsterManager.SetMonsterIconTexture( monsterMaster.MonsterId, iconTexture, 0 );

			UILabel countLabel = itemObj.transform.FindChild("WidgetMonsterSoulIcon/wrap/count").GetComponent<UILabel>();
			countLabel.text = itemInfo.ItemCount.ToString();

			LoadCost(itemObj, itemSlot, itemInfo.ItemCost, itemInfo.PaymentType == SecretMerchantItem.PAYMENT_TYPE.CRYSTALS);

			// Searches only until one owned monster is found. Each base monster in the category is
			// tried in order, and the search stops at the first one the player owns.
			if( m_userMonster == null ){
				List<MonsterTable.MonsterData> monsterCategory = MasterDataAssets.GetMonsterRecordsByCategory( monsterMaster.MonsterCategoryId );
				if (monsterCategory == null) {
					return;
				}
				foreach (MonsterTable.MonsterData baseMonster in monsterCategory) {
					m_userMonster = masterDataManager.Instance.userMonster.GetUserMonsterData(baseMonster.MonsterId);
					if (m_userMonster != null) {
						break;
					}
				}
			}
		}else{
			itemObj.SetActive(false);
		}
		
	}

	/// <summary>
	/// Crystal offers show the crystal cost icon and a blue purchase button. All other offers show
	/// the mana icon and the emphasize sprite. The price uses the "n0" format, with group
	/// separators and no decimals.
	/// </summary>
	private void LoadCost(GameObject itemObj, int itemSlot, int cost, bool isCrystal){
		Transform crystalTransform = itemObj.transform.FindChild ("Cost/Crystal");
		Transform manaTransform = itemObj.transform.FindChild ("Cost/Mana");

		UISprite purchaseSprite = m_purchaseButtons[itemSlot].GetComponent<UISprite>();
		UIButton purchaseButton = m_purchaseButtons[itemSlot].GetComponent<UIButton>();

		if( isCrystal ){
			crystalTransform.gameObject.SetActive (true);
			manaTransform.gameObject.SetActive (false);
			purchaseSprite.spriteName = "Button_Square_Blue";
			purchaseButton.normalSprite = "Button_Square_Blue";
		}
		else{
			crystalTransform.gameObject.SetActive (false);
			manaTransform.gameObject.SetActive (true);
			purchaseSprite.spriteName = "Button_Square_Emphasize";
			purchaseButton.normalSprite = "Button_Square_Emphasize";
		}

		UILabel priceLabel = itemObj.transform.FindChild("Cost/price").GetComponent<UILabel>();
		priceLabel.text = string.Format("{0:n0}", cost );
	}

	private void DisableButton(GameObject o){
		o.SetActive(false);
	}

	public void OnPurchase( int buttonNumber ){
		if (isLock) {
			return;
		}
		// Locks before any check. The lock is released on cancel paths, in PurchaseFail, or in
		// PurchaseOK.
		isLock = true;
		List<SecretMerchantItem> shopItems = masterDataManager.Instance.secretMerchantInfo.ItemList;
		if( buttonNumber >= 0 && buttonNumber < shopItems.Count ){
			m_currentItem = shopItems[buttonNumber];
			if (m_currentItem.PaymentType == SecretMerchantItem.PAYMENT_TYPE.CRYSTALS) {
				// If crystals are short, a two-button message comes first. A "success" response
				// opens the crystal shop for the item's cost, and that shop's OK callback carries
				// on to CallPurchaseAPI; any other response unlocks.
				if(masterDataManager.Instance.userDataInfo.StarPiece < m_currentItem.ItemCost) {
					Dictionary<string, object> lackCrystalData = new Dictionary<string, object>();
					lackCrystalData.Add("Title", UIManager.LocalizeKey("ERROR_CRYSTAL", null));
					lackCrystalData.Add("Message", UIManager.LocalizeKey("CRYSTAL_BUY_MESSAGE1", null));
					lackCrystalData.Add("Layout", ModalMessage.Layout.TWO_BUTTON);
					UIManager.ShowModal("ModalMessage", lackCrystalData, delegate(Dictionary<string, object> param) {
						string result = (string)param["Response"];
						if (result.Equals("success")) {
							Action okCallback = delegate {
								CallPurchaseAPI();
							};
							Action cancelCallback = delegate {
								isLock = false;
							};
							ShopManager.OpenCrystalShop(m_currentItem.ItemCost, okCallback, cancelCallback, null, PopupQuickBuy.QUICKTYPE.CRYSTAL);
						}else{
							isLock = false;
						}
					}, false);
				}else{
					CallPurchaseAPI();
				}
			} else {
				// If mana is short, the mana shop opens and the lock is released at once, so the
				// purchase does not resume.
				if (masterDataManager.Instance.userDataInfo.Gamemoney < m_currentItem.ItemCost) {
					ShopManager.OpenShop(PopupShop.SHOP_LIST_TYPE.MANASHOP, false);
					isLock = false;
				} else {
					CallPurchaseAPI();
				}
			}
		}
	}

	/// <summary>
	/// Shows the price confirmation, marking crystal payments. Only a reply containing "Confirmed"
	/// sends the API request; any other reply unlocks.
	/// </summary>
	public void CallPurchaseAPI(){
		Dictionary<string, object> data = new Dictionary<string, object>();
		data.Add ("Price", m_currentItem.ItemCost);
		if (m_currentItem.PaymentType == SecretMerchantItem.PAYMENT_TYPE.CRYSTALS) {
			data.Add ("Crystal", true);
		}
		UIManager.ShowModal( "PopupPurchaseConfirm", data, delegate(Dictionary<string, object> x) {
			if (x.ContainsKey ("Confirmed")) {
				APIAccessParameter param = new APIAccessParameter ();
				param.m_nItemId = m_currentItem.ShopItemId;
				APIAgent.Instance.Access (APIAccessId.ID.WORLD_SECRET_SHOP_PURCHASE, this, "PurchaseOK", "PurchaseFail", param, false);
			} else {
				isLock = false;
			}
		}, false);
	}

	public void PurchaseOK(){
		// Unlocked before anything else, so the modal's Hide call below is not refused.
		isLock = false;
		if( m_currentItem == null ){
			return;
		}

		//find button slot
		int buttonSlot = 0;
		// The slot is the offer's position in ItemList, found by matching ShopItemId. For example,
		// ids [5, 8, 9] with 8 bought give slot 1. With no match the slot equals the list count
		// and no button is disabled.
		List<SecretMerchantItem> shopItems = masterDataManager.Instance.secretMerchantInfo.ItemList;
		foreach(SecretMerchantItem ssmItem in shopItems){
			if( m_currentItem.ShopItemId == ssmItem.ShopItemId )
				break;
			buttonSlot++;
		}
		//disable button
		if( buttonSlot < m_purchaseButtons.Length ){
			DisableButton( m_purchaseButtons[buttonSlot] );
		}

		switch( m_currentItem.ItemType )
		{	
		case SecretMerchantItem.ITEM_TYPE.MONSTER:
			{
				// The player's monster in the bought item's category is fed the souls through the
				// get-animation modal. When that modal closes, the popup hides. If no owned
				// monster is found, the method returns without clearing m_currentItem.
				MonsterTable.MonsterData monsterMaster = MasterDataAssets.GetMonsterRecord(m_currentItem.ItemId);
				int categoryId = monsterMaster.MonsterCategoryId;
				userMonsterData monster = masterDataManager.Instance.userMonster.getMonsterByCategory (categoryId);
				if (monster == null) {
					return;
				}
				Debug.LogWarning ("Secret shop:  get monster again : " + monster.MonsterId);

				//open ModalMonsterGetAnimation and feed monster with animation!
				Dictionary<string, object> GetData = new Dictionary<string, object> ();
				GetData.Add ("monster:userMonsterData", monster);
				GetData.Add ("AnimationMode", ModalMonsterInformation.MIAnimationMode.SOUL);
				GetData.Add ("SoulNum", m_currentItem.ItemCount);
				GetData.Add ("MaxSoul", monster.Souls);
				GetData.Add ("MonsterBaseId", monster.MonsterId);
				UIManager.ShowModal ("ModalMonsterGetAnimation", GetData, delegate (Dictionary<string, object> x) {
					isLock = false;
					Hide ();
				}, false);
			}
			break;
		}
		m_currentItem = null;
	}

	public void PurchaseFail(){
		isLock = false;
		m_currentItem = null;
	}

	/// <summary>
	/// Hiding is ignored while a purchase is in progress.
	/// </summary>
	public override void Hide(){
		if(!isLock){
			base.Hide();
		}
	}
}
