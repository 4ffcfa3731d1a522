/*
 * Shows the party groups one tab at a time, five party slots per tab, and lets the player switch
 * groups, buy more party slots, change a group's icon and confirm the group to use. Initialize
 * first checks that the group size from master data and the icon arrays match PARTY_MAX. It then
 * picks the starting party from the caller's data or the last used party, and runs InitTabs,
 * UpdatePartyGrpIcons and ChangeTab in that order. ChangeTab drives UpdatePartys and
 * UpdateExtendBtn and moves m_selectPartyIdx to the tab's first party. On closing, a party index
 * is saved with MonsterManager.SaveLastUsedParty and returned under "GrpChangedPtIdx".
 */
using UnityEngine;
using System;
using System.Collections.Generic;

/// パーティグループ
public class PopupPartyGroup : UIWindow {
	// ========================================================
	private const int TAB_MAX = 5;			//!< タブの数
	private const int PARTY_MAX = 5;		//!< パーティの数

	/// WidgetQuestParty配下のUIWidgetのdepthに加算するオフセット
	private const int WIDGET_QP_BASE_DEPTH = 10;

	// ========================================================
	[SerializeField] UITexture[] m_partyGrpIconTexs;
	[SerializeField] UISprite[] m_partyGrpIconSprs;
	[SerializeField] UILabel[] m_partyGrpIconLabels;
	[SerializeField] GameObject m_partysTopOfRoot;
	
	/// <summary>
	/// Blocks repeated taps during a tab change or while a popup is open; the extend and icon
	/// popups clear it only in their close callbacks.
	/// </summary>
	bool m_IsClicking = false;

	// ========================================================
	[SerializeField][Header("##### TABS")] GameObject[] m_TabsOn = new GameObject[TAB_MAX];
	[SerializeField] GameObject[] m_TabsOff = new GameObject[TAB_MAX];

	// ========================================================
	[SerializeField][Header("##### PARTYS")] GameObject[] m_widgetQuestPartyRoots = new GameObject[PARTY_MAX];
	[SerializeField] GameObject[] m_partyLockObjs = new GameObject[PARTY_MAX];
	
	[Header("##### EXTEND")]
	[SerializeField]
	GameObject m_extendRoot;
	[SerializeField]
	UILabel m_extendPartysLabel;
	[SerializeField]
	UILabel m_extendCrystalNumLabel;

	/// <summary>
	/// Holds one entry for every party in every group, indexed by absolute party number, so widgets
	/// built for a tab are reused when that tab is shown again.
	/// </summary>
	WidgetQuestParty[] m_wqPartyCaches;
	/// <summary>
	/// The "Party/TEXT" child of each slot root, relabelled with 1-based party numbers on every tab
	/// change.
	/// </summary>
	GameObject[] m_partyNumberLabels;

	[Header("##### OTHER")]
	[SerializeField] GameObject m_decideBtn;
	[SerializeField] GameObject m_iconChangeBtn;
	[SerializeField] UIAtlas m_atlasMonsterIconFrame;


	/// <summary>
	/// Must equal PARTY_MAX, because the lock objects, icons and slot roots are all sized by that
	/// constant.
	/// </summary>
	int m_partyMaxByGrp;
	/// <summary>
	/// Absolute party index across all groups; the group is this value divided by m_partyMaxByGrp.
	/// </summary>
	int m_selectPartyIdx;
	/// <summary>
	/// The index at opening, which OnBtnDecide compares against and Hide returns after an edit.
	/// </summary>
	int m_beforeSelectPartyIdx;
	/// <summary>
	/// DeckNumMax just before a purchase, used afterwards to count how many parties were unlocked.
	/// </summary>
	int m_beforeExtendDeckNum;
	/// <summary>
	/// Set by CbPartyEdited when any party widget reports a change.
	/// </summary>
	bool m_isPartyEdited;
	UIAtlas m_atlasMonsterIcon;


	public override void Initialize(Dictionary<string, object> data,Action<Dictionary<string,object>> cb)
	{
		base.Initialize(data,cb);
		m_IsClicking = false;
		m_isPartyEdited = false;


		m_partyMaxByGrp = masterDataManager.Instance.GetConstNumber(masterDataManager.CONST_ID.DECK_PARTY_MAX_BY_GROUP, string.Empty);
		// The array and tab arithmetic below index by position within a group, so a mismatch
		// closes the window instead of indexing out of range.
		if(m_partyMaxByGrp != PARTY_MAX) {
			Debug.LogError("must equal "+m_partyMaxByGrp+"!="+PARTY_MAX); Hide(); return;
		}
		if(m_partyGrpIconTexs.Length != PARTY_MAX || m_partyGrpIconSprs.Length != PARTY_MAX) {
			Debug.LogError("must equal icons length "+PARTY_MAX); Hide(); return;
		}
		
		// 呼び出し元で指定された値を優先
		m_selectPartyIdx = UIUtil.GetData<int>(data, "CallerPtTotalIdx",-1);
		
		// -1 is the default when the caller passed no "CallerPtTotalIdx".
		if(m_selectPartyIdx < 0) {
			// 呼び出し元で指定された値を受けていない場合は、最後に使用したデッキ
			m_selectPartyIdx = DataAgent.Instance.LastUsedParty;
		}
		
		m_beforeSelectPartyIdx = m_selectPartyIdx;
		
		m_partyNumberLabels = new GameObject[m_widgetQuestPartyRoots.Length];
		for (int i = 0; i < m_widgetQuestPartyRoots.Length; ++i) {
			// The slot number label is found by child path under each slot root.
			m_partyNumberLabels[i] = m_widgetQuestPartyRoots[i].transform.FindChild("Party/TEXT").gameObject;
		}
		
		// パーティーNGUIインスタンス WidgetQuestParty prefab
		int partyMax = masterDataManager.Instance.TotalDeckPartyMax;
		// Sized for every party of every group, so UpdatePartys can index it with the absolute
		// party number.
		m_wqPartyCaches = new WidgetQuestParty[partyMax];
		
		
		
		if (m_atlasMonsterIcon == null) {
			// The first group icon sprite's atlas is reused as the monster icon atlas for all
			// group icons.
			m_atlasMonsterIcon = m_partyGrpIconSprs[0].atlas;
		}

		InitTabs();
		UpdatePartyGrpIcons();
		// Integer division picks the tab: party index 7 with 5 per group opens tab 1 (parties 6 to
		// 10). ChangeTab then resets the selection to 5, the tab's first party.
		ChangeTab(m_selectPartyIdx / m_partyMaxByGrp);
		
		
		// Records that the party group screen has been seen once.
		if (TeldevoPrefs.GetInt(TeldevoPrefs.GKEY.PTGRP_NEW_SHOWED) == 0) {
			TeldevoPrefs.SetInt(TeldevoPrefs.GKEY.PTGRP_NEW_SHOWED, 1);
			TeldevoPrefs.Save();
		}
		
		// パーティグループ機能チュートリアル
		if (TeldevoPrefs.GetInt(TeldevoPrefs.GKEY.PTGRP_SUBTUTO_SHOWED) == 0) {
			// The tutorial flag is written only in the slide modal's close callback.
			Dictionary<string, object> param = new Dictionary<string, object>();
			param.Add("ParamList", WidgetTipsSlide.GetSlideHelpParam(WidgetTipsSlide.SLIDE_TYPE.PARTY_GRP_TUTO));
			UIManager.ShowModal("PopupSlideHelp"
				, param
				, @x => {
					TeldevoPrefs.SetData(TeldevoPrefs.GKEY.PTGRP_SUBTUTO_SHOWED, 1);
					TeldevoPrefs.Save();
				});
		}
	}

	/// <summary>
	/// If a party was edited and OnBtnDecide recorded no group change, the index from opening is
	/// saved and returned, so the caller still gets "GrpChangedPtIdx".
	/// </summary>
	public override void Hide() {
		// 変更部分を通知 
		if (m_isPartyEdited && !m_returnData.ContainsKey("GrpChangedPtIdx")) {
			// パーティを編集した場合は、元の使用デッキIdxを戻してあげる必要がある

			MonsterManager.SaveLastUsedParty(m_beforeSelectPartyIdx);
			AddToReturnData("GrpChangedPtIdx", m_beforeSelectPartyIdx);
		}

		base.Hide();
	}

	//決定.
	public void OnBtnDecide()
	{
		if( m_IsClicking ) return; //連打防止.
		// Groups are compared by integer division, so picking another party in the same group
		// saves nothing here.
		if (m_selectPartyIdx / m_partyMaxByGrp != m_beforeSelectPartyIdx / m_partyMaxByGrp) {
			// A tab whose first party is not owned is not saved: with DeckNumMax 10, tab 2 starts
			// at index 10, which is not below 10.
			if (m_selectPartyIdx < masterDataManager.Instance.userDataInfo.DeckNumMax) {
				// パーティグループ変更した + 選択中デッキがロックされたものではないため、保存して通知
				MonsterManager.SaveLastUsedParty(m_selectPartyIdx);
				AddToReturnData("GrpChangedPtIdx", m_selectPartyIdx);
			}
		}

		Hide();
	}


	public void OnBtnTab(int _btnVal)
	{
		if( m_IsClicking ) return; //連打防止.

		m_IsClicking = true;
		// The button value is the tab index itself.
		int tab = _btnVal;
		ChangeTab(tab);

		m_IsClicking = false;
	}

	public void OnBtnExtend()
	{
		if (m_IsClicking) return;
		m_IsClicking = true;
		
		m_beforeExtendDeckNum = masterDataManager.Instance.userDataInfo.DeckNumMax;

		int extendCrystalNum = 0;
		// The cost is read back from the label text that UpdateExtendBtn wrote; if parsing fails
		// the cost stays 0.
		int.TryParse(m_extendCrystalNumLabel.text, out extendCrystalNum);
		
		Dictionary<string, object> popupData = new Dictionary<string, object>();
		popupData.Add("PartyGrpExtendCrystal", extendCrystalNum);
		popupData.Add("PartyGrpExtendIdx", m_selectPartyIdx/m_partyMaxByGrp);

		UIManager.ShowModal("PopupBuyConfirm",
							popupData,
							_data => {
			// The lock is released when the purchase popup closes, and PartyExtendAfterProcess
			// checks whether the purchase succeeded.
			m_IsClicking = false;
			PartyExtendAfterProcess();
		});
	}

	public void OnBtnIconSetting() {
		if (m_IsClicking) return;
		m_IsClicking = true;

		Dictionary<string, object> popupData = new Dictionary<string, object>();
		popupData.Add("GrpIdx", m_selectPartyIdx/m_partyMaxByGrp);
		
		UIManager.ShowModal("PopupPartyIconEdit",
		                    popupData,
		                    cbdic => {
			m_IsClicking = false;
			// "NewIconId" is present only after the icon popup's server save succeeds; otherwise
			// -1 leaves the icon as it was.
			int newIconId = UIUtil.GetData<int>(cbdic, "NewIconId", -1);
			if (newIconId > 0) {
				masterDataManager.Instance.userMonster.SetPartyGrpIconId(m_selectPartyIdx/m_partyMaxByGrp, newIconId);
				UpdatePartyGrpIcons();
			}
		});
	}


	/// <summary>
	/// Reads the purchase outcome left in MonsterManager.DeckExtendResponse. On success it adds the
	/// party, refetches party data and rebuilds tabs, icons and the current tab's widgets before
	/// showing a message. In every case the response is reset to STANDBY so an old success is not
	/// handled twice.
	/// </summary>
	void PartyExtendAfterProcess()
	{
		if(MonsterManager.DeckExtendResponse == MonsterManager.DECK_EXTEND_RESPONSE.STATUS_SUCCESS)
		{
			MonsterManager.AddMonsterParty();

			int nowDeckNum = masterDataManager.Instance.userDataInfo.DeckNumMax;


			// For example, 7 before and 10 after gives 3, so the plural message names parties 8 to
			// 10.
			int extendCount = nowDeckNum - m_beforeExtendDeckNum;

			// デッキ数拡張を反映させるため、データを再取得する
			MonsterManager.isForceUpdate = true;
			// isForceUpdate is set only around this call so that later updates behave normally.
			MonsterManager.UpdateMonsterParty();
			MonsterManager.isForceUpdate = false;

			InitTabs();
			UpdatePartyGrpIcons();
			// The reload is forced because the cached widgets for newly unlocked slots were built
			// as dummy empty parties.
			ChangeTab(m_selectPartyIdx/m_partyMaxByGrp, true);

			string message;

			if(extendCount == 1) {
				message = string.Format(UIManager.LocalizeKey("PARTY_EXTEND_MESSAGE", "パーティ{0}が開放されました"), masterDataManager.Instance.userDataInfo.DeckNumMax);
			} else {
				message = string.Format(UIManager.LocalizeKey("PARTYS_EXTEND_MESSAGE"), m_beforeExtendDeckNum+1, masterDataManager.Instance.userDataInfo.DeckNumMax);
			}

			Dictionary<string, object> data = new Dictionary<string, object>();
			data.Add("Title", string.Empty);
			data.Add("Message", message);
			data.Add("ConfirmText", UIManager.LocalizeKey("BATTLEMENU_BUTTON1"));

			UIManager.ShowModal(
				"ModalMessage",
				data,
				result => {
			});
				
		}

		MonsterManager.DeckExtendResponse = MonsterManager.DECK_EXTEND_RESPONSE.STATUS_STANDBY;
	}


	/// <summary>
	/// For each of the five groups, a saved icon id of 0 or a missing entry falls back to a default
	/// computed from the group index. Groups whose tab cannot be touched are passed as locked in
	/// the last argument.
	/// </summary>
	void UpdatePartyGrpIcons() {
		int[] spIconIds = masterDataManager.Instance.userMonster.partyGrpIconIds;

		for(int i=0; i<PARTY_MAX; ++i) {
			int iconId = 0;
			if(spIconIds.Length > i) {
				iconId = spIconIds[i];
			}
			if(iconId == 0) {
				iconId = MonsterManager.CalcDefaultPartyGrpIcon(i);
			}
			
			MonsterManager.SetPartyGroupIcon(
				iconId,
				m_partyGrpIconTexs[i], m_partyGrpIconSprs[i], m_partyGrpIconLabels[i],
				m_atlasMonsterIconFrame, m_atlasMonsterIcon,
				!IsTouchableTab(i)
			);
		}
	}


	// ========================================================
	void InitTabs() {
		for(int i=0; i<m_TabsOff.Length; ++i) {
			m_TabsOff[i].SetActive(true);
			// Each tab's off state stays visible, but tabs past the reachable range are disabled.
			UIUtil.SetDisableButtonWithLabel(m_TabsOff[i], !IsTouchableTab(i), true, 0.6f, false);
		}
	}


	/// <summary>
	/// A tab can be opened up to one past the last group that has an owned party. With DeckNumMax 7
	/// and 5 per group, 7/5+1 = 2, so tabs 0 and 1 open. With DeckNumMax 10 the limit is 3, so tab
	/// 2 opens fully locked and offers the extension.
	/// </summary>
	bool IsTouchableTab(int _tabIdx) {
		int maxCount = masterDataManager.Instance.userDataInfo.DeckNumMax;
		
		if(_tabIdx >= (maxCount / m_partyMaxByGrp) + 1){
			return false;
		}
		
		return true;
	}

	void ChangeTab(int _tabIdx, bool _forceReloadParty = false) {
		int idx = 0;
		foreach(var on in m_TabsOn) {
			on.SetActive(idx == _tabIdx);
			++idx;
		}


		// The labels are 1-based, so tab 1 shows 6 to 10.
		int start = _tabIdx * m_partyMaxByGrp + 1;
		for(int i=0; i<m_partyNumberLabels.Length; ++i) {
			UIUtil.SetText(m_partyNumberLabels[i], (start + i).ToString());
		}


		UpdatePartys(_tabIdx * m_partyMaxByGrp, _forceReloadParty);
		
		// The selection always moves to the tab's first party, whatever was chosen before.
		m_selectPartyIdx = _tabIdx * m_partyMaxByGrp;

		UpdateExtendBtn(_tabIdx);




		// A tab is decidable only when its first party is owned: with DeckNumMax 10, tab 2 starts
		// at 10 and is disabled.
		bool isDecidableTab = _tabIdx * m_partyMaxByGrp < masterDataManager.Instance.userDataInfo.DeckNumMax;
		UIUtil.SetDisableButtonWithLabel(m_decideBtn, !isDecidableTab, false, 0.6f, false);
		UIUtil.SetDisableButtonWithLabel(m_iconChangeBtn, !isDecidableTab, true, 0.6f, true);
	}

	/// <summary>
	/// Hides the extend offer when every party of the tab is owned. Otherwise it shows the number
	/// missing and the cost: tab 1 with DeckNumMax 7 gives 2*5-7 = 3 parties for 3 times
	/// DECK_EXTEND_CRYSTAL.
	/// </summary>
	void UpdateExtendBtn(int _tabIdx) {

		int maxCount = masterDataManager.Instance.userDataInfo.DeckNumMax;

		if((_tabIdx + 1) * m_partyMaxByGrp <= maxCount) {
			m_extendRoot.SetActive(false);
		}
		else {
			m_extendRoot.SetActive(true);
			int diffCount = ((_tabIdx + 1) * m_partyMaxByGrp) - maxCount;
			m_extendPartysLabel.text = UIUtil.Format(UIManager.LocalizeKey(m_extendPartysLabel.textKey), diffCount);
			m_extendCrystalNumLabel.text = (diffCount * masterDataManager.Instance.GetConstNumber(masterDataManager.CONST_ID.DECK_EXTEND_CRYSTAL, string.Empty)).ToString();
		}
	}

	/// <summary>
	/// Hides every cached widget, then shows or builds the requested group's five widgets. Lock
	/// objects and slot roots are indexed by position in the group, while the cache uses the
	/// absolute party index.
	/// </summary>
	void UpdatePartys(int _startPartyIdx, bool _forceReload = false) {

		// 生成済みのパーティはキャッシュして使いまわす


		for(int i=0; i<m_wqPartyCaches.Length; ++i) {
			if(m_wqPartyCaches[i] != null) {
				m_wqPartyCaches[i].gameObject.SetActive(false);
			}
		}


		for(int i=_startPartyIdx; i<_startPartyIdx + m_partyMaxByGrp; ++i) {


			// ループ番号
			int loopCnt = i % m_partyMaxByGrp;
			
			
			
			
			// lock
			bool isDummy = false;
			// Parties at or beyond DeckNumMax are not owned, so they are locked and built as dummy
			// empty parties.
			if(i+1 > masterDataManager.Instance.userDataInfo.DeckNumMax) {
				m_partyLockObjs[loopCnt].SetActive(true);
				
				isDummy = true;
			}
			else {
				m_partyLockObjs[loopCnt].SetActive(false);
			}

			// create
			if(m_wqPartyCaches[i] == null || _forceReload) {
				if(m_wqPartyCaches[i] != null) { 
					Destroy(m_wqPartyCaches[i].gameObject);
					// Destroy takes effect at the end of the frame, so the widget is detached now
					// and its slot cleared before the new one is loaded under the same root.
					m_wqPartyCaches[i].transform.parent = null;
					m_wqPartyCaches[i] = null;
				}
				
				Dictionary<string, object> arg = new Dictionary<string, object>();
				arg.Add("PartyNumber",i);
				Func<bool> pressFunc = () => { return true; };
				arg.Add("CanPressWidget", pressFunc);

				#region hideBg
				// 背景は現状非表示
				arg.Add("hideBg", true);
				#endregion

				#region hideSA
				arg.Add("hideSA", true);
				#endregion

				if(isDummy) {
					arg.Add("DummyEmptyParty", true);
				}
				
				UIBase widget = UIManager.LoadCommonWidget("WidgetQuestParty", arg, m_widgetQuestPartyRoots[loopCnt].transform);
				
				m_wqPartyCaches[i] = widget as WidgetQuestParty;
				
				
				// Every UIWidget under the loaded party, including inactive ones, is shifted up by
				// WIDGET_QP_BASE_DEPTH.
				OffsetDepth(widget.gameObject, WIDGET_QP_BASE_DEPTH);



				// param.
				QuestManager.QuestPartySetting param = new QuestManager.QuestPartySetting(
				                                                                           !isDummy, // edit
				                                                                           !isDummy, true, false, 0, false,
				                                                                           WidgetQuestParty.BG_IMAGE.DEFAULT,
				                                                                           false,
				                                                                           null,
				                                                                           EventData.EVENT_TYPE.NONE,
				                                                                           true
				                                                                       );

				// set.
				m_wqPartyCaches[i].SetPartyGUISetting( param );
				// Any edit sets m_isPartyEdited, which Hide checks.
				m_wqPartyCaches[i].RegisterUpdateCallBack(CbPartyEdited);//編集確認
			}
			else {
				m_wqPartyCaches[i].gameObject.SetActive(true);
			}
		}
	}

	void CbPartyEdited() {
		m_isPartyEdited = true;
	}


	/// <summary>
	/// Returns without doing anything for a null object; the true argument includes inactive
	/// children.
	/// </summary>
	void OffsetDepth(GameObject _go, int _baseDepth) {
		if(_go == null) {
			return;
		}

		var widgets = _go.GetComponentsInChildren<UIWidget>(true);
		if(widgets != null && widgets.Length > 0) {
			foreach(var widget in widgets) {
				widget.depth += _baseDepth;
			}
		}
	}

	#region DEBUG
	/// <summary>
	/// Calls to this method are compiled only when DEBUG_PARTY_GROUP is defined.
	/// </summary>
	[System.Diagnostics.Conditional("DEBUG_PARTY_GROUP")]
	void _DebugLog(object message){
		Debug.Log("<color=lightblue>[PtGrp]"+message+"</color>");
	}
	#endregion
}
