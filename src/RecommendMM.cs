/// <summary>
/// Holds a recommended user monster id and a stage id read from JSON; a null or JSON-null object
/// leaves both at 0, and both stay writable afterwards.
/// </summary>
public class RecommendMM
{
	private int user_monster_id;
	int material_drop_Stage_id;//ステージ。
	public RecommendMM(JSONObject json)
	{
		if (json != null && json.IsNull == false)
		{
			user_monster_id = json.GetInt("userMonsterId", 0);//進化できるモンスター。
			material_drop_Stage_id = json.GetInt("stageId", 0);//素材が集められるステージ。
		}
	}

	public int UserMonsterId
	{
		get{ return user_monster_id;}
		set{ user_monster_id = value;}
	}

	public int MaterialDropStageId
	{
		get{ return material_drop_Stage_id;}
		set{ material_drop_Stage_id = value;}
	}
}
