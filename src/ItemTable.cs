/*
 * Stores item master rows in a Unity asset as the serialized data_list array, which AddData grows
 * one row at a time. GetAllData exposes that array directly. Dump renders any ItemTable's rows as
 * comma-separated lines, logs the text and returns it. GetMasterTableName gives the matching CSV
 * name, and two nested enums sit beside the row type.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Linq;
using System.Collections.Generic;
using SELLEVIK.Zenbevan.Script;

///---------------------------------------------------
/// Tableクラス + TableDataクラス
///---------------------------------------------------
public class ItemTable : ScriptableObject {
	/// <summary>
	/// Each enum declares a single member, so under C# rules BOXITEM and BUSY_FORCE_PASS_CRYSTAL
	/// each have the value 0.
	/// </summary>
	public enum eType
	{
		BOXITEM,
	}

	public enum ItemID
	{
		BUSY_FORCE_PASS_CRYSTAL,
	}

	[SerializeField]
	protected ItemData[] data_list = new ItemData[]{};

	public ItemTable()
	{
	}

	public virtual string GetMasterTableName()
	{
		return "item_m.csv";
	}

	public ItemData[] GetAllData
 	{
		get
		{
		return data_list;
		}
	}

	public void AddData(ItemData item)
	{
	    Array.Resize(ref data_list, data_list.Length + 1);
		data_list[data_list.Length - 1] = item;
	}

	public string Dump(ItemTable table)
	{
		IEnumerable<ItemData> the_list = table.GetAllData.Select(x => x);

		string str = string.Empty;
		foreach(var elem in the_list)
		{
			// Columns follow field order, eleven per row; a row with item_id_ 5, price_ 100 and
			// every other field at its default dumps as "5,0,,,0,100,0,0,0,0,0".
			str += elem.ItemId + ",";
			str += elem.Type + ",";
			str += elem.Name + ",";
			str += elem.Description + ",";
			str += elem.ImgId + ",";
			str += elem.Price + ",";
			str += elem.Value + ",";
			str += elem.ExValue1 + ",";
			str += elem.MaxNum + ",";
			str += elem.Priority + ",";
			str += elem.TabType + "" + "\n";
		}
		
		str += "\n";
		Debug.Log(str);
		return str;
	}

	[Serializable]
	[CpLuaClass("ItemData")]
	public class ItemData
	{
		public int item_id_ = 0;
		public int type_ = 0;
		public string name_ = string.Empty;
		public string description_ = string.Empty;
		public int img_id_ = 0;
		public int price_ = 0;
		public int value_ = 0;
		public int ex_value1_ = 0;
		public int max_num_ = 0;
		public int priority_ = 0;
		public int tab_type_ = 0;

		public int ItemId { get { return item_id_; } }
		public int Type { get { return type_; } }
		public string Name { get { return name_; } }
		public string Description { get { return description_; } }
		public int ImgId { get { return img_id_; } }
		public int Price { get { return price_; } }
		public int Value { get { return value_; } }
		public int ExValue1 { get { return ex_value1_; } }
		public int MaxNum { get { return max_num_; } }
		public int Priority { get { return priority_; } }
		public int TabType { get { return tab_type_; } }
	}
}
