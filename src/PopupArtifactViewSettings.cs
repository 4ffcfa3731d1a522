/*
 * Shows a row of category buttons, at most one highlighted at a time with the alternate sprite and
 * an active "check" child. Initialize reads the starting category index and a callback, then
 * highlights that index. The decision button passes the current index to the callback and hides.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class PopupArtifactViewSettings : UIWindow
{
	//! ボタン.
	[SerializeField]
	private GameObject[] m_buttons = new GameObject[5];

	private const string ON_SpriteName = "Button_Square_Alt";
	private const string OFF_SpriteName = "Button_Square_Normal";
	
	/// <summary>
	/// Index into m_buttons of the highlighted button. It changes only when a valid index is
	/// tapped.
	/// </summary>
	int m_selAfGrepCategory = 0;

	Action<int> m_tapCallBack = null;

	public override void Initialize (Dictionary<string, object> data, System.Action<Dictionary<string, object>> cb)
	{
		base.Initialize( data, cb ) ;
		m_selAfGrepCategory = UIUtil.GetData<int>( data , "selAfGrepCategory" , 0 );
		m_tapCallBack = UIUtil.GetData<Action<int>>( data , "tapCallBack" , null );
		// The stored index equals the argument here, so OnClickObject turns that button off and
		// then on again, leaving it highlighted.
		OnClickObject(m_selAfGrepCategory);
	}
	public override void Hide()
	{
		base.Hide();
	}

	/// <summary>
	/// For example, with five buttons and 2 selected, tapping 4 turns button 2 off, turns 4 on and
	/// stores 4. An index of 5 or more turns 2 off and leaves the stored index at 2 with nothing
	/// highlighted.
	/// </summary>
	public void OnClickObject(int _keyValue)
	{
		{
			//非選択状態にする
			if( m_selAfGrepCategory < m_buttons.Length ) {
				UISprite sprite = m_buttons[m_selAfGrepCategory].GetComponent<UISprite>();
				UIButton button = m_buttons[m_selAfGrepCategory].GetComponent<UIButton>();

				sprite.spriteName = OFF_SpriteName;
				// normalSprite is set too, so the button keeps the sprite after hover or press
				// states end.
				button.normalSprite = OFF_SpriteName;
				GameObject objCheckMark;
				objCheckMark =m_buttons[m_selAfGrepCategory].transform.FindChild("check").gameObject;
				objCheckMark.SetActive(false);
			}
		}

		{
			//選択状態にする
			if( _keyValue < m_buttons.Length ) {
				UISprite sprite = m_buttons[_keyValue].GetComponent<UISprite>();
				UIButton button = m_buttons[_keyValue].GetComponent<UIButton>();

				sprite.spriteName = ON_SpriteName;
				button.normalSprite = ON_SpriteName;
				GameObject objCheckMark;
				objCheckMark =m_buttons[_keyValue].transform.FindChild("check").gameObject;
				objCheckMark.SetActive(true);

				m_selAfGrepCategory = _keyValue;
			}
		}
	}

	public void OnClickDecisionButton()
	{
		// The callback is optional, and the popup hides either way.
		if ( m_tapCallBack != null ) {
			m_tapCallBack(m_selAfGrepCategory);
		}

		Hide() ;
	}
}
