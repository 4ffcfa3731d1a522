/*
 * Shows one row per completion series in a recycling scroll list, with a spinner overlay while the
 * rows are prepared. LoadList builds a parameter dictionary per series into m_paramList, creates a
 * few row objects, and hands UpdateSeriesListPart to the wrap content, which calls it whenever a
 * row needs data. SetParent supplies the screen that provides banner textures; without it the
 * banner is null.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class PopupDivinePalaceOrdeal : UIWindow {
	[SerializeField]
	private UIPanel m_scrollPanel;
	[SerializeField]
	private UIWrapContent m_wrapContent;

	private ScreenDivinePalace m_divineTop;
	private List<Dictionary<string, object>> m_paramList = new List<Dictionary<string, object>>();

	public override void Initialize (Dictionary<string, object> data, Action<Dictionary<string, object>> cb)
	{
		base.Initialize (data, cb);

		SetPanelDepthByParent(m_scrollPanel, 1);

		StartCoroutine(LoadList());
	}

	public void SetParent(ScreenDivinePalace dp) {
		m_divineTop = dp;
	}

	private IEnumerator LoadList() {
		UIManager.ShowOverlay ("Spinner");

		// The four frame waits let the spinner appear first, and let a SetParent call made after
		// Initialize take effect before m_divineTop is read.
		yield return new WaitForEndOfFrame();
		yield return new WaitForEndOfFrame();
		yield return new WaitForEndOfFrame();
		yield return new WaitForEndOfFrame();

		EventCompletionSeriesData seriesData = masterDataManager.Instance.userCompletionData.GetSeriesData();

		m_paramList.Clear();

		foreach(EventCompletionSeriesItem seriesItem in seriesData.SeriesList) {
			Dictionary<string, object> param = new Dictionary<string, object>();

			param.Add("SeriesId", seriesItem.Id);
			param.Add("CurrentTrophy", seriesItem.CurrentTrophies.ToString("n0"));
			// With the fallback format "{0}/{1}" and an empty first argument, a maximum of 50
			// gives "/50".
			param.Add("MaxTrophy", string.Format(UIManager.LocalizeKey("BROTHER_CALL_LIST_ATTENTION_NUMS", "{0}/{1}"), string.Empty, seriesItem.MaxTrophies));
			EventCompletionRewardItem rewardItem = seriesItem.CompletionReward;
			DropItem dropItem = new DropItem((AssetData.CATEGORY)rewardItem.AssetCategoryId, rewardItem.AssetValue, rewardItem.Message, DropItem.ITEM_STATE.NONE);
			dropItem.Num = rewardItem.AssetNum;
			param.Add("DropItem", dropItem);
			Texture tex = null;
			if (m_divineTop != null) {
				tex = m_divineTop.GetSeriesBannerTexture(seriesItem.Id);
			}
			param.Add("BgTexture", tex);

			m_paramList.Add(param);
			// Added after the dictionary is stored, yet still seen by the row, since the list
			// holds the same dictionary.
			param.Add("RewardStatus", rewardItem.Status);
		}

		// At most six row objects are created; the wrap content reuses them while scrolling,
		// refilling each through UpdateSeriesListPart.
		int maxObjectCache = 6;
		int listCount = seriesData.SeriesList.Count;

		for(int i = 0; i < listCount && i < maxObjectCache; ++i) {
			GameObject newPart = UIManager.LoadCommonWidget("ListpartDivinePalaceOrdeal", null, m_wrapContent.transform, true).gameObject;
			float posY = m_wrapContent.itemSize * -i;
			newPart.transform.localPosition = new Vector3(newPart.transform.localPosition.x, posY);

			UpdateSeriesListPart(newPart, i, i);
		}

		m_wrapContent.ResetFirstTime();
		m_wrapContent.onInitializeItem = UpdateSeriesListPart;
		// Rows run downward, so indices are negative: with 10 series minIndex is -9, and
		// UpdateSeriesListPart turns realIndex -9 into 9.
		m_wrapContent.minIndex = -(listCount - 1);
		m_wrapContent.InitialSetup();

		UIManager.CloseOverlay ("Spinner");
	}

	public void UpdateSeriesListPart(GameObject gobj, int index, int realIndex) {
		realIndex = realIndex < 0 ? -realIndex : realIndex;

		if(realIndex < 0 || realIndex >= m_paramList.Count) {
			return;
		}

		Dictionary<string, object> param = m_paramList[realIndex];
		ListPartDivinePalaceOrdeal listPart = gobj.GetComponent<ListPartDivinePalaceOrdeal>();

		if(listPart != null) {
			listPart.UpdateData(param);
		}
	}

	public override void OnFinal()
	{
		// Closes the spinner in case the window ends while LoadList is still running.
		UIManager.CloseOverlay("Spinner");

		base.OnFinal();
	}
}
