/*
 * Shows the artifacts that one gacha theme can give, in a recycled scrolling list. Initialize
 * sends the list request for the theme id in the data, and CbSuccess or CbFaild answers it. On
 * success, WaitForAnimation waits until the window animation stops, then cb_ListOK starts the
 * LoadList coroutine. A spinner overlay stays up from the request until the list is built or the
 * request fails.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

public class PopupArtifactGachaAppearList : UIWindow
{
	[SerializeField] UIPanel m_scrollPanel;
	[SerializeField] UIWrapContent m_wrapContent;
	[SerializeField] GameObject m_buttonSingle;

	private List<Dictionary<string, object>> m_paramList = new List<Dictionary<string, object>>();
	private int m_gachaThemeId = 0;

	Dictionary<int, List<ArtifactGachaGetableData>> afGachaList = new Dictionary<int, List<ArtifactGachaGetableData>>();
	
	public override void Initialize(Dictionary<string, object> data, Action<Dictionary<string, object>> cb)
	{
		base.Initialize(data, cb);
		
		// A missing or zero theme id ends setup here: no request is sent, no spinner appears, and
		// the single button keeps its current state.
		m_gachaThemeId = UIUtil.GetData<int>(data, "gachaThemeId", 0);

		if (m_gachaThemeId == 0)
			return;

		if (m_buttonSingle != null)
			m_buttonSingle.SetActive(false);

		Dictionary<string, object> paramList = new Dictionary<string, object>();
		paramList.Add("ggThemeId", m_gachaThemeId);
		APIAccessParameter WWWparam = new APIAccessParameter();
		WWWparam.m_parameterDictionary = paramList;
		UIManager.ShowOverlay("Spinner", null, null);
		// データ取得準備完了.
		APIAgent.Instance.Access(APIAccessId.ID.AFGACHA_GET_ARTIFACT_LIST, this, "CbSuccess", "CbFaild", WWWparam);
	}

	private IEnumerator LoadList()
	{
		UIManager.ShowOverlay("Spinner", null, null);
		yield return new WaitForEndOfFrame();
		yield return new WaitForEndOfFrame();
		yield return new WaitForEndOfFrame();
		yield return new WaitForEndOfFrame();

		m_paramList.Clear();
		
		// This indexer throws if the theme key is absent; CbSuccess starts this path only after a
		// ContainsKey check.
		List<ArtifactGachaGetableData> list = afGachaList[m_gachaThemeId];
		if(list.Count > 0) 
		{
			for(int i=0; i<list.Count; i++)
			{
				Dictionary<string,object> param = new Dictionary<string, object>();
				param.Add("afgGetableData", list[i]);
				m_paramList.Add(param);
			}
			
			// Only six widgets are created. The wrap content reuses them while scrolling and
			// refills each one through UpdateSeriesListPart.
			int maxObjectCache = 6;
			for(int i=0; i<list.Count && i<maxObjectCache; i++)
			{
				GameObject newPart = UIManager.LoadCommonWidget("ListPartArtifactGachaAppear", m_paramList[i], m_wrapContent.transform, true).gameObject;
				float posY = m_wrapContent.itemSize * -i;
				newPart.transform.localPosition = new Vector3(newPart.transform.localPosition.x, posY, 0);
				UpdateSeriesListPart(newPart, i, i);
			}
			
			m_wrapContent.ResetFirstTime();
			m_wrapContent.onInitializeItem = UpdateSeriesListPart;
			// Items run downward, so their indices are zero or negative: with 10 items minIndex is
			// -9, and UpdateSeriesListPart maps realIndex -9 back to entry 9.
			m_wrapContent.minIndex =-(list.Count-1);
			m_wrapContent.InitialSetup();
		}
		
		UIManager.CloseOverlay("Spinner");
	}
	
	public void UpdateSeriesListPart(GameObject gobj, int index, int realIndex)
	{
		realIndex = realIndex < 0 ? -realIndex : realIndex;
		
		if (realIndex >= 0 && realIndex < m_paramList.Count)
		{
			Dictionary<string, object> param = m_paramList[realIndex];
			
			ListPartArtifactGachaAppear part = gobj.GetComponent<ListPartArtifactGachaAppear>();
			if (part != null)
				part.UpdateData(param);
		}
	}

	public override void OnFinal()
	{
		base.OnFinal();
	}

	private void CbSuccess()
	{
		afGachaList = null;
		afGachaList = Singleton<ArtifactManager>.Instance.GetArtifactGachaGetableDatas();
		
		
		if(afGachaList != null)
		{
			if (m_buttonSingle != null)
				m_buttonSingle.SetActive(true);

			if(afGachaList.ContainsKey(m_gachaThemeId))
			{
				// If the theme has no entry, only the spinner is closed and the list stays empty.
				StartCoroutine(WaitForAnimation());
			}
			else
			{
				UIManager.CloseOverlay("Spinner");
			}
		}

	}

	private IEnumerator WaitForAnimation()
	{
		yield return new WaitForEndOfFrame();
		yield return new WaitForEndOfFrame();

		while (IsAnimationPlaying())
		{
			yield return new WaitForEndOfFrame();
		}
		
		cb_ListOK();

		yield break;
	}

	private void cb_ListOK()
	{
		SetPanelDepthByParent(m_scrollPanel, 1);
		StartCoroutine(LoadList());
	}

	private void CbFaild()
	{
		UIManager.CloseOverlay("Spinner");
		Hide();
	}

	public override void Hide()
	{
		// Closing the spinner here covers every exit path, including CbFaild, which closes it once
		// more before calling Hide.
		UIManager.CloseOverlay("Spinner");
		base.Hide();
	}
}
