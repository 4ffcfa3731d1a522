/*
 * Sorts lists of UI monster entries in place by a chosen key, tracks the press, release and click
 * state of monster icons, and frees or lazily opens the texture caches and asset bundles that
 * icons and monster images come from. Most sort comparators first group entries by membership in
 * the singleton's NewMonstersList, then compare the chosen key, then fall back to MonsterId. Icon
 * textures live in a dictionary paired with a FIFO queue of ids, so the oldest inserted icons are
 * evicted once the cache passes 400 entries. Icon and evolve-icon bundles are opened once per id
 * bucket and kept until ReleaseBundles unloads and clears them. The remaining static helpers build
 * zero-padded bundle and texture names and point UI sprites and textures at attribute, stone,
 * seed, berry and tribe images.
 */
using System;
using System.Runtime.InteropServices;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public partial class MonsterManager : Singleton<MonsterManager>
{
	/// <summary>
	/// Value type, so changing a copy read from a dictionary has no effect until the copy is stored
	/// back under its key.
	/// </summary>
	public struct MonsterTexture
	{
		public int		id;
		public int		skin;
		public Texture	tex;
		public Texture	mask;
		public Texture	effectMask;
	}

	/// <summary>
	/// Sorts md in place with List.Sort; a behaviour with no case leaves the list unchanged. In
	/// each descending case, new monsters come first, then the larger key, then the smaller
	/// MonsterId. Passing true to NewMonsterSort in the ascending cases puts new monsters last,
	/// while ties on the key still break by ascending MonsterId. For example, descending by level
	/// with neither entry new, levels 30 and 20 give 20 - 30 = -10, so the level-30 entry goes
	/// first.
	/// </summary>
	public static void SortMonsterData(System.Collections.Generic.List< UIMonsterData > md, MONSTER_SORT_BEHAVIOUR sortBehaviour, bool isAscendingOrder = false)
	{
		switch(sortBehaviour)
		{
			case MONSTER_SORT_BEHAVIOUR.SORT_BEHAVIOUR_LEVEL:
				if (isAscendingOrder) 
					md.Sort(
						(x, y) => NewMonsterSort(x,y) != 0 ? NewMonsterSort(x,y, true):x.data.Level != y.data.Level ? x.data.Level - y.data.Level : x.data.MonsterId - y.data.MonsterId);
				else
					md.Sort(
						(x, y) => NewMonsterSort(x,y) != 0 ? NewMonsterSort(x,y):x.data.Level != y.data.Level ? y.data.Level - x.data.Level : x.data.MonsterId - y.data.MonsterId);
				break;

			case MONSTER_SORT_BEHAVIOUR.SORT_BEHAVIOUR_RARITY:
				if (isAscendingOrder) {
					md.Sort(
					(x, y) => {
						// Master data is looked up twice on every comparison, so these cases cost
						// two lookups per compare rather than one per entry.
						monsterMasterData mX = masterDataManager.Instance.getMonsterMasterData(x.data.MonsterId);
						monsterMasterData mY = masterDataManager.Instance.getMonsterMasterData(y.data.MonsterId);
						return NewMonsterSort(x,y) != 0 ? NewMonsterSort(x,y, true) : mX.BaseRare != mY.BaseRare ? mX.BaseRare - mY.BaseRare : x.data.MonsterId - y.data.MonsterId;
					});
				} else {
					md.Sort(
					(x, y) => {
						monsterMasterData mX = masterDataManager.Instance.getMonsterMasterData(x.data.MonsterId);
						monsterMasterData mY = masterDataManager.Instance.getMonsterMasterData(y.data.MonsterId);
						return NewMonsterSort(x,y) != 0 ? NewMonsterSort(x,y) : mX.BaseRare != mY.BaseRare ? mY.BaseRare - mX.BaseRare : x.data.MonsterId - y.data.MonsterId;
					});
				}
				break;

			case MONSTER_SORT_BEHAVIOUR.SORT_BEHAVIOUR_HP:
				if (isAscendingOrder)
					md.Sort(
						(x, y) => NewMonsterSort(x,y) != 0 ? NewMonsterSort(x,y,true): x.data.Hp != y.data.Hp ? x.data.Hp - y.data.Hp : x.data.MonsterId - y.data.MonsterId);
				else
					md.Sort(
						(x, y) => NewMonsterSort(x,y) != 0 ? NewMonsterSort(x,y): x.data.Hp != y.data.Hp ? y.data.Hp - x.data.Hp : x.data.MonsterId - y.data.MonsterId);
				break;

			case MONSTER_SORT_BEHAVIOUR.SORT_BEHAVIOUR_ATTACK:
				if (isAscendingOrder)
					md.Sort(
						(x, y) => NewMonsterSort(x,y) != 0 ? NewMonsterSort(x,y, true):x.data.Attack != y.data.Attack ? x.data.Attack - y.data.Attack : x.data.MonsterId - y.data.MonsterId);
				else
					md.Sort(
						(x, y) => NewMonsterSort(x,y) != 0 ? NewMonsterSort(x,y): x.data.Attack != y.data.Attack ? y.data.Attack - x.data.Attack : x.data.MonsterId - y.data.MonsterId);
				break;

			case MONSTER_SORT_BEHAVIOUR.SORT_BEHAVIOUR_ATTRIBUTE:
				if (isAscendingOrder) {
					Debug.LogWarning("case MONSTER_SORT_BEHAVIOUR.SORT_BEHAVIOUR_ATTRIBUTE:_" + isAscendingOrder);
					md.Sort(
						(x, y) => {
							monsterMasterData mX = masterDataManager.Instance.getMonsterMasterData(x.data.MonsterId);
							monsterMasterData mY = masterDataManager.Instance.getMonsterMasterData(y.data.MonsterId);
							// This case builds its own result instead of calling NewMonsterSort,
							// so new monsters stay first even though the order is ascending.
							int ordering = mX.Attribute != mY.Attribute ? mX.Attribute - mY.Attribute : x.data.MonsterId - y.data.MonsterId;
							int xNEW = Singleton<MonsterManager>.Instance.NewMonstersList.Contains(x.data.MonsterId) ? 1 : 0;
							int yNEW = Singleton<MonsterManager>.Instance.NewMonstersList.Contains(y.data.MonsterId) ? 1 : 0;
							if (xNEW != yNEW)
							{
								// Replaces the attribute ordering whenever exactly one side is
								// new; yNEW - xNEW is -1 when only x is new, which puts x first.
								ordering = yNEW - xNEW;
							}
							return ordering;
						});
				} else {
					Debug.LogWarning("case MONSTER_SORT_BEHAVIOUR.SORT_BEHAVIOUR_ATTRIBUTE:_" + isAscendingOrder);
					md.Sort(
						(x, y) => {
							monsterMasterData mX = masterDataManager.Instance.getMonsterMasterData(x.data.MonsterId);
							monsterMasterData mY = masterDataManager.Instance.getMonsterMasterData(y.data.MonsterId);
							return NewMonsterSort(x,y) != 0 ? NewMonsterSort(x,y): mX.Attribute != mY.Attribute ? mY.Attribute - mX.Attribute : x.data.MonsterId - y.data.MonsterId;
						});
				}
				break;

			case MONSTER_SORT_BEHAVIOUR.SORT_BEHAVIOUR_SKILL:
				if (isAscendingOrder) {
					md.Sort(
						(x, y) => {
							monsterMasterData mX = masterDataManager.Instance.getMonsterMasterData(x.data.MonsterId);
							monsterMasterData mY = masterDataManager.Instance.getMonsterMasterData(y.data.MonsterId);
							return NewMonsterSort(x,y) != 0 ? NewMonsterSort(x,y,true): mX.ActionSkillId != mY.ActionSkillId ? mX.ActionSkillId - mY.ActionSkillId : x.data.MonsterId - y.data.MonsterId;
						});
				} else {
					md.Sort(
						(x, y) => {
							monsterMasterData mX = masterDataManager.Instance.getMonsterMasterData(x.data.MonsterId);
							monsterMasterData mY = masterDataManager.Instance.getMonsterMasterData(y.data.MonsterId);
							return NewMonsterSort(x,y) != 0 ? NewMonsterSort(x,y): mX.ActionSkillId != mY.ActionSkillId ? mY.ActionSkillId - mX.ActionSkillId : x.data.MonsterId - y.data.MonsterId;
						});
				}
				break;

			case MONSTER_SORT_BEHAVIOUR.SORT_BEHAVIOUR_ACQUISITION:
				if (isAscendingOrder)
					md.Sort(
						(x, y) => NewMonsterSort(x,y) != 0 ? NewMonsterSort(x,y,true): x.data.UserMonsterId != y.data.UserMonsterId ? x.data.UserMonsterId - y.data.UserMonsterId : x.data.MonsterId - y.data.MonsterId);
				else
					md.Sort(
						(x, y) => NewMonsterSort(x,y) != 0 ? NewMonsterSort(x,y): x.data.UserMonsterId != y.data.UserMonsterId ? y.data.UserMonsterId - x.data.UserMonsterId : x.data.MonsterId - y.data.MonsterId);
				break;

			case MONSTER_SORT_BEHAVIOUR.SORT_BEHAVIOUR_SPECIES:
				if (isAscendingOrder) {
					md.Sort(
						(x, y) =>  {
							monsterMasterData mX = masterDataManager.Instance.getMonsterMasterData(x.data.MonsterId);
							monsterMasterData mY = masterDataManager.Instance.getMonsterMasterData(y.data.MonsterId);
							return NewMonsterSort(x,y) != 0 ? NewMonsterSort(x,y,true): mX.Tribe != mY.Tribe ? mX.Tribe - mY.Tribe : x.data.MonsterId - y.data.MonsterId;
						});
				} else {
					md.Sort(
						(x, y) => {
							monsterMasterData mX = masterDataManager.Instance.getMonsterMasterData(x.data.MonsterId);
							monsterMasterData mY = masterDataManager.Instance.getMonsterMasterData(y.data.MonsterId);
							return NewMonsterSort(x,y) != 0 ? NewMonsterSort(x,y): mX.Tribe != mY.Tribe ? mY.Tribe - mX.Tribe : x.data.MonsterId - y.data.MonsterId;
						});
				}
				break;

			case MONSTER_SORT_BEHAVIOUR.SORT_BEHAVIOUR_SOUL:
				if (isAscendingOrder)
					md.Sort(
						(x, y) => NewMonsterSort(x,y) != 0 ? NewMonsterSort(x,y,true): x.data.Souls != y.data.Souls ? x.data.Souls - y.data.Souls : x.data.MonsterId - y.data.MonsterId);
				else
					md.Sort(
						(x, y) => NewMonsterSort(x,y) != 0 ? NewMonsterSort(x,y): x.data.Souls != y.data.Souls ? y.data.Souls - x.data.Souls : x.data.MonsterId - y.data.MonsterId);
				break;

			case MONSTER_SORT_BEHAVIOUR.SORT_BEHAVIOUR_AROUSAL:
				if (isAscendingOrder)
					md.Sort(
						(x, y) => NewMonsterSort(x,y) != 0 ? NewMonsterSort(x,y,true): x.data.SecAbiPercentInteger != y.data.SecAbiPercentInteger ? x.data.SecAbiPercentInteger - y.data.SecAbiPercentInteger : x.data.MonsterId - y.data.MonsterId);
				else
					md.Sort(
						(x, y) => NewMonsterSort(x,y) != 0 ? NewMonsterSort(x,y): x.data.SecAbiPercentInteger != y.data.SecAbiPercentInteger ? y.data.SecAbiPercentInteger - x.data.SecAbiPercentInteger : x.data.MonsterId - y.data.MonsterId);
				break;

			// 睡晶石おすすめモンスター並び替え
			case MONSTER_SORT_BEHAVIOUR.SORT_BEHAVIOUR_KAKUSEI_RECOMMEND:
			if (isAscendingOrder)
				md.Sort(
					(x, y) => {
						int xAbiCatId = 0;
						int yAbiCatId = 0;
						if(x.data.AbilityCategoryList != null && x.data.AbilityCategoryList.Length > 2 && m_recommendMonsterAbilityTypes != null)
						{
							// The loop never breaks, so if a type appears more than once the rank
							// comes from the last matching position.
							for(int i = 0; i < m_recommendMonsterAbilityTypes.Length; i++)
							{
								if(m_recommendMonsterAbilityTypes[i] == x.data.AbilityCategoryList[2])
								{
									xAbiCatId = i + 1;	//0以外の数値でおすすめリストに名前がある
								}
							}
						}
						if(y.data.AbilityCategoryList != null && y.data.AbilityCategoryList.Length > 2 && m_recommendMonsterAbilityTypes != null)
						{
							for(int i = 0; i < m_recommendMonsterAbilityTypes.Length; i++)
							{
								if(m_recommendMonsterAbilityTypes[i] == y.data.AbilityCategoryList[2])
								{
									yAbiCatId = i + 1;	//0以外の数値でおすすめリストに名前がある
								}
							}
						}
						// In ascending order, rank 0 (not recommended) sorts first and later
						// recommend positions sort after it.
						return xAbiCatId != yAbiCatId ? xAbiCatId - yAbiCatId : x.data.MonsterId - y.data.MonsterId;
					}
				);
			else
				md.Sort(
					(x, y) => {
						int xAbiCatId = 0;
						int yAbiCatId = 0;
						if(x.data.AbilityCategoryList != null && x.data.AbilityCategoryList.Length > 2 && m_recommendMonsterAbilityTypes != null)
						{
							for(int i = 0; i < m_recommendMonsterAbilityTypes.Length; i++)
							{
								if(m_recommendMonsterAbilityTypes[i] == x.data.AbilityCategoryList[2])
								{
									xAbiCatId = i + 1;	//0以外の数値でおすすめリストに名前がある
								}
							}
						}
						if(y.data.AbilityCategoryList != null && y.data.AbilityCategoryList.Length > 2 && m_recommendMonsterAbilityTypes != null)
						{
							for(int i = 0; i < m_recommendMonsterAbilityTypes.Length; i++)
							{
								if(m_recommendMonsterAbilityTypes[i] == y.data.AbilityCategoryList[2])
								{
									yAbiCatId = i + 1;	//0以外の数値でおすすめリストに名前がある
								}
							}
						}
						// Descending: a higher recommend position comes first and unmatched
						// entries come last. For example, with three recommended types, an entry
						// matching the second gets 2 and an unmatched one gets 0, so 0 - 2 = -2
						// and the matching entry sorts ahead.
						return xAbiCatId != yAbiCatId ? yAbiCatId - xAbiCatId : x.data.MonsterId - y.data.MonsterId;
					}
				);
			break;

			// Builds one integer key per entry. Seasonal entries get 100000 + 10000 * Rarity +
			// MonsterId; others get just MonsterId. For example, a seasonal rarity-5 entry with id
			// 1234 scores 151234, and a plain entry with id 1234 scores 1234. The descending order
			// used with false therefore lists seasonal entries first, ordered by rarity.
			case MONSTER_SORT_BEHAVIOUR.SORT_BEHAVIOUR_SEASONAL:
			md.Sort( (x, y) => {
					bool isXSeasonal = Singleton<MonsterManager>.Instance.IsSeasonal( x.data.MonsterMaster.MonsterCategoryId );
					bool isYSeasonal = Singleton<MonsterManager>.Instance.IsSeasonal( y.data.MonsterMaster.MonsterCategoryId );
					int xKey = 100000 * (isXSeasonal ? 1 : 0);
					int yKey = 100000 * (isYSeasonal ? 1 : 0);
					// Seasonal entries stay above non-seasonal ones only while MonsterId stays
					// below 100000. Rarity stays the main key within the seasonal group only while
					// MonsterId stays below 10000.
					xKey += isXSeasonal ? 10000 * x.data.Rarity + x.data.MonsterId : x.data.MonsterId;
					yKey += isYSeasonal ? 10000 * y.data.Rarity + y.data.MonsterId : y.data.MonsterId;

					return isAscendingOrder ? xKey - yKey : yKey - xKey;
				} );
			break;
		}
	}

	/// <summary>
	/// Returns 0 when both or neither id is in NewMonstersList, so the caller moves on to its own
	/// key. Otherwise it returns ±1: with the default false the new entry sorts first, and with
	/// true it sorts last.
	/// </summary>
	public static int NewMonsterSort( UIMonsterData xUIMD, UIMonsterData yUIMD, bool Acending = false )
	{
		int xNEW = Singleton< MonsterManager >.Instance.NewMonstersList.Contains( xUIMD.data.MonsterId ) ? 1 : 0;
		int yNEW = Singleton< MonsterManager >.Instance.NewMonstersList.Contains( yUIMD.data.MonsterId ) ? 1 : 0;
		if ( xNEW != yNEW )
		{
			return Acending ? xNEW - yNEW : yNEW - xNEW;
		}
		return 0;
	}

	// 以下UI用関数
	public void _MonsterIconOnPress( UIMonsterData uimd )
	{
		// Each press resets the launched flag and records when and on what the press began, so
		// state from a previous press cannot carry over.
		isOnPressCallbackLaunched       = false;
		isMonsterIconPressed            = true;
		monsterIconPressStartTicker     = Time.time;
		monsterDataSelection            = uimd;
	}
	public void _MonsterIconOnRelease()
	{
		isMonsterIconPressed = false;
	}

	public void _MonsterIconOnClick( UIMonsterData uimd )
	{
		// The touch callback fires only if nothing has set isOnPressCallbackLaunched since this
		// press started, so a press that already launched its callback does not also count as a
		// click.
		if( monsterIconOnTouch != null && isOnPressCallbackLaunched == false )
		{
			monsterIconOnTouch( uimd );
		}
	}

	/// <summary>
	/// The monster texture and icon caches are cleared only when fullRelease is true. The skill,
	/// ability, skill-pattern and soul-platform caches are cleared on every call. After that, each
	/// monster entry that has an icon component releases its texture.
	/// </summary>
	public void ReleaseAllMonsterCaches(bool fullRelease)
	{
		ReleaseMonsterTextureCache(fullRelease);
		ReleaseMonsterIconCache(fullRelease);
		ReleaseSkillIconCache();
		ReleaseAbilityIconCache();
		ReleaseSkillPatternIconCache();
		ReleaseSkillPatternCache();
		ReleaseMonsterSoulPlatformTextureCache();
		if (monsterDataList != null)
		{
			foreach(var monsterData in monsterDataList)
			{
				if (monsterData.comMonsterIcon != null)
				{
					monsterData.comMonsterIcon.ReleaseTexture();
				}
			}
		}
	}

	private void ReleaseMonsterTextureCache(bool fullRelease)
	{
		if(fullRelease == true)
		{
			if(m_monsterCache != null)
				m_monsterCache.Clear();
			if(m_enemyMonsterCache != null)
				m_enemyMonsterCache.Clear();
		}
	}

	private void	ReleaseMonsterIconCache(bool fullRelease)
	{
		if (fullRelease == true)
		{
			if(m_monsterIconCache != null)
			{
				m_monsterIconCache.Clear();
				// The eviction queue is cleared together with the dictionary so it holds no ids
				// that are no longer cached; this happens only when the icon cache exists.
				m_releaseIcons.Clear();
			}
		}
	}

	private void ReleaseMonsterSoulPlatformTextureCache()
	{
		if(m_monsterSoulPlatformCache != null)
			m_monsterSoulPlatformCache.Clear();
	}

	public void AddMonsterIcon(int id, Texture t, Texture mask )
	{
		// Once more than 400 icons are cached, up to RELEASE_MONSTER_ICON of the oldest inserted
		// ids are dequeued and removed. This goes by insertion order, not by last use. An id
		// already gone from the dictionary is simply skipped.
		if( m_monsterIconCache.Count > 400 )
		{
			for( int i = 0; i < RELEASE_MONSTER_ICON; ++i )
			{
				if( m_releaseIcons.Count > 0 )
				{
					int del_id = m_releaseIcons.Dequeue();
					if( m_monsterIconCache.ContainsKey(del_id) )
						m_monsterIconCache.Remove(del_id);
				}
			}

			// Unity can free the evicted textures only after the dictionary drops its references,
			// which is why this call comes after the removals.
			Resources.UnloadUnusedAssets();
		}

		if( !m_monsterIconCache.ContainsKey(id) )
		{
			MonsterTexture mt;
			mt.id = id;
			mt.skin = 0;
			mt.tex = t;	
			mt.mask = mask;
			mt.effectMask = null;
			m_monsterIconCache.Add( id, mt );
			// Ids are enqueued only on first insertion, so each cached id sits in the queue once.
			// Updating an existing entry does not move it back in the eviction order.
			m_releaseIcons.Enqueue( id );
		}
		else
		{
			// The struct is copied out, changed, and written back; without the store on the next
			// lines the update would be lost. The skin value of the existing entry is kept.
			MonsterTexture mt = m_monsterIconCache[id];
			mt.tex = t;
			mt.mask = mask;
			mt.effectMask = null;
			m_monsterIconCache[id] = mt;
		}
	}

	private void	ReleaseSkillIconCache()
	{
		if(m_skillIconCache != null)
			m_skillIconCache.Clear();
	}


	private void	ReleaseAbilityIconCache()
	{
		if(m_abilityIconCache != null)
			m_abilityIconCache.Clear();
	}

	private void	ReleaseSkillPatternIconCache()
	{
		if(m_skillPatternIconCache != null)
			m_skillPatternIconCache.Clear();

		if(m_skillPatternIconWeaponCache != null)
			m_skillPatternIconWeaponCache.Clear();
	}

	private void	ReleaseSkillPatternCache()
	{
		if(m_skillPatternCache != null)
			m_skillPatternCache.Clear();

		if(m_skillPatternAltCache != null)
			m_skillPatternAltCache.Clear();
	}

	private void	ReleaseBorderCache()
	{
		if(m_borderCache != null)
			m_borderCache.Clear();
	}

	/// <summary>
	/// Unload(false) drops each bundle but keeps assets already loaded from it. Dictionaries are
	/// cleared and single bundle fields set to null, so the next lookup opens the bundle again. An
	/// exception stops the remaining steps and is only logged.
	/// </summary>
	public void	ReleaseBundles()
	{
		try
		{
			if( m_monsterIconAssetBundle != null )
			{
				foreach( KeyValuePair< int, AssetBundle > pair in m_monsterIconAssetBundle )
				{
					AssetBundle bundle = pair.Value;
					if( bundle != null )
						bundle.Unload(false);
				}
				m_monsterIconAssetBundle.Clear();
			}

			if( m_evolveIconAssetBundle != null )
			{
				foreach( KeyValuePair< int, AssetBundle > pair in m_evolveIconAssetBundle )
				{
					AssetBundle bundle = pair.Value;
					if( bundle != null )
						bundle.Unload(false);
				}
				m_evolveIconAssetBundle.Clear();
			}

			if( m_abilityIconAssetBundle != null )
			{
				m_abilityIconAssetBundle.Unload(false);
				m_abilityIconAssetBundle = null;
			}
		
			if( m_tribeIconAssetBundle != null )
			{
				m_tribeIconAssetBundle.Unload(false);
				m_tribeIconAssetBundle = null;
			}
		
			if( m_chunkIconAssetBundle != null )
			{
				m_chunkIconAssetBundle.Unload(false);
				m_chunkIconAssetBundle = null;
			}

			if( m_skillPatternIconAssetBundle != null )
			{
				m_skillPatternIconAssetBundle.Unload(false);
				m_skillPatternIconAssetBundle = null;
			}

			if( m_skillPatternAssetBundle != null )
			{
				m_skillPatternAssetBundle.Unload(false);
				m_skillPatternAssetBundle = null;
			}
		}
		catch( System.Exception exception )
		{
			Debug.LogError( "Error releasing assetbundles : " + exception.Message );
		}
	}

	/// <summary>
	/// Uses the skin bundle only when skinId is positive and both the master data and the skin data
	/// are found. The skin bundle name uses the id that MonsterSkinData derives from the monster
	/// category, not monsterId. Otherwise the name is the plain path, padded to four digits: for
	/// example, 12 gives "Images/QuestMonster/monster_0012".
	/// </summary>
	public string GetMonsterTextureABName( int monsterId, int skinId )
	{
		if( skinId > 0 )
		{
			monsterMasterData masterData = masterDataManager.Instance.getMonsterMasterData(monsterId);
			if(masterData != null)
			{
				MonsterSkinData skinData = MonsterSkinData.GetSkinData(skinId);
				if(skinData != null)
				{
					int abMonsterId = MonsterSkinData.GetMonsterIdForAssetBundle( masterData.MonsterCategoryId );
					return GetSkinTextureAssetBundleName(abMonsterId, skinData.SkinGroupNo);
				}
			}
		}
		return string.Format("Images/QuestMonster/monster_{0:D4}", monsterId);
	}

	public string	GetSkinTextureName( int monsterId, int skinGroupNo, int imgId )
	{
		// For example, (12, 3, 1) gives "monster_0012_s003_01".
		return string.Format("monster_{0:D4}_s{1:D3}_{2:D2}", monsterId, skinGroupNo, imgId );
	}


	public string	GetSkinTextureAssetBundleName( int monsterId, int skinGroupNo )
	{
		return string.Format("Images/QuestMonster/monster_{0:D4}_s{1:D3}", monsterId, skinGroupNo );
	}


	public string GetSkinIconName( int monsterId, int skinGroupNo, int imgId )
	{
		return string.Format("MonsterIcon_{0:D4}_s{1:D3}_{2:D2}", monsterId, skinGroupNo, imgId );
	}

	public string GetMonsterIconAssetBundleName( int id )
	{
		// Icons are grouped 400 ids to a bundle; integer division rounds down, so id 1234 gives 3
		// * 400 = 1200 and the name "MonsterIcons_1200".
		int treeId = (id / 400) * 400;

		return "Images/MonsterIcons/MonsterIcons_" + treeId.ToString("D4");
	}

	public AssetBundle GetMonsterIconAssetBundle( int id )
	{
		int treeId = (id / 400) * 400;

		// One bundle per 400-id bucket is cached. A failed open is not stored, so the next call
		// tries to open it again.
		if( m_monsterIconAssetBundle.ContainsKey(treeId) )
			return m_monsterIconAssetBundle[treeId];

		AssetBundle bundle = AssetManager.OpenAssetBundle(GetMonsterIconAssetBundleName(id), false, false);
		if( bundle != null )
			m_monsterIconAssetBundle.Add(treeId, bundle );

		return bundle;
	}

	public AssetBundle GetEvolveIconAssetBundle( int id )
	{
		// Buckets work the same way as for monster icons but use EVOLVE_ICON_SPLIT as the bucket
		// size.
		int treeId = (id / EVOLVE_ICON_SPLIT) * EVOLVE_ICON_SPLIT;

		if( m_evolveIconAssetBundle.ContainsKey(treeId) )
			return m_evolveIconAssetBundle[treeId];


		AssetBundle bundle = AssetManager.OpenAssetBundle("Images/EvolveIcons/EvolveIcons_" + treeId.ToString("D4"), false, false);
		if( bundle != null )
			m_evolveIconAssetBundle.Add(treeId, bundle );

		return bundle;
	}

	public static string GetAttributeName(int attribute)
	{
		// The key is the prefix plus the raw number: for example, 2 gives
		// "SUMMON_TOP_ELEMENTAL_2". "属性" is passed as the second argument.
		return UIManager.LocalizeKey("SUMMON_TOP_ELEMENTAL_" + attribute, "属性");
	}

	public static void SetAttributeSprite(int _attribute, UISprite _sprite, int _subAttribute = 0, UISprite _subSprite = null)
	{
		// The listed colour attributes map to a sprite named after their number, and the fairy
		// attribute maps to one fixed sprite. Any other value logs an error and leaves _sprite
		// unchanged.
		switch( ((monsterMasterData.MONSTER_ATTRIBUTE)_attribute) )
		{
			case monsterMasterData.MONSTER_ATTRIBUTE.ATTRIBUTE_RED:
			case monsterMasterData.MONSTER_ATTRIBUTE.ATTRIBUTE_BLUE:
			case monsterMasterData.MONSTER_ATTRIBUTE.ATTRIBUTE_GREEN:
			case monsterMasterData.MONSTER_ATTRIBUTE.ATTRIBUTE_YELLOW:
			case monsterMasterData.MONSTER_ATTRIBUTE.ATTRIBUTE_PURPLE:
			case monsterMasterData.MONSTER_ATTRIBUTE.ATTRIBUTE_BERRY_MAX:
			{
				string spriteName = string.Format("MonsterAttribute_{0}",_attribute);
				_sprite.spriteName = spriteName;
				break;
			}
			case monsterMasterData.MONSTER_ATTRIBUTE.ATTRIBUTE_FAIRY:
			{
				_sprite.spriteName = string.Format("MonsterAttribute_Collabo1");
				break;
			}
			default:
				Debug.LogError("unkown attribute " + _attribute);
				break;
		}
		// A positive sub-attribute enables and names the sub sprite, a zero or negative one hides
		// it, and a null _subSprite is left alone.
		if(_subAttribute > 0 && _subSprite != null)
		{
			if (_subSprite != null) {
				_subSprite.enabled = true;
			}
			_subSprite.spriteName = string.Format("MonsterSubAttribute_{0}", _subAttribute);
		}
		else if (_subSprite != null && _subAttribute <= 0)
		{
			_subSprite.enabled = false;
		}
	}
	public static void SetStoneImage(int stoneRank, int stoneTribe, UISprite rankSprite, UITexture tribeTexture)
	{
		if( rankSprite != null )
		{
			rankSprite.spriteName = "evolve_stone_" + stoneRank;
		}
		
		if( tribeTexture != null )
		{
			SetTribeTexture(stoneTribe, tribeTexture);
		}
	}

	public static void SetSeedImage(int seedRank, int seedAttribute, int seedTribe, UISprite rankSprite, UISprite attributeSprite = null, UITexture tribeTexture = null)
	{
		if( rankSprite != null )
		{
			rankSprite.spriteName = "soul_seed_" + seedRank;
		}

		// A zero or negative attribute shows the tribe texture and hides the attribute sprite;
		// this happens only when tribeTexture is given. Otherwise the attribute sprite is shown
		// and the tribe texture hidden; this happens only when attributeSprite is given.
		if(seedAttribute <= 0)
		{
			if( tribeTexture != null )
			{
				SetTribeTexture(seedTribe, tribeTexture);
			
				tribeTexture.gameObject.SetActive(true);

				if( attributeSprite != null )
				{
					attributeSprite.gameObject.SetActive(false);
				}
			}
		}
		else
		{
			if( attributeSprite != null )
			{
				if( tribeTexture != null )
				{
					tribeTexture.gameObject.SetActive(false);
				}
				attributeSprite.gameObject.SetActive(true);
				SetAttributeSprite(seedAttribute, attributeSprite);
			}
		}
	}


	public static void SetBerryImage(int seedRank, int seedAttribute, int seedTribe, UISprite rankSprite, UISprite attributeSprite, UITexture tribeTexture)
	{
		if( rankSprite != null )
		{
			// The rank is padded to two digits: for example, 5 gives "soul_berry_05".
			rankSprite.spriteName = "soul_berry_" + seedRank.ToString("D2");
		}

		if(seedAttribute <= 0)
		{
			if( tribeTexture != null )
			{
				SetTribeTexture(seedTribe, tribeTexture);
			
				tribeTexture.gameObject.SetActive(true);

				if( attributeSprite != null )
				{
					attributeSprite.gameObject.SetActive(false);
				}
			}
		}
		else
		{
			if( attributeSprite != null )
			{
				if( tribeTexture != null )
				{
					tribeTexture.gameObject.SetActive(false);
				}
				attributeSprite.gameObject.SetActive(true);
				SetAttributeSprite(seedAttribute, attributeSprite);
			}
		}
	}


	public static string GetTribeName(int tribe)
	{
		return UIManager.LocalizeKey("SUMMON_TOP_TRIBE_" + tribe, "種族");
	}

	public static void SetTribeTexture(int tribe, UITexture ut)
	{
		if( ut == null )
			return;

		ut.mainTexture = GetTribeTexture(tribe);
	}

	public static Texture GetTribeTexture(int tribe)
	{
		// The tribe bundle is opened on first use and kept on the singleton. ReleaseBundles sets
		// it back to null, so the next call opens it again.
		if( Singleton<MonsterManager>.Instance.m_tribeIconAssetBundle == null )
			Singleton<MonsterManager>.Instance.m_tribeIconAssetBundle = AssetManager.OpenAssetBundle("Images/TribeIcons/TribeIcons", false, false);

		// For example, tribe 3 gives "MonsterTribe_0003".
		string objName = "MonsterTribe_" + tribe.ToString("D4");

		return AssetManager.LoadGameObject("Images/TribeIcons/" + objName, objName, typeof(Texture), false, false, false, false, Singleton<MonsterManager>.Instance.m_tribeIconAssetBundle) as Texture;
	}

	public static int CalcDefaultPartyGrpIcon(int _partyGrpIdx)
	{
		// Turns a zero-based party group index into a one-based icon number: 0 gives 1.
		return _partyGrpIdx + 1;
	}
}
