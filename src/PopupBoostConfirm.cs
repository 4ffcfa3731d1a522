/*
 * Confirms one of two boost purchases, chosen by whether the data holds "TowerItemId". Tower mode
 * shows the cost, owned count, description and images of a tower item. Booster mode shows a mana
 * cost read from master data. OnPurchase blocks tower mode with a modal when fewer items are owned
 * than needed. In every other case it adds "UseBoost" true to the return data and hides.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class PopupBoostConfirm : UIWindow {
    private const string MANA_SPRITE_NAME = "mana_small";

    [SerializeField]
    private UILabel consumedNumLabel;

    [SerializeField]
    private UISprite ConsumedSprite;

    [SerializeField]
    private GameObject m_boosterWrap;

    [SerializeField]
    private GameObject m_towerItemWrap;

    [SerializeField]
    private UILabel m_towerItemCost;

    [SerializeField]
    private UILabel m_towerItemCurrent;

    [SerializeField]
    private UILabel m_towerItemDescription;

    [SerializeField]
    private UITexture m_towerItemImageMain;

    [SerializeField]
    private UITexture m_towerItemImageSmall;

    [SerializeField]
    private UILabel m_boostLabel;

    private int ConsumedNum;
    private int NeedNum;

    private int m_currentCount;
    private int m_itemCost;
    private bool m_isItem;

    public override void Initialize( Dictionary<string, object> data, System.Action<Dictionary<string, object>> cb ) {
        base.Initialize( data, cb );

        if ( data != null && data.ContainsKey( "TowerItemId" ) ) {
            // タワー挑戦時ブーストアイテム消費.
            int id		= (int)data[ "TowerItemId" ] ;
            // Direct casts expect boxed int values. TowerItemCost must be present whenever
            // TowerItemId is.
            m_itemCost	= (int)data[ "TowerItemCost" ] ;

            m_isItem = true;

            m_boosterWrap.SetActive( false );
            m_towerItemWrap.SetActive( true );

            // 消費数.
            m_towerItemCost.text = m_itemCost.ToString("n0");

            // アイテム名.
            ItemTable.ItemData itemData = MasterDataAssets.GetItemData( id );
            m_towerItemDescription.text = itemData.Description;

            // 所持する消費アイテムの数.
            userData userInfo = masterDataManager.Instance.userDataInfo;
            Dictionary<int,int> itemList = userInfo.ItemList;
            // An item missing from the owned list counts as zero.
            if( itemList != null && itemList.ContainsKey( id ) ) {
                m_currentCount = itemList[ id ];
                m_towerItemCurrent.text = itemList[ id ].ToString("n0");
            } else {
                m_currentCount = 0;
                m_towerItemCurrent.text = "0";
            }

            // 消費アイテム画像.
            UserItemData.SetItemTexture( id, m_towerItemImageMain );
            // Copies whatever texture the main image holds right after SetItemTexture returns.
            m_towerItemImageSmall.mainTexture = m_towerItemImageMain.mainTexture;

        } else {
            // ワールドマップブースター.
            m_boosterWrap.SetActive( true );
            m_towerItemWrap.SetActive( false );

            ConsumedSprite.spriteName = MANA_SPRITE_NAME;

            // ブースタの消費マナ(1k).
            ConstantNumberTable.ConstantNumberData constData = MasterDataAssets.GetConstantNumber( "BOOSTER_MANA" );
            if( constData != null ) {
                // Falls back to 1000 mana when the BOOSTER_MANA constant is missing.
                ConsumedNum = constData.Value;
            } else {
                ConsumedNum = 1000;
            }

            m_boostLabel.text = string.Format(UIManager.LocalizeKey("BOOST_BUY_MESSAGE4_2"), masterDataManager.Instance.DROP_BOOSTER_MULTIPLIER);
            // Formats with thousands separators, so 1000 becomes "1,000".
            consumedNumLabel.text = string.Format("{0:#,##0}", ConsumedNum);
        }
    }

    public void OnPurchase() {
        // アイテムが足りなければモーダル表示.
        if( m_isItem && m_currentCount < m_itemCost ) {
            Dictionary<string, object> data = new Dictionary<string, object>();
            data.Add( "Title",   UIManager.LocalizeTitleKey( "TOWER_ITEM_INSUFFICIENT" ) );
            data.Add( "Message", UIManager.LocalizeKey( "TOWER_ITEM_INSUFFICIENT" ) );
            UIManager.ShowModal( "ModalMessage", data );
            return;
        }
        
        // Callers read this return data to apply the boost.
        AddToReturnData( "UseBoost", true );
        Hide();
    }
}
