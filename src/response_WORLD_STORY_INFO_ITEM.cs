/*
 * Parses one world story entry, its effect settings and up to two monsters, and builds a
 * WorldStoryInfo plus the asset bundle records for those monsters. The monster is read first and
 * the sub monster second, so the bundle list keeps that order. The json argument must be non-null.
 */
using UnityEngine;
using System.Collections.Generic;

public class response_WORLD_STORY_INFO_ITEM : responseBase
{
    private int priority;
    private int monsterId;
    private int subMonsterId;
    private int monsterEffectType;
    private int effectType;
    private bool monsterEffectSoundFlg;
    private bool effectSoundFlg;
    private string messageKey;
    private int imgCategoryId;
    private int imgId;
    List<response_GET_ASSET_BUNDLE_INFO_ITEM> assetBundle = new List<response_GET_ASSET_BUNDLE_INFO_ITEM>();

    public response_WORLD_STORY_INFO_ITEM(JSONObject json)
    {
        priority = json.GetInt("priority");
        monsterEffectType = json.GetInt("monsterEffectType");
        effectType = json.GetInt("effectType");
        // Sound flags are true only for values above 0.
        monsterEffectSoundFlg = json.GetInt("monsterEffectSoundFlg") > 0;
        effectSoundFlg = json.GetInt("effectSoundFlg") > 0;
        messageKey = json.GetString("messageKey");
        imgCategoryId = json.GetInt("imgCategoryId");
        imgId = json.GetInt("imgId");

        JSONObject monster = json.GetJSONObject("monster");
        // A missing or JSON-null monster leaves monsterId at 0 and adds no bundle.
        if (monster != null && !monster.IsNull)
        {
            this.monsterId = monster.GetInt("monsterId");
        
            JSONObject assetbundle = monster.GetJSONObject("assetbundle");
            // A bundle is recorded only when assetbundlePath is not the empty string.
            if (assetbundle != null && assetbundle.GetString("assetbundlePath") != string.Empty)
            {
                assetBundle.Add(new response_GET_ASSET_BUNDLE_INFO_ITEM(assetbundle));
            }
        }

        JSONObject submonster = json.GetJSONObject("submonster");
        if (submonster != null && !submonster.IsNull)
        {
            this.subMonsterId = submonster.GetInt("monsterId");
        
            JSONObject assetbundle2 = submonster.GetJSONObject("assetbundle");
            if (assetbundle2 != null && assetbundle2.GetString("assetbundlePath") != string.Empty)
            {
                assetBundle.Add(new response_GET_ASSET_BUNDLE_INFO_ITEM(assetbundle2));
            }
        }
    }

    public WorldStoryInfo CreateWorldStoryInfo()
    {
        // effectType is passed before monsterEffectType here.
        WorldStoryInfo item = new WorldStoryInfo(priority, monsterId, subMonsterId, effectType, monsterEffectType, monsterEffectSoundFlg, effectSoundFlg, messageKey, imgCategoryId, imgId);
        return item;
    }

    public List<AssetBundleVersionInfo> CreateAssetBundleVersionInfo()
    {
        // Returns one record per stored bundle; response_WORLD_STORY_INFO skips any null entries
        // in the result.
        List<AssetBundleVersionInfo> list = new List<AssetBundleVersionInfo>();
        foreach (response_GET_ASSET_BUNDLE_INFO_ITEM item in assetBundle)
        {
            list.Add(item.CreateAssetBundleVersionInfo());
        }
        return list;
    }



}
