/*
 * Shows the news popup. Once the open animation settles, a coroutine builds a flat row list from
 * the user's information items and feeds it to a multi-group wrap content: pickups are loaded as
 * fixed widgets, and the other rows are recycled through UpdateNews. Small pickups are paired two
 * per row, while the trouble, dream and update entries are kept out of the list; the first two
 * drive their own buttons instead. CheckOpen is handed to every row and recomputes whether any
 * prize is unclaimed, which toggles the receive-all button. m_PopupLock keeps one detail modal
 * open at a time, and m_isLock blocks a repeat server request until the reply arrives.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;
using System;

public class PopupNewsList : UIWindow
{
	/// <summary>
	/// Chooses which face of the trouble button shows: ENABLE_NEW swaps the plain label for the
	/// exclamation sprite.
	/// </summary>
	private enum TroubleButtonMode {
		DISABLE = 0,
		ENABLE = 1,
		ENABLE_NEW = 2,
	}

	private enum DreamButtonMode {
		INVISIBLE = 0,
		VISIBLE = 1,
		VISIBLE_NEW = 2,
	}

	[SerializeField]
	private UIScrollView m_scrollView;
	[SerializeField]
	private UIWrapContentMulti m_wrap;
	[SerializeField]
	private GameObject m_noNewsText;
	[SerializeField]
	private UISprite m_receiveBtn;
	[SerializeField]
	private UILabel m_receiveBtnLabel;
	[SerializeField]
	private GameObject m_TroubleBtnObj;
	[SerializeField]
	private UISprite m_TroubleBtnExclamation;
	[SerializeField]
	private UILabel m_TroubleBtnLabel;
	[SerializeField]
	private UILabel m_TroubleBtnExclamationLabel;
	[SerializeField]
	private GameObject m_DreamBtnObj;
	[SerializeField]
	private GameObject m_DreamBtnNewObj;

	/// <summary>
	/// True while at least one item has unclaimed prizes. CheckOpen sets it and OpnePresentResult
	/// clears it, and OnAllKaifeng does nothing while it is false.
	/// </summary>
	private bool m_isOpen;
	/// <summary>
	/// Set before a claim or dream-board request and released by OpnePresentResult, Error or
	/// OpenDreamBoard.
	/// </summary>
	private bool m_isLock;
	/// <summary>
	/// Index into informationListItems of the trouble report, or -1 when there is none.
	/// </summary>
	int m_TroubleReportIndex = -1;
	/// <summary>
	/// Index of the dream board entry, or -1; both dream handlers bounds-check it against the live
	/// array.
	/// </summary>
	int m_DreamReportIndex = -1;
	/// <summary>
	/// Set while a detail modal opened from this list is showing; that modal's close callback
	/// clears it.
	/// </summary>
	bool m_PopupLock = false;
	/// <summary>
	/// Becomes true once any listed item offers a prize of asset category 12. Nothing here resets
	/// it, so it stays true across RefreshList calls. It adds a prize category to the claim
	/// request.
	/// </summary>
	bool m_isContainMaterial = false;

	public UIWrapContentMulti PublicWrap {
		get { return m_wrap; }
	}

	/// <summary>
	/// One dictionary per wrap row: small-pickup pair rows come first, then ordinary news rows.
	/// UpdateNews reads rows by position.
	/// </summary>
	List<Dictionary<string, object>> m_parameterList = new List<Dictionary<string, object>>();
	/// <summary>
	/// The same instance goes to every small-pickup row, so all of them share whatever it holds.
	/// </summary>
	Dictionary<string, Texture> SmallBannerDic = new Dictionary<string, Texture> ();

	/// <summary>
	/// Read from master data on every access, so each length and index check runs against the array
	/// as it is at that moment.
	/// </summary>
	private informationListItem[] informationListItems
	{
		get { return masterDataManager.Instance.userEtcData.informationListItems; }
	}

	public override void Initialize(Dictionary<string, object> data, Action<Dictionary<string, object>> cb)
	{
		base.Initialize(data, cb);

		// The spinner stays up until NewsList runs after the animation; Hide also closes it in
		// case the popup is dismissed first.
		m_noNewsText.SetActive (false);
		UIManager.ShowOverlay ("Spinner");

		m_isOpen = false;
		m_PopupLock = false;

		// Seeds the trouble index before the list is built; BuildParameterList overwrites it with
		// the real position when it finds the trouble item.
		if(masterDataManager.Instance.troubleInformationId > 0)
		{
			m_TroubleReportIndex = 0;
		}

		// CheckOpen sets the receive button right away. The trouble button starts hidden and is
		// only enabled once BuildParameterList finds its item.
		CheckOpen();
		SwitchTroubleButtonMode(TroubleButtonMode.DISABLE);
		SwitchDreamButtonMode(DreamButtonMode.INVISIBLE);
		StartCoroutine(WaitForAnimation());
	}

	public void setPopupLock(bool _isLock)
	{
		m_PopupLock = _isLock;
	}

	/// <summary>
	/// Rebuilds the rows from current data and asks the wrap to redraw. Unlike NewsList, it does
	/// not clear or re-register groups.
	/// </summary>
	public void RefreshList(){
		BuildParameterList();
		m_wrap.UpdateAllItems();
	}

	public bool isPopupLock()
	{
		return m_PopupLock;
	}

	public override void OnFinal()
	{
		base.OnFinal ();
		// Runs the NextModal callback only on a normal close, not during a screen transition or a
		// forced destroy. OpnePresentResult nulls this entry when it passes the callback on, so it
		// is not invoked twice.
		if (!UIManager.IsInTransition () && !IsForceDestroy) {
			if (m_data != null && m_data.ContainsKey ("NextModal")) {
				Action<Dictionary<string,object>> cb = (Action<Dictionary<string,object>>)m_data ["NextModal"];
				if (cb != null) {
					cb.Invoke (null);
				}
			}
		}
	}

	// アニメーション終了を待つコルーチン
	private IEnumerator WaitForAnimation()
	{
		// Waits two frames, then polls each frame until the animation stops, and waits one more
		// frame before building the list.
		yield return new WaitForEndOfFrame();
		yield return new WaitForEndOfFrame();
		while(IsAnimationPlaying())
		{
			yield return new WaitForEndOfFrame();
		}

		yield return new WaitForEndOfFrame();
		NewsList();
	}

	private void BuildParameterList() {
		// Cleared first so that repeat calls from RefreshList don't duplicate rows.
		m_parameterList.Clear();
		//スモールピックアップの追加　方針：毎回追加　できれば、2つずつペアでwrapコンテントに渡したい
		List<informationListItem> SmallPickupList = new List<informationListItem> (masterDataManager.Instance.userEtcData.SmallPickupList);
		// Pairs pickups two per row: with 5 small pickups, i takes 0, 2 and 4, giving rows (0,1),
		// (2,3) and (4, null).
		for (int i = 0; i < SmallPickupList.Count; i += 2) {
			Dictionary<string, object> dic = new Dictionary<string, object> ();
			dic.Add ("LeftBanner", SmallPickupList [i]);
			dic.Add ("RightBanner", i + 1 < SmallPickupList.Count ? SmallPickupList [i + 1] : null);

			dic.Add ("SmallBannerDic", SmallBannerDic);
			dic.Add ("CheckOpen", new Action (CheckOpen));
			m_parameterList.Add (dic);
		}

		// Ordinary rows keep i as their index into informationListItems, so skipped items leave
		// gaps there, while indexNormal counts positions in m_parameterList.
		informationListItem[] array = masterDataManager.Instance.userEtcData.informationListItems;
		for (int i = 0; i < array.Length; i++) {
			// Hidden items and items with any banner type are skipped entirely, so their prizes
			// never set m_isContainMaterial.
			if (array [i].IsHidden) {
				continue;
			}

			if (array [i].BannerType != InformationBannerType.None) {
				continue;
			}
			if (array [i].PrizeDataArray != null && array [i].PrizeDataArray.Length > 0) {
				for (int j = 0; j < array [i].PrizeDataArray.Length; j++) {
					if (!m_isContainMaterial && array [i].PrizeDataArray [j].assetCategoryId == 12) {
						m_isContainMaterial = true;
						Debug.Log ("Yes!! these news infomations have contains material that can evolve!");
					}
				}
			}

			// Trouble and dream items get buttons instead of rows; if an item matched both ids,
			// only the trouble branch would run.
			if (array [i].InformationId == masterDataManager.Instance.troubleInformationId) {
				//トラブル報告
				m_TroubleReportIndex = i;
				if(array[i].IsNew)
				{
					SwitchTroubleButtonMode(TroubleButtonMode.ENABLE_NEW);	
				} else {
					SwitchTroubleButtonMode(TroubleButtonMode.ENABLE);
				}
				m_TroubleBtnLabel.text = UIManager.LocalizeKey("NEWS_REPORT_BUG");
				m_TroubleBtnExclamationLabel.text = UIManager.LocalizeKey("NEWS_REPORT_BUG");
			} else if (array [i].InformationId == masterDataManager.Instance.dreamInformationId) {
				m_DreamReportIndex = i;
				if(array[i].IsNew)
				{
					SwitchDreamButtonMode(DreamButtonMode.VISIBLE_NEW);
				} else {
					SwitchDreamButtonMode(DreamButtonMode.VISIBLE);
				}
			} else if (array [i].InformationId == masterDataManager.Instance.UpdateInfoId) {
				//アップデート報告
				//何もしない。表示しない。理由：ゲーム内で表示する必要がないから
				continue;
			} else {
				// count is read before Add, so it equals this row's position; with three pair rows
				// already present, the first news row gets indexNormal 3.
				int count = m_parameterList.Count;
				Dictionary<string, object> dic = new Dictionary<string, object> ();
				dic.Add ("index", i);
				dic.Add ("indexNormal", count);

				dic.Add ("CheckOpen", new Action (CheckOpen));
				dic.Add ("PopupNewsList", this);
				m_parameterList.Add (dic);
			}
		}
	}

	private void NewsList()
	{
		// The spinner is closed whether or not there is anything to list.
		UIManager.CloseOverlay ("Spinner");
		// Tests the raw item count, not the visible rows: if every item is hidden or special, the
		// no-news text stays off and no ListPartNews group is registered.
		if (informationListItems.Length > 0) {
			m_noNewsText.SetActive (false);
			if (m_scrollView != null) {
				SetPanelDepthByParent (m_scrollView.panel, 1);
			}

			List<GameObject> PickupObjectList = new List<GameObject>();
			m_wrap.ClearGroups();
			BuildParameterList ();


			// Each pickup gets its own instantiated widget carrying its master-data index, and
			// these objects are handed to the wrap ready-made.
			foreach (informationListItem pickup in masterDataManager.Instance.userEtcData.PickupList) {
				Dictionary<string, object> dicData = new Dictionary<string, object> ();

				dicData.Add ("index", masterDataManager.Instance.userEtcData.GetInformationIndex (pickup.InformationId));
				dicData.Add ("CheckOpen", new Action (CheckOpen));
				dicData.Add ("PopupNewsList", this);
				UIBase prefab = UIManager.LoadCommonWidget ("LIstPartNewsPickup", dicData);
				GameObject addPickupInfo = prefab.gameObject;
				PickupObjectList.Add (addPickupInfo);
			}
			if (PickupObjectList.Count > 0) {
				m_wrap.RegisterGroup ("Pickup", 300, PickupObjectList.Count, PickupObjectList.Count, null, PickupObjectList);
			}
			PickupObjectList.Clear ();

			if (m_parameterList.Count > 0) {
				GameObject prefab = Resources.Load<GameObject> ("UIWidgets/ListPartNews");
				// Passes at most 7 widget instances alongside the full row count, with UpdateNews
				// as the fill callback; with 20 rows the call gets 7 and 20.
				m_wrap.RegisterGroup ("ListPartNews", 150, (m_parameterList.Count > 7) ? 7 : m_parameterList.Count, m_parameterList.Count, prefab, null, UpdateNews);
			}
		} else {
			m_noNewsText.SetActive (true);
		}
	}

	public void UpdateNews(GameObject gobj, int index, int realIndex) {
		// A negative real index is folded to its absolute value, so -3 fills row 3; an index still
		// past the end leaves the widget's old content as it was.
		realIndex = (realIndex < 0) ? -realIndex : realIndex;
		WidgetNews wn = gobj.GetComponent<WidgetNews> ();
		if (realIndex >= 0 && realIndex < m_parameterList.Count) {
			Dictionary<string, object> data = m_parameterList [realIndex];
			wn.UpdateData (data);
		}
	}

	public override void Hide()
	{
		GameSoundManager.Instance.playSE (GameSoundManager._SOUND_SE._SOUND_SE_CANCEL);
		UIManager.CloseOverlay ("Spinner");
		base.Hide();
	}

	public void OnAllKaifeng()
	{
		// Ignored when nothing is claimable or a request is pending.
		if(m_isOpen == false) return;
		if(m_isLock) return;
		m_isLock = true;
		GameSoundManager.Instance.playSE (GameSoundManager._SOUND_SE._SOUND_SE_OK);

		var parameter = new APIAccessParameter ();

		// Receive type 1 with an empty id array; category 12 is added only if such a prize was
		// seen while the rows were built.
		parameter.m_nPresentRecieveType = 1;
		parameter.m_naPresentRecieveIds = new int[0];
		if (m_isContainMaterial) {
			parameter.m_prizeCategory = 12;
		}
		
		// The callbacks are passed as method-name strings, so OpnePresentResult and Error must
		// keep these exact names.
		APIAgent.Instance.Access(APIAccessId.ID.INFORMATION_GET_PRESENT, this, "OpnePresentResult", "Error", parameter);
	}
	
	private void OpnePresentResult()
	{
		m_isOpen = false;
		m_isLock = false;
		// Grays out and disables the receive button directly, the same look CheckOpen gives when
		// nothing is claimable.
		m_receiveBtn.color = new Color(0.5f, 0.5f, 0.5f, 0.5f);
		m_receiveBtnLabel.color = new Color(1f, 1f, 1f, .1f);
		m_receiveBtn.gameObject.GetComponent<BoxCollider>().enabled = false;

		// Hands the NextModal callback to the present popup and nulls it here, so OnFinal does not
		// invoke it again when this window closes.
		if(m_data != null && m_data.ContainsKey("NextModal"))
		{
			Action<Dictionary<string,object>> cb = (Action<Dictionary<string,object>>)m_data ["NextModal"];
			m_data["NextModal"] = null;
			UIManager.ShowModal ("PopupNewsPresent", null, cb);
		} else {
			UIManager.ShowModal ("PopupNewsPresent");
		}
		Hide();
	}

	private void Error()
	{
		m_isLock = false;
	}

	/// <summary>
	/// トラブル報告クリック
	/// </summary>
	public void OnTapTroubleReport () {
		// After a tap the button always returns to its plain face, even if the popup lock refused
		// to open the item.
		if (m_TroubleReportIndex >= 0 && m_TroubleReportIndex < informationListItems.Length) {
			OpenNewsInfo (m_TroubleReportIndex);
		}
		SwitchTroubleButtonMode (TroubleButtonMode.ENABLE);
	}

	public void OnTapDreamBoard () {
		if (m_DreamReportIndex < 0 || informationListItems.Length <= m_DreamReportIndex) {
			return;	
		}

		if(isPopupLock())
		{
			return;
		}
		m_isLock = true;
		informationListItem nl = informationListItems[m_DreamReportIndex];
		// On the first visit this clears the new flag locally and notifies the server, whose
		// success callback opens the board; later visits open it directly.
		if(nl.IsNew)
		{
			masterDataManager.Instance.userEtcData.ResetUnConfirmCnt();;
			nl.IsNew = false;
			nl.WasOpened = true;
			NoticeOpenDreamBoard();			
		} else {
			OpenDreamBoard();
		}
	}

	private void NoticeOpenDreamBoard() {
		APIAccessParameter param = new APIAccessParameter();
		param.m_nPresentRecieveType = 3;
		// Uses the claim endpoint with type 3, and the error callback names this method again, so
		// a failed notice re-sends the request.
		APIAgent.Instance.Access(APIAccessId.ID.INFORMATION_GET_PRESENT, this, "OpenDreamBoard", "NoticeOpenDreamBoard", param);
	}

	/// <summary>
	/// DISABLE hides the whole button; the two enabled modes show it with either the plain label or
	/// the exclamation sprite.
	/// </summary>
	private void SwitchTroubleButtonMode(TroubleButtonMode mode) {
		switch (mode) {
		case TroubleButtonMode.DISABLE:
			m_TroubleBtnObj.SetActive (false);

			break;
		case TroubleButtonMode.ENABLE:
			m_TroubleBtnObj.SetActive (true);
			m_TroubleBtnLabel.gameObject.SetActive (true);
			m_TroubleBtnExclamation.gameObject.SetActive (false);
			break;
		case TroubleButtonMode.ENABLE_NEW:
			m_TroubleBtnObj.SetActive (true);
			m_TroubleBtnLabel.gameObject.SetActive (false);
			m_TroubleBtnExclamation.gameObject.SetActive (true);
			break;
		default:
			break;
		}
	}

	private void SwitchDreamButtonMode(DreamButtonMode mode) {
	}

	private void OpenNewsInfo(int index)
	{
		// Allows one detail modal at a time; the modal's close callback releases the lock.
		if(isPopupLock())
		{
			return ;
		}
		setPopupLock(true);

		if(index < 0 || index >= informationListItems.Length)
		{
			return ;
		}
		Dictionary<string, object> parameter = new Dictionary<string, object>();
		parameter.Add("index", index);
		parameter.Add ("CheckOpen", new Action (CheckOpen));
		if(informationListItems[index] == null)
		{
			return ;
		}
		// Category type 6 goes to PopupNewsTwitter instead of PopupNewsInfo; both get the same
		// parameters and unlock on close.
		if(informationListItems[index].CategoryType == 6){	// twitter枠　遷移先変更

			UIManager.ShowModal("PopupNewsTwitter", parameter, (d) => {
				setPopupLock(false);
			});
		}else{
			UIManager.ShowModal("PopupNewsInfo", parameter, (d) => {
			setPopupLock(false);
		});
		}
		// The new flag and the unconfirmed count are cleared after the modal is requested.
		if(informationListItems[index].IsNew)
		{
			masterDataManager.Instance.userEtcData.ResetUnConfirmCnt();
			informationListItems[index].IsNew = false;
		}
	}

	private void OpenDreamBoard() {
		if (m_DreamReportIndex < 0 || informationListItems.Length <= m_DreamReportIndex) {
			return;
		}

		informationListItem nl = informationListItems[m_DreamReportIndex];
		SwitchDreamButtonMode(DreamButtonMode.VISIBLE);
		m_isLock = false;
		// Passes the item's BrowserUrl and the user's code to UIUtil.Format and opens the result
		// in the browser.
		Application.OpenURL (UIUtil.Format (nl.BrowserUrl, masterDataManager.Instance.userDataInfo.UserCode));
	}

	private void CheckOpen()
	{
		m_isOpen = false;
		// An item counts as claimable, whether hidden or not, when its PrizeReceiveIds array is
		// non-empty, so that array must not be null on any item.
		foreach(informationListItem nl in informationListItems)
		{
			if(nl.PrizeReceiveIds.Length > 0)
			{
				m_isOpen = true;
				break;
			}
		}
		
		if(m_isOpen)
		{
			m_receiveBtn.color = new Color(1f, 1f, 1f, 1f);
			m_receiveBtnLabel.color = new Color(1f, 1f, 1f, 1f);
			m_receiveBtn.gameObject.GetComponent<BoxCollider>().enabled = true;
		}
		else
		{
			m_receiveBtn.color = new Color(0.5f, 0.5f, 0.5f, 0.5f);
			m_receiveBtnLabel.color = new Color(1f, 1f, 1f, .1f);
			m_receiveBtn.gameObject.GetComponent<BoxCollider>().enabled = false;
		}
	}

	/// <summary>
	/// True only for the GACHA and SHOP categories.
	/// </summary>
	private bool IsPickUpList (informationListItem.CATEGORY_TYPE _type) {
		if (_type == informationListItem.CATEGORY_TYPE.GACHA || _type == informationListItem.CATEGORY_TYPE.SHOP) {
			return true;
		}else{
			return false;

		}
	}
}
