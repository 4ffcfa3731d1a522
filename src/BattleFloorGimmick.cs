/*
 * Holds one floor gimmick read from a JSON object. The constructor sets all eight fields to 0 or
 * empty. Then, when json is not null, it reads each field with the same value as the fallback. The
 * keys "value" and "subValue" fill Val and SubVal.
 */
using System;

public class BattleFloorGimmick
{
	private int type;
	private string boardForm;
	private int turn;
	private int targetAttribute;
	private int resultAttribute;
	private int rate;
	private int val;
	private int subVal;

	public BattleFloorGimmick(JSONObject json)
	{
		this.type = 0;
		this.boardForm = string.Empty;
		this.turn = 0;
		this.targetAttribute = 0;
		this.resultAttribute = 0;
		this.rate = 0;
		this.val = 0;
		this.subVal = 0;
		if (json != null)
		{
			this.type = json.GetInt("type", 0);
			this.boardForm = json.GetString("boardForm", string.Empty);
			this.turn = json.GetInt("turn", 0);
			this.targetAttribute = json.GetInt("targetAttribute", 0);
			this.resultAttribute = json.GetInt("resultAttribute", 0);
			this.rate = json.GetInt("rate", 0);
			this.val = json.GetInt("value", 0);
			this.subVal = json.GetInt("subValue", 0);
		}
	}

	public int Type
	{
		get
		{
			return this.type;
		}
		set
		{
			this.type = value;
		}
	}

	public string BoardForm
	{
		get
		{
			return this.boardForm;
		}
		set
		{
			this.boardForm = value;
		}
	}

	/// <summary>
	/// Splits BoardForm on '_' into ints, storing 0 for any part that does not parse, so "2_a_5"
	/// gives [2, 0, 5]. The default empty string gives [0]. A null assigned through BoardForm would
	/// make Split throw.
	/// </summary>
	public int[] BoardFormArray
	{
		get
		{
			char[] c = new char[1];
			c[0] = '_';
			string[] array = this.boardForm.Split(c);
			int[] array2 = new int[array.Length];
			for (int i = 0; i < array.Length; i++)
			{
				int num;
				if (int.TryParse(array[i], out num))
				{
					array2[i] = num;
				}
				else
				{
					array2[i] = 0;
				}
			}
			return array2;
		}
	}

	public int Turn
	{
		get
		{
			return this.turn;
		}
		set
		{
			this.turn = value;
		}
	}

	public int TargetAttribute
	{
		get
		{
			return this.targetAttribute;
		}
		set
		{
			this.targetAttribute = value;
		}
	}

	public int ResultAttribute
	{
		get
		{
			return this.resultAttribute;
		}
		set
		{
			this.resultAttribute = value;
		}
	}

	public int Rate
	{
		get
		{
			return this.rate;
		}
		set
		{
			this.rate = value;
		}
	}

	public int Val
	{
		get
		{
			return this.val;
		}
		set
		{
			this.val = value;
		}
	}

	public int SubVal
	{
		get
		{
			return this.subVal;
		}
		set
		{
			this.subVal = value;
		}
	}
}
