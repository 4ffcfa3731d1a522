/*
 * Holds one deck monster from the dungeon start response. The constructor reads its stats, ability
 * and action skill id lists, and the asset bundles it needs. CreateDungeonDeckMonster copies these
 * into a DungeonDeckMonster, while the outer response copies the assetBundle list into its shared
 * asset list.
 */
using System.Collections.Generic;

public class response_WORLD_START_DUNGEON_DECK_MONSTER : responseBase
{
	public int userMonsterId;

	public int monsterId;

	public int skinId;

	public int level;

	public int brother;

	public int beginner;

	public int hp;

	public int attack;

	public int souls;

	public int[] abilityId;

	public int[] actionSkillIdList;

	public int parameterUp;

	public BattleWeaponData weaponData;

	public List<response_GET_ASSET_BUNDLE_INFO_ITEM> assetBundle = new List<response_GET_ASSET_BUNDLE_INFO_ITEM>();

	public response_WORLD_START_DUNGEON_DECK_MONSTER(JSONObject json)
	{
		this.userMonsterId = json.GetInt("userMonsterId", 0);
		this.monsterId = json.GetInt("monsterId", 0);
		this.skinId = json.GetInt("skinId", 0);
		this.level = json.GetInt("level", 0);
		// Both flags are kept as the raw ints from brotherFlg and beginnerFlg rather than turned
		// into bools.
		this.brother = json.GetInt("brotherFlg", 0);
		this.beginner = json.GetInt("beginnerFlg", 0);
		this.hp = json.GetInt("hp", 0);
		this.attack = json.GetInt("attack", 0);
		this.souls = json.GetInt("souls", 0);
		this.abilityId = json.GetIntArray("abilityIdList");
		this.actionSkillIdList = json.GetIntArray("actionSkillIdList");
		this.parameterUp = json.GetInt("parameterUp", 0);
		JSONObject assetListJson = json.GetJSONObject("assetList");
		// A missing, "null", non-array or empty assetList adds nothing.
		if (assetListJson != null && assetListJson.ToString() != "null" && assetListJson.IsArray && assetListJson.Count > 0)
		{
			for (int i = 0; i < assetListJson.Count; i++)
			{
				this.assetBundle.Add(new response_GET_ASSET_BUNDLE_INFO_ITEM(assetListJson[i], false, 0));
			}
		}
		// A weapon bundle is added only when weapon data was built and CreateAssetBundleInfo
		// returns an entry. It goes after the assetList entries.
		this.weaponData = BattleWeaponData.CreateByJson(json, false);
		if (this.weaponData != null)
		{
			response_GET_ASSET_BUNDLE_INFO_ITEM weaponAssetBundle = BattleWeaponData.CreateAssetBundleInfo(json, this.weaponData.WeaponId);
			if (weaponAssetBundle != null)
			{
				this.assetBundle.Add(weaponAssetBundle);
			}
		}
	}

	/// <summary>
	/// The id arrays and weaponData are assigned by reference, so the DungeonDeckMonster shares
	/// them with this object. souls is copied into Soul.
	/// </summary>
	public DungeonDeckMonster CreateDungeonDeckMonster()
	{
		return new DungeonDeckMonster
		{
			UserMonsterId = this.userMonsterId,
			MonsterId = this.monsterId,
			SkinId = this.skinId,
			Level = this.level,
			Brother = this.brother,
			Beginner = this.beginner,
			Hp = this.hp,
			Attack = this.attack,
			ActionSkillIdList = this.actionSkillIdList,
			AbilityId = this.abilityId,
			Soul = this.souls,
			ParameterUp = this.parameterUp,
			WeaponData = this.weaponData
		};
	}
}
