/*
 * Holds a dungeon BGM id with its start, end and loop times and the asset bundle the track comes
 * from, and turns them into DungeonBgmData. The parameterless constructor sets every value to -1
 * and leaves the asset list empty, while the JSON constructor always adds exactly one asset item.
 */
using UnityEngine;
using System.Collections.Generic;

public class response_WORLD_START_MULTI_DUNGEON_BGM : responseBase
{
    public List<response_GET_ASSET_BUNDLE_INFO_ITEM> assetBundle = new List<response_GET_ASSET_BUNDLE_INFO_ITEM>();
    public response_WORLD_START_MULTI_DUNGEON_BGM()
    {
        bgmId = -1;
        start = -1.0f;
        end = -1.0f;
        loop = -1.0f;
    }

    private int bgmId;
    private float start;
    private float end;
    private float loop;

    public response_WORLD_START_MULTI_DUNGEON_BGM(JSONObject json) : base()
    {
        bgmId = json.GetInt("bgmId");
        start = json.GetFloat("start");
        end = json.GetFloat("end");
        loop = json.GetFloat("loop");

        // アセットバンドル取得
        JSONObject assetbundle = json.GetJSONObject("assetbundle");
        assetBundle.Add(new response_GET_ASSET_BUNDLE_INFO_ITEM(assetbundle));

    }

    public DungeonBgmData CreateDungeonBgmData()
    {
        return new DungeonBgmData(this.bgmId, this.start, this.end, this.loop);
    }
}
