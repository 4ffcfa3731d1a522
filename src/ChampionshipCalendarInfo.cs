/*
 * Stores championship calendar rewards per event type count and answers queries about them. The
 * constructor takes the type count from the request's "extra" value, or from the current
 * championship event when that is 0. It parses the response's reward list, keeps it sorted by
 * required count from highest to lowest, and keeps a separate list of unreceived top rewards. The
 * query methods resolve a negative type count the same way, then read those dictionaries; a
 * missing event, dictionary or entry yields null, or false. The animation state changes only
 * through the two UpdateAnimationState overloads.
 */
using System.Collections.Generic;

/// <summary>
/// チャンピオンシップカレンダーアイテムの情報
/// </summary>
public class ChampionshipCalendarInfo {
	/// <summary>
	/// Reward lists keyed by event type count, each sorted by RequiredAssetNum from highest to
	/// lowest.
	/// </summary>
	private Dictionary<int, List<IRewardItem>> m_RewardListDic = null;
	/// <summary>
	/// Top rewards not yet received, keyed the same way; GetTopReward picks from these.
	/// </summary>
	private Dictionary<int, List<ChampionshipCalendarRewardItem>> m_TopRewadItemDic = null;
	/// <summary>
	/// カレンダー演出表示状態
	/// </summary>
	public enum AnimationShowState {
		/// <summary>
		/// 未演出
		/// </summary>
		SHOW_NOT_YET = 0,
		/// <summary>
		/// 演出済み
		/// </summary>
		SHOW_FINISH = 1,
		/// <summary>
		/// NONE follows SHOW_FINISH, so its value is 2.
		/// </summary>
		NONE,
	}
	/// <summary>
	/// コンストラクタ
	/// </summary>
	public ChampionshipCalendarInfo( JSONObject _reJson, JSONObject _reqJson ) {
		if( _reJson == null || _reJson.IsNull || _reqJson == null ) {
			return;
		}

		// An extra of 0 or a missing one means the type count comes from the current championship
		// event; with no such event the constructor returns, both dictionaries stay null, and
		// every query returns null or false.
		int typeCnt = _reqJson.GetInt( "extra", 0 );

		if( typeCnt == 0 ) {
			EventListItem evListItem = masterDataManager.Instance.userEtcData.GetEventItemFromEventType( EventData.EVENT_TYPE.EVENT_CHAMPIONSHIP );

			if( evListItem == null ) {
				return;
			}

			typeCnt = evListItem.typeCnt;
		}

		if( m_TopRewadItemDic == null ) {
			m_TopRewadItemDic = new Dictionary<int, List<ChampionshipCalendarRewardItem>>();
		}
		
		List<IRewardItem> rewardItemsList = new List<IRewardItem>();
		List<ChampionshipCalendarRewardItem> topRewardList = new List<ChampionshipCalendarRewardItem>();
		JSONObject rewardListJson = _reJson.GetJSONObject( "rewardList" );
		if( rewardListJson != null && rewardListJson.IsArray ) {
			for( int i = 0; i < rewardListJson.Count; i++ ) {
				ChampionshipCalendarRewardItem itemInfo = new ChampionshipCalendarRewardItem( rewardListJson[i] );
				rewardItemsList.Add( itemInfo );

				// Only top rewards whose status is not RECEIVED become candidates for
				// GetTopReward.
				if( itemInfo.IsTopReward == true && itemInfo.Status != EventCompletionRewardData.RewardStatus.RECEIVED ) {
					topRewardList.Add( itemInfo );
				}
			}
		}

		if( m_TopRewadItemDic.ContainsKey( typeCnt ) ) {
			m_TopRewadItemDic[ typeCnt ] = topRewardList;
		} else {
			m_TopRewadItemDic.Add( typeCnt, topRewardList );
		}

		// Comparing y minus x sorts descending: required counts 5, 20, 10 become 20, 10, 5.
		rewardItemsList.Sort( (IRewardItem x, IRewardItem y) => {
			return ( y.RequiredAssetNum - x.RequiredAssetNum );
		} );

		if( m_RewardListDic == null ) {
			m_RewardListDic = new Dictionary<int, List<IRewardItem>>();
		}

		if( m_RewardListDic.ContainsKey( typeCnt ) ) {
			m_RewardListDic[ typeCnt ] = rewardItemsList;
		} else {
			m_RewardListDic.Add( typeCnt, rewardItemsList );
		}
	}
	/// <summary>
	/// 演出表示状態
	/// </summary>
	public ChampionshipCalendarInfo.AnimationShowState CalendarAnimState{ get; private set; }
	/// <summary>
	/// チャンピオンシップカレンダーの報酬リスト
	/// </summary>
	public List<IRewardItem> GetRewardList( int _typeCnt = -1 ) {
		// A negative argument, including the default -1, means the current championship event's
		// type count.
		if( _typeCnt < 0 ) {
			EventListItem evListItem = masterDataManager.Instance.userEtcData.GetEventItemFromEventType( EventData.EVENT_TYPE.EVENT_CHAMPIONSHIP );

			if( evListItem == null ) {
				return null;
			}

			_typeCnt = evListItem.typeCnt;
		}

		if( m_RewardListDic == null ) {
			return null;
		}

		if( m_RewardListDic.ContainsKey( _typeCnt ) ) {
			return m_RewardListDic[ _typeCnt ];
		}

		return null;
	}
	/// <summary>
	/// 一番近いスタンプ報酬を取得
	/// </summary>
	/// <returns>直近の報酬</returns>
	public IRewardItem GetRecentReward( int _stampNum , int _typeCnt = -1 ) {
		List<IRewardItem> itemsList = GetRewardList( _typeCnt );
		if( itemsList == null || itemsList.Count == 0 ) {
			return null;
		}

		// Among rewards that need more than _stampNum, picks the smallest gap: with 12 stamps and
		// requirements 20, 15, 10 the gaps are 8 and 3, so the 15 reward is returned. Rewards at
		// or below _stampNum are skipped, and if none remain the result is null.
		int recentIndex = -1;
		int recentDistance = int.MaxValue;

		for( int i = 0; i < itemsList.Count; i++ ) {
			if( _stampNum < itemsList[i].RequiredAssetNum ) {
				//スタンプ数が足りてない報酬のうち、一番現在のスタンプ数に近いものを探す
				int intDistance = itemsList[i].RequiredAssetNum - _stampNum;

				if( intDistance < recentDistance ) {
					recentDistance = intDistance;
					recentIndex = i;
				}
			}
		}

		if( recentIndex < 0 ) {
			return null;
		}

		return itemsList[recentIndex];
	}
	/// <summary>
	/// 報酬をすべて受け取ったか
	/// </summary>
	/// <returns>報酬をすべて受け取ったか</returns>
	public bool IsGetAllReward( int _typeCnt = -1 ) {
		List<IRewardItem> itemsList = GetRewardList( _typeCnt );
		// An empty or missing list counts as not all received; otherwise the first item that is
		// not RECEIVED ends the scan with false.
		if( itemsList == null || itemsList.Count == 0 ) {
			return false;
		}

		bool getAll = true;

		for( int i = 0; i < itemsList.Count; i++ ) {
			if( itemsList[i].Status != EventCompletionRewardData.RewardStatus.RECEIVED ) {
				getAll = false;
				break;
			}
		}

		return getAll;
	}
	/// <summary>
	/// 一番高価値の報酬を取得
	/// </summary>
	public IRewardItem GetTopReward( int _typeCnt = -1 ) {
		if( _typeCnt < 0 ) {
			EventListItem evListItem = masterDataManager.Instance.userEtcData.GetEventItemFromEventType( EventData.EVENT_TYPE.EVENT_CHAMPIONSHIP );

			if( evListItem == null ) {
				return null;
			}

			_typeCnt = evListItem.typeCnt;
		}

		// Among unreceived top rewards, returns the one with the lowest RequiredAssetNum; on equal
		// counts the earlier one wins because the comparison is strict.
		if( m_TopRewadItemDic != null && m_TopRewadItemDic.ContainsKey( _typeCnt ) && m_TopRewadItemDic[ _typeCnt ].Count > 0 ) {
			int result = int.MaxValue;
			int index = -1;
			for( int i = 0; i < m_TopRewadItemDic[ _typeCnt ].Count; i++ ) {
				if( result > m_TopRewadItemDic[ _typeCnt ][i].RequiredAssetNum ) {
					result = m_TopRewadItemDic[ _typeCnt ][i].RequiredAssetNum;
					index = i;
				}
			}

			if( index > -1 ) {
				return m_TopRewadItemDic[ _typeCnt ][index];
			}
		}

		return null;
	}
	/// <summary>
	/// 演出表示状態を更新
	/// </summary>
	/// <param name="_json">通信結果のjson</param>
	public void UpdateAnimationState( JSONObject _json ) {
		if( _json == null ) {
			//カレンダー演出未設定
			CalendarAnimState = ChampionshipCalendarInfo.AnimationShowState.SHOW_NOT_YET;
			return;
		}

		// A missing viewStatus gives 0, which is SHOW_NOT_YET; 1 maps to SHOW_FINISH.
		CalendarAnimState = ( ChampionshipCalendarInfo.AnimationShowState )_json.GetInt( "viewStatus", 0 );
	}
	/// <summary>
	/// 演出表示状態を更新
	/// </summary>
	/// <param name="_state">演出表示状態</param>
	public void UpdateAnimationState( AnimationShowState _state ) {
		CalendarAnimState = _state;
	}
}
