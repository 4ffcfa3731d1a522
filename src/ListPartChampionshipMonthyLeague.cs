/*
 * Fills a championship league heading row from the "HeadingData" entry passed to Initialize, and
 * shows the attribute icon group, the world icon group or neither, according to the heading's
 * round type. Tapping the row opens the block ranking modal with the heading's round type, name
 * and segment id. Initialize must run before a tap, because OnTapLeagueList reads the heading data
 * that Initialize stores.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class ListPartChampionshipMonthyLeague : UICommonWidget {
	[SerializeField] private UILabel m_MainName;
	[SerializeField] private UILabel m_SubName;
	[SerializeField] private UILabel m_date;
	[SerializeField] private GameObject m_AttributeIconObj;
	[SerializeField] private UISprite m_AttributeSprite;
	[SerializeField] private GameObject m_WorldIconObj;
	[SerializeField] private UISprite m_ButtonSprite;
	
	/// <summary>
	/// Used only until Initialize converts the heading's roundType; SetRoundTypeData is never
	/// reached without heading data.
	/// </summary>
	private PvPInfomation.RoundType m_RoundType = PvPInfomation.RoundType.SEMIFINALS;
	private ChampionshipRankingHeadingListData headingData = new ChampionshipRankingHeadingListData();

	public override void Initialize(Dictionary<string, object> data, Action<Dictionary<string, object>> cb)
	{
		base.Initialize(data, cb);

		// When this yields null, none of the steps below run, so the labels and icon groups keep
		// whatever state the prefab gave them.
		this.headingData = UIUtil.GetData<ChampionshipRankingHeadingListData>(data, "HeadingData", null);
		if (this.headingData != null) {
			m_MainName.text = headingData.title;
			m_SubName.text = headingData.name;
			m_date.text = headingData.strdate;
			m_RoundType = (PvPInfomation.RoundType)headingData.roundType;
			
			this.SetRoundTypeData();
		}
	}

	private void SetRoundTypeData()
	{
		// SEMIFINALS shows the attribute group, FINAL shows the world group, and any other round
		// type hides both.
		switch (m_RoundType) {
		case PvPInfomation.RoundType.SEMIFINALS:
			UIUtil.SetActive(m_AttributeIconObj, true);
			UIUtil.SetActive(m_WorldIconObj, false);

			if (UIUtil.SetActive(m_AttributeSprite, true)) {
				// A roundValue of 99 or above leaves the attribute sprite as it already was; only
				// values below 99 are passed to SetAttributeSprite.
				if (headingData.roundValue < 99) {
					MonsterManager.SetAttributeSprite(headingData.roundValue, m_AttributeSprite);
				}
			}
			break;
		case PvPInfomation.RoundType.FINAL:
			UIUtil.SetActive(m_AttributeIconObj, false);
			UIUtil.SetActive(m_WorldIconObj, true);
			break;
		default:
			UIUtil.SetActive(m_AttributeIconObj, false);
			UIUtil.SetActive(m_WorldIconObj, false);
			break;
		}
	}

	public void OnTapLeagueList() {
		Debug.Log("OnTapLeagueList");
		Dictionary<string, object> data = new Dictionary<string, object>();
		// The heading's round type is passed to the modal under the key "league_type".
		data.Add("league_type",headingData.roundType);
		data.Add("LeagueName",headingData.name);
		data.Add("segmentId",headingData.segmentId);
		UIManager.ShowModal("ModalChampionshipBlockRanking", data);
	}
}
