/*
 * Turns a JSON array into a list of icon, message-key and value triples, one per element, and can
 * log each triple for debugging.
 */
using System.Collections.Generic;
using UnityEngine;

public class StageStatus
{
	public int Icon {get; private set;}

	public string MsgKey {get; private set;}

	public int Value {get; private set;}

	public static List<StageStatus> CreateByJson(JSONObject json)
	{
		// A null input yields null rather than an empty list, so callers must handle both.
		if (json == null)
		{
			return null;
		}

		List<StageStatus> ret = new List<StageStatus>();

		foreach (JSONObject j in json.list)
		{
			StageStatus status = new StageStatus();
			
			// Missing fields default per element to 0 or an empty string.
			status.Icon		= j.GetInt("icon", 0);
			status.MsgKey	= j.GetString("msgKey", string.Empty);
			status.Value 	= j.GetInt("value", 0);
			
			ret.Add(status);
		}
		
		return ret;
	}
	
	public void PrintLog()
	{
		Debug.Log(string.Format("#=#=# Icon={0}, MsgKey={1}, Value={2}", 
		                Icon, MsgKey, Value));
	}

}
