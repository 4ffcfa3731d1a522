/*
 * Keeps message rows, each a search key with a title and text, in a serialized array on a Unity
 * asset. AddData grows that array, GetAllData returns it, and Dump logs and returns every row of
 * the table it is given as comma-separated lines. GetMasterTableName names the CSV source.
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
public class MessageTable : ScriptableObject {
	[SerializeField]
	protected MessageData[] data_list = new MessageData[]{};

	public MessageTable()
	{
	}

	public virtual string GetMasterTableName()
	{
		return "message_m.csv";
	}

	public MessageData[] GetAllData
 	{
		get
		{
		return data_list;
		}
	}

	public void AddData(MessageData item)
	{
	    Array.Resize(ref data_list, data_list.Length + 1);
		data_list[data_list.Length - 1] = item;
	}

	public string Dump(MessageTable table)
	{
		IEnumerable<MessageData> the_list = table.GetAllData.Select(x => x);

		string str = string.Empty;
		foreach(var elem in the_list)
		{
			// All three columns are strings, so a fresh MessageData, whose fields start as
			// string.Empty, dumps as the line ",,".
			str += elem.SearchKey + ",";
			str += elem.MessageTitle + ",";
			str += elem.MessageText + "" + "\n";
		}
		
		str += "\n";
		Debug.Log(str);
		return str;
	}

	[Serializable]
	[CpLuaClass("MessageData")]
	public class MessageData
	{
		public string search_key_ = string.Empty;
		public string message_title_ = string.Empty;
		public string message_text_ = string.Empty;

		public string SearchKey { get { return search_key_; } }
		public string MessageTitle { get { return message_title_; } }
		public string MessageText { get { return message_text_; } }
	}
}
