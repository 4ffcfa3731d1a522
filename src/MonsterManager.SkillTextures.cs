/*
 * Puts monster, skill, ability, evolution and banner textures onto UI widgets, and answers
 * ownership and unlock questions about monsters for the UI. Textures come from asset bundles that
 * are opened on first use and kept on the singleton, and several loaders also keep per-id texture
 * caches there. Monster textures that are not yet on the device are fetched by coroutines that run
 * on the singleton before the texture is applied. A shared textureDl flag makes those fetches run
 * one at a time. The list of monsters marked as new is kept in PlayerPrefs as a comma-separated
 * string.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using static AbilityTable;
using static MonsterTable;

public partial class MonsterManager : Singleton<MonsterManager>
{
	#region GetMonsterTexture
	/// <summary>
	/// When the image is already present, the texture is set and the callback fired at once, and
	/// null is returned. Callers must not treat a null Coroutine as a failure. Otherwise the
	/// download coroutine runs on the singleton instance, so it outlives the caller's own
	/// GameObject.
	/// </summary>
	public static Coroutine SetMonsterTextureWithDL(int monsterId, UITexture ut, int skinId = 0, bool useEffect = false, Action callback = null) {
		if(IsMonsterImageExists(monsterId, skinId)) {
			SetMonsterTexture(monsterId, ut, (Material)null, true, useEffect, skinId);
			if(callback != null)
				callback();

			return null;
        }
		return Singleton<MonsterManager>.Instance.StartCoroutine(Singleton<MonsterManager>.Instance._setMonsterTextureWithDL(monsterId, ut, skinId, useEffect, callback));
    }

	/// <summary>
	/// Same existence check as SetMonsterTextureWithDL, but it only downloads and never touches a
	/// widget. The callback fires at once when nothing needs downloading.
	/// </summary>
	public static Coroutine MonsterTextureDL(int monsterId, int skinId = 0, Action callback = null) {
		if(IsMonsterImageExists(monsterId, skinId)) {
			if(callback != null)
				callback();

			return null;
        }
		return Singleton<MonsterManager>.Instance.StartCoroutine(Singleton<MonsterManager>.Instance._monsterTextureDL(monsterId, skinId, callback));
    }

	IEnumerator _setMonsterTextureWithDL(int monsterId, UITexture ut, int skinId = 0, bool useEffect = false, Action callback = null) {
		// Waits for the whole download before applying the texture. If the download ended early
		// (for example, unknown skin data), the texture is still set and the callback still fires.
		yield return StartCoroutine(_monsterTextureDownLoad(monsterId, skinId));
		SetMonsterTexture(monsterId, ut, (Material)null, true, useEffect, skinId);
		if(callback != null)
			callback();
    }

	IEnumerator _monsterTextureDL(int monsterId, int skinId = 0, Action callback = null) {
		yield return StartCoroutine(_monsterTextureDownLoad(monsterId, skinId));
		if(callback != null)
			callback();
    }

	/// <summary>
	/// Plain monsters (skinId 0) are requested through the API agent. Skins are fetched as a single
	/// asset bundle through the download manager. In both branches the coroutine polls once per
	/// frame until its completion signal clears the wait flag.
	/// </summary>
	IEnumerator _monsterTextureDownLoad(int monsterId, int skinId = 0) {
		// 通常のキャラ
		if(skinId == 0) {
			List<int> materialIds = new List<int>();
			materialIds.Add(monsterId);
			APIAccessParameter Param = new APIAccessParameter();
			Param.m_naMonsterIdsForConsume = materialIds.ToArray();

			// Only one API texture download may be in flight. This waits for any earlier request
			// to clear the shared textureDl flag before claiming it.
			while(textureDl == true)
				yield return new WaitForEndOfFrame();
			textureDl = true;
			// The success and failure handlers are named by string. They must keep matching
			// MonsterTextureDLSuccess and MonsterTextureDLFailed, or the flag is never cleared and
			// every later download waits forever.
			APIAgent.Instance.Access(
                    APIAccessId.ID.MONSTER_ASSETBUNDLE,
                    this,
                    "MonsterTextureDLSuccess",
                    "MonsterTextureDLFailed",
                    Param,
                    false);

			// Both handlers clear the flag, so a failed download also ends this wait, with no
			// error reported to the caller.
			while(textureDl == true)
				yield return new WaitForEndOfFrame();
		}
		// スキン
		else {
			var skinData = MonsterSkinData.GetSkinData(skinId);
			// A skin id with no skin data ends the coroutine without downloading anything.
			if(skinData == null)
				yield break;

			AssetBundleVersionInfo abInfo = skinData.CreateAssetBundleInfo(1);
			if(abInfo == null)
				yield break;

			List<AssetBundleVersionInfo> abList = new List<AssetBundleVersionInfo>();
			abList.Add(abInfo);

			bool _dl = true;
			// The completion callback is the only thing that clears the local _dl flag. Unlike the
			// API branch, this branch has no lock shared with other skin downloads.
			DownloadManager.Instance.StartDownloadFromList (abList, () => {
				_dl = false;
			});
			while(_dl)
				yield return new WaitForEndOfFrame();
		}
    }

	/// <summary>
	/// Only releases the download lock that _monsterTextureDownLoad holds. Failure and success look
	/// the same to waiting coroutines.
	/// </summary>
	void MonsterTextureDLSuccess() {
		textureDl = false;
    }

	void MonsterTextureDLFailed() {
		textureDl = false;
    }
	#endregion

	#region UIManager Static Methods
	/// <summary>
	/// Enum values are zero-based while message keys start at 1. For example, a sort value of 0
	/// yields "MONSTER_SORT1".
	/// </summary>
	public static string GetSortStatusMsgKey(MONSTER_SORT_BEHAVIOUR _sortBehaviour)
	{
		return ("MONSTER_SORT" + (((int)_sortBehaviour) + 1));
	}
	#endregion UIManager Static Methods


	#region SkillPatterns
	/// <summary>
	/// Passes attribute -1, so the shared loader leaves the widget's color unchanged. Event
	/// patterns bypass the skill caches.
	/// </summary>
	public static void SetSkillPatternTexture(EventSkillPatternData skillPatternData, UITexture ut, bool alternate = false) {
		SetSkillPatternTexture(ut, skillPatternData.Width, skillPatternData.Height, skillPatternData.PatternStr, -1);
	}

	/// <summary>
	/// Looks up the skill's master data unless the caller supplies it. It then serves the texture
	/// from the plain or the alternate cache keyed by skillId, loading and caching it on a miss.
	/// </summary>
	public static void SetSkillPatternTexture(int skillId, UITexture ut, bool alternate = false,actionSkillMasterData asmd = null) {
		if( asmd == null ){
			asmd = masterDataManager.Instance.getActionSkillMasterData(skillId);
		}
		if (asmd == null) {
			Debug.Log ("[Monster Manager]Skill Pattern doesnt exist, reverting to skill 0001 texture :: skillId = " + skillId);
			// An unknown skill leaves the widget's texture and color as they were.
			return;
		}
		// The cache is picked from the caller's alternate flag before the width check below. A
		// wide skill requested as alternate is therefore stored in the alternate cache under its
		// plain texture.
		Dictionary<int, UnityEngine.Texture> cacheDict = alternate ? Singleton<MonsterManager>.Instance.m_skillPatternAltCache : Singleton<MonsterManager>.Instance.m_skillPatternCache;
		
		// Patterns six or more cells wide always use the plain texture, whatever the caller asked
		// for.
		if(asmd.Puzzle_width >= 6)
		{
			Debug.Log("skill width is over 6! not ");
			alternate = false;
		}
		if (cacheDict.ContainsKey(skillId)) {
			ut.mainTexture = cacheDict [skillId];
			// On a hit the color comes from skillColors with the attribute shifted to a zero-based
			// index (attribute 1 gives entry 0). A miss uses GetAttributeSkillColor instead.
			Color color = MonsterManager.skillColors[asmd.SkillAttribute - 1];
			ut.color = color;
		}
		else {
			SetSkillPatternTexture(ut, asmd.Puzzle_width, asmd.Puzzle_height, asmd.PuzzleParam, asmd.SkillAttribute, alternate);
			// Only non-null textures are cached, so a missing texture is looked up again on the
			// next call.
			if (ut.mainTexture != null){
				cacheDict.Add(skillId, ut.mainTexture);
			}
		}
	}

	/// <summary>
	/// Weapon skills share the six-wide rule but bypass the caches and reload from the bundle on
	/// every call.
	/// </summary>
	public static void SetSkillPatternTexture(WeaponActionSkillMasterCache wpnSkillMaster, UITexture ut, bool alternate = false) {
		if( wpnSkillMaster == null )return;
		
		if(wpnSkillMaster.Width >= 6) {
			alternate = false;
		}
		
		SetSkillPatternTexture(ut, wpnSkillMaster.Width, wpnSkillMaster.Height, wpnSkillMaster.PuzzleParam, wpnSkillMaster.SkillAttribute, alternate);
    }

	/// <summary>
	/// Texture names follow width_height_puzzleParam, plus "_a" for the alternate art. For example,
	/// width 3, height 2, param P and alternate give "3_2_P_a". Nothing in this method reads
	/// usingDict.
	/// </summary>
	public static void SetSkillPatternTexture(UITexture ut, int width, int height, string puzzleParam, int attribute, bool alternate = false, Dictionary<int, UnityEngine.Texture> usingDict = null) {
		// The pattern bundle is opened once and stays open on the singleton for later loads.
		if (Singleton<MonsterManager>.Instance.m_skillPatternAssetBundle == null) {
			Singleton<MonsterManager>.Instance.m_skillPatternAssetBundle = AssetManager.OpenAssetBundle("Images/SkillPatterns/SkillPatterns", false, false);
		}
		string texturePath = string.Format("{0}_{1}_{2}{3}", width, height, puzzleParam, alternate ? "_a" : string.Empty); 
		UnityEngine.Texture skillPatternTexture = AssetManager.LoadGameObject("Images/SkillPatterns/" + texturePath, texturePath, typeof(UnityEngine.Texture), false, false, false, false, Singleton<MonsterManager>.Instance.m_skillPatternAssetBundle) as UnityEngine.Texture;

		// A failed load assigns null, which clears whatever texture the widget showed.
		ut.mainTexture = skillPatternTexture;
		// Negative attributes mean "keep the widget's color", which is how the event-pattern
		// overload opts out.
		if (attribute >= 0 ){
			Color iconColor = GetAttributeSkillColor (attribute);
			ut.color = iconColor;
		}
	}

	/// <summary>
	/// Icons use the same width_height_param naming as patterns, without the alternate suffix. They
	/// are cached per skill id in their own dictionary.
	/// </summary>
	public static void SetSkillPatternIconTexture(int skillId, UITexture ut) {
		actionSkillMasterData asmd = masterDataManager.Instance.getActionSkillMasterData(skillId);
		if (asmd == null) {
			Debug.Log ("[Monster Manager] Skill Pattern Icon doesnt exist, reverting to skill 0001 texture :: skillId = " + skillId);
			return;
		}
		if (Singleton<MonsterManager>.Instance.m_skillPatternIconCache.ContainsKey(skillId)) {
			ut.mainTexture = Singleton<MonsterManager>.Instance.m_skillPatternIconCache[skillId];
			Color color = MonsterManager.skillColors[asmd.SkillAttribute - 1];
			ut.color = color;
		}
		else {
			if (Singleton<MonsterManager>.Instance.m_skillPatternIconAssetBundle == null) {
				Singleton<MonsterManager>.Instance.m_skillPatternIconAssetBundle = AssetManager.OpenAssetBundle("Images/SkillPatternIcons/SkillPatternIcons", false, false);
			}
			string textureFileName = string.Format("{0}_{1}_{2}", asmd.Puzzle_width, asmd.Puzzle_height, asmd.PuzzleParam); 
			UnityEngine.Texture iconTexture = AssetManager.LoadGameObject("Images/SkillPatternIcons/" + textureFileName, textureFileName, typeof(UnityEngine.Texture), false, false, false, false, Singleton<MonsterManager>.Instance.m_skillPatternIconAssetBundle) as UnityEngine.Texture;

			// The texture is cached even when the load returned null. A missing icon is not
			// reloaded for that skill id while the cache lives.
			Singleton<MonsterManager>.Instance.m_skillPatternIconCache.Add(skillId, iconTexture);
			ut.mainTexture = iconTexture;
			Color iconColor = MonsterManager.skillColors[asmd.SkillAttribute - 1];
			ut.color = iconColor;
		}

	}

	/// <summary>
	/// Same flow as the skill-id overload, but keyed by weapon skill id in a separate cache, so the
	/// two id spaces never collide.
	/// </summary>
	public static void SetSkillPatternIconTexture(WeaponActionSkillMasterCache wpnSkillMaster, UITexture ut) {
		if( wpnSkillMaster == null )return;

		if (Singleton<MonsterManager>.Instance.m_skillPatternIconWeaponCache.ContainsKey(wpnSkillMaster.WpnSkillId)) 
		{
			ut.mainTexture = Singleton<MonsterManager>.Instance.m_skillPatternIconWeaponCache[wpnSkillMaster.WpnSkillId];
			Color color = MonsterManager.skillColors[wpnSkillMaster.SkillAttribute  - 1];
			ut.color = color;
		}
		else
		{
			if (Singleton<MonsterManager>.Instance.m_skillPatternIconAssetBundle == null) {
				Singleton<MonsterManager>.Instance.m_skillPatternIconAssetBundle = AssetManager.OpenAssetBundle("Images/SkillPatternIcons/SkillPatternIcons", false, false);
			}
			string textureFileName = string.Format("{0}_{1}_{2}", wpnSkillMaster.Width, wpnSkillMaster.Height, wpnSkillMaster.PuzzleParam); 
			UnityEngine.Texture iconTexture = AssetManager.LoadGameObject("Images/SkillPatternIcons/" + textureFileName, textureFileName, typeof(UnityEngine.Texture), false, false, false, false, Singleton<MonsterManager>.Instance.m_skillPatternIconAssetBundle) as UnityEngine.Texture;
			
			Singleton<MonsterManager>.Instance.m_skillPatternIconWeaponCache.Add(wpnSkillMaster.WpnSkillId, iconTexture);
			ut.mainTexture = iconTexture;
			Color iconColor = MonsterManager.skillColors[wpnSkillMaster.SkillAttribute - 1];
			ut.color = iconColor;
		}
		
	}
	
	/// <summary>
	/// Uncached variant for callers that already know the pattern's size and parameters. A missing
	/// texture leaves the widget's texture and color unchanged.
	/// </summary>
	public static void SetSkillPatternIconTexture(UITexture ut, int width, int height, string puzzleParam, int attribute) {
		if (Singleton<MonsterManager>.Instance.m_skillPatternIconAssetBundle == null) {
			Singleton<MonsterManager>.Instance.m_skillPatternIconAssetBundle = AssetManager.OpenAssetBundle("Images/SkillPatternIcons/SkillPatternIcons", false, false);
		}
		string textureFileName = string.Format("{0}_{1}_{2}", width, height, puzzleParam); 
		UnityEngine.Texture iconTexture = AssetManager.LoadGameObject("Images/SkillPatternIcons/" + textureFileName, textureFileName, typeof(UnityEngine.Texture), false, false, false, false, Singleton<MonsterManager>.Instance.m_skillPatternIconAssetBundle) as UnityEngine.Texture;
		if(iconTexture == null) return;
		ut.mainTexture = iconTexture;
		Color iconColor = MonsterManager.skillColors[attribute - 1];
		ut.color = iconColor;
	}

	/// <summary>
	/// Either widget may be null and is then skipped. Sprite names are "icon_skill_" followed by
	/// the icon id. An unknown skill shows "icon_skill_1" with an empty label.
	/// </summary>
	public static void SetSkillIconTexture(int skillId, UISprite iconSprite, UILabel iconLabel) {
		actionSkillMasterData asmd = masterDataManager.Instance.getActionSkillMasterData(skillId);
		if (asmd == null) {
			Debug.Log ("[Monster Manager] Action Skill doesnt exist, reverting to skill 0001 texture :: skillId = " + skillId);
			if( iconSprite != null )iconSprite.spriteName = "icon_skill_1"; 
			if( iconLabel != null )iconLabel.text = "";
			return;
		}

		if( iconSprite != null )iconSprite.spriteName = "icon_skill_" + asmd.IconId; 
		if( iconLabel != null )iconLabel.text = asmd.IconText;

	}
	#endregion SkillPatterns

	// 永久スキン対応版
	public static bool IsMonsterImageExists( int monsterid, int skinId = 0 ){
		// The check covers only the name that GetMonsterTextureABName builds for this monster and
		// skin pair. Skin 0 stands for the monster's normal art throughout this file.
		string fileName = Singleton<MonsterManager>.Instance.GetMonsterTextureABName( monsterid, skinId );
		if( AssetManager.IsImageExists( fileName ) == true ){
			return true;
		}
	
		return false;
	}
	
	/// <summary>
	/// Set the ability icon texture to inputted texture.
	/// </summary>
	/// <param name="abilityId">Ability identifier.</param>
	/// <param name="ut">Ut.</param>
	public static void SetAbilityIconTexture(int abilityId, UITexture ut) {
		// An unknown ability gets the fixed "Ability_000" texture, loaded without caching. Known
		// abilities are cached by ability id.
		AbilityData ad = MasterDataAssets.GetAbilityRecord(abilityId);
		if (ad == null) {
			Debug.Log ("[Monster Manager] Ability Icon doesnt exist, reverting to ability_001 texture :: abilityId = " + abilityId);
			if (Singleton<MonsterManager>.Instance.m_abilityIconAssetBundle == null) {
				Singleton<MonsterManager>.Instance.m_abilityIconAssetBundle = AssetManager.OpenAssetBundle("Images/AbilityIconTextures/AbilityIconTextures", false, false);
			}

			ut.mainTexture = AssetManager.LoadGameObject("Images/AbilityIconTextures/" + "Ability_000", "Ability_000", typeof(UnityEngine.Texture), false, false, false, false, Singleton<MonsterManager>.Instance.m_abilityIconAssetBundle) as UnityEngine.Texture;
			return;
		}

		if (Singleton<MonsterManager>.Instance.m_abilityIconCache.ContainsKey(abilityId)) {
			ut.mainTexture = Singleton<MonsterManager>.Instance.m_abilityIconCache[abilityId];
		}
		else {
			if (Singleton<MonsterManager>.Instance.m_abilityIconAssetBundle == null) {
				Singleton<MonsterManager>.Instance.m_abilityIconAssetBundle = AssetManager.OpenAssetBundle("Images/AbilityIconTextures/AbilityIconTextures", false, false);
			}

			// The icon id is zero-padded to three digits. For example, icon id 7 loads
			// "Ability_007".
			string textureFileName = "Ability_" + ad.IconId.ToString("D3");
			UnityEngine.Texture iconTexture = AssetManager.LoadGameObject("Images/AbilityIconTextures/" + textureFileName, textureFileName, typeof(UnityEngine.Texture), false, false, false, false, Singleton<MonsterManager>.Instance.m_abilityIconAssetBundle) as UnityEngine.Texture;
			// A missing texture is neither cached nor assigned, so the widget keeps its previous
			// texture.
			if (iconTexture != null) {
				Singleton<MonsterManager>.Instance.m_abilityIconCache.Add(abilityId, iconTexture);
				ut.mainTexture = iconTexture;
			}
		}

	}
	
	/// <summary>
	/// Set the evolution material icon to the inputted texture
	/// </summary>
	/// <param name="materialId">Material identifier.</param>
	/// <param name="ut">Ut.</param>
	public static void SetEvolutionMaterialIconTexture(int materialId, UITexture ut) {
		// The material id is mapped to its monster through master data. An unknown material falls
		// through with monster id 0, which looks up "evolveicon_0000".
		monsterMasterData mmd = masterDataManager.Instance.getMaterialMonsterMasterData(materialId);
		int monsterId = 0;
		if (mmd != null) {
			monsterId = mmd.MonsterId;
		}
		AssetBundle evolveIconAssetBundle = Singleton<MonsterManager>.Instance.GetEvolveIconAssetBundle(monsterId);
		string textureFileName = "evolveicon_" + monsterId.ToString("D4");
		UnityEngine.Texture iconTexture = AssetManager.LoadGameObject("Images/EvolveIcons/" + textureFileName, textureFileName, typeof(UnityEngine.Texture), false, false, false, false, evolveIconAssetBundle) as UnityEngine.Texture;

		// The mask texture is loaded once from a non-bundle path and then shared by every
		// evolution icon.
		if (Singleton<MonsterManager>.Instance.EvolveMask == null) {
			Singleton<MonsterManager>.Instance.EvolveMask = AssetManager.LoadTexture("Images/NonBundle/evolveicon_mask",1,1, TextureFormat.RGBA4444, false, false);
		} 
		// The mask is set as the sub-texture only together with a found icon, so a missing icon
		// leaves both textures untouched.
		if (iconTexture != null) { 
			ut.mainTexture = iconTexture;
			ut.subTexture = Singleton<MonsterManager>.Instance.EvolveMask;
		}
	}
	

	public static void SetMonsterCompleteTexture(int monsterId, UITexture ut) {
		if (Singleton<MonsterManager>.Instance.m_chunkIconAssetBundle == null) {
			Singleton<MonsterManager>.Instance.m_chunkIconAssetBundle = AssetManager.OpenAssetBundle("Images/MonsterPieces/MonsterPieces", false, false);
		}
		// The "_rcc" suffix selects the completed picture. Piece textures use "_r" plus a
		// two-digit sort id instead; for example, monster 12 and sort 3 give
		// "monsterpiece_0012_r03".
		string textureFileName = "monsterpiece_" + monsterId.ToString("D4") + "_rcc";
		UnityEngine.Texture iconTexture = AssetManager.LoadGameObject("Images/MonsterPieces/" + textureFileName, textureFileName, typeof(UnityEngine.Texture), false, false, false, false, Singleton<MonsterManager>.Instance.m_chunkIconAssetBundle) as UnityEngine.Texture;
		if (iconTexture != null) {
			ut.mainTexture = iconTexture;
		}
	}

	/// <summary>
	/// Sets the monster chunk part texture.
	/// </summary>
	/// <param name="monsterId">Monster identifier.</param>
	/// <param name="sortId">Sort identifier.</param>
	/// <param name="ut">Ut.</param>
	public static void SetMonsterChunkPartTexture(int monsterId, int sortId, UITexture ut) {
		if (Singleton<MonsterManager>.Instance.m_chunkIconAssetBundle == null) {
			Singleton<MonsterManager>.Instance.m_chunkIconAssetBundle = AssetManager.OpenAssetBundle("Images/MonsterPieces/MonsterPieces", false, false);
		}
		string textureFileName = "monsterpiece_" + monsterId.ToString("D4") + "_r" + sortId.ToString("D2");
		UnityEngine.Texture iconTexture = AssetManager.LoadGameObject("Images/MonsterPieces/" + textureFileName, textureFileName, typeof(UnityEngine.Texture), false, false, false, false, Singleton<MonsterManager>.Instance.m_chunkIconAssetBundle) as UnityEngine.Texture;	
		if (iconTexture != null) {
			ut.mainTexture = iconTexture;
		}
	}

	/// <summary>
	/// Sets the monster banner texture.
	/// </summary>
	/// <param name="monsterId">Monster identifier.</param>
	/// <param name="ut">Ut.</param>
	public static void SetMonsterBannerTexture(int monsterId, UITexture ut) {
		UnityEngine.Texture monsterBannerTexture = null;
		// Ids of zero or less skip the lookup and go straight to the default banner.
		if (monsterId > 0) {
			string textureFileName = "Map_ordeal_quest_" + monsterId.ToString("d4");
			monsterBannerTexture = AssetManager.LoadGameObject("Images/EventBanners/" + textureFileName, textureFileName, typeof(UnityEngine.Texture), false, false, false, false, null) as UnityEngine.Texture;
		}

		if (monsterBannerTexture != null) {
			ut.mainTexture = monsterBannerTexture;
		}
		else {
			// The default banner is also used when a monster-specific banner is missing. Banners
			// load with no asset bundle argument.
			ut.mainTexture = AssetManager.LoadGameObject("Images/EventBanners/" + "Map_ordeal_quest_default", "Map_ordeal_quest_default", typeof(UnityEngine.Texture), false, false, false, false, null) as UnityEngine.Texture;
		}
	}
	
	/// <summary>
	/// Sets the solo event banner texture.
	/// </summary>
	/// <param name="attribute">Attribute.</param>
	/// <param name="ut">Ut.</param>
	public static void SetSoloEventBannerTexture(int attribute, UITexture ut) {
		// Always loads the banner with index 0000. The attribute argument does not affect which
		// texture is chosen.
		ut.mainTexture = AssetManager.LoadGameObject("Images/EventBanners/" + "Bnr_Map_MirageTower_" + 0.ToString("D4"), "Bnr_Map_MirageTower_" + 0.ToString("D4"), typeof(UnityEngine.Texture), false, false, false, false, null) as UnityEngine.Texture;
	}

	/// <summary>
	/// Sets the battle arena texture.
	/// </summary>
	/// <param name="ut">Ut.</param>
	public static void SetBattleArenaTexture(UITexture ut) {
		string textureFileName = "Map_arena_open";
		// Falls back to the same default banner used for monster banners when the arena banner is
		// missing.
		UnityEngine.Texture bannerTexture = AssetManager.LoadGameObject("Images/EventBanners/" + textureFileName, textureFileName, typeof(UnityEngine.Texture), false, false, false, false, null) as UnityEngine.Texture;
		if (bannerTexture != null) {
			ut.mainTexture = bannerTexture;
		}
		else {
			ut.mainTexture = AssetManager.LoadGameObject("Images/EventBanners/" + "Map_ordeal_quest_default", "Map_ordeal_quest_default", typeof(UnityEngine.Texture), false, false, false, false, null) as UnityEngine.Texture;
		}

	}

	/// <summary>
	/// An ability counts as unlocked if the owned monster's ability list contains it, or if it is
	/// the base ability in the master record for monsterID. An unknown unique id is never unlocked.
	/// </summary>
	public static bool IsAbilityUnlocked(int monsterUniqueID, int monsterID, int abilityID) {
		UIMonsterData mtd = GetMonsterDataByUniqueID(monsterUniqueID);
		if( mtd == null )
			return false;
		userMonsterData myMonsterData = mtd.data;
		if (myMonsterData != null) {
			for (int i = 0; i < myMonsterData.AbilityIdList.Length; i++) {
				if (myMonsterData.AbilityIdList[i] == abilityID) {
					return true;
				}
			}
		}
		
		monsterMasterData mmd = masterDataManager.Instance.getMonsterMasterData(monsterID);
		if (mmd != null && abilityID == mmd.AbilityId) {
			return true;
		}
		
		return false;
	}

	/// <summary>
	/// Checks only the user monster's own list. Unlike the id-based overload, it does not treat the
	/// master's base ability as unlocked.
	/// </summary>
	public static bool IsAbilityUnlocked(userMonsterData umd, int abilityID) {
		if (umd == null || umd.AbilityIdList == null) return false;
		
		for (int i = 0; i < umd.AbilityIdList.Length; i++) {
			if (umd.AbilityIdList[i] == abilityID) {
				return true;
			}
		}
		return false;
	}
	
	/// <summary>
	/// Looks up the owned monster by monster id, then compares the master's EX ability with the one
	/// the monster holds. A master ExAbilityId of zero or less means there is nothing to unlock.
	/// </summary>
	public static bool IsExAbilityUnlock(int _monsterID) {
		UIMonsterData mtd = GetMonsterDataByMonsterID(_monsterID, false);
		if(mtd == null || mtd.data == null) {
			return false;
		}

		monsterMasterData mMaster = masterDataManager.Instance.getMonsterMasterData(mtd.data.MonsterId);
		if(mMaster == null)
			return false;

		return mMaster.ExAbilityId > 0 ? 
				mMaster.ExAbilityId == mtd.data.ExAbilityId : false;
    }

	/// <summary>
	/// Same rule as the id-based overload, using the master record the user monster already
	/// carries.
	/// </summary>
	public static bool IsExAbilityUnlock(userMonsterData monster) {
		if(monster == null)
			return false;

		monsterMasterData mMaster = monster.MonsterMaster;

		if(mMaster == null)
			return false;

		return mMaster.ExAbilityId > 0 ? 
				mMaster.ExAbilityId == monster.ExAbilityId : false;
    }

	/// <summary>
	/// Compares the ability with the monster's first secret ability by type, attribute, tribe and
	/// condition type. It joins the four fields with dashes on each side and compares the strings,
	/// so two different ability ids can match.
	/// </summary>
	public static bool IsAbilityGetAtUnlocked(int AbilityId, monsterMasterData MMD) {
		
		AbilityData abilityTableData = MasterDataAssets.GetAbilityRecord(MMD.SecretAbilityId1);
		AbilityData monsterTableData = MasterDataAssets.GetAbilityRecord(AbilityId);
		
		string aData =abilityTableData.Type + "-" +  abilityTableData.Attribute + "-" + abilityTableData.Tribe + "-" + abilityTableData.ConditionType;
		string mData =monsterTableData.Type + "-" +  monsterTableData.Attribute + "-" + monsterTableData.Tribe+ "-" + monsterTableData.ConditionType;
		return aData.Equals (mData);
	}

	/// <summary>
	/// Loads the monster icon prefab and initializes an event handler.
	/// </summary>
	/// <returns>The monster icon prefab.</returns>
	/// <param name="UserMonsterID">User monster I.</param>
	public static GameObject LoadMonsterIconPrefab(int UserMonsterID, UIMonsterData.ICON_STATE _iconState, Dictionary<int, MonsterPowerUp> powerUpDic = null) {
		// The icon state is written onto the looked-up UIMonsterData itself before the widget is
		// built.
		UIMonsterData mtd = GetMonsterDataByUniqueID(UserMonsterID);
		mtd.IconState = _iconState;

        GameObject monsterIcon = LoadMonsterIconPrefab(mtd, powerUpDic);
        return monsterIcon;
	}
	/// <summary>
	/// Like the state overload, this writes IsDisable onto the looked-up UIMonsterData before
	/// building the icon.
	/// </summary>
	public static GameObject LoadMonsterIconPrefab(int UserMonsterID, bool WillDisable = false, Dictionary<int, MonsterPowerUp> powerUpDic = null, int worldStageId = 0) {
		UIMonsterData mtd = GetMonsterDataByUniqueID(UserMonsterID);
		mtd.IsDisable = WillDisable;

        GameObject monsterIcon = LoadMonsterIconPrefab(mtd, powerUpDic, worldStageId);
        return monsterIcon;
	}
	/// <summary>
	/// Builds the common monster icon widget from named arguments. It stores the widget's
	/// MonsterIcon back on uimd, then wires press, click and release to handlers on the manager by
	/// method name.
	/// </summary>
	public static GameObject LoadMonsterIconPrefab(UIMonsterData uimd, Dictionary<int, MonsterPowerUp> powerUpDic = null, int worldStageId = 0) {
		Dictionary<string, object> argDic = new Dictionary<string, object>();
		argDic.Add("UIMonsterData", uimd);
		argDic.Add("PowerUpDic", powerUpDic);
		argDic.Add("WorldStageId", worldStageId);

		GameObject monsterIcon = UIManager.LoadCommonWidget("WidgetMonsterIcon", argDic, null, true).gameObject;
		uimd.comMonsterIcon = monsterIcon.GetComponent<MonsterIcon>();
		UIEventTrigger trigger = monsterIcon.AddComponent<UIEventTrigger>();
		
		EventDelegate pressDel = new EventDelegate(Singleton<MonsterManager>.Instance, "_MonsterIconOnPress");
		// Press and click receive the UIMonsterData as their first parameter, so the handler knows
		// which monster was touched. Release gets no parameter.
		pressDel.parameters[0] = new EventDelegate.Parameter(uimd);
		trigger.onPress.Add(pressDel);
		
		EventDelegate clickDel = new EventDelegate(Singleton<MonsterManager>.Instance, "_MonsterIconOnClick");
		clickDel.parameters[0] = new EventDelegate.Parameter(uimd);
		trigger.onClick.Add(clickDel);

		EventDelegate releaseDel = new EventDelegate(Singleton<MonsterManager>.Instance, "_MonsterIconOnRelease");
		trigger.onRelease.Add(releaseDel);
		return monsterIcon;
	}

	/// <summary>
	/// Reuses the icon's existing trigger and replaces the first handler in each list rather than
	/// appending. Calling it again for a recycled icon rebinds it to the new monster without
	/// stacking handlers.
	/// </summary>
	public static void SetMonsterIconEventTrigger(GameObject goIcon, UIMonsterData uimd) {
		UIEventTrigger trigger = goIcon.GetComponent<UIEventTrigger>();
		if(trigger == null) trigger = goIcon.AddComponent<UIEventTrigger>();
		
		EventDelegate pressDel = new EventDelegate(Singleton<MonsterManager>.Instance, "_MonsterIconOnPress");
		pressDel.parameters[0] = new EventDelegate.Parameter(uimd);
		if(trigger.onPress.Count == 0) {
			trigger.onPress.Add(pressDel);
		}
		else {
			trigger.onPress[0] = pressDel;
		}
		
		EventDelegate clickDel = new EventDelegate(Singleton<MonsterManager>.Instance, "_MonsterIconOnClick");
		clickDel.parameters[0] = new EventDelegate.Parameter(uimd);
		if(trigger.onClick.Count == 0) {
			trigger.onClick.Add(clickDel);
		}
		else {
			trigger.onClick[0] = clickDel;
		}
		
		EventDelegate releaseDel = new EventDelegate(Singleton<MonsterManager>.Instance, "_MonsterIconOnRelease");
		if(trigger.onRelease.Count == 0) {
			trigger.onRelease.Add(releaseDel);
		}
		else {
			trigger.onRelease[0] = releaseDel;
		}
    }

	/// <summary>
	/// An unknown monster id is returned unchanged. Otherwise the id comes from the master record's
	/// LastEvolutionMonsterId.
	/// </summary>
	public static int GetLastEvolutionMonsterId(int sMonsId_before)
	{
		monsterMasterData mmd = masterDataManager.Instance.getMonsterMasterData(sMonsId_before);
		if (mmd == null) return sMonsId_before;
		return mmd.LastEvolutionMonsterId;
	}
	
	public static int GetLastEvolutionMonsterIDByCategory(int _categoryID)
	{
		List<MonsterData> tableData = MasterDataAssets.GetMonsterRecordsByCategory(_categoryID);

		if (tableData.Count > 0)
		{
			// Picks the first record whose EvolutionStep equals the category's highest step. For
			// example, steps 1, 3 and 3 yield the first record with step 3. An empty category
			// returns -1.
			MonsterData firstRecord = tableData.First<MonsterData>(_p => _p.EvolutionStep == tableData.Max(_q => _q.EvolutionStep));
			return firstRecord.MonsterId;
		}
		else
			return -1;
	}
	
	/// <summary>
	/// Without the category flag this is a plain lookup of owned monsters by id. With it, the
	/// result is the owned monster of the same category with the highest evolution step.
	/// </summary>
	public static UIMonsterData GetMonsterDataByMonsterID(int id, bool _checkCategory = false)
	{
		if( _checkCategory )
		{
			monsterMasterData mmd = masterDataManager.Instance.getMonsterMasterData(id);
			if (mmd == null) return null;

			List<monsterMasterData> mmdList = masterDataManager.Instance.getMonsterMasterDataListByMonsterCategoryId(mmd.MonsterCategoryId);
			if (mmdList == null || mmdList.Count == 0) return null;
			// Steps start from zero and must be strictly greater to win. Only records with
			// EvolutionStep above zero can be chosen, and on equal steps the earlier list entry is
			// kept.
			int _maxStep = 0;
			int _maxStepMSID = 0;
			for (int idx = 0; idx < mmdList.Count; idx++)
			{
				if (Singleton<MonsterManager>.Instance.m_monsterListLookup.ContainsKey(mmdList[idx].MonsterId))
				{
					if (mmdList[idx].EvolutionStep > _maxStep)
					{
						_maxStep = mmdList[idx].EvolutionStep;
						_maxStepMSID = mmdList[idx].MonsterId;
					}
				}
			}
			if (_maxStepMSID > 0)
				return Singleton<MonsterManager>.Instance.m_monsterListLookup[_maxStepMSID];
		}
		else if (Singleton<MonsterManager>.Instance.m_monsterListLookup.ContainsKey(id))
		{
			return Singleton<MonsterManager>.Instance.m_monsterListLookup[id];
		}
		return null;
	}

	/// <summary>
	/// True when the user holds the monster that the material maps to in master data. An unknown
	/// material gives false.
	/// </summary>
	public static bool HasCanEvolveMonsterByMaterialId(int _materialId)
	{
		monsterMasterData mmd = masterDataManager.Instance.getMaterialMonsterMasterData(_materialId);
		if (mmd != null)
		{
			userMonsterData umd = masterDataManager.Instance.userMonster.GetUserMonsterData(mmd.MonsterId);
			if(umd != null)
			{
				return true;
			}
		}
		return false;
	}
	
	/// <summary>
	/// Same lookup as HasCanEvolveMonsterByMaterialId, but returns the user's monster, or null.
	/// </summary>
	public static userMonsterData GetCanEvolveMonsterByMaterialId(int _materialId)
	{
		monsterMasterData mmd = masterDataManager.Instance.getMaterialMonsterMasterData(_materialId);
		if (mmd != null)
		{
			userMonsterData umd = masterDataManager.Instance.userMonster.GetUserMonsterData(mmd.MonsterId);
			if(umd != null)
			{
				return umd;
			}
		}
		return null;
	}

	public static bool IsMonsterCanEvolve(int Monsterid) {
		// ベースとなるモンスターに所存している＝進化可能モンスターに対して現在所持しているのかで調べる。
		// もし進化可能先のモンスターを所持していても、ベースモンスターを現在所持していないなら表示しない
		monsterMasterData mmd = masterDataManager.Instance.getMonsterMasterData(Monsterid);
		if(mmd == null) return false;
		int MaterialId = mmd.MaterialId;

		// Both conditions must hold: the base monster is in the owned lookup and the user holds
		// its evolution material.
		return GetMonsterDataByMonsterID (Monsterid) !=null
		 		&& masterDataManager.Instance.userMonster.hasMaterial(MaterialId);
	}

	public static List<UIMonsterData> CastToUIMonsterDataList (List<object> Source) {
		// OfType drops nulls and any element that is not a UIMonsterData, so the result can be
		// shorter than the source.
		return Source.OfType<UIMonsterData>().ToList();
	}

	public static bool IsEmptyParty(int PartyIndex) {
		bool IsEmpty = true;
		// An out-of-range index counts as an empty party rather than an error.
		if(PartyIndex < 0 || PartyIndex >= Singleton<MonsterManager>.Instance.monsterPartyList.Count) {
			return IsEmpty;
		}
		UIMonsterParty Party = Singleton<MonsterManager>.Instance.monsterPartyList[PartyIndex];
		if(Party != null && Party.monsterData != null && Party.monsterData.Count > 0) {
			// The party is non-empty as soon as any slot holds a monster. A list made only of null
			// slots is still empty.
			for(int monsterIndex = 0; monsterIndex < Party.monsterData.Count; monsterIndex++) {
				if(Party.monsterData[monsterIndex] != null) {
					IsEmpty = false;
				}
			}
		}
		return IsEmpty;
	}
	
	/// <summary>
	/// Saves the index of the last party which was used on World Map Scene.
	/// </summary>
	/// <param name="SaveIndex">Save index.</param>
	public static void SaveLastUsedParty(int SaveIndex) {
		// Stores the index first, then refreshes the avatar only when a world map is currently
		// active.
		DataAgent.Instance.LastUsedParty = SaveIndex;
		WorldMap worldMap = WorldMapManager.GetNowWorldMap();
		if(worldMap != null) {
			worldMap.UpdateAvatar();						//マップ上の表示を更新
		}
    }

	//newなリストを保存
	void SaveNewMonstersList(){
		if(NewMonstersList==null)
			return;
		// Joins ids with commas and no trailing comma. For example, [5, 9] becomes "5,9", and an
		// empty list saves an empty string.
		string saveString = string.Empty;
		for (int i = 0; i < NewMonstersList.Count;i++)
		{
			saveString = saveString + NewMonstersList[i] + ((i < NewMonstersList.Count - 1) ? "," : string.Empty);
		}
		Debug.Log ("<color=red>SaveNewMonstersID:[" + saveString + "]!</color>");
		PlayerPrefs.SetString("NewMonsters", saveString);
		PlayerPrefs.Save ();
	}

	//保存されたnewなリストを読み込む
	void LoadNewMonstersList(){
		string savedString = PlayerPrefs.GetString("NewMonsters",string.Empty);
		// An empty string means no saved list, which is also what RemoveAllMonstersFromNewList
		// leaves behind.
		if (savedString.Equals (string.Empty)) {
			return;
		}
		Debug.Log ("<color=yellow>LoadNewMonstersID:[" + savedString + "]!</color>");
		// Each part is parsed as an int and appended to the current list, which is not cleared
		// first. Loading twice without clearing duplicates entries.
		string[] saveData = savedString.Trim().Split(',');
		
		foreach (string data in saveData) {
			NewMonstersList.Add(int.Parse(data));
		}
		Debug.Log ("Load Success!");
	}

	//newなリストにリストを加える
	public void AddMonsterToNewList(int MonsterID){
		// Duplicates are skipped, but the list is saved to PlayerPrefs on every call, even when
		// nothing was added.
		if(NewMonstersList!=null){

			if(!NewMonstersList.Contains(MonsterID))
			{NewMonstersList.Add(MonsterID);}

			SaveNewMonstersList();
		}
	}

	//newなリストをclearする(バトル後に行う処理)
	public void RemoveAllMonstersFromNewList(){
		if(NewMonstersList!=null) {
			NewMonstersList.Clear();
		}

		// Saves even when the list is null, in which case SaveNewMonstersList returns at once and
		// leaves the stored value unchanged.
		SaveNewMonstersList ();
	}
}
