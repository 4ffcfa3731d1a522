/*
 * Runs the workshop exchange popup: it requests the workshop top data, turns the open exchange
 * rewards of the current tab into list rows for a ScrollViewSystem, and shows the player's game
 * money. m_isLock gates Hide, OnBack, the tab buttons and help while a request, a list build or a
 * help modal is in progress. Initialize and ChildCallTopReload both lock and call the top API;
 * TopAPISuccess unlocks and rebuilds the list, while TopAPIFail unlocks and closes. A first visit
 * also shows the tutorial slides once.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class PopupWorkshop : UIWindow
{
	private enum TabType
	{
		NORMAL = 1,
		EVENT
	}

	private enum SortPriority
	{
		ELEMENTAL_COIN = 1,
		LOGIN_COIN,
		ARENA_COIN,
		EXCHANGE_MONSTER
	}

	[SerializeField]
	private UIWrapContent m_WrapContent;

	[SerializeField]
	private ScrollViewSystem m_viewSystem;

	[SerializeField]
	private UIPanel m_cautionPanel;

	[SerializeField]
	private GameObject m_tabWrap;

	[SerializeField]
	private GameObject m_normalTabBtn;

	[SerializeField]
	private GameObject m_eventTabBtn;

	[SerializeField]
	private UILabel m_haveMana;

	private TabType m_tabType = TabType.NORMAL;

	private bool m_isLock;

	/// <summary>
	/// Target scroll y; SetAutoScloll moves the view only when this is above zero.
	/// </summary>
	private float m_autoScrollPos;

	/// <summary>
	/// Exchange type to scroll to, read from "useAutoExchangeType"; 0 means no auto scroll.
	/// </summary>
	private int m_useAutoScrollExchangeType;

	public bool IsLock
	{
		get
		{
			return m_isLock;
		}
		set
		{
			m_isLock = value;
		}
	}

	public override void Initialize(Dictionary<string, object> data, Action<Dictionary<string, object>> cb)
	{
		base.Initialize(data, cb);
		m_isLock = false;
		// Hide() here closes the popup because m_isLock was just cleared to false, and a failed
		// Init returns before the lines below run.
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
			SetPanelDepthByParent(m_viewSystem.BarContainerPanel, 2);
		}
		if (m_cautionPanel != null)
		{
			SetPanelDepthByParent(m_cautionPanel, 3);
		}
		// Money, caution and tabs stay hidden until the top API answers.
		UIUtil.SetActive(m_haveMana, false);
		UIUtil.SetActive(m_cautionPanel, false);
		UIUtil.SetActive(m_tabWrap, false);
		m_tabType = TabType.NORMAL;
		m_useAutoScrollExchangeType = UIUtil.GetData(data, "useAutoExchangeType", 0);
		m_autoScrollPos = 0f;
		// Locked until TopAPISuccess or TopAPIFail runs, so the popup cannot be closed or switched
		// during the request.
		m_isLock = true;
		APIAgent.Instance.Access(APIAccessId.ID.EXCHANGE_WORKSHOP_TOP, this, "TopAPISuccess", "TopAPIFail", null, false);
	}

	private void TopAPISuccess()
	{
		m_isLock = false;
		SetObjects(m_tabType);
		SetAutoScloll();
	}

	private void TopAPIFail()
	{
		// The lock is cleared before Hide, which does nothing while locked.
		m_isLock = false;
		Hide();
	}

	private void SetObjects(TabType tabtype = TabType.NORMAL)
	{
		ExchangeData exchangeData = masterDataManager.Instance.workshopData;
		if (exchangeData == null)
		{
			UIUtil.SetActive(m_cautionPanel, true);
			UIUtil.SetActive(m_tabWrap, false);
		}
		else
		{
			UIUtil.SetActive(m_cautionPanel, false);
			UIUtil.SetActive(m_tabWrap, true);
			m_tabType = tabtype;
			// The button of the active tab is hidden and the other is shown; on NORMAL, only the
			// event tab button is visible.
			UIUtil.SetActive(m_normalTabBtn, m_tabType != TabType.NORMAL);
			UIUtil.SetActive(m_eventTabBtn, m_tabType != TabType.EVENT);
			UIUtil.SetActive(m_haveMana, true);
			// Example: 1234567 is shown as 1,234,567.
			UIUtil.SetText(m_haveMana, masterDataManager.Instance.userDataInfo.Gamemoney.ToString("#,0"));
			m_isLock = true;
			List<Dictionary<string, object>> list = new List<Dictionary<string, object>>();
			foreach (KeyValuePair<int, List<ExchangeListData>> item in exchangeData.exchangeList)
			{
				foreach (ExchangeListData item2 in item.Value)
				{
					// Only exchanges with status 2 whose tabType matches the current tab produce
					// rows, one row per reward.
					if (item2.status != 2)
					{
					}
					else
					{
						if (item2.tabType != (int)m_tabType)
						{
							continue;
						}
						foreach (ExchangeRewardData reward in item2.rewardList)
						{
							Dictionary<string, object> dictionary = new Dictionary<string, object>();
							List<AssetData> list2 = new List<AssetData>();
							foreach (AssetData needAsset in reward.needAssetGroup)
							{
								// Game-money costs go to "needMana" and every other cost goes to
								// NeedAssetGroup; because Dictionary.Add throws on a repeated key,
								// one reward can carry only one game-money cost.
								if (needAsset.AssetCategoryId == AssetData.CATEGORY.GAME_MONEY)
								{
									dictionary.Add("needMana", needAsset.AssetNum);
								}
								else
								{
									list2.Add(needAsset);
								}
							}
							dictionary.Add("ExchangeRewardData", reward);
							dictionary.Add("Type", item.Key);
							dictionary.Add("NeedAssetGroup", list2);
							dictionary.Add("PopupWorkshop", this);
							list.Add(dictionary);
						}
					}
				}
			}
			// An empty result shows the caution panel but still passes the empty list to the view
			// system.
			if (list.Count <= 0)
			{
				UIUtil.SetActive(m_cautionPanel, true);
			}
			m_viewSystem.SetData("ListPartWorkshop", list);
			m_isLock = false;
			// A stored WORKSHOP_TUTO of 0 means the slides have not been seen; the popup stays
			// locked until they close, and then 1 is saved.
			if (TeldevoPrefs.GetInt(TeldevoPrefs.GKEY.WORKSHOP_TUTO) == 0)
			{
				m_isLock = true;
				Dictionary<string, object> dictionary2 = new Dictionary<string, object>();
				dictionary2.Add("ParamList", WidgetTipsSlide.GetSlideHelpParam(WidgetTipsSlide.SLIDE_TYPE.WORKSHOP_TUTO));
				UIManager.ShowModal("PopupSlideHelp", dictionary2, delegate
				{
					TeldevoPrefs.SetInt(TeldevoPrefs.GKEY.WORKSHOP_TUTO, 1);
					TeldevoPrefs.Save();
					m_isLock = false;
				});
			}
		}
	}

	/// <summary>
	/// Moves smoothly over 0.5 seconds to m_autoScrollPos, keeping the scroll view's x and z, and
	/// calls EndAutoScloll after the move, or at once when there is nothing to move.
	/// </summary>
	private void SetAutoScloll()
	{
		if (m_autoScrollPos > 0f)
		{
			Vector3 localPosition = m_viewSystem.ScrollView.transform.localPosition;
			localPosition.y = m_autoScrollPos;
			m_viewSystem.MoveToPositionSmooth(localPosition, 0.5f, EndAutoScloll);
		}
		else
		{
			EndAutoScloll();
		}
	}

	public void EndAutoScloll()
	{
	}

	/// <summary>
	/// Finds the group whose first row's "type" matches m_useAutoScrollExchangeType and sums the
	/// widget heights of the rows before it, walking ObjectList in row order. It then clamps the
	/// offset so the panel does not run past the total height and centres the group in the panel.
	/// Example: a group at 400 with total 1000, panel 500 and group height 100 gives 400 - 250 - 50
	/// = 100.
	/// </summary>
	private void CalcAutoScrollPos(List<List<Dictionary<string, object>>> _paramList)
	{
		if (m_useAutoScrollExchangeType == 0)
		{
			return;
		}
		int num = 0;
		float num2 = 0f;
		float num3 = 0f;
		float num4 = 0f;
		float height = 0f;
		foreach (List<Dictionary<string, object>> _param in _paramList)
		{
			if ((int)_param[0]["type"] == m_useAutoScrollExchangeType && num2 == 0f)
			{
				num2 = num3;
				height = m_viewSystem.ObjectList[num].MyGameObject.GetComponent<UIWidget>().height;
			}
			for (int i = 0; i < _param.Count; i++)
			{
				num3 += m_viewSystem.ObjectList[num].MyGameObject.GetComponent<UIWidget>().height;
				num++;
			}
		}
		num4 = m_viewSystem.ScrollView.panel.height;
		if (num2 + num4 > num3)
		{
			num2 = num3 - num4;
		}
		num2 -= num4 * 0.5f;
		num2 -= height * 0.5f;
		m_autoScrollPos = num2;
	}

	public override void OnBack()
	{
		if (!m_isLock)
		{
			Hide();
		}
	}

	/// <summary>
	/// Does nothing while locked, so every close path waits for the lock to clear.
	/// </summary>
	public override void Hide()
	{
		if (!m_isLock)
		{
			base.Hide();
		}
	}

	public void OnTapNormalTab()
	{
		if (!m_isLock)
		{
			m_isLock = false;
			SetObjects(TabType.NORMAL);
			SetAutoScloll();
		}
	}

	public void OnTapEventTab()
	{
		if (!m_isLock)
		{
			m_isLock = false;
			SetObjects(TabType.EVENT);
			SetAutoScloll();
		}
	}

	/// <summary>
	/// Shows the same tutorial slides on demand and stays locked until they close, without changing
	/// the saved flag.
	/// </summary>
	public void OnClick_Help()
	{
		if (!m_isLock)
		{
			m_isLock = true;
			Dictionary<string, object> dictionary = new Dictionary<string, object>();
			dictionary.Add("ParamList", WidgetTipsSlide.GetSlideHelpParam(WidgetTipsSlide.SLIDE_TYPE.WORKSHOP_TUTO));
			UIManager.ShowModal("PopupSlideHelp", dictionary, delegate
			{
				m_isLock = false;
			});
		}
	}

	/// <summary>
	/// Reloads the top data; the success handler rebuilds with m_tabType, so the selected tab is
	/// kept.
	/// </summary>
	public void ChildCallTopReload()
	{
		m_isLock = true;
		APIAgent.Instance.Access(APIAccessId.ID.EXCHANGE_WORKSHOP_TOP, this, "TopAPISuccess", "TopAPIFail", null, false);
	}
}
