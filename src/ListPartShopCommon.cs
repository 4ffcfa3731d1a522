/*
 * Base class for shop list entries. It reads typed shop records from the widget's m_data
 * dictionary on first use and caches them. It also offers new-badge checks, a chained item-get
 * animation and a move to the gacha top screen. Subclasses read ShopBothData, PurchaseData or
 * ExchangeData once their data is set, then call these helpers.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;

public class ListPartShopCommon : UICommonWidget
{
    private ShopStarPieceUserData m_purchaseData = null;

	public ShopStarPieceUserData PurchaseData
	{
		get
		{
			// While the cache is null, each read looks again, first under "StarPieceUserData" and
			// then under "PurchaseData".
			if (m_purchaseData == null)
				m_purchaseData = UIUtil.GetData<ShopStarPieceUserData>(m_data, "StarPieceUserData", null);
			if (m_purchaseData == null)
				m_purchaseData = UIUtil.GetData<ShopStarPieceUserData>(m_data, "PurchaseData", null);
			return m_purchaseData;
		}
		set
		{
			m_purchaseData = value;
		}
	}

	public bool HasPurchaseData
	{
		get { return PurchaseData != null; }
	}

    /// <summary>
    /// Read once from "ExchangeData" and kept until it is set again, even if m_data is replaced
    /// later.
    /// </summary>
    private ShopExchangeUserData m_exchangeData = null;
    public ShopExchangeUserData ExchangeData
    {
        get
        {
            if (m_exchangeData == null)
                m_exchangeData = UIUtil.GetData<ShopExchangeUserData>(m_data, "ExchangeData", null);
            return m_exchangeData;
        }
        set
        {
            m_exchangeData = value;
        }
    }

    public bool HasExchangeData
    {
        get { return ExchangeData != null; }
    }

    private ShopBothUserData m_shopBothData = null;
    /// <summary>
    /// The m_data instance that the cached ShopBothData was read from.
    /// </summary>
    private object m_shopBothSource = null;
    public ShopBothUserData ShopBothData
    {
        get
        {
            // Re-read when nothing is cached or m_data has been replaced, so a reused widget does
            // not keep the previous entry's record.
            if (m_shopBothData == null || !ReferenceEquals(m_shopBothSource, m_data))
            {
                m_shopBothData = UIUtil.GetData<ShopBothUserData>(m_data, "ShopBothData", null);
                m_shopBothSource = m_data;
            }
            return m_shopBothData;
        }
        set
        {
            // A value set here is tied to the current m_data and is dropped once m_data changes.
            m_shopBothData = value;
            m_shopBothSource = m_data;
        }
    }

    public bool HasShopBothData
    {
        get { return ShopBothData != null; }
    }

    private ShopData.SHOP_TAB_TYPE tabType;
    public ShopData.SHOP_TAB_TYPE TabType
    {
        get
        {
            // NONE means not read yet. If the key is missing, the value stays NONE and is looked
            // up again on each read.
            if(tabType == ShopData.SHOP_TAB_TYPE.NONE)
                tabType = UIUtil.GetData<ShopData.SHOP_TAB_TYPE>(m_data, "TabType", ShopData.SHOP_TAB_TYPE.NONE);
            return tabType;
        }
    }

    protected string BannerFileName
    {
        get
        {
            if (ShopBothData == null)
                return null;
            return ShopBothData.ExchangeDetailBanner;
        }
    }

    protected string TicketCloseTime
    {
        get
        {
            if (ShopBothData == null)
                return null;
            return ShopBothData.TicketCloseTime;
        }
    }

    protected string ButtonText
    {
        get
        {
            return UIManager.LocalizeKey("SHOP_CRYSTAL_BTN_BUY");
        }
    }

    /// <summary>
    /// True when NewFlg is set, or when the "NewList" int array holds ShopAssetId; for example,
    /// NewList {3, 7} with ShopAssetId 7 gives true. A NewList that is missing or not an int[]
    /// gives false.
    /// </summary>
    protected bool IsNewItem
    {
        get
        {
            if (ShopBothData == null)
                return false;
            if (ShopBothData.NewFlg)
                return ShopBothData.NewFlg;
            if (m_data == null) return false;

            int[] newItems = new int[] { };
            if (m_data.ContainsKey("NewList") && m_data["NewList"] is int[]) newItems = m_data["NewList"] as int[];
            else return false;

            for (int i = 0; i < newItems.Length; i++)
                if (newItems[i] == ShopBothData.ShopAssetId)
                    return true;
            return false;
        }
    }

    /// <summary>
    /// The same rule as IsNewItem, checked against ExchangeData.
    /// </summary>
    protected bool IsNewItemEx
    {
        get
        {
            if (ExchangeData == null)
                return false;
            if (ExchangeData.NewFlg)
                return ExchangeData.NewFlg;
            if (m_data == null) return false;

            int[] newItems = new int[] { };
            if (m_data.ContainsKey("NewList") && m_data["NewList"] is int[]) newItems = m_data["NewList"] as int[];
            else return false;

            for (int i = 0; i < newItems.Length; i++)
                if (newItems[i] == ExchangeData.ShopAssetId)
                    return true;
            return false;
        }
    }

    /// <summary>
    /// The same rule as IsNewItem, on ShopBothData.
    /// </summary>
    protected bool IsNewItemBoth
    {
        get
        {
            if (ShopBothData == null)
                return false;
            if (ShopBothData.NewFlg)
                return ShopBothData.NewFlg;
            if (m_data == null) return false;

            int[] newItems = new int[] { };
            if (m_data.ContainsKey("NewList") && m_data["NewList"] is int[]) newItems = m_data["NewList"] as int[];
            else return false;

            for (int i = 0; i < newItems.Length; i++)
                if (newItems[i] == ShopBothData.ShopAssetId)
                    return true;
            return false;
        }
    }

    /// <summary>
    /// Shared by both animation starters; holds the items still to show.
    /// </summary>
    private Action<Dictionary<string, object>> m_animCb = null;
    private Queue<AssetData> m_animQueue = new Queue<AssetData>();
    /// <summary>
    /// Queues only ITEM-category entries and starts the chain only if any were found, so cb is
    /// never called when there are none.
    /// </summary>
    protected void PlayItemGetAnimation(Action<Dictionary<string, object>> cb)
    {
        if(HasShopBothData){
            for (int i = 0; i < ShopBothData.itemList.Length; i++)
            {
                if (ShopBothData.itemList[i].AssetCategoryId == AssetData.CATEGORY.ITEM)//アイテム以外を見る必要はない
                {
                    m_animQueue.Enqueue(ShopBothData.itemList[i]);
                }
            }
            if (m_animQueue.Count > 0)
            {
                m_animCb = cb;
                StartCoroutine(PlayGetAnim());
            }
        }
    }

    protected void PlayItemGetAnimationEx(Action<Dictionary<string, object>> cb)
    {
        if(HasExchangeData){
            for (int i = 0; i < ExchangeData.itemList.Length; i++)
            {
                if (ExchangeData.itemList[i].AssetCategoryId == AssetData.CATEGORY.ITEM)//アイテム以外を見る必要はない
                {
                    m_animQueue.Enqueue(ExchangeData.itemList[i]);
                }
            }
            if (m_animQueue.Count > 0)
            {
                m_animCb = cb;
                StartCoroutine(PlayGetAnim());
            }
        }
    }

    /// <summary>
    /// Shows one item per modal, titled name×count. The last item's modal gets the caller's
    /// callback, and earlier modals restart this coroutine when closed; with two items, closing the
    /// first opens the second, and closing the second runs cb. An item with a count of 0 or less
    /// shows no modal, and the chain stops there.
    /// </summary>
    private IEnumerator PlayGetAnim(){
        AssetData asset = m_animQueue.Dequeue();
        ItemTable.ItemData data = MasterDataAssets.GetItemData(asset.AssetValue);
        
        Dictionary<string, object> animParam = new Dictionary<string, object>();
        animParam.Add("itemData", data);
        if (asset.AssetNum > 0)
        {
            string _titleText = string.Format("{0}×{1}", data.Name, asset.AssetNum);
            animParam.Add("itemTitle", _titleText);
            Action<Dictionary<string, object>> callBack = null;
            if (m_animQueue.Count == 0)
            {
                //全部終わったらコールバックを呼ぶ.
                callBack = m_animCb;
            }
            else
            {
                //何かあればもう一度このコルーチンを回す.
                callBack = (x) =>
                {
                    StartCoroutine(PlayGetAnim());
                };
            }
            UIManager.ShowModalNoBgmFade("ModalCommonItemGet", animParam, callBack);
        }

        yield break;
    }

    /// <summary>
    /// ガチャのトップを再表示
    /// </summary>
    protected void MoveGachaTop(bool refresh = true)
    {
        // With refresh, the gacha list is fetched first. success is named as both result
        // callbacks, so the screen changes even if the request fails.
        if (refresh)
        {
            APIAgent.Instance.Access(APIAccessId.ID.GACHA_GET_LIST, this, "success", "success");
        }
        else
        {
            success();
        }
    }

    /// <summary>
    /// Opens the gacha top on the first ticket gacha the user holds a ticket for, in the
    /// dictionary's enumeration order; the id is -1 when there is none.
    /// </summary>
    private void success()
    {
        // 利用可能なチケットがあるのスクリーンを遷移する
        int nGachaHeaderId = -1;

        foreach (KeyValuePair<int, GachaList> data in masterDataManager.Instance.gachaData.gachaLists)
        {
            if (data.Value.GachaType == GachaData.GachaCategory.Ticket
                && (0 < masterDataManager.Instance.userDataInfo.GetItemCount(data.Value.PriceType))
            )
            {
                nGachaHeaderId = data.Value.GachaHeaderId;
                break;
            }
        }

        Dictionary<string, object> param = new Dictionary<string, object>();
        param.Add("GachaHeaderId", nGachaHeaderId);
        UIManager.ChangeScreen("ScreenGachaTop", param);
    }

    /// <summary>
    /// Default scroll offset of 0; subclasses can override it.
    /// </summary>
    public virtual int GetScrollOffset(int margin)
    {
        return 0;
    }
}
