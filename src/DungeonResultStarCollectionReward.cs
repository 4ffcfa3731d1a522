/// <summary>
/// Plain holder for one star collection reward: its reward id, the number of stars needed for it
/// and the asset it grants. Asset starts as a new AssetData rather than null, so it can be read
/// before being set.
/// </summary>
public class DungeonResultStarCollectionReward
{

    public DungeonResultStarCollectionReward()
	{
        world_star_collection_reward_id = 0;
        need_star_num = 0;
        asset = new AssetData();
	} 

    private int world_star_collection_reward_id;
	public int WorldStarCollectionRewardId{get{return world_star_collection_reward_id;}set{world_star_collection_reward_id=value;}}
    private int need_star_num;
	public int NeedStarNum{get{return need_star_num;}set{need_star_num=value;}}
    private AssetData asset;
	public AssetData Asset{get{return asset;}set{asset=value;}}

    public void DumpLog(int id)
	{
	}
}
