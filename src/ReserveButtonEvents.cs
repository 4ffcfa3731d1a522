/*
 * Drives the reserve and reserved buttons for schedule push notifications. When
 * masterDataManager.Instance.awsPushFlg is set it uses a server reservation API; otherwise it
 * registers local pushes. SetButtonData must run first: it stores the callbacks, takes the
 * schedule list from the data dictionary, and sets the button look and the title text that later
 * dialogs show. Tap handlers check isButtonLock and show confirmation or limit modals, then either
 * call APIAccessReserve or register or cancel local pushes. APIAccessReserve raises the lock and
 * reports it to the parent; the success and error handlers release it and fire the finish
 * callback.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// プッシュ通知予約ボタン制御
/// </summary>
public class ReserveButtonEvents : MonoBehaviour
{

	/// <summary>
	/// Selects the branch in SetButtonData and APIAccessReserve; SetButtonData always sets
	/// SOULGATE.
	/// </summary>
	public enum RESEARVE_TYPE
	{
		SOULGATE,
		EVENT,
	};

	private RESEARVE_TYPE e_ReserveType;				/// プッシュ通知タイプ列挙子

	[SerializeField]
	private UIButton buttonChallenge;					/// アタックボタン
	
	[SerializeField]
	private UIButton buttonResearve;					/// 予約ボタン
	
	[SerializeField]
	private UIButton buttonResearved;					/// 予約済ボタン
	
	System.Action CallbackReserveApiFinish;				/// 予約完了時コールバック関数
	System.Action<bool> CallbackSetParentBool;			/// 親にタッチロック型を送る時のコールバック型
	System.Action CallbackToEvent;						/// イベントチェクメソッドを呼ぶ時のコールバック型

	private string titleText;							/// ダンジョン名
	/// <summary>
	/// APIAccessReserve sets this to true for the duration of a request. ReservedSuccess,
	/// ReserveError, the non-EventList path of ReserveSuccess or a declined cancel dialog clear it
	/// again. While it is true, tap handlers on the server path return at once.
	/// </summary>
	public bool isButtonLock;							/// ボタンロック制御
	
	List<WorldSeedEventInfo> m_dailyScheduleInfo;		/// ソウルゲート日時情報リスト
	private int m_pushId;								/// プッシュ通知ID
	private int m_stageId;								/// ステージID


	/// <summary>
	/// ボタンデータセットAPI
	/// </summary>
	public void SetButtonData(
		Dictionary<string, object> data, 
		System.Action callbackFunction = null , 
		System.Action<bool> callbackSetButtonBool = null, 
		System.Action callbackToEvent = null )
	{
		//コールバック関数をセットする
		if( callbackFunction != null ){ CallbackReserveApiFinish = callbackFunction; }
		// These two callbacks keep their previous values when null is passed, but CallbackToEvent
		// below is overwritten even with null.
		if( callbackSetButtonBool != null ){ CallbackSetParentBool = callbackSetButtonBool; }
		CallbackToEvent = callbackToEvent;

		//プッシュ通知ボタンのタイプセット
		e_ReserveType = RESEARVE_TYPE.SOULGATE;

		switch( e_ReserveType ){
		case RESEARVE_TYPE.SOULGATE:		//--ソウルゲート用--
			//予約情報をセットする
			if (data.ContainsKey ("WorldDailyScheduleInfoList")){
				// The list is only replaced when the key is present, so a call without it keeps
				// the schedule from an earlier call.
				m_dailyScheduleInfo = (List<WorldSeedEventInfo>)data["WorldDailyScheduleInfoList"];
			}
			// Runs after the list is stored because the reserved look is derived from it.
			SetPushButton();
			
			if (m_dailyScheduleInfo != null) {
				// The title shown in every reserve dialog comes from the first schedule entry's
				// stage.
				titleText = QuestManager.Instance.GetNormalQuestTitle (m_dailyScheduleInfo[0].WorldStageId);
			}

			break;
		}
	}


	/// <summary>
	/// 予約ボタン押し API
	/// </summary>
	public void TapPushReserveButton()
	{
		//プッシュ通知フラグがたっているか
		if( masterDataManager.Instance.awsPushFlg ){
			//AWSプッシュ通知予約API開始
			if (isButtonLock) { return ;}
			
			//通知予約限界数を取得
			int LandTime = masterDataManager.Instance.awsPushRegistLimit;
			//イベント設定数を更新
			int monsterTime = masterDataManager.Instance.worldQuestData.EventScheulePushRegistNum;
			// At or over the limit nothing is reserved. The count is capped to the limit for
			// display (with limit 5 and 7 registered, 5 is shown), and the method returns after
			// the limit dialog.
			if ( monsterTime >= LandTime ) {
				monsterTime = LandTime;
				//通知上限オーバーアラートを表示
				Dictionary<string, object> ParamAlert = new Dictionary<string, object> ();
				ParamAlert.Add("Message", UIManager.LocalizeKey ("RESERVE_LIMIT_TEXT"));
				ParamAlert.Add("IsLimit",true);
				ParamAlert.Add("StageName", titleText );
				ParamAlert.Add("ReserveNum", monsterTime.ToString() );
				
				UIManager.ShowModal ("ModalReserveMessage", ParamAlert, (Dictionary<string, object> x ) =>{
					// Only when the dialog result contains EventList does CallbackToEvent run; the
					// button lock is not touched here.
					if (x.ContainsKey ("EventList")){
						//イベント開始からのイベントチェックを行う
						if( CallbackToEvent != null ){ CallbackToEvent(); }
					}

				},false);
				return ;
			}
			
			//初回かチェック
			if( ClientDataMgr.CheckClientFlag( ClientDataMgr.DATA_ID.ANDROID_PUSH_VERIFICATION ) == false )
			{
				Dictionary<string, object> param = new Dictionary<string, object> ();
				param.Add("Message", UIManager.LocalizeKey ("RESERVE_END_TEXT"));
				param.Add ("StageName", titleText);
				param.Add ("ReserveNum", monsterTime.ToString());
				
				UIManager.ShowModal ("ModalReserveMessage", param, (Dictionary<string, object> x) => {
					// Runs on any close of the dialog, since the result is not inspected.
					ClientDataMgr.SetClientFlag(ClientDataMgr.DATA_ID.ANDROID_PUSH_VERIFICATION, true);
					ClientDataMgr.SaveAll();
					APIAccessReserve(0);
				},false);
				
			}
			//予約API開始
			else{
				APIAccessReserve(0);
			}
			
		}
		else{
			//ローカルプッシュ予約開始
			SetPushNotification();
		}
	}
	
	
	/// <summary>
	/// キャンセルボタン押し API
	/// </summary>
	public void TapPushCancelButton()
	{
		//プッシュ通知フラグがたっているか
		if( masterDataManager.Instance.awsPushFlg ){
			if (isButtonLock) {return ;}
			
			int LandTime = masterDataManager.Instance.awsPushRegistLimit;
			//イベント設定数を更新
			int monsterTime = masterDataManager.Instance.worldQuestData.EventScheulePushRegistNum;
			// Unlike the reserve path, being at the limit is allowed here; the count is only
			// capped for the message, e.g. 7 registered with limit 5 displays 5 and 5.
			if( monsterTime > LandTime) { monsterTime = LandTime; }
			//キャンセル確認アラートを表示
			Dictionary<string, object> param = new Dictionary<string, object> ();
			param.Add("Title", UIManager.LocalizeTitleKey ("PUSH_RELESE_CONFRMATION"));
			// The localized text is filled with the stage title, the current count and the limit,
			// in that order.
			param.Add("Message", UIUtil.Format(UIManager.LocalizeKey ("PUSH_RELESE_CONFRMATION"),titleText,monsterTime,LandTime));
			
			param.Add("Layout", ModalMessage.Layout.TWO_BUTTON);
			UIManager.ShowModal ("ModalMessage", param, (Dictionary<string, object> x) => {
				string response = (string)x ["Response"];
				if (response.Equals ("success")) {
					// If any schedule push is registered locally, the cancel happens on the device
					// and no API request is sent; otherwise the server reservation is cancelled
					// with flag 1.
					if( IsSetPushIds() ){
						CancelPushNotification();
						if( CallbackReserveApiFinish != null ){ CallbackReserveApiFinish(); }
					}
					else{
						APIAccessReserve(1);
					}
				}
				else{
					// Declining releases the lock and tells the parent, so the button can be
					// tapped again.
					isButtonLock = false;
					if( CallbackSetParentBool != null ){ CallbackSetParentBool(isButtonLock); }
				}
				
			}, false);
		}
		else{
			//ローカルプッシュ予約開始
			CancelPushNotification();
		}
	}


	/// <summary>
	/// 予約API開始
	/// </summary>
	void APIAccessReserve(int _cancelFlg = 0)
	{
		// The lock is raised before the request so repeated taps are ignored until a success or
		// error handler clears it.
		isButtonLock = true;
		if( CallbackSetParentBool != null ){ CallbackSetParentBool(isButtonLock); }
		
		APIAccessParameter param = new APIAccessParameter ();
		param.m_parameterDictionary = new Dictionary<string,object>();
	
		List<Dictionary<string,long>> tempData = new List<Dictionary<string,long>>();

		switch (e_ReserveType) {
		case RESEARVE_TYPE.SOULGATE:
			// Without a schedule list no request is made, and ReserveError clears the lock just
			// raised.
			if( m_dailyScheduleInfo == null ){ ReserveError(); return; }
			foreach (WorldSeedEventInfo _data in m_dailyScheduleInfo)
			{
				// One entry per schedule item carries its push id, stage, open time and the
				// reserve (0) or cancel (1) flag; exType is the same constant for every entry.
				Dictionary<string,long> tempDataBuff = new Dictionary<string,long>();
				tempDataBuff.Add("exType", 30L);
				tempDataBuff.Add("exValue",_data.PushId);
				tempDataBuff.Add("stageId",_data.WorldStageId);
				tempDataBuff.Add("openTime",_data.OpenTime);
				tempDataBuff.Add("cancelFlg",_cancelFlg);
				tempData.Add(tempDataBuff);
			}
			param.m_parameterDictionary["ExData"] = tempData;
			break;
		
		default:
			Dictionary<string,long> testData = new Dictionary<string,long>();
			testData.Add("exValue",m_pushId);
			testData.Add("stageId",m_stageId);
			testData.Add("cancelFlg",_cancelFlg);
			tempData.Add(testData);
			
			param.m_parameterDictionary["ExData"] = tempData;
			break;
		}

		// The handler names passed as strings decide the follow-up. A reservation shows the
		// completion dialog in ReserveSuccess, while a cancellation goes straight to
		// ReservedSuccess; both share ReserveError.
		if (_cancelFlg == 0) {
			APIAgent.Instance.Access (APIAccessId.ID.WORLD_EVENT_SCHEDULE_PUSH_RESERVATION, this, "ReserveSuccess", "ReserveError", param, false);
		} else {
			APIAgent.Instance.Access (APIAccessId.ID.WORLD_EVENT_SCHEDULE_PUSH_RESERVATION, this, "ReservedSuccess", "ReserveError", param, false);
		}
	}



	/// <summary>
	/// 予約済ボタンAPI成功時
	/// </summary>
	void ReservedSuccess()
	{
		if( CallbackReserveApiFinish != null ){ CallbackReserveApiFinish(); }

		isButtonLock = false;
		if( CallbackSetParentBool != null ){ CallbackSetParentBool(isButtonLock); }
	}



	/// <summary>
	/// 予約完了API成功時
	/// </summary>
	void ReserveSuccess()
	{
		//通知予約限界数を取得
		int LandTime = masterDataManager.Instance.awsPushRegistLimit;
		//イベント設定数を更新
		int monsterTime = masterDataManager.Instance.worldQuestData.EventScheulePushRegistNum;

		// Same display capping as the tap handlers; the message reports the registered count read
		// after this reservation.
		if( monsterTime > LandTime) { monsterTime = LandTime; }
		Dictionary<string, object> param = new Dictionary<string, object> ();
		param.Add("Message", UIManager.LocalizeKey ("RESERVE_END_TEXT"));
		param.Add("StageName", titleText);
		param.Add("ReserveNum", monsterTime.ToString());
		
		UIManager.ShowModal ("ModalReserveMessage", param, (Dictionary<string, object> x ) =>{
			
			// In the EventList branch only CallbackToEvent runs and the lock stays set. The other
			// branch fires the finish callback, releases the lock and notifies the parent.
			if (x.ContainsKey ("EventList")){
				//イベント開始からのイベントチェックを行う
				if( CallbackToEvent != null ){ CallbackToEvent(); }
			}
			else{
				if( CallbackReserveApiFinish != null ){ CallbackReserveApiFinish(); }

				isButtonLock = false;
				if( CallbackSetParentBool != null ){ CallbackSetParentBool(isButtonLock); }
			}
			
		},false);
	}


	/// <summary>
	/// 予約失敗API成功時
	/// </summary>
	void ReserveError()
	{
		isButtonLock = false;
		if( CallbackSetParentBool != null ){ CallbackSetParentBool(isButtonLock); }
	}



	/// <summary>
	/// 予約ボタンを押した際の処理（ローカルプッシュ通知）
	/// </summary>
	void SetPushNotification()
	{
		//ソウルゲートの時刻がすべて過ぎているかチェック
		if( IsPastAllSeedEvent() ){
			// When every schedule time has passed, nothing is registered and only a notice is
			// shown. A null list also counts as passed, so the loop below never sees null.
			Dictionary<string,object> message = new Dictionary<string, object>()
			{
				{"Title", UIManager.LocalizeTitleKey("SCHEDULE_PUSH_PAST") },
				{"Message", UIManager.LocalizeKey("SCHEDULE_PUSH_PAST") }
			};
			UIManager.ShowModal ("ModalMessage", message );
		}else{
			
			//ローカルプッシュ通知の設定
			for(int i = 0; i< m_dailyScheduleInfo.Count ;i++ ){
				
				// GetSchedulePushSecond turns the entry's base second into the delay passed to the
				// local push scheduler.
				int eventPushTime = masterDataManager.Instance.worldQuestData.GetSchedulePushSecond( m_dailyScheduleInfo[i].PushBaseSecond );
				
				APIAgent.Instance.LocalPushForEventSchedule( m_dailyScheduleInfo[i].PushId, eventPushTime, m_dailyScheduleInfo[i].PushMessage );
			}


			//タイミングずらしてプッシュ設定できたか確認する
			StartCoroutine( checkPushSet() );
		}
	}
	
	/// <summary>
	/// 予約ボタンをタップした時の見た目変更処理
	/// </summary>
	/// <param name="_reserved">TRUEで予約完了FALSEで未予約の状態</param>
	void SetPushButton(bool _reserved)
	{
		// Each button reference is checked before use, so either may be left unassigned in the
		// inspector.
		if( _reserved ){
			if( buttonResearve ){ buttonResearve.gameObject.SetActive( false ); }
			if( buttonResearved ){ buttonResearved.gameObject.SetActive( true ); }
		}
		else{
			if( buttonResearve ){ buttonResearve.gameObject.SetActive( true ); }
			if( buttonResearved ){ buttonResearved.gameObject.SetActive( false ); }
		}
	}	
	
	void SetPushButton()
	{
		// Locally registered pushes take precedence. Otherwise the button shows reserved if any
		// schedule entry has PushRecivedFlg set, and unreserved when the list is null or empty.
		if ( IsSetPushIds() ){
			SetPushButton(true);
		}
		else{
			//日時情報から予約済フラグを確認する
			bool setReserve = false;
			
			if (m_dailyScheduleInfo != null) {
				for (int i = 0; i < m_dailyScheduleInfo.Count; i++) {
					if (m_dailyScheduleInfo [i].PushRecivedFlg) {
						setReserve = true;
						break;
					}
				}
			}
			
			SetPushButton(setReserve);
		}
	}


	/// <summary>
	/// ローカルプッシュ予約をセットされているかチェック
	/// </summary>
	bool IsSetPushIds()
	{
		bool setPush = false;

		// Scans all entries without stopping early. The result is true if at least one PushId is
		// registered with APIAgent, and false for a null or empty list.
		if( m_dailyScheduleInfo != null ){
			for(int i = 0; i < m_dailyScheduleInfo.Count; i++ ){
				if(APIAgent.Instance.IsSetByPushId(m_dailyScheduleInfo[i].PushId))
				{
					setPush = true;
				}
			}
		}

		return setPush;
	}


	/// <summary>
	/// プッシュ通知予約キャンセル処理
	/// </summary>
	void CancelPushNotification()
	{
		// With no schedule the button look is left unchanged.
		if( m_dailyScheduleInfo == null ){ return; }
		//ローカルプッシュ通知の設定
		for(int i = 0; i< m_dailyScheduleInfo.Count ;i++ ){
			APIAgent.Instance.CancelLocalPushForEventSchedule( m_dailyScheduleInfo[i].PushId );
		}
		// After every entry's push is cancelled, the button switches back to the reservable state.
		SetPushButton(false);
	}
	

	/// <summary>
	/// 全てのソウルゲート予約が過ぎているかをチェック
	/// </summary>
	bool IsPastAllSeedEvent()
	{
		// Starts as true, so a null or empty list counts as all past; any entry whose remaining
		// push seconds are above zero makes it false.
		bool isFinished = true;
		if( m_dailyScheduleInfo == null ){ return isFinished; }
		for(int i = 0; i< m_dailyScheduleInfo.Count ;i++ ){
			
			if( masterDataManager.Instance.worldQuestData.GetSchedulePushSecond( m_dailyScheduleInfo[i].PushBaseSecond ) > 0 ){
				isFinished = false;
			}
		}

		return isFinished;

	}


	/// <summary>
	/// プッシュ通知がセットされているかチェック
	/// </summary>
	IEnumerator checkPushSet()
	{
		// Two end-of-frame waits give the scheduling calls time to take effect before the check.
		yield return new WaitForEndOfFrame();

		yield return new WaitForEndOfFrame();


		//プッシュ通知がセットされていたかチェック
		if( !IsSetPushIds() ){
			Dictionary<string,object> ParamAlert = new Dictionary<string, object>(){
				{"Title", UIManager.LocalizeTitleKey("SCHEDULE_PUSH_FAILED") },
				{"Message", UIManager.LocalizeKey("SCHEDULE_PUSH_FAILED") }
			};	
			
			UIManager.ShowModal ("ModalMessage", ParamAlert);
		}

		// Re-derives the button look from the current registration state.
		if( buttonResearve != null ){ SetPushButton(); }
	}
}
