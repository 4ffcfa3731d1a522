/*
 * Shows the exchanges of one exchange type, given as Type in the window data, with a banner taken
 * from its first entry. Initialize prepares the scroll view and builds the rows straight from
 * masterDataManager's exchangeData, without a request. ChildCallTopReload either asks the parent
 * list modal, passed as listModal, to refetch and then waits in WaitReload until its IsLock
 * clears, or requests EXCHANGE_TOP itself when there is no parent. Both paths end in
 * TopAPISuccess, which rebuilds the rows.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 景品交換一覧サブ
/// </summary>
public class ModalPrizeExchangeSubList : UIWindow
{
	[SerializeField] private UIWrapContent m_WrapContent;

	[SerializeField] private ScrollViewSystem m_viewSystem;

	[SerializeField] private UITexture m_titleImage;

	//-----------------------------------------

	private bool m_isLock = false;

	private bool m_ListLock = false;

	/// <summary>
	/// Exchange type read from Type; defaults to -1 when absent.
	/// </summary>
	private int m_exchangeType;

	/// <summary>
	/// Parent list modal, or null when opened without one; WaitReload uses it to decide how to
	/// refresh.
	/// </summary>
	private ModalPrizeExchangeList m_listModal = null;

	//-----------------------------------------
	//プロパティ
	//-----------------------------------------
	public bool ListLock { set { m_ListLock = value; } get { return m_ListLock; } }

	public override void Initialize(System.Collections.Generic.Dictionary<string, object> data, System.Action<System.Collections.Generic.Dictionary<string, object>> cb)
	{
		base.Initialize(data, cb);

		m_isLock = false;

		if (m_viewSystem == null || !m_viewSystem.Init())
		{
			Hide();
			return;
		}

		if (m_viewSystem.ScrollView != null)
		{
			SetPanelDepthByParent(m_viewSystem.ScrollView.panel, 1);
		}

		if (m_viewSystem.BarContainerPanel != null)
		{
			SetPanelDepthByParent(m_viewSystem.BarContainerPanel, 1);
		}

		//-----------------------------------------
		m_exchangeType = this.GetData<int>("Type", -1);

		m_listModal = this.GetData<ModalPrizeExchangeList>("listModal", null);

		SetObjects();
	}

	/// <summary>
	/// オブジェクトのリストを取得
	/// </summary>
	private void SetObjects()
	{
		ExchangeData exchangeData = masterDataManager.Instance.exchangeData;

		if (exchangeData == null)
		{
			//閉じる
			Hide();
			return;
		}

		List<List<Dictionary<string, object>>> addList = new List<List<Dictionary<string, object>>>();

		//通常景品交換

		if (exchangeData.exchangeList.ContainsKey(m_exchangeType))
		{
			List<ExchangeListData> exchangeListData = exchangeData.exchangeList[m_exchangeType];

			if (exchangeListData == null)
			{
				return;
			}

			if (exchangeListData.Count > 0)
			{
				m_titleImage.gameObject.SetActive(true);
				// The banner texture name is built from the first entry's ImageId padded to three
				// digits; an ImageId of 7 gives ExchangeBanner_007.
				AssetManager.Exchange.SetTexture(m_titleImage, "ExchangeBanner_" + exchangeListData[0].ImageId.ToString("D3"));
			}

			List<Dictionary<string, object>> childList = new List<Dictionary<string, object>>();

			foreach (ExchangeListData listData in exchangeListData)
			{
				// Unlike the parent list, entries are not filtered by tab, only by status, and
				// IsSubList marks the rows built here.
				if (listData.status != (int)ExchangeListData.ExchangeStatus.CHANGED)
				{
					continue;
				}

				Dictionary<string, object> param = new Dictionary<string, object>();
				param.Add("type", m_exchangeType);
				param.Add("exchangeId", listData.assetExchangeId);
				param.Add("itemID", exchangeData.GetExchangeItemId((ExchangeData.EXCHANGE_TYPE)m_exchangeType, listData.assetExchangeId));
				param.Add("exChangeData", listData);

				param.Add("listModalSub", this);
				param.Add("IsSubList", true);

				childList.Add(param);
			}

			if (childList.Count > 0)
			{
				addList.Add(childList);
			}
		}

		// addList holds at most one group in this method.
		foreach (List<Dictionary<string, object>> child in addList)
		{
			SetViewSystem(child);
		}
	}

	/// <summary>
	/// ビューシステムのセット
	/// </summary>
	/// <param name="paramList">Parameter list.</param>
	private void SetViewSystem(List<Dictionary<string, object>> paramList)
	{
		for (int ii = 0; ii < paramList.Count; ++ii)
		{
			// The first entry replaces the view's data and the rest are appended, so every listed
			// entry appears as a button row.
			if (ii == 0)
			{
				m_viewSystem.SetData("ListPartPrizeExchangeBtn", new List<Dictionary<string, object>>() { paramList[ii] });
			}
			else
			{
				m_viewSystem.AddData("ListPartPrizeExchangeBtn", new List<Dictionary<string, object>>() { paramList[ii] });
			}
		}
	}

	public override void OnBack()
	{
		if (m_isLock)
		{
			return;
		}

		//閉じる
		Hide();
	}

	public override void Hide()
	{
		if (m_isLock)
		{
			return;
		}

		base.Hide();
	}

	/// <summary>
	/// リストリロード
	/// </summary>
	public void ChildCallTopReload()
	{
		// The lock blocks back and Hide until TopAPISuccess or TopAPIFail clears it.
		m_isLock = true;

		//親リストの更新
		if (m_listModal != null)
		{
			m_listModal.ChildCallTopReload();
		}

		StartCoroutine(WaitReload());
	}

	/// <summary>
	/// リストの更新を待つ
	/// </summary>
	/// <returns>The reload.</returns>
	private IEnumerator WaitReload()
	{
		//リスト親が存在しない場合は単体で描画更新
		if (m_listModal == null)
		{
			// Without a parent, this window's own TopAPISuccess and TopAPIFail are the callbacks,
			// passed by name.
			APIAgent.Instance.Access(APIAccessId.ID.EXCHANGE_TOP, this, "TopAPISuccess", "TopAPIFail");
			yield break;
		}

		//1F待つ
		yield return new WaitForEndOfFrame();

		//リスト親がロック中ならば更新を待つ
		while (m_listModal.IsLock)
		{
			// Polled once per frame. The parent clears IsLock in both its success and failure
			// callbacks, so either outcome ends the wait and the rows are rebuilt from
			// exchangeData.
			yield return new WaitForEndOfFrame();
		}

		//更新後にセットし直し
		TopAPISuccess();
	}

	/// <summary>
	/// API成功
	/// </summary>
	private void TopAPISuccess()
	{
		m_isLock = false;

		SetObjects();
	}

	/// <summary>
	/// API失敗
	/// </summary>
	private void TopAPIFail()
	{
		// Cleared before Hide, because Hide does nothing while locked.
		m_isLock = false;
		//閉じる
		Hide();
	}

}
