/*
 * A singleton that holds copies of mana, monsters and monster chunks as they were before the
 * server result. The result animation moves these copies forward step by step with AddPreMana,
 * addUserMonsterData, addMonsterChunk and CompleteMonsterChunk, so each step sees the state left
 * by the steps before it. The set methods have to run before the animation reads anything. Chunk
 * lists are rebuilt as new objects, so changes made during the animation do not touch the
 * dictionary passed in.
 */
using UnityEngine;
using System.Collections.Generic;

// リザルト演出用に、サーバーの結果で上書きされる前のユーザー情報（マナ・モンスター・モンスターの欠片）を保持します。
// 演出はこの値から数え上げ、初入手・ソウル・マナ（ソウル上限）のどれになるかをここで判定します。
public class StageResultManager : Singleton<StageResultManager>
{
	// モンスターを入手したときの結果
	public enum MONSTER_RESULT_STATUS
	{
		FIRST_GET,		// 初入手
		MANA,			// ソウル上限：マナになる
		SOUL,			// 所持済み：ソウルになる
	}

	int preMana = 0;																			// 前回のマナ
	List<userMonsterData> preMonsterList = new List<userMonsterData>();						// 前回のモンスター
	Dictionary<int, List<UserMonsterChunkData>> preChunkList = new Dictionary<int, List<UserMonsterChunkData>>();	// 前回の欠片（モンスターID ごと）

	public void setPreUserData(userData data)
	{
		// Falls back to 0 when there is no user.
		preMana = data != null ? data.Gamemoney : 0;
	}

	public int getPreMana()
	{
		return preMana;
	}

	public void AddPreMana(int mana)
	{
		preMana += mana;
	}

	public void setPreMonsterDataList(Dictionary<int, userMonsterData> list)
	{
		preMonsterList.Clear();
		if (list == null) return;
		foreach (userMonsterData um in list.Values)
		{
			preMonsterList.Add(new userMonsterData(um));
		}
	}

	// 演出で入手済みにしたモンスターを加えます（同じモンスターは置き換えます）
	public void addUserMonsterData(userMonsterData data)
	{
		if (data == null) return;
		// RemoveAll keeps at most one entry per MonsterId.
		preMonsterList.RemoveAll(um => um.MonsterId == data.MonsterId);
		preMonsterList.Add(new userMonsterData(data));
	}

	public userMonsterData getUserMonsterData(int monsterId)
	{
		return preMonsterList.Find(um => um.MonsterId == monsterId);
	}

	// 前回同じカテゴリのモンスターを持っていたか
	userMonsterData getUserMonsterDataByCategory(int monsterId)
	{
		monsterMasterData mmd = masterDataManager.Instance.getMonsterMasterData(monsterId);
		if (mmd == null) return getUserMonsterData(monsterId);
		// Matches on MonsterCategoryId, so owning another monster of the same category counts.
		// Falls back to the exact id when the master record is missing.
		return preMonsterList.Find(um => um.MonsterMaster != null && um.MonsterMaster.MonsterCategoryId == mmd.MonsterCategoryId);
	}

	// monsterId を入手したときの結果。addSoulCount はこの演出の中で既に加えたソウル（初入手を含む）の数です。
	public MONSTER_RESULT_STATUS getMonsterResultStatus(int monsterId, int addSoulCount = 0)
	{
		userMonsterData um = getUserMonsterDataByCategory(monsterId);
		int souls;
		int limit;
		if (um == null)
		{
			// Not owned and nothing added yet, so this is a first get.
			if (addSoulCount <= 0) return MONSTER_RESULT_STATUS.FIRST_GET;
			// The first get itself is counted in addSoulCount but is not a soul. With a limit of
			// 5, addSoulCount 1 gives 0 souls (SOUL), and addSoulCount 6 gives 5 (MANA).
			souls = addSoulCount - 1;
			limit = masterDataManager.Instance.getSoulLimit(monsterId);
		}
		else
		{
			// Owned case: 4 souls plus 1 added against a limit of 5 gives MANA.
			souls = um.Souls + addSoulCount;
			// The limit comes from the owned monster's id, which may differ from monsterId when
			// only the category matched.
			limit = masterDataManager.Instance.getSoulLimit(um.MonsterId);
		}
		return souls >= limit ? MONSTER_RESULT_STATUS.MANA : MONSTER_RESULT_STATUS.SOUL;
	}

	public void setPreMonsterChunkDataList(Dictionary<int, List<UserMonsterChunkData>> list)
	{
		preChunkList = CopyChunks(list);
	}

	static Dictionary<int, List<UserMonsterChunkData>> CopyChunks(Dictionary<int, List<UserMonsterChunkData>> list)
	{
		Dictionary<int, List<UserMonsterChunkData>> copy = new Dictionary<int, List<UserMonsterChunkData>>();
		if (list == null) return copy;
		foreach (KeyValuePair<int, List<UserMonsterChunkData>> pair in list)
		{
			List<UserMonsterChunkData> group = new List<UserMonsterChunkData>();
			foreach (UserMonsterChunkData c in pair.Value)
			{
				group.Add(new UserMonsterChunkData(c.monsterChunkId, c.sortId, c.needNum, c.num));
			}
			copy[pair.Key] = group;
		}
		return copy;
	}

	UserMonsterChunkData findChunk(Dictionary<int, List<UserMonsterChunkData>> list, int chunkId, bool create)
	{
		// Searches every monster's group, because chunk ids are not keyed by monster.
		foreach (List<UserMonsterChunkData> group in list.Values)
		{
			UserMonsterChunkData found = group.Find(c => c.monsterChunkId == chunkId);
			if (found != null) return found;
		}
		// With create false, as in haveChunk, a lookup never adds groups.
		if (!create) return null;

		// 持っていないモンスターの欠片は、マスターから組を作ります
		MonsterChunkTable.MonsterChunkData data = MasterDataAssets.GetMonsterChunkRecord(chunkId);
		if (data == null) return null;
		List<UserMonsterChunkData> newGroup = new List<UserMonsterChunkData>();
		foreach (MonsterChunkTable.MonsterChunkData d in MasterDataAssets.GetMonsterChunkCollectionData(data.MonsterId))
		{
			newGroup.Add(new UserMonsterChunkData(d.MonsterChunkId, d.SortId, d.NeedNum, 0));
		}
		list[data.MonsterId] = newGroup;
		return newGroup.Find(c => c.monsterChunkId == chunkId);
	}

	// 前回その欠片を持っていたか
	public bool haveChunk(int chunkId)
	{
		UserMonsterChunkData chunk = findChunk(preChunkList, chunkId, false);
		return chunk != null && chunk.num > 0;
	}

	// 欠片を加えます。新しくはまった（持っていなかった）欠片なら true
	public bool addMonsterChunk(int chunkId, int num)
	{
		UserMonsterChunkData chunk = findChunk(preChunkList, chunkId, true);
		if (chunk == null) return false;
		// Counts as new when the count was 0 or less before adding.
		bool isNew = chunk.num <= 0;
		chunk.addNum(num);
		return isNew;
	}

	// 欠片が揃っていれば１組使って true を返します
	public bool CompleteMonsterChunk(int monsterId)
	{
		return complete(preChunkList, monsterId);
	}

	// chunkList の欠片を加えたら揃うかどうか（保持している値は変えません）
	public bool CompleteMonsterChunk(int monsterId, List<ResultItem> chunkList)
	{
		// Works on a copy, so neither the counts nor the groups findChunk creates reach the held
		// list.
		Dictionary<int, List<UserMonsterChunkData>> list = CopyChunks(preChunkList);
		if (chunkList != null)
		{
			foreach (ResultItem ri in chunkList)
			{
				// Entries of 0 or less are skipped.
				if (ri.Num <= 0) continue;
				UserMonsterChunkData chunk = findChunk(list, ri.AssetId, true);
				if (chunk != null) chunk.addNum(ri.Num);
			}
		}
		return complete(list, monsterId);
	}

	static bool complete(Dictionary<int, List<UserMonsterChunkData>> list, int monsterId)
	{
		List<UserMonsterChunkData> group;
		// A missing or empty group gives false and uses nothing.
		if (!list.TryGetValue(monsterId, out group) || group.Count == 0) return false;
		foreach (UserMonsterChunkData c in group)
		{
			// A needNum of 0 or less is treated as 1. For example, needs of 2 and 1 with counts of
			// 3 and 1 pass, leaving counts of 1 and 0.
			if (c.num < Mathf.Max(1, c.needNum)) return false;
		}
		// Counts are subtracted only after every chunk has passed, so a partial set is never used
		// up.
		foreach (UserMonsterChunkData c in group)
		{
			c.addNum(-Mathf.Max(1, c.needNum));
		}
		return true;
	}
}
