/*
 * One way to obtain a material, read from a single element of the response's
 * "materialPositionList"; the private setters mean values change only in the constructor.
 */
using UnityEngine;

public class MaterialDropInfoItem
{
	public MaterialDropInfoItem(JSONObject json)
	{
		// With null JSON every property stays at its default: NONE, zeros, and a null Name rather
		// than an empty one.
		if(json == null){ return; }

		WhereCanGet = (MaterialDropInfo.EWhereCanGet)json.GetInt( "type", 0);
		PlaceValue = json.GetInt( "value", 0);
		Name = json.GetString( "name", string.Empty);
		NeedNum = json.GetInt( "needNum", 0);
		ExValue =json.GetInt( "exValue", 0);
	}

	/// <summary>
	/// 入手できるとこ
	/// </summary>
	public MaterialDropInfo.EWhereCanGet WhereCanGet{
		get;
		private set;
	}

	/// <summary>
	/// 入手元の詳細値。
	/// </summary>
	public int PlaceValue{
		get;
		private set;
	}

	/// <summary>
	/// ドロップに必要となる素材の必要数。
	/// </summary>
	public int NeedNum{
		get;
		private set;
	}

	public string Name{
		get;
		private set;
	}

	public int ExValue{
		get;
		private set;
	}
}
