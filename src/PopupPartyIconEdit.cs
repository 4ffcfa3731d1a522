/*
 * Lets the player pick one of fourteen icons for one party group and saves the choice to the
 * server before closing. Initialize requires "GrpIdx", resolves the group's current icon with
 * ReviseIconId, shows it, and creates one list part per slot with icon ids 1 to 14, marking the
 * current one as selected. OnPartTouch tracks the pending choice and OnBtnDecide sends it. Only
 * the success callback adds "NewIconId" to the return data, which PopupPartyGroup applies.
 */
using UnityEngine;
using System;
using System.Collections.Generic;


/// アイコン変更画面
public class PopupPartyIconEdit : UIWindow {
	private const int ICON_MAX = 14;	//!< アイコンの数
	// ========================================================
	[SerializeField] GameObject m_listPartPrefab;
	[SerializeField] GameObject[] m_iconRoots = new GameObject[ICON_MAX];



	[SerializeField] UITexture m_nowIconTex;
	[SerializeField] UISprite m_nowIconSpr;
	[SerializeField] UILabel m_nowIconLabel;
	[SerializeField] GameObject m_topOfIconRoot;
	[SerializeField] UIAtlas m_atlasMonsterIconFrame;
	bool m_IsClicking = false;

	/// <summary>
	/// Position i holds icon id i+1, and OnPartTouch depends on that mapping.
	/// </summary>
	List<ListPartPartyIconEdit> widgetList = new List<ListPartPartyIconEdit>();
	int m_partyGrpIdx;
	int m_selectIconId;
	/// <summary>
	/// The pending choice, starting at the saved icon and sent by OnBtnDecide.
	/// </summary>
	int m_newSelectIconId;

	public override void Initialize(Dictionary<string, object> data, Action<Dictionary<string, object>> cb)
	{
		base.Initialize(data, cb);
		m_partyGrpIdx = UIUtil.GetData<int>(data, "GrpIdx", -1);
		if(m_partyGrpIdx < 0){ Debug.LogError("need GrpIdx"); Hide(); return;}


		m_selectIconId = 0;
		int[] iconIds = masterDataManager.Instance.userMonster.partyGrpIconIds;
		if(iconIds.Length > m_partyGrpIdx) {
			m_selectIconId = iconIds[m_partyGrpIdx];
		}
		//iconIdが0は save未作成を示す
		m_selectIconId = ReviseIconId(m_selectIconId);
		
		
		
		
		SetPanelDepthByParent(m_topOfIconRoot.GetComponent<UIPanel>(),1);
		
		
		MonsterManager.SetPartyGroupIcon(
			m_selectIconId,
			m_nowIconTex, m_nowIconSpr, m_nowIconLabel,
			m_atlasMonsterIconFrame, null
		);
		

		
		for(int i=0; i<ICON_MAX; ++i) {
			// Slot roots are found by 1-based two-digit names, so index 0 finds "PartyIcon_01";
			// this replaces the serialized array.
			m_iconRoots[i] = base.transform.FindChild(string.Format("Wrap/PartyIcon/PartyIcon_{0:D2}", i + 1)).gameObject;
		}
		
		
		
		widgetList.Clear();
		for(int i=0; i<ICON_MAX; ++i) {
			GameObject _parts = Instantiate(m_listPartPrefab);
			UIUtil.SetParent(_parts.transform, m_iconRoots[i].transform);
			
			ListPartPartyIconEdit _widget = _parts.GetComponent<ListPartPartyIconEdit>();
			_widget.ListIndex = i;
			
			Dictionary<string, object> _data = new Dictionary<string, object>();
			_data.Add("IconId",i + 1);
			if (i + 1 == m_selectIconId) {
				_data.Add("Selected",true);
			}
			_data.Add("PopupPartyIconEdit",this);
			_widget.Initialize(_data, null);
			widgetList.Add(_widget);
		}

		m_newSelectIconId = m_selectIconId;
		m_IsClicking = false;
	}


	/// <summary>
	/// Any request to close is ignored while the save request is pending.
	/// </summary>
	public override void Hide() {
		// 通信待ち中は閉じない
		if(m_IsClicking) return;

		base.Hide();
	}


	//決定.
	public void OnBtnDecide() {
		if (m_IsClicking) return;
		m_IsClicking = true;

		APIAccessParameter _param = new APIAccessParameter();
		Dictionary<string,object> _parameter = new Dictionary<string,object>();
		
		_parameter.Add("deckGrpIdx", m_partyGrpIdx);
		_parameter.Add("deckGrpIconId",m_newSelectIconId);
		
		_param.m_parameterDictionary = _parameter;
		
		// The API calls back by method name, so the two private callbacks below must keep these
		// names.
		APIAgent.Instance.Access(APIAccessId.ID.MONSTER_SET_DECK_GROUP,this,"CbSetDeckGrpSuccess","CbSetDeckGrpFail" ,_param);
	}

	private void CbSetDeckGrpSuccess(){
		// clear lock
		m_IsClicking = false;

		AddToReturnData("NewIconId", m_newSelectIconId);

		Hide();
	}
	
	private void CbSetDeckGrpFail(){
		// clear lock
		m_IsClicking = false;
	}


	// PartyIcon選択
	public void OnPartTouch(int _iconId, bool isSelected) {
		// Deselect events are ignored; only a newly selected part is handled.
		if(isSelected == false || m_IsClicking) return;//連打防止.

		// The previously selected part is switched off by id minus one: moving from icon 3 to icon
		// 5 turns off widgetList[2].
		if (m_newSelectIconId > 0 && widgetList.Count > m_newSelectIconId - 1) {
			widgetList[m_newSelectIconId - 1].SetOnOff(false);
		}
		m_newSelectIconId = _iconId;
	}


	public UIAtlas GetMonsterIconFrameAtlas() {
		return m_atlasMonsterIconFrame;
	}


	int ReviseIconId(int _iconId) {
		// An id of 0 means no icon has been saved for the group yet.
		if(_iconId == 0) {
			_iconId = MonsterManager.CalcDefaultPartyGrpIcon(m_partyGrpIdx);
		}
		
		return _iconId;
	}


	#region DEBUG
	[System.Diagnostics.Conditional("DEBUG_PARTY_ICON_EDIT")]
	void _DebugLog(object message){
		Debug.Log("<color=lime>[PtIconEdit] "+message+"</color>");
	}
	#endregion
}
