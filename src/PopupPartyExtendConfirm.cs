/*
 * Asks the player to confirm buying one more party slot for a crystal cost, then sends the
 * purchase request. Initialize fills the labels and reads the cost. It also greys out and locks
 * the purchase button when the slot limit is reached or the extend price is not positive.
 * OnPurchase checks isLock and the shared MonsterManager.DeckExtendResponse state. It then either
 * offers the crystal shop when crystals run short or calls the deck-extend API, whose success and
 * failure callbacks both unlock and close the window.
 */
using UnityEngine;
using System.Collections.Generic;

[System.Obsolete("for under 2.9")]
public class PopupPartyExtendConfirm : UIWindow
{
    #region UI

    [SerializeField] private GameObject PurchaseButton;         ///< OKボタン
    [SerializeField] private UILabel Title;                     ///< タイトル表示
    [SerializeField] private UILabel CrystalUse;          ///< 消費クリスタルの表示
    [SerializeField] private UILabel Text1;
    [SerializeField] private UILabel Text2;
    [SerializeField] private UISprite priceTyepIcon;        ///< 価格アイコン
    [SerializeField] private UILabel aubeName;

    #endregion

    #region 変数

    private int ConsumedCrystal;    ///< 消費するクリスタル
    private bool isLock = false;    ///< 購入処理中か

    #endregion

    #region public 関数
    public override void Initialize(Dictionary<string, object> data, System.Action<Dictionary<string, object>> cb)
    {
        isLock = false;
        // Reset to STANDBY on every open, because OnPurchase refuses to proceed in any other
        // state.
        MonsterManager.DeckExtendResponse = MonsterManager.DECK_EXTEND_RESPONSE.STATUS_STANDBY;
        base.Initialize(data, cb);
        Title.text = UIManager.LocalizeKey("PARTY_EXTEND_TITLE");
        Text1.text = UIManager.LocalizeKey("PARTY_EXTEND_TEXT_01");
        aubeName.text = UIManager.LocalizeKey("PARTY_EXTEND_PRICETITLE");

        // ConsumedCrystal keeps its current value, 0 on a fresh instance, when the key is missing;
        // the stored value must be a boxed int for the cast.
        if (data.ContainsKey("ConsumedCrystal"))
        {
            ConsumedCrystal = (int)data["ConsumedCrystal"];
        }

        //通貨額表示
        CrystalUse.text = ConsumedCrystal + "";

        string LocalizeString = UIManager.LocalizeKey("PARTY_EXTEND_TEXT_02");
        // The first placeholder gets the number of slots already added, and the second gets the
        // overall limit from master data.
        Text2.text = string.Format(LocalizeString, masterDataManager.Instance.userDataInfo.AddDeckNum, masterDataManager.Instance.deckLimitNum);

        //ボタン制御
        if (masterDataManager.Instance.userDataInfo.DeckNumMax >= MonsterManager.DeckNumTotalMax || masterDataManager.Instance.DECK_EXTEND_CRYSTAL <= 0)
        {
            UISprite[] sprites = PurchaseButton.GetComponentsInChildren<UISprite>();
            foreach (UISprite sprite in sprites)
            {
                sprite.color = new Color(0.678f, 0.678f, 0.678f, 0.623f);
            }
            //移行出来ないため、判定もとる。
            PurchaseButton.GetComponent<BoxCollider>().enabled = false;
            //判定取り分、制御を掛ける。
            isLock = true;       
        }
    }
    #endregion

    #region 動作関数

    /// <summary>
    /// アイテム購入場合の動作。宝石が足りない場合はアラートを出す。
    /// </summary>
    public void OnPurchase()
    {
        //操作ガード
        if (isLock)
        {
            return;
        }

        if (MonsterManager.DeckExtendResponse != MonsterManager.DECK_EXTEND_RESPONSE.STATUS_STANDBY)
        {
            return;
        }

        // Set to CONNECTING before any other check, so a second tap while this one is being
        // handled returns at the state check above.
        MonsterManager.DeckExtendResponse = MonsterManager.DECK_EXTEND_RESPONSE.STATUS_CONNECTING;

        //パーティ拡張出来ない場合は、処理しない
        if (masterDataManager.Instance.userDataInfo.DeckNumMax < MonsterManager.DeckNumTotalMax)
        {
            // A positive value means a shortage. A cost of 100 with 60 held gives 40, which opens
            // the shop prompt; a cost of 100 with 100 held gives 0 and goes on to the API call.
            int nAmountHold = ConsumedCrystal - DataAgent.Instance.Crystal;

            //通貨不足なら
            if (nAmountHold > 0)
            {
                // Set back to STANDBY before the prompt so the player can tap again after visiting
                // the shop.
                MonsterManager.DeckExtendResponse = MonsterManager.DECK_EXTEND_RESPONSE.STATUS_STANDBY;
                //ショップ表示
                Dictionary<string, object> data = new Dictionary<string, object> 
                    {
                        {  "Title", UIManager.LocalizeKey("ERROR_CRYSTAL", null) },
                        {  "Message", UIManager.LocalizeKey("CRYSTAL_BUY_MESSAGE1", null) },
                        {  "Layout", ModalMessage.Layout.TWO_BUTTON }
				    };
                //確認ダイアログ
                UIManager.ShowModal("ModalMessage", data, (Dictionary<string, object> param) =>
                    {
                        string Response = (string)param["Response"];
                        // Only a "success" response opens the crystal shop, which is asked to
                        // reach the full price as its target amount.
                        if (Response.Equals("success"))
                        {
                            System.Action LackCrystalAction = () =>
                                {
                                };

                            System.Action AdvertisementAction = () =>
                                {
                                };

                            //到達可能な中で最大値で指定
                            int p_nAmountCrystal = ConsumedCrystal;

                            ShopManager.OpenShop(PopupShop.SHOP_LIST_TYPE.CRYSTALSHOP, false, LackCrystalAction,
                                    AdvertisementAction, null, false, false, ShopManager.FromWhrere.NONE,
                                     p_nAmountCrystal);
                        }
                    });
                return;
            }
            else
            {
                APIAccessParameter parameter = new APIAccessParameter();
                // Requests the next slot count, one above the number of slots already added.
                parameter.m_nExtendDeckNum = masterDataManager.Instance.userDataInfo.AddDeckNum + 1;
                // The API calls back by method name, so ExchangeOK and ExchangeFail must keep
                // these names.
                APIAgent.Instance.Access(APIAccessId.ID.MONSTER_SET_DECK_EXTEND, this, "ExchangeOK", "ExchangeFail", parameter);
            }
        }
    }
    #endregion

    void Update()
    {

    }

	#region サーバー通信の結果

    /// <summary>
    /// Both outcomes clear isLock and close the window; DeckExtendResponse is not reset here but on
    /// the next Initialize.
    /// </summary>
    void ExchangeOK()
    {
        //ロック減る
        isLock = false;
        Hide();
    }

    void ExchangeFail()
    {
        //ロック減る
        isLock = false;
        Hide();
    }
    #endregion
}
