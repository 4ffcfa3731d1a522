/*
 * Describes one exchange entry and groups its rewards by reward group for lookup. The full
 * constructor stores the reward list and buckets each reward under its groupId, so rewardList and
 * groupRewardList hold the same objects. IsShowTermDate and GetTermString both work off
 * endUnixTime, a Unix time in seconds: the first hides the end date when it lies 730 days or more
 * away, the second formats it in local time.
 */
using System;
using System.Collections.Generic;

public class ExchangeListData
{
	public enum ExchangeStatus
	{
		CHANGED,
	}

	private const int INFINITY_BORDER_DAYS = 730;

	/// <summary>
	/// Built in the constructor; GetGroupRewardList can add empty lists for unknown group ids
	/// afterwards.
	/// </summary>
	public Dictionary<int, List<ExchangeRewardData>> groupRewardList;

	public int assetExchangeId
	{
		get;
		private set;
	}

	public int typeCnt
	{
		get;
		private set;
	}

	public string name
	{
		get;
		private set;
	}

	public string subName
	{
		get;
		private set;
	}

	public int status
	{
		get;
		private set;
	}

	public int informationId
	{
		get;
		private set;
	}

	public int tabType
	{
		get;
		private set;
	}

	public List<AssetData> userItemCnt
	{
		get;
		private set;
	}

	public List<ExchangeRewardData> rewardList
	{
		get;
		private set;
	}

	public int startUnixTime
	{
		get;
		private set;
	}

	public int endUnixTime
	{
		get;
		private set;
	}

	public int viewType
	{
		get;
		private set;
	}

	public int ImageId
	{
		get;
		private set;
	}

	public int Priority
	{
		get;
		private set;
	}

	/// <summary>
	/// Leaves userItemCnt null and informationId 0, unlike the full constructor, which stores both
	/// as given.
	/// </summary>
	public ExchangeListData()
	{
		assetExchangeId = 0;
		typeCnt = 0;
		name = string.Empty;
		subName = string.Empty;
		status = 0;
		rewardList = new List<ExchangeRewardData>();
		groupRewardList = new Dictionary<int, List<ExchangeRewardData>>();
		startUnixTime = 0;
		endUnixTime = 0;
		viewType = 0;
		ImageId = 0;
		tabType = 0;
		Priority = 0;
	}

	public ExchangeListData(int _assetExchangeId, int _typeCnt, string _name, string _subName, int _status, List<AssetData> _userItemCnt, List<ExchangeRewardData> _rewardList, int _informationId, int _startUnixTime, int _endUnixTime, int _viewType, int _imageId, int _tabType, int _priority)
	{
		assetExchangeId = _assetExchangeId;
		typeCnt = _typeCnt;
		name = _name;
		subName = _subName;
		status = _status;
		userItemCnt = _userItemCnt;
		rewardList = _rewardList;
		groupRewardList = new Dictionary<int, List<ExchangeRewardData>>();
		// A null reward list leaves rewardList null and groupRewardList empty.
		if (rewardList != null)
		{
			foreach (ExchangeRewardData reward in rewardList)
			{
				if (!groupRewardList.ContainsKey(reward.groupId))
				{
					groupRewardList[reward.groupId] = new List<ExchangeRewardData>();
				}
				List<ExchangeRewardData> list = groupRewardList[reward.groupId];
				list.Add(reward);
			}
		}
		informationId = _informationId;
		startUnixTime = _startUnixTime;
		endUnixTime = _endUnixTime;
		viewType = _viewType;
		ImageId = _imageId;
		tabType = _tabType;
		Priority = _priority;
	}

	/// <summary>
	/// Never returns null: a missing group gets a new empty list that is stored, so later calls
	/// return that same list and the dictionary grows by one key.
	/// </summary>
	public List<ExchangeRewardData> GetGroupRewardList(int groupId)
	{
		if (!groupRewardList.ContainsKey(groupId))
		{
			groupRewardList[groupId] = new List<ExchangeRewardData>();
		}
		return groupRewardList[groupId];
	}

	public bool IsShowTermDate()
	{
		// Current time as whole seconds since the Unix epoch, taken in UTC to match endUnixTime.
		TimeSpan timeSpan = DateTime.UtcNow - new DateTime(1970, 1, 1);
		int term = (int)timeSpan.TotalSeconds;
		int periodSec = endUnixTime - term;
		if (IsInfinityEnd(periodSec))
		{
			return false;
		}
		return true;
	}

	public static bool IsInfinityEnd(int periodSec)
	{
		// 63072000 seconds is 730 days (730 × 86400); an end 800 days away counts as no end, while
		// an end already past gives a negative value and the date is shown.
		if (63072000 <= periodSec)
		{
			return true;
		}
		return false;
	}

	public string GetTermString()
	{
		// Only the end time is formatted, as month/day hour:minute in local time, and inserted
		// into the localized template.
		DateTime dateTime = UIUtil.ConvertUnixTimeToLocalDateTime(endUnixTime);
		string format = UIManager.LocalizeKey("TRADE_LIST_TERM_DATE_FORMAT");
		string result = UIUtil.Format(format, dateTime.ToString("MM/dd HH:mm"));
		return result;
	}
}
