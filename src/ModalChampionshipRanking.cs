/*
 * Shows a paged championship ranking list in a modal and draws border and cut-off marker lines
 * across it. Initialize resets the view, waits for the opening animation, then requests a page
 * from the server. SuccessGetRankingData builds the list rows, pager entry and marker lines, then
 * scrolls to a focus row. Button taps change the request's view type and offset and send the
 * request again. m_buttonLock is held for the whole request, and m_waitingReload is held for a
 * fixed two seconds; both gate further taps.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class ModalChampionshipRanking : UIWindow
{
	[SerializeField]
	private GameObject goListViewObject;

	[SerializeField]
	private GameObject m_SemiListViewObject;

	[SerializeField]
	private GameObject m_BorderLineObj;

	[SerializeField]
	private GameObject m_SemiBorderLineObj;

	[SerializeField]
	private GameObject m_CutBorderLineObj;

	[SerializeField]
	private GameObject m_SemiCutBorderLineObj;

	[SerializeField]
	private UILabel m_titleLabel;

	[SerializeField]
	private UIButton m_LoadBorderBtn;

	[SerializeField]
	private UIButton m_LoadTopBtn;

	[SerializeField]
	private UIButton m_LoadSelfRankBtn;

	[SerializeField]
	private UILabel m_NoRankingLabel;

	[SerializeField]
	private GameObject m_reloadButton;

	[SerializeField]
	private GameObject m_LineButton;

	[SerializeField]
	private GameObject m_TopButton;

	[SerializeField]
	private GameObject m_SelfButton;

	[SerializeField]
	private UILabel m_SemiBorderLineLabel;

	[SerializeField]
	private UILabel m_BorderButtonLabel;

	/// <summary>
	/// Scroll view for the list that matches the current round type; reassigned on every successful
	/// load.
	/// </summary>
	private ScrollViewSystem m_ViewSystem;

	private ChampionshipRankingInfo m_rankinginfo;

	/// <summary>
	/// View type sent with the next request. Paging switches it to 2 while m_ViewTypeButton keeps
	/// the last button choice, so a reload can return to that choice.
	/// </summary>
	private int m_viewType = 1;

	/// <summary>
	/// Set while a request is in flight. Hide does nothing while it is set, and IsLockedTipsWindow
	/// reports it.
	/// </summary>
	private bool m_buttonLock;

	/// <summary>
	/// Two-second cooldown after each request; every tap handler returns early while it is set.
	/// </summary>
	private bool m_waitingReload;

	private string m_groupId = string.Empty;

	/// <summary>
	/// Row index that SetSelfPosition scrolls to after a load.
	/// </summary>
	private int m_SelfIndex;

	/// <summary>
	/// One-based rank sent as "offset". For every view type except 2 it is rewritten from the first
	/// returned row, so paging continues from the page on screen. For example, rows ranked 34 to 43
	/// make it 34, and ShowNext then asks for 44.
	/// </summary>
	private int m_offset = 1;

	private int m_ViewTypeButton = 1;

	private const int RANKING_LIMIT_NUM = 10;

	public override void Initialize(Dictionary<string, object> data, Action<Dictionary<string, object>> cb)
	{
		base.Initialize(data, cb);
		// A missing GroupId falls back to "0", which is handled the same as an empty id.
		this.m_groupId = UIUtil.GetData<string>(data, "GroupId", "0");
		this.m_viewType = 1;
		this.m_ViewTypeButton = 1;
		if (this.m_groupId == string.Empty || this.m_groupId == "0")
		{
			this.Hide();
		}
		this.m_BorderLineObj.SetActive(false);
		this.m_SemiBorderLineObj.SetActive(false);
		this.m_CutBorderLineObj.SetActive(false);
		this.m_SemiCutBorderLineObj.SetActive(false);
		this.m_buttonLock = false;
		this.m_waitingReload = false;
		this.m_titleLabel.text = string.Empty;
		this.m_LineButton.SetActive(false);
		this.m_TopButton.SetActive(false);
		this.m_SelfButton.SetActive(false);
		// Only the presence of the key matters; its value is never read.
		if (data.ContainsKey("SetReloadButton"))
		{
			this.m_reloadButton.SetActive(true);
		}
		else
		{
			this.m_reloadButton.SetActive(false);
		}
		// The first load starts only after the window animation finishes.
		this.Wait();
	}

	public override void OnFinal()
	{
		base.OnFinal();
	}

	private void Wait()
	{
		base.StartCoroutine(this.WaitForAnimation());
	}

	private IEnumerator WaitForAnimation()
	{
		// Two end-of-frame yields run before the animation check, so the check is not made on the
		// frame the window opens.
		yield return new WaitForEndOfFrame();
		yield return new WaitForEndOfFrame();
		while (this.IsAnimationPlaying())
		{
			yield return new WaitForEndOfFrame();
		}
		this.cb_ListOK();
		yield break;
	}

	private void cb_ListOK()
	{
		this.ReLoadRankingData();
	}

	private void SetupRankingData()
	{
		// A null result means there is nothing to show, and only the no-ranking label is enabled.
		this.m_rankinginfo = RankingManager.Instance.GetChampionShipRankinginfo(this.m_groupId, this.m_viewType);
		if (this.m_rankinginfo != null)
		{
			this.BorderButtonTextSet();
			// Round type 0 uses the main list without the border, top and self buttons. Any other
			// round type uses the second list and shows those buttons.
			if (this.m_rankinginfo.roundType == 0)
			{
				this.goListViewObject.SetActive(true);
				this.m_SemiListViewObject.SetActive(false);
				this.m_ViewSystem = this.goListViewObject.GetComponent<ScrollViewSystem>();
				this.m_LineButton.SetActive(false);
				this.m_TopButton.SetActive(false);
				this.m_SelfButton.SetActive(false);
			}
			else
			{
				this.goListViewObject.SetActive(false);
				this.m_SemiListViewObject.SetActive(true);
				this.m_ViewSystem = this.m_SemiListViewObject.GetComponent<ScrollViewSystem>();
				this.m_LineButton.SetActive(true);
				this.m_TopButton.SetActive(true);
				this.m_SelfButton.SetActive(true);
			}
			if (this.m_ViewSystem != null)
			{
				this.m_ViewSystem.Clear();
				this.m_ViewSystem.Init();
				if (this.m_ViewSystem.ScrollView != null)
				{
					this.SetPanelDepthByParent(this.m_ViewSystem.ScrollView.panel, 1);
					this.SetPanelDepthByParent(this.m_ViewSystem.BarContainerPanel, 2);
				}
			}
			if (this.m_viewType != 2)
			{
				this.m_offset = this.m_rankinginfo.ChampionshipRankingDataList[0].rank;
			}
			this.m_NoRankingLabel.gameObject.SetActive(false);
			this.m_titleLabel.text = UIUtil.Format(UIManager.LocalizeKey("CHAMPIONSHIP_RANKING_TITLE"), new object[]
			{
				this.m_rankinginfo.rankingTitle
			});
			List<ChampionshipRankingData> championshipRankingDataList = this.m_rankinginfo.ChampionshipRankingDataList;
			List<Dictionary<string, object>> rowList = new List<Dictionary<string, object>>();
			// A value of -2 means no marker line. A value of -1 means the line sits above the
			// first row, because the marker rank is just before it. For example, if the first row
			// is rank 11 and the border rank is 10, the index becomes -1.
			int borderIndex = -2;
			int cutIndex = -2;
			this.m_SelfIndex = 0;
			int borderRank = 0;
			if (this.m_rankinginfo.borderPlayerData != null)
			{
				borderRank = this.m_rankinginfo.borderPlayerData.rank;
			}
			else
			{
				// Without border player data the border button stays disabled. WaitReloadButton
				// only re-enables it when that data exists.
				UIUtil.SetDisableButtonWithLabel(this.m_LineButton, true, true, 0.6f, false);
				this.m_LoadBorderBtn.collider.enabled = false;
				this.m_LoadBorderBtn.enabled = false;
			}
			int cutRank = 0;
			if (this.m_rankinginfo.cutOffLinePlayerData != null)
			{
				cutRank = this.m_rankinginfo.cutOffLineRank;
			}
			for (int i = 0; i < championshipRankingDataList.Count; i++)
			{
				if (borderRank == championshipRankingDataList[i].rank)
				{
					borderIndex = i;
				}
				else if (borderRank == championshipRankingDataList[0].rank - 1 && this.m_rankinginfo.borderPlayerData != null)
				{
					borderIndex = -1;
				}
				if (cutRank == championshipRankingDataList[i].rank)
				{
					cutIndex = i;
				}
				else if (cutRank == championshipRankingDataList[0].rank - 1 && this.m_rankinginfo.cutOffLinePlayerData != null)
				{
					cutIndex = -1;
				}
				if (championshipRankingDataList[i].self && this.m_viewType == 1)
				{
					this.m_SelfIndex = i;
				}
				else if (this.m_viewType == 4)
				{
					this.m_SelfIndex = borderIndex;
				}
				else if (this.m_viewType == 5)
				{
					this.m_SelfIndex = cutIndex;
				}
				bool cutFlag = championshipRankingDataList[i].rankingStatus == 3;
				Dictionary<string, object> rowData = new Dictionary<string, object>();
				rowData.Add("RankData", championshipRankingDataList[i]);
				rowData.Add("ModalChampionshipRanking", this);
				rowData.Add("CutFlag", cutFlag);
				rowList.Add(rowData);
			}
			if (this.m_ViewSystem != null)
			{
				this.m_ViewSystem.SetData("ListPartChampionshipRankng", rowList, null, true);
			}
			// Worked example: offset 11, totalRecord 25, 10 rows ending at rank 20 give hasNext
			// true and hasPrevious true. If the last row were rank 25, or fewer than 10 rows came
			// back, hasNext would be false.
			bool hasNext = this.m_offset + 1 < this.m_rankinginfo.totalRecord;
			bool hasPrevious = this.m_offset > 1;
			// A short page is taken as the end of the list; RANKING_LIMIT_NUM is also the "limit" sent
			// to the server.
			if (this.m_rankinginfo.ChampionshipRankingDataList.Count < RANKING_LIMIT_NUM)
			{
				hasNext = false;
			}
			if (this.m_rankinginfo.ChampionshipRankingDataList[this.m_rankinginfo.ChampionshipRankingDataList.Count - 1].rank == this.m_rankinginfo.totalRecord)
			{
				hasNext = false;
			}
			// The pager is added after the rank rows. Its dictionary only holds the "next" and
			// "pre" callbacks that apply.
			if (hasNext || hasPrevious)
			{
				List<Dictionary<string, object>> pagerList = new List<Dictionary<string, object>>();
				Dictionary<string, object> pagerData = new Dictionary<string, object>();
				if (hasNext)
				{
					pagerData.Add("next", new Action(this.ShowNext));
				}
				if (hasPrevious)
				{
					pagerData.Add("pre", new Action(this.ShowPrevious));
				}
				pagerList.Add(pagerData);
				this.m_ViewSystem.AddData("ListPartNextPrevious", pagerList, null, true);
			}
			// Values of -1 and above are real positions; -2 hides both copies of the line.
			if (borderIndex >= -1)
			{
				this.m_BorderLineObj.SetActive(true);
				this.m_SemiBorderLineObj.SetActive(true);
				this.SetPositionBorderLine(borderIndex);
			}
			else
			{
				this.m_BorderLineObj.SetActive(false);
				this.m_SemiBorderLineObj.SetActive(false);
			}
			if (cutIndex >= -1)
			{
				this.m_CutBorderLineObj.SetActive(true);
				this.m_SemiCutBorderLineObj.SetActive(true);
				this.SetPositionCutBorderLine(cutIndex);
			}
			else
			{
				this.m_CutBorderLineObj.SetActive(false);
				this.m_SemiCutBorderLineObj.SetActive(false);
			}
			// The top-of-list view is not scrolled to a row.
			if (this.m_viewType != 2)
			{
				base.StartCoroutine(this.SetSelfPosition(this.m_SelfIndex));
			}
		}
		else
		{
			this.m_NoRankingLabel.gameObject.SetActive(true);
		}
	}

	private IEnumerator SetSelfPosition(int index)
	{
		// Scrolling waits for the end of the frame because the rows were only handed to the view
		// earlier in this same frame.
		yield return new WaitForEndOfFrame();
		this.ScroolIndexPosition(index);
		yield break;
	}

	public override void Hide()
	{
		if (this.m_buttonLock)
		{
			return;
		}
		base.Hide();
	}

	private void SetBorderLineLabelSet()
	{
		this.m_SemiBorderLineLabel.text = this.m_rankinginfo.borderName;
	}

	/// <summary>
	/// Places the border line on both lists. An index of -1 puts it at the table's own Y. Any other
	/// index puts it at the row's bottom edge, computed as row Y + table Y - height / 2. For
	/// example, -120 + 200 - 40 = 40 for a row 80 high.
	/// </summary>
	private void SetPositionBorderLine(int _index)
	{
		if (this.m_ViewSystem == null || this.m_ViewSystem.ObjectList == null)
		{
			global::Debug.LogError("scrollViewのリストが作られていない");
			return;
		}
		if (this.m_ViewSystem.ObjectList.Count > _index && _index >= -1)
		{
			this.m_BorderLineObj.SetActive(true);
			this.m_SemiBorderLineObj.SetActive(true);
			if (_index == -1)
			{
				if (this.m_ViewSystem.ObjectList[0] != null && this.m_ViewSystem.ObjectList[0].MyGameObject.GetComponent<UIWidget>() != null)
				{
					float localY = this.m_ViewSystem.Table.transform.localPosition.y;
					Util.SetLocalY(this.m_BorderLineObj.transform, localY);
					Util.SetLocalY(this.m_SemiBorderLineObj.transform, localY);
				}
				else
				{
					global::Debug.LogError("リストのobjectがnull または　リストのプレハブにUIWidgetがついていない");
					this.m_BorderLineObj.SetActive(false);
					this.m_SemiBorderLineObj.SetActive(false);
				}
			}
			else if (this.m_ViewSystem.ObjectList[_index] != null && this.m_ViewSystem.ObjectList[_index].MyGameObject.GetComponent<UIWidget>() != null)
			{
				float y = this.m_ViewSystem.ObjectList[_index].MyGameObject.transform.localPosition.y;
				float height = this.m_ViewSystem.ObjectList[_index].MyGameObject.GetComponent<UIWidget>().height;
				float tableY = this.m_ViewSystem.Table.transform.localPosition.y;
				Util.SetLocalY(this.m_BorderLineObj.transform, y + tableY - height * 0.5f);
				Util.SetLocalY(this.m_SemiBorderLineObj.transform, y + tableY - height * 0.5f);
			}
			else
			{
				global::Debug.LogError("リストのobjectがnull または　リストのプレハブにUIWidgetがついていない index:" + _index);
				this.m_BorderLineObj.SetActive(false);
				this.m_SemiBorderLineObj.SetActive(false);
			}
			// The border name label is set whenever the index is in range, even if the row lookup
			// has just hidden the line.
			this.SetBorderLineLabelSet();
		}
		else
		{
			global::Debug.LogWarning("indexの値が範囲外" + _index);
			this.m_BorderLineObj.SetActive(false);
			this.m_SemiBorderLineObj.SetActive(false);
		}
	}

	/// <summary>
	/// Uses the same placement rules as SetPositionBorderLine, applied to the cut-off line objects.
	/// </summary>
	private void SetPositionCutBorderLine(int index)
	{
		if (this.m_ViewSystem == null || this.m_ViewSystem.ObjectList == null)
		{
			global::Debug.LogError("scrollViewのリストが作られていない");
			return;
		}
		if (this.m_ViewSystem.ObjectList.Count > index && index >= -1)
		{
			this.m_CutBorderLineObj.SetActive(true);
			this.m_SemiCutBorderLineObj.SetActive(true);
			if (index == -1)
			{
				if (this.m_ViewSystem.ObjectList[0] != null && this.m_ViewSystem.ObjectList[0].MyGameObject.GetComponent<UIWidget>() != null)
				{
					float localY = this.m_ViewSystem.Table.transform.localPosition.y;
					Util.SetLocalY(this.m_CutBorderLineObj.transform, localY);
					Util.SetLocalY(this.m_SemiCutBorderLineObj.transform, localY);
				}
				else
				{
					global::Debug.LogError("リストのobjectがnull または　リストのプレハブにUIWidgetがついていない");
					this.m_CutBorderLineObj.SetActive(false);
					this.m_SemiCutBorderLineObj.SetActive(false);
				}
			}
			else if (this.m_ViewSystem.ObjectList[index] != null && this.m_ViewSystem.ObjectList[index].MyGameObject.GetComponent<UIWidget>() != null)
			{
				float y = this.m_ViewSystem.ObjectList[index].MyGameObject.transform.localPosition.y;
				float height = this.m_ViewSystem.ObjectList[index].MyGameObject.GetComponent<UIWidget>().height;
				float tableY = this.m_ViewSystem.Table.transform.localPosition.y;
				Util.SetLocalY(this.m_CutBorderLineObj.transform, y + tableY - height * 0.5f);
				Util.SetLocalY(this.m_SemiCutBorderLineObj.transform, y + tableY - height * 0.5f);
			}
			else
			{
				global::Debug.LogError("リストのobjectがnull または　リストのプレハブにUIWidgetがついていない index:" + index);
				this.m_CutBorderLineObj.SetActive(false);
				this.m_SemiCutBorderLineObj.SetActive(false);
			}
			// The cut-off line shares the border name label.
			this.SetBorderLineLabelSet();
		}
		else
		{
			global::Debug.LogWarning("indexの値が範囲外" + index);
			this.m_CutBorderLineObj.SetActive(false);
			this.m_SemiCutBorderLineObj.SetActive(false);
		}
	}

	/// <summary>
	/// Each tap alternates between view types 4 and 5; both keep the border button highlighted.
	/// </summary>
	public void OnTapLoadBorder()
	{
		if (this.m_buttonLock || this.m_waitingReload)
		{
			return;
		}
		if (this.m_ViewTypeButton == 4)
		{
			this.m_viewType = 5;
			this.m_ViewTypeButton = 5;
		}
		else
		{
			this.m_viewType = 4;
			this.m_ViewTypeButton = 4;
		}
		this.ToggleButton();
		this.ReLoadRankingData();
	}

	public void OnTapLoadTop()
	{
		if (this.m_buttonLock || this.m_waitingReload)
		{
			return;
		}
		this.m_viewType = 2;
		this.m_ViewTypeButton = 2;
		// The top view always restarts from rank 1.
		this.m_offset = 1;
		this.ToggleButton();
		this.ReLoadRankingData();
	}

	public void OnTapLoadSelfRank()
	{
		if (this.m_buttonLock || this.m_waitingReload)
		{
			return;
		}
		this.m_viewType = 1;
		this.m_ViewTypeButton = 1;
		this.ToggleButton();
		this.ReLoadRankingData();
	}

	public void OnTapReloadCurrentRanking()
	{
		if (this.m_buttonLock || this.m_waitingReload)
		{
			return;
		}
		// Brings back the view type of the last button pressed, dropping the 2 set by paging, but
		// keeps the current offset.
		this.m_viewType = this.m_ViewTypeButton;
		this.ReLoadRankingData();
	}

	private void ToggleButton()
	{
		if (this.m_ViewTypeButton == 4)
		{
			this.m_LoadBorderBtn.normalSprite = "Button_Square_Alt";
			this.m_LoadTopBtn.normalSprite = "Button_Square_Normal";
			this.m_LoadSelfRankBtn.normalSprite = "Button_Square_Normal";
		}
		else if (this.m_ViewTypeButton == 2)
		{
			this.m_LoadBorderBtn.normalSprite = "Button_Square_Normal";
			this.m_LoadTopBtn.normalSprite = "Button_Square_Alt";
			this.m_LoadSelfRankBtn.normalSprite = "Button_Square_Normal";
		}
		else if (this.m_ViewTypeButton == 1)
		{
			this.m_LoadBorderBtn.normalSprite = "Button_Square_Normal";
			this.m_LoadTopBtn.normalSprite = "Button_Square_Normal";
			this.m_LoadSelfRankBtn.normalSprite = "Button_Square_Alt";
		}
		else if (this.m_ViewTypeButton == 5)
		{
			this.m_LoadBorderBtn.normalSprite = "Button_Square_Alt";
			this.m_LoadTopBtn.normalSprite = "Button_Square_Normal";
			this.m_LoadSelfRankBtn.normalSprite = "Button_Square_Normal";
		}
	}

	private IEnumerator WaitReloadUnlock()
	{
		// The cooldown ends after two seconds whether or not the server has answered. m_buttonLock
		// still holds until the response arrives.
		yield return new WaitForSeconds(2f);
		this.m_waitingReload = false;
		this.WaitReloadButton(this.m_waitingReload);
		yield break;
	}

	private void ReLoadRankingData()
	{
		// The lock is taken before the request is sent so that Hide is ignored until the success
		// or failure handler releases it.
		this.SetTipsOpenWindowLock(true);
		this.m_waitingReload = true;
		this.WaitReloadButton(this.m_waitingReload);
		base.StartCoroutine(this.WaitReloadUnlock());
		APIAccessParameter accessParameter = new APIAccessParameter();
		Dictionary<string, object> parameters = new Dictionary<string, object>();
		parameters.Add("ViewType", this.m_viewType);
		parameters.Add("EventType", 14);
		parameters.Add("GroupId", this.m_groupId);
		parameters.Add("limit", RANKING_LIMIT_NUM);
		parameters.Add("offset", this.m_offset);
		accessParameter.m_parameterDictionary = parameters;
		// The success and failure handlers are passed by name as strings, so those strings must
		// match the method names below.
		APIAgent.Instance.Access(APIAccessId.ID.API_RANKING_BORDER_LIST, this, "SuccessGetRankingData", "FaildGetRankingData", accessParameter, false);
	}

	private void WaitReloadButton(bool wait)
	{
		UIUtil.SetDisableButton(this.m_TopButton, wait);
		UIUtil.SetDisableButton(this.m_SelfButton, wait);
		UIUtil.SetDisableButton(this.m_reloadButton, wait);
		// Before any data has loaded, the border button's collider is simply switched off.
		if (this.m_rankinginfo != null)
		{
			if (this.m_rankinginfo.borderPlayerData != null)
			{
				this.m_LoadBorderBtn.collider.enabled = !wait;
				this.m_LoadBorderBtn.enabled = !wait;
				UIUtil.SetDisableButton(this.m_LineButton, wait);
			}
		}
		else
		{
			this.m_LoadBorderBtn.collider.enabled = false;
		}
	}

	private void SuccessGetRankingData()
	{
		this.SetupRankingData();
		this.SetTipsOpenWindowLock(false);
	}

	private void FaildGetRankingData()
	{
		// The lock must be released before Hide, because Hide returns early while m_buttonLock is
		// set.
		this.SetTipsOpenWindowLock(false);
		this.Hide();
	}

	/// <summary>
	/// Scrolls so that the row at _index comes into view, using that row's height as the height of
	/// every row. Nothing moves when all rows fit in the panel. For example, with row height 80,
	/// ten rows need 800, which is more than a 600-high panel, so index 3 scrolls to y = -300 + 240
	/// - 80 = -140.
	/// </summary>
	private void ScroolIndexPosition(int _index)
	{
		if (this.m_ViewSystem == null || this.m_ViewSystem.ObjectList == null)
		{
			global::Debug.LogError("ScroolIndexPosition scrollViewのリストが作られていない");
			return;
		}
		if (_index >= this.m_ViewSystem.ObjectList.Count)
		{
			global::Debug.LogWarning("ScroolIndexPosition _indexの値が不正" + _index);
			return;
		}
		if (_index < 0)
		{
			global::Debug.LogWarning("ScroolIndexPosition _indexの値が不正" + _index);
			return;
		}
		if (this.m_ViewSystem.ObjectList[0].MyGameObject == null)
		{
			return;
		}
		float height = this.m_ViewSystem.ObjectList[_index].MyGameObject.GetComponent<UIWidget>().height;
		if (height * (float)this.m_ViewSystem.ObjectList.Count < this.m_ViewSystem.ScrollView.panel.height)
		{
			return;
		}
		Vector3 localPosition = this.m_ViewSystem.transform.localPosition;
		localPosition.y = this.m_ViewSystem.ScrollView.panel.height * -0.5f + height * (float)_index - height;
		this.m_ViewSystem.ScrollView.MoveToPosition(localPosition);
		this.m_ViewSystem.ScrollView.UpdatePosition();
	}

	private void BorderButtonTextSet()
	{
		global::Debug.Log("m_ViewTypeButton = " + this.m_ViewTypeButton);
		// View type 5 always gets the lose-line label, whatever the round. For other types the
		// label depends on whether the round is marked final for its round type.
		if (this.m_ViewTypeButton == 5)
		{
			this.m_BorderButtonLabel.text = UIManager.LocalizeKey("CHAMPIONSHIP_COIN_LOSE_LINE");
		}
		else if (this.m_rankinginfo.roundType == 1)
		{
			if (ChampionshipScheduleInfo.IsFinal(PvPInfomation.RoundType.SEMIFINALS, this.m_rankinginfo.roundId))
			{
				this.m_BorderButtonLabel.text = UIManager.LocalizeKey("CHAMPIONSHIP_COIN_WIN_LINE");
			}
			else
			{
				this.m_BorderButtonLabel.text = UIManager.LocalizeKey("BREAKTHROUGH_LINE");
			}
		}
		else if (this.m_rankinginfo.roundType == 2)
		{
			if (ChampionshipScheduleInfo.IsFinal(PvPInfomation.RoundType.FINAL, this.m_rankinginfo.roundId))
			{
				this.m_BorderButtonLabel.text = UIManager.LocalizeKey("CHAMPIONSHIP_VICTORY_LINE");
			}
			else
			{
				this.m_BorderButtonLabel.text = UIManager.LocalizeKey("BREAKTHROUGH_LINE");
			}
		}
	}

	public void SetTipsOpenWindowLock(bool _lock)
	{
		this.m_buttonLock = _lock;
	}

	public bool IsLockedTipsWindow()
	{
		return this.m_buttonLock;
	}

	private void ShowNext()
	{
		this.m_viewType = 2;
		// The offset is clamped to 1..totalRecord. For example, offset 11 with totalRecord 25
		// becomes 21.
		this.m_offset = Mathf.Clamp(this.m_offset + RANKING_LIMIT_NUM, 1, this.m_rankinginfo.totalRecord);
		this.ReLoadRankingData();
	}

	private void ShowPrevious()
	{
		this.m_viewType = 2;
		// Going back from offset 1 clamps -9 up to 1.
		this.m_offset = Mathf.Clamp(this.m_offset - RANKING_LIMIT_NUM, 1, this.m_rankinginfo.totalRecord);
		this.ReLoadRankingData();
	}
}
