/*
 * Runs a quick-purchase popup that, depending on the QUICKTYPE passed in the init data, shows a
 * shortfall screen for crystals, mana, a gacha draw, a merchant offer or a card pack, and lets the
 * user buy the matching shop product. Initialize reads the options; InitDataByType then either
 * requests the shop list from the server or, when master data already holds one, goes straight to
 * FinializeUI, which picks a product index into m_MatchIndex and fills the labels. A buy tap runs
 * age confirmation, a reserve-status request, the store purchase and then the success path, which
 * waits a few frames before invoking SuccessCB and closing. IsConnecting is raised around each
 * server or store round trip, and while it is set Hide, the buy button and the shop button do
 * nothing. Success, failure, shop-stop and shop-list-error paths clear the friend-invite flag, so
 * OnFinal opens the invite popup only when none of those ran and the window was not
 * force-destroyed.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// クイック購入処理
/// </summary>
public class PopupQuickBuy : UIWindow
{
    /// <summary>
    /// Each value doubles as an index into Wrap, so Wrap must hold one layout object per value in
    /// this exact order, from CRYSTAL at 0 to ARTIFACT_GACHA at 7.
    /// </summary>
    public enum QUICKTYPE
    {
        CRYSTAL = 0,        // クリスタル数増加
        MANA = 1,           // マナ数増加
        GACHA = 2,           // ガチャ開始
        GACHA_MERCHANT = 3,  //ガチャ商人
        CRYSTAL_MERCHANT = 4,//クリスタル商人
        ELEMENTAL_CARD = 5,  //精霊カードデータ商人
        CARD_BUY = 6,        //カード商人
        ARTIFACT_GACHA = 7,  // 精霊石ガチャ開始
    }

    //! 表示するタイプ
    private QUICKTYPE QuickType = 0;
    /// <summary>
    /// Layout roots indexed by QUICKTYPE; InitDataByType activates only the entry for the current
    /// type, and ShowCardBuyUI finds its labels and icons by child path under the CARD_BUY entry.
    /// </summary>
    [SerializeField]
    private List<GameObject> Wrap;

    //! クリスタル関連のオブジェクト
    [SerializeField][Header("Crystal")]
    private GameObject CrystalContainer;
    [SerializeField]
    private UILabel CrystalAmountLabel = null;//必要なクリスタル数
    [SerializeField]
    private UILabel CurrencyAmountLabel = null;//必要なお金数

    [SerializeField]
    private UILabel GachaTypeLabel = null;//ガチャタイプ

    //! トパーズ関連のオブジェクト
    [SerializeField][Header("Topaz")]
    private GameObject TopazContainer;
    [SerializeField]
    private UILabel TopazAmountLabel = null;//必要なトパーズ数
    [SerializeField]
    private UITexture TopazTexture = null; //必要なトパーズテクスチャ

    //! マナ関連のオブジェクト
    [SerializeField][Header("Mana")]
    private UILabel LackCrystalDescriptionForMana = null; // クリスタル不足
    [SerializeField]
    private UILabel LackCrystalAmountForMana = null; // 不足分のクリスタル数
    [SerializeField]
    private UILabel ExchangeManaAmountForMana = null; // 交換できるマナの量
    [SerializeField]
    private UILabel CurrencyAmountForMana = null; //　支払い金額
    [SerializeField]
    private UILabel ConfirmLabelForMana = null; // 確認テキスト

    //! ガチャ関連のオブジェクト
    [SerializeField][Header("Gacha")]
    private UILabel PrizeDescriptionForGacha;
    [SerializeField]
    private UILabel LackManaDescriptionForGacha = null; // マナ不足
    [SerializeField]
    private UILabel LackCrystalAmountForGacha = null; // 不足分のクリスタル数
    [SerializeField]
    private UILabel ExchangeManaAmountForGacha = null; // 交換できるマナの量
    [SerializeField]
    private UILabel CurrencyAmountForGacha = null; //　支払い金額
    [SerializeField]
    private UILabel ConfirmLabelForGacha = null; // 確認テキス

    //! Gacha Merchant
    [SerializeField]
    [Header("Gacha Merchant")]
    private UISprite gachaMerchantBuyButtonSprite = null;
    [SerializeField]
    private BoxCollider gachaMerchantBuyButtonCollider = null;
    [SerializeField]
    private UILabel gachaMerchantTitleLabel = null;
    [SerializeField]
    private UILabel gachaMerchantSubTitleLabel = null;
    [SerializeField]
    private UILabel gachaMerchantBuyButtonLabel = null;

    //! 招待関連のオブジェクト
    [SerializeField][Header("Friend Invite")]
    private GameObject NormalBorder; // 通常時のボーダー
    [SerializeField]
    private GameObject InviteBorder; // 招待発動時のボーダー
    [SerializeField]
    private UITexture InviteBanner; // バナー画像表示エリア

    //! 処理
    private Action SuccessCB = null, CancelCB = null;//終了時処理
    /// <summary>
    /// Set after SuccessCB fires; it stops Hide from also running CancelCB, and in gacha mode it
    /// blocks a second purchase or a jump to the shop.
    /// </summary>
    private bool IsSuccessCalled = false;//コールされたか
    /// <summary>
    /// Becomes true only at the end of ShowGachaUICommon, after a product was matched for the mana
    /// shortfall.
    /// </summary>
    private bool IsGachaMode = false;//ガチャモード
    /// <summary>
    /// True while a shop-list request, a reserve request or a store purchase is pending; Hide,
    /// OpenShopPopup and Confirm_BuyCrystal return early while it is set, and the callbacks that
    /// end each request clear it.
    /// </summary>
    private bool IsConnecting = false;//パーチェス処理中
    /// <summary>
    /// When true, MakeMatchID keeps no crystal-count fallback, so a ShopPurchaseId with no exact
    /// match leaves the search result at -1.
    /// </summary>
    private bool IsShopPurchaseIdSearch = false;

    //! データ
    private int m_NeedCrystal = 5;//必要クリスタル数
    private ShopData m_shopData = null;//ショップデータ
    /// <summary>
    /// Reset to 0 on every Initialize; when a positive value arrives in the data, MakeMatchID first
    /// looks for a product whose ShopAssetId equals it.
    /// </summary>
    private int m_shopPurchaseId = 0;  //ショップ商品ID
    /// <summary>
    /// Index into the recommended or the default array, chosen by m_tabType; -1 means no product,
    /// and BuyCrystal refuses to start while it is negative.
    /// </summary>
    private int m_MatchIndex = -1;//ショップ配列の適切な場所
    /// <summary>
    /// Mana amount shown on the mana screen; the gacha screen uses a local of the same name taken
    /// from the matched product instead.
    /// </summary>
    private int AccquireMana = 0;//獲得できるマナの数
    /// <summary>
    /// Mana the gacha needs; ShowGachaUICommon converts it to crystals, and OpenShopPopup passes it
    /// to the mana shop.
    /// </summary>
    private int NecessaryMana = 0;//必要なマナの数
    /// <summary>
    /// Key into gachaData.gachaLists for choosing the title texts; -1 blanks both labels.
    /// </summary>
    private int GachaIndex = 0;//ガチャ番号
    private string gachaDescription = string.Empty;

    //! 予約購入システム
    private bool m_reserveFlag = false ;
    /// <summary>
    /// Together with the flag above, set only for the three merchant types when the data carries
    /// ReserveItemId; the flag decides which reserve status and item ID CheckReserveAccess,
    /// FailedReserveAccess and CancelReserveAccess send.
    /// </summary>
    private int  m_reserveItemId = 0 ;
    /// <summary>
    /// Set only for GACHA_MERCHANT when GachaThemeId is present; SetAccessPurchase then saves
    /// resume data before the store purchase, and CancelReserveAccess deletes it if the purchase is
    /// cancelled.
    /// </summary>
    private bool m_gachaResumeFlag = false ;
    private int  m_gachaResumeThemeId = 0 ;

    //! フレンド招待
    private bool m_displayInviteDialog;

    //! データ初期化完了までの操作防止
    private bool m_buildUICompFlg;


    Header m_header = null ;
    /// <summary>
    /// Chooses the shop array used everywhere below: RECOMMEND reads shopRecommendUserDataArray,
    /// and any other value, NONE included, reads shopDefaultUserDataArray.
    /// </summary>
    ShopData.SHOP_TAB_TYPE m_tabType = ShopData.SHOP_TAB_TYPE.NONE ;  //　複数画面タブの有無


    /// <summary>
    /// Per-open state is reset here before InitDataByType runs, because that method may build the
    /// whole UI synchronously when shop data is already cached.
    /// </summary>
    public override void Initialize(Dictionary<string, object> data, Action<Dictionary<string, object>> cb)
    {
        base.Initialize(data, cb);

        // フレンド招待機能
        m_displayInviteDialog = false;

        //S1_1395
        //ショップページの遷移先で使用されるためnum_102でギフトを受け取った
        //場合に対応
        m_shopPurchaseId = 0;

        // The invite dialog is armed only when the feature is available and IsShowInvite is set; a
        // DisableInvite key with any value turns it off again.
        if( masterDataManager.Instance.isFriendInviteAvailable() )
        {
            if( masterDataManager.Instance.IsShowInvite )
            {
                m_displayInviteDialog = true;

            }
        }
        if( data != null )
        {
            if( data.ContainsKey("DisableInvite") )
            {
                m_displayInviteDialog = false;
            }
        }
        
        // A missing TabType falls back to NONE, which selects the default shop array.
        m_tabType = UIUtil.GetData<ShopData.SHOP_TAB_TYPE>(data, "TabType", ShopData.SHOP_TAB_TYPE.NONE);
        m_reserveFlag = false ;
        m_gachaResumeFlag = false ;

        // Cleared until FinializeUI completes, so BuyCrystal ignores taps made while the shop list
        // is still loading.
        m_buildUICompFlg = false ;
        // クイック購入の種類
        InitDataByType(data);

    }

    /// <summary>
    /// After the window is finalised, the invite popup opens unless the window was force-destroyed
    /// or a purchase or error path cleared the flag; IsShowInvite is then cleared so it is shown
    /// once until set again.
    /// </summary>
    public override void OnFinal()
    {
        base.OnFinal();
        // フレンド招待ダイアログを出す条件がそろっていたら、表示する
        if(!this.IsForceDestroy && m_displayInviteDialog)
        {
            UIManager.ShowModal("PopupInvite");

            masterDataManager.Instance.IsShowInvite = false;
        }

    }

    /// <summary>
    /// データの初期化
    /// </summary>
    /// <param name="data"></param>
    private void InitDataByType(Dictionary<string, object> data)
    {
        // When data is null nothing is set up: no layout is activated and no shop request is sent.
        // Otherwise the QuickType key must be present and hold an int within the enum, since it is
        // read without a check and used to index Wrap.
        if( data != null ){
            // クイック購入の種類
            QuickType = (QUICKTYPE)(int)data["QuickType"];

            // 機能実行後のコールバック
            if ( data.ContainsKey("SuccessCB") )
            {
                SuccessCB = (Action)data["SuccessCB"];
            }
            if ( data.ContainsKey("CancelCB") )
            {
                CancelCB = (Action)data["CancelCB"];
            }

            // ガチャインデックス
            if( data.ContainsKey("GachaIndex") ){
                GachaIndex = (int)data["GachaIndex"];
            }

            //　購入クリスタル数
            //      クリスタル購入でクリスタル数で絞り込む場合
            if( data.ContainsKey("NeedCrystal") )
            {
                m_NeedCrystal = (int)data["NeedCrystal"];
            }

            //　商品番号
            //      商品番号によって購入クリスタル数が変わる場合
            if( data.ContainsKey("ShopPurchaseId") )
            {
                m_shopPurchaseId = (int)data["ShopPurchaseId"];
            }

            //　購入マナ数
            if( data.ContainsKey("NecessaryMana") ){
                NecessaryMana = (int)data["NecessaryMana"];
            }


            //　獲得マナ数
            if( data.ContainsKey("AccquireMana") ){
                AccquireMana = (int)data["AccquireMana"];
            }


            //　ガチャ商人の表示文字
            if( data.ContainsKey("GachaDescription") ){
                gachaDescription = (string)data["GachaDescription"];
            }

            if( data.ContainsKey("IsShopPurchaseIdSearch") ){
                IsShopPurchaseIdSearch = (bool)data["IsShopPurchaseIdSearch"];
            }

            // Both containers start hidden; ShowCrystalUI re-enables them once a product matched,
            // so other types never show them.
            UIUtil.SetActive(this.CrystalContainer, false);
            UIUtil.SetActive(this.TopazContainer,   false);

            // 1. ICONの切り替え
            SwitchBorder();

            // 購入のレイアウト切り替え
            Wrap[(int)QuickType].SetActive(true);

            // The three merchant types share one set of merchant widgets. The buy button starts
            // greyed out with its collider disabled, and ShowGachaMerchantUI or
            // ShowElementalCardUI enables it only when a product matched. Only GACHA_MERCHANT also
            // reads GachaThemeId for resuming the gacha.
            if( QuickType == QUICKTYPE.GACHA_MERCHANT )
            {
                gachaMerchantSubTitleLabel.text = UIUtil.ReplaceLine( gachaDescription ) ;
                gachaMerchantBuyButtonLabel.text = UIManager.LocalizeKey( "QUICKBUY_BTN_SUMMON" ) ;

                // ボタンを無効化
                gachaMerchantBuyButtonSprite.color = Util.convertColor(128, 128, 128, 255);
                gachaMerchantBuyButtonLabel.color = Util.convertColor(128, 128, 128, 255) ;
                gachaMerchantBuyButtonCollider.enabled = false ;

                //TIPSなど予約購入リクエストがある場合
                if( data.ContainsKey("ReserveItemId") )
                {
                    // ガチャ商人での予約購入の退避
                    m_reserveItemId = (int)data["ReserveItemId"];
                    m_reserveFlag = true ;
                }

                if( data.ContainsKey("GachaThemeId") )
                {
                    // ガチャ商人でガチャ実行復帰用のガチャテーマIDの退避
                    m_gachaResumeThemeId = (int)data["GachaThemeId"];
                    m_gachaResumeFlag = true ;
                }
            }
            else if( QuickType == QUICKTYPE.CRYSTAL_MERCHANT )
            {
                gachaMerchantSubTitleLabel.text = UIUtil.ReplaceLine( gachaDescription ) ;
                gachaMerchantBuyButtonLabel.text = UIManager.LocalizeKey( "QUICKBUY_BTN_BUY" ) ;

                // ボタンを無効化
                gachaMerchantBuyButtonSprite.color = Util.convertColor(128, 128, 128, 255);
                gachaMerchantBuyButtonLabel.color = Util.convertColor(128, 128, 128, 255) ;
                gachaMerchantBuyButtonCollider.enabled = false ;

                //TIPSなど予約購入リクエストがある場合
                if( data.ContainsKey("ReserveItemId") )
                {
                    // クリスタル商人での予約購入の退避
                    m_reserveItemId = (int)data["ReserveItemId"];
                    m_reserveFlag = true ;
                }
            }
            else if(  QuickType == QUICKTYPE.ELEMENTAL_CARD  )
            {
                gachaMerchantSubTitleLabel.text = UIUtil.ReplaceLine( gachaDescription ) ;
                gachaMerchantBuyButtonLabel.text = UIManager.LocalizeKey( "QUICKBUY_BTN_BUY" ) ;

                // ボタンを無効化
                gachaMerchantBuyButtonSprite.color = Util.convertColor(128, 128, 128, 255);
                gachaMerchantBuyButtonLabel.color = Util.convertColor(128, 128, 128, 255) ;
                gachaMerchantBuyButtonCollider.enabled = false ;

                //TIPSなど予約購入リクエストがある場合
                if( data.ContainsKey("ReserveItemId") )
                {
                    // 精霊カード商人での予約購入の退避
                    m_reserveItemId = (int)data["ReserveItemId"];
                    m_reserveFlag = true ;
                }
            }

            // 購入データの取得
            if(   ( masterDataManager.Instance.shopData == null )
                 ||  /* UI構築中含む */  ( m_tabType != ShopData.SHOP_TAB_TYPE.RECOMMEND  &&  masterDataManager.Instance.shopData.shopDefaultUserDataArray.Length == 0 )
                 ||  /* UI構築中含む */  ( m_tabType == ShopData.SHOP_TAB_TYPE.RECOMMEND  &&  masterDataManager.Instance.shopData.shopRecommendUserDataArray.Length == 0 ) )
            {
                //NG30から一部直接通信を行わずに開く導線がでてきました。
                //すでにマスタに値がのっているかチェックし購入ショップの通信後処理を行います
                IsConnecting = true ;
                // The list is fetched when master data has none or the array for the active tab is
                // empty; IsConnecting keeps Hide from closing the window until ShopListSuccess or
                // ShopListFail clears it.
                APIAgent.Instance.Access(APIAccessId.ID.SHOP_GET_LIST, this, "ShopListSuccess", "ShopListFail");
            }
            else
            {
                // When cached data exists but fails IsShopPurchaseOK, the list is requested again
                // without raising IsConnecting; ShopListSuccess then shows the shop-stop alert if
                // the refreshed data still fails the check.
                if( IsShopPurchaseOK() == false ){
                    APIAgent.Instance.Access(APIAccessId.ID.SHOP_GET_LIST, this, "ShopListSuccess", "ShopListFail");
                    return ;
                }

                // 　購入データが存在する場合は設定
                FinializeUI();
            }
        }
    }

    /// <summary>
    /// 枠の切り替え
    /// </summary>
    private void SwitchBorder(){
        // Each branch activates NormalBorder and hides InviteBorder, so the invite border stays
        // off for every type whether or not the feature is available.
        if( !masterDataManager.Instance.isFriendInviteAvailable() )
        {
            NormalBorder.SetActive(true);
            InviteBorder.SetActive(false);
            return ;
        }

        if( QuickType == QUICKTYPE.GACHA || QuickType == QUICKTYPE.ARTIFACT_GACHA )
        {
            NormalBorder.SetActive(true);
            InviteBorder.SetActive(false);
        } else {
            NormalBorder.SetActive(true);
            InviteBorder.SetActive(false);
        }
    }

    /// <summary>
    /// 取得できた場合
    /// </summary>
    private void ShopListSuccess(){
        IsConnecting = false;

        // The refreshed list is checked again; a stopped shop replaces the purchase screen with an
        // alert whose OK button closes the window.
        if( IsShopPurchaseOK() == false ){
            // ショップ停止
            HideAndShowShopStopAlert();
            return ;
        }
        // 　購入データが存在する場合は設定
        FinializeUI();
    }

    /// <summary>
    /// 取得できなかった場合
    /// </summary>
    private void ShopListFail(){
        IsConnecting = false;

        // Clearing the invite flag keeps OnFinal from opening the invite popup after a failed
        // load; Hide below also runs CancelCB, since no success was recorded.
        m_displayInviteDialog = false;

        //　ウィンドウ閉じる
        Hide();
    }

    /// <summary>
    /// 終了
    /// </summary>
    public override void Hide()
    {
        // Close requests that arrive during a request are dropped, not deferred, so the caller
        // gets neither callback from this attempt.
        if( IsConnecting == true )
        {
            return ;
        }
        // 終了時処理
        if ( CancelCB != null && ! IsSuccessCalled )
        {
            CancelCB();
        }

        base.Hide();
    }

    /// <summary>
    /// 購入画面の種類に応じたUI構築
    /// </summary>
    private void FinializeUI(){
        // Keeps a reference to the master shop data; every Show method and the purchase path index
        // into it with m_MatchIndex.
        m_shopData = masterDataManager.Instance.shopData;

        // 購入画面の種類によって処理を分ける
        switch(QuickType){
            case QUICKTYPE.CRYSTAL:
                // クリスタル
                ShowCrystalUI();
                break;

            case QUICKTYPE.MANA:
                // マナ
                ShowManaUI();
                break;

            case QUICKTYPE.GACHA:
                // ガチャ
                ShowGachaUI();
                break;

            case QUICKTYPE.GACHA_MERCHANT:
            case QUICKTYPE.CRYSTAL_MERCHANT:
                ShowGachaMerchantUI();
                break;

            case QUICKTYPE.ELEMENTAL_CARD:
                ShowElementalCardUI();
                break;
            // カード購入画面
            case QUICKTYPE.CARD_BUY:
                ShowCardBuyUI();
                break;

            case QUICKTYPE.ARTIFACT_GACHA:
                ShowArtifactGachaUI();
                break;
        }

        // Set even when no product matched, so BuyCrystal still depends on its own m_MatchIndex
        // check.
        m_buildUICompFlg = true ;
    }

    //===================================================================================
    // 画面構築
    //==================================================================================
    /// <summary>
    /// 停止判断
    /// </summary>
    /// <returns>
    /// true    ショップアイテム購入可
    /// false   ショップアイテム購入不可
    /// </returns>
    private bool IsShopPurchaseOK()
    {
        // クリスタル＆ゲームマネー
        bool IsBuyChkCrystal = true ;
        // Returns true only when the active tab's array has items, none of its crystal items fails
        // IsSellable(true) and none of its game-money items fails IsExchangable(true); other item
        // types are ignored. A null array leaves both flags true, while an empty one makes the
        // result false.
        bool IsBuyChkMoney  = true ;

        ShopBothUserData[] sData = null ;
        if( m_tabType == ShopData.SHOP_TAB_TYPE.RECOMMEND )
        {
            sData = masterDataManager.Instance.shopData.shopRecommendUserDataArray ;

            if( sData != null )
            {
                if( sData.Length == 0 )
                {
                    IsBuyChkCrystal = false ;
                    IsBuyChkMoney = false ;
                }else{
                    foreach (ShopBothUserData item in sData)
                    {
                        if ( item.DataType == ShopBothUserData.DATA_TYPE.TYPE_CRYSTAL )    // モンスターオーブ
                        {
                            if (item.IsSellable(true) == false)
                            {
                                IsBuyChkCrystal = false;
                            }
                        }
                        else if (item.DataType == ShopBothUserData.DATA_TYPE.TYPE_GAMEMONEY)    //　ゲームマネー
                        {
                            if (item.IsExchangable(true) == false)
                            {
                                IsBuyChkMoney = false;
                            }
                        }
                    }
                }
            }
        }else{
            sData = masterDataManager.Instance.shopData.shopDefaultUserDataArray ;

            if( sData != null )
            {
                if( sData.Length == 0 )
                {
                    IsBuyChkCrystal = false ;
                    IsBuyChkMoney = false ;
                }else{
                    foreach (ShopBothUserData item in sData)
                    {
                        if ( item.DataType == ShopBothUserData.DATA_TYPE.TYPE_CRYSTAL )    // モンスターオーブ
                        {
                            if (item.IsSellable(true) == false)
                            {
                                IsBuyChkCrystal = false;
                            }
                        }
                        else if (item.DataType == ShopBothUserData.DATA_TYPE.TYPE_GAMEMONEY)    //　ゲームマネー
                        {
                            if (item.IsExchangable(true) == false)
                            {
                                IsBuyChkMoney = false;
                            }
                        }
                    }
                }
            }
        }

        // For example, one sellable crystal item plus one non-exchangeable game-money item gives
        // true && false, so the shop counts as stopped.
        return IsBuyChkCrystal && IsBuyChkMoney ;
    }

    /// <summary>
    /// ショップ購入不可アラートをだし、OKで元に戻す
    /// </summary>
    private void HideAndShowShopStopAlert()
    {
        // フレンド招待ダイアログは非表示にする
        m_displayInviteDialog = false;

        // The invite flag is cleared first so the window closes without the invite popup; the
        // modal's callback calls Hide, which also runs CancelCB.
        Dictionary<string, object> data = new Dictionary<string, object>();
        
        data.Add("Title", UIManager.LocalizeTitleKey("SHOP_PURCHASE_STOP", "ショップ閉鎖") );
        data.Add("Message", UIManager.LocalizeKey("SHOP_PURCHASE_STOP", "ただいまSHOP機能を停止しております") );
        UIManager.ShowModal(
            "ModalMessage", 
            data, 
            (Dictionary<string, object> param) => {
                Hide();
            }
        );
    }

    /// <summary>
    /// クリスタル系
    /// </summary>
    private void ShowCrystalUI(){
        // 適切な場所にマッチさせる
        MakeMatchID();

        // When no product matched, the crystal and topaz containers stay hidden and the screen
        // shows only its static parts.
        if( m_MatchIndex >= 0 ){
            // 外部ウィンドウ（ポイント広告）との整合性を考えるとクリスタル個数から購入する方がよい
            string PriceStr = string.Empty ;
            // The displayed crystal count comes from the matched product rather than the requested
            // amount, so m_NeedCrystal is overwritten here.
            if( m_tabType == ShopData.SHOP_TAB_TYPE.RECOMMEND )
            {
                PriceStr = m_shopData.shopRecommendUserDataArray[m_MatchIndex].Price ;    // 価格

                // クリスタル数設定
                m_NeedCrystal = m_shopData.shopRecommendUserDataArray[m_MatchIndex].ItemNum ;
            }else{
                PriceStr = m_shopData.shopDefaultUserDataArray[m_MatchIndex].Price ;    // 価格

                // クリスタル数設定
                m_NeedCrystal = m_shopData.shopDefaultUserDataArray[m_MatchIndex].ItemNum ;
            }

            // 必要なクリスタル数
            CrystalAmountLabel.text = m_NeedCrystal.ToString();

            // 金額
            string PriceN = UIUtil.GetNumberFromString(PriceStr);
            // The digits pulled from the price string are checked via ListPartShop.GetPrice; a
            // result of zero or less shows a fixed error text instead of the number.
            float buyPrice = ListPartShop.GetPrice(PriceN, 1);
            if (buyPrice <= 0.0f)
            {
                PriceN = "エラー";
            }
            CurrencyAmountLabel.text = PriceN;

            UIUtil.SetActive(this.CrystalContainer, true);

            // クリスタルと一緒にトパーズが渡される商品の場合
            AssetData data = GetTopazData();
            // A positive bundled topaz amount shows its count and item texture; otherwise the
            // topaz container stays hidden and the crystal container moves to a fixed local
            // position to fill the gap.
            if( data != null && data.AssetNum > 0 ){
                UIUtil.SetActive(this.TopazContainer,   true);

                TopazAmountLabel.text = data.AssetNum.ToString();
                AssetManager.SetItemTexture(data.AssetValue, TopazTexture);

            }else{
                UIUtil.SetActive(this.TopazContainer,   false);

                // トパーズがない場合はクリスタルの位置を調整
                CrystalContainer.transform.localPosition = new Vector3(140f, 0 ,0f);
            }
        }
    }

    /// <summary>
    /// マナ系
    /// </summary>
    private void ShowManaUI(){
        // クリスタル不足テキスト
        LackCrystalDescriptionForMana.text = string.Format(LackCrystalDescriptionForMana.text, (string.Format("{0:n0}", m_NeedCrystal)) );

        // 適切な場所にマッチさせる
        MakeMatchID();

        // The description and confirm labels use their own serialized text as format templates
        // with {0} and {1} placeholders; the amounts and price below are filled only when a
        // product matched.
        if( m_MatchIndex >= 0 ){
            int Crystal = 0;
            if( m_tabType == ShopData.SHOP_TAB_TYPE.RECOMMEND )
            {
                // '購入必要クリスタル数
                Crystal = m_shopData.shopRecommendUserDataArray[m_MatchIndex].ItemNum ;
            }else{
                // '購入必要クリスタル数
                Crystal = m_shopData.shopDefaultUserDataArray[m_MatchIndex].ItemNum ;
            }

            // クリスタルの数
            LackCrystalAmountForMana.text = Crystal.ToString() + string.Empty;

            // マナの数
            ExchangeManaAmountForMana.text = string.Format("{0:n0}", AccquireMana);

            // 金額
            string PriceStr = string.Empty ;
            if( m_tabType == ShopData.SHOP_TAB_TYPE.RECOMMEND )
            {
                PriceStr = m_shopData.shopRecommendUserDataArray[m_MatchIndex].Price ;    // 価格
            }else{
                PriceStr = m_shopData.shopDefaultUserDataArray[m_MatchIndex].Price ;    // 価格
            }
            // Only the digits from the price string are shown here, without the GetPrice check
            // used on the crystal screen.
            CurrencyAmountForMana.text = UIUtil.GetNumberFromString(PriceStr);

            // 確認テキスト
            ConfirmLabelForMana.text = string.Format(ConfirmLabelForMana.text, (string.Format("{0:n0}", Crystal)), (string.Format("{0:n0}", AccquireMana)) );
        }
    }

    /// <summary>
    /// ガチャ商人
    /// </summary>
    private void ShowGachaMerchantUI(){

        // 適切な場所にマッチさせる
        MakeMatchID();

        // Re-enables the buy button that InitDataByType greyed out, since a purchasable product
        // now exists for BuyCrystal.
        if( m_MatchIndex >= 0 ){
            // ボタンを有効化
            gachaMerchantBuyButtonSprite.color = Util.convertColor(255, 255, 255, 255);
            gachaMerchantBuyButtonLabel.color = Util.convertColor(255, 255, 255, 255) ;
            gachaMerchantBuyButtonCollider.enabled = true ;
        }
    }


    /// <summary>
    /// ガチャ
    /// </summary>
    private void ShowGachaUI(){
        // ガチャタイプ
        if( GachaIndex > 0 ){
            // Any positive GachaIndex goes straight to the third title texts without looking the
            // gacha up.
            GachaTypeLabel.textKey = "QUICKBUY_SUMMON_TITLE3";
            GachaTypeLabel.text = UIManager.LocalizeKey(GachaTypeLabel.textKey, string.Empty);

            PrizeDescriptionForGacha.textKey = "QUICKBUY_SUBTITLE3";
            PrizeDescriptionForGacha.text = UIManager.LocalizeKey(PrizeDescriptionForGacha.textKey, string.Empty);

        }else{
            // For zero or negative indices the gacha list decides: a Nomal or NormalFree entry
            // gets the first title texts, -1 blanks both labels, and anything else, including an
            // index missing from the list, gets the third texts.
            if( masterDataManager.Instance.gachaData.gachaLists.ContainsKey(GachaIndex) ){
                if( masterDataManager.Instance.gachaData.gachaLists[GachaIndex].GachaType == GachaData.GachaCategory.Nomal
                          || masterDataManager.Instance.gachaData.gachaLists[GachaIndex].GachaType == GachaData.GachaCategory.NormalFree ) {
                    GachaTypeLabel.textKey = "QUICKBUY_SUMMON_TITLE1";
                    GachaTypeLabel.text = UIManager.LocalizeKey(GachaTypeLabel.textKey, string.Empty);

                    PrizeDescriptionForGacha.textKey = "QUICKBUY_SUBTITLE1";
                    PrizeDescriptionForGacha.text = UIManager.LocalizeKey(PrizeDescriptionForGacha.textKey, string.Empty);
                }else{
                    if( GachaIndex == -1 ){
                        // 種類がない場合がある。
                        GachaTypeLabel.text = string.Empty;
                        PrizeDescriptionForGacha.text = string.Empty;
                    }else{
                        GachaTypeLabel.textKey = "QUICKBUY_SUMMON_TITLE3";
                        GachaTypeLabel.text = UIManager.LocalizeKey(GachaTypeLabel.textKey, string.Empty);

                        PrizeDescriptionForGacha.textKey = "QUICKBUY_SUBTITLE3";
                        PrizeDescriptionForGacha.text = UIManager.LocalizeKey(PrizeDescriptionForGacha.textKey, string.Empty);
                    }
                }
            } else {
                // 種類がない場合がある。
                if( GachaIndex == -1 ){
                    GachaTypeLabel.text = string.Empty;
                    PrizeDescriptionForGacha.text = string.Empty;
                }else{
                    GachaTypeLabel.textKey = "QUICKBUY_SUMMON_TITLE3";
                    GachaTypeLabel.text = UIManager.LocalizeKey(GachaTypeLabel.textKey, string.Empty);

                    PrizeDescriptionForGacha.textKey = "QUICKBUY_SUBTITLE3";
                    PrizeDescriptionForGacha.text = UIManager.LocalizeKey(PrizeDescriptionForGacha.textKey, string.Empty);
                }
            }
        }

        ShowGachaUICommon();
    }

    private void ShowArtifactGachaUI() {
        // The afGachaData entry must be supplied in the init data for this type, since its
        // Description is read directly.
        ArtifactGachaData artifactGachaData = UIUtil.GetData<ArtifactGachaData>( m_data, "afGachaData", null ) ;

        // ガチャタイプ
        GachaTypeLabel.textKey = "QUICKBUY_SUMMON_TITLE3";
        GachaTypeLabel.text = UIManager.LocalizeKey(GachaTypeLabel.textKey, string.Empty);

        PrizeDescriptionForGacha.text = artifactGachaData.Description;

        ShowGachaUICommon();
    }

    private void ShowGachaUICommon() {
        // マナが足りません テキストとガチャで不足
        int NeedMana = NecessaryMana ;
        // The shortfall line formats the localized QUICKBUY_REQUIRED text with the required mana
        // using thousands separators.
        LackManaDescriptionForGacha.text = string.Format(UIManager.LocalizeKey("QUICKBUY_REQUIRED"), (string.Format("{0:n0}", NeedMana)) );

        int Exchange = 1;
        // Mana per crystal comes from CRYSTAL_RATE when it is positive and otherwise falls back to
        // 1000, so the division below never divides by zero.
        if( masterDataManager.Instance.CRYSTAL_RATE > 0 )
        {
            Exchange = masterDataManager.Instance.CRYSTAL_RATE ;
        }else{
            Exchange = 1000 ;
        }

        // 必要なクリスタル数の計算
        int NeedCrystalNum = NeedMana / Exchange ;
        NeedCrystalNum += (NeedMana % Exchange) > 0 ? 1 : 0 ;
        m_NeedCrystal = NeedCrystalNum ;

        Debug.LogWarning("NeedMana : " + NeedMana + "  ExchangeRate: " + Exchange + "  DivisionResult: " + NeedCrystalNum );

        // 適切な場所にマッチさせる
        MakeMatchID();
        // 適切なクリスタルに対しマナを確定する 2014.12.17
        int matchCryID = MakeMatchIDForMana( this.m_NeedCrystal ) ;

        // With no product, the mana, crystal and price labels keep their serialized text and
        // IsGachaMode stays false.
        if( matchCryID < 0 ){
            return ;
        }
        // The mana-based choice replaces whatever MakeMatchID found, so the purchase later uses
        // this product.
        m_MatchIndex = matchCryID ;

        // 購入の場合
        int AccquireMana = 0;
        // Taken from the matched product's PriceExchange, the same field MakeMatchIDForMana
        // compared with the crystal need, and shown as the crystal count.
        int exchangeMana = 0;
        string Pricetr = string.Empty ;
        if( m_tabType == ShopData.SHOP_TAB_TYPE.RECOMMEND )
        {
            AccquireMana = m_shopData.shopRecommendUserDataArray[matchCryID].GameMoneyNum ;
            exchangeMana = m_shopData.shopRecommendUserDataArray[matchCryID].PriceExchange ;    // ガチャ用購入価格

            Pricetr = m_shopData.shopRecommendUserDataArray[m_MatchIndex].Price ;    // 価格
        }else{
            AccquireMana = m_shopData.shopDefaultUserDataArray[matchCryID].GameMoneyNum ;
            exchangeMana = m_shopData.shopDefaultUserDataArray[matchCryID].PriceExchange ;    // ガチャ用購入価格

            Pricetr = m_shopData.shopDefaultUserDataArray[m_MatchIndex].Price ;    // 価格
        }


        // マナ数
        this.ExchangeManaAmountForGacha.text = string.Format("{0:n0}", AccquireMana);

        // クリスタル数
        this.LackCrystalAmountForGacha.text = exchangeMana + string.Empty;

        // 金額
        this.CurrencyAmountForGacha.text = UIUtil.GetNumberFromString(Pricetr);

        // 確認テキスト
        this.ConfirmLabelForGacha.text = string.Format(UIManager.LocalizeKey("QUICKBUY_SUMMARY"), (string.Format("{0:n0}", exchangeMana)), (string.Format("{0:n0}", AccquireMana)) );

        // From now on, a reported success blocks further purchases and the shop button for this
        // window.
        IsGachaMode = true ;
    }

    /// <summary>
    /// 要素カード梱包販売
    /// </summary>
    private void ShowElementalCardUI(){
        // 適切な場所にマッチさせる
        MakeMatchID();

        // As on the merchant screen, the greyed-out buy button is re-enabled only once a product
        // matched.
        if( m_MatchIndex >= 0 ){
            // ボタンを有効化
            gachaMerchantBuyButtonSprite.color = Util.convertColor(255, 255, 255, 255);
            gachaMerchantBuyButtonLabel.color = Util.convertColor(255, 255, 255, 255) ;
            gachaMerchantBuyButtonCollider.enabled = true ;
        }
    }

    /// <summary>
    /// カード販売
    /// </summary>
    private void ShowCardBuyUI(){
        // 適切な場所にマッチさせる
        MakeMatchID();

        if( m_MatchIndex >= 0 )
        {
            ShopBothUserData shopUsrData = null ;
            if( m_tabType == ShopData.SHOP_TAB_TYPE.RECOMMEND )
            {
                shopUsrData = m_shopData.shopRecommendUserDataArray[m_MatchIndex];
            }else{
                shopUsrData = m_shopData.shopDefaultUserDataArray[m_MatchIndex];
            }

            // The child paths below must match the CARD_BUY layout's hierarchy, since each object
            // is found by name rather than by a serialized reference.
            GameObject wrapObj = Wrap[ (int)QUICKTYPE.CARD_BUY ];
            UILabel   _UILabel = wrapObj.transform.FindChild("Title_Card").GetComponent<UILabel>();
            GameObject _UIBox  = wrapObj.transform.FindChild("Itembox").gameObject;
            UILabel _TitelLabel = _UIBox.transform.FindChild("info/Title_Freepass").GetComponent<UILabel>();
            UILabel   _explanationLabel  = _UIBox.transform.FindChild("info/T_Freepass").GetComponent<UILabel>();
            GameObject _badgeIcon    = _UIBox.transform.FindChild("Badge_icon").gameObject;
            GameObject _limitedIcon  = _UIBox.transform.FindChild("limited_icon").gameObject;
            GameObject _ribbonIcon   = _UIBox.transform.FindChild("ribbon_icon").gameObject;
            UILabel   _deadLineLabel = wrapObj.transform.FindChild("T_Deadline").GetComponent<UILabel>();
            UILabel   _priceLabel = wrapObj.transform.FindChild("Price/T_Price").GetComponent<UILabel>();
            UILabel   _messageLabel = wrapObj.transform.FindChild("Msg/T_Message").GetComponent<UILabel>();
            // Price text is shown as stored, and the deadline label shows the product description.
            _priceLabel.text = shopUsrData.Price ;      //価格
            _deadLineLabel.text = shopUsrData.ProductDescription ;
            _UILabel.text = UIManager.LocalizeTitleKey("PURCHASE_CARD_BUY_MESSAGE");   // メッセージテキスト
            _badgeIcon.SetActive(true);
            _limitedIcon.SetActive(false);
            _ribbonIcon.SetActive(false);
            // Wraps SuccessCB so a successful card purchase first shows the acquired-item modal.
            CreateSuccessCallback();
        }
    }

    //===============================================================================================
    // 購入系
    //===============================================================================================
    /// <summary>
    /// 購入品IDを探してマッチングさせる
    /// </summary>
    private void MakeMatchID(){
        // Picks a product index into m_MatchIndex from the array for the active tab; a null array
        // yields -1.
        ShopBothUserData[] shopArray = null ;
        if( m_tabType == ShopData.SHOP_TAB_TYPE.RECOMMEND )
        {
            shopArray = m_shopData.shopRecommendUserDataArray;
        }else{
            shopArray = m_shopData.shopDefaultUserDataArray;
        }

        if( shopArray == null ){
            m_MatchIndex = -1;
            return ;
        }


        // m_NeedCrystal : 購入必要クリスタル数
        // m_shopPurchaseId : ショップ商品ID
        bool IsUseShopPurchaseId = ( m_shopPurchaseId > 0 ? (true):(false) );
        // With a purchase ID, the whole array is scanned. selectIdx takes the last item whose
        // ShopAssetId equals the ID, checked before the LimitCount skip, so limited items can
        // still be picked by ID. backupIdx takes the first unlimited item holding at least
        // m_NeedCrystal, unless IsShopPurchaseIdSearch is set. Example: ItemNum 1, 5, 10 with
        // LimitCount 1, 0, 0, need 5 and no ID match gives index 1.
        if( IsUseShopPurchaseId ) {
            int backupIdx = -1;
            int selectIdx = -1;

            for ( int iIdx=0; iIdx < shopArray.Length; iIdx++ ) {
                // 指定あり
                if ( shopArray[iIdx].ShopAssetId == m_shopPurchaseId ) {
                    selectIdx = iIdx;
                }
 
                // 制限があるなら以降の処理は必要ない
                if( shopArray[iIdx].LimitCount > 0 ){
                    continue ;
                }

                // 指定があり、こちらが優先されていて見つかっているなら処理必要ない
                // backupIdxはあくまで見つからなかったときのための保険
                if ( IsShopPurchaseIdSearch == false && backupIdx < 0 ) {
                    // クリスタルが足りる購入を対象とする (IdOrderプロパティでの昇順)
                    if ( shopArray[iIdx].ItemNum >= this.m_NeedCrystal ) {
                        backupIdx = iIdx;
                    }
                }
            }

            m_MatchIndex = selectIdx;
            if ( selectIdx < 0 ) {
                m_MatchIndex = backupIdx;
            }
        }else{
            // Without a purchase ID, the first item with no purchase limit and at least
            // m_NeedCrystal crystals wins; the array order therefore decides which of several
            // fitting products is offered.
            for( int iIdx=0; iIdx < shopArray.Length; iIdx++ ){
                // 制限があるなら以降の処理は必要ない
                if( shopArray[iIdx].LimitCount > 0 )
                {
                    continue ;
                }

                //　クリスタルが足りる購入を対象とする (IdOrderプロパティでの昇順)
                if( shopArray[iIdx].ItemNum >= m_NeedCrystal )
                {
                    m_MatchIndex = iIdx;
                    break ;
                }
            }
        }
    }

    /// <summary>
    /// 購入品IDを探してマッチングさせる(NG30_1097)
    /// </summary>
    /// <param name="Crystal">購入必要クリスタル数</param>
    private int MakeMatchIDForMana( int Crystal ){
        // Returns the first index whose PriceExchange is at least Crystal, ignoring purchase
        // limits. When none reaches it, key holds the last item's value, which is below Crystal,
        // so the last index is returned. Example: values 1, 5, 10 give index 1 for 3 crystals and
        // index 2 for 12. For an empty array Length-1 is -1, which the caller treats as no match.
        ShopBothUserData[] shopArray = null ;
        if( m_tabType == ShopData.SHOP_TAB_TYPE.RECOMMEND )
        {
            shopArray = m_shopData.shopRecommendUserDataArray;
        }else{
            shopArray = m_shopData.shopDefaultUserDataArray;
        }

        if( shopArray == null ){
            return -1;
        }

        // ソートされているので降順でもっていないものはない((IdOrderと同じ))
        // GameMoneyを最小限で買うものを売る
        int key = 0;
        for( int i = 0; i < shopArray.Length; i++ ){
            // 優先順位の小さい方から
            key = shopArray[i].PriceExchange;

            if( key >= Crystal ){
                return i ;
            }
        }

        // keyが購入っ数と等しい。購入が可能な最大のマナを返す
        if( Crystal >= key ){
            return shopArray.Length-1 ;
        }

        return -1;
    }


    /// <summary>
    /// ショップを開く
    /// </summary>
    public void OpenShopPopup(){
        // Blocked while a request is pending, and after a gacha purchase already succeeded in this
        // window.
        if( IsConnecting == true || ( IsGachaMode && IsSuccessCalled ) ){
            return ;
        }

        // A GoToShopCB supplied by the caller takes over the shop transition entirely; in that
        // branch the invite flag is left as it is.
        if( m_data.ContainsKey("GoToShopCB") && m_data["GoToShopCB"] != null )
        {
            Action setAction = (Action)m_data["GoToShopCB"];

            if( setAction != null )
            {
                setAction();
            }
        }else{
            // Gacha types open the mana shop with the mana still needed; every other type opens
            // the crystal shop with m_NeedCrystal. CancelCB goes along so the shop can report the
            // cancel.
            if( QuickType == QUICKTYPE.GACHA || QuickType == QUICKTYPE.ARTIFACT_GACHA )
            {
                bool IsDisplayInvite = m_displayInviteDialog;
                int showTotalManaInCrystal = this.NecessaryMana ;
                ShopManager.OpenShop(PopupShop.SHOP_LIST_TYPE.MANASHOP, false, null, CancelCB, null, false, IsDisplayInvite, ShopManager.FromWhrere.NONE, showTotalManaInCrystal ) ;
                //アイズちゃん召喚のためNG30からShopManagerが多段構造になったのでアイズちゃん周りを整理しました

            }else{
                bool IsDisplayInvite = m_displayInviteDialog;
                int showTotalCrystal = this.m_NeedCrystal ;
                ShopManager.OpenShop(PopupShop.SHOP_LIST_TYPE.CRYSTALSHOP, false, null, CancelCB, null, false, IsDisplayInvite, ShopManager.FromWhrere.NONE, showTotalCrystal ) ;
                //アイズちゃん召喚のためNG30からShopManagerが多段構造になったのでアイズちゃん周りを整理しました
            }
            // フレンド招待ダイアログの表示フラグをリセットする
            m_displayInviteDialog = false;
        }

        // base.Hide skips this class's Hide, so CancelCB is not run here; it was handed to the
        // shop instead, except in the GoToShopCB branch.
        base.Hide();
    }

    /// <summary>
    /// クリスタル購入
    /// </summary>
    public void BuyCrystal(){
        // Taps are ignored until FinializeUI has finished and a product matched.
        if( !m_buildUICompFlg || m_MatchIndex < 0 )
        {
            return ;
        }

        // 年齢確認が取れてなかったら、年齢確認ダイアログへ
        if (!PlayerPrefs.GetString("AgeConfirm").Equals("COMPLETE")) {
            // Unless the AgeConfirm preference equals COMPLETE, the age-confirmation modal opens
            // first; the purchase continues only if its result contains AgeConfirmed, and
            // otherwise nothing happens.
            UIManager.ShowModal(
                "PopupShopAgeConfirm", 
                null,
                (Dictionary<string, object> dict) => {
                    if (dict.ContainsKey("AgeConfirmed"))
                    {
                        // 年齢確認完了
                        Confirm_BuyCrystal();
                    } else {
                        // 年齢確認放棄
                    }
                }
            );
        } else {
            Confirm_BuyCrystal();
        }
    }

    /// <summary>
    /// Reached from BuyCrystal, possibly through the age modal's callback, so the connecting and
    /// gacha-success guard is checked again here.
    /// </summary>
    public void Confirm_BuyCrystal(){
        if( IsConnecting == true || ( IsGachaMode && IsSuccessCalled ) ){
            return ;
        }

        // 購入処理
        CheckReserveAccess();
        // Raised right after the reserve request is issued; from then on Hide and further taps are
        // ignored until a purchase callback clears it.
        IsConnecting = true;

    }


    /// <summary>
    /// 購入前の予約購入状態の通信
    /// </summary>
    private void CheckReserveAccess()
    {
        // Reports reserve status before the store purchase: the reserved item ID with one status
        // when a reservation exists, or item ID 0 with another. Either way success continues in
        // SetAccessPurchase, and failure goes to Cancel, which clears IsConnecting.
        if( m_reserveFlag )
        {
            APIAccessParameter param = new APIAccessParameter();
            param.m_reserveItemId = m_reserveItemId ;
            param.m_reserveStatus = 2 ;

            APIAgent.Instance.Access(APIAccessId.ID.SHOP_RESERVE_ITEM
                         , this, "SetAccessPurchase", "Cancel", param ) ;
        }else{
            APIAccessParameter param = new APIAccessParameter();
            param.m_reserveItemId = 0 ;
            param.m_reserveStatus = 3 ;

            APIAgent.Instance.Access(APIAccessId.ID.SHOP_RESERVE_ITEM
                         , this, "SetAccessPurchase", "Cancel", param ) ;
        }
    }

    /// <summary>
    /// 予約購入有効向けの通信
    /// </summary>
    private void SetAccessPurchase()
    {
        // ガチャ復帰用の情報を保存
        if( m_reserveFlag && m_gachaResumeFlag )
        {
            // Gacha theme and resume marker are written to local save data before the store
            // purchase starts, and only when both reserve and resume flags are set.
            LocalQuestMgr.Add_OtherSaveData(
                                "GachaThemeId",
                                 m_gachaResumeThemeId,
                                 false
                                ) ;

            LocalQuestMgr.Add_OtherSaveData(
                                "GachaResult",
                                "Resume",
                                true
                                ) ;

            LocalQuestMgr.Save_OhterFileData();
        }

        // 適切な場所にマッチさせる
        ShopBothUserData sData = null ;
        // Uses m_MatchIndex unchecked. BuyCrystal blocks buying until FinializeUI has run and a
        // match was found.
        if( m_tabType == ShopData.SHOP_TAB_TYPE.RECOMMEND )
        {
            sData = m_shopData.shopRecommendUserDataArray[m_MatchIndex];
        }else{
            sData = m_shopData.shopDefaultUserDataArray[m_MatchIndex];
        }

        // Sellability is checked again just before paying; a product that can no longer be sold
        // ends the attempt and closes the window, which also runs CancelCB.
        if( !sData.IsSellable(true) ){
            IsConnecting = false;
            Hide();
            return ;
        }

        // クリスタル購入
        int ShopId = sData.ShopAssetId;

        // The store product ID is looked up from the product's ShopAssetId; PurchaseManager
        // reports back by method name to Success, FailedReserveAccess or CancelReserveAccess.
        string ShopProductId = masterDataManager.Instance.getShopProductId(ShopId).ToString();
        Singleton<PurchaseManager>.Instance.Purchase(ShopProductId, this, "Success", "FailedReserveAccess", "CancelReserveAccess" ) ;
    }

    /// <summary>
    /// 購入失敗した場合のアクセス失敗
    /// </summary>
    private void FailedReserveAccess()
    {
        // With a reservation, the failure status is reported first, and Fail runs only after the
        // server accepts that report; this method is named as that request's own failure handler.
        if( m_reserveFlag )
        {
            APIAccessParameter param = new APIAccessParameter();
            param.m_reserveItemId = m_reserveItemId ;
            param.m_reserveStatus = 4 ;

            APIAgent.Instance.Access(APIAccessId.ID.SHOP_RESERVE_ITEM
                         , this, "Fail", "FailedReserveAccess", param ) ;
        }else{
            Fail();
        }
    }

    /// <summary>
    /// 購入キャンセルした場合のアクセス失敗
    /// </summary>
    private void CancelReserveAccess()
    {
        // A cancelled store purchase removes the gacha-resume files saved in SetAccessPurchase, so
        // a later launch finds no resume marker.
        if( m_gachaResumeFlag )
        {
            // 購入失敗、キャンセル時は、ガチャ復帰ファイルを削除
            LocalQuestMgr.DeleteOtherDataFile();
            LocalQuestMgr.DeleteFileByName("GachaResult");
        }

        // The reserve status sent depends on the server-side isNewBargainCanceler flag; Cancel
        // runs only after the server accepts the report.
        if( m_reserveFlag )
        {
            APIAccessParameter param = new APIAccessParameter();
            param.m_reserveItemId = m_reserveItemId ;

            // サーバサイドの値次第でBargainの書き換え
            if( masterDataManager.Instance.isNewBargainCanceler )
            {
                param.m_reserveStatus = 5 ;
            }
            else
            {
                param.m_reserveStatus = 3 ;
            }
            APIAgent.Instance.Access(APIAccessId.ID.SHOP_RESERVE_ITEM
                         , this, "Cancel", "CancelReserveAccess", param ) ;
        }else{
            Cancel();
        }
    }


    /// <summary>
    /// 購入成功
    /// </summary>
    private void Success()
    {
        // トパーズ取得があるか
        AssetData data = GetTopazData();
        // Item data is refreshed only when topaz is enabled and the matched product bundles a
        // non-zero topaz amount; otherwise success is reported at once.
        if( !masterDataManager.Instance.IsUseTopaz || data == null || data.AssetNum == 0 ){
            _ItemSuccess();
        }else{
            APIAgent.Instance.Access(APIAccessId.ID.GET_USER_ITEM_DATA, this, "_ItemSuccess", "_ItemFail");
        }
    }
    /// <summary>
    /// A failed item-data refresh goes back through Success, which issues the same request again.
    /// </summary>
    private void _ItemFail()
    {
        Success();
    }

    /// <summary>
    /// With a SuccessCB the coroutine reports success and closes the window. Without one, only
    /// IsConnecting is cleared and the window stays open.
    /// </summary>
    private void _ItemSuccess()
    {
        Debug.LogWarning("PopupQuickBuy - Sucess()");

        // フレンド招待ダイアログの表示フラグをリセットする
        m_displayInviteDialog = false;

        if ( SuccessCB != null )
        {
            StartCoroutine(this.WaitAndCallSuccess());
        }else{
            IsConnecting = false;
        }
    }

    /// <summary>
    /// トパーズ購入処理
    /// </summary>
    /// <returns></returns>
    private AssetData GetTopazData(){
        // Returns null when topaz is disabled or no product matched; otherwise asks the matched
        // product for its bundled ITEM-category asset with the fixed value 50.
        if( !masterDataManager.Instance.IsUseTopaz ){
            return null;
        }

        if( m_MatchIndex < 0 ){
            return null;
        }
        AssetData topazData = null;

        // クリスタルと一緒にトパーズが渡される商品の場合
        if( m_tabType == ShopData.SHOP_TAB_TYPE.RECOMMEND )
        {
            topazData = m_shopData.shopRecommendUserDataArray[m_MatchIndex].GetAssetItemData(AssetData.CATEGORY.ITEM, 50);
        }else{
            topazData = m_shopData.shopDefaultUserDataArray[m_MatchIndex].GetAssetItemData(AssetData.CATEGORY.ITEM, 50);
        }

        return topazData;
    }


    /// <summary>
    /// Waits two end-of-frame steps plus 0.15 seconds before notifying. IsConnecting is cleared
    /// first, because Hide at the end would otherwise return without closing. SuccessCB is nulled
    /// after its one call, and IsSuccessCalled keeps Hide from also firing CancelCB.
    /// </summary>
    private IEnumerator WaitAndCallSuccess()
    {
        for(int i=0;i<2;i++)
        {
            yield return new WaitForEndOfFrame();
        }

        yield return new WaitForSeconds(0.15f);

        IsConnecting = false;
        SuccessCB();
        SuccessCB = null;

        IsSuccessCalled = true;

        Hide();
    }


    /// <summary>
    /// 購入キャンセル
    /// </summary>
    private void Cancel()
    {
        // Only the connecting state is cleared, so the popup stays open and the user can try again
        // or close it.
        Debug.LogWarning("PopupQuickBuy - Cancel()");

        IsConnecting = false;
    }

    /// <summary>
    /// 購入失敗
    /// </summary>
    private void Fail()
    {
        // Besides ending the connecting state, the invite flag is cleared so a failed purchase is
        // not followed by the invite popup when the window closes.
        Debug.LogWarning("PopupQuickBuy - Fail()");

        // フレンド招待ダイアログの表示フラグをリセットする
        m_displayInviteDialog = false;

        IsConnecting = false;
    }


    /// <summary>
    /// 招待ボタン
    /// </summary>
    public void OpenFriendInvite()
    {
        // ユーザーが同意しているかのチェック
        if( masterDataManager.Instance.isFriendInviteAvailable() )
        {
            // The invite popup opens only while the feature is available; otherwise the tap does
            // nothing.
            UIManager.ShowModal("PopupInvite");
        }
    }

    /// <summary>
    /// 成功時のコールバック作成
    /// </summary>
    private void CreateSuccessCallback()
    {
        // For CARD_BUY, SuccessCB is replaced by a wrapper that captures the current callback and
        // the matched product. When run, it shows ModalAssetItemGet with the category and value of
        // the product's first item, which requires itemList to be non-empty, and fires the
        // captured callback only after that modal closes.
        if( this.QuickType == QUICKTYPE.CARD_BUY ){
            // 適切な場所にマッチさせる
            ShopBothUserData itemData = null ;
            if( m_tabType == ShopData.SHOP_TAB_TYPE.RECOMMEND )
            {
                itemData = m_shopData.shopRecommendUserDataArray[m_MatchIndex];
            }else{
                itemData = m_shopData.shopDefaultUserDataArray[m_MatchIndex];
            }

            // 現状の SuccessCB を登録
            var captureSuccessCB = this.SuccessCB ;

            // Because the wrapper is assigned to SuccessCB, WaitAndCallSuccess runs it in place of
            // the caller's callback, which is reached only through the modal's close.
            this.SuccessCB = () => {
                // 取得演出後
                Dictionary<string, object> data = new Dictionary<string, object>();

                data.Add( "asset_category_id" , (int)( itemData.itemList[ 0 ].AssetCategoryId ) ) ;
                data.Add( "asset_value" , itemData.itemList[ 0 ].AssetValue ) ;

                UIManager.ShowModal( "ModalAssetItemGet" , 
                                     data , 
                                     (Dictionary<string, object> x) =>
                       {
                           // 登録していたコールバックを発火
                           if( captureSuccessCB != null ){
                               captureSuccessCB() ;
                           }
                       } ) ;
            } ;
        }
    }
}
