/*
 * Drives one row of an event list popup: Initialize reads the row's dictionary into fields, Clear
 * resets the buttons, and Init fills the date range or title, loads the banner texture and, for
 * event infos whose ExType is 20 or 50, sets up the push reservation buttons. Tap handlers then
 * either move the world map camera to the event's stage object or open an information or list
 * window, depending on the view type. When masterDataManager's awsPushFlg is on, push reservation
 * goes through a server call, and Parent.IsLock blocks repeat taps until a reply or a declined
 * dialog. Otherwise it uses a local notification scheduled on the device.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

public class ListPartSingleEventItem : ListPartEventBase
{
	// -----------------------------------------------
	// Variables
	[SerializeField]
	private UILabel Time;
	[SerializeField]
	private UILabel Description;
	[SerializeField]
	private UITexture BannerTexture;
	[SerializeField]
	private GameObject ChallengeButton;
	[SerializeField]
	private GameObject ReserveButton;
	[SerializeField]
	private GameObject AlReservedButton;
	[SerializeField]
	private GameObject m_PlaneButton;
	[SerializeField]
	private UILabel m_timeLeft;

	/// <summary>
	/// Event data from the "EventInfo" key; Init reads the stage id, dates, ExType and push fields
	/// from it, and APIAccessReserve sends its ExType and OpenTime.
	/// </summary>
	private WorldEventInfo m_eventInfo;
	/// <summary>
	/// Set by InitMapCamera only when a "PositionId" key is given; OpenSoloEventQuest returns early
	/// while this or m_EventStageObject is null.
	/// </summary>
	private WorldMap map;
	private MapObject m_EventStageObject;
	private string m_PushMessage = string.Empty;
	private string m_title = string.Empty;
	private int m_RetryCount;
	/// <summary>
	/// Holds a VIEW_TYPE value; 0 shows the date range and challenge button, 1 shows the plain
	/// button with the title and sends taps to the list window.
	/// </summary>
	private int m_viewType;
	private int m_informationId;
	private int m_pushId;
	private int m_PushBaseSecond;
	private string m_imageDownloadUrl = string.Empty;
	private string m_imageSaveId = string.Empty;
	private string m_imageFilePath = string.Empty;
	private bool m_pushRecivedFlg = false;
	public PopupEventList Parent;
	private int m_stageId;
	/// <summary>
	/// Invoked after a successful reservation or cancellation request so the owning list can
	/// refresh; may be null, which the callers check.
	/// </summary>
	private Action setTabSucheduleAction;

	public Action SetTabSucheduleAction
	{
		set
		{
			setTabSucheduleAction = value;
		}
	}

	private enum VIEW_TYPE
	{
		VIEW_NORMAL = 0,
		VIEW_SINGLE_POP = 1,
	}

	public override void Initialize( Dictionary<string, object> data, Action<Dictionary<string, object>> cb = null )
	{
		// 親クラス初期化
		base.Initialize(data, cb);
		EventType = EVENT_TYPE_FOR_EVENTLIST.TOWER_EVENT;

		// Clear runs before the keys are read so a reused row starts with the challenge button
		// shown and both reservation buttons hidden; fields Clear does not touch keep their
		// earlier value when their key is absent.
		Clear();

		// ビュータイプ
		if( data.ContainsKey( "ViewType" ) )
			m_viewType = (int) data["ViewType"];

		// タイトル
		if( data.ContainsKey( "Title" ) )
			m_title = (string) data["Title"];

		// イベント情報
		if( data.ContainsKey( "EventInfo" ) )
			m_eventInfo = (WorldEventInfo)data[ "EventInfo" ];

		// With no current world map the camera targets stay null, and OpenSoloEventQuest then does
		// nothing in normal view.
		if( data.ContainsKey( "PositionId" ) )
			InitMapCamera((int)data["PositionId"]);

		if( data.ContainsKey( "InformationId" ) )
			m_informationId = (int) data["InformationId"];

		// テクスチャがDLされているPath
		if( data.ContainsKey( "ImageFilePath" ) )
			m_imageFilePath = (string) data["ImageFilePath"];

		// ダウンロード用URL
		if( data.ContainsKey( "ImageDownloadUrl" ) )
			m_imageDownloadUrl = (string) data["ImageDownloadUrl"];
			
		// DL完了時チェック用のID
		if( data.ContainsKey( "ImageSaveId" ) )
			m_imageSaveId = (string) data["ImageSaveId"];

		//開催期間表示名
		if(data.ContainsKey("TimeLeft")) {
			m_timeLeft.text = (string) data["TimeLeft"];
			// The label's parent holds the whole period display, so it is shown only when a
			// "TimeLeft" text is supplied.
			m_timeLeft.transform.parent.gameObject.SetActive(true);
		}
		else {
			m_timeLeft.transform.parent.gameObject.SetActive(false);
		}

		// Init runs last because it reads every field set above.
		Init();
	}

	private void Clear()
	{
		m_RetryCount = 0;
		ChallengeButton.SetActive(true);
		ReserveButton.SetActive(false);
		AlReservedButton.SetActive(false);

		Time.gameObject.SetActive(true);
		m_PlaneButton.SetActive(false);
	}

	private void Init()
	{
		// 値の設定
		if (m_eventInfo != null) {
			m_stageId = m_eventInfo.WorldStageId;
		}
		// Normal view reads OpenTime and CloseTime from m_eventInfo, so an "EventInfo" entry is
		// needed for this view type.
		if(m_viewType == (int)VIEW_TYPE.VIEW_NORMAL) {
			int openTime = m_eventInfo.OpenTime;
			string specifiedTime = ConvertTimeStampToYearMonth(openTime.ToString());
			string specifiedTime2 = ConvertTimeStampToYearMonth(m_eventInfo.CloseTime.ToString());
			Time.text = specifiedTime + " ~ " + specifiedTime2;
			Description.text = UIUtil.ReplaceLine(m_title);
		}
		else {
			ChallengeButton.SetActive(false);
			Time.gameObject.SetActive(false);
			m_PlaneButton.SetActive(true);
			
			// The title label is found by the child name "TitleText" under the plain button, so
			// renaming that child in the prefab breaks this lookup.
			UILabel titleLabel = m_PlaneButton.gameObject.transform.FindChild("TitleText").gameObject.GetComponent<UILabel>();
			if (titleLabel != null) {
				titleLabel.text = UIUtil.ReplaceLine(m_title);
			}
		}

		// A banner is loaded only when a file path is given; with a download URL and save id as
		// well, the file is fetched first and loaded in the completion callback, otherwise the
		// existing file at that path is loaded directly.
		if( m_imageFilePath != null && m_imageFilePath.Length > 0 )
		{
			if( m_imageDownloadUrl != null && m_imageDownloadUrl.Length > 0 && m_imageSaveId != null && m_imageSaveId.Length > 0 )
			{
				Texture tex = null;
				System.Action onDownloaded =
					()=>
					{
						tex = AssetManager.LoadTexture(
							m_imageFilePath,		// path
							1,		// リトライ間隔
							1,		// リトライ回数
							TextureFormat.RGBA4444,	// 読み込みフォーマット
							false,		// mimap
							false	// anisotoropic
						);
						// A failed load leaves whatever texture the banner already had.
						if( tex != null )
						{
							BannerTexture.mainTexture = tex;
						}
					};

				DownloadManager.Instance.StartDownloadRawImage( m_imageFilePath, m_imageDownloadUrl, m_imageSaveId, onDownloaded );
			}
			else
			{
				BannerTexture.mainTexture = AssetManager.LoadTexture(
					m_imageFilePath,		// path
					1,		// リトライ間隔
					1,		// リトライ回数
					TextureFormat.RGBA4444,	// 読み込みフォーマット
					false,		// mimap
					false	// anisotoropic
				);
			}
		}

		if(m_eventInfo != null) {
			// Only these two ExType values copy the push fields and set the reservation buttons;
			// for any other ExType both buttons stay hidden as Clear left them.
			if(m_eventInfo.ExType == 20 || m_eventInfo.ExType == 50)
			{
				m_pushId = m_eventInfo.PushId;
				m_PushMessage = m_eventInfo.PushMessage;
				m_PushBaseSecond = m_eventInfo.PushBaseSecond;
				m_pushRecivedFlg = m_eventInfo.PushRecivedFlg;
				SetPushButton();
			}
		}
	}
	
	private void InitMapCamera(int positionId)
	{
		map = WorldMapManager.GetNowWorldMap();
		if(map == null) {
			return;
		}
		m_EventStageObject = map.GetAdventMapObject(positionId);
	}

	private IEnumerator RetryImageDrow()
	{
		yield return new WaitForSeconds(0.5f);
		m_RetryCount ++;
		if(AssetManager.IsImageExists(m_imageFilePath)) {
			if(BannerTexture != null && m_imageFilePath != string.Empty) {
				BannerTexture.mainTexture = AssetManager.LoadTexture(
					m_imageFilePath,		// path
					1,		// リトライ間隔
					1,		// リトライ回数
					TextureFormat.RGBA4444,	// 読み込みフォーマット
					false,		// mimap
					false	// anisotoropic
				);
			}
		}
		else {
			if(m_RetryCount < 10) {
				StartCoroutine(RetryImageDrow());
			}
		}
	}
	
	/// <summary>
	/// Shows exactly one of the two reservation buttons: the already-reserved one when _reserved is
	/// true, the reserve one otherwise.
	/// </summary>
	private void SetPushButton(bool _reserved)
	{
		if(_reserved) {
			ReserveButton.SetActive(false);
			AlReservedButton.SetActive(true);
		}
		else {
			ReserveButton.SetActive(true);
			AlReservedButton.SetActive(false);
		}
	}
	
	private void SetPushButton()
	{
		// With the schedule push feature off in master data, neither reservation button is shown.
		if(masterDataManager.Instance.eventSchedulePushFlg == false) {
			ReserveButton.SetActive(false);
			AlReservedButton.SetActive(false);
		}
		else {
			// A locally scheduled push for m_pushId counts as reserved even if the flag from the
			// event info says otherwise.
			if(APIAgent.Instance.IsSetByPushId(m_pushId)) {
				SetPushButton(true);
			}
			else {
				SetPushButton(m_pushRecivedFlg);
			}
		}
	}
	
	public void TapPushReserveButton()
	{
		// AWSによるPush管理
		if(	masterDataManager.Instance.awsPushFlg ) {
			// 排他制御中は何もしない
			if(Parent.IsLock == true)
				return;

			// 予約上限数を超えた場合はエラー表示して予約登録せず戻る
			int pushRegistMax = masterDataManager.Instance.awsPushRegistLimit;
			int nowPushRegistCount = masterDataManager.Instance.worldQuestData.EventScheulePushRegistNum;
			// Reservation is refused once the current count reaches the limit: with a limit of 10
			// and 10 registered, the error modal appears and no request is sent.
			if(pushRegistMax <= nowPushRegistCount) {
				nowPushRegistCount = pushRegistMax;
				Dictionary<string, object> ParamAlert = new Dictionary<string, object>();
				ParamAlert.Add( "Title", UIManager.LocalizeTitleKey("PUSH_LIMIT_ERROR"));
				ParamAlert.Add( "Message", UIManager.LocalizeKey("PUSH_LIMIT_ERROR"));
				UIManager.ShowModal( "ModalMessage", ParamAlert, null );
				return;
			}

			// ANDROID_PUSH_VERIFICATIONのデータを見る
			if(!ClientDataMgr.CheckClientFlag( ClientDataMgr.DATA_ID.ANDROID_PUSH_VERIFICATION )) {
				Dictionary<string, object> Param = new Dictionary<string, object>();
				Param.Add( "Title", UIManager.LocalizeTitleKey("PUSH_ANDROID_WARNING"));
				Param.Add( "Message", UIManager.LocalizeKey("PUSH_ANDROID_WARNING"));
				Action<Dictionary<string,object>> callbackFunc = (x) =>{
					ClientDataMgr.SetClientFlag( ClientDataMgr.DATA_ID.ANDROID_PUSH_VERIFICATION, true );
					ClientDataMgr.SaveAll();
					APIAccessReserve();
				};
				UIManager.ShowModal( "ModalMessage", Param, callbackFunc );
			}
			else {
				APIAccessReserve();
			}
		}
		else {
			// Without server push management the tap schedules a local notification instead.
			SetPushNotification();
		}
	}

	public void TapPushCancelButton()
	{
		// AWSによるPush管理
		if(	masterDataManager.Instance.awsPushFlg ) {
			if(Parent.IsLock == true)
				return;

			// 予約解除しますダイアログ
			int pushRegistMax = masterDataManager.Instance.awsPushRegistLimit;
			int nowPushRegistCount = masterDataManager.Instance.worldQuestData.EventScheulePushRegistNum;
			// The count shown in the confirmation is capped at the limit: 12 registered with a
			// limit of 10 displays 10 of 10.
			if(pushRegistMax < nowPushRegistCount) {
				nowPushRegistCount = pushRegistMax;
			}
			
			Dictionary<string, object> ParamAlert = new Dictionary<string, object>();
			ParamAlert.Add( "Title", UIManager.LocalizeTitleKey("PUSH_RELESE_CONFRMATION"));
			ParamAlert.Add( "Message", UIUtil.Format(UIManager.LocalizeKey("PUSH_RELESE_CONFRMATION"), m_title, nowPushRegistCount, pushRegistMax));
			ParamAlert.Add( "Layout", ModalMessage.Layout.TWO_BUTTON);
			Action<Dictionary<string,object>> callbackFunc = (x) =>
			{
				string nullcheck = (string)x["Response"];
				// "success" is the confirming button's response; a push scheduled on the device
				// for this id is cancelled locally, otherwise a cancellation request with
				// cancelFlg 1 goes to the server.
				if(nullcheck.Equals("success") ) {
					if(APIAgent.Instance.IsSetByPushId(m_pushId)) {
						CancelPushNotification();
					}
					else {
						APIAccessReserve(1);
					}
				}
				else {
					// Declining clears the lock so rows accept taps again.
					Parent.IsLock = false;
				}
			};
			UIManager.ShowModal( "ModalMessage", ParamAlert, callbackFunc );
		}
		else {
			CancelPushNotification();
		}
	}

	// 実際の挙動の確認用
	private IEnumerator checkPushSet()
	{
		// Waits two frame ends before asking whether the push was registered, shows a failure
		// modal if it was not, and refreshes the buttons; the null check covers a row destroyed in
		// the meantime.
		yield return new WaitForEndOfFrame();
		yield return new WaitForEndOfFrame();
		if(APIAgent.Instance.IsSetByPushId( m_pushId ) == false) {
			Dictionary<string, object> ParamAlert = new Dictionary<string, object>();
			ParamAlert.Add( "Title", UIManager.LocalizeTitleKey("SCHEDULE_PUSH_FAILED"));
			ParamAlert.Add( "Message", UIManager.LocalizeKey("SCHEDULE_PUSH_FAILED"));
			UIManager.ShowModal( "ModalMessage", ParamAlert, null );
		}

		if(ReserveButton != null && AlReservedButton != null) {
			SetPushButton();
		}
	}
	
	private void SetPushNotification()
	{
		APIAgent agent = APIAgent.Instance;

		int pushSecond = masterDataManager.Instance.worldQuestData.GetSchedulePushSecond(m_PushBaseSecond);
		// A result of zero or less means the notification time has already passed, so nothing is
		// scheduled.
		if(pushSecond <= 0) {
			Dictionary<string, object> ParamAlert = new Dictionary<string, object>();
			ParamAlert.Add( "Title", UIManager.LocalizeTitleKey("SCHEDULE_PUSH_PAST"));
			ParamAlert.Add( "Message", UIManager.LocalizeKey("SCHEDULE_PUSH_PAST"));
			UIManager.ShowModal( "ModalMessage", ParamAlert, null );
		}
		else {
			agent.LocalPushForEventSchedule(m_pushId, pushSecond, m_PushMessage);
			StartCoroutine(checkPushSet());
		}
	}

	private void CancelPushNotification()
	{
		APIAgent agent = APIAgent.Instance;
		agent.CancelLocalPushForEventSchedule(m_pushId);
		// The row returns to the reserve button right after the cancel call, without checking its
		// result.
		SetPushButton(false);
	}
	
	public void OpenSoloEventQuest()
	{
		// View TypeがNormalならイベントクエストを開く
		if(m_viewType == (int)VIEW_TYPE.VIEW_NORMAL) {
			// Both targets come from InitMapCamera; the camera move gets ForceTouch on the stage
			// object as its callback, and the popup is hidden right after the move starts.
			if(map == null) {
				return;
			}
			if(m_EventStageObject == null) {
				return;
			}

			System.Action func = ()=>
				{
					m_EventStageObject.ForceTouch();
				};
			
			map.MoveCameraToObject(m_EventStageObject, map.DefaultZoomToPercent(), func, 1.0f);
			Parent.Hide();
		}
		else if(m_viewType == (int)VIEW_TYPE.VIEW_SINGLE_POP) {
			OpenListWindow();
		}
	}
	
	public void OpenWebView()
	{
		if(m_viewType == (int)VIEW_TYPE.VIEW_NORMAL) {
			// Normal view needs an information id and only logs a warning for 0; single-pop view
			// falls back to the event list window when no id is set.
			if(m_informationId == 0) {
				Debug.LogWarning("NO INFO DATA!!");
				return;
			}
			UIUtil.OpenInformationWindow( m_informationId, new Dictionary<string, object>() );
		}
		else if(m_viewType == (int)VIEW_TYPE.VIEW_SINGLE_POP) {
			if(m_informationId > 0) {
				UIUtil.OpenInformationWindow( m_informationId, new Dictionary<string, object>() );
			}
			else {
				OpenListWindow();
			}
		}
	}
	
	private string ConvertTimeStampToYearMonth(string TimeStamp)
	{
		// Parses the text as a 64-bit Unix timestamp, converts it to a local date and formats it
		// as four-digit year, month and day with slashes; the day is included despite the name,
		// and non-numeric text throws from Int64.Parse.
		DateTime cnvTime = GlobalTime.GetLocalDateFromUnixTimestamp(System.Int64.Parse(TimeStamp));
		return cnvTime.ToString("yyyy/MM/dd");
	}

	private void APIAccessReserve(int _cancelFlg = 0)
	{
		// The lock is set before the request; ReserveError and a declined cancel dialog clear it.
		Parent.IsLock = true;
		APIAccessParameter param = new APIAccessParameter();
		List<Dictionary<string, long>> data = new List<Dictionary<string, long>>();
		Dictionary<string, long> reserveItem = new Dictionary<string, long>();
		
		// One entry is sent, with cancelFlg 0 to reserve and 1 to cancel; m_eventInfo must be set,
		// as its ExType and OpenTime are read here.
		reserveItem.Add( "exType", m_eventInfo.ExType );
		reserveItem.Add( "exValue", m_pushId );
		reserveItem.Add( "stageId", m_stageId );
		reserveItem.Add( "openTime", m_eventInfo.OpenTime );
		reserveItem.Add( "cancelFlg", _cancelFlg );
		
		data.Add(reserveItem);
		param.m_parameterDictionary = new Dictionary<string, object>();
		param.m_parameterDictionary[ "ExData" ] = data;
		if( _cancelFlg == 0 )
		{
			// Handlers are passed by method name, so ReserveSuccess, ReservedSuccess and
			// ReserveError must keep these names; a reservation gets a confirmation modal, a
			// cancellation only refreshes the tab.
			APIAgent.Instance.Access( APIAccessId.ID.WORLD_EVENT_SCHEDULE_PUSH_RESERVATION, this, "ReserveSuccess", "ReserveError", param );
		}
		else
		{
			APIAgent.Instance.Access( APIAccessId.ID.WORLD_EVENT_SCHEDULE_PUSH_RESERVATION, this, "ReservedSuccess", "ReserveError", param );
		}
	}

	private void ReservedSuccess()
	{
		if(setTabSucheduleAction != null)
		{
			setTabSucheduleAction();
		}
	}
	
	private void ReserveSuccess()
	{
		// Shows the registered count capped at the limit, then runs the tab refresh callback from
		// the modal's callback.
		int pushRegistMax = masterDataManager.Instance.awsPushRegistLimit;
		int nowPushRegistCount = masterDataManager.Instance.worldQuestData.EventScheulePushRegistNum;
		if(pushRegistMax < nowPushRegistCount) {
			nowPushRegistCount = pushRegistMax;
		}
		Dictionary<string, object> ParamAlert = new Dictionary<string, object>();
		ParamAlert.Add( "Title", UIManager.LocalizeTitleKey("PUSH_RESERVE_END"));
		ParamAlert.Add( "Message", UIUtil.Format(UIManager.LocalizeKey("PUSH_RESERVE_END"), m_title, nowPushRegistCount, pushRegistMax));
		Action<Dictionary<string,object>> callbackFunc = (x) =>{
			if(setTabSucheduleAction != null)
			{
				setTabSucheduleAction();
			}
		};
		UIManager.ShowModal( "ModalMessage", ParamAlert, callbackFunc );
	}
	
	private void ReserveError()
	{
		Parent.IsLock = false;
	}

	private void OpenListWindow()
	{
		Dictionary<string, object> Params = new Dictionary<string, object>();
		List<PopupListViewObj> ListObjs = new List<PopupListViewObj>();

		// Builds one row per WorldSingleEventInfo from master data, each with LayoutType 2, and
		// shows them in a PopupListView modal.
		Dictionary<int, WorldSingleEventInfo> eventInfos = masterDataManager.Instance.worldQuestData.GetWorldSingleEventInfo();
		foreach(KeyValuePair<int, WorldSingleEventInfo> data in eventInfos)
		{
			PopupListViewObj listObj = new PopupListViewObj();
			listObj.ListType = PopupListViewObj.LIST_ROW_TYPE.LIST_PART_EVENT;
			listObj.Param.Add("WorldSingleEventInfo", data.Value);
			listObj.Param.Add("LayoutType", 2);
			ListObjs.Add( listObj );
		}

		Params.Add( "ListObjects", ListObjs );

		UIManager.ShowModal( "PopupListView", Params );
	}
}
