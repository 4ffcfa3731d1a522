/*
 * Shows the sort popup for the brother list, with the same button-highlight and direction-toggle
 * pattern as the monster sort popup. Its starting state comes from the "SortType" entry of the
 * data passed in, defaulting to LOGIN, and the "Ascending" entry, defaulting to false. The choice
 * is not stored anywhere shared. It is returned only through the window's return data when a sort
 * button is pressed, after which the window hides.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class PopupSortBrother : UIWindow {
	const string ON_SpriteName = "Button_Square_Alt";
	const string OFF_SpriteName = "Button_Square_Normal";

	[SerializeField]
	private UISprite m_AscendSprite;
	[SerializeField]
	private UIButton m_AscendButton;
	[SerializeField]
	private UISprite m_DesendSprite;
	[SerializeField]
	private UIButton m_DesendButton;

	[SerializeField]
	private GameObject m_Button_PlayerLv;
	[SerializeField]
	private GameObject m_Button_ArenaRank;
	[SerializeField]
	private GameObject m_Button_Trophies;
	[SerializeField]
	private GameObject m_Button_EventComp;
	[SerializeField]
	private GameObject m_Button_Login;

	/// <summary>
	/// Maps each BroSort value to its button so SetButton can highlight one.
	/// </summary>
	private Dictionary<int, GameObject> m_SortButtons;
	private bool m_isAscend;
	private bool m_isClicking;

	public override void Initialize(Dictionary<string, object> data, Action<Dictionary<string, object>> cb){
		base.Initialize(data, cb);
		m_isClicking = false;

		m_SortButtons = new Dictionary<int, GameObject>();
		SetupButton((int)BrotherManager.BroSort.LVRANK, m_Button_PlayerLv);
		SetupButton((int)BrotherManager.BroSort.ARENA, m_Button_ArenaRank);
		SetupButton((int)BrotherManager.BroSort.MIGHT, m_Button_Trophies);
		SetupButton((int)BrotherManager.BroSort.EVENTPOINT, m_Button_EventComp);
		SetupButton((int)BrotherManager.BroSort.LOGIN, m_Button_Login);

		BrotherManager.BroSort type = UIUtil.GetData<BrotherManager.BroSort>(data, "SortType", BrotherManager.BroSort.LOGIN);
		// Highlights the requested sort type. This relies on the SetupButton calls above having
		// filled m_SortButtons.
		SetButton((int)type);

		// Read from the caller's data rather than shared state, so each opening reflects whatever
		// the caller passes in.
		m_isAscend = UIUtil.GetData<bool>(data, "Ascending", false);
		if(m_isAscend){
			OrderAscend();
		}else{
			OrderDesend();
		}

	}

	private void SetupButton(int value, GameObject btn){
		m_SortButtons.Add(value, btn);
		btn.GetComponent<UIButton>().ButtonValue = value;
	}
	/// <summary>
	/// Turns every button off and then only the requested one on. A value with no button leaves all
	/// off.
	/// </summary>
	private void SetButton(int _behaviour){
		if(m_SortButtons != null){
			foreach(int i in m_SortButtons.Keys){
				if(m_SortButtons[i] != null){
					m_SortButtons[i].GetComponent<UISprite>().spriteName = OFF_SpriteName;
					m_SortButtons[i].GetComponent<UIButton>().normalSprite = OFF_SpriteName;
				}
			}
			if(m_SortButtons.ContainsKey(_behaviour)){
				if(m_SortButtons[_behaviour] != null){
					m_SortButtons[_behaviour].GetComponent<UISprite>().spriteName = ON_SpriteName;
					m_SortButtons[_behaviour].GetComponent<UIButton>().normalSprite = ON_SpriteName;
				}
			}
		}
	}

	public void ChangeSortBehaviour(int behaviour){
		if(m_isClicking == true){
			return;
		}
		GameSoundManager.Instance.playSE (GameSoundManager._SOUND_SE._SOUND_SE_OK, false, false, 3);
		// Returns the chosen sort type under "SortType". The direction is reported only when
		// descending, as "Decending" set to true; ascending adds no direction key.
		AddToReturnData("SortType", (BrotherManager.BroSort)behaviour);
		if(m_isAscend == false){
			AddToReturnData("Decending", true);
		}
		Hide();
	}

	/// <summary>
	/// The guard flag is set and cleared within this call, so it only blocks handlers that run
	/// while SetOrderSetting is executing.
	/// </summary>
	public void OrderDesend(){
		if(m_isClicking == true){
			return;
		}
		m_isClicking = true;
		m_isAscend = false;
		SetOrderSetting(m_isAscend);
		m_isClicking = false;
	}

	public void OrderAscend(){
		if(m_isClicking == true){
			return;
		}
		m_isClicking = true;
		m_isAscend = true;
		SetOrderSetting(m_isAscend);
		m_isClicking = false;
	}

	/// <summary>
	/// Gives the chosen direction button the ON sprite and the other the OFF sprite. A pair is
	/// skipped if its sprite or button reference is unset.
	/// </summary>
	private void SetOrderSetting(bool _isAscend){
		if(m_AscendSprite != null && m_AscendButton != null){
			if(_isAscend){
				m_AscendButton.normalSprite = ON_SpriteName;
				m_AscendSprite.spriteName = ON_SpriteName;
			}else{
				m_AscendButton.normalSprite = OFF_SpriteName;
				m_AscendSprite.spriteName = OFF_SpriteName;
			}
		}
		if(m_DesendSprite != null && m_DesendButton != null){
			if(_isAscend){
				m_DesendButton.normalSprite = OFF_SpriteName;
				m_DesendSprite.spriteName = OFF_SpriteName;
			}else{
				m_DesendButton.normalSprite = ON_SpriteName;
				m_DesendSprite.spriteName = ON_SpriteName;
			}
		}
	}
}
