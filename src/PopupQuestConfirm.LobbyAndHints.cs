/*
 * Starts hosting a multiplayer lobby from the quest confirm popup, and runs the hint and tutorial
 * boards shown over it. ConfirmGPS creates the lobby at once when a location or a cached one
 * exists; otherwise it registers GPSCallback and asks for a location. Both paths end in
 * CreateLobbyOK or CreateLobbyFAIL, which release the wait lock and scroll lock. The hint
 * coroutines snapshot m_uniqueDisplayCount, wait about half a second, and stop if it changed
 * meanwhile. Tutorial boards go through the shared TOM overlay, whose taps send a tutorial check
 * answered by TutorialActionCheckSuccess or TutorialActionCheckFaild. OnFinal saves the party and
 * clears state when the popup closes.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

public partial class PopupQuestConfirm : UIWindow {

	//マルチボタン押した時のコールバック
	void ConfirmGPS(Dictionary<string,object> dict)
	{
		// The spinner stays up through the asynchronous lobby or location work; it is closed by
		// CreateLobbyOK, CreateLobbyFAIL or the GPS error paths.
		UIManager.ShowOverlay("SpinnerBottomLeft");
		Debug.Log("party index =========== > "+ m_currentPartyIndex);
		// GPSCallback creates the lobby from a fresh location only while the mode is MODE_NORMAL,
		// so the mode must be set before any location request below.
		MultiplayerSystem.Instance.MultiGPSMode = MultiplayerSystem.MULTI_GPS_MODE.MODE_NORMAL;
		// すでにGPS情報取れてたらそのまま処理回るようにする
		if (MultiplayerSystem.Instance.HasGPSLocation() || MultiplayerSystem.Instance.HasGPSCache())
		{
			// With only a cached location, a refresh is requested, but lobby creation goes ahead
			// without waiting for it.
			if(!MultiplayerSystem.Instance.HasGPSLocation())
			{
				MultiplayerSystem.Instance.UpdateLocation();
			}
			MultiplayerSystem.Lobby.CreateLobby(DungeonID, MultiplayerSystem.Lobby.GetDeckNum(), CreateLobbyOK, CreateLobbyFAIL);
			return;
		}
		// The callback is registered before UpdateLocation so that the result reaches GPSCallback;
		// CreateLobbyOK later calls GPSUpdateCallbackNull.
		MultiplayerSystem.Instance.RegisterGPSUpdateCallback(GPSCallback);
		MultiplayerSystem.Instance.UpdateLocation();
	}
	
	//ポップアップを表示するためのメソッド
	void ShowGPSError(bool _isPositionBonus = false)
	{
		// A failed position-bonus lookup does not stop hosting: confirming that dialog still calls
		// CreateLobby, so the spinner is left shown there. Otherwise, confirming only unlocks the
		// popup.
		Dictionary<string, object> Dialog = new Dictionary<string, object>();
		
		if (_isPositionBonus)
		{  // GPS情報が取れない場合はPopup画面を返す 現在の位置情報が特定されなかった場合等
			Dialog.Add("Title", UIManager.LocalizeTitleKey("GET_GPS_FAIL_CAUTION","GPS情報の取得に失敗しました") );
			Dialog.Add("Message", UIManager.LocalizeKey("GET_GPS_FAIL_CAUTION", "端末の設定や周りの環境などを\n整えてから再度お試しください"));
			Dialog.Add("ConfirmText", UIManager.LocalizeKey("NEXT_BUTTON"));
			string indicator = "ModalMessage";
			// When master data supplies a GPS description URL, the browsable modal is used. The
			// indexer overwrites the confirm text already added, and BrowseUrl is added.
			if (!string.IsNullOrEmpty(masterDataManager.Instance.gpsDescSiteUrl))
			{
				indicator = "ModalBrowsableMessage";
				Dialog["ConfirmText"] = UIManager.LocalizeKey("MODAL_BROWSE_OK");
				Dialog.Add("BrowseUrl", masterDataManager.Instance.gpsDescSiteUrl);
			}
			UIManager.ShowModal(indicator, Dialog, delegate (Dictionary<string,object> result){
				//OGPOD-1845. Send current pos are GPS.
				MultiplayerSystem.Lobby.CreateLobby(DungeonID, MultiplayerSystem.Lobby.GetDeckNum(), CreateLobbyOK, CreateLobbyFAIL);
			});
		}
		else
		{
			string title = string.Empty;
			string msg = string.Empty;
			// The device-disabled state gets the host error text; every other state gets the
			// no-signal text.
			if(MultiplayerSystem.Instance.MultiGPSState == MultiplayerSystem.MULTI_GPS_STATE.USER_DEVICE_DISABLE)
			{
				title = UIManager.LocalizeKey("ERROR_GET_GPS_TITLE");
				msg = UIManager.LocalizeKey("ERROR_NO_GPS_HOST");
			}
			else
			{
				title = UIManager.LocalizeTitleKey("GET_GPS_FAIL_NO_SIGNAL_ANDROID", "位置情報取得エラー");
				msg = UIManager.LocalizeKey("GET_GPS_FAIL_NO_SIGNAL_ANDROID", "端末の設定→位置情報から位置情報の設定がONになっているか確認してください\nまたモバイルネットワーク又はWifiから位置情報を特定する設定にしてください");
			}
			Dialog.Add("Title", title);
			Dialog.Add("Message", msg);
			Dialog.Add("ConfirmText", UIManager.LocalizeKey("BATTLEMENU_BUTTON1"));
			UIManager.CloseOverlay("SpinnerBottomLeft");
			string indicator = "ModalMessage";
			if (!string.IsNullOrEmpty(masterDataManager.Instance.gpsDescSiteUrl))
			{
				indicator = "ModalBrowsableMessage";
				Dialog["ConfirmText"] = UIManager.LocalizeKey("MODAL_BROWSE_OK");
				Dialog.Add("BrowseUrl", masterDataManager.Instance.gpsDescSiteUrl);
			}
			//ここでGPSとれなかった通知
			UIManager.ShowModal(indicator, Dialog, delegate(Dictionary<string, object> result) {
				//ModalMessage表示前にクローズチェック安全のために入れておく
				MultiplayerSystem.Lobby.CloseLobbyPopUps();

				//ロック解除
				setWaitResponse(false);
				// WQPC may be null, so each scroll unlock in this file is guarded.
				if( WQPC != null ) WQPC.ScrollLock(false);
			});
		}
	}

	//GPS取得コールバック
	void GPSCallback()
	{
		// There are three outcomes. In normal mode with a location, the lobby is created. In force
		// mode with a forced location, the world event decides. Anything else shows the host GPS
		// error and unlocks the popup. Example: an event with IsForceGPS true and a state other
		// than GET_LOCATION_SUCCESS calls ShowGPSError(false); with HasPositionBonus true, it
		// shows the bonus dialog and the lobby is still created.
		UIManager.ShowOverlay("SpinnerBottomLeft");
		//GPSが取れたらマルチ開始
		if (MultiplayerSystem.Instance.HasGPSLocation() && MultiplayerSystem.Instance.MultiGPSMode == MultiplayerSystem.MULTI_GPS_MODE.MODE_NORMAL )
		{
			MultiplayerSystem.Lobby.CreateLobby(DungeonID, MultiplayerSystem.Lobby.GetDeckNum(), CreateLobbyOK, CreateLobbyFAIL);
		}
		else if (MultiplayerSystem.Instance.HasForceGPSLocation && MultiplayerSystem.Instance.MultiGPSMode == MultiplayerSystem.MULTI_GPS_MODE.MODE_FORCE)
		{
			// A missing world event leaves both flags false, so the lobby is created without
			// checking the GPS state.
			WorldEventInfo worldEvent = masterDataManager.Instance.getWorldEventInfo(DungeonID, false);
			bool isPositionBonus = false;
			bool isForceGPS = false;
			if(worldEvent != null)
			{
				isPositionBonus = worldEvent.HasPositionBonus;
				isForceGPS = worldEvent.IsForceGPS;
			}
			Debug.Log("Is this stage open position bonus ?? -> "+isPositionBonus +" , is force gps? -> "+isForceGPS );
			//ポジションボーナスがONの場合はポップアップ
			if(isPositionBonus || isForceGPS)
			{
				Debug.Log("gps state ==== "+MultiplayerSystem.Instance.MultiGPSState );
				if (MultiplayerSystem.Instance.MultiGPSState == MultiplayerSystem.MULTI_GPS_STATE.GET_LOCATION_SUCCESS ) // フォースでも取れてたら
				{
					MultiplayerSystem.Lobby.CreateLobby(DungeonID, MultiplayerSystem.Lobby.GetDeckNum(), CreateLobbyOK, CreateLobbyFAIL);
				}
				//[OGPOD-1626] トラブル時はすぐ返すようにする。
				else
				{
					ShowGPSError(isPositionBonus);
					return;
				}
			}
			//ポジションボーナスがOFFの場合(通知パネル)
			else
			{
				MultiplayerSystem.Lobby.CreateLobby(DungeonID, MultiplayerSystem.Lobby.GetDeckNum(), CreateLobbyOK, CreateLobbyFAIL);
			}
		}
		else
		{
			// This branch also covers normal mode when no location arrived.
			UIManager.CloseOverlay("SpinnerBottomLeft");
			MultiplayerSystem.Lobby.CloseSettingWindow();

			Dictionary<string, object> Dialog = new Dictionary<string, object>();
			Dialog.Add("Title", UIManager.LocalizeKey("ERROR_GET_GPS_TITLE"));
			Dialog.Add("Message", UIManager.LocalizeKey("ERROR_NO_GPS_HOST"));
			Dialog.Add("ConfirmText", UIManager.LocalizeKey("BATTLEMENU_BUTTON1"));
			UIManager.ShowModal("ModalMessage", Dialog, delegate(Dictionary<string, object> result) {
				//ModalMessage表示前にクローズチェック安全のために入れておく
				MultiplayerSystem.Lobby.CloseLobbyPopUps();

				//ロック解除
				setWaitResponse(false);
				if( WQPC != null ) WQPC.ScrollLock(false);
			});
		}
	}

	/// <summary>
	/// Passed as the close callback of the lobby modal in CreateLobbyOK; it gives control back to
	/// party selection by releasing the wait lock and the scroll lock.
	/// </summary>
	void ReturnToPartySelect(Dictionary<string,object> d = null /* Unused */)
	{
		setWaitResponse(false);
		if( WQPC != null ) WQPC.ScrollLock(false);
	}

	/// <summary>
	/// Any open tutorial overlay is closed before it is shown again. The tap continues into
	/// CreateLobbyOK with an empty code.
	/// </summary>
	void CreateLobbyTutorial(string code)
	{
		UIManager.CloseOverlay("TutorialOverlay");
		TOM = UIManager.ShowOverlay("TutorialOverlay").GetComponent<TutorialOverlayManager>();
		
		string Message = UIManager.LocalizeKey("TUTORIAL_MULTI1");
		TOM.ShowMessage(Message, TutorialOverlayManager.Middle, true);
		
		TOM.OnTap = ()=> {
			UIManager.CloseOverlay("TutorialOverlay");
			CreateLobbyOK(string.Empty);
		};
	}

	// OGPOD-1573 作成後モーダル
	void CreateLobbyOK(string code)
	{
		// Releases the locks, closes the lobby setting window and the overlays, and drops the GPS
		// update callback before the lobby modal opens.
		setWaitResponse(false);
		MultiplayerSystem.Lobby.CloseSettingWindow();
		MultiplayerSystem.Instance.GPSUpdateCallbackNull();
		UIManager.CloseOverlay("SpinnerBottomLeft");
		UIManager.CloseOverlay("TutorialOverlay");
		// An empty party is never saved as the last used one.
		if (!MonsterManager.IsEmptyParty(MultiplayerSystem.Lobby.GetDeckNum())) {
			MonsterManager.SaveLastUsedParty(MultiplayerSystem.Lobby.GetDeckNum());
		}
		if( WQPC != null ) WQPC.ScrollLock(false);
		// ここでロビー待機画面を出す。
		Dictionary<string, object> Temp = new Dictionary<string, object>();
		// The lobby modal receives the deck, the dungeon, the host flag and this popup as
		// GoToGame; closing it runs ReturnToPartySelect.
		Temp["selected_party"] = MultiplayerSystem.Lobby.GetDeckNum();
		Temp["dungeon_id"] = DungeonID;
		Temp["is_host"] = true;
		Temp.Add("GoToGame", this );
		UIManager.ShowModal("PopupMultiPlayerLobby",Temp,ReturnToPartySelect);
	}

	/// <summary>
	/// The server's code becomes the dialog title. The failure is reported as a socket error before
	/// the modal opens, and confirming the modal resets the game socket.
	/// </summary>
	void CreateLobbyFAIL(string code, string msg)
	{
		UIManager.CloseOverlay("SpinnerBottomLeft");
		//隠す
		MultiplayerSystem.Lobby.CloseSettingWindow();
		MultiplayerSystem.Lobby.CloseLobbyPopUps();

		//ロック解除
		setWaitResponse(false);
		if( WQPC != null ) WQPC.ScrollLock(false);

		
		Dictionary<string, object> Dialog = new Dictionary<string, object>();
		Dialog.Add("Title", code);
		Dialog.Add("Message", msg);
		Dialog.Add("ConfirmText", UIManager.LocalizeKey("BATTLEMENU_BUTTON1"));

		//NetError 非同期中にマルチホスト押された時のエラー送信
		UIUtil.reportError(masterDataManager.REPORT_NET_ERROR.SOCKET_ERR, "CreateLobbyFAIL", "", code, msg);
		UIManager.ShowModal("ModalMessage", Dialog, delegate (Dictionary<string, object> dict)
		{
			MultiplayerSystem.Instance.ResetGameSocket();
		});
	}
	//スタミナ開始
	void CallStaminaRefillPopup(Action RefillSuccessCB=null,bool IsMulti = false)
	{
		// Scrolling stays locked while the refill popup is open; SwipeReset is passed as its close
		// callback.
		if( WQPC != null ) WQPC.ScrollLock(true);
		
		Dictionary<string,object> Param = new Dictionary<string, object>();
		// Without a success callback the parameter dictionary stays empty, so no multi or banner
		// options are passed. hideBanner is added only on a retry.
		if(RefillSuccessCB != null)
		{
			Param.Add("SuccessCB",RefillSuccessCB);
			
			Action ToMulti = ()=>
			{
				MoveToMultiLobby();
			};
			Param.Add("MoveToMulti",ToMulti);
			Param.Add("IsMulti",IsMulti);
			if(IsRetry)
				Param.Add("hideBanner","hideBanner");
		}
		UIManager.ShowModal("PopupRefillStamina",Param,SwipeReset);
	}

	//マルチプレイヤージョインのモーダルを表示
	void MoveToMultiLobby()
	{
		// This popup hides before the join modal opens.
		Hide();
		UIManager.ShowModal("PopupMultiplayerJoin",null,null);
	}

	//  OGPOD-1461 ガチャを引いた後のチュートリアル演出
	IEnumerator StartTransSkillTutorial()
	{
		// The bottom buttons, scrolling, party editing and item touches are all locked first. Each
		// early exit below restores them, while m_transTutorial stays true on every path.
		for( int i = 0 ; i < BottomButtonContainer.Length ; i++ ) {
			BottomButtonContainer[i].SetActive(false);
		}
		
		m_transTutorial = true;
		if( WQPC != null ) {
			WQPC.ScrollLock(true);
			WQPC.EditButtonEnable(false);
		}
		if( m_widgetItem != null ) {
			m_widgetItem.SetDropItemObjectTouchEnabled(false);
		}
		setWaitResponse(true);

		// Snapshot compared after the wait to detect that the popup was displayed again.
		int displayCount = m_uniqueDisplayCount;

		// Without a loaded world map, no hint can be resolved, so the UI is restored and the
		// coroutine stops.
		if (!WorldMapDataManager.Instance.IsWorldMapLoaded()) {
			for( int i = 0 ; i < BottomButtonContainer.Length ; i++ ) {
				BottomButtonContainer[i].SetActive(true);
			}
			m_transTutorial = true;
			if( WQPC != null ) {
				WQPC.ScrollLock(false);
				WQPC.EditButtonEnable(true);
			}
			if( m_widgetItem != null ) {
				m_widgetItem.SetDropItemObjectTouchEnabled(true);
			}
			setWaitResponse(false);
			yield break;
		}
		yield return new WaitForSeconds(0.5f);
		setWaitResponse(false);

		// The display changed during the wait, so the locks are released instead of opening a
		// board.
		if (displayCount != m_uniqueDisplayCount)
		{
			for (int i = 0; i < BottomButtonContainer.Length; i++)
			{
				BottomButtonContainer[i].SetActive(true);
			}
			m_transTutorial = true;
			if (WQPC != null)
			{
				WQPC.ScrollLock(false);
				WQPC.EditButtonEnable(true);
			}
            if (m_widgetItem != null)
            {
                m_widgetItem.SetDropItemObjectTouchEnabled(true);
            }

            setWaitResponse(false);
            yield break;
        }

        // Only party editing is re-enabled here; scrolling and the bottom buttons stay locked for
        // the board that follows.
        if (WQPC != null) WQPC.EditButtonEnable(true);

        // An index above 0 means the stage sits at an island hint point, and that hint opens in
        // tutorial mode. An index of 0 falls through to the trans skill board.
        int checkindex = GetIslandHintCheckIndex(DungeonID);
		if (checkindex > 0)
		{
			OpenIslandHintTipsBoard(checkindex, true);
		}
		else OpenTransTutorialFirst();
	}
	//島ヒント
	IEnumerator ShowIslandHint()
	{
		// The coroutine exits without showing anything when the map is not loaded, when the
		// display changed, or when a merchant popup is open.
		int displayCount = m_uniqueDisplayCount;

		if (!WorldMapDataManager.Instance.IsWorldMapLoaded())
		{
			yield break;
		}

		yield return new WaitForSeconds(0.5f);

        // Polls once per frame while the tutorial party message is on screen.
        while (TutorialManager.Instance.IsShowTransTutorialPartyMessage()) // チュートリアル着せ替えメッセージ中は表示しない
        {
            yield return new WaitForEndOfFrame();
        }

        if (displayCount != m_uniqueDisplayCount)
		{
			yield break;
		}

		// 事前ギミックのロード中ならヒントのポップアップは出さない
		if (UIManager.Internal != null)
		{
			UIBase popup = UIManager.GetWindowLike("PopupMerchant");
			if (popup != null)
			{
				yield break;
			}
		}

		// PNP holds path then progress. Arenas are skipped, and a hint whose flag is already 1 is
		// skipped. Example: if the first BASIC object on the check path unlocks at progress 5, the
		// board opens only when Prog is 5.
		List<int> PNP = WorldMapDataManager.Instance.GetPathAndProgress(DungeonID);
		if (m_stageData.Type != (int)WorldDungeonType.ARENA && PNP != null)
		{
			int Path = PNP[0];
			int Prog = PNP[1];
			int CheckPath = DataAgent.Instance.ConvertPathToCheckPath(Path);
			if (CheckPath != 0)
			{
				int CheckIndex = DataAgent.Instance.ConvertCheckPathToFlag(CheckPath);
				if (DataAgent.Instance.IslandHints[CheckIndex] != 1)
				{
					//OnProgで発動するようにする
					int CheckProgress = 0;
					// If the path has no BASIC object, CheckProgress stays 0, so the hint matches
					// progress 0.
					List<MapObject> MapObjectList = WorldMapDataManager.Instance.MapPaths[CheckPath].GetObjectList();

                    foreach (MapObject MO in MapObjectList)
                    {
                        if (MO.GetType() == MapObject.MapObjectType.BASIC)
                        {
                            CheckProgress = MO.GetUnlockProgress();
                            break;
                        }
                    }
                    if (Prog == CheckProgress)
                    {
                        OpenIslandHintTipsBoard(CheckIndex);
                    }
				}
			}
		}
	}
	//島ヒントポップアップ表示
	void OpenIslandHintTipsBoard(int _CheckIndex, bool _TutorialCheck = false)
	{//特定のホップアップが開いていたら閉じる
		// The cast assumes the window found is a ModalNewsInfo; any other type throws
		// InvalidCastException.
		if (UIManager.Internal != null)
		{
			UIBase popup = UIManager.GetWindowLike("PopupNewsInfo");
			if (popup != null)
			{
				ModalNewsInfo popup2 = (ModalNewsInfo)popup;
				popup2.Hide();
			}
		}

		// The island flag is saved as soon as the board opens, before any tap.
		HasForcePopup = true;
        DataAgent.Instance.SaveIslandFlag(_CheckIndex);
		TOM = UIManager.ShowOverlay("TutorialOverlay").GetComponent<TutorialOverlayManager>();
        // Both the text key and the image name are built from the check index.
        string Message = UIManager.LocalizeKey("ISLAND_HINT_" + _CheckIndex, "各島ヒント!");
        TOM.HideBoard(true);
		TOM.ShowCommonBoardSmall("tutorial_island_" + _CheckIndex, Message, false, false, false, false, false, false);
		TOM.GachaTappedOnTutorial = false;

        // In tutorial mode a tap sends the tutorial check with actionId 1, skipped while a
        // response is pending. Otherwise, only the first tap asks for gacha merchant info, with
        // TOM as receiver, and GachaTappedOnTutorial blocks repeats.
        TOM.OnTap = () => {
			if (_TutorialCheck)
			{
				if (!m_waitingForResponse) {
					APIAccessParameter Param_ = new APIAccessParameter();
					Param_.m_parameterDictionary = new Dictionary<string, object>() {
					{ "actionId", 1 }
				};
					APIAgent.Instance.Access( APIAccessId.ID.TUTORIAL_CHECK_ACTION, this,"TutorialActionCheckSuccess","TutorialActionCheckFaild",Param_,false);
					setWaitResponse(true);
				}
			}// ヒント内容のページに遷移する為の処理
			else if (!TOM.GachaTappedOnTutorial)
			{
				TOM.GachaTappedOnTutorial = true;
				APIAccessParameter Param_ = new APIAccessParameter();
				Param_.m_nWorldDungeonId = DungeonID;
				APIAgent.Instance.Access(APIAccessId.ID.WORLD_GET_GACHA_MERCHANT_INFO, TOM, "GachaMerchantSuccess", "GachaMerchantFail", Param_, false);
			}
        };
	}
	//トランケレッテチュートリアル２回目スキル付け替え説明
	void OpenTransTutorialFirst()
	{
		//ダンジョンインフォの表記
		TOM = UIManager.ShowOverlay("TutorialOverlay").GetComponent<TutorialOverlayManager>();	
		// The tap sends the same tutorial check request as the island hint in tutorial mode.
		string Message = UIManager.LocalizeKey("TRANS_SKILL_TUTORIAL_CONFIRM_1");
		TOM.ShowCommonBoardSmall("tutorial_trans_skill_confirm", Message, false, false, false, false, false, false);
		TOM.GachaTappedOnTutorial = false;
		//タップ時の処理
		TOM.OnTap = () => {
			if (!m_waitingForResponse) {
				APIAccessParameter Param_ = new APIAccessParameter();
                Param_.m_parameterDictionary = new Dictionary<string, object>() {
                    { "actionId", 1 }
                };
                APIAgent.Instance.Access( APIAccessId.ID.TUTORIAL_CHECK_ACTION, this,"TutorialActionCheckSuccess","TutorialActionCheckFaild",Param_,false);
				setWaitResponse(true);
			}
		};
	}
	//降臨初回表示の
	IEnumerator ShowEventHint()
	{
		// The board is shown only for the stage of the first advent map object, and only while the
		// Unlockability sub-step is unset. The explicit cast throws if that object is another
		// type, and a null passes the cast and ends the coroutine.
		int displayCount = m_uniqueDisplayCount;
		WorldMap Map = WorldMapManager.GetNowWorldMap();
		if( Map == null ) yield break;
		MapObjectEventLevel MO = (MapObjectEventLevel) Map.GetAdventMapObject(0);
		if( MO == null ) yield break;
		int ChaosDragonStageID = MO.StageID;
		if( !DataAgent.Instance.SubTutorialFlag[DataAgent.SubStep.Unlockability] && DungeonID == ChaosDragonStageID ) {
			yield return new WaitForSeconds(0.5f);

			if (displayCount != m_uniqueDisplayCount)
			{
				yield break;
			}

			TOM = UIManager.ShowOverlay("TutorialOverlay").GetComponent<TutorialOverlayManager>();
			TOM.HideCursors();
			string Message = UIManager.LocalizeKey("TUTORIAL_EVENT_HINT","降臨チュートリアル");
			string imagepath = "tutorial_ordeal2";
			 TOM.ShowCommonBoardSmall(imagepath, Message, false, false, false, false, false, false);

            TOM.OnTap = () => {
				TOM.HideBoard(true);
			};

			// After the board shows, the tutorial step is queued with ReserveAccess, without
			// callbacks, and the sub-step is saved, so the hint appears once.
			APIAccessParameter Param = new APIAccessParameter();
			Param.m_nTutorialStep = (int)TutorialStepNew.STEPS.LOADING_TUTORIAL_1;
			APIAgent.Instance.ReserveAccess( APIAccessId.ID.TUTORIAL_SET_STEP, Param, null, null, null);
			DataAgent.Instance.SaveSubTutorialStep(DataAgent.SubStep.Unlockability);
		}
	}
	//パーティ編成ヒント
	IEnumerator ShowPartyHint()
	{
		int displayCount = m_uniqueDisplayCount;

		//ポップアップ演出があるので、最上段に移動してOnStart内で表示
		yield return new WaitForSeconds(0.5f);

		if (displayCount != m_uniqueDisplayCount)
		{
			yield break;
		}

		TOM = UIManager.ShowOverlay("TutorialOverlay").GetComponent<TutorialOverlayManager>();

		// The text is the fallback for localization only. For a dungeon that is neither POLLON nor
		// Gacha20NextStageId, LocalizeMesg stays empty.
		string Mesg ="さっき手に入れたモンスターを入れましょう";
		string LocalizeMesg = string.Empty;
		if( DungeonID == (int)WorldMapDataManager.WORLD.POLLON) {//初回降臨
			//実際はチュートリアル２回目で降臨遅れて来た人が見せられてしまうが、パーティ編成のテキストIDがstage３と同じなのでいいかな
            LocalizeMesg = UIManager.LocalizeKey("TUTORIAL_PARTY_MESSAGE_STAGE3_01", Mesg);
            // The sub status is set only in the POLLON branch.
            TutorialManager.Instance.SetSubStatus(TutorialManager.SUB_STATUS.STAGE3_PARTY_EDIT);

        } else if( DungeonID == (int)TutorialManager.Instance.Gacha20NextStageId) {
			LocalizeMesg = UIManager.LocalizeKey("TUTORIAL_PARTY_MESSAGE_STAGE7_01",Mesg);
		}

		QuestManager.Instance.DungeonID = DungeonID;
		TOM.ShowMessage( LocalizeMesg ,TutorialOverlayManager.Middle, true);
        // The tap points the cursor at the first TutorialHelper and locks scrolling and item
        // touches so the guided step is the only input.
        TOM.OnTap = () => {
			TOM.HideBoard(true);
			Vector3 Pos = TutorialHelper[0].transform.localPosition;
			TOM.ShowCursor(Pos, 0);
			if( WQPC != null ) WQPC.ScrollLock(true);
			if( m_widgetItem != null ) {
				m_widgetItem.SetDropItemObjectTouchEnabled(false);
			}
		};
	}
	//ヒントポップアップから各島内容への遷移
	public void TutorialActionCheckSuccess() {
		// StepType comes from the TRANS_SKILL entry of TutorialAction and stays 0 when that key is
		// absent. The bottom buttons are hidden for every step type.
		setWaitResponse(false);
		TOM = UIManager.ShowOverlay("TutorialOverlay").GetComponent<TutorialOverlayManager>();
		if (TOM != null) {
			TOM.HideBoard(true);
		}
		//何のチュートリアルか判断
		int StepType = 0;
		if (TutorialManager.Instance.TutorialAction.ContainsKey((int)TutorialManager.TUTORIAL_CHECK_ACTION_ID.TRANS_SKILL))
		{
			StepType = TutorialManager.Instance.TutorialAction[(int)TutorialManager.TUTORIAL_CHECK_ACTION_ID.TRANS_SKILL];
		}
		for (int i = 0; i < BottomButtonContainer.Length; i ++) {
			BottomButtonContainer[i].SetActive(false);
		}

		// Steps 1 and 2 both switch to TRANS_TUTO_PARTY_INDEX, hide the close button and refresh
		// the indicator. Only step 1 checks TOM for null.
		if (StepType == 1)// トランケレッテチュートリアル
		{
			string Message = UIManager.LocalizeKey("BATTLE_TRANSTUTO_S01");
			CloseButton.SetActive(false);
			DataAgent.Instance.LastUsedParty = masterDataManager.Instance.TRANS_TUTO_PARTY_INDEX;
			m_currentPartyIndex = DataAgent.Instance.LastUsedParty;
			PartyIndicator.UpdateIndicator(userData.ConvertTotalPartyIdxToByGrp(m_currentPartyIndex), true);
			WQPC.UpdateQuestParty(null);
			if (TOM != null)
			{
				TOM.ShowMessage(Message, TutorialOverlayManager.Middle, true);
				TOM.OnTap = () => {
					// When TransTutorialMonserCheck is false, the cursor guides party editing.
					// Otherwise, the popup enters UI tutorial mode.
					if (!TutorialManager.Instance.TransTutorialMonserCheck())
					{
						TOM.HideBoard(true);
						Vector3 Pos = TutorialHelper[0].transform.localPosition;
						TOM.ShowCursor(Pos, 0);
						m_transTutorial = true;
						if (WQPC != null) WQPC.ScrollLock(true);
						if (m_widgetItem != null)
						{
							m_widgetItem.SetDropItemObjectTouchEnabled(false);
						}
					}
					else
					{
						TOM.HideBoard(true);
						m_transTutorial = true;
						SetUITutorialMode();
					}
				};
			}
		} else if (StepType == 2)// ガチャ２回目以降スキル付け替え
		{
			// トランケレッテ同様の対応
			string Message = UIManager.LocalizeKey("BATTLE_TRANSTUTO_S01");
			CloseButton.SetActive(false);
			DataAgent.Instance.LastUsedParty = masterDataManager.Instance.TRANS_TUTO_PARTY_INDEX;
			m_currentPartyIndex = DataAgent.Instance.LastUsedParty;
			PartyIndicator.UpdateIndicator(userData.ConvertTotalPartyIdxToByGrp(m_currentPartyIndex), true);
			WQPC.UpdateQuestParty(null);
			TOM.ShowMessage(Message, TutorialOverlayManager.Middle, true);
			TOM.OnTap = () => {
                if (!TutorialManager.Instance.TransTutorialMonserCheck())
                {
                    this.TOM.HideBoard(true);
                    Vector3 Pos = TutorialHelper[0].transform.localPosition;
                    TOM.ShowCursor(Pos, 0);
                    m_transTutorial = true;
                    if (WQPC != null) WQPC.ScrollLock(true);
                    if (m_widgetItem != null)
                    {
                        m_widgetItem.SetDropItemObjectTouchEnabled(false);
                    }
                }
                else
                {
                    TOM.HideBoard(true);
                    m_transTutorial = true;
                    SetUITutorialMode();
                }
            };
		}
		else
		{
			// Any other step only clears the party hint and ungrays the first two buttons.
			DataAgent.Instance.ShowPartyHint = false;
			SetGray(ButtonContainer[0],false);
			SetGray(ButtonContainer[1],false);
		}
	}
	//島ヒント達成状態確認
	int GetIslandHintCheckIndex(int _stageId)
	{
		// Uses the same path and progress match as ShowIslandHint, without its arena and flag
		// checks. It returns 0 when the stage has no path, when the check path is 0, or when
		// progress differs.
		List<int> PNP = WorldMapDataManager.Instance.GetPathAndProgress(_stageId);
		if (PNP != null)
		{
			int Path = PNP[0];
			int Prog = PNP[1];
			int CheckPath = DataAgent.Instance.ConvertPathToCheckPath(Path);
			if (CheckPath != 0)
			{
				int CheckIndex = DataAgent.Instance.ConvertCheckPathToFlag(CheckPath);
				int CheckProgress = 0;
				List<MapObject> MapObjectList = WorldMapDataManager.Instance.MapPaths[CheckPath].GetObjectList();
                foreach (MapObject MO in MapObjectList)
                {
                    if (MO.GetType() == MapObject.MapObjectType.BASIC)
                    {
                        CheckProgress = MO.GetUnlockProgress();
                        break;
                    }
                }

                if (Prog == CheckProgress)
				{
					return CheckIndex;
				}
				return 0;
			}
			return 0;
		}
		return 0;
	}
	//エラーからのテキスト取得
	public void TutorialActionCheckFaild() {
		// On failure, the board is hidden, the wait lock is released and the popup hides.
		TOM = UIManager.ShowOverlay("TutorialOverlay").GetComponent<TutorialOverlayManager>();
		if (TOM != null) {
			TOM.HideBoard(true);
		}
		//ダンジョンインフォボード表示リクエスト
		setWaitResponse(false);
		Hide();
	}

	/// <summary>
	/// Raises the final event.
	/// </summary>
	public override void OnFinal(){
  		// Restores the start buttons, saves a non-empty party unless m_isPreloadInit is set, and
  		// cancels an active forced transit of type MULTIJOIN, before clear and the base OnFinal.
  		RemoveSubPopBossCapture();

		m_showMonsterCheckDialog = false;
		if (QuestStartBtn != null) {
			QuestStartBtn.SetActive(true);
		}
		if (ButtonContainer[1] != null)
		{
			ButtonContainer[1].SetActive(true);
		}
		if (!MonsterManager.IsEmptyParty(m_currentPartyIndex) && !m_isPreloadInit) {
			MonsterManager.SaveLastUsedParty (m_currentPartyIndex);
		}

		FirstExecManager fm = FirstExecManager.Instance;
        if (fm != null && fm.isForceTransitActive() && fm.forceTransitSchemeData.GetTransitType == ForceTransitSchemeData.TransitType.MULTIJOIN && !m_isPreloadInit)
        {
            fm.cancelForceTransit(true);
        }
        clear();
		base.OnFinal ();

    }

	private void LoadPartyIndicator()
	{
		// The current deck count is capped at DeckNumTotalMax before the indicator is built. The
		// widget moves to the no-blur layer, one panel depth above its parent.
		int cur = masterDataManager.Instance.userDataInfo.CurrentDeckNumByGrp;
		if (cur > MonsterManager.DeckNumTotalMax)
			cur = MonsterManager.DeckNumTotalMax;

		UIBase ui = UIManager.LoadCommonWidget("PartyIndicator", null, null);
		PartyIndicator = ui.GetComponent<PageIndicator>();
        PartyIndicator.BuildIndicator(cur, 4, true, null);
		UIUtil.RecursiveLayerChange(ui.gameObject.transform, UIManager.LayerNoBlur);
		SetPanelDepthByParent(ui.gameObject.GetComponent<UIPanel>(), 1);
        NGUITools.AddChildWithoutInstantiate(gameObject, ui.gameObject);
	}

	private void UpdatePartyIndicator()
	{
		int cur = masterDataManager.Instance.userDataInfo.CurrentDeckNumByGrp;
		if (cur > MonsterManager.DeckNumTotalMax)
			cur = MonsterManager.DeckNumTotalMax;

		// The indicator changes by the difference from its current bulb count. Example: a capped
		// count of 6 against 4 bulbs passes 2; a smaller count passes a negative value.
		int diff = cur - PartyIndicator.BulbCount;
		PartyIndicator.AddSubIndicator(diff);
	}

	//ダンジョンインフォボード構築
	private void BuildInfoBoard(bool Reset = false)
	{
		m_questTitle.text = TitleInfo;

		// Only the holder at index Attr and the background at EmblemAttr are active. An index
		// outside either list hides all of that list.
		for(int i=0; i < AttributeHolders.Count ; i ++){
			AttributeHolders[i].SetActive(i != Attr ? false : true);
		}

		for(int i = 0; i < AttributeBack.Count ; i ++){
			AttributeBack[i].SetActive(i != EmblemAttr ? false : true);
		}

		AreaName.text = QuestManager.Instance.GetAreaName(DungeonID).ToString();
	}
}
