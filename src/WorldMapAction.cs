/*
 * Holds one world map action record, built either from a row of text fields or from just an id and
 * tag. The string-array constructor reads each field at the column position named by LoadIndex.
 * ToString writes the same nine fields back, comma-separated, in that same column order. Every
 * field except the id and tag can be changed later through its property.
 */
using System;

public class WorldMapAction
{
	private string m_tag;
	private int m_id;
	private int m_RequiredPath;
	private int m_RequiredProgress;
	private bool m_RequiredServerCheck;
	private int m_Type;
	private string m_Value=string.Empty;
	/// <summary>
	/// Value and MaxCount keep these defaults only when the id-and-tag constructor is used, because
	/// the row constructor overwrites every field.
	/// </summary>
	private int m_MaxCount=1;
	private int m_WaitTime;
	
	/// <summary>
	/// The row needs at least nine entries, or the indexing throws. Every entry except TAG and
	/// VALUE must be parseable, or int.Parse or bool.Parse throws.
	/// </summary>
	public WorldMapAction(string[] data)
	{
		this.m_id = int.Parse(data[(int)WorldMapAction.LoadIndex.ID]);
		this.m_tag = data[(int)WorldMapAction.LoadIndex.TAG];
		this.m_Type = int.Parse(data[(int)WorldMapAction.LoadIndex.TYPE]);
		this.m_RequiredPath = int.Parse(data[(int)WorldMapAction.LoadIndex.REQ_PATH]);
		this.m_RequiredProgress = int.Parse(data[(int)WorldMapAction.LoadIndex.REQ_PROG]);
		this.m_RequiredServerCheck = bool.Parse(data[(int)WorldMapAction.LoadIndex.REQ_SERVER]);
		this.m_Value = data[(int)WorldMapAction.LoadIndex.VALUE];
		this.m_MaxCount = int.Parse(data[(int)WorldMapAction.LoadIndex.MAX_COUNT]);
		this.m_WaitTime = int.Parse(data[(int)WorldMapAction.LoadIndex.WAIT_TIME]);
	}
	
	/// <summary>
	/// The remaining fields stay at their defaults: Type, RequiredPath, RequiredProgress and
	/// WaitTime are 0, RequiredServerCheck is false, Value is empty and MaxCount is 1.
	/// </summary>
	public WorldMapAction(int i, string t)
	{
		this.m_id = i;
		this.m_tag = t;
	}
	
	/// <summary>
	/// These are the column positions in a data row. Reordering them changes which text the row
	/// constructor parses into each field.
	/// </summary>
	private enum LoadIndex
	{
		ID,
		TAG,
		TYPE,
		REQ_PATH,
		REQ_PROG,
		REQ_SERVER,
		VALUE,
		MAX_COUNT,
		WAIT_TIME,
	}
	
	public string Tag
	{
		get
		{
			return this.m_tag;
		}
	}
	
	public int ID
	{
		get
		{
			return this.m_id;
		}
	}
	
	public int RequiredPath
	{
		get
		{
			return this.m_RequiredPath;
		}
		set 
		{
			this.m_RequiredPath = value;
		}
	}
	
	public int RequiredProgress
	{
		get
		{
			return this.m_RequiredProgress;
		}
		set 
		{
			this.m_RequiredProgress = value;
		}
	}
	
	public bool RequiredServerCheck
	{
		get
		{
			return this.m_RequiredServerCheck;
		}
		set 
		{
			this.m_RequiredServerCheck = value;
		}
	}
	
	public int Type
	{
		get
		{
			return this.m_Type;
		}
		set 
		{
			this.m_Type = value;
		}
	}
	
	public string Value
	{
		get
		{
			return this.m_Value;
		}
		set 
		{
			this.m_Value = value;
		}
	}
	
	public int MaxCount
	{
		get 
		{
			return m_MaxCount;
		}
		set 
		{
			m_MaxCount = value;
		}
	}
	
	public int WaitTime
	{
		get 
		{
			return m_WaitTime;
		}
		set 
		{
			m_WaitTime = value;
		}
	}
	
	/// <summary>
	/// A bool is written as True or False, which bool.Parse accepts in the row constructor.
	/// </summary>
	public override string ToString()
	{
		return string.Empty + m_id + "," +
				m_tag + "," +
				m_Type + "," +
				m_RequiredPath + "," +
				m_RequiredProgress + "," +
				m_RequiredServerCheck + "," + 
		    	m_Value + "," +
		    	m_MaxCount + "," +
		    	m_WaitTime;
	}
}
