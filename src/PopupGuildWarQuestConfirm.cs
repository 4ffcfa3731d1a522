/*
 * Confirm screen for one guild war stage, keyed by gummyId. It reads the stage info from
 * GuildWarManager, fetching full info through the API when only short info is cached. It then
 * picks one of three layouts, Challenge while a challenge runs, Defense when an ally owns the
 * stage, and Attack otherwise, and fills in the stage, occupier, party list and buttons. While
 * open it listens to GuildWarManager.TcpListener for pushes, drops the listener in OnFinal and
 * while a battle start is pending, and adds it back on failure.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

public class PopupGuildWarQuestConfirm : UIWindow
{
	private WidgetQuestPartyContainer WQPC;

	/// <summary>
	/// Set in SetupUI; the Scroll and PartyTitleLabel properties use it to pick the matching widget
	/// set.
	/// </summary>
	public enum LayoutType
	{
		Challenge,
		Attack,
		Defense,
	}

	#region Class values

	//インスぺクタに表示するGameOBJ
	[SerializeField]
	private GameObject Wrap_All;

	[SerializeField]
	private GameObject NearEndObj;

	[Header("Stage Info")]
	[SerializeField] private UILabel StageNameLabel;
	[SerializeField] private UILabel StagePointLabel;
	[SerializeField] private UILabel HintLabel;
	[SerializeField] private GameObject StageBonusMark;

	[Header("Occupying Team Info")]
	[SerializeField]
	private GameObject Wrap_OccupyingTeamInfo;

	[SerializeField] private UILabel OccupyingTeamNameLabel;
	[SerializeField] private List<UISprite> OccupyingTeamSprites;
	[SerializeField] private UITexture OccupyingTeamHeaderFlame;
	[SerializeField] private UITexture OccupyingTeamFooterFlame;

	[Header("Attack Pattern")]
	[SerializeField]
	private GameObject Wrap_AttackPattern;

	[SerializeField] private UILabel PartyTitleLabelForAttack;
	[SerializeField] private ScrollViewSystem ScrollForAttack;

	[SerializeField] private GameObject PartyHolder;
	[SerializeField] private UILabel BattleErrorLabel;
	[SerializeField] private GameObject WrapInterval;
	[SerializeField] private CountDownLabel IntervalTimeLabel;

	[Header("Defense Pattern")]
	[SerializeField]
	private GameObject Wrap_DefensePattern;

	[SerializeField] private UILabel PartyTitleLabelForDefense;
	[SerializeField] private ScrollViewSystem ScrollForDefense;

	[Header("Challenge Pattern")]
	[SerializeField]
	private GameObject Wrap_ChallengePattern;

	[SerializeField] private UILabel PartyTitleLabelForChallenge;
	[SerializeField] private ScrollViewSystem ScrollForChallenge;
	[SerializeField] private ListPartGuildWarDefenseParty ChallengerParty;
	[SerializeField] private UISprite ChallengerSprite;
	[SerializeField] private UITexture ChallengerFlagTexture;
	[SerializeField] private CountDownLabel CallengeFinishTimeLabel;

	[Header("Buttons")]
	[SerializeField] private UIButton BattleBtn;
	[SerializeField] private UILabel ConsumeLifeLabel;

	[Header("Flame Colors")]
	[SerializeField]
	private List<Color> FlameColors;

	#endregion

	/// <summary>
	/// Any value other than Challenge or Attack resolves to the Defense widgets. Before SetupUI
	/// runs, layoutType holds its default, Challenge, the first enum value.
	/// </summary>
	ScrollViewSystem Scroll {
		get { return 
			  layoutType == LayoutType.Challenge ? ScrollForChallenge : 
			  layoutType == LayoutType.Attack ? ScrollForAttack : 
												ScrollForDefense; } }

	UILabel PartyTitleLabel {
		get { return
			  layoutType == LayoutType.Challenge ? PartyTitleLabelForChallenge : 
			  layoutType == LayoutType.Attack ? PartyTitleLabelForAttack : 
												PartyTitleLabelForDefense; } }

	// ギミックパラメータ
	int gummyId;
	// ステージの情報を元にボタン配置などを分けるのでここは必須
	GuildWarStageInfo stageInfo;
	LayoutType layoutType;
	/// <summary>
	/// Blocks a second battle start; it is set in StartBattle and cleared only in
	/// OnBattleStartFailed.
	/// </summary>
	bool IsButtonPressed;

	#region UiWindow
	public override void Initialize(Dictionary<string, object> data, Action<Dictionary<string, object>> cb)
	{
		UseHeader = true;
		base.Initialize(data, cb);
		gummyId = GetData<int>("gummyId", 0);
		stageInfo = GuildWarManager.GetStageInfo(gummyId);
		// With no stage info the window hides and returns before subscribing to TcpListener and
		// before Initialized is set.
		if(stageInfo == null) {
			// 該当するギミックがない
			HideImmediately();
			return;
		}
		// Content stays hidden until SetupUI runs, which may happen only after the API reply.
		UIUtil.SetActive(Wrap_All, false);

		Debug.LogWarning("GuildWarManager.TcpListener += OnTcp");
		GuildWarManager.TcpListener += OnTcp;
		if(stageInfo.InfoIsShort) {
			ApiAccessForStageInfo();
		}
		else {
			SetupUI();
		}

		// LoadPartyHolder reads this flag. When SetupUI ran synchronously above, the container is
		// built with it false: the panel depth is not adjusted and false goes to
		// LoadPartyIndicator. A container built later by an API reply or a push sees true.
		Initialized = true;
	}

	bool Initialized;

	public override void OnFinal()
	{
		Debug.LogWarning("GuildWarManager.TcpListener -= OnTcp");
		GuildWarManager.TcpListener -= OnTcp;
		base.OnFinal();
	}
	#endregion

	#region API (stage info
	void ApiAccessForStageInfo() {
		APIAccessParameter param = new APIAccessParameter();
		param.m_parameterDictionary = new Dictionary<string, object>();
		param.m_parameterDictionary.Add("guildWarStageId", stageInfo.StageId);
		// The callbacks are named by string on this object. On success, stageInfo is read again
		// from GuildWarManager rather than taken from a response.
		APIAgent.Instance.Access(APIAccessId.ID.GUILD_WAR_STAGE_INFO, this, "OnApiSuccessForStageInfo", "OnApiFailedForStageInfo", param);
	}

	void OnApiSuccessForStageInfo() {
		stageInfo = GuildWarManager.GetStageInfo(gummyId);
		SetupUI();
	}

	void OnApiFailedForStageInfo() {

	}
	#endregion

	/// <summary>
	/// The parameter shadows the field; this.gummyId is this popup's stage. A push for this stage,
	/// or info that is still short, triggers a full refetch. Any other push only refreshes the
	/// party container and battle button, which act only in the Attack layout once the container
	/// exists.
	/// </summary>
	void OnTcp(int gummyId) {
		Debug.LogWarning("OnTcp");
		stageInfo = GuildWarManager.GetStageInfo(this.gummyId);
		if(this.gummyId == gummyId || stageInfo.InfoIsShort) { // 主にApi失敗時に飛んでくるので
			ApiAccessForStageInfo();
		}
		else {
			SetupUILight();
		}
	}

	void SetupUILight() {
		LoadPartyHolder();
		SetupStartBtn();
	}

	#region setup UIs
	void SetupUI() {
		// A running challenge wins over ownership: an ally-owned stage under challenge still gets
		// the Challenge layout.
		if(stageInfo.IsChallenging) {
			layoutType = LayoutType.Challenge;
		}
		else if(stageInfo.OwnState == GuildWarStageInfo.OwnStatus.Ally) {
			layoutType = LayoutType.Defense;
		}
		else {
			layoutType = LayoutType.Attack;
		}
		UIUtil.SetActive(Wrap_All, true);

		UIUtil.SetActive(NearEndObj, GuildWarManager.ShowNearEnd);
		SetupStageInfo();
		SetupOccupyingTeamInfo();

		if(layoutType == LayoutType.Challenge) {
			SetupUI_Challenge();
		}
		else if(layoutType == LayoutType.Attack) {
			SetupUI_Attack();
		}
		else {
			SetupUI_Defense();
		}
	}

	void SetupStageInfo() {
		if(stageInfo == null) return;
		UIUtil.SetActive(StageNameLabel, true);
		UIUtil.SetText(StageNameLabel, stageInfo.StageName);
		UIUtil.SetText(StagePointLabel, stageInfo.StagePointText);
		UIUtil.SetActive(StageBonusMark, stageInfo.ExistsBonus);
	}

	void SetupOccupyingTeamInfo() {
		// A free stage hides the occupier block and its footer frame. Otherwise FlameColors is
		// indexed by the flag color's integer value, so the list must cover every value that can
		// occur.
		if(stageInfo.OwnState == GuildWarStageInfo.OwnStatus.Free) {
			UIUtil.SetActive(Wrap_OccupyingTeamInfo, false);
			UIUtil.SetActive(OccupyingTeamFooterFlame, false);
		}
		else {
			Color mainCol = stageInfo.OwnGuildFlagColorReal;
			Color flameCol = FlameColors[(int)stageInfo.OwnGuildFlagColor];
			UIUtil.SetActive(Wrap_OccupyingTeamInfo, true);
			UIUtil.SetActive(OccupyingTeamFooterFlame, true);
			UIUtil.SetText(OccupyingTeamNameLabel, stageInfo.OwnGuildName);
			if(OccupyingTeamSprites != null) {
				foreach(UISprite s in OccupyingTeamSprites) {
					s.color = mainCol;
				}
			}
			if(OccupyingTeamHeaderFlame != null) {
				OccupyingTeamHeaderFlame.color = flameCol;
			}
			if(OccupyingTeamFooterFlame != null) {
				OccupyingTeamFooterFlame.color = flameCol;
			}
		}
	}

	void SetupUI_Challenge() {
		UIUtil.SetActive(Wrap_AttackPattern, false);
		UIUtil.SetActive(Wrap_DefensePattern, false);
		UIUtil.SetActive(Wrap_ChallengePattern, true);

		SetupChallenger();
		SetupPartyTitle();
		SetupScroll();
		SetupHintLabel();
	}

	void SetupUI_Attack() {
		UIUtil.SetActive(Wrap_DefensePattern, false);
		UIUtil.SetActive(Wrap_ChallengePattern, false);
		UIUtil.SetActive(Wrap_AttackPattern, true);
		
		LoadPartyHolder();
		SetupPartyTitle();
		SetupScroll();
		SetupStartBtn();
		SetupInterval();
		SetupHintLabel();
	}

	void SetupUI_Defense() {
		UIUtil.SetActive(Wrap_ChallengePattern, false);
		UIUtil.SetActive(Wrap_AttackPattern, false);
		UIUtil.SetActive(Wrap_DefensePattern, true);

		SetupPartyTitle();
		SetupScroll();
		SetupHintLabel();
	}

	void SetupPartyTitle() {
		if(stageInfo.OwnState == GuildWarStageInfo.OwnStatus.Ally) {
			UIUtil.SetText(PartyTitleLabel, UIManager.LocalizeKey("GUILD_WAR_PARTY_TITLE_ALLY"));
		}
		else if(stageInfo.OwnState == GuildWarStageInfo.OwnStatus.Enemy) {
			UIUtil.SetText(PartyTitleLabel, UIManager.LocalizeKey("GUILD_WAR_PARTY_TITLE_ENEMY"));
		}
		else {
			UIUtil.SetText(PartyTitleLabel, UIManager.LocalizeKey("GUILD_WAR_PARTY_TITLE_NEUTRAL"));
		}
	}

	void SetupChallenger() {
		if(CallengeFinishTimeLabel) {
			CallengeFinishTimeLabel.SetEndTime(stageInfo.ChallengeFinishTime);
		}
		stageInfo.SetChallengerFlagTexture(ChallengerFlagTexture);
		if(ChallengerSprite) {
			ChallengerSprite.color = stageInfo.ChallengeGuildFlagColorReal;
		}

		if(stageInfo.ChallengeUser != null && ChallengerParty) {
			ChallengerParty.SetData(stageInfo.ChallengeUser);
		}
	}

	void SetupScroll() {
		if(Scroll == null) return;
		if(stageInfo.DefenseDeckList == null) return;

		List<Dictionary<string, object>> SetUp = new List<Dictionary<string, object>>();

		// Example with DefenseDeckMax 3 and one deck listed. An ally who can set a deck gets a
		// deck row, a set button and then a disabled row. A non-ally gets only the deck row,
		// because index 1 reaches the break. The disabled row shows text only at index Count, when
		// the player has not set a party and the war is not InGame.
		for(int i = 0; i < stageInfo.DefenseDeckMax; i++) {
			if(stageInfo.OwnState != GuildWarStageInfo.OwnStatus.Ally && i >= stageInfo.DefenseDeckList.Count) {
				// 自分が味方ではなく、かつカウントがリストのカウントを超えていたら「なし」なのでもう回す必要はない
				break;
			}
			if(i < stageInfo.DefenseDeckList.Count) {
				SetUp.Add(new Dictionary<string, object>() {
					{ "DeckData", stageInfo.DefenseDeckList[i] },
				});
			}
			else if(i == stageInfo.DefenseDeckList.Count && stageInfo.CanSetDefenseDeck) {
				SetUp.Add(new Dictionary<string, object>() {
					{ "LayoutType", ListPartGuildWarDefenseParty.LayoutType.Button },
					{ "guildWarStageId", stageInfo.StageId },
					{ "deckSelectedCallback", (System.Action<int>)OnDefenseDeckSelected }
				});
			}
			else {
				// ボタン押せなくする表記
				string btnText = null;
				if(i == stageInfo.DefenseDeckList.Count && !stageInfo.IsSetMyParty) { // 最初のブランク状態である
					if(GuildWarManager.CurrentStatus != GuildWarManager.GameStatus.InGame) {
						btnText = UIManager.LocalizeKey("GUILD_WAR_BATTLE_ERR_AFTER");
					}
				}

				SetUp.Add(new Dictionary<string, object>() {
					{ "LayoutType", ListPartGuildWarDefenseParty.LayoutType.DisableButton },
					{ "btnText", btnText },
				});
			}
		}

		// Clearing and re-initialising before SetData means each call replaces the rows rather
		// than adding to them.
		Scroll.Clear();
		Scroll.Init();
		Scroll.SetData(
			"ListPartGuildWarDefenseParty",
			SetUp,
			null,
			true);
	}

	/// <summary>
	/// Only the Attack layout hosts a party container. The first call builds it, and later calls
	/// just refresh its monster icons.
	/// </summary>
	void LoadPartyHolder() {
		if(layoutType != LayoutType.Attack) return;

		if(WQPC == null) {
			// Runs only when the container is first built, before the party setting is applied.
			GuildWarManager.Deck.SelectDeckDefenseUnused();
			var setting = new QuestManager.QuestPartySetting(
				true,                     // SkillEnabled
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
			WQPC = QuestManager.Instance.getQuestPartyContainer(setting);
			WQPC.ChangeParent(PartyHolder, false);
			if(Initialized)	SetPanelDepthByParent(WQPC.GetDisplayPanel(), 1);
			WQPC.ScrollLock(false);

			WQPC.LoadPartyIndicator(this, Initialized);
			// Both party edits and quest party updates re-run SetupStartBtn. The featureUpEnabled
			// value is not used.
			WQPC.SetUpdatePartyEditCallBack(() => { SetupStartBtn(); } );
			WQPC.UpdateQuestParty((int featureUpEnabled) =>
				{
					SetupStartBtn();
				}
			);
		}
		else {
			WQPC.UpdateMonsterIcons();
		}
	}

	public void OnDefenseDeckSelected(int deckNum) {
		ApiAccessForSetDefenseDeck(deckNum);
	}

	void ApiAccessForSetDefenseDeck(int deckNum) {
		APIAccessParameter param = new APIAccessParameter();
		param.m_parameterDictionary = new Dictionary<string, object>();
		param.m_parameterDictionary.Add("guildWarStageId", stageInfo.StageId);
		param.m_parameterDictionary.Add("deckNum", deckNum);
		APIAgent.Instance.Access(APIAccessId.ID.GUILD_WAR_SET_DEFENSE_DECK, this, "OnApiSuccessForSetDefenseDeck", "OnApiFailedForSetDefenseDeck", param);
	}

	void OnApiSuccessForSetDefenseDeck() {
		// Rebuilds the whole layout from the current stageInfo without refetching it; on failure
		// the stage info is fetched again instead.
		SetupUI();
	}

	void OnApiFailedForSetDefenseDeck() {
		ApiAccessForStageInfo();
	}

	void SetupStartBtn() {

		// Without a container, which exists only in the Attack layout, the battle button and life
		// cost stay untouched.
		if(WQPC == null) return;
		UIUtil.SetText(ConsumeLifeLabel, stageInfo.NeedStamina.ToString());

		bool isCurrentEvent = (GuildWarManager.CurrentStatus == GuildWarManager.GameStatus.InGame);
		bool isIntervalStage = (stageInfo.ChallengeState == GuildWarStageInfo.ChallengeStatus.Interval);
		bool isMonsterDeckUsed = GuildWarManager.Deck.IsMonsterDeckUsed(WQPC.GetCurrentPartyIdxTotal());
		bool isPartyMax = WQPC.IsMaxPartySelected;
		// Battle needs all four: war InGame, stage not in interval, deck not used, and party full.
		// When blocked, the error text follows the same order, with the Before status checked
		// ahead of the general not-InGame case.
		bool isEnableBattleBtn = isCurrentEvent && !isIntervalStage && !isMonsterDeckUsed && isPartyMax;

		if(BattleBtn) {
			UIUtil.SetDisableButtonWithLabel(BattleBtn.gameObject, !isEnableBattleBtn, true, 0.6f, true);
		}

		if(isEnableBattleBtn) {
			UIUtil.SetActive(BattleErrorLabel, false);
		}
		else {
			UIUtil.SetActive(BattleErrorLabel, true);
			if(GuildWarManager.CurrentStatus == GuildWarManager.GameStatus.Before) {
				UIUtil.SetText(BattleErrorLabel, UIManager.LocalizeKey("GUILD_WAR_BATTLE_ERR_BEFORE"));
			}
			else if(!isCurrentEvent) {
				UIUtil.SetText(BattleErrorLabel, UIManager.LocalizeKey("GUILD_WAR_BATTLE_ERR_AFTER"));
			}
			else if(isIntervalStage) {
				UIUtil.SetText(BattleErrorLabel, UIManager.LocalizeKey("GUILD_WAR_INTERVAL_ERROR"));
			}
			else if(isMonsterDeckUsed) {
				UIUtil.SetText(BattleErrorLabel, UIManager.LocalizeKey("GUILD_WAR_BATTLE_ERROR"));
			}
			else if(!isPartyMax) {
				UIUtil.SetText(BattleErrorLabel, UIManager.LocalizeKey("GUILD_WAR_SET_ERROR"));
			}
			else {
				UIUtil.SetText(BattleErrorLabel, string.Empty);
			}
		}
	}

	void SetupInterval() {
		// The interval countdown runs to ChallengeFinishTime, the same field the challenge timer
		// uses.
		if(stageInfo.ChallengeState == GuildWarStageInfo.ChallengeStatus.Interval) {
			UIUtil.SetActive(WrapInterval, true);
			if(IntervalTimeLabel) {
				IntervalTimeLabel.SetEndTime(stageInfo.ChallengeFinishTime);
			}
		}
		else {
			UIUtil.SetActive(WrapInterval, false);
		}
	}

	void SetupHintLabel() {
		// The key depends first on ownership. An ally sees full, own-party-set, or set/plain
		// hints. A non-ally under challenge sees message 1 or 2 depending on the challenge state.
		// Anyone else gets the confirm message.
		string key = string.Empty;
		if(stageInfo.OwnState == GuildWarStageInfo.OwnStatus.Ally) {
			if(stageInfo.IsSetFullParty) {
				key = "GUILD_WAR_PARTY_HINT_MAX";
			}
			else if(stageInfo.IsSetMyParty) {
				key = "GUILD_WAR_PARTY_HINT_WARN";
			}
			else {
				if(stageInfo.IsChallenging) {
					key = "GUILD_WAR_PARTY_HINT_SET";
				}
				else {
					key = "GUILD_WAR_PARTY_HINT";
				}
			}
		}
		else if(stageInfo.IsChallenging) {
			if(stageInfo.ChallengeState == GuildWarStageInfo.ChallengeStatus.Ally) {
				key = "GUILD_WAR_CHALLENGE_MESSAGE_1";
			}
			else {
				key = "GUILD_WAR_CHALLENGE_MESSAGE_2";
			}
		}
		else {
			key = "GUILD_WAR_CONFIRM_MESSAGE";
		}

		UIUtil.SetText(HintLabel, UIManager.LocalizeKey(key));
	}

	#endregion

	#region Button Events
	public void OnTapBattleBtn() {
		StartBattle();
	}

	void StartBattle() {
		// With too little life, the refill popup gets StartBattle as its success callback, so a
		// successful refill retries from here.
		if(DataAgent.Instance.Life < stageInfo.NeedStamina) {
			CallStaminaRefillPopup(StartBattle);
		}
		else {
			// The guard comes after the stamina check, so opening the refill popup never locks the
			// button.
			if(IsButtonPressed) {
				return;
			}
			IsButtonPressed = true;

			LifeConsumeAnim();

			// The listener is removed before the request, so pushes cannot rebuild the screen
			// mid-start. OnBattleStartFailed adds it back and refetches the stage.
			GuildWarManager.TcpListener -= OnTcp;
			GuildWarManager.BattleStart(stageInfo.StageId, GuildWarManager.Deck.SelectedDeckNo, OnBattleStartSuccess, OnBattleStartFailed);
		}
	}

	void LifeConsumeAnim() {
		// Life is deducted through PvPConsumeLife only when the indicator window's header is
		// found, and the animation's depth is taken from the party container's display panel.
		if(stageInfo.NeedStamina > 0) {
			WindowIndicator indicator = UIManager.GetWindow("WindowIndicator") as WindowIndicator;
			Header head = null;
			if(indicator != null) {
				head = indicator.header;
			}
			if(head != null) {
				int depth = WQPC.GetDisplayPanel().depth;
				head.AnimateLifeConsume(stageInfo.NeedStamina, null, depth);
				GameSoundManager.Instance.playSE(GameSoundManager._SOUND_SE._SOUND_SE_LIFE_DOWN);
				DataAgent.Instance.IsLifeAnimation = true;

				DataAgent.Instance.PvPConsumeLife(stageInfo.NeedStamina);
			}
		}
	}

	void OnBattleStartSuccess() {
		DataAgent.Instance.IsLifeAnimation = false;
	}

	void OnBattleStartFailed() {
		IsButtonPressed = false;
		DataAgent.Instance.IsLifeAnimation = false;
		GuildWarManager.TcpListener += OnTcp;
		ApiAccessForStageInfo();
	}

	void CallStaminaRefillPopup(System.Action RefillSuccessCB)
	{
		var popupParam = new Dictionary<string, object>();
		popupParam.Add("SuccessCB", RefillSuccessCB);
		popupParam.Add("HIDE", true); // 開いているこのモーダルを閉じて回復ポップを開く
		popupParam.Add("hideBanner", true);
		// スワイプリセット用に閉じることがあったので、コールバックを追加。OKを押したときは呼ばれないので回復処理後に呼び直す
		UIManager.ShowModal("PopupRefillStamina", popupParam, GestureManager.Instance.SwipeReset);
	}

	public void OnTapStageInfo() {
		Dictionary<string, object> param = new Dictionary<string, object>();
		// The stageInfo object itself is handed to the capture popup.
		param.Add("GuildWarStageInfo", stageInfo);
		UIManager.ShowModal("PopupGuildWarCapture", param);
	}
	#endregion
}
