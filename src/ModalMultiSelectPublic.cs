/// <summary>
/// Shows the multiplayer choice window for one stage, letting the player either call friends by
/// creating a lobby or search for an existing room. Initialize reads the stage, the difficulty info
/// and the callbacks from the data dictionary. CallFriends passes through a stamina check before
/// opening the lobby filter modal, while SearchRoom opens the join popup directly. ClickedFlag
/// blocks repeated taps and is cleared only when the opened popup closes. Hide resets the
/// multiplayer state and socket before closing.
/// </summary>
public class ModalMultiSelectPublic : UIWindow
{
	//Private
	private int StageID = -1;
	private bool ClickedFlag;

	private System.Action<System.Collections.Generic.Dictionary<string, object>> callFriends_callBack;
	private System.Action QuestConfirmHide_callBack;
	private WorldEventDifficultyInfo m_difInfo;

	private bool	m_isPreloadInit;

	public override void Initialize(System.Collections.Generic.Dictionary<string, object> data, System.Action<System.Collections.Generic.Dictionary<string, object>> cb)
	{
		base.Initialize(data, cb);
		// A null data dictionary marks a preload initialisation; Update then returns early for as
		// long as the window exists.
		m_isPreloadInit = data == null;
		// Registers Hide so that closing the lobby also closes this window.
		MultiplayerSystem.Lobby.AddCloseCallBack(Hide);

		if(data != null && data.ContainsKey("ConfirmGPS"))
			callFriends_callBack = data["ConfirmGPS"] as System.Action<System.Collections.Generic.Dictionary<string, object>>;
		if(data != null && data.ContainsKey("QuestConfirmHide"))
			QuestConfirmHide_callBack = data["QuestConfirmHide"] as System.Action;

		if(data != null && data.ContainsKey("stageID"))
			StageID = (int)data["stageID"];
		if(data != null && data.ContainsKey("WorldEventDifficultyInfo"))
			m_difInfo = (WorldEventDifficultyInfo)data["WorldEventDifficultyInfo"];

		MultiplayerSystem.Lobby.GetLobbyListSameStage = false;
	
		ClickedFlag = false;
	}

	void Update()
	{
		if(m_state != UIState.READY)
		{
			return;
		}
		
		//============ 以下はreadyのみ	================
		if(IsAnimationPlaying() || m_isPreloadInit)
		{
			return;
		}


	}

	// -------------------------------------------------------------------
	// Event
	// -------------------------------------------------------------------
	//友達呼ぶ
	public void CallFriends()
	{
		// The flag is set before any popup opens and is cleared by that popup's close callback.
		// The no-stamina message closes the window without clearing it.
		if(ClickedFlag == true)
			return;

		ClickedFlag = true;

		StaminaReFill(CreateLobbySetting);
	}


	public void SearchRoom()
	{
		if(ClickedFlag == true)
			return;

		ClickedFlag = true;

		//行くクエストをセットする
		MultiplayerSystem.Lobby.SetStageID(StageID);

		System.Collections.Generic.Dictionary<string, object> data = new System.Collections.Generic.Dictionary<string, object>();
		data.Add("createLobby", new System.Action(CreateLobbySetting));
		data.Add("StageID", StageID);
		data.Add("QuestConfirmHide", QuestConfirmHide_callBack);

		UIManager.ShowModal("PopupMultiplayerJoin", data, (System.Collections.Generic.Dictionary<string, object> dict) => {
			ClickedFlag = false;
		}, false);
	}

	/// <summary>
	/// Example with a cost of 5: stamina 3 of max 10 opens the refill popup; stamina 5 runs the
	/// callback directly. With a cost of 25 and stamina 10 of 10, the refill check fails and the
	/// error message appears.
	/// </summary>
	void StaminaReFill(System.Action _success_CallBack)
	{
		int consume = GetConsumeLife(StageID);
		if(IsLifeRequire(StageID) && masterDataManager.Instance.userDataInfo.Stamina < masterDataManager.Instance.userDataInfo.StaminaMax)
		{
			System.Collections.Generic.Dictionary<string, object>PopupData = new System.Collections.Generic.Dictionary<string, object>();
			PopupData.Add("SuccessCB", _success_CallBack);
			PopupData.Add("MoveToMulti", new System.Action(MoveToLobbyList));
			PopupData.Add("IsMulti", true);
			PopupData.Add("HIDE", true);
			UIManager.ShowModal("PopupRefillStamina", PopupData, ResetDataFromReFill, false);
		}
		else if(consume > masterDataManager.Instance.userDataInfo.Stamina)
		{
			System.Collections.Generic.Dictionary<string, object>PopupData = new System.Collections.Generic.Dictionary<string, object>();

			PopupData.Add("Title", UIManager.LocalizeTitleKey("ERROR_NO_STAMINA", "エラー"));
			PopupData.Add("Message", UIManager.LocalizeKey("ERROR_NO_STAMINA", null));

			UIManager.ShowModal("ModalMessage", PopupData, (System.Collections.Generic.Dictionary<string, object> dict) => {
				Hide();
			}, false);
		}
		else
		{
			_success_CallBack();
		}
	}
	void CreateLobbySetting()
	{
		System.Collections.Generic.Dictionary<string, object>PopupData = new System.Collections.Generic.Dictionary<string, object>();
		if(callFriends_callBack != null)
			PopupData.Add("createLobbyCallBack", callFriends_callBack);
		
		UIManager.ShowModal("ModalMultiFilterTerms", PopupData, (System.Collections.Generic.Dictionary<string, object> dict) => {
			ClickedFlag = false;
		}, false);
	}

	// -------------------------------------------------------------------
	// Utility
	// -------------------------------------------------------------------

	//クエストによって消費スタミナが違う
	int GetConsumeLife(int _stageID)
	{
		// Before the first multiplayer challenge of a world event difficulty the cost is 0, so
		// with non-negative stamina neither popup branch is taken.
		if(m_difInfo != null && m_difInfo.HasMultiChallenged == false)
			return 0;
		
		return DataAgent.Instance.GetConsumeLife(_stageID, true, false);
	}
		
	//スタミナ補充が必要かどうか
	bool IsLifeRequire(int dungeonId)
	{
		int nLife		= masterDataManager.Instance.userDataInfo.Stamina;
		int nMaxLife	= masterDataManager.Instance.userDataInfo.StaminaMax;
		//費消スタミナが足りない場合
		if ( nLife < GetConsumeLife(dungeonId) && nLife + nMaxLife >= GetConsumeLife(dungeonId) )
		{
			return true;
		}
		return false;
	}

	void MoveToLobbyList()
	{
		// Closes the lobby popups and the quest confirmation before reopening the join list
		// without data.
		MultiplayerSystem.Lobby.CloseLobbyPopUps();
		QuestConfirmHide_callBack();
		UIManager.ShowModal("PopupMultiplayerJoin", null, null, false);
	}


	void ResetDataFromReFill(System.Collections.Generic.Dictionary<string, object> dict)
	{
		ClickedFlag = false;
	}

	public override void Hide()
	{
		try{
			MultiplayerSystem.Instance.State = MultiplayerSystem.MultiplayerState.NOT_IN_USE;
			MultiplayerSystem.Instance.ResetGameSocket();
		}catch(System.Exception e)
		{
			// A failed reset is only logged, so base.Hide still runs.
			UnityEngine.Debug.Log(e.Message);
		}

		base.Hide();
	}


}
