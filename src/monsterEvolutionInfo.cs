/*
 * Holds one evolution material entry as three ints: an id, a code and a count. Entries are built
 * empty, from three values, or as a copy of another entry; the copy constructor reads the other
 * entry's values through its properties.
 */
using UnityEngine;

public class monsterEvolutionInfo
{
    protected int material_id = 0;
    protected int material_code = 0;
    protected int material_num = 0;

	public monsterEvolutionInfo()
	{}

	public monsterEvolutionInfo( int _material_id,int _material_code, int _material_num )
	{
		this.material_id	= _material_id;
		this.material_code	= _material_code;
		this.material_num	= _material_num;
	}

	/// <summary>
	/// Passing null throws on the first property read.
	/// </summary>
	public monsterEvolutionInfo( monsterEvolutionInfo data )
	{
		this.MaterialId		= data.MaterialId;
		this.MaterialCode	= data.MaterialCode;
		this.MaterialNum	= data.MaterialNum;
	}


	public int MaterialId 
	{
		get	
		{
			return this.material_id;
		}
		set	
		{
	    	this.material_id = value;
		}
	}

	public int MaterialCode
	{
		get	
		{
			return this.material_code;
		}
		set	
		{
	    	this.material_code = value;
		}
	}

	public int MaterialNum
	{
		get	
		{
			return this.material_num;
		}
		set	
		{
	    	this.material_num = value;
		}
	}

    public void DumpLog(int i)
    {
    }
}
