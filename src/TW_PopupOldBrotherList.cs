/*
 * Shows the player's old-brother list window. Initialize sends the OLDBROTHER_LIST request with
 * viewType 0 and sets isWaitAPI, which keeps Hide from closing the window until a reply arrives.
 * On success, cbUpdateSuccess fills the invitee panel from the manager's m_oldBrotherInvitee,
 * refreshes the count label and starts WaitForAnimation. That coroutine waits for the open
 * animation and the request, then builds the scrolling list. The list merges the manager's follow
 * and follower dictionaries into m_brotherList, sorts it by m_sortType and m_isSortAscending, and
 * binds rows through the wrap content; row actions reopen this same window.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class TW_PopupOldBrotherList : UIWindow
{
	/// <summary>
	/// Panel for the manager's invitee; Initialize hides it and only SetInvitee shows it again, and
	/// only when an invitee exists.
	/// </summary>
	[SerializeField]
	[Header("UserInfo")]
	private GameObject m_userInfo;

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
	private UITexture m_userMonsterIcon;

	[SerializeField]
	private UISprite m_userMonsterIconBorder;

	[SerializeField]
	private UISprite m_userMonsterIconAwaken;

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

	[Header("ControlActive")]
	[SerializeField]
	private GameObject m_TxtNoFriend;

	[SerializeField]
	private GameObject m_ScrollViewFollow;

	[SerializeField]
	[Header("SetDepth")]
	private UIPanel m_ScrollPanelFollow;

	[SerializeField]
	private UIPanel m_BarPanelFollow;

	[SerializeField]
	[Header("CreateChildren")]
	private UIWrapContentMulti m_WrapFollow;

	/// <summary>
	/// Made visible by SetInvitee only when the invitee's FollowType is FOLLOWER.
	/// </summary>
	[SerializeField]
	private GameObject m_CheckBtn;

	private Header m_header;

	/// <summary>
	/// Nothing in this class assigns this field, so it keeps its default, Follow; it is read by
	/// ChangeTab and forwarded by UpdateList.
	/// </summary>
	private ListType Type;

	/// <summary>
	/// Backs the wrap content rows, which look entries up by index; CreateFollowList rebuilds it
	/// and SortList reorders it.
	/// </summary>
	private List<BrotherData> m_brotherList = new List<BrotherData>();

	private TW_OldBrotherManager.BroSort m_sortType = TW_OldBrotherManager.BroSort.TROPHIES;

	/// <summary>
	/// True while the list request is pending; Hide and OpenPopupBrotherHint do nothing while it is
	/// set.
	/// </summary>
	private bool isWaitAPI;

	/// <summary>
	/// Taken from the caller's "callback" entry and run after each successful load; OpenPopupCheck
	/// replaces it with cbCallback.
	/// </summary>
	private Action Callback;

	private bool m_isSortAscending;

	/// <summary>
	/// Prevents a second profile modal from opening; the modal's close delegate clears it.
	/// </summary>
	private bool m_inProfile;

	private TW_OldBrotherManager BM
	{
		get
		{
			return Singleton<TW_OldBrotherManager>.Instance;
		}
	}

	/// <summary>
	/// Builds a new dictionary on every read by copying BRO_FOLLOW and then BRO_FOLLOWER. An id
	/// present in both keeps the follower entry because the later write wins, so id 7 in both lists
	/// yields the BRO_FOLLOWER value.
	/// </summary>
	private Dictionary<int, BrotherData> FollowDic
	{
		get
		{
			Dictionary<int, BrotherData> dictionary = new Dictionary<int, BrotherData>();
			Dictionary<int, BrotherData> list = BM.GetList(TW_OldBrotherManager.ListViewType.BRO_FOLLOW);
			foreach (KeyValuePair<int, BrotherData> item in list)
			{
				dictionary[item.Key] = item.Value;
			}
			Dictionary<int, BrotherData> list2 = BM.GetList(TW_OldBrotherManager.ListViewType.BRO_FOLLOWER);
			foreach (KeyValuePair<int, BrotherData> item2 in list2)
			{
				dictionary[item2.Key] = item2.Value;
			}
			return dictionary;
		}
	}

	/// <summary>
	/// Row height passed to RegisterGroup for each list part.
	/// </summary>
	private int PartHeight
	{
		get
		{
			return 150;
		}
	}

	public override void Initialize(Dictionary<string, object> data, Action<Dictionary<string, object>> cb)
	{
		base.Initialize(data, cb);
		if (data.ContainsKey("callback"))
		{
			Callback = (Action)data["callback"];
		}
		SetPanelDepthByParent(m_ScrollPanelFollow, 1);
		SetPanelDepthByParent(m_BarPanelFollow, 1);
		// Shows the brother count against BROTHER_FOLLOW_MAX, e.g. 3 and 10 give "3/10";
		// cbUpdateSuccess refreshes it after the reply.
		m_friendCountLabel.text = Singleton<TW_OldBrotherManager>.Instance.CountBrother() + "/" + Singleton<TW_OldBrotherManager>.Instance.BROTHER_FOLLOW_MAX;
		m_userInfo.SetActive(false);
		Debug.Log("APIAccess");
		BM.requestListViewType = TW_OldBrotherManager.ListViewType.BRO_ALL;
		APIAccessParameter apiAccessParameter = new APIAccessParameter();
		apiAccessParameter.m_parameterDictionary = new Dictionary<string, object>();
		apiAccessParameter.m_parameterDictionary.Add("viewType", 0);
		// The handlers are named by string, so renaming cbListSuccess or cbListFail also requires
		// changing these strings.
		APIAgent.Instance.Access(APIAccessId.ID.OLDBROTHER_LIST, this, "cbListSuccess", "cbListFail", apiAccessParameter);
		isWaitAPI = true;
		if (!masterDataManager.Instance.userCompletionData.IsOpen)
		{
			m_userTrophyTexture.cachedTransform.parent.gameObject.SetActive(false);
		}
	}

	/// <summary>
	/// Waits two frames, then one frame at a time while the open animation plays or the request is
	/// pending, then one more frame before it builds the list and applies the tab.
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
	/// Ignored while the list request is pending, so the window stays open until a reply clears
	/// isWaitAPI.
	/// </summary>
	public override void Hide()
	{
		if (!isWaitAPI)
		{
			base.Hide();
		}
	}

	public void OnClick_OpenProfile()
	{
		if (!m_inProfile)
		{
			m_inProfile = true;
			Dictionary<string, object> finishParam = new Dictionary<string, object>();
			UIManager.ShowModal("PopupUserProfile", finishParam, delegate
			{
				m_inProfile = false;
			});
		}
	}

	public void OnClick_OpenSortWindow()
	{
		Dictionary<string, object> obj = new Dictionary<string, object>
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
		Dictionary<string, object> dictionary;
		Dictionary<string, object> data = dictionary = obj;
		// Acts only when the result carries "SortType". The order is ascending unless a
		// "Decending" key is present, and the list is then re-sorted.
		UIManager.ShowModal("PopupBrotherSortSettings", dictionary, delegate(Dictionary<string, object> x)
		{
			if (x.ContainsKey("SortType"))
			{
				m_sortType = (TW_OldBrotherManager.BroSort)x["SortType"];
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
		// ARENA_RANK passes the inverted flag, so choosing ascending arena rank hands SortBroList
		// false; every other sort type passes the flag unchanged.
		if (m_sortType == TW_OldBrotherManager.BroSort.ARENA_RANK)
		{
			TW_OldBrotherManager.SortBroList(m_brotherList, m_sortType, !m_isSortAscending);
		}
		else
		{
			TW_OldBrotherManager.SortBroList(m_brotherList, m_sortType, m_isSortAscending);
		}
		// Rows read m_brotherList by index, so all visible items are redrawn after sorting.
		m_WrapFollow.UpdateAllItems();
	}

	/// <summary>
	/// Used as each row's callback. It opens a new instance of this window whose callback is the
	/// current Callback combined with Hide, so when the new window loads, it runs the caller's
	/// action and closes this one. With a null Callback, the combined delegate is just Hide.
	/// </summary>
	private void UpdateList()
	{
		Dictionary<string, object> dictionary;
		Dictionary<string, object> data = dictionary = new Dictionary<string, object>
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
		UIManager.ShowModal("TW_PopupOldBrotherList", dictionary);
	}

	/// <summary>
	/// Clears the wait flag, stamps both list timers with the current UTC time, and hands off to
	/// cbUpdateSuccess; when either list holds new entries, it first sets requestListViewType to
	/// BRO_ALL.
	/// </summary>
	private void cbListSuccess()
	{
		isWaitAPI = false;
		TW_OldBrotherManager.GetListTimer = UIUtil.UtcNowTime;
		TW_OldBrotherManager.GetFollowCountTimer = UIUtil.UtcNowTime;
		if (BM.IsIncludeNewAtList(TW_OldBrotherManager.ListViewType.BRO_FOLLOW) || BM.IsIncludeNewAtList(TW_OldBrotherManager.ListViewType.BRO_FOLLOWER))
		{
			Singleton<TW_OldBrotherManager>.Instance.requestListViewType = TW_OldBrotherManager.ListViewType.BRO_ALL;
			cbUpdateSuccess();
			return;
		}
		cbUpdateSuccess();
	}

	/// <summary>
	/// On failure only the wait flag is cleared, so Hide works again but no list is built.
	/// </summary>
	private void cbListFail()
	{
		Debug.LogWarning("cbListFail");
		isWaitAPI = false;
	}

	/// <summary>
	/// Starts the list build, shows the invitee, resets NewBrotherCnt to 0, refreshes the count
	/// label and then runs Callback, if one is set.
	/// </summary>
	private void cbUpdateSuccess()
	{
		StartCoroutine(WaitForAnimation());
		SetInvitee();
		Singleton<TW_OldBrotherManager>.Instance.NewBrotherCnt = 0;
		m_friendCountLabel.text = Singleton<TW_OldBrotherManager>.Instance.CountBrother() + "/" + Singleton<TW_OldBrotherManager>.Instance.BROTHER_FOLLOW_MAX;
		if (Callback != null)
		{
			Callback();
		}
	}

	private void SetInvitee()
	{
		if (Singleton<TW_OldBrotherManager>.Instance.m_oldBrotherInvitee != null)
		{
			m_userName.text = Singleton<TW_OldBrotherManager>.Instance.m_oldBrotherInvitee.Nickname;
			monsterMasterData monsterMasterData = masterDataManager.Instance.getMonsterMasterData(Singleton<TW_OldBrotherManager>.Instance.m_oldBrotherInvitee.LeadMonsterId);
			MonsterManager.SetMonsterIconTexture(monsterMasterData.MonsterId, m_userMonsterIcon);
			// The border uses the lead monster's attribute only when it is awakened; otherwise it
			// uses 0.
			MonsterManager.SetMonsterBorderTexture((!Singleton<TW_OldBrotherManager>.Instance.m_oldBrotherInvitee.IsLeadMonsterAwake) ? 0 : monsterMasterData.Attribute, m_userMonsterIconBorder, m_userMonsterIconAwaken);
			// The "n0" format adds group separators and no decimals, so 12345 becomes "12,345"
			// under an English culture.
			m_userRank.text = Singleton<TW_OldBrotherManager>.Instance.m_oldBrotherInvitee.Level.ToString("n0");
			m_useTrophyCount.text = Singleton<TW_OldBrotherManager>.Instance.m_oldBrotherInvitee.TrophyCnt.ToString("n0");
			m_userTrophyTexture.mainTexture = AssetManager.GetItemTexture(16);
			PvPUserClassInfo.SetupClassIcon(m_userArenaIcon, Singleton<TW_OldBrotherManager>.Instance.m_oldBrotherInvitee.ArenaClassId);
			m_userClearEvent.text = Singleton<TW_OldBrotherManager>.Instance.m_oldBrotherInvitee.EventClrCnt.ToString("n0");
			UserTitle.SetupTitle(m_titleLabel, m_titleSprite, m_titleSubTexture, Singleton<TW_OldBrotherManager>.Instance.m_oldBrotherInvitee.TitleId);
			m_namePlate.spriteName = UserFrame.GetNameFrameSprite(Singleton<TW_OldBrotherManager>.Instance.m_oldBrotherInvitee.FrameId);
			m_userInfo.SetActive(true);
			m_CheckBtn.SetActive(Singleton<TW_OldBrotherManager>.Instance.m_oldBrotherInvitee.FollowType == BrotherData.FOLLOW_TYPE.FOLLOWER);
		}
		else
		{
			m_userInfo.SetActive(false);
		}
	}

	public void ChangeTab()
	{
		switch (Type)
		{
		case ListType.Follow:
			m_ScrollViewFollow.SetActive(true);
			break;
		case ListType.Follower:
			break;
		}
		// The no-friend text appears when the merged follow and follower dictionary is empty.
		m_TxtNoFriend.SetActive(FollowDic == null || FollowDic.Count == 0);
	}

	public void OpenPopupBrotherHint()
	{
		if (!isWaitAPI)
		{
			Dictionary<string, object> dictionary;
			Dictionary<string, object> data = dictionary = new Dictionary<string, object>
			{
				{
					"route",
					PopupBrotherHint.BeforeRoute.Brother
				}
			};
			UIManager.ShowModal("PopupBrotherHint", dictionary);
		}
	}

	/// <summary>
	/// Replaces Callback with cbCallback before passing it on, so later successful loads in this
	/// window run cbCallback instead of the caller's action. The confirm popup gets the Cancel
	/// type, the invitee and callbackFail.
	/// </summary>
	public void OpenPopupCheck()
	{
		Callback = cbCallback;
		Dictionary<string, object> obj = new Dictionary<string, object>
		{
			{
				"type",
				TW_PopupOldBrotherConfirm.ConfirmType.Cancel
			},
			{
				"brotherData",
				Singleton<TW_OldBrotherManager>.Instance.m_oldBrotherInvitee
			},
			{
				"callback",
				Callback
			}
		};
		Action value = callbackFail;
		obj["callbackFail"] = value;
		Dictionary<string, object> data = obj;
		UIManager.ShowModal("TW_PopupOldBrotherConfirm", data);
	}

	/// <summary>
	/// Drops the manager's invitee so that SetInvitee hides the panel, then rebuilds the list and
	/// the count label.
	/// </summary>
	public void callbackFail()
	{
		isWaitAPI = false;
		Singleton<TW_OldBrotherManager>.Instance.m_oldBrotherInvitee = null;
		StartCoroutine(WaitForAnimation());
		SetInvitee();
		Singleton<TW_OldBrotherManager>.Instance.NewBrotherCnt = 0;
		m_friendCountLabel.text = Singleton<TW_OldBrotherManager>.Instance.CountBrother() + "/" + Singleton<TW_OldBrotherManager>.Instance.BROTHER_FOLLOW_MAX;
	}

	/// <summary>
	/// Same refresh as callbackFail, but it keeps the invitee.
	/// </summary>
	public void cbCallback()
	{
		isWaitAPI = false;
		StartCoroutine(WaitForAnimation());
		SetInvitee();
		Singleton<TW_OldBrotherManager>.Instance.NewBrotherCnt = 0;
		m_friendCountLabel.text = Singleton<TW_OldBrotherManager>.Instance.CountBrother() + "/" + Singleton<TW_OldBrotherManager>.Instance.BROTHER_FOLLOW_MAX;
	}

	private void CreateFollowList()
	{
		if (FollowDic != null)
		{
			m_brotherList = new List<BrotherData>();
			foreach (KeyValuePair<int, BrotherData> item in FollowDic)
			{
				m_brotherList.Add(item.Value);
			}
			TW_OldBrotherManager.SortBroList(m_brotherList, m_sortType, m_isSortAscending);
			GameObject objResource = Resources.Load<GameObject>("UIWidgets/LIstPartBrother");
			// Creates at most five row objects, one fewer than... rather, min(count, 5): 12
			// entries create 5 rows and show the scroll bar panel, while 3 entries create 3 rows
			// and hide it.
			m_WrapFollow.RegisterGroup("ListPartFollow", PartHeight, (m_brotherList.Count >= 5) ? 5 : m_brotherList.Count, m_brotherList.Count, objResource, null, delegate(GameObject go, int index, int rIndex)
			{
				// The row index can be negative, so its absolute value is used: rIndex -3 reads
				// entry 3, and indexes past the end leave the row untouched.
				int num = (rIndex >= 0) ? rIndex : (-rIndex);
				if (m_brotherList.Count > num)
				{
					InitListPartObject(go, m_brotherList[num]);
				}
			});
			m_BarPanelFollow.gameObject.SetActive(m_brotherList.Count > 5);
		}
	}

	private void InitListPartObject(GameObject gameObject, BrotherData brotherData)
	{
		Action callback = UpdateList;
		Dictionary<string, object> dictionary;
		Dictionary<string, object> data = dictionary = new Dictionary<string, object>();
		BrotherData.FOLLOW_TYPE followType = brotherData.FollowType;
		// FOLLOWER entries get the cancel list part type; all others get the plain list type.
		ListPartBrother.ListType value = ((followType != BrotherData.FOLLOW_TYPE.FOLLOWER) ? ListPartBrother.ListType.OldBrotherList : ListPartBrother.ListType.OldBrotherCancelList);
		dictionary.Add("type", value);
		dictionary.Add("brotherData", brotherData);
		dictionary.Add("callback", callback);
		data = dictionary;
		ListPartBrother component = gameObject.GetComponent<ListPartBrother>();
		component.UpdateData(data);
	}

	private enum ListType
	{
		Follow,
		Follower
	}
}
