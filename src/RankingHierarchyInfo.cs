/*
 * Parses a ranking event from JSON. The rankingSetting object fills the title, message, Unix start
 * and end times, range type, and the player's position index and points. Each entry of rankingList
 * becomes a HierarchyInfo tier, and the tiers are sorted by idx in descending order. IsValid
 * reports whether at least one tier was read.
 */
using UnityEngine;
using System.Collections.Generic;

public class RankingHierarchyInfo
{
	public string title;
	public string message;
	public int openTime;
	public int endTime;
	public int rangeType;
	public int rangeId;
	public int point;
	/// <summary>
	/// Starts as an empty list, so IsValid works on a default-constructed object and on JSON
	/// without a usable rankingList.
	/// </summary>
	public List<HierarchyInfo> hierarchyInfoList = new List<HierarchyInfo>();

	public struct HierarchyInfo
	{
		public int idx;
		public string name;
		public int upper;
		public int lower;
		public int limitPt;
		public int nextPt;
		public int prizeNum;
		public int monsterId;
	}

	public RankingHierarchyInfo(JSONObject json)
	{
		// Each field is read only when its key exists, so absent keys leave strings null and ints
		// at zero.
		if (json.HasField("rankingSetting"))
		{
			JSONObject setting = json.GetJSONObject("rankingSetting");
			if (setting != null)
			{
				if (setting.HasField("title"))
				{
					this.title = setting.GetString("title", string.Empty);
				}
				
				if (setting.HasField("msg"))
				{
					this.message = setting.GetString("msg", string.Empty);
				}
				
				if (setting.HasField("startUxTime"))
				{
					this.openTime = setting.GetInt("startUxTime", 0);
				}
				
				if (setting.HasField("endUxTime"))
				{
					this.endTime = setting.GetInt("endUxTime", 0);
				}
				
				if (setting.HasField("rangeType"))
				{
					this.rangeType = setting.GetInt("rangeType", 0);
				}
				
				if (setting.HasField("myPosIdx"))
				{
					// The player's position index myPosIdx is stored in rangeId, and myPt fills
					// point.
					this.rangeId = setting.GetInt("myPosIdx", 0);
				}
				
				if (setting.HasField("myPt"))
				{
					this.point = setting.GetInt("myPt", 0);
				}
			}
		}
		
		if (json.HasField("rankingList"))
		{
			JSONObject list = json.GetJSONObject("rankingList");
			if (list != null)
			{
				this.hierarchyInfoList = new List<HierarchyInfo>();
				// Count and the integer indexer treat rankingList as an array of entry objects.
				for (int i = 0; i < list.Count; i++)
				{
					HierarchyInfo info = new HierarchyInfo();
					if (list[i].HasField("idx"))
					{
						info.idx = list[i].GetInt("idx", 0);
					}
					
					if (list[i].HasField("name"))
					{
						info.name = list[i].GetString("name", string.Empty);
					}
					
					if (list[i].HasField("upper"))
					{
						info.upper = list[i].GetInt("upper", 0);
					}
					
					if (list[i].HasField("lower"))
					{
						info.lower = list[i].GetInt("lower", 0);
					}
					
					if (list[i].HasField("upperPt"))
					{
						// The upperPt key fills nextPt, so this field name differs from its JSON
						// key.
						info.nextPt = list[i].GetInt("upperPt", 0);
					}
					
					if (list[i].HasField("limitPt"))
					{
						info.limitPt = list[i].GetInt("limitPt", 0);
					}
					
					if (list[i].HasField("prizeNum"))
					{
						info.prizeNum = list[i].GetInt("prizeNum", 0);
					}
					
					if (list[i].HasField("monsterId"))
					{
						info.monsterId = list[i].GetInt("monsterId", 0);
					}
					
					this.hierarchyInfoList.Add(info);
				}

				// The comparer returns b.idx - a.idx, which gives descending order: idx values 1,
				// 3, 2 end up as 3, 2, 1. List.Sort is not stable, so entries with equal idx can
				// come out in any order.
				this.hierarchyInfoList.Sort(( a, b ) => b.idx - a.idx);
			}
		}
	}
	
	public RankingHierarchyInfo() { }
	
	public bool IsValid() { return this.hierarchyInfoList.Count > 0; }
}
