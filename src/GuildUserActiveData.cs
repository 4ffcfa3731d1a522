/// <summary>
/// Holds one member's activity summary: monster counts, notable monsters, victory and defeat
/// titles, rank, trophies, leader monster and name. It is read from JSON under one of two key sets:
/// descriptive names, or the short numeric keys that JsonSerialize writes, so serialized output
/// reads back with _short true. Only the short path replaces empty win and lose names with a
/// localized placeholder. The three monster-name properties also return that placeholder when
/// master data has no monster for the stored id. The awake and extra-ability flags come from the
/// stored state bits.
/// </summary>
public class GuildUserActiveData
{
    /// <summary>
    /// Long-form keys, read when _short is false.
    /// </summary>
    private const string KEY_MONSTER_COUNT = "mCnt";
	private const string KEY_RARE_MONSTER_ID = "rareMId";
	private const string KEY_CLEAR_DECENT_COUNT = "clearDecentCnt";
	private const string KEY_WIN_DECENT = "winDecentName";
	private const string KEY_LOSE_DECENT = "loseDecentName";
	private const string KEY_REBIRTH_COUNT = "rebirthMCnt";
	private const string KEY_REBIRTH_MONSTER = "rebirthMId";
	private const string KEY_USE_MONSTER = "commonlyUsedMId";
    private const string KEY_USER_RANK = "lv";
    private const string KEY_TROPHY = "tCnt";
    private const string KEY_LEADER_MONSTER = "mId";
    private const string KEY_LEADER_SKIN = "skinId";
    private const string KEY_USER_NAME = "name";
    private const string KEY_MONSTER_STATE = "mStatBf";


	/// <summary>
	/// Short keys "1" to "14"; JsonSerialize writes exactly this set, one per long key.
	/// </summary>
	private const string KEY_MONSTER_COUNT_S = "1";
	private const string KEY_RARE_MONSTER_ID_S = "2";
	private const string KEY_CLEAR_DECENT_COUNT_S = "3";
	private const string KEY_WIN_DECENT_S = "4";
	private const string KEY_LOSE_DECENT_S = "5";
	private const string KEY_REBIRTH_COUNT_S = "6";
	private const string KEY_REBIRTH_MONSTER_S = "7";
	private const string KEY_USE_MONSTER_S = "8";
    private const string KEY_USER_RANK_S = "9";
    private const string KEY_TROPHY_S = "10";
    private const string KEY_LEADER_MONSTER_S = "11";
    private const string KEY_USER_NAME_S = "12";
    private const string KEY_MONSTER_STATE_S = "13";
    private const string KEY_LEADER_SKIN_S = "14";

    //! モンスターステータス を BitFlag で定義
    private enum MSTATE_BF
    {
        AWAKE = 0x01,
        EXABI = 0x02,
    }

    public int MonsterCount { get; private set; }
	public int LastRareMonsterId { get; private set; }
	public int ClearDecentCnt { get; private set; }
	public string WinDecentName { get; private set; }
	public string LoseDecentName { get; private set; }
	public int RebirthMonsterCnt { get; private set; }
	public int RebirthMonsterId { get; private set; }
	public int CommonlyUsedMonsterId { get; private set; }
	public int Rank { get; private set; }
    public int Trophy { get; private set; }
    public int LeaderMonsterId { get; private set; }
    public int LeaderSkin { get; private set; }
    public string UserName { get; private set; }

    public bool MoAwake { get { return IsMState(MSTATE_BF.AWAKE); } }
    public bool MoExUnlock { get { return IsMState(MSTATE_BF.EXABI); } }

    private int m_monsterStateBf; // モンスターステータス BitFlag 値

    public GuildUserActiveData() { }

    /// <summary>
    /// json is dereferenced without a null check. The placeholder is fetched first because the
    /// short path and the name properties use it. When keys are missing, CommonlyUsedMonsterId,
    /// Rank and LeaderMonsterId default to 1, and the rest to 0 or empty.
    /// </summary>
    public GuildUserActiveData(JSONObject json, bool _short = false)
	{
        m_defaultMessage = UIManager.LocalizeKey("CHAT_NEW_MEMBER_NODATE", string.Empty);

        if (_short)
        {
            MonsterCount = json.GetInt(KEY_MONSTER_COUNT_S, 0);
            LastRareMonsterId = json.GetInt(KEY_RARE_MONSTER_ID_S, 0);
            ClearDecentCnt = json.GetInt(KEY_CLEAR_DECENT_COUNT_S, 0);
            WinDecentName = json.GetString(KEY_WIN_DECENT_S, string.Empty);
            // An empty or missing title is shown as the localized placeholder.
            if (string.IsNullOrEmpty(WinDecentName))
            {
                WinDecentName = m_defaultMessage;
            }
            LoseDecentName = json.GetString(KEY_LOSE_DECENT_S, string.Empty);
            if (string.IsNullOrEmpty(LoseDecentName))
            {
                LoseDecentName = m_defaultMessage;
            }
            RebirthMonsterCnt = json.GetInt(KEY_REBIRTH_COUNT_S, 0);
            RebirthMonsterId = json.GetInt(KEY_REBIRTH_MONSTER_S, 0);
            CommonlyUsedMonsterId = json.GetInt(KEY_USE_MONSTER_S, 1);
            Rank = json.GetInt(KEY_USER_RANK_S, 1);
            Trophy = json.GetInt(KEY_TROPHY_S, 0);
            LeaderMonsterId = json.GetInt(KEY_LEADER_MONSTER_S, 1);

            LeaderSkin = json.GetInt(KEY_LEADER_SKIN_S, 0);

            UserName = json.GetString(KEY_USER_NAME_S, string.Empty);
            m_monsterStateBf = json.GetInt(KEY_MONSTER_STATE_S, 0);
        }
        else
        {
            // This path keeps empty titles as they are, unlike the short path.
            MonsterCount = json.GetInt(KEY_MONSTER_COUNT, 0);
            LastRareMonsterId = json.GetInt(KEY_RARE_MONSTER_ID, 0);
            ClearDecentCnt = json.GetInt(KEY_CLEAR_DECENT_COUNT, 0);
            WinDecentName = json.GetString(KEY_WIN_DECENT, string.Empty);
            LoseDecentName = json.GetString(KEY_LOSE_DECENT, string.Empty);
            RebirthMonsterCnt = json.GetInt(KEY_REBIRTH_COUNT, 0);
            RebirthMonsterId = json.GetInt(KEY_REBIRTH_MONSTER, 0);
            CommonlyUsedMonsterId = json.GetInt(KEY_USE_MONSTER, 1);
            Rank = json.GetInt(KEY_USER_RANK, 1);
            Trophy = json.GetInt(KEY_TROPHY, 0);
            LeaderMonsterId = json.GetInt(KEY_LEADER_MONSTER, 1);
            LeaderSkin = json.GetInt(KEY_LEADER_SKIN, 0);
            UserName = json.GetString(KEY_USER_NAME, string.Empty);
            m_monsterStateBf = json.GetInt(KEY_MONSTER_STATE, 0);
        }
	}

    /// <summary>
    /// Any nonzero AND with the flag counts as set.
    /// </summary>
    bool IsMState(MSTATE_BF _mbf)
    {
        return ((m_monsterStateBf & (int)_mbf) != 0) ? true : false; // ボトルネックじゃないので惜しまずboolで返す
    }

    /// <summary>
    /// Writes every field under the short keys. Titles that were replaced with the placeholder are
    /// stored as that text, so they no longer read back as empty.
    /// </summary>
    public string JsonSerialize()
    {
        JSONObject jsonObject = new JSONObject(JSONObject.Type.OBJECT);
        jsonObject.AddField(KEY_MONSTER_COUNT_S, MonsterCount);
        jsonObject.AddField(KEY_RARE_MONSTER_ID_S, LastRareMonsterId);
        jsonObject.AddField(KEY_CLEAR_DECENT_COUNT_S, ClearDecentCnt);
        jsonObject.AddField(KEY_WIN_DECENT_S, WinDecentName);
        jsonObject.AddField(KEY_LOSE_DECENT_S, LoseDecentName);
        jsonObject.AddField(KEY_REBIRTH_COUNT_S, RebirthMonsterCnt);
        jsonObject.AddField(KEY_REBIRTH_MONSTER_S, RebirthMonsterId);
        jsonObject.AddField(KEY_USE_MONSTER_S, CommonlyUsedMonsterId);
        jsonObject.AddField(KEY_USER_RANK_S, Rank);
        jsonObject.AddField(KEY_TROPHY_S, Trophy);
        jsonObject.AddField(KEY_LEADER_MONSTER_S, LeaderMonsterId);
        jsonObject.AddField(KEY_USER_NAME_S, UserName);
        jsonObject.AddField(KEY_MONSTER_STATE_S, m_monsterStateBf);
        jsonObject.AddField(KEY_LEADER_SKIN_S, LeaderSkin);

        return jsonObject.ToString();
    }

    /// <summary>
    /// Set only by the JSON constructor; after the parameterless constructor it is null, and the
    /// name properties then return null on a failed lookup.
    /// </summary>
    private string m_defaultMessage;

    /// <summary>
    /// Looks the monster up in master data on each access; an unknown id gives the placeholder.
    /// </summary>
    public string RareMonsterName
    {
        get
        {
            string rareMonsterName = m_defaultMessage;
            monsterMasterData rareMonster = masterDataManager.Instance.getMonsterMasterData(LastRareMonsterId);
            if (rareMonster != null)
            {
                rareMonsterName = rareMonster.MonsterName;
            }
            return rareMonsterName;
        }
    }

    /// <summary>
    /// Same lookup-or-placeholder pattern, using RebirthMonsterId.
    /// </summary>
    public string RebirthMonsterName
    {
        get
        {
            string rebirthMonsterName = m_defaultMessage;
            monsterMasterData rebirthMonster = masterDataManager.Instance.getMonsterMasterData(RebirthMonsterId);
            if (rebirthMonster != null)
            {
                rebirthMonsterName = rebirthMonster.MonsterName;
            }
            return rebirthMonsterName;
        }
    }

    /// <summary>
    /// Same pattern, using CommonlyUsedMonsterId, which defaults to 1 when absent.
    /// </summary>
    public string CommonMonsterName
    {
        get
        {
            string commonMonsterName = m_defaultMessage;
            monsterMasterData commonMonster = masterDataManager.Instance.getMonsterMasterData(CommonlyUsedMonsterId);
            if (commonMonster != null)
            {
                commonMonsterName = commonMonster.MonsterName;
            }
            return commonMonsterName;
        }
    }
}
