using System.Collections.Generic;

/// <summary>
/// One row of a ranking: the player (or guild), the rank and score, and the deck shown beside it.
/// Built from a ranking reply, or from the player's own data when the reply holds no row for them.
/// </summary>
public class RankingData
{
	public enum RankingDataType
	{
		Personal,
		GuildEvent,
	}

	public RankingDataType DataType = RankingDataType.Personal;
	public int rank;
	public int userId;
	public int frameId;
	public int titleId;
	public int score;
	public int arenaClassId;
	public string nickName = string.Empty;
	public bool self;
	// スコア表示用のローカライズキー（"{0}" を含む）
	public string dispValue = string.Empty;
	// 補助値（攻撃回数、リーグポイントなど）
	public int exval;
	public bool HasKiller;
	public LeaderMonsterData LeaderMonster;
	public int[] deckMonsterIds = new int[0];
	public List<RankingUserMonsterDetail> monsterDetail;
	public int[] ArtifactIds = new int[0];
	public int[] ArtifactLvs = new int[0];
	public int ArtifactSlotNum;

	public RankingData()
	{
	}

	public RankingData(int rank, int userId, int frameId, int titleId, int count, int classId, int[] setClassIDs, string name, string comment, List<RankingUserMonsterDetail> teamMonsters, LeaderMonsterData cardMissionId, int stampId = 0, int[] petalIds = null, int[] arousals = null)
	{
		this.rank = rank;
		this.userId = userId;
		this.frameId = frameId;
		this.titleId = titleId;
		this.score = count;
		this.arenaClassId = classId;
		// The deck's monster ids come with the deck's details.
		if (setClassIDs != null && teamMonsters != null)
		{
			this.deckMonsterIds = setClassIDs;
		}
		this.nickName = name ?? string.Empty;
		this.monsterDetail = teamMonsters;
		this.LeaderMonster = cardMissionId;
		this.ArtifactIds = petalIds ?? new int[0];
		this.ArtifactLvs = arousals ?? new int[0];
		this.ArtifactSlotNum = this.ArtifactIds.Length;
		this.self = userId == masterDataManager.Instance.userDataInfo.UserId;
	}

	public RankingData(JSONObject json)
	{
		if (json == null || json.IsNull)
		{
			return;
		}
		rank = json.GetInt("rank", 0);
		userId = json.GetInt("userId", 0);
		frameId = json.GetInt("frameId", 0);
		titleId = json.GetInt("titleId", 0);
		score = json.GetInt("score", 0);
		arenaClassId = json.GetInt("arenaClassId", 0);
		nickName = json.GetString("nickName", string.Empty);
		self = json.GetInt("self", 0) != 0;
		dispValue = json.GetString("dispValue", string.Empty);
		exval = json.GetInt("exval", 0);
		HasKiller = json.GetInt("killerFlg", 0) != 0;
		JSONObject leader = json.GetJSONObject("leaderMonster");
		if (leader != null && !leader.IsNull)
		{
			LeaderMonster = new LeaderMonsterData(leader);
		}
		JSONObject details = json.GetJSONObject("monsterDetail");
		if (details != null && details.IsArray)
		{
			monsterDetail = new List<RankingUserMonsterDetail>();
			deckMonsterIds = new int[details.Count];
			for (int i = 0; i < details.Count; i++)
			{
				RankingUserMonsterDetail detail = new RankingUserMonsterDetail(details[i]);
				monsterDetail.Add(detail);
				deckMonsterIds[i] = detail.MonsterID;
			}
		}
		if (json.HasField("artifactIds"))
		{
			ArtifactIds = json.GetIntArray("artifactIds");
		}
		if (json.HasField("artifactLvs"))
		{
			ArtifactLvs = json.GetIntArray("artifactLvs");
		}
		ArtifactSlotNum = json.GetInt("artifactSlotNum", ArtifactIds.Length);
	}

	/// <summary>
	/// A row whose user is not a player (a defence deck the server made) has no user id.
	/// </summary>
	public bool IsCpu
	{
		get { return userId <= 0; }
	}

	public bool HasDeck()
	{
		return deckMonsterIds != null && deckMonsterIds.Length > 0;
	}

	/// <summary>
	/// The score as shown, e.g. 12345 gives "12,345".
	/// </summary>
	public virtual string GetScore()
	{
		return score.ToString("n0");
	}

	/// <summary>
	/// The score inside its display text, e.g. "{0} pt" gives "12,345 pt".
	/// </summary>
	public string FormattedScore
	{
		get { return string.Format(UIManager.LocalizeKey(dispValue, "{0}"), GetScore()); }
	}

	public virtual string GetDisplayValue()
	{
		return dispValue;
	}

	public void SetLeaderMonsterFromUserData(userData user)
	{
		LeaderMonster = user.LeaderMonster;
	}
}
