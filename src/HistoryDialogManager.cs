/*
 * Shows a history dialog with five tabs. The summon, gift and artifact tabs fill a shared scroll
 * list, while the crystal and mana tabs show paid and free balances instead. Initialize sets the
 * title and starts a record request. funcOK then opens the tab named by the "panel" entry of the
 * window data, or SUMMON, and funcFAIL closes the window. That first open and every tab button go
 * through SwitchHistoryPanel, which toggles the views, hides the no-history text, and then either
 * loads the list rows or writes the balance labels.
 */
using System.Collections.Generic;
using UnityEngine;
using System;

public class HistoryDialogManager : UIWindow
{
    /// <summary>
    /// Values start at 0 in the order shown; a "panel" entry in the window data is cast to this
    /// type when the first tab is chosen.
    /// </summary>
    public enum Panel
    {
        SUMMON = 0,
        GIFT,
		CRYSTAL,
		ARTIFACT,
        MANA
    }
    /// <summary>
    /// Tab currently shown; SetCrystalData reads it to choose between crystal and mana values and
    /// between their icons.
    /// </summary>
    private Panel m_panel;

    [SerializeField]
    GameObject m_crystalView;
    
    [SerializeField]
    GameObject m_gachaView;

    [SerializeField]
    GameObject m_header;

    [SerializeField]
    GameObject m_notHistoryTxt;

    /// <summary>
    /// Both flags are written only by funcOK and funcFAIL in this class; CrystalDataOk starts as
    /// true, so it reads true before any response arrives.
    /// </summary>
    public bool HistoryDataOk;
    public bool CrystalDataOk = true;

    [SerializeField]
    UILabel m_titleLabel;
    /// <summary>
    /// Title taken from the window data; the heading shows it followed by the localized
    /// HISTORY_TITLE text, and SetCrystalData reuses it in the notice.
    /// </summary>
    private string m_title = string.Empty;

    [SerializeField]
    GameObject m_texture;

    [SerializeField]
    UILabel m_notice;




    /// <summary>
    /// html codeをdictionaryにしているのでリターン値は中でする![funcOK][funcFail]
    /// </summary>
    public override void Initialize(Dictionary<string, object> data, Action<Dictionary<string, object>> cb)
    {
        base.Initialize(data, cb);

        m_title = UIUtil.GetData<string>(data, "title", string.Empty);
        string postfix = UIManager.LocalizeKey("HISTORY_TITLE");
        m_titleLabel.text = m_title + postfix;

        // The crystal view stays hidden while the request is pending; the tab picked in funcOK
        // decides which view appears.
        if (m_crystalView != null)
        {
            m_crystalView.SetActive(false);
        }
        // These strings match the method names funcOK and funcFAIL below, so renaming either
        // method means changing the string here too.
        APIAgent.Instance.Access(APIAccessId.ID.SYSTEM_GET_RECORD_INFO, this, "funcOK", "funcFAIL");
    }
    


    /// <summary>
    /// Func成功したら
    /// </summary>
    public void funcOK()
    {
        NativeDebug.Log("Buy history data download ok");
        HistoryDataOk = true;

        NativeDebug.Log("STAR/CRYSTAL data ok");
        CrystalDataOk = true;


        // With no window data, or data without a "panel" key, the dialog falls back to the summon
        // tab; a present value is cast straight to Panel.
        if (m_data == null)
        {
            SwitchHistoryPanel(Panel.SUMMON);       // 安全処理
        }else if (m_data.ContainsKey("panel"))
        {
            SwitchHistoryPanel((Panel)m_data["panel"]);
        }
        else
        {
            SwitchHistoryPanel(Panel.SUMMON);       // 安全処理
        }
    }

    /// <summary>
    /// Func失敗したら
    /// </summary>
    public void funcFAIL()
    {
        Debug.Log("ERROR gacha history");
        HistoryDataOk = false;

        NativeDebug.Log("ERROR crystal data");
        CrystalDataOk = false;

        // On failure the dialog closes instead of showing tabs without data.
        Hide();
    }

    /// <summary>
    /// 表示するパネルを切り替える．
    /// </summary>
    /// <param panel = "showPanel"></param>
    public void SwitchHistoryPanel(Panel showPanel)
    {
        m_panel = showPanel;

		// Crystal and mana share m_crystalView; the other three tabs share m_gachaView and the
		// header.
		if (m_panel == Panel.CRYSTAL || m_panel == Panel.MANA)
        {
            m_crystalView.SetActive(true);
            m_gachaView.SetActive(false);
            m_header.SetActive(false);
        }
        else
        {
            m_crystalView.SetActive(false);
            m_gachaView.SetActive(true);
            m_header.SetActive(true);
        }

        // Runs before the list load so the no-history text, hidden here, can be shown again by
        // LoadListItems when the chosen list is empty.
        SwitchTabButtons(showPanel);

		if (m_panel != Panel.CRYSTAL && m_panel != Panel.MANA)
        {
			LoadListItems(m_panel);

            // focusタブのパネル階層を最上位に
            SetPanelDepthByParent(GameObject.Find("HistoryScrollPanel").GetComponent<UIPanel>(), 5);

            // non-focusタブのその他パネルの最下位に
            SetPanelDepthByParent(GameObject.Find("HistoryScrollBase").GetComponent<UIPanel>(), 1);
        }
        else
        {   
            SetCrystalData();
        }
    }



    /// <summary>
    /// タブ切り替え時に履歴なしテキストを非表示にする関数
    /// </summary>
    /// <param name="showData"></param>
    void SwitchTabButtons(Panel showData)
    {
        if (m_notHistoryTxt != null)
        {
            m_notHistoryTxt.SetActive(false);
        }
    }



    /// <summary>
    /// 指定された履歴を読み込む．
    /// </summary>
    /// <param name="panel"></param>
    public void LoadListItems(Panel panel)
    {
        // Each branch hands its array or list to the HistoryScrollView overload of the matching
        // type; CRYSTAL and MANA match no branch, and SwitchHistoryPanel never sends them here.
        if (panel == Panel.SUMMON)
        {
            Debug.Log("DATA SIZE " + masterDataManager.Instance.gachaData.gachaHistoryListItemsForRare.Length);
            m_gachaView.GetComponent<HistoryScrollView>().LoadListItems(masterDataManager.Instance.gachaData.gachaHistoryListItemsForRare);
            if (masterDataManager.Instance.gachaData.gachaHistoryListItemsForRare.Length == 0 && m_notHistoryTxt != null)
            {
                m_notHistoryTxt.SetActive(true);
            }
        }
        else if (panel == Panel.GIFT)
        {   
            Debug.Log("DATA SIZE " + masterDataManager.Instance.userPresent.presentListItems.Length);
            m_gachaView.GetComponent<HistoryScrollView>().LoadListItems(masterDataManager.Instance.userPresent.presentListItems);
            if (masterDataManager.Instance.userPresent.presentListItems.Length == 0 && m_notHistoryTxt != null)
            {
                m_notHistoryTxt.SetActive(true);
            }
        }
        else if(panel == Panel.ARTIFACT)
		{
            var data_list = Singleton<ArtifactManager>.Instance.GetArtifactGachaHistoryDatas();
            m_gachaView.GetComponent<HistoryScrollView>().LoadListItems(data_list);
            if (data_list.Count == 0 && m_notHistoryTxt != null)
            {
                m_notHistoryTxt.SetActive(true);
            }
        }
    }



    /// <summary>
    /// クリスタル/マナ履歴のWidgetの表示値を変更する．
    /// </summary>
    void SetCrystalData()
    {
        var ci = masterDataManager.Instance.userEtcData.PurchaseAssetInfo;
        // Example: 1200 paid and 300 free crystals give a total label of 1,500 and rows "x 1,200"
        // and "x 300"; on the mana tab the same labels show Mana and ManaFree instead.
        int tPayCrystal = ci.Crystal;
        int tFreeCrystal = ci.CrystalFree;

        if (m_panel == Panel.MANA)
        {
            tPayCrystal = ci.Mana;
            tFreeCrystal = ci.ManaFree;
        }

        if (m_panel == Panel.CRYSTAL) 
        {
            UIUtil.UISprite_SetSprite(m_texture, "Shop_crystal_003");
        }
        else
        {
            UIUtil.UISprite_SetSprite(m_texture, "mana_large");
        }

        GameObject.Find("CrystalText_2").GetComponent<UILabel>().text = string.Format("{0:#,##0}", tPayCrystal + tFreeCrystal);
        GameObject.Find("T_ContentsPay").GetComponent<UILabel>().text = "x " + string.Format("{0:#,##0}", tPayCrystal);
        GameObject.Find("T_ContentsFree").GetComponent<UILabel>().text = "x " + string.Format("{0:#,##0}", tFreeCrystal);

        // The localized notice receives the dialog title as its {0} argument.
        UIUtil.SetText(m_notice, string.Format(UIManager.LocalizeKey("HISTORY_CRYSTALATTENTION", string.Empty), m_title));
    }



    /// <summary>
    /// 召喚ボタンを押したとき
    /// </summary>
    public void ButtonSummon()
    {
        SwitchHistoryPanel(Panel.SUMMON);
    }

    /// <summary>
    /// プレゼントBOXボタンを押したとき
    /// </summary>
    public void ButtonGift()
    {
        SwitchHistoryPanel(Panel.GIFT);
    }

    /// <summary>
    /// クリスタルボタンを押したとき
    /// </summary>
    public void ButtonCrystal()
    {
        SwitchHistoryPanel(Panel.CRYSTAL);
    }

    /// <summary>
    /// マナボタンを押したとき
    /// </summary>
    public void ButtonMana()
    {
        SwitchHistoryPanel(Panel.MANA);
    }
    /// <summary>
    /// Artifact tab button, routed through SwitchHistoryPanel like the other tab buttons.
    /// </summary>
    public void ButtonmArtifact()
	{
        SwitchHistoryPanel(Panel.ARTIFACT);
	}
	/// <summary>
	/// 閲覧履歴の閉じるボタンを押したとき
	/// </summary>
	public void ButtonClose()
	{
        Hide();
    }
}
