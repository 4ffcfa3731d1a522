/*
 * Keeps the client-side state of the friend feature: follow, follower, waiting-approve and
 * search-result lists. Each list is a dictionary keyed by UserId, where a repeated user replaces
 * the earlier entry. Static timers and master-data intervals decide whether badge, list,
 * apply-list and follow-count requests may run again. Per-user BrotherCtrlData records are created
 * by DonePushMultiCall, reset per room by ResetPushMultiCallByRoom and read by
 * CheckPushMultiCallable. A separate capped list of user IDs collects the targets of one
 * multi-call request.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class BrotherManager : Singleton<BrotherManager> {

//------------------------------------------------
// 列挙型
//------------------------------------------------
	#region 列挙型
	public enum BroSort
	{
		PLAYER_RANK			= 0,
		ARENA_RANK			= 1,
		TROPHIES			= 2,
		EVENT_COMPLETION	= 3,
		LOGIN				= 4,
		/// <summary>
		/// The aliases share the values above, so SortBroList treats LVRANK, ARENA, MIGHT and
		/// EVENTPOINT exactly like their originals; LOGIN has no alias.
		/// </summary>
		LVRANK = PLAYER_RANK,
		ARENA = ARENA_RANK,
		MIGHT = TROPHIES,
		EVENTPOINT = EVENT_COMPLETION,
	}
	
	public enum HeaderBannerId
	{
		RECOMMEND			= 1,
		BROTHER_TOP			= 2,
	}
	
	public enum ListViewType
	{
		/// <summary>
		/// UNKNOWN and BRO_ALL map to no single dictionary: GetList logs and returns null for them,
		/// while ClearList treats BRO_ALL as follow plus follower.
		/// </summary>
		UNKNOWN				= 0,
		BRO_FOLLOWER		= 1,
		BRO_FOLLOW			= 2,
		WAITING_APPROVE		= 3,
		BRO_ALL				= 4,
	}
	
	public enum WebViewId
	{
		/// <summary>
		/// GetWebViewURL appends this number to the web view base URL.
		/// </summary>
		HINT				= 1,
	}
	#endregion // 列挙型

//------------------------------------------------
// パブリック変数
//------------------------------------------------
	#region パブリック変数
	[HideInInspector]
	public ListViewType requestListViewType;
	[HideInInspector]
	public int requestTargetUserId;
	[HideInInspector]
	public int fromUserId;
	[HideInInspector]
	public string requestUserCode;
	#endregion // パブリック変数
	
//------------------------------------------------
// プライベート変数
//------------------------------------------------
	#region プライベート変数
	[HideInInspector]
	private List<int>						requestUserIdList		= new List<int>();
	
	private bool							m_ForceOpenBrotherInWorldMap = false;
	/// <summary>
	/// Every dictionary is keyed by BrotherData.UserId. GetList and GetSearchResult hand out these
	/// same objects, so changes made by callers alter the manager's state.
	/// </summary>
	private Dictionary<int, BrotherData>	m_brotherFollowList		= new Dictionary<int, BrotherData>();
	private Dictionary<int, BrotherData>	m_brotherFollowerList	= new Dictionary<int, BrotherData>();
	private Dictionary<int, BrotherData>	m_waitingApproveList	= new Dictionary<int, BrotherData>();
	private Dictionary<int, BrotherData>	m_searchResultList		= new Dictionary<int, BrotherData>();
	
	private string							m_webViewBaseURL		= string.Empty;
	
	/// <summary>
	/// Per-user push call state, filled on demand by DonePushMultiCall and read by
	/// CheckPushMultiCallable.
	/// </summary>
	private Dictionary<int, BrotherCtrlData> 	m_brotherCtrlList	= new Dictionary<int, BrotherCtrlData>();
	private string								m_lastCalledHostUserCode = string.Empty;
	
	
	/// <summary>
	/// Static, so the last stage ID is shared across instances and survives Init.
	/// </summary>
	private static int LastGetListCallStageId = 0;
	
	#endregion // プライベート変数
	
#region public プロパティ

	// NEW表示数(フィルター後)
	public int NewBrotherCnt { get; set; }
	public int NewApplyCnt { get; set; }
	public int BrotherCnt { get; set; }	

	// ヒント表示をするかどうか？
	public bool	isNeedShowHint{ get; set; } 
	public DownloadImageData ResultHintBannerData { get; set; }

	public static int	GetBadgeCountTimer { get; set; }
	/// <summary>
	/// True once strictly more than the interval has passed since the timer. With a timer of 1000
	/// and an interval of 5, a time of 1005 gives false and 1006 gives true. Nothing here updates
	/// the timer.
	/// </summary>
	public bool CanGetBadgeCount
	{
		get
		{
			return UIUtil.UtcNowTime - GetBadgeCountTimer > BROTHER_GET_BADGE_COUNT_INTERVAL;
		}
	}
	
	public static int	GetListTimer { get; set; }
	/// <summary>
	/// Same rule against BROTHER_GET_LIST_INTERVAL; the timer is static and shared.
	/// </summary>
	public bool CanGetList
	{
		get
		{
			return UIUtil.UtcNowTime - GetListTimer > BROTHER_GET_LIST_INTERVAL;
		}
	}
	public bool CanGetListWithStageId(int callStageId)
	{
		bool can = false;
		// The stage ID is recorded whether or not the call is allowed, and GetListTimer is not
		// updated. Calling twice with stage 3 within the interval, after another stage, returns
		// true and then false; switching to stage 4 returns true again.
		if (LastGetListCallStageId != callStageId || CanGetList)
		{	// 前回呼び出したステージと違う、またはinterval超えてる
			can = true;
		}

		LastGetListCallStageId = callStageId;
		return can;
	}

	public static int	GetApplyListTimer { get; set; }
	public bool CanGetApplyList
	{
		get
		{
			return UIUtil.UtcNowTime - GetApplyListTimer > BROTHER_GET_APPLY_LIST_INTERVAL;
		}
	}

	public static int	GetFollowCountTimer { get; set; }
	public bool CanGetFollowCount
	{
		get
		{
			return UIUtil.UtcNowTime - GetFollowCountTimer > BROTHER_GET_FOLLOW_COUNT_INTERVAL;
		}
	}
#endregion	
	
#region パブリック関数

	/// <summary>
	/// ヘッダーバナーTextureを取得
	/// </summary>
	public static Texture LoadHeaderBanner( HeaderBannerId _hbId )
	{
		// {0:D2} pads to two digits, so RECOMMEND loads Images/EventBanners/Brother_Top_header_01
		// with the asset name Brother_Top_header_01; the as cast yields null when the result is
		// not a Texture.
		string bName = UIUtil.Format("Brother_Top_header_{0:D2}", (int)_hbId);
		Texture tex  = AssetManager.LoadGameObject("Images/EventBanners/" + bName, bName, typeof(Texture), false, false, false, false, null) as Texture;
		return tex;
	}

	public void ClearTimer()
	{
		// Zeroing each timer lets the next matching Can check pass as soon as UIUtil.UtcNowTime
		// exceeds its interval.
		GetBadgeCountTimer = 0;
		GetListTimer = 0;
		GetApplyListTimer = 0;
		GetFollowCountTimer = 0;
	}

	public Dictionary<int, BrotherData> GetList(ListViewType _listViewType)
	{
		switch (_listViewType)
		{
		case ListViewType.BRO_FOLLOW:
			return m_brotherFollowList;
		case ListViewType.BRO_FOLLOWER:
			return m_brotherFollowerList;
		case ListViewType.WAITING_APPROVE:
			return m_waitingApproveList;
		// UNKNOWN, BRO_ALL and the search results can't be reached here, so callers must handle
		// null.
		default:
			UnityEngine.Debug.LogError("UNSUPPORT CASE:"+_listViewType);
			break;
		}
		
		return null;
	}
	
	public Dictionary<int, BrotherData> GetSearchResult()
	{
		return m_searchResultList;
	}
	
	public bool IsIncludeNewAtList(ListViewType _listViewType)
	{
		Dictionary<int, BrotherData> tBlist = GetList(_listViewType);
		// Covers the null that GetList returns for unsupported view types.
		if(tBlist == null) return false;

		return IsIncludeNew(tBlist);
	}

	public bool IsForceOpenBrotherInWorldMap{ get{ return m_ForceOpenBrotherInWorldMap; }}
	public void SetForceOpenBrother(bool _forceFlag)
	{
		m_ForceOpenBrotherInWorldMap = _forceFlag;
	}
	
	//ソート処理
	public static void SortBroList(List<BrotherData> data, BroSort type, bool ascending)
	{
		if (data == null) return;
		
		// Sorts the given list in place with List.Sort, which does not keep the order of equal
		// elements; an unmatched sort type leaves the list unchanged.
		switch (type)
		{
		case BroSort.PLAYER_RANK:
			if (ascending)
			{
				data.Sort(CompareBroPlayerRank_Asc);
			}
			else
			{
				data.Sort(CompareBroPlayerRank_Dsc);
			}
			break;
			
		case BroSort.ARENA_RANK:
			if (ascending)
			{
				data.Sort(CompareBroArenaRank_Asc);
			}
			else
			{
				data.Sort(CompareBroArenaRank_Dsc);
			}
			break;
			
		case BroSort.TROPHIES:
			if (ascending)
			{
				data.Sort(CompareBroTrophies_Asc);
			}
			else
			{
				data.Sort(CompareBroTrophies_Dsc);
			}
			break;
			
		case BroSort.EVENT_COMPLETION:
			if (ascending)
			{
				data.Sort(CompareBroEventComp_Asc);
			}
			else
			{
				data.Sort(CompareBroEventComp_Dsc);
			}
			break;
			
		case BroSort.LOGIN:
			if (ascending)
			{
				data.Sort(CompareBroLogin_Asc);
			}
			else
			{
				data.Sort(CompareBroLogin_Dsc);
			}
			break;
		}
	}
	private static int CompareBroPlayerRank_Asc(BrotherData bro, BrotherData other)
	{
		return bro.Level.CompareTo(other.Level);
	}
	private static int CompareBroPlayerRank_Dsc(BrotherData bro, BrotherData other)
	{
		// The descending comparers swap the operands rather than negate the result.
		return other.Level.CompareTo(bro.Level);
	}
	private static int CompareBroArenaRank_Asc(BrotherData bro, BrotherData other)
	{
		return bro.ArenaClassId.CompareTo(other.ArenaClassId);
	}
	private static int CompareBroArenaRank_Dsc(BrotherData bro, BrotherData other)
	{
		return other.ArenaClassId.CompareTo(bro.ArenaClassId);
	}
	private static int CompareBroTrophies_Asc(BrotherData bro, BrotherData other)
	{
		return bro.TrophyCnt.CompareTo(other.TrophyCnt);
	}
	private static int CompareBroTrophies_Dsc(BrotherData bro, BrotherData other)
	{
		return other.TrophyCnt.CompareTo(bro.TrophyCnt);
	}
	private static int CompareBroEventComp_Asc(BrotherData bro, BrotherData other)
	{
		return bro.EventClrCnt.CompareTo(other.EventClrCnt);
	}
	private static int CompareBroEventComp_Dsc(BrotherData bro, BrotherData other)
	{
		return other.EventClrCnt.CompareTo(bro.EventClrCnt);
	}
	private static int CompareBroLogin_Asc(BrotherData bro, BrotherData other)
	{
		return bro.LoginMinutes.CompareTo(other.LoginMinutes);
	}
	private static int CompareBroLogin_Dsc(BrotherData bro, BrotherData other)
	{
		return other.LoginMinutes.CompareTo(bro.LoginMinutes);
	}
#endregion	
	
#region 変数
	public int BROTHER_FOLLOW_MAX
	{
		get
		{
			// Each limit property reads master data on every access and falls back to a built-in
			// value when the key is missing; the fallback is 5 for the follow caps and the
			// intervals.
			ConstantNumberTable.ConstantNumberData cnd = MasterDataAssets.GetConstantNumber( "BROTHER_FOLLOW_MAX" );
			if( cnd == null ) return( 5 );
			return( cnd.Value );
		}
	}
	public int BROTHER_FOLLOWER_MAX
	{
		get
		{
			ConstantNumberTable.ConstantNumberData cnd = MasterDataAssets.GetConstantNumber( "BROTHER_FOLLOWER_MAX" );
			if( cnd == null ) return( 5 );
			return( cnd.Value );
		}
	}
	public int BROTHER_GET_BADGE_COUNT_INTERVAL
	{
		get
		{
			ConstantNumberTable.ConstantNumberData cnd = MasterDataAssets.GetConstantNumber( "BROTHER_GET_BADGE_COUNT_INTERVAL" );
			if( cnd == null ) return( 5 );
			return( cnd.Value );
		}
	}
	public int BROTHER_GET_LIST_INTERVAL
	{
		get
		{
			ConstantNumberTable.ConstantNumberData cnd = MasterDataAssets.GetConstantNumber( "BROTHER_GET_LIST_INTERVAL" );
			if( cnd == null ) return( 5 );
			return( cnd.Value );
		}
	}
	public int BROTHER_GET_APPLY_LIST_INTERVAL
	{
		get
		{
			ConstantNumberTable.ConstantNumberData cnd = MasterDataAssets.GetConstantNumber( "BROTHER_GET_APPLY_LIST_INTERVAL" );
			if( cnd == null ) return( 5 );
			return( cnd.Value );
		}
	}
	public int BROTHER_GET_FOLLOW_COUNT_INTERVAL
	{
		get
		{
			ConstantNumberTable.ConstantNumberData cnd = MasterDataAssets.GetConstantNumber( "BROTHER_GET_FOLLOW_COUNT_INTERVAL" );
			if( cnd == null ) return( 5 );
			return( cnd.Value );
		}
	}
	
	public int BROTHER_PUSH_CALL_ONCE_MAX
	{
		get
		{
			// Reads the BROTHER_PUSH_NOTIFICATION_LIMIT_NUM key and defaults to 3;
			// AddReqUserIdList uses it as the cap.
			ConstantNumberTable.ConstantNumberData cnd = MasterDataAssets.GetConstantNumber( "BROTHER_PUSH_NOTIFICATION_LIMIT_NUM" );
			if( cnd == null ) return( 3 );
			return( cnd.Value );
		}
	}
	public int BROTHER_PUSH_CALL_COOLDOWN_SEC
	{
		get
		{
			ConstantNumberTable.ConstantNumberData cnd = MasterDataAssets.GetConstantNumber( "BROTHER_PUSH_CALL_COOLDOWN_SEC" );
			// Defaults to 60; it is applied only by ResetPushMultiCallByRoom.
			if( cnd == null ) return( 60 );
			return( cnd.Value );
		}
	}
#endregion
	
	
	
#region MonoBehaviour
	void Awake()
	{
		// A duplicate component destroys itself, and the Instance persists across scene loads.
		if (this != Instance)
		{
			Debug.LogError("BrotherManager Awake DoubleInstance");
	    	Destroy(this);
			return;
		}
		DontDestroyOnLoad(gameObject);
	}
#endregion
	
	public void Init()
	{
		// Init does not clear the request user ID list, the static timers or the stage ID; the
		// shared cooldown is reset to 0 here.
		m_brotherFollowList.Clear();
		m_brotherFollowerList.Clear();
		m_waitingApproveList.Clear();
		m_searchResultList.Clear();
		m_brotherCtrlList.Clear();
		m_brotherCaller	= null;
		
		m_lastCalledHostUserCode = string.Empty;
		BrotherCtrlData.SetCoolDownSec(0);
		
	}
	/// <summary>
	/// 最後に救援受けた案件のフレンドのユーザコードを設定
	/// </summary>
	/// <param name="hostUserCode"></param>
	public void SetLastCalledUserCode(string hostUserCode)
	{
		// With the PUSH_MULTI_CALL feature disabled, the stored code is left as it was.
		if( !masterDataManager.Instance.isEnableBrother(masterDataManager.CTRL_BROTHER.PUSH_MULTI_CALL ) ){
			return;
		}
		// A null, empty or shorter-than-six-character code clears the stored value; for example,
		// "ABC12" stores an empty string.
		if( string.IsNullOrEmpty( hostUserCode ) || hostUserCode.Length<6){
			m_lastCalledHostUserCode = string.Empty;
			return;
		}
		m_lastCalledHostUserCode = hostUserCode;
	}
	/// <summary>
	/// 最後に救援受けたフレンドのユーザコードを取得
	/// </summary>
	public string	GetLastCalledUserCode()
	{
		return m_lastCalledHostUserCode;
	}
	
	
	
	public void SetWebViewBaseURL(string _baseURL)
	{
		m_webViewBaseURL = _baseURL;
	}
	
	public string GetWebViewURL( WebViewId _wbId )
	{
		if( string.IsNullOrEmpty(m_webViewBaseURL) ) return string.Empty;
		// HINT appends 1 to the base URL; an unset base yields empty.
		return m_webViewBaseURL + ((int)_wbId).ToString();
	}
	
	public void AddSearchResultList(BrotherData bdata)
	{
		// Adding a UserId that is already present replaces its entry instead of throwing, as
		// Dictionary.Add would.
		if (m_searchResultList.ContainsKey(bdata.UserId))
		{
			m_searchResultList[bdata.UserId] = bdata;
		}
		else
		{
			m_searchResultList.Add(bdata.UserId, bdata);
		}
	}
	
	public void AddBrotherList(BrotherData bdata, bool isFollow)
	{
		// isFollow true targets the follow list and false the follower list; both replace any
		// entry with the same UserId.
		if (isFollow == true)
		{
			if (m_brotherFollowList.ContainsKey(bdata.UserId))
			{
				m_brotherFollowList[bdata.UserId] = bdata;
			}
			else
			{
				m_brotherFollowList.Add(bdata.UserId, bdata);
			}
		}
		else
		{
			if (m_brotherFollowerList.ContainsKey(bdata.UserId))
			{
				m_brotherFollowerList[bdata.UserId] = bdata;
			}
			else
			{
				m_brotherFollowerList.Add(bdata.UserId, bdata);
			}
		}
	}
	
	public void AddWaitingApproveList(BrotherData bdata)
	{
		if (m_waitingApproveList.ContainsKey(bdata.UserId))
		{
			m_waitingApproveList[bdata.UserId] = bdata;
		}
		else
		{
			m_waitingApproveList.Add(bdata.UserId, bdata);
		}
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
		// BRO_ALL clears only follow and follower, so the waiting-approve list survives.
		case ListViewType.BRO_ALL:
			m_brotherFollowList.Clear();
			m_brotherFollowerList.Clear();
			break;
		default:
			UnityEngine.Debug.LogError("UNSUPPORT CASE:"+_listViewType);
			break;
		}
	}
	public void ClearSearchResult()
	{
		m_searchResultList.Clear();
	}
	
	/// <summary>
	/// フォロー中のフレンド数を集計します
	/// </summary>
	public int CountBrother()
	{
		// Also stores the sum in BrotherCnt; a user present in both lists is counted twice.
		BrotherCnt	= m_brotherFollowList.Count + m_brotherFollowerList.Count;
		return BrotherCnt;
	}
#region 救援呼び出し

	private BrotherCallerData m_brotherCaller;
	
	public void SetCallerData(BrotherCallerData bcData)
	{
		m_brotherCaller = bcData;
	}
	public BrotherCallerData GetBrotherCallerData()
	{
		return m_brotherCaller;
	}
	public void ClearBrotherCallerData()
	{
		m_brotherCaller = null;
	}

	
	/// <summary>
	/// 複数コール通知してたらやる必要ないもの
	/// （リクエスト送信リストに入ってるものは除く。リクエスト送信しない場合はここで入れてもＯＫ）
	/// </summary>
	/// <param name="_userIdArr"></param>
	public void DonePushMultiCall( int[] _userIdArr )
	{
		// A null or empty array does nothing.
		if( _userIdArr == null || _userIdArr.Length <= 0  ) return;
		
		foreach( int userId in _userIdArr )
		{
			// Creates a control record on the first call for a user and then marks it called, so
			// later calls reuse the same record.
			if( m_brotherCtrlList.ContainsKey( userId ) == false )
			{
				BrotherCtrlData cData = new BrotherCtrlData();
				if( cData == null ) continue;
				m_brotherCtrlList.Add( userId, cData );
			}
			m_brotherCtrlList[ userId ].SetCalled();
		}
	}
	/// <summary>
	/// 部屋内に入ったのでリセット
	/// </summary>
	public void ResetPushMultiCallByRoom()
	{
		// Clears each user's per-room called state, then sets the shared cooldown from master data
		// only when BrotherCtrlData.IsNeedInit returns true.
		foreach( KeyValuePair< int, BrotherCtrlData > item in m_brotherCtrlList )
		{
			item.Value.ClearCalledOnce();
		}
		if( BrotherCtrlData.IsNeedInit() )
		{
			BrotherCtrlData.SetCoolDownSec( BROTHER_PUSH_CALL_COOLDOWN_SEC );
		}
	}
	
	/// <summary>
	/// リクエスト送信可能かどうか調べます（この関数を呼んだ時点で送信可能だったら送信していいです）
	/// リクエスト送信リストは見ていないです
	/// </summary>
	/// <param name="_bd"></param>
	public BrotherCtrlData.PushMultiCallable CheckPushMultiCallable( BrotherData _bd )
	{
		BrotherCtrlData.PushMultiCallable	pmCallable;
		pmCallable = new BrotherCtrlData.PushMultiCallable();
		// The checks run in order and the first match wins: null data, then DisCallReasonType 1
		// reported as PUSH_OFF, then any other nonzero DisCallReasonType, then the per-user
		// record. Example: DisCallReasonType 4 gives OTHER_VARIABLE_BORDER with
		// discallOtherVariable 4.
		pmCallable.discallReason = BrotherCtrlData.DISCALL_REASON.NONE;
		
		if( _bd == null )
		{
			UnityEngine.Debug.LogError( "CheckPushMultiCallable _bd is null" );
			pmCallable.discallReason = BrotherCtrlData.DISCALL_REASON.PUSH_OFF;	// とりあえず送信できないように
			return( pmCallable );
		}
		if( _bd.DisCallReasonType == 1 )
		{
			// 相手がオプション、相手がアプリアンインストール、相手がレベル足りず、 ※計３種類は相手側のAPIデータから送ってくれる
			// 全部「相手側に通知ＯＦＦ」扱いにします。
			pmCallable.discallReason = BrotherCtrlData.DISCALL_REASON.PUSH_OFF;
			return( pmCallable );
		}
		if( _bd.DisCallReasonType != 0 )
		{
			// データ側で設定した任意の属性
			pmCallable.discallReason = BrotherCtrlData.DISCALL_REASON.OTHER_VARIABLE_BORDER;
			pmCallable.discallOtherVariable = _bd.DisCallReasonType;
			return( pmCallable );
		}
		
		int userId = _bd.UserId;
		if( m_brotherCtrlList.ContainsKey( userId ) == false )
		{	// 一度も送信してないので送信おｋ
			return( pmCallable );
		}
		return( m_brotherCtrlList[ userId ].CheckCallable() );
	}
	
#endregion
#region リクエスト送信対象リスト
	public bool AddReqUserIdList( int _userId )
	{
		// An ID already in the list returns true even when the list is full; a new one is refused
		// once the count reaches the cap. Example: with a cap of 3 and the list {5, 6, 7}, adding
		// 6 returns true and adding 8 returns false.
		if( requestUserIdList.Contains( _userId ) ) return( true );
		if( requestUserIdList.Count >= BROTHER_PUSH_CALL_ONCE_MAX )
		{	// 最大値に達してる
			return( false );
		}
		requestUserIdList.Add( _userId );
		return( true );
	}
	public void RemoveReqUserIdList( int _userId )
	{
		if( requestUserIdList.Contains( _userId ) )
		{
			// AddReqUserIdList never stores duplicates, so one Remove takes the ID out completely.
			requestUserIdList.Remove( _userId );
		}
	}
	public bool IsContainsReqUserIdList( int _userId )
	{
		return( requestUserIdList.Contains( _userId ) );
	}
	public void ClearReqUserIdList()
	{
		requestUserIdList.Clear();
	}
	public int CountReqUserIdList()
	{
		return( requestUserIdList.Count );
	}
	// API発行でまとめて送りやすいように簡単に配列で用意しとく
	public int[] GetReqUserIdListForAPI()
	{
		// ToArray returns a new array, so later changes to the list do not affect it.
		return( requestUserIdList.ToArray() );
	}
#endregion
	
//------------------------------------------------
// プライベート処理
//------------------------------------------------	
	#region プライベート処理
	private bool IsIncludeNew(Dictionary<int, BrotherData> _blist)
	{
		// Stops at the first entry flagged isNew; an empty dictionary gives false.
		foreach (KeyValuePair<int, BrotherData> item in _blist)
		{
			if (item.Value.isNew == true)
			{
				return true;
			}
		}
		
		return false;
	}
	#endregion // プライベート処理
	

#region デバッグログ
	[System.Diagnostics.Conditional ("DEBUG_BROTHER")]
	void _DebugLogBrother(object message)
	{
		// Removed at compile time, along with its arguments, unless DEBUG_BROTHER is defined.
		UnityEngine.Debug.Log(message);
	}
#endregion
	
}
