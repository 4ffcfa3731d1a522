/*
 * Shows a stage's challenge schedule and lets the player reserve or cancel a push notification for
 * it, or open the stage with crystals. Initialize reads the caller's dictionary and picks the
 * force-open or normal layout. Each layout points the shared m_buttonReserve/m_buttonReserveCancel
 * fields at its own serialized pair, and then one button of that pair is shown. Reserve and cancel
 * send one request through APIAgent. m_apiLock is held until the named callback returns, and that
 * callback clears the lock, runs the caller's action and closes the modal.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/**
 * @file  ModalChallengeSelect.cs
 * @brief 闇イベントの挑戦日程を表示を行うモーダル
 */

public class ModalChallengeSelect: UIWindow
{
    [SerializeField, Header("Wrap")] GameObject    m_wrapForceOpen;
    [SerializeField]                 GameObject    m_wrapNotForceOpen;
    [SerializeField, Header("Wrap ForceOpen")] GameObject    m_fo_buttonReserve;
    [SerializeField]                 GameObject    m_fo_buttonReserveCancel;
    [SerializeField]                 GameObject    m_fo_buttonCrystalOpen;
    [SerializeField]                 GameObject    m_fo_campaignIcon;
    [SerializeField, Header("Wrap Not ForceOpen")] GameObject    m_nfo_buttonReserve;
    [SerializeField]                 GameObject    m_nfo_buttonReserveCancel;
    private GameObject    m_buttonReserve;
    private GameObject    m_buttonReserveCancel;

    /// <summary>
    /// Set when "stageData" or "isReserveNow" is missing from the input; the reserve and cancel
    /// buttons then stop taking clicks.
    /// </summary>
    private bool m_isError = false;
    /// <summary>
    /// True while a reservation request is in flight; Hide and every click handler return early
    /// while it is set.
    /// </summary>
    private bool    m_apiLock           = false;

    /// <summary>
    /// When present, the request describes this scheduled event with exType 10; when null, the
    /// stage ID is sent with exType 11 instead.
    /// </summary>
    private WorldEventInfo m_reserveEventInfo = null;
    private WorldStageMasterData m_stageMasterData = null;
    private bool m_isReserveNow = false;
    /// <summary>
    /// Callbacks from the opener, run after a successful reserve or cancel and before the modal
    /// hides.
    /// </summary>
    private Action m_reserveAction = null;
    private Action m_cancelAction = null;
    /// <summary>
    /// Read from the raw data argument; it keeps other modals open and resets the header blur after
    /// the publicity popup closes.
    /// </summary>
    private bool   m_isExAbility  = false;

    public override void Initialize(Dictionary<string, object> data, Action<Dictionary<string, object>> cb)
    {
        //初期化
        base.Initialize(data, cb);
	    if (m_data != null && m_data.ContainsKey("reserveEventInfo")) {
		    m_reserveEventInfo = (WorldEventInfo)m_data["reserveEventInfo"];
	    }
	    m_stageMasterData = UIUtil.GetData<WorldStageMasterData>(m_data,"stageData",null);
	    if ( m_stageMasterData == null ) {
		    m_isError = true;
	    }
	    if (m_data != null && m_data.ContainsKey("isReserveNow")) {
		    m_isReserveNow = (bool)m_data["isReserveNow"];
	    } else {
		    m_isError = true;
	    }
	    m_reserveAction = UIUtil.GetData<Action>(m_data,"reserveAction",null);
	    m_cancelAction =  UIUtil.GetData<Action>(m_data,"cancelAction",null);
	    m_isExAbility = UIUtil.GetData<bool>(data,"exAbility",false);
        Debug.Log("<color=cyan>  FLG = " + masterDataManager.Instance.forceStageDescentType + "  </color>");
        var forceOpen = false;
        // The force-open layout needs all of these: a nonzero forceStageDescentType, stage data, a
        // rare-4 event stage, an existing boss monster with ReleaseFlg, CanForceOpenFlg, and a
        // current UTC time past CanForceOpenTime.
        if(masterDataManager.Instance.forceStageDescentType != 0 && m_stageMasterData != null) {
			monsterMasterData mst_monster = masterDataManager.Instance.getMonsterMasterData( m_stageMasterData.bossMonsterID );
			if( QuestManager.Instance.IsChallengeRare4EventStage() == true &&        // 今イベントステージか
                mst_monster != null &&
                m_stageMasterData.CanForceOpenFlg &&
                mst_monster.ReleaseFlg ){
                // CanForceOpenTime is parsed from a string; a time one hour ahead gives about
                // -3600 seconds, so forceOpen stays false.
                if ((DateTime.UtcNow - DateTime.Parse(m_stageMasterData.CanForceOpenTime)).TotalSeconds > 0) {
                    forceOpen = true;
                }
		    }
        }
        //クリスタルオープン対応
        if (forceOpen) {
            // The layout must be chosen before the block below, because it assigns m_buttonReserve
            // and m_buttonReserveCancel, which are null until then.
            SetupForceOpenStageUI();
        } else {
            SetupNotForceOpenStageUI();
        }

	    //開催時間チェックエラーの場合予約と解除ボタンを押させないようにする
	    if ( m_isError == true ) {
		    // On error, only the colliders are disabled, so the buttons keep their current active
		    // state but ignore taps.
		    m_buttonReserve.GetComponent< Collider >().enabled = false;
		    m_buttonReserveCancel.GetComponent< Collider >().enabled = false;
	    } else {
		    if ( m_isReserveNow == false) {
			    m_buttonReserve.SetActive( true );
			    m_buttonReserveCancel.SetActive( false );
		    } else {
			    m_buttonReserve.SetActive( false );
			    m_buttonReserveCancel.SetActive( true );
		    }
	    }
    }

    /// <summary>
    /// The normal layout shows no campaign icon; it only swaps wraps and binds the shared button
    /// fields to its own pair.
    /// </summary>
    private void SetupNotForceOpenStageUI() {
        m_wrapForceOpen.SetActive(false);
        m_wrapNotForceOpen.SetActive(true);

        m_buttonReserve = m_nfo_buttonReserve;
        m_buttonReserveCancel = m_nfo_buttonReserveCancel;
    }

    /// <summary>
    /// The force-open layout also decides which crystal campaign badge, if any, appears on its
    /// icon.
    /// </summary>
    private void SetupForceOpenStageUI() {
        m_wrapForceOpen.SetActive(true);
        m_wrapNotForceOpen.SetActive(false);

        m_buttonReserve = m_fo_buttonReserve;
        m_buttonReserveCancel = m_fo_buttonReserveCancel;
        SetForceOpenCampaign();
    }

	/// <summary>
	/// アクティブ状態によって表示する予約ボタンを切り替えるメソッド.
	/// </summary>
	/// <param name="_isActive">アクティブ状態.</param>
	private void SetActiveReserveButton(bool _isActive) {
		// オブジェクトを操作
		bool isActive = _isActive;
		bool isActiveNot = !_isActive;
		// True shows reserve and hides cancel, false does the reverse; nothing changes unless both
		// fields are bound.
		if(m_buttonReserve != null && m_buttonReserveCancel != null) {
			m_buttonReserve.SetActive(isActive);
			m_buttonReserveCancel.SetActive(isActiveNot);
		}
	}

    /// <summary>
    /// While a request is pending the modal cannot close. For this reason the success callbacks
    /// clear the lock before calling Hide.
    /// </summary>
    public override void Hide(){
        if(m_apiLock) {
            return;
        }
        base.Hide();
    }

    /// <summary>
    /// 予約ボタン処理
    /// </summary>
    public void OnClick_Reserve(){
        if(m_apiLock) {
            return;
        }
        Reserve();
    }

    /// <summary>
    /// 予約解除ボタン処理
    /// </summary>
    public void OnClick_Cancel_Reserve(){
        if(m_apiLock) {
            return;
        }
        // A cancel flag of 1 routes the response to CancelSuccess/CancelError instead of the
        // reserve callbacks.
        APIAccessReserve(1);
    }

    /// <summary>
    /// Outside the world map, this switches to ScreenWorldMap and asks it to show the publicity
    /// popup and jump to this stage; monsterId falls back to -1. On the world map, or with no
    /// current screen, it opens PopupQuestPublicity directly.
    /// </summary>
    public void OnClick_Crystal_Open() {
        if (m_apiLock) {
            return;
        }
        if (m_stageMasterData != null) {
            UIBase currentScreen = UIManager.CurrentScreen();
            if (currentScreen != null && currentScreen.GetType() != typeof(ScreenWorldMap)) {
                Dictionary<string, object> data2 = new Dictionary<string, object>();
                data2.Add("ForcePublicityPopup", true);
                data2.Add("monsterId", UIUtil.GetData<int>( m_data, "monsterId",-1));
                data2.Add("JumpToLevel", m_stageMasterData.WorldStageID );
                UIManager.ChangeScreen("ScreenWorldMap", data2, null, true);
            }
            else {
	            // Without exAbility, every modal, this one included, closes before the popup
	            // opens.
	            if (!m_isExAbility) {
		            UIManager.HideAllModals();
	            }
                Dictionary<string, object> dicData = new Dictionary<string, object>();
                dicData.Add("StageMasterData", m_stageMasterData);
                dicData.Add("IsForceOpened", true);
                dicData.Add("monsterId", UIUtil.GetData<int>(m_data, "monsterId", -1));
                UIManager.ShowModal("PopupQuestPublicity", dicData, (ret) => {
	                if (m_isExAbility) {
		                WindowIndicator indicator = UIManager.GetWindow("WindowIndicator") as WindowIndicator;
		                if (indicator != null) {
			                Header header = indicator.header;
			                header.ResetBlur();
		                }
	                }
					return;
				});
            }
		}
    }

    /// <summary>
    /// APIアクセスのロックステータスを切り替える
    /// </summary>
    /// <param name="status"></param>
    private void SetApiLock(bool status) {
        m_apiLock = status;
    }

    /// <summary>
    /// 予約処理
    /// </summary>
    private void Reserve() {
        // Reservation is refused when the registered push count has reached the limit; for
        // example, with a limit of 10 and 10 registered, only the error message is shown.
        int pushLimit = masterDataManager.Instance.awsPushRegistLimit;
        int pushRegistNum = masterDataManager.Instance.worldQuestData.EventScheulePushRegistNum;
        if ( pushRegistNum >= pushLimit ) {
            pushRegistNum = pushLimit;
            Dictionary<string, object> data = new Dictionary<string, object>();
            data.Add("Title", UIManager.LocalizeTitleKey("PUSH_LIMIT_ERROR") );
            data.Add("Message", UIManager.LocalizeKey("PUSH_LIMIT_ERROR") );
		    UIManager.ShowModal("ModalMessage", data, null);
        } else {
            // The first time, the Android push warning is shown. Closing it in any way sets and
            // saves the flag and then sends the request, so later reserves skip the warning.
            if( !ClientDataMgr.CheckClientFlag( ClientDataMgr.DATA_ID.ANDROID_PUSH_VERIFICATION ) ) {
                Dictionary<string, object> data = new Dictionary<string, object>();
                data.Add("Title", UIManager.LocalizeTitleKey("PUSH_ANDROID_WARNING") );
                data.Add("Message", UIManager.LocalizeKey("PUSH_ANDROID_WARNING") );
			    UIManager.ShowModal("ModalMessage", data, (retData)=>{
                        ClientDataMgr.SetClientFlag( ClientDataMgr.DATA_ID.ANDROID_PUSH_VERIFICATION , true );
                        ClientDataMgr.SaveAll();
                        APIAccessReserve();
                    });
            } else {
                APIAccessReserve();
            }
        }
    }
    #region API
	/// <summary>
	/// 予約または解除の通信処理.
	/// </summary>
	/// <param name="_cancelFlg">キャンセルフラグ.</param>
    private void APIAccessReserve( int _cancelFlg = 0 ) {
        // Builds a single entry of long values under "ExData". openTime and exValue are 0 when
        // there is no event info.
        APIAccessParameter parameter = new APIAccessParameter();
        List<Dictionary<string, long>> eventScheduleList = new List<Dictionary<string, long>>();
        if ( m_reserveEventInfo != null ) {
            //ForceOpenの場合以外
            Dictionary<string, long> data = new Dictionary<string, long>();
            data.Add("exType",10);
            data.Add("exValue", m_reserveEventInfo.PushId );
            data.Add("stageId",m_reserveEventInfo.WorldStageId );
            data.Add("openTime",m_reserveEventInfo.OpenTime );
            data.Add("cancelFlg",_cancelFlg );
            eventScheduleList.Add(data);
        }else {
            //ForceOpenの場合
            Dictionary<string, long> data = new Dictionary<string, long>();
            data.Add("exType",11);
            data.Add("exValue", 0 );
            data.Add("stageId",m_stageMasterData.WorldStageID );
            data.Add("openTime",0 );
            data.Add("cancelFlg",_cancelFlg );
            eventScheduleList.Add(data);
        }
        parameter.m_parameterDictionary = new Dictionary<string, object>();
        parameter.m_parameterDictionary[ "ExData" ] = eventScheduleList;

        // The lock is set before the call so that taps during the request are ignored. The
        // callbacks are found by method name, so renaming them breaks this routing.
        SetApiLock( true );
	    if ( _cancelFlg == 0 ) {
		    APIAgent.Instance.Access( APIAccessId.ID.WORLD_EVENT_SCHEDULE_PUSH_RESERVATION, this,"ReserveSuccess","ReserveError",parameter,false);
	    } else {
		    APIAgent.Instance.Access( APIAccessId.ID.WORLD_EVENT_SCHEDULE_PUSH_RESERVATION, this,"CancelSuccess","CancelError",parameter,false);
	    }
    }

	/// <summary>
	/// 予約解除成功時のメソッド.
	/// </summary>
    private void CancelSuccess() {
        // The lock is cleared first because Hide does nothing while the lock is held.
        SetApiLock( false );
	    SetActiveReserveButton( true );
	    if(m_cancelAction != null) {
		    m_cancelAction();
	    }
		Hide();
    }

	/// <summary>
	/// 予約解除失敗時のメソッド.
	/// </summary>
    private void CancelError() {
        SetApiLock( false );
    }

	/// <summary>
	/// 予約成功時のメソッド.
	/// </summary>
    private void ReserveSuccess() {
        // The reservation result is read from index 0 of the stored push result list and shown to
        // the player before the modal hides.
        SetApiLock( false );
        SetupReserveData( 0 );
	    if(m_reserveAction != null) {
		    m_reserveAction();
	    }
		Hide();
    }

	/// <summary>
	/// 予約セットアップ処理.
	/// </summary>
	/// <param name="_index">インデックス.</param>
    private void SetupReserveData( int _index = 0 ) {
        // If the index is outside the stored result list, for example index 0 of an empty list, no
        // message is shown.
        List<EventSchedulePushResult> eventDataList = masterDataManager.Instance.worldQuestData.worldEventSchedulePushResult;
        EventSchedulePushResult eventData = new EventSchedulePushResult();
        if( _index < eventDataList.Count ) {
            eventData = eventDataList[ _index ];
        }else {
            return;
        }
        var data = new Dictionary<string, object>();
        if ( eventData.successFlg == true ) {
		    SetActiveReserveButton( false );
            int pushLimit = masterDataManager.Instance.awsPushRegistLimit;
            int pushRegistNum = masterDataManager.Instance.worldQuestData.EventScheulePushRegistNum;
            // The displayed count is clamped, so 12 registered with a limit of 10 reads as 10/10.
            if ( pushRegistNum > pushLimit ) {
                pushRegistNum = pushLimit;
            }
            data.Add("Title",  UIManager.LocalizeTitleKey("PUSH_RESERVE_END"));
            // The message is formatted with the stage name, the registered count and the limit.
            data.Add("Message", UIUtil.Format(UIManager.LocalizeKey("PUSH_RESERVE_END"), m_stageMasterData.Name,pushRegistNum,pushLimit));
            UIManager.ShowModal("ModalMessage", data, (ret)=>{
                    return;
                });
        } else {
            // On failure, the name of the stage that must be cleared first is looked up by
            // needClearStageId; it stays empty if that stage is not found.
            string name = string.Empty;
            WorldStageTable.WorldStageData worldData = MasterDataAssets.GetWorldStageMasterByDungeonID( eventData.needClearStageId );
            if ( worldData != null ) {
                name = worldData.Name;
            }
            data.Add("Title", UIManager.LocalizeKey(eventData.title) );
            data.Add("Message", UIUtil.Format(UIManager.LocalizeKey(eventData.detail),m_stageMasterData.Name,name) );
            data.Add("Layout", ModalMessage.Layout.TWO_BUTTON_TEXT );
            data.Add("NoBtnText", UIManager.LocalizeKey("NEWS_CLOSE"));
            data.Add("YesBtnText", UIManager.LocalizeKey("EVOLVE_INFO_BUTTON_QUEST"));
            UIManager.ShowModal("ModalMessage", data,
                (ret)=>{
                    // Only a "success" response, from the Yes button labelled as the quest jump,
                    // leads to the required stage.
                    if ( ret.ContainsKey("Response") == true &&(string)ret["Response"] == "success") {
                        UIBase currentScreen = UIManager.CurrentScreen();
                        if (currentScreen != null && currentScreen.GetType() != typeof(ScreenWorldMap)) {
                            Dictionary<string, object> data2 = new Dictionary<string, object>();
                            data2.Add("monsterId", UIUtil.GetData<int>(m_data, "monsterId",-1));
                            data2.Add("JumpToLevel", eventData.needClearStageId );
                            data2.Add("IsHintJump", true );
                            UIManager.ChangeScreen("ScreenWorldMap", data2, null, false);
                            return;
                        }

                        // If the world map is not loaded yet, the jump is dropped silently.
                        if (!WorldMapDataManager.Instance.IsWorldMapLoaded())
                        {
                            return;
                        }
                        WorldMap worldMap = WorldMapManager.GetNowWorldMap();
                        if ( worldMap != null ) {
                            UIManager.HideAllModals();
                            worldMap.JumpToLevel( eventData.needClearStageId , false, true, false, false);
                        }
                    }
                });
        }
    }

	/// <summary>
	/// 通信処理に失敗した場合のメソッド.
	/// </summary>
    private void ReserveError() {
        SetApiLock( false );
    }
    #endregion
	/// <summary>
	/// 開放無料オブジェクトのセットメソッド.
	/// </summary>
	private void SetObjForceOpenFree()
	{
		// The free-open count limit fills the "1 day free" label. If the child or its label is
		// missing, only the text step is skipped; the icon texture still loads.
		int count = masterDataManager.Instance.userEtcData.GetForceOpenFreeCampaignLimit();
		m_fo_campaignIcon.SetActive (true);
		// 一日開放フリー
		Transform t_1dayfree = m_fo_campaignIcon.transform.FindChild("T_1dayfree");
		if(t_1dayfree != null)
		{
			t_1dayfree.gameObject.SetActive(true);
			UILabel free_1day_label = t_1dayfree.GetComponent<UILabel>();
			if(free_1day_label != null)
			{
				string loc_str = UIManager.LocalizeKey("ORDEAL_RELEASE_DAYFREE");
                free_1day_label.text = UIUtil.Format(loc_str, count.ToString());
			}
		}
		LoadForceOpenCampaignIcon ();
	}

	/// <summary>
	/// ギルド開放無料オブジェクトのセットメソッド.
	/// </summary>
	private void SetObjForceOpenFreeGuild()
	{
		// This is the same as the free variant, but it uses the guild-free localization key.
		int count = masterDataManager.Instance.userEtcData.GetForceOpenFreeCampaignLimit();
		m_fo_campaignIcon.SetActive (true);
		// 一日開放フリー
		Transform t_1dayfree = m_fo_campaignIcon.transform.FindChild("T_1dayfree");
		if(t_1dayfree != null)
		{
			t_1dayfree.gameObject.SetActive(true);
			UILabel free_1day_label = t_1dayfree.GetComponent<UILabel>();
			if(free_1day_label != null)
			{
				string loc_str = UIManager.LocalizeKey("ORDEAL_RELEASE_GUILDFREE");
                free_1day_label.text = UIUtil.Format(loc_str, count.ToString());
			}
		}
		LoadForceOpenCampaignIcon ();
	}

	/// <summary>
	/// 通常割引オブジェクトのセットメソッド.
	/// </summary>
	private void SetObjForceOpenDiscount()
	{
		// The discount badge has no count; it only sets fixed localized text.
		m_fo_campaignIcon.SetActive (true);
		Transform t_discount = m_fo_campaignIcon.transform.FindChild("T_discount");
		if(t_discount != null)
		{
			t_discount.gameObject.SetActive(true);
			UILabel discount_label = t_discount.GetComponent<UILabel>();
			if(discount_label != null)
			{
                discount_label.text = UIManager.LocalizeKey("ORDEAL_RELEASE_DISCOUNT");
			}
		}
		LoadForceOpenCampaignIcon ();
	}

	/// <summary>
	/// 開放キャンペーン設定を行うメソッド.
	/// </summary>
    private void SetForceOpenCampaign() {
        // Badges are checked in priority order: free, then guild free, then discount. Each needs a
        // rarity item and a non-negative campaign price, and both free variants also need a
        // positive free count. If none matches, the icon is hidden.
        if(m_stageMasterData == null || m_fo_campaignIcon == null) {
            return;
        }
        ForceStageInfoItem item = masterDataManager.Instance.forceStageInfo.GetItemTargetRare( 7, m_stageMasterData.Rare );
        //フリーッ最優先
        if (item!=null && masterDataManager.Instance.userEtcData.GetForceOpenFreeCampaignCount() > 0 && masterDataManager.Instance.userEtcData.GetPriceForceOpenCampaign(CampaignListItem.CAMPAIGN_TYPE.STAGE_FORCE_OPEN_FREE, item.assetOverwriteKey) >= 0) {
			// 実際に無料か判定
			SetObjForceOpenFree ();//無料ボタン表示
        }
        //ギルドか最優先
        else if (item != null && masterDataManager.Instance.userEtcData.GetForceOpenFreeCampaignCount() > 0 && masterDataManager.Instance.userEtcData.GetPriceForceOpenCampaign(CampaignListItem.CAMPAIGN_TYPE.STAGE_FORCE_OPEN_GUILD, item.assetOverwriteKey) >= 0) {
			// 実際に無料か判定
			SetObjForceOpenFreeGuild ();//無料ボタン表示
        }//割引チェック
        else if (item!=null && masterDataManager.Instance.userEtcData.IsCampaignValid(CampaignListItem.CAMPAIGN_TYPE.STAGE_FORCE_OPEN_DISCOUNT) && masterDataManager.Instance.userEtcData.GetPriceForceOpenCampaign(CampaignListItem.CAMPAIGN_TYPE.STAGE_FORCE_OPEN_DISCOUNT,item.assetOverwriteKey)>=0) {
			SetObjForceOpenDiscount ();
        }
        else {
            m_fo_campaignIcon.SetActive(false);
        }
    }

	/// <summary>
	/// 開放キャンペーンアイコンをロードするメソッド.
	/// </summary>
    private void LoadForceOpenCampaignIcon() {
        // The icon texture comes from the UITexture on the campaign icon root; without that
        // component nothing is loaded.
        var GeneralMaterial = m_fo_campaignIcon.GetComponent<UITexture>();
        if(GeneralMaterial != null) {
            AssetManager.SetGeneralIcon("ForceOpenIcon", GeneralMaterial);
        }
    }
}
