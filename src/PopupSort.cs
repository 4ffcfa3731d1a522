/*
 * Shows the monster sort popup. Each sort button maps to a MONSTER_SORT_BEHAVIOUR value through
 * m_SortButtons and its ButtonValue, and sprite swaps mark the chosen behaviour and the chosen
 * direction. The popup opens with the behaviour and direction stored in MonsterManager's static
 * settings. The direction buttons change only the local flag and sprites. Picking a behaviour
 * writes the behaviour and direction back to MonsterManager, adds "GO" to the return data and
 * hides the window.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class PopupSort : UIWindow {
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
	private GameObject m_Button_Lv;
	[SerializeField]
	private GameObject m_Button_Rare;
	[SerializeField]
	private GameObject m_Button_HP;
	[SerializeField]
	private GameObject m_Button_ATK;
	[SerializeField]
	private GameObject m_Button_Attr;
	[SerializeField]
	private GameObject m_Button_Spices;
	[SerializeField]
	private GameObject m_Button_Accq;
	[SerializeField]
	private GameObject m_Button_Soul;
	[SerializeField]
	private GameObject m_Button_Arousal;
	[SerializeField]
	private GameObject m_Button_Seasonal;

	/// <summary>
	/// Maps each behaviour value to its button object so one behaviour can be highlighted and the
	/// rest cleared.
	/// </summary>
	private Dictionary<int, GameObject> m_SortButtons;
	private bool m_isAscend;
	/// <summary>
	/// Re-entry guard. The order methods set it and clear it within one call, and every public
	/// handler returns early while it is set.
	/// </summary>
	private bool m_isClicking;

	public override void Initialize(Dictionary<string, object> data, Action<Dictionary<string, object>> cb){
		base.Initialize(data, cb);
		m_isClicking = false;

		m_SortButtons = new Dictionary<int, GameObject>();
		SetupButton((int)MonsterManager.MONSTER_SORT_BEHAVIOUR.LEVEL, m_Button_Lv);
		SetupButton((int)MonsterManager.MONSTER_SORT_BEHAVIOUR.RARITY, m_Button_Rare);
		SetupButton((int)MonsterManager.MONSTER_SORT_BEHAVIOUR.HP, m_Button_HP);
		SetupButton((int)MonsterManager.MONSTER_SORT_BEHAVIOUR.ATTACK, m_Button_ATK);
		SetupButton((int)MonsterManager.MONSTER_SORT_BEHAVIOUR.ATTRIBUTE, m_Button_Attr);
		SetupButton((int)MonsterManager.MONSTER_SORT_BEHAVIOUR.ACQUISITION, m_Button_Accq);
		SetupButton((int)MonsterManager.MONSTER_SORT_BEHAVIOUR.COST, m_Button_Spices);
		SetupButton((int)MonsterManager.MONSTER_SORT_BEHAVIOUR.SOUL, m_Button_Soul);
		SetupButton((int)MonsterManager.MONSTER_SORT_BEHAVIOUR.AWAKEN_RATE, m_Button_Arousal);
		SetupButton((int)MonsterManager.MONSTER_SORT_BEHAVIOUR.SEASONAL, m_Button_Seasonal);

		// Highlights the stored behaviour. It must run after all SetupButton calls, because
		// SetButton only knows keys already added.
		SetButton((int)MonsterManager.CurrentBehaviour);

		m_isAscend = MonsterManager.IsAscending;
		// Calls the matching order method so the direction buttons show the stored direction as
		// soon as the popup opens.
		if(m_isAscend){
			OrderAscend();
		}else{
			OrderDesend();
		}

	}

	/// <summary>
	/// Dictionary.Add throws on a repeated key, so two buttons can never share one behaviour value.
	/// </summary>
	private void SetupButton(int value, GameObject btn){
		m_SortButtons.Add(value, btn);
		btn.GetComponent<UIButton>().ButtonValue = value;
	}
	/// <summary>
	/// Turns every button off first and then only the requested one on, leaving a single highlight.
	/// An unknown value leaves all buttons off.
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
		List<UIMonsterData> monsterDataList = MonsterManager.Instance.monsterDataList;
		// With no monster list loaded, nothing is stored and the popup stays open, though the
		// sound has already played.
		if(monsterDataList != null){
			MonsterManager.MONSTER_SORT_BEHAVIOUR mbehaviour = (MonsterManager.MONSTER_SORT_BEHAVIOUR)behaviour;
			MonsterManager.CurrentBehaviour = mbehaviour;
			// The direction is saved only here, so toggling the order and then closing without
			// choosing a behaviour leaves MonsterManager unchanged.
			MonsterManager.IsAscending = m_isAscend;
			SetButton((int)MonsterManager.CurrentBehaviour);
			AddToReturnData("GO", 1);
			Hide();
		}
	}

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
	/// Keeps the two direction buttons opposite: the chosen one gets the ON sprite and the other
	/// the OFF sprite. A pair with either reference unset is left alone.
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
