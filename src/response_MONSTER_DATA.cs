/*
 * Parses one owned monster from a reply, along with its asset bundle record, and converts it to
 * userMonsterData or to an AssetBundleVersionInfo. Nothing is read unless the object has
 * userMonsterId. With isFriend set, only ids, souls, status and the asset bundle are read, so the
 * level, experience, skill and ability fields keep 0 or null in the created data.
 */
using UnityEngine;

public class response_MONSTER_DATA : responseBase {
    public int user_monster_id;
    public int monster_id;
    public int level;
    public int level_limit_plus;
    public int ex;
    public int[] action_skill_id_list;
    public int souls;
    public int monster_status;
    public int[] ability_id_list;
    public string secretAbilityPercent;
    public int ExAbilityId;

    public response_GET_ASSET_BUNDLE_INFO_ITEM assetBundle;
    public response_MONSTER_DATA(JSONObject json, bool isFriend = false, bool isCompactAb = false)
		: base()
	{
        if (json != null && json.HasField("userMonsterId"))
        {
            user_monster_id = json.GetInt("userMonsterId");
            monster_id = json.GetInt("monsterId");
            souls = json.GetInt("souls");
            if (!isFriend)
            {
                level = json.GetInt("level");
                level_limit_plus = json.GetInt("levelLimitPlus");
                ex = json.GetInt("ex");
                action_skill_id_list = json.GetIntArray("actionSkillIdList");
                ability_id_list = json.GetIntArray("secretAbilityIdList");
                secretAbilityPercent = json.GetString("secretAbilityPercent");
                ExAbilityId = json.GetInt("exAbilityId");
            }
            // monsterStatus is optional and falls back to 0.
            if (json.HasField("monsterStatus"))
            {
                monster_status = json.GetInt("monsterStatus");
            }
            else
            {
                monster_status = 0;
            }

            JSONObject assetbundle = json.GetJSONObject("assetbundle");
            // isCompactAb and monster_id are passed through to the asset bundle parser.
            assetBundle = new response_GET_ASSET_BUNDLE_INFO_ITEM(assetbundle, isCompactAb, monster_id);
        }
	}
	
	public userMonsterData CreateUserMonsterData()
	{
		userMonsterData monsterData = new userMonsterData();
		monsterData.UserMonsterId = user_monster_id;
		monsterData.MonsterId = monster_id;
		monsterData.Level = level;
		monsterData.LevelLimitPlus = level_limit_plus;
		monsterData.Souls = souls;
		monsterData.Exp = ex;
		monsterData.ActionSkillIdList = action_skill_id_list;
		monsterData.AbilityIdList = ability_id_list;
		monsterData.MonsterStatus = monster_status;
        monsterData.SecretAbilityPercent = secretAbilityPercent;
        monsterData.ExAbilityId = ExAbilityId;

		return monsterData;
	}

    public AssetBundleVersionInfo CreateAssetBundleVersionInfo()
    {
        // assetBundle is set only when the constructor parsed a userMonsterId, so a skipped reply
        // yields null here.
        if(assetBundle != null)
        {
            return assetBundle.CreateAssetBundleVersionInfo();
        }
        return null;
    }
}
