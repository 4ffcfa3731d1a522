/*
 * Shows one ordeal mission in a popup. Initialize builds a ListPartMission widget under
 * missionInfoPos and a drum-roll view under this window, and both receive the same Mission. It
 * then turns the component's Update on only when that mission has a time limit. The Mission is
 * looked up from MissionManager using the EventType and MissionId entries of the window data, and
 * cached in _MissionData so later reads reuse it. While enabled, Update rewrites the countdown
 * label from RemainSec every frame the value changes.
 */
using System.Collections.Generic;
using UnityEngine;


public class PopupMissionOrdeal : UIWindow
{
	[SerializeField]
	private GameObject goDrumViewObject;
	[SerializeField]
	private GameObject missionInfoPos;
	
	[SerializeField]
	private GameObject		m_limitationObject;		// 期限付きオブジェクト	
	[SerializeField]
	private UILabel			m_limitationMissionTime;		// 期限付きミッション時間


	private Mission _MissionData;
	/// <summary>
	/// Last value written to the countdown label. It holds seconds when under one day and whole
	/// days otherwise, and starts at 0.
	/// </summary>
	private int m_lastRemTime;

	private int EventType
	{
		get{return this.GetData<int>("EventType", 0);}
	}
	
	private int MissionId
	{
		get{return this.GetData<int>("MissionId", 0);}
	}

	private Mission MissionData
	{
		get
		{
			if (_MissionData == null)
			{
				_MissionData = MissionManager.GetMissionByMissionID((EventData.EVENT_TYPE)EventType, MissionId);
			}
			return _MissionData;
		}
	}

	//初期化
	public override void Initialize (Dictionary<string,object> data, System.Action<Dictionary<string,object>> cb)
	{
		// SetUpListPartMission reads m_data and the GetData-backed ids, so it runs after the base
		// call.
		base.Initialize (data, cb);

		// リスト表示
		SetUpListPartMission();

		// 期限付きミッションの場合は、時間表示を出す
		if(MissionData.LimitTime > 0)
		{
			m_limitationObject.SetActive(true);
			// Disabling the component stops Unity from calling Update, so missions without a limit
			// never compute a countdown.
			this.enabled = true;	// Update on
		}
		else
		{
			m_limitationObject.SetActive(false);
			this.enabled = false;	//Update off		
		}
	}

	//一覧に戻る
	public void BackToList()
	{
		Hide();
	}

	void Update()
	{
		// 残り時間の取得 
		int		remSec			= MissionData.RemainSec;

		// 時間切れではない場合は表示する 
		if( remSec > 0 )
		{
			// 24時間未満の場合は 時間:分:秒で表示する	    
			if( remSec < (60*60*24) )
			{
				// Compared with m_lastRemTime so the label is rebuilt once per second, not every
				// frame.
				int		totalSec		= remSec;
				// Example: remSec 3725 gives hour 1, min 2 and sec 5, shown as 01:02:05.
				int		hour			= remSec / 3600;
				int		min				= (remSec % 3600) / 60;
				int		sec				= (remSec % 3600) % 60;
				
				// 100時間以上は99にする 
				if( hour > 99 )
				{
					hour				= 99;
				}
				
				if( totalSec != m_lastRemTime )
				{
					string	format				= "{0}:{1}:{2}";
					string	limitationStrTime	= UIUtil.Format( format, hour.ToString().PadLeft(2,'0'), min.ToString().PadLeft(2,'0'), sec.ToString().PadLeft(2,'0') );				
					m_limitationMissionTime.text	= limitationStrTime;		// 期限付きミッションの時間表示
				}
				
				m_lastRemTime						= totalSec;
			}
			// 24時間以上の場合は、n日 表示
			else
			{
				// Integer division drops the remainder. Example: 200000 seconds / 86400 gives 2,
				// shown through LIMITATION_DAYS, whose fallback is "{0}日".
				int		day				= remSec / (60*60*24);	 
				
				if( day != m_lastRemTime )
				{
					string	days				= UIManager.LocalizeKey("LIMITATION_DAYS", "{0}日");
					string	limitationStrTime	= UIUtil.Format( days, day );				
					m_limitationMissionTime.text	= limitationStrTime;		// 期限付きミッションの時間表示
				}
				
				m_lastRemTime						= day;
			}
		}
		// 時間切れの場合は表示する 
		else
		{
			// 時間アウト表示 
			m_limitationMissionTime.text	= UIManager.LocalizeKey("MISSION_TIME_OVER");								
		}

	}

	//一覧を設定
	private void SetUpListPartMission()
	{
		Dictionary<string,object> data = new Dictionary<string, object>();
		data.Add("ModalMission",m_data["ModalMission"]);
		data.Add("MissionData",MissionData);
		
		UIBase ui = UIManager.LoadCommonWidget("ListPartMission", data);				// UIの生成し、UIPanelを追加する処理
		UIUtil.RecursiveLayerChange(ui.transform, UIManager.LayerNoBlur);
		// The widget is attached to missionInfoPos after its layer change, so it is shown under
		// the info anchor.
		NGUITools.AddChildWithoutInstantiate(missionInfoPos.gameObject,ui.gameObject);	// NGUI上で表示する親に、UIを追加する処理
		
		ListPartMission component = ui.GetComponent<ListPartMission>();
		// UpdateData runs only after the widget has its data and parent.
		component.UpdateData();

		GameObject goDrum = NGUITools.AddChild(this.gameObject, goDrumViewObject);
		DrumRollViewMissionOrdeal drum = goDrum.GetComponent<DrumRollViewMissionOrdeal>();
		drum.MissionData = this.MissionData;
		// The drum's panel is put one depth above this window's panel so it draws on top.
		SetPanelDepthByParent(drum.GetUIPanel(), 1);
	}
}
