/*
 * Asks the player to confirm age before shopping. Proceed saves the confirmation to PlayerPrefs
 * and returns AgeConfirmed = true. Deny first switches the text to a guardian question, then on a
 * second tap closes the popup and deactivates the shop.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using Neptune;


//--------------------------------------------------------------------------------
/// <summary>
///  年齢確認ポップアップ
/// </summary>
public class PopupAgeConfirmation : UIWindow
{
    [SerializeField]
    private UILabel Infomation;
    /// <summary>
    /// Counts Deny taps. It starts at 0 on each new instance.
    /// </summary>
    private int     TapCount;

    //--------------------------------------------------------------------------------
    // 初期化
    public override void Initialize( Dictionary<string, object> data, Action<Dictionary<string, object>> cb )
    {
        base.Initialize( data, cb );
    }

    //--------------------------------------------------------------------------------
    // OK
    public void Proceed()
    {
        // Save flushes the preference to storage right away instead of waiting for application
        // exit.
        PlayerPrefs.SetString( "AgeConfirm", "COMPLETE" );
        PlayerPrefs.Save();

        AddToReturnData( "AgeConfirmed", true );

        Hide();
    }

    //--------------------------------------------------------------------------------
    // 保護者確認
    public void Deny() {
        // The post-increment compares the old value. The first tap (0) swaps the text, and every
        // later tap closes the popup and sets the shop state.
        if( TapCount++ == 0 ) {
            Infomation.text = UIManager.LocalizeKey( "SHOP_AGREEMENT2", "ほごしゃの方のかくにんは\nとれていますか？" );
        } else {
            Hide();
            PopupShop.STATE = PopupShop.SHOPSTATE.DEACTIVE;
        }
    }
}
