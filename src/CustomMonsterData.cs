/*
 * Immutable record of a monster's tribe, current HP, maximum HP and attack; the parameterless
 * constructor is private, so values come only through the four-argument one.
 */
using UnityEngine;

public class CustomMonsterData
{
	private CustomMonsterData()
	{}

	public CustomMonsterData( int _tribe, int _nowHp, int _maxHp, int _attack )
	{
		Tribe = _tribe;
		NowHp = _nowHp;
		MaxHp = _maxHp;
		Attack = _attack;
	}

	public int Tribe
	{
		get;
		private set;
	}

	public int NowHp
	{
		get;
		private set;
	}

	public int MaxHp
	{
		get;
		private set;
	}

	public int Attack
	{
		get;
		private set;
	}
}
