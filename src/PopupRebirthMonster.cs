/*
 * Shows what a monster needs for rebirth. Initialize reads the master data either from a user
 * monster or from a master record passed in directly, then picks one of two layouts. A coroutine
 * fetches the schedule if it is stale and fills a scroll view with one ListPartRebirthMonster per
 * requirement. Those parts are read back to choose between the bulk-reservation button and the
 * final-evolution button, and bulk reservation uses them again later. m_apiLock is set while the
 * list is built and during each API call; while it is set, Hide, rebirth and reservation taps
 * return early.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;


public class PopupRebirthMonster : UIWindow 
{
    /// <summary>
    /// Default layout root; it is swapped for m_3BtnParent when the monster can battle but has not
    /// cleared every requirement.
    /// </summary>
    [SerializeField] private GameObject m_Parent;		// スクロールパーツの親
    [SerializeField] private GameObject m_3BtnParent;	// スクロールパーツの親
    [SerializeField] private ScrollViewSystem m_scrollView; // スクロールビュー
    [SerializeField] private GameObject m_reservationButton; // 一括予約ボタン
    [SerializeField] private GameObject m_LastButton; // 最終進化案内ボタン
    
    [SerializeField] private GameObject m_scrollbar;
    [SerializeField] private GameObject m_scrollThumb;
    
    [SerializeField] private UIPanel m_scrollPanel;
    
    // リバース前進化予定モンスターの情報
    [Header("RebirthMonsterIcon")]
    [SerializeField] private UILabel m_mainMonsterSkillName;		// 入手可能アクションスキル名
    [SerializeField] private UILabel m_mainMonsterSkillDesc;		// 入手可能アクションスキル説明
    [SerializeField] private UILabel m_mainMonsterAbilityName;	    // 入手可能アビリティ名
    [SerializeField] private UILabel m_mainMonsterAbilityDesc;	    // 入手可能アビリティ説明
    
    [SerializeField] private UILabel m_mainMonsterName;				// モンスター名
    [SerializeField] private GameObject    m_evoMonsterPos;

    #region 3BtnParent Obj
    // #=#=# 3BtnParent
    [Header("#=#=# 3BtnParent Obj")]
    [SerializeField] private ScrollViewSystem m_scrollView3Btn;           // スクロールビュー
    [SerializeField] private GameObject m_scrollbar3Btn;
    [SerializeField] private GameObject m_scrollThumb3Btn;
    [SerializeField] private UIPanel m_scrollPanel3Btn;
    
    [SerializeField] private UILabel m_mainMonsterSkillName3Btn;		// 入手可能アクションスキル名
    [SerializeField] private UILabel m_mainMonsterSkillDesc3Btn;		// 入手可能アクションスキル説明
    [SerializeField] private UILabel m_mainMonsterAbilityName3Btn;	    // 入手可能アビリティ名
    [SerializeField] private UILabel m_mainMonsterAbilityDesc3Btn;	    // 入手可能アビリティ説明
    
    [SerializeField] private UILabel m_mainMonsterName3Btn;				// モンスター名
    [SerializeField] private GameObject    m_evoMonsterPos3Btn;
    #endregion

    /// <summary>
    /// Rebirth requirements for the monster's category, sorted by Idx in ascending order so the
    /// scroll parts appear in that order.
    /// </summary>
    private List<MonsterRebirthRelationTable.MonsterRebirthRelationData> m_requirementList = null;
    private List<Dictionary<string, object>> m_requirementParam = new List<Dictionary<string, object>>();
    /// <summary>
    /// Components read back from the scroll view once it is filled; the list is appended to and
    /// never cleared.
    /// </summary>
    private List<ListPartRebirthMonster> m_rebirthMonsterList = new List<ListPartRebirthMonster>();
    /// <summary>
    /// Kept parallel to m_rebirthMonsterList: index i records whether part i was sent in the last
    /// bulk reservation.
    /// </summary>
    private List<bool> m_requirementCheckList = new List<bool>();
    private userMonsterData m_userMonsterData = null;
	private monsterMasterData m_masterMonster = null;
	private monsterMasterData m_masterEvolvedMonster = null;
    /// <summary>
    /// Set during list building and API calls so that repeated taps, and Hide, do nothing until the
    /// call finishes.
    /// </summary>
    private bool m_apiLock = false;
    
    private MonsterIconLight m_monsterIconLight;
    private bool m_canBattle = false;           // 戦える状態かどうか
    private bool m_canBattleComplete = false; // 全て突破完了しているかどうか
    
	public override void Initialize(Dictionary<string, object> data, Action<Dictionary<string, object>> cb) {
        base.Initialize (data, cb);
        m_apiLock = false;

        m_userMonsterData = UIUtil.GetData<userMonsterData>(data, "userMonsterData");
        if(m_userMonsterData != null){
            m_masterMonster = masterDataManager.Instance.getMonsterMasterData(m_userMonsterData.MonsterId);
            if(m_masterMonster != null){
                m_requirementList = MasterDataAssets.GetMonsterRebirthDataList(m_masterMonster.MonsterCategoryId);
                // Comparing Idx values sorts ascending, e.g. Idx 3, 1, 2 becomes 1, 2, 3.
                m_requirementList.Sort((MonsterRebirthRelationTable.MonsterRebirthRelationData a, MonsterRebirthRelationTable.MonsterRebirthRelationData b)=>{
                    return a.Idx - b.Idx;
                } );
                
                // When there is no next form this stays null, and the list and evolved-monster
                // display are skipped below.
                m_masterEvolvedMonster = m_masterMonster.NextEvolveMonster;
            }

            if (m_userMonsterData.RebirthState == UserMonster.REBIRTH_STATE.CAN_BATTLE){
                m_canBattle = true;
            }

            // The battle layout needs both flags: able to battle, and rebirth requirements not all
            // cleared.
            RebirthModel rebirthModel = new RebirthModel(m_userMonsterData.MonsterMaster.MonsterCategoryId);
            if (rebirthModel.SoulReqAllExtra){
                m_canBattleComplete = true;
            }
            
            // 挑戦可能な状態の場合はレイアウトを変更する
            if (m_canBattle && !m_canBattleComplete){
                UIUtil.SetActive(m_3BtnParent, true);
                UIUtil.SetActive(m_Parent, false);
                
                // Reassigning the serialized references points every later write (scroll view,
                // labels, icon position) at the 3Btn widgets, so no other code needs to branch on
                // the layout.
                m_scrollView = m_scrollView3Btn;
                m_scrollbar = m_scrollbar3Btn;
                m_scrollThumb = m_scrollThumb3Btn;
                m_scrollPanel = m_scrollPanel3Btn;
            
                m_mainMonsterSkillName = m_mainMonsterSkillName3Btn;
                m_mainMonsterSkillDesc = m_mainMonsterSkillDesc3Btn;
                m_mainMonsterAbilityName = m_mainMonsterAbilityName3Btn;
                m_mainMonsterAbilityDesc = m_mainMonsterAbilityDesc3Btn;
                
                m_mainMonsterName = m_mainMonsterName3Btn;
                m_evoMonsterPos = m_evoMonsterPos3Btn;
            }
        } else {
            // 演出から直接開かれた場合は、違うルートを通す
            m_masterMonster = UIUtil.GetData<monsterMasterData>(data, "MMasterData");
            
            // 必要素材データセット
            if(m_masterMonster != null){
                m_requirementList = MasterDataAssets.GetMonsterRebirthDataList(m_masterMonster.MonsterCategoryId);
                m_requirementList.Sort((MonsterRebirthRelationTable.MonsterRebirthRelationData a, MonsterRebirthRelationTable.MonsterRebirthRelationData b)=>{
                    return a.Idx - b.Idx;
                } );
                
                m_masterEvolvedMonster = m_masterMonster.NextEvolveMonster;
            }
        }
        
        // The scroll view is set up here and again after data arrives; its panel is placed one
        // depth step relative to this window's panel.
        m_scrollView.Init();
        if (m_scrollView.ScrollView != null)
        {
            SetPanelDepthByParent(m_scrollView.ScrollView.panel, 1);
        }
        SetPanelDepthByParent(m_scrollPanel, 1);

        // Without an evolved monster the list is never built, the lock is never set, and neither
        // button is toggled.
        if(m_masterEvolvedMonster != null) {
            // 各要素の判定に使用する必要要素データ作成
            StartCoroutine(RequirementScheduleCheck());
        
            // 進化後モンスターデータ設定
            EvolvedMonsterDataUiSet();
        }
        
        
	}

	public override void Hide() {
		// Closing is blocked while a purchase halt is active or an API call or list build is in
		// progress.
		if (DataAgent.Instance.HaltPurchase) {
			return;
		}
		if (m_apiLock) {
			return;
		}
		base.Hide();
	}

	public override void OnFinal() {
		base.OnFinal ();
	}

	public void OnTapRebirth(){
		if (m_apiLock) {
			return;
		}
        if(m_userMonsterData == null){
            return;
        }
        
        // The image path uses the ID padded to four digits, e.g. 12 gives
        // Images/QuestMonster/monster_0012. An ID of zero or less does nothing.
        int rebirthMonsterNo = m_masterMonster.EvolutionAfterID;

		if (rebirthMonsterNo > 0 ){
			string imageName = "Images/QuestMonster/monster_";
			imageName += rebirthMonsterNo.ToString("D4");

			if(AssetManager.IsImageExists(imageName))
            {
				GoToRebirthTop();
            }
            else 
            {
                // The image is not local, so the monster asset bundle is downloaded first; success
                // moves on to the rebirth screen, and failure only releases the lock.
                m_apiLock = true;
                List<int> consumeIDs = new List<int>();
                consumeIDs.Add(rebirthMonsterNo);
                APIAccessParameter parameter = new APIAccessParameter();
                parameter.m_naMonsterIdsForConsume = consumeIDs.ToArray();
                APIAgent.Instance.Access(
                                APIAccessId.ID.MONSTER_ASSETBUNDLE,
                                this,
                                "DownloadEvolveSuccess",
                                "DownloadEvolveFail",
                                parameter,
                                false);
			}
		}
	}

    // リバース対象モンスター
	public void OnTapRebirthMonster()
    {
        if(m_masterEvolvedMonster != null)
        {
            Dictionary<string, object> param = new Dictionary<string, object>();
            // Shows the final evolution of the displayed evolved form, which
            // EvolvedMonsterDataUiSet may have advanced along the chain.
            param.Add("MonsterId", m_masterEvolvedMonster.LastEvolutionMonsterId);
            param.Add("GachaTop", true);
            UIManager.ShowModal("ModalMonsterInformation", param, (Dictionary<string, object> x) => {} );
        }
	}

	private void GoToRebirthTop() {
		Dictionary<string, object> param = new Dictionary<string, object>();
		// Only reached from OnTapRebirth after its null check, so the user monster passed here is
		// set.
		param.Add("userMonster",m_userMonsterData);

		UIManager.ChangeScreen("ScreenRebirthTop",param);
	}

	private void DownloadEvolveSuccess() {
		m_apiLock = false;
		GoToRebirthTop();
	}
	private void DownloadEvolveFail() {
		m_apiLock = false;
	}

    // 未取得の素材の出現を一括で予約する
    public void OnTapAllReservation(){
        if (m_apiLock) {
			return;
		}

        // The first time, a warning modal is shown. Its callback stores and saves the flag and
        // then reserves, so later taps reserve straight away.
        if (!ClientDataMgr.CheckClientFlag(ClientDataMgr.DATA_ID.ANDROID_PUSH_VERIFICATION)){
			Dictionary<string, object> modalParam = new Dictionary<string, object>();
			modalParam.Add("Title", UIManager.LocalizeTitleKey("PUSH_ANDROID_WARNING"));
			modalParam.Add("Message", UIManager.LocalizeKey("PUSH_ANDROID_WARNING"));
			UIManager.ShowModal("ModalMessage", modalParam, (Dictionary<string, object> x) =>
                {
                    ClientDataMgr.SetClientFlag(ClientDataMgr.DATA_ID.ANDROID_PUSH_VERIFICATION, true);
		            ClientDataMgr.SaveAll();
                    
                    ExecAllReservation();
                }
			);
			
			return;
		}else{
            ExecAllReservation();
        }
    }
    
    // 全て予約
    private void ExecAllReservation(){
        List<Dictionary<string, long>> allReservationData = new List<Dictionary<string, long>>();
        APIAccessParameter param = new APIAccessParameter();
        
        m_requirementCheckList.Clear();
        
        // Each part adds exactly one entry to m_requirementCheckList, which keeps indices aligned
        // for ReserveSuccess. Parts already reserved or with an event already open are not sent.
        for (int i = 0; i < m_rebirthMonsterList.Count; i++){
            if (!m_rebirthMonsterList[i].ReservationFlag() && !m_rebirthMonsterList[i].EventOpenFlag()){
                // World stage data is preferred (exType 10, with its push ID and open time); plain
                // stage data falls back to exType 11 with zero value and time.
                if (m_rebirthMonsterList[i].GetWorldStageData() != null){
                    Dictionary<string, long> reservedData = new Dictionary<string, long>();
                    reservedData.Add("exType", 10);
                    reservedData.Add("exValue", m_rebirthMonsterList[i].GetWorldStageData().PushId);
                    reservedData.Add("stageId", m_rebirthMonsterList[i].GetWorldStageData().WorldStageId);
                    reservedData.Add("openTime", m_rebirthMonsterList[i].GetWorldStageData().OpenTime);
                    reservedData.Add("cancelFlg", 0);
                    allReservationData.Add(reservedData);
                    
                    m_requirementCheckList.Add(true);
                    
                }else if (m_rebirthMonsterList[i].GetStageData() != null){
                    Dictionary<string, long> reservedData = new Dictionary<string, long>();
                    reservedData.Add("exType", 11);
                    reservedData.Add("exValue", 0);
                    reservedData.Add("stageId", m_rebirthMonsterList[i].GetStageData().WorldStageID);
                    reservedData.Add("openTime", 0);
                    reservedData.Add("cancelFlg", 0);
                    allReservationData.Add(reservedData);
                    
                    m_requirementCheckList.Add(true);
                }else
                {
                    // 全部取得済みの時は予約APIを飛ばさず、有効なリストをユーザーに提示する
                    m_requirementCheckList.Add(false);
                }
                                
            } else {
                // +報酬が取得完了している
                // もしくはクエストの開催中
                m_requirementCheckList.Add(false);
            }
        }
        
        param.m_parameterDictionary = new Dictionary<string, object>();
        param.m_parameterDictionary["ExData"] = allReservationData;
        
        m_apiLock = true;
        // The request is sent even when no part qualified and ExData is empty.
        APIAgent.Instance.Access(APIAccessId.ID.WORLD_EVENT_SCHEDULE_PUSH_RESERVATION, this, "ReserveSuccess" ,"ReserveError",param);
    }
    
    // 予約成功
    private void ReserveSuccess(){
        m_apiLock = false;
        
        List<EventSchedulePushResult> resultList = masterDataManager.Instance.worldQuestData.worldEventSchedulePushResult;
        EventSchedulePushResult result = new EventSchedulePushResult();
        bool allSuccess = true;
        
        // The first result supplies the title and detail shown when any entry failed.
        if (resultList.Count > 0) {
            result = resultList[0];
        }
        
        for (int i = 0; i < resultList.Count; i++){
            if (!resultList[i].successFlg){
                allSuccess = false;
            }
        }

        Dictionary<string, object> param = new Dictionary<string, object>();
        
        // 全て成功
        if (allSuccess){
            int pushLimit = masterDataManager.Instance.awsPushRegistLimit;
            int registedNum = masterDataManager.Instance.worldQuestData.EventScheulePushRegistNum;
            
            // The registered count shown is capped at the limit, e.g. 12 registered with a limit
            // of 10 shows 10.
            if (registedNum > pushLimit) {
                registedNum = pushLimit;
            }
            
            // モーダル
            if (resultList.Count > 0) {
                param.Add("Title", UIManager.LocalizeTitleKey("PUSH_RESERVE_MULTI_END"));
                // The message is formatted with the number reserved now, the registered count and
                // the limit. An empty result list, which still counts as all success, shows the
                // reservation-max message instead.
                param.Add("Message", UIUtil.Format(UIManager.LocalizeKey("PUSH_RESERVE_MULTI_END"), resultList.Count, registedNum, pushLimit));
            } else {
                param.Add("Title", UIManager.LocalizeTitleKey("EVOLVE_NAVI_RESERVATION_MAX"));
                param.Add("Message", UIManager.LocalizeKey("EVOLVE_NAVI_RESERVATION_MAX"));
            }
            
            UIManager.ShowModal("ModalMessage", param, (Dictionary<string, object> x) =>
                {
                    // 背景の予約ボタンを無効化する
                    for (int i =0; i < m_rebirthMonsterList.Count; i++){
                        // Only parts that were sent in this request have their reserve button
                        // reset.
                        if (m_requirementCheckList[i] == true){
                            m_rebirthMonsterList[i].SetupReserveData(0);
                        }
                    }
                }
            );
        // 一部成功(ブロックされていたり、取得済みの物も含めて)
        }else{
            param.Add("Title", UIManager.LocalizeKey(result.title));
            param.Add("Message", UIManager.LocalizeKey(result.detail));
            UIManager.ShowModal("ModalMessage", param, (Dictionary<string, object> x) => {});
        }
    }
    
    // 予約失敗
    private void ReserveError(){
        m_apiLock = false;
    }  
    
    // 進化先のモンスターデータの表示
    private void EvolvedMonsterDataUiSet(){
        // 進化後スキルの読み込み
        while (m_masterEvolvedMonster.RebirthStageId <= 0){
            m_masterEvolvedMonster = m_masterEvolvedMonster.NextEvolveMonster;
        }
        // モンスターアイコン表示
		if(m_monsterIconLight == null){
            // The icon widget is created under m_evoMonsterPos once and reused on later calls.
            m_monsterIconLight = (MonsterIconLight)UIManager.LoadCommonWidget("WidgetMonsterIconLight",null,m_evoMonsterPos.transform);
        }
		
		if(m_monsterIconLight != null){
			// 進化先
			m_monsterIconLight.SetMonster(m_masterEvolvedMonster.MonsterId);
		}
        
        // 名前
        m_mainMonsterName.text = m_masterEvolvedMonster.MonsterName;

       // Skill labels come from the evolved form's third action skill; labels keep their previous
       // text when the skill or ability record is missing.
       actionSkillMasterData skillData =   masterDataManager.Instance.getActionSkillMasterData(m_masterEvolvedMonster.ActionSkillId3);
       
       if (skillData != null){
            m_mainMonsterSkillName.text = skillData.SkillName;
            m_mainMonsterSkillDesc.text = skillData.SkillDescription;
       }
       
       AbilityTable.AbilityData abilityData = MasterDataAssets.GetAbilityRecord(m_masterEvolvedMonster.RebirthAbilityId);
       
       if (abilityData != null){
            m_mainMonsterAbilityName.text = abilityData.Name;
            m_mainMonsterAbilityDesc.text = abilityData.Description;
       }
    }
    
    private IEnumerator RequirementScheduleCheck(){
        // Locked first so that taps and Hide are ignored until the parts exist; the frame waits
        // let the spinner draw before the work starts.
        m_apiLock = true;
        yield return new WaitForEndOfFrame();
        
        UIManager.ShowOverlay("Spinner");
        yield return new WaitForEndOfFrame();
        yield return new WaitForEndOfFrame();
        // The schedule is refetched only when more than 600 has passed since the last fetch.
        // Success and failure both go to the same list builder, so the list is built either way.
        if (masterDataManager.Instance.worldQuestData.GetPastTimeFromSchedueGet() > 600) {
            //スケジュール用リスト取得
            APIAgent.Instance.Access(APIAccessId.ID.WORLD_GET_SUCHEDULE_EVENT_INFO, this,
                "FusitonMonsterMaterialListCreate",
                "FusitonMonsterMaterialListCreate");
        } else {
            //マテリアルパーツ作成
            FusitonMonsterMaterialListCreate();
        }
    }
    
    // 進化必要素材をスクロールパーツに登録する
    private void FusitonMonsterMaterialListCreate(){
        // One parameter dictionary is built per requirement, in the sorted order, each holding the
        // requirement under "reqData".
        m_requirementParam.Clear();
        
        for (int i = 0; i < m_requirementList.Count; i++) {
            Dictionary<string, object> param = new Dictionary<string, object>();
            param.Add("reqData", m_requirementList[i]);
            
            m_requirementParam.Add(param);
        }
        
        m_scrollView.Init();
        m_scrollView.SetData("ListPartRebirthMonster", m_requirementParam, null);
        if (m_scrollView.ScrollView != null)
        {
            SetPanelDepthByParent(m_scrollView.ScrollView.panel, 1);
        }
        
        // ここで一応取得してしまう(パフォーマンスが悪くなった時は配列の要素数だけ固定で回す)
        for (int i = 0; i < m_scrollView.ObjectList.Count; i++){
            // Reads one ListPartRebirthMonster for each object the scroll view created, in the
            // same order as ObjectList.
            m_rebirthMonsterList.Add(m_scrollView.ObjectList[i].MyGameObject.GetComponent<ListPartRebirthMonster>());
        }
        
        // Unlocking and closing the spinner here ends the state begun in RequirementScheduleCheck.
        m_apiLock = false;
        UIManager.CloseOverlay("Spinner");

        RebirthChallengeCheck();
    }
    
    //リバース全突破判定
    private void RebirthChallengeCheck(){
        // In the battle layout the buttons are left untouched. Otherwise the final-evolution
        // button shows only when every part reports cleared, which includes the case of an empty
        // list.
        if (!(m_canBattle && !m_canBattleComplete)){
            // クリアしているかどうかをチェックして、一括予約ボタンと最終進化案内ボタンのどちらをだすかを決める
            bool isCompleteRebirth = true;
            
            for (int i = 0; i < m_rebirthMonsterList.Count; i++){
                if (!m_rebirthMonsterList[i].GetClearCheck()){
                    isCompleteRebirth = false;
                }
            }
            
            if(isCompleteRebirth){
                UIUtil.SetActive(m_reservationButton, false);
                UIUtil.SetActive(m_LastButton, true);
            }else{
                UIUtil.SetActive(m_reservationButton, true);
                UIUtil.SetActive(m_LastButton, false);
            }
        }
        
        // The scrollbar and thumb are turned on a frame later, after the list has been laid out.
        StartCoroutine(ScrollBarActive());
    }
    
    private IEnumerator ScrollBarActive(){
        yield return new WaitForEndOfFrame();
        UIUtil.SetActive(m_scrollbar, true);
        UIUtil.SetActive(m_scrollThumb, true);
    }
}
