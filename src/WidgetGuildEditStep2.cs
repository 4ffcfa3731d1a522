/*
 * Second wizard step, choosing the guild's mood, join-acceptance mode and active time from three
 * rows of toggle buttons. Setup highlights the edit guild's current values. OnClickObject decodes
 * a clicked button's number into a row and a choice, moves the highlight and updates the
 * selection. Both Next and Back write the selection back through SetEditData.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class WidgetGuildEditStep2 : WidgetGuildEditStep
{
	/// <summary>
	/// These values also serve as the tens digit of OnClickObject's key: MOOD 0, ACCEPT 1, TIME 2.
	/// </summary>
	public enum SETTING_BTN_TYPE{
		MOOD,
		ACCEPT,
		TIME,
	}

	[SerializeField] GameObject m_createCautionlabel;
	[SerializeField] GameObject m_editCautionlabel;

	[SerializeField] List<GameObject> moodCheckList;
	[SerializeField] List<GameObject> acceptCheckList;
	[SerializeField] List<GameObject> timeCheckList;
	private GuildData.MOOD_TYPE m_moodType;
	private GuildData.TIME_TYPE m_timeType;
	private bool m_isAutoAccept;
	/// <summary>
	/// Set only when an accept button is clicked, and reset by every Setup.
	/// </summary>
	private bool m_isAutoAcceptSelect;

	private const string ON_SpriteName = "Button_Square_Alt";
	private const string OFF_SpriteName = "Button_Square_Normal";

	public override void Initialize(Dictionary<string, object> data, Action<Dictionary<string,object>> cb)
	{
		base.Initialize(data, cb);
		Setup();
	}

	private void Setup()
	{
		m_isAutoAcceptSelect = false;
		GuildData dataGuild = Singleton<GuildManager>.Instance.GetEditGuild();

		m_moodType = dataGuild.MoodType;
		m_timeType = dataGuild.TimeType;
		m_isAutoAccept = dataGuild.IsAutoAccept;

		for(int i =0; i < moodCheckList.Count; i++) {
			// Button i stands for mood value i + 1; value 0 means unset and lights no button.
			SetOnOff(SETTING_BTN_TYPE.MOOD, i, ((int)m_moodType) == (i + 1));
		}

		for(int i =0; i < acceptCheckList.Count; i++) {
			// Index 0 is auto accept and index 1 is manual; while the mood is unset, no accept
			// button is lit.
			int __num = (m_isAutoAccept) ? 0 : 1;
			if( (int)m_moodType == 0){
				__num = -1;
			}
			SetOnOff(SETTING_BTN_TYPE.ACCEPT, i, ( __num == i));
		}
		
		for(int i =0; i < timeCheckList.Count; i++) {
			SetOnOff(SETTING_BTN_TYPE.TIME, i, ( ((int)m_timeType) == (i + 1)));
		}


		// Next is enabled immediately, whatever is selected.
		UnlockButton(true);
		m_createCautionlabel.SetActive(m_isCreate);
		m_editCautionlabel.SetActive(!m_isCreate);
	}
	/// <summary>
	/// Shows or hides the "check" child and switches both the sprite and the normal sprite between
	/// the on and off names; _idx must be within the chosen list.
	/// </summary>
	public void SetOnOff(SETTING_BTN_TYPE _setType, int _idx, bool _isOn){
		bool __isActive = false;
		GameObject __checkObj = null;
		UISprite __sprite = null;
		UIButton __button = null;
		switch (_setType) {
			case SETTING_BTN_TYPE.MOOD:
				__isActive = true;
				__checkObj = moodCheckList[_idx].transform.FindChild("check").gameObject;
				__sprite = moodCheckList[_idx].GetComponent<UISprite>();
				__button = moodCheckList[_idx].GetComponent<UIButton>();
				break;
			case SETTING_BTN_TYPE.ACCEPT:
				__isActive = true;
				__checkObj = acceptCheckList[_idx].transform.FindChild("check").gameObject;
				__sprite = acceptCheckList[_idx].GetComponent<UISprite>();
				__button = acceptCheckList[_idx].GetComponent<UIButton>();				
				break;
			case SETTING_BTN_TYPE.TIME:
				__isActive = true;
				__checkObj = timeCheckList[_idx].transform.FindChild("check").gameObject;
				__sprite = timeCheckList[_idx].GetComponent<UISprite>();
				__button = timeCheckList[_idx].GetComponent<UIButton>();
				break;
		}
		
		
		// False only for a type outside the enum, in which case nothing changes.
		if(__isActive){
			if(__checkObj != null){
				__checkObj.SetActive(_isOn);
			}
			__sprite.spriteName = (_isOn)?ON_SpriteName:OFF_SpriteName;
			__button.normalSprite  = (_isOn)?ON_SpriteName:OFF_SpriteName;
		}
		
	}
	public void OnClickObject(int _keyValue){
		// The key encodes row and choice: for example, 12 means ACCEPT with choice 2 (manual), and
		// 21 means TIME value 1 at button index 0.
		int returnTypeNum = _keyValue/10;
		SETTING_BTN_TYPE __typeSetting = (SETTING_BTN_TYPE)returnTypeNum;
		int returnOnOffNum = _keyValue%10;
		switch (__typeSetting) {
		case SETTING_BTN_TYPE.MOOD:
			// Turns off the previously lit mood button before storing the new value.
			if((int)m_moodType != 0){
				SetOnOff(__typeSetting, ((int)m_moodType - 1), false);		
			}						
			m_moodType = (GuildData.MOOD_TYPE)returnOnOffNum;
			
			break;
		case SETTING_BTN_TYPE.ACCEPT:
			// Turns off the button for the current accept mode; choice 1 means auto accept.
			SetOnOff(__typeSetting, (m_isAutoAccept)?0:1, false);
			m_isAutoAccept = (returnOnOffNum == 1) ? true : false;
			m_isAutoAcceptSelect = true;
			
			break;
		case SETTING_BTN_TYPE.TIME:
			if((int)m_timeType != 0){
				SetOnOff(__typeSetting, ((int)m_timeType - 1), false);		
			}				
			
			m_timeType = (GuildData.TIME_TYPE)returnOnOffNum;
			break;
		}
		
		// Choices are 1-based, so the button index is one less than the choice.
		SetOnOff(__typeSetting, returnOnOffNum - 1, true);
		// Requires mood and time to be set and an accept button to have been clicked during this
		// visit.
		if( (int)m_moodType != 0 && m_isAutoAcceptSelect && (int)m_timeType != 0){
			UnlockButton(true);
		}
	}

	public override void OnNextButton()
	{
		SetEditData(m_moodType, m_timeType, m_isAutoAccept);
		base.OnNextButton();
	}
	public override void OnBackButton()
	{	
		//次のページに移動しない場合も格納しておく
		SetEditData(m_moodType, m_timeType, m_isAutoAccept);
		base.OnBackButton();
	}


}
