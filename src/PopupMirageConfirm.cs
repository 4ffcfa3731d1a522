/*
 * Shows the confirm popup for one layer of a tower event. Initialize reads the map object, the
 * parent callback and the layer info from the data dictionary, numbers the five level labels, and,
 * when event info is given, requests the event detail behind a spinner. On success the Init
 * coroutine waits for the open animation, then fills the stage labels, attaches the drop-item
 * widget and the party container, and selects the fifth boss. Update keeps the start button in
 * step with the party, event and request state. QuestStart checks life, possibly through a refill
 * popup, before ChangeToGameScreen spends life and starts the quest.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class PopupMirageConfirm : UIWindow
{
	/// <summary>
	/// Sprite put on a story button when it is deselected; SelectedSpriteName marks the chosen one.
	/// </summary>
	private const string NormalSpriteName = "Button_Square_Black";
	private const string SelectedSpriteName = "Button_Square_Alt2";

	private Header m_header;

	[SerializeField]
	private GameObject NormalPartyHolder;

	[SerializeField]
	private GameObject QuestStartButton;

	[SerializeField]
	private List<GameObject> InfoStoryList;

	[SerializeField]
	private List<GameObject> AttributeHolders;

	[SerializeField]
	private UITexture StageBossMonster;

	[SerializeField]
	private GameObject itemGetContainer;

	[SerializeField]
	private UILabel stageNameLabel;

	[SerializeField]
	private UILabel areaNameLabel;

	[SerializeField]
	private UILabel bossNameLabel;

	[SerializeField]
	private UILabel ConsumeStamina;

	[SerializeField]
	private UILabel m_LayerLabel ;

	[SerializeField]
	private List<GameObject> StoryButtonList;

	[SerializeField]
	private List<UILabel> StoryLabelList;

	[SerializeField]
	private GameObject m_LobiRecBtnObject;

	[SerializeField]
	private GameObject m_LobiRecCheckObject;

	[SerializeField]
	private GameObject m_LobiMicBtnObject;

	[SerializeField]
	private GameObject m_LobiMicCheckObject;

	[SerializeField]
	private GameObject m_LifeFreeCampaignObject;

	private WidgetQuestPartyContainer WQPC;

	private WidgetItemGet m_widgetItemList;

	/// <summary>
	/// Set from "EventInfo" in Initialize; the detail below is filled only by requestDetailSuccess,
	/// and the layer info comes from "LayerInfo".
	/// </summary>
	private WorldSingleEventInfo m_eventInfo;
	private WorldSingleEventInfoDetail m_eventInfoDetail;
	private WorldSingleEventLayerInfo m_eventLayerInfo;

	/// <summary>
	/// Last state applied to the start button; ToogleButton calls ChangeButtonStatus only when its
	/// computed state differs from this.
	/// </summary>
	private bool m_isAvailable = true;

	/// <summary>
	/// Becomes true only at the end of Init, so Update's check depends on the detail request having
	/// succeeded.
	/// </summary>
	private bool IsLoaded ;

	private MapObject m_mapObject;
	private TweenColor m_SingleReasonTweenColor;
	/// <summary>
	/// F1 to F5 are 0 to 4 and index StoryButtonList and MonsterList directly; the level passed for
	/// drop data is the value plus one.
	/// </summary>
	private enum STORY_INDEX {
		F1, F2, F3, F4, F5,
	};
	/// <summary>
	/// Starts at F5, so the first switchBossMonster(F5) resets and then re-highlights the same
	/// button.
	/// </summary>
	private STORY_INDEX m_storyIndex = STORY_INDEX.F5;
	/// <summary>
	/// While true, Hide does nothing at all.
	/// </summary>
	public bool m_waitingForResponse;

	private System.Action<System.Collections.Generic.Dictionary<string, object>> m_parentCallback;

	public override void Initialize (Dictionary<string, object> data, Action<Dictionary<string, object>> cb)
	{
		base.Initialize (data, cb);
		m_LifeFreeCampaignObject.SetActive(false);
		IsLoaded = false;
		// Kept for SetLastPathAndProgress when the quest starts.
		m_mapObject = UIUtil.GetData<MapObject> (data, "MapObject", null);
		m_parentCallback = UIUtil.GetData<Action<Dictionary<string, object>>>(data, "ParentCallback",null);
				
		// When recording is supported, exactly one of the mic or rec buttons is shown, chosen by
		// IsLobiMic, and its check mark follows IsLobiRec; otherwise both are hidden.
		if(RecWrapper.Instance.IsSupported){
			if(RecWrapper.Instance.IsLobiMic){
				m_LobiRecBtnObject.SetActive(false);
				m_LobiMicBtnObject.SetActive(true);
				m_LobiMicCheckObject.SetActive(RecWrapper.Instance.IsLobiRec);
			}else{
				m_LobiRecBtnObject.SetActive(true);
				m_LobiMicBtnObject.SetActive(false);
				m_LobiRecCheckObject.SetActive(RecWrapper.Instance.IsLobiRec);
			}
		}else{				
			m_LobiRecBtnObject.SetActive(false);
			m_LobiMicBtnObject.SetActive(false);
		}
		m_eventLayerInfo = UIUtil.GetData<WorldSingleEventLayerInfo> (data, "LayerInfo", null);
		// Without layer info, no labels are set and no request is sent, so Init never runs and
		// IsLoaded stays false.
		if (m_eventLayerInfo == null) {
			return;
		}
		m_LayerLabel.text = UIUtil.Format (UIManager.LocalizeKey ("MIRAGE_TOWER_HIERARCHY"), m_eventLayerInfo.LayerNumber);
		// Each layer covers five consecutive level numbers: layer 3 gives (3 - 1) * 5 + 1 = 11, so
		// the labels read 11 to 15.
		int normalStageNumber = (m_eventLayerInfo.LayerNumber - 1) * 5 + 1;
		foreach (UILabel label in StoryLabelList) {
			label.text = UIUtil.Format (UIManager.LocalizeKey ("MIRAGE_TOWER_LEVEL"), normalStageNumber++);
		}
		// With no "EventInfo" key, no spinner is shown and no request is made, so Init is never
		// started.
		if (data.ContainsKey ("EventInfo")) {
			m_eventInfo = (WorldSingleEventInfo)data ["EventInfo"];
			
			UIManager.ShowOverlay("Spinner");
			APIAccessParameter param = new APIAccessParameter();
			param.m_parameterDictionary = new Dictionary<string, object>();
			param.m_parameterDictionary.Add("singleEventId", m_eventInfo.WorldSingleEventId);
			param.m_parameterDictionary.Add("worldStageId",m_eventLayerInfo.WorldStageId);
			// The result handlers are named by string, so renaming requestDetailSuccess or
			// requestDetailFailed needs these strings changed too.
			APIAgent.Instance.Access (APIAccessId.ID.WORLD_GET_EVENT_SINGLE_DETAIL, this, "requestDetailSuccess", "requestDetailFailed", param,false);
		}
	}
	/// <summary>
	/// Started from requestDetailSuccess; waits for the window animation to finish before building
	/// the content, and closes the spinner that Initialize opened.
	/// </summary>
	private IEnumerator Init(  ) {
		while( IsAnimationPlaying() ) {
			yield return( new WaitForEndOfFrame() );
		}
		m_isAvailable = true;
		if (m_data.ContainsKey ("EventInfo")) {
			SetStageInfo ();
		}
		Dictionary<string,object> widgetData = new Dictionary<string, object>();
		widgetData.Add("stageType",5);
		// The drop widget must exist before LoadEnemyInfo, because switchBossMonster loads drop
		// data into it.
		m_widgetItemList = (WidgetItemGet)UIManager.LoadCommonWidget("WidgetSingleItemGet",widgetData);
		NGUITools.AddChildWithoutInstantiate(itemGetContainer,m_widgetItemList.gameObject);		

		LoadPartyHolder();
		if (m_eventInfoDetail != null) {
			LoadEnemyInfo ();
		}
		UIManager.CloseOverlay("Spinner");	
		IsLoaded = true;
	}
	private void SetStageInfo(  ) {
		// Reads m_eventInfo, which is set only when "EventInfo" was present, and Init calls this
		// only in that case.
		stageNameLabel.text = QuestManager.Instance.GetNormalQuestTitle( m_eventLayerInfo.WorldStageId ) ;
		areaNameLabel.text = QuestManager.Instance.GetAreaName (m_eventLayerInfo.WorldStageId).ToString();
		for (int i = 0; i < AttributeHolders.Count; i ++) {
			// Attribute is 1-based, so 1 is subtracted before comparing with the index, as the layer
			// list does with the same value.
			AttributeHolders [i].SetActive (i == m_eventInfo.Attribute - 1 ? true : false);
		}
		// Shows 0 when the layer is stamina-free, and SetLifeCampaign may then animate from the
		// real cost down to 0.
		ConsumeStamina.text = GetMirageConsumeLife(m_eventLayerInfo.WorldStageId).ToString ();
		SetLifeCampaign ();
	}
	private void LoadEnemyInfo( ) {
		// The fifth level is selected first.
		switchBossMonster( STORY_INDEX.F5);
	}

	/// <summary>
	/// Resets the previous button's sprite and highlights the new one; texture, boss name and drops
	/// change only when MonsterList has an entry at this index, while m_storyIndex is updated
	/// either way. For F2, list index 1 is used and level 2 is passed to LoadDropData.
	/// </summary>
	private void switchBossMonster( STORY_INDEX index ) {
		int storyIndex = (int)index+1;
		STORY_INDEX prevIndex = m_storyIndex;
		STORY_INDEX newIndex = index;
		StoryButtonList[(int)prevIndex].GetComponent<UIButton>().normalSprite = NormalSpriteName;
		StoryButtonList[(int)newIndex].GetComponent<UIButton>().normalSprite = SelectedSpriteName;
		// Guards the list access in setMainMonsterTexture and on the next lines.
		if (m_eventInfoDetail != null && m_eventInfoDetail.MonsterList != null && m_eventInfoDetail.MonsterList.Count > (int)index ) {
			setMainMonsterTexture( index );
			int monsterId = m_eventInfoDetail.MonsterList[ (int)index].monsterId;
			monsterMasterData mmd = masterDataManager.Instance.getMonsterMasterData ( monsterId);
			bossNameLabel.text = mmd.MonsterName;
			m_widgetItemList.SetDepthByUIWindow(this);
			m_widgetItemList.LoadDropData(m_eventLayerInfo.WorldStageId,storyIndex);
		}
		m_storyIndex = index;
	}

	public void OnTapBossMonster( int ID ) {
		// ID is cast straight to the enum, so 0 to 4 select F1 to F5; a tap on the current
		// selection is ignored.
		STORY_INDEX  index = (STORY_INDEX)ID;
		if (m_storyIndex != index) {
			switchBossMonster (index);
		}
	}

	public void OnTapBossCapture() {
		// Opens the capture modal only once a detail with a positive stage ID has loaded; its
		// close callback does nothing.
		if (m_eventInfoDetail == null || m_eventInfoDetail.WorldStageId <= 0 ) {
			return;
		}
		Dictionary<string, object> dict = new Dictionary<string, object>();

		dict.Add( "stageId", m_eventInfoDetail.WorldStageId);
		UIManager.ShowModal("PopupAdventBossCapture", dict,(d)=>{
			//閉じたら何もしない
		},false);
	}

	private void setMainMonsterTexture( STORY_INDEX index ) {
		// Does no bounds check of its own and relies on the caller's MonsterList count check.
		int monsterId = m_eventInfoDetail.MonsterList[ (int)index].monsterId;
		MonsterManager.SetMonsterTexture( monsterId, StageBossMonster, null, true );
	}

	private void LoadPartyHolder() {
		// Takes the shared party container, unlocks its scrolling and moves it under
		// NormalPartyHolder; both party callbacks are left empty.
		WQPC = QuestManager.Instance.getQuestPartyContainer(null);
		WQPC.ScrollLock(false);
		WQPC.ChangeParent(NormalPartyHolder, false);
		WQPC.SetPartyGrpChangedCallback((int _totalPartyIdx) => {
		});
		WQPC.UpdateQuestParty((int totalPartyIdx) => {
		}, false);
		WQPC.LoadPartyIndicator(this, true);
		WQPC.ChatPostButtonEnable(true, QuestManager.Instance.GetStageNameWithAreaName(m_eventLayerInfo.WorldStageId) );
		// charamelのTileが領域外になる場合があるので、本来ならInit()内で呼ばれるべき。
		// OnImageDownloadedがパネルがあるかどうか判定せずに参照するのでInit()を遅らせれない。
		// そのため、ここでアジャストする。
		SetPanelDepthByParent(WQPC.GetDisplayPanel(), 1);
	}

	private void Update(){
		// Returns only when the window is not READY and Init has not finished, so ToogleButton
		// runs once either holds.
		if( m_state != UIBase.UIState.READY && !IsLoaded ) {
			return;
		}
		ToogleButton();
	}

	private void ToogleButton()
	{
		// The button is available only when the last-used party is not empty, the event info is
		// absent or valid, and QuestManager is not waiting for a response.
		bool isAvailable = true;
		if (MonsterManager.IsEmptyParty(DataAgent.Instance.LastUsedParty))
		{
			isAvailable = false;
		}

		if (m_eventInfo != null && !m_eventInfo.IsValid)
		{
			isAvailable = false;
		}

		if (QuestManager.Instance.IsWaitingResponse)
		{
			isAvailable = false;
		}

		// Applying only on change avoids setting the sprite colour and collider every frame.
		if (m_isAvailable != isAvailable)
		{
			m_isAvailable = isAvailable;
			ChangeButtonStatus(isAvailable);
		}
	}

	private void ChangeButtonStatus(bool isAvailable)
	{
		if( isAvailable ) {
			QuestStartButton.GetComponent<UISprite>().color = new Color(1, 1, 1, 1);
			QuestStartButton.GetComponent<BoxCollider>().enabled = true;
		} else	{
			// Greyed out, and the collider is turned off so taps do not register.
			QuestStartButton.GetComponent<UISprite>().color = new Color(0.678f, 0.678f, 0.678f, 0.623f);
			QuestStartButton.GetComponent<BoxCollider>().enabled = false;
		}
	}

	public override void Hide()
	{
		// When allowed, closes the three overlays and clears the party hint flag before hiding.
		if (!m_waitingForResponse)
		{
			UIManager.CloseOverlay("SpinnerBottomLeft");
			UIManager.CloseOverlay("TutorialOverlay");
			UIManager.CloseOverlay("Spinner");

			if (DataAgent.Instance.ShowPartyHint)
			{
				DataAgent.Instance.ShowPartyHint = false;
			}

			base.Hide();
		}
	}

	public void OnLobi()
	{
		// After the settings modal closes, the recording buttons are refreshed as in Initialize,
		// but without the IsSupported check.
		UIManager.ShowModal("PopupLobiSettings", null,(x)=>{
			if(RecWrapper.Instance.IsLobiMic){
				m_LobiRecBtnObject.SetActive(false);
				m_LobiMicBtnObject.SetActive(true);
				m_LobiMicCheckObject.SetActive(RecWrapper.Instance.IsLobiRec);
			}else{
				m_LobiRecBtnObject.SetActive(true);
				m_LobiMicBtnObject.SetActive(false);
				m_LobiRecCheckObject.SetActive(RecWrapper.Instance.IsLobiRec);
			}
		});
	}

	/// <summary>
	/// Takes the stage's cost from DataAgent and forces it to 0 when checkFree is set and the layer
	/// is stamina-free; passing false gives the real cost for the campaign animation.
	/// </summary>
	private int GetMirageConsumeLife(int _stageId, bool checkFree = true){
		int consumeLife = DataAgent.Instance.GetConsumeLife(_stageId);
		if(checkFree && m_eventLayerInfo.IsStaminaFree()){
			consumeLife = 0;
		}
		return consumeLife;
	}

	public void QuestStart()
	{
		if(DataAgent.Instance.TemporaryBlock) {
			return;
		}
		int consumeLife = GetMirageConsumeLife(m_eventLayerInfo.WorldStageId);
		// If a refill would cover the cost and life is below maximum, the refill popup opens with
		// ChangeToGameScreen as its success callback, and the start stops here.
		if(IsLifeRequireMirage( m_eventLayerInfo.WorldStageId)){
			if (DataAgent.Instance.Life < DataAgent.Instance.MaxLife) {
				CallStaminaRefillPopup( ChangeToGameScreen , false );
				return;
			}
		}
		// Reached when no refill path applies; a cost still above current life shows the
		// no-stamina error instead of starting.
		if (consumeLife > DataAgent.Instance.Life) {
			Dictionary<string, object> dict = new Dictionary<string, object>();
			dict ["Title"] = UIManager.LocalizeTitleKey("ERROR_NO_STAMINA", "エラー");
			dict ["Message"] = UIManager.LocalizeKey("ERROR_NO_STAMINA");
			UIManager.ShowModal("ModalMessage",dict);
			return;
		}
		ChangeToGameScreen();
	}
	/// <summary>
	/// True when life is short of the cost but life plus MaxLife covers it. Life 10, MaxLife 50,
	/// cost 30: 10 &lt; 30 and 60 &gt;= 30 gives true; at cost 70, 60 &lt; 70 gives false, and
	/// QuestStart shows the error.
	/// </summary>
	public bool IsLifeRequireMirage( int DungeonID ){
		
		if( DataAgent.Instance.Life < GetMirageConsumeLife(DungeonID) && DataAgent.Instance.Life + DataAgent.Instance.MaxLife >= GetMirageConsumeLife(DungeonID) ){
			return true;
		}
		return false;
	}
	public void ChangeToGameScreen()
	{
		// Disabled directly, leaving m_isAvailable unchanged, so ToogleButton re-enables it only
		// if its computed state changes; StageConnectError re-enables it explicitly.
		ChangeButtonStatus(false);
		if (WQPC != null) {
			WQPC.ScrollLock(true);
		}
		// 先行消費演出
		int consumeLife = GetMirageConsumeLife(m_eventLayerInfo.WorldStageId);
		// With a cost, the header animates the drop above this window's panel depth, a sound
		// plays, and life is spent locally before the quest request.
		if (consumeLife > 0) {
			WindowIndicator wind = UIManager.GetWindow("WindowIndicator") as WindowIndicator ;
			Header im = wind.header;
			int baseDepth = this.transform.GetComponent<UIWidget> ().panel.depth;
			im.AnimateLifeConsume( consumeLife, null, baseDepth);
			GameSoundManager.Instance.playSE (GameSoundManager._SOUND_SE._SOUND_SE_LIFE_DOWN,false,false,3);
			DataAgent.Instance.IsLifeAnimation = true;
			DataAgent.Instance.ConsumeLife (m_eventLayerInfo.WorldStageId);
		}
		// Progress is recorded from the map object here, and again by stage ID once the connection
		// succeeds.
		WorldMapDataManager.Instance.SetLastPathAndProgress (m_mapObject);

		// LocalQuestMgrの保存ファイルを削除
		LocalQuestMgr.DeleteSaveFile();
		// One of the two handlers below runs, and each unlocks the party scrolling locked above.
		QuestManager.Instance.QuestStartWithCB(StageConnectSuccess, StageConnectError);

	}

	/// <summary>
	/// Clears the life animation flags, switches to the battle screen, and only then hides this
	/// popup.
	/// </summary>
	private void StageConnectSuccess(){
		WorldMapDataManager.Instance.SetLastPathAndProgress (m_eventLayerInfo.WorldStageId);

		GameSoundManager.Instance.playBGM (GameSoundManager._SOUND_BGM._SOUND_BGM_START_QUEST);
		DataAgent.Instance.IsLifeAnimation = false;
		DataAgent.Instance.AnimateLife = 0;
		if (WQPC != null) {
			WQPC.ScrollLock(false);
		}
		Dictionary<string, object> dict = new Dictionary<string, object>();
		dict.Add("transitionType", UITransitionComponent.TRANSITION_TYPE.SOLO_BATTLE);
		dict.Add("minWaitTime", masterDataManager.Instance.BATTLE_LOAD_WAIT_TIME);
		UIManager.ChangeScreen("ScreenBattle", dict, "FadeImage");
		Hide();
	}

	/// <summary>
	/// Undoes the scroll lock and the life animation flags and turns the start button back on.
	/// </summary>
	private void StageConnectError(APIAccessCallbackArgument _arg){
		if (WQPC != null) {
			WQPC.ScrollLock (false);
		}
		DataAgent.Instance.IsLifeAnimation = false;
		DataAgent.Instance.AnimateLife = 0;
		ChangeButtonStatus(true);
	}


	// スタミナ補充
	private void CallStaminaRefillPopup(Action RefillSuccessCB = null, bool IsMulti = false ) {
		// Scrolling stays locked while the refill modal is open; SwipeReset, run when the modal
		// closes, unlocks it.
		if (WQPC != null) {
			WQPC.ScrollLock(true);
		}
		Dictionary<string,object> dict = new Dictionary<string, object>();
		// Both branches hide the banner; the success callback is added only when one is given.
		if (RefillSuccessCB != null) {
			dict.Add("SuccessCB", RefillSuccessCB);
			dict.Add("hideBanner", true);
			UIManager.ShowModal("PopupRefillStamina", dict , SwipeReset);
		} else {
			dict.Add("hideBanner", true);
			UIManager.ShowModal("PopupRefillStamina", dict , SwipeReset);
		}
	}

	public void SwipeReset( Dictionary<string, object> Param ) {
		// During the tutorial scrolling is left locked.
		if (TutorialManager.Instance.IsTutorial ) {
			return;
		}
		if (WQPC != null) {
			WQPC.ScrollLock(false);
		}
	}

	public override void OnFinal() {
		// The parent is notified with null before the base teardown.
		if(m_parentCallback != null)
			m_parentCallback(null);
		base.OnFinal();
	}

	private void CampaignLifeFreeFirstTime() {
		// Uses the real cost, ignoring the free flag, so the label can count down from it to 0.
		int consumeLife =  GetMirageConsumeLife(m_eventLayerInfo.WorldStageId ,false);
		int old_consumeLife = 0 ;
		
		// stamina アニメーション
		StartCoroutine( StartLifeNumCount( ConsumeStamina, consumeLife , old_consumeLife ) );
		// Shows the free-campaign badge that Initialize hid.
		m_LifeFreeCampaignObject.SetActive (true);
	}
	
	private void SetLifeCampaign() {
		// Runs the free-stamina animation only for a stamina-free layer.
		if (m_eventLayerInfo.IsStaminaFree()) {
			CampaignLifeFreeFirstTime();
		}
	}

	private void requestDetailSuccess(){
		Debug.Log("ok");
		WorldQuestData worldQuestData = masterDataManager.Instance.worldQuestData ;
		// The detail comes from master data for this stage and may be null, in which case Init
		// skips LoadEnemyInfo.
		m_eventInfoDetail = worldQuestData.GetWorldSingleEventDetail(m_eventLayerInfo.WorldStageId);
		StartCoroutine(Init());
	}
	private void requestDetailFailed(){
		Debug.Log("Faild");
		// Only the spinner is closed; Init is not started, so the content stays empty and IsLoaded
		// stays false.
		UIManager.CloseOverlay("Spinner");	
	}

	// 先行消費数アニメーション
	private IEnumerator StartLifeNumCount( UILabel _single , int _singleFrom, int _singleTo ) {
		while ( IsAnimationPlaying() ) {
			yield return ( new WaitForEndOfFrame() );
		}
		float _waitTime = 0.4f;
		// Runs only when counting down. From 20 to 0, the label first grows from scale 1 to 2 over
		// 0.4 seconds with overshoot easing.
		if ( _single != null && ( _singleFrom > _singleTo ) ) {
			iTween.ValueTo( gameObject, iTween.Hash( "time", _waitTime, "from", 1f, "to", 2f, "easetype", iTween.EaseType.easeOutBack, "onupdate", new Action<float>((float value) => {
				if ( _single != null ) {
					float scale = value;
					_single.gameObject.transform.localScale = new Vector3( scale , scale , 1f ) ;
				}
			})));
		}
		yield return new WaitForSeconds(_waitTime);
		if ( _single != null && ( _singleFrom > _singleTo ) ) {
			// It then counts down with scale 1 + (value - to) / (from - to): 20 gives 2, 10 gives
			// 1.5 and 0 gives 1, so the label shrinks back as the number falls; from > to keeps
			// the divisor positive.
			iTween.ValueTo( gameObject, iTween.Hash( "time", 0.4f, "from", _singleFrom , "to", _singleTo, "oncomplete", new Action<float>((float value) => {
			}), "oncompletetarget", gameObject , "onupdate", new Action<float>((float value) => {
				if ( _single != null ) {
					_single.text = ((int)value).ToString() ;
					float addScale = 1f + ( value  - (float)_singleTo  ) / ( (float)_singleFrom - (float)_singleTo ) ;
					_single.gameObject.transform.localScale = new Vector3( addScale , addScale , 1f ) ;
				}
			})));
		}
	}

	private void StartLifeAnimation( bool _single = false ) {
		// Acts only when the tween colour object is set and _single is true, moving it to local y
		// 43 over 0.5 seconds and then calling finishSingle on this object.
		if ( m_SingleReasonTweenColor != null && _single == true ) {
			m_SingleReasonTweenColor.gameObject.SetActive(true);
			iTween.MoveTo( m_SingleReasonTweenColor.gameObject, iTween.Hash("y", 43f, "islocal",  true, "easetype", iTween.EaseType.easeOutQuad, "time", 0.5f, "onComplete", "finishSingle", "onCompleteTarget", gameObject ) );
		}
	}

}
