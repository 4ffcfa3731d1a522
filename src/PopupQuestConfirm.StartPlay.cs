/*
 * Builds the life-cost and campaign display for the quest confirm popup, then takes a single or
 * multi play start through a chain of guard checks before handing off to the game.
 * SetConsumptionInfo fills the single and multi message lists, keeps m_lifeCampaign only while it
 * lowers the cost, and picks the life bar type passed to setLifeView. StartSinglePlay either opens
 * the ticket confirm modal or goes through LifeCheckAndGoToGame to ChangeToGameScreen, which
 * starts the quest with StageConnectSuccess and StageConnectError as callbacks. StartMultiPlay
 * opens the multi select modal with a GPS confirm step chosen from world event info. The shared
 * wait-response flag and the WQPC scroll lock are set before each request or modal and cleared in
 * the matching success, error or end handler.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Collections;
using System.Linq;

public partial class PopupQuestConfirm : UIWindow
{
	#region define
	/** ライフコストなどのStageメッセージデータ
	*/
	private struct StageMessage
	{
		public string Msg;
		/// <summary>
		/// Stored beside TextColor; AddStageMessage leaves it false and TextColor at
		/// default(Color), all components zero, unless the caller passes both.
		/// </summary>
		public bool OverrideColor;
		public Color TextColor;
	};
	#endregion

	#region function

	// メッセージをListに追加
	void AddStageMessage(List<StageMessage> list, string message, bool overrideColor = false, Color c = default(Color))
	{
		// A null list drops the message silently instead of throwing.
		if(list != null) {
			// StageMessage is a struct, so every field is assigned before the value is copied into
			// the list.
			StageMessage m;
			m.Msg = message;
			m.OverrideColor = overrideColor;
			m.TextColor = c;
			list.Add(m);
		}
	}

	// 消費ライフ情報をクエスト画面に反映する
	void SetConsumptionInfo()
	{
		// ライフを取得
		int reducedLife = DataAgent.Instance.GetConsumeLife(DungeonID);
		// Compared with reducedLife below; the life campaign is kept only when the reduced cost is
		// strictly lower, e.g. 5 against 10 keeps it, while 10 against 10 clears it.
		int priceLife = DataAgent.Instance.GetConsumeLife(DungeonID, false, true);
		// m_lifeCampaign is a field, so a later StartMultiPlay checks IsValid on this same object
		// and shows an end-of-period notice if it has lapsed.
		m_lifeCampaign = masterDataManager.Instance.userEtcData.GetCampaignOfType(CampaignListItem.CAMPAIGN_TYPE.LIFE_COST_DOWN_CAMPAIGN);
		if(m_lifeCampaign != null) {
			if(m_lifeCampaign.IsValid == false || reducedLife >= priceLife) {
				m_lifeCampaign = null;
			}
		}

		// Can be raised by the life campaign or by any drop or exp campaign that applies to only
		// one of single or multi play.
		bool isMultiValid = false;	// 他サービスの倍率が有効なら true

		if(m_lifeCampaign != null) {
			// True for any availability other than SINGLE_AND_MULTI, meaning the life discount
			// covers only one mode.
			isMultiValid = (m_lifeCampaign.GetMultiplayAvailabilty() != CampaignListItem.MULTI_FLAG.SINGLE_AND_MULTI);
		}

		// ドロップキャンペーン
		CampaignListItem dropCampaign = masterDataManager.Instance.userEtcData.GetCampaignOfType(CampaignListItem.CAMPAIGN_TYPE.DROP_UP_CAMPAIGN);
		// The drop campaign applies only when the stage's world area is in its "areaList"; a null
		// list leaves isTarget false.
		if(dropCampaign != null)
		{
			bool isTarget = false;
			int[] areaIdList = dropCampaign.GetIntArray("areaList");
			if(areaIdList != null)
			{
				foreach(int id in areaIdList)
				{
					if(id == m_stageData.WorldAreaID) {
						isTarget = true;
						break;
					}
				}
			}
			// Even for a targeted area, nothing is added unless "detailMsg" is non-empty.
			string detailInfo = dropCampaign.GetSetting("detailMsg");
				// キャンペーン対象クエストで、かつメッセージが設定されている
			if(!string.IsNullOrEmpty(detailInfo) && isTarget)
			{
				// シングル特化キャンペーン
				if(dropCampaign.GetMultiplayAvailabilty() == CampaignListItem.MULTI_FLAG.SINGLE_ONLY) {
					// Single-only campaigns add their text to the single list alone and mark the
					// rates as differing between modes.
					AddStageMessage(m_messageList_single, detailInfo);
					isMultiValid = true;	// 他サービスの倍率は有効
				} else if(dropCampaign.GetMultiplayAvailabilty() == CampaignListItem.MULTI_FLAG.SINGLE_AND_MULTI) {
					// 両対応キャンペーン
					AddStageMessage(m_messageList_single, detailInfo);
					// Campaigns for both modes add the same text to each list but leave
					// isMultiValid unchanged.
					AddStageMessage(m_messageList_multi, detailInfo);
				} else if(dropCampaign.GetMultiplayAvailabilty() == CampaignListItem.MULTI_FLAG.MULTI_ONLY) {
					// マルチ特化キャンペーン
					AddStageMessage(m_messageList_multi, detailInfo);
					isMultiValid = true;	// 他サービスの倍率は有効
				}
			}
		}

		// 経験値獲得キャンペーン
		CampaignListItem epCampaign = masterDataManager.Instance.userEtcData.GetCampaignOfType(CampaignListItem.CAMPAIGN_TYPE.EXP_UP_CAMPAIGN);
		// Same area and message test as the drop campaign, so a list can end up with both a drop
		// and an exp message.
		if(epCampaign != null)
		{
			bool isTarget = false;
			int[] areaIdList = epCampaign.GetIntArray("areaList");
			if(areaIdList != null)
			{
				foreach(int id in areaIdList)
				{
					if(id == m_stageData.WorldAreaID) {
						isTarget = true;
						break;
					}
				}
			}
			string detailInfo = epCampaign.GetSetting("detailMsg");
			// キャンペーン対象クエストで、かつメッセージが設定されている
			if(!string.IsNullOrEmpty(detailInfo) && isTarget)
			{
				// シングル特化キャンペーン
				if(epCampaign.GetMultiplayAvailabilty() == CampaignListItem.MULTI_FLAG.SINGLE_ONLY) {
					AddStageMessage(m_messageList_single, detailInfo);
					isMultiValid = true;	// 他サービスの倍率は有効
				} else if(epCampaign.GetMultiplayAvailabilty() == CampaignListItem.MULTI_FLAG.SINGLE_AND_MULTI) {
					// 両対応キャンペーン
					AddStageMessage(m_messageList_single, detailInfo);
					AddStageMessage(m_messageList_multi, detailInfo);
				} else if(epCampaign.GetMultiplayAvailabilty() == CampaignListItem.MULTI_FLAG.MULTI_ONLY) {
					// マルチ特化キャンペーン
					AddStageMessage(m_messageList_multi, detailInfo);
					isMultiValid = true;	// 他サービスの倍率は有効
				}
			}
		}

		// These defaults survive in the bingo case when the first-clear flags differ and
		// reducedLife is negative.
		LIFE_BAR_TYPE type = LIFE_BAR_TYPE.LIFE_BAR_TYPE_SINGLE;
		bool multiPlay = false;

		// 各クエストタイプによって ライフは確定しているか、シングル、マルチ順に表示するか、シングルのみ、マルチは異常のフラグを立てる
		switch(m_stageData.Type)
		{
			// For these types multiPlay just mirrors whether a life campaign survived, and the bar
			// is doubled only when isMultiValid is true.
			case 0:	// normal quest
			case 1:	// multi quest
			case 3: // endless hell
			case 6: // exp quest
			case 8: // time attack
			case 10: // ad - v
			{
				if(m_lifeCampaign != null) {
					multiPlay = true;
				} else {
					multiPlay = false;
				}
				if(isMultiValid)
					type = LIFE_BAR_TYPE.LIFE_BAR_TYPE_DOUBLE;
				else
					type = LIFE_BAR_TYPE.LIFE_BAR_TYPE_SINGLE;

				break;
			}
			// The XOR is false when both first-clear flags are equal; with both true, isOnly
			// forces a double bar. With single true and multi false the else branch runs and gives
			// a double bar when reducedLife is 0 or more.
			case 2:	// エリア解放クエスト - bingo quest
			{
				// シングルとマルチのファーストクリアの確認
				if(!(m_Single_firstQuest ^ m_Multi_firstQuest) && reducedLife >= 0)
				{
					// 両方とも同じ状態
					bool isOnly = m_Single_firstQuest & m_Multi_firstQuest;

					if(m_lifeCampaign != null) {
						multiPlay = true;
					} else {
						multiPlay = false;
					}
					if(isMultiValid || isOnly)
						type = LIFE_BAR_TYPE.LIFE_BAR_TYPE_DOUBLE;
					else
						type = LIFE_BAR_TYPE.LIFE_BAR_TYPE_SINGLE;
				}
				else
				{
					// 片方だけファーストクリアのときは、ダブルのライフ表示にする
					if(reducedLife >= 0) {		// ライフ消費がありだったら
						type = LIFE_BAR_TYPE.LIFE_BAR_TYPE_DOUBLE;
						multiPlay = !(m_lifeCampaign == null);
					}
				}
				break;
			}
			case 4: // コインガチャ
				// Remembered so that EndVipCardMerchantPopup can restore the coin bar after the
				// merchant popup closes.
				IsBorgIsland = true;
				type = LIFE_BAR_TYPE.LIFE_BAR_TYPE_COIN;
				multiPlay = false;	// 固定
				break;
			// Unlisted stage types follow the same rule as the normal quest group.
			default:
			{
				if(m_lifeCampaign != null) {
					multiPlay = true;
				} else {
					multiPlay = false;
				}
				if(isMultiValid)
					type = LIFE_BAR_TYPE.LIFE_BAR_TYPE_DOUBLE;
				else
					type = LIFE_BAR_TYPE.LIFE_BAR_TYPE_SINGLE;
				break;
			}
		}

		// When an item is used, it overrides whatever type the switch picked: counts 1, 2 and 3
		// map to coin, double and triple item bars, and any other count keeps the earlier type.
		// Multi display is always turned off.
		if(m_isUseItem) {
			// クエスト消費アイテムを使用する時、キャンペーン対象外のメッセージ
			switch(UseItemCount) {
			case 1: type = LIFE_BAR_TYPE.LIFE_BAR_TYPE_COIN; break;
			case 2: type = LIFE_BAR_TYPE.LIFE_BAR_TYPE_ITEM_DOUBLE; break;
			case 3: type = LIFE_BAR_TYPE.LIFE_BAR_TYPE_ITEM_TRIPLE; break;
			}
			multiPlay = false;
		}

		// The single point where the computed type and multi flag reach the life view.
		setLifeView(type, multiPlay);
	}

	/** @brief ステージ提示モン確認画面のポップアップ */
	void PopupMonsterCheckNotice()
	{
		// Starts as a no-op; both branches assign the same party-edit action and differ only in
		// the localized keys used for dungeon 51.
		System.Action cbAction = ()=>{};

		Dictionary<string, object> dict = new Dictionary<string, object>();
		if(DungeonID == 51) {
			dict.Add("Title", UIManager.LocalizeTitleKey("TUTO_MONSTER_CHECK2"));
			dict.Add("Message", UIManager.LocalizeKey("TUTO_MONSTER_CHECK2"));
			cbAction = () => WQPC.OpenPartyEditCurrentIndex();
		} else {
			dict.Add("Title", UIManager.LocalizeTitleKey("TUTO_MONSTER_CHECK"));
			dict.Add("Message", UIManager.LocalizeKey("TUTO_MONSTER_CHECK"));
			cbAction = () => WQPC.OpenPartyEditCurrentIndex();
		}
		dict.Add("Layout", ModalMessage.Layout.ONE_BUTTON);
		// The action runs only if WQPC is still set when the one-button modal closes.
		UIManager.ShowModal("ModalMessage", dict, (System.Collections.Generic.Dictionary<string, object> param) => {
			if(WQPC != null) {
				cbAction();
			}
		});
	}

	// リトライ挟みかつランキングデータ取得完了までの間で、形式的にコルーチンで処理している
	IEnumerator WaitForRankingThenSingleStart()
	{
		// Polls once per frame while the ranking request is in flight.
		while(m_isRetrievingRanking)
		{
			yield return new WaitForEndOfFrame();
		}

		// Re-enters StartSinglePlay, so every guard runs again with current state instead of
		// resuming where the earlier call stopped.
		StartSinglePlay();
	}

	/** @brief ステージスタートでシングルプレイ */
	public void StartSinglePlay()
	{
		DebugEx.LogLime("StartSinglePlay");
		// Each guard below returns without starting play; the order decides which notice the user
		// sees first when several conditions hold.
		if(APIAgent.Instance.IsBlockUI())
		{
			return;
		}

		if(getWaitResponse())
		{
			return;
		}

		if(IsActiveSubPopAdventBoss())
		{
			return;
		}

		if(m_isPeriodOver) {
			UIManager.LocalizeKey("ERROR_WORLD_START_CLOSE");
			Dictionary<string, object> dict = new Dictionary<string, object>();
			dict.Add("Message", UIManager.LocalizeKey("ERROR_WORLD_START_CLOSE"));
			UIManager.ShowModal("ModalMessage", dict, null);
			return;
		}

		// ミッションチェック
		if(m_myMonsterMissionCheckStop) {
			// Records the single mode before RequestTutoCheck returns control.
			m_selectMode = SELECT_PLAYMODE.SINGLE;
			RequestTutoCheck();
			return;
		}

		// アイテムで数が足りない、止める
		if(m_itemNumBelow)
		{
			NoticeNotEnoughItem();
			return;
		}

		// 提示モンスターチェックの強制画面
		if(IsMonsterCheck() && m_showMonsterCheckDialog == false) {		// MonsterCheck flow
			// Set before the popup, so the next call skips this check and goes on to the entry
			// limit and macro checks.
			m_showMonsterCheckDialog = true;
			PopupMonsterCheckNotice();
			return;
		}

		// エントリー制限チェック
		{
			// Checked against the current party and this dungeon; a limit shows PopupNoEntry and
			// its close goes to OnTapEntryLimit.
			bool isEntryLimit = QuestManager.Instance.CheckEntryLimitAll(m_currentPartyIndex, DungeonID);
			if(isEntryLimit)
			{
				Dictionary<string, object> dict = new Dictionary<string, object>();
				dict.Add("UseText", UIManager.LocalizeKey("STAGE_ENTRY_LIMITED"));
				UIManager.ShowModal("PopupNoEntry", dict, (x) => OnTapEntryLimit());
				return;
			}
		}

		// マクロチェック
		{
			bool isMacroUser = QuestManager.Instance.MacroWarnning.CheckMacroUser(DungeonID);
			if(isMacroUser) {
				return;
			}
		}

		// Set before the ranking wait, so QuestManager already has this dungeon when the coroutine
		// retries.
		m_isSingle = true;
		QuestManager.Instance.DungeonID = this.DungeonID;

		if(m_rankingLoaded == false && m_isRetrievingRanking == true)
		{
			// String-based coroutines can only be stopped by the same name, so stopping first
			// keeps at most one waiter running when the button is tapped again.
			StopCoroutine("WaitForRankingThenSingleStart");
			StartCoroutine("WaitForRankingThenSingleStart");
			return;
		}

		DataAgent.Instance.LastUsedParty = m_currentPartyIndex;

		// 発行ソケットを切る
		if(MultiplayerSystem.Socket != null && MultiplayerSystem.Socket.IsConnected)
		try {
			MultiplayerSystem.Instance.ResetAllData();	//ここで一度情報をリセットしておく。じゃないと、
														// basの時とか、通常クエ入った後にマルチしたとか普通になって
														// それがゲームプレイに引きずられるとかいう
		} catch(System.Exception exception) {
			Debug.Log(exception.Message);
		}

		// クエスト消費アイテムを使うとき
		if(m_isUseItem) {
			// The ticket path skips the life check here and passes the stage, retry flag and map
			// object to PopupUseTicketConfirm; useBoost is added only when the drop boost is on
			// and a boost item is available.
			Dictionary<string, object> dict = new Dictionary<string, object>();
			dict.Add("StageId", DungeonID);
			dict.Add("IsRetry", IsRetry);
			dict.Add("mapObject", m_mapObject);
			if(QuestManager.Instance.IsUseDropBoost && IsBoostItemAvailable()){
				dict.Add("useBoost", true);
			}
            if(WQPC != null)
            {
                // Scrolling stays locked while the ticket modal is up; SwipeReset runs as its
                // close callback.
                WQPC.ScrollLock(true);
            }
			UIManager.ShowModal("PopupUseTicketConfirm", dict, SwipeReset);
		} else {
			LifeCheckAndGoToGame();
		}
	}

	/// <summary>
	/// Three outcomes: a refill offer when life is needed and stamina is below max, e.g. stamina 30
	/// of 50; an error modal when the cost is above stamina, e.g. 10 against 5; otherwise straight
	/// to ChangeToGameScreen. The cost uses QuestManager's DungeonID, which StartSinglePlay has
	/// just set from this popup.
	/// </summary>
	void LifeCheckAndGoToGame()
	{
		int reducedLife = GetConsumeLife(QuestManager.Instance.DungeonID);		// ライフ消費量
		if(IsLifeRequire(DungeonID) == true && masterDataManager.Instance.userDataInfo.Stamina < masterDataManager.Instance.userDataInfo.StaminaMax) {
			// 「はい」を押されたら此処の処理が来る
			CallStaminaRefillPopup(ChangeToGameScreen);
		}
		//それ以外は、ライフ足りなかったらポップアップを表示する
		else if(reducedLife > masterDataManager.Instance.userDataInfo.Stamina) {
			Dictionary<string, object> dict = new Dictionary<string, object>();
			dict.Add("Title", UIManager.LocalizeTitleKey( "ERROR_NO_STAMINA", "エラー"));
			dict.Add("Message", UIManager.LocalizeKey("ERROR_NO_STAMINA"));
			UIManager.ShowModal("ModalMessage", dict);
		}
		else
		{
			ChangeToGameScreen();
		}
	}

	public void BoosterMultiSuccess()
	{
		// Saving the tip flag as 1 stops the booster confirmation from coming back, because that
		// check needs the stored value to be 0.
		TeldevoPrefs.SetData(TeldevoPrefs.GKEY.MULTI_BOOSTER_TIPS, 1);
		TeldevoPrefs.Save();
		Debug.Log("BoosterMultiSuccess");
		// Re-enters with boostSuccess true so the confirmation check is skipped on this pass.
		StartMultiPlay(true);
	}

	public void BoosterMultiCancel()
	{
		// Only logs; no state changes and no start follows a cancel.
		Debug.Log("BoosterMultiCancel");
	}

	public void StartMultiPlay(bool boostSuccess = false)
	{
		// Set before any guard, so even a call that returns early leaves the popup in multi mode.
		m_isSingle = false;

		if(APIAgent.Instance.IsBlockUI())
		{
			return;
		}

		if(getWaitResponse())
		{
			return;
		}

		if(IsActiveSubPopAdventBoss())
		{
			return;
		}

		// マルチファイナル開放条件を満たしていなかったらポップアップ表示して戻る
		if(MultiplayerSystem.Instance.IsUnavailable()) {
			return;
		}

		// ブースター使用時の確認
		if(m_boostStatus == BoostItemStatus.BOOST_ON && !boostSuccess && TeldevoPrefs.GetInt(TeldevoPrefs.GKEY.MULTI_BOOSTER_TIPS) == 0) {
			Dictionary<string, object> Dict = new Dictionary<string, object>();
			Dict.Add("Title", (string.Format(UIManager.LocalizeKey("MODAL_MESSAGE_TEXT1"), m_boosterMultiRate)));
			if (m_multiDropRate > 0) {
				Dict.Add("Message", (string.Format(UIManager.LocalizeKey("MODAL_MESSAGE_TEXT3"), m_boosterMultiRate, m_multiDropRate)));
			} else {
				Dict.Add("Message", (string.Format(UIManager.LocalizeKey("MODAL_MESSAGE_TEXT4"), m_boosterMultiRate)));
			}
			Dict.Add("NoBtnText", UIManager.LocalizeKey("MULTI_BOOST_CANCEL"));
			Dict.Add("YesBtnText", UIManager.LocalizeKey("NEXT_BUTTON"));
			Dict.Add("Layout", ModalMessage.Layout.TWO_BUTTON_TEXT);
			float DisableTimer = 2.0f;
			// Passed to the modal under "DisableTimer" as 2 seconds.
			Dict.Add("DisableTimer", DisableTimer);
			UIManager.ShowModal("ModalMessage", Dict,
				(System.Collections.Generic.Dictionary<string, object> dict) => {
					// Only "success" and "cancel" responses are handled; a missing or other
					// response does nothing.
					if (dict.ContainsKey("Response")) {
						string o = (string)dict["Response"];
						if (o.Equals("success")) {
							BoosterMultiSuccess();
						}
						else if (o.Equals("cancel")) {
							BoosterMultiCancel();
						}
					}
				});
			return;
		}

		// Unlike single play, the dungeon is set before the mission, period and campaign checks.
		QuestManager.Instance.DungeonID = DungeonID;

		// ミッションチェック
		if(m_myMonsterMissionCheckStop) {
			m_selectMode = SELECT_PLAYMODE.MULTI;
			RequestTutoCheck();
			return;
		}

		// 期間外
		if(m_isPeriodOver) {
			UIManager.LocalizeKey("ERROR_WORLD_START_CLOSE");
			Dictionary<string, object> Dict = new Dictionary<string, object>();
			Dict.Add("Message", UIManager.LocalizeKey("ERROR_WORLD_START_CLOSE"));
			UIManager.ShowModal("ModalMessage", Dict);
			return;
		}
		// ライフキャンペーンの期間が終了していたらお知らせポップ表示
		if(m_lifeCampaign != null) {
			// A life campaign that lapsed since SetConsumptionInfo shows a notice and hides the
			// popup when it closes.
			if(m_lifeCampaign.IsValid == false) {
				Dictionary<string, object> dict = new Dictionary<string, object>();
				dict.Add("Title", UIManager.LocalizeTitleKey("ERROR_CLOSE_STAMINA_OVERWRITE", "期間外です"));
				dict.Add("Message", UIManager.LocalizeKey("ERROR_CLOSE_STAMINA_OVERWRITE", "消費ライフサービス期間は終了致しました"));
				UIManager.ShowModal("ModalMessage", dict, (Dictionary<string, object> param) => {
					Hide();
				});
				return;
			}
		}
		// アイテムで数が足りない、止める
		if(m_itemNumBelow)
		{
			NoticeNotEnoughItem();
			return;
		}

		MultiplayerSystem.isFinishedTutorial = DataAgent.Instance.SubTutorialFlag[DataAgent.SubStep.Multiplayer];

		//これがクエスト最初にクリアしているかどうかの判定になる
		MultiplayerSystem.Instance.IsFirestEventQuest = m_Multi_firstQuest;

		// The same party index is stored for the popup, as last used party and as the lobby deck
		// number.
		MultiPartyIndex = m_currentPartyIndex;
		DataAgent.Instance.LastUsedParty = MultiPartyIndex;
		MultiplayerSystem.Lobby.SetDeckNum(MultiPartyIndex);

		// Blocks both starts, Close and the VIP merchant popup until HideInRole, FailGetSocketUrl
		// or a stage connect handler clears it.
		setWaitResponse(true);
		// If fetching the socket URL fails, FailGetSocketUrl unlocks scrolling and closes the
		// lobby windows.
		MultiplayerSystem.Instance.registerGetFailure_callback(this.FailGetSocketUrl);

		if(WQPC != null) {
			WQPC.ScrollLock(true);
		}

		Dictionary<string, object> dictionary = new Dictionary<string, object>();

		System.Action<Dictionary<string, object>> ConfirmGPSFunc;
		// 強制GPSイベントなのか、それとも通常なのか
		bool isForceGPS = false;
		bool isForceOpend = false;
		// When no world event info is found, both flags stay false and the normal ConfirmGPS step
		// is used.
		var worldEventInfo = masterDataManager.Instance.getWorldEventInfo(DungeonID, false);
		if(worldEventInfo != null) {
			Debug.Log("get world event info success");
			isForceGPS = worldEventInfo.IsForceGPS;
			isForceOpend = worldEventInfo.IsForceOpend;
		} else {
			Debug.Log("get world event info fail");
		}

		if(isForceGPS) {
			Debug.Log("force get GPS!!");
			ConfirmGPSFunc = ConfirmForceGPS;
		} else {
			Debug.Log("do not have to get GPS data");
			ConfirmGPSFunc = ConfirmGPS;
		}
		dictionary.Add("stageID", DungeonID);
		dictionary.Add("ConfirmGPS", ConfirmGPSFunc);
		// Lets the multi select modal clear the wait flag and hide this popup.
		dictionary.Add("QuestConfirmHide", (System.Action)HideInRole);
		dictionary.Add("PopupQuestConfirm", this);
		if(isForceOpend) {
			dictionary.Add("ForceBrother", true);
		}
		if (m_data.ContainsKey("WorldEventDifficultyInfo")) {
			dictionary.Add("WorldEventDifficultyInfo", (WorldEventDifficultyInfo)m_data["WorldEventDifficultyInfo"]);
		}

		// 設定画面に
		UIManager.ShowModal("ModalMultiSelect", dictionary, (System.Collections.Generic.Dictionary<string, object> dict) => {
			// Returning from the multi select modal restores party selection and then resets the
			// swipe.
			ReturnToPartySelect(dict);
			SwipeReset(dict);
		});
	}

	/** @brief 何かマルチの確認画面表示で戻りたいとき  */
	void HideInRole()
	{
		// Cleared before Hide, because Hide can return early during tutorials and would then leave
		// the flag set.
		setWaitResponse(false);
		Hide();
	}

	public void Close()
	{
		// An open boss sub-popup is closed first, and the popup itself stays open.
		if(IsActiveSubPopAdventBoss()) {
			OnTapCloseSubPopBossCapture();
			return;
		}
		// リクエスト中は閉じられない
		if(getWaitResponse()) {
			return;
		}

		Hide();

		// リトライだったらリザルトモーダル表示
		if(IsRetry) {
			// result modal
			UIBase modal = UIUtil.GetData<UIBase>(m_data, "ResultModal");
			// On a retry the result modal, looked up from m_data, is moved back to local origin
			// after hiding.
			modal.transform.localPosition = Vector3.zero;
			return;
		}
		// ｸｴｽﾄの説明画面を表示する条件を満たしていたら
		else if(m_data != null) {
			// Missing key defaults to false, so the publicity modal opens only when the caller
			// came from quest detail.
			bool popupQuestPublic = UIUtil.GetData<bool>(m_data, "FromQuestDetail", false);
			if(popupQuestPublic) {
				Dictionary<string,object> dictionary = new Dictionary<string, object>();
				dictionary.Add("EventInfo", m_eventInfo);
				var data = UIUtil.GetData<WorldStageMasterData>(m_data, "StageMasterData");
				dictionary.Add("StageMasterData", data);
				UIManager.ShowModal("PopupQuestPublicity", dictionary);
			}
		}
	}

	public override void OnBack()
	{
		Close();
	}

	public override void Hide()
	{
		// Any of these flags leaves the window open; the socket reset and base.Hide are skipped
		// too.
		if(m_isTutorial){
			return;
		}
		if(this.IsLockedSubPop()) {
			return;
		}
		if(m_transTutorial){
			return;
		}
		// ソケット削除
		if(MultiplayerSystem.Socket != null && MultiplayerSystem.Socket.IsConnected) {
			try {
				MultiplayerSystem.Instance.ResetAllData();
			} catch(System.Exception exception) {
				Debug.Log(exception.Message);
			}
		}

		//メッセージウィンドウが出ている場面によっては、なんだか一瞬フェードで消えるようなので
		if (UIManager.Internal.TransitionManager.GetTransitionState() == UITransitionManager.TransitionState.NONE) {
			UIManager.CloseOverlay("SpinnerBottomLeft");
		}
		UIManager.CloseOverlay("TutorialOverlay");
		m_dropLabelTween.ResetToEnd();
		ResetEffects();
		base.Hide();
	}


	/** ConfirmGPS後に呼ばれる, Called after ConfirmGPS
	*/
	public void ChangeToGameScreen()
	{
		// The wait flag stays set until StageConnectSuccess or StageConnectError clears it.
		setWaitResponse(true);
		WQPC.ScrollLock(true);		// ユーザースクロールロック

		int reducedLife = GetConsumeLife(DungeonID);
		// ライフアニメーション
		if(reducedLife > 0) {
			WindowIndicator indicator = UIManager.GetWindow("WindowIndicator") as WindowIndicator;
			// ヘッダ取得
			Header header = null;
			if(indicator != null) {
				header = indicator.header;
			}
			// Life is deducted and animated locally only when the cost is positive and the header
			// is found; without a header nothing is consumed here.
			if(header != null) {
				int depth = WQPC.GetDisplayPanel().depth;
				header.AnimateLifeConsume(reducedLife, null, depth);
				GameSoundManager.Instance.playSE(GameSoundManager._SOUND_SE._SOUND_SE_LIFE_DOWN);
				// ヘッダにアニメーションを指示
				DataAgent.Instance.IsLifeAnimation = true;
				DataAgent.Instance.ConsumeLife(DungeonID, false);
			}
		}
		// セーブ削除
		LocalQuestMgr.DeleteSaveFile();
		// Passes the retry state on to the game manager before the quest starts.
		GameManager.instance.TryAgain = IsRetry;					//リトライチェック

		//変更：通常クエストならチュートリアルは動かさない
		if(m_isTutorial) {
			QuestManager.Instance.TutorialQuestStart(StageConnectSuccess, StageConnectError);
		} else {
			if(m_transTutorial && m_widgetItem != null) {
				m_widgetItem.SetDropItemObjectTouchEnabled(true);
			}
			// The booster cost is deducted only when money covers it, and m_usedBooster records
			// that so StageConnectError can refund it; the boosted start request is sent even if
			// nothing was deducted.
			if(m_boostStatus == BoostItemStatus.BOOST_ON) {
				ConstantNumberTable.ConstantNumberData boostRequire = MasterDataAssets.GetConstantNumber("BOOSTER_MANA");
				if(boostRequire != null && masterDataManager.Instance.userDataInfo.Gamemoney >= boostRequire.Value)
				{
					m_usedBooster = true;
					masterDataManager.Instance.userDataInfo.Gamemoney -= boostRequire.Value;
				}
				QuestManager.Instance.QuestStartWithBooster(1, StageConnectSuccess, StageConnectError);
			} else if(m_boostStatus == BoostItemStatus.TOWER_ITEM_ON) {
				// Without tower event info the tower item start falls back to a plain start.
				if(APIAgent.Instance != null && masterDataManager.Instance.worldQuestData.towerEventInfo != null) {
					QuestManager.Instance.QuestStartWithItem(masterDataManager.Instance.worldQuestData.towerEventInfo.SpecialItemId, masterDataManager.Instance.worldQuestData.towerEventInfo.SpecialItemUseCount, StageConnectSuccess, StageConnectError);
				} else {
					QuestManager.Instance.QuestStartWithCB(StageConnectSuccess, StageConnectError);
				}
			} else {
				QuestManager.Instance.QuestStartWithCB(StageConnectSuccess, StageConnectError);
			}
		}
	}

	public void PopupVipCardMerchant(bool isCheckForce = false)
	{
		// When isCheckForce is true, the merchant opens only if the info marks it as a forced
		// popup.
		bool isPopup = true;

		if(getWaitResponse()) {
			return;
		}

		if(!masterDataManager.Instance.vipTicketCampaignFlg) {
			return;
		}

		VipCardMerchantInfo info = masterDataManager.Instance.vipCardMerchantInfo;
		if(info == null) {
			return;
		}

		if(!info.IsValid()) {
			return;
		}

		//チュートリアル中ならvipカード広告の画面は表示しない
		//チュトーリアルステージとスキルのチュートリアルかぶると面倒なので
		if(masterDataManager.Instance.transSkillTutorialStageId > 0) {
			// Skipped on the stage that the skill tutorial uses.
			if(masterDataManager.Instance.transSkillTutorialStageId == DungeonID) {
				return;
			}
		}

		if(isCheckForce) {
			//強制ではない
			if(!info.IsForcePopup()) {
				isPopup = false;
			}
		}

		if(isPopup) {
			// Wait flag, scroll lock and m_isVipCardPopFlg are all released in
			// EndVipCardMerchantPopup.
			setWaitResponse(true);
			WQPC.ScrollLock(true);
			m_isVipCardPopFlg = true;
			// Stage type 4 is the coin gacha case from SetConsumptionInfo.
			if(m_stageData.Type == 4) {
				info.BorgFlg = true;
			} else {
				info.BorgFlg = false;
			}
			Dictionary<string, object> dict = new Dictionary<string, object>();
			dict.Add("MerchantType",MerchantCategory.MerchantType.VIP_CARD_SHOP);
			UIManager.ShowModal("PopupMerchant", dict,(x) => EndVipCardMerchantPopup());
		}
	}

	private void EndVipCardMerchantPopup()
	{
		if(IsBorgIsland) {
			setLifeView(LIFE_BAR_TYPE.LIFE_BAR_TYPE_COIN, false);
		}

		// The card entry is removed when the campaign is off or the card countdown is not shown.
		bool showCard = masterDataManager.Instance.IsShowVipCardCountDown(masterDataManager.Instance.userDataInfo.Vip.RemainingTimeNow);
		bool isDeleted = false;
		//ビップカード有効ならまあ有効でいいかな
		if(!masterDataManager.Instance.vipTicketCampaignFlg || showCard == false) {
			//未所持になったら、配列から消去して、描画更新
			if(m_rotationObjects.Count > 0) {
				for(int i = 0; i < m_rotationObjects.Count; ++i) {
					if(m_rotationObjects[i] == ROTATION_OBJECT.EXPCARD) {
						m_rotationObjects.RemoveAt(i);
						isDeleted = true;
					}
				}
				// If entries remain, the swipe rotation is rebuilt with the new count; if none
				// remain, the old popup button and every background are hidden and only the pet
				// item background is shown.
				if(isDeleted) {
					if(m_rotationObjects.Count > 0) {
						m_swipeRotation.SetDataTotal(m_rotationObjects.Count, -1);
						m_swipeRotation.SetUpdateFunction(EventSwipeUpdate);
						m_swipeRotation.Initialize();
					} else {
						BottomButtonContainer[(int)BOTTOM_BUTTON_TYPE.OLD_POPUP].SetActive(false);
						foreach(GameObject m_object in BackgroundList) {
							m_object.SetActive(false);
						}
						BackgroundList[(int)BACKGROUND_TYPE.PET_ITEM].SetActive(true);
					}
				}
			}
		}

		// Releases what PopupVipCardMerchant locked.
		setWaitResponse(false);
		WQPC.ScrollLock(false);
		m_isVipCardPopFlg = false;
	}

	#endregion

	#region API_IO_method


	void StageConnectSuccess()
	{
		// Clearing this first means a later error cannot refund a booster that the server
		// accepted.
		m_usedBooster = false;
		setWaitResponse(false);
		WorldMapManager.SetPathProgress(DungeonID, m_mapObject);
		GameSoundManager.Instance.playBGM(GameSoundManager._SOUND_BGM._SOUND_BGM_START_QUEST, -1, 0, 0, false, true);
		// 最後に使用したパーティを保存する
		if(!MonsterManager.IsEmptyParty(m_currentPartyIndex)) {
			MonsterManager.SaveLastUsedParty(m_currentPartyIndex)	;
		}
		if(m_transTutorial)
		{
			// The transition tutorial resets to party 0 and refreshes the indicator to match.
			DataAgent.Instance.LastUsedParty = 0;
			//パーティのインジケーター
			if (WQPC != null) {
				m_currentPartyIndex = DataAgent.Instance.LastUsedParty;
				PartyIndicator.UpdateIndicator(userData.ConvertTotalPartyIdxToByGrp(m_currentPartyIndex));
			}
			// 会話チュートリアルならパーティ情報更新
			TutorialManager.Instance.SetupTransTutorialPartyMessage();
		}

		if(m_isTutorial) {
			TutorialManager._SEQ_TUTORIAL next_sequence = TutorialManager.Instance.Sequence;
			// ２クエチュートリアルなら
			if(next_sequence == TutorialManager._SEQ_TUTORIAL._SEQ_SHOW_TAP_ARROW_ON_SECOND_SINGLE_QUEST) {
				next_sequence = TutorialManager._SEQ_TUTORIAL._SEQ_CONNECT_WORLD_2;
				TutorialManager.Instance.UpdateTutorialStep((int)next_sequence);

				TutorialManager.Instance.Sequence = TutorialManager._SEQ_TUTORIAL._SEQ_PUZZLE_STEP_S2_1_1;

				// これだけすぐほしい
				TOM = UIManager.ShowOverlay("TutorialOverlay", null).GetComponent<TutorialOverlayManager>();
				TOM.HideCursors();
			}
			else
			{
				next_sequence = TutorialManager._SEQ_TUTORIAL._SEQ_CONNECT_WORLD;
				TutorialManager.Instance.UpdateTutorialStep((int)next_sequence);

				TutorialManager.Instance.Sequence = TutorialManager._SEQ_TUTORIAL._SEQ_PUZZLE_STEP_1_1;
			}

			DataAgent.Instance.IsLifeAnimation = false;	//animate off
			Dictionary<string, object> arg = new Dictionary<string, object>();
			arg.Add("transitionType", UITransitionComponent.TRANSITION_TYPE.SOLO_BATTLE);
			arg.Add("minWaitTime", masterDataManager.Instance.BATTLE_LOAD_WAIT_TIME);
			// The tutorial switches screens without hiding this popup, which Hide would refuse
			// while m_isTutorial is set anyway.
			UIManager.ChangeScreen("ScreenBattle", arg, "FadeImage");
		} else {
			setWaitResponse(false);
			DataAgent.Instance.IsLifeAnimation = false;
			DataAgent.Instance.AnimateLife = 0;
			//もどしておこう
			if(WQPC != null) { WQPC.ScrollLock(false); }

			Dictionary<string, object> arg = new Dictionary<string, object>();
			arg.Add("transitionType", UITransitionComponent.TRANSITION_TYPE.SOLO_BATTLE);
			arg.Add("minWaitTime", masterDataManager.Instance.BATTLE_LOAD_WAIT_TIME);
			// Outside the tutorial the screen change gets an extra true argument and the popup is
			// hidden right after.
			UIManager.ChangeScreen("ScreenBattle", arg, "FadeImage", true);
			Hide();
		}
	}

	private void StageConnectError(APIAccessCallbackArgument _arg)
	{
		// Refunds the booster cost only if it was deducted, e.g. 500 money with a cost of 100
		// drops to 400 at start and returns to 500 here.
		if(m_usedBooster && QuestManager.Instance.IsUseDropBoost && IsBoostItemAvailable())
		{
			ConstantNumberTable.ConstantNumberData boostRequire = MasterDataAssets.GetConstantNumber("BOOSTER_MANA");
			if(boostRequire != null)
			{
				masterDataManager.Instance.userDataInfo.Gamemoney += boostRequire.Value;
			}
		}
		m_usedBooster = false;

		setWaitResponse(false);
		// During the tutorial the scroll lock is left in place.
		if(WQPC != null && !m_isTutorial) { WQPC.ScrollLock(false); }
		// もしライフアニメーション止める
		DataAgent.Instance.IsLifeAnimation = false;
		DataAgent.Instance.AnimateLife = 0;
	}

	private void FailGetSocketUrl()
	{
		//もどしておこう
		if(WQPC != null && !m_isTutorial) { WQPC.ScrollLock(false); }//これ前入ってたけど、アンロックで解除されなかったな。マルチ失敗の時ロックされなくなってたので

		setWaitResponse(false);
		// Closes the lobby settings window and lobby popups after the failed socket URL request.
		MultiplayerSystem.Lobby.CloseSettingWindow();
		MultiplayerSystem.Lobby.CloseLobbyPopUps();		// マルチ ロビーパーツsetActiveファルス
	}
	#endregion

	private void ConfirmForceGPS(System.Collections.Generic.Dictionary<string, object> dict) {
		// Switches to forced GPS mode; a location that was already fetched goes straight to lobby
		// creation, and otherwise a forced GPS fetch starts with GPSCallback.
		UIManager.ShowOverlay("SpinnerBottomLeft");
		// まずGPSモードを強制のやつにする
		MultiplayerSystem.Instance.MultiGPSMode = MultiplayerSystem.MULTI_GPS_MODE.MODE_FORCE;
		if(MultiplayerSystem.Instance.HasForceGPSLocation && MultiplayerSystem.Instance.MultiGPSState == MultiplayerSystem.MULTI_GPS_STATE.GET_LOCATION_SUCCESS) {
			MultiplayerSystem.Lobby.CreateLobby(DungeonID, MultiplayerSystem.Lobby.GetDeckNum(), CreateLobbyOK, CreateLobbyFAIL);
		} else {
			MultiplayerSystem.Instance.StartFroceGetGPS(GPSCallback);
		}
	}
}
