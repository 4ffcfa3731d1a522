/*
 * Shop list card that fills its labels from a data dictionary in one of two modes: an exchange
 * paid with an in-game asset count, or a card bought for a price string. Initialize stores the
 * mode flag and that mode's ShopBothUserData, picks the gold or silver ribbon, then lets
 * Set_TW_VIP override the card look. OnButton later reads the same flag and stored data to open
 * either a confirmation modal or the quick-buy crystal shop, so Initialize must run first.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class ListPartCard : UICommonWidget
{
	[SerializeField]
	private UILabel m_priceText;

	[SerializeField]
	private UILabel m_purchasePriceText;

	[SerializeField]
	private UILabel m_titleText;

	[SerializeField]
	private UILabel m_productText;

	[SerializeField]
	private UILabel m_ribbonText;

	[SerializeField]
	private UILabel m_buttonText;

	[SerializeField]
	private UISprite m_ribbonSprite;

	[SerializeField]
	private UISprite m_priceCrystalSprite;

	[SerializeField]
	private UISprite m_CardSprite;

	/// <summary>
	/// Defaults to true, so a card whose data lacks "IsExchange" still routes OnButton to the
	/// confirm flow.
	/// </summary>
	private bool m_isExchange = true;

	/// <summary>
	/// Exchange mode fills only this field, and purchase mode fills only m_shopStarPieceUserData.
	/// </summary>
	private ShopBothUserData m_exchangeData;

	private ShopBothUserData m_shopStarPieceUserData;

	private ShopData.SHOP_TAB_TYPE m_tabType;

	public override void Initialize(Dictionary<string, object> data, Action<Dictionary<string, object>> cb)
	{
		base.Initialize(data, cb);
		string text = string.Empty;
		string text2 = string.Empty;
		string text3 = string.Empty;
		string text4 = string.Empty;
		string text5 = string.Empty;
		int num = 0;
		// Without "IsExchange", or without the mode's data key below, the method returns after
		// base.Initialize and leaves every label as it was.
		if (!data.ContainsKey("IsExchange"))
		{
			return;
		}
		m_isExchange = (bool)data["IsExchange"];
		m_tabType = UIUtil.GetData(data, "TabType", ShopData.SHOP_TAB_TYPE.NONE);
		// Exchange mode shows the numeric asset price with the crystal icon, while purchase mode
		// hides both and shows the price string label instead.
		if (m_isExchange)
		{
			if (!data.ContainsKey("ExchangeData"))
			{
				return;
			}
			m_exchangeData = (ShopBothUserData)data["ExchangeData"];
			text = m_exchangeData.ShopName;
			text2 = m_exchangeData.ProductName;
			text3 = UIManager.LocalizeKey("CARD_BUY", "購入");
			text4 = m_exchangeData.NeedAssetNum.ToString();
			text5 = string.Empty;
			num = m_exchangeData.AquireAssetValue;
			m_priceText.gameObject.SetActive(true);
			m_purchasePriceText.gameObject.SetActive(false);
			m_priceCrystalSprite.gameObject.SetActive(true);
		}
		else
		{
			if (!data.ContainsKey("CardPurchaseData"))
			{
				return;
			}
			m_shopStarPieceUserData = (ShopBothUserData)data["CardPurchaseData"];
			text = UIManager.LocalizeKey("PROFILE_CARD_TITLE", "エレメンタルカード");
			text2 = m_shopStarPieceUserData.ProductName;
			text3 = UIManager.LocalizeKey("CARD_BUY", "購入");
			text4 = string.Empty;
			text5 = m_shopStarPieceUserData.Price;
			num = m_shopStarPieceUserData.ProductValue;
			m_priceText.gameObject.SetActive(false);
			m_purchasePriceText.gameObject.SetActive(true);
			m_priceCrystalSprite.gameObject.SetActive(false);
		}
		m_titleText.text = text;
		m_productText.text = text2;
		m_buttonText.text = text3;
		m_priceText.text = text4;
		m_purchasePriceText.text = text5;
		// Values 1 and 2 both give the gold ribbon, and 3 or any other value gives silver; for
		// example, 0 falls to default and shows silver.
		switch (num)
		{
		case 1:
			m_ribbonText.text = UIManager.LocalizeKey("CARD_GOLD");
			m_ribbonSprite.spriteName = "gold_ribbon";
			break;
		case 2:
			m_ribbonText.text = UIManager.LocalizeKey("CARD_GOLD");
			m_ribbonSprite.spriteName = "gold_ribbon";
			break;
		case 3:
			m_ribbonText.text = UIManager.LocalizeKey("CARD_SILVER");
			m_ribbonSprite.spriteName = "silver_ribbon";
			break;
		default:
			m_ribbonText.text = UIManager.LocalizeKey("CARD_SILVER");
			m_ribbonSprite.spriteName = "silver_ribbon";
			break;
		}
		// Runs after the ribbon is set because it may hide the ribbon again.
		Set_TW_VIP();
	}

	private void Set_TW_VIP()
	{
		// Only category 101 hides the ribbon and swaps the card sprite; asset ids pair up
		// (101/104, 102/105, 103/106), and any other id keeps the current sprite.
		if (m_exchangeData.AquireCategoryId == 101)
		{
			m_ribbonText.cachedGameObject.SetActive(false);
			m_ribbonSprite.cachedGameObject.SetActive(false);
			switch (m_exchangeData.ShopAssetId)
			{
			case 101:
			case 104:
				m_CardSprite.spriteName = "TW_mana_card";
				break;
			case 102:
			case 105:
				m_CardSprite.spriteName = "TW_crystal_card";
				break;
			case 103:
			case 106:
				m_CardSprite.spriteName = "TW_crystal_soul_card";
				break;
			}
		}
	}

	/// <summary>
	/// The mode stored by Initialize decides the flow.
	/// </summary>
	public void OnButton()
	{
		if (m_isExchange)
		{
			ToPurchaseConfirm();
		}
		else
		{
			ToPurchaseQuickBuy();
		}
	}

	public void ToPurchaseConfirm()
	{
		Dictionary<string, object> dictionary = new Dictionary<string, object>();
		dictionary["ExchangeData"] = m_exchangeData;
		// IsShowItem is passed as false to the PopupCardConfirm modal.
		dictionary["IsShowItem"] = false;
		UIManager.ShowModal("PopupCardConfirm", dictionary);
	}

	public void ToPurchaseQuickBuy()
	{
		// On success the user's item data is requested again and the card-get modal opens; the
		// failure callback does nothing.
		Action action = delegate
		{
			APIAgent.Instance.Access(APIAccessId.ID.GET_USER_ITEM_DATA, this);
			UIManager.ShowModal("ModalCardGet");
		};
		Action failedCb = delegate
		{
		};
		Dictionary<string, object> dictionary = new Dictionary<string, object>();
		// ShopAssetId is sent as both the purchase id and the reserved item id, and ItemNum goes
		// as the first argument to OpenCrystalShop.
		dictionary.Add("ShopPurchaseId", m_shopStarPieceUserData.ShopAssetId);
		dictionary.Add("GachaDescription", m_shopStarPieceUserData.ProductName + UIManager.LocalizeKey("CARD_BUY_MESSAGE1", string.Empty));
		dictionary.Add("ReserveItemId", m_shopStarPieceUserData.ShopAssetId);
		dictionary.Add("TabType", m_tabType);
		ShopManager.OpenCrystalShop(m_shopStarPieceUserData.ItemNum, action, failedCb, null, PopupQuickBuy.QUICKTYPE.CRYSTAL_MERCHANT, dictionary);
	}
}
