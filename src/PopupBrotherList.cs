/*
 * Lists the player's followed players and followers as one sorted, scrolling list, under a header
 * that shows the player's own profile. Initialize fills the header from user data and, if
 * BrotherManager allows it, requests the full list and sets isWaitAPI. WaitForAnimation waits for
 * the open animation and for that request to finish, then builds the rows. On success the list
 * timers are stamped, and a mark-update request runs when any entry is new before the count label
 * refreshes and the callback fires. Sorting is chosen in a separate popup and reapplied to the
 * cached list. Each row's callback opens a new instance of this popup.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class PopupBrotherList : UIWindow
{
	private enum ListType
	{
		Follow,
		Follower
	}

	[Header("UserInfo")]
	[SerializeField]
	private UILabel m_userName;

	[SerializeField]
	private UILabel m_useTrophyCount;

	[SerializeField]
	private UITexture m_userTrophyTexture;

	[SerializeField]
	private UILabel m_userRank;

	[SerializeField]
	private UILabel m_userClearEvent;

	[SerializeField]
	private UISprite m_userArenaIcon;

	[SerializeField]
	private GameObject m_userMonsterIcon;

	[SerializeField]
	private GameObject m_userMonsterIconBorder;

	[SerializeField]
	private GameObject m_userMonsterIconAwaken;

	[SerializeField]
	private UILabel m_titleLabel;

	[SerializeField]
	private UISprite m_titleSprite;

	[SerializeField]
	private UITexture m_titleSubTexture;

	[SerializeField]
	private UISprite m_namePlate;

	[SerializeField]
	private UILabel m_friendCountLabel;

	[SerializeField]
	[Header("ControlActive")]
	private GameObject m_TxtNoFriend;

	[SerializeField]
	private GameObject m_ScrollViewFollow;

	[Header("SetDepth")]
	[SerializeField]
	private UIPanel m_ScrollPanelFollow;

	[SerializeField]
	private UIPanel m_BarPanelFollow;

	[SerializeField]
	[Header("CreateChildren")]
	private UIWrapContentMulti m_WrapFollow;

	private Header m_header;

	private ListType Type;

	private bool isWaitAPI;

	private Action Callback;

	private BrotherManager BM
	{
		get
		{
			return Singleton<BrotherManager>.Instance;
		}
	}

	/// <summary>
	/// Builds a new dictionary on every read by merging follows, then followers, keyed by int; a
	/// key found in both keeps the follower entry. ChangeTab and CreateFollowList read it several
	/// times, and each read calls GetList twice.
	/// </summary>
	private Dictionary<int, BrotherData> FollowDic
	{
		get
		{
			Dictionary<int, BrotherData> dictionary = new Dictionary<int, BrotherData>();
			Dictionary<int, BrotherData> list = BM.GetList(BrotherManager.ListViewType.BRO_FOLLOW);
			foreach (KeyValuePair<int, BrotherData> item in list)
			{
				dictionary[item.Key] = item.Value;
			}
			Dictionary<int, BrotherData> list2 = BM.GetList(BrotherManager.ListViewType.BRO_FOLLOWER);
			foreach (KeyValuePair<int, BrotherData> item2 in list2)
			{
				dictionary[item2.Key] = item2.Value;
			}
			return dictionary;
		}
	}

	private bool m_isSortAscending;

	private bool m_inProfile;

	private List<BrotherData> m_brotherList = new List<BrotherData>();

	/// <summary>
	/// Row height given to the wrap content for each list part.
	/// </summary>
	private int PartHeight
	{
		get
		{
			return 150;
		}
	}

	private BrotherManager.BroSort m_sortType = BrotherManager.BroSort.TROPHIES;

	public override void Initialize(Dictionary<string, object> data, Action<Dictionary<string, object>> cb)
	{
		base.Initialize(data, cb);
		// Only "callback" is read from data, and data must not be null because ContainsKey is
		// called on it.
		if (data.ContainsKey("callback"))
		{
			Callback = (Action)data["callback"];
		}
		SetPanelDepthByParent(m_ScrollPanelFollow, 1);
		SetPanelDepthByParent(m_BarPanelFollow, 1);
		// Shows the current count over the sum of the follower and follow limits; limits of 20 and
		// 30 give a total of 50.
		m_friendCountLabel.text = UIUtil.Format(UIManager.LocalizeKey("DEVIDE_2_VALUES"), Singleton<BrotherManager>.Instance.CountBrother(), Singleton<BrotherManager>.Instance.BROTHER_FOLLOWER_MAX + Singleton<BrotherManager>.Instance.BROTHER_FOLLOW_MAX);
		m_userName.text = masterDataManager.Instance.userDataInfo.Name;
		MonsterManager.SetupLeaderIcon(m_userMonsterIcon, m_userMonsterIconBorder, m_userMonsterIconAwaken);
		m_userRank.text = masterDataManager.Instance.userDataInfo.Lv.ToString("n0");
		m_useTrophyCount.text = masterDataManager.Instance.userDataInfo.GetItemCount(16).ToString("n0");
		m_userTrophyTexture.mainTexture = AssetManager.GetItemTexture(16);
		PvPUserClassInfo.SetupClassIcon(m_userArenaIcon, masterDataManager.Instance.userDataInfo.ClassId);
		m_userClearEvent.text = masterDataManager.Instance.userDataInfo.ClearEventCount.ToString("n0");
		UserTitle.SetupTitle(m_titleLabel, m_titleSprite, m_titleSubTexture, masterDataManager.Instance.userDataInfo.TitleId);
		m_namePlate.spriteName = UserFrame.GetNameFrameSprite(masterDataManager.Instance.userDataInfo.FrameId);
		// When CanGetList is false, no request is sent and the list is built from what the manager
		// already holds.
		if (BM.CanGetList)
		{
			Debug.Log("APIAccess");
			BM.requestListViewType = BrotherManager.ListViewType.BRO_ALL;
			APIAgent.Instance.Access(APIAccessId.ID.BROTHER_LIST, this, "cbListSuccess", "cbListFail");
			isWaitAPI = true;
		}
		// Hides the whole trophy group, the texture's parent, while completion data is not open.
		if (!masterDataManager.Instance.userCompletionData.IsOpen)
		{
			m_userTrophyTexture.cachedTransform.parent.gameObject.SetActive(false);
		}
		StartCoroutine(WaitForAnimation());
	}

	/// <summary>
	/// Waits two frames, then waits until the animation stops and no request is pending. cbListFail
	/// also clears the flag, so the list still builds after a failure.
	/// </summary>
	private IEnumerator WaitForAnimation()
	{
		yield return new WaitForEndOfFrame();
		yield return new WaitForEndOfFrame();
		while (IsAnimationPlaying() || isWaitAPI)
		{
			yield return new WaitForEndOfFrame();
		}
		yield return new WaitForEndOfFrame();
		CreateFollowList();
		ChangeTab();
	}

	public override void OnFinal()
	{
		base.OnFinal();
	}

	/// <summary>
	/// Hide is ignored while the list request is pending.
	/// </summary>
	public override void Hide()
	{
		if (!isWaitAPI)
		{
			base.Hide();
		}
	}

	/// <summary>
	/// m_inProfile blocks a second profile modal until the first one closes.
	/// </summary>
	public void OnClick_OpenProfile()
	{
		if (!m_inProfile)
		{
			m_inProfile = true;
			Dictionary<string, object> arg = new Dictionary<string, object>();
			UIManager.ShowModal("PopupUserProfile", arg, delegate
			{
				m_inProfile = false;
			});
		}
	}

	public void OnClick_OpenSortWindow()
	{
		Dictionary<string, object> arg = new Dictionary<string, object>
		{
			{
				"SortType",
				m_sortType
			},
			{
				"Ascending",
				m_isSortAscending
			}
		};
		// Changes apply only when the sort popup returns a SortType; the order is ascending unless
		// the "Decending" key is present.
		UIManager.ShowModal("PopupBrotherSortSettings", arg, delegate(Dictionary<string, object> x)
		{
			if (x.ContainsKey("SortType"))
			{
				m_sortType = (BrotherManager.BroSort)x["SortType"];
				m_isSortAscending = true;
				if (x.ContainsKey("Decending"))
				{
					m_isSortAscending = false;
				}
				SortList();
			}
		});
	}

	private void SortList()
	{
		// ARENA_RANK passes the inverse of the ascending flag to SortBroList.
		if (m_sortType == BrotherManager.BroSort.ARENA_RANK)
		{
			BrotherManager.SortBroList(m_brotherList, m_sortType, !m_isSortAscending);
		}
		else
		{
			BrotherManager.SortBroList(m_brotherList, m_sortType, m_isSortAscending);
		}
		// Rows are redrawn from the reordered list; the row count does not change.
		m_WrapFollow.UpdateAllItems();
	}

	/// <summary>
	/// Opens a new list popup whose callback runs Callback and then this window's Hide; with a null
	/// Callback, Delegate.Combine yields just Hide.
	/// </summary>
	private void UpdateList()
	{
		Dictionary<string, object> arg = new Dictionary<string, object>
		{
			{
				"callback",
				(Action)Delegate.Combine(Callback, new Action(Hide))
			},
			{
				"type",
				Type
			}
		};
		UIManager.ShowModal("PopupBrotherList", arg);
	}

	private void cbListSuccess()
	{
		isWaitAPI = false;
		// Both timers are stamped with the current UTC time once the list arrives.
		BrotherManager.GetListTimer = UIUtil.UtcNowTime;
		BrotherManager.GetFollowCountTimer = UIUtil.UtcNowTime;
		// The mark-update request runs only when either list has a new entry; otherwise
		// cbUpdateSuccess runs at once.
		if (BM.IsIncludeNewAtList(BrotherManager.ListViewType.BRO_FOLLOW) || BM.IsIncludeNewAtList(BrotherManager.ListViewType.BRO_FOLLOWER))
		{
			Singleton<BrotherManager>.Instance.requestListViewType = BrotherManager.ListViewType.BRO_ALL;
			APIAgent.Instance.Access(APIAccessId.ID.BROTHER_UPDATE_MARK, this, "cbUpdateSuccess");
		}
		else
		{
			cbUpdateSuccess();
		}
	}

	private void cbListFail()
	{
		Debug.LogWarning("cbListFail");
		isWaitAPI = false;
	}

	private void cbUpdateSuccess()
	{
		// The new-entry count is reset, and the label is recomputed from the fresh list.
		Singleton<BrotherManager>.Instance.NewBrotherCnt = 0;
		m_friendCountLabel.text = UIUtil.Format(UIManager.LocalizeKey("DEVIDE_2_VALUES"), Singleton<BrotherManager>.Instance.CountBrother(), Singleton<BrotherManager>.Instance.BROTHER_FOLLOWER_MAX + Singleton<BrotherManager>.Instance.BROTHER_FOLLOW_MAX);
		if (Callback != null)
		{
			Callback();
		}
	}

	/// <summary>
	/// Type is never assigned in this class, so it stays at its default, Follow.
	/// </summary>
	public void ChangeTab()
	{
		ListType type = Type;
		switch (type)
		{
		case ListType.Follow:
			m_ScrollViewFollow.SetActive(true);
			break;
		}
		// The no-friend text shows when the merged follow and follower list is empty.
		m_TxtNoFriend.SetActive(FollowDic == null || FollowDic.Count == 0);
	}

	/// <summary>
	/// Does nothing while the list request is pending; the Brother route makes the hint's guild-top
	/// step do nothing.
	/// </summary>
	public void OpenPopupBrotherHint()
	{
		if (!isWaitAPI)
		{
			Dictionary<string, object> arg = new Dictionary<string, object>
			{
				{
					"route",
					PopupBrotherHint.BeforeRoute.Brother
				}
			};
			UIManager.ShowModal("PopupBrotherHint", arg);
		}
	}

	private void CreateFollowList()
	{
		if (FollowDic == null)
		{
			return;
		}
		// The list is rebuilt from the merged dictionary and sorted before it is registered.
		m_brotherList = new List<BrotherData>();
		foreach (KeyValuePair<int, BrotherData> item in FollowDic)
		{
			m_brotherList.Add(item.Value);
		}
		BrotherManager.SortBroList(m_brotherList, m_sortType, m_isSortAscending);
		GameObject original = Resources.Load<GameObject>("UIWidgets/LIstPartBrother");
		// At most five row objects are created: 3 entries create 3, and 12 entries create 5 rows
		// that scroll over 12. The absolute rIndex picks the entry, and out-of-range indices leave
		// the row unchanged.
		m_WrapFollow.RegisterGroup("ListPartFollow", PartHeight, (m_brotherList.Count >= 5) ? 5 : m_brotherList.Count, m_brotherList.Count, original, null, delegate(GameObject go, int index, int rIndex)
		{
			int num = (rIndex < 0) ? (-rIndex) : rIndex;
			if (m_brotherList.Count > num)
			{
				InitListPartObject(go, m_brotherList[num]);
			}
		});
		// The scroll bar shows only when there are more than five entries.
		m_BarPanelFollow.gameObject.SetActive(m_brotherList.Count > 5);
	}

	/// <summary>
	/// Each row gets the FriendList type, its player record and UpdateList as its callback.
	/// </summary>
	private void InitListPartObject(GameObject gameObject, BrotherData brotherData)
	{
		Action cb = UpdateList;
		Dictionary<string, object> arg = new Dictionary<string, object>
		{
			{
				"type",
				ListPartBrother.ListType.FriendList
			},
			{
				"brotherData",
				brotherData
			},
			{
				"callback",
				cb
			}
		};
		ListPartBrother component = gameObject.GetComponent<ListPartBrother>();
		component.UpdateData(arg);
	}
}
