using System;
using UnityEngine;

/// <summary>
/// The championship banner of the world map ("championshipInfo.bannerData"): the round it shows,
/// its texts and banner, and the time it stays open.
/// </summary>
public class WorldChampionshipEventInfo
{
	// 受信した時刻（残り秒数の起点）
	private int m_creationTimeStamp;

	public WorldChampionshipEventInfo(JSONObject json)
	{
		RoundType = json.GetInt("roundType", 0);
		InformationId = json.GetInt("informationId", 0);
		OpenTime = json.GetInt("openTime", 0);
		CloseTime = json.GetInt("closeTime", 0);
		RemainingSecond = json.GetInt("remainingSecond", 0);
		Description = json.GetString("description", string.Empty);
		SubName = json.GetString("subName", string.Empty);
		SubDescription = json.GetString("subDescription", string.Empty);
		WorldPositionId = json.GetInt("worldPositionId", 0);
		AssetbundlePath = string.Empty;
		JSONObject assetbundle = json.GetJSONObject("assetbundle");
		if (assetbundle != null && !assetbundle.IsNull)
		{
			AssetbundlePath = assetbundle.GetString("assetbundlePath", string.Empty);
		}
		m_creationTimeStamp = NowTimeStamp();
	}

	// PvPInfomation.RoundType の値
	public int RoundType { get; private set; }
	public int InformationId { get; private set; }
	public int OpenTime { get; private set; }
	public int CloseTime { get; private set; }
	public int RemainingSecond { get; private set; }
	public string Description { get; private set; }
	public string SubName { get; private set; }
	public string SubDescription { get; private set; }
	public int WorldPositionId { get; private set; }
	public string AssetbundlePath { get; private set; }

	/// <summary>
	/// Open while the remaining seconds sent have not run out since the reply arrived.
	/// </summary>
	public bool IsValid
	{
		get { return NowTimeStamp() - m_creationTimeStamp < RemainingSecond; }
	}

	/// <summary>
	/// The time left before closing, or before opening when not open yet, as WorldPvPEventInfo
	/// shows it.
	/// </summary>
	public string DisplayTimeString(bool useLong = true)
	{
		int viewTime;
		string key;
		if (IsValid)
		{
			viewTime = RemainingSecond - (NowTimeStamp() - m_creationTimeStamp);
			key = "PVP_TIME_LEFT_TO_CLOSE";
		}
		else
		{
			viewTime = OpenTime - NowTimeStamp();
			key = "PVP_TIME_NEED_TO_OPEN";
		}
		if (viewTime <= 0)
		{
			return UIManager.LocalizeKey("PVP_TIME_FRIEND_BATTLE");
		}
		string time = useLong ? UIUtil.ConvertRemainingSecToString(viewTime) : UIUtil.ConvertRemainingSecToStringShort(viewTime);
		return string.Format(UIManager.LocalizeKey(key), time);
	}

	private static int NowTimeStamp()
	{
		TimeSpan subTime = DateTime.Now - new DateTime(1970, 1, 1);
		return (int)subTime.TotalSeconds;
	}
}
