/*
 * Requests a ranking with the request data RankingManager already holds, then builds a
 * WidgetRankingList from the reply. Initialize sends the request at once, and m_isLock stays set
 * until the success or fail callback named in the API call runs. Each successful reply destroys
 * the previous list widget before building a new one. Tapping another player's row opens their
 * profile modal, and the window stays locked until that modal closes.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

/// <summary>
/// ランキング一覧のポップアップ。RankingManager に用意された条件でランキングを取り、WidgetRankingList で並べる。
/// 行を押すとその人のプロフィールを開く。
/// データ: "Title"、"EventType"、"ShowMissionListButton" (WidgetRankingList に渡す)。
/// </summary>
public class PopupRankingList : UIWindow
{
	/// <summary>行の表示の種類 (行の部品が読む)</summary>
	public enum TabType
	{
		ALL_RANK_FRIEND,
		ALL_GUILD,
		RANK_FRIEND,
	}

	[SerializeField] private UILabel m_titleLabel;
	[SerializeField] private GameObject m_listRoot;

	private bool m_isLock;
	private UIBase m_listWidget;

	public override void Initialize(Dictionary<string, object> data, Action<Dictionary<string, object>> cb)
	{
		base.Initialize(data, cb);
		UIUtil.SetText(m_titleLabel, UIUtil.GetData<string>(data, "Title", string.Empty));
		RequestRanking();
	}

	private void RequestRanking()
	{
		m_isLock = true;
		APIAccessParameter param = new APIAccessParameter();
		param.m_RankingRequestData = RankingManager.Instance.RequestData;
		APIAgent.Instance.Access(APIAccessId.ID.API_RANKING_LIST, this, "GetRankingSuccess", "GetRankingFail", param);
	}

	public void GetRankingSuccess()
	{
		m_isLock = false;
		if (m_listWidget != null)
		{
			Destroy(m_listWidget.gameObject);
			m_listWidget = null;
		}
		RankingInfo info = masterDataManager.Instance.rankingInfo;
		RankingRequestData request = RankingManager.Instance.RequestData;
		Dictionary<string, object> listData = new Dictionary<string, object>();
		// When no ranking info exists, null is passed as the data.
		listData.Add("RankingData", info != null ? info.RankingDataList : null);
		// 行の部品はイベントの種類・表示の範囲・ランキングの種類で選ぶので、開いたときと取った条件のものを渡す
		listData.Add("EventType", GetData<EventData.EVENT_TYPE>("EventType", EventData.EVENT_TYPE.ORDEAL_EVENT));
		listData.Add("ViewType", (RankingManager.ViewType)request.ViewType);
		if (request.RankingType != null && request.RankingType.Length > 0)
		{
			// Only the first ranking type of the request is passed on; with none, the key is left
			// out.
			listData.Add("RankingType", (RankingManager.RankingType)request.RankingType[0]);
		}
		listData.Add("ParentWindow", this);
		listData.Add("useAuto", true);
		listData.Add("ShowMissionListButton", GetData<bool>("ShowMissionListButton", false));
		// Without a list root, the widget goes under this window's own transform.
		m_listWidget = UIManager.LoadCommonWidget("WidgetRankingList", listData, m_listRoot != null ? m_listRoot.transform : transform, true);
	}

	public void GetRankingFail()
	{
		m_isLock = false;
	}

	/// <summary>行が押された。自分以外ならプロフィールを開く (ページ送りの行は null で、行の側で処理する)。</summary>
	public void OnPartTouch(RankingData data)
	{
		// The player's own row, a null row and user IDs of zero or below open nothing.
		if (m_isLock || data == null || data.self || data.userId <= 0)
		{
			return;
		}
		m_isLock = true;
		Dictionary<string, object> param = new Dictionary<string, object>();
		param.Add("userId", data.userId);
		// The close callback clears the lock so another row can be tapped.
		UIManager.ShowModal("PopupUserProfile", param, x => { m_isLock = false; });
	}
}
