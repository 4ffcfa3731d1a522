/*
 * Shows the dialog for a received card, choosing the ribbon text and sprite from a card category
 * and optionally swapping in a bonus item's name and sprite. The category starts at 2. It is
 * replaced by the static m_exchangeData's AquireAssetValue when that is set, and replaced again by
 * a "CardCategory" entry in the data, so the data has the final say. After the ribbon is set, a
 * bonus item hides it. Set_TW_VIP may then hide the ribbon and overwrite the card sprite and name.
 * Hide runs the optional CallBack once before closing.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

/// <summary>
///  スタミナカード・オールマナカード・コンティニューカード獲得ダイアログ.
/// </summary>
public class ModalCardGet : UIWindow
{
    //--------------------------------------------
	// UI参照Fieldデータ(SerializeField)
	//--------------------------------------------
    // スタミナカード
    [SerializeField] UILabel m_itemName;
    /// <summary>
    /// Receives the "Message" text, or an empty string when none is given.
    /// </summary>
    [SerializeField] UILabel LabelSubMessage;

    // オールマナカード(トーナメント使用のみ)
    [SerializeField] UILabel LabelRibbon;
    [SerializeField] UISprite SpriteRibbon;

    /// <summary>
    /// Both the bonus-item branch and Set_TW_VIP change this sprite. Set_TW_VIP runs last but
    /// changes only spriteName, so it uses whatever atlas is current at that point.
    /// </summary>
    [SerializeField] private UISprite m_cardSprite;

	//--------------------------------------------
	// 非UI Fieldデータ
	//--------------------------------------------

	/// <summary>
    ///  表示終了後のコールバック処理.
    /// </summary>
    private System.Action CallBack;
    //ショップ購入情報が入れられている場合にはここのデータを参照する
    public static ShopBothUserData m_exchangeData = null;

    private UserBonusItem m_bonusItem;              // ボーナスアイテムデータ

    private string m_message = string.Empty;        // メッセージ
    /// <summary>
    /// Used when neither the exchange data nor the data dictionary supplies a category.
    /// </summary>
    private int m_cardCategory                      // カードカテゴリ
        = 2;

    /// <summary>
    /// 初期化
    /// </summary>
    /// <param name="data"></param>
    /// <param name="cb"></param>
	public override void Initialize( Dictionary<string, object> data, Action<Dictionary<string, object>> cb )
	{
		base.Initialize( data, cb );
        // Applied first so that a "CardCategory" entry below can override it.
        if (m_exchangeData != null) {
            m_cardCategory = m_exchangeData.AquireAssetValue;
        }

        // A null dictionary skips every key, leaving an empty message, no callback and no bonus
        // item.
        if(data != null) {
            if( data.ContainsKey( "CallBack" ) ) {
                CallBack = (System.Action)data[ "CallBack" ];
            }
            if( data.ContainsKey( "Message" ) ) {
                m_message = (string)data[ "Message" ];
            }
            if( data.ContainsKey( "CardCategory" ) ) {
                m_cardCategory = (int)data[ "CardCategory" ];
            }

			m_bonusItem = UIUtil.GetData<UserBonusItem>(data, "bonusItem", null);
        }

        // UILabel is a Unity object, so this test is false both for a null reference and for a
        // destroyed label.
        if( LabelSubMessage ) {
            LabelSubMessage.text = m_message;
        }

        // CONTINUE and CONTINUE_TOURNAMENT get the gold ribbon. FULLRECOVER and every other
        // category get the silver one.
        switch(m_cardCategory) {
            //コンティニュー(ステージ)
            case (int)MasterDataTable.ITEM_CATEGORY.CONTINUE:
            // CARD_GOLD
            UIUtil.SetText(LabelRibbon, UIManager.LocalizeKey("CARD_GOLD"));
            UIUtil.SetSprite(SpriteRibbon, "gold_ribbon");
            break;
            //コンティニュー(トーナメント)
            case (int)MasterDataTable.ITEM_CATEGORY.CONTINUE_TOURNAMENT:
            // CARD_GOLD
            UIUtil.SetText(LabelRibbon, UIManager.LocalizeKey("CARD_GOLD"));
            UIUtil.SetSprite(SpriteRibbon, "gold_ribbon");
            break;
            //全回復
            case (int)MasterDataTable.ITEM_CATEGORY.FULLRECOVER:
            // CARD_SILVER
            UIUtil.SetText(LabelRibbon, UIManager.LocalizeKey("CARD_SILVER"));
            UIUtil.SetSprite(SpriteRibbon, "silver_ribbon");
            break;
            default:
            // CARD_SILVER
            UIUtil.SetText(LabelRibbon, UIManager.LocalizeKey("CARD_SILVER"));
            UIUtil.SetSprite(SpriteRibbon, "silver_ribbon");
            break;
            
        }

		if( m_bonusItem != null ) {
			// The bonus item replaces the ribbon art; the ribbon text set above stays on
			// LabelRibbon, but the sprite is hidden.
			UIUtil.SetActive(SpriteRibbon, false);
			UIUtil.SetText(m_itemName, m_bonusItem.Name);
			// Resources.Load looks the atlas up by path under a Resources folder and returns null
			// when it is not found there.
			m_cardSprite.atlas = Resources.Load<UIAtlas>("Atlas/ATLAS_Shop2");
			m_cardSprite.spriteName = m_bonusItem.SpriteName;
		}

		GameSoundManager.Instance.playSE(GameSoundManager._SOUND_SE._SOUND_SE_GACHA_LIGHT_MOVE);
        
        Set_TW_VIP();
    }

    /// <summary>
    /// Acts only when the exchange data's acquired category is TW_VIP. It then hides the ribbon
    /// label and sprite and picks the card sprite and name by ShopAssetId, pairing types 1 with 4,
    /// 2 with 5 and 3 with 6. Any other ShopAssetId leaves the sprite and name as set earlier, with
    /// the ribbon still hidden.
    /// </summary>
    void Set_TW_VIP()
    {
        if (m_exchangeData != null && m_exchangeData.AquireCategoryId == (int)AssetData.CATEGORY.TW_VIP)
        {
            SpriteRibbon.cachedGameObject.SetActive(false);
            LabelRibbon.cachedGameObject.SetActive(false);
            switch (m_exchangeData.ShopAssetId)
            {
                case(int)AssetData.CATEGORY.TW_VIP_TYPE1:
                case(int)AssetData.CATEGORY.TW_VIP_TYPE4:
                    m_cardSprite.spriteName = "TW_mana_card";
                    m_itemName.text = "元素魔力卡";
                    break;
                case(int)AssetData.CATEGORY.TW_VIP_TYPE2:
                case(int)AssetData.CATEGORY.TW_VIP_TYPE5:
                    m_cardSprite.spriteName = "TW_crystal_card";
                    m_itemName.text = "水晶行動卡";
                    break;
                case(int)AssetData.CATEGORY.TW_VIP_TYPE3:
                case(int)AssetData.CATEGORY.TW_VIP_TYPE6:
                    m_cardSprite.spriteName = "TW_crystal_soul_card";
                    m_itemName.text = "水晶靈魂卡";
                    break;
            }
        }
    }

    /// <summary>
    ///  戻るボタンが押された時の処理をここに記述
    /// </summary>
    public override void OnBack()
    {
        //何もしない
    }

    /// <summary>
    /// 閉じる処理
    /// </summary>
	public override void Hide()
	{
        // CallBack is cleared after it runs, so a second Hide does not invoke it again.
        if (CallBack != null)
		{
			CallBack();
			CallBack = null;
		}

		base.Hide();
	}
}
