/*
 * Holds the per-deck state for an event deck screen: monster parties and artifact decks keyed by
 * deck index, a map from locked decks to stage IDs, and a list pairing weapons with monsters. The
 * constructor builds empty decks for indexes 0 to MaxDeck-1. UpdateFromApi rebuilds the monster
 * decks from a server response and overlays the artifact decks, while UpdateWeaponFromApi replaces
 * the weapon relations and raises a dirty flag. The lock entries written by UpdateMonsterDeckUsed
 * decide which monsters and weapons count as busy and which deck SelectDeckDefenseUnused picks.
 * The CreateApiRequestParam methods flatten the decks into fixed-width int arrays.
 */
using System.Collections.Generic;

public class EventDeckHolder
{
	/// <summary>
	/// Pairs a user weapon with the user monster it is assigned to; GetEquippedWeapon looks
	/// relations up by monster and GetUserWeaponList by weapon, each taking the first match.
	/// </summary>
	public class WeaponRelation
	{
		public int UserWeaponId { get; private set; }
		public int UserMonsterId { get; private set; }

		public WeaponRelation(int userWeaponId, int userMonsterId)
		{
			UserWeaponId = userWeaponId;
			UserMonsterId = userMonsterId;
		}
	}

	private bool isDirtyWeaponData = false;

	/// <summary>
	/// MaxDeck must be assigned before InitMonster and InitArtifact, since both loop up to it; for
	/// example, maxDeck 3 gives keys 0, 1 and 2 in both dictionaries, each monster party with four
	/// empty slots.
	/// </summary>
	public EventDeckHolder(int maxDeck)
	{
		MaxDeck = maxDeck;
		InitMonster();
		InitArtifact();
		WeaponRelationList = new List<WeaponRelation>();
		DeckLockedDict = new Dictionary<int, int>();
	}

	public int MaxDeck { get; private set; }
	public int SelectedDeckNo { get; set; }
	public Dictionary<int, UIMonsterParty> MonsterDeckDict { get; private set; }
	public Dictionary<int, UserArtifactDeckData> ArtifactDeckDict { get; private set; }
	/// <summary>
	/// A deck counts as locked exactly while it has an entry here; the same stage id may be stored
	/// under several decks.
	/// </summary>
	public Dictionary<int, int> DeckLockedDict { get; private set; }	// deckNo, stageId
	public List<WeaponRelation> WeaponRelationList { get; private set; }

	// 情報更新の状態.
	public bool IsDirtyArtifactData
	{
		// True as soon as one artifact deck reports IsDirty; with no decks the result is false.
		get
		{
			foreach( KeyValuePair<int, UserArtifactDeckData> pair in ArtifactDeckDict )
			{
				if( pair.Value.IsDirty )
				{
					return true;
				}
			}
			return false;
		}
	}
	/// <summary>
	/// Read-and-reset by default: the first call after UpdateWeaponFromApi returns true and later
	/// calls return false; pass clear as false to read without resetting.
	/// </summary>
	public bool IsDirtyWeaponData(bool clear = true)
	{
		bool result = isDirtyWeaponData;
		if( clear )
		{
			isDirtyWeaponData = false;
		}
		return result;
	}

	private void InitMonster()
	{
		MonsterDeckDict = new Dictionary<int, UIMonsterParty>();
		for( int i = 0; i < MaxDeck; ++i )
		{
			UIMonsterParty monsterParty = new UIMonsterParty(UIMonsterParty.ePartyType.GuildWar, i);
			// SetMonsterDeck writes into these slots by index, so a monster list passed to it must
			// have at most four entries.
			monsterParty.monsterData = new List<UIMonsterData> { null, null, null, null };
			MonsterDeckDict.Add(i, monsterParty);
		}
	}

	private void InitArtifact()
	{
		ArtifactDeckDict = new Dictionary<int, UserArtifactDeckData>();
		for( int i = 0; i < MaxDeck; ++i )
		{
			UserArtifactDeckData artifactDeckData = new UserArtifactDeckData(i);
			ArtifactDeckDict.Add(i, artifactDeckData);
		}
	}


	private void InitWeapon()
	{
	}

	// モンスターデッキの取得.
	public UIMonsterParty GetMonsterDeck(int deckNo)
	{
		if( MonsterDeckDict == null )
		{
			return null;
		}
		if( !MonsterDeckDict.ContainsKey(deckNo) )
		{
			return null;
		}
		return MonsterDeckDict[deckNo];
	}

	// モンスターデッキが使用されているかチェック.
	public bool IsMonsterDeckUsed(int deckNo)
	{
		return DeckLockedDict.ContainsKey(deckNo);
	}

	// モンスターの空き状態をチェック.
	public bool MonsterIsBusy(int userMonsterId)
	{
		// Only locked decks are scanned, so a monster that sits in an unlocked deck is not
		// reported as busy.
		foreach( KeyValuePair<int, UIMonsterParty> pair in MonsterDeckDict )
		{
			if( !IsMonsterDeckUsed(pair.Key) )
			{
				continue;
			}
			if( pair.Value == null ||
				pair.Value.monsterData == null )
			{
				continue;
			}
			foreach( UIMonsterData mdata in pair.Value.monsterData )
			{
				if( mdata == null )
				{
					continue;
				}
				if( mdata.data.UserMonsterId == userMonsterId )
				{
					return true;
				}
			}
		}
		return false;
	}

	// 選択されているデッキ番号が使われている場合は空きデッキを最初に選択.
	public void SelectDeckDefenseUnused()
	{
		// If the current deck is locked, the lowest unlocked index is chosen; if every deck is
		// locked, SelectedDeckNo is left unchanged.
		if( IsMonsterDeckUsed(SelectedDeckNo) )
		{
			for( int i = 0; i < MaxDeck; ++i )
			{
				if( !IsMonsterDeckUsed(i) )
				{
					SelectedDeckNo = i;
					break;
				}
			}
		}
	}

	public void UpdateMonsterDeckUsed(int stageId, int deckNo = 0)
	{
		// A deckNo of zero or more locks that deck to stageId, overwriting any earlier stage; a
		// negative deckNo unlocks by stage instead. Example: (7, 2) stores {2:7}, then (7, -1)
		// removes key 2.
		if( deckNo > -1 )
		{
			// 追加.
			if( DeckLockedDict.ContainsKey(deckNo) )
			{
				DeckLockedDict[deckNo] = stageId;
			}
			else
			{
				DeckLockedDict.Add(deckNo, stageId);
			}
		}
		else if( DeckLockedDict.ContainsValue(stageId) )
		{
			// キーを探して削除.
			int removeNo = -1;
			// Only the first deck found with this stage is unlocked; other decks holding the same
			// stage id stay locked.
			foreach( KeyValuePair<int, int> pair in DeckLockedDict )
			{
				if( pair.Value == stageId )
				{
					removeNo = pair.Key;
					break;
				}
			}
			if( removeNo > -1 &&
				DeckLockedDict.ContainsKey(removeNo) )
			{
				DeckLockedDict.Remove(removeNo);
			}
		}
	}

	// 指定したデッキ番号以外のデッキに設定されているモンスター情報を取得.
	public List<UIMonsterData> GetExceptMonsterForDeck(int deckNo)
	{
		if( MonsterDeckDict == null )
		{
			return null;
		}
		List<UIMonsterData> exceptMonsterDatas = new List<UIMonsterData>();
		// Unlike MonsterIsBusy, this ignores lock state and gathers members from every other deck,
		// so a monster placed in two other decks appears twice.
		foreach( KeyValuePair<int, UIMonsterParty> pair in MonsterDeckDict )
		{
			if( pair.Key == deckNo )
			{
				continue;
			}
			if( pair.Value == null ||
				pair.Value.monsterData == null )
			{
				continue;
			}
			foreach( UIMonsterData mdata in pair.Value.monsterData )
			{
				if( mdata != null )
				{
					exceptMonsterDatas.Add(mdata);
				}
			}
		}
		return exceptMonsterDatas;
	}

	// アーティファクトデッキ.
	public UserArtifactDeckData GetArtifactDeck(int deckNo)
	{
		if( ArtifactDeckDict == null )
		{
			return null;
		}
		if( !ArtifactDeckDict.ContainsKey(deckNo) )
		{
			return null;
		}
		if( ArtifactDeckDict[deckNo] == null )
		{
			return null;
		}

		return ArtifactDeckDict[deckNo];
	}

	// 指定したデッキ番号以外のデッキに設定されているアーティファクト情報を取得.
	public List<UserArtifactData> GetExceptArtifactForDeck(int deckNo)
	{
		if( ArtifactDeckDict == null )
		{
			return null;
		}
		List<UserArtifactData> exceptArtifactDatas = new List<UserArtifactData>();
		foreach( KeyValuePair<int, UserArtifactDeckData> pair in ArtifactDeckDict )
		{
			if( pair.Key == deckNo )
			{
				continue;
			}
			if( pair.Value == null ||
				pair.Value.RefUserArtifactDatas == null )
			{
				continue;
			}
			// Copies the entries of each other deck's list as they are, with no null filtering.
			exceptArtifactDatas.AddRange(pair.Value.RefUserArtifactDatas);
		}
		return exceptArtifactDatas;
	}

	// アーティファクトデッキ情報を設定.
	public void SetArtifactDeck(int deckNo, UserArtifactDeckData artifactDeck)
	{
	}

	// モンスターが装備している武器IDを取得.
	public UserWeaponData GetEquippedWeapon(int userMonsterId)
	{
		if( WeaponRelationList == null )
		{
			return null;
		}

		WeaponRelation relation = WeaponRelationList.Find(x => x.UserMonsterId == userMonsterId);
		if( relation == null )
		{
			return null;
		}

		// The id is resolved through the WeaponManager singleton, so the result depends on that
		// manager's current data as well as on the relation.
		return Singleton<WeaponManager>.Instance.GetUserWeaponData(relation.UserWeaponId);
	}

	// ベースとなる武器リストから、武器リレーション情報を反映した武器リストを作る.
	public List<UserWeaponData> GetUserWeaponList(IEnumerable<UserWeaponData> baseList)
	{
		List<UserWeaponData> weaponList = new List<UserWeaponData>();
		// Neither baseList nor WeaponRelationList is null-checked here.
		foreach( UserWeaponData baseWeapon in baseList )
		{
			// 現在のイベントデッキ情報から割り当ての差し替え.
			WeaponRelation relation = WeaponRelationList.Find(x => x.UserWeaponId == baseWeapon.UserWeaponId);
			// Each weapon is cloned with the event assignment; a weapon with no relation is cloned
			// with monster id 0.
			int userMonsterId = relation == null ? 0 : relation.UserMonsterId;
			weaponList.Add(baseWeapon.CreateCloneData(userMonsterId));
		}
		return weaponList;
	}

	// 使用中の武器IDを取得.
	public List<int> GetBusyWeapons()
	{
		if( MonsterDeckDict == null )
		{
			return null;
		}
		List<int> busyWeaponIds = new List<int>();
		foreach( KeyValuePair<int, UIMonsterParty> pair in MonsterDeckDict )
		{
			if( !DeckLockedDict.ContainsKey(pair.Key) )
			{
				continue;
			}
			if( pair.Value == null ||
				pair.Value.monsterData == null )
			{
				continue;
			}
			foreach( UIMonsterData mdata in pair.Value.monsterData )
			{
				if( mdata == null )
				{
					continue;
				}

				// Looks the weapon up through WeaponRelationList, so event-only assignments are
				// reflected here.
				UserWeaponData weapon = GetEquippedWeapon(mdata.data.UserMonsterId);
				if( weapon == null )
				{
					continue;
				}

				busyWeaponIds.Add(weapon.UserWeaponId);
			}
		}
		return busyWeaponIds;
	}

	// モンスターデッキ.
	// [デッキ番号][リストポジション番号]の二次元配列.
	public int[][] CreateApiRequestParam_MonsterDeck()
	{
		if( MonsterDeckDict == null )
		{
			return null;
		}
		// Rows are read by position through MonsterDeckDict[i], so the keys must run contiguously
		// from 0 to Count-1.
		int[][] deckTable = new int[MonsterDeckDict.Count][];
		for( int i = 0; i < MonsterDeckDict.Count; ++i )
		{
			// Five columns against four slots: empty slots and unused columns are sent as 0.
			int[] memberTable = new int[5];
			for( int j = 0; j < MonsterDeckDict[i].monsterData.Count; ++j )
			{
				if( MonsterDeckDict[i].monsterData[j] != null )
				{
					memberTable[j] = MonsterDeckDict[i].monsterData[j].data.UserMonsterId;
				}
			}
			deckTable[i] = memberTable;
		}
		return deckTable;
	}

	// アーティファクトデッキ.
	// [デッキ番号][優先順位順のユーザアーティファクト]の二次元配列.
	public int[][] CreateApiRequestParam_ArtifactDeck()
	{
		if( ArtifactDeckDict == null )
		{
			return null;
		}
		int[][] deckTable = new int[ArtifactDeckDict.Count][];
		for( int i = 0; i < ArtifactDeckDict.Count; ++i )
		{
			// WorkDeck.UserArtifactIds must hold at most four ids; shorter arrays leave trailing
			// zeros.
			int[] artifactTable = new int[4];
			for( int j = 0; j < ArtifactDeckDict[i].WorkDeck.UserArtifactIds.Length; ++j )
			{
				artifactTable[j] = ArtifactDeckDict[i].WorkDeck.UserArtifactIds[j];

			}
			deckTable[i] = artifactTable;
		}
		return deckTable;
	}

	// モンスターリストをデッキに設定.
	public void SetMonsterDeck(int deckNo, List<UIMonsterData> monsterList)
	{
		// Refreshed first so the lookups below return current data; the slots then hold
		// MonsterManager's objects rather than the caller's.
		MonsterManager.UpdateMonsterData();

		if( monsterList != null )
		{
			for( int i = 0; i < monsterList.Count; ++i )
			{
				UIMonsterData monsterData = null;
				if( monsterList[i] != null )
				{
					monsterData = MonsterManager.GetMonsterDataByUniqueID(monsterList[i].data.UserMonsterId);
				}
				// Only positions 0 to Count-1 are written, so later slots keep their previous
				// members; a null monsterList leaves the deck untouched.
				MonsterDeckDict[deckNo].monsterData[i] = monsterData;
			}
		}
	}

	// ギルド関係のメンバー情報保持.
	public void UpdateFromApi(response_GET_USER_PARTY response)
	{
		var set = response.CreateUserMonsterPartyDataList();
		List<UserArtifactDeckData> uaddList = response.uaddList;

		// Monster decks are reset to empty before the overlay, so decks absent from the response
		// end up empty; artifact decks are not reset and keep their old data.
		InitMonster();

		// モンスター.
		if( set != null )
		{
			foreach( var data in set )
			{
				UIMonsterParty addParty = data.ToUIMonsterParty(UIMonsterParty.ePartyType.GuildWar);
				// The response's DeckId is one-based; DeckId 1 maps to key 0, and ids beyond
				// MaxDeck add new keys.
				if( MonsterDeckDict.ContainsKey(data.DeckId - 1) )
				{
					MonsterDeckDict[data.DeckId - 1] = addParty;
				}
				else
				{
					MonsterDeckDict.Add(data.DeckId - 1, addParty);
				}
			}
		}

		// アーティファクト.
		if( uaddList != null )
		{
			foreach( UserArtifactDeckData uadd in uaddList )
			{
				// Artifact decks use DeckIdx directly as the key, with no offset.
				if( ArtifactDeckDict.ContainsKey(uadd.DeckIdx) )
				{
					ArtifactDeckDict[uadd.DeckIdx] = uadd;
				}
				else
				{
					ArtifactDeckDict.Add(uadd.DeckIdx, uadd);
				}
			}
		}
	}

	// ウェポンリレーション情報を更新.
	public void UpdateWeaponFromApi(List<WeaponRelation> weaponRelationList)
	{
		// Stores the caller's list reference itself, replacing every earlier relation.
		WeaponRelationList = weaponRelationList;

		isDirtyWeaponData = true;
	}
}
