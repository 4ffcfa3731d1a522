/*
 * Lists prize exchanges in a scroll view split into a normal tab and an event tab. Initialize
 * prepares the view and requests EXCHANGE_TOP; TopAPISuccess then builds the rows for the current
 * tab from masterDataManager's exchangeData. It then scrolls toward the exchange type given as
 * useAutoExchangeType. Entries are grouped per exchange type, filtered by status and tab, ordered
 * by priority and passed to ScrollViewSystem. m_isLock is held during each request and blocks
 * closing. ModalPrizeExchangeSubList polls that lock through IsLock after it asks this list to
 * reload with ChildCallTopReload.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 景品交換一覧
/// </summary>
public class ModalPrizeExchangeList : UIWindow
{
	private enum SortPriority
	{
		ELEMENTAL_COIN = 1,
		LOGIN_COIN,
		ARENA_COIN,
		EXCHANGE_MONSTER
	}

	/// <summary>
	/// These values match ExchangeListData.tabType, which SetObjects compares with (int)m_tabType.
	/// </summary>
	private enum TabType
	{
		NORMAL = 1,
		EVENT
	}

	[SerializeField] private UIWrapContent m_WrapContent;

	[SerializeField] private ScrollViewSystem m_viewSystem;

	[SerializeField] private GameObject m_normalTabBtn;

	[SerializeField] private GameObject m_eventTabBtn;

	//-----------------------------------------

	private bool m_isLock = false;

	private bool m_ListLock = false;

	private TabType m_tabType = TabType.NORMAL;

	/// <summary>
	/// Target scroll y computed by CalcAutoScrollPos; SetAutoScloll moves only when this is
	/// positive.
	/// </summary>
	private float m_autoScrollPos = 0.0f;

	/// <summary>
	/// Exchange type to scroll to, read from useAutoExchangeType; 0 turns auto scrolling off.
	/// </summary>
	private int m_useAutoScrollExchangeType = 0;

	//-----------------------------------------
	//プロパティ
	//-----------------------------------------
	public bool IsLock
	{
		get
		{
			return m_isLock;
		}
	}

	public bool ListLock { set { m_ListLock = value; } get { return m_ListLock; } }

	public override void Initialize(System.Collections.Generic.Dictionary<string, object> data, System.Action<System.Collections.Generic.Dictionary<string, object>> cb)
	{
		base.Initialize(data, cb);

		m_isLock = false;

		if (m_viewSystem == null || !m_viewSystem.Init())
		{
			Hide();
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

		m_tabType = TabType.NORMAL;
		m_useAutoScrollExchangeType = UIUtil.GetData<int>(data, "useAutoExchangeType", 0);
		m_autoScrollPos = 0;

		// Held until TopAPISuccess or TopAPIFail runs, so back and Hide are ignored while the
		// request is running.
		m_isLock = true;

		//景品交換のTOPを取得
		APIAgent.Instance.Access(APIAccessId.ID.EXCHANGE_TOP,
								 this, "TopAPISuccess", "TopAPIFail");
	}

	/// <summary>
	/// API成功
	/// </summary>
	private void TopAPISuccess()
	{
		m_isLock = false;

		SetObjects(m_tabType);

		SetAutoScloll();
	}

	/// <summary>
	/// API失敗
	/// </summary>
	private void TopAPIFail()
	{
		// The lock is cleared before Hide, because Hide returns early while locked.
		m_isLock = false;
		//閉じる
		Hide();
	}

	/// <summary>
	/// オブジェクトのリストを取得
	/// </summary>
	private void SetObjects(TabType tabtype = TabType.NORMAL)
	{
		ExchangeData exchangeData = masterDataManager.Instance.exchangeData;

		if (exchangeData == null)
		{
			//閉じる
			Hide();
			return;
		}

		m_tabType = tabtype;

		//タブボタンの位置
		UIUtil.SetActive(m_normalTabBtn, m_tabType != TabType.NORMAL);
		// The button for the selected tab is hidden and the other is shown, so only the tab to
		// switch to can be tapped.
		UIUtil.SetActive(m_eventTabBtn, m_tabType != TabType.EVENT);

		//-----------------------------------------

		List<List<Dictionary<string, object>>> addList = new List<List<Dictionary<string, object>>>();

		//通常景品交換
		foreach (int exchangeType in exchangeData.exchangeList.Keys)
		{
			List<ExchangeListData> exchangeListData = exchangeData.exchangeList[exchangeType];

			if (exchangeListData == null)
			{
				continue;
			}

			List<Dictionary<string, object>> childList = new List<Dictionary<string, object>>();

			foreach (ExchangeListData listData in exchangeListData)
			{
				// Only entries whose status equals CHANGED and whose tabType matches the current
				// tab are listed; each param also carries this modal as listModal.
				if (listData.status != (int)ExchangeListData.ExchangeStatus.CHANGED)
				{
					continue;
				}

				if (listData.tabType != (int)m_tabType) continue;

				Dictionary<string, object> param = new Dictionary<string, object>();
				param.Add("priority", listData.Priority);
				param.Add("type", exchangeType);
				param.Add("exchangeId", listData.assetExchangeId);
				param.Add("itemID", exchangeData.GetExchangeItemId((ExchangeData.EXCHANGE_TYPE)exchangeType, listData.assetExchangeId));
				param.Add("exChangeData", listData);
				param.Add("listModal", this);

				childList.Add(param);
			}

			// An exchange type with no matching entries adds no group, so addList can end up
			// empty.
			if (childList.Count > 0)
			{
				addList.Add(childList);
			}
		}

		//優先度に基づいてソート
		addList.Sort((_a, _b) =>
		 {
			 // Groups are sorted by their first entry's priority, highest first. For priorities 3
			 // and 5, comparing (3, 5) returns 5 − 3 = 2, which puts 5 ahead.
			 int _aPriority = (int)_a[0]["priority"];
			 int _bPriority = (int)_b[0]["priority"];

			 return (_bPriority - _aPriority);
		 });

		// isFirst makes the first group replace the view's data through SetData and later groups
		// append, so a tab switch rebuilds from a fresh list.
		bool isFirst = true;
		foreach (List<Dictionary<string, object>> child in addList)
		{
			SetViewSystem(child, isFirst);
			isFirst = false;
		}

		// 描画がないケースは0個目を非表示
		if (addList.Count == 0)
		{
			// With no groups, SetData never runs, so the rows left from the previous build are
			// hidden instead.
			for (int i = 0; i < m_viewSystem.ObjectList.Count; ++i)
			{
				if (m_viewSystem.ObjectList[i] != null && m_viewSystem.ObjectList[i].MyGameObject != null)
				{
					UIUtil.SetActive(m_viewSystem.ObjectList[i].MyGameObject, false);
				}
			}
		}

		// 初期座標を判定
		CalcAutoScrollPos(addList);
	}

	/// <summary>
	/// 自動スクロールの処理
	/// </summary>
	private void SetAutoScloll()
	{
		if (m_autoScrollPos > 0)
		{
			Vector3 pos = m_viewSystem.ScrollView.transform.localPosition;
			pos.y = m_autoScrollPos;
			// Moves the scroll view's local y to the computed position over 0.5 seconds, then
			// calls EndAutoScloll, which has an empty body.
			m_viewSystem.MoveToPositionSmooth(pos, 0.5f, () => { EndAutoScloll(); }, iTween.EaseType.easeOutSine);
		}
		else
		{
			EndAutoScloll();
		}
	}

	/// <summary>
	/// オートスクロール終了
	/// </summary>
	public void EndAutoScloll()
	{
	}

	private void CalcAutoScrollPos(List<List<Dictionary<string, object>>> _paramList)
	{
		if (m_useAutoScrollExchangeType == 0)
		{
			return;
		}

		int _index = 0;
		float _pos = 0.0f;
		float _h = 0.0f;
		float _port = 0.0f;
		float _targetH = 0.0f;

		// _h adds up row heights in ObjectList order, one row per entry of each group. _pos takes
		// the running height where the first group of the wanted type starts, and _targetH takes
		// that group's first row height.
		foreach (List<Dictionary<string, object>> _list in _paramList)
		{
			// 目的の交換
			if ((int)_list[0]["type"] == m_useAutoScrollExchangeType && _pos == 0.0f)
			{
				_pos = _h;
				_targetH = m_viewSystem.ObjectList[_index].MyGameObject.GetComponent<UIWidget>().height;
			}

			// 確認した高さを保存
			for (int ii = 0; ii < _list.Count; ++ii)
			{
				_h += m_viewSystem.ObjectList[_index].MyGameObject.GetComponent<UIWidget>().height;
				++_index;
			}
		}

		// スクロールビューの幅
		_port = m_viewSystem.ScrollView.panel.height;

		// ターゲットの位置が画面内に収まる場合はスクロールしない
		if (_pos + _port > _h)
		{
			// If the target start plus the viewport goes past the total height, _pos is clamped to
			// _h − _port; half the viewport and half the target row are then subtracted. Example:
			// _h 800, _pos 300, _port 400, _targetH 100 gives 700, which is not over 800, so the
			// result is 300 − 200 − 50 = 50.
			_pos = _h - _port;
		}

		// ターゲットが所属するリストの最後に持っていく
		_pos -= (_port * 0.5f);

		// ターゲットの中央を画面中央へ持っていく
		_pos -= (_targetH * 0.5f);

		//保存+
		m_autoScrollPos = _pos;
	}

	/// <summary>
	/// ビューシステムのセット
	/// </summary>
	/// <param name="paramList">Parameter list.</param>
	private void SetViewSystem(List<Dictionary<string, object>> paramList, bool isFirst)
	{
		// The loop breaks after its first pass, so each group contributes only its first entry, as
		// a ListPartPrizeExchange row.
		for (int ii = 0; ii < paramList.Count; ++ii)
		{
			if (ii == 0)
			{
				if (isFirst)
				{
					m_viewSystem.SetData("ListPartPrizeExchange", new List<Dictionary<string, object>>() { paramList[ii] });
				}
				else
				{
					m_viewSystem.AddData("ListPartPrizeExchange", new List<Dictionary<string, object>>() { paramList[ii] });
				}
			}
			else
			{
				m_viewSystem.AddData("ListPartPrizeExchangeBtn", new List<Dictionary<string, object>>() { paramList[ii] });
			}

			break;
		}
	}

	public override void OnBack()
	{
		// Back and Hide both do nothing while a request holds m_isLock.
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

	//-----------------------------------------

	/// <summary>
	/// 通常タブ押下
	/// </summary>
	public void OnTapNormalTab()
	{
		if (m_isLock)
		{
			return;
		}
		m_isLock = false;

		// Rebuilds the normal tab and reruns the auto scroll with the position worked out during
		// that rebuild.
		SetObjects();

		SetAutoScloll();
	}

	/// <summary>
	/// イベントタブ押下
	/// </summary>
	public void OnTapEventTab()
	{
		if (m_isLock)
		{
			return;
		}
		m_isLock = false;

		SetObjects(TabType.EVENT);

		SetAutoScloll();
	}

	/// <summary>
	/// リスト親のリロード
	/// </summary>
	public void ChildCallTopReload()
	{
		// ModalPrizeExchangeSubList calls this; the sub list waits on the lock set here, through
		// IsLock, until the response arrives.
		m_isLock = true;
		APIAgent.Instance.Access(APIAccessId.ID.EXCHANGE_TOP, this, "TopAPISuccess", "TopAPIFail");
	}

}
