/*
 * Shop list entry that shows one banner for a product that can be bought or exchanged, and runs
 * its purchase flow when tapped. Initialize stores the owning shop popup and the exchange flag.
 * MakeListPart then fills the price, countdown, texts, banner and new badge from the base class's
 * ShopBothData. AccessShop either opens a confirm or detour popup or calls MakePurchase, which
 * sets DataAgent.Instance.HaltPurchase and starts either a store purchase or an in-game exchange.
 * Results come back through methods named by string, such as CrystalSuccess, CrystalFail,
 * CrystalCancel and SetAccessPurchase; the result handlers clear the lock, refresh the shop and
 * show the received items one modal at a time.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class ListPartShopBanner : ListPartShopCommon
{
    /// <summary>
    /// A remaining time at or above this many days (730 * 86400 = 63,072,000 seconds) counts as
    /// having no end: the limit tag is hidden and purchase-limit dimming is skipped.
    /// </summary>
    private const int INFINITY_BORDER_DAYS = 730;
    /// <summary>
    /// Despite its name, this is used as hours per day: at 24 hours or more the countdown switches
    /// to a day count of hours / 24.
    /// </summary>
    private const int DAILY_VIEW_DAYS = 24;

    [SerializeField]
    private GameObject m_wrap;

    [SerializeField]
    private UITexture m_bannerTexture;//バナー

    [SerializeField]
    private GameObject m_limitTag;

    [SerializeField]
    private GameObject m_buttonObject;

    [SerializeField]
    private UILabel m_limitText;

    [SerializeField]
    private UILabel m_buttonText;

    [SerializeField]
    private UILabel m_cautionText;

    [SerializeField]
    private GameObject m_newObj;

    [SerializeField]
    private GameObject m_priceObj;

    [SerializeField]
    private UILabel m_priceText;

    [SerializeField]
    private UILabel m_footerLimitText;

    /// <summary>
    /// Slots for the bonus item icons of exchange category 17; SetBannerTexture fills them in order
    /// and stops when all are used.
    /// </summary>
    [SerializeField]
    private GameObject[] m_omakeObj;


    private PopupShop m_shop;
    private bool m_isExchange = false;

    /// <summary>
    /// Store product id looked up from master data in AccessShop and read later by
    /// SetAccessPurchase; it stays empty until a direct purchase starts.
    /// </summary>
    private string ProductId = string.Empty;
    /// <summary>
    /// Selects which third of a three-band banner image is shown for exchange items; copied from
    /// BannerSection and used in SetBannerTexture.
    /// </summary>
    private int m_packCount = -1;

    /// <summary>
    /// Seconds an effect takes to travel to its target in DisplayEffect.
    /// </summary>
    [SerializeField]
    private float Duration = 1.5f;

    /// <summary>
    /// Run after a successful purchase; set by SetTW_SuccessCB or from a "Success" entry in the
    /// purchase parameters.
    /// </summary>
    private Action SuccessCB;
    private Action FailCB;

    /// <summary>
    /// Asset bundle passed to AssetManager.GetShopBannerTexture for every banner; it is static, so
    /// all instances share it.
    /// </summary>
    public static AssetBundle TWAbcr = null;
    /// <summary>
    /// Without a "ShopReference" entry the part stays blank: the base data is stored but nothing is
    /// built. IsExchange defaults to false, which gives the purchase layout.
    /// </summary>
    public override void Initialize(Dictionary<string, object> data, Action<Dictionary<string, object>> cb)
    {
        base.Initialize(data, cb);

        if (!data.ContainsKey("ShopReference")) return;

        m_shop = (PopupShop)data["ShopReference"];

        m_isExchange = UIUtil.GetData<bool>(data, "IsExchange", false);

        MakeListPart();
    }

    private void MakeListPart()
    {
        // Order matters here: InitUI may replace ShopBothData.Banner for exchange category 17, and
        // SetBannerTexture reads that field afterwards.
        DisplayCrystalPart();
        InitUI();
        SetBannerTexture();
        //new判定
        bool isNew = IsNewItemBoth;
        // Items with a purchase limit never show the new badge, and the saved preference flag
        // equal to 1 hides it on every banner.
        if (ShopBothData.LimitNum > 0 && ShopBothData.Limit > 0)
        {
            isNew = false;
        }
        if (TeldevoPrefs.GetInt(TeldevoPrefs.GKEY.SHOP_PACK_NEW_SHOWED) == 1) isNew = false;
        UIUtil.SetActive(m_newObj, isNew);
    }

    private void DisplayCrystalPart()
    {
        // Exchanges show no countdown. The cost label appears only when the cost category id is 2,
        // and it shows NeedAssetNum.
        if (m_isExchange)
        {
            m_limitTag.SetActive(false);
            if (ShopBothData.NeedCategoryId == 2)
            {
                m_priceText.text = ShopBothData.NeedAssetNum.ToString();
                m_priceObj.SetActive(true);
            }
        }
        else
        {
            if(m_priceObj != null){
                m_priceObj.SetActive(false);
            }
            // For time-limited products the tag is shown, then hidden again if the end is 730 days
            // or more away, so no countdown starts. Otherwise a per-second countdown coroutine
            // writes into m_limitText.
            if (ShopBothData.IsTimeLimited)
            {
                m_limitTag.SetActive(true);
                if (IsInfinityEnd(ShopBothData.RemainingSeconds))
                {
                    m_limitTag.SetActive(false);
                    return;
                }
                StartCoroutine(UpdateCountdown(m_limitText, ShopBothData));
            }
            else
            {
                m_limitTag.SetActive(false);
            }
        }
    }

    private void InitUI()
    {
        UIUtil.SetText(m_buttonText, ButtonText);
        if (!m_isExchange)
        {
            // Quick-buy detours show the product description in the footer; everything else shows
            // the product name.
            if (ShopBothData.DetourFlg == ShopBothUserData.DETOUR_TYPE.OPEN_QUICK_BUY)
                UIUtil.SetText(m_footerLimitText, ShopBothData.ProductDescription);
            else
                UIUtil.SetText(m_footerLimitText, ShopBothData.ProductName);
        }
        else
        {
            UIUtil.SetText(m_footerLimitText, ShopBothData.ProductName);
            // Category 17 gets a fixed banner name here, before SetBannerTexture loads it. The
            // button text depends on the user's VIP ticket type: 0 keeps the buy text, and any
            // other value shows the card-extend text.
            if (ShopBothData.AquireCategoryId == 17)
            {
                ShopBothData.Banner = "Bnr_ElementalCard";
                if (masterDataManager.Instance.userDataInfo.Vip.TicketType == 0)
                {
                    UIUtil.SetText(m_buttonText, ButtonText);
                }
                else
                {
                    UIUtil.SetText(m_buttonText, UIManager.LocalizeKey("CARD_EXTEND"));
                }
            }

            //購入限度
            if(ShopBothData.LimitNum > 0 && ShopBothData.Limit > 0)
            {
                // With a purchase limit, the button is disabled, dimmed and labelled as purchased.
                // When the remaining time is 730 days or more, the method returns first and the
                // button is left as it is.
                if(IsInfinityEnd(ShopBothData.RemainingSeconds))
                {
                    return;
                }
                if(m_buttonObject != null){
                    m_buttonObject.GetComponent<BoxCollider>().enabled = false;
                    //色が暗く表示（他のバナーにあわせる）
                    m_buttonObject.GetComponent<UISprite>().color = new Color(0.5f,0.5f,0.5f);
                    UIUtil.SetText(m_buttonText, UIManager.LocalizeKey("PURCHASED_TEXT"));
                }
            }
        }
    }

    /// <summary>
    /// Hides the new badge; does nothing when the badge object is not assigned.
    /// </summary>
    public void TurnOffNewTexture()
    {
        if (m_newObj != null)
            m_newObj.SetActive(false);
    }

    private void SetBannerTexture()
    {
        string fileName = ShopBothData.Banner;
        m_packCount = ShopBothData.BannerSection;
        // Loads the banner image through the shared TWAbcr bundle, before any exchange-specific
        // layout.
        m_bannerTexture.mainTexture = AssetManager.GetShopBannerTexture(fileName, TWAbcr);

        //レアガチャ結果を引いた様子にする.
        if (m_isExchange)
        {
            if (ShopBothData.AquireCategoryId == 17)
            {
                // count indexes m_omakeObj. Null entries and elemental cards are skipped and take
                // no slot, and the loop ends once every slot holds an icon.
                int count = 0;
                if (ShopBothData.itemList != null)
                {
                    for (int i = 0; i < ShopBothData.itemList.Length; i++)
                    {
                        if (ShopBothData.itemList[i] == null) continue;
                        if (ShopBothData.itemList[i].AssetCategoryId == AssetData.CATEGORY.ELEMENTAL_CARD) continue;
                        DropItem item = new DropItem(
                            ShopBothData.itemList[i].AssetCategoryId,
                            ShopBothData.itemList[i].AssetValue,
                            string.Empty,
                            DropItem.ITEM_STATE.NONE,
                            0
                        );
                        item.Num = ShopBothData.itemList[i].AssetNum;
                        Dictionary<string, object> param = new Dictionary<string, object>();
                        param.Add("DropItem", item);
                        param.Add("IsUseText", true);
                        // Each item is shown as a DropItemObject widget with its count text,
                        // parented under the next bonus slot.
                        UIBase obj = UIManager.LoadCommonWidget("DropItemObject", param, m_omakeObj[count].transform, true);
                        DropItemObject d = obj.transform.GetComponent<DropItemObject>();
                        count++;
                        if (count >= m_omakeObj.Length) break;
                    }
                }
            }
            else
            {
                //仮画像指定(16)以下でテクスチャが取れないように擬態して、下部の画像を指定
                if (m_bannerTexture.mainTexture != null && m_bannerTexture.mainTexture.height <= 200) return;
                // Picks one horizontal third of a taller image, with UV y growing upward.
                // (m_packCount - 1) % 3 gives 0, 1 or 2 for sections 1, 2 and 3, so y becomes 2/3,
                // 1/3 or 0: the top, middle or bottom band; section 4 wraps back to the top. For
                // section 0 the C# remainder is -1, so y is -1/3; subtracting its floor (-1) gives
                // 2/3, and the result is 0, the bottom band.
                float size = (1f / 3f);
                float y = (float)size * ((m_packCount - 1) % 3);
                y = 1 - size - (y - Mathf.Floor(y));
                m_bannerTexture.uvRect = new Rect(0f, y, 1f, size);
            }
        }
    }

    /// <summary>
    /// Refreshes the label once per second from the live RemainingSeconds, so a value changed
    /// elsewhere takes effect on the next tick; CrystalSuccess sets it to -1. In exchange mode,
    /// ProductName serves as a format string with the time as its argument.
    /// </summary>
    private IEnumerator UpdateCountdown(UILabel _label, ShopBothUserData _data, bool _isExchange = false)
    {
        while (true)
        {
            int seconds = -1;
            string _header = string.Empty;
            string _main = string.Empty;
            if (!_isExchange)
            {
                seconds = _data.RemainingSeconds;
            }
            else
            {
                seconds = _data.RemainingSeconds;
                _header = _data.ProductName;
            }

            if (seconds >= 0)
            {
                // Example: 3725 seconds gives 1 hour, 2 minutes and 5 seconds, shown as 01:02:05.
                // 90061 seconds gives 25 hours, which is at least 24, so the day text gets 25 / 24
                // = 1.
                int hours = seconds / 3600;
                int minutes = (seconds % 3600) / 60;
                seconds = (seconds % 3600) % 60;
                if (!_isExchange)
                {
                    //24時間以上は日数表示
                    if (hours >= DAILY_VIEW_DAYS)
                    {
                        _label.text = UIUtil.Format(UIManager.LocalizeKey("SCHEDULE_ITEM_OPEN_DAYS"), hours / DAILY_VIEW_DAYS);
                    }
                    else
                    {
                        _label.text = UIUtil.Format("{0:D2}:{1:D2}:{2:D2}", hours, minutes, seconds);
                    }
                }
                else
                {
                    //24時間以上は日数表示
                    if (hours >= DAILY_VIEW_DAYS)
                    {
                        _main = UIUtil.Format(UIManager.LocalizeKey("LIMITATION_DAYS"), hours / DAILY_VIEW_DAYS);
                    }
                    else
                    {
                        _main = UIUtil.Format("{0:D2}:{1:D2}:{2:D2}", hours, minutes, seconds);
                    }
                    if (string.IsNullOrEmpty(_header))
                    {
                        _label.text = _main;
                    }
                    else
                    {
                        _label.text = UIUtil.Format(_header, _main);
                    }
                }
                yield return new WaitForSeconds(1.0f);
            }
            else
            {
                // Once time runs out, the label shows zeros, the button stops taking taps and the
                // whole widget fades to half alpha; then the coroutine ends.
                _label.text = "00:00:00";
                if(m_buttonObject != null){
                    m_buttonObject.GetComponent<BoxCollider>().enabled = false;
                    GetComponent<UIWidget>().alpha = 0.5f;
                }
                yield break;
            }
        }
    }

    /// <summary>
    /// Tap handler. Exchanges open a confirm popup: the card confirm for category 17 and the summon
    /// confirm otherwise. Purchases with a detour flag open the matching popup instead of buying.
    /// All other purchases play the OK sound, look up the store product id for ShopAssetId and
    /// start a real purchase.
    /// </summary>
    public void AccessShop()
    {
        if (m_isExchange)
        {
            if (ShopBothData.AquireCategoryId == 17)
            {
                Dictionary<string, object> param = new Dictionary<string, object>();
                param["popupShop"] = m_shop;
                param["ExchangeData"] = ShopBothData;
                param["IsShowItem"] = true;
                UIManager.ShowModal("PopupCardConfirm", param);
            }
            else
            {
                Dictionary<string, object> param = new Dictionary<string, object>();
                param["popupShop"] = m_shop;
                param["isExchange"] = true;
                param["shopBothItem"] = ShopBothData;

                UIManager.ShowModal("PopupSummonCardConfirm", param);
            }
        }
        else
        {
            if(ShopBothData != null)
            {
                if(ShopBothData.DetourFlg == ShopBothUserData.DETOUR_TYPE.OPEN_SHOP_DETAIL){//ガチャへの誘導
                    DetourShopDetail();
                    return;
                }
                else if(ShopBothData.DetourFlg == ShopBothUserData.DETOUR_TYPE.OPEN_QUICK_BUY){//祝福誘導
                    DetourQuickBuy();
                    return;
                }
                else if (ShopBothData.DetourFlg == ShopBothUserData.DETOUR_TYPE.OPEN_QUICK_BUY_DISCRIPTION)
                {
                    Dictionary<string, object> param = new Dictionary<string, object>();
                    param["popupShop"] = m_shop;
                    param["shopBothItem"] = ShopBothData;
                    UIManager.ShowModal("PopupSummonCardConfirm", param);
                    return;
                }
            }
            GameSoundManager.Instance.playSE(GameSoundManager._SOUND_SE._SOUND_SE_OK);
            // ProductId has to be set here, because SetAccessPurchase reads it after the reserve
            // request returns.
            int info = ShopBothData.ShopAssetId;
            ProductId = masterDataManager.Instance.getShopProductId(info).ToString();
            MakePurchase(false);
        }
    }

    /// <summary>
    /// ガチャ詳細へ誘導
    /// </summary>
    private void DetourShopDetail()
    {
        // Opens the shop detail popup with this entry's data and the owning shop.
        Dictionary<string, object> param = new Dictionary<string, object>();
        param["ShopBothUserData"] = ShopBothData;
        param["PopupShop"] = m_shop;
        UIManager.ShowModal("PopupShopDetail", param);
    }

    /// <summary>
    /// はやくかうを実行する
    /// </summary>
    private void DetourQuickBuy()
    {
        // After a quick buy succeeds, user item data is fetched and ReloadShopList runs by name to
        // refresh the list.
        Action _successCB = () =>
        {
            //アイテム情報を再取得する
            APIAgent.Instance.Access(APIAccessId.ID.GET_USER_ITEM_DATA, this, "ReloadShopList");
        };
        Dictionary<string, object> param = new Dictionary<string, object>();
        param.Add("ShopPurchaseId", ShopBothData.ShopAssetId);
        param.Add("IsShopPurchaseIdSearch", true);
        // Opens the crystal shop for ItemNum, with parameters telling it to use ShopAssetId as the
        // purchase id to search for.
        ShopManager.OpenCrystalShop(ShopBothData.ItemNum, _successCB, null, null, PopupQuickBuy.QUICKTYPE.CARD_BUY, param);
    }

    /// <summary>
    /// Builds the purchase parameters and passes them straight to APICallBack. HaltPurchase blocks
    /// a second purchase while one is in progress. IsCrystal is false only for product category 4,
    /// which takes the exchange path.
    /// </summary>
    private void MakePurchase(bool IsDummy)
    {
        if (DataAgent.Instance.HaltPurchase) return;

        int num = 0;

        //ガチャ券と購入を分けないように
        string str = string.Empty;
        str = ShopBothData.Price;
        num = ShopBothData.ItemNum;

        Dictionary<string, object> param = new Dictionary<string, object>();
        // Keeps only the number part of the displayed price string.
        string price = UIUtil.GetNumberFromString(str);
        param.Add("Price", price);
        param.Add("GetNow", num);
        param.Add("IsDummy", IsDummy);
        Action<Dictionary<string, object>> action = new Action<Dictionary<string, object>>(APICallBack);
        param.Add("APICB", action);
        param.Add("IsCrystal", !(ShopBothData.ProductCategoryId == 4));
        APICallBack(param);//ダミー購入する品物情報を再取得し
    }


    /// <summary>
    /// Sets HaltPurchase, which stays set until a result handler or a cancel clears it. Crystal
    /// products first send a reserve request with item id 0 and status 3; on success
    /// SetAccessPurchase starts the store purchase, and on failure CrystalCancel runs. Other
    /// products show a confirmation board: OK sends a SHOP_EXCHANGE request whose result reaches
    /// CrystalSuccess or CrystalFail, while cancel or a tap outside closes the board and clears
    /// HaltPurchase.
    /// </summary>
    private void APICallBack(Dictionary<string, object> Param)
    {
        DataAgent.Instance.HaltPurchase = true;

        string CallBackPrefix = "Crystal";

        APIAccessParameter AccessParam = new APIAccessParameter();
        if ((bool)Param["IsCrystal"])
        {
            APIAccessParameter _param = new APIAccessParameter();
            _param.m_reserveItemId = 0;
            _param.m_reserveStatus = 3;
            APIAgent.Instance.Access(APIAccessId.ID.SHOP_RESERVE_ITEM, this, "SetAccessPurchase", "CrystalCancel", _param);
            return;
        }
        else
        {
            GameObject temp_am = UIManager.ShowOverlay("TutorialOverlay",
                null, null);
            TutorialOverlayManager temp_man
                = temp_am.GetComponent<TutorialOverlayManager>();

            temp_man.TW_Show_Buy_Borad(ShopBothData.ProductDescription);
            temp_man.TW_OkButton
                = delegate ()
                {
                    // An unparsable ProductId leaves 0 as the exchange id.
                    int temp_productId = 0;
                    int.TryParse(ShopBothData.ProductId, out temp_productId);
                    AccessParam.m_nShopAssetIdForExchange
                        = temp_productId;
                    APIAgent.Instance.Access(APIAccessId.ID.SHOP_EXCHANGE,
                        this, CallBackPrefix + "Success",
                        CallBackPrefix + "Fail", AccessParam);
                    // MakePurchase adds no Success or Fail entries, so on that path SuccessCB and
                    // FailCB keep their earlier values.
                    if (Param.ContainsKey("Success"))
                    {
                        SuccessCB = (Action)Param["Success"];
                    }
                    if (Param.ContainsKey("Fail"))
                    {
                        FailCB = (Action)Param["Fail"];
                    }
                    UIManager.CloseOverlay("TutorialOverlay");
                };
            temp_man.TW_CancelButton
                = delegate ()
                {
                    UIManager.CloseOverlay("TutorialOverlay");
                    DataAgent.Instance.HaltPurchase = false;
                };
            temp_man.OnTap = delegate ()
            {
                UIManager.CloseOverlay("TutorialOverlay");
                DataAgent.Instance.HaltPurchase = false;
            };
        }
    }
    /// <summary>
    /// Sets the callback that CrystalSuccess runs when the bought product is not category 11.
    /// </summary>
    public void SetTW_SuccessCB(Action a_Callback)
    {
        SuccessCB = a_Callback;
    }

    /// <summary>
    /// Starts the store purchase for ProductId; the result comes back by name to CrystalSuccess,
    /// CrystalFail or CrystalCancel.
    /// </summary>
    private void SetAccessPurchase()  //実際の課金処理
    {
        string CallBackPrefix = "Crystal";
        Singleton<PurchaseManager>.Instance.Purchase(ProductId, this, CallBackPrefix + "Success", CallBackPrefix + "Fail", "CrystalCancel");
    }

    /// <summary>
    /// Runs after a store purchase or an exchange succeeds. The purchase count goes up by one.
    /// Setting RemainingSeconds to -1 makes a running countdown end and disable the button on its
    /// next tick, and battle shops are closed. The reward presentation then starts: category 11
    /// also adds its ITEM entries to local user data, and other categories call SuccessCB.
    /// HaltPurchase is cleared last.
    /// </summary>
    private void CrystalSuccess()
    {
        ShopBothData.PurchseCount += 1;//購入した
        ShopManager.SetDisplayInviteDialog(false);
        if (ShopBothData != null)
        {
            ShopBothData.RemainingSeconds = -1;
            ShopBothData.IsShopReload = true;
            if (m_shop != null)
            {
                //確実に更新する
                m_shop.RefreshItems();
            }
        }
        //バトルショップだったら閉じる
        if (m_shop != null && m_shop.IsBattle)
        {
            PopupShop.AllDone = true;
            m_shop.Hide();
        }

        if (HasShopBothData)
        {
            // TW:宝箱ガチャの演出を挿入
            Start_TW_TreasureGet();

            // Category 11 adds the count of each ITEM-category entry to the local item counts
            // without a reload.
            if (ShopBothData.ProductCategoryId == 11) //ミスリル減算ファンクション
            {
                AssetData tempItem = null;
                for (int i = 0; i < ShopBothData.itemList.Length; i++)
                {
                    if (ShopBothData.itemList[i].AssetCategoryId == AssetData.CATEGORY.ITEM)
                    {
                        tempItem = ShopBothData.itemList[i];

                        if (tempItem != null)
                        {
                            masterDataManager.Instance.userDataInfo.AddItem(tempItem.AssetValue, tempItem.AssetNum);
                        }
                    }
                }

                Action<Dictionary<string, object>> action = null;
                if (SuccessCB != null)
                {
                    action = (x) =>
                    {
                        SuccessCB();
                    };
                }
            }
            else
            {
                if (ShopBothData.ItemNum > 0)//ガチャのやつです
                {
                }
                if (SuccessCB != null)
                {
                    SuccessCB();
                }
            }
        }
        DataAgent.Instance.HaltPurchase = false;
    }

    /// <summary>
    /// Collects the rewards to present. Category 4 has no item list of its own: its ProductId is
    /// parsed and matched against ShopAssetId in the master exchange data, and that entry's list
    /// replaces itemList. A missing match, an unparsable id or an empty list means nothing is
    /// shown.
    /// </summary>
    private void Start_TW_TreasureGet()
    {
        if (ShopBothData.ProductCategoryId != 4)
        {
            if (ShopBothData.itemList == null) return;
            if (ShopBothData.itemList.Length == 0) return;
        }
        else
        {
            int temp_exchangeId = 0;
            int.TryParse(ShopBothData.ProductId, out temp_exchangeId);
            if (temp_exchangeId <= 0) return;

            ShopExchangeUserData exChangeShopInfo = null;
            ShopExchangeUserData[] temp_in = masterDataManager.Instance.shopData.shopExchangeUserDataArray;
            for (int i = 0; i < temp_in.Length; i++)
            {
                if (temp_in[i].ShopAssetId == temp_exchangeId)
                {
                    exChangeShopInfo = temp_in[i];
                    break;
                }
            }
            if (exChangeShopInfo == null) return;
            ShopBothData.itemList = exChangeShopInfo.TW_ExchangeList;
            if (ShopBothData.itemList == null) return;
            if (ShopBothData.itemList.Length == 0) return;
        }
        //在庫数が無ければ動作させない
        Queue<AssetData> temp_list = new Queue<AssetData>();
        foreach (AssetData _iList in ShopBothData.itemList)
        {
            temp_list.Enqueue(_iList);
        }

        Show_TW_TreasureRewardItem(temp_list);
    }

    /// <summary>
    /// Shows one reward per modal and calls itself from that modal's close callback, so items
    /// appear one after another. Monsters use the monster animation with their base id and soul
    /// count; other items use the stage-clear item modal. When the queue is empty, the full list
    /// appears in a prize overview. If the world map is also active and the path of the Mana_Well
    /// action exists, the footer indicator is switched on.
    /// </summary>
    private void Show_TW_TreasureRewardItem(Queue<AssetData> _itemQueue)
    {
        if (_itemQueue != null && _itemQueue.Count > 0)
        {
            AssetData temp_item = _itemQueue.Dequeue();
            Dictionary<string, object> _param = new Dictionary<string, object>();
            string modalName = "ModalStageClearItemGet";
            bool _monsterFlg = false;//目玉親父専用の演出かどうか
            if (temp_item.AssetCategoryId == AssetData.CATEGORY.MONSTER)
            {
                _monsterFlg = true;
                modalName = "ModalMonsterGetAnimation";
                _param.Add("MonsterBaseId", temp_item.AssetValue);
                _param.Add("SoulNum", temp_item.AssetNum);
            }
            else
            {
                _param.Add("IsTreasure", false);
            }

            UIBase modalObj = UIManager.ShowModalNoBgmFade(modalName, _param, (x) =>
            {
                //モーダルを非表示にしてからはじめるため
                //temp_objの非表示アニメが終わるまで待機する
                Show_TW_TreasureRewardItem(_itemQueue);
            }, false);
            if (!_monsterFlg)
            {
                modalObj.GetComponent<ModalStageClearItemGet>().InitDropItem(
                        (int)temp_item.AssetCategoryId,
                        temp_item.AssetValue,
                        temp_item.AssetNum,
                        string.Empty,
                        null,
                        null,
                        true);
            }
        }
        else
        {
            List<AssetData> _temp_ItemList = new List<AssetData>();
            foreach (AssetData _iList in ShopBothData.itemList)
            {
                _temp_ItemList.Add(_iList);
            }
            // 全てのレアドロップが終わったらオーバービューを表示
            Dictionary<string, object> _param = new Dictionary<string, object>();
            _param.Add("DataList", _temp_ItemList);
            UIManager.ShowModal("ModalPrizeOverview", _param, (x) =>
            {
            });

            if (WorldMapDataManager.Instance.TW_Worldmap != null)
            {
                WorldMap curr = WorldMapDataManager.Instance.TW_Worldmap.GetComponent<WorldMap>();
                if (curr != null && curr.gameObject.activeSelf)
                {
                    WorldMapAction _mav = WorldMapDataManager.Instance.GetActionByTag("Action:Mana_Well");
                    int _tPost = _mav.RequiredPath;
                    int _tProg = _mav.RequiredProgress;

                    MapPath _pathTemp = curr.GetPathByNumber(_tPost);
                    if (_pathTemp != null)
                    {
                        WindowIndicator currentIndicator = UIManager.GetWindow("WindowIndicator") as WindowIndicator;
                        if (currentIndicator != null && currentIndicator.footer != null)
                        {
                            currentIndicator.footer.ToggleTW_Borg(true);
                        }
                    }
                }
            }
        }
    }

    /// <summary>
    /// Clears the purchase lock and the invite dialog flag, then runs SuccessCB.
    /// </summary>
    private void ManaSuccess()
    {

        DataAgent.Instance.HaltPurchase = false;
        ShopManager.SetDisplayInviteDialog(false);
        SuccessCB();
    }
    /// <summary>
    /// A cancel only clears the lock and runs FailCB; unlike the fail handlers, it leaves the
    /// invite dialog flag as it is.
    /// </summary>
    private void CrystalCancel()
    {

        DataAgent.Instance.HaltPurchase = false;
        if (FailCB != null) FailCB();//戻る
    }

    private void CrystalFail()
    {
        DataAgent.Instance.HaltPurchase = false;
        ShopManager.SetDisplayInviteDialog(false);
        if (FailCB != null) FailCB();//戻る
    }
    private void ManaFail()
    {
        DataAgent.Instance.HaltPurchase = false;
        ShopManager.SetDisplayInviteDialog(false);
        if (FailCB != null) FailCB();//戻る
    }

    /// <summary>
    /// Starts particle emission and moves the effect to targetPosition over Duration with an
    /// easeOutCirc curve. iTween then calls StopEffect on this object with the effect as its
    /// argument.
    /// </summary>
    private void DisplayEffect(GameObject effectObject, Vector3 targetPosition)
    {
        PlayEffect(effectObject);
        iTween.MoveTo(effectObject, iTween.Hash("time", Duration, "position", targetPosition, "easetype", iTween.EaseType.easeOutCirc, "oncomplete", "StopEffect", "oncompletetarget", gameObject, "oncompleteparams", effectObject));
    }

    private void PlayEffect(GameObject targetObject)
    {
        if (targetObject == null) return;
        SetEmissions(targetObject, true);
    }

    /// <summary>
    /// Stops emission and moves the effect back to its parent's origin, so the next DisplayEffect
    /// starts from there.
    /// </summary>
    private void StopEffect(GameObject targetObject)
    {
        if (targetObject == null) return;
        SetEmissions(targetObject, false);

        targetObject.transform.localPosition = Vector3.zero;
    }

    private void SetEmissions(GameObject targetObject, bool value)
    {
        ParticleSystem[] systems = targetObject.GetComponentsInChildren<ParticleSystem>();
        foreach (ParticleSystem fx in systems)
        {
            fx.enableEmission = value;
        }
    }

    /// <summary>
    /// 購入したものは表示を消す。それ以外は表示する
    /// </summary>
    private void ReloadShopList()
    {
        // Called by name after the item data request in DetourQuickBuy; it marks the data for
        // reload before asking the shop to refresh.
        ShopBothData.IsShopReload = true;
        if (m_shop != null) m_shop.RefreshItems();
    }


    /// <summary>
    /// 730日以上か
    /// </summary>
    /// <param name="periodSec"></param>
    /// <returns></returns>
    private static bool IsInfinityEnd(int periodSec)
    {
        // 730 * 86400 = 63,072,000, so 63,072,000 seconds or more returns true and anything
        // shorter returns false.
        if (INFINITY_BORDER_DAYS * 86400 <= periodSec)
        {
            return true;
        }
        return false;
    }
}
