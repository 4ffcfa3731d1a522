/*
 * A singleton that keeps follow, follower and waiting-approval dictionaries plus search results,
 * all keyed by UserId, so adding the same user again replaces the entry. Its enums take their
 * numbers from BrotherManager, so the sort and banner methods just cast and hand off to it.
 * NewBrotherCnt is stored in BrotherManager, and the fetch timers are static.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// 台湾版の「旧兄弟」(以前の兄弟の招待) のリストを持つシングルトン。
/// リストの扱いは BrotherManager と同じで、並べ替えとヘッダーバナーは BrotherManager のものを使う
/// (列挙の値は BrotherManager と同じ)。
/// </summary>
public class TW_OldBrotherManager : Singleton<TW_OldBrotherManager>
{
	public enum BroSort
	{
		/// <summary>
		/// Each value equals BrotherManager's, so the casts in SortBroList and LoadHeaderBanner
		/// select the same member.
		/// </summary>
		PLAYER_RANK			= (int)BrotherManager.BroSort.PLAYER_RANK,
		ARENA_RANK			= (int)BrotherManager.BroSort.ARENA_RANK,
		TROPHIES			= (int)BrotherManager.BroSort.TROPHIES,
		EVENT_COMPLETION	= (int)BrotherManager.BroSort.EVENT_COMPLETION,
		LOGIN				= (int)BrotherManager.BroSort.LOGIN,
	}

	public enum HeaderBannerId
	{
		RECOMMEND			= (int)BrotherManager.HeaderBannerId.RECOMMEND,
		BROTHER_TOP			= (int)BrotherManager.HeaderBannerId.BROTHER_TOP,
	}

	public enum ListViewType
	{
		UNKNOWN				= (int)BrotherManager.ListViewType.UNKNOWN,
		BRO_FOLLOWER		= (int)BrotherManager.ListViewType.BRO_FOLLOWER,
		BRO_FOLLOW			= (int)BrotherManager.ListViewType.BRO_FOLLOW,
		WAITING_APPROVE		= (int)BrotherManager.ListViewType.WAITING_APPROVE,
		BRO_ALL				= (int)BrotherManager.ListViewType.BRO_ALL,
	}

	[HideInInspector]
	public ListViewType requestListViewType;

	/// <summary>自分を招待した旧兄弟 (いなければ null)</summary>
	[HideInInspector]
	public BrotherData m_oldBrotherInvitee;

	/// <summary>
	/// Keyed by UserId.
	/// </summary>
	private Dictionary<int, BrotherData>	m_brotherFollowList		= new Dictionary<int, BrotherData>();
	private Dictionary<int, BrotherData>	m_brotherFollowerList	= new Dictionary<int, BrotherData>();
	private Dictionary<int, BrotherData>	m_waitingApproveList	= new Dictionary<int, BrotherData>();
	private Dictionary<int, BrotherData>	m_searchResultList		= new Dictionary<int, BrotherData>();

	// NEW表示数: 旧兄弟トップが出す BrotherManager の数 (BROTHER_GET_NEW) と同じもので、リストを見ると 0 に戻る
	public int NewBrotherCnt
	{
		// Reads and writes go to BrotherManager.Instance, so both managers share one count.
		get { return BrotherManager.Instance.NewBrotherCnt; }
		set { BrotherManager.Instance.NewBrotherCnt = value; }
	}
	public int BrotherCnt { get; set; }
	public DownloadImageData ResultHintBannerData { get; set; }

	/// <summary>最後にリスト・フォロー数を取った時刻 (UNIX 秒)</summary>
	public static int GetListTimer { get; set; }
	/// <summary>
	/// Static like GetListTimer; ClearTimer resets both.
	/// </summary>
	public static int GetFollowCountTimer { get; set; }

	public int BROTHER_FOLLOW_MAX
	{
		// 5 is passed as the fallback when the constant is missing.
		get { return UIUtil.GetConstantNumber("BROTHER_FOLLOW_MAX", 5); }
	}

	public static Texture LoadHeaderBanner(HeaderBannerId _hbId)
	{
		return BrotherManager.LoadHeaderBanner((BrotherManager.HeaderBannerId)_hbId);
	}

	public static void SortBroList(List<BrotherData> data, BroSort type, bool ascending)
	{
		BrotherManager.SortBroList(data, (BrotherManager.BroSort)type, ascending);
	}

	/// <summary>タイマーを 0 にして、次は必ず取り直す</summary>
	public void ClearTimer()
	{
		GetListTimer = 0;
		GetFollowCountTimer = 0;
	}

	/// <summary>そのままの辞書を返す。BRO_ALL などは null。</summary>
	public Dictionary<int, BrotherData> GetList(ListViewType _listViewType)
	{
		// Returns the live dictionary, so any changes the caller makes change this manager's list.
		switch (_listViewType)
		{
		case ListViewType.BRO_FOLLOW:
			return m_brotherFollowList;
		case ListViewType.BRO_FOLLOWER:
			return m_brotherFollowerList;
		case ListViewType.WAITING_APPROVE:
			return m_waitingApproveList;
		default:
			// BRO_ALL and UNKNOWN land here.
			Debug.LogError("UNSUPPORT CASE:" + _listViewType);
			return null;
		}
	}

	/// <summary>検索結果の最初の 1 件 (無ければ null)</summary>
	public BrotherData GetSearchResultdata()
	{
		// The first entry follows the dictionary's enumeration order.
		foreach (KeyValuePair<int, BrotherData> item in m_searchResultList)
		{
			return item.Value;
		}
		return null;
	}

	public bool IsIncludeNewAtList(ListViewType _listViewType)
	{
		Dictionary<int, BrotherData> list = GetList(_listViewType);
		if (list == null)
		{
			// Unsupported types, already logged by GetList, count as having no new entries.
			return false;
		}
		foreach (KeyValuePair<int, BrotherData> item in list)
		{
			if (item.Value.isNew)
			{
				return true;
			}
		}
		return false;
	}

	public void AddSearchResultList(BrotherData bdata)
	{
		// A second result for the same UserId replaces the first.
		m_searchResultList[bdata.UserId] = bdata;
	}

	public void AddBrotherList(BrotherData bdata, bool isFollow)
	{
		if (isFollow)
		{
			m_brotherFollowList[bdata.UserId] = bdata;
		}
		else
		{
			m_brotherFollowerList[bdata.UserId] = bdata;
		}
	}

	public void AddWaitingApproveList(BrotherData bdata)
	{
		m_waitingApproveList[bdata.UserId] = bdata;
	}

	public void ClearList(ListViewType _listViewType)
	{
		switch (_listViewType)
		{
		case ListViewType.BRO_FOLLOW:
			m_brotherFollowList.Clear();
			break;
		case ListViewType.BRO_FOLLOWER:
			m_brotherFollowerList.Clear();
			break;
		case ListViewType.WAITING_APPROVE:
			m_waitingApproveList.Clear();
			break;
		// BRO_ALL clears follow and follower only; the waiting-approval list and the search
		// results are kept.
		case ListViewType.BRO_ALL:
			m_brotherFollowList.Clear();
			m_brotherFollowerList.Clear();
			break;
		default:
			Debug.LogError("UNSUPPORT CASE:" + _listViewType);
			break;
		}
	}

	public void ClearSearchResult()
	{
		m_searchResultList.Clear();
	}

	/// <summary>フォローとフォロワーの合計 (両方にいる人は 2 と数える)</summary>
	public int CountBrother()
	{
		// Also stores the total in BrotherCnt. For example, 3 follows and 2 followers, with one
		// user in both, give 5.
		BrotherCnt = m_brotherFollowList.Count + m_brotherFollowerList.Count;
		return BrotherCnt;
	}
}
