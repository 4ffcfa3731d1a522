/*
 * Reads an entry limit from JSON: the limit type, where a missing key yields NONE and replaces the
 * NEED_OR initializer, and the monster category ids copied from mcList.
 */
using System.Collections.Generic;

public class EntryLimitData
{
	public enum ENTRY_LIMIT_TYPE
	{
		NONE = 0,
		NEED_OR = 1,
		NEED_AND = 2,

		DENY = 9,
	}

	public ENTRY_LIMIT_TYPE LimitType = ENTRY_LIMIT_TYPE.NEED_OR;
	public List<int> MonsterCategoryList;

	public EntryLimitData(JSONObject json)
	{
		LimitType = (ENTRY_LIMIT_TYPE)json.GetInt("limitType", 0);
		MonsterCategoryList = new List<int>();
		int[] monsters = json.GetIntArray("mcList");
		foreach(int item in monsters)
		{
			MonsterCategoryList.Add(item);
		}
	}
}
