/*
 * Shows one clan entry in a list, with its look and tap action set by a view type passed in the
 * data. Initialize and OnUpdateData both reread the guild data, callback and view type from m_data
 * and then rebuild the UI. SetUpData fills the labels, leader icon and check marks, then toggles
 * the policy block, comment block, background size and tap collider according to the view type.
 * OnTapList opens a request popup and passes its result back through the int callback as a
 * CB_TYPE, or for CONFIRM opens the profile popup instead.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

public class ListPartGuild : UICommonWidget
{
	/// <summary>
	/// Because of the Conditional attribute, calls to this method are compiled only when
	/// DEBUG_LIST_PART_GUILD is defined, and their arguments are not evaluated otherwise.
	/// </summary>
	[System.Diagnostics.Conditional("DEBUG_LIST_PART_GUILD")]
	private void _DebugLog(object message)
	{
		Debug.Log("<color=#ad22e6ff>[PartGuild] " + message + "</color>");
	}

	/// <summary>
	/// Sent as ints through m_callbackInt after being read from the popup's "cbType" result.
	/// </summary>
	public enum CB_TYPE
	{
		NONE,
		DATACHG,	//	- 更新
		GUILDCHG,	//	- 他クランの勧誘or申請が来た時
	}

	public enum VIEW_TYPE
	{
		NONE,
		DEFAULT,
		JOIN_LIST,
		REPLY_LIST,
		JOIN_CANCEL,
		CONFIRM,
	}

	/// <summary>
	/// Indexes into m_bg, so the middle background is element 0 and the large one is element 1.
	/// </summary>
	public enum BG_IDX
	{
		MIDDLE,
		LARGE,
	}

	// インスペクタ参照系
	[SerializeField] private GameObject m_rootWidgetMonsterIconLight;
	[SerializeField] private UILabel m_guildNameLabel;
	[SerializeField] private UILabel m_guildLeaderRank;
	[SerializeField] private UILabel m_memberCntLabel;
	[SerializeField] private UILabel m_leaderNameLabel;
	[SerializeField] private UILabel m_commentLabel;			// ユーザーのコメント
	[SerializeField] private List<GameObject> m_acceptObjList;	// 承認制or自動承認
	[SerializeField] private List<GameObject> m_moodObjList;	// 雰囲気 チェックマーク表示オブジェクト
	[SerializeField] private List<GameObject> m_timeObjList;	// 時間帯 チェックマーク表示オブジェクト
	[SerializeField] private GameObject m_newIcon;
	[SerializeField] private GameObject m_commentObject;		// ユーザーコメント
	[SerializeField] private GameObject m_rootColliderObj;		// コライダーつけてるルートオブジェクト
	[SerializeField] private GameObject m_policy;				// [ ]部分
	[SerializeField] private GameObject[] m_bg;					// 全体の背景

	// 取得系
	private MonsterIconLight m_monsterIconLight;
	private GuildData m_guildData;
	private VIEW_TYPE m_viewType;
	private Action<int> m_callbackInt;
	
	public override void Initialize(Dictionary<string, object> data, Action<Dictionary<string, object>> cb)
	{
		base.Initialize(data, cb);
		InterpretParam(true);
		SetUpData();
	}
	
	protected override void OnUpdateData(Dictionary<string, object> data = null, Action<Dictionary<string, object>> cb = null)
	{
		base.OnUpdateData(data, cb);
		InterpretParam(false);
		SetUpData();
	}

	/** パラメータ解析 */
	private void InterpretParam(bool isInit)
	{
		m_guildData = UIUtil.GetData<GuildData>(m_data, "GuildData", null);
		m_callbackInt = UIUtil.GetData<Action<int>>(m_data, "callbackInt", null);
		m_viewType = UIUtil.GetData<VIEW_TYPE>(m_data, "viewType", VIEW_TYPE.NONE);

		// A missing or NONE view type is logged as an error and then treated as DEFAULT.
		if(m_viewType == VIEW_TYPE.NONE)
		{
			Debug.LogError("m_viewType is NONE");
			m_viewType = VIEW_TYPE.DEFAULT;
		}
	}
	
	/** UIセットアップ */
	private void SetUpData()
	{
		// Without GuildData nothing is updated, so earlier content stays on screen.
		if(m_guildData != null)
		{
			m_guildNameLabel.text = m_guildData.GuildName;
			m_leaderNameLabel.text = m_guildData.LeaderName;
			m_guildLeaderRank.text = m_guildData.LeaderLevel.ToString();
			
			if(m_monsterIconLight == null)
			{
				// The icon widget is created once under its root and reused on later updates.
				m_monsterIconLight = (MonsterIconLight)UIManager.LoadCommonWidget("WidgetMonsterIconLight", null, m_rootWidgetMonsterIconLight.transform);
			}
			
			if(m_monsterIconLight != null)
			{
				monsterMasterData md = masterDataManager.Instance.getMonsterMasterData(m_guildData.LeaderMonster.MonsterId);
				
				// The leader icon is set only when master data exists for the monster id.
				if(md != null)
				{
					m_monsterIconLight.SetMonster(m_guildData.LeaderMonster);
				}
			}
			
			m_memberCntLabel.text = UIUtil.Format(UIManager.LocalizeKey("DEVIDE_2_VALUES"), m_guildData.MemberCnt, m_guildData.MemberMax);
			
			// Two entries are needed: element 0 marks auto accept and element 1 marks approval.
			m_acceptObjList[0].SetActive(m_guildData.IsAutoAccept);
			m_acceptObjList[1].SetActive(!m_guildData.IsAutoAccept);
			
			// MoodType and TimeType are 1-based, so mood 2 checks element 1. Values of 0 or less,
			// or past the list's end, leave no mark shown.
			int moodIndex = (int)m_guildData.MoodType - 1;
			
			for(int i = 0; i < m_moodObjList.Count; ++ i)
			{
				m_moodObjList[i].SetActive(moodIndex == i);
			}
			
			int timeIndex = (int)m_guildData.TimeType - 1;
			
			for(int i = 0; i < m_timeObjList.Count; ++ i)
			{
				m_timeObjList[i].SetActive(timeIndex == i);
			}
			
			m_newIcon.SetActive(m_guildData.IsNew);
			
			// _SetInfoView and _ShowComment both switch the backgrounds, so the later call decides
			// which one stays. DEFAULT disables the collider so the entry cannot be tapped.
			switch(m_viewType)
			{
				case VIEW_TYPE.DEFAULT:
					_SetInfoView(true);
					_ShowComment(false);
					_SetCollider(false);
					break;
				case VIEW_TYPE.JOIN_LIST:
				case VIEW_TYPE.CONFIRM:
					_SetInfoView(true);
					_ShowComment(false);
					_SetCollider(true);
					break;
				case VIEW_TYPE.REPLY_LIST:
					_SetInfoView(false);
					_ShowComment(true);
					_SetCollider(true);
					break;
				// Here _SetInfoView runs last, so the middle background is the one left shown.
				default:
					_ShowComment(false);
					_SetInfoView(false);
					_SetCollider(true);
					break;
			}
		}
	}
	
	private void _SetCollider(bool _enabled)
	{
		// タップ範囲があるので、あらかじめ止める
		BoxCollider boxCollider = m_rootColliderObj.GetComponent<BoxCollider>();
		
		if(boxCollider != null)
		{
			boxCollider.enabled = _enabled;
		}
	}
	
	private void _SetInfoView(bool _enabled)
	{
		// 勧誘方針表示
		UIUtil.SetActive(m_policy, _enabled);
		
		if(_enabled && m_policy != null)
		{
			// The guild comment goes into a child named "T_Policy"; if that child is missing, its
			// text is left unchanged.
			Transform policyTran = m_policy.transform.FindChild("T_Policy");

			if(policyTran != null)
			{
				UIUtil.SetText(policyTran.GetComponent<UILabel>(), m_guildData.GuildComment);
			}
		}
		
		m_bg[(int)BG_IDX.MIDDLE].SetActive(!_enabled);
		m_bg[(int)BG_IDX.LARGE].SetActive(_enabled);
	}
	
	/** コメント欄表示設定 */
	private void _ShowComment(bool _enabled)
	{
		UIUtil.SetActive(m_commentObject, _enabled);
		
		if(_enabled)
		{
			m_commentLabel.text = m_guildData.InviteComment;
		}
		
		// Mirrors _SetInfoView: a visible comment uses the middle background, and a hidden one
		// uses the large background.
		m_bg[(int)BG_IDX.MIDDLE].SetActive(_enabled);
		m_bg[(int)BG_IDX.LARGE].SetActive(!_enabled);
	}
	
	/** タップイベント */
	public void OnTapList()
	{
		//データを渡す
		Dictionary<string, object> data = new Dictionary<string, object>();
		data.Add("GuildData", m_guildData);

		// View types with no case below, such as DEFAULT, send REQUEST_TYPE.NONE to the popup.
		PopupGuildRequest.REQUEST_TYPE reqType = PopupGuildRequest.REQUEST_TYPE.NONE;
		
		switch(m_viewType)
		{
			case VIEW_TYPE.JOIN_LIST:
				reqType = PopupGuildRequest.REQUEST_TYPE.JOIN_REQ;
				break;
			case VIEW_TYPE.JOIN_CANCEL:
				reqType = PopupGuildRequest.REQUEST_TYPE.JOIN_CANCEL;
				break;
			case VIEW_TYPE.REPLY_LIST:
				reqType = PopupGuildRequest.REQUEST_TYPE.INVITE_REPLY;
				break;
			case VIEW_TYPE.CONFIRM:
				// Returns before ReqType is added, so CONFIRM opens only the profile and never
				// calls m_callbackInt.
				ShowTeamProfile();
				return;
		}

		data.Add("ReqType", reqType);
		
		UIManager.ShowModal("PopupGuildRequest", data, (Dictionary<string, object> dict) =>
		{
			if(m_callbackInt != null)
			{
				// A result without "cbType" is reported as NONE, which is 0.
				CB_TYPE cbType = UIUtil.GetData<CB_TYPE>(dict, "cbType", CB_TYPE.NONE);
				m_callbackInt.Invoke((int)cbType);
			}
		});
	}

	/** クランプロフィールへ */
	private void ShowTeamProfile()
	{
		//データを渡す
		Dictionary<string, object> data = new Dictionary<string, object>();
		data.Add("GuildData", m_guildData);
		
		UIManager.ShowModal("PopupGuildProfile", data);
	}
}
