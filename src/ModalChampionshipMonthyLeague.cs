/*
 * Displays the championship monthly league ranking headings one month at a time, with back and
 * next buttons to move between months. Initialize resets the list and buttons and calls
 * RankingDataGet, which sends a CHAMPIONSHIP_HEADING request whose response arrives in
 * SuccessGetRankingData or FaildGetRankingData, passed by name. On success SetUpRankingData reads
 * the month's list and neighbouring month ids from RankingManager and rebuilds the scroll view;
 * PrevRankingDataGet and NextRankingDataGet repeat the request for an adjacent month.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// チャンピョンシップ月間リーグ集計中画面.
/// </summary>
public class ModalChampionshipMonthyLeague : UIWindow
{
	[SerializeField]
	private ScrollViewSystem scroll_view_system_ = null;

	[SerializeField]
	private UILabel m_TitleLabel = null;

	[SerializeField]
	private GameObject m_NextButton = null;

	[SerializeField]
	private GameObject m_BackButton = null;

	/// <summary>
	/// モーダル初期化処理.
	/// </summary>
	/// <param name="data">各種パラメータ</param>
	/// <param name="cb">最後に呼ばれるコールバック</param>
	public override void Initialize(Dictionary<string, object> data, Action<Dictionary<string, object>> cb)
	{
		base.Initialize(data, cb);

		scroll_view_system_.Init();
		
		this.m_TitleLabel.text = string.Empty;
		// Both buttons start disabled until a response says which neighbouring months exist.
		UIUtil.SetDisableButtonWithLabel(m_NextButton, true, true);
		UIUtil.SetDisableButtonWithLabel(m_BackButton, true, true);

		if (this.scroll_view_system_.ScrollView != null)
		{
			this.SetPanelDepthByParent(this.scroll_view_system_.ScrollView.panel, 1);
			this.SetPanelDepthByParent(this.scroll_view_system_.BarContainerPanel, 2);
		}

		// No target id is passed, so this first request carries no targetDateId.
		RankingDataGet();
	}

	// それぞれの期間のランキング情報取得.
	private void RankingDataGet(string targetDataId = "")
	{
		// The spinner stays until one of the two callbacks closes it.
		UIManager.ShowOverlay("Spinner");
		APIAccessParameter param = new APIAccessParameter();

		Dictionary<string, object> parameterDictionary = new Dictionary<string, object>();

		// 対象ターゲット
		if (string.IsNullOrEmpty(targetDataId) == false)
		{
			parameterDictionary.Add("targetDateId", targetDataId);
		}

		param.m_parameterDictionary = parameterDictionary;

		// The callbacks are named by string, so renaming those methods breaks response handling.
		APIAgent.Instance.Access(APIAccessId.ID.CHAMPIONSHIP_HEADING
			, this
			, "SuccessGetRankingData"
			, "FaildGetRankingData"
			, param
			, false);
	}

	// ランキング取得成功.
	private void SuccessGetRankingData()
	{
		UIManager.CloseOverlay("Spinner");
		this.SetUpRankingData();
	}

	// ランキング取得失敗.
	private void FaildGetRankingData()
	{
		UIManager.CloseOverlay("Spinner");
		// A failed request closes the modal, also when moving between months.
		this.Hide();
	}

	// ランキングの作成.
	private void SetUpRankingData()
	{
		//Clear
		scroll_view_system_.Clear();
		//Init
		scroll_view_system_.Init();

		// If the list is null the view stays empty and the title and buttons keep their previous
		// state.
		if (RankingManager.Instance.championshipRankingHeadingDataList != null)
		{
			// A button is disabled when its month id is empty, matching the guards in
			// PrevRankingDataGet and NextRankingDataGet.
			UIUtil.SetDisableButtonWithLabel(m_NextButton, string.IsNullOrEmpty(RankingManager.Instance.championshipRankingHeadingTargetData.nextTargetDateId), true);
			UIUtil.SetDisableButtonWithLabel(m_BackButton, string.IsNullOrEmpty(RankingManager.Instance.championshipRankingHeadingTargetData.preTargetDateId), true);

			this.m_TitleLabel.text = string.Format(UIManager.LocalizeKey("CHAMPIONSHIP_MONTH_RANKING", string.Empty), RankingManager.Instance.championshipRankingHeadingTargetData.month );

			var contents = new List<Dictionary<string, object>>();
			var list = new List<ChampionshipRankingHeadingListData>();
			for (int i = 0; i < RankingManager.Instance.championshipRankingHeadingDataList.Count; ++i)
			{
				list.Add(RankingManager.Instance.championshipRankingHeadingDataList[i]);
			}

			for (int i = 0; i < list.Count; ++i)
			{
				var data = new Dictionary<string, object>();
				// Each list row receives its entry under the "HeadingData" key.
				data.Add("HeadingData", list[i]);

				contents.Add(data);
			}

			scroll_view_system_.SetData("ListPartChampionshipMonthyLeague", contents, null, true);
		}
	}
	
	/// <summary>
	/// 閉じる押下.
	/// </summary>
	public void OnTapClose()
	{
		this.Hide();
	}

	/// <summary>
	/// 先月のランキング情報の取得.
	/// </summary>
	public void PrevRankingDataGet()
	{
		// The guard mirrors the disabled button, so with no earlier month no request is sent.
		if (string.IsNullOrEmpty(RankingManager.Instance.championshipRankingHeadingTargetData.preTargetDateId)) return;
		RankingDataGet(RankingManager.Instance.championshipRankingHeadingTargetData.preTargetDateId);
	}

	/// <summary>
	/// 来月のランキング情報の取得.
	/// </summary>
	public void NextRankingDataGet()
	{
		if (string.IsNullOrEmpty(RankingManager.Instance.championshipRankingHeadingTargetData.nextTargetDateId)) return;
		RankingDataGet(RankingManager.Instance.championshipRankingHeadingTargetData.nextTargetDateId);
	}
}
