/*
 * Shows an integer on a label and, when tapped, passes that integer to the UpdateSelectList
 * callback. The stored index changes only while the label is assigned, so without a label every
 * tap reports 0.
 */
using UnityEngine;
using System;

/// <summary>
/// Column of item with index on it.
/// Index of a column is determined by it's row
/// </summary>
public class DRVColumn : UICommonWidget {
    #region Public Variable - Need to be set on Rebuildng time
    [SerializeField]
    private UILabel Number;
    #endregion
    #region PRIVATE Variables the column should store
    private int ColumnIndex = 0;
    #endregion
    #region Public Variable - The important stuff which has to be sent by parents(RERE)
    public System.Action<object> UpdateSelectList;
    #endregion
    #region Member Variable
    /// <summary>
    /// Starts at -1, a value the owning row compares with its data index plus column position to
    /// skip cells whose content hasn't changed.
    /// </summary>
    public int PreviousIndex = -1;
    #endregion
    #region Public functions


    public virtual void InitData(params int[] data) {
        if(Number != null) {
            SetNumber(data[0]);
            ColumnIndex = data[0];
        }
    }

    public void SetNumber(int number) {
        if(Number != null) {
            Number.text = number.ToString();
            ColumnIndex = number;
        }
    }
    #endregion

	public virtual void OnTap() {
        if(UpdateSelectList != null) {
            UpdateSelectList(ColumnIndex);

        }
    }



}
