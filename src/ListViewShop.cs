/*
 * Builds the shop's scrolling list for the current tab: Load picks the tab's data array, creates
 * one list-part widget per displayable entry, registers each widget as a fixed-size group on the
 * UIWrapContentMulti of TableView and records a scroll offset per key in m_posisionList. Load must
 * run before the other members, because it creates ShopItemList and m_posisionList, which they
 * read. m_totalPos holds the running content height; Load compares it with the panel height to
 * decide whether scrolling is enabled. The validity coroutines either destroy stale widgets and
 * scroll again, or ask the owning PopupShop to rebuild the list, while SetScrollPosition moves the
 * view to a recorded offset.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using UnityEngine;

public class ListViewShop : MonoBehaviour
{
    /// <summary>
    /// CRYSTAL and MANA are shared keys in m_posisionList. SetPos keeps the first offset stored
    /// under them, so they point at the first crystal item and the first mana item.
    /// </summary>
    public const string CRYSTAL = "crystal";
    public const string MANA = "mana";

    [SerializeField]
    private UIScrollView ScrollView;

    [SerializeField]
    private GameObject TableView;

    [SerializeField]
    private UIPanel Panel;

    [SerializeField]
    private UIPanel BarPanel;

    [SerializeField]
    private List<GameObject> ShopItemList;

    /// <summary>
    /// Read from Param in Load. IsLoadable and LoadBannerItem treat indices below CrystalCount as
    /// crystal purchase entries and the rest as mana entries.
    /// </summary>
    private int ShopItemCount;
    private int CrystalCount
;
    /// <summary>
    /// Counted only by LoadBannerItem, once for each banner widget it creates.
    /// </summary>
    private int BannerItemCount;

    /// <summary>
    /// Counts the widgets added in Load's loop. The legal footer is loaded with ListItemCount - 1
    /// as its item index.
    /// </summary>
    private int ListItemCount;

    private GameObject ShopTerminate;
    private GameObject ShopNoItem;

    /// <summary>
    /// Passed back to SetScrollPosition after _CheckItemValidity has pruned the list.
    /// SetScrollPosition(string) sets it to RECOMMEND, which maps to the empty key, so a later
    /// re-scroll returns to the top.
    /// </summary>
    private PopupShop.SHOP_LIST_TYPE m_openType;

    private PopupShop m_shop;
    private ShopData.SHOP_TAB_TYPE m_tabType = ShopData.SHOP_TAB_TYPE.NORMAL;

    // List Part の余白
    private int LISTPART_MARGIN = 10;

    /// <summary>
    /// Running content height in pixels. Before a widget is added it equals that widget's top
    /// offset, and after it is added it has grown by the widget's height plus LISTPART_MARGIN.
    /// </summary>
    private int m_totalPos;

    // 新着バナーは一番上に消えるようにする
    private int NEW_BANNER_MARGIN;

    /// <summary>
    /// Stays true while no group has been registered. Load then uses it to choose between the
    /// terminate/no-item views and the list.
    /// </summary>
    private bool IsShopTerminate = true;

    /// <summary>
    /// Maps a product or group key to the Y offset that SetScrollPosition scrolls to.
    /// </summary>
    private Dictionary<string, int> m_posisionList;

    /// <summary>
    /// パネル参照
    /// </summary>
    /// <returns></returns>
    public UIPanel GetUIPanel()
    {
        return Panel;
    }

    /// <summary>
    /// // バーパネル参照
    /// </summary>
    /// <returns></returns>
    public UIPanel GetUIBarPanel()
    {
        return BarPanel;
    }

    /// <summary>
    /// アイテムリストをリセットする
    /// </summary>
    public void ResetList()
    {
        // Destroyed entries stay in ShopItemList. Unity's overloaded equality makes them compare
        // equal to null, which the later loops skip.
        foreach (GameObject item in ShopItemList)
        {
            if (item != null)
            {
                GameObject.Destroy(item);
            }
        }
    }

    /// <summary>
    /// 表示されているアイテムがまだ有効かをチェックして、
    /// 無効になっているのであればリストから削除する
    /// </summary>
    public void CheckItemValidity()
    {
        // Runs as a coroutine so that the list can be pruned one frame after the Destroy calls
        // have taken effect.
        StartCoroutine (_CheckItemValidity());
    }

    /// <summary>
    /// Banner parts are removed when they are not sellable or not sellable for the user's status.
    /// Plain ListPartShop parts are removed only when they are not sellable.
    /// </summary>
    IEnumerator _CheckItemValidity(){
        foreach (GameObject obj in ShopItemList)
        {
            if (obj != null)
            {
                ListPartShopBanner partBanner = obj.GetComponent<ListPartShopBanner>();
                if (partBanner != null)
                {
                    if (partBanner.ShopBothData != null)
                    {
                        if (!partBanner.ShopBothData.IsSellable() ||
                            !partBanner.ShopBothData.IsUserStatusSellable())
                        {
                            Destroy(obj);
                        }
                    }
                }

                ListPartShop part = obj.GetComponent<ListPartShop>();
                if (part != null )
                {
                    if (part.ShopBothData != null)
                    {
                        if (!part.ShopBothData.IsSellable())
                        {
                            Destroy(obj);
                        }
                    }
                }
            }
        }

        // Destroy is deferred until the end of the current frame. After this yield the destroyed
        // widgets compare equal to null, so RemoveAll can drop them from ShopItemList.
        yield return new WaitForEndOfFrame();
        ShopItemList.RemoveAll(x => x==null);

        // Scrolls again, because removing widgets changes what is visible at the stored offsets.
        SetScrollPosition(m_openType);
    }

    /// <summary>
    /// Only ListPartShopBanner widgets have a new mark to clear, so other list parts are left
    /// alone.
    /// </summary>
    public void AllOffItemNewMark()
    {
        foreach (GameObject obj in ShopItemList)
        {
            if (obj != null)
            {
                ListPartShopBanner partBanner = obj.GetComponent<ListPartShopBanner>();
                if (partBanner != null)
                {
                    partBanner.TurnOffNewTexture();
                }
            }
        }
    }

    /// <summary>
    /// 表示されているアイテムがまだ有効かをチェックして、
    /// 無効になっているのであればリストから削除する
    /// </summary>
    public void CheckItemValidityRebuild()
    {
        StartCoroutine(_CheckItemValidityRebuild());
    }

    /// <summary>
    /// Unlike _CheckItemValidity, this destroys nothing: it stops at the first widget that fails a
    /// check and has m_shop rebuild the whole list. Banners also fail when they are no longer
    /// exchangeable.
    /// </summary>
    IEnumerator _CheckItemValidityRebuild()
    {
        bool needRebuild = false;
        foreach (GameObject obj in ShopItemList)
        {
            if (obj != null)
            {
                ListPartShopBanner partBanner = obj.GetComponent<ListPartShopBanner>();
                if (partBanner != null)
                {
                    if (partBanner.ShopBothData != null)
                    {
                        if (!partBanner.ShopBothData.IsSellable() ||
                            !partBanner.ShopBothData.IsUserStatusSellable())
                        {
                            needRebuild = true;
                            // One failing widget is enough to require a rebuild, so the scan stops
                            // here.
                            break;
                        }
                    }
                    if (partBanner.ShopBothData != null)
                    {
                        if (!partBanner.ShopBothData.IsExchangable())
                        {
                            needRebuild = true;
                            break;
                        }
                    }
                }

                ListPartShop part = obj.GetComponent<ListPartShop>();
                if (part != null)
                {
                    if (part.ShopBothData != null)
                    {
                        if (!part.ShopBothData.IsSellable() ||
                            !part.ShopBothData.IsUserStatusSellable())
                        {
                            needRebuild = true;
                            break;
                        }
                    }
                }
            }
        }

        // Waits one frame before asking m_shop to rebuild.
        yield return new WaitForEndOfFrame();

        if (needRebuild)
        {
            m_shop.ShopRebuild();
        }
    }


    /// <summary>
    /// shoptop.prefabを読み込んでjsonファイルのデータを反映
    /// </summary>
    public void Load(Dictionary<string, object> Param)
    {
        // Replaces the old collections instead of clearing them. Widgets from an earlier Load are
        // destroyed only if ResetList ran first.
        m_posisionList = new Dictionary<string, int>();
        ShopItemList   = new List<GameObject>();

        // These four entries are read by direct cast: a missing key throws KeyNotFoundException
        // and a value of the wrong type throws InvalidCastException.
        ShopTerminate	= (GameObject)Param["ShopTerminate"];
        ShopNoItem		= (GameObject)Param["ShopNoItem"];

        ShopItemCount	= (int)Param["ShopItemCount"];
        CrystalCount	= (int)Param["CrystalCount"];

        m_shop = UIUtil.GetData<PopupShop>(Param, "ShopReference", null);

        m_tabType = UIUtil.GetData<ShopData.SHOP_TAB_TYPE>(Param,"TabType", ShopData.SHOP_TAB_TYPE.NORMAL);

        // Reset here so that only the groups registered by this Load decide whether the shop
        // counts as empty.
        IsShopTerminate = true;

        GameObject obj = null;       // 生成するobj

        // fixed size len test
        UIWrapContentMulti wrap = TableView.GetComponent<UIWrapContentMulti>();
        // Drops the groups from any earlier Load before new ones are registered.
        wrap.ClearGroups();
        
        List<GameObject> legalObjList = new List<GameObject>();

        // The counter in each key is incremented before the key is built, so each key is new and
        // each group holds a single widget sized by its own height. Example: the first card
        // purchase passes cp_num 0 to LoadShopItem, cp_num becomes 1, and the key is
        // "cardpurchase_1".
        Dictionary<string, List<GameObject>> groupToRegisterDict = new Dictionary<string, List<GameObject>>();

        ListItemCount = 0;
        m_totalPos = 0;

        // cp_num is shared by the card purchase, crystal banner, card exchange, pack exchange and
        // other exchange branches. cr_saleNum counts campaign crystals, cr_num counts plain
        // crystals and ma_num counts mana items. Each counter is passed to LoadShopItem as
        // ItemNum.
        int cp_num = 0;
        int cr_num = 0;
        int cr_saleNum = 0;
        int ma_num = 0;

        // Holds the position key of the current widget. Every branch that creates a widget sets it
        // before SetPos reads it.
        string prefKey = string.Empty;

        bool isRegisteredForCardBanner = false;

        ShopBothUserData[] shopBothDataList = null;

        // Only NORMAL and RECOMMEND select an array. Any other tab leaves it null, which skips the
        // loop and leaves IsShopTerminate true.
        if(m_tabType == ShopData.SHOP_TAB_TYPE.NORMAL){
            Debug.LogWarning("Creating list part for DEFAULT");
            shopBothDataList = masterDataManager.Instance.shopData.shopDefaultUserDataArray;
        }else if(m_tabType == ShopData.SHOP_TAB_TYPE.RECOMMEND){
            Debug.LogWarning("Creating list part for RECOMMEND");
            shopBothDataList = masterDataManager.Instance.shopData.shopRecommendUserDataArray;
        }

        // Pathの確定
        if( shopBothDataList != null)
        {
            // The banner bundle is opened once for the whole loop, so banner textures can be read
            // from it to measure their height. It is unloaded with Unload(false) after the loop,
            // which frees the bundle but keeps the assets already loaded from it.
            string ShopImagesBanner = AssetManager.SavPath() + "/Images/Shop/ShopImages";
            ListPartShopBanner.TWAbcr = AssetBundle.CreateFromFile( ShopImagesBanner );

            for (int i = 0; i < shopBothDataList.Length; i++)
            {
                ShopBothUserData shopBothData = shopBothDataList[i];
                if (shopBothData == null)
                {
                    continue;
                }

                // Only entries shown as single items are listed here.
                if (shopBothData.DisplayType != (int)ShopDefaultUserData.DISPLAY_TYPE.SINGLE)
                {
                    continue;
                }

                obj = null;
                // Cleared on every pass so that a widget from an earlier entry cannot be added
                // again.
                isRegisteredForCardBanner = false;

                // An entry with no banner and a consumable product category becomes a
                // card-purchase part. If it is not sellable, the continue statements skip the
                // entry entirely instead of letting it fall through to the DataType branches.
                if (string.IsNullOrEmpty(shopBothData.Banner))
                {
                    if (shopBothData.ProductCategoryId == (int)AssetData.CATEGORY.CONSUMABLE ||
                            shopBothData.ProductCategoryId == (int)AssetData.CATEGORY.HIDDENCONSUMABLE ||
                            shopBothData.ProductCategoryId == (int)AssetData.CATEGORY.THIEFCONSUMABLE ||
                            shopBothData.ProductCategoryId == (int)AssetData.CATEGORY.BLOCKBUSTERCONSUMABLE)
                    {
                        if (shopBothData.IsSellable() == false) { continue; }
                        if (shopBothData.IsUserStatusSellable() == false) { continue; }

                        obj = LoadShopItem(Param, i, cp_num++, PopupShop.SHOP_ITEM_TYPE.CARDPURCHASE, shopBothData);

                        if (obj != null)
                        {
                            isRegisteredForCardBanner = true;
                            if (!groupToRegisterDict.ContainsKey("cardpurchase_" + cp_num.ToString()))
                            {
                                groupToRegisterDict["cardpurchase_" + cp_num.ToString()] = new List<GameObject>();
                            }
                            groupToRegisterDict["cardpurchase_" + cp_num.ToString()].Add(obj);
                            prefKey = shopBothData.ProductId;
                        }
                    }
                }

                // banner ?
                int height = 0;
                // Entries that were not placed as card purchases are routed by DataType: crystal,
                // game money or exchange.
                if (isRegisteredForCardBanner == false)
                {
                    if (shopBothData.DataType == ShopBothUserData.DATA_TYPE.TYPE_CRYSTAL)
                    {
                        if (shopBothData.IsSellable() == false) { continue; }
                        if (shopBothData.IsUserStatusSellable() == false) { continue; }

                        // A crystal entry becomes a banner widget when it has a banner, a sale
                        // crystal when it is a campaign item, and a plain crystal otherwise.
                        if (!string.IsNullOrEmpty (shopBothData.Banner))
                        {
                            // ファイルサイズを取得
                            int bannerHeight = UIConst.PRODUCT_BANNER_HEIGHT.HEIGHT_150;

                            Texture texture = AssetManager.GetShopBannerTexture(shopBothData.Banner, ListPartShopBanner.TWAbcr);
                            if (texture != null)
                            {
                                bannerHeight = texture.height;
                            }

                            // 高さ＋サブカテゴリー名称　150 + 124

                            PopupShop.SHOP_ITEM_TYPE type = PopupShop.SHOP_ITEM_TYPE.CRYSTALSHOP_BANNER;

                            // Only a texture whose height is exactly HEIGHT_200 selects the
                            // oversize banner. The key includes bannerHeight, so banners of
                            // different heights never share a group.
                            if (bannerHeight == UIConst.PRODUCT_BANNER_HEIGHT.HEIGHT_200)
                            {
                                type = PopupShop.SHOP_ITEM_TYPE.CRYSTALSHOP_L_BANNER;
                            }
                            obj = LoadShopItem(Param, i, cp_num++, type, shopBothData);

                            if (obj != null)
                            {
                                if (!groupToRegisterDict.ContainsKey("crystalbanner" + bannerHeight.ToString() + "_" + cp_num.ToString()))
                                {
                                    groupToRegisterDict["crystalbanner" + bannerHeight.ToString() + "_" + cp_num.ToString()] = new List<GameObject>();
                                }
                                groupToRegisterDict["crystalbanner" + bannerHeight.ToString() + "_" + cp_num.ToString()].Add(obj);
                                prefKey = shopBothData.ProductId;
                            }
                        }
                        else if (shopBothData.IsCampaign == true)
                        {
                            obj = LoadShopItem(Param, i, cr_saleNum++, PopupShop.SHOP_ITEM_TYPE.CRYSTAL, shopBothData);
                            if (obj != null)
                            {
                                if (!groupToRegisterDict.ContainsKey("saleCrystal_" + cr_saleNum.ToString()))
                                {
                                    groupToRegisterDict["saleCrystal_" + cr_saleNum.ToString()] = new List<GameObject>();
                                }
                                groupToRegisterDict["saleCrystal_" + cr_saleNum.ToString()].Add(obj);
                                prefKey = shopBothData.ProductId;
                            }
                        }
                        else
                        {
                            obj = LoadShopItem(Param, i, cr_num++, PopupShop.SHOP_ITEM_TYPE.CRYSTAL, shopBothData);
                            if (obj != null)
                            {
                                if (!groupToRegisterDict.ContainsKey("crystal_" + cr_num.ToString()))
                                {
                                    groupToRegisterDict["crystal_" + cr_num.ToString()] = new List<GameObject>();
                                }
                                groupToRegisterDict["crystal_" + cr_num.ToString()].Add(obj);
                                prefKey = shopBothData.ProductId;
                            }
                        }

                    }
                    else if (shopBothData.DataType == ShopBothUserData.DATA_TYPE.TYPE_GAMEMONEY)
                    {
                        // Mana entries need IsExchangable instead of the sellable checks.
                        if (shopBothData.IsExchangable() == false) { continue; }

                        obj = LoadShopItem(Param, i, ma_num++, PopupShop.SHOP_ITEM_TYPE.MANA, shopBothData);

                        if (obj != null)
                        {
                            if (!groupToRegisterDict.ContainsKey("mana_" + ma_num.ToString()))
                            {
                                groupToRegisterDict["mana_" + ma_num.ToString()] = new List<GameObject>();
                            }
                            groupToRegisterDict["mana_" + ma_num.ToString()].Add(obj);
                            // The asset id is appended so that each mana item has its own key,
                            // separate from the shared MANA key.
                            prefKey = MANA + shopBothData.ShopAssetId;
                        }
                    }
                    else if (shopBothData.DataType == ShopBothUserData.DATA_TYPE.TYPE_EXCHANGE)
                    {

                        if (shopBothData.IsExchangable() == false) { continue; }

                        string SoldoutParam = string.Empty;

                        // カード交換ベルトの売り切れ表示
                        if ((shopBothData.LimitNum > 0) && (shopBothData.Limit > 0))
                        {
                            SoldoutParam = "_soldout";
                        }

                        // Card-category acquisitions become EXCHANGE widgets. They all share one
                        // category-name key, and because SetPos overwrites keys other than CRYSTAL
                        // and MANA, the last such card's offset is the one kept.
                        if (shopBothData.AquireCategoryId == (int)AssetData.CATEGORY.ELEMENTAL_CARD ||
                                shopBothData.AquireCategoryId == (int)AssetData.CATEGORY.HIDDENCARD ||
                                shopBothData.AquireCategoryId == (int)AssetData.CATEGORY.THIEFCARD ||
                                shopBothData.AquireCategoryId == (int)AssetData.CATEGORY.BLOCKBUSTERCARD)
                        {
                            obj = LoadShopItem(Param, i, cp_num++, PopupShop.SHOP_ITEM_TYPE.EXCHANGE, shopBothData);

                            if (obj != null)
                            {
                                if (!groupToRegisterDict.ContainsKey("elementalcard"+ SoldoutParam +"_" + cp_num.ToString()))
                                {
                                    groupToRegisterDict["elementalcard"+ SoldoutParam +"_" + cp_num.ToString()] = new List<GameObject>();
                                }
                                groupToRegisterDict["elementalcard"+ SoldoutParam +"_" + cp_num.ToString()].Add(obj);
                                prefKey = AssetData.CATEGORY.ELEMENTAL_CARD.ToString();
                             }
                        }
                        else if(shopBothData.NeedCategoryId == (int)AssetData.CATEGORY.MANA)
                         {
                             obj = LoadShopItem(Param, i, cp_num++, PopupShop.SHOP_ITEM_TYPE.PACK_EXCHANGE, shopBothData);

                              if (obj != null)
                              {
                                  if (!groupToRegisterDict.ContainsKey("packexchange"+ SoldoutParam +"_" + cp_num.ToString()))
                                  {
                                      groupToRegisterDict["packexchange"+ SoldoutParam +"_" + cp_num.ToString()] = new List<GameObject>();
                                  }
                                  groupToRegisterDict["packexchange"+ SoldoutParam +"_" + cp_num.ToString()].Add(obj);

                                  // The purchase id picks one of two fixed position keys, so all
                                  // pack exchanges share one of these two keys.
                                  if ((PURCHASE_TABLE.ID)shopBothData.PurchaseId == PURCHASE_TABLE.ID.MANA_53)
                                  {
                                  	prefKey = "EXCHANGE_PACK_BERRY";
                                  }
                                  else
                                  {
                                  	prefKey = "EXCHANGE_PACK";
                                  }
                              }
                         }
                         else
                        {
                            obj = LoadShopItem(Param, i, cp_num++, PopupShop.SHOP_ITEM_TYPE.EXCHANGE, shopBothData);

                            if (obj != null)
                            {
                                if (!groupToRegisterDict.ContainsKey("exchange"+ SoldoutParam +"_" + cp_num.ToString()))
                                {
                                    groupToRegisterDict["exchange"+ SoldoutParam +"_" + cp_num.ToString()] = new List<GameObject>();
                                }
                                groupToRegisterDict["exchange"+ SoldoutParam +"_" + cp_num.ToString()].Add(obj);
                                prefKey = "EXCHANGE";
                            }
                        }
                    }
                }

                // リストに追加
                if (obj != null)
                {
                    ListItemCount++;

                    ListPartShopCommon listPart = obj.GetComponent <ListPartShopCommon>();
                    // height stays zero for widgets without ListPartShopCommon. Example:
                    // m_totalPos 300 and an offset of 10 record 310 as the scroll target.
                    if(listPart != null)
                        height = listPart.GetScrollOffset(LISTPART_MARGIN);

                    if (shopBothData.DataType == ShopBothUserData.DATA_TYPE.TYPE_CRYSTAL)
                    {
                        // The shared CRYSTAL and MANA keys are set in addition to prefKey. SetPos
                        // ignores them after the first time, so they keep the first crystal or
                        // mana widget's offset.
                        SetPos(CRYSTAL, (m_totalPos + height));
                    }
                    else if (shopBothData.DataType == ShopBothUserData.DATA_TYPE.TYPE_GAMEMONEY)
                    {
                        SetPos(MANA, (m_totalPos + height));
                    }

                    SetPos(prefKey, (m_totalPos + height));

                    // Advances by the widget height plus the margin. Example: a 200-pixel widget
                    // adds 210.
                    m_totalPos += obj.GetComponent<UIWidget>().height + LISTPART_MARGIN;
                    ShopItemList.Add(obj);
                    legalObjList.Add(obj);
                }
            }

            if (ListPartShopBanner.TWAbcr != null)
            {
                // Nulls the static reference after unloading, so banner parts created later do not
                // use a bundle that has been unloaded.
                ListPartShopBanner.TWAbcr.Unload(false);
                ListPartShopBanner.TWAbcr = null;
            }

            // fixed size group register
            foreach(KeyValuePair<string, List<GameObject>> kvp in groupToRegisterDict)
            {
                if (kvp.Value.Count <= 0)
                {
                    continue;
                }
                // The group size is the first widget's height plus LISTPART_MARGIN, the same step
                // by which m_totalPos advanced for that widget.
                wrap.RegisterGroup("ListPart_" + kvp.Key, kvp.Value[0].GetComponent<UIWidget>().height + LISTPART_MARGIN, kvp.Value.Count, kvp.Value.Count, null, kvp.Value);
                // Registering any group means the list has content, so the terminate view will be
                // hidden.
                IsShopTerminate = false;
            }
        }

        // The list is reused to hold only the legal footer widget.
        legalObjList.Clear();
        // The footer is added only when at least one item was listed, so obj_num is at least zero.
        // It takes the LoadShopItem fallback branch, because LEGAL matches none of the typed
        // branches.
        if (ShopItemList.Count > 0)
        {
          int obj_num = ListItemCount - 1;

            obj = LoadShopItem(Param, obj_num, 0, PopupShop.SHOP_ITEM_TYPE.LEGAL);
            // Unlike list items, the footer adds no margin after itself.
            m_totalPos += obj.GetComponent<UIWidget>().height;
            ShopItemList.Add(obj);
            legalObjList.Add(obj);
        }


        if (legalObjList.Count > 0)
        {
            wrap.RegisterGroup("ListPartLegal", legalObjList[0].GetComponent<UIWidget>().height, legalObjList.Count, legalObjList.Count, null, legalObjList);
        }

        // When there is no content: if ShopNoItem is active and the tab is NORMAL, it is given the
        // purchase-stopped text and ShopTerminate is hidden; otherwise ShopTerminate is shown.
        if (IsShopTerminate)
        {
            if (ShopNoItem != null)
            {
                //データが登録されていないパックの表示切り替え設定
                if (ShopNoItem.activeSelf)
                {
                    if (m_tabType == ShopData.SHOP_TAB_TYPE.NORMAL)
                    {
                        UIUtil.SetText(ShopNoItem.GetComponent<UILabel>(), UIManager.LocalizeKey("SHOP_PURCHASE_STOP"));
                    }
                    else if (m_tabType == ShopData.SHOP_TAB_TYPE.RECOMMEND)
                    {
                    }

                    UIUtil.SetActive(ShopTerminate, false);
                }
                else
                {
                    UIUtil.SetActive(ShopTerminate, true);
                }
            }
            else
            {
                UIUtil.SetActive(ShopTerminate, true);
            }
        }
        else
        {
            // When there is content, both placeholder views are hidden.
            UIUtil.SetActive(ShopNoItem, false);
            UIUtil.SetActive(ShopTerminate, false);
        }


        //コンテンツの長さが、下端バーを除いた長さより小さければスクロールを無効化する
        if (m_totalPos < ScrollView.panel.height)
        {
            // Content shorter than the panel cannot scroll. This also makes SetScrollPosition and
            // ScrollTo return early.
            ScrollView.enabled = false;
            UIUtil.SetActive(BarPanel.gameObject, false);
        }
        else
        {
            ScrollView.enabled = true;
            UIUtil.SetActive(BarPanel.gameObject, true);
        }

        // reset new flag
        if (m_tabType == ShopData.SHOP_TAB_TYPE.RECOMMEND)
        {
            // The flag is written and saved only on the change from 0 to 1, so later opens of the
            // tab do no extra writes.
            if (masterDataManager.Instance.shopData.GetRecommendListNewFlag() == true)
            {
                if (TeldevoPrefs.GetInt(TeldevoPrefs.GKEY.SHOP_PACK_NEW_SHOWED) == 0)
                {
                    TeldevoPrefs.SetInt(TeldevoPrefs.GKEY.SHOP_PACK_NEW_SHOWED, 1);
                    TeldevoPrefs.Save();
                }
            }
        }
    }

    /// <summary>
    /// Another builder for crystal banners: it reads ShopPurchaseItemList directly, registers each
    /// banner as its own group named by its index and advances m_totalPos. It uses the same bundle
    /// open/unload pattern as Load.
    /// </summary>
    private void LoadBannerItem(Dictionary<string, object> Param, UIWrapContentMulti wrap)
    {
        GameObject obj;
        PopupShop.SHOP_ITEM_TYPE type1 = PopupShop.SHOP_ITEM_TYPE.NONE;

        List<GameObject> objList = new List<GameObject>();
        objList.Clear();

        string ShopImagesBanner = AssetManager.SavPath() + "/Images/Shop/ShopImages";
        ListPartShopBanner.TWAbcr = AssetBundle.CreateFromFile(ShopImagesBanner);

        // Loops over all ShopItemCount indices, but only indices below CrystalCount are handled.
        for (int i = 0; i < ShopItemCount; i++)
        {
            if (IsLoadable(i))
            {
                if (i < CrystalCount)
                {
                    ShopStarPieceUserData shopStarPieceUserData = masterDataManager.Instance.shopData.ShopPurchaseItemList[i];
                    if (shopStarPieceUserData == null) { continue; }
                    if (shopStarPieceUserData.IsSellable() == false) { continue; }
                    if (shopStarPieceUserData.IsUserStatusSellable() == false) { continue; }
                    // Skips items that belong to another tab.
                    if (shopStarPieceUserData.TabType != m_tabType) { continue; }

                    if (shopStarPieceUserData.Banner != string.Empty)
                    {
                        // ファイルサイズを取得
                        int bannerHeight = UIConst.PRODUCT_BANNER_HEIGHT.HEIGHT_150;

                        Texture texture = AssetManager.GetShopBannerTexture(shopStarPieceUserData.Banner, ListPartShopBanner.TWAbcr);
                        if (texture != null)
                        {
                            bannerHeight = texture.height;
                        }

                        // 高さ＋サブカテゴリー名称　150 + 124

                        PopupShop.SHOP_ITEM_TYPE type2 = PopupShop.SHOP_ITEM_TYPE.CRYSTALSHOP_BANNER;

                        if (bannerHeight == UIConst.PRODUCT_BANNER_HEIGHT.HEIGHT_200)
                        {
                            type2 = PopupShop.SHOP_ITEM_TYPE.CRYSTALSHOP_L_BANNER;
                        }

                        if (type1 == PopupShop.SHOP_ITEM_TYPE.NONE)
                        {
                            type1 = type2;
                        }

                        obj = LoadShopItem(Param, i, i, type2);

                        if (obj == null) { continue; }

                        BannerItemCount++;
                        // objList is cleared for each banner, so each registered group contains
                        // only the current widget.
                        objList.Clear();
                        ShopItemList.Add(obj);
                        objList.Add(obj);

                        wrap.RegisterGroup("ListPartShopBanner" + i, objList[0].GetComponent<UIWidget>().height + LISTPART_MARGIN, objList.Count, objList.Count, null, objList);

                        // Records the banner's top offset, with no GetScrollOffset adjustment as
                        // Load applies.
                        SetPos(shopStarPieceUserData.ProductId, m_totalPos);

                        m_totalPos += objList[0].GetComponent<UIWidget>().height + LISTPART_MARGIN;

                        IsShopTerminate = false;
                    }
                }
            }
        }

        if (ListPartShopBanner.TWAbcr != null)
        {
            ListPartShopBanner.TWAbcr.Unload(false);
            ListPartShopBanner.TWAbcr = null;
        }

    }

    /// <summary>
    /// スクロールを初期値に持っていく
    /// </summary>
    /// <param name="Type">Typeで渡されたリストをチェックし、渡されたtypeに
    /// リストがあればそこに移動する</param>
    public void SetScrollPosition(PopupShop.SHOP_LIST_TYPE Type)
    {
        // MANASHOP maps to the MANA key and CRYSTALSHOP to the CRYSTAL key. Any other type gives
        // the empty key, which snaps the view to the top.
        string ProductId = string.Empty;

        if (Type == PopupShop.SHOP_LIST_TYPE.MANASHOP)
        {
            ProductId = MANA;
        }

        if (Type == PopupShop.SHOP_LIST_TYPE.CRYSTALSHOP)
        {
            ProductId = CRYSTAL;
        }

        SetScrollPosition(ProductId);
    }


    public void SetScrollPosition(string productId)
    {
        // Returns early when Load disabled scrolling because the content fits the panel.
        if (ScrollView.enabled == false)
        {
            return;
        }

        m_openType = PopupShop.SHOP_LIST_TYPE.RECOMMEND;

        // Resets the view to the top first. Clip offset Y is kept as the negative of local Y so
        // that the clipped region stays in place while the content moves.
        Util.SetLocalY(ScrollView.transform, NEW_BANNER_MARGIN);
        Vector2 clip = ScrollView.panel.clipOffset;
        clip.y = NEW_BANNER_MARGIN;
        ScrollView.panel.clipOffset = clip;

        // Used when the key has no recorded offset, which sends the view to the top.
        float ScrollTargetPos = -NEW_BANNER_MARGIN;

        if (m_posisionList.ContainsKey(productId))
        {
            ScrollTargetPos = m_posisionList[productId];
        }

        // The empty key jumps straight to the target. A named key scrolls there gradually, with
        // the coroutine started by name.
        if (string.IsNullOrEmpty(productId))
        {
            Util.SetLocalY(ScrollView.transform, ScrollTargetPos);
            Vector2 ClipOffset = ScrollView.panel.clipOffset;
            ClipOffset.y = -ScrollTargetPos;
            ScrollView.panel.clipOffset = ClipOffset;
        }
        else
        {
            StartCoroutine("ScrollTo", ScrollTargetPos);
        }
    }

    private IEnumerator ScrollTo(float pos)
    {
        if (ScrollView.enabled == false)
        {
            yield break;
        }

        // Eases toward pos by moving 20% of the remaining distance each frame, and stops once
        // within about one unit. Example: from 0 toward 500 the steps are 100, 180, 244 and so on.
        // The loop runs only when pos is above the current Y, so a target at or below it ends at
        // once.
        float NowPos = ScrollView.transform.localPosition.y;
        while ((int)(NowPos + 1) < (int)pos)
        {
            float diff = pos - ScrollView.transform.localPosition.y;
            NowPos += diff * 0.2f;
            Util.SetLocalY(ScrollView.transform, NowPos);
            Vector2 ClipOffset = ScrollView.panel.clipOffset;
            ClipOffset.y = -NowPos;
            ScrollView.panel.clipOffset = ClipOffset;
            yield return new WaitForEndOfFrame();
        }

        yield break;
    }

    /// <summary>
    /// アイテムがロード対象か
    /// </summary>
    /// <param name="index">長いので、CRYSTAL_MAX＋MANA_MAXが入ります</param>
    /// <returns></returns>
    public bool IsLoadable(int index)
    {
        bool ret = false;

        // A crystal index is loadable when its item is shown as a single item and is either
        // sellable or sellable for the user's status; either check is enough. Other indices read
        // the mana array offset by CrystalCount. Example: with CrystalCount 5, index 7 reads mana
        // entry 2.
        if (index < CrystalCount)    // crystal
        {
            ShopStarPieceUserData item = masterDataManager.Instance.shopData.ShopPurchaseItemList[index];

            if (item != null)
            {
                if ((item.IsSellable() == true) && (item.DisplayType == (int)ShopStarPieceUserData.DISPLAY_TYPE.SINGLE))
                {
                    ret = true;
                }

                if ((item.IsUserStatusSellable()) && (item.DisplayType == (int)ShopStarPieceUserData.DISPLAY_TYPE.SINGLE))
                {
                    ret = true;
                }
            }
        }
        else    // mana
        {
            ShopGameMoneyUserData item = masterDataManager.Instance.shopData.shopGameMoneyUserDataArray[index - CrystalCount];

            if (item != null)
            {
                ret = item.IsExchangable();
            }
        }

        return ret;
    }

    /// <summary>
    /// Chooses the widget prefab by Type and writes that widget's arguments into the caller's
    /// Param. Keys set here are never removed, so they stay in Param for every later widget load.
    /// The typed branches return null when shopBothData is null.
    /// </summary>
    private GameObject LoadShopItem(Dictionary<string, object> Param, int ListItemIndex, int ItemNum, PopupShop.SHOP_ITEM_TYPE Type, ShopBothUserData shopBothData = null)
    {
        // The index is stored as its absolute value.
        ListItemIndex = Mathf.Abs(ListItemIndex);
        string SHOP_DATA_PARAM = "ShopBothData";

        if (Type == PopupShop.SHOP_ITEM_TYPE.EXCHANGE)
        {
            if (shopBothData != null)
            {
                Param["IsExchange"] = true;
                Param[SHOP_DATA_PARAM] = shopBothData;
                Param["TabType"] = m_tabType;

				UIBase uIBase;
                // Card-category exchanges without a banner use the card widget. Every other
                // exchange uses the oversize banner prefab.
                if (string.IsNullOrEmpty(shopBothData.Banner))
                {
                    if (shopBothData.AquireCategoryId == (int)AssetData.CATEGORY.ELEMENTAL_CARD ||
                        shopBothData.AquireCategoryId == (int)AssetData.CATEGORY.HIDDENCARD ||
                        shopBothData.AquireCategoryId == (int)AssetData.CATEGORY.THIEFCARD ||
                        shopBothData.AquireCategoryId == (int)AssetData.CATEGORY.BLOCKBUSTERCARD)
                    {
                        Param["ExchangeData"] = shopBothData;

                        uIBase = UIManager.LoadCommonWidget("ListPartCard", Param);
                        return uIBase.gameObject;
                    }
                }

                uIBase = UIManager.LoadCommonWidget("ListPartShopBannerOversize", Param);

                return uIBase.gameObject;
            }
        }
        else if (Type == PopupShop.SHOP_ITEM_TYPE.CARDPURCHASE)
        {
            if (shopBothData != null)
            {
                Param["IsExchange"] = false;
                Param["CardPurchaseData"] = shopBothData;
                Param[SHOP_DATA_PARAM] = shopBothData;
                Param["TabType"] = m_tabType;

				UIBase uIBase;
                uIBase = UIManager.LoadCommonWidget("ListPartCard", Param);
                return uIBase.gameObject;
            }
        }
        else if (Type == PopupShop.SHOP_ITEM_TYPE.CRYSTALSHOP_BANNER)
        {
            if (shopBothData != null)
            {
                Param["IsExchange"] = false;
                Param[SHOP_DATA_PARAM] = shopBothData;
                Param["TabType"] = m_tabType;

				UIBase uIBase;
                uIBase = UIManager.LoadCommonWidget("ListPartShopBanner", Param);
                return uIBase.gameObject;
            }
        }
        else if (Type == PopupShop.SHOP_ITEM_TYPE.CRYSTALSHOP_L_BANNER)
        {
            if (shopBothData != null)
            {
                Param["IsExchange"] = false;
                Param[SHOP_DATA_PARAM] = shopBothData;
                Param["TabType"] = m_tabType;

				UIBase uIBase;
                uIBase = UIManager.LoadCommonWidget("ListPartShopBannerOversize", Param);
                return uIBase.gameObject;
            }
        }
        else if (Type == PopupShop.SHOP_ITEM_TYPE.PACK_EXCHANGE)
        {
            if (shopBothData != null)
            {
                Param["IsExchange"] = true;
                Param[SHOP_DATA_PARAM] = shopBothData;
                Param["TabType"] = m_tabType;

				UIBase uIBase;
                uIBase = UIManager.LoadCommonWidget("ListPartShopBannerOversize", Param);
                return uIBase.gameObject;
            }
        }
        else // マナ No その他一式
        {
            // Crystal, mana, legal and any other unlisted types load ListPartShop. Index, type and
            // item number are written into Param, replacing any earlier values.
            if (!Param.ContainsKey("ItemIndex"))
            {
                Param.Add("ItemIndex", ListItemIndex);
            }
            else
            {
                Param["ItemIndex"] = ListItemIndex;
            }

            if (!Param.ContainsKey("ShopType"))
            {
                Param.Add("ShopType", Type);
            }
            else
            {
                Param["ShopType"] = Type;
            }

            if (!Param.ContainsKey("ItemNum"))
            {
                Param.Add("ItemNum", ItemNum);
            }
            else
            {
                Param["ItemNum"] = ItemNum;
            }

            // 買うやつ以外もどちらも入ってる

            if (shopBothData != null)
            {
                Param[SHOP_DATA_PARAM] = shopBothData;
            }

            Param["TabType"] = m_tabType;

            // -------------- load prefab
            UIBase uib = UIManager.LoadCommonWidget("ListPartShop", Param);  GameObject obj = uib.gameObject;
            return obj;
        }

        // Reached only when one of the typed branches got a null shopBothData.
        return null;
    }

    /// <summary>
    /// Stacks the widgets in dictionary enumeration order, recording each key at the current
    /// m_totalPos and advancing by its height plus the margin.
    /// </summary>
    private void SetPos(Dictionary<string, GameObject> dic)
    {
        foreach (string key in dic.Keys)
        {
            SetPos(key, m_totalPos);
            m_totalPos += dic[key].GetComponent<UIWidget>().height;
            m_totalPos += LISTPART_MARGIN;
        }
    }

    /// <summary>
    /// CRYSTAL and MANA keep their first offset. All other keys are overwritten, so the last widget
    /// with that key wins.
    /// </summary>
    private void SetPos(string product, int pos)
    {
        if (m_posisionList.ContainsKey(product))
        {
            if (product.Equals(MANA) || product.Equals(CRYSTAL))
            {
                return;
            }
            m_posisionList[product] = pos;
        }
        else
        {
            m_posisionList.Add(product, pos);
        }
    }

}
