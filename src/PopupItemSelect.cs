/*
 * Fills an item menu of three entries (exchange, workshop, item list) from masterDataManager's
 * itemMenuDataDic and tracks "new" markers. For exchange and workshop, the master Version is
 * compared with a version stored in TeldevoPrefs, and a higher master version shows a new icon.
 * Opening either entry stores its current version, hides its icon, and then SwitchFooterNewBalloon
 * turns off the footer's new balloon once both stored versions have caught up. The item list entry
 * has no version tracking.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

/// <summary>
/// アイテムメニュー
/// </summary>
public class PopupItemSelect : UIWindow
{

    #region シリアライズフィールド

    [SerializeField]
    private UITexture m_exchangeTex;

    [SerializeField]
    private UITexture m_workshopTex;

    [SerializeField]
    private UITexture m_itemListTex;

    [SerializeField]
    private GameObject m_exchangeDesc;

    [SerializeField]
    private GameObject m_workshopDesc;

    [SerializeField]
    private GameObject m_itemListDesc;

    [SerializeField]
    private GameObject m_exchangeNewIcon;

    [SerializeField]
    private GameObject m_workshopNewIcon;

    [SerializeField]
    private GameObject m_itemListNewIcon;

    [SerializeField]
    private UILabel m_exchangeDescLabel;

    [SerializeField]
    private UILabel m_workshopDescLabel;

    [SerializeField]
    private UILabel m_itemListDescLabel;

    #endregion

    #region メソッド

    /// <summary>
    /// 初期化
    /// </summary>
    /// <param name='data'>
    /// Data.
    /// </param>
    /// <param name='cb'>
    /// Callback path.
    /// </param>
    public override void Initialize(Dictionary<string, object> data, Action<Dictionary<string, object>> cb)
    {       
        base.Initialize(data, cb);

        SetupUI();
    }


    /// <summary>
    /// 画面表示Setup
    /// </summary>
    private void SetupUI()
    {
        // A menu type missing from the dictionary leaves its variable null, and that entry's
        // texture, description and icon are left untouched.
        ItemMenuData exchangeData = null;
        ItemMenuData workshopData = null;
        ItemMenuData itemlistData = null;

        if (masterDataManager.Instance.itemMenuDataDic.ContainsKey(ItemMenuData.ITEM_MENU_TYPE.EXCHANGE))
        {
            exchangeData = masterDataManager.Instance.itemMenuDataDic[ItemMenuData.ITEM_MENU_TYPE.EXCHANGE];
        }
        if (masterDataManager.Instance.itemMenuDataDic.ContainsKey(ItemMenuData.ITEM_MENU_TYPE.WORKSHOP))
        {
            workshopData = masterDataManager.Instance.itemMenuDataDic[ItemMenuData.ITEM_MENU_TYPE.WORKSHOP];
        }
        if (masterDataManager.Instance.itemMenuDataDic.ContainsKey(ItemMenuData.ITEM_MENU_TYPE.ITEM_LIST))
        {
            itemlistData = masterDataManager.Instance.itemMenuDataDic[ItemMenuData.ITEM_MENU_TYPE.ITEM_LIST];
        }


        if (exchangeData != null)
        {
            SetTexture(m_exchangeTex, exchangeData.ImageName);
            string description = exchangeData.Description;
            // An empty description hides the panel. The new icon is checked only when a
            // description exists. For example, master version 3 against stored 2 shows the icon,
            // while 2 against 2 does not set it either way.
            if (description.Length > 0)
            {
                UIUtil.SetActive(m_exchangeDesc, true);
                UIUtil.SetText(m_exchangeDescLabel, description);

                int version = exchangeData.Version;
                if (version > TeldevoPrefs.GetInt(TeldevoPrefs.GKEY.POPUP_EXCHANGE_SELECT_VERSION))
                {
                    UIUtil.SetActive(m_exchangeNewIcon, true);
                }
            }
            else
            {
                UIUtil.SetActive(m_exchangeDesc, false);
            }
        }

        if (workshopData != null)
        {
            SetTexture(m_workshopTex, workshopData.ImageName);
            string description = workshopData.Description;
            if (description.Length > 0)
            {
                UIUtil.SetActive(m_workshopDesc, true);
                UIUtil.SetText(m_workshopDescLabel, description);

                int version = workshopData.Version;
                if (version > TeldevoPrefs.GetInt(TeldevoPrefs.GKEY.POPUP_WORKSHOP_SELECT_VERSION))
                {
                    UIUtil.SetActive(m_workshopNewIcon, true);
                }
            }
            else
            {
                UIUtil.SetActive(m_workshopDesc, false);
            }
        }

        // The item list shows only its texture and description, with no new-icon check.
        if (itemlistData != null)
        {
            SetTexture(m_itemListTex, itemlistData.ImageName);
            string description = itemlistData.Description;
            if (description.Length > 0)
            {
                UIUtil.SetActive(m_itemListDesc, true);
                UIUtil.SetText(m_itemListDescLabel, description);
            }
            else
            {
                UIUtil.SetActive(m_itemListDesc, false);
            }
        }
    }


    /// <summary>
    /// アイテム画面フッターの新規バルーンを切り替え
    /// </summary>
    private void SwitchFooterNewBalloon()
    {
        // A missing menu entry is treated as version 0 in the comparison below.
        int exchangeVersion = 0;
        int workshopVersion = 0;
        if (masterDataManager.Instance.itemMenuDataDic.ContainsKey(ItemMenuData.ITEM_MENU_TYPE.EXCHANGE))
        {
            exchangeVersion = masterDataManager.Instance.itemMenuDataDic[ItemMenuData.ITEM_MENU_TYPE.EXCHANGE].Version;
        }
        if (masterDataManager.Instance.itemMenuDataDic.ContainsKey(ItemMenuData.ITEM_MENU_TYPE.WORKSHOP))
        {
            workshopVersion = masterDataManager.Instance.itemMenuDataDic[ItemMenuData.ITEM_MENU_TYPE.WORKSHOP].Version;
        }

        // The balloon is cleared only when both entries are seen. This method only ever switches
        // it off, never on.
        if (exchangeVersion <= TeldevoPrefs.GetInt(TeldevoPrefs.GKEY.POPUP_EXCHANGE_SELECT_VERSION)
            && workshopVersion <= TeldevoPrefs.GetInt(TeldevoPrefs.GKEY.POPUP_WORKSHOP_SELECT_VERSION))
        {
            WindowIndicator win = UIManager.GetWindow("WindowIndicator") as WindowIndicator;
            if (win != null)
            {
                // true（New表示）→false（New非表示）
                win.footer.SwitchItemNewBalloon(false);
            }
        }   
    }

    /// <summary>
    /// 背景画像設定
    /// </summary>
    public void SetTexture(UITexture uiTexture, string fileName)
    {
        // A missing texture slot is skipped instead of being passed on.
        if (uiTexture == null)
        {
            return;
        }

        AssetManager.GeneralImages.SetTexture(uiTexture, fileName);
    }

    public void GoToExchange()
    {

        ItemMenuData exchangeData = null;
        if (masterDataManager.Instance.itemMenuDataDic.ContainsKey(ItemMenuData.ITEM_MENU_TYPE.EXCHANGE))
        {
            exchangeData = masterDataManager.Instance.itemMenuDataDic[ItemMenuData.ITEM_MENU_TYPE.EXCHANGE];
            // The version is stored and saved only when the entry exists. Icon hiding and the
            // footer check still run either way.
            TeldevoPrefs.SetInt(TeldevoPrefs.GKEY.POPUP_EXCHANGE_SELECT_VERSION, exchangeData.Version);
            TeldevoPrefs.Save();
        }

        UIUtil.SetActive(m_exchangeNewIcon, false);
        // Called after the preference is saved so the check compares against the newly stored
        // version.
        SwitchFooterNewBalloon();

        UIManager.ShowModal("ModalPrizeExchangeList", null, null, false);
    }

    public void GoToWorkshop()
    {

        ItemMenuData workshopData = null;
        if (masterDataManager.Instance.itemMenuDataDic.ContainsKey(ItemMenuData.ITEM_MENU_TYPE.WORKSHOP))
        {
            workshopData = masterDataManager.Instance.itemMenuDataDic[ItemMenuData.ITEM_MENU_TYPE.WORKSHOP];
            // Same as for exchange: store and save the current workshop version so the icon stays
            // hidden on later openings.
            TeldevoPrefs.SetInt(TeldevoPrefs.GKEY.POPUP_WORKSHOP_SELECT_VERSION, workshopData.Version);
            TeldevoPrefs.Save();
        }

        UIUtil.SetActive(m_workshopNewIcon, false);
        SwitchFooterNewBalloon();

        UIManager.ShowModal("PopupWorkshop", null, null, false);
    }

    public void GoToItemList()
    {                                                       
        // Opens the item list directly, with no version bookkeeping.
        UIManager.ShowModal("PopupItem", null, null, false);
    }

    #endregion
}
