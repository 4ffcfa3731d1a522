/*
 * Runs a window for reporting one of the stored multiplayer users. Initialize fills as many user
 * rows as there are containers from MultiplayerSystem.Instance.ReportUserDict and leaves the
 * reason and send controls unclickable. OnReportUser then toggles a user, OnReportText toggles a
 * reason, and the send button becomes clickable once a reason is chosen. OnReport builds a
 * JSON-style string from the chosen user's recorded stats, sends it through APIAgent and sets
 * isLock, which makes every handler ignore presses until ReportSccess or ReportError clears it.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Text;

public class PopupTroubleReport : UIWindow {
	
	[SerializeField]
	private GameObject[] m_UserContainObjs = new GameObject[3];
	
	[SerializeField]
	private UISprite[] m_reportSprite = new UISprite[3];
	
	[SerializeField]
	private GameObject[] m_reportClickedObjs = new GameObject[3];
	
	[SerializeField]
	private UILabel m_reportLabel;
	
	[SerializeField]
	private UISprite m_report;
	
	[SerializeField]
	private UITweener m_reportSubTween;
	
	[SerializeField]
	private UILabel m_reportTitleSubLabel;
	
	[SerializeField]
	private UITweener m_reportTitleSubTween;

	/// <summary>
	/// Entry i is the TroubleUser component on container i, so this list and m_UserContainObjs
	/// share one index.
	/// </summary>
	private List<TroubleUser> m_TroubleUserList;
	
	/// <summary>
	/// Index of the selected user row, or -1 for none; OnReport refuses to send while this or
	/// m_selectReportIndex is negative.
	/// </summary>
	private int m_nowSelectIndex = -1;
	private int m_selectReportIndex = -1;
	
	/// <summary>
	/// Set while a report request is in flight so that back, selection and send presses are ignored
	/// until a callback clears it.
	/// </summary>
	private bool isLock = false;
	
	public override void Initialize (Dictionary<string, object> data, System.Action<Dictionary<string, object>> cb)
	{
		base.Initialize (data, cb);
		m_TroubleUserList = new List<TroubleUser>();
		for ( int index = 0; index < m_UserContainObjs.Length; ++index )
		{
			TroubleUser troubleUser = m_UserContainObjs[index].GetComponent<TroubleUser>();
			m_TroubleUserList.Add(troubleUser);
			m_UserContainObjs[index].SetActive(false);
		}
		
		int nIndex = 0;
		
		// データセット
		foreach(int key in MultiplayerSystem.Instance.ReportUserDict.Keys)
		{
			// Extra report entries beyond the container count are skipped, e.g. four entries and
			// three containers show only the first three in dictionary order.
			if( nIndex >= m_UserContainObjs.Length )
			{
				break;
			}
			
			m_UserContainObjs[nIndex].SetActive(true);
			m_TroubleUserList[nIndex].Init(MultiplayerSystem.Instance.ReportUserDict[key]);
			nIndex += 1;
		}

		// 初期化（通報理由）
		foreach(UISprite sprite in m_reportSprite)
		{
			// Reasons and the send button start unclickable; OnReportUser and OnReportText enable
			// them as selections are made.
			if( sprite.collider != null )
			{
				sprite.collider.enabled = false;
			}
		}
		
		// 初期化（送信ボタン）
		if( m_report.collider != null )
		{
			m_report.collider.enabled = false;
		}
		
		// 初期化（選べ！隣のタブ）
		m_reportTitleSubTween.enabled = true;
	}

	public override void OnBack()
	{
		if (isLock) {
			return;
		}
		
		base.OnBack ();
	}
	
	/// <summary>
	/// Called by a row button with its container index. Pressing the selected row again clears the
	/// selection and dims the reasons; pressing another row selects it. Every other row is
	/// deactivated either way.
	/// </summary>
	public void OnReportUser(int _index)
	{
		if (isLock) {
			return;
		}
		
		for (int i = 0; i < m_UserContainObjs.Length; i++) 
		{
			if (i == _index) 
			{
				if (m_nowSelectIndex == _index) 
				{
					m_nowSelectIndex = -1;		
					m_TroubleUserList[i].ChangeActive(false);
					
					// 通報理由非表示
					foreach(UISprite sprite in m_reportSprite)
					{
						// A grey, semi-transparent tint marks the reasons as unavailable;
						// m_selectReportIndex is kept, so a chosen reason survives picking a user
						// again.
						sprite.color = new Color(0.6f, 0.6f, 0.6f, 0.6f);
						if( sprite.collider != null )
						{
							sprite.collider.enabled = false;
						}
					}
					
					// 通報理由ラベル
					m_reportLabel.color = new Color(0.6f, 0.6f, 0.6f, 0.6f);
					m_reportSubTween.enabled = false;
					
					// 送信ボタン
					m_report.color = new Color(0.6f, 0.6f, 0.6f, 0.6f);
					if( m_report.collider != null )
					{
						m_report.collider.enabled = false;
					}

					// 選べ！隣のタブ
					m_reportTitleSubTween.enabled = true;
				}
				else 
				{
					m_nowSelectIndex = _index;
					m_TroubleUserList[i].ChangeActive(true);
					
					// 通報理由表示
					foreach(UISprite sprite in m_reportSprite)
					{
						sprite.color = Color.white;
						if( sprite.collider != null )
						{
							sprite.collider.enabled = true;
						}
					}
					
					// 通報理由ラベル
					m_reportLabel.color = Color.white;
					m_reportSubTween.enabled = true;
					
					// 送信ボタン
					if (m_selectReportIndex >= 0) 
					{
						m_report.color = Color.white;
						if( m_report.collider != null )
						{
							m_report.collider.enabled = true;
						}
					}
					
					// 選べ！隣のタブ
					m_reportTitleSubLabel.color = Color.white;
					m_reportTitleSubTween.enabled = false;
				}
			} else 
			{
				m_TroubleUserList[i].ChangeActive(false);
			}
		}		
	}
	
	/// <summary>
	/// Same toggle as user rows. Pressing the chosen reason again clears it and dims the send
	/// button. Pressing another reason selects it and hides the highlight of every other reason.
	/// </summary>
	public void OnReportText(int _index)
	{
		if (isLock) {
			return;
		}
		
		for (int i = 0; i < m_reportClickedObjs.Length; i++) 
		{
			if (i == _index) 
			{
				if (m_selectReportIndex == _index) 
				{
					m_selectReportIndex = -1;
					m_reportClickedObjs[i].SetActive(false);
										
					// 送信ボタン
					m_report.color = new Color(0.6f, 0.6f, 0.6f, 0.6f);
					if( m_report.collider != null )
					{
						m_report.collider.enabled = false;
					}
				}
				else 
				{
					m_selectReportIndex = _index;
					m_reportClickedObjs[i].SetActive(true);
										
					// 送信ボタン
					m_report.color = Color.white;
					if( m_report.collider != null )
					{
						m_report.collider.enabled = true;
					}
				}
			} else 
			{
				m_reportClickedObjs[i].SetActive(false);
			}
		}
	}
	
	public void OnReport()
	{
		bool isNot1st = false;
		
		// These checks come before the lock, so a press without both selections leaves the window
		// usable.
		if( m_nowSelectIndex < 0 || m_selectReportIndex < 0 )
		{
			return;
		}
			
		if (isLock) {
			return;
		}
		
		isLock = true;		
		
		APIAccessParameter prm = new APIAccessParameter();
		
		StringBuilder sb = new StringBuilder();
		// The chosen row's UserID must still be a key of ReportUserDict here; ResetReportUserInfo
		// runs only after a successful send.
		MultiplayerSystem.ReportUserInfo reportUserInfo = MultiplayerSystem.Instance.ReportUserDict[m_TroubleUserList[m_nowSelectIndex].UserID];
		// Each core type present in CoreDamage adds a "name":value pair, and isNot1st puts a comma
		// before all but the first. Attack 3 and heal 5 give "coreDamage":{"attack":3,"heal":5};
		// no entries give "coreDamage":{}.
		sb.Append("\"coreDamage\":{");
		
		if (reportUserInfo.CoreDamage.ContainsKey((int)Bam.Util.BACore.ATTACK)) {
			if (isNot1st) {
				sb.Append(",");
			}
			isNot1st = true;
			
			sb.Append("\"attack\":");
			sb.Append(reportUserInfo.CoreDamage[(int)Bam.Util.BACore.ATTACK]);
		}
		if (reportUserInfo.CoreDamage.ContainsKey((int)Bam.Util.BACore.CHANGE)) {
			if (isNot1st) {
				sb.Append(",");
			}
			isNot1st = true;
			
			sb.Append("\"change\":");
			sb.Append(reportUserInfo.CoreDamage[(int)Bam.Util.BACore.CHANGE]);
		}
		if (reportUserInfo.CoreDamage.ContainsKey((int)Bam.Util.BACore.DEFENSE)) {
			if (isNot1st) {
				sb.Append(",");
			}
			isNot1st = true;
			
			sb.Append("\"defense\":");
			sb.Append(reportUserInfo.CoreDamage[(int)Bam.Util.BACore.DEFENSE]);
		}
		if (reportUserInfo.CoreDamage.ContainsKey((int)Bam.Util.BACore.HEAL)) {
			if (isNot1st) {
				sb.Append(",");
			}
			isNot1st = true;
			
			sb.Append("\"heal\":");
			sb.Append(reportUserInfo.CoreDamage[(int)Bam.Util.BACore.HEAL]);
		}
		if (reportUserInfo.CoreDamage.ContainsKey((int)Bam.Util.BACore.ROCK)) {
			if (isNot1st) {
				sb.Append(",");
			}
			isNot1st = true;
			
			sb.Append("\"rock\":");
			sb.Append(reportUserInfo.CoreDamage[(int)Bam.Util.BACore.ROCK]);
		}
		if (reportUserInfo.CoreDamage.ContainsKey((int)Bam.Util.BACore.SILENT)) {
			if (isNot1st) {
				sb.Append(",");
			}
			isNot1st = true;
			
			sb.Append("\"silent\":");
			sb.Append(reportUserInfo.CoreDamage[(int)Bam.Util.BACore.SILENT]);
		}
		// ずらし耐性
		if (reportUserInfo.CoreDamage.ContainsKey((int)Bam.Util.BACore.ANTI_PIECE))
		{
			if (isNot1st) {
				sb.Append(",");
			}
			isNot1st = true;
			
			sb.Append("\"antiPiece\":");
			sb.Append(reportUserInfo.CoreDamage[(int)Bam.Util.BACore.ANTI_PIECE]);
		}
		
		sb.Append("}");
		sb.Append(",\"blockCause\":");
		// Reason indexes are zero-based in the UI, so the first reason is sent as 1.
		sb.Append(m_selectReportIndex + 1);
		
		sb.Append(",\"blockUserId\":");
		sb.Append(reportUserInfo.UserID);
		
		sb.Append(",\"delConfusionPiece\":");
		sb.Append(reportUserInfo.ConfusionDeleteNum);
		
		sb.Append(",\"delPoisonPiece\":");
		sb.Append(reportUserInfo.PoisonDeleteNum);

		sb.Append(",\"noMoveTurn\":");
		sb.Append(reportUserInfo.NoOperateTurn);
		
		sb.Append(",\"totalMoveTurn\":");
		sb.Append(reportUserInfo.GrossOperateTurn);
		
		sb.Append(",\"worldStageId\":");
		sb.Append(reportUserInfo.stageID);
		
		sb.Append(",\"roomId\":");
		sb.Append(reportUserInfo.RoomID);
		
		Dictionary<string, string> dictReq = new Dictionary<string, string>();
		dictReq.Add(MultiplayerBridgeCode.RequestID2String(APIRequest.REQUEST_ID.MULTI_PLAY_USER_BLOCK), sb.ToString());
		
		prm.m_oDictRequest = dictReq;
		
		// The success and failure handlers are passed by method name, so renaming ReportSccess or
		// ReportError breaks the callback wiring.
		APIAgent.Instance.Access(APIAccessId.ID.MULTI_PLAY_USER_BLOCK, this, "ReportSccess", "ReportError", prm, false);
	}
	
	/// <summary>
	/// Clears the lock and shows a message modal. Only when the modal closes is the stored report
	/// data reset, "Report"="success" added to the return data and the window hidden.
	/// </summary>
	private void ReportSccess()
	{
		isLock = false;
		Dictionary<string, object> data = new Dictionary<string, object>();
		
		data.Add("Title", UIManager.LocalizeTitleKey("MULTI_TROBLE_REPORT"));
		data.Add("Message", UIManager.LocalizeKey("MULTI_TROBLE_REPORT"));
		UIManager.ShowModal("ModalMessage", data, delegate(Dictionary<string, object> x){
			MultiplayerSystem.Instance.ResetReportUserInfo();
			AddToReturnData("Report","success");
			Hide();
		});
		
	}
	
	/// <summary>
	/// Only clears the lock; both selections stay, so the user can press send again.
	/// </summary>
	private void ReportError()
	{
		isLock = false;
	}
}
