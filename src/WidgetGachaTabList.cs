/*
 * Builds a horizontally scrolling, center-snapping list of gacha header tabs and reports the
 * settled tab to the owning ScreenGachaTop. Initialize creates one ListPartGachaTab per header,
 * plus an extra pack tab, then a page indicator and a small state machine whose SELECT_TAB state
 * centers the requested tab. When UICenterOnChild centers a tab, OnCenterTab records it, tints the
 * tabs and arms a timer. Update's CenterTabEventCheck then waits until the list has been left
 * undragged for CenterTabEventInterval before selecting that tab, confirming its new flag with the
 * server and optionally locking the other tabs. Update also refreshes the remaining-time label,
 * logo depths and the NONE/TAB_LOCK switch that follows ScreenGachaTop.IsBtnLock.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class WidgetGachaTabList : UICommonWidget
{
	/// <summary>
	/// Number of tabs the indicator frame fits at its authored width; each extra tab widens it by
	/// IndicatorAdjustWidth, e.g. 7 tabs with the default 25 add 50.
	/// </summary>
	private const int kIndicatorWidthCount = 5;
	/// <summary>
	/// Seconds between remaining-time label refreshes in RemainingTimeUpDate.
	/// </summary>
	private const float kUpdateInterval = 1.0f;

	[Header("#=#=# Setting Param.")]
	[SerializeField] private float CenterTabEventInterval;
	[SerializeField] private int IndicatorAdjustWidth = 25;

	[SerializeField] [Header("#=#=# TabListObject")] private UIScrollView m_mainScrollView;
	[SerializeField] private Transform m_mainScrollTransform;
	[SerializeField] private UIDragScrollView m_dragView;
	[SerializeField] private UIPanel m_arrowPanel;
	[SerializeField] private HoldPressBtn m_leftHoldPressBtn;
	[SerializeField] private HoldPressBtn m_rightHoldPressBtn;
	[SerializeField] private UIPanel m_framePanel;
	[SerializeField] private UIWrapContent m_wrapContents;
	[SerializeField] private UICenterOnChild m_centerOnChild;

	[SerializeField] private GameObject m_IndicatorParent;
	[SerializeField] private UISprite m_indicatorFlame;

	[SerializeField] private GameObject m_frameEffectGo;

	[SerializeField] private GameObject m_TimeParent;
	[SerializeField] private UILabel   m_timeText;

	[SerializeField] private GameObject m_eventBarrier;

	[SerializeField] private GameObject m_LockObj;

	/// <summary>
	/// True until the first centered tab has been reported, letting that first report skip the
	/// CenterTabEventInterval wait.
	/// </summary>
	private bool m_isFirstView;
	/// <summary>
	/// Armed by OnCenterTab, advanced by CenterTabEventCheck, and disarmed by dragging or by the
	/// arrow events.
	/// </summary>
	private bool m_centerTabEventStart;
	private float m_centerTabEventCount;
	private bool m_isTabChangeWait;
	// 連続でイベントを呼ばないようにするためのもの

	private readonly DelegateStateMachine<GachaTabState> stateMachine = new DelegateStateMachine<GachaTabState>();
	/// <summary>
	/// SELECT_TAB centers the initial tab, NONE idles and watches the button lock, TAB_ANIM tweens
	/// the list through one full lap, and TAB_LOCK disables scrolling while
	/// ScreenGachaTop.IsBtnLock is set.
	/// </summary>
	enum GachaTabState
	{
		NONE,
		SELECT_TAB,
		TAB_ANIM,
		TAB_LOCK
	}

	/// <summary>
	/// Tabs in creation order; an index here is also the tab's page index in PartyIndicator.
	/// </summary>
	List<ListPartGachaTab> m_listPartGachaTabList = new List<ListPartGachaTab>();
	/// <summary>
	/// Tab last accepted by OnCenterTab; while it is null the arrow handlers and the countdown do
	/// nothing.
	/// </summary>
	ListPartGachaTab m_centerObj;
	PageIndicator PartyIndicator = null;

	/// <summary>
	/// Starts at kUpdateInterval so the label is refreshed on the first eligible frame rather than
	/// a second later.
	/// </summary>
	private float m_delta      = 1.0f;
	/// <summary>
	/// Cleared once the centered tab's end time has passed or lies beyond the display limit;
	/// OnCenterTab sets it again for the new tab.
	/// </summary>
	private bool  m_needCountDown = true;


	private GachaData               GachaData         { get { return masterDataManager.Instance.gachaData; } }
	private ScreenGachaTop          ScreenGachaTop    { get { return UIUtil.GetData<ScreenGachaTop>(m_data, "ScreenGachaTop"); } }
	/// <summary>
	/// Defaults to -1, which TabChange treats as no requested header and centers the first tab.
	/// </summary>
	private int                     SelectGachaHeaderId     { get { return UIUtil.GetData<int>(m_data, "SelectGachaHeaderId", -1); } }
	private bool					IsTabLock         { get { return UIUtil.GetData<bool>(m_data, "IsTabLock", false);       } }
	private bool					IsForceStarterSet { get { return UIUtil.GetData<bool>(m_data, "IsForceStarterSet", false);       } }

	/// <summary>
	/// 作成してイベントを登録し
	/// </summary>
	public override void Initialize(Dictionary<string, object> data, Action<Dictionary<string, object>> cb)
	{
		// 親処理を呼ぶ
		base.Initialize( data, cb );

		// Lets the first centered tab be reported without waiting out CenterTabEventInterval.
		m_isFirstView = true;
		// Panels are layered by depth: scroll list 1, frame 2, indicator 3, tab new-badge panels
		// 5, arrows 6.
		SetPanelDepthByParent(m_mainScrollView.GetComponent<UIPanel>(), 1);
		SetPanelDepthByParent(m_framePanel, 2);
		SetPanelDepthByParent(m_arrowPanel, 6);

		// A held arrow keeps stepping through tabs; OnLeftArrow and OnRightArrow skip plain taps
		// while a hold is active.
		m_leftHoldPressBtn.SetActionHoldPress( OnLeftHoldPress );
		m_rightHoldPressBtn.SetActionHoldPress( OnRightHoldPress );

		// 初期化処理
		CreateTabList();
		// Must follow CreateTabList because the indicator's page count is the number of tabs
		// created.
		CreateIndicator();

		// Runs last because entering SELECT_TAB starts TabChange, which needs both the tabs and
		// PartyIndicator.
		SettingStateMachine();

	}

	/// <summary>
	/// 更新処理
	/// </summary>
	void Update()
	{
		CenterTabEventCheck();

		// Hides the frame effect and lock overlay every frame the list is dragged; only
		// OnCenterTab shows them again.
		FrameEffectControll();
		HeaderDepthChange();

		RemainingTimeUpDate();
		stateMachine.Update();
	}

	/// <summary>
	/// Tab作成
	/// </summary>
	void CreateTabList()
	{
		List<GachaHeader> gachaHeaderList = new List<GachaHeader>();
		// Starts with every master header, whatever its type; ticket headers are filtered out
		// below when the user holds no usable ticket.
		foreach (int headerId in GachaData.gachaHeader.Keys)
		{
			gachaHeaderList.Add(GachaData.gachaHeader[headerId]);
		}

		// GachaHeaderにないが表示するTableを作る
		if
		(
			masterDataManager. Instance. shopData. shopMonsterPackUserDataArray != null && masterDataManager. Instance. shopData. shopMonsterPackUserDataArray. Length > 0
		)
		{
			// Extra pack tab, added only when the user has shop monster packs; only its type and
			// banner path are set.
			GachaHeader gachaHeaderPack = new GachaHeader();
			gachaHeaderPack.HeaderType = GachaHeader.HEADER_TYPE.PACK;
			gachaHeaderPack.BannerPath = "Bnr_Partyset_Header_01";
			gachaHeaderList.Add(gachaHeaderPack);
		}

		// Orders by NewFlg descending, then Priority descending; e.g. headers (NewFlg 0, Priority
		// 9) and (NewFlg 1, Priority 2) put the second one first.
		gachaHeaderList.Sort( (a,b) =>
			{
				int sortValue = b.NewFlg - a.NewFlg;
				if( sortValue != 0 ) return sortValue;
				return b.Priority - a.Priority;
			}
		);

		// Evaluated once for the whole list rather than per header.
		bool ticketCheck = TicketCheck();
		for (int i = 0; i < gachaHeaderList.Count; i++)
		{
			// チケットのとき所持していない場合は表示しない
			if (gachaHeaderList[i].HeaderType == GachaHeader.HEADER_TYPE.TICKET && !ticketCheck)
				continue;

			Dictionary<string, object> param = new Dictionary<string, object>();
			param.Add("WidgetGachaTabList", this);
			param.Add("GachaHeader", gachaHeaderList[i]);
			param.Add("MainScrollTransform", m_mainScrollTransform);
			param.Add("WrapContentsItemSize", m_wrapContents.itemSize);

			var obj = (ListPartGachaTab)UIManager.LoadCommonWidget("ListPartGachaTab", param);
			NGUITools.AddChildWithoutInstantiate(m_wrapContents.gameObject, obj.gameObject);
			SetPanelDepthByParent(obj.TabNewPanel, 5);

			// Initial left-to-right placement at itemSize spacing before
			// m_wrapContents.InitialSetup runs over all the added children.
			float posX = m_wrapContents.itemSize * i;
			obj.transform.localPosition = new Vector3(posX, obj.transform.localPosition.y, 0.0f);

			m_listPartGachaTabList.Add(obj);
		}

		m_wrapContents.InitialSetup();

		// From here on UICenterOnChild hands each centered tab to OnCenterTab.
		m_centerOnChild.onCenter = OnCenterTab;
	}

	//入手が可能なガシャがあるかどうかチェックする
	bool TicketCheck()
	{
		// Returns true at the first gacha list whose header exists, is of TICKET type, has
		// visibility not equal to true and whose PriceType item the user holds a nonzero count of;
		// lists with an unknown header id are skipped.
		List<System.Collections.Generic.KeyValuePair<int,GachaList>> gachaList = new List<System.Collections.Generic.KeyValuePair<int,GachaList>>(masterDataManager.Instance.gachaData.gachaLists);

		foreach(System.Collections.Generic.KeyValuePair<int,GachaList> targetGacha in gachaList)
		{
			//ガシャヘッダをチェックしてチケットガシャだったらチケットの所持数をみる
			if(!masterDataManager.Instance.gachaData.gachaHeader.ContainsKey(targetGacha.Value.GachaHeaderId)) continue;
			GachaHeader header = masterDataManager.Instance.gachaData.gachaHeader[targetGacha.Value.GachaHeaderId];
			if(header.HeaderType == GachaHeader.HEADER_TYPE.TICKET)
			{
				if(!(targetGacha.Value.visibility == true))
				{
					if(masterDataManager.Instance.userDataInfo.GetItemCount(targetGacha.Value.PriceType) != 0)
					{
						return true;
					}
				}
			}
		}
		// Also reached when there are no gacha lists at all.
		return false;
	}


	void CreateIndicator()
	{
		UIBase obj = UIManager.LoadCommonWidget("PartyIndicator");

		this.PartyIndicator = obj.GetComponent<PageIndicator>();
		this.PartyIndicator.IndicatorType = PageIndicator.INDICATOR_TYPE.GACHA_TAB;
		// One indicator page per tab that was actually created.
		this.PartyIndicator.BuildIndicator(m_listPartGachaTabList.Count, 6, true);

		UIUtil.RecursiveLayerChange(obj.gameObject.transform, UIManager.LayerNoBlur); 

		SetPanelDepthByParent(obj.gameObject.GetComponent<UIPanel>(), 3);

		NGUITools.AddChildWithoutInstantiate(m_IndicatorParent, obj.gameObject);

		if (m_listPartGachaTabList.Count > kIndicatorWidthCount)
		{
			m_indicatorFlame.width += (m_listPartGachaTabList.Count - kIndicatorWidthCount) * IndicatorAdjustWidth;
		}
	}

	void SettingStateMachine()
	{
		// NONE has only an update action, polling the button lock.
		stateMachine.Add(GachaTabState.NONE, null, NoneUpdateAct(), null);

		stateMachine.Add(GachaTabState.SELECT_TAB, SelectTabEnterAct());
		stateMachine.Add(GachaTabState.TAB_ANIM, TabAnimEnterAct());

		// Scrolling is disabled on entering TAB_LOCK and restored by the exit action when
		// TabLockUpdateAct moves back to NONE.
		stateMachine.Add(
			GachaTabState.TAB_LOCK,
			() =>
			{
				// ロック中はスクロールを無効にする
				m_mainScrollView.enabled = false;
			},
			TabLockUpdateAct(),
			() =>
			{
				m_mainScrollView.enabled = true;
			});

		// Entering SELECT_TAB starts TabChange; the first OnCenterTab that follows only moves the
		// machine to NONE.
		stateMachine.SetState(GachaTabState.SELECT_TAB);
	}

	/// <summary>
	/// 選択するタブをセンターに移動する。
	/// </summary>
	IEnumerator TabChange(int selectGachaHeaderId)
	{
		//ここでガチャタブのセットアップが終わるのを待つ
		yield return new WaitForEndOfFrame();
		Debug.Log("#=#=# selectGachaHeaderId = " + selectGachaHeaderId);

		// IsForceStarterSet wins and centers the first PACK tab; otherwise a negative id centers
		// index 0, and any other id centers the tab with that header id, e.g. ids [12, 7, 30] with
		// id 30 center index 2. If no tab matches, index 0 is used, and with no tabs nothing is
		// centered.
		if(IsForceStarterSet)
		{
			for (int listIndex = 0; listIndex < m_listPartGachaTabList.Count; listIndex++)
			{
				if (m_listPartGachaTabList[listIndex].GachaHeader.HeaderType == GachaHeader.HEADER_TYPE.PACK)
				{
					m_centerOnChild.CenterOn(m_listPartGachaTabList[listIndex].transform);
					PartyIndicator.UpdateIndicator(listIndex, true);
					yield break;
				}
			}
			//表示できるものがなければ0に設定
			if (m_listPartGachaTabList != null && m_listPartGachaTabList.Count > 0)
			{
				m_centerOnChild.CenterOn(m_listPartGachaTabList[0].transform);
				PartyIndicator.UpdateIndicator(0, true);
			}
		}
		//HeaderID指定なし
		else if (selectGachaHeaderId < 0 && m_listPartGachaTabList.Count > 0)
		{
			m_centerOnChild.CenterOn(m_listPartGachaTabList[0].transform);
			PartyIndicator.UpdateIndicator(0, true);
		}
		else
		{
			for (int listIndex = 0; listIndex < m_listPartGachaTabList.Count; listIndex++)
			{
				if (m_listPartGachaTabList[listIndex].GachaHeader.GachaHeaderId == selectGachaHeaderId)
				{
					m_centerOnChild.CenterOn(m_listPartGachaTabList[listIndex].transform);
					PartyIndicator.UpdateIndicator(listIndex, true);
					yield break;
				}
			}
			//表示できるものがなければ0に設定
			if (m_listPartGachaTabList != null && m_listPartGachaTabList.Count > 0)
			{
				m_centerOnChild.CenterOn(m_listPartGachaTabList[0].transform);
				PartyIndicator.UpdateIndicator(0, true);
			}
		}
	}

	/// <summary>
	/// ガシャタブがセンターに来た時に呼ばれます
	/// </summary>
	/// <param name="centerObj">Center object.</param>
	public void OnCenterTab(GameObject centerObj)
	{
		// Null centers are ignored.
		if(centerObj == null) return;

		// This first center after SELECT_TAB sets no m_centerObj and arms no timer.
		if(stateMachine.CurrentState == GachaTabState.SELECT_TAB)
		{
			stateMachine.SetState(GachaTabState.NONE);
			return;
		}

		//タブが切り替わったらフレームエフェクトを元に戻す
		UIUtil.SetActive(m_frameEffectGo, true);

		//ガチャアイコン
		ListPartGachaTab tab = centerObj.GetComponent<ListPartGachaTab>();

		// For an artifact tab the user lacks the rank for, the lock overlay replaces the frame
		// effect; this runs even when the same tab is re-centered.
		if (DenyShortageRank(tab))
		{
			UIUtil.SetActive(m_LockObj, true);
			UIUtil.SetActive(m_frameEffectGo, false);
		}
		else
		{
			UIUtil.SetActive(m_LockObj, false);
		}

		//連続でこの関数が呼び出されるのを防ぐ
		if (m_isTabChangeWait == false && m_centerObj != null && m_centerObj.gameObject == centerObj)
		{
			// 同じタブの場合は何もしない
			Debug.Log("#=#=# m_centerObj = " + m_centerObj);
			return;
		}

		// A tab change is now pending: m_eventBarrier stays active until CenterTabEventCheck
		// reports the tab, and the countdown restarts for it.
		UIUtil.SetActive(m_eventBarrier, true);

		m_isTabChangeWait = true;
		m_needCountDown = true;
		m_centerTabEventStart = true;
		m_centerTabEventCount = 0.0f;
		m_centerObj = centerObj.GetComponent<ListPartGachaTab>();

		// Tabs are matched by header id; the centered one moves the indicator and keeps full
		// colour unless DenyShortageRank dims it, and every other tab is dimmed grey.
		for (int i = 0; i < m_listPartGachaTabList.Count; i++)
		{
			if (m_listPartGachaTabList[i].GachaHeader.GachaHeaderId == m_centerObj.GachaHeader.GachaHeaderId)
			{
				//インジケーターの変更
				PartyIndicator.UpdateIndicator(i, true);
				if (DenyShortageRank(m_centerObj.GetComponent<ListPartGachaTab>()))
				{
					UIUtil.AllChildColorChange(m_listPartGachaTabList[i].gameObject, new Color32(0x8C, 0x8C, 0x8C, 0xFF));
				}
				else
				{
					UIUtil.AllChildColorChange(m_centerObj.gameObject, new Color32(0xFF, 0xFF, 0xFF, 0xFF));
				}
			}
			else
			{
				UIUtil.AllChildColorChange(m_listPartGachaTabList[i].gameObject, new Color32(0x8C, 0x8C, 0x8C, 0xFF));
			}
		}
	}

	/// <summary>
	/// mainScrollViewが止まったタイミングで処理を進める()
	/// </summary>
	private void CenterTabEventCheck()
	{
		// ドラッグ中は止める
		if (m_mainScrollView.isDragging)
		{
			// Dragging disarms the pending report, so only a new OnCenterTab can start the wait
			// again.
			m_centerTabEventStart = false;
			m_centerTabEventCount = 0.0f;
			return;
		}
		if (m_centerTabEventStart)
		{
			m_centerTabEventCount += Time.deltaTime;
			// Fires on the first undragged frame once the accumulated time reaches the interval,
			// e.g. 0.5 s at 60 fps is about 30 frames, or at once on the first view.
			if (m_centerTabEventCount >= CenterTabEventInterval || m_isFirstView)
			{
				UIUtil.SetActive(m_eventBarrier, false);

				m_isTabChangeWait = false;
				m_isFirstView = false;
				m_centerTabEventStart = false;
				m_centerTabEventCount = 0.0f;

				// 青いマークがあるときサーバーに信号を送る
				if (m_centerObj.GachaHeader.NewFlg == 1)
				{
					// Only headers with NewFlg 1 are confirmed; SuccessHeaderComfirm then clears
					// that flag so later selections send no request.
					RequestHeaderComfirm(m_centerObj.GachaHeader.GachaHeaderId, m_centerObj.GachaHeader.ThemeId);
				}

				// 選択したタブを反映する
				ScreenGachaTop.SelectGachaTab(m_centerObj.GachaHeader.GachaHeaderId, false, m_centerObj.GachaHeader.HeaderType == GachaHeader.HEADER_TYPE.PACK);

				// 右と左ボタンが押せなくする処理
				if(IsTabLock)
				{
					// TabLock hides every other tab, the indicator and the arrows, and nothing in
					// this class shows them again.
					TabLock( m_centerObj.GachaHeader.GachaHeaderId );
				}
			}
		}
	}

	private System.Action SelectTabEnterAct()
	{
		return () =>
		{
			StartCoroutine(TabChange(SelectGachaHeaderId));
		};
	}

	private System.Action TabAnimEnterAct()
	{
		return () =>
		{
			Hashtable args = new Hashtable();
			args.Add("from", m_mainScrollView.transform.localPosition.x);
			// Target is one full lap: current x plus itemSize times child count, e.g. itemSize 300
			// with 5 tabs moves 1500 units over one second.
			args.Add("to", m_mainScrollView.transform.localPosition.x + m_wrapContents.itemSize * m_wrapContents.transform.childCount);
			args.Add("time", 1.0f);
			args.Add("easeType", iTween.EaseType.easeInOutCubic);
			// iTween calls these callbacks by method name on this gameObject, so renaming
			// onUpdateTabScroll or onCompleteTabScroll silently stops them.
			args.Add("onupdate", "onUpdateTabScroll");
			args.Add("onupdatetarget", gameObject);
			args.Add("oncomplete", "onCompleteTabScroll");
			args.Add("oncompletetarget", gameObject);
			iTween.ValueTo(gameObject, args);
		};
	}

	private void onUpdateTabScroll(float value)
	{
		Vector3 position = m_mainScrollView.transform.localPosition;
		position.x = value;
		m_mainScrollView.MoveToPosition(position);
	}

	private void onCompleteTabScroll()
	{
		// Returning to NONE lets the button-lock polling resume.
		stateMachine.SetState(GachaTabState.NONE);
	}

	//ボタンがロックされたらタブロック状態へ
	private System.Action NoneUpdateAct()
	{
		return () =>
		{
			// Polled every frame while idle.
			if(ScreenGachaTop.IsBtnLock)
			{
				stateMachine.SetState(GachaTabState.TAB_LOCK);
			}
		};
	}

	//ボタンのロックが解除されたら、通常のNone状態へ
	private System.Action TabLockUpdateAct()
	{
		return () =>
		{
			if(!ScreenGachaTop.IsBtnLock)
			{
				stateMachine.SetState(GachaTabState.NONE);
			}
		};
	}

	/// <summary>
	/// 新着確認要求
	/// </summary>
	void RequestHeaderComfirm(int gachaHeaderId, int gachaThemeId)
	{
		// 通信まち
		APIAccessParameter parameter = new APIAccessParameter();
		parameter.m_gachaHeaderId = gachaHeaderId;
		parameter.m_gachaThemeId  = gachaThemeId;
		// Success and failure handlers are passed as method names, so they must keep these exact
		// names.
		APIAgent.Instance.Access(APIAccessId.ID.GACHA_REQUEST_HEADER_COMFIRM, this, "SuccessHeaderComfirm", "FailHeaderComfirm", parameter, false);
	}
	void SuccessHeaderComfirm()
	{
		// 新着情報の反映
		foreach (int headerId in GachaData.gachaHeader.Keys)
		{
			// Clears the new flag in master data only for GachaData.ConfirmHeaderId.
			if (GachaData.ConfirmHeaderId == GachaData.gachaHeader[headerId].GachaHeaderId)
			{
				GachaData.gachaHeader[headerId].NewFlg = 0;
			}
		}

		// すでに作成しているListPartGachaTabの新着フラグも消す
		foreach (ListPartGachaTab tab in m_listPartGachaTabList)
		{
			// Tab headers are cleared too so CenterTabEventCheck stops requesting for that tab;
			// the tabs are not re-sorted.
			if (GachaData.ConfirmHeaderId == tab.GachaHeader.GachaHeaderId)
			{
				tab.GachaHeader.NewFlg = 0;
			}
		}
	}
	/// <summary>
	/// Failure changes nothing, so NewFlg stays 1 and the request is sent again the next time that
	/// tab is selected.
	/// </summary>
	void FailHeaderComfirm()
	{
	}

	/// <summary>
	/// ガシャのヘッダー部分のDepthの調整
	/// </summary>
	private void HeaderDepthChange()
	{
		if (m_mainScrollView == null)
		{
			return;
		}

		if (m_listPartGachaTabList == null)
		{
			return;
		}

		foreach (ListPartGachaTab tab in m_listPartGachaTabList)
		{
			
			// Strict bounds of one item width around the center; e.g. with itemSize 300 a
			// ChildXPosition of 120 gets depth 1 while -300 gets 0.
			if (-m_wrapContents.itemSize < tab.ChildXPosition && tab.ChildXPosition < m_wrapContents.itemSize)
			{
				tab.HeaderLogoTexture.depth = 1;// 最前面に表示する
			}
			else
			{
				tab.HeaderLogoTexture.depth = 0;// 最背面に表示する
			}
		}
	}

	/// <summary>
	/// ガシャタブの見切れ部分の枠エフェクト ドラッグしているときは非アクティブに
	/// </summary>
	private void FrameEffectControll()
	{
		if (m_mainScrollView.isDragging)
		{
			UIUtil.SetActive(m_frameEffectGo, false);
			UIUtil.SetActive(m_LockObj, false);
		}
	}

	private void TabLock(int lockHeaderId)
	{
		for (int i = 0; i < m_listPartGachaTabList.Count; i++)
		{
			if (m_listPartGachaTabList[i].GachaHeader.GachaHeaderId != lockHeaderId)
			{
				// Deactivates every tab except the one with lockHeaderId.
				UIUtil.SetActive(m_listPartGachaTabList[i], false);
			}
		}

		UIUtil.SetActive(m_IndicatorParent, false);
		UIUtil.SetActive(m_arrowPanel,false);
		UIUtil.SetActive(m_indicatorFlame, false);
	}

	private void RemainingTimeUpDate()
	{
		if (m_needCountDown == false)
		{
			return;
		}

		if (m_centerObj == null)
		{
			return;
		}

		// Accumulates frame time and refreshes once per kUpdateInterval, then restarts from zero.
		m_delta += Time.deltaTime;
		if (m_delta >= kUpdateInterval)
		{
			m_delta = 0.0f;

			// A negative value means the period has ended: the text is set, the time parent is
			// hidden and the countdown stops.
			int second = UIUtil.CalcRemainingSec(m_centerObj.GachaHeader.EndDateTime);

			if (second < 0)
			{
				UIUtil.SetActive(m_TimeParent, true);

				string line1 = UIUtil.ConvertRemainingSecToStringDigital(second);
				UIUtil.SetText(m_timeText, line1);

				UIUtil.SetActive(m_TimeParent, false);

				m_needCountDown = false;
			}
			else if (IsInfinityEnd(second))
			{
				UIUtil.SetActive(m_TimeParent, false);
				m_needCountDown = false;
			}
			else
			{
				UIUtil.SetActive(m_TimeParent, true);

				string line1 = UIUtil.ConvertRemainingSecToStringDigital(second);
				UIUtil.SetText(m_timeText, line1);
			}

			// 残り時間に合わせてコンポーネントのON/OFF切り替え
			TweenColor tweenColor = m_timeText.GetComponent<TweenColor>();
			TweenScale tweenScale = m_timeText.GetComponent<TweenScale>();

			// Blinking turns on once the remaining seconds drop to GachaRemainingBlinkSeconds or
			// below, including negative values; e.g. with a threshold of 3600, 1800 seconds left
			// enables both tweens.
			if (second <= masterDataManager.Instance.gachaData.GachaRemainingBlinkSeconds)
			{
				if (tweenColor != null)
				{
					tweenColor.enabled = true;
				}
				if (tweenScale != null)
				{
					tweenScale.enabled = true;
				}
			}
			else
			{
				if (tweenColor != null)
				{
					tweenColor.enabled = false;
				}
				if (tweenScale != null)
				{
					tweenScale.enabled = false;
				}
			}
		}
	}

	private bool IsInfinityEnd(int periodSec)
	{
		// A period equal to the threshold already counts as having no end.
		if (masterDataManager.Instance.gachaData.GachaRemainingDisableSeconds <= periodSec)
		{
			return true;
		}
		return false;
	}

	private bool DenyShortageRank( ListPartGachaTab tab )
	{
		// Only artifact headers can be denied; every other type returns false.
		if (tab.GachaHeader.HeaderType == GachaHeader.HEADER_TYPE.ARTIFACT)
		{
			if (Singleton<ArtifactManager>.Instance.CheckGachable() == ArtifactManager.GACHABLE.DENY_SHORTAGE_RANK)
			{
				return true;
			}
		}

		return false;
	}
	#region Button callback

	public void OnLeftArrow()
	{
		if(m_centerObj == null) return;
		if(m_listPartGachaTabList == null) return;
		// A tap that ends a hold is ignored, so the hold does not also add a tap step.
		if (m_leftHoldPressBtn.HoldPress) {
			return;
		}
		LeftEvent();
	}

	public void OnRightArrow()
	{
		if(m_centerObj == null) return;
		if(m_listPartGachaTabList == null) return;
		if (m_rightHoldPressBtn.HoldPress) {
			return;
		}
		RightEvent();
	}

	public void OnLeftHoldPress()
	{
		if(m_centerObj == null) return;
		if(m_listPartGachaTabList == null) return;
		LeftEvent();
	}

	public void OnRightHoldPress()
	{
		if(m_centerObj == null) return;
		if(m_listPartGachaTabList == null) return;
		RightEvent();
	}

	void LeftEvent()
	{
		// While ScreenGachaTop locks buttons, arrows do nothing.
		if (ScreenGachaTop.IsBtnLock) {
			return;
		}
		//連続でスクロールできないようにする為の処理を停止させる
		m_centerTabEventStart = false;
		m_centerTabEventCount = 0.0f;

		UIUtil.SetActive(m_frameEffectGo, false);

		// The current tab is located by header id; stepping left from index 0 wraps to the last
		// tab, e.g. 4 tabs go from index 0 to 3. Only centering happens here; OnCenterTab handles
		// the rest.
		for (int listIndex = 0; listIndex < m_listPartGachaTabList.Count; listIndex++)
		{
			if (m_listPartGachaTabList[listIndex].GachaHeader.GachaHeaderId == m_centerObj.GachaHeader.GachaHeaderId)
			{
				if (listIndex <= 0)
				{
					m_centerOnChild.CenterOn(m_listPartGachaTabList[m_listPartGachaTabList.Count - 1].transform);
				}
				else
				{
					m_centerOnChild.CenterOn(m_listPartGachaTabList[listIndex - 1].transform);
				}
				break;
			}
		}
	}

	void RightEvent()
	{
		if (ScreenGachaTop.IsBtnLock) {
			return;
		}
		//連続でスクロールできないようにする為の処理を停止させる
		m_centerTabEventStart = false;
		m_centerTabEventCount = 0.0f;

		UIUtil.SetActive(m_frameEffectGo, false);

		// Stepping right from the last index wraps to index 0; as with LeftEvent, OnCenterTab does
		// the follow-up work.
		for (int listIndex = 0; listIndex < m_listPartGachaTabList.Count; listIndex++)
		{
			if (m_listPartGachaTabList[listIndex].GachaHeader.GachaHeaderId == m_centerObj.GachaHeader.GachaHeaderId)
			{
				if (listIndex >= m_listPartGachaTabList.Count - 1)
				{
					m_centerOnChild.CenterOn(m_listPartGachaTabList[0].transform);
				}
				else
				{
					m_centerOnChild.CenterOn(m_listPartGachaTabList[listIndex + 1].transform);
				}
				break;
			}
		}
	}
	#endregion
}
