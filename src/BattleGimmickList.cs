/*
 * Holds one battle gimmick's type, number, point and turn values, all 0 after construction.
 */
using System;

public class BattleGimmickList
{
	/// <summary>
	/// Type is stored as an int. By implicit numbering, the constructor's 0 matches NORMAL and
	/// CONFUSION is 5.
	/// </summary>
	public enum GIMMICK_TYPE
	{
		NORMAL,
		POISON,
		PARALYSIS,
		ATTACK_UP,
		DEFENSE_UP,
		CONFUSION
	}

	private int type;
	private int num;
	private int point;
	private int turn;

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

	public int Num
	{
		get
		{
			return this.num;
		}
		set
		{
			this.num = value;
		}
	}

	public int Point
	{
		get
		{
			return this.point;
		}
		set
		{
			this.point = value;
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

	public BattleGimmickList()
	{
		this.type = 0;
		this.num = 0;
		this.point = 0;
		this.turn = 0;
	}

	public void DumpLog()
	{
	}
}
