/*
 * Keeps one stage's ranking replies, one per ranking type, each stamped with the time it was
 * stored. SetRankingInfo writes both tables together. Readers go through GetInfo, which treats an
 * entry older than CACHE_SEC as absent when asked to check its age. The clock is
 * Time.realtimeSinceStartup, so it keeps running while the time scale is zero.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// １つのステージのランキング（種類ごと）を一定時間とっておくもの。RankingManager.RequestStageRanking が埋めます。
/// </summary>
public class RankingDataCache
{
	const float CACHE_SEC = 300.0f;		// とっておく秒数

	readonly Dictionary<RankingManager.RankingType, RankingInfo> m_infos = new Dictionary<RankingManager.RankingType, RankingInfo>();
	/// <summary>
	/// Always written together with m_infos in SetRankingInfo, so any key found in m_infos is also
	/// present here.
	/// </summary>
	readonly Dictionary<RankingManager.RankingType, float> m_times = new Dictionary<RankingManager.RankingType, float>();

	public void SetRankingInfo(RankingManager.RankingType type, RankingInfo info)
	{
		m_infos[type] = info;
		m_times[type] = Time.realtimeSinceStartup;
	}

	RankingInfo GetInfo(RankingManager.RankingType type, bool isCheckLimit)
	{
		RankingInfo info;
		if (!m_infos.TryGetValue(type, out info)) return null;
		// The test is strictly greater: an entry stored at 100 s is still returned at 400 s and
		// dropped at 400.5 s.
		if (isCheckLimit && Time.realtimeSinceStartup - m_times[type] > CACHE_SEC) return null;
		return info;
	}

	/// <summary>
	/// type のランキングの行（無いか、isCheckLimit で古くなっていれば null）
	/// </summary>
	public List<RankingData> GetRankingData(RankingManager.RankingType type, bool isCheckLimit = true)
	{
		RankingInfo info = GetInfo(type, isCheckLimit);
		return info != null ? info.RankingDataList : null;
	}

	/// <summary>
	/// type のランキングでの自分の行。返事に自分の行が無ければ、自分の情報から順位なしの行を作ります。
	/// </summary>
	public RankingData GetPersonalRankingData(RankingManager.RankingType type, bool isCheckLimit = true)
	{
		RankingInfo info = GetInfo(type, isCheckLimit);
		if (info == null) return null;
		RankingData self = info.GetSelfRankingData();
		if (self != null) return self;

		userData user = masterDataManager.Instance.userDataInfo;
		// In this fallback row only self is set, plus id, name and leader monster when user data
		// exists; no rank is filled in.
		RankingData data = new RankingData();
		data.self = true;
		if (user != null)
		{
			data.userId = user.UserId;
			data.nickName = user.Name;
			data.SetLeaderMonsterFromUserData(user);
		}
		return data;
	}
}
