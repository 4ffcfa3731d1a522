/// <summary>
/// Plain holder for one row of a monster ranking list: the monster id, its rank, its score and its
/// use rate, all starting at zero. Values are only stored and returned through the properties, and
/// nothing here checks or orders them.
/// </summary>
public class DungeonMonsterRankingListItem{
	

	public DungeonMonsterRankingListItem()
	{
        monsterId = 0;
        rank = 0;
        score = 0;
        useRate = 0;
	}
	
	private int monsterId;
	public  int MonsterId{get{return monsterId;}set{monsterId=value;}}

    private int rank;
    public int Rank{get{return rank;}set{rank=value;}}

    private int score;
	public  int Score{get{return score;}set{score=value;}}

    private int useRate;
    public int UseRate { get { return useRate; } set { useRate = value; } }
	
	public void DumpLog(int id)
	{
		
	}
}
