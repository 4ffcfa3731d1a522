/*
 * Shows newly added missions, passed in as "missions", in a scrolling list and reserves their
 * notification with the server. Initialize sets isLock, which makes Hide refuse to close.
 * WaitOpenAnimation waits for the open animation, builds the list, waits for any further animation
 * and only then unlocks. When the data carries an int resumeIndex, the window opens without its
 * open animation, skips the reservation and, once unlocked, opens PopupMissionChallenge for that
 * mission.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

public class PopupNewMissionNotice : UIWindow
{
	[SerializeField] private GameObject m_ViewSystemObj;
	[SerializeField] private UIPanel	m_ScrollBarPanel;
	[SerializeField] private UIWidget	m_titleLogo;
	
	
	private ScrollViewSystem	m_ViewSystem;
	
	private bool				m_closeSound = false;

	private bool				m_missionresume = false;
	private int 				m_missionresumeIndex = 0;


	/// <summary>
	/// Read from the window data on every access, so callers always see the current missions entry.
	/// </summary>
	private List<Mission> MissionList{
		get {return GetData<List<Mission>>("missions", (List<Mission>) null);}
	}


	//先にUIを閉じるとまずいのでロックをかける
	public bool isLock { get; private set; }

	public void SetLock( bool is_lock )
	{
		this.isLock = is_lock;
	}

	/// <summary>モーダルの閉じる処理override</summary>
	public override void Hide()
	{
		//ロック中は閉じない
		if (isLock) {
			Debug.LogWarning("Lock Hide");
			return;
		}
		
		if( m_parentUI!=null ){
			var mod = m_parentUI.GetComponent<UIModalContainer>();
			if(mod!=null){
				// The container's default sounds follow m_closeSound, which is false unless
				// SetCloseSound has been called.
				mod.PlayDefaultSounds = m_closeSound;
			}
		}
		base.Hide();
	}
	public void SetCloseSound(bool flg){
		this.m_closeSound = flg;
	}


	
	public override void Initialize(Dictionary<string, object> data, Action<Dictionary<string, object>> cb)
	{
		//アップデート復旧時はオープンアニメーションを抑止
		if(data.ContainsKey("resumeIndex") && (data["resumeIndex"] is int)){
			m_OpenAnimation = null;
		}


		base.Initialize(data, cb);

		if( this.MissionList==null )
		{
			Debug.LogWarning( "WindowMissionCollect ミッション情報が渡されていない" );
			// The lock is cleared first because Hide returns early while it is set.
			isLock = false;
			Hide();
			return;
		}

		//アップデート復旧時は通知予約をしない
		if(data.ContainsKey("resumeIndex") && (data["resumeIndex"] is int)){
			m_missionresumeIndex = (int)data["resumeIndex"];
			m_missionresume = true;
		}else{
			SendReserveNotice();
		}

		isLock = true;
		StartCoroutine( WaitOpenAnimation() );
	}

	
	private void SetupWindow()
	{	
		InitScrollSystem();
		BuildMissionList();	
		
		//チラチラアニメ抑止
		if( m_animation!=null && m_missionresume==false ){
			// When resuming, or without an animation component, the title logo is just made
			// visible, with no title animation or start jingle.
			m_animation.Play( "MissionNoticeOpenTitle" );
			PlayStartJingle();
		}else{
			m_titleLogo.alpha = 1.0f;
		}
	}
	
	
	private IEnumerator WaitOpenAnimation()
	{
		yield return new WaitForEndOfFrame();
		yield return new WaitForEndOfFrame();

		while(IsAnimationPlaying()){
			yield return new WaitForEndOfFrame();
		}

		yield return new WaitForEndOfFrame();


		SetupWindow();

		yield return new WaitForEndOfFrame();

		while(IsAnimationPlaying()){
			yield return new WaitForEndOfFrame();
		}


		this.isLock = false;

		//アップデート復旧時なら、そのままチャレンジに進む
		if(m_missionresume){
			ResumeMissionChallenge();
		}


	}
	
	
	private void SendReserveNotice()
	{
		// 通知予約のためにAPI発行
		foreach( Mission mission in this.MissionList ){
			// Each mission is queued in NewNoticeFinishList before the API call; the result
			// callbacks newReserveSuccess and newReserveError do nothing.
			MissionManager.NewNoticeFinishList.Add( mission );
		}
		APIAgent.Instance.Access( APIAccessId.ID.MISSION_NEW_RESERVED, this, "newReserveSuccess", "newReserveError", null, false );
	}
	
	
	private void InitScrollSystem()
	{
		m_ViewSystem = m_ViewSystemObj.GetComponent<ScrollViewSystem>();
		m_ViewSystem.Init();
		
		if( m_ViewSystem.ScrollView!=null )
		{
			SetPanelDepthByParent( m_ViewSystem.ScrollView.panel, 1 );
		}
		
		if( m_ScrollBarPanel!=null )
		{
			// The scroll bar panel sits one depth above the scroll view panel, so it draws over
			// the list.
			SetPanelDepthByParent( m_ScrollBarPanel, 2 );
		}
	}
	
	
	private void BuildMissionList() 
	{
		string dailyLabelText = UIManager.LocalizeKey("DAILY_TITLE");
		string clearLabelText = UIManager.LocalizeKey("MISSION_GET_POSSIBLE");
		string limitationtLabelText = UIManager.LocalizeKey("MY_MONSTER_MISSION_TO_CLOSE_2");
		
		List<Dictionary<string, object>> viewData = new List<Dictionary<string, object>>();
		for(int i=0;i<this.MissionList.Count;i++)
		{
			Dictionary<string, object> dicDiaryData = new Dictionary<string, object>();
			
			// ミッション情報
			dicDiaryData.Add("MissionData", MissionList[i]);
			dicDiaryData.Add("ListView", true);
			dicDiaryData.Add("DailyLabelText", dailyLabelText);
			dicDiaryData.Add("ClearLabelText", clearLabelText);
			dicDiaryData.Add("LimitationLabelText", limitationtLabelText);
			dicDiaryData.Add("NewNotification", true);
			// Each row gets the same shared labels, the full mission list and this window.
			dicDiaryData.Add("MissionNotificationList", this.MissionList);
			dicDiaryData.Add("PopupNewMissionNotice", this);
			
			viewData.Add(dicDiaryData);
		}
		
		m_ViewSystem.SetData("ListPartMission", viewData, null, true);
	}
	
	
	public void newReserveSuccess()
	{
	}
	
	public void newReserveError()
	{
	}
	
	public void PlayStartJingle()
	{
        GameSoundManager.Instance.playSE( GameSoundManager._SOUND_SE._SOUND_SE_MAP_MISSION_START, false, false, 3);
	}

	//アップデート復旧時なら、そのままチャレンジに進む
	private void ResumeMissionChallenge()
	{
		int selectedIndex = -1;

		// The index must point at an existing mission; for example, with three missions,
		// resumeIndex 3 or -1 leaves selectedIndex at -1 and nothing opens.
		if(this.MissionList.Count > m_missionresumeIndex && m_missionresumeIndex >= 0 && this.MissionList[m_missionresumeIndex] != null){
			selectedIndex = m_missionresumeIndex;
		}

		if(selectedIndex > -1){
			Dictionary<string, object> paramsDialog = new Dictionary<string, object>();
			paramsDialog.Add( "MissionId", MissionList[selectedIndex].MissionId );
			paramsDialog.Add( "EventType", MissionList[selectedIndex].EventType );
			paramsDialog.Add( "NewNotification", true );
			paramsDialog.Add( "DefaultSounds", false );
			paramsDialog.Add( "MissionNotificationList", this.MissionList );
			paramsDialog.Add ( "PopupNewMissionNotice", this );

			// Default sounds are turned off, and this window is passed along with the full mission
			// list.
			UIManager.ShowModal( "PopupMissionChallenge", paramsDialog );
		}

	}
}
