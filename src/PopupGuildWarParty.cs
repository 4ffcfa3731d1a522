/*
 * Edits or picks guild war parties. It builds one WidgetQuestParty per party number and keeps a
 * select button and warning label per party in step with them. When guildWarStageId is positive it
 * acts as a picker: tapping a deck's button opens a confirm modal, and a YES passes the chosen
 * index to deckSelectedCallback and closes the popup. When guildWarStageId is zero it is plain
 * editing, and the title changes and the buttons are hidden. A slide tutorial opens automatically
 * the first time, tracked by a saved preference flag.
 */
using UnityEngine;
using System;
using System.Collections.Generic;


public class PopupGuildWarParty : UIWindow
{
	/// <summary>
	/// Widget count. m_widgetQuestPartyRoots needs this many entries, and SetupSelectBtns indexes
	/// m_wqPartyCaches by button index, so SelectBtns and WarningLabels must not outnumber it.
	/// </summary>
	const int PARTY_MAX = 3;

	#region Class values
	[Header("##### PARTYS")]
	[SerializeField]
	private List<Transform> m_widgetQuestPartyRoots;

	[SerializeField] private UILabel TitleLabel;
	[SerializeField] private List<GameObject> SelectBtns;
	[SerializeField] private List<UILabel> WarningLabels;
	#endregion

	List<WidgetQuestParty> m_wqPartyCaches = new List<WidgetQuestParty>();
	int guildWarStageId; // パーティ選択するステージのID
	System.Action<int> deckSelectedCallback; // デッキを選択された時に弾くコールバック

	public override void Initialize(Dictionary<string, object> data, Action<Dictionary<string, object>> cb)
	{
		base.Initialize(data, cb);
		// The default of 0 means edit mode; SetupUI and SetupSelectBtns both branch on a value
		// above zero.
		guildWarStageId = this.GetData<int>("guildWarStageId", 0);
		deckSelectedCallback = this.GetData<System.Action<int>>("deckSelectedCallback", null);

		SetupUI();

		// The bool result is ignored here; the tutorial simply opens on top if it has not been
		// shown yet.
		CheckAndOpenSubTuto();
	}

	void SetupUI() {
		if(guildWarStageId > 0) {
			UIUtil.SetText(TitleLabel, UIManager.LocalizeKey("GUILD_WAR_PARTY_SELECT", "イベントパーティ選択"));
		}
		else {
			UIUtil.SetText(TitleLabel, UIManager.LocalizeKey("GUILD_WAR_PARTY_EDIT", "イベントパーティ編成"));
		}

		LoadPartys();
		SetupSelectBtns();
	}

	void LoadPartys() {
		for (int i = 0; i < PARTY_MAX; i++) {
			var param = new Dictionary<string, object>();
			param.Add("PartyNumber", i);                                 //パーティ番号
			param.Add("CanPressWidget", null);                           //選択を可能にするのに必要
			param.Add("hideBg", false);                                  //バナー表示
			param.Add("hideSA", true);                                   //SAアイコン非表示
			// Widget i is placed under root i and appended in the same order, so
			// m_wqPartyCaches[i] always holds party number i.
			WidgetQuestParty p = UIManager.LoadCommonWidget("WidgetQuestParty", param, m_widgetQuestPartyRoots[i], true) as WidgetQuestParty;

			var setting = new QuestManager.QuestPartySetting(true,                     // SkillEnabled
				true,                     // edited
				false,                    // isLimit
				true,                     // hideWeapon
				0,                        // loginBonusId
				true,                     // Instant
				WidgetQuestParty.BG_IMAGE.DEFAULT,                  // BgType
				false,                    // DisableSE
				null,                    // SpecialMark
				EventData.EVENT_TYPE.NONE, // eventType
				true
			);

			p.SetPartyGUISetting(setting);
			p.LoadArtifactSlotWidget();                                  //アーティファクトスロットを読み込んで表示させる
			p.RegisterWeaponChangedCallback(UpdatePartys);               // 武器を変更したらパーティも更新する
			p.RegisterUpdateCallBack(UpdatePartys);
			p.UpdateParty(true);
			m_wqPartyCaches.Add(p);
		}
	}

	/// <summary>
	/// Any weapon or party change on one widget refreshes all of them and re-checks every select
	/// button, because deck availability depends on all parties. The refresh skips the widgets'
	/// callbacks, which are this method.
	/// </summary>
	void UpdatePartys() {
		if(m_wqPartyCaches == null) return;
		foreach(WidgetQuestParty wqp in m_wqPartyCaches) {
			wqp.UpdateParty(ignoreCb:true);
		}
		SetupSelectBtns();
	}

	void SetupSelectBtns() {
		if(SelectBtns == null) return;
		for(int i = 0; i < SelectBtns.Count; i++) {
			// In picker mode the checks run in order: used elsewhere disables the button with no
			// warning, not full disables it and shows the set error, otherwise it is enabled. For
			// example, a deck that is both used and incomplete shows no warning.
			bool isUsed = GuildWarManager.Deck.IsMonsterDeckUsed(i); // 相手が使用していたらtrue
			bool isFull = m_wqPartyCaches[i].IsMonsterMax(); // mineが許容数に達しているかどうか
			if(guildWarStageId > 0) {
				UIUtil.SetActive(SelectBtns[i], true);
				if(isUsed) {
					UIUtil.SetDisableButtonWithLabel(SelectBtns[i], true);
					UIUtil.SetActive(WarningLabels[i], false);
				}
				else if(!isFull) {
					UIUtil.SetDisableButtonWithLabel(SelectBtns[i], true);
					UIUtil.SetActive(WarningLabels[i], true);
					UIUtil.SetText(WarningLabels[i], UIManager.LocalizeKey("GUILD_WAR_SET_ERROR"));
				}
				else {
					UIUtil.SetDisableButtonWithLabel(SelectBtns[i], false);
					UIUtil.SetActive(WarningLabels[i], false);
				}

			}
			else { // 通常編成
				UIUtil.SetActive(SelectBtns[i], false);
				UIUtil.SetActive(WarningLabels[i], false);
			}
		}
	}

	public void OnTapSetDefenseDeck(int index) {
		// The index is kept in a field because the modal's callback only receives return
		// parameters.
		selectedDeckIndex = index;
		var userDeckInfo = GuildWarManager.Deck.GetMonsterDeck(index);
		var param = new Dictionary<string, object>();
		param.Add("MonsterData", userDeckInfo.monsterData);
		param.Add("GuildWarDefenseParty", true);
		UIManager.ShowModal("ModalChatPartyPostMessage", param, OnBackFromYesNoPopup);
	}

	int selectedDeckIndex;

	void OnBackFromYesNoPopup(Dictionary<string, object> returnParam) {
		// Only an explicit YES goes on; a missing key defaults to false, so closing the modal any
		// other way does nothing.
		var selectYes = UIUtil.GetData<bool>(returnParam, "SelectYES", false);
		if(!selectYes) return;

		if (deckSelectedCallback != null) {
			deckSelectedCallback(selectedDeckIndex);
		}

		OnBack();
	}

	public void OnTapSubTuto() {
		SubTuto();
	}

	public static bool CheckAndOpenSubTuto() {
		// 0 means the tutorial has not been shown. The flag is set to 1 and saved before opening,
		// so it appears once; the method is static and needs no instance.
		if(TeldevoPrefs.GetInt(TeldevoPrefs.GKEY.GUILD_WAR_PARTY) == 0) {
			TeldevoPrefs.SetInt(TeldevoPrefs.GKEY.GUILD_WAR_PARTY, 1);
			TeldevoPrefs.Save();
			SubTuto();
			return true;
		}
		return false;
	}

	public static void SubTuto() {
		// Three pairs of strings, passed in this order to OpenSlideHelp.
		List<List<string>> subTutoTxt = new List<List<string>>(){
			new List<string>(){"GUILD_WAR_TUTO_1", "Guild_War_Tutorial_1"},
			new List<string>(){"GUILD_WAR_TUTO_2", "Guild_War_Tutorial_2"},
			new List<string>(){"GUILD_WAR_TUTO_7", "GVG_tutorial_7"},
		};
		UIUtil.OpenSlideHelp (subTutoTxt);

	}
}
