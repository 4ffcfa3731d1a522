/*
 * Runs a multiplayer role-selection modal that checks stamina before each multiplayer action and
 * then opens the next step: the room filter modal, a direct public lobby, a LINE confirmation or
 * the room search popup. Initialize reads callbacks, the stage ID and difficulty info from data,
 * and shows the owner-determined button only for certain event boss stages. Each of the four click
 * actions sets ClickedFlag to block repeated clicks, and several of the modals they open clear it
 * from their close callbacks. Update polls each frame for a forced LINE multiplayer transit and
 * then starts the LINE lobby flow.
 */
using System;
using System.Collections.Generic;
using UnityEngine;


	[Obsolete("deprecated at 2.0")]
	public class ModalMultiRole : UIWindow {

		private bool ClickedFlag = false;
		private int StageID = -1;
		private System.Action<Dictionary<string, object>> callFriends_callBack = null;
		private System.Action QuestConfirmHide_callBack = null;

		[SerializeField] private GameObject m_OwenerDeterminedObj = null;
		private WorldEventDifficultyInfo m_difInfo = null;

		/// <summary>
		/// True when Initialize received null data, which marks a preload initialization; Update
		/// then does nothing.
		/// </summary>
		private bool m_isPreloadInit = false;


		public override void Initialize(Dictionary<string, object> data, System.Action<Dictionary<string, object>> cb)
		{
			base.Initialize(data, cb);
	
			// !! 特殊ケース ★★★★★ Preload初期化のコールバック検知
			m_isPreloadInit = (data == null);

			MultiplayerSystem.Lobby.AddCloseCallBack(this.Hide);

			if(data!=null){
				if (data.ContainsKey("ConfirmGPS")) {
					callFriends_callBack = data["ConfirmGPS"] as System.Action<Dictionary<string, object>>;
				}

				if (data.ContainsKey("QuestConfirmHide")) {
					QuestConfirmHide_callBack =  data["QuestConfirmHide"] as System.Action;
				}

				if (data.ContainsKey("stageID")) {
					StageID = (int)data["stageID"];
				}

				if (data.ContainsKey("WorldEventDifficultyInfo")) {
					m_difInfo = (WorldEventDifficultyInfo)data["WorldEventDifficultyInfo"];
				}
			}
	
			if (this.m_OwenerDeterminedObj != null) {
				Debug.Log ("m_OwenerDeterminedObj is not null");

				if (m_difInfo != null) {
					// The button appears only when difficulty is 2 or 3 and the stage's master
					// data has Type 2. Any other values, or missing difficulty info or master
					// data, hide it.
					if ((m_difInfo.Difficulty == 2) || (m_difInfo.Difficulty == 3)) {
						Debug.Log ("normal or hard!");
						WorldStageMasterData wsmd = masterDataManager.Instance.getWorldStageMasterData (m_difInfo.WorldStageId);
						if (wsmd != null) {
							if (wsmd.Type == 2) {	// イベントステージのボスステージのみオーナー決定バトルにできる
								m_OwenerDeterminedObj.SetActive (true);	// ボタンが表示されるよ！
							} else {
								m_OwenerDeterminedObj.SetActive (false);
							}
						} else {
							m_OwenerDeterminedObj.SetActive (false);
						}
					} else {
						Debug.Log ("m_difInfo is null");
						m_OwenerDeterminedObj.SetActive (false);
					}
				} else {
					Debug.Log ("m_difInfo is null");
					m_OwenerDeterminedObj.SetActive (false);
				}
			}

			MultiplayerSystem.Lobby.GetLobbyListSameStage = false;

			this.ClickedFlag = false;
		}



		private void Update()
		{
			// アニメーションチェック
			if( m_state != UIBase.UIState.READY ){
				return;
			}

			// アニメ再生チェック
			if( this.IsAnimationPlaying() || m_isPreloadInit ){
				return;
			}


			// ライン2人マルチ処理
			FirstExecManager femInst = Singleton<FirstExecManager>.Instance;
			// Starts the LINE lobby flow when a forced transit of type MULTIJOIN is active, this
			// player is the host and the transit routed through ModalMultiRole. This runs every
			// frame, so after the first call CreateLobbyForLINE's ClickedFlag guard makes later
			// frames return early.
			if (femInst != null) {
				if (femInst.isForceTransitActive () && (femInst.forceTransitSchemeData.GetTransitType == ForceTransitSchemeData.TransitType.MULTIJOIN)) {
					if (femInst.forceTransitSchemeData.isHostEqualSelf () && femInst.forceTransitSchemeData.transitedRoute ("ModalMultiRole")) {
						CreateLobbyForLINE ();
					}
				}
			}
		}


		/// <summary>
		/// The cost is 0 when difficulty info exists and the stage has not yet been challenged in
		/// multiplayer; otherwise DataAgent supplies the cost for the stage.
		/// </summary>
		private int GetConsumeLife(int _stageID){
		if(m_difInfo!=null){
			if (!m_difInfo.HasMultiChallenged) {
				return 0;
			} 
		}
		return DataAgent.Instance.GetConsumeLife(_stageID, true, false);
	}

	/// <summary>
	/// True when current stamina falls short of the cost but a refill could cover it. For example,
	/// stamina 5, max 50 and cost 10 give 5 &lt; 10 and 55 &gt;= 10, so the result is true.
	/// </summary>
	private bool IsLifeRequire(int dungeonId)
	{
		int stamina = masterDataManager.Instance.userDataInfo.Stamina;
		int _max_stamina=masterDataManager.Instance.userDataInfo.StaminaMax;

		if(stamina < GetConsumeLife(dungeonId) &&
			stamina + _max_stamina  >= GetConsumeLife(dungeonId)) {
			return true;
		}		

		return false;
	}

		private void StaminaReFill(System.Action _success_CallBack) {
		
			//コンシューム実数を取得
		int _consume =GetConsumeLife(StageID);
	
		// Three outcomes. When a refill would help and stamina is below max, the refill popup
		// opens. When the cost still exceeds stamina, a no-stamina error hides this modal.
		// Otherwise the success callback runs at once. The refill popup gets MoveToLobbyList as a
		// way back to multiplayer and clears ClickedFlag when it closes.
		if (IsLifeRequire (StageID) == true && masterDataManager.Instance.userDataInfo.Stamina < masterDataManager.Instance.userDataInfo.StaminaMax) {

			Dictionary<string, object> dict = new Dictionary<string, object>() ;
			dict.Add("SuccessCB", _success_CallBack);
			dict.Add ("MoveToMulti", new System.Action (MoveToLobbyList));
			dict.Add("IsMulti", true);
			dict.Add ("HIDE",true);	
			UIManager.ShowModal("PopupRefillStamina", dict, new System.Action<Dictionary<string, object>>( ResetDataFromReFill),false);
			
		} else if (_consume > masterDataManager.Instance.userDataInfo.Stamina) {
			Dictionary<string, object> dict = new Dictionary<string, object>() ;
			dict.Add("Title", UIManager.LocalizeTitleKey("ERROR_NO_STAMINA", "エラー"));
			dict.Add("Message", UIManager.LocalizeKey("ERROR_NO_STAMINA", null));

			UIManager.ShowModal("ModalMessage", dict, delegate(Dictionary<string, object> t) {
				Hide();
			},false);

		} else {
			_success_CallBack ();
		}
	}

//マルチする際に一緒に遊ぶ人を決める画面に一旦戻る
		private void MoveToLobbyList(){
		
		// Closes lobby popups, invokes the quest confirm hide callback given in Initialize, then
		// opens the join popup without data.
		MultiplayerSystem.Lobby.CloseLobbyPopUps ();
		QuestConfirmHide_callBack();
		UIManager.ShowModal("PopupMultiplayerJoin", null,null,false);
	}
	
	// Used for the friends and rooms button.
	// Descriptive emphasis on rooms, not friends. 

	public void CallFriends(){
		// Checks stamina first, then opens the room filter modal.
		if(ClickedFlag) return;
		ClickedFlag = true;
		//staminaチェック、足りない時は、RefillPopupを表示

		StaminaReFill (new System.Action (CreateLobbySetting));

		
	}
	private void ResetDataFromReFill(Dictionary<string, object> dict) {
		ClickedFlag=false;	
	}


	private void CreateLobbySetting (){

		Dictionary<string, object> data = new Dictionary<string, object>();
		if (callFriends_callBack != null) {
			// Forwards the ConfirmGPS callback from Initialize so the filter modal's CreateLobby
			// can invoke it.
			data.Add ("createLobbyCallBack", callFriends_callBack);
		}	

		UIManager.ShowModal("ModalMultiFilterTerms",data,delegate(Dictionary<string, object> dict) {
			this.ClickedFlag=false;
		},false);
	}


	public void CreateLobbyWithoutSetting(){
		if(ClickedFlag) return;
		ClickedFlag = true;
	
		// After the stamina check, creates a public, non-LINE room without the filter modal by
		// invoking the ConfirmGPS callback directly.
		StaminaReFill (() => {
			MultiplayerSystem.Lobby.IsPublicRoom = true;
			MultiplayerSystem.Lobby.IsPrivateRoom = false;
			MultiplayerSystem.Lobby.IsLINERoom = false;
			if(callFriends_callBack != null){
				callFriends_callBack(null);
			}
			
		});
	}

		public void CreateLobbyForLINE(){
		if(ClickedFlag) return;
		ClickedFlag = true;

			//////////////////////////////////
			// メニューのターンが切り替わって JFが変わった 等の
			// 挙動変更の場合はここにコード追加
			if (!masterDataManager.Instance.useLineMultiSystemFlg) {
				// When LINE multiplayer is disabled in master data, a popup is shown and
				// ClickedFlag is cleared so the player can choose again.
				Singleton<FirstExecManager>.Instance.popupDisabledLineMulti ();
				ClickedFlag=false;
				return;
			}
			//////////////////////////////////


			StaminaReFill (() => {
			
				// Builds the LINE connect message for the stage; the confirm modal's result goes
				// to OnSelectCreateLobbyForLINE2.
				string lineConnectMessage = UIUtil.ReplaceLine (SocialManager.GetLineConnectForMultiMessage(StageID));
				string modal = "ModalLineConfirm";

				Dictionary<string, object> data = new Dictionary<string, object> ();
				data.Add ("Message", lineConnectMessage);
				data.Add ("LineConnect", "true");
				UIManager.ShowModal (modal, data, this.OnSelectCreateLobbyForLINE2, false);
			});
	}

	private void OnSelectCreateLobbyForLINE2(Dictionary<string, object> result)
	{
		// Only a Response of "success" invokes the ConfirmGPS callback; any other result clears
		// ClickedFlag so the buttons respond again.
		if (result.ContainsKey("Response") && ((string)result["Response"]).Equals("success")) {
			if (callFriends_callBack != null)
			{
				callFriends_callBack (null);
			}
		} else {
			ClickedFlag=false;
		}

	}


	
	// Show the room search modal
	public void SearchRoom() {
	
		if(ClickedFlag) return;
		ClickedFlag = true;
	//連打防止
		MultiplayerSystem.Lobby.SetStageID(StageID);
		Dictionary<string, object> data = new Dictionary<string, object>();
		data.Add("createLobby",new System.Action(CreateLobbySetting));
		data.Add("StageID",StageID);
		data.Add("QuestConfirmHide", QuestConfirmHide_callBack);

		UIManager.ShowModal("PopupMultiplayerJoin", data,delegate(Dictionary<string, object> dict) {
			this.ClickedFlag=false;
		},false);
	}

		public override void Hide()
		{
			// base.Hide sits outside the try, so the window hides even if resetting the
			// multiplayer state throws.
			try{
			MultiplayerSystem.Instance.State = MultiplayerSystem.MultiplayerState.NOT_IN_USE;
			MultiplayerSystem.Instance.ResetGameSocket();
			}catch(Exception e)
			{

				Debug.Log(e.Message);
			}
			base.Hide ();
		}
	
	
	}
