/*
 * Turns a world story reply into an ordered list of story entries and one dictionary of the asset
 * bundles they need, keyed by file name. A null reply, or a worldStoryInfo that is not an array,
 * leaves both empty.
 */
using UnityEngine;
using System.Collections.Generic;

public class response_WORLD_STORY_INFO : responseBase
{
    public List<WorldStoryInfo> storyList = new List<WorldStoryInfo>();
    public Dictionary<string, AssetBundleVersionInfo> assetBundle = new Dictionary<string, AssetBundleVersionInfo>();

    public int worldStoryFlg { get; private set; }
    public response_WORLD_STORY_INFO(JSONObject json) : base()
    {
        if (json == null)
        {
            return;
        }
        // worldStoryFlg stays 0 when the reply is null.
        worldStoryFlg = json.GetInt("worldStoryFlg");
        JSONObject worldStoryInfo = json.GetJSONObject("worldStoryInfo");
        if (worldStoryInfo == null || worldStoryInfo.IsNull || !worldStoryInfo.IsArray)
        {
            return;
        }
        
        for (int i = 0; i < worldStoryInfo.Count; i++)
        {
            response_WORLD_STORY_INFO_ITEM item = new response_WORLD_STORY_INFO_ITEM(worldStoryInfo[i]);
            storyList.Add(item.CreateWorldStoryInfo());
            List<AssetBundleVersionInfo> aList = item.CreateAssetBundleVersionInfo();
            foreach (AssetBundleVersionInfo info in aList)
            {
                if (info != null)
                {
                    // Assigning by index lets a bundle shared by several entries replace the
                    // earlier record instead of throwing as Add would.
                    assetBundle[info.FileName] = info;
                }
            }
        }
    }

    public List<WorldStoryInfo> GetWorldStoryInfo()
    {
        return storyList;
    }

    public Dictionary<string, AssetBundleVersionInfo> GetAssetBundleVersionInfoDict()
    {
        return assetBundle;
    }


}
