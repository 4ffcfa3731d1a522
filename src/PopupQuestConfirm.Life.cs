/*
 * Handles the stamina, coin and item parts of the quest confirmation popup, and the per-frame work
 * of the popup's ready state. When a required item is short, NoticeNotEnoughItem builds a
 * ModalMessage; its buttons lead to a shop, to the friend-invite popup or, through MoveEvent, to
 * the event stage on the world map. setLifeView picks one of five bars in LifeBarList by
 * LIFE_BAR_TYPE. It fills that bar from GetConsumeLife-style stamina values, campaign and refund
 * messages, and the item lists drawn by SetLifeBarItem. Update polls party, hint and tutorial
 * state, starts the forced multiplayer-join coroutine at most once, and refreshes the Ordeal
 * countdown label every frame.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;

using UnityEngine;

public partial class PopupQuestConfirm : UIWindow
{
	/// <summary>
	/// アイテムが不足した時の処理.
	/// </summary>
	void NoticeNotEnoughItem()
	{
		// Filled by one of the branches below and handed to ModalMessage at the end. Title,
		// Message and Layout decide the text and the buttons.
		Dictionary<string,object> Param = new Dictionary<string, object>();
		// Stays null on the paths that only need an OK button, so the modal is then shown with no
		// response handler.
		Action<Dictionary<string,object>> butCallBack = null;

		// コインの場合はメッセージを変える
		if (m_stageData.Type == 4)
		{
			// With friend invites on, the single button opens PopupInvite. It does nothing if WQPC
			// is null. Otherwise only a notice without a callback is shown.
			if( masterDataManager.Instance.isFriendInviteAvailable() ){
				Param.Add("Title",		UIManager.LocalizeTitleKey("BORG_COIN_EMPTY"));
				Param.Add("Message",	UIManager.LocalizeKey("BORG_COIN_EMPTY"));
				Param.Add("ConfirmText",UIManager.LocalizeKey("OPTION_FRIEND"));
				Param.Add("Layout", ModalMessage.Layout.ONE_BUTTON);
				
				butCallBack = (param)=>{
					if(this.WQPC != null){
						UIManager.ShowModal("PopupInvite");
					}
				};
			}else{
				Param.Add("Title",		UIManager.LocalizeTitleKey ("BORG_COIN_EMPTY_FRIEND_OFF"));
				Param.Add("Message",	UIManager.LocalizeKey ("BORG_COIN_EMPTY_FRIEND_OFF"));
				Param.Add("Layout", ModalMessage.Layout.ONE_BUTTON);
			}
		}

		// アイテムの場合はメッセージを変える
		else
		{
			// メッセージ表示に回すアイテム
			WorldStageRequirementItem displayItem = null;

			// メッセージに表示するアイテム名
			StringBuilder itemNameWithParenthesis = new StringBuilder();
			// Set once a crystal or mana item is met; it stops the scan so those currencies take
			// priority over any items after them.
			bool itemFixed = false;
			
			// Picks the item that drives the title and button, and appends every scanned item's
			// name to the message. Example: [A without event, B with event, mana] gives A, then B
			// (an event beats no event), then mana, which stops the loop; all three names end up
			// in the text.
			foreach (WorldStageRequirementItem item in ItemNumBelowList)
			{
				switch (item.Category)
				{
					case 2:		// クリスタルが不足している
					case 4:		// マナが不足している
						displayItem = item;
						itemNameWithParenthesis.Append(UIUtil.Format(UIManager.LocalizeKey("QUEST_ITEM_PARENTHESIS"), item.Name));
						itemFixed = true;
						break;
					
					default:
						if (item.DropEventInfo != null)
						{
							// Keeps the first item that has an event. A later event item does not
							// replace an earlier one.
							if (displayItem == null || displayItem.DropEventInfo == null)
							{
								// イベント情報があった場合は、イベントを遷移するボタンを有効にして表示する
								displayItem = item;
							}
						}

						// 条件未達の表示
						else if (displayItem == null)
						{
							// 一件目だったら、ボタンの情報に使用する
							displayItem = item;
						}

						// 文字列に追加
						itemNameWithParenthesis.Append(UIUtil.Format(UIManager.LocalizeKey("QUEST_ITEM_PARENTHESIS"), item.Name));
						break;
				}
				if (itemFixed)
				{
					break;
				}
			}

			string itemNameWithParentheses = itemNameWithParenthesis.ToString();

			// デバッグ表示
			Debug.Log("itemNameWithParenthesis : " + itemNameWithParentheses);

			// アイテムの種類に応じてメッセージを設定する
			if (displayItem != null)
			{
				// Mana and crystal get a two-button dialog that opens the matching shop. Other
				// items either get a plain OK or, when they carry drop-event info, a button that
				// moves to the event.
				switch (displayItem.Category)
				{
					case 4:		// マナ
						Param.Add("Title", UIUtil.Format(UIManager.LocalizeTitleKey("QUEST_ITEM_EMPTY"), displayItem.Name));
						Param.Add("Message", UIUtil.Format(UIManager.LocalizeKey("QUEST_ITEM_EMPTY"), itemNameWithParentheses, UIManager.LocalizeKey("QUEST_ITEM_EMPTY_GOTO_SHOP")));
						butCallBack = (param) => {
							// Only a "success" response opens the shop; cancelling the dialog
							// leaves the popup as it is.
							if (param.ContainsKey("Response") && (string)param["Response"] == "success")
							{
								// マナショップへ遷移
								System.Action callback = () =>
								{
									// Re-initializes this popup with its original data and
									// callback after the shop closes, so the item counts and bars
									// show the new holdings.
									this.Initialize(this.m_data, m_callback);
								};
								// Both the close callback and the following action re-run
								// Initialize, so the popup is rebuilt whichever way the shop
								// exits.
								ShopManager.OpenShop(
									PopupShop.SHOP_LIST_TYPE.MANASHOP,
									false,
									callback,
									() => { this.Initialize(this.m_data, m_callback); },
									null,
									false,
									false,
									ShopManager.FromWhrere.NONE,
									-1
								);
							}
						};
						Param.Add("Layout", ModalMessage.Layout.TWO_BUTTON);
						break;

					case 2:		// クリスタル
						Param.Add("Title", UIUtil.Format(UIManager.LocalizeTitleKey("QUEST_ITEM_EMPTY"), displayItem.Name));
						Param.Add("Message", UIUtil.Format(UIManager.LocalizeKey("QUEST_ITEM_EMPTY"), itemNameWithParentheses, UIManager.LocalizeKey("QUEST_ITEM_EMPTY_GOTO_SHOP")));
						butCallBack = (param) => {
							if (param.ContainsKey("Response") && (string)param["Response"] == "success")
							{
								// クリスタルショップへ遷移
								System.Action callback = () =>
								{
									this.Initialize(this.m_data, m_callback);
								};
								ShopManager.OpenShop(
									PopupShop.SHOP_LIST_TYPE.CRYSTALSHOP,
									false,
									callback,
									() => { this.Initialize(this.m_data, m_callback); },
									null,
									false,
									false,
									ShopManager.FromWhrere.NONE,
									-1
								);
							}
						};
						Param.Add("Layout", ModalMessage.Layout.TWO_BUTTON);
						break;
						
					default:
						// The title uses a generic item name rather than displayItem.Name, because
						// the message may list several different items.
						Param.Add("Title", UIUtil.Format(UIManager.LocalizeTitleKey("QUEST_ITEM_EMPTY"), UIManager.LocalizeKey("QUEST_ITEM_NAME")));

						if (displayItem.DropEventInfo == null)
						{
							// イベント情報がない場合は、OKボタンのみ
							Param.Add("Layout", ModalMessage.Layout.ONE_BUTTON);
							Param.Add("Message", UIUtil.Format(UIManager.LocalizeKey("QUEST_ITEM_EMPTY"), itemNameWithParentheses, ""));
						}
						else
						{
							// イベント情報がある場合は、OKを押下したらイベントに遷移する
							Param.Add("Message", UIUtil.Format(UIManager.LocalizeKey("QUEST_ITEM_EMPTY"), itemNameWithParentheses, UIManager.LocalizeKey("QUEST_ITEM_EMPTY_GOTO_QUEST")));
							Param.Add("Layout", ModalMessage.Layout.TWO_BUTTON_TEXT);
							// butCallBack is still null here, so += just assigns this handler. The
							// closure reads displayItem.DropEventInfo when the button is pressed.
							butCallBack += (param) => {
								if (param.ContainsKey("Response") && (string)param["Response"] == "success")
								{
									// イベントへ遷移
									this.MoveEvent(displayItem.DropEventInfo);
								}
							};
						}
						break;
				}
			}
		}
		
		// 警告モーダルを表示
		UIManager.ShowModal("ModalMessage", Param, butCallBack);
	}
	/// <summary>
	/// イベントへ移動.
	/// </summary>
	/// <param name="eventInfo">Event info.</param>
	private void MoveEvent(WorldEventInfo eventInfo)
	{
		// A positive WorldPositionId takes precedence over WorldStageId. With neither set, or a
		// null eventInfo, eventStage stays null.
		WorldMap map = WorldMapManager.GetNowWorldMap();
		MapObject eventStage = null;
		bool		m_Allow = false;

		if (eventInfo != null)
		{
			if(eventInfo.WorldPositionId>0)
			{
				eventStage = map.GetAdventMapObject(eventInfo.WorldPositionId);
			}
			else if(eventInfo.WorldStageId>0)
			{
				eventStage = map.GetMapObjectFromStageId(eventInfo.WorldStageId);
			}
		}
		
		// The event stage counts as unlocked when its unlock progress is at or below its path's
		// progress. Example: unlock 3 and path progress 3 is allowed; progress 2 is not.
		if (eventStage != null )
		{
			MapPath path = map.GetPathByNumber(eventStage.GetPath());
			m_Allow = eventStage.GetUnlockProgress() <= path.GetProgress();
		}

		// Modals are closed before the null check, so the confirm dialog goes away even when no
		// stage is found and the camera does not move.
		UIManager.HideAllModals();

		if (eventStage == null)
		{
			return;
		}

		// Runs after the camera reaches the stage. An unlocked stage is touched directly. A locked
		// one sends the player to the nearest earlier stage on the route and tells them about it.
		map.MoveCameraToObject(
			eventStage,
			map.DefaultZoomToPercent(),
			() =>
			{
				// 解放済みの場合は、タッチさせる
				if (m_Allow)
				{
					// eventStage is set here, since a null eventStage returns before the camera
					// moves.
					eventStage.ForceTouch();
				}
				// 解放済みでない場合は、ルート未解放であることをお知らせして現地点に戻る
				else
				{
					// The search starts at the point where the stage's path branches off its
					// parent path, not at the stage itself.
					MapPath stagePath = eventStage.GetPathObject();
					int path    = stagePath.GetBranchFromPath();
					int progess = stagePath.GetBranchFromProgress();

					MapPath nowPath = map.GetPathByNumber(path);
					MapObject prevObject = nowPath.GetObjectAt(progess);

					MapObject openStage = null;
					// Steps backwards one object at a time until a STAGE-type object is found.
					// When progress drops below zero, it jumps to the branch point of the current
					// path. The search ends with null if an empty slot is reached.
					while (openStage == null)
					{
						if (prevObject == null)
						{
							break;
						}
						if (prevObject.GetType() == MapObject.MapObjectType.STAGE)
						{
							openStage = prevObject;
							break;
						}

						progess--;
						if (progess < 0)
						{
							path = nowPath.GetBranchFromPath();
							progess = nowPath.GetBranchFromProgress();

							nowPath = map.GetPathByNumber(path);
						}
						prevObject = nowPath.GetObjectAt(progess);
					}

					// If no earlier stage was found, no popup is shown and the camera stays on the
					// event stage.
					if (prevObject != null)
					{
						int stageID = prevObject.GetID();
						var areaName = QuestManager.Instance.GetAreaName(stageID);
						var questTitle = QuestManager.Instance.GetNormalQuestTitle(stageID);

						var param2 = new Dictionary<string, object>();
						param2.Add("Area", areaName);
						param2.Add("Stage", questTitle);
						// PopupNoEntry is given the area and quest title of the open stage found
						// above; closing it pans the camera back to the player.
						UIManager.ShowCommonWindow("PopupNoEntry", param2, (param3) =>
						{
							// ポップアップを閉じたら現在地点に戻る
							map.MoveCameraToPlayer(null);
						});
					}
				}
			},
			1.0f,
			0.0f,
			null
		);
	}
	/// <summary>
	/// イベント用の情報ボードを構築する.
	/// </summary>
	private void BuildEventBoard()
	{
		// The event board reuses the general info board, built with false.
		BuildInfoBoard(false);
	}
	
	/// <summary>
	/// Used as a UI callback, so it takes a parameter dictionary. It only unlocks WQPC scrolling,
	/// and does nothing during a tutorial.
	/// </summary>
	public void SwipeReset(Dictionary<string, object> Param)
	{
		// チュートリアル中は何もしない
		if (TutorialManager.Instance.IsTutorial)
		{
			return;
		}
		
		if (this.WQPC != null)
		{
			WQPC.ScrollLock(false);
		}
	}

	/// <summary>
	/// Guards the forced multiplayer join so that Update starts tryStartMultiPlay only once for
	/// this popup instance.
	/// </summary>
	private bool m_isTryStartMultiPlayStarted = false;

	// 待機
	void Update()
	{
		// 操作可能状態待ち
		if (this.m_state != UIState.READY)
		{
			return;
		}

		// The cached m_isPartyEmpty lets SetButtonView run only when the party's empty state
		// flips, not every frame.
		if( MonsterManager.IsEmptyParty(m_currentPartyIndex) != m_isPartyEmpty){
			m_isPartyEmpty = MonsterManager.IsEmptyParty(m_currentPartyIndex);
			SetButtonView();
		}

		// When the party hint setting changes and the popup was not opened from a tutorial,
		// scrolling and drop-item touches are turned back on.
		if( m_isShowPartyHint != DataAgent.Instance.ShowPartyHint ){
			m_isShowPartyHint = DataAgent.Instance.ShowPartyHint;
			SetButtonView();
			if( m_transTutorial == false ){
				if(this.WQPC != null){					// チュートリアルからではなく、普通に来たとき
					this.WQPC.ScrollLock(false);
				}
				if( m_widgetItem != null ){
					m_widgetItem.SetDropItemObjectTouchEnabled(true);
				}
			}
		}

		// Everything that follows the tutorial check waits while updateTutorial returns true, and
		// also while an animation or preload is running.
		if (!this.updateTutorial())
		{
			// アニメーション中、プリロード中は待つ
			if (IsAnimationPlaying() || m_isPreloadInit )
			{
				return;
			}
			// The join starts only for an active MULTIJOIN forced transit hosted by this player
			// that has routed through this confirm window.
			FirstExecManager fe = FirstExecManager.Instance;
			if (
				(fe != null) &&
				fe.isForceTransitActive () &&
				(fe.forceTransitSchemeData.GetTransitType == ForceTransitSchemeData.TransitType.MULTIJOIN) &&
				fe.forceTransitSchemeData.isHostEqualSelf () &&
				fe.forceTransitSchemeData.transitedRoute (masterDataManager.Instance.confirmWindowName) &&
				!this.m_isTryStartMultiPlayStarted
				)
			{
				this.m_isTryStartMultiPlayStarted = true;
				// マルチプレイ開始を試みる（タイムアウトあり）
				this.limitTryStartMultiPlay = 300;
				StartCoroutine(this.tryStartMultiPlay());
			}
		}

		// Ordealレスト時間の更新
		this.UpdateOrdealRestTime();
	}

	/// <summary>
	/// Ordealのレスト時間を更新する
	/// </summary>
	private void UpdateOrdealRestTime()
	{
		// レストタイムが設定されていない場合はスキップ
		if (this.m_ordealRestLabel == null || this.m_eventInfo == null)
		{
			return;
		}

		// A special server message, when it applies, replaces the countdown. It is written once,
		// and m_lastDispTime = -1 makes every later call return early.
		if (!this.m_eventInfo.IsForceOpend && this.m_eventInfo.RecommendType == WorldEventInfo.RECOMMEND_PRIORITY.TYPE_ONLY_SERVER_WORD &&
			!string.IsNullOrEmpty(this.m_eventInfo.SpecialPriorityMsg))
		{
			if (this.m_lastDispTime < 0)
			{
				return;
			}
			this.m_ordealRestLabel.text = this.m_eventInfo.SpecialPriorityMsg;
			this.m_lastDispTime = -1;
			return;
		}

		// 残り時間取得
		int sec = QuestManager.GetOrdealRestSec(this.m_eventInfo);
		// A negative time hides the label's parent and clears m_ordealRestLabel, so every later
		// call returns at the first check.
		if (sec < 0)
		{
			this.m_ordealRestLabel.text = UIManager.LocalizeKey("PERIOD_OVER_TEXT", "開催期間外");
			this.m_ordealRestLabel.transform.parent.gameObject.SetActive(false);
			this.m_ordealRestLabel = null;
			return;
		}

		// 1分以上
		float toMinute = (sec / 60.0f);
		if (toMinute > 1.0f && this.m_lastDispTime != (int)toMinute)
		{
			string str = UIManager.LocalizeKey("LEFT_COUNT_FORMAT", "残り {0}");

			// 無限イベント時は無限マークを表示する
			if (WorldEventInfo.IsInfinityPeriod(sec))
			{
				// {0}に∞を挿入する
				str = string.Format(str, UIManager.LocalizeKey("INFINITY_SYMBOL", "∞"));
			}
			else
			{
				str = string.Format(str, UIUtil.GetTimeStringShort(sec, true));
			}

			this.m_ordealRestLabel.text = str;
			this.m_lastDispTime = (int)toMinute;
		}

		// 1分未満
		else if (toMinute <= 1.0f && sec > 0 && this.m_lastDispTime != (int)sec)
		{
			string str = UIManager.LocalizeKey("LEFT_COUNT_FORMAT", "残り {0}");
			
			str = string.Format(str, UIUtil.GetTimeStringShort(sec, true));
			
			this.m_ordealRestLabel.text = str;
			this.m_lastDispTime = (int)sec;
		}

		// 0秒
		else if (sec <= 0 && this.m_lastDispTime != (int)sec)
		{
			this.m_ordealRestLabel.text = UIManager.LocalizeKey("PERIOD_OVER_TEXT", "開催期間外");

			this.m_lastDispTime = (int)sec;
			this.m_ordealRestLabel = null;

			this.m_isPeriodOver = true;		// 開催期間外となった
		}
	}

	private IEnumerator tryStartMultiPlay()
	{
		// The first wait gives the popup's animation half a second before the join is tried.
		yield return new WaitForSeconds(0.5f);		// 演出をちょっとみせる
		// Waits first for the API to stop blocking the UI, then for any pending response. Both
		// waits draw on the same limitTryStartMultiPlay budget, and running out cancels the forced
		// transit.
		while (APIAgent.Instance.IsBlockUI())
		{
			this.limitTryStartMultiPlay--;
			if (this.limitTryStartMultiPlay <= 0)
			{
				FirstExecManager.Instance.cancelForceTransit (true);
				Debug.LogError ("tryStartMultiPlay is timed out1");
				yield break;
			}
			yield return null;
		}
		while (this.getWaitResponse())
		{
			this.limitTryStartMultiPlay--;
			if (this.limitTryStartMultiPlay <= 0)
			{
				FirstExecManager.Instance.cancelForceTransit (true);
				Debug.LogError ("tryStartMultiPlay is timed out2");
				yield break;
			}
			yield return null;
		}
		// Reached only when both waits finish within the budget.
		this.StartMultiPlay(false);			// マルチプレイスタート
	}
	
	// ----------------------------
	// 消費スタミナ取得(初回があるので).
	// ----------------------------
	private int GetConsumeLife(int stageId)
	{
		// 消費スタミナを取得
		int lifeValue = DataAgent.Instance.GetConsumeLife(stageId, !this.m_isSingle, false);

		// For stage type 6, a matching seed-event entry can only lower the cost. Example: a base
		// of 20 with NeedStamina 10 gives 10, while NeedStamina 30 keeps 20.
		if (m_stageData.Type == 6)
		{
			var infoList = masterDataManager.Instance.worldQuestData.worldSeedEventInfo;
			foreach (var kvp in infoList)
			{
				var seedInfo = kvp.Value;
				if (seedInfo.WorldStageId == stageId)
				{
					if (seedInfo.NeedStamina < lifeValue)
					{
						lifeValue = seedInfo.NeedStamina;
					}
					break;
				}
			}
		}

		// 初回はスタ0
		if (!this.m_isSingle && this.m_Multi_firstQuest)
		{
			lifeValue = 0;
		}
		if (this.m_isSingle && this.m_Single_firstQuest)
		{
			lifeValue = 0;
		}
		return lifeValue;
	}

	/// <summary>
	/// スタミナが不足しているが、最大値分を足せば足りるかどうか.
	/// </summary>
	/// <param name="dungeonId">Dungeon identifier.</param>
	private bool IsLifeRequire(int dungeonId)
	{
		// 現在値
		int lifeValue = masterDataManager.Instance.userDataInfo.Stamina;
		// 最大値
		int maxStaminaValue = masterDataManager.Instance.userDataInfo.StaminaMax;
		
		// True only when the current stamina is short but current plus maximum would cover the
		// cost. Example: stamina 5, max 50, cost 30 gives 5 < 30 and 55 ≥ 30, so true; with a cost
		// of 60 it is false.
		if( lifeValue < GetConsumeLife (dungeonId) &&
			(lifeValue+maxStaminaValue) >= GetConsumeLife (dungeonId) )
		{
			return true;
		}
		return false;
	}
	
	/// <summary>
	/// 消費スタミナを表示する.
	/// </summary>
	/// <param name="type">Type.</param>
	private void setLifeView( LIFE_BAR_TYPE type, bool _overrideLife = false)
	{
		//シングル専用・マルチ専用の場合、使えないボタン側の初回表示を行わない
		bool bMultiButtonUsable = true;
		bool bSingleButtonUsable = true;
		// A multi-only stage hides the single first-clear marker and a single-only stage hides the
		// multi one; any other stage keeps both.
		if( QuestManager.Instance.CheckMultiPlayParsonType( m_stageData.MultiplayType, WorldStageMasterData.MULTIPLAY_PERSON_TYPE.MULTI_ONLY ) == true )
		{
			//マルチ専用
			bSingleButtonUsable = false;
		}
		else if( QuestManager.Instance.CheckMultiPlayParsonType( m_stageData.MultiplayType, WorldStageMasterData.MULTIPLAY_PERSON_TYPE.SINGLE_ONLY ) == true )
		{
			//シングル専用
			bMultiButtonUsable = false;
		}

		// 消費スタミナ取得
		int singleMinusLife = DataAgent.Instance.GetConsumeLife(DungeonID, false, true);
		// The cost with the last flag false is used as the campaign-adjusted value when
		// _overrideLife applies.
		int doubleMinusLife = DataAgent.Instance.GetConsumeLife(DungeonID, false, false);

		// Unlike GetConsumeLife, a matching seed entry here replaces the single cost outright,
		// even when it is higher.
		if (m_stageData.Type == 6)
		{
			var infoList = masterDataManager.Instance.worldQuestData.worldSeedEventInfo;
			foreach (var kvp in infoList)
			{
				var seedInfo = kvp.Value;
				if (seedInfo.WorldStageId == DungeonID)
				{
					singleMinusLife = seedInfo.NeedStamina;
					break;
				}
			}
		}

		switch (type) {
		// コインバーの場合
		case LIFE_BAR_TYPE.LIFE_BAR_TYPE_COIN:
			// Index 2 of LifeBarList is the coin bar. Each icon exists twice, once under BorgCoins
			// and once at the top level, and both copies are toggled together.
			GameObject coinBar = this.LifeBarList[2];
			coinBar.SetActive(true);

			UILabel hasNumLabel = coinBar.transform.FindChild("ItemPossessionNum").gameObject.GetComponent<UILabel>();
			UILabel reqNumLabel = coinBar.transform.FindChild("ItemNum").gameObject.GetComponent<UILabel>();
			UITexture coinItemTexture = coinBar.transform.FindChild("BorgCoins/Item_texture").gameObject.GetComponent<UITexture>();
			UITexture itemTexture = coinBar.transform.FindChild("Item_texture").gameObject.GetComponent<UITexture>();
			UISprite coinManaSprite = coinBar.transform.FindChild("BorgCoins/mana_texture").gameObject.GetComponent<UISprite>();
			UISprite manaSprite = coinBar.transform.FindChild("mana_texture").gameObject.GetComponent<UISprite>();
			UISprite coinCrystalSprite = coinBar.transform.FindChild("BorgCoins/crystal_texture").gameObject.GetComponent<UISprite>();
			UISprite crystalSprite = coinBar.transform.FindChild("crystal_texture").gameObject.GetComponent<UISprite>();

			WorldStageRequirementItem needItem = QuestManager.Instance.GetNeedItemForQuest(masterDataManager.Instance.worldQuestData.GetCurrentWorld(), DungeonID);
			// With no required item found, the icons and count labels keep whatever state they had
			// before.
			if (needItem != null)
			{
				switch (needItem.Category)
				{
					case 4:		// マナ
						coinItemTexture.gameObject.SetActive(false);
						itemTexture.gameObject.SetActive(false);
						coinManaSprite.gameObject.SetActive(true);
						manaSprite.gameObject.SetActive(true);
						coinCrystalSprite.gameObject.SetActive(false);
						crystalSprite.gameObject.SetActive(false);
						break;
					case 2:		// クリスタル
						coinItemTexture.gameObject.SetActive(false);
						itemTexture.gameObject.SetActive(false);
						coinManaSprite.gameObject.SetActive(false);
						manaSprite.gameObject.SetActive(false);
						coinCrystalSprite.gameObject.SetActive(true);
						crystalSprite.gameObject.SetActive(true);
						break;
					default:
						UserItemData.SetItemTexture(needItem.ItemId, coinItemTexture);
						UserItemData.SetItemTexture(needItem.ItemId, itemTexture);
						coinItemTexture.gameObject.SetActive(true);
						itemTexture.gameObject.SetActive(true);
						coinManaSprite.gameObject.SetActive(false);
						manaSprite.gameObject.SetActive(false);
						coinCrystalSprite.gameObject.SetActive(false);
						crystalSprite.gameObject.SetActive(false);
						break;
				}
				hasNumLabel.text = needItem.HasNumString;
				reqNumLabel.text = needItem.ReqNumString;
			}
			break;

		// ボタン2つの場合
		case LIFE_BAR_TYPE.LIFE_BAR_TYPE_DOUBLE:
			// Index 1 is the two-button bar. num1 and num2 are the final single and multi values
			// that the count animation reaches, and both labels start from singleMinusLife.
			this.LifeBarList[1].SetActive(true);
			
			// BombObject
			GameObject objectSingle = this.LifeBarList[1].transform.FindChild("single/bomb").gameObject;
			objectSingle.SetActive(false);
			GameObject objectMulti = this.LifeBarList[1].transform.FindChild("multi/bomb").gameObject;
			objectMulti.SetActive(false);
			
			this.singleLife = this.LifeBarList[1].transform.FindChild("single/LifeNum").gameObject.GetComponent<UILabel>();
			this.multiLife = this.LifeBarList[1].transform.FindChild("multi/LifeNum").gameObject.GetComponent<UILabel>();

			// スタミナ数値
			int num1 = singleMinusLife;
			int num2 = singleMinusLife;

			// 初回表示
			bool firstView1 = false;
			bool firstView2 = false;
			this.singleLife.text = singleMinusLife.ToString();
			this.multiLife.text = singleMinusLife.ToString();
			// A first clear sets the target to 0 and shows the bomb marker, but only on a button
			// the stage allows.
			if (this.m_Single_firstQuest && bSingleButtonUsable)
			{
				firstView1 = true;
				num1 = 0;
				objectSingle.SetActive(true);
			}
			if (this.m_Multi_firstQuest && bMultiButtonUsable)
			{
				firstView2 = true;
				num2 = 0;
				objectMulti.SetActive(true);
			}

			// A campaign overrides the single target with doubleMinusLife and adds its message,
			// unless this is a first clear or the campaign is multi-only.
			if (_overrideLife && !firstView1 && m_lifeCampaign != null && 
				m_lifeCampaign.GetMultiplayAvailabilty() != CampaignListItem.MULTI_FLAG.MULTI_ONLY) {
				AddStageMessage (this.m_messageList_single, m_lifeCampaign.GetSetting ("detailMsg", null));
				num1 = doubleMinusLife;
			}

			if ( QuestManager.Instance.CheckStaminaRefundStage(DungeonID) && num1 > 0) {
				QuestManager.Instance.StaminaRefundViewStatus = 1;
				AddStageMessage (this.m_messageList_single, UIManager.LocalizeKey("CONFIRM_LIFE_REFUND_MESSAGE_SHORT", string.Empty));
			}

			// Only the first queued message is shown. Its alpha is set to 0.01 and any TweenColor
			// is set to fade it from 0.01 to full opacity in the same color.
			if (this.m_messageList_single.Count > 0) {
				this.m_Life2_S_SingleLabel.text = this.m_messageList_single[0].Msg;
				if (m_messageList_single[0].OverrideColor) {
					this.m_Life2_S_SingleLabel.color = m_messageList_single[0].TextColor;
				} else {
					this.m_Life2_S_SingleLabel.color = GetMessageColor (0);
				}
	 
				Color color = this.m_Life2_S_SingleLabel.color;
				color.a = 0.01f;
				this.m_Life2_S_SingleLabel.color = color;

				TweenColor tweenColor = this.m_Life2_S_SingleLabel.gameObject.transform.GetComponent<TweenColor>();
				if (tweenColor != null) {
					tweenColor.to = this.m_Life2_S_SingleLabel.color;
					tweenColor.to.a = 1.0f;
					tweenColor.from = tweenColor.to;
					tweenColor.from.a = 0.01f;
				}
			} else {
				this.m_Life2_S_SingleLabel.text = string.Empty;
			}

			if (_overrideLife && !firstView2 && m_lifeCampaign != null && 
				m_lifeCampaign.GetMultiplayAvailabilty() != CampaignListItem.MULTI_FLAG.SINGLE_ONLY) {
				AddStageMessage (this.m_messageList_multi, m_lifeCampaign.GetSetting ("detailMsg", null));
				num2 = doubleMinusLife;
			}

			if ( QuestManager.Instance.CheckStaminaRefundStage(DungeonID) && num2 > 0) {
				QuestManager.Instance.StaminaRefundViewStatus = 2;
				AddStageMessage (this.m_messageList_multi, UIManager.LocalizeKey("CONFIRM_LIFE_REFUND_MESSAGE_SHORT", string.Empty));
			}

			if (this.m_messageList_multi.Count > 0) {
				this.m_Life2_M_SingleLabel.text = this.m_messageList_multi[0].Msg;
				if (m_messageList_multi[0].OverrideColor) {
					this.m_Life2_M_SingleLabel.color = m_messageList_multi[0].TextColor;
				} else {
					this.m_Life2_M_SingleLabel.color = GetMessageColor (0);
				}

				Color color = this.m_Life2_M_SingleLabel.color;
				color.a = 0.01f;
				this.m_Life2_M_SingleLabel.color = color;

				TweenColor tweenColor = this.m_Life2_M_SingleLabel.gameObject.transform.GetComponent<TweenColor>();
				if (tweenColor != null) {
					tweenColor.to = this.m_Life2_M_SingleLabel.color;
					tweenColor.to.a = 1.0f;
					tweenColor.from = tweenColor.to;
					tweenColor.from.a = 0.01f;
				}
			} else {
				this.m_Life2_M_SingleLabel.text = string.Empty;
			}

			// The starting value for the count is read again from DataAgent, so the seed-event
			// value from above reaches the animation only through num1 and num2.
			singleMinusLife = DataAgent.Instance.GetConsumeLife(DungeonID, false, true);
			base.StartCoroutine(this.StartLifeNumCount(type, this.singleLife, singleMinusLife, num1, this.multiLife, singleMinusLife, num2));
			break;

		// アイテム2つの場合
		case LIFE_BAR_TYPE.LIFE_BAR_TYPE_ITEM_DOUBLE:
			// Index 3 holds two item slots and index 4 holds three; SetLifeBarItem fills as many
			// slots as the required-item list has entries.
			this.LifeBarList[3].SetActive(true);
			this.SetLifeBarItem(this.LifeBarList[3]);
			break;

		// アイテム3つの場合
		case LIFE_BAR_TYPE.LIFE_BAR_TYPE_ITEM_TRIPLE:
			this.LifeBarList[4].SetActive(true);
			this.SetLifeBarItem(this.LifeBarList[4]);
			break;
		
		// ボタン1つの場合
		case LIFE_BAR_TYPE.LIFE_BAR_TYPE_SINGLE:
		default:
			// Index 0 is the one-button bar. The label starts at the DataAgent cost and counts to
			// setValue, which may be the seed-event or campaign value.
			this.LifeBarList[0].SetActive(true);
			
			int minusValue = DataAgent.Instance.GetConsumeLife(DungeonID, false, true);
			int setValue = singleMinusLife;
			bool IsFirstView = false;

			this.singleLife = this.LifeBarList[0].transform.FindChild("LifeNum").gameObject.GetComponent<UILabel>();
			this.singleLife.text = minusValue.ToString();
			Transform stamTrans = this.LifeBarList[0].transform.FindChild("bomb");
			if (stamTrans != null) {
				GameObject stamObject = stamTrans.gameObject;
				stamObject.SetActive(false);
			}

			// Here the campaign applies whatever its multiplayer availability is, unlike on the
			// two-button bar.
			if (_overrideLife && !IsFirstView && m_lifeCampaign != null) {
				AddStageMessage (this.m_messageList_single, m_lifeCampaign.GetSetting ("detailMsg", null));
				setValue = doubleMinusLife;
			}

			if ( QuestManager.Instance.CheckStaminaRefundStage(DungeonID) && setValue > 0) {
				QuestManager.Instance.StaminaRefundViewStatus = 3;
				AddStageMessage (this.m_messageList_single, UIManager.LocalizeKey("CONFIRM_LIFE_REFUND_MESSAGE", string.Empty));
			}

			if (this.m_messageList_single.Count > 0) {
				this.m_Life_SingleLabel.text = this.m_messageList_single[0].Msg;
				if (m_messageList_single[0].OverrideColor) {
					this.m_Life_SingleLabel.color = m_messageList_single[0].TextColor;
				} else {
					this.m_Life_SingleLabel.color = GetMessageColor (0);
				}

				Color color = this.m_Life_SingleLabel.color;
				color.a = 0.01f;
				this.m_Life_SingleLabel.color = color;

				TweenColor tweenColor = this.m_Life_SingleLabel.gameObject.transform.GetComponent<TweenColor>();
				if (tweenColor != null) {
					tweenColor.to = this.m_Life_SingleLabel.color;
					tweenColor.to.a = 1.0f;
					tweenColor.from = tweenColor.to;
					tweenColor.from.a = 0.01f;
				}
			} else {
				this.m_Life_SingleLabel.text = string.Empty;
			}

			// null and zeros for the second label tell StartLifeNumCount there is no multi label
			// to animate.
			base.StartCoroutine(this.StartLifeNumCount(type, this.singleLife, minusValue, setValue, null, 0, 0));
			break;
		}
	}

	/// <summary>
	/// ステージクリア判定を取得
	/// </summary>
	/// <param name="stageId">StageID</param>
	/// <returns>クリア済みならTrue</returns>
	private bool GetStageClear(int stageId)
	{
		bool stageCleared = false;

		MapObject stageMapObj = null;
		// With no current screen the world map is not looked up and the stage counts as not
		// cleared.
		if (UIManager.CurrentScreen() != null)
		{
			stageMapObj = WorldMapManager.GetNowWorldMap().GetMapObjectFromStageId(stageId);
		}
		else
		{
			return false;
		}

		if (stageMapObj == null)
		{
			return false;
		}

		MapPath path = stageMapObj.GetPathObject();
		// Cleared needs progress strictly past the stage's unlock point, one step more than
		// MoveEvent's unlocked test. Example: unlock 3 with progress 3 is unlocked but not
		// cleared; progress 4 is cleared.
		if (path.GetProgress() > stageMapObj.GetUnlockProgress())
		{
			stageCleared = true;
		}
		else
		{
			stageCleared = false;
		}
		return stageCleared;
	}

	/// <summary>
	/// アイテムバーを表示
	/// </summary>
	private void SetLifeBarItem(GameObject obj)
	{
		Transform use  = obj.transform.FindChild("Use");
		Transform item = obj.transform.FindChild("Have");

		List<WorldStageRequirementItem> itemList = QuestManager.Instance.GetNeedItemListForQuest(masterDataManager.Instance.worldQuestData.GetCurrentWorld(), DungeonID);
		// A null list leaves every slot untouched; an empty list also changes nothing.
		if (itemList == null)
		{
			return;
		}

		for (int i = 0; i < itemList.Count; i++)
		{
			WorldStageRequirementItem reqItem = itemList[i];

			Transform useItem = use.FindChild(string.Format("Item{0:D2}", i + 1));
			UILabel numLabel = useItem.FindChild("ItemNum").gameObject.GetComponent<UILabel>();
			numLabel.text = reqItem.ReqNumString;
			GameObject textureObj     = useItem.FindChild("Item_texture").gameObject;
			GameObject manaTextureObj = useItem.FindChild("mana_texture").gameObject;
			GameObject crystalTextureObj = useItem.FindChild("crystal_texture").gameObject;
			// Exactly one of the three icons is active: mana for category 4, crystal for category
			// 2, and the item's own texture for anything else.
			switch (reqItem.Category)
			{
				case 4:		// マナ
					textureObj.SetActive(false);
					manaTextureObj.SetActive(true);
					crystalTextureObj.SetActive(false);
					break;
				case 2:		// クリスタル
					textureObj.SetActive(false);
					manaTextureObj.SetActive(false);
					crystalTextureObj.SetActive(true);
					break;
				default:
					UserItemData.SetItemTexture(reqItem.ItemId, textureObj.GetComponent<UITexture>());
					textureObj.SetActive(true);
					manaTextureObj.SetActive(false);
					crystalTextureObj.SetActive(false);
					break;
			}
		}

		// The second pass fills the held-amount slots in the same order, so slot N on both sides
		// refers to the same required item.
		for (int i = 0; i < itemList.Count; i++)
		{
			WorldStageRequirementItem reqItem = itemList[i];

			Transform haveItem = item.FindChild(string.Format("item{0:D2}", i + 1));
			UILabel numLabel = haveItem.FindChild("ItemPossessionNum").gameObject.GetComponent<UILabel>();
			GameObject textureObj = haveItem.FindChild("Item_texture").gameObject;
			GameObject manaTextureObj = haveItem.FindChild("mana_texture").gameObject;
			GameObject crystalTextureObj = haveItem.FindChild("crystal_texture").gameObject;

			numLabel.text = reqItem.HasNumString;

			switch (reqItem.Category)
			{
				case 4:		// マナ
					textureObj.SetActive(false);
					manaTextureObj.SetActive(true);
					crystalTextureObj.SetActive(false);
					break;
				case 2:		// クリスタル
					textureObj.SetActive(false);
					manaTextureObj.SetActive(false);
					crystalTextureObj.SetActive(true);
					break;
				default:
					UserItemData.SetItemTexture(reqItem.ItemId, textureObj.GetComponent<UITexture>());
					textureObj.SetActive(true);
					manaTextureObj.SetActive(false);
					crystalTextureObj.SetActive(false);
					break;
			}
		}
	}
}
