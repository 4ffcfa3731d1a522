/*
 * Holds one chunk of dungeon drops: chunk ID, count and sort order, plus optional arrays of gacha
 * results, limit-break data and orbs. Each array defaults to null, and no value can change after
 * construction.
 */
using UnityEngine;

public class DungeonDropChunkData {
	public int monsterChunkId { get; private set; }
	public int chunkNum { get; private set; }
	public int sortId { get; private set; }

	public GachaResultData[] dropResults { get; private set; }
	public GachaLimiteBreakData[] dropLimitBreak { get; private set; }
	public int[] dropOrb { get; private set; }

	public DungeonDropChunkData() {
		monsterChunkId = 0;
		chunkNum = 0;
		sortId = 0;
		dropResults = null;
		dropLimitBreak = null;
		dropOrb = null;
	}

	public DungeonDropChunkData( int _monsterChunkId, int _chunkNum, int _sortId, GachaResultData[] _dropResults = null, GachaLimiteBreakData[] _dropLimitBreak = null, int[] _dropOrb = null  ) {
		monsterChunkId = _monsterChunkId;
		chunkNum = _chunkNum;
		sortId = _sortId;

		dropResults = _dropResults;
		dropLimitBreak = _dropLimitBreak;
		dropOrb = _dropOrb;
	}
}
