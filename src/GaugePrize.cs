public class GaugePrize
{
	public GaugePrize()
	{
		
	}

	public int monsterId { get; set; }
	public int max { get; set; }
	public int before { get; set; }
	public int after { get; set; }
	/// <summary>
	/// After clamps the gauge to max for display, while the raw "after" may exceed max.
	/// </summary>
	public int After { get{ return UnityEngine.Mathf.Min(max, after); }}
	/// <summary>
	/// Plus is the gain in this result. For example, before 20 and after 30 give 10.
	/// </summary>
	public int Plus { get{ return after - before; } }
	public int ToMax { get{ return max - before; } }
	public int ToMaxOnResult { get{ return max - after; } }
	public bool IsMaxOnResult { 
		get{ 
			return after >= max; 
		}
	}
	/// <summary>
	/// The count properties divide by Plus, and give 0 for a result with no gauge gain (after == before).
	/// For example, max 100, before 20 and Plus 10 give MaxCount 10,
	/// CurrentCount 2 and NextGetCount 8.
	/// </summary>
	public int MaxCount { get{ return Plus == 0 ? 0 : max / Plus; } }
	public int CurrentCount { get{ return Plus == 0 ? 0 : before / Plus; } }
	public int NextGetCount { get{ return MaxCount - CurrentCount; } }
	
	public static GaugePrize CreateByJson(JSONObject json){
		if(json == null)
			return null;
		
		GaugePrize ret = new GaugePrize{
				monsterId = json.GetInt("monsterId", 0),
				max = json.GetInt("max", 0),
				before = json.GetInt("before", 0),
				after = json.GetInt("after", 0)
		};
		return ret;
	}
}
