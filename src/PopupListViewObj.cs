/*
 * Holds one PopupListView row: a row type that selects the row script, and a parameter dictionary
 * handed to that script.
 */
using UnityEngine;
using System.Collections.Generic;

public class PopupListViewObj {

    public enum LIST_ROW_TYPE
    {
        /// <summary>
        /// Because the constructor does not set m_listType, a new object defaults to LIST_NONE,
        /// which PopupListView only logs.
        /// </summary>
        LIST_NONE,
        LIST_PART_EVENT,
    }

    // Data必須項目
    private Dictionary<string, object> m_param;
    private LIST_ROW_TYPE m_listType;

    /// <summary>
    /// コンストラクタ
    /// </summary>
    public PopupListViewObj(){
        // Param starts as an empty dictionary.
        m_param = new Dictionary<string, object>();
    }

    #region プロパティ
    /// <summary>
    /// 作成用パラメータ
    /// </summary>
    public Dictionary<string, object> Param{
        get { return m_param;}
        set { m_param = value;}
    }
    public LIST_ROW_TYPE ListType{
        get { return m_listType; }
        set { m_listType = value; }
    }
    #endregion
}
