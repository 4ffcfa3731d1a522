/*
 * Holds one information detail entry. Its eight values can be set only through a constructor: the
 * parameterless one gives zeros and empty strings, and the other stores its arguments.
 */
using System;

[Serializable]
public class informationDetailItem
{
    public int assetCategoryId { get; private set; }
    public int assetNum { get; private set; }
    public int assetValue { get; private set; }
    public string assetAction { get; private set; }
    public string message { get; private set; }
    public string updateTime { get; private set; }
    public int itemId { get; private set; }
    public string itemName { get; private set; }

    public informationDetailItem()
    {
        this.assetCategoryId = 0;
        this.assetNum = 0;
        this.assetValue = 0;
        this.assetAction = string.Empty;
        this.message = string.Empty;
        this.updateTime = string.Empty;
        this.itemId = 0;
        this.itemName = string.Empty;
    }

    /// <summary>
    /// Arguments are stored as given with no null check, so a null string stays null.
    /// </summary>
    public informationDetailItem(int _assetCategoryId, int _assetNum, int _assetValue, string _assetAction, string _message, string _updateTime,int _itemId,string _itemName)
    {
        this.assetCategoryId = _assetCategoryId;
        this.assetNum = _assetNum;
        this.assetValue = _assetValue;
        this.assetAction = _assetAction;
        this.message = _message;
        this.updateTime = _updateTime;
        this.itemId = _itemId;
        this.itemName = _itemName;
    }
    public void DumpLog(int id)
    {
    }

}
