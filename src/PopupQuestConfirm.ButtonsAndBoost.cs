/*
 * Builds the lower half of the quest confirmation popup: it decides which play buttons (1P at
 * index 0, multiplayer at index 1) are grayed, picks the boss panel or the rotating banner strip,
 * and drives the drop-boost and tower-item toggle. SetBoostItemStatus derives m_boostStatus,
 * SetBoostItemInfo renders it, and OnBoost flips QuestManager state and then re-runs both
 * renderers plus SetButtonView. Two coroutines, LoadAfterAnimation and WaitAndSetHintBanner, wait
 * for the window animation and compare m_uniqueDisplayCount against a snapshot, so a run started
 * for an earlier showing does nothing. The ranking part fetches three ranking kinds and then gates
 * m_rankingLoaded, once, behind a three-step tutorial.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public partial class PopupQuestConfirm : UIWindow {
	/// <summary>
	/// Both containers are activated first so that every later branch only has to decide gray or
	/// not. Order of checks matters: an empty party or a visible party hint grays both buttons and
	/// returns before tutorial mode or any multiplayer rule runs.
	/// </summary>
	private void SetButtonView () {
		this.ButtonContainer [0].SetActive (true);
		this.ButtonContainer [1].SetActive (true);
		WorldEventInfo worldEventInfo = masterDataManager.Instance.getWorldEventInfo (DungeonID);
		if (this.m_isPartyEmpty || this.m_isShowPartyHint) {
			this.SetGray (this.ButtonContainer [0], true);
			this.SetGray (this.ButtonContainer [1], true);
			return;
		}
		if (this.m_transTutorial || TutorialManager.isDispExpQuestTuto) {
			this.SetUITutorialMode ();
			return;
		}
		// Both flags start selectable and each rule below can only clear one, so any failing
		// condition disables that button. MULTI_ONLY clears 1P; SINGLE_ONLY, or an Avalon stage
		// that is neither, clears 4P through the else-if chain.
		bool is1PlaySelect = true;
		bool is4PlaySelect = true;
		if (QuestManager.Instance.CheckMultiPlayParsonType (this.m_stageData.MultiplayType, WorldStageMasterData.MULTIPLAY_PERSON_TYPE.MULTI_ONLY)) {
			is1PlaySelect = false;
		} else if (QuestManager.Instance.CheckMultiPlayParsonType (this.m_stageData.MultiplayType, WorldStageMasterData.MULTIPLAY_PERSON_TYPE.SINGLE_ONLY)) {
			is4PlaySelect = false;
		} else if (this.m_stageData.Type == (int)WorldStageMasterData.ExecType.TYPE_AVALON) {
			is4PlaySelect = false;
		}
		if (MultiplayerSystem.Instance.IsUnavailable ()) {
			is4PlaySelect = false;
		}
		// The multiplayer button switches to its guild-group look when the stage's world event is
		// force-opened; in that mode the player must be in a guild and guilds must be enabled,
		// otherwise multiplayer is grayed. The block is skipped when any of the three view
		// references is missing.
		if (this.m_multiBrotherIcon != null && this.m_multiNormalIcon != null && this.m_multiButtonLabel != null) {
			bool is4PBtnBrother = false;
			if (worldEventInfo != null && worldEventInfo.IsForceOpend) {
				is4PBtnBrother = true;
			}
			this.m_multiBrotherIcon.SetActive (is4PBtnBrother);
			this.m_multiNormalIcon.SetActive (!is4PBtnBrother);
			if (is4PBtnBrother) {
				this.m_multiButtonLabel.text = UIManager.LocalizeKey ("POP_QUEST_CONFIRM_BROTHER_BTN", null);
			} else {
				this.m_multiButtonLabel.text = UIManager.LocalizeKey ("TOPPAGE_MULTI", null);
			}
			if (is4PBtnBrother && !Singleton<GuildManager>.Instance.IsInGuild ()) {
				is4PlaySelect = false;
			}
			if (is4PBtnBrother && !Singleton<GuildManager>.Instance.IsEnableGuild (false)) {
				is4PlaySelect = false;
			}
		}
		// The map object is only looked up while a screen is current and a world map exists; if
		// either is missing, the input-area rule below cannot apply.
		MapObject mapObject = null;
		if (UIManager.CurrentScreen () != null) {
			WorldMap nowWorldMap = WorldMapManager.GetNowWorldMap ();
			if (nowWorldMap != null) {
				mapObject = nowWorldMap.GetMapObjectFromStageId (this.DungeonID);
			}
		}
		MapPath pathObject = null;
		if (mapObject != null && (mapObject.GetSpecialValue () & (int)MapObject.ExecType.INPUT_AREA) > 0) {
			pathObject = mapObject.GetPathObject ();
		}
		// Multiplayer stays locked until the path has moved past the object's unlock point: with
		// unlock progress 3, progress 3 keeps it gray and progress 4 frees it.
		if (pathObject != null && pathObject.GetProgress () <= mapObject.GetUnlockProgress ()) {
			is4PlaySelect = false;
		}
		if (this.IsRetry) {
			is4PlaySelect = false;
		}
		this.SetGray (this.ButtonContainer [0], !is1PlaySelect);
		this.SetGray (this.ButtonContainer [1], !is4PlaySelect);
		// Only the disabled case tints the drop marker; nothing here resets it to another color
		// when multiplayer becomes available again.
		if (!is4PlaySelect) {
			this.m_multiPlayDrop.color = Color.gray;
		}
		if (this.m_showMultiRibon) {
			this.m_multiRibon.SetActive (true);
			GameObject labelGO = this.ButtonContainer [1].transform.FindChild ("BetaIcon/Label").gameObject;
			UILabel label = labelGO.GetComponent<UILabel> ();
			// Beta wins over the promotion text; when neither applies the label keeps whatever
			// text it already had.
			if (MultiplayerSystem.Instance.IsBeta ()) {
				label.textKey = "TOPPAGE_BETA";
				label.text = UIManager.LocalizeKey (label.textKey, string.Empty);
			} else if (MultiplayerSystem.Instance.IsMultiPromotext ()) {
				label.textKey = "TOPPAGE_MULTI_RIBBON2";
				label.text = UIManager.LocalizeKey (label.textKey, string.Empty);
			}
		}
	}

	/// <summary>
	/// Tutorial layout: the last used party is restored, only the 1P button stays usable,
	/// scrolling, editing and drop-item touches are locked, and a cursor is placed 20 units above
	/// the spawn-point helper. The close button is hidden and the wait flag cleared so the single
	/// allowed tap is not swallowed by getWaitResponse.
	/// </summary>
	private void SetUITutorialMode () {
		this.m_currentPartyIndex = DataAgent.Instance.LastUsedParty;
		this.PartyIndicator.UpdateIndicator (userData.ConvertTotalPartyIdxToByGrp (this.m_currentPartyIndex), true);
		this.SetGray (this.ButtonContainer [0], false);
		this.SetGray (this.ButtonContainer [1], true);
		if (this.WQPC != null) {
			this.WQPC.ScrollLock (true);
			this.WQPC.EditButtonEnable (false);
		}
		if (this.m_widgetItem != null) {
			this.m_widgetItem.SetDropItemObjectTouchEnabled (false);
		}
		this.TOM = UIManager.ShowOverlay ("TutorialOverlay", null, null).GetComponent<TutorialOverlayManager> ();
		if (this.TOM != null) {
			Vector3 cursorPos = this.TutorialHelper [((int)(TUTORIAL_HELPER.SPAWN_POINT))].transform.localPosition;
			cursorPos.y += 20f;
			this.TOM.ShowCursor (cursorPos, 0);
		}
		this.CloseButton.SetActive (false);
		setWaitResponse (false);
	}

	/// <summary>
	/// Chooses one of three bottom layouts: a boss panel when the stage is a boss object with a
	/// boss monster ID (or IsSiren), a swipe strip of banners after STAGE_7 of the tutorial on
	/// stages without ranking, or no strip with background 1 shown. The result is kept in
	/// m_isAdviceGumi at the end.
	/// </summary>
	private void SetBottonButtonView () {
		bool isAdviceGumi = false;
		MapObject mapObject = null;
		if (UIManager.CurrentScreen () != null) {
			WorldMap nowWorldMap = WorldMapManager.GetNowWorldMap ();
			if (nowWorldMap != null) {
				mapObject = nowWorldMap.GetMapObjectFromStageId (this.DungeonID);
			}
		}
		if (mapObject != null && ((mapObject.GetSpecialValue () & (int)MapObject.ExecType.BOSS) > 0) && m_stageData.bossMonsterID > 0) {
			isAdviceGumi = true;
		}
		if (isAdviceGumi || this.IsSiren) {
			UITexture bossMonsterIcon = null;
			int dispBossMonsterId = 0;
			// STAGE_ID_CHAOS_DRAGON has its own panel at container index 3 with a title from
			// QuestManager.
			if (this.DungeonID == STAGE_ID_CHAOS_DRAGON) {
				GameObject dragonRoot = this.BottomButtonContainer [3];
				dragonRoot.SetActive (true);
				UILabel titleLabel = dragonRoot.transform.FindChild ("HTIN_TITLE_01").GetComponent<UILabel> ();
				titleLabel.text = QuestManager.Instance.GetNormalQuestTitle (this.DungeonID);
				int monsterID = STAGE_ID_CHAOS_DRAGON;
				if (this.m_data != null) {
					monsterID = (int)this.m_data ["MonsterID"];
				}
				bossMonsterIcon = dragonRoot.transform.FindChild ("BossMonster").GetComponent<UITexture> ();
				dispBossMonsterId = monsterID;
			} else {
				int monsterID = 0;
				// A "MonsterID" supplied in m_data takes priority over the stage master's
				// bossMonsterID.
				if (this.m_data != null && this.m_data.ContainsKey ("MonsterID")) {
					monsterID = (int)this.m_data ["MonsterID"];
				} else {
					monsterID = this.m_stageData.bossMonsterID;
				}
				dispBossMonsterId = monsterID;
				// Boss stages that are not races use the advice panel at index 4; everything else,
				// including IsSiren stages, uses the boss-info panel at index 1 with background 1.
				if (isAdviceGumi && m_stageData.Type != (int)WorldStageMasterData.ExecType.TYPE_RACE) {
					this.BottomButtonContainer [4].SetActive (true);
					GameObject bossMonsterGo = this.BottomButtonContainer [4].transform.FindChild ("IconFrame/BossMonster").gameObject;
					bossMonsterIcon = bossMonsterGo.GetComponent<UITexture> ();
				} else {
					this.BottomButtonContainer [1].SetActive (true);
					foreach (GameObject go in this.BackgroundList) {
						go.SetActive (false);
					}
					this.BackgroundList [1].SetActive (true);
					GameObject bossMonsterGo = this.BottomButtonContainer [1].transform.FindChild ("BossInfoButton/BossMonster").gameObject;
					bossMonsterIcon = bossMonsterGo.GetComponent<UITexture> ();
					if (this.m_data != null) {
						// Difficulty info in m_data replaces the monster ID with its own and
						// switches the panel to the difficulty look.
						if (this.m_data.ContainsKey ("WorldEventDifficultyInfo")) {
							WorldEventDifficultyInfo wedi = ((WorldEventDifficultyInfo)m_data ["WorldEventDifficultyInfo"]);
							if (wedi != null) {
								monsterID = wedi.MonsterId;
								SetDifficultyObj ();//激ムズ化
							}
						} else if (this.m_stageData.Type == (int)(WorldStageMasterData.ExecType.TYPE_TOWER)) {
							// On tower stages the boss-info panel is hidden unless the tower event
							// exists and is a ranking event.
							if (this.m_towerEventInfo == null || !this.m_towerEventInfo.IsRanking) {
								this.BottomButtonContainer [1].SetActive (false);
							} else {
							}
						}
					}
					dispBossMonsterId = monsterID;
					// The ordeal counter's parent follows the boss-info panel's final visibility,
					// so it hides together with a hidden tower panel.
					if (this.m_ordealRestLabel != null) {
						this.m_ordealRestLabel.transform.parent.gameObject.SetActive (this.BottomButtonContainer [1].activeSelf);
					}
				}
			}
			// The icon is first set with ID 0; the real ID is stored here and applied by
			// LoadAfterAnimation once the window animation and any screen transition have ended,
			// and only when that ID is above 0.
			if (bossMonsterIcon != null) {
				MonsterManager.SetMonsterIconTexture (0, bossMonsterIcon.GetComponent<UITexture>());
				this.m_loadButtomMonsterTex = bossMonsterIcon;
				this.m_loadButtomMonsterTexId = dispBossMonsterId;
			}
		} else if (TutorialManager.IsClearStage ((int)TutorialManager.TUTORIAL_STAGE_ID.STAGE_7) && (int)m_stageData.RankingStatus == (int)WorldStageMasterData.RANKING_STATUS.NOT) {
			// Cleared first so repeated calls do not append duplicates; the order of the Add calls
			// below is the order of the pages in the swipe strip.
			m_rotationObjects.Clear ();

			if (QuestManager.Instance.IsBonusMonsterEvent (this.m_stageData)) {
				m_rotationObjects.Add (ROTATION_OBJECT.GET_BONUS_MONSTER);
			}

			if (masterDataManager.Instance.isFriendInviteAvailable ()) {
				m_rotationObjects.Add (ROTATION_OBJECT.INVITE);
			}

			if (masterDataManager.Instance.userEtcData.IsDisplayComeBackBnr) {
				m_rotationObjects.Add (ROTATION_OBJECT.COMEBACK);
			}



			if (m_confirmCampaign != null) {
				m_rotationObjects.Add (ROTATION_OBJECT.CAMPAIGN);
				// Banner textures are loaded only while their field is null, so a texture fetched
				// once is reused on later calls.
				if (m_campaignTexture == null) {
					m_campaignTexture = AssetManager.GetEventBannerTexture (SLIDE_BANNER_EXCP);
				}
			}
			if (m_confirmEvent != null) {
				m_rotationObjects.Add (ROTATION_OBJECT.EVENT);
				int useConfirmBannerNo = 0;
				// The event's "useConfirmBanner" setting is formatted to three digits: "7" gives
				// "007"; a missing or non-numeric setting leaves the number at 0, giving "000".
				int.TryParse (m_confirmEvent.GetSetting ("useConfirmBanner", null), out useConfirmBannerNo);
				string bannerId = UIUtil.Format (SLIDE_BANNER_EVENT, useConfirmBannerNo.ToString ("D3"));
				if (m_eventBannerTexture == null) {
					m_eventBannerTexture = AssetManager.GetEventBannerTexture (bannerId);
				}
			}
			if (m_confirmTreasureEvent != null) {
				m_rotationObjects.Add (ROTATION_OBJECT.TREASURE);
				string bannerId = UIUtil.Format (SLIDE_BANNER_EVENT, m_confirmTreasureEvent.ConfirmBannerId.ToString ("D3"));
				if (m_treasureBannerTexture == null) {
					m_treasureBannerTexture = AssetManager.GetEventBannerTexture (bannerId);
				}
			}
			if (Singleton<GuildManager>.Instance.IsEnableGuild (false)) {
				m_rotationObjects.Add (ROTATION_OBJECT.GUILD);
			}
			// The VIP page needs both the campaign flag and the countdown check on the remaining
			// VIP time.
			bool virCountdown = masterDataManager.Instance.IsShowVipCardCountDown (masterDataManager.Instance.userDataInfo.Vip.RemainingTimeNow);

			if (masterDataManager.Instance.vipTicketCampaignFlg && virCountdown) {
				m_rotationObjects.Add (ROTATION_OBJECT.EXPCARD);
			}

			if (IsArtifactActive) {
				m_rotationObjects.Add (ROTATION_OBJECT.ABILITY_CARD);
			}

			// The panel depth is set before SetDataTotal and Initialize so that the pages built by
			// the swipe control sit under the right parent depth; EventSwipeUpdate fills each
			// page.
			if (m_rotationObjects.Count > 0) {
				this.BottomButtonContainer [0].SetActive (true);
				this.SetPanelDepthByParent (this.m_swipeRotationPanel, 1);
				this.m_swipeRotation.SetDataTotal (this.m_rotationObjects.Count, -1, null);
				this.m_swipeRotation.SetUpdateFunction (this.EventSwipeUpdate);
				this.m_swipeRotation.Initialize ();
			} else {
				this.BottomButtonContainer [0].SetActive (false);
				foreach (GameObject go in this.BackgroundList) {
					go.SetActive (false);
				}
				this.BackgroundList [1].SetActive (true);
			}

		} else {
			this.BottomButtonContainer [0].SetActive (false);
			foreach (GameObject go in this.BackgroundList) {
				go.SetActive (false);
			}
			this.BackgroundList [1].SetActive (true);
		}
		m_isAdviceGumi = isAdviceGumi;
	}
	/// <summary>
	/// While true, OnBoost and any caller checking getWaitResponse ignore input.
	/// </summary>
	public void setWaitResponse (bool res) {
		m_waitingForResponse = res;
	}
	/// <summary>
	/// Logs each time it is asked while a wait is active.
	/// </summary>
	public bool getWaitResponse () {
		if (m_waitingForResponse) {
			Debug.Log ("Waiting response now.");
		}
		return m_waitingForResponse;
	}
	public bool IsActiveSubPopAdventBoss () {
		return m_subPopAdventBossCapture.activeSelf;
	}
	public bool getTransTutorialResponse () {
		return m_transTutorial;
	}

	//サーバに問い合わせ可能かを判断する
	private bool IsMonsterCheck () {
    // Only stage IDs 5, 10 and 51 can return true; every other ID returns false at once. Each case
    // requires the world map to be loaded and present, and path progress not beyond element [1] of
    // GetPathAndProgress for that stage. IDs 5 and 10 share path 0 and the entry for 10; ID 51
    // uses path 4.
    switch(this.DungeonID) {
    case 5:
    case 10:
      if (!WorldMapDataManager.Instance.IsWorldMapLoaded ()) {
        return false;
      }
      WorldMap worldMapArea01 = WorldMapManager.GetNowWorldMap ();
      if (worldMapArea01 == null) {
        return false;
      }
      MapPath pathArea01 = worldMapArea01.GetPathByNumber (0);
      if (pathArea01 == null) {
        return false;
      }
      int progressArea01 = pathArea01.GetProgress ();
      List<int> list01 = WorldMapDataManager.Instance.GetPathAndProgress (10);
      if (progressArea01 > list01 [1]) {
        return false;
      }
      if (!TutorialManager.IsStartMonsterPartyCheck ()) {
        return false;
      }
      break;
    case 51:
      if (!WorldMapDataManager.Instance.IsWorldMapLoaded ()) {
        return false;
      }
      WorldMap worldMap04 = WorldMapManager.GetNowWorldMap ();
      if (worldMap04 == null) {
        return false;
      }
      MapPath path04 = worldMap04.GetPathByNumber (4);
      if (path04 == null) {
        return false;
      }
      int progress04 = path04.GetProgress ();
      List<int> list04 = WorldMapDataManager.Instance.GetPathAndProgress (51);
      if (progress04 > list04 [1]) {
        return false;
      }
      if (!TutorialManager.IsMonsterPartyCheckAtGrassStage ()) {
        return false;
      }
      break;
    default:
      return false;
    }
    return true;
	}

	private
	IEnumerator LoadAfterAnimation (Dictionary<string,object> data, Action<Dictionary<string,object>> cb) {
		// The snapshot lets the coroutine notice that the popup was shown again while it waited;
		// in that case it stops without touching the current view.
		int displayCount = m_uniqueDisplayCount;
		while (this.IsAnimationPlaying ()) {
			yield return new WaitForEndOfFrame ();
		}
		while (UIManager.IsInTransition ()) {
			yield return new WaitForEndOfFrame ();
		}
		if (displayCount != m_uniqueDisplayCount) {
			yield break;
		}
		// Order matters: tutorial locks or unlocks the scroll, and a transition tutorial then
		// forces the lock back on, overriding the unlock.
		if (TutorialManager.Instance.IsTutorial) {
			if (this.WQPC != null) {
				this.WQPC.ScrollLock (true);
			}
		} else if (this.WQPC != null) {
			this.WQPC.ScrollLock (false);
		}
		if (m_transTutorial && this.WQPC != null) {
			this.WQPC.ScrollLock (true);
		}
		if (this.m_loadButtomMonsterTex != null) {
			if (this.m_loadButtomMonsterTexId > 0) {
				MonsterManager.SetMonsterIconTexture (this.m_loadButtomMonsterTexId, this.m_loadButtomMonsterTex.GetComponent<UITexture>());
			}
		}
		this.SetUpPlayButtonEffect ();
		yield break;
	}

	/// <summary>
	/// Returns false until IsCached is set, regardless of what QuestManager reports.
	/// </summary>
	private bool IsBoostItemAvailable () {
		if (!this.IsCached) {
			return false;
		}
		return QuestManager.Instance.IsBoostAvailable (this.DungeonID);
	}

	private void SetupAdventHint () {
		if (DungeonID == STAGE_ID_CHAOS_DRAGON) {
			//カオスドラゴンは2行程度テキストの内容は入らないので処理しないように(読み込み部分はなくす)
		} else {
			StartCoroutine (WaitAndSetHintBanner ());
		}
	}

	/// <summary>
	/// Two frames pass before the animation check; the hint icon is only revealed if this is still
	/// the same showing of the popup.
	/// </summary>
	private
	IEnumerator WaitAndSetHintBanner () {
		int displayCount = m_uniqueDisplayCount;
		yield return new WaitForEndOfFrame ();
		yield return new WaitForEndOfFrame ();
		while (this.IsAnimationPlaying ()) {
			yield return new WaitForEndOfFrame ();
		}
		if (displayCount != m_uniqueDisplayCount) {
			yield break;
		}
		if (this.HintBannerMonsterIcon != null) {
			this.HintBannerMonsterIcon.gameObject.SetActive (true);
		}
		yield break;
	}

	/// <summary>
	/// Refreshes the ranking widget for the current stage: EventType falls back to NONE when there
	/// is no event info. The widget is created once; later calls reuse it and reactivate it, since
	/// CheckRankingData hides it first.
	/// </summary>
	private void LoadRanking () {
		this.WQPC.UpdateLoadButtons (RankingManager.Instance.CanLoadParty (this.DungeonID), this.DungeonID);
		Dictionary<string, object> data = new Dictionary<string, object> ();
		data.Add ("EventType", (EventData.EVENT_TYPE)((this.m_eventInfo == null) ? (int)EventData.EVENT_TYPE.NONE : this.m_eventInfo.EventType));
		data.Add ("RankingDataCache", RankingManager.Instance.GetRankingCache (this.DungeonID));
		data.Add ("StageMasterData", m_stageData);


		if (this.m_rankingWidget == null) {
			this.m_rankingWidget = (ListPartQuestRankingUserInfo)UIManager.LoadCommonWidget ("ListPartQuestRankingUserInfo", data, this.m_rankingWidgetLocator);
		} else {
			this.m_rankingWidget.UpdateData (data, null);
			this.m_rankingWidget.gameObject.SetActive (true);
		}
		//強制モード無条件で表示判定#21633
		if (ClientDataMgr.GetClientData (ClientDataMgr.DATA_ID.GARGOYLE_RANKING_TUTORIAL) == 0) {
			this.HasForcePopup = true;
			ClientDataMgr.SetClientData (ClientDataMgr.DATA_ID.GARGOYLE_RANKING_TUTORIAL, 1);
			ClientDataMgr.SaveAll ();
			this.TOM = UIManager.ShowOverlay ("TutorialOverlay", null, null).GetComponent<TutorialOverlayManager> ();
			string message = UIManager.LocalizeKey ("RANKING_TUTORIAL", null);//"ボスに与えたダメージを順位付けして![007798]「ランキング報酬」[-]がもらえる！ここからは、ダメージランキング、部隊ランキング、ぐみランキングの三種類のランキングの確認が可能だよ。
																			  //補足の説明文章の挿入タグ　{0}ボスと！の間から　{1}[-]と「の間から　{2}[-]と「ランキング報酬」の間から
			TOM.ShowCommonBoardSmall ("tutorial_ranking_01", message, false, false, false, false, false, false);
			TOM.GachaTappedOnTutorial = false;
			// Each tap handler replaces TOM.OnTap with the next step, chaining the three boards in
			// order.
			TOM.OnTap = () => {
				TOM.HideBoard(true);
				string message02 = UIManager.LocalizeKey( "RANKING_TUTORIAL_02", null );//ダメージランキングと部隊ランキングは表示したモンスターの編成に連動して表示内容が変わり[77B2F7]{0}ボスによって苦手な編成や特性を知ることが出来る。[-]が、[AA3300]⇒ぐみ討伐[-]に参加・設立すれば[77B2F7]{1}グループで討伐することで画面上部に表示される「ぐみ」欄[-]に切り替えて、ぐみの攻略状況を見る事が出来るぞ。
				TOM.ShowCommonBoardSmall( "tutorial_ranking_02", message02, false, false, false, false, false, false);
				TOM.GachaTappedOnTutorial = false;
				TOM.OnTap = () => {
					TOM.HideBoard( true );
					string message03 = UIManager.LocalizeKey( "RANKING_TUTORIAL_03", null );//ランキングの内容はウィンドウ下部からボタンを押して設定を変更[0077F8][77B2F7]{0}切替[-][-]出来るから目的に合わせて見る順位を変更してね！
					TOM.ShowCommonBoardSmall( "tutorial_ranking_03", message03, false, false, false, false, false, false );
					TOM.GachaTappedOnTutorial = false;
					TOM.OnTap = () => {
						TOM.HideBoard( true );
						m_rankingLoaded = true;
					};
				};
			};
		} else {
			m_rankingLoaded = true;
		}
	}

	/// <summary>
	/// Sets m_rankingLoaded immediately when there is no game object, no valid stage ID or stage
	/// data, or the stage has no ranking. Otherwise it clears the flag and leaves setting it to
	/// LoadRanking.
	/// </summary>
	private void CheckRankingData () {
		if (this.m_rankingWidget != null) {
			this.m_rankingWidget.gameObject.SetActive (false);
		}
		if (this.m_gameObject == null || this.DungeonID <= 0 || m_stageData == null) {
			this.m_rankingLoaded = true;
			return;
		}
		if (m_stageData.RankingStatus == (int)WorldStageMasterData.RANKING_STATUS.NOT) {
			this.m_rankingLoaded = true;
			return;
		}
		this.m_rankingLoaded = false;
		foreach (GameObject go in this.BackgroundList) {
			go.SetActive (false);
		}
		this.BackgroundList [1].SetActive (true);
		RankingDataCache rankingCache = RankingManager.Instance.GetRankingCache (this.DungeonID);
		// All three ranking kinds are requested together if any one of them is missing from the
		// cache; if all are cached the widget loads without a request.
		if (rankingCache.GetRankingData (RankingManager.RankingType.GUILD) == null || rankingCache.GetRankingData (RankingManager.RankingType.CLOSE_RANK) == null || rankingCache.GetPersonalRankingData (RankingManager.RankingType.DEFAULT) == null) {
			this.m_isRetrievingRanking = true;
			RankingManager.RankingType[] rankingArray = new RankingManager.RankingType[] { RankingManager.RankingType.GUILD, RankingManager.RankingType.CLOSE_RANK, RankingManager.RankingType.DEFAULT,
			};
			// On success the widget loads only if the popup's game object still exists. The
			// failure callback clears only m_isRetrievingRanking, so m_rankingLoaded stays false.
			RankingManager.Instance.RequestStageRanking (this.DungeonID, RankingManager.ViewType.TOPRANK_PLUS_SELF, rankingArray, delegate () {
				if (this.m_gameObject != null) {
					this.m_isRetrievingRanking = false;
					this.LoadRanking ();
				}
			}, delegate () {
				m_isRetrievingRanking = false;
			});
		} else {
			this.m_isRetrievingRanking = false;
			this.LoadRanking ();
		}
	}

	/// <summary>
	/// Ignored while a response is pending, the advent-boss sub-popup is open, the party hint
	/// shows, or a tutorial runs. The wait flag is set before branching; each branch ends in
	/// ReturnToPartySelect after re-rendering the boost info and buttons.
	/// </summary>
	public void OnBoost () {
		if (this.getWaitResponse () || this.IsActiveSubPopAdventBoss ()) {
			return;
		}
		if (DataAgent.Instance.ShowPartyHint) {
			return;
		}
		if (m_transTutorial || TutorialManager.isDispExpQuestTuto) {
			return;
		}
		this.setWaitResponse (true);
		// An active tower item toggles off directly. An inactive one opens the confirmation with
		// the item ID and cost and turns it on only if the result holds "UseBoost". If the tower
		// branch conditions fail, control falls to the drop-boost branches below.
		if (this.m_boostStatus == BoostItemStatus.TOWER_ITEM_ON) {
			QuestManager.Instance.SetUseTowerItem (!QuestManager.Instance.IsUseTowerItem);
			this.SetBoostItemInfo ();
			this.SetButtonView ();
			ReturnToPartySelect ();
		} else if (this.m_boostStatus == BoostItemStatus.TOWER_ITEM_OFF && APIAgent.Instance != null && masterDataManager.Instance.worldQuestData.towerEventInfo != null) {
			var popParams = new Dictionary<string,object> ();
			popParams.Add ("TowerItemId", masterDataManager.Instance.worldQuestData.towerEventInfo.SpecialItemId);
			popParams.Add ("TowerItemCost", masterDataManager.Instance.worldQuestData.towerEventInfo.SpecialItemUseCount);
			UIManager.ShowModal ("PopupBoostConfirm", popParams, (x) => {
				if (x != null && x.ContainsKey ("UseBoost")) {
					QuestManager.Instance.SetUseTowerItem (true);
				}
				this.SetBoostItemInfo ();
				this.SetButtonView ();
				ReturnToPartySelect (x);
			});
		} else if (QuestManager.Instance.IsUseDropBoost) {
			QuestManager.Instance.SetUseDropBoost (!QuestManager.Instance.IsUseDropBoost);
			this.SetBoostItemInfo ();
			this.SetButtonView ();
			ReturnToPartySelect ();
		} else {
			UIManager.ShowModal ("PopupBoostConfirm", null, (x) => {
				if (x != null && x.ContainsKey ("UseBoost")) {
					QuestManager.Instance.SetUseDropBoost (!QuestManager.Instance.IsUseDropBoost);
				}
				this.SetBoostItemInfo ();
				this.SetButtonView ();
				this.m_dropLabelTween.enabled = true;
				this.m_dropLabelTween.ResetToBeginning ();
				this.m_dropLabelTween.PlayForward ();
				ReturnToPartySelect (x);
			});
		}
	}

	/// <summary>
	/// Does nothing when there are no boost roots. Otherwise it recomputes m_boostStatus, reloads
	/// drop data (using the world event's force-open state) and sets visibility per status. Ribbons
	/// get the limited-time text first; the two tower statuses overwrite it with the tower-item
	/// text.
	/// </summary>
	private void SetBoostItemInfo () {
		if (m_dropBoostRoot == null || m_dropBoostRoot.Length == 0) {
			return;
		}
		this.SetBoostItemStatus ();
		this.m_widgetItem.SetDepthByUIWindow (this);
		if (!this.m_isVipCardPopFlg) {
			this.m_widgetItem.SetCheckForDropTutorial ();
		}
		WorldEventInfo worldEventInfo = masterDataManager.Instance.getWorldEventInfo (DungeonID);
		bool isFlg = false;
		if (worldEventInfo != null && worldEventInfo.IsForceOpend) {
			isFlg = true;
		}
		this.m_widgetItem.LoadDropData (DungeonID, 0, isFlg);
		for (int i = 0; i < m_dropBoostRibbon.Length; i++) {
			m_dropBoostRibbon [i].text = UIManager.LocalizeKey ("BOOST_LIMITED", "期間限定");
		}

		bool gray = false;
		// NONE hides the boost roots and tower icons but leaves the use icons and on/off objects
		// as they were. The buttons end up grayed only for UNAVAILABLE and LIMITED.
		switch (this.m_boostStatus) {
		case BoostItemStatus.NONE:
			for (int i = 0; i < m_dropBoostRoot.Length; i++) {
				m_dropBoostRoot [i].SetActive (false);
			}
			for (int j = 0; j < m_towerItemIcon.Length; j++) {
				m_towerItemIcon [j].SetActive (false);
			}
			for (int k = 0; k < m_dropBoostIcon.Length; k++) {
				m_dropBoostIcon [k].SetActive (true);
			}
			break;
		case BoostItemStatus.BOOST_ON:
			for (int i = 0; i < m_dropBoostRoot.Length; i++) {
				m_dropBoostRoot [i].SetActive (true);
			}
			for (int j = 0; j < m_dropBoostUseIcon.Length; j++) {
				m_dropBoostUseIcon [j].SetActive (true);
			}
			for (int k = 0; k < m_towerItemIcon.Length; k++) {
				m_towerItemIcon [k].SetActive (false);
			}
			for (int l = 0; l < m_dropBoostIcon.Length; l++) {
				m_dropBoostIcon [l].SetActive (true);
			}
			UIUtil.SetActive (this.m_dropBoostOnObj, true);
			UIUtil.SetActive (this.m_dropBoostOffObj, false);
			break;
		case BoostItemStatus.BOOST_OFF:
			for (int i = 0; i < m_dropBoostRoot.Length; i++) {
				m_dropBoostRoot [i].SetActive (true);
			}
			for (int j = 0; j < m_dropBoostUseIcon.Length; j++) {
				m_dropBoostUseIcon [j].SetActive (false);
			}
			for (int k = 0; k < m_towerItemIcon.Length; k++) {
				m_towerItemIcon [k].SetActive (false);
			}
			for (int l = 0; l < m_dropBoostIcon.Length; l++) {
				m_dropBoostIcon [l].SetActive (true);
			}
			UIUtil.SetActive (this.m_dropBoostOnObj, false);
			UIUtil.SetActive (this.m_dropBoostOffObj, true);
			this.m_dropLabelTween.enabled = false;
			break;
		case BoostItemStatus.UNAVAILABLE:
			for (int i = 0; i < m_dropBoostRoot.Length; i++) {
				m_dropBoostRoot [i].SetActive (true);
			}
			for (int j = 0; j < m_dropBoostUseIcon.Length; j++) {
				m_dropBoostUseIcon [j].SetActive (false);
			}
			for (int k = 0; k < m_towerItemIcon.Length; k++) {
				m_towerItemIcon [k].SetActive (false);
			}
			for (int l = 0; l < m_dropBoostIcon.Length; l++) {
				m_dropBoostIcon [l].SetActive (true);
			}
			UIUtil.SetActive (this.m_dropBoostOnObj, false);
			UIUtil.SetActive (this.m_dropBoostOffObj, true);
			this.m_dropLabelTween.enabled = false;
			gray = true;
			break;
		case BoostItemStatus.LIMITED:
			for (int i = 0; i < m_dropBoostRoot.Length; i++) {
				m_dropBoostRoot [i].SetActive (true);
			}
			for (int j = 0; j < m_dropBoostUseIcon.Length; j++) {
				m_dropBoostUseIcon [j].SetActive (false);
			}
			for (int k = 0; k < m_towerItemIcon.Length; k++) {
				m_towerItemIcon [k].SetActive (false);
			}
			for (int l = 0; l < m_dropBoostIcon.Length; l++) {
				m_dropBoostIcon [l].SetActive (true);
			}
			UIUtil.SetActive (this.m_dropBoostOnObj, false);
			UIUtil.SetActive (this.m_dropBoostOffObj, true);
			this.m_dropLabelTween.enabled = false;
			gray = true;
			break;
		case BoostItemStatus.TOWER_ITEM_ON:
			for (int i = 0; i < m_dropBoostRoot.Length; i++) {
				m_dropBoostRoot [i].SetActive (true);
			}
			for (int j = 0; j < m_dropBoostUseIcon.Length; j++) {
				m_dropBoostUseIcon [j].SetActive (true);
			}
			for (int k = 0; k < m_towerItemIcon.Length; k++) {
				m_towerItemIcon [k].SetActive (true);
			}
			for (int l = 0; l < m_dropBoostIcon.Length; l++) {
				m_dropBoostIcon [l].SetActive (false);
			}
			for (int l = 0; l < m_dropBoostRibbon.Length; l++) {
				m_dropBoostRibbon [l].text = UIManager.LocalizeKey ("BOOST_TOWER_ITEM", "攻略アイテム");
			}
			UIUtil.SetActive (this.m_dropBoostOnObj, true);
			UIUtil.SetActive (this.m_dropBoostOffObj, false);
			break;
		case BoostItemStatus.TOWER_ITEM_OFF:
			for (int i = 0; i < m_dropBoostRoot.Length; i++) {
				m_dropBoostRoot [i].SetActive (true);
			}
			for (int j = 0; j < m_dropBoostUseIcon.Length; j++) {
				m_dropBoostUseIcon [j].SetActive (false);
			}
			for (int k = 0; k < m_towerItemIcon.Length; k++) {
				m_towerItemIcon [k].SetActive (true);
			}
			for (int l = 0; l < m_dropBoostIcon.Length; l++) {
				m_dropBoostIcon [l].SetActive (false);
			}
			for (int l = 0; l < m_dropBoostRibbon.Length; l++) {
				m_dropBoostRibbon [l].text = UIManager.LocalizeKey ("BOOST_TOWER_ITEM", "攻略アイテム");
			}
			UIUtil.SetActive (this.m_dropBoostOnObj, false);
			UIUtil.SetActive (this.m_dropBoostOffObj, true);
			this.m_dropLabelTween.enabled = false;
			break;
		}

		if (m_dropBoostBtn != null) {
			for (int i = 0; i < m_dropBoostBtn.Length; i++) {
				this.SetGray (m_dropBoostBtn [i], gray);
			}
		}
	}

	/// <summary>
	/// The base status comes from purchasability, IsBoostItemAvailable and current use. The
	/// override chain then wins in order, so a tutorial tower stage becomes NONE, not a tower
	/// status. Example: a buyable, cached normal stage with the boost in use gives BOOST_ON; the
	/// same on a GVG stage gives UNAVAILABLE.
	/// </summary>
	private void SetBoostItemStatus () {
		if (QuestManager.Instance.IsBuyableDropBoost) {
			if (this.IsBoostItemAvailable ()) {
				if (QuestManager.Instance.IsUseDropBoost) {
					this.m_boostStatus = BoostItemStatus.BOOST_ON;
				} else {
					this.m_boostStatus = BoostItemStatus.BOOST_OFF;
				}
			} else {
				this.m_boostStatus = BoostItemStatus.UNAVAILABLE;
			}
		} else {
			this.m_boostStatus = BoostItemStatus.NONE;
		}
		if (this.m_isTutorial || this.DungeonID == STAGE_ID_CHAOS_DRAGON || this.m_stageData.Type == (int)(WorldStageMasterData.ExecType.TYPE_AVALON) || QuestManager.Instance.CheckMultiPlayParsonType (this.m_stageData.MultiplayType, WorldStageMasterData.MULTIPLAY_PERSON_TYPE.MULTI_ONLY)) {
			this.m_boostStatus = BoostItemStatus.NONE;
		} else if (this.m_stageData.Type == (int)WorldStageMasterData.ExecType.TYPE_GVG) {
			this.m_boostStatus = BoostItemStatus.UNAVAILABLE;
		} else if (this.m_stageData.Type == (int)WorldStageMasterData.ExecType.TYPE_TOWER) {
			if (QuestManager.Instance.IsUseTowerItem) {
				this.m_boostStatus = BoostItemStatus.TOWER_ITEM_ON;
			} else {
				this.m_boostStatus = BoostItemStatus.TOWER_ITEM_OFF;
			}
		} else if (m_transTutorial) {
			this.m_boostStatus = BoostItemStatus.BOOST_OFF;
		}
	}

	/// <summary>
	/// Shorthand that passes false and white to the four-argument overload.
	/// </summary>
	private void AddStageMessage (List<StageMessage> list, string message) {
		AddStageMessage (list, message, false, Color.white);
	}


}
