using System.Linq;
using System;
using UnityEngine;

/// <summary>
/// One row per title, in the order AddData was called; the asset holds the rows that were
/// serialized into it.
/// </summary>
public class TitleTable : ScriptableObject
{
	[SerializeField]
	protected TitleData[] data_list = new TitleData[0];
	public virtual string GetMasterTableName()
	{
		return "title_m.csv";
	}

	public TitleData[] GetAllData
	{
		get
		{
			return data_list;
		}
	}

	public void AddData(TitleData item)
	{
		// Grows the array by exactly one, copying every existing row, so building a table of n
		// rows costs O(n²) copies in total.
		System.Array.Resize(ref data_list, data_list.Length + 1);

		data_list[data_list.Length - 1] = item;
	}

	/// <summary>
	/// Dumps the table passed in, not necessarily this instance. Returns and logs one line per row
	/// in declared column order, plus a trailing blank line; an empty table gives just "\n".
	/// </summary>
	public string Dump(TitleTable table)
	{
		var datas = table.GetAllData.Select(x => x);
		string output = string.Empty;
		foreach(var data in datas)
		{
		output += data.TitleId + ",";
		output += data.Type + ",";
		output += data.Value + ",";
		// Text columns are written unquoted, so a comma or newline inside a name or description
		// shifts the columns of that line.
		output += data.Name + ",";
		output += data.SimpleName + ",";
		output += data.Description + ",";
		output += data.BandId + ",";
		output += data.FrameType + ",";
		output += data.FrameColor + "\n";
		}
		output += "\n";
		Debug.Log(output);
		return output;
	}

	[System.Serializable]
	[SELLEVIK.Zenbevan.Script.CpLuaClass("TitleData")]
	public class TitleData
	{
		public int title_id_;
		public int type_;
		public int value_;
		public int band_id_;
		public int frame_type_;
		public int frame_color_;
		public string name_ = string.Empty;
		public string simple_name_ = string.Empty;
		public string description_ = string.Empty;

		public int TitleId { get { return title_id_; } }
		public int Type { get { return type_; } }
		public int Value { get { return value_; } }
		public string Name { get { return name_; } }
		public string SimpleName { get { return simple_name_; } }
		public string Description { get { return description_; } }
		public int BandId { get { return band_id_; } }
		public int FrameType { get { return frame_type_; } }
		public int FrameColor { get { return frame_color_; } }
	}
}
