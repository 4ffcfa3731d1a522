using System;
using System.Collections.Generic;
using UnityEngine;
using System.Linq;

/// <summary>
/// Container for column, this object will generate row of items from column prefab.
/// Subrow is also managed from this class
/// </summary>
public class DRVRow : MonoBehaviour {

    #region Public Variables - Used for see the amount of children
    public int Column;
    private int CreatedColumn;
    #endregion
    #region Private Variables - The variables must be stored to generate a row
    [SerializeField]
    private String ColumnObject;
    #endregion
    #region (protected) Member Variables
    protected List<GameObject> m_Childs;
    protected int m_IndexToData;
    private bool m_IsCached;
    #endregion
    #region PROPERTY - Properties of member variables
    public int IndexToData {
        get { return m_IndexToData; }
        set { m_IndexToData = value; }
    }

    private bool m_IsFree = true;
    public bool IsFree { get { return m_IsFree; } set { m_IsFree = value; } }

    public bool IsCached { get { return m_IsCached; } }
    #endregion
    #region Public Variables - The important stuff which has to be sent by parents(RERE)
    public Action<object> CallBackForChild;
    public Dictionary<String, object> PassingParameter;
    #endregion  
    
    public bool IsForcedUpdate;
    private bool Initiated = false;

    /// <summary>
    /// Initialize children list of a row with asset created from the drumRollView
    /// </summary>
    public void InitColumns()
    {
        {//if column count changed, only toggle columns( reloading columns is cpu killer for ios )
            // When the count changes on a built row, cells past Column are hidden rather than
            // destroyed, so cells are never added beyond the first build.
            if (Column != CreatedColumn && Initiated == true)
            {
                CreatedColumn = Column;
                for (int i = 0; i < m_Childs.Count; i++)
                {
                    if (i < Column)                   
                        m_Childs[i].SetActive(true);
                    else
                        m_Childs[i].SetActive(false);
                }
            }
        }
        // After the first build only cell data is refreshed.
        if (m_IsCached == true)
        {
            UpdateColumns();
            return;
        }

		m_Childs = new List<GameObject>();
        Initiated = true;
        if (ColumnObject != null && Column > 0) {
             // Marked cached before creating cells; if Column is 0 on first call nothing is built
             // and a later call starts again.
             m_IsCached = true;
            for(int i = 0; i < Column; i++) {
                // Cells are numbered consecutively from the row's first data index, e.g. index 6
                // with 3 columns gives 6, 7, 8.
                CreateColumn(m_IndexToData + i);
            }
            CreatedColumn = Column;
            // The row object must carry a UIGrid.
            base.gameObject.GetComponent<UIGrid>().Reposition();
		}
    }


    /// <summary>
    /// Create a column by prefab indexed by "index"
    /// </summary>
    /// <param name="index">Index of prefab</param>
    virtual protected void CreateColumn(int index) {
        //Create columns and order
        GameObject obj = Instantiate(Resources.Load(ColumnObject, typeof(GameObject))) as GameObject;
        DRVColumn drvcol = obj.GetComponent<DRVColumn>();
        drvcol.InitData(new int[] {index});
        if(CallBackForChild != null) {
            drvcol.UpdateSelectList = CallBackForChild;
        }
        NGUITools.AddChildWithoutInstantiate(base.gameObject, obj);     
        m_Childs.Add(obj);
    }


    /// <summary>
    /// Update existing column(Set text of column)
    /// </summary>
    virtual protected void UpdateColumns() {
        //Is initiated and ready to display?
        if (m_Childs == null || m_Childs.Count <= 0)
            return;
        //Calls setdata(index) to change data to display column inside m_child
        for(int i = 0; i < m_Childs.Count; i++) {
            // Cells hidden past Column are skipped, and IsForcedUpdate is left set in that case.
            if (i >= Column)
            {
                return;
            }
            DRVColumn drvcol = m_Childs[i].GetComponent<DRVColumn>();
            // A cell is rewritten only when its data index moved, unless a forced update is
            // requested.
            if (drvcol.PreviousIndex != (m_IndexToData + i) || IsForcedUpdate) {
                drvcol.PreviousIndex = m_IndexToData + i;
                SetDataByIndex(m_IndexToData + i, drvcol, false);
            }
        }
        IsForcedUpdate = false;
    }


    private void RemoveColumns()
    {
        //Is initiated and ready to display?
        if (m_Childs == null || m_Childs.Count <= 0)
            return;
        //Detach and destroy every column inside m_child
        for (int i = 0; i < m_Childs.Count; i++)
        {
            GameObject column = m_Childs[i];
            column.transform.parent = null;
            Destroy(column);
          
        }
        
    }
    /// <summary>
    /// Set data to column. This function may be overrided in doing something else to
    /// </summary>
    /// <param name="index"></param>
    /// <param name="drvcol"></param>
    virtual protected void SetDataByIndex(int index, DRVColumn drvcol,bool IsInit=false) {
        drvcol.SetNumber(index);
    }
}
