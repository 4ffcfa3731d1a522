/*
 * Holds a BGM ID with start, end and loop values fixed by the constructor; the parameterless
 * constructor leaves all zero.
 */
using UnityEngine;

public class DungeonBgmData {
	public int bgmId { get; private set; }
	public float start { get; private set; }
	public float end { get; private set; }
	public float loop { get; private set; }

	public DungeonBgmData() {}

	public DungeonBgmData( int _bgmId, float _start, float _end, float _loop ) {
		bgmId = _bgmId;
		start = _start;
		end = _end;
		loop = _loop;
	}
}
