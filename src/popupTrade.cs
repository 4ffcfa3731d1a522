/*
 * Shows a popup that lists rewards the player can exchange assets for, in either a regular mode
 * (exchange type and id) or a summon-point mode (m_spGachaThemeId >= 0). Initialize reads the
 * caller's parameters, shows a spinner and sets the title. Update waits for the open animation to
 * finish and then calls FetchExchangeData, whose API request reports back through FetchSuccess or
 * FetchFail. FetchSuccess turns the current reward group into paramList, fills up to six recycled
 * rows through UpdateTradePart, shows the price asset, and may start a tutorial or auto-scroll.
 * IsWaiting is set while a request is pending, and while it is set further fetches and Hide are
 * refused.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using UnityEngine;

public class PopupTrade : UIWindow
{
	public enum TradeType
	{
		ARENA,
	}

	/// <summary>
	/// Read from the "fromWhere" parameter; FROM_ARENA together with exchange type 1 is the only
	/// case that keeps the tutorial on.
	/// </summary>
	public enum FromWhere
	{
		FROM_ARENA = 0,
		FROM_ITEM_GET = 1,
		OTHER = 2,
	}

	[SerializeField] GameObject priceWrap = null;
	[SerializeField] Transform priceIconPos = null;
	[SerializeField] UILabel priceNum = null;
	[SerializeField] UILabel termLabel = null;
	[SerializeField] UIPanel m_scrollbarPanel = null;
	[SerializeField] UIPanel m_cautionPanel = null;
	[SerializeField] GameObject m_listPartPrefab = null;
	[SerializeField] UIWrapContent m_wrapContent = null;
	[SerializeField] UIScrollView m_scrollView = null;
	[SerializeField] BoxCollider m_SlidBarCollider = null;
	[SerializeField, Header("Window layout")] UILabel m_labelTitleText = null;
	[SerializeField] UITexture m_titleImage = null;
	[SerializeField] UITexture textureExchangeItem = null;
	[SerializeField] UISprite spriteHintButton = null;
	[SerializeField] GameObject m_CloseButton = null;

	/// <summary>
	/// IsOpen and IsAnimation drive the one-time fetch in Update, and Initialize resets both to
	/// false.
	/// </summary>
	private bool IsOpen = false;
	private bool IsAnimation = false;
	private bool IsWaiting = false;
	/// <summary>
	/// Initialize never resets this, so InitTradeLayout runs at most once for each window instance.
	/// </summary>
	private bool layoutFinished = false;

	int UseItemId = 0; //setup item of exchange system 
	/// <summary>
	/// Reward group shown in the list. It starts at 1 and is changed by OnClick_SwitchTab.
	/// </summary>
	int m_usingGroupId = 1;
	/// <summary>
	/// Taken from exchangeData in FetchSuccess. A positive value shows the hint button and lets
	/// OnClick_HowTo open the matching news entry.
	/// </summary>
	int m_informationId = 0;

	/// <summary>
	/// Parent list modals passed in by the caller; Hide may ask one of them to reload its top view.
	/// </summary>
	ModalPrizeExchangeList m_listModal;
	ModalPrizeExchangeSubList m_listModalSub;
	DropItemObject m_priceIcon;

	//Param
	int m_exchangeType;
	int m_exchangeId;
	bool m_resetListToTop = false;
	FromWhere m_FromWhere = FromWhere.OTHER;
	/// <summary>
	/// Position in paramList, not in the reward list, of the row whose first prize AssetValue
	/// equals m_AutoScrollAssetValue; -1 means no target.
	/// </summary>
	int m_AutoScrollIndex = -1;
	int m_AutoScrollAssetValue = -1;
	/// <summary>
	/// Set when an auto-scroll tween completes, so later fetches in the same session do not scroll
	/// again; Initialize clears it.
	/// </summary>
	bool m_isAutoScrollFinish = false;

	//Tutorial
	bool m_isTutorial;
	int m_TutorialMonsterID = 642;
	/// <summary>
	/// Position in paramList of the row whose first prize is the tutorial monster; StartTutorial
	/// scrolls to it.
	/// </summary>
	int m_TutorialMonsterIndex;
	/// <summary>
	/// -1 selects the regular exchange mode; any value of 0 or more selects summon-point mode with
	/// that theme id.
	/// </summary>
	int m_spGachaThemeId = -1;
	/// <summary>
	/// Summon points held for the theme, copied from the gacha list; it stays at its old value, -1
	/// at first, if the theme is not found.
	/// </summary>
	int m_spHaveCount = -1;

	/// <summary>
	/// 交換アイテムのパラメータデータ
	/// </summary>
	List<Dictionary<string, object>> paramList = new List<Dictionary<string, object>>();

	/// <summary>
	/// Evaluated on every access, so FetchSuccess changing m_exchangeId also changes what later
	/// reads return.
	/// </summary>
	ExchangeListData exchangeData
	{
		get
		{
			if (m_spGachaThemeId >= 0)
			{
				return masterDataManager.Instance.spExchangeData;
			}
			return masterDataManager.Instance.GetExchangeDetailData(m_exchangeId);
		}
	}
  
/// <summary>
/// どの画面から来たか取得
/// </summary>
/// <returns></returns>
public FromWhere GetFromWhere
  {
    get
    {
      return m_FromWhere;
    }
  }

  /// <summary>
  /// Also re-run by UpdateDataAndInitialize. The spinner shown here stays up until FetchSuccess,
  /// UpdateData or Hide closes it.
  /// </summary>
  public override void Initialize(Dictionary<string, object> data, Action<Dictionary<string, object>> cb)
  {
    base.Initialize(data, cb);
    UIManager.ShowOverlay("Spinner");

    IsOpen = false;
    IsAnimation = false;
	m_isTutorial = UIUtil.GetData (data, "isTuto", false);

#region // ExchangeType
	m_exchangeType = UIUtil.GetData (data, "Type", 1);
	m_exchangeId = UIUtil.GetData(data, "ExchangeId", 0);
#endregion

	m_FromWhere =  UIUtil.GetData (data, "fromWhere", FromWhere.OTHER);
	m_AutoScrollAssetValue = UIUtil.GetData(data, "autoAssetVal", -1);

	m_listModal = GetData ("listModal", (ModalPrizeExchangeList)null);
	m_listModalSub = GetData ("listModalSub", (ModalPrizeExchangeSubList)null);
	m_spGachaThemeId = GetData ("SpGachaThemeId", -1);

    UIUtil.SetActive(spriteHintButton, false);

    UIUtil.SetActive(priceWrap, false);

	//トレードアイテム取得
	if (m_spGachaThemeId >= 0)
	{
		//プレゼント品交換
		masterDataManager.Instance.spExchangeData = null;
		GachaList gachaList = null;
		// ContainsKey avoids a missing-key exception when the theme has no gacha list.
		if (masterDataManager.Instance.gachaData.gachaLists.ContainsKey(m_spGachaThemeId))
		{
			gachaList = masterDataManager.Instance.gachaData.gachaLists[m_spGachaThemeId];
		}
		if (gachaList != null)
		{
			m_spHaveCount = gachaList.SummonPoint;
		}
		ForceSummonPointHelpCheck();
	}

	m_isAutoScrollFinish = false;
	// Narrows the caller's flag. For example, isTuto true with fromWhere OTHER turns the tutorial
	// off.
	m_isTutorial &= m_exchangeType == 1 && m_FromWhere == FromWhere.FROM_ARENA;

	UIUtil.SetActive(m_labelTitleText, false);
	UIUtil.SetActive(m_titleImage, false);
    SetTitleImage();
    InitScrollViewSystem();
    UIUtil.SetActive(termLabel, false);

	if (m_isTutorial)
	{
		// The constant table may override the default tutorial monster id; without an entry the
		// default is kept.
		ConstantNumberTable.ConstantNumberData d = MasterDataAssets.GetConstantNumber ("ARENA_TUTORIAL_EXCHANGE_MONSTER");
		if (d != null)
		{
			m_TutorialMonsterID = d.Value;
		}
		else
		{
			m_TutorialMonsterID = 642;
		}

		// Disabling the scrollbar collider and the close button keeps the user in the window, and
		// Hide also refuses to close while m_isTutorial is set.
		m_SlidBarCollider.enabled = false;
        UIUtil.SetActive(m_CloseButton, false);
	}
}

  /// <summary>
  /// Summon-point mode shows a localized text title with the exchange name; otherwise it loads a
  /// banner texture whose ImageId is zero-padded to three digits, so ImageId 7 gives
  /// "ExchangeBanner_007".
  /// </summary>
  private void SetTitleImage()
  {
	  if (exchangeData == null)
	  {
		  return;
	  }

	  if (m_spGachaThemeId >= 0)
	  {
		  UIUtil.SetText(m_labelTitleText, UIUtil.Format(UIManager.LocalizeKey("EXCHANGE_GACHA_SP_TITLE"), exchangeData.name));
		  UIUtil.SetActive(m_labelTitleText, true);
		  UIUtil.SetActive(m_titleImage, false);
	  }
	  else
	  {
		  UIUtil.SetActive(m_labelTitleText, false);
		  UIUtil.SetActive(m_titleImage, true);

		  AssetManager.Exchange.SetTexture(m_titleImage, "ExchangeBanner_" + exchangeData.ImageId.ToString ("D3"));
	  }
  }

  /// <summary>
  /// Finishs the exchange tutorial.
  /// </summary>
  public void FinishExchangeTutorial ()
  {
    // Must be cleared before Hide, which returns without closing while the tutorial flag is set.
    m_isTutorial = false;
    AdditionalTutorialManager.Instance.SaveAndRequestTutorialStep (AdditionalTutorialManager.TUTORIAL_STEP.ArenaExchange);
    Hide();
  }

  /// <summary>
  /// Raises the click switch tab event.
  /// </summary>
  /// <param name="i">The index.</param>
  public void OnClick_SwitchTab(int i)
  {
    // FetchSuccess is called directly, without a new API request, so the list is rebuilt from the
    // cached exchangeData for the new group and scrolled back to the top.
    m_usingGroupId = i;
    m_resetListToTop = true;
    FetchSuccess();
  }

  /// <summary>
  /// Inits the trade layout.
  /// </summary>
  void InitTradeLayout()
  {
    layoutFinished = true;
    
    var assetData = MasterDataAssets.GetItemData(UseItemId);
    if (assetData != null)
    {
      UserItemData.SetItemTexture(UseItemId, textureExchangeItem);
    }

    // Uses the same two conditions as the two branches of OnClick_HowTo, so the button only
    // appears when tapping it opens something.
    if (m_informationId > 0 || m_spGachaThemeId >= 0)
    {
      UIUtil.SetActive(spriteHintButton, true);
    }
    else
    {
      UIUtil.SetActive(spriteHintButton, false);
    }
  }

  /// <summary>
  /// On API IsWaiting
  /// </summary>
  /// <returns>Return IsWaiting</returns>
  public bool IsWaitingAPI()
  {
    return IsWaiting;
  }

  /// <summary>
  /// OnClick Event for what the trade.
  /// </summary>
  public void OnClick_HowTo()
  {
    if (m_informationId > 0)
    {
      // Linear search that passes the array index of the matching entry, not its id; if nothing
      // matches, no modal opens.
      for (int i = 0; i < masterDataManager.Instance.userEtcData.informationListItems.Length; ++i)
      {
        if (masterDataManager.Instance.userEtcData.informationListItems[i].InformationId == m_informationId)
        {
          Dictionary<string, object> param = new Dictionary<string, object>();
          param.Add("index", i);
          UIManager.ShowModal("PopupNewsInfo", param);
          break;
        }
      }
    }
	else if (m_spGachaThemeId >= 0)
	{
		//モーダルWebのパラメータ
		Dictionary<string, object> dic = new Dictionary<string, object>();
		dic.Add("url", APIAgent.Instance.GetUrl(APIAgent.URL.URL_SUMMON_POINT_HELP));
		dic.Add("title", UIManager.LocalizeTitleKey("SUMMON_POINT_HINT"));
		UIManager.ShowModal("ModalWebWindow", dic);
	}
  }
  
  /// <summary>
  /// Inits the scroll view.
  /// </summary>
  void InitScrollViewSystem()
  {
    // Each panel gets a different depth offset from its parent: 1 for the scroll view, 2 for the
    // scrollbar and 3 for the caution panel.
    if (m_scrollView != null)
    {
      SetPanelDepthByParent(m_scrollView.panel, 1);
    }

    if (m_scrollbarPanel != null)
    {
      SetPanelDepthByParent(m_scrollbarPanel, 2);
    }

    if (m_cautionPanel != null)
    {
      SetPanelDepthByParent(m_cautionPanel, 3);
    }
  }

  /// <summary>
  /// Updates the data.
  /// </summary>
  public void UpdateData()
  {
    // Called after an exchange completes. It requests fresh data and marks "exchanged" in the
    // return data. The GetType comparison only matches ScreenArena itself, not subclasses.
    UIManager.CloseOverlay("Spinner");
    FetchExchangeData();
    AddToReturnData("exchanged", true);

    if (UIManager.CurrentScreen() != null && UIManager.CurrentScreen().GetType() == typeof(ScreenArena))
    {
      ScreenArena screen = (ScreenArena)UIManager.CurrentScreen();
      screen.UpdateCoinLabel();
    }
	if (m_spGachaThemeId >= 0)
	{
		GachaList gachaList = null;
		if (masterDataManager.Instance.gachaData.gachaLists.ContainsKey(m_spGachaThemeId))
		{
			gachaList = masterDataManager.Instance.gachaData.gachaLists[m_spGachaThemeId];
		}
		if (gachaList != null)
		{
			m_spHaveCount = gachaList.SummonPoint;
		}
	}
  }

  /// <summary>
  /// Updates the data and initialize.
  /// </summary>
  /// <param name="_param">Param.</param>
  public void UpdateDataAndInitialize(Dictionary<string, object> _param)
  {
    // Initialize resets IsOpen and IsAnimation to false; setting IsAnimation afterwards lets
    // Update start a new fetch on the first frame when no animation is playing.
    Initialize(_param, m_callback);
    AddToReturnData("exchanged", true);
    IsAnimation = true;

    if (UIManager.CurrentScreen() != null && UIManager.CurrentScreen().GetType() == typeof(ScreenArena))
    {
      ScreenArena screen = (ScreenArena)UIManager.CurrentScreen();
      screen.UpdateCoinLabel();
    }
  }

  /// <summary>
  /// Hides the after wait.
  /// </summary>
  private IEnumerator HideAfterWait()
  {
    // Defers Hide until the end of the current frame.
    yield return new WaitForEndOfFrame();
    Hide();
  }

  /// <summary>
  /// Hide this instance.
  /// </summary>
  public override void Hide()
  {
    // Closing is refused while a request is pending, so FetchFail clears IsWaiting before it calls
    // Hide.
    if (IsWaiting)
      return;

    if (m_isTutorial)
      return;

    // In summon-point mode, if the regular exchange list is empty, the parent modal is asked to
    // reload its top view. The sub-list modal is preferred over the main list when both are set.
    if (m_spGachaThemeId >= 0 && masterDataManager.Instance.exchangeData.exchangeList.Count <= 0)
	{
		//プレゼント品交換開始前に引き継がせておいたデータ強制的に削除。
		if (m_listModalSub != null)
		{
			m_listModalSub.ChildCallTopReload();
		}
		else if (m_listModal)
		{
			m_listModal.ChildCallTopReload();
		}
	}

	UIManager.CloseOverlay("Spinner");
    base.Hide();
  }
  
  /// <summary>
  /// Update this instance.
  /// </summary>
  void Update()
  {
    // window open flag
    if (animation.isPlaying)
      IsAnimation = animation.isPlaying;

    // window opened?
    if (!animation.isPlaying && !IsOpen && IsAnimation)
    {
      // IsAnimation latches true while the window animation plays; the first frame after it stops,
      // the window is marked open and a single fetch starts.
      IsOpen = true;
      IsAnimation = false;
      FetchExchangeData();
    }
  }

  /// <summary>
  /// Fetch exchange data
  /// </summary>
  private void FetchExchangeData()
  {
	  // Guard against overlapping requests; IsWaiting is cleared only by FetchSuccess or
	  // FetchFail.
	  if (IsWaiting)
		  return;
	  IsWaiting = true;

	  APIAccessParameter p = new APIAccessParameter();
	  if (m_spGachaThemeId >= 0)
	  {
		  p.m_gachaThemeId = m_spGachaThemeId;
		  // The API agent calls back by method name, so "FetchSuccess" and "FetchFail" must keep
		  // matching those methods.
		  APIAgent.Instance.Access(APIAccessId.ID.EXCHANGE_GACHA_SP_TOP, this, "FetchSuccess", "FetchFail", p, false);
	  }
	  else
	  {
		  Dictionary<string, object> parameterDictionary = new Dictionary<string, object>();
		  parameterDictionary.Add("exchangeType", m_exchangeType);
		  // An exchangeId of 0 is left out, so the request is made by type alone; after
		  // FetchSuccess resolves an id, later requests include it.
		  if (m_exchangeId > 0)
		  {
			  parameterDictionary.Add("exchangeId", m_exchangeId);
		  }
		  p.m_parameterDictionary = parameterDictionary;
		  //access api
		  APIAgent.Instance.Access(APIAccessId.ID.EXCHANGE_TOP, this, "FetchSuccess", "FetchFail", p, false);
	  }
  }

    /// <summary>
    /// Fetchs the success.
    /// </summary>
    private void FetchSuccess()
    {
        IsWaiting = false;

        // Keeps the current scroll position, or the top after a tab switch. The view is moved to
        // zero so the rows can be rebuilt, and this position is restored before the spinner
        // closes.
        var pos = m_scrollView.transform.localPosition;
        if (m_resetListToTop)
            pos = Vector3.zero;

        m_scrollView.DisableSpring();
        m_scrollView.currentMomentum = Vector3.zero;
        m_resetListToTop = false;
        m_scrollView.MoveToPosition(Vector3.zero);
        m_scrollView.DisableSpring();
        UIUtil.SetActive(priceWrap, false);

        //exchangeIdが0はタブから来た
        if (m_exchangeId == 0)
        {
            // An id resolved from the type is stored in m_exchangeId and reused by later fetches.
            ExchangeListData at = masterDataManager.Instance.GetExchangeDetailDataByType((ExchangeData.EXCHANGE_TYPE)m_exchangeType);
            if (at != null)
            {
                m_exchangeId = at.assetExchangeId;
            }
        }

        // Empty state: the caution panel is shown and all rows are removed. Each child is detached
        // before Destroy because Destroy only takes effect at the end of the frame.
        if (exchangeData == null)
        {
            UIUtil.SetActive(m_titleImage, false);
            UIUtil.SetActive(m_cautionPanel, true);
            UIManager.CloseOverlay("Spinner");
            for (int i = m_wrapContent.transform.childCount - 1; i >= 0; --i)
            {
                Transform child = m_wrapContent.transform.GetChild(i);
                child.parent = null;
                GameObject.Destroy(child.gameObject);
            }
            return;
        }

		if (m_spGachaThemeId >= 0)
		{
			// Adds the held summon points as a price asset entry, which the price loop below
			// reads.
			masterDataManager.Instance.spExchangeData.userItemCnt.Add(new AssetData(AssetData.CATEGORY.SUMMON_POINT, m_spGachaThemeId, m_spHaveCount));
		}

		SetTitleImage();
        m_informationId = exchangeData.informationId;
        var rewardList = exchangeData.GetGroupRewardList(m_usingGroupId);
        if (rewardList.Count <= 0)
        {
            UIUtil.SetActive(m_titleImage, false);
            UIUtil.SetActive(m_cautionPanel, true);
            UIManager.CloseOverlay("Spinner");
            for (int i = m_wrapContent.transform.childCount - 1; i >= 0; --i)
            {
                Transform child = m_wrapContent.transform.GetChild(i);
                child.parent = null;
                GameObject.Destroy(child.gameObject);
            }
            return;
        }

        if (m_scrollView != null)
        {
            paramList.Clear();
            string itemNum = UIManager.LocalizeKey("TRADE_LIST_ITEM_NUM");
            string limit = UIManager.LocalizeKey("PVP_TRADE_LIST_LIMIT");
            foreach (var reward in rewardList)
            {
                // Rewards without a required asset group are skipped, so paramList positions can
                // differ from rewardList positions; the tutorial and auto-scroll indices are taken
                // from paramList.Count for that reason.
                if (reward.needAssetGroup.Count <= 0)
                {
                    Debug.LogWarning("needAssetGroup未設定 rewardId:" + reward.rewardId);
                    continue;
                }
                Dictionary<string, object> param = new Dictionary<string, object>();
                param.Add("ExchangeRewardData", reward);
                param.Add("Type", m_exchangeType);
                param.Add("NeedAssetGroup", reward.needAssetGroup);
                param.Add("TextItemNum", itemNum);
                param.Add("TextTradeLimit", limit);
				param.Add("SpGachaThemeId", m_spGachaThemeId);
				param.Add("SpHaveCount", m_spHaveCount);

				//Tutorial
				if (m_isTutorial)
				{
					param.Add("tutorialMonsterID", m_TutorialMonsterID);

					// When several rewards match, the last match sets the index.
					if (reward.prizeAssetGroup[0].AssetCategoryId == AssetData.CATEGORY.MONSTER
						&& reward.prizeAssetGroup[0].AssetValue == m_TutorialMonsterID)
						m_TutorialMonsterIndex = paramList.Count;
				}

				if ( m_AutoScrollAssetValue > 0 && 
					reward.prizeAssetGroup[ 0 ].AssetValue == m_AutoScrollAssetValue )
				{
					m_AutoScrollIndex = paramList.Count;
				}

				paramList.Add(param);
            }

            for (int i = m_wrapContent.transform.childCount - 1; i >= 0; --i)
            {
                Transform child = m_wrapContent.transform.GetChild(i);
                child.parent = null;
                GameObject.Destroy(child.gameObject);
            }
            // At most six row objects are created; for longer lists, the wrap content reuses them
            // through onInitializeItem.
            int maxIndex = 6;
            for (int i = 0; i < paramList.Count && i < maxIndex; ++i)
            {
                GameObject go = Instantiate(m_listPartPrefab);
                UIUtil.SetParent(go.transform, m_wrapContent.transform, true);
                // Each row is placed one itemSize lower than the one before it. For example, row 2
                // with itemSize 120 sits at y = -240.
                float yPos = m_wrapContent.itemSize * -i;
                go.transform.localPosition = new Vector3(go.transform.localPosition.x, yPos, 0);
                UpdateTradePart(go, i, i);
                var trade = go.GetComponent<ListPartTrade>();
                trade.SetParentTradeWindow (this);
            }

            m_wrapContent.ResetFirstTime();
            // The callback is assigned after the first rows have been filled by hand above.
            m_wrapContent.onInitializeItem = UpdateTradePart;
            // The wrap content counts rows downward with negative indices. With 10 list entries,
            // minIndex is -9, and UpdateTradePart turns negative indices back into positive list
            // positions.
            m_wrapContent.minIndex = -(paramList.Count - 1);
            m_wrapContent.InitialSetup();
        }

		// Only the first userItemCnt entry is shown because of the break; if the list is empty,
		// priceWrap stays hidden. Any previous price icon is destroyed before a new one is loaded.
		foreach (var reward in exchangeData.userItemCnt)
		{
			UIUtil.SetActive(priceWrap, true);
			UIUtil.SetText(priceNum, reward.AssetNum.ToString("#,0"));

			Dictionary<string, object> dic = new Dictionary<string, object>();
			dic.Add("IsUseText", true);
			dic.Add("IsMonsterInfoRebirthTab", true);
			dic.Add("DropItem", new DropItem(reward.AssetCategoryId, reward.AssetValue, string.Empty, DropItem.ITEM_STATE.NONE));
			dic.Add("useBgFrame", false);
			if (m_priceIcon != null)
			{
				Destroy(m_priceIcon);
			}
			m_priceIcon = UIManager.LoadCommonWidget("DropItemObject", dic, priceIconPos) as DropItemObject;

			if (UIManager.CurrentScreen() != null && UIManager.CurrentScreen().GetType() == typeof(ScreenArena))
			{
				// On the arena screen, the player's arena coin count is synced to the price asset
				// amount.
				PvPSystem.Instance.PvPPlayerData.ArenaCoin = reward.AssetNum;
			}
			break;
		}

		if (!layoutFinished)
		{
			InitTradeLayout();
		}
		// Restores the position saved at the start, after the rebuild.
		m_scrollView.MoveToPosition(pos);
		m_scrollView.currentMomentum = Vector3.zero;
		m_scrollView.DisableSpring();
		m_wrapContent.WrapContent(true, true);
		UIManager.CloseOverlay("Spinner");

		if (m_isTutorial)
		{
			StartTutorial();
		}
		else if (m_AutoScrollIndex >= 0 && m_AutoScrollAssetValue > 0 && !m_isAutoScrollFinish)
		{
			// Keeps the target at least three rows from the end. For example, with 10 entries and
			// index 9, temp is 1, so the index becomes 9 - 2 = 7.
			int temp = paramList.Count - m_AutoScrollIndex;
			if (temp < 3)
				m_AutoScrollIndex -= (3 - temp);

			// Moves the view up by itemSize for each row; with itemSize 120 and index 7, the
			// target is 840 above the current y.
			Vector3 toPosition = new Vector3(m_scrollView.transform.localPosition.x, m_scrollView.transform.localPosition.y + m_wrapContent.itemSize * m_AutoScrollIndex, m_scrollView.transform.localPosition.z);
			StartAutoScroll(toPosition, "FinishAutoScroll");
		}
	}

	/// <summary>
	/// Tutorial
	/// </summary>
	void StartTutorial()
	{
		// Disabled so the user cannot drag the list while the tutorial moves it to the target row.
		m_scrollView.enabled = false;

        Vector3 center = new Vector3(m_scrollView.transform.localPosition.x, m_scrollView.transform.localPosition.y + m_wrapContent.itemSize * m_TutorialMonsterIndex, m_scrollView.transform.localPosition.z);

        StartAutoScroll(center, "_FinishMoving");

    }

	void _FinishMoving()
	{
    }

    /// <summary>
    /// Tweens the scroll view's local position to _toPosition over one second with easeOutCubic,
    /// calling MoveToPosition on the view each update. Clipping is forced to update during the
    /// tween; on completion it is switched off, m_isAutoScrollFinish is set and the rows are
    /// re-wrapped.
    /// </summary>
    void StartAutoScroll(Vector3 _toPosition, string _completeFuncName)
    {
		// FindChild returns null for a path that does not exist, so this hierarchy path must be
		// present or the .gameObject access throws.
		GameObject obj = this.transform.FindChild("Wrap/ScrollViewSystem/Drag/ScrollView").gameObject;
        UIScrollView scrollView = obj.transform.GetComponent<UIScrollView>();
        scrollView.ClippingForceUpdate = true;
        iTween.ValueTo(gameObject, iTween.Hash("from", m_scrollView.transform.localPosition, "to", _toPosition,
                                            "time", 1f, "easetype", iTween.EaseType.easeOutCubic,
                                            "onupdate", "MoveToPosition", "onupdatetarget", m_scrollView.gameObject,
                                            "oncomplete", new Action<float>((float value) =>
                                                       {
                                                           scrollView.ClippingForceUpdate = false;
                                                           m_isAutoScrollFinish = true;
                                                           m_wrapContent.WrapContent (true, true);
                                                       })
                                            , "oncompletetarget", gameObject));
    }

    void FinishAutoScroll()
    {
        m_isAutoScrollFinish = true;
    }

    /// <summary>
    /// Updates the trade part.
    /// </summary>
    /// <param name="gobj">Gobj.</param>
    /// <param name="index">Index.</param>
    /// <param name="realIndex">Real index.</param>
    public void UpdateTradePart(GameObject gobj, int index, int realIndex)
    {
        // The wrap content passes negative indices for rows below the first, so -3 becomes
        // paramList entry 3. An index outside paramList leaves the row with its previous content.
        realIndex = realIndex < 0 ? -realIndex : realIndex;
        if (realIndex >= 0 && realIndex < paramList.Count)
        {
            var param = paramList[realIndex];
            ListPartTrade trade = gobj.GetComponent<ListPartTrade>();
            if (trade != null)
            {
                trade.Initialize(param, null);
            }
        }
    }

    /// <summary>
    /// Fetchs the fail.
    /// </summary>
    private void FetchFail()
    {
        // IsWaiting is cleared first because Hide refuses to close while a request is pending.
        IsWaiting = false;
        Hide();
    }

    /// <summary>
    /// Gets the name of the header image.
    /// </summary>
    /// <returns>The header image name.</returns>
    /// <param name="type">Type.</param>
    private string GetHeaderImageName(ExchangeData.EXCHANGE_TYPE type)
    {
        // Types not listed here return an empty string.
        string name = string.Empty;
        if (type == ExchangeData.EXCHANGE_TYPE.EXCHANGE_TYPE_ARENA)
        {
            name = "pvp_h1_logo2";
        }
        else if (type == ExchangeData.EXCHANGE_TYPE.EXCHANGE_TYPE_EXCHANGE_CHARACTER)
        {
            name = "MonsterExchange_logo";
        }
        else if (type == ExchangeData.EXCHANGE_TYPE.EXCHANGE_TYPE_GENRAL)
        {
            name = "ElementalCoin_logo";
        }
        else if (type == ExchangeData.EXCHANGE_TYPE.EXCHANGE_TYPE_LOGIN_COIN)
        {
            name = "BonusCoin_logo";
        }
        else if (type == ExchangeData.EXCHANGE_TYPE.EXCHANGE_TYPE_ANNIVERSARY_COIN)
        {
            name = "AnniversaryCoin_logo";
        }

        return name;
    }

	/// <summary>
	/// Opens the same summon-point help web modal as the summon-point branch of OnClick_HowTo.
	/// </summary>
	public void PopupSummonPointHint()
	{
		//モーダルWebのパラメータ
		Dictionary<string, object> dic = new Dictionary<string, object>();
		dic.Add("url", APIAgent.Instance.GetUrl(APIAgent.URL.URL_SUMMON_POINT_HELP));
		dic.Add("title", UIManager.LocalizeTitleKey("SUMMON_POINT_HINT"));
		UIManager.ShowModal("ModalWebWindow", dic);
	}

	void ForceSummonPointHelpCheck()
	{
		// A stored 0 means the hint has not been shown. The flag is set to 1 and saved before the
		// modal opens, so the hint shows automatically only once for these saved preferences.
		bool isHintDisp = (TeldevoPrefs.GetInt(TeldevoPrefs.GKEY.SUMMON_POINT_HINT_DISP) == 0);
		if (isHintDisp)
		{
			TeldevoPrefs.SetData(TeldevoPrefs.GKEY.SUMMON_POINT_HINT_DISP, 1);
			TeldevoPrefs.Save();

			PopupSummonPointHint();
		}
	}
}
