/*
 * Confirms an artifact gacha pull. Initialize reads the title, description, price type, cost, the
 * OK and NG callbacks and a texture name from the data dictionary, then sets the labels and
 * currency sprite for crystal or mana. OnTapOk checks the player's funds through ShopManager. If
 * funds are short, it shows the no-money popup and leaves this popup open and unlocked. Otherwise
 * it locks, runs the OK callback and hides. OnTapNg locks, runs the optional NG callback and
 * hides.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class PopupArtifactGachaConfirm : UIWindow
{
    #region 定数.
    private const string spriteNameCrystal = "Header_clystal";
    private const string spriteNameMana = "Header_aube";
    #endregion

    #region Inspector公開.
    [SerializeField]
    [Header("ラベル")]
    private UILabel titleText;

    [SerializeField]
    private UILabel descriptionText;

    [SerializeField]
	private UILabel needMoneyText;

    [SerializeField]
    private UILabel needMoneyTitleText;

    [SerializeField]
    private UILabel playText;

    [SerializeField]
    [Header("スプライト")]
    private UISprite priceTypeSprite;

    [SerializeField]
    private UITexture m_texture;
    #endregion

    #region プライベート.
    // 消費アイテム種別.
    private int m_priceType;
    private int m_needMoney;

    private bool m_isLock ;

    System.Action	m_okCb ;
    System.Action	m_ngCb ;
    #endregion

    /// <summary>
    /// Callers use this data key to pass the banner texture name.
    /// </summary>
    public static string KEY_TEX_NEME = "texName";

    #region 関数.
    /// <summary>
    /// 初期化.
    /// </summary>
    public override void Initialize(Dictionary<string, object> data, System.Action<Dictionary<string, object>> cb)
    {
        base.Initialize(data, cb);
        m_isLock = false ;

        string title = UIUtil.GetData<string>(data, "title", string.Empty);
        string description = UIUtil.GetData<string>(data, "description", string.Empty);
        m_priceType	= UIUtil.GetData<int>(data, "priceType", 0);
        m_needMoney	= UIUtil.GetData<int>(data, "needMoney", 0);
        m_okCb		= UIUtil.GetData<System.Action>(data, "okCb", null);
        m_ngCb		= UIUtil.GetData<System.Action>(data, "ngCb", null);
        string texName = UIUtil.GetData<string>(data, KEY_TEX_NEME, string.Empty);

        if (m_texture != null)
        {
            m_texture.mainTexture = AssetManager.GetArtifactGachaTexture(texName);
        }

        UIUtil.SetText(titleText, title);
        UIUtil.SetText(descriptionText, description);

        // 必要数.
        UIUtil.SetText( needMoneyText, UIUtil.Format( "{0:n0}", m_needMoney )) ;

        // A price type matching neither Crystal nor Mana leaves the sprite and both title labels
        // as they were.
        switch (m_priceType) {
			case (int)GachaData.GachaPrice.Crystal:
				{
					priceTypeSprite.spriteName = spriteNameCrystal;

					needMoneyTitleText.text = string.Format(UIManager.LocalizeKey("CONFIRM_NEED_ITEM"), UIManager.LocalizeKey("SHOP_CRYSTAL"));

					// playText is optional, so the null check lets prefabs without that label
					// work.
					if (playText != null) {
						playText.text = string.Format(UIManager.LocalizeKey("ARTIFACT_GACHA_CONFIRM_PLAY_MSG"), UIManager.LocalizeKey("SHOP_CRYSTAL"));
					}
				}
				break;
			case (int)GachaData.GachaPrice.Mana:
				{
					priceTypeSprite.spriteName = spriteNameMana;

					needMoneyTitleText.text = string.Format(UIManager.LocalizeKey("CONFIRM_NEED_ITEM"), UIManager.LocalizeKey("SHOP_MANA"));

					if (playText != null) {
						playText.text = string.Format(UIManager.LocalizeKey("ARTIFACT_GACHA_CONFIRM_PLAY_MSG"), UIManager.LocalizeKey("SHOP_MANA"));
					}
				}
				break;
		}
	}

    /// <summary>
    /// 破棄.
    /// </summary>
    public override void OnFinal()
    {
        base.OnFinal();
    }

    public override void Hide()
    {
        base.Hide();
    }
    #endregion

    #region コールバック.
    /// <summary>
    /// OKボタン.
    /// </summary>
    public void OnTapOk()
    {
        if( m_isLock ) {
			return ;
		}

		GachaData.GachaPrice priceType = (GachaData.GachaPrice)m_priceType ;

		if (!ShopManager.HasMoney( priceType, m_needMoney)) {
			string noPopTitle = string.Empty ;
			string noPopMessage = string.Empty ;

			// Other price types leave the title and message as empty strings.
			switch (priceType) {
				case GachaData.GachaPrice.Crystal:
					noPopTitle		= UIManager.LocalizeKey( "ERROR_CRYSTAL" ) ;
					noPopMessage	= UIManager.LocalizeKey( "QUEST_ITEM_EMPTY_GOTO_SHOP" ) ;
					break ;
				case GachaData.GachaPrice.Mana:
					noPopTitle		= UIManager.LocalizeKey( "REQUIRE_MANA_TITLE" ) ;
					noPopMessage	= UIManager.LocalizeKey( "QUEST_ITEM_EMPTY_GOTO_SHOP" ) ;
					break ;
			}

			// The lock is not set on this path, so the player can tap OK again after getting
			// funds.
			ShopManager.ShowNoMoneyPop((GachaData.GachaPrice)m_priceType, m_needMoney, noPopTitle, noPopMessage , null);
			return ;
		}

        // Locking before the callback makes any re-entrant tap during the callback a no-op.
        m_isLock = true ;
		if( m_okCb != null ) {
			m_okCb() ;
		} else {
			// A missing callback is only logged, and the popup still hides.
			Debug.LogError( "not set callback!" ) ;
		}

        Hide();
    }

    public void OnTapNg()
    {
        if( m_isLock ) {
			return ;
		}

        // Cancel needs no money check. The lock stops a later OK tap from running the purchase.
        m_isLock = true ;

        if ( m_ngCb != null ) {
			m_ngCb() ;
		}

		Hide() ;
    }

    #endregion
}
