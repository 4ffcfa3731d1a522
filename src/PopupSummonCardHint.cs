/*
 * Shows a hint for one bonus item passed under "item": its title, description, sprite, and a
 * caution text for gold or silver cards. Any other bonus item gets an empty caution text, and a
 * null item leaves every widget as it was. Closing and finishing only defer to the base window.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class PopupSummonCardHint : UIWindow
{
    [SerializeField]
    private UILabel m_title;
    [SerializeField]
    private UILabel m_discription;
    [SerializeField]
    private UILabel m_longDiscription;
    [SerializeField]
    private UISprite m_sprite;

    private UserBonusItem m_bonusItem;

    /// <summary>
    /// 初期化処理
    /// </summary>
    /// <param name="data"> UIManagerから渡される汎用データ </param>
    /// <param name="cb">遷移指定関数（処理後に実行する遷移クラス）</param>
    public override void Initialize(Dictionary<string, object> data, Action<Dictionary<string, object>> cb)
    {
        base.Initialize(data, cb);

        // Null when the key is missing, which skips all the setup below.
        m_bonusItem = UIUtil.GetData<UserBonusItem>(data, "item");

        if (m_bonusItem != null)
        {
            UIUtil.SetText(m_title, m_bonusItem.Name);
            UIUtil.SetText(m_discription, m_bonusItem.Discription);

            if (m_sprite != null)
            {
                m_sprite.spriteName = m_bonusItem.SpriteName;
            }

            if (m_bonusItem.BonusItem == UserBonusItem.BONUS_ITEM.GOLD_CARD)
            {
                UIUtil.SetText(m_longDiscription, UIManager.LocalizeKey("SUMMON_CARD_CAUTION_GOLD", string.Empty));
            }
            else if (m_bonusItem.BonusItem == UserBonusItem.BONUS_ITEM.SILVER_CARD)
            {
                UIUtil.SetText(m_longDiscription, UIManager.LocalizeKey("SUMMON_CARD_CAUTION_SILVER", string.Empty));
            }
            else
            {
                UIUtil.SetText(m_longDiscription, string.Empty);
            }
        }
    }

    /// <summary>
    /// 終了処理
    /// </summary>
    public override void OnFinal()
    {
        // ウィンドウのfinalが走ってから、次のウィンドウの遷移を行う。
        base.OnFinal();
    }

    public override void Hide()
    {
       base.Hide();
    }
}
