/*
 * Builds the lecture display data from one WorldLectureTable row by collecting its eight monster
 * id and level pairs into a list.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// 特訓用表示データ
/// </summary>
public class WorldLectureMasterData
{
	/// <summary>
	/// MakeInstance
	/// </summary>
	public static WorldLectureMasterData makeInstance( WorldLectureTable.WorldLectureData data )
	{
		var instance = new WorldLectureMasterData();
		// Slots are visited from 1 to 8 in order and each accepted pair is appended, so the list
		// follows slot order with the gaps closed. For example, if slot 3 is empty, slot 4 becomes
		// the third entry.
		var monsterList = new List<LectureMosterData>();
		// モンスター情報登録
		AddLectureMonsterData( data.MonsterId1, data.Level1, ref monsterList );
		AddLectureMonsterData( data.MonsterId2, data.Level2, ref monsterList );
		AddLectureMonsterData( data.MonsterId3, data.Level3, ref monsterList );
		AddLectureMonsterData( data.MonsterId4, data.Level4, ref monsterList );
		AddLectureMonsterData( data.MonsterId5, data.Level5, ref monsterList );
		AddLectureMonsterData( data.MonsterId6, data.Level6, ref monsterList );
		AddLectureMonsterData( data.MonsterId7, data.Level7, ref monsterList );
		AddLectureMonsterData( data.MonsterId8, data.Level8, ref monsterList );
		instance.LectureMonsterList = new List<LectureMosterData>( monsterList );
		return instance;
	}

	private static void AddLectureMonsterData( int _monsterID, int _level, ref List<LectureMosterData> _list )
	{
		// A pair is kept only when both values are positive, so id 5 with level 0 is dropped.
		if( _monsterID > 0 && _level > 0 )
		{
			_list.Add( new LectureMosterData( _monsterID, _level ) );
		}
	}

	/// <summary>
	/// 特訓用モンスターデータ
	/// </summary>
	public struct LectureMosterData
	{
		public int MonsterID;
		public int Level;

		public LectureMosterData( int _monsterID, int _level )
		{
			MonsterID = _monsterID;
			Level = _level;
		}
	}

	/// <summary>
	/// 特訓用モンスターデータ
	/// </summary>
	public List<LectureMosterData> LectureMonsterList { get; set; }

}
