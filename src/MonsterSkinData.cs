/*
 * Represents one monster skin and its per-evolution-step detail entries. CreateInstance builds it
 * from a skin table row and its detail rows, sorting the details by ascending EvolutionStep, which
 * the min and max lookups rely on. Instance members answer whether the skin fits a given evolution
 * step or the player's owned monster, and map steps to monster IDs through master data; the static
 * helpers first resolve a skin ID through masterDataManager.monsterSkinDataList.
 * CreateAssetBundleInfo builds the download entry for the skin's image bundle.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// モンスター着せ替えデータ
/// </summary>
public class MonsterSkinData
{
	public MonsterSkinData()
	{
	}
	/// <summary>
	/// 着せ替えID
	/// </summary>
	public int MonsterSkinId
	{
		get;
		private set;
	}
	/// <summary>
	/// モンスター種類ID
	/// </summary>
	public int MonsterCategoryId
	{
		get;
		private set;
	}
	/// <summary>
	/// 着せ替えｸﾞﾙｰﾌﾟNo
	/// </summary>
	public int SkinGroupNo
	{
		get;
		private set;
	}
	/// <summary>
	/// 着せ替え名称
	/// </summary>
	public string SkinName
	{
		get;
		private set;
	}
	/// <summary>
	/// 引数で渡したモンスター種類IDから、アセットバンドル名に使うモンスターIDを取得する
	/// </summary>
	public static int GetMonsterIdForAssetBundle(int monsterCategoryId)
	{
		// Uses the category's evolution-step-1 entry; 0 when none exists.
		monsterMasterData mmd = masterDataManager.Instance.getEvolutionMonsterMasterData(monsterCategoryId, 1);
		if(mmd == null)
		{
			return 0;
		}

		return mmd.MonsterId;
	}

	/// <summary>
	/// モンスターを所持しているか
	/// </summary>
	public bool HasMonster
	{
		get {
			// True when getMonsterByCategory finds an owned monster of this category, whatever its
			// evolution step.
			userMonsterData umd = masterDataManager.Instance.userMonster.getMonsterByCategory(MonsterCategoryId);
			return !(umd == null);
		}
	}
	/// <summary>
	/// 着せ替えに対応するモンスターを所持しているか
	/// </summary>
	public bool HasMonsterCanEquip
	{
		get
		{
			// Looks up the owned monster's master data to get its current EvolutionStep, then asks
			// CanEquip; any missing link gives false.
			userMonsterData umd = masterDataManager.Instance.userMonster.getMonsterByCategory(MonsterCategoryId);
			if(umd == null)
			{
				return false;
			}
			
			monsterMasterData mmd = masterDataManager.Instance.getMonsterMasterData(umd.MonsterId);
			if(mmd == null)
			{
				return false;
			}
			
			return CanEquip(mmd.EvolutionStep);
		}
	}

	/// <summary>
	/// 引数で渡した進化段階で、着せ替え可能か
	/// </summary>
	public bool CanEquip(int evoStep)
	{
		return GetDetailDataForEvoStep(evoStep) != null;
	}

	/// <summary>
	/// 同じ画像IDの着せ替え詳細情報の中で、引数の進化段階が最大かチェックする
	/// </summary>
	public bool IsMaxEvoInSameImg(int evoStep)
	{
		// With details (step 1, img A), (step 2, img A), (step 3, img B): steps 2 and 3 give true,
		// step 1 gives false, and a step without a detail gives false.
		MonsterSkinDetailData detail = GetDetailDataForEvoStep(evoStep);
		if (detail == null)
		{
			return false;
		}

		MonsterSkinDetailData result = skinDetailDataList.Find
		(
			(x) => {
				return x.ImgId == detail.ImgId && x.EvolutionStep > evoStep;
			}
		);

		return result == null;
	}
	/// <summary>
	/// 引数で渡した進化段階の着せ替え詳細情報を取得する
	/// </summary>
	public MonsterSkinDetailData GetDetailDataForEvoStep(int evoStep)
	{
		// The list is filled only by CreateInstance; an instance from the public constructor holds
		// an empty list, so this returns null.
		if(skinDetailDataList == null)
		{
			return null;
		}

		if(skinDetailDataList.Count == 0)
		{
			return null;
		}

		// Returns the first detail with that step, or null; with duplicate steps the sort does not
		// fix which one comes first.
		return skinDetailDataList.Find
		(
			(x) => {
				return x.EvolutionStep == evoStep;
			}
		);
	}
	/// <summary>
	/// 着せ替え詳細情報の最大進化段階の情報を取得する
	/// </summary>
	public MonsterSkinDetailData GetDetailDataForMax()
	{
		if(skinDetailDataList == null)
		{
			return null;
		}

		if(skinDetailDataList.Count == 0)
		{
			return null;
		}

		// The last element is the highest step only because CreateInstance sorted the list
		// ascending.
		return skinDetailDataList[skinDetailDataList.Count - 1];
	}

	/// <summary>
	/// 着せ替え詳細情報の最小進化段階の情報を取得する
	/// </summary>
	public MonsterSkinDetailData GetDetailDataForMin()
	{
		if(skinDetailDataList == null)
		{
			return null;
		}
		
		if(skinDetailDataList.Count == 0)
		{
			return null;
		}
		
		// The first element is the lowest step for the same reason.
		return skinDetailDataList[0];
	}

	/// <summary>
	/// 着せ替え詳細情報の最大進化段階のモンスターIDを取得する
	/// </summary>
	public int GetMonsterIdForMaxEvoStep()
	{
		MonsterSkinDetailData maxDetailData = GetDetailDataForMax();
		if(maxDetailData == null)
		{
			return 0;
		}

		// Maps the highest skinned step back to a monster ID in this category; 0 when no detail or
		// master entry exists.
		monsterMasterData mmd = masterDataManager.Instance.getEvolutionMonsterMasterData(MonsterCategoryId, maxDetailData.EvolutionStep);
		if(mmd == null)
		{
			return 0;
		}

		return mmd.MonsterId;
	}

	/// <summary>
	/// 着せ替え詳細情報の最小進化段階のモンスターIDを取得する
	/// </summary>
	public int GetMonsterIdForMinEvoStep()
	{
		MonsterSkinDetailData minDetailData = GetDetailDataForMin();
		if(minDetailData == null)
		{
			return 0;
		}
		
		monsterMasterData mmd = masterDataManager.Instance.getEvolutionMonsterMasterData(MonsterCategoryId, minDetailData.EvolutionStep);
		if(mmd == null)
		{
			return 0;
		}
		
		return mmd.MonsterId;
	}

	/// <summary>
	/// 着せ替え情報のインスタンスを生成
	/// </summary>
	public static MonsterSkinData CreateInstance(MonsterSkinTable.MonsterSkinData skinData, List<MonsterSkinDetailTable.MonsterSkinDetailData> skinDetailDataList)
	{
		if(skinData == null)
		{	
			return null;
		}
		if(skinDetailDataList == null)
		{
			return null;
		}
		if(skinDetailDataList.Count == 0)
		{
			return null;
		}

		MonsterSkinData result = new MonsterSkinData();
		
		result.MonsterSkinId = skinData.MonsterSkinId;
		result.MonsterCategoryId = skinData.MonsterCategoryId;
		result.SkinGroupNo = skinData.SkinGroupNo;
		result.SkinName = skinData.Name;

		// Every detail row is wrapped and given the skin row's SkinGroupNo; no MonsterSkinId check
		// is made, so callers must pass only this skin's details.
		foreach(MonsterSkinDetailTable.MonsterSkinDetailData detail in skinDetailDataList)
		{
			result.skinDetailDataList.Add(MonsterSkinDetailData.CreateInstance(detail, skinData));
		}

		result.skinDetailDataList.Sort
		(
			(x, y) => {
				return x.EvolutionStep - y.EvolutionStep;
			}
		);

		return result;
	}
	/// <summary>
	/// 着せ替えIDから着せ替え情報を取得する
	/// </summary>
	public static MonsterSkinData GetSkinData(int skinId)
	{
		// Null when the master-data dictionary is missing or has no entry for the skin ID.
		if (masterDataManager.Instance.monsterSkinDataList == null)
		{
			return null;
		}

		if(masterDataManager.Instance.monsterSkinDataList.ContainsKey(skinId) == false)
		{
			return null;
		}

		return masterDataManager.Instance.monsterSkinDataList[skinId];
	}
	/// <summary>
	/// 着せ替えIDと、モンスターIDから着せ替え詳細情報を取得する
	/// </summary>
	public static MonsterSkinDetailData GetSkinDetailData(int skinId, int monsterId)
	{
		// Chain: monster ID to master data to EvolutionStep to skin by ID to detail for that step;
		// a null at any stage gives null.
		monsterMasterData mmd = masterDataManager.Instance.getMonsterMasterData(monsterId);
		if(mmd == null)
		{
			return null;
		}

		return GetSkinDetailData(skinId, mmd);
	}
	/// <summary>
	/// 着せ替えIDと、マスターデータから着せ替え詳細情報を取得する
	/// </summary>
	public static MonsterSkinDetailData GetSkinDetailData(int skinId, monsterMasterData mmd)
	{
		if(mmd == null)
		{
			return null;
		}
		
		return GetSkinDetailDataForEvoStep(skinId, mmd.EvolutionStep);
	}
	/// <summary>
	/// 着せ替えIDと、進化段階から着せ替え詳細情報を取得する
	/// </summary>
	public static MonsterSkinDetailData GetSkinDetailDataForEvoStep(int skinId, int evoStep)
	{
		MonsterSkinData skin = GetSkinData(skinId);
		if(skin == null)
		{
			return null;
		}
		
		return skin.GetDetailDataForEvoStep(evoStep);
	}
	/// <summary>
	/// この着せ替えで使うアセットバンドル情報を作成する
	/// </summary>
	public AssetBundleVersionInfo CreateAssetBundleInfo(int abVersion = 1)
	{
		// Bundles are named after the category's evolution-step-1 monster, so every step of one
		// skin shares a file.
		monsterMasterData mmdBase = masterDataManager.Instance.getEvolutionMonsterMasterData(MonsterCategoryId, 1);
		if(mmdBase == null)
		{
			return null;
		}
		
		string filename_template = "Images/QuestMonster/monster_{0:D4}_s{1:D3}.unity3d";
		// MonsterId 12 with SkinGroupNo 3 gives "Images/QuestMonster/monster_0012_s003.unity3d",
		// as {0:D4} and {1:D3} zero-pad to four and three digits.
		string filename = string.Format(filename_template, mmdBase.MonsterId, SkinGroupNo);
		
		string hw_device = DeviceBridge.JsonOsPath;
		string resolution = "MidRes/";
		// Joins the OBB root, "asset/", the device OS path, the asset version directory and the
		// fixed MidRes folder, then appends abVersion as a query parameter.
		string accessPath = NpAddrController.OBB_ROOT_URL + "asset/" + hw_device + masterDataManager.Instance.assetVersionDirName + "/" + resolution + filename + "?version=" + abVersion.ToString();
		
		return new AssetBundleVersionInfo()
		{
			FileName = filename,
			AccessPath = accessPath,
			Version = abVersion,
			SaveType = "Asset",
		};
	}

	// 着せ替え詳細情報リスト
	private List<MonsterSkinDetailData> skinDetailDataList = new List<MonsterSkinDetailData>();
}
