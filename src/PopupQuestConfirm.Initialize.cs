/*
 * Prepares the quest confirmation popup before it is shown, in one of two passes. When Initialize
 * gets null data it does a preload pass: it sets the drop-rate labels, creates the party and
 * item-get widgets, caches child references and banner textures, and returns. Given data, it does
 * a full pass: it reads stage, event, tower and tutorial state, wires the party widget callbacks,
 * builds the info or event board and finally starts LoadAfterAnimation. Those callbacks store
 * m_currentPartyIndex before calling SetupEntryLimitButton, which reads it. clear resets the
 * per-display state, and EventSwipeUpdate fills the rotating banner slots from the textures cached
 * here.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public partial class PopupQuestConfirm : UIWindow {

    /// <summary>
    /// Every later step depends on m_isPreloadInit: with it true the method stops after the preload
    /// block, so everything after that block runs only when data was passed in.
    /// </summary>
    public override void Initialize( Dictionary<string, object> data, System.Action<Dictionary<string, object>> cb) {
        // Read data
        base.Initialize(data , cb);

        // プリロード時は表示待ちの為、値は空のはず
        m_isPreloadInit = (null == data);


        // ドロップ補正倍率を事前表示文字列に反映.
        m_multiDropRate    = masterDataManager.Instance.CONFIRM_MULTI_BTN_RATE_TOP;
        // These two master values are read again in the full pass below, which rewrites the same
        // labels except m_dropBoostLabel2 and the multi label's color.
        m_boosterMultiRate = masterDataManager.Instance.DROP_BOOSTER_MULTIPLIER;

        m_dropBoostLabel.text     = string.Format(UIManager.LocalizeKey("QUESTCONFIRM_TEXT1"), m_boosterMultiRate);
        m_dropBoostLabel2.text    = string.Format(UIManager.LocalizeKey("QUESTCONFIRM_TEXT1"), m_boosterMultiRate);
        m_soloPlayDrop.text = string.Format(UIManager.LocalizeKey("QUESTCONFIRM_TEXT2"), m_boosterMultiRate);
        // A positive multi rate formats the rate into the label and turns it white; zero or a
        // negative value shows the default localized text and leaves the color as it was.
        if (0 < m_multiDropRate) {
            m_multiPlayDrop.text = string.Format(UIManager.LocalizeKey("QUESTCONFIRM_TEXT2"), m_multiDropRate);
            m_multiPlayDrop.color = Color.white;
        }else {
            m_multiPlayDrop.text = UIManager.LocalizeKey("QUESTCONFIRM_MULTI_BTN_RATE_DEFAULT");
        }
        m_transTutorial = false;
        m_isTryStartMultiPlayStarted = false;


        m_soloBtnEff  = BUTTON_EFFECT_TYPE.NONE;
        m_multiBtnEff = BUTTON_EFFECT_TYPE.NONE;

        this.DungeonID = UIUtil.GetData<int>(data, "DungeonID", 1);
        // Mode is kept local; it is compared with "Normal" further down to choose between
        // BuildInfoBoard and BuildEventBoard.
        string Mode = UIUtil.GetData<string>(data, "Mode", "Normal");
        m_worldEventId = UIUtil.GetData<int>( data, "WorldEventId", 0 );
        m_isTutorial   = UIUtil.GetData<bool>( data, "IsTutorial", false );
        // Difficulty and tower info may stay null; m_difficultyInfo is null-checked before the
        // first-quest flags are set.
        m_difficultyInfo = UIUtil.GetData<WorldEventDifficultyInfo>( data, "WorldEventDifficultyInfo", null );
        m_towerEventInfo = UIUtil.GetData<WorldTowerEventInfo>(data, "WorldTowerEventInfo", null);
        m_mapObject = UIUtil.GetData<MapObject>(data, "mapObject", null);
        m_gameObject       = this.gameObject;
        // m_eventInfo starts null each call and is only filled later when m_worldEventId is
        // positive.
        m_eventInfo = null;

        m_subPopAdventBossCapture.SetActive(false);

        // ボードのグラデーションオブジェクトを非表示化　後ほどアシストパネルの有無で再表示する
        UIUtil.SetActive( m_diffBackSp,false );

        // In a tutorial, and only when the tutorial wrapper exists, the party container, item
        // container, first life bar and title label are re-pointed to the children under that
        // wrapper, so later code works on the tutorial layout without branching.
        if( true == TutorialManager.Instance.IsTutorial
            && WrapperList[(int)WRAP_TYPE.TUTORIAL] != null) {
            SetWrapperActive( WRAP_TYPE.TUTORIAL );
            PartyContainer = WrapperList[(int)WRAP_TYPE.TUTORIAL].transform.FindChild("PartyContainer_tutorial").gameObject;
            ItemGetContainer = WrapperList[(int)WRAP_TYPE.TUTORIAL].transform.FindChild("wrap_tutorial/ItemGetContainer").gameObject;
            LifeBarList[0] = WrapperList[(int)WRAP_TYPE.TUTORIAL].transform.FindChild("wrap_tutorial/LifeBarContainer/life_bar_normal").gameObject;
            m_questTitle = WrapperList[(int)WRAP_TYPE.TUTORIAL].transform.FindChild("wrap_tutorial/InfoBoard/TitleText").gameObject.GetComponent<UILabel>();
            // 次のシーンのキャッシュを削除して更新させる.
            this.KeepCached = false;
            // The parent window is also told not to stay cached, so neither window is reused as-is
            // after the tutorial.
            if (null != ParentUI) {
                ParentUI.KeepCached = false;
            }
        }
        // This enables whichever item container was chosen above, the normal one or the tutorial
        // one.
        ItemGetContainer.SetActive(true);
        UIUtil.SetActive( m_itemGetContainerGauge, false );

        // Common Initialization
        if (null == WQPC) {
            // The party widget is created only once per popup and parented to PartyContainer.
            // Later Initialize calls reuse it and refresh its icons only when
            // MonsterManager.isForceMonsterIconUpdate is set.
            Dictionary<string, object> wqpc_data = new Dictionary<string, object>();
            wqpc_data.Add("PopupQuestConfirm", this);
            WQPC = (WidgetQuestPartyContainer)UIManager.LoadCommonWidget("WidgetQuestPartyContainer", wqpc_data);
            WQPC.ChangeParent(PartyContainer.gameObject);
            WQPC.EditButtonEnable(true);
        }else if(true == MonsterManager.isForceMonsterIconUpdate) {
            // パーティー編集から戻ってきて残されていたパーティの更新アイコンだった場合
            MonsterManager.UpdateMonsterData();
            // isForceUpdate is raised only around UpdateMonsterParty and lowered right after, and
            // the icon flag is cleared at the end so this refresh runs once per request.
            MonsterManager.isForceUpdate = true;
            MonsterManager.UpdateMonsterParty();
            MonsterManager.isForceUpdate = false;
            WQPC.UpdateMonsterIcons();
            MonsterManager.isForceMonsterIconUpdate = false;
        }
        if (null == m_widgetItem) {
            // The item-get widget is also created once; it is told whether it was built during
            // preload so it can limit its own setup.
            Dictionary<string, object> data_temp = new Dictionary<string, object>();
            data_temp.Add("PopupQuestConfirm", this);
            data_temp.Add("isPreload", m_isPreloadInit);
            data_temp.Add("IsDispNum", true);
            m_widgetItem = (WidgetItemGet)UIManager.LoadCommonWidget("WidgetItemGet", data_temp, ItemGetContainer.transform );
        }

        // Prev OnEnabled Initialize
        // 基礎情報のみ事前読み込みしておき、ポップアップ表示と同時に移動開始させる
        if (m_isPreloadInit)
        {
            //プリロード段階でプリロードリソースの参照を取得し、解放対象から外す
            m_questTitle = InfoBoard.transform.FindChild("TitleText").gameObject.GetComponent<UILabel>();
            // This block runs only in the preload pass. It caches the title label, the
            // multi-button ribbon and icon references, and loads the banner textures, so the full
            // pass and EventSwipeUpdate can use them without further lookups.
            m_multiRibon = ButtonContainer[(int)BUTTON_TYPE.MULTI].transform.FindChild("BetaIcon").gameObject;

            // マルチボタン内の各アイコンの参照を、プリロード段階で取得しておく
            var multiBrotherIcon = ButtonContainer[(int)BUTTON_TYPE.MULTI].transform.FindChild("IconBrother");
            // FindChild returns null when a child is missing, so each icon field is assigned only
            // when found and otherwise keeps its earlier value.
            if (multiBrotherIcon != null) m_multiBrotherIcon = multiBrotherIcon.gameObject;
            var multiNormalIcon = ButtonContainer[(int)BUTTON_TYPE.MULTI].transform.FindChild("Icon");
            if (multiNormalIcon != null) m_multiNormalIcon = multiNormalIcon.gameObject;

            var multiButtonLabel = ButtonContainer[(int)BUTTON_TYPE.MULTI].transform.FindChild("multi");
            if (multiButtonLabel != null) m_multiButtonLabel = multiButtonLabel.gameObject.GetComponent<UILabel>();

            // もし所属してなければ、ギルド宣言値を読み込んでおく
            if (m_guildTexture == null)
            {
                // The guild banner is loaded only while the field is null, so one texture is
                // reused across displays.
                m_guildTexture = AssetManager.GetEventBannerTexture(SLIDE_BANNER_GUILD);
            }

            //経験値2倍クエストカードバナー
            if (m_expCardTexture == null)
            {
                // The exp-card state depends on the remaining VIP time: 0 or less gives state 3
                // and the first banner, more gives state 4 and the second. EventSwipeUpdate shows
                // the countdown timer only for state 4, so a remaining time of 0 leads to a banner
                // with its timer hidden.
                int excardtimelimit = masterDataManager.Instance.userDataInfo.Vip.RemainingTimeNow;
                if (excardtimelimit <= 0)
                {
                    m_existExpCardBanner = 3;
                    m_expCardTexture = AssetManager.GetEventBannerTexture(SLIDE_BANNER_EXCARD1);
                }
                else
                {
                    m_existExpCardBanner = 4;
                    m_expCardTexture = AssetManager.GetEventBannerTexture(SLIDE_BANNER_EXCARD2);
                }
            }
            //アビリティカードバナー
            m_bannerAbilityCard = AssetManager.GetEventBannerTexture(SLIDE_BANNER_ARTIFACT);

            // Returning here leaves stage data, party callbacks and boards for the later call made
            // with data.
            return;

        }

        // このシーン内で遷移する前提で、リトライ状態になっている場合は背景を出す
        // @memo PopupQuestConfirm はpopupquestconfirmを複数回表示することはないので変数に変えただけ.
        if(true == IsRetry){
            // For a retry, the parent window's modal container is told to draw its background.
            UIModalContainer modal = ParentUI.GetComponent<UIModalContainer>();
            if (modal != null) modal.UseBackground();
        }


        // ドロップ補正倍率を事前表示文字列に反映.
        m_multiDropRate    = masterDataManager.Instance.CONFIRM_MULTI_BTN_RATE_TOP;
        m_boosterMultiRate = masterDataManager.Instance.DROP_BOOSTER_MULTIPLIER;

        m_dropBoostLabel.text     = string.Format(UIManager.LocalizeKey("QUESTCONFIRM_TEXT1"), m_boosterMultiRate);
        m_soloPlayDrop.text = string.Format(UIManager.LocalizeKey("QUESTCONFIRM_TEXT2"), m_boosterMultiRate);
        if (0 < m_multiDropRate) {
            m_multiPlayDrop.text = string.Format(UIManager.LocalizeKey("QUESTCONFIRM_TEXT2"), m_multiDropRate);
        }else {
            m_multiPlayDrop.text = UIManager.LocalizeKey("QUESTCONFIRM_MULTI_BTN_RATE_DEFAULT");
        }

        if (WQPC != null) {
            // When the player switches party group, the index is stored first, because
            // SetupEntryLimitButton checks entry limits against m_currentPartyIndex. The indicator
            // gets the per-group index from ConvertTotalPartyIdxToByGrp.
            WQPC.SetPartyGrpChangedCallback((_totalPartyIdx) => {
                m_currentPartyIndex = _totalPartyIdx;
                this.UpdatePartyIndicator();
                PartyIndicator.UpdateIndicator(userData.ConvertTotalPartyIdxToByGrp(_totalPartyIdx), true);
                SetUpPlayButtonEffect();
                SetupEntryLimitButton();
            });

            // After a party edit, only the play-button effect and the entry-limit button are
            // recomputed; the stored party index is left unchanged.
            Action updateCallback = () => {
                SetUpPlayButtonEffect();
                SetupEntryLimitButton();
            };
            WQPC.SetUpdatePartyEditCallBack(updateCallback);

            // UpdateQuestParty reports the selected party as a total index, which is stored and
            // converted for the indicator in the same way as the group-change callback.
            WQPC.UpdateQuestParty((partyIdxByTotal) => {
                m_currentPartyIndex = partyIdxByTotal;
                PartyIndicator.UpdateIndicator(userData.ConvertTotalPartyIdxToByGrp(partyIdxByTotal), true);
                SetUpPlayButtonEffect();
                SetupEntryLimitButton();
            }, false);

            // アイランドコンテンツは複数表示してもよいが、
            // 中のパネルはUI表示順がIslandContentsPanelがUI一番上に表示されていないと
            // タッチイベントが吸われてしまう
            // IslandContentsPanelのデプス値を取得して、

            SetPanelDepthByParent(WQPC.GetDisplayPanel(), 1);

            // The extra-episode and break objects start hidden whenever the party widget exists.
            UIUtil.SetActive( m_ExEpisodeObj, false );
            UIUtil.SetActive( m_BreakSoloObj, false );
            UIUtil.SetActive( m_BreakMultiObj, false );
        }

        // The hint decision is computed once here and shared through DataAgent. It is checked
        // again below before the hint coroutine starts.
        m_isShowPartyHint = IsShowPartyHint();
        DataAgent.Instance.ShowPartyHint = m_isShowPartyHint;

        // EventData が入っていたら読み込んじゃう
        if (0 < m_worldEventId) {
            // A world event id of 0 or less leaves m_eventInfo null.
            m_eventInfo = masterDataManager.Instance.getWorldEventInfoByEventId(m_worldEventId);
        }


        // 時間切ケース初期化
        m_lastDispTime = 0;
        // Resets the time-out display; the rest label is emptied and its parent object hidden
        // until the period logic shows it again.
        m_isPeriodOver = false;
        if (null != m_ordealRestLabel) {
            m_ordealRestLabel.text = string.Empty;
            m_ordealRestLabel.transform.parent.gameObject.SetActive(false);
        }

        // m_stageData is read without a null check below (Type 4 and 10 branches), so the stage id
        // must exist in master data.
        m_stageData = masterDataManager.Instance.getWorldStageMasterData( this.DungeonID );

        CheckForCampaigns();
        CheckForEvent( );
        SetupChallengeButton();

        UseItemCount = 0;
        // UseItemCount is the number of required items, and only items with CanGoQuest false go
        // into ItemNumBelowList. With three requirements of which one fails, UseItemCount is 3 and
        // the list gains one entry. clear empties the list between displays.
        List<WorldStageRequirementItem> list = QuestManager.Instance.GetNeedItemListForQuest(masterDataManager.Instance.worldQuestData.GetCurrentWorld(), this.DungeonID);
        if (list != null && 0 < list.Count) {
            UseItemCount = list.Count;
            foreach(var item in list){
                if (!item.CanGoQuest) {
                    ItemNumBelowList.Add( item );
                }
            }
        }

        // Stage type 4 shows the event ribbon only during a metal-paradise campaign. Other stages
        // show it only outside the tutorial, when a treasure event exists and this dungeon has at
        // least one treasure drop.
        if(m_stageData.Type == 4){
            CampaignListItem meta_item = masterDataManager.Instance.userEtcData.GetCampaignOfType( CampaignListItem.CAMPAIGN_TYPE.METAL_PARADISE );
            if( null != meta_item ) {
                m_eventRibon = true;
            }
        }else {
            bool haveEvent = ( null != masterDataManager.Instance.worldQuestData.GetTreasureEvent() );
            if (false == TutorialManager.Instance.IsTutorial && haveEvent) {
                List<DropItem> drop_list = QuestManager.Instance.GetTreasureDropList(this.DungeonID, 0);
                if (0 < drop_list.Count) {
                    m_eventRibon = true;
                }
            }
        }

        // 挑戦の塔情報の表示
        if (m_stageData.Type == 10) {

            // For tower stages (type 10), each tower item icon gets the special item's texture and
            // a label with its use count. Icons missing a UITexture or a "text" label are skipped.
            for (int index = 0; index < m_towerItemIcon.Length; index++) {
                var texture = m_towerItemIcon[index].GetComponent<UITexture>();
                UILabel label = null;
                var labelTransform = m_towerItemIcon[index].transform.FindChild("text");
                if(labelTransform != null) {
                    label = labelTransform.GetComponent<UILabel>();
                }

                if(texture != null && label != null && APIAgent.Instance != null && masterDataManager.Instance.worldQuestData.towerEventInfo != null) {
                    UserItemData.SetItemTexture(masterDataManager.Instance.worldQuestData.towerEventInfo.SpecialItemId, texture);
                    label.text = string.Format(UIManager.LocalizeKey("BUTTON_USE_TOWER_ITEM"), masterDataManager.Instance.worldQuestData.towerEventInfo.SpecialItemUseCount);
                    // If use of the tower item is switched on but the player owns fewer than the
                    // use count, it is switched off. An item absent from ItemList counts as 0
                    // owned; with a use count of 3 and 2 owned, the flag is cleared.
                    if (QuestManager.Instance.IsUseTowerItem == true) {
                        int ownCount = 0;
                        var d = masterDataManager.Instance.userDataInfo;
                        var itemList = d.ItemList;
                        if(itemList != null && itemList.ContainsKey( masterDataManager.Instance.worldQuestData.towerEventInfo.SpecialItemId)) {
                            ownCount = itemList[masterDataManager.Instance.worldQuestData.towerEventInfo.SpecialItemId];
                        }
                        if (ownCount < masterDataManager.Instance.worldQuestData.towerEventInfo.SpecialItemUseCount) {
                            QuestManager.Instance.SetUseTowerItem(false);
                        }
                    }
                }
            }
        }

        // The multi ribbon flag is only ever set here, never cleared in this method.
        if (MultiplayerSystem.Instance.IsBeta() || MultiplayerSystem.Instance.IsMultiPromotext()){
            m_showMultiRibon    = true;
        }

        // Records that a party edit opened from here came from the quest screen.
        MonsterManager.PartyEditFrom = MonsterManager.FROM_PARTY_EDIT.FROM_QUEST;

        // 現在来襲ウェーブ回数表示初期化
        if (Wavenum == null) {
            // Wavenum is looked up once among InfoBoard's direct children by name and kept for
            // later displays.
            foreach (Transform child in InfoBoard.transform) {
                if (child.name.Equals("WaveNum")) { //1_quest_all_list.prefabにあるラベル名.
                    Wavenum = child.gameObject.GetComponent<UILabel>();
                }
            }
        }

        if (null != m_difficultyInfo) {

            // The first-challenge flags come from the difficulty info only when it belongs to this
            // dungeon; otherwise they keep the values clear left.
            if (this.DungeonID == m_difficultyInfo.WorldStageId) {
                // 初クリアもしくはスキップでなければ表示する
                m_Single_firstQuest = !m_difficultyInfo.HasSingleChallenged;
                m_Multi_firstQuest  = !m_difficultyInfo.HasMultiChallenged;
            }
        }


        // The board is rebuilt only when the dungeon differs from the one last shown; showing the
        // same dungeon again skips to the event-hint check.
        if (m_currentDungeonID != this.DungeonID) {  // 新規ダンジョン情報
            m_currentDungeonID = this.DungeonID;

            this.Attr = DataAgent.Instance.GetAttr(this.DungeonID);
            // A positive attribute is shifted down by one and 0 or less is kept. For example, 3
            // becomes 2 and 0 stays 0.
            this.Attr = (this.Attr > 0) ? this.Attr - 1 : this.Attr;

            this.EmblemAttr = DataAgent.Instance.GetEmblemAttr(this.DungeonID);

            // The party indicator is loaded once per popup lifetime, guarded by IsCached.
            if (!IsCached) {

                LoadPartyIndicator();
                IsCached = true;
            }

            // @memo NONEにしたかったが、場所を変えなくて良いように
            TitleInfo = QuestManager.Instance.GetNormalQuestTitle( DungeonID );

            if (Mode == "Normal") {
                PartyContainer.SetActive(true);
                BuildInfoBoard( false );
            }else {
                BuildEventBoard();
                if (null != data) {
                    StartCoroutine( ShowEventHint() );
                }
            }
        }else {
            // For the same dungeon shown again in a non-Normal mode, only the event hint is
            // replayed; the board is kept.
            if(Mode != "Normal"){
                StartCoroutine( ShowEventHint() );
            }
        }

        UpdatePartyIndicator();

        // The indicator uses position 0 when the artifact deck is disabled and position 1 when it
        // is enabled.
        if( false == Singleton<ArtifactManager>.Instance.IsEnableDeck() ) {
            PartyIndicator.AdjustPosition( PartyIndicatorPosition[ 0 ].x, PartyIndicatorPosition[ 0 ].y );
        } else {
            PartyIndicator.AdjustPosition( PartyIndicatorPosition[ 1 ].x, PartyIndicatorPosition[ 1 ].y );
        }
        // The indicator starts on the last used party, converted to a per-group index. The false
        // second argument differs from the true passed by the party callbacks above.
        m_currentPartyIndex = DataAgent.Instance.LastUsedParty    ;
        PartyIndicator.UpdateIndicator( userData.ConvertTotalPartyIdxToByGrp( m_currentPartyIndex ), false);
        
        // The indicator and its children are moved to the no-blur layer so they stay sharp over
        // the blurred background.
        UIUtil.RecursiveLayerChange(PartyIndicator.gameObject.transform, UIManager.LayerNoBlur);

        SetPanelDepthByParent(PartyIndicator.gameObject.GetComponent<UIPanel>(), 1);

        if(null != WQPC) {
            WQPC.ScrollLock( true );
        }

        // チュートリアル　パーティ編成前メッセージ表示
        if ( true == TutorialManager.Instance.NeedPopupTransTutorialPartyMessage() && DungeonID != masterDataManager.Instance.transSkillTutorialStageId) {
            TutorialManager.Instance.PopupTransTutorialPartyMessage();
        }

        // The party hint coroutine starts only when the hint rule still holds at this point.
        if (null != data && true == IsShowPartyHint()) {
            DataAgent.Instance.ShowPartyHint = true;
            StartCoroutine( ShowPartyHint() );
        }


        // The trans-skill tutorial takes priority. Otherwise the island hint starts only once the
        // world map has loaded.
        if (true == TutorialManager.Instance.NeedTransSkillTutorial() && DungeonID == masterDataManager.Instance.transSkillTutorialStageId) {
            StartCoroutine( StartTransSkillTutorial() );
        }else {
            if( true == WorldMapDataManager.Instance.IsWorldMapLoaded() ) {
                StartCoroutine(ShowIslandHint());
            }
        }

        if( true == m_isTutorial ) {
            // Tutorial step 2 applies once the sequence has reached PARTY_SELECT_END. It overlays
            // a tap cursor at the second tutorial helper's position; in both steps the indicator
            // and close button are hidden so the player cannot leave the guided flow.
            int process = TutorialManager.Instance.Sequence >= TutorialManager._SEQ_TUTORIAL.PARTY_SELECT_END ? 2 : 1;
            if(process == 2) {
                Dictionary<string, object> data_tuto = new Dictionary<string, object>();
                Vector3 tuto_pos = TutorialHelper[1].transform.localPosition;
                data_tuto.Add("CursorPos", tuto_pos);
                data_tuto.Add("CursorType", (int)TutorialOverlayManager.TapR);
                TOM = UIManager.ShowOverlay("TutorialOverlay", data_tuto).GetComponent<TutorialOverlayManager>();
            }
            PartyIndicator.gameObject.SetActive( false );
            CloseButton.SetActive( false );
        } else {
            PartyIndicator.gameObject.SetActive( true );
            CloseButton.SetActive( true );
        }

        SetConsumptionInfo();

        // イベント中ならバナーを出す
        if (m_eventRibon == true) {
            // The event banner is only switched on here; clear turns it off again.
            InEventBanner.SetActive(true);
        }

        // lobiフレンド招待ボタン非表示
        LobiButtonList[0].SetActive(false);
        // lobi友達を誘うボタン非表示
        LobiButtonList[3].SetActive(false);
        // lobiフレンド招待ボタン非表示
        LobiButtonListCampaign[0].SetActive(false);
        // lobi友達を誘うボタン非表示
        LobiButtonListCampaign[3].SetActive(false);

        // Entries 0 and 3 of both button lists are always hidden. Entries 1 and 2 are handed to
        // SetLobiView only when all four exist, outside the tutorial and when recording is
        // supported.
        if (LobiButtonList[ 1 ] != null &&
            LobiButtonList[ 2 ] != null &&
            LobiButtonListCampaign[ 1 ] != null &&
            LobiButtonListCampaign[ 2 ] != null) {
            if (false == masterDataManager.Instance.tutorialData.IsTutorial
                && RecWrapper.Instance.IsSupported
                ) {

                SetLobiView();
            }
        }

        // 体力上限解放/期間限定販売フラグON
        if( false == m_isPreloadInit ) {
            PopupVipCardMerchant(true);
        }

        SetBoostItemInfo();
        SetButtonView();
        SetBottonButtonView();

        if( null != WQPC ) {
            // Passes the dungeon and the loaded bottom-monster texture id to the party widget for
            // the advent hint.
            WQPC.SetForAdventHint( this.DungeonID, m_loadButtomMonsterTexId );
        }

        PartyIndicator.GridReposition();

        if( true == QuestManager.Instance.CheckMyMonsterWebViewRead( DungeonID ) ) {
            // Once the web view for this dungeon has been read, the mission check stops for this
            // display; clear resets the flag.
            m_myMonsterMissionCheckStop = true;
        }

        // ボタン押下系の処理はアニメーション後に動作開始
        if( null != WQPC ) {
            // The party widget's load buttons are updated for this dungeon with false as the first
            // argument, and adventure-memo posting is enabled with the stage's area-qualified
            // name.
            WQPC.UpdateLoadButtons( false, DungeonID );

            // 冒険メモ関連
            WQPC.ChatPostButtonEnable(true, QuestManager.Instance.GetStageNameWithAreaName(DungeonID));
        }

        //表示順序に書いたら問題が起きたので戻す
        if( this.GetData<bool>("withoutInfoRequest") == true ){
            // With "withoutInfoRequest" set, stage info is set up right away from local data;
            // otherwise it is fetched in a coroutine.
            this.SetupStageInfo();
        }else{
            StartCoroutine(this.AccessStageInfo());
        }

        //ランキングデータ取得
        CheckRankingData();

        // サーバーで異常検知されたユーザーへのワーニング表示
        QuestManager.Instance.MacroWarnning.SetStart();

        // The same data and callback go to LoadAfterAnimation, which continues the setup once the
        // opening animation has run.
        StartCoroutine(LoadAfterAnimation(data, cb));
    }

    private void EventSwipeUpdate(int index, GameObject gObj, int centerIndex)
    {
        // Called for each slot of the banner swipe. An index outside m_rotationObjects is ignored.
        // Each case puts the matching cached texture on the slot and hides its timer, except the
        // exp-card case.
        if (index >= 0 && index < m_rotationObjects.Count)
        {
            // Every slot must have a "TimerLabel" child, since GetComponent is called on the
            // lookup's result.
            UILabel timerLabel = gObj.transform.FindChild("TimerLabel").GetComponent<UILabel>();
            switch (m_rotationObjects[index])
            {
                default:
                    break;

                case ROTATION_OBJECT.INVITE:
                    // ナレッジパートナー拉致時は別バナー
                    if (masterDataManager.Instance.userEtcData.IsChgInviteBnr) {
                        // The invite banner is chosen by the user flag and fetched again on each
                        // call.
                        m_friendInviteTexture = AssetManager.GetEventBannerTexture(SLIDE_BANNER_INVITE_WEAPON);
                    } else {
                        m_friendInviteTexture = AssetManager.GetEventBannerTexture(SLIDE_BANNER_INVITE);
                    }
                    UIUtil.UITexture_SetTexture(gObj, m_friendInviteTexture);
                    UIUtil.SetActive(timerLabel, false);
                    break;

                case ROTATION_OBJECT.CAMPAIGN:
                    UIUtil.UITexture_SetTexture(gObj, m_campaignTexture);
                    UIUtil.SetActive(timerLabel, false);
                    break;

                case ROTATION_OBJECT.EVENT:
                    UIUtil.UITexture_SetTexture(gObj, m_eventBannerTexture);
                    UIUtil.SetActive(timerLabel, false);
                    break;

                case ROTATION_OBJECT.TREASURE:
                    UIUtil.UITexture_SetTexture(gObj, m_treasureBannerTexture);
                    UIUtil.SetActive(timerLabel, false);
                    break;

                case ROTATION_OBJECT.GUILD:
                    UIUtil.UITexture_SetTexture(gObj, m_guildTexture);
                    UIUtil.SetActive(timerLabel, false);
                    break;

                case ROTATION_OBJECT.EXPCARD:
                    UIUtil.UITexture_SetTexture(gObj, m_expCardTexture);
                    
                    // The exp-card slot uses the same TimerLabel child as a countdown. It is shown
                    // only for banner state 4 and uses the Normal type when this is the only
                    // banner, or Final_AddComma when others rotate with it.
                    CommonTimerObj commonTimer = gObj.transform.FindChild("TimerLabel").GetComponent<CommonTimerObj>();
                    if (commonTimer != null)
                    {
                        UIUtil.SetActive(commonTimer.gameObject, (m_existExpCardBanner == 4));
                        if (m_existExpCardBanner == 4)
                        {
                            commonTimer.Setup(masterDataManager.Instance.userDataInfo.Vip.RemainingTimeNow
                                            , ((m_rotationObjects.Count == 1) ? CommonTimerObj.TIMER_TYPE.Normal
                                                                              : CommonTimerObj.TIMER_TYPE.Final_AddComma));
                        }
                    }

                    break;

                case ROTATION_OBJECT.ABILITY_CARD:
                    if (m_bannerAbilityCard == null)
                    {
                        // With no ability-card texture, the slot is removed from the rotation and
                        // the swipe total is reset. This call still assigns the null texture to
                        // the current slot.
                        m_rotationObjects.Remove(ROTATION_OBJECT.ABILITY_CARD);
                        m_swipeRotation.SetDataTotal(m_rotationObjects.Count, -1, null);
                    }
                    UIUtil.UITexture_SetTexture(gObj, m_bannerAbilityCard);
                    UIUtil.SetActive(timerLabel, false);
                    break;

                case ROTATION_OBJECT.COMEBACK:
                    // The comeback banner is loaded lazily and only while the user flag is on;
                    // otherwise the slot gets whatever texture is already cached, which may be
                    // null.
                    if ((m_comebackTexture == null) && (masterDataManager.Instance.userEtcData.IsDisplayComeBackBnr == true))
                    {
                        m_comebackTexture = AssetManager.GetEventBannerTexture(SLIDE_BANNER_COMEBACK);
                    }
                    UIUtil.UITexture_SetTexture(gObj, m_comebackTexture);
                    UIUtil.SetActive(timerLabel, false);
                    break;

                case ROTATION_OBJECT.GET_BONUS_MONSTER:
                    if (m_getBonusMonsterTex == null)
                    {
                        // Loaded on first use and then reused.
                        m_getBonusMonsterTex = AssetManager.GetEventBannerTexture(SLIDE_BANNER_GET_BONUS_MONSTER);
                    }
                    UIUtil.UITexture_SetTexture(gObj, m_getBonusMonsterTex);
                    UIUtil.SetActive(timerLabel, false);
                    break;
            }
        }
    }

    private bool IsShowPartyHint()
    {
        // Dungeon 3, not yet cleared: the hint shows unless party 1 holds a monster of rarity 5 or
        // above. Monster ids with no master data are skipped. Rarities 3, 4 and 5 give false,
        // rarities 3, 4 and 4 give true, and a missing party gives false.
        if (DungeonID == 3 && GetStageClear(3) == false)
        {
            userMonsterPartyData partyData = masterDataManager.Instance.userMonster.getMonsterPartyData(1);
            if (partyData == null)
            {
                return false;
            }

            int[] masterIds = partyData.GetMonsterMasterIds();

            foreach (int mId in masterIds)
            {
                monsterMasterData data = masterDataManager.Instance.getMonsterMasterData(mId);

                if (data == null)
                {
                    continue;
                }

                // 星５以上のいづれかを含んでいるなら表示しない
                if (data.Rare >= 5)
                {
                    return false;
                }
            }
            return true;
        }
        else if (TutorialManager.Instance.IsPartyTutoAfterGacha20(DungeonID) == true)
        {
            return true;
        }
        else if (TutorialManager.Instance.NeedTransSkillTutorial() && DungeonID == masterDataManager.Instance.transSkillTutorialStageId)
        {
            return true;
        }

        return false;
    }

    // Revert data
    private void clear()
    {
        // UIの表示回数をインクリメントさせ、コールバック内容を同一にしない
        m_uniqueDisplayCount++;

        // Resets the per-display state before the popup is reused: flags, lists, ribbons, buttons,
        // tweens and banner messages go back to their defaults. The normal wrapper and the first
        // background are shown again.
        setWaitResponse( false );

        m_usedBooster = false;
        m_selectMode  = SELECT_PLAYMODE.NONE;

        m_myMonsterMissionCheckStop = false;

        IsBorgIsland = false;
        
        m_Single_firstQuest = false;
        m_Multi_firstQuest  = false;

        m_worldEventId = 0;
        m_showMonsterCheckDialog = false;

        ItemNumBelowList.Clear();

        m_mapObject = null;

        // 背景消し
        foreach(GameObject back in BackgroundList){
            back.SetActive( false );
        }
        // Every background is hidden first, then index 0 is turned back on so the normal
        // background is the only one left.
        BackgroundList[0].SetActive( true );// NORMAL,0番目は常に表示させておく

        m_isSingle = false;
        m_isTutorial = false;
        // Returns to the normal wrapper even if the last display used the tutorial one.
        SetWrapperActive( WRAP_TYPE.NORMAL );

        // リボン全消し
        if(m_multiRibon != null) {
            m_multiRibon.SetActive( false );
        }
        if( m_multiBrotherIcon != null ) {
            m_multiBrotherIcon.SetActive( false );
        }

        if (null != m_dropBoostRoot) {
            for (int iLoop = 0; iLoop < m_dropBoostRoot.Length; ++iLoop) {
                m_dropBoostRoot[iLoop].SetActive(false);
            }
        }

        if(null != m_dropBoostUseIcon) {
            for (int iLoop = 0; iLoop < m_dropBoostUseIcon.Length; ++iLoop) {
                m_dropBoostUseIcon[iLoop].SetActive(false);
            }
        }

        UIUtil.SetActive(m_dropBoostOnObj , false);
        UIUtil.SetActive(m_dropBoostOffObj, true);
        // The drop label tween is stopped along with the boost on/off objects so no old highlight
        // carries over.
        m_dropLabelTween.enabled = false;
        
        // エントリ上限ボタン
        for( int i = 0; i < SubButtonContainers.Length; i++ ) {
            SubButtonContainers[i].SetActive( false );
        }
        // All entry-limit sub-containers are hidden, then the first is shown as the default.
        SubButtonContainers[0].SetActive( true );

        // エントリ制限ボタン・OKボタン・NGボタンの各オブジェクトを非表示化
        UIUtil.SetActive(EntryLimitButton, false);
        UIUtil.SetActive(EntryLimitOK, false);
        UIUtil.SetActive(EntryLimitNG, false);

        // クエスト情報
        DailyDropArea.SetActive( false );

        // イベント中バナー
        InEventBanner.SetActive( false );

        // クエスト開始ボタン
        for( int i = 0; i < ButtonContainer.Length; ++i ) {
            // Start buttons are hidden and ungrayed; later setup shows and grays them as needed.
            ButtonContainer[i].SetActive( false );
            SetGray    ( ButtonContainer[i], false );
        }

        // 難易度rとlbar
        for( int i = 0; i < LifeBarList.Length; i++ ) {
            LifeBarList[i].SetActive( false );
        }

        // ボトムボタン
        for( int i = 0; i < BottomButtonContainer.Length; i++ ) {
            BottomButtonContainer[i].SetActive( false );
        }


        // 難易度マスタ情報
        m_difficultyInfo = null;


        // イベントリボン
        m_eventRibon = false;
        


        // ステータスもろもろ初期化
        QuestManager.Instance.StaminaRefundViewStatus = 0; //返却が終わったので

        // TweenObj全消し
        iTween[] ary = base.gameObject.GetComponents<iTween>();
        // All iTween components on this object are destroyed, walking the array backwards and
        // skipping null entries.
        if (ary != null && ary.Length > 0) {
            for (var i = ary.Length - 1; i >= 0; i--) {
                if (ary[i] != null) {
                    UnityEngine.Object.Destroy(ary[i]);
                }
            }
        }
        // Life bar scales are reset before the references are dropped, so a bar left scaled by a
        // tween returns to normal size.
        if (singleLife != null) { singleLife.transform.localScale = Vector3.one; }
        if (multiLife != null) { multiLife.transform.localScale = Vector3.one; }
        singleLife = null;
        multiLife = null;

        //バナー全消し
        m_messageList_single.Clear();
        // Banner message lists and their read positions are reset together so the indices never
        // point past the cleared lists.
        m_messageList_multi.Clear();
        m_messageListIndex_single = 0;
        m_messageListIndex_multi = 0;
        SetLifeLabelClear();
    }

    private void SetupChallengeButton()
    {

        // The challenge button shows only when both the stage's challenge data and the user's
        // stage status exist; otherwise it is hidden.
        WorldChallengeTable.WorldChallengeData challengeData = MasterDataAssets.GetStageChallengeData(DungeonID);
        int[] stageStatus = masterDataManager.Instance.worldQuestData.FindUserStageStatus(DungeonID);

        // Logs which of the two lookups returned data.
        Debug.LogWarning("SetupChallengeButton ->  current? " + (stageStatus != null ? "OK" : "NULL") + "   challengeData? " + (challengeData != null ? "OK" : "NULL") );

        if (null != stageStatus && null != challengeData)
        {
            // 実装済フラグ
            m_challengeButton.SetActive(true);

            for (int i = 0; i < m_challengeStars.Length; ++i)
            {
                m_challengeStars[i].SetActive(false);
            }

            // Stars are hidden first, then star i is lit for each nonzero status entry. For
            // example, a status of {1, 0, 2} lights stars 0 and 2.
            for (int i = 0; i < stageStatus.Length; ++i)
            {
                if (stageStatus[i] != 0)
                {
                    m_challengeStars[i].SetActive(true);
                }
            }
        }
        else
        {
            m_challengeButton.SetActive(false);
        }
    }

    // Set the information of entry limit button.
    void SetupEntryLimitButton() {

        // This runs only when stage info exists and the single-play button's collider is enabled;
        // otherwise the entry-limit button is hidden.
        IStageInfo stageInfo = masterDataManager.Instance.worldQuestData.GetStageInfo(DungeonID);
        if( null != stageInfo && ButtonContainer[(int)BUTTON_TYPE.SINGLE].GetComponent<BoxCollider>().enabled ) {

            // Show or hide entry limit button. 
            UIUtil.SetActive(EntryLimitButton, (0 < stageInfo.EntryLimitList.Count) );

            // The check uses m_currentPartyIndex, so it must run after the party callbacks store
            // the index.
            bool isAllSatisfied = QuestManager.Instance.CheckEntryLimitAll( m_currentPartyIndex, DungeonID );

            TweenScale tweenScale = null;

            // Decides which button sprite to be displayed, NG sprite or OK sprite.
            if( isAllSatisfied ) {

                // ボタンを押せないようにする
                if( null != EntryLimitNG && false == EntryLimitNG.activeSelf ) {
                    // The pop-in scale tween replays only when the sprite was hidden before, so
                    // repeated refreshes in the same state do not restart it.
                    if(null != EntryLimitNG.GetComponent<TweenScale>()) {
                        tweenScale = EntryLimitNG.GetComponent<TweenScale>();
                        tweenScale.ResetToBeginning();
                        tweenScale.Play();
                    }
                }
                UIUtil.SetActive(EntryLimitOK, false);
                UIUtil.SetActive(EntryLimitNG, true);

                // Playボタンの色
                Color newColor = new Color(0.678f, 0.678f, 0.678f, 0.623f);
                
                UISprite startButtonTex = ButtonContainer[(int)BUTTON_TYPE.SINGLE].GetComponent<UISprite>();
                if( null != startButtonTex ) {
                    startButtonTex.color = newColor;
                }
                
                UIButton startButton = ButtonContainer[(int)BUTTON_TYPE.SINGLE].GetComponent<UIButton>();
                if( null != startButton ) {
                    // The same color is written to hover, pressed and default, and to the color
                    // tween's endpoints, so hovering, pressing or tweening cannot bring back
                    // another color.
                    startButton.hover      = newColor;
                    startButton.pressed    = newColor;
                    startButton.defaultColor = newColor;
                }
                
                TweenColor startButtonTween = ButtonContainer[(int)BUTTON_TYPE.SINGLE].GetComponent<TweenColor>();
                if( null != startButtonTween ) {
                    startButtonTween.from  = newColor;
                    startButtonTween.to    = newColor;
                }
            }
            else {

                // ボタンを押せるようにする
                if( null != EntryLimitOK && false == EntryLimitOK.activeSelf ) {
                    // Mirrors the grey branch for the OK sprite, replaying its scale tween only
                    // when the sprite switches from hidden to shown.
                    if(null != EntryLimitOK.GetComponent<TweenScale>()) {
                        tweenScale = EntryLimitOK.GetComponent<TweenScale>();
                        tweenScale.ResetToBeginning();
                        tweenScale.Play();
                    }
                }
                UIUtil.SetActive(EntryLimitOK, true);
                UIUtil.SetActive(EntryLimitNG, false);

                // Playボタンの色
                Color newColor = new Color(1.0f, 1.0f, 1.0f, 1.0f );

                UISprite startButtonTex = ButtonContainer[(int)BUTTON_TYPE.SINGLE].GetComponent<UISprite>();
                if( null != startButtonTex ) {
                    startButtonTex.color = newColor;
                }

                UIButton startButton = ButtonContainer[(int)BUTTON_TYPE.SINGLE].GetComponent<UIButton>();
                if( null != startButton ) {
                    startButton.hover      = newColor;
                    startButton.pressed    = newColor;
                    startButton.defaultColor = newColor;
                }

                TweenColor startButtonTween = ButtonContainer[(int)BUTTON_TYPE.SINGLE].GetComponent<TweenColor>();
                if( null != startButtonTween ) {
                    startButtonTween.from  = newColor;
                    startButtonTween.to    = newColor;
                }
            }
        }
        else {
            UIUtil.SetActive(EntryLimitButton, false);
        }
    }

    // Update monster texture to each monster frame.
    void UpdatePartyMonsterIcons()
    {
        // Forwards to the party widget and does nothing before the widget has been created.
        if( null != WQPC) {
            WQPC.UpdatePartyMonsterIcons();
        }
    }
}
