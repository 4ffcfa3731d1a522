/*
 * Holds material master rows as a serialized array in a ScriptableObject asset. Rows are appended
 * through AddData and read back through GetAllData, which returns that same array. Dump formats a
 * given table's rows as comma-separated text for the log and returns it. GetMasterTableName names
 * the CSV file for this table.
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
public class MaterialTable : ScriptableObject {
	/// <summary>
	/// The initializer gives data_list an empty array, so AddData and Dump work before any row
	/// exists; an empty table dumps as a single newline.
	/// </summary>
	[SerializeField]
	protected MaterialData[] data_list = new MaterialData[]{};

	public MaterialTable()
	{
	}

	public virtual string GetMasterTableName()
	{
		return "material_m.csv";
	}

	public MaterialData[] GetAllData
 	{
		get
		{
		return data_list;
		}
	}

	public void AddData(MaterialData item)
	{
	    Array.Resize(ref data_list, data_list.Length + 1);
		data_list[data_list.Length - 1] = item;
	}

	public string Dump(MaterialTable table)
	{
		IEnumerable<MaterialData> the_list = table.GetAllData.Select(x => x);

		string str = string.Empty;
		foreach(var elem in the_list)
		{
			// Eight columns per row in field order; material_id_ 7 with rank_ 3 and the rest left
			// at defaults dumps as "7,0,,3,0,0,,0".
			str += elem.MaterialId + ",";
			str += elem.Type + ",";
			str += elem.Name + ",";
			str += elem.Rank + ",";
			str += elem.Attribute + ",";
			str += elem.Tribe + ",";
			str += elem.Description + ",";
			str += elem.EvolutionPieceGroupId + "" + "\n";
		}
		
		str += "\n";
		Debug.Log(str);
		return str;
	}

	[Serializable]
	[CpLuaClass("MaterialData")]
	public class MaterialData
	{
		public int material_id_ = 0;
		public int type_ = 0;
		public string name_ = string.Empty;
		public int rank_ = 0;
		public int attribute_ = 0;
		public int tribe_ = 0;
		public string description_ = string.Empty;
		public int evolution_piece_group_id_ = 0;

		public int MaterialId { get { return material_id_; } }
		public int Type { get { return type_; } }
		public string Name { get { return name_; } }
		public int Rank { get { return rank_; } }
		public int Attribute { get { return attribute_; } }
		public int Tribe { get { return tribe_; } }
		public string Description { get { return description_; } }
		public int EvolutionPieceGroupId { get { return evolution_piece_group_id_; } }
	}
}
