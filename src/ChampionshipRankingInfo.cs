using System.Collections.Generic;

/// <summary>
/// A championship ranking reply (EVENT_RANKING_BORDER_LIST) for one group and view (1 self rank,
/// 2 top, 3 border, 4 break border, 5 cut-off border): the rows and the players shown beside them.
/// </summary>
public class ChampionshipRankingInfo
{
	public int viewType;
	public string groupId = string.Empty;
	public int roundType;
	public int roundId;
	public int totalRecord;
	public string rankingTitle = string.Empty;
	public string borderName = string.Empty;
	public int cutOffLineRank;
	public List<ChampionshipRankingData> ChampionshipRankingDataList = new List<ChampionshipRankingData>();
	public ChampionshipRankingPercentData userPlayerData;
	public ChampionshipRankingPercentData secondUserPlayerData;
	public ChampionshipRankingPercentData topPlayerData;
	public ChampionshipRankingPercentData borderPlayerData;
	public ChampionshipRankingPercentData cutOffLinePlayerData;

	public ChampionshipRankingInfo(JSONObject json)
	{
		viewType = json.GetInt("viewType", 0);
		groupId = json.GetString("groupId", string.Empty);
		roundType = json.GetInt("roundType", 0);
		roundId = json.GetInt("roundId", 0);
		totalRecord = json.GetInt("totalRecord", 0);
		rankingTitle = json.GetString("rankingTitle", string.Empty);
		borderName = json.GetString("borderName", string.Empty);
		cutOffLineRank = json.GetInt("cutOffLineRank", 0);
		JSONObject list = json.GetJSONObject("rankingList");
		if (list != null && list.IsArray)
		{
			foreach (JSONObject row in list.list)
			{
				ChampionshipRankingDataList.Add(new ChampionshipRankingData(row));
			}
		}
		userPlayerData = CreatePercentData(json, "userPlayerData");
		secondUserPlayerData = CreatePercentData(json, "secondUserPlayerData");
		topPlayerData = CreatePercentData(json, "topPlayerData");
		borderPlayerData = CreatePercentData(json, "borderPlayerData");
		cutOffLinePlayerData = CreatePercentData(json, "cutOffLinePlayerData");
	}

	/// <summary>
	/// The player's own rank from the player row beside the ranking; 0 when the reply had none.
	/// </summary>
	public int GetMyRankByPercentData()
	{
		return userPlayerData != null ? userPlayerData.rank : 0;
	}

	private static ChampionshipRankingPercentData CreatePercentData(JSONObject json, string key)
	{
		JSONObject data = json.GetJSONObject(key);
		if (data == null || data.IsNull || data.IsEmpty)
		{
			return null;
		}
		return new ChampionshipRankingPercentData(data);
	}

	/// <summary>
	/// A row for the loading screen, before any ranking arrived: ranks 1 to 3 are placeholders,
	/// any other rank is the player.
	/// </summary>
	public static ChampionshipRankingData CreateChampionshipRankingDataDummy(int rank)
	{
		ChampionshipRankingData data = new ChampionshipRankingData();
		data.rank = rank;
		if (rank > 3)
		{
			userData user = masterDataManager.Instance.userDataInfo;
			data.self = true;
			data.userId = user.UserId;
			data.nickName = user.Name;
			data.frameId = user.FrameId;
			data.titleId = user.TitleId;
			data.arenaClassId = user.ClassId;
		}
		else
		{
			data.nickName = "-";
		}
		return data;
	}
}
