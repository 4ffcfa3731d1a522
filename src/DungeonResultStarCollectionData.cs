/// <summary>
/// Plain holder for the star collection part of a result: a validity flag, the score star count and
/// needed star count before and after, and the rewards. IsValid starts false. Rewards starts as an
/// empty array rather than null, so code can loop over Rewards on an instance that was never
/// filled. Values are only stored and returned through the properties.
/// </summary>
public class DungeonResultStarCollectionData{

    public DungeonResultStarCollectionData()
	{
		is_valid = false;
        before_score_star_num = 0;
        after_score_star_num = 0;
        before_need_star_num = 0;
        after_need_star_num = 0;
		rewards = new DungeonResultStarCollectionReward[0];
	} 

    private bool is_valid;
	public bool IsValid{get{return is_valid;}set{is_valid=value;}}
    private int before_score_star_num;
	public int BeforeScoreStarNum{get{return before_score_star_num;}set{before_score_star_num=value;}}
    private int after_score_star_num;
	public int AfterScoreStarNum{get{return after_score_star_num;}set{after_score_star_num=value;}}
    private int before_need_star_num;
	public int BeforeNeedStarNum{get{return before_need_star_num;}set{before_need_star_num=value;}}
    private int after_need_star_num;
	public int AfterNeedStarNum{get{return after_need_star_num;}set{after_need_star_num=value;}}
	private DungeonResultStarCollectionReward[] rewards;
	public DungeonResultStarCollectionReward[] Rewards{get{return rewards;}set{rewards=value;}}

    public void DumpLog()
	{
	}
}
