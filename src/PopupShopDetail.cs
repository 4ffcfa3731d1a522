/*
 * Shows the detail window for one shop entry and runs its purchase. The window reads
 * ShopBothUserData from its window data and lazily caches the first ITEM-category asset in it as
 * the ticket, along with that ticket's master item data. Setup fills the wrap list with one large
 * banner, then one row per exchangeable monster id. A purchase sets
 * DataAgent.Instance.HaltPurchase, reserves the item, then starts the platform purchase. When the
 * confirm modal closes, user data is fetched and the ticket is shown. Each purchase outcome clears
 * the flag, and Hide does nothing while it is set.
 */
using System.Collections.Generic;
using UnityEngine;

//==============================================================================
/// <summary>
/// ショップ一覧から一つを選んだ時の詳細画面クラス
/// </summary>
//==============================================================================
public class PopupShopDetail : UIWindow
{
	//--------------------------------------------------------------------------
	/// <summary>
	/// このクラスで使用するプロパティ
	/// </summary>
	//--------------------------------------------------------------------------
	#pragma warning disable 0108, 0114

    [SerializeField]
    private UIWrapContentMulti  m_Wrap;

    [SerializeField]
    private UIScrollView        m_ScrollView;

    [SerializeField]
    private UIPanel             m_ScrollBar;             // スクロールバー

    #pragma warning restore 0108, 0114
    //==============================================================================
    // メンバー
    //==============================================================================
    private ShopBothUserData _ShopUserData = null;
    /// <summary>
    /// Cached first ITEM-category asset from the shop data; stays null until TicketAssetData finds
    /// one.
    /// </summary>
    private AssetData _TicketAssetData = null;
    private ItemTable.ItemData _TicketItemData = null;

    //==============================================================================
    // プロパティ
    //==============================================================================
    private ShopBothUserData ShopUserData
    {
        get
        {
            // While the lookup keeps returning null, every access repeats it, so later reads can
            // still succeed once m_data holds the entry.
            if(_ShopUserData == null)
            {
                _ShopUserData = UIUtil.GetData<ShopBothUserData>(m_data, "ShopBothUserData");
            }
            return _ShopUserData;
        }
    }

    private int[] MonsterIdArray
    {
        get
        {
            // Without shop data this returns an empty array, but ExchangeMonsterList itself can be
            // null, which is why SetupMonsterInfo checks for both.
            if(ShopUserData == null){return new int[0];}
            return ShopUserData.ExchangeMonsterList;
        }
    }

    private AssetData TicketAssetData
    {
        get
        {
            if(ShopUserData == null){return null;}
            if(_TicketAssetData == null)
            {
                // Takes the first ITEM entry in itemList. If there is none, the cache stays null
                // and the scan runs again on the next access.
                foreach(AssetData ad in ShopUserData.itemList)
                {
                    if(ad.AssetCategoryId != AssetData.CATEGORY.ITEM){continue;}
                    _TicketAssetData = ad;
                    break;
                }
            }
            return _TicketAssetData;
        }
    }

    private ItemTable.ItemData TicketItemData
    {
        get
        {
            if(TicketAssetData == null){return null;}
            if(_TicketItemData == null)
            {
                // Resolved from the ticket's AssetValue and cached after the first non-null
                // result.
                _TicketItemData = MasterDataAssets.GetItemData(TicketAssetData.AssetValue);
            }

            return _TicketItemData;
        }
    }

    private PopupShop Shop
    {
        get
        {
            // Not cached: it is read from m_data on each access and is null when no parent shop
            // was passed in.
            return UIUtil.GetData<PopupShop>(m_data, "PopupShop");
        }
    }

    private bool IsBattle
    {
        get
        {
            // True only when an active screen exists and its Name is exactly "ScreenBattle".
            if(UIManager.Internal.m_ActiveScreen == null){return false;}
            if(UIManager.Internal.m_ActiveScreen.Name != "ScreenBattle"){return false;}
            return true;
        }
    }

    //==============================================================================
    // 関数
    //==============================================================================
    //--------------------------------------------------------------------------
    /// <summary>
    /// 購入中以外ならウィンドウを閉じて良い
    /// </summary>
    public override void Hide()
    {
        // While a purchase is in progress, Hide is ignored and the window stays open until one of
        // the purchase callbacks clears the flag.
        if(DataAgent.Instance.HaltPurchase){return;}
        base.Hide();
    }

    //--------------------------------------------------------------------------
    /// <summary>
    /// 初期化
    /// </summary>
    public override void Initialize(Dictionary<string, object> data, System.Action<Dictionary<string, object>> cb)
    {
        base.Initialize(data, cb);
        // Setup runs after base.Initialize, and its properties read the window data through
        // m_data.
        Setup();
    }

    //--------------------------------------------------------------------------
    /// <summary>
    /// 初期化
    /// </summary>
    private void Setup()
    {
        // The banner group is registered before the monster group. When there are no monster ids,
        // SetupMonsterInfo registers nothing, so the list holds only the banner.
        SetupScrollView();
        SetupBanner();
        SetupMonsterInfo();
    }

    //--------------------------------------------------------------------------
    /// <summary>
    /// スクロールビュー初期化
    /// </summary>
    private void SetupScrollView()
    {
        // スクロールビューのパネル設定
        SetPanelDepthByParent(m_ScrollView.panel, 1);
        // スクロールバーのパネル設定
        SetPanelDepthByParent(m_ScrollBar, 1);
    }

    //--------------------------------------------------------------------------
    /// <summary>
    /// バナー初期化
    /// </summary>
    private void SetupBanner()
    {
        GameObject banner = Resources.Load<GameObject>("UIWidgets/ListPartShopBannerLarge");
        // The fill callback ignores both indices and hands every banner instance the whole
        // ShopBothUserData under the key "ShopBothData".
        m_Wrap.RegisterGroup
        (
            "ListPartShopBannerLarge", 380, 1, 1
            , banner
            , null
            ,delegate(GameObject go, int index, int rIndex)
            {
                Dictionary<string, object> data = new Dictionary<string, object>();
                data.Add("ShopBothData", ShopUserData);
                ListPartShopBannerLarge bannerPart = go.GetComponent<ListPartShopBannerLarge>();
                bannerPart.UpdateData(data);
            },false
        );
    }

    //--------------------------------------------------------------------------
    /// <summary>
    /// チケット交換モンスター情報初期化
    /// </summary>
    private void SetupMonsterInfo()
    {
        // With a null or empty id array, no monster group is registered at all.
        if(MonsterIdArray == null || MonsterIdArray.Length == 0){return;}

        // The third argument is capped at 6 while the fourth is the full count. For example, 10
        // ids pass 6 and 10, and 4 ids pass 4 and 4.
        GameObject monster = Resources.Load<GameObject>("UIWidgets/ListPartTicketMonster");
        //複数のプレハブの初期化
        m_Wrap.RegisterGroup
        (
            "ListPartTicketMonster"
            ,140
            ,MonsterIdArray.Length < 6 ? MonsterIdArray.Length : 6
            ,MonsterIdArray.Length
            ,monster , null
            ,delegate(GameObject go, int index, int rIndex)
            {
                // rIndex can arrive negative, so its absolute value is used as the array index: -3
                // reads element 3. That value must stay below MonsterIdArray.Length.
                int rnum = rIndex < 0 ? -rIndex : rIndex;

                Dictionary<string, object> data = new Dictionary<string, object>();
                data.Add("MonsterId", MonsterIdArray[rnum]);

                ListPartTicketMonster pageContent = go.GetComponent<ListPartTicketMonster>();
                pageContent.UpdateData(data);
            },false
        );
    }

    //--------------------------------------------------------------------------
    /// <summary>
    /// 購入開始
    /// </summary>
    public void OnTapPurchase()
    {
        // A second tap while a purchase is running, or a tap with no shop data, is ignored, so
        // only one reservation is in flight at a time.
        if(ShopUserData == null){return;}
        if(DataAgent.Instance.HaltPurchase){return;}

        // 予約
        DataAgent.Instance.HaltPurchase = true;
        // The flag is set before the reserve request. SetAccessPurchase and CrystalCancel are
        // named by string as its success and failure handlers, so a failed reservation also clears
        // the flag.
        APIAccessParameter param = new APIAccessParameter();
        param.m_reserveItemId = 0;
        param.m_reserveStatus = 3;
        APIAgent.Instance.Access(APIAccessId.ID.SHOP_RESERVE_ITEM, this, "SetAccessPurchase", "CrystalCancel", param);
    }

    //--------------------------------------------------------------------------
    /// <summary>
    /// 課金引数設定
    /// </summary>
    private void SetAccessPurchase()
    {
        // The product id is the master-data product for ShopAssetId, turned into a string. All
        // three named outcome handlers clear HaltPurchase.
        string id = masterDataManager.Instance.getShopProductId(ShopUserData.ShopAssetId).ToString();
        Singleton<PurchaseManager>.Instance.Purchase(id, this, "CrystalSuccess", "CrystalFail", "CrystalCancel");
    }
    //--------------------------------------------------------------------------
    /// <summary>
    /// クリスタル購入成功
    /// </summary>
    private void CrystalSuccess()
    {
        // Besides counting the purchase, setting RemainingSeconds to -1 and IsShopReload to true
        // marks the entry for reload, and the parent shop list refreshes if one was passed in.
        ShopUserData.PurchseCount++;

		ShopManager.SetDisplayInviteDialog(false);

        ShopUserData.RemainingSeconds = -1;
        ShopUserData.IsShopReload = true;

        if(Shop != null)
        {
            Shop.RefreshItems();
        }

        Dictionary<string, object> data = new Dictionary<string, object>();
        // The confirm modal shows ItemNum, and UpdateItemList runs when it closes. The purchase
        // flag is cleared only after that modal is opened.
        data.Add("CrystalResult", ShopUserData.ItemNum);
        UIManager.ShowModal("PopupShopConfirm", data, new System.Action<Dictionary<string, object>>(UpdateItemList));
        DataAgent.Instance.HaltPurchase = false;
    }

    //--------------------------------------------------------------------------
    /// <summary>
    /// クリスタル購入失敗
    /// </summary>
    private void CrystalFail()
    {
        // Failure also turns off the invite dialog, whereas cancel only clears the flag.
        DataAgent.Instance.HaltPurchase = false;
		ShopManager.SetDisplayInviteDialog(false);
    }

    //--------------------------------------------------------------------------
    /// <summary>
    /// クリスタル購入キャンセル
    /// </summary>
    private void CrystalCancel()
    {
        DataAgent.Instance.HaltPurchase = false;
    }

    //--------------------------------------------------------------------------
    /// <summary>
    /// アイテムリスト更新
    /// </summary>
    private void UpdateItemList(Dictionary<string, object> returnParam = null)
    {
        APIAccessParameter param = new APIAccessParameter();
        // The item id is sent only when the ticket item is known. Success and failure are both
        // routed to ItemGet, so the ticket display follows either way.
        if(TicketItemData != null){param.m_nItemId = TicketItemData.ItemId;}
        APIAgent.Instance.Access(APIAccessId.ID.USER_GACHA_DATA, this, "ItemGet", "ItemGet", param);
    }

    private void ItemListFail()
    {
        UpdateItemList();            
    }

    //--------------------------------------------------------------------------
    /// <summary>
    /// ガシャ画面へ移行
    /// </summary>
    private void ItemGet()
    {
        // Without ticket item data, no modal opens and the window stays open.
        if(TicketItemData == null){return;}

        Dictionary<string, object> itemGetData = new Dictionary<string, object>();
        itemGetData.Add("itemData", TicketItemData);
        itemGetData.Add("itemTitle", ShopUserData.TicketCampaignTitle);

        UIManager.ShowModal("ModalCommonItemGet", itemGetData, delegate(Dictionary<string, object> x)
        {
            // During battle, the parent shop and this window are closed instead of showing the
            // follow-up popup.
            if(IsBattle)
            {
                if(Shop != null){Shop.Hide();}
                Hide();
                return;

            }

            Dictionary<string, object> data = new Dictionary<string, object>();
            data.Add("ItemId", TicketAssetData.AssetValue);
            data.Add("ItemGetNum", TicketAssetData.AssetNum);
            data.Add("ExType", ExchangeData.EXCHANGE_TYPE.EXCHANGE_TYPE_EXCHANGE_CHARACTER);

            // One specific AssetValue opens PopupItemGetConfirm with the item id, the count and
            // the character-exchange type. Any other ticket is shown as a one-entry list in
            // ModalPrizeOverview.
            if (TicketAssetData.AssetValue == 23)
            {
                UIManager.ShowModal("PopupItemGetConfirm", data);
            }
            else
            {
                List<AssetData> array = new List<AssetData>();
                array.Add(TicketAssetData);

                Dictionary<string, object> ticketData = new Dictionary<string, object>();
                ticketData.Add("DataList", array);
                UIManager.ShowModal("ModalPrizeOverview", ticketData);
            }
            // This Hide is still skipped if HaltPurchase has been set again by then.
            Hide();
        });
    }
}
