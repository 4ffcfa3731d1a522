/*
 * Sets up the shared world map behaviour for the guild war map by overriding its settings: its map
 * type, checking for multiple events, the guild war data manager, asset paths for the area holder
 * and animations, and no player avatar.
 */
using System.Collections.Generic;
using UnityEngine;

public class GuildWarMap : WorldMap
{
    protected override MapType m_mapType
    {
        get { return MapType.GUILD_WAR; }
    }
    protected override MapEventCheckNewEvents.EVENT_TYPE EventType
    {
        get { return MapEventCheckNewEvents.EVENT_TYPE.MULTIPLE; }
    }
    protected override IWorldMapDataManager DataManager
    {
        get { return GuildWarManager.DataManager; }
    }
    protected override List<string> HolderNameList
    {
        // A new list is built on every read.
        get { return new List<string>() { "GuildWarMapAssets/AreaHolder" }; }
    }
    protected override string AnimationName
    {
        get { return "GuildWarMapAssets/MapAnimations"; }
    }
    protected override bool IsUsePlayerAvatar
    {
        get { return false; }
    }
    public Dictionary<int, GuildWarStageInfo> StageDic
    {
        get { return GuildWarManager.StageDic; }
    }

    public GuildWarMap()
    {

    }

    public void Initialize()
    {
        this.gameObject.SetActive(true);
    }
}
