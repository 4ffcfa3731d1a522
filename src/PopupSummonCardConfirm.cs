/*
 * Shows a confirmation popup that either buys a card product with real money or exchanges crystals
 * for a shop item; the "isExchange" flag passed to Initialize chooses which. Initialize reads its
 * inputs from the data dictionary and fills one of two layouts. OnPurchase starts the flow. The
 * API and purchase callbacks are named by string, so CbCheckSuccess, ExchangeOK, ShowGetAnim,
 * ShowExchangeResult and ExchangeFail link the steps and must keep those names. isLock is set when
 * a flow starts and is cleared on failure, on the crystal-shortage path and in ResultCallBack.
 * When a ShopBothUserData is passed, it supplies each value that is shared with the purchase or
 * exchange data.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class PopupSummonCardConfirm : UIWindow
{
    /// <summary>
    /// Seconds that both buttons stay disabled after the popup opens. The default is -1, and any
    /// value at or below zero skips the lock.
    /// </summary>
    private float m_buttonLockTime = -1;

    [SerializeField]
    private UITexture m_image;
    [SerializeField]
    private GameObject m_cautionTitle;
    [SerializeField]
    private UILabel m_longDiscription;
    [SerializeField]
    private UILabel m_price;
    [SerializeField]
    private GameObject m_textGold;
    [SerializeField]
    private GameObject m_textSilver;
    [SerializeField]
    private GameObject m_buttonYes;
    [SerializeField]
    private GameObject m_buttonNo;

    [SerializeField]
    private UILabel m_textBuyMessage;
    [SerializeField]
    private GameObject m_priceObj;
    [SerializeField]
    private UILabel m_priceTxt;
    [SerializeField]
    private GameObject m_detailObj;
    [SerializeField]
    private ScrollViewSystem m_scrollView;
    [SerializeField]
    private UIPanel m_scrollBarPanel;
    [SerializeField]
    private UIPanel Panel;
    [SerializeField]
    private UILabel m_exchangeDiscription;

    [SerializeField]
    private UIWidget m_widget;

    [SerializeField]
    private UILabel TW_ExchangeCautionTitle;


    //念のためプロダクトID保持させておく
    private ShopStarPieceUserData m_PurchaseData;
    /// <summary>
    /// True while a purchase or exchange is in progress. Hide, OnPurchase and OnTapPackDetail
    /// return early while it is set, so the popup cannot be closed or started twice.
    /// </summary>
    private bool isLock;
    private Header m_header;
    /// <summary>
    /// Looked up only in the purchase layout. ShowGetAnim reads it, so that path depends on
    /// Initialize having taken the non-exchange branch.
    /// </summary>
    private UserBonusItem m_bonusItem;
    /// <summary>
    /// The shop popup passed in as "popupShop". It may be null, so every use is null-checked.
    /// </summary>
    private PopupShop m_shop;
    /// <summary>
    /// StarPiece total recorded just before the store purchase starts. ShowCrystalResult subtracts
    /// it from the total after the purchase, so 100 before and 160 after gives 60.
    /// </summary>
    private int m_purchaseBeforeTotal = 0;
    private bool m_isExchange = false;
    private ShopExchangeUserData m_ExchangeData;

    /// <summary>
    /// When set, m_ShopBothData supplies the price, product id, cost, notes, images, asset id and
    /// item list in place of m_PurchaseData or m_ExchangeData.
    /// </summary>
    private bool m_isBothData = false;
    private ShopBothUserData m_ShopBothData;
    /// <summary>
    /// Copied from shopData in ShowExchangeResult. ShowExchangeItem takes the next weapon or
    /// artifact reward from it, and a null value makes those items use the generic popup.
    /// </summary>
    public ExtraRewardOverall exchangeExtraRewardOverall;

    /// <summary>
    /// Marks an exchange of a party pack. It changes the image source, the list that is refreshed,
    /// the result animation and the final step, which opens deck editing.
    /// </summary>
    private bool m_isPartySet = false;
    /// <summary>
    /// Only passed through to the party-set item popup.
    /// </summary>
    private bool m_isTrialSet = false;

    public override void Hide()
    {
        if (isLock == true) return;  // ポップアップを遷移させない時は閉じさせない

        base.Hide();
    }

    /// <summary>
    /// 初期化処理
    /// </summary>
    /// <param name="data"> UIManagerから渡される汎用データ </param>
    /// <param name="cb">遷移指定関数（処理後に実行する遷移クラス）</param>
    public override void Initialize(Dictionary<string, object> data, Action<Dictionary<string, object>> cb)
    {
        base.Initialize(data, cb);

        // Reset here; CbCheckSuccess records the real total before the store purchase starts.
        m_purchaseBeforeTotal = 0;

        m_shop = UIUtil.GetData<PopupShop>(data, "popupShop");
        m_PurchaseData = UIUtil.GetData<ShopStarPieceUserData>(data, "purchaseItem");
        // A missing key gives -1, which leaves the buttons unlocked.
        m_buttonLockTime = UIUtil.GetData<float>(data, "buttonLockTime", -1f);
        m_isExchange = UIUtil.GetData<bool>(data, "isExchange", false);
        m_ExchangeData = UIUtil.GetData<ShopExchangeUserData>(data, "exchangeItem");
        m_ShopBothData = UIUtil.GetData<ShopBothUserData>(data, "shopBothItem");
        // Only the presence of "shopBothItem" decides which data source is used from here on.
        m_isBothData = (m_ShopBothData != null);

        m_isPartySet = UIUtil.GetData<bool>(data, "isPartySet", false);
        m_isTrialSet = UIUtil.GetData<bool>(data, "isTrialSet", false);

        isLock = false;

        // Purchase layout: caution text and a plain price, with no scroll view.
        if (m_isExchange == false)
        {
            UIUtil.SetActive(m_cautionTitle, true);
            UIUtil.SetActive(m_longDiscription, true);
            UIUtil.SetActive(m_scrollView.gameObject, false);
            UIUtil.SetActive(m_scrollBarPanel.gameObject, false);


            // The bonus item is looked up by PurchaseId. The code below dereferences it without a
            // null check.
            if (m_isBothData == true)
            {
                m_bonusItem = masterDataManager.Instance.userEtcData.GetBonusItem(m_ShopBothData.PurchaseId);
            }
            else
            {
                m_bonusItem = masterDataManager.Instance.userEtcData.GetBonusItem(m_PurchaseData.PurchaseId);
            }

            if (m_image != null)
            {
				// Loads the texture named by ConfirmTexture from Images/Shop/ShopImages.
				m_image.mainTexture = AssetManager.LoadGameObject(
					"Images/Shop/ShopImages",
					m_bonusItem.ConfirmTexture,
					typeof(UnityEngine.Texture),
					false, false, false, false
				)
				  as Texture;
            }

            UIUtil.SetActive(m_textGold, false);
            UIUtil.SetActive(m_textSilver, false);
            // Only gold and silver cards show a caption and caution text. Any other bonus item
            // gets an empty caution text.
            if (m_bonusItem.BonusItem == UserBonusItem.BONUS_ITEM.GOLD_CARD) {
                UIUtil.SetActive(m_textGold, true);
                UIUtil.SetText(m_longDiscription, UIManager.LocalizeKey("SUMMON_CARD_CAUTION_GOLD", string.Empty));
            } else if (m_bonusItem.BonusItem == UserBonusItem.BONUS_ITEM.SILVER_CARD) {
                UIUtil.SetActive(m_textSilver, true);
                UIUtil.SetText(m_longDiscription, UIManager.LocalizeKey("SUMMON_CARD_CAUTION_SILVER", string.Empty));
            }
            else {
                UIUtil.SetText(m_longDiscription, string.Empty);
            }

            string TmpPrice = (m_isBothData == true) ? m_ShopBothData.Price : m_PurchaseData.Price;

            UIUtil.SetText(m_price, TmpPrice);

            UIUtil.SetText(m_textBuyMessage, UIManager.LocalizeKey("SUMMON_CARD_BUY", string.Empty));
        }
        else
        {
            // Exchange layout: image, crystal cost, and scrollable notes.
            if (m_image != null)
            {
                if (m_isBothData == true)
                {
                    m_image.mainTexture = AssetManager.ShopImages.GetTexture(m_ShopBothData.DetailImg);
                }
                else if (m_isPartySet == true)
                {
                    Texture GachaTexture = null;
                    string ImageURL = m_ExchangeData.DetailImg;
                    GachaTexture = AssetManager.GachaBg.GetTexture(ImageURL);
                    UIUtil.UITexture_SetTexture(m_image.gameObject, GachaTexture);
                }
                else
                {
                    m_image.mainTexture = AssetManager.ShopImages.GetTexture(m_ExchangeData.Banner);
                }

                // If no texture was found, it falls back to the banner. The image is placed at y
                // 181, sized 512 by 200, and allowed to stretch freely.
                if (m_image.mainTexture == null)
                {
                    string TmpBanner = (m_isBothData == true) ? m_ShopBothData.Banner : m_ExchangeData.Banner;
                    m_image.mainTexture = AssetManager.ShopImages.GetTexture(TmpBanner);
                    m_image.transform.localPosition = Vector3.up * 181;
                    m_image.keepAspectRatio = UIWidget.AspectRatioSource.Free;
                    m_image.SetDimensions(512, 200);
                }
            }

            UIUtil.SetActive(m_textGold, false);
            UIUtil.SetActive(m_textSilver, false);

            UIUtil.SetActive(m_cautionTitle, false);
            UIUtil.SetActive(m_longDiscription, false);

            int TmpNeedAssetNum = (m_isBothData == true) ? m_ShopBothData.NeedAssetNum : m_ExchangeData.NeedAssetNum;

            UIUtil.SetText(m_priceTxt, TmpNeedAssetNum.ToString());
            UIUtil.SetActive(m_priceObj, true);
            UIUtil.SetActive(m_detailObj, true);

            string ExchangeMessage = (m_isBothData == true) ? m_ShopBothData.Notes : m_ExchangeData.Notes;

            UIUtil.SetText(m_exchangeDiscription, ExchangeMessage);

            // The widget takes the height of the notes label. Notes taller than 150 turn on
            // scrolling and the scroll bar: a height of 120 stays static, and a height of 300
            // scrolls.
            m_widget.height = m_exchangeDiscription.height;
            bool IsScrollBarActive = false;
            if (m_exchangeDiscription.height > 150)
            {
                IsScrollBarActive = true;
            }

            // With no notes, the caution title is blanked so it does not stand alone.
            if (string.IsNullOrEmpty(ExchangeMessage) == true)
            {
                TW_ExchangeCautionTitle.text = string.Empty;
            }

            m_scrollView.enabled = IsScrollBarActive;
            UIUtil.SetActive(m_scrollView.gameObject, true);

            UIUtil.SetActive(m_scrollBarPanel.gameObject, IsScrollBarActive);

            // Depths 1 and 2 relative to the parent panel draw the scroll bar above the scrolling
            // content.
            SetPanelDepthByParent(Panel, 1);
            SetPanelDepthByParent(m_scrollBarPanel, 2);

            UIUtil.SetText(m_textBuyMessage, UIManager.LocalizeKey("PACK_BUY_MESSAGE", "クリスタルを消費して購入しますか？"));
        }


        if (m_buttonLockTime > 0.0f)
        {
            StartCoroutine(ButtonLock());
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

    /// <summary>
    /// Disables both buttons, together with their labels, for m_buttonLockTime seconds of scaled
    /// game time, then enables them again.
    /// </summary>
    private IEnumerator ButtonLock()
    {
        UIUtil.SetDisableButtonWithLabel(m_buttonYes, true);
        UIUtil.SetDisableButtonWithLabel(m_buttonNo, true);

        yield return new WaitForSeconds(m_buttonLockTime);

        UIUtil.SetDisableButtonWithLabel(m_buttonYes, false);
        UIUtil.SetDisableButtonWithLabel(m_buttonNo, false);
    }

    #region イベントリスナ
    /// <summary>
    /// 購入許可フラグ
    /// </summary>
    public void OnPurchase()
    {
        if (isLock == true) return;

        isLock = true;

        // A purchase first goes through a server check, and CbCheckSuccess starts the actual store
        // purchase.
        if (m_isExchange == false)
        {
            // 購入チェックを挟む
            APIAccessParameter param = new APIAccessParameter();
            Dictionary<string, object> paramDictionary = new Dictionary<string, object>();
            string TmpProductId = (m_isBothData == true) ? m_ShopBothData.ProductId : m_PurchaseData.ProductId;
            paramDictionary.Add("productId", TmpProductId);
            param.m_parameterDictionary = paramDictionary;

            // Both the success and the failure callback are found by method name on this object.
            APIAgent.Instance.Access(APIAccessId.ID.SHOP_PURCHASE_CHECK, this, "CbCheckSuccess", "ExchangeFail", param, false);
        }
        else
        {
            // クリスタル引き換えチェック
            int TmpNeedAssetNum = (m_isBothData == true) ? m_ShopBothData.NeedAssetNum : m_ExchangeData.NeedAssetNum;
            // The shortfall in crystals. For example, a cost of 50 with 30 owned gives 20, and the
            // crystal shop is opened to cover 20.
            int needCrystalNum = TmpNeedAssetNum - DataAgent.Instance.Crystal;

            if (needCrystalNum > 0)
            {
                Dictionary<string, object> modalParam = new Dictionary<string, object>();
                modalParam.Add("Title", UIManager.LocalizeKey("ERROR_CRYSTAL"));
                modalParam.Add("Message", UIManager.LocalizeKey("CRYSTAL_BUY_MESSAGE1"));
                modalParam.Add("Layout", ModalMessage.Layout.TWO_BUTTON);
                // A "success" response opens the crystal shop. Outside a party set, this popup is
                // hidden when that shop finishes. In a party set, both callbacks are the empty
                // openAction, so this popup stays open.
                UIManager.ShowModal("ModalMessage", modalParam, delegate(Dictionary<string, object> param)
                {
                    string res = (string)param["Response"];
                    if (res.Equals("success"))
                    {
                        Action openAction = delegate()
                        {
                        };
                        Action closeFinish = delegate()
                        {
                            //クリスタル画面に遷移するポップアップを消す
                            Hide();
                        };

                        if (m_isPartySet != true)
                        {
                            ShopManager.OpenCrystalShop(needCrystalNum, openAction, closeFinish, closeFinish);
                        }
                        else
                        {
                            int TmpCrystalnum = needCrystalNum;
                            ShopManager.OpenShop(PopupShop.SHOP_LIST_TYPE.CRYSTALSHOP, false, openAction,openAction, null, false, true, ShopManager.FromWhrere.NONE, TmpCrystalnum);
                        }
                    }
                });

                // Unlocked as soon as the modal is shown, without waiting for its answer, so the
                // user can try again after buying crystals.
                isLock = false;
            }
            else
            {
                // 引き換えコマンド
                APIAccessParameter param = new APIAccessParameter();
                // The exchange is identified only by its shop asset id.
                int TmpShopAssetId = (m_isBothData == true) ? m_ShopBothData.ShopAssetId : m_ExchangeData.ShopAssetId;
                param.m_nShopAssetIdForExchange = TmpShopAssetId;

                APIAgent.Instance.Access(APIAccessId.ID.SHOP_EXCHANGE, this, "ExchangeOK", "ExchangeFail", param, false);
            }
        }
    }
    /// <summary>
    /// Records the StarPiece total and then starts the store purchase. Success goes to ExchangeOK,
    /// and both failure callbacks go to ExchangeFail.
    /// </summary>
    private void CbCheckSuccess()
    {
        m_purchaseBeforeTotal = masterDataManager.Instance.userDataInfo.StarPiece;
        string TmpProductId = (m_isBothData == true) ? m_ShopBothData.ProductId : m_PurchaseData.ProductId;

        Singleton<PurchaseManager>.Instance.Purchase(TmpProductId, this, "ExchangeOK", "ExchangeFail", "ExchangeFail");
    }

    /// <summary>
    /// 購入成功時の処理
    /// </summary>
    public void ExchangeOK()
    {
        #region インビテーション解禁
        ShopManager.SetDisplayInviteDialog(false);
        #endregion

        // A purchase fetches the card info and then runs ShowGetAnim. A party set refreshes the
        // gacha list, and any other exchange refreshes the shop list; both continue in
        // ShowExchangeResult.
        if (m_isExchange == false)
        {
            // 購入結果を取得(PurchaseCardにて取得)
            APIAgent.Instance.Access(APIAccessId.ID.GET_PURCHASE_CARD_INFO, this, "ShowGetAnim", "ExchangeFail", null, false);
        }
        else if (m_isPartySet == true)
        {
            m_ExchangeData.Limit = 1;
            APIAgent.Instance.Access(APIAccessId.ID.SHOP_GET_GACHA_LIST, this, "ShowExchangeResult", "ExchangeFail", null, false);
        }
        else
        {
            APIAgent.Instance.Access(APIAccessId.ID.SHOP_GET_LIST, this, "ShowExchangeResult", "ExchangeFail", null, false);
        }
    }

    /// <summary>
    /// 購入結果用モーダル表示
    /// </summary>
    public void ShowGetAnim()
    {
        // A gold card shows the crystal gain before ResultCallBack runs; any other item goes
        // straight to ResultCallBack when the card modal closes.
        Action<Dictionary<string, object>> callback = null;
        if (m_bonusItem.BonusItem == UserBonusItem.BONUS_ITEM.GOLD_CARD)
        {
            callback = delegate(Dictionary<string, object> x)
            {
                ShowCrystalResult();
            };
        }
        else
        {
            callback = delegate(Dictionary<string, object> x)
            {
                ResultCallBack();
            };

        }

        Dictionary<string, object> data = new Dictionary<string, object>();
        data.Add("bonusItem", m_bonusItem);

        UIManager.ShowModal("ModalCardGet", data, callback);
    }

    private void ShowCrystalResult()
    {
        // Crystal gain is measured as the difference in StarPiece totals around the purchase. For
        // example, 100 before and 160 after gives 60, shown with the base total of 100.
        int TotalCrystalAfterPurchase = masterDataManager.Instance.userDataInfo.StarPiece;
        int RewardXp = TotalCrystalAfterPurchase - m_purchaseBeforeTotal;

        Dictionary<string, object> param = new Dictionary<string, object>();
        param.Add("CrystalResult", RewardXp);
        param.Add("BaseTotalCrystal", m_purchaseBeforeTotal);

        UIManager.ShowModal("PopupShopConfirm", param, delegate(Dictionary<string, object> x)
        {
            this.ResultCallBack();
        });
    }

    /// <summary>
    /// 結果表示・クリスタルショップへの遷移処理
    /// </summary>
    public void ResultCallBack()
    {
        // Marks the shop list to be requested again and releases the lock before the popup may be
        // hidden.
        masterDataManager.Instance.shopData.needRequestShopList = true;
        isLock = false;

        if (m_shop != null)	//ショップ情報を更新する
        {
            m_shop.RefreshItems();
        }

        // An exchange hides this popup. On the gacha screen, a party set also hides the shop and
        // refreshes the party pack info.
        if(m_isExchange == true)
        {
            Hide();

            if (m_isPartySet == true && UIManager.CurrentScreen().Name == "ScreenGachaTop")
            {
                Hide();
                ScreenGachaTop gachaScreen = UIManager.CurrentScreen() as ScreenGachaTop;
                if (gachaScreen != null)
                {
                    if (m_shop != null)
                    {
                        m_shop.Hide();
                    }
                    gachaScreen.UpdatePartyPackInfo();
                }
            }
        }
        else if (UIManager.CurrentScreen().Name == "ScreenGachaTop")
        {
            Hide();
			ScreenGachaTop gachaScreen = UIManager.CurrentScreen() as ScreenGachaTop;
			if (gachaScreen != null)
			{
				if (m_shop != null)
				{
					m_shop.Hide();
				}
				gachaScreen.UpdateVipCardInfo();
			}
        }
        else
        {
            // On any other screen, the user is asked whether to go to the gacha screen. "success"
            // changes the screen; any other answer only closes this popup.
            Dictionary<string, object> modalParam = new Dictionary<string, object>();
            modalParam["Title"] = UIManager.LocalizeTitleKey("MOVE_TO_GACHA_CONF");
            modalParam["Message"] = UIManager.LocalizeKey("MOVE_TO_GACHA_CONF");
            modalParam["Layout"] = ModalMessage.Layout.TWO_BUTTON_TEXT;
            modalParam["YesBtnText"] = UIManager.LocalizeKey("EVOLVE_INFO_BUTTON_GACHA");
            modalParam["NoBtnText"] = UIManager.LocalizeKey("NEWS_CLOSE");

            UIManager.ShowModal("ModalMessage", modalParam, delegate (Dictionary<string, object> result)
            {
                // A missing Response reads as an empty string and counts as declining.
                string res = UIUtil.GetData<string>(result, "Response", string.Empty);
                DebugEx.LogLime("res:" + res);

                if (res.Equals("success"))
                {
                    UIManager.ChangeScreen("ScreenGachaTop");
                }
                else
                {
                    Hide();
                }
            });
        }
    }

    /// <summary>
    /// 引き換え失敗時の処理
    /// </summary>
    public void ExchangeFail()
    {
        isLock = false;
        // 引き換え認証できずに終了
    }


    /// <summary>
    /// Works only in the exchange layout. It converts the item list into AssetData entries and
    /// shows them in the prize overview without result mode.
    /// </summary>
    public void OnTapPackDetail()
    {
        if (m_isExchange == false) return;
        if (isLock == true) return;  // ポップアップを遷移させない時は閉じさせない

        List<AssetData> DataList = new List<AssetData>();
        if (m_isBothData == true)
        {
            for (int i = 0; i < m_ShopBothData.itemList.Length; ++i)
            {
                AssetData asset = new AssetData(m_ShopBothData.itemList[i].AssetCategoryId, m_ShopBothData.itemList[i].AssetValue, m_ShopBothData.itemList[i].AssetNum);
                DataList.Add(asset);
            }
        }
        else
        {
            for (int i = 0; i < m_ExchangeData.itemList.Length; ++i)
            {
                AssetData asset = new AssetData(m_ExchangeData.itemList[i].AssetCategoryId, m_ExchangeData.itemList[i].AssetValue, m_ExchangeData.itemList[i].AssetNum);
                DataList.Add(asset);
            }
        }


        Dictionary<string, object> param = new Dictionary<string, object>();
        param.Add("DataList", DataList);
        param.Add("IsExchange", m_isExchange);
        param.Add("IsPartySet", m_isPartySet);

        UIManager.ShowModal("ModalPrizeOverview", param);
    }
    #endregion

	#region 引き換え報酬の表示
	/**
	 * 引き換え報酬の獲得処理(演出など)
	 */
	public void ShowExchangeResult()
    {
        // A null extraRewardOverall leaves the field as it was.
        if (masterDataManager.Instance.shopData.extraRewardOverall != null)
        {
            exchangeExtraRewardOverall = masterDataManager.Instance.shopData.extraRewardOverall;
        }

		// The list feeds the final overview, and the queue is consumed one item at a time by
		// ShowExchangeItem.
		List<AssetData> _listData = new List<AssetData>();
		Queue<AssetData> _queue = new Queue<AssetData>();
        if (m_isBothData == true)
        {
            for (int i = 0; i < m_ShopBothData.itemList.Length; ++i)
            {
                AssetData asset = new AssetData(m_ShopBothData.itemList[i].AssetCategoryId, m_ShopBothData.itemList[i].AssetValue, m_ShopBothData.itemList[i].AssetNum);
                _listData.Add(asset);
                _queue.Enqueue(asset);
            }
        }
        else
        {
            for (int i = 0; i < m_ExchangeData.itemList.Length; ++i)
            {
                AssetData asset = new AssetData(m_ExchangeData.itemList[i].AssetCategoryId, m_ExchangeData.itemList[i].AssetValue, m_ExchangeData.itemList[i].AssetNum);
                _listData.Add(asset);
                _queue.Enqueue(asset);
            }
        }


        // Shows the result overview. When it closes, a party set opens deck editing and any other
        // exchange runs ResultCallBack.
        Action finishCallback = () => {
            // デッキ編成
            Action<Dictionary<string, object>> cb = (x) => {
                if (m_isPartySet == true)
                {
                    OpenAutoDeckEdit();
                }
                else
                {
                    this.ResultCallBack();
                }
            };

            Dictionary<string, object> p = new Dictionary<string, object>();
            p.Add("DataList", _listData);
            p.Add("IsExchange", true);
            p.Add("IsResult", true);
            p.Add("IsPartySet", m_isPartySet);

            UIManager.ShowModal("ModalPrizeOverview", p, cb);
        };

        // A party set refreshes monster data and then animates. A both-data item animates. A plain
        // exchange goes straight to the overview.
        if (m_isPartySet == true)
        {
            MonsterManager.UpdateMonsterData();
            ShowExchangeItem(_queue, finishCallback);
        }
        else if (m_isBothData == true)
        {
            ShowExchangeItem(_queue, finishCallback);
        }
        else
        {
            finishCallback();
        }
    }
    /**
	 * [演出付き] 引き換え報酬を表示
	 * アイテムとモンスターは獲得ポップアップを表示
	 */
    private void ShowExchangeItem(Queue<AssetData> queue, Action finishCallback)
    {
        if (queue.Count > 0)
        {
            AssetData _asset = queue.Dequeue();
            if (m_isPartySet == true)
            {
                Dictionary<string, object> _param = new Dictionary<string, object>();
                _param.Add("IsTreasure", false);
                UIBase popup = UIManager.ShowModalNoBgmFade("ModalStageClearItemGet", _param, delegate (Dictionary<string, object> x) {
                    if (finishCallback != null)
                    {
                        finishCallback();
                    }
                });
                // Called on the returned popup after ShowModalNoBgmFade, so the popup is
                // initialized after it has been created.
                popup.GetComponent<ModalStageClearItemGet>().InitDropItemPartySet(m_ExchangeData.ProductKey, m_ExchangeData.ProductName, m_isTrialSet);
            }
            else if (_asset.AssetCategoryId == AssetData.CATEGORY.MONSTER)
            {
                // モンスター獲得
                GameSoundManager.Instance.playSE(GameSoundManager._SOUND_SE._SOUND_SE_PVP_ITEM_EXCHANGE, false, false, 3);	// 獲得演出系SE:有効化
                // The monster animation takes the base id and the soul count. Monster data is
                // refreshed before the next item is shown.
                Dictionary<string, object> _param = new Dictionary<string, object>();
                _param.Add("MonsterBaseId", _asset.AssetValue);
                _param.Add("SoulNum", _asset.AssetNum);

                UIManager.ShowModalNoBgmFade("ModalMonsterGetAnimation", _param, delegate (Dictionary<string, object> x) {
                    MonsterManager.UpdateMonsterData();
                    ShowExchangeItem(queue, finishCallback);
                });
            }
            else if (_asset.AssetCategoryId == AssetData.CATEGORY.WEAPON && exchangeExtraRewardOverall != null)
            {
                ExtraRewardWeapon extraRewardWeapon = exchangeExtraRewardOverall.NextWeapon();
                if (extraRewardWeapon != null)
                {
                    // 武器獲得
                    Dictionary<string, object> _param = new Dictionary<string, object>();
                    _param.Add("extraRewardWeapon", extraRewardWeapon);
                    _param.Add("getType", ModalWeaponGetAnimation.GET_TYPE.PRESENT);

                    UIManager.ShowModalNoBgmFade("ModalWeaponGetAnimation", _param, delegate (Dictionary<string, object> y) {
                        ShowExchangeItem(queue, finishCallback);
                    });
                }
                else
                {
                    ShowExchangeItem(queue, finishCallback);
                }
            }
            else
            {
                // その他・汎用獲得表示
                Dictionary<string, object> _param = new Dictionary<string, object>();
                _param.Add("IsTreasure", false);
                // The generic popup for any other item. When it closes, an artifact that has extra
                // reward data also plays the artifact animation before the next item.
                UIBase popup = UIManager.ShowModalNoBgmFade("ModalStageClearItemGet", _param, delegate (Dictionary<string, object> x) {

                     if (_asset.AssetCategoryId == AssetData.CATEGORY.ARTIFACT && exchangeExtraRewardOverall != null)
                        {
                            ExtraRewardArtifact extraRewardArtifact = exchangeExtraRewardOverall.NextArtifact();
                            if (extraRewardArtifact != null)
                            {
                                // 宝物獲得
                                Dictionary<string, object> _param1 = new Dictionary<string, object>();
                                _param1.Add("extraRewardArtifact", extraRewardArtifact);
                                _param1.Add("getNum", _asset.AssetNum);
                                _param1.Add("getType", ModalArtifactGetAnimation.GET_TYPE.PRESENT);

                                UIManager.ShowModalNoBgmFade("ModalArtifactGetAnimation", _param1, delegate (Dictionary<string, object> y) {
                                    ShowExchangeItem(queue, finishCallback);
                                });
                            }
                            else
                            {
                                ShowExchangeItem(queue, finishCallback);
                            }
                        }
                        else
                        {
                            ShowExchangeItem(queue, finishCallback);
                        }
                });
                popup.GetComponent<ModalStageClearItemGet>().InitDropItem((int)_asset.AssetCategoryId, _asset.AssetValue, _asset.AssetNum);
            }
        }
        else
        {
            // 終了
            if (finishCallback != null)
            {
                finishCallback();
            }
        }
    }
    #endregion

    /// <summary>
    /// Opens deck editing for a party set. Closing it runs ResultCallBack only when the result has
    /// IsRefresh set to true.
    /// </summary>
    private void OpenAutoDeckEdit()
    {
        Action<Dictionary<string, object>> cb = (x) => {
            if (UIUtil.GetData<bool>(x, "IsRefresh", false) == true)
            {
                this.ResultCallBack();
            }
        };

        bool _isDeckTemp = true;
        int _deckNum = 0;
        UserMonster _userMonster = masterDataManager.Instance.userMonster;
        // Decks are checked as 1 to DeckNumMax, and the first one whose monster ids all lack
        // master data is chosen. For example, with 3 decks and deck 2 empty, DeckNum is deck 2's
        // DeckId. If no deck is empty, DeckNum stays 0 and IsDeckTemp is false.
        for (int i = 0; i < masterDataManager.Instance.userDataInfo.DeckNumMax; i++)
        {
            _isDeckTemp = true;
            userMonsterPartyData _party = _userMonster.getMonsterPartyData(i + 1);
            int[] _monsters = _party.GetMonsterMasterIds();
            foreach (int id in _monsters)
            {
                monsterMasterData master = masterDataManager.Instance.getMonsterMasterData(id);
                if (master == null) continue;
                _isDeckTemp = false;
            }
            if (_isDeckTemp == true)
            {
                _deckNum = _party.DeckId;
                break;
            }
        }

        Dictionary<string, object> param = new Dictionary<string, object>();
        List<UIMonsterData> _monsterData = new List<UIMonsterData>();
        // Monsters from the exchanged items are offered first. A monster entry's value is its
        // master id. A skin entry is resolved to the maximum-step master of the skin's category,
        // and other entries are skipped.
        if (m_ExchangeData != null)
        {
            // 引き換えアイテムで引き換えたモンスターを優先的に編成
            for (int i = 0; i < m_ExchangeData.itemList.Length; ++i)
            {
                int monsterMasterId = 0;
                int skinId = 0;
                if (m_ExchangeData.itemList[i].AssetCategoryId == AssetData.CATEGORY.MONSTER)
                {
                    monsterMasterId = m_ExchangeData.itemList[i].AssetValue;
                }
                else if (m_ExchangeData.itemList[i].AssetCategoryId == AssetData.CATEGORY.MONSTER_SKIN || m_ExchangeData.itemList[i].AssetCategoryId == AssetData.CATEGORY.SKIN_MONSTER)
                {
                    int skinMonsterId = m_ExchangeData.itemList[i].AssetValue;
                    MonsterSkinData skinData = MonsterSkinData.GetSkinData(skinMonsterId);
                    if (skinData != null)
                    {
                        skinId = skinData.MonsterSkinId;
                        monsterMasterData maxMaster = masterDataManager.Instance.getMaxStepMonsterMasterData(skinData.MonsterCategoryId, true);
                        if (maxMaster != null)
                        {
                            monsterMasterId = maxMaster.MonsterId;
                        }
                    }
                }
                else
                {
                    continue;
                }
                if (monsterMasterId != 0)
                {
                    userMonsterData _userMonsterData = masterDataManager.Instance.userMonster.GetUserMonsterData(monsterMasterId);
                    // If the user has no monster with this id, the owned monster at the maximum
                    // step of the same category is used.
                    if (_userMonsterData == null)
                    {
                        // 未所持モンスターの特色を考慮してユーザーモンスターが持つ最大ステップを取得
                        monsterMasterData baseMonster = masterDataManager.Instance.getMonsterMasterData(monsterMasterId);
                        if (baseMonster != null)
                        {
                            monsterMasterData maxMonster = masterDataManager.Instance.getMaxStepMonsterMasterData(baseMonster.MonsterCategoryId, true);
                            _userMonsterData = masterDataManager.Instance.userMonster.GetUserMonsterData(maxMonster.MonsterId);
                        }
                    }
                    UIMonsterData _uimonster = new UIMonsterData(_userMonsterData, null, null);
                    _monsterData.Add(_uimonster);
                    // With several matching skins, the last match sets "SkinId" and
                    // "SkinMonsterId".
                    if (skinId != 0 && skinId == _userMonsterData.MonsterSkinId)
                    {
                        // スキン指定のあるスキンモンスターはスキン指定パラメータを渡す(スキル表示がスキン優先になるように)
                        param["SkinId"] = skinId;
                        param["SkinMonsterId"] = monsterMasterId;
                    }
                }
            }
        }

        param.Add("MonsterData", _monsterData);
        param.Add("DeckNum", _deckNum);
        param.Add("IsDeckTemp", _isDeckTemp);
        param.Add("IsPartySet", true);
        UIManager.ShowModal("ModalChatPartyPostMessage", param, cb);
    }
}
