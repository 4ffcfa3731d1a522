/*
 * List row that shows a history-link title and, when tapped, opens the "PopupHistory" modal on the
 * history panel matching its stored id. Initialize and OnUpdateData both hand the incoming
 * dictionary to SetView, which reads "title" and "index". OnTap then builds a new dictionary with
 * the displayed title and a "panel" entry.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 履歴画面へのリンクボタンのパーツ
/// </summary>
public class ListPartHistory : UICommonWidget
{
    // テキスト
    [SerializeField]
    private UILabel m_title;

    /// <summary>
    /// Members map by position to history panels in OnTap. The integer read from "index" is cast
    /// straight into this enum, so 0 is ID_GACHA and 4 is ID_MANA.
    /// </summary>
    public enum LIST_ID
    {
        ID_GACHA = 0,
        ID_ABIRITY,
        ID_PRESENT,
        ID_CRYSTAL,
        ID_MANA,
    }
    private LIST_ID m_listId;

    /// <summary>
    /// 管理データ初期化
    /// </summary>
    /// <param name="data">管理データ</param>
    /// <param name="cb">子パーツから親パーツを操作するcallback</param>
    public override void Initialize(Dictionary<string, object> data, System.Action<Dictionary<string, object>> cb)
    {
        base.Initialize(data, cb);

        // 表示データ準備
        SetView(data);
    }

    /// <summary>
    /// 管理データ更新
    /// </summary>
    /// <param name="data">管理データ</param>
    /// <param name="cb">子パーツから親パーツを操作するcallback</param>
    protected override void OnUpdateData(Dictionary<string, object> data = null, System.Action<Dictionary<string, object>> cb = null)
    {
        base.OnUpdateData(data, cb);

        SetView(data);
    }

    /// <summary>
    /// 表示データ準備
    /// </summary>
    /// <param name="data">管理データ</param>
    private void SetView(Dictionary<string, object> data)
    {
        // A missing "title" shows an empty label. OnTap later copies this label text into the
        // popup data.
        this.m_title.text = UIUtil.GetData(data, "title", string.Empty);
        // A missing "index" falls back to 0, which selects ID_GACHA.
        this.m_listId = (LIST_ID)UIUtil.GetData(data, "index", 0);
    }

    /// <summary>
    /// リンクタップ
    /// </summary>
    public void OnTap()
    {
        Dictionary<string, object> dic = new Dictionary<string, object>();

        // The title is taken from the label, so the popup receives whatever SetView last
        // displayed.
        dic["title"] = m_title.text;

        // An id outside 0–4 matches no case, so the tap opens nothing.
        switch (m_listId)
        {
        case LIST_ID.ID_GACHA:
            dic["panel"] = HistoryDialogManager.Panel.SUMMON;
            UIManager.ShowModal("PopupHistory", dic);
            break;
        case LIST_ID.ID_ABIRITY:
            dic["panel"] = HistoryDialogManager.Panel.ARTIFACT;
            UIManager.ShowModal("PopupHistory", dic);
            break;
        case LIST_ID.ID_PRESENT:
            dic["panel"] = HistoryDialogManager.Panel.GIFT;
            UIManager.ShowModal("PopupHistory", dic);
            break;
        case LIST_ID.ID_CRYSTAL:
            dic["panel"] = HistoryDialogManager.Panel.CRYSTAL;
            UIManager.ShowModal("PopupHistory", dic);
            break;
        case LIST_ID.ID_MANA:
            dic["panel"] = HistoryDialogManager.Panel.MANA;
            UIManager.ShowModal("PopupHistory", dic);
            break;
        }
    }
}
