/*
 * Lists the AssetData entries passed as "DataList", one ListPartPrizeOverview widget each. The
 * list uses either the present-box layout or the gacha layout chosen by "DispType". Initialize
 * reads the type and flags, picks the root, scroll panel and table for that type, and sets the
 * titles. It sorts the list only for the SHORT_* types, then builds the list and resets the scroll
 * view. An unknown type logs an error and hides before any list is built.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class ModalPrizeOverview : UIWindow
{
    /// <summary>
    /// DEFAULT and EXCHANGE_NEED use the present-box root; the four SHORT_* values use the gacha
    /// root, with titles from GetTitleKey.
    /// </summary>
    public enum DISP_TYPE
    {
        DEFAULT = 0,
        SHORT_SIMPLE = 1,
        SHORT_SIMPLE_WPN = 2,
        SHORT_TOTAL = 3,
        SHORT_TOTAL_WPN = 4,
        EXCHANGE_NEED = 5,
    }

    [SerializeField]
    private GameObject m_rootPresentBox;
    [SerializeField]
    private GameObject m_rootGacha;
    [SerializeField]
    private UIPanel m_scrollPanelPresent;
    [SerializeField]
    private UITable m_tablePresent;
    [SerializeField]
    private UILabel m_presentTitleLabel;
    [SerializeField]
    private UIPanel m_scrollPanelGacha;
    [SerializeField]
    private UITable m_tableGacha;
    [SerializeField]
    private UILabel m_gachaTitleLabel;
    [SerializeField]
    private UILabel m_gachaSubTitleLabel;
    [SerializeField]
    private UILabel m_cautionLabel;
    
    /// <summary>
    /// Set in Initialize to the present or gacha panel and table; CreateList and the scroll reset
    /// work only through these two fields.
    /// </summary>
    private UIPanel m_targetScrollPanel;
    private UITable m_targetTable;
    
    private DISP_TYPE m_dispType;
	private bool m_isExchange;
	private bool m_isResult;
    private bool m_isPartySet;

    //報酬リストの並び順序
    private List<AssetData.CATEGORY> OverItemsSortPriorityList = new List<AssetData.CATEGORY>() {
        AssetData.CATEGORY.WEAPON,
        AssetData.CATEGORY.ITEM,
        AssetData.CATEGORY.SOUL_BERRY,
        AssetData.CATEGORY.STAR_PIECE,
        AssetData.CATEGORY.SOUL_CHUNK,
        AssetData.CATEGORY.MATERIAL_CHUNK
    };
    /// <summary>
    /// Replaced in Initialize by the "DataList" value, which may be null; CreateList and
    /// SortAssetDataList then return without doing anything.
    /// </summary>
    private List<AssetData> m_assetDataList = new List<AssetData>();

    public override void Initialize(Dictionary<string, object> data, Action<Dictionary<string, object>> cb)
    {
        base.Initialize(data, cb);

        m_dispType = UIUtil.GetData<DISP_TYPE>(m_data, "DispType", DISP_TYPE.DEFAULT);
        // This must follow the line above, because GetCoutionText switches on m_dispType.
        m_cautionLabel.text = GetCoutionText();
        m_assetDataList = UIUtil.GetData<List<AssetData>>(m_data, "DataList", null);
		m_isExchange = UIUtil.GetData<bool>(m_data, "IsExchange", false);
		m_isResult = UIUtil.GetData<bool>(m_data, "IsResult", false);
        m_isPartySet = UIUtil.GetData<bool>(data, "IsPartySet", false);

        switch (m_dispType)
        {
            case DISP_TYPE.DEFAULT:
                m_rootPresentBox.SetActive(true);
                m_rootGacha.SetActive(false);
                m_targetScrollPanel = m_scrollPanelPresent;
                m_targetTable = m_tablePresent;

				// For exchanges, IsResult takes precedence over IsPartySet, and the pack detail
				// text is used when neither is set. Non-exchange lists keep the label's existing
				// text.
				if (m_isExchange)
				{
					if (m_isResult)
					{
                        UIUtil.SetText(m_presentTitleLabel, UIManager.LocalizeKey("PACK_COMPLETION_MESSAGE", "購入完了"));
					}
                    else if(m_isPartySet)
                    {
                        UIUtil.SetText(m_presentTitleLabel, UIManager.LocalizeKey("SET_DETAIL_TITLE", "套組內容"));
                    }
					else
	                {
	                    UIUtil.SetText(m_presentTitleLabel, UIManager.LocalizeKey("PACK_DETAIL_BTN", "禮包內容"));
	                }
				}
                break;
            case DISP_TYPE.SHORT_SIMPLE:
            case DISP_TYPE.SHORT_SIMPLE_WPN:
            case DISP_TYPE.SHORT_TOTAL:
            case DISP_TYPE.SHORT_TOTAL_WPN:
                m_rootPresentBox.SetActive(false);
                m_rootGacha.SetActive(true);
                m_targetScrollPanel = m_scrollPanelGacha;
                m_targetTable = m_tableGacha;
                {
                    string titleKey = GetTitleKey();
                    m_gachaTitleLabel.text = UIManager.LocalizeTitleKey(titleKey, null);
                    m_gachaSubTitleLabel.text = UIManager.LocalizeKey(titleKey, null);
                }
                // Only the gacha layouts are reordered; the other types keep the caller's order.
                SortAssetDataList();
                break;
            case DISP_TYPE.EXCHANGE_NEED:
                m_rootPresentBox.SetActive(true);
                m_rootGacha.SetActive(false);
                m_targetScrollPanel = m_scrollPanelPresent;
                m_targetTable = m_tablePresent;
                UIUtil.SetText(m_presentTitleLabel, UIManager.LocalizeTitleKey("TRADE_LIST_NEED_DETAIL", null));
                break;
            default:
                Debug.LogError("irregular dispType=" + m_dispType);
                Hide();
                return;
        }

		// A "Title" entry overrides any title set above, and it is written to the present-box
		// label whatever the type.
		if (m_data.ContainsKey("Title"))
		{
			UIUtil.SetText(m_presentTitleLabel, GetData<string>("Title"));
		}
        
        SetPanelDepthByParent(m_targetScrollPanel, 1);

        CreateList();

        UIScrollView sc = m_targetScrollPanel.gameObject.GetComponent<UIScrollView>();
        if (sc != null)
        {
            sc.ResetPosition();
        }
    }

    /// <summary>
    /// Returns an empty key for DEFAULT and EXCHANGE_NEED. The same key is localized twice, as a
    /// title for the heading and as a plain key for the sub-title.
    /// </summary>
    private string GetTitleKey()
    {
        string result = string.Empty;

        switch (m_dispType)
        {
            case DISP_TYPE.DEFAULT:
            case DISP_TYPE.EXCHANGE_NEED:
                break;
            case DISP_TYPE.SHORT_SIMPLE:
                result = "MODAL_PRIZE_TEXT01";
                break;
            case DISP_TYPE.SHORT_TOTAL:
                result = "MODAL_PRIZE_TEXT02";
                break;
            case DISP_TYPE.SHORT_SIMPLE_WPN:
                result = "MODAL_PRIZE_TEXT01_WEAPON";
                break;
            case DISP_TYPE.SHORT_TOTAL_WPN:
                result = "MODAL_PRIZE_TEXT02_WEAPON";
                break;
        }

        return result;
    }

    private string GetCoutionText()
    {
        string result = string.Empty;

        // "IsMission" wins over the display type. EXCHANGE_NEED, and any value not listed, give an
        // empty caution.
        if (UIUtil.GetData<bool>(m_data, "IsMission", false))
        {
            result = UIManager.LocalizeKey("MODAL_PRIZE_MISSION_CAUTION", string.Empty);
        }
        else
        {
            switch (m_dispType)
            {
                case DISP_TYPE.DEFAULT:
                case DISP_TYPE.SHORT_SIMPLE:
                case DISP_TYPE.SHORT_SIMPLE_WPN:
                case DISP_TYPE.SHORT_TOTAL:
                case DISP_TYPE.SHORT_TOTAL_WPN:
                    result = UIManager.LocalizeKey("MODAL_PRIZE_TEXT03_WEAPON");
                    break;
                case DISP_TYPE.EXCHANGE_NEED:
                    result = string.Empty;
                    break;
            }
        }

        return result;
    }

    private void CreateList()
    {
        int index = 0;

        if (m_assetDataList == null)
        {
            return;
        }

        foreach (var item in m_assetDataList)
        {
            Dictionary<string, object> data = new Dictionary<string, object>();
            data.Add("AssetData", item);
			data.Add("IsExchange", m_isExchange);
            data.Add("IsPartySet", m_isPartySet);
            // IsExchangeNeed is taken from the window's own data, defaulting to false, and passed
            // unchanged to every row.
            data.Add("IsExchangeNeed", GetData<bool>("IsExchangeNeed", false));
            GameObject obj = UIManager.LoadCommonWidget("ListPartPrizeOverview", data, m_targetTable.transform, true).gameObject;
            obj.transform.localPosition = Vector3.zero;
            // Names are zero-padded to 8 digits (0 becomes "00000000", 12 becomes "00000012"), so
            // the names sort in the same order as the list.
            obj.name = index.ToString("D8");
            index++;
        }

        // The table is laid out once, after every row has been added.
        m_targetTable.Reposition();
    }

    /// <summary>
    /// Categories in the priority list come first, in that list's order, followed by every other
    /// category in the order Enum.GetValues returns them. Assets keep their input order within a
    /// category. For example, [ITEM a, WEAPON b, ITEM c] becomes [b, a, c]. An asset whose category
    /// is not a defined enum value matches neither pass and is left out.
    /// </summary>
    private void SortAssetDataList()
    {
        if (m_assetDataList == null)
        {
            return;
        }

        List<AssetData> resultList = new List<AssetData>();

        //指定の順序で追加
        foreach (AssetData.CATEGORY cagSort in OverItemsSortPriorityList)
        {
            foreach (AssetData asset in m_assetDataList)
            {
                if (asset.AssetCategoryId == cagSort)
                {
                    resultList.Add(asset);
                }
            }
        }

        foreach (AssetData.CATEGORY cag in System.Enum.GetValues(typeof(AssetData.CATEGORY)))
        {
            if (OverItemsSortPriorityList.Contains(cag))
            {
                //指定の順序で追加済み
                continue;
            }
            foreach (AssetData asset in m_assetDataList)
            {
                if (asset.AssetCategoryId == cag)
                {
                    resultList.Add(asset);
                }
            }
        }

        m_assetDataList = resultList;
    }
}
