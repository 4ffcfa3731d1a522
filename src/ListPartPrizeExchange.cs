/*
 * Exchange list cell. Initialize reads the exchange entry, the type, the id and the owning list
 * modals from the data, counts how many master entries share this type, then fills text and icon
 * and loads the banner. When the cell sits in the main list and its type has more than one entry,
 * it stands for the whole group. It then shows the soonest end date among them, and a tap opens
 * the sub list instead of the trade popup. OnGoToTrade locks the list modals while a popup is
 * open, and closeCallBack unlocks them, refreshes the count and reloads the lists.
 */
using UnityEngine;
using System.Collections.Generic;

//
// 交換所
//
public class ListPartPrizeExchange : UICommonWidget
{
  [SerializeField] UILabel m_Description;
  [SerializeField] UILabel m_DescriptionNoIcon;
  [SerializeField] UILabel m_TermLabel;
  [SerializeField] UILabel m_ItemNum;
  [SerializeField] UILabel m_ItemName;
  [SerializeField] UILabel m_ItemUnitName;
  [SerializeField] UITexture m_BannerTexture;
  [SerializeField] GameObject m_IconPos;
  [SerializeField] GameObject m_IconPosWithDesc;
  [SerializeField] GameObject m_descOnlyWrap;
  [SerializeField] GameObject m_assetOnlyWrap;
  [SerializeField] GameObject m_bothWrap;
  [SerializeField] UILabel m_ItemNumWithDesc;

  private ExchangeData.EXCHANGE_TYPE m_ExcahangeType;
  private int m_ExchangeId = -1;
  private ExchangeListData m_exChangeData;
  private ModalPrizeExchangeList m_ListModal;
  private ModalPrizeExchangeSubList m_ListModalSub;
  private bool m_isSubList;
  private int m_listCount;

  private DropItemObject m_dropItemObj;

  public override void Initialize(Dictionary<string, object> data, System.Action<Dictionary<string, object>> cb)
  {
    base.Initialize(data, cb);

    if (data == null) {
      // With null data only the base setup runs, so no text, icon or banner is set.
      return;
    }

    if (data.ContainsKey("exChangeData") && data["exChangeData"] is ExchangeListData)
    {
      m_exChangeData = data["exChangeData"] as ExchangeListData;
    }

    if (data.ContainsKey("type") && data["type"] is int)
    {
      m_ExcahangeType = (ExchangeData.EXCHANGE_TYPE)((int)data["type"]);
    }

    // Defaults to 0, which SetExChangeData replaces with the entry's assetExchangeId.
    m_ExchangeId = UIUtil.GetData<int>(data, "exchangeId", 0);

    if (data.ContainsKey("listModal") && data["listModal"] is ModalPrizeExchangeList)
    {
      m_ListModal = data["listModal"] as ModalPrizeExchangeList;
    }

    m_ListModalSub   = GetData<ModalPrizeExchangeSubList>("listModalSub", null);
    m_isSubList = GetData<bool>("IsSubList", false);

    ExchangeData ed = masterDataManager.Instance.exchangeData;
    if (ed != null)
    {
      if (ed.exchangeList.ContainsKey((int)m_ExcahangeType))
      {
        // m_listCount stays 0 when the type is missing from master data, and that is handled the
        // same as a single entry.
        m_listCount = ed.exchangeList[(int)m_ExcahangeType].Count;
      }
    }

    SetExChangeData();

    LoadTexture();
  }

  private void SetExChangeData()
  {
    if (m_exChangeData == null)
    {
      return;
    }

    if (m_ExchangeId <= 0)
    {
      m_ExchangeId = m_exChangeData.assetExchangeId;
    }

    UIUtil.SetText(m_Description, m_exChangeData.subName);
    UIUtil.SetText(m_DescriptionNoIcon, m_exChangeData.subName);

    // 表示アセット(アイテムのみ対応)
    DropItem resultItem = null;
    if (m_exChangeData.userItemCnt != null)
    {
      if (m_exChangeData.userItemCnt.Count > 0)
      {
        // Only the first userItemCnt entry is shown. Its count is formatted with group separators
        // and no decimals, for example 12345 as "12,345" in an English culture.
        string numString = string.Format("{0:n0}", m_exChangeData.userItemCnt[0].AssetNum);
        UIUtil.SetText(m_ItemNum, numString);
        UIUtil.SetText(m_ItemNumWithDesc, numString);
        if (m_ItemUnitName != null)
        {
          // The unit name is set only for the ITEM category.
          if (AssetData.CATEGORY.ITEM == m_exChangeData.userItemCnt[0].AssetCategoryId)
          {
            UIUtil.SetText(m_ItemUnitName, UserItemData.GetUnitNameByItemID(m_exChangeData.userItemCnt[0].AssetValue));
          }
        }
        resultItem = new DropItem(m_exChangeData.userItemCnt[0].AssetCategoryId,
                                  m_exChangeData.userItemCnt[0].AssetValue,
                                  string.Empty,
                                  DropItem.ITEM_STATE.NONE,
                                  0.0f);
      }
    }

    // 表示期間
    string strTerm = string.Empty;
    if (!m_isSubList && m_listCount > 1)
    {
      // For a grouped main-list cell, end_unix_time starts at int.MaxValue and drops to the
      // smallest endUnixTime among entries that show a term; for example, ends of 2000 and 1500
      // give 1500. The date is shown only when IsInfinityEnd reports that the remaining time is
      // not unlimited.
      ExchangeData ed = masterDataManager.Instance.exchangeData;
      if (ed != null)
      {
        if (ed.exchangeList.ContainsKey((int)m_ExcahangeType))
        {
          List<ExchangeListData> list = ed.exchangeList[(int)m_ExcahangeType];

          int end_unix_time = int.MaxValue;
          foreach (ExchangeListData d in list)
          {
            // 一番短い期間を探す
            if (d.IsShowTermDate() && end_unix_time > d.endUnixTime)
            {
              end_unix_time = d.endUnixTime;
            }
          }

          if (!ExchangeListData.IsInfinityEnd(UIUtil.CalcRemainingSec(end_unix_time)))
          {
            System.DateTime dt = UIUtil.ConvertUnixTimeToLocalDateTime(end_unix_time);
            string key = UIManager.LocalizeKey("EXCHANGE_TITLE_END_DATE");
            // The end date is shown as month/day hour:minute in local time inside the localized
            // end-date text.
            strTerm = UIUtil.Format(key, dt.ToString("MM/dd HH:mm"));
          }
        }
      }
    }
    else if (m_exChangeData.IsShowTermDate())
    {
      strTerm = m_exChangeData.GetTermString();
    }

    if (0 < strTerm.Length)
    {
      UIUtil.SetText(m_TermLabel, strTerm);
      UIUtil.SetActive(m_TermLabel, true);

      if (!m_isSubList)
      {
        // In the main list the term replaces the sub name in both description labels.
        UIUtil.SetText(m_Description, strTerm);
        UIUtil.SetText(m_DescriptionNoIcon, strTerm);
      }
    }
    else
    {
      UIUtil.SetActive(m_TermLabel, false);
    }

    // 現在の商品状態に合わせて不要なオブジェクトをOFFしておく
    Transform assetTarget = null;
    // All three wraps are turned off first, so at most one ends up visible, and none if the needed
    // wrap is unassigned.
    UIUtil.SetActive(m_assetOnlyWrap, false);
    UIUtil.SetActive(m_descOnlyWrap, false);
    UIUtil.SetActive(m_bothWrap, false);
    // バナー & 期間 & アセットならIconPos右寄せ表示したもの
    if (null != m_bothWrap && 0 < strTerm.Length && null != resultItem &&
        (m_isSubList || m_listCount <= 1))
    {
      // Term plus item uses the right-aligned icon, but only for a sub-list cell or a single-entry
      // cell. A grouped main-list cell with a term and an item falls through to the
      // description-only layout, because the asset-only branch needs an empty term.
      UIUtil.SetActive(m_bothWrap, true);
      assetTarget = m_IconPosWithDesc.transform;
    }
    // バナー & アセットならIconPos表示したもの
    else if (null != m_assetOnlyWrap && 0 >= strTerm.Length && null != resultItem)
    {
      UIUtil.SetActive(m_assetOnlyWrap, true);
      assetTarget = m_IconPos.transform;
    }
    // バナー & 期間ならそのもの
    else if (null != m_descOnlyWrap)
    {
      UIUtil.SetActive(m_descOnlyWrap, true);
    }

    if (null != resultItem && null != assetTarget)
    {
      Dictionary<string, object> diu = new Dictionary<string, object>();
      diu.Add("DropItem"        , resultItem);
      diu.Add("IsUseText"       , false);
      diu.Add("IsMonsterInfoRebirthTab" , true);
      diu.Add("IsWeaponSkillPattern"    , true);
      diu.Add("useBgFrame"              , false); // 詳細枠フレーム無しを指定

      // The icon is created under the chosen position. Any icon from an earlier run is destroyed
      // before the reference is replaced, so repeated calls keep a single icon.
      UIBase diu_ = UIManager.LoadCommonWidget("DropItemObject", 
                                               diu, 
                                               assetTarget, 
                                               true);
      if (null != m_dropItemObj)
      {
        GameObject.Destroy(m_dropItemObj.gameObject);
      }
      m_dropItemObj = diu_.transform.GetComponent<DropItemObject>();
      // タップ非対応にしておく
      m_dropItemObj.setTouchenabled(false);
    }

    // 名称(アイテムのみ対応)
    if (m_ItemName != null && m_exChangeData.userItemCnt != null && m_exChangeData.userItemCnt.Count > 0 && m_exChangeData.userItemCnt[0] != null)
    {
      // The name lookup uses AssetValue as an item id without checking the category. A missing or
      // empty name leaves the label text unchanged.
      ItemTable.ItemData item = MasterDataAssets.GetItemData(m_exChangeData.userItemCnt[0].AssetValue);
      if (item != null)
      {
        string name = item.Name;
        if (!string.IsNullOrEmpty(name))
        {
          m_ItemName.text = name;
        }
      }
    }
  }

  private void LoadTexture()
  {
    if (m_BannerTexture == null || m_exChangeData == null)
    {
      return;
    }
    // Banner names are "Exchange_" followed by ImageId.
    AssetManager.Exchange.SetTexture(m_BannerTexture, "Exchange_" + m_exChangeData.ImageId);
  }

  // UI処理
  public void OnGoToTrade()
  {
    // This returns only when neither modal is usable, that is, each is null or already locked. For
    // example, an unlocked main modal with no sub modal proceeds. Any modal present is then
    // locked, so a second tap finds it locked until closeCallBack runs.
    if ((m_ListModal == null || m_ListModal.ListLock) &&
        (m_ListModalSub == null || m_ListModalSub.ListLock)) {
      return;
    }

    if (m_ListModal != null) {
      m_ListModal.ListLock = true;
    }

    if (m_ListModalSub != null) {
      m_ListModalSub.ListLock = true;
    }
    
    Dictionary<string , object> dict = new Dictionary<string , object>();
    // Grouped main-list cells open the sub list for the type, and other cells open the trade popup
    // for this exchange id.
    if (!m_isSubList && m_listCount > 1)
    {
      dict.Add("Type", (int)m_ExcahangeType);
      dict.Add("listModal", m_ListModal);
      UIManager.ShowModal("ModalPrizeExchangeSubList", dict, closeCallBack);
    }
    else
    {
      dict.Add("Type", (int)m_ExcahangeType);
      dict.Add("ExchangeId", m_ExchangeId);
      dict.Add("listModal", m_ListModal);
      dict.Add("listModalSub", m_ListModalSub);
      UIManager.ShowModal("PopupTrade", dict, closeCallBack);
    }
  }

  private void closeCallBack(Dictionary<string, object> _dict)
  {
    // Unlocking here pairs with the locks set in OnGoToTrade.
    if (m_ListModal != null) {
      m_ListModal.ListLock = false;
    }

    if (m_ListModalSub != null) {
      m_ListModalSub.ListLock = false;
    }

    // 交換済み数更新
    if (m_ItemNum != null)
    {
      // Only the plain count label is refreshed, from the first userItemCnt entry.
      if (m_exChangeData.userItemCnt != null)
      {
        if (m_exChangeData.userItemCnt.Count > 0)
        {
          m_ItemNum.text = string.Format("{0:n0}", m_exChangeData.userItemCnt[0].AssetNum);
        }
      }
    }

    // モーダルのリフレッシュを行う
    if (m_exChangeData.viewType == 1 || _dict.ContainsKey("exchanged") || m_listCount > 1)
    {
      // The main list reloads when viewType is 1, the popup reported "exchanged", or the cell is
      // grouped. The sub list reloads only on the first two of these conditions.
      if (m_ListModal != null) {
        m_ListModal.ChildCallTopReload();
      }
    }
    // 交換会場向けリフレッシュを行う
    if (m_exChangeData.viewType == 1 || _dict.ContainsKey("exchanged"))
    {
      if (m_ListModalSub != null) {
        m_ListModalSub.ChildCallTopReload();
      }
    }
  }

}
