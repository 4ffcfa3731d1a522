/*
 * Gives static access to one NewDataItem per GROUP, picked by the enum's integer value. LoadAll
 * restores each item from PlayerPrefs when its key exists and always returns true. ClearAll
 * deletes every key and then swaps in empty items through ResetAll.
 */
using UnityEngine;

public class NewDataMgr
{

	public enum GROUP
	{
		MONSTER=0,
		FRIEND,
	}

	/// <summary>
	/// Array order must match GROUP: MONSTER is index 0 and FRIEND index 1, and ResetAll rebuilds
	/// both slots by hand.
	/// </summary>
	static NewDataItem[] s_oaNewDataItems = { new NewDataItem("MONSTER"),new NewDataItem("FRIEND")};

	public static bool LoadAll()
	{
		for (int i = 0; i < s_oaNewDataItems.Length; i++)
		{
			NewDataItem info = s_oaNewDataItems[i];
			var saveDataName = info.SaveDataName;
			if (PlayerPrefs.HasKey(saveDataName))
			{
				string saveDataBase64 = PlayerPrefs.GetString(saveDataName);
				info.LoadDataString(saveDataBase64);
			}
		}
		return true;
	}

	public static void ResetAll()
	{
		s_oaNewDataItems[0] = new NewDataItem("MONSTER");
		s_oaNewDataItems[1] = new NewDataItem("FRIEND");
	}
	
	public static void ClearAll()
	{
		for (int i = 0; i < s_oaNewDataItems.Length; i++)
		{
			NewDataItem info = s_oaNewDataItems[i];
			var saveDataName = info.SaveDataName;
			PlayerPrefs.DeleteKey(saveDataName);
		}
		NewDataMgr.ResetAll();
	}

	public static void FixStart( GROUP group )
	{
		s_oaNewDataItems[(int)group].FixStart();
	}

	public static bool FixId( GROUP group,int id )
	{
		return s_oaNewDataItems[(int)group].FixId(id);
	}

	public static void FixEnd( GROUP group )
	{
		s_oaNewDataItems[(int)group].FixEnd();
	}

	public static bool IsNew( GROUP group,int id )
	{
		return s_oaNewDataItems[(int)group].CheckId(id);
	}

}
