/*
 * Shows a confirmation popup for buying a card from a shop exchange entry with crystals, then runs
 * the exchange and the modals that follow it. Initialize reads the entry from the data dictionary
 * and fills the labels, using SetItem for the ribbon. Set_TW_VIP then overwrites the ribbon,
 * sprite and texts when the acquired category is 101. OnPurchase either sends the player to the
 * crystal shop when the balance is short or calls the exchange API, whose callbacks ExchangeOK and
 * ExchangeFail are looked up by name. The isLock flag covers that whole path and blocks repeated
 * purchases until the window hides, the call fails or the shortage dialog has been shown.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;

public class PopupCardConfirm : UIWindow {
	[SerializeField]
	private UILabel consumedCrystalLabel;
	[SerializeField]
	private UILabel m_categoryNameLabel;
	[SerializeField]
	private UILabel m_ribbonLabel;
	[SerializeField]
	private UISprite m_ribbonSprite;
	[SerializeField]
	private UIWidget m_BadgeIcon;
	[SerializeField]
	private UISprite m_LimitedSprite;
	[SerializeField]
	private UISprite m_ElementalCardSprite;
	[SerializeField]
	private UISprite m_LeagueFreepassSprite;
	[SerializeField]
	private UIWidget m_CrystalTicket;
	[SerializeField]
	private UILabel m_monsterBoost;
	[SerializeField]
	private UILabel m_cardExpireDate;
	[SerializeField]
	private UILabel m_CardExplain1;
	[SerializeField]
	private UILabel m_Buymessage1;
	[SerializeField]
	private UILabel m_Buymessage2;

	/// <summary>
	/// The shop entry being confirmed; Set_TW_VIP also copies it into ModalCardGet's static field.
	/// </summary>
	private ShopBothUserData m_exchangeData;
	/// <summary>
	/// Assets to show one at a time after the card modal closes; it is filled only when isShowItem
	/// is true.
	/// </summary>
	private Queue<AssetData> m_assetQueue;
	private bool isShowItem = false;
	private bool isLock;
	private Header m_header;
	private PopupShop m_shop;

	public override void Initialize(Dictionary<string, object> data, Action<Dictionary<string, object>> cb)
	{
		base.Initialize(data, cb);

		m_assetQueue = new Queue<AssetData>();
        isLock = false;

		// Without "ExchangeData" the method returns after creating the empty queue and clearing
		// the lock, so no label is filled and m_exchangeData stays unset.
		if (!data.ContainsKey("ExchangeData"))
		{
			return;
		}

		m_shop = UIUtil.GetData<PopupShop>(data, "popupShop");
		m_exchangeData = (ShopBothUserData)data["ExchangeData"];
		isShowItem = UIUtil.GetData<bool>(data, "IsShowItem");
		consumedCrystalLabel.text = m_exchangeData.NeedAssetNum.ToString();
		m_categoryNameLabel.text = m_exchangeData.ShopName;
		SetItem();
		// Looks up the player's VIP card by AquireAssetValue; if none is found, vipPoint stays 0
		// and the expiry text is built from an empty date.
		var vipCardData = masterDataManager.Instance.userDataInfo.Vip.GetCard(m_exchangeData.AquireAssetValue);

		var vipPoint = 0;
		var expireDate = string.Empty;
		if (vipCardData != null)
		{
			var serverDate = vipCardData.ExpirationDate;
			// A nonzero TicketType pushes the shown expiry later by the remaining seconds, e.g.
			// RemainingTimeNow 3600 adds one hour.
			if (masterDataManager.Instance.userDataInfo.Vip.TicketType != 0)
			{
				var tmp = TimeSpan.FromSeconds(masterDataManager.Instance.userDataInfo.Vip.RemainingTimeNow);
				serverDate = serverDate.Add(tmp);
			}
			expireDate = serverDate.ToString("yyyy/MM/dd HH:mm");
			vipPoint = vipCardData.Exp;
		}

		// Value 2 shows a fixed localized text instead of the percentage built from vipPoint.
		if (m_exchangeData.AquireAssetValue == 2)
		{
			UIUtil.SetText(m_monsterBoost, UIManager.LocalizeKey("ELEMENTAL_CARD_TEXT_02"));
		}
		else
		{
			m_monsterBoost.text = string.Format(UIManager.LocalizeKey("CARD_PERCENT"), vipPoint);
		}

		m_cardExpireDate.text = string.Format(UIManager.LocalizeKey("PROFILE_CARD_EXPIRE"), expireDate);
		if (isShowItem)
		{
			// Elemental card assets and null entries are skipped, so the queue holds only the
			// other items in the bundle.
			foreach (AssetData data1 in m_exchangeData.itemList)
			{
				if (data1 != null && data1.AssetCategoryId != AssetData.CATEGORY.ELEMENTAL_CARD)
				{
					m_assetQueue.Enqueue(data1);
				}
			}
		}

		//台湾VIP卡切换
		Set_TW_VIP();
	}



	//台湾VIP卡切换
	private void Set_TW_VIP(){
		// Set through a static field so ModalCardGet, which ExchangeOK opens with null data, can
		// read this entry.
		ModalCardGet.m_exchangeData = m_exchangeData;
		
		// For category 101 the ribbon is hidden and each known ShopAssetId replaces the texts set
		// earlier; any other id leaves them unchanged apart from the hidden ribbon.
		if (m_exchangeData.AquireCategoryId == 101) {
			m_ribbonLabel.cachedGameObject.SetActive(false);
			m_ribbonSprite.cachedGameObject.SetActive(false);

			switch(m_exchangeData.ShopAssetId)
			{
			case 101:
				DateTime TmpDateTime = masterDataManager.Instance.TW_userVipData._expire_time1;
				// A past or current expiry restarts from now, then 7 days are added: a card that
				// expired yesterday shows now plus 7 days, and one ending in 3 days shows 10 days
				// from now.
				if (TmpDateTime <= System.DateTime.Now)
				{
					TmpDateTime = DateTime.Now;
				}
				TmpDateTime = TmpDateTime.AddDays(7);
				m_cardExpireDate.text = string.Format(UIManager.LocalizeKey("PROFILE_CARD_EXPIRE"), TmpDateTime.ToString("yyyy/MM/dd HH:mm"));
				m_ElementalCardSprite.spriteName = "TW_mana_card";
				m_categoryNameLabel.text = "元素魔力卡";
				m_CardExplain1.text = "每日增加3000魔力\n免費轉蛋3次";
				m_monsterBoost.text = "每日1萬魔力";
				m_Buymessage1.text = "是否要購買元素魔力卡";
				m_Buymessage2.text = "是否要購買元素魔力卡";
				break;
			case 102:
				TmpDateTime = masterDataManager.Instance.TW_userVipData._expire_time2;
				if (TmpDateTime <= System.DateTime.Now)
				{
					TmpDateTime = DateTime.Now;
				}
				TmpDateTime = TmpDateTime.AddDays(7);
				m_cardExpireDate.text = string.Format(UIManager.LocalizeKey("PROFILE_CARD_EXPIRE"), TmpDateTime.ToString("yyyy/MM/dd HH:mm"));
				m_ElementalCardSprite.spriteName = "TW_crystal_card";
				m_categoryNameLabel.text = "水晶行動卡";
				m_CardExplain1.text = "每日3次補滿行動力";
				m_monsterBoost.text = "每日15水晶";
				m_Buymessage1.text = "是否要購買水晶行動卡";
				m_Buymessage2.text = "是否要購買水晶行動卡";
				break;
			case 103:
				TmpDateTime = masterDataManager.Instance.TW_userVipData._expire_time3;
				if (TmpDateTime <= System.DateTime.Now)
				{
					TmpDateTime = DateTime.Now;
				}
				TmpDateTime = TmpDateTime.AddDays(7);
				m_cardExpireDate.text = string.Format(UIManager.LocalizeKey("PROFILE_CARD_EXPIRE"), TmpDateTime.ToString("yyyy/MM/dd HH:mm"));
				m_ElementalCardSprite.spriteName = "TW_crystal_soul_card";
				m_categoryNameLabel.text = "水晶靈魂卡";
				m_CardExplain1.text = "購買即贈火、水、木、光、闇靈魂果實(SOUL+1)各一枚";
				m_monsterBoost.text = "每日1個魂力關卡鑰匙";
				// Only this case changes the font size; the other cases leave it as it is.
				m_monsterBoost.fontSize = 30;
				m_Buymessage1.text = "是否要購買水晶靈魂卡";
				m_Buymessage2.text = "是否要購買水晶靈魂卡";
				break;
			}
		}
	}

	public override void OnFinal()
	{
		base.OnFinal();
	}

	/// <summary>
	/// The ribbon sprite is activated first, so the activeSelf check reads that flag; value 3 and
	/// any unlisted value both get the silver ribbon.
	/// </summary>
	private void SetItem()
	{
		m_ribbonSprite.gameObject.SetActive(true);
		m_ElementalCardSprite.gameObject.SetActive(true);
		m_LimitedSprite.gameObject.SetActive(false);
		m_CrystalTicket.gameObject.SetActive(false);
		m_BadgeIcon.gameObject.SetActive(false);
		m_LeagueFreepassSprite.gameObject.SetActive(false);

		if (m_ribbonSprite.gameObject.activeSelf)
		{
			switch (m_exchangeData.AquireAssetValue)
			{
				case 1:
					m_ribbonLabel.text = UIManager.LocalizeKey("CARD_RAINBOW");
					m_ribbonSprite.spriteName = "rainbow_ribbon";
					break;
				case 2:
					m_ribbonLabel.text = UIManager.LocalizeKey("CARD_GOLD");
					m_ribbonSprite.spriteName = "gold_ribbon";
					break;
				case 3:
					m_ribbonLabel.text = UIManager.LocalizeKey("CARD_SILVER");
					m_ribbonSprite.spriteName = "silver_ribbon";
					break;
				default:
					m_ribbonLabel.text = UIManager.LocalizeKey("CARD_SILVER");
					m_ribbonSprite.spriteName = "silver_ribbon";
					break;
			}
		}
	}

	public void OnPurchase()
	{
        if(isLock) {
            return;
        }
        isLock = true;
        // Shortfall in crystals, e.g. 500 needed with 300 held gives 200, which is passed on to
        // the crystal shop.
        int needCrystalNum = m_exchangeData.NeedAssetNum - DataAgent.Instance.Crystal;
		if (needCrystalNum > 0)
		{
            Dictionary<string, object> modalData = new Dictionary<string, object>(); 
			modalData.Add("Title",   UIManager.LocalizeKey("ERROR_CRYSTAL"));
			modalData.Add("Message", UIManager.LocalizeKey("CRYSTAL_BUY_MESSAGE1"));
			modalData.Add("Layout",  ModalMessage.Layout.TWO_BUTTON);
			UIManager.ShowModal("ModalMessage", modalData, delegate(Dictionary<string, object> param) {
                string response = (string)param["Response"];
                if(response.Equals("success")) {
				    System.Action goBackAction = delegate() {
				    };
				    System.Action closeComplete = delegate() {
				    	Hide();
				    };
                    ShopManager.OpenCrystalShop(needCrystalNum, goBackAction, closeComplete, closeComplete, PopupQuickBuy.QUICKTYPE.CRYSTAL);
			    }
			}, false);
            // The lock is released as soon as the dialog opens, not when the player answers it.
            isLock = false;
		}
		else
		{
			APIAccessParameter param = new APIAccessParameter();
			// The exchange call names this object's methods "ExchangeOK" and "ExchangeFail" as its
			// callbacks, so renaming them breaks the link.
			param.m_nShopAssetIdForExchange = m_exchangeData.ShopAssetId;
			// 交換API
			APIAgent.Instance.Access(APIAccessId.ID.SHOP_EXCHANGE, this, "ExchangeOK", "ExchangeFail", param, false);
		}
	}

    /// <summary>
    /// After the card modal closes, either the queued items are shown or the shop list is refreshed
    /// and the popup hides; the lock is released in both paths.
    /// </summary>
    public void ExchangeOK() {
		ShopManager.SetDisplayInviteDialog(false);
        UIManager.ShowModal("ModalCardGet", null, delegate(Dictionary<string, object> x) {
            if(isShowItem) {
                ShowItem(m_assetQueue);
            }
            else {
                if(m_shop != null) {
                    m_shop.RefreshItems();
                }
                isLock = false;
				Hide();
            }
        }, false);
    }

    /// <summary>
    /// Only the lock is cleared, so the popup stays open and the player can try again.
    /// </summary>
    public void ExchangeFail() {
    	isLock = false;
    }

    /// <summary>
    /// Recurses through each item modal's close callback, taking one asset per call; two queued
    /// items mean three calls, and the last call refreshes the shop, unlocks and hides.
    /// </summary>
    private void ShowItem(Queue<AssetData> _itemQueue) {
        if(_itemQueue != null && _itemQueue.Count > 0) {
            AssetData data = _itemQueue.Dequeue();
            Dictionary<string, object> initValueList = new Dictionary<string, object>();
            string modalKey = "ModalStageClearItemGet";
            initValueList.Add("IsTreasure", false);

            UIBase wndObj = UIManager.ShowModalNoBgmFade(modalKey, initValueList, delegate(Dictionary<string, object> x) {
                ShowItem(_itemQueue);
            }, false);

            // The drop item is set on the modal right after ShowModalNoBgmFade returns it, using
            // the asset just dequeued.
            wndObj.GetComponent<ModalStageClearItemGet>().InitDropItem((int)data.AssetCategoryId, data.AssetValue, data.AssetNum, data.AssetName);
        }
        else {
            if(m_shop != null) {
                m_shop.RefreshItems();
            }
            isLock = false;
			Hide();
        }
    }
}
