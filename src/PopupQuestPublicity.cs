/*
 * Drives the quest challenge confirmation popup for a world stage. Initialize reads the stage
 * master data and event info from the data dictionary. It fills the boss scout gauge, event banner
 * and remaining-time label, then chooses which of the challenge, force-open, not-condition and
 * cannot-force-open buttons to show. It then lays out the difficulty buttons and rotating banners
 * and starts a stage-info request whose success lays the buttons out again. The server requests
 * and the button handlers share the m_apiLock flag: while it is set, Hide and several handlers
 * return at once. Update keeps the remaining-time label current through m_ordealRestLabel, which
 * Initialize may point at m_timeLabel.
 */
using UnityEngine;
using System;
using System.IO;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// クエスト挑戦確認用ポップアップ
/// </summary>
public class PopupQuestPublicity : UIWindow
{
	public const string INITKEY_TOWER_MULTIPLE = "TowerMultipleStageCategoryId";
	/// <summary>
	/// Name pattern for event banner textures; SetUpBanner fills {0} with the treasure event's
	/// ConfirmBannerId padded to three digits, so an id of 12 gives Bnr_QuestEvent_012.
	/// </summary>
	private	const	string		SLIDE_BANNER_EVENT			= "Bnr_QuestEvent_{0}";
	/// <summary>
	/// Stage id copied from m_stageMaster.WorldStageID in Initialize and reused for the stage table
	/// lookup, the event info lookup, web hint checks, drop data and the hint popup. Initialize
	/// does not set it when the data holds no usable stage master.
	/// </summary>
	private int DungeonID; 		// 要求ダンジョンID

	private WorldStageMasterData						m_stageMaster;		// ダンジョン情報
	private WorldEventInfo								m_eventInfo;		// 期間イベント情報
	/// <summary>
	/// Event info found or built for the banner when no EventInfo was passed in; the rebirth navi
	/// button and its click handler fall back on it when m_eventInfo is null.
	/// </summary>
	private WorldEventInfo								m_forceOpenEventInfo;
	
	[SerializeField] private Transform					m_wrap;
	[SerializeField] private UISprite					m_backgroundSprite;
	
	[SerializeField] private UITexture					m_eventBanner;		// イベントバナー
	[SerializeField] private GameObject[]				m_standardGroup;	// 通常表示用の親
	[SerializeField] private GameObject[]				m_skippableButton;	// スキップ可能用の親
	[SerializeField] private UILabel					m_timeLabel;		// 残り時間
	[SerializeField] private GameObject[]				m_trophyButton;		// ボス討伐報酬
	[SerializeField] private UITexture[]				m_trophyTexture;
	[SerializeField] private GameObject					m_bossSoulObject;	// ボススカウトゲージのオブジェクト
	[SerializeField] private GameObject					m_bossSoulBurstObject;
	[SerializeField] private UILabel					m_bossSoulText;		// ボススカウトゲージのテキストオブジェクト
	[SerializeField] private UILabel					m_bossSouls;		// ボススカウトゲージ
	[SerializeField] private UISprite					m_bossSoulIcon;		// ボススカウトゲージの完了アイコンオブジェクト
	[SerializeField] private GameObject					m_forceOpenBtn;		// 強制開放ボタンオブジェクト
	[SerializeField] private GameObject					m_forceOpenDefault;		// 強制開放ボタンオブジェクト
	[SerializeField] private GameObject					m_forceOpenRepayment;	// キャンペーンAリリース
	[SerializeField] private UILabel					m_forceOpenRepaymentButtonLabel;
	[SerializeField] private GameObject					m_forceOpenRepaymentLabel;
	[SerializeField] private GameObject					m_forceOpenCampaignIcon;
	[SerializeField] private GameObject					m_challengeBtn;		// 挑戦ボタンオブジェクト
	[SerializeField] private GameObject					m_forceChallengeBalloon;		// 挑戦ボタン割引中アイコン
	[SerializeField] private GameObject					m_notConditionBtn;		// 挑戦ボタンオブジェクト
	[SerializeField] private GameObject					m_notConditionText;		// 挑戦ボタンオブジェクト
	[SerializeField] private GameObject					m_CannotForceOpenBtn;		// 挑戦ボタンオブジェクト
	[SerializeField] private GameObject					m_captureBtn;		// 捕獲ヒントボタンオブジェクト
	[SerializeField] private GameObject					m_borgHelpButton;	// ボーグヒントボタン
	[SerializeField] private GameObject					m_closeButton;		// 閉じるボタンオブジェクト
	[SerializeField] private GameObject					m_itemGetContainer;	// 入手アイテム表示用コンテナオブジェクト
	
	[Header("Rebirth Navi")]
	[SerializeField] private GameObject					m_rebirthButton;
	[SerializeField] private GameObject					m_evoNaviButtonNewPop;

	[Header("Difficulty Objects")]
	[SerializeField] private GameObject[]				m_difficultyButtons;// ボタンオブジェクト
	[SerializeField] private UILabel[]					m_staminaLabels;
	[SerializeField] private UILabel[]					m_difficultyLabels;
	[SerializeField] private GameObject					m_dropBonus;		// DROPアップアイコンオブジェクト
	[SerializeField] private GameObject[]				m_lifeList;
	[SerializeField] private GameObject[]				m_dropBonusList;
	[SerializeField] private GameObject[]				m_clearStatusRoots;
	/// <summary>
	/// When positive and no open event is present, SetupDifficultyButtons and OnButtonPress take
	/// the tower multi-stage path keyed by this category id.
	/// </summary>
	private int											m_towerMultipleStageCategoryId;			// 挑戦可能レベルを持つカテゴリID
	/// <summary>
	/// Set while a WORLD_STAGE_INFO or completion-monster request is pending and cleared by their
	/// callbacks. AccessStageInfo waits frame by frame until it is clear. Hide and the hint,
	/// trophy, monster banner and force-open handlers return without acting while it is set.
	/// </summary>
	private bool										m_apiLock = false;

	/// <summary>
	/// Read from the "IsForceOpened" entry; Initialize uses it to choose the force-open buttons and
	/// OnButtonPress passes it on to the confirm window.
	/// </summary>
	private bool						m_isForceOpen;		// 受取済み判定
	/// <summary>
	/// Set when the banner event's rest time is zero or less, or when UpdateOrdealRestTime counts
	/// down to zero; Initialize clears it again if the looked-up event is open. While it is set,
	/// OnButtonPress shows an error instead of opening the confirm window.
	/// </summary>
	private bool						m_isPeriodOver;			// 期間終了フラグ
	/// <summary>
	/// True when the data holds a "CanSkip" key, whatever its value. It switches the popup to the
	/// skippable layout and adds a row to the height calculation.
	/// </summary>
	private bool						m_canSkip;

	/// <summary>
	/// Label that UpdateOrdealRestTime writes to each frame; null stops the updates. It is pointed
	/// at m_timeLabel for open events, nulled for ranking stages of rarity 3 or less, and nulled
	/// when the period runs out.
	/// </summary>
	private UILabel m_ordealRestLabel;
	/// <summary>
	/// Last value written to the rest label: whole minutes while more than a minute remains,
	/// seconds in the final minute, and -1 once the server message has been shown. Comparing
	/// against it keeps the label from being rewritten every frame.
	/// </summary>
	private int m_lastDispTime;
	private WorldStageTable.WorldStageData				m_stageData = null;
	/// <summary>
	/// List built by PopupEvolveNaviReverse.CreateNaviList. A non-empty list shows the rebirth
	/// button and is passed to that popup on click.
	/// </summary>
	private List<Dictionary<string, object>>			m_rebirthNaviParameters;
	/// <summary>
	/// Set only when Initialize creates a banner-only WorldEventInfo and adds it to the world-map
	/// event table. SkipBoss and DisableButton remove that entry under the stage id and clear this
	/// field, so each insertion is removed at most once.
	/// </summary>
	private WorldEventInfo								m_worldEventInfoBackup;

	#region For Banner

	[Header("For Banner")]
	[SerializeField] private    SwipeRotation               m_swipeRotation;
	[SerializeField] private    UIPanel                     m_swipePanel;	
	
	/// <summary>
	/// Parallel to m_ShowBannerTexList: entry i of each list describes the same banner, and
	/// EventSwipeUpdate and OnTapBanner index both with the same data index.
	/// </summary>
	private		List<RotationBannerType>	m_ShowBannerTypeList;
	
	private		List<Texture>				m_ShowBannerTexList;
	
	/// <summary>
	/// Monster category ids taken from the event info. SetKillerMonsterId picks one of them to
	/// show, and GetKillerParams builds the popup list from all of them.
	/// </summary>
	private		int[]       	m_KillerList;
	private		int[]       	m_EpisodeList;
	/// <summary>
	/// Monster id shown on the killer banner; -1 when no candidate was found, and the banner is
	/// added only when this is positive.
	/// </summary>
	private		int				m_viewKillMonsterId		= 0;
	private		int				m_viewEpisodeMonsterId	= 0;
	
	/// <summary>
	/// Banner kinds for the rotating banner. The rotation order comes from the order in which
	/// SetUpBanner adds them, not from these values.
	/// </summary>
	private enum RotationBannerType : int
	{
		GUILD = 0,
		KILLER_MONSTER,
		EPISODE_MONSTER,
		INVITE,
		COMEBACK,
		BREAK_BATTLE,
		TREASURE,
	}

	#endregion
	#region コールバック

	/// <summary>
	/// Reads "StageMasterData", "EventInfo", "IsForceOpened" and "CanSkip" from data;
	/// OpenSubBossMonsterMessage and OnButtonPress read "monsterId" and "mapObject" from it later.
	/// When the stage master entry is present but null, the method returns before any button,
	/// banner or request setup.
	/// </summary>
	public override void Initialize(Dictionary<string, object> data, Action<Dictionary<string, object>> cb)
	{
		base.Initialize(data, cb);
		// Per-open state is reset first, so values from an earlier Initialize on the same instance
		// do not carry into this one.
		m_forceOpenEventInfo = null;
		m_worldEventInfoBackup = null;
		m_isPeriodOver = false;
		// The gauge, banner and time label are filled only when a stage master entry is supplied.
		// Without it, DungeonID keeps its previous value and the rest of the setup still runs.
		if( data != null && data.ContainsKey("StageMasterData") )
		{
			// ダンジョン情報設定
			m_eventInfo = UIUtil.GetData<WorldEventInfo>(data, "EventInfo", null);
			m_stageMaster = UIUtil.GetData<WorldStageMasterData>(data, "StageMasterData", null);
			m_isForceOpen = UIUtil.GetData<bool>(data, "IsForceOpened", false);
			if( m_stageMaster == null )
			{
				// Returning here skips the skip layout, the button choice, the difficulty layout,
				// the banners and the stage-info request.
				return;
			}
			this.DungeonID = m_stageMaster.WorldStageID;

			// The stage table row supplies the boss and rarity used below. When it is missing, the
			// scout gauge objects are left untouched.
			m_stageData = MasterDataAssets.GetWorldStageMasterByDungeonID(DungeonID);
			if (m_stageData != null) {
				var masterData = masterDataManager.Instance.getWorldStageMasterData(m_stageData.WorldStageId);
				var monsterData = masterDataManager.Instance.getMonsterMasterData(m_stageData.BossMonsterId);
				// サブボスがいるステージはスカウトゲージを表示しない
				if (masterData != null && masterData.SubBossMonsterIds.Count > 0) {
					m_bossSoulObject.SetActive(false);
					m_bossSoulBurstObject.SetActive(false);
				} else if (monsterData != null && monsterData.ReleaseFlg) {
					// ボス将をスカウトしているか確認する
					var userMonster = masterDataManager.Instance.userMonster.getMonsterByCategory(monsterData.MonsterCategoryId);
					if (userMonster != null) {
						// The "n0" format adds group separators and drops decimals, so 12345 souls
						// show as 12,345 in cultures that use commas.
						m_bossSouls.text = userMonster.Souls.ToString("n0");
					} else {
						m_bossSouls.text = "0";
					}
					// A soul-burst boss swaps the gauge for the burst object; otherwise the normal
					// gauge shows the soul count.
					if (userMonster != null && userMonster.IsSoulBurst) {
						m_bossSoulObject.SetActive(false);
						m_bossSoulBurstObject.SetActive(true);
					} else {
						m_bossSoulObject.SetActive(true);
						m_bossSoulBurstObject.SetActive(false);
					}
				
				} else {
					// A boss that is not released still shows the gauge, greyed out with "-" as
					// its value.
					m_bossSoulObject.SetActive(true);
					m_bossSoulBurstObject.SetActive(false);
					m_bossSoulText.color = Color.gray;
					m_bossSouls.color = Color.gray;
					m_bossSoulIcon.color = Color.gray;
					m_bossSouls.text = "-";
				}
			}

			// バナー・残り時間ラベル作成
			var secondSpecialPriorityLabel = true;
			// secondSpecialPriorityLabel decides at the end whether the LEFT_COUNT_FORMAT wrapper
			// is applied. The server-message and expired-period cases turn it off so their text is
			// left as is.
			if( m_eventInfo != null )
			{
				// イベントバナー
				if (!String.IsNullOrEmpty(m_eventInfo.BannerFilePath)) {
					Debug.LogWarning(m_eventInfo.BannerFilePath);
					var texture = AssetManager.LoadTexture(m_eventInfo.BannerFilePath, 1, 1, TextureFormat.RGBA4444, false, false);
					if (texture != null) {
						m_eventBanner.mainTexture = texture;
					}
				}
				
				// 残り時間
				if( m_eventInfo.OneTimeFlag )
				{
					// One-time events show the infinity symbol instead of a countdown.
					m_timeLabel.text = UIManager.LocalizeKey("INFINITY_SYMBOL", "∞");
				}
				else if(m_eventInfo.RecommendType == WorldEventInfo.RECOMMEND_PRIORITY.TYPE_ONLY_SERVER_WORD && !String.IsNullOrEmpty(m_eventInfo.SpecialPriorityMsg))
				{
					m_timeLabel.text = m_eventInfo.SpecialPriorityMsg;
					secondSpecialPriorityLabel = false;
				}
				else if( m_eventInfo.CloseTime != null && !m_eventInfo.CloseTime.Equals(String.Empty) )
				{
					// CloseTime holds Unix epoch seconds as a string, and long.Parse throws on
					// anything that is not an integer. With CloseTime "1000600" and now at 1000000
					// seconds, remain is 600. A negative result falls back to the server's
					// RemainingSecond.
					TimeSpan span = System.DateTime.UtcNow - new System.DateTime(1970, 1, 1);
					var remain = (int)(long.Parse(m_eventInfo.CloseTime) - (long)span.TotalSeconds);
					// クライアント側での計算が必須
					remain = remain < 0 ? m_eventInfo.RemainingSecond : remain;
					if (WorldEventInfo.IsInfinityPeriod(remain))
					{
						m_timeLabel.text = UIManager.LocalizeKey("INFINITY_SYMBOL", "∞");
					}
					else
					{
						m_timeLabel.text = UIUtil.ConvertRemainingSecToString(remain);
					}
				}
				else
				{
					m_timeLabel.text = UIManager.LocalizeKey("INFINITY_SYMBOL", "∞");
				}

				// In this branch the killer and episode lists come from the passed-in event info;
				// in the other branch they come from the banner event info.
				m_KillerList = m_eventInfo.KillerMonsters;
				m_EpisodeList = m_eventInfo.EpisodeMonsters;

			}
			else
			{
				// With no EventInfo passed in, the banner event for this stage is looked up. When
				// none exists, a banner-only one is built and registered.
				var bannerEventInfo = masterDataManager.Instance.getWorldEventInfoForBanner(m_stageMaster.WorldStageID);
				if( bannerEventInfo == null )
				{
					bannerEventInfo = new WorldEventInfo();
					bannerEventInfo.WorldStageId = m_stageMaster.WorldStageID;
					bannerEventInfo.m_isBannerOnly = true;
					bannerEventInfo.BannerFilePath	= masterDataManager.Instance.shirenBannerFilePath;
					m_forceOpenEventInfo		= bannerEventInfo;
					var fileIndex				= 0;
					// The post-increment uses the shared counter's current value and then advances
					// it, so each popup built this way gets its own index: with the counter at 4,
					// the path is formatted with 4 and the counter becomes 5.
					var saveIdIndex 			= masterDataManager.Instance.shirenBannerLastIndex++;
					if( !String.IsNullOrEmpty(bannerEventInfo.BannerFilePath) )
					{
						bannerEventInfo.BannerFilePath = UIUtil.Format(bannerEventInfo.BannerFilePath, saveIdIndex);
						// "D4" pads the boss id to four digits for the access path, so 37 becomes
						// "0037".
						var monsterIdText = m_stageMaster.bossMonsterID.ToString("D4");
						// The save id is the formatted file name, without directory or extension,
						// with the index appended again. If the formatted path is "dir/bnr_4.png"
						// and the index is 4, the save id is "bnr_44".
						var fileName = System.IO.Path.GetFileNameWithoutExtension(bannerEventInfo.BannerFilePath) + saveIdIndex;
						bannerEventInfo.ImageSaveId = fileName;
						Texture tex = null;
						var accessPath = masterDataManager.Instance.shirenBannerAccessPath;
						accessPath = UIUtil.Format(accessPath, monsterIdText, fileIndex);	// formatのパフォーマンスが良くない
						// The banner texture is loaded only when the download callback runs, so
						// the banner stays empty until the image arrives.
						DownloadManager.Instance.StartDownloadRawImage(bannerEventInfo.BannerFilePath, accessPath, bannerEventInfo.ImageSaveId, (delegate()
						{
							tex = AssetManager.LoadTexture(bannerEventInfo.BannerFilePath, 1, 1, TextureFormat.RGBA4444, false, false);
							if( tex != null )
							{
								m_eventBanner.mainTexture = tex;
							}
						}));
					}
					// The new info is added to the world-map event table under the stage id.
					// m_worldEventInfoBackup records that this popup added it, so SkipBoss or
					// DisableButton can remove it again.
					masterDataManager.Instance.worldQuestData.GetWorldEventInfoByMapType(WorldMap.MapType.WORLD).Add(m_stageMaster.WorldStageID, bannerEventInfo);
					m_worldEventInfoBackup = bannerEventInfo;
				}
				else
				{
					// イベントバナー
					var texture = AssetManager.LoadTexture(bannerEventInfo.BannerFilePath, 1, 1, TextureFormat.RGBA4444, false, false);
					if( texture != null )
					{
						m_eventBanner.mainTexture = texture;
					}

					m_forceOpenEventInfo = bannerEventInfo;
				}

				m_KillerList = bannerEventInfo.KillerMonsters;
				m_EpisodeList = bannerEventInfo.EpisodeMonsters;

				// A rest time of zero or less marks the period as over and keeps the
				// LEFT_COUNT_FORMAT wrapper off the time label.
				var ordealRestSec = QuestManager.GetOrdealRestSec(bannerEventInfo);
				if (ordealRestSec <= 0)
				{
					secondSpecialPriorityLabel = false;
					m_isPeriodOver = true;
				}
			}
			if( secondSpecialPriorityLabel )
			{
				// Wraps the text built above in the localized remaining-time format, with the
				// earlier label text as {0}.
				m_timeLabel.text = UIUtil.Format(UIManager.LocalizeKey("LEFT_COUNT_FORMAT"), m_timeLabel.text);
			}
			else
			{
				m_timeLabel.text = m_timeLabel.text;
			}
		}

		//	スキップボタンの有無
		m_canSkip = data != null && data.ContainsKey("CanSkip");
		if( m_canSkip )
		{
			// In skippable mode the popup cannot be closed by tapping outside or by the back
			// action, and the standard and skip groups swap visibility.
			this.CloseOnOutsideTouch = false;
			this.IsUseOnBack = false;
			foreach( var std in m_standardGroup )
			{
				std.SetActive(false);
			}
			foreach( var skip in m_skippableButton )
			{
				skip.SetActive(true);
			}
		}
		else
		{
			foreach( var std in m_standardGroup )
			{
				std.SetActive(true);
			}
			foreach( var skip in m_skippableButton )
			{
				skip.SetActive(false);
			}
		}

		if( m_stageData == null )
		{
			
			// Retries the stage table lookup for when the stage master branch above did not run,
			// in which case DungeonID is whatever it held before, zero on a fresh instance.
			m_stageData = MasterDataAssets.GetWorldStageMasterByDungeonID(DungeonID);
		}
		//	ボーグボタン
		if( StageWebViewManager.Instance.IsShowHintAtPublicity(this.DungeonID) )
		{
			m_borgHelpButton.SetActive(true);
		}
		else
		{
			m_borgHelpButton.SetActive(false);
		}



		//	受取チェック
		//	開催期間外か
		m_eventInfo = masterDataManager.Instance.getWorldEventInfo(DungeonID, false);
		if (m_eventInfo != null)
		{
			// An open event overrides the period-over result of the banner check above.
			if (m_eventInfo.IsOpenTime())
			{
				m_isPeriodOver = false;
			}
		}

		// The force-open, capture and close buttons start hidden; only the branch below turns them
		// on.
		m_forceOpenBtn.SetActive(false);
		m_captureBtn.SetActive(false);
		m_closeButton.SetActive(false);
		bool forceOpenedFlg = false;
		bool canForceOpenFlg = false;
		bool forceOpenCognitionFlg = false;
		// forceOpenedFlg reflects the event info's own state, and forceOpenCognitionFlg the
		// caller's "IsForceOpened" value. canForceOpenFlg starts from the quest manager's check
		// and is narrowed by the level check below.
		if( m_eventInfo != null && m_eventInfo.IsForceOpend )
		{
			forceOpenedFlg = true;
		}
		canForceOpenFlg = QuestManager.Instance.IsChallengeRare4EventStage();
		forceOpenCognitionFlg = this.m_isForceOpen;
		if (m_stageData != null)
		{
			// Force-open settings are looked up by the stage's rarity. A user level below their
			// playableUserLevel blocks force-open and fills the not-condition text with the needed
			// level: level 30 against 50 shows 50.
			var forceStageInfo = masterDataManager.Instance.forceStageInfo.GetItemTargetRare(7, m_stageData.Rare);
			if (forceStageInfo != null)
			{
				if (masterDataManager.Instance.userDataInfo.Lv < forceStageInfo.playableUserLevel)
				{
					canForceOpenFlg = false;
					m_notConditionText.GetComponent<UILabel>().text = UIUtil.Format(UIManager.LocalizeKey("POPUP_QUEST_PUBLICITY_BTN02"), forceStageInfo.playableUserLevel);
				}
			}
		}
		else
		{
			m_notConditionText.SetActive(false);
		}
		
		// The button choice runs when the event exists but is closed, or when the caller reports
		// force-opened while the event info does not. In other cases the challenge and
		// not-condition buttons are not touched here.
		if ((m_eventInfo != null && !m_eventInfo.IsOpenTime()) || (!forceOpenedFlg && forceOpenCognitionFlg))
		{
			// A stage that cannot be force-opened at all shows the cannot-force-open button
			// together with capture and close.
			if ( m_stageMaster != null && !QuestManager.Instance.IsCanForceOpenStage(m_stageMaster.WorldStageID) )
			{
				//開放できないイベントダンジョンの場合
				m_forceOpenBtn.SetActive(false);
				m_challengeBtn.SetActive(false);
				m_notConditionBtn.SetActive(false);
				m_captureBtn.SetActive(true);
				m_closeButton.SetActive(true);
				m_CannotForceOpenBtn.SetActive(true);
			}
			//強制開放可能なときは強制開放ボタンをアクティブ
			else if( canForceOpenFlg )
			{
				// Force-open is offered, so the campaign icon and the button variant are set up
				// straight away.
				m_forceOpenBtn.SetActive(true);
				m_challengeBtn.SetActive(false);
				m_notConditionBtn.SetActive(false);
				m_captureBtn.SetActive(true);
				m_closeButton.SetActive(true);
				m_CannotForceOpenBtn.SetActive(false);
				// 強制開放の割引対応
				SetForceOpenCampaign();
			}
			//強制開放リリース条件を満たしていない
			else
			{
				// The release conditions for force-open are unmet, so the not-condition button
				// shows instead of the force-open button.
				m_forceOpenBtn.SetActive(false);
				m_challengeBtn.SetActive(false);
				m_notConditionBtn.SetActive(true);
				m_captureBtn.SetActive(true);
				m_closeButton.SetActive(true);
				m_CannotForceOpenBtn.SetActive(false);
			}

			//アイテム入手ウィンドウのセットアップ
			Dictionary<string, object> param = new Dictionary<string, object>();
			// The item window is set up only when the stage master lookup has succeeded.
			if (m_stageData != null)
			{
				param.Add("stageType", m_stageData.Type);
				// The drop-item widget is loaded into m_itemGetContainer, layered by this window's
				// depth, and filled with drop data for DungeonID.
				var itemGetWindow = (WidgetItemGet)UIManager.LoadCommonWidget("WidgetItemGet", param, m_itemGetContainer.transform, true);
				itemGetWindow.SetDepthByUIWindow(this);
				itemGetWindow.LoadDropData(DungeonID, 0, true);
			}
			
		}

		// 再生成ナビ関連
		SetupRebirthButton();

		// Shows the repayment label only when the current event flags a force-open repayment.
		SetRepaymentCampaignLabel();

		// The time label's parent is hidden here, shown again only for an open event, and hidden
		// once more if the period is over.
		m_timeLabel.transform.parent.gameObject.SetActive(false);
		if( m_eventInfo != null && m_eventInfo.IsOpenTime() )
		{
			// For ranking stages with a stage row, rarity 3 or less gets a fixed infinity text and
			// m_ordealRestLabel is cleared so Update does not overwrite it. Higher rarities, and
			// open non-ranking events, hand the label to Update.
			if (m_stageMaster != null && m_stageMaster.RankingStatus == WorldStageMasterData.RANKING_STATUS.VALID)
			{
				m_stageData = MasterDataAssets.GetWorldStageMasterByDungeonID(DungeonID);
				if (m_stageData != null)
				{
					m_timeLabel.transform.parent.gameObject.SetActive(true);
					m_ordealRestLabel = m_timeLabel;
					//	レア度による設定
					if (m_stageData.Rare <= 3)
					{
						var tmpText = UIManager.LocalizeKey("LEFT_COUNT_FORMAT", "残り {0}");
						m_ordealRestLabel.text = string.Format(tmpText, UIManager.LocalizeKey("INFINITY_SYMBOL", "∞"));
						m_ordealRestLabel = null;
					}
				}
			}
			else
			{
				m_timeLabel.transform.parent.gameObject.SetActive(true);
				m_ordealRestLabel = m_timeLabel;
			}
			if (this.m_isPeriodOver)
			{
				m_timeLabel.transform.parent.gameObject.SetActive(false);
			}
		}

		//	トロフィー詳細ボタン
		if( masterDataManager.Instance.userCompletionData.CanShowTrophyInfo() )
		{
			// Trophy buttons appear only when the completion data allows it, and each trophy
			// texture gets the completion-monster category icon.
			foreach (var obj in m_trophyButton)
			{
				obj.SetActive(true);
			}

			foreach (var tex in m_trophyTexture)
			{
				UserItemData.SetItemTexture( (int)MasterDataTable.ITEM_CATEGORY.COMPLETION_MONSTER, tex);
			}
		}
		else
		{
			foreach (var obj in m_trophyButton)
			{
				obj.SetActive(false);
			}
		}
		
		// The difficulty layout must run before SetUpBanner, which places the swipe panel from the
		// background height and wrap position that SetupDifficultyButtons sets.
		SetupDifficultyButtons();

		SetUpBanner();

		// The result of this request lays the difficulty buttons out again through
		// CBStageInfoSuccess.
		StartCoroutine(AccessStageInfo());

		StageWebViewManager.Instance.CheckFirstPop(DungeonID, true);

		// Started by name; it shows the sub-boss notice a couple of frames later.
		StartCoroutine("OpenSubBossMonsterMessage");
	}

	/// <summary>
	/// Waits until no other request holds m_apiLock, then collects the stage id of every difficulty
	/// the event defines and requests stage info for them. With no event info, an empty stage id
	/// list is sent.
	/// </summary>
	private IEnumerator AccessStageInfo()
	{
		while (m_apiLock)
		{
			yield return new WaitForEndOfFrame();
		}

		m_apiLock = true;

        APIAccessParameter param = new APIAccessParameter();
        List<int> stageIdList = new List<int>();

		if (m_eventInfo != null)
		{
			WorldEventDifficultyInfo difInfo = null;
			// Enum.GetValues walks every DIFFICULTY value. Difficulties the event lacks return
			// null and are skipped, so an event with two difficulties sends two ids.
			foreach (WorldEventDifficultyInfo.DIFFICULTY dif in Enum.GetValues(typeof(WorldEventDifficultyInfo.DIFFICULTY)))
			{
				difInfo = m_eventInfo.GetDifficultyInfo((int)dif);
				if (difInfo != null)
				{
					stageIdList.Add(difInfo.WorldStageId);
				}
			}
		}
        param.m_parameterDictionary = new Dictionary<string, object>();
        param.m_parameterDictionary.Add("stageIdList", stageIdList);
		// On success CBStageInfoSuccess releases the lock. On error CBStageInfoError releases it
		// and starts this coroutine again.
		APIAgent.Instance.Access(APIAccessId.ID.WORLD_STAGE_INFO, this, "CBStageInfoSuccess" , "CBStageInfoError", param, false);
	}

	/// <summary>
	/// Each failure releases the lock and starts a new request with no retry limit, and that
	/// request holds the lock again while it is pending.
	/// </summary>
	private void CBStageInfoError()
	{
		m_apiLock = false;
		StartCoroutine(AccessStageInfo());
	}

	/// <summary>
	/// The buttons are rebuilt before the lock is released, so the lock is still held while they
	/// change.
	/// </summary>
	private void CBStageInfoSuccess()
	{
		//データの更新
		SetupStageInfo();
		m_apiLock = false;
	}
	/// <summary>
	/// Only lays out the difficulty buttons again from m_eventInfo.
	/// </summary>
	private void SetupStageInfo()
	{
		SetupDifficultyButtons();
	}
	#endregion
	
	private void SetRepaymentCampaignLabel()
	{
		// The label follows ForceOpenRepaymentFlg on the current event info and is hidden when
		// there is none.
		if (m_eventInfo != null && m_eventInfo.ForceOpenRepaymentFlg)
		{
			m_forceOpenRepaymentLabel.gameObject.SetActive(true);
		}
		else
		{
			m_forceOpenRepaymentLabel.gameObject.SetActive(false);
		}
	}

	/// <summary>
	/// 再誕生ナビボタン
	/// </summary>
	private void SetupRebirthButton()
	{
		// The button starts hidden. It appears only when the rebirth list option is on and the
		// navi list built from the event info is non-empty. Its NEW badge shows while the
		// EVO_NAVI_ORDEAL_CONFIRM_NEW preference is still 0.
		m_rebirthButton.SetActive(false);

		// Prefers the looked-up event info and falls back on the banner info.
		WorldEventInfo evoNaviEventInfo = m_eventInfo != null ? m_eventInfo : m_forceOpenEventInfo;

		if (masterDataManager.Instance.isUseRebirthListBtn)
		{
			if (evoNaviEventInfo != null)
			{
				m_rebirthNaviParameters = PopupEvolveNaviReverse.CreateNaviList(evoNaviEventInfo);
				if (m_rebirthNaviParameters != null && m_rebirthNaviParameters.Count > 0)
				{
					m_rebirthButton.SetActive(true);

					if (TeldevoPrefs.GetInt(TeldevoPrefs.GKEY.EVO_NAVI_ORDEAL_CONFIRM_NEW) == 0)
					{
						m_evoNaviButtonNewPop.SetActive(true);
					}
					else
					{
						m_evoNaviButtonNewPop.SetActive(false);
					}
				}
			}
			else
			{
				Debug.LogError("SetupRebirthButton() -> Event info NULL");
			}
		}
	}

	/// <summary>
	/// 再誕生ナビボタン　選択時
	/// </summary>
	public void OnClick_openRebirthNavi()
	{
		// The first click stores 1 in the preference, so the NEW badge stays off afterwards. It
		// then opens PopupEvolveNaviReverse with the navi list and the monster name from whichever
		// event info is present, or an empty name.
		if (m_rebirthNaviParameters != null && m_rebirthNaviParameters.Count > 0)
		{
			if (TeldevoPrefs.GetInt(TeldevoPrefs.GKEY.EVO_NAVI_ORDEAL_CONFIRM_NEW) == 0)
			{
				TeldevoPrefs.SetInt(TeldevoPrefs.GKEY.EVO_NAVI_ORDEAL_CONFIRM_NEW, 1);
				TeldevoPrefs.Save();
			}

			m_evoNaviButtonNewPop.SetActive(false);

			string monsterName = string.Empty;
			if (m_eventInfo != null)
			{
				monsterName = m_eventInfo.MonsterName;
			}
			else if(m_forceOpenEventInfo != null)
			{
				monsterName = m_forceOpenEventInfo.MonsterName;
			}

			Dictionary<string, object> data = new Dictionary<string, object>()
			{
				{ "paramList", m_rebirthNaviParameters },
				{ "MonsterName", monsterName }
			};

			UIManager.ShowModal("PopupEvolveNaviReverse", data);
		}
	}
	/// <summary>
	/// OpenSubBossMonsterMessage コルーチン
	/// </summary>
	private IEnumerator OpenSubBossMonsterMessage()
	{
		// Waits for two end-of-frame points so the notice opens after Initialize has returned,
		// then reads "monsterId" from m_data, defaulting to -1.
		yield return new WaitForEndOfFrame();
		yield return new WaitForEndOfFrame();

		//モンスターを発見したよ！
		int selectedMonsterId = UIUtil.GetData<int>(this.m_data, "monsterId", -1);
		// A positive id other than the stage boss triggers the sub-boss notice, naming that
		// monster and the stage. The default -1 and the boss's own id show nothing.
		if (selectedMonsterId > 0 && selectedMonsterId != m_stageMaster.bossMonsterID)
		{
			Dictionary<string, object> param = new Dictionary<string, object>();
			string messageText = UIManager.LocalizeKey("SUB_BOSS_MONSTER_NOTICE");
			messageText = UIUtil.Format(messageText, masterDataManager.Instance.getMonsterMasterData(selectedMonsterId).MonsterName, m_stageMaster.Name);

			param.Add("Title", UIManager.LocalizeTitleKey("SUB_BOSS_MONSTER_NOTICE"));
			param.Add("Message", messageText);
			UIManager.ShowModal("ModalMessage", param);

		}
	}

	/// <summary>
	/// Removes the banner-only event info this popup inserted, if any, records didSkip in the
	/// return data and hides. Hide does nothing while m_apiLock is set, so the window stays open if
	/// a request is pending.
	/// </summary>
	public void SkipBoss()
	{
		if (m_worldEventInfoBackup != null)
		{
			masterDataManager.Instance.worldQuestData.GetWorldEventInfoByMapType(WorldMap.MapType.WORLD).Remove(m_stageMaster.WorldStageID);
			m_worldEventInfoBackup = null;
		}

		this.AddToReturnData("didSkip", true);
		Hide();
	}

	public override void Hide ()
	{
		// Closing is refused while a request started by this window is pending.
		if (m_apiLock) return;
		
		base.Hide ();
	}

	public void OnClick_openBorgHelp()
	{
		// Opens the web hint for the stage; Initialize shows this button only when
		// IsShowHintAtPublicity allows it.
		StageWebViewManager.Instance.ShowHint(DungeonID);
	}
	//	討伐ヒントボタン
	public void OpenAdventHintPopup()
	{
		if( m_apiLock )
		{
			return;
		}

		// Passes the difficulty info for the event's current difficulty, or null when there is no
		// event info, along with the stage id and boss id.
		WorldEventDifficultyInfo eventDifficultyInfo = null;
		if (m_eventInfo != null)
		{
			eventDifficultyInfo = m_eventInfo.GetDifficultyInfo(m_eventInfo.GetDifficulty());
		}

		Dictionary<string, object> param = new Dictionary<string, object>();
		param.Add("stageId", DungeonID);
		param.Add("MonsterID",		m_stageMaster.bossMonsterID);
		param.Add("WorldEventDifficultyInfo", eventDifficultyInfo);

		UIManager.ShowModal("PopupAdventBossCapture", param);
	}
	
	//	トロフィー詳細ボタン
	public void OpenTrophyPopup()
	{
		if( m_apiLock )
		{
			return;
		}

		// Completion data for the boss is read locally first. When it is missing, the lock is
		// taken and the server is asked, and _OpenTrophyPopup reads the data again on success.
		var comp_data = masterDataManager.Instance.userCompletionData.GetMonsterData().GetMonsterItemData(m_stageMaster.bossMonsterID);

		//	イベントデータがなければサーバ取りに行く
		if ( comp_data == null)
		{
			m_apiLock = true;
			var param = new APIAccessParameter();
			param.m_nMonsterId = m_stageMaster.bossMonsterID;
			APIAgent.Instance.Access(APIAccessId.ID.SYSTEM_GET_USER_COMPLETION_MONSTER, this, "_OpenTrophyPopup", "GetTrophyDataError", param, false);	
			return;
		}
		//	ある場合はウィンドウだして終了～
		_OpenTrophyPopup();
	}
	/// <summary>
	/// A failed trophy request only releases the lock; no popup or message is shown.
	/// </summary>
	private void GetTrophyDataError()
	{
		m_apiLock = false;
	}
	/// <summary>
	/// Shared by the direct path and the request success callback, so it releases the lock first
	/// and reads the completion data again. If the data is still missing, a no-trophy message
	/// replaces the detail popup.
	/// </summary>
	private void _OpenTrophyPopup()
	{
		m_apiLock = false;
		
		var comp_data = masterDataManager.Instance.userCompletionData.GetMonsterData().GetMonsterItemData(m_stageMaster.bossMonsterID);
		if (comp_data != null)
		{
			var param = new Dictionary<string, object>();
			param.Add("MonsterId",	m_stageMaster.bossMonsterID);
			UIManager.ShowModal("PopupDivinePalaceOrdealDetail", param);
		}
		else
		{
			var param = new Dictionary<string, object>();
			param.Add("Title",			 UIManager.LocalizeTitleKey("DIVINE_PALACE_NO_TROPHY_EVENT"));
			param.Add("Message",         UIManager.LocalizeKey("DIVINE_PALACE_NO_TROPHY_EVENT"));
			UIManager.ShowModal("ModalMessage", param);
		}
	}
	
	public void OnMonsterBunner()
	{
		if (m_apiLock) return;
		// The monster information popup opens only for a positive boss id whose master data exists
		// and is released.
		if (m_stageMaster.bossMonsterID > 0)
		{
			var data = masterDataManager.Instance.getMonsterMasterData(m_stageMaster.bossMonsterID);

			if (data == null || !data.ReleaseFlg)
			{
				return;
			}

			var param = new Dictionary<string, object>();
			param.Add("MonsterId",		m_stageMaster.bossMonsterID);
			UIManager.ShowModal("ModalMonsterInformation", param);
		}
	}

	/// <summary>
	/// Opens the force-open confirmation for this stage with isTicket passed through. Whatever the
	/// confirmation returns, the campaign icon and button variant are rebuilt from the current
	/// campaign data.
	/// </summary>
	public void OnForceOpen(bool isTicket)
	{
		if (m_apiLock) return;

		var param = new Dictionary<string, object>();
		param.Add("StageMasterData", m_stageMaster);
		param.Add("IsTicket", isTicket);
		UIManager.ShowModal("PopupForceOpenSelectConfirm", param, (returnData) =>
		                    {
								// キャンペーンラベル変更処理（特殊挙動のため通常スコープ外で変更）
								SetForceOpenCampaign();
							}
		);
	}

	public void OnForceOpenByCrystal()
	{
		// Crystal button entry; passes false for IsTicket.
		OnForceOpen(false);
	}

	public void OnForceOpenByTicket()
	{
		// Ticket button entry; passes true for IsTicket.
		OnForceOpen(true);
	}

	#region update化された関数

	/// <summary>
	/// 更新
	/// </summary>
	void Update()
	{
		// Runs every frame; UpdateOrdealRestTime returns at once when there is no label or event.
		UpdateOrdealRestTime();
	}

	/// <summary>
	/// 開催期間表示の更新
	/// </summary>
	void UpdateOrdealRestTime()
	{
		// Returns when there is no label to write or no event info.
		if (m_ordealRestLabel == null || m_eventInfo == null)
		{
			return;
		}

		// A server-worded event that is not force-opened shows the special message once. Setting
		// m_lastDispTime to -1 marks it as shown, so later frames return at once.
		if (!m_eventInfo.IsForceOpend && m_eventInfo.RecommendType == WorldEventInfo.RECOMMEND_PRIORITY.TYPE_ONLY_SERVER_WORD
		    && !string.IsNullOrEmpty(m_eventInfo.SpecialPriorityMsg))
		{
			if (m_lastDispTime < 0)
			{
				return;
			}
			m_ordealRestLabel.text = m_eventInfo.SpecialPriorityMsg;
			m_lastDispTime = -1;
		}
		else
		{
			// A negative rest time leaves the label as it is, so the period-over branch below runs
			// only at exactly zero.
			var ordealRestSec = QuestManager.GetOrdealRestSec(m_eventInfo);
			if (ordealRestSec < 0)
			{
				return;
			}

			// Minutes set the update rate: 3725 seconds is about 62.08 minutes, and the label is
			// rewritten only when the whole minute changes from 62 to 61.
			float ordealRestTimeMin = ordealRestSec / 60.0f;
			
			if (ordealRestTimeMin > 1.0f && m_lastDispTime != (int)ordealRestTimeMin)
			{
				string infinityRestFormat = UIManager.LocalizeKey("LEFT_COUNT_FORMAT", "残り {0}");
				if (WorldEventInfo.IsInfinityPeriod(ordealRestSec))
				{
					infinityRestFormat = string.Format(infinityRestFormat, UIManager.LocalizeKey("INFINITY_SYMBOL", "∞"));
				}
				else
				{
					string timeRet = UIUtil.ConvertRemainingSecToString(ordealRestSec);
					infinityRestFormat = string.Format(infinityRestFormat, timeRet);
				}
				m_ordealRestLabel.text = infinityRestFormat;
				m_lastDispTime = (int)ordealRestTimeMin;
			}
			else if (ordealRestTimeMin <= 1.0f && ordealRestSec > 0 && m_lastDispTime != ordealRestSec)
			{
				// In the final minute the label is rewritten each time the second count changes.
				// That minute means 60 seconds or less; 61 seconds still falls in the minute
				// branch above as 1.
				string updateTimeFormat = UIManager.LocalizeKey("LEFT_COUNT_FORMAT", "残り {0}");
				updateTimeFormat = string.Format(updateTimeFormat, UIUtil.ConvertRemainingSecToString(ordealRestSec));
				m_ordealRestLabel.text = updateTimeFormat;
				m_lastDispTime = ordealRestSec;
			}
			else if (ordealRestSec <= 0 && m_lastDispTime != ordealRestSec)
			{
				// At zero the period-over text replaces the countdown, and the label is detached
				// so Update stops writing. m_isPeriodOver then blocks challenges in OnButtonPress.
				string strInfinity = UIManager.LocalizeKey("PERIOD_OVER_TEXT", "開催期間外");
				m_ordealRestLabel.text = strInfinity;
				m_lastDispTime = ordealRestSec;
				m_ordealRestLabel = null;
				m_isPeriodOver = true;
			}
		}
	}

	#endregion

	#region Spawv用

	/// <summary>
	/// ゲームステータスからのセットアップ
	/// </summary>
	private void SetupDifficultyButtons()
	{
		// Clear-status roots are hidden first, so only difficulties that have a status show one.
		for (int i = 0; i < m_clearStatusRoots.Length; i++)
		{
			m_clearStatusRoots[i].SetActive(false);
		}

        // There are three layouts. An open event uses its difficulty info, a tower category uses
        // tower stages, and otherwise every difficulty button is disabled and hidden.
        if (m_eventInfo != null && m_eventInfo.IsOpenTime() )
		{
			//ボタンを活性化する
			bool isNotFirstButton = false;
			int activeNum = 0;
			
			// ウィンドウ高さ調整
			var posY = new float[]{ +70.0f, -30.0f, -130.0f };	// ボタンの垂直基準位置

			// Button i shows difficulty i + 1. Present difficulties are packed top-down into the
			// posY slots in order, so with only difficulties 2 and 3 the second button moves to
			// +70 and the third to -30.
			for (int i = 0; i < m_difficultyButtons.Length; i++)
			{
				WorldEventDifficultyInfo eventDifficultyInfo = null;

				//イベントデータが取得できれば初期化処理を行う
				eventDifficultyInfo = m_eventInfo.GetDifficultyInfo(i + 1);
				if (eventDifficultyInfo != null)
				{

					// ボタン座標
					Vector3 pos = m_difficultyButtons[i].transform.localPosition;
					pos.y = posY[activeNum];
					m_difficultyButtons[i].transform.localPosition = pos;

					activeNum++;
					// The first present difficulty hides its drop bonus and centres its label
					// vertically when it has a drop bonus object; later ones show their drop
					// bonus.
					if (!isNotFirstButton)
					{
						//	入手経験値
						if (m_dropBonusList[i] != null)
						{
							m_dropBonusList[i].SetActive(false);
							Vector3 textPos = m_difficultyLabels[i].transform.localPosition;
							textPos.y = 0.0f;
							m_difficultyLabels[i].transform.localPosition = textPos;
						}
					}
					else
					{
						if (m_dropBonusList[i] != null)
						{
							m_dropBonusList[i].SetActive(true);
						}
					}
					isNotFirstButton = true;
					var stageID = eventDifficultyInfo.WorldStageId;
					// Sets the stamina or required items, then the life-cost badge from the solo
					// and multi challenge flags.
					SetConsumeDisp(i, stageID, eventDifficultyInfo.NeedStamina);//活力値表示
					SetConsumeLifeDisp(i, stageID, eventDifficultyInfo.NeedStamina, eventDifficultyInfo.HasSingleChallenged, eventDifficultyInfo.HasMultiChallenged);//命

					// 挑戦状態を表示
					if (eventDifficultyInfo.IsNew)
					{
						// Each button shows one status, taken in order of precedence: new, then
						// all clear, then clear.
						m_clearStatusRoots[i].SetActive(true);
						m_clearStatusRoots[i].transform.FindChild("new").gameObject.SetActive(true);
					}
					else if (eventDifficultyInfo.IsClear && eventDifficultyInfo.IsComplete)
					{
						m_clearStatusRoots[i].SetActive(true);
						m_clearStatusRoots[i].transform.FindChild("all_clear").gameObject.SetActive(true);
					}
					else if (eventDifficultyInfo.IsClear)
					{
						m_clearStatusRoots[i].SetActive(true);
						m_clearStatusRoots[i].transform.FindChild("clear").gameObject.SetActive(true);
					}
				}
				else
				{
					//取得できなければ無活性化
					m_staminaLabels[i].text = String.Empty;
					if (i == 2)//PHでDropUPアイコン表示非表示処理
					{
						m_dropBonus.SetActive(false);
					}
					// Missing difficulties get an empty stamina text and are tinted, made
					// untappable and hidden.
					DisableButton(m_difficultyButtons[i]);
				}
			}

			//	討伐シムエリア
			if( m_canSkip )
			{
				// The skip row counts as one more entry for the height. Every difficulty label
				// becomes the challenge text, and each visible button gets the emphasized sprite.
				activeNum++;
				for( int i=0, count = m_difficultyLabels.Length; i<count; ++i )
				{
					if( m_difficultyLabels[i] != null ){
						m_difficultyLabels[i].text = UIManager.LocalizeKey("MISSION_NOTICE_CHALLENGE");	//	挑戦
					}
				}
				for( int i=0; i<m_difficultyButtons.Length; ++i )
				{
					if( m_difficultyButtons[i] != null && m_difficultyButtons[i].activeSelf == true )
					{
						UIButton btn = m_difficultyButtons[i].GetComponent<UIButton>();
						if( btn != null ){
							btn.normalSprite = "Button_Square_Emphasize";
						}
					}
				}
			}
			//	ウィンドウサイズ調整
			switch (activeNum)
			{
				// Heights by entry count: one entry gives 735, two give 830, three or more give
				// 935, and zero is treated like one.
				case 0:	//	有効データ無し？
				case 1:
					m_backgroundSprite.height = 735;
					break;
				case 2:
					m_backgroundSprite.height = 830;
					break;
				case 3:	//	討伐含む
				default:
					m_backgroundSprite.height = 935;
					break;
			}
			// The content is shifted down by half the height lost: at 735 the shift is (935 - 735)
			// * 0.5 = 100 and m_wrap sits at y = -160; at 935 it sits at -60.
			var amariHeight = ( 935 - m_backgroundSprite.height ) * 0.5f;
			m_wrap.localPosition = -Vector3.up * ( amariHeight + 60 );	// コンテンツ基準位置補正
		}
		else if (m_towerMultipleStageCategoryId > 0)
		{
			// On the tower path, a missing stage disables and hides its button and a present one
			// shows its stamina and life cost. A locked stage is tinted and untappable but stays
			// visible.
			WorldTowerMultipleStages towers = masterDataManager.Instance.worldQuestData.towerMultipleStages;

			// ボタン有効化
			for (int i = 0; i < m_difficultyButtons.Length; i++)
			{
				WorldTowerMultipleStages.MulStage stage = towers.GetStage(m_towerMultipleStageCategoryId,
					(WorldEventDifficultyInfo.DIFFICULTY)(i + 1));
				if (stage == null)
				{
					m_staminaLabels[i].text = String.Empty;
					if (i == 2)
					{
						m_dropBonus.SetActive(false);
					}
					DisableButton(m_difficultyButtons[i]);
				}
				else
				{
					int stageId = stage.WorldStageId;
					WorldStageTable.WorldStageData stageData = MasterDataAssets.GetWorldStageMasterByDungeonID(stageId);
					SetConsumeDisp(i, stageId, stageData.NeedStamina);
					SetConsumeLifeDisp(i, stageId, stageData.NeedStamina, true, true);

					// ロック時は再設定
					if (stage.LockState == WorldTowerMultipleStages.LockStat.LOCKED)
					{
						DisableButton(m_difficultyButtons[i], true);
					}
				}
			}
		}
		else
		{
			// Reached with no open event and no tower category.
			foreach (GameObject o in m_difficultyButtons)
			{
				DisableButton(o);
			}
		}
	}
	/// <summary>
	/// 消費アイテム・活力値表示
	/// </summary>
	/// <param name="idx"></param>
	/// <param name="stageId"></param>
	/// <param name="needStamina"></param>
	private void SetConsumeDisp(int idx, int stageId, int needStamina)
	{
		// When the stage needs items, the item row replaces the life list. Otherwise the three
		// item rows are hidden and the stamina count is shown. The stamina label is not written in
		// the item case.
		int i = idx;
		List<WorldStageRequirementItem> list = QuestManager.Instance.GetNeedItemListForQuest(masterDataManager.Instance.worldQuestData.GetCurrentWorld(), stageId);
		
		if (list != null && list.Count > 0)
		{
			//指定のアイテムがあったら指定個数は非表示にして、アイテム入手表示
			SetItemList(m_difficultyButtons[i], list);
			if (m_lifeList[i] != null)
			{
				m_lifeList[i].SetActive(false);
			}
		}
		else
		{
			if (m_lifeList[i] != null)
			{
				m_lifeList[i].SetActive(true);
			}
			//指定のアイテムがなければ指定個数を表示して、アイテム入手を非表示
			m_difficultyButtons[i].transform.FindChild("ItemSingle").gameObject.SetActive(false);
			m_difficultyButtons[i].transform.FindChild("ItemDouble").gameObject.SetActive(false);
			m_difficultyButtons[i].transform.FindChild("ItemTriple").gameObject.SetActive(false);
			m_staminaLabels[i].text = needStamina.ToString();
		}
	}

	/// <summary>
	/// Shows the lower life cost for each play mode. Each mode starts at needStamina, drops to 0 if
	/// that mode was not yet challenged, and is capped at the DataAgent life cost. With needStamina
	/// 3, both modes challenged and both caps 1, both values are 1 and the SoloMulti text shows
	/// cost 1. The badge is hidden when both values still equal needStamina.
	/// </summary>
	private void SetConsumeLifeDisp(int idx, int stageId, int needStamina, bool singleChallenged, bool multiChallenged)
	{
		var i = idx;
		//	互いに許容数の大きいほうが使われる表記
		var needMulti = needStamina;
		var needTarget = needStamina;
		if( !singleChallenged )
		{
			needTarget = 0;
		}
		if( !multiChallenged )
		{
			needMulti = 0;
		}
		var soloUseCnt = DataAgent.Instance.GetConsumeLife(stageId, false, false);
		if( needTarget > soloUseCnt ){
			needTarget = soloUseCnt;
		}
		var multiUseCnt = DataAgent.Instance.GetConsumeLife(stageId, true, false);
		if( needMulti > multiUseCnt ){
			needMulti = multiUseCnt;
		}
		Transform tr = m_difficultyButtons[i].transform.FindChild("life_bomb_1");
		if (tr != null)
		{
			if (needMulti != needStamina || needTarget != needStamina )	// 初期値と同じかどうか
			{
				tr.gameObject.SetActive(true);
				// Equal values share one label; otherwise the label and cost of the smaller side
				// are shown.
				if( needMulti == needTarget )
				{
					tr.FindChild("SoloMulti_text_01").gameObject.SetActive(true);
					tr.FindChild("Solo_text_01").gameObject.SetActive(false);
					tr.FindChild("Multi_text_01").gameObject.SetActive(false);
					tr.FindChild("Cost_0").GetComponent<UILabel>().text = needTarget.ToString();
				}
				else if( needTarget < needMulti )
				{
					tr.FindChild("Solo_text_01").gameObject.SetActive(true);
					tr.FindChild("Multi_text_01").gameObject.SetActive(false);
					tr.FindChild("SoloMulti_text_01").gameObject.SetActive(false);
					tr.FindChild("Cost_0").GetComponent<UILabel>().text = needTarget.ToString();
				}
				else if( needTarget > needMulti ){
					tr.FindChild("Multi_text_01").gameObject.SetActive(true);
					tr.FindChild("Solo_text_01").gameObject.SetActive(false);
					tr.FindChild("SoloMulti_text_01").gameObject.SetActive(false);
					tr.FindChild("Cost_0").GetComponent<UILabel>().text = needMulti.ToString();
				}
			}
			else
			{
				tr.gameObject.SetActive(false);
			}
		}
	}
	/// <summary>
	/// 必要アイテム
	/// </summary>
	/// <param name="button">難易度ボタンオブジェクト</param>
	/// <param name="reqItemList">必要素材リスト</param>
	private void SetItemList(GameObject button, List<WorldStageRequirementItem> reqItemList)
	{
		// One to three required items pick the matching row; any other count returns without
		// changing the button.
		Transform item = null;
		switch (reqItemList.Count)
		{
			case 1:
				item = button.transform.FindChild("ItemSingle");
				button.transform.FindChild("ItemSingle").gameObject.SetActive(true);
				button.transform.FindChild("ItemDouble").gameObject.SetActive(false);
				button.transform.FindChild("ItemTriple").gameObject.SetActive(false);
				break;
			case 2:
				item = button.transform.FindChild("ItemDouble");
				button.transform.FindChild("ItemSingle").gameObject.SetActive(false);
				button.transform.FindChild("ItemDouble").gameObject.SetActive(true);
				button.transform.FindChild("ItemTriple").gameObject.SetActive(false);
				break;
			case 3:
				item = button.transform.FindChild("ItemTriple");
				button.transform.FindChild("ItemSingle").gameObject.SetActive(false);
				button.transform.FindChild("ItemDouble").gameObject.SetActive(false);
				button.transform.FindChild("ItemTriple").gameObject.SetActive(true);
				break;
			default:
				return;
		}

		for (int i = 0; i < reqItemList.Count; i++)
		{
			WorldStageRequirementItem reqItem = reqItemList[i];
			// Slot children are named with two-digit numbers, Item01 to Item03.
			Transform t = item.FindChild(string.Format("Item{0:D2}", i + 1));
			t.gameObject.SetActive(true);
			var possession = t.FindChild("Possession_E").gameObject.GetComponent<UILabel>();
			possession.text = reqItem.ReqNumString;
			GameObject item_icon		= t.FindChild("Item_texture").gameObject;
			GameObject mana_icon		= t.FindChild("mana_texture").gameObject;
			GameObject crystal_icon		= t.FindChild("crystal_texture").gameObject;

			// Mana-recovery and crystal costs use fixed icons; other categories load the item's
			// own texture.
			switch( reqItem.Category )
			{	// 魔力回復　
				case (int)MasterDataTable.ITEM_CATEGORY.HELD_RECOVER_ITEM:
					item_icon.SetActive(false);
					mana_icon.SetActive(true);
					crystal_icon.SetActive(false);
					break;
				case (int)MasterDataTable.ITEM_CATEGORY.HELD_CRYSTAL:
					item_icon.SetActive(false);
					mana_icon.SetActive(false);
					crystal_icon.SetActive(true);
					break;
				default:
					UserItemData.SetItemTexture(reqItem.ItemId, item_icon.GetComponent<UITexture>());
					item_icon.SetActive(true);
					mana_icon.SetActive(false);
					crystal_icon.SetActive(false);
					break;
			}
		}
	}
	#endregion

	// 右上の戻るボタン 共通処理
	public override void OnFinal()
	{
		// Only defers to UIWindow.
		base.OnFinal();
	}
	
	/// <summary>
	/// ボタン無効化
	/// </summary>
	/// <param name="o">GameObject</param>
	private void DisableButton(GameObject o, bool isDisp = false)
	{
		// Also removes the banner-only event info this popup inserted, so disabling any difficulty
		// button undoes that insertion. Every sprite under the button gets a fixed tint and its
		// BoxCollider is turned off. The button stays visible only when isDisp is true.
		if( m_worldEventInfoBackup != null )
		{
			masterDataManager.Instance.worldQuestData.GetWorldEventInfoByMapType(WorldMap.MapType.WORLD).Remove(m_stageMaster.WorldStageID);
			m_worldEventInfoBackup = null;
		}
		UISprite[] sprites = o.GetComponentsInChildren<UISprite>();
		foreach (UISprite s in sprites)
		{
			s.color = new Color(0.678f, 0.678f, 0.678f, 0.623f);
		}
		o.GetComponent<BoxCollider>().enabled = false;
		if (isDisp)
		{
			o.SetActive(true);
		}
		else
		{
			o.SetActive(false);
		}
	}

	/// <summary>
	/// 開始ボタン押下
	/// </summary>
	/// <param name="difficulty"></param>
	public void OnButtonPress(int difficulty)
	{

		// difficulty uses the same 1-based numbering as the buttons. A missing difficulty or tower
		// stage just hides the popup, and an ended period shows the start-closed message and keeps
		// the popup open. Otherwise the confirm window named by masterDataManager opens and this
		// popup hides.
		WorldEventDifficultyInfo eventDifficultyInfo = null;
		Debug.Log("difficulty === " + difficulty);
		if (m_eventInfo != null)
		{
			eventDifficultyInfo = m_eventInfo.GetDifficultyInfo(difficulty);
			if (eventDifficultyInfo == null)
			{
				Hide();
				return;
			}
			if (this.m_isPeriodOver)
			{
				var tmpText = UIManager.LocalizeKey("ERROR_WORLD_START_CLOSE");
				Dictionary<string, object> param = new Dictionary<string, object>();
				param.Add("Message", UIManager.LocalizeKey("ERROR_WORLD_START_CLOSE"));
				UIManager.ShowModal("ModalMessage", param);
				return;
			}
			Dictionary<string, object> param2 = new Dictionary<string, object>();
			param2.Add("Mode", "Event");
			// The confirm window gets the difficulty's own stage id rather than DungeonID, along
			// with the event's monster and force-open data.
			param2.Add("DungeonID", eventDifficultyInfo.WorldStageId);
			param2.Add("MonsterID", m_eventInfo.MonsterId1);
			param2.Add("WorldEventId", m_eventInfo.WorldEventId);
			param2.Add("Attribute", m_eventInfo.Attribute);
			param2.Add("MonsterName", m_eventInfo.MonsterName);
			param2.Add("WorldEventDifficultyInfo", eventDifficultyInfo);
			param2.Add("isForceOpened", this.m_isForceOpen);
			param2.Add("mapObject", UIUtil.GetData<MapObject>(this.m_data, "mapObject", null));
			// PopupConfirmWindowでのリクエストを抑制(すでにここでゲーム進捗同期リクエストが投げられている)
			param2.Add("withoutInfoRequest", true);
			UIManager.ShowModal(masterDataManager.Instance.confirmWindowName, param2);
			Hide();
		}
		else if (m_towerMultipleStageCategoryId > 0)
		{
			// 塔複合イベント
			WorldTowerMultipleStages towers	= masterDataManager.Instance.worldQuestData.towerMultipleStages;
			// Tower stages open the confirm window in Normal mode with the tower event info.
			WorldTowerMultipleStages.MulStage multiStage	= towers.GetStage( m_towerMultipleStageCategoryId, (WorldEventDifficultyInfo.DIFFICULTY)difficulty );
			if ( multiStage == null )
			{
				Hide();
				return;
			}
			Dictionary<string, object> data = new Dictionary<string, object>();
			data.Add( "Mode"				, "Normal" );
			data.Add( "DungeonID"			, multiStage.WorldStageId );
			data.Add( "WorldTowerEventInfo"	, masterDataManager.Instance.worldQuestData.towerEventInfo);
			data.Add( "isForceOpened"		, this.m_isForceOpen );
			UIManager.ShowModal(masterDataManager.Instance.confirmWindowName, data);
			Hide();
		}
	}
	
	/// <summary>
	/// Shows the free-campaign icon with the free count in the ORDEAL_RELEASE_DAYFREE text, then
	/// loads the icon texture.
	/// </summary>
	private void SetObjForceOpenFree()
	{
		int forceOpenFreeCount = masterDataManager.Instance.userEtcData.GetForceOpenFreeCampaignLimit();
		m_forceOpenCampaignIcon.SetActive(true);
		Transform freeIcon = m_forceOpenCampaignIcon.transform.FindChild("T_1dayfree");
        if (freeIcon != null)
        {
            freeIcon.gameObject.SetActive(true);

            UILabel sealLabel = freeIcon.GetComponent<UILabel>();

            if (sealLabel != null)
            {
                var templateText = UIManager.LocalizeKey("ORDEAL_RELEASE_DAYFREE");

                sealLabel.text = UIUtil.Format(templateText, forceOpenFreeCount.ToString());
            }
        }

        LoadForceOpenCampaignIcon();
	}

	/// <summary>
	/// Same as the free variant, but uses the ORDEAL_RELEASE_GUILDFREE text.
	/// </summary>
	private void SetObjForceOpenFreeGuild()
	{
		int forceOpenFreeCount = masterDataManager.Instance.userEtcData.GetForceOpenFreeCampaignLimit();
		m_forceOpenCampaignIcon.SetActive(true);
		Transform freeIcon = m_forceOpenCampaignIcon.transform.FindChild("T_1dayfree");
        if (freeIcon != null)
        {
            freeIcon.gameObject.SetActive(true);

            UILabel sealLabel = freeIcon.GetComponent<UILabel>();

            if (sealLabel != null)
            {
                var templateText = UIManager.LocalizeKey("ORDEAL_RELEASE_GUILDFREE");

                sealLabel.text = UIUtil.Format(templateText, forceOpenFreeCount.ToString());
            }
        }

        LoadForceOpenCampaignIcon();
	}

    /// <summary>
    /// Discount variant: a fixed discount text with no count, then the icon texture.
    /// </summary>
    private void SetObjForceOpenDiscount()
    {
        m_forceOpenCampaignIcon.SetActive(true);
        Transform freeIcon = m_forceOpenCampaignIcon.transform.FindChild("T_discount");
        if (freeIcon != null)
        {
            freeIcon.gameObject.SetActive(true);

            UILabel sealLabel = freeIcon.GetComponent<UILabel>();

            if (sealLabel != null)
            {
                sealLabel.text = UIManager.LocalizeKey("ORDEAL_RELEASE_DISCOUNT");
            }
        }

        LoadForceOpenCampaignIcon();
    }

	private void SetForceOpenButton()
	{
		// Needs both button variants assigned. While the repayment campaign is valid, the
		// repayment button shows the free count, or the refund text when the count is 0 or less.
		if (m_forceOpenDefault == null || m_forceOpenRepayment == null)
		{
			return;
		}

		// 返金対象キャンペーン開催中ならば返却ボタン表示
		if (masterDataManager.Instance.userEtcData.IsCampaignValid(CampaignListItem.CAMPAIGN_TYPE.STAGE_FORCE_OPEN_REPAYMENT))
		{
			m_forceOpenDefault.SetActive(false);
			m_forceOpenRepayment.SetActive(true);

			if (masterDataManager.Instance.userEtcData.GetForceOpenFreeCampaignCount() > 0)
			{
				var forceOpenCount = masterDataManager.Instance.userEtcData.GetForceOpenFreeCampaignCount();

				var templateText = UIManager.LocalizeKey("FORCE_OPEN_FREE_CONFIRM_COUNT");
				m_forceOpenRepaymentButtonLabel.text = UIUtil.Format(templateText, forceOpenCount.ToString() );
			}
			else
			{
				m_forceOpenRepaymentButtonLabel.text = UIManager.LocalizeKey("ORDEAL_RELEASE_REFUND");
			}
		}
		else
		{
			m_forceOpenDefault.SetActive(true);
			m_forceOpenRepayment.SetActive(false);
		}
	}

	private void SetForceOpenCampaign()
	{
		// Sets the button variant first, then the icon. Campaigns are checked in order of
		// priority: free, guild free, then discount. Each needs the force-open settings for the
		// stage's rarity and a non-negative campaign price. If none applies, the icon is hidden
		// and the repayment label and its "bg" child move to x = 0.
		SetForceOpenButton();

		if (m_stageData == null || m_forceOpenCampaignIcon == null)
		{
			return;
		}
		var forceStageInfo = masterDataManager.Instance.forceStageInfo.GetItemTargetRare(7, m_stageData.Rare);
		//無料の場合に最優先
		if (forceStageInfo != null 
            && masterDataManager.Instance.userEtcData.GetForceOpenFreeCampaignCount() > 0 
            && masterDataManager.Instance.userEtcData.GetPriceForceOpenCampaign(CampaignListItem.CAMPAIGN_TYPE.STAGE_FORCE_OPEN_FREE, forceStageInfo.assetOverwriteKey) >= 0)
		{
			SetObjForceOpenFree();
		}
		//ギルド内無料の場合に次者優先
		else if (forceStageInfo != null 
		         && masterDataManager.Instance.userEtcData.GetForceOpenFreeCampaignCount() > 0 
		         && masterDataManager.Instance.userEtcData.GetPriceForceOpenCampaign(CampaignListItem.CAMPAIGN_TYPE.STAGE_FORCE_OPEN_GUILD, forceStageInfo.assetOverwriteKey) >= 0)
		{
			SetObjForceOpenFreeGuild();
		}
		//割引が開催していれば次に優先
		else if (forceStageInfo != null 
		         && masterDataManager.Instance.userEtcData.IsCampaignValid(CampaignListItem.CAMPAIGN_TYPE.STAGE_FORCE_OPEN_DISCOUNT) 
		         && masterDataManager.Instance.userEtcData.GetPriceForceOpenCampaign(CampaignListItem.CAMPAIGN_TYPE.STAGE_FORCE_OPEN_DISCOUNT, forceStageInfo.assetOverwriteKey) >= 0)
		{
			SetObjForceOpenDiscount();
		}
		else
		{
			m_forceOpenCampaignIcon.SetActive(false);
			if (m_forceOpenRepaymentButtonLabel)
			{
				m_forceOpenRepaymentButtonLabel.transform.localPosition = new Vector3( 0.0f, m_forceOpenRepaymentButtonLabel.transform.localPosition.y );
				Transform icon = m_forceOpenRepaymentButtonLabel.transform.FindChild("bg");
				if (icon)
				{
					icon.transform.localPosition = new Vector3( 0.0f, icon.transform.localPosition.y );
				}
			}
		}
	}
	
	private void LoadForceOpenCampaignIcon()
	{
		// Loads the shared ForceOpenIcon texture when the icon object has a UITexture.
		UITexture iconTex = m_forceOpenCampaignIcon.GetComponent<UITexture>();
		if (iconTex != null)
		{
			AssetManager.SetGeneralIcon("ForceOpenIcon", iconTex);
		}
	}

	#region For Banner

	/// <summary>
	/// Candidates are the owned monster of each category or, if none is owned, the category's
	/// max-step master monster; one is picked at random. Random.Range with int bounds excludes the
	/// maximum, so three candidates give index 0, 1 or 2. The result is -1 when the list is empty
	/// or yields nothing.
	/// </summary>
	private void	SetKillerMonsterId()
	{
		if( m_KillerList == null || m_KillerList.Length == 0 )
		{
			m_viewKillMonsterId = -1;
			return;
		}
		
		var killIDList = new List<int>();
		
		for (var i=0; i<m_KillerList.Length; ++i)
		{
			var tMonster = masterDataManager.Instance.userMonster.getMonsterByCategory(m_KillerList[i]);
			if (tMonster != null) {
				killIDList.Add(tMonster.MonsterId);
			}
			else {
				var data = masterDataManager.Instance.getMaxStepMonsterMasterData(m_KillerList[i], true);
				if( data != null )
				{
					killIDList.Add(data.MonsterId);
				}
			}
		}
		
		m_viewKillMonsterId = -1;
		if (killIDList.Count == 0) {
			return;
		}
		m_viewKillMonsterId = killIDList[UnityEngine.Random.Range(0, killIDList.Count)];
	}
	/// <summary>
	/// Same selection as SetKillerMonsterId, over the episode list.
	/// </summary>
	private void	SetEpisodeMonsterId()
	{
		if( m_EpisodeList == null || m_EpisodeList.Length == 0 )
		{
			m_viewEpisodeMonsterId = -1;
			return;
		}
		
		var epiIDList = new List<int>();
		
		for (var i=0; i<m_EpisodeList.Length; ++i)
		{
			var tMonster = masterDataManager.Instance.userMonster.getMonsterByCategory(m_EpisodeList[i]);
			if (tMonster != null) {
				epiIDList.Add(tMonster.MonsterId);
			}
			else {
				var data = masterDataManager.Instance.getMaxStepMonsterMasterData(m_EpisodeList[i], true);
				if( data != null )
				{
					epiIDList.Add(data.MonsterId);
				}
			}
		}
		
		m_viewEpisodeMonsterId = -1;
		if (epiIDList.Count == 0) {
			return;
		}
		m_viewEpisodeMonsterId = epiIDList[UnityEngine.Random.Range(0, epiIDList.Count)];
	}
	

	/// <summary>
	/// Banners are added in a fixed order that becomes the rotation order: break battle, killer,
	/// episode, invite, comeback, guild. If none of these is added, the swipe panel is hidden and
	/// the treasure banner is skipped even when valid.
	/// </summary>
	private void	SetUpBanner()
	{
		if ( m_swipeRotation == null ){
			return;
		}

		//	まず表示用の情報を作る
		m_ShowBannerTypeList	= new List<RotationBannerType>();
		m_ShowBannerTexList		= new List<Texture>();

		SetKillerMonsterId();
		SetEpisodeMonsterId();

		//	バトルブレイクが追加された場合は表示ステージ情報になく、武具表示が継続されるので登録されているステージであった場合に表示
		if (m_stageData != null) {
			// Break-battle banners appear for stages whose multiplay type includes either
			// break-battle type.
			if (QuestManager.Instance.CheckMultiPlayBattleType(m_stageData.MultiplayType, WorldStageMasterData.MULTIPLAY_BATTLE_TYPE.BREAK_BATTLE)
			    || QuestManager.Instance.CheckMultiPlayBattleType(m_stageData.MultiplayType, WorldStageMasterData.MULTIPLAY_BATTLE_TYPE.NORMAL_BREAK)) {
				m_ShowBannerTypeList.Add(RotationBannerType.BREAK_BATTLE);
				m_ShowBannerTexList.Add(AssetManager.GetEventBannerTexture("Bnr_QuestEvent_011"));
			}
		}

		if( m_viewKillMonsterId > 0 )
		{
			m_ShowBannerTypeList.Add(RotationBannerType.KILLER_MONSTER);
			m_ShowBannerTexList.Add(AssetManager.GetEventBannerTexture("Bnr_QuestEvent_007"));
		}

		if( m_viewEpisodeMonsterId > 0 )
		{
			m_ShowBannerTypeList.Add(RotationBannerType.EPISODE_MONSTER);
			m_ShowBannerTexList.Add(AssetManager.GetEventBannerTexture("Bnr_QuestEvent_006"));
		}
		if ( masterDataManager.Instance.userEtcData.IsChgInviteBnr ){
			m_ShowBannerTypeList.Add(RotationBannerType.INVITE);
			m_ShowBannerTexList.Add(AssetManager.GetEventBannerTexture("Bnr_QuestEvent_008"));
		}
		if ( masterDataManager.Instance.userEtcData.IsDisplayComeBackBnr ){
			m_ShowBannerTypeList.Add(RotationBannerType.COMEBACK);
			m_ShowBannerTexList.Add(AssetManager.GetEventBannerTexture("Bnr_QuestEvent_009"));
		}
		if( Singleton<GuildManager>.Instance.IsEnableGuild(false) )
		{
			m_ShowBannerTypeList.Add(RotationBannerType.GUILD);
			m_ShowBannerTexList.Add(AssetManager.GetEventBannerTexture("Bnr_QuestEvent_002"));
		}

		if( m_ShowBannerTexList.Count == 0 )
		{
			// バナーなし
			UIUtil.SetActive(this.m_swipePanel.gameObject, false);
			return ;
		}

		// トレジャーイベント
		TreasureEventInfo	treasureInfo = masterDataManager.Instance.worldQuestData.GetTreasureEvent();
		if( treasureInfo != null && treasureInfo.IsValid && treasureInfo.ConfirmBannerId > 0 ){
			m_ShowBannerTypeList.Add(RotationBannerType.TREASURE);
			string tmpSlideBanner	= UIUtil.Format( SLIDE_BANNER_EVENT,	treasureInfo.ConfirmBannerId.ToString("D3") );
			m_ShowBannerTexList.Add( AssetManager.GetEventBannerTexture( tmpSlideBanner ) );
		}

		Vector3 temporary	= m_swipePanel.transform.localPosition;
		// With height 935, wrap y -60 and a rotation y of 0, the panel y is (-467.5 + 84) - (-60)
		// = -323.5.
		temporary.y			= ( -m_backgroundSprite.height * 0.5f + 84 ) - (m_wrap.localPosition.y + this.m_swipeRotation.transform.localPosition.y);
		this.m_swipePanel.transform.localPosition = temporary;

		// Puts the panel one depth above its parent, then gives the rotation the banner count and
		// EventSwipeUpdate before initializing it.
		SetPanelDepthByParent( this.m_swipePanel, 1 );
		m_swipeRotation.SetDataTotal(m_ShowBannerTypeList.Count);
		m_swipeRotation.SetUpdateFunction(EventSwipeUpdate);
		m_swipeRotation.Initialize();
	}

	#endregion
	#region For Banner：バナー状態更新

	/// <summary>
	/// スワイプ時更新
	/// </summary>
	/// <param name="index"></param>
	/// <param name="gObj"></param>
	private void EventSwipeUpdate(int index, GameObject gObj, int centerIndex)
	{
		// Called by SwipeRotation to fill a banner object; out-of-range indexes do nothing. The
		// monster icon shows only on killer or episode banners with a positive chosen id, and the
		// info icon only on episode banners. The NEW balloon shows while its preference is still
		// 0.
		if (index >= 0 && index < m_ShowBannerTypeList.Count)
		{
			//	Textureの貼り付け
			UIUtil.UITexture_SetTexture(gObj, m_ShowBannerTexList[index]);

			GameObject		monsterObj	= gObj.transform.FindChild("Monster").gameObject;
			GameObject		infoIcon	= gObj.transform.FindChild("InfoIcon").gameObject;

			RotationBannerType bannerType = m_ShowBannerTypeList[index];
			bool isShowMonsterIcon = (m_viewKillMonsterId  > 0 || m_viewEpisodeMonsterId  > 0);
			isShowMonsterIcon &= (bannerType == RotationBannerType.KILLER_MONSTER || bannerType == RotationBannerType.EPISODE_MONSTER);
			//	相性情報
			if( isShowMonsterIcon )
			{
				UITexture monsterIconTexture = monsterObj.transform.FindChild("MonsterIconTexture").GetComponent<UITexture>();
				
				if( bannerType == RotationBannerType.KILLER_MONSTER )
				{
					if( m_viewKillMonsterId > 0 )
					{
						MonsterManager.SetMonsterIconTexture(m_viewKillMonsterId, monsterIconTexture, 0);
					}
					
				}
				else if( bannerType == RotationBannerType.EPISODE_MONSTER )
				{
					if( m_viewEpisodeMonsterId > 0 )
					{
						MonsterManager.SetMonsterIconTexture(m_viewEpisodeMonsterId, monsterIconTexture, 0);
					}
				}
			}
			bool isShowInfoIcon = isShowMonsterIcon && bannerType == RotationBannerType.EPISODE_MONSTER;
			UIUtil.SetActive(monsterObj, isShowMonsterIcon);
			UIUtil.SetActive(infoIcon, isShowInfoIcon);
			
			if( bannerType == RotationBannerType.KILLER_MONSTER )
			{
				UIUtil.SetActive( gObj.transform.FindChild("Balloon").gameObject, TeldevoPrefs.GetInt(TeldevoPrefs.GKEY.KILLER_BANNER_NEW) == 0 );
			}
			else if( bannerType == RotationBannerType.EPISODE_MONSTER )
			{
				UIUtil.SetActive( gObj.transform.FindChild("Balloon").gameObject, TeldevoPrefs.GetInt(TeldevoPrefs.GKEY.EPISODE_BANNER_NEW) == 0 );
			}
		}
	}
	
	/// <summary>
	/// バナータップ
	/// </summary>
	public void OnTapBanner()
	{
		// The data index under the rotation picks the action. Killer, invite and comeback banners
		// turn swiping off until their modal closes, and the break-battle help's close callback
		// also turns it back on.
		if (m_swipeRotation == null)
		{
			return;
		}

		int index = m_swipeRotation.GetCurrentDataIndex();
		
		if (index >= 0 && index < m_ShowBannerTypeList.Count)
		{
			Dictionary<string, object> data = new Dictionary<string, object>();
			List<Dictionary<string, object>> param = null;

			switch (m_ShowBannerTypeList[index])
			{
				//	ギルド
				case RotationBannerType.GUILD:
					data.Add("route", PopupBrotherHint.BeforeRoute.Other);
					UIManager.ShowModal("PopupGuildHint", data);
					break;

				//	キラー
				case RotationBannerType.KILLER_MONSTER:
					param = GetKillerParams();
					
					if (param != null)
					{
						m_swipeRotation.SetEnabled(false);
						
						Dictionary<string, object> sendData = new Dictionary<string, object>();
						sendData.Add("KillerParams", param);
						sendData.Add("Banner", AssetManager.GetEventBannerTexture("bnr_seasonal_list_event_002"));
						sendData.Add("IsDisplayHelpButton", true);
						sendData.Add("IsNotArenaBonusMonster", true);
						sendData.Add("IsKillerMonster", true);
						
						UIManager.ShowModal("PopupSeasonalList", sendData, (retData) =>
						                    {
												m_swipeRotation.SetEnabled(true);
											});
					}
					break;

				//	書簡
				case RotationBannerType.EPISODE_MONSTER:
					param = GetEpisodeParams();
					
					if (param != null)
					{
						// The setup callback titles the list, shows the episode tutorial on the
						// first tap, and sets both buttons. The left action closes the list and
						// the right one goes to gacha.
						ModalSimpleMonsterList.SimpleListCallBack setUp = (ModalSimpleMonsterList _modal) =>
						{
							_modal.TitleStr   = UIManager.LocalizeKey("SIMPLE_MONSTER_LIST_TITLE_EX01");
							_modal.SubDesc	  = UIManager.LocalizeKey("SIMPLE_MONSTER_LIST_MESSAGE_EX");
							
							//	初回タップ判定
							if (TeldevoPrefs.GetInt(TeldevoPrefs.GKEY.EPISODE_BANNER_NEW) == 0)
							{
								OnTapEpisodeHint(_modal);
							}
							
							//	ボタンセットアップ
							SetUpMonsterListButton(_modal);
						};
						
						data.Add("widgetName", "WidgetSynergyMonster");
						data.Add("paramList",  param);
						data.Add("listType",   ModalSimpleMonsterList.LIST_TYPE.SET_DATA);
						data.Add("setUp",      setUp);
						data.Add("hintAction", new ModalSimpleMonsterList.SimpleListCallBack(OnTapEpisodeHint));
						data.Add("rightAction",new ModalSimpleMonsterList.SimpleListCallBack(GoToGacha));
						data.Add("leftAction", new ModalSimpleMonsterList.SimpleListCallBack((_modal) =>
						                                                                     {
							_modal.Hide();
						}));
						
						UIManager.ShowModal("ModalSimpleMonsterList", data);
					}
					break;
				
				//	招待
				case RotationBannerType.INVITE:
					if ( masterDataManager.Instance.isFriendInviteAvailable() )
					{
						m_swipeRotation.SetEnabled(false);
						
						UIManager.ShowModal("PopupInvite", null, (retData) =>
			                    {
							m_swipeRotation.SetEnabled(true);
						});
					}
					break;
				
				//	カムバック
				case RotationBannerType.COMEBACK:
					Dictionary<string, object> sendData1 = new Dictionary<string, object>();
					sendData1.Add("type", 2);
					sendData1.Add("comebackInvite", true);
					m_swipeRotation.SetEnabled(false);
					
					UIManager.ShowModal("PopupInvite", sendData1, (retData) =>
			                    {
						m_swipeRotation.SetEnabled(true);
					});
					break;
					
				//	BB
				case RotationBannerType.BREAK_BATTLE:
				{
					var tmpWebData	= new Dictionary<string, object>();	//	使わないかもしれないデータ
					tmpWebData.Add("url", APIAgent.Instance.GetUrl( APIAgent.URL.URL_BREAK_BATTLE_HELP ));
					tmpWebData.Add("movieUrl",	masterDataManager.Instance.breakBattleMovieUrl );  // ムービーURL
					tmpWebData.Add("title",		UIManager.LocalizeKey("BREAK_BATTLE_HELP_TITLE") );

					UIManager.ShowModal("PopupWebHintMovie", tmpWebData, delegate(Dictionary<string, object> retData)
		            {
			            m_swipeRotation.SetEnabled(true);
			        });
				}
				break;
				case RotationBannerType.TREASURE:
				{
					var tmpData	= new Dictionary<string, object>();
					TreasureEventInfo treasureInfo	= masterDataManager.Instance.worldQuestData.GetTreasureEvent();
					// Treasure banners open the information window only when the event has a
					// positive informationId.
					if( treasureInfo != null && treasureInfo.informationId > 0 )
					{
						UIUtil.OpenInformationWindow(treasureInfo.informationId, tmpData);
					}
				}
				break;
			}
		}
	}

	/// <summary>
	/// モンスターリストボタンセットアップ共通
	/// </summary>
	private void SetUpMonsterListButton(ModalSimpleMonsterList _modal)
	{
		// A null modal is ignored; otherwise the left button gets the battle-menu text and the
		// right button gets the gacha text with the emphasized sprite.
		if (_modal == null)
		{
			return;
		}
		
		//	バトルメニューに
		_modal.SetUpButton(ModalSimpleMonsterList.BUTTON.DOUBLE_LEFT,   UIManager.LocalizeKey("BATTLEMENU_BUTTON1"), true, false, "Button_Square_Normal");
		
		//	召喚へ
		_modal.SetUpButton(ModalSimpleMonsterList.BUTTON.DOUBLE_RIGHT,  UIManager.LocalizeKey("EVOLVE_INFO_BUTTON_GACHA"), true, false, "Button_Square_Emphasize");
	}
	
	//	キラー情報取得
	private List<Dictionary<string, object>> GetKillerParams()
	{
		// Builds one entry per killer category that resolves to master data and drops unresolved
		// ones. Owned monsters add isHaving, exUnlock and isArousal from their first secret
		// ability. Returns null when there is no list.
		var idList = m_KillerList;
		
		if (idList == null)
		{
			return null;
		}
		
		var _params = new List<Dictionary<string, object>>();
		
		for (var i=0; i<idList.Length; ++i)
		{
			var getMonster = masterDataManager.Instance.userMonster.getMonsterByCategory(idList[i]);
			
			monsterMasterData masterData = null;
			
			var param = new Dictionary<string, object>();
			
			if (getMonster != null) {
				
				param.Add("isHaving", true);
				
				masterData = masterDataManager.Instance.getMonsterMasterData(getMonster.MonsterId);
				
				param.Add("isArousal", MonsterManager.IsAbilityUnlocked(getMonster, masterData.SecretAbilityId1));
				
				param.Add("exUnlock", getMonster.ExUnlock);
			}
			else {
				masterData = masterDataManager.Instance.getMaxStepMonsterMasterData(idList[i], true);
			}
			
			if (masterData == null) {
				continue;
			}
			
			param.Add("useMI", true);
			param.Add("monsterId", masterData.MonsterId);
			param.Add("monsterMasterData", masterData);
			
			_params.Add(param);
		}
		
		return _params;
		
	}
	
	//	エピソード情報取得
	private List<Dictionary<string, object>> GetEpisodeParams()
	{
		// Works like GetKillerParams but also sets grayOut, which greys owned monsters without an
		// ex ability and every unowned one. Unowned monsters also get isMonsterGrayOut.
		var idList = m_EpisodeList;
		
		if (idList == null)
		{
			return null;
		}
		
		var _params = new List<Dictionary<string, object>>();
		
		for (var i=0; i<idList.Length; ++i)
		{
			var getMonster = masterDataManager.Instance.userMonster.getMonsterByCategory(idList[i]);
			
			monsterMasterData masterData = null;
			
			var param = new Dictionary<string, object>();
			
			if (getMonster != null) {
				
				param.Add("isHaving", true);
				
				masterData = masterDataManager.Instance.getMonsterMasterData(getMonster.MonsterId);
				
				param.Add("isArousal", MonsterManager.IsAbilityUnlocked(getMonster, masterData.SecretAbilityId1));
				
				param.Add("grayOut", getMonster.ExAbilityId > 0 ? false : true);
				
				param.Add("exUnlock", getMonster.ExUnlock);
			}
			else {
				masterData = masterDataManager.Instance.getMaxStepMonsterMasterData(idList[i], true);
				
				param.Add("isMonsterGrayOut", true);
				param.Add("grayOut", true);
			}
			
			if (masterData == null) {
				continue;
			}
			
			param.Add("useMI", true);
			param.Add("showAbi", true);
			
			param.Add("monsterId", masterData.MonsterId);
			
			_params.Add(param);
		}
		
		return _params;
		
	}
	
	//	ガチャ画面へ
	private void GoToGacha(ModalSimpleMonsterList _modal)
	{
		// Closes the list, if one was given, then switches to ScreenGachaTop.
		if (_modal != null) {
			_modal.Hide();
		}
		UIManager.ChangeScreen("ScreenGachaTop");
	}
	
	/// <summary>
	/// エピソード用チュートリアル
	/// </summary>
	/// <param name="_modal"></param>
	private void OnTapEpisodeHint(ModalSimpleMonsterList _modal)
	{
		// Opens the slide help and, when it closes, stores 1 in EPISODE_BANNER_NEW. That turns off
		// the episode balloon and the automatic tutorial on later list openings.
		if (_modal == null) {
			return;
		}

		Dictionary<string, object> data = new Dictionary<string, object>();
		data.Add("ParamList", SubTutoEpisodeParam);

		UIManager.ShowModal("PopupSlideHelp", data, (returnData) => {
			if (TeldevoPrefs.GetInt(TeldevoPrefs.GKEY.EPISODE_BANNER_NEW) == 0) {
				TeldevoPrefs.SetInt(TeldevoPrefs.GKEY.EPISODE_BANNER_NEW, 1);
				TeldevoPrefs.Save();
			}
		});
	}
	
	/// <summary>
	/// エピソード用チュートリアルデータ
	/// </summary>
	private static List<Dictionary<string, object>> SubTutoEpisodeParam {
		// Builds a new two-slide list with localized titles and descriptions on every read.
		get {
			var _params = new List<Dictionary<string, object>>();
			
			_params.Add( new Dictionary<string, object>() {
				{"WidgetName",   "WidgetTipsSlide"},
				{"Title",        UIManager.LocalizeTitleKey("SEASONAL_TUTORIAL_03")},
				{"Description",  UIManager.LocalizeKey("SEASONAL_TUTORIAL_03")},
				{"ImageFileName", "Tutorial_seasonal_03"}
			});
			
			_params.Add( new Dictionary<string, object>() {
				{"WidgetName",   "WidgetTipsSlide"},
				{"Title",        UIManager.LocalizeTitleKey("SEASONAL_TUTORIAL_04")},
				{"Description",  UIManager.LocalizeKey("SEASONAL_TUTORIAL_04")},
				{"ImageFileName", "Tutorial_seasonal_04"}
			});
			
			return _params;
		}
	}
	#endregion
}
