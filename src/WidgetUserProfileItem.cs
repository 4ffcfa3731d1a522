/*
 * Shows one profile entry: either the elemental card, built from the current user's VIP ticket, or
 * a bonus item passed under "bonusItem". Initialize reads ItemType, bonusItem and Parent and
 * resets the shared visuals. It then takes the card path through SetupCard only when no bonus item
 * is given and the type is ELEMENTAL_CARD. OnPurchase opens the shop for the card category or the
 * bonus item's product and hides the parent popup. OnTapOpenDetail opens a hint modal, for bonus
 * items only.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class WidgetUserProfileItem : WidgetAccordionObject
{
    /// <summary>
    /// Values of Vip.TicketType (3 is silver, as VipData.GetSpriteTicketName reads it).
    /// </summary>
    static class eVipType
    {
        public const int ELEMENTAL = 0;
        public const int CON_PLUS = 1;
        public const int GOLD = 2;
        public const int SILVER = 3;
    }

    // UI関係//
    [Header("Item Objects")]
    [SerializeField] private UILabel m_itemTitle;
    [SerializeField] private UILabel m_itemDiscription;
    [SerializeField] private UISprite m_itemSprite;
    [SerializeField] private GameObject m_detailBtn;
    [SerializeField] private GameObject m_elementalTextBox;
    [SerializeField] private GameObject m_textBox;

    [Header("ElementalCard Objects")]
    [SerializeField] private UILabel m_cardMonsterExp;
    [SerializeField] private UILabel m_cardRibbonText;
    [SerializeField] private UISprite m_cardRibbonSprite;
    [SerializeField] private UILabel m_cardExpireDate;
    [SerializeField] private UILabel m_cardButtonText;
    [SerializeField] private UISprite m_buyBtnSprite;

    // ゲーム関係//
    private UserBonusItem.BONUS_TYPE m_shopItemType = UserBonusItem.BONUS_TYPE.ELEMENTAL_CARD;
    /// <summary>
    /// Hidden after OnPurchase opens the shop; a null value just skips the hide.
    /// </summary>
    private PopupUserProfile m_parentPopup = null;
    private UserBonusItem m_bonusItem = null;

    public override void Initialize(Dictionary<string, object> data, Action<Dictionary<string, object>> cb)
    {
        base.Initialize(data, cb);

        m_shopItemType = UIUtil.GetData(data, "ItemType", UserBonusItem.BONUS_TYPE.ELEMENTAL_CARD);
        m_bonusItem = UIUtil.GetData(data, "bonusItem", (UserBonusItem)null);
        m_parentPopup = UIUtil.GetData(data, "Parent", (PopupUserProfile)null);

        // Resets what an earlier Initialize or SetupCard may have changed. Both text boxes are
        // hidden, the item sprite goes back to opaque white after SetupCard's half alpha, and the
        // expiry label goes back to the default text.
        UIUtil.SetActive(m_elementalTextBox, false);
        UIUtil.SetActive(m_textBox, false);
        UIUtil.SetDisableButtonWithLabel(m_buyBtnSprite.gameObject, false, true, 0.6f);

        UIUtil.SetActive(m_cardExpireDate, true);
        m_itemSprite.color = Color.white;
        UIUtil.SetText(m_cardExpireDate, UIManager.LocalizeKey("JUST_FOR_YOU02"));

        // カードだったら;
        if(m_bonusItem == null && m_shopItemType == UserBonusItem.BONUS_TYPE.ELEMENTAL_CARD)
        {
            UIUtil.SetActive(m_detailBtn, false);
            m_itemSprite.GetComponent<UIPlayTween>().enabled = false;
            SetupCard();
        }
        else
        {
            UIUtil.SetActive(m_detailBtn, true);
            UIUtil.SetActive(m_textBox, true);

            // アイテム情報と商品情報のチェック;
            if (m_bonusItem != null)
            {
                UIUtil.SetText(m_itemTitle, m_bonusItem.Name);
                UIUtil.SetText(m_itemDiscription, m_bonusItem.Discription);
                m_itemSprite.spriteName = m_bonusItem.SpriteName;

                // For a live item, the expiry text replaces the default and the button reads
                // CARD_EXTEND. The buy button is called again, with true, only when the item is
                // not in the store.
                if(m_bonusItem.IsAlive)
                {
                    string date = string.Format(UIManager.LocalizeKey("PROFILE_CARD_EXPIRE"), m_bonusItem.ExpirationDateString);
                    UIUtil.SetText(m_cardExpireDate, date);

                    if(m_bonusItem.IsInStore == false)
                    {
                        UIUtil.SetDisableButtonWithLabel(m_buyBtnSprite.gameObject, true, true, 0.6f);
                    }

                    m_cardButtonText.text = UIManager.LocalizeKey("CARD_EXTEND");
                }
            }
        }
    }

    private void SetupCard()
    {
        UIUtil.SetActive(m_elementalTextBox, true);
        UIUtil.SetActive(m_cardRibbonSprite, true);

        UIUtil.SetText(m_itemTitle, UIManager.LocalizeKey("PROFILE_CARD_TITLE"));
        m_itemSprite.atlas = Resources.Load<UIAtlas>("Atlas/ATLAS_Shop");
        m_itemSprite.spriteName = "card_icon";

        // vipData may be null. In that case the experience text and the ribbon choice are skipped,
        // leaving the ribbon enabled with its previous text and sprite.
        VipCardData vipData = masterDataManager.Instance.userDataInfo.Vip.GetCard(masterDataManager.Instance.userDataInfo.Vip.TicketType);

        // An ELEMENTAL ticket keeps the default text set in Initialize. Any other type shows the
        // VIP expiration in the "yyyy/MM/dd HH:mm" custom format.
        if (masterDataManager.Instance.userDataInfo.Vip.TicketType != eVipType.ELEMENTAL)
        {
            string d = masterDataManager.Instance.userDataInfo.Vip.ExpirationDate.ToString("yyyy/MM/dd HH:mm");

            m_cardExpireDate.text = string.Format(UIManager.LocalizeKey("PROFILE_CARD_EXPIRE"), d);
        }

        if (vipData != null)
        {
            if (masterDataManager.Instance.userDataInfo.Vip.TicketType == eVipType.CON_PLUS)
            {
                UIUtil.SetText(m_cardMonsterExp, UIManager.LocalizeKey("ELEMENTAL_CARD_TEXT_02"));
            }
            else
            {
                m_cardMonsterExp.text = string.Format(UIManager.LocalizeKey("CARD_PERCENT"), vipData.Exp);
            }
        }

        m_cardRibbonText.enabled = true;
        m_cardRibbonSprite.enabled = true;

        if (vipData != null)
        {
            // ELEMENTAL hides the ribbon and fades the card icon to half alpha, and SILVER gets
            // the silver ribbon. GOLD, CON_PLUS and any unlisted value get the gold ribbon.
            switch (masterDataManager.Instance.userDataInfo.Vip.TicketType)
            {
                case eVipType.ELEMENTAL:
                    m_cardRibbonText.enabled = false;
                    m_cardRibbonSprite.enabled = false;
                    m_cardRibbonText.text = UIManager.LocalizeKey("CARD_GOLD");
                    m_cardRibbonSprite.spriteName = "gold_ribbon";
                    m_itemSprite.color = new Color(1, 1, 1, 0.5f);
                    break;

                case eVipType.GOLD:
                    m_cardRibbonText.text = UIManager.LocalizeKey("CARD_GOLD");
                    m_cardRibbonSprite.spriteName = "gold_ribbon";
                    break;

                case eVipType.CON_PLUS:
                    m_cardRibbonText.text = UIManager.LocalizeKey("CARD_GOLD");
                    m_cardRibbonSprite.spriteName = "gold_ribbon";
                    break;

                case eVipType.SILVER:
                    m_cardRibbonText.text = UIManager.LocalizeKey("CARD_SILVER");
                    m_cardRibbonSprite.spriteName = "silver_ribbon";
                    break;

                default:
                    m_cardRibbonText.text = UIManager.LocalizeKey("CARD_GOLD");
                    m_cardRibbonSprite.spriteName = "gold_ribbon";
                    break;
            }
        }

        // The button text depends only on the ticket type, so it is set even when vipData is null.
        if (masterDataManager.Instance.userDataInfo.Vip.TicketType == eVipType.ELEMENTAL)
        {
            m_cardButtonText.text = UIManager.LocalizeKey("CARD_BUY");
        }
        else
        {
            m_cardButtonText.text = UIManager.LocalizeKey("CARD_EXTEND");
        }
    }

    public void OnPurchase()
    {
        string itemType = string.Empty;
        // When both apply, the bonus item's ProductId overrides the card category, since it is
        // assigned second. With neither, OpenShop receives an empty string.
        if (m_shopItemType == UserBonusItem.BONUS_TYPE.ELEMENTAL_CARD) { itemType = AssetData.CATEGORY.ELEMENTAL_CARD.ToString(); }
        if (m_bonusItem != null) { itemType = m_bonusItem.ProductId; }

        ShopManager.OpenShop(itemType);

        if (m_parentPopup != null)
        {
            m_parentPopup.Hide();
        }
    }

    public void OnTapOpenDetail()
    {
        // The card entry has no bonus item, so tapping its detail does nothing.
        if(m_bonusItem == null)
        {
            return;
        }
        
        Dictionary<string, object> data = new Dictionary<string, object>();
        // Looks up the bonus item through userEtcData using m_bonusItem.BonusItem, and hands the
        // result to the modal under the "item" key.
        data.Add("item", masterDataManager.Instance.userEtcData.GetBonusItem(m_bonusItem.BonusItem));

        UIManager.ShowModal("PopupSummonCardHint", data);

        return;
    }
}
