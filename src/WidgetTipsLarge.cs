/*
 * Shows a larger tip window: title, message, a Tutorial image and one button. The button's text
 * and look come from the options, or from "HasNext" when those options are absent. Tapping the
 * button runs the caller's "NextAction".
 */
using UnityEngine;
using System.Collections.Generic;

public class WidgetTipsLarge : UIWindow
{
	[SerializeField]
	private UILabel m_TitleLabel;

	[SerializeField]
	private UILabel m_MessageLabel;

	[SerializeField]
	private UITexture m_Texture;
	
	[SerializeField]
	private UISprite m_ButtonSprite;

	[SerializeField]
	private UIButton m_Button;

	[SerializeField]
	private UILabel m_ButtonLabel;
	
	public override void Initialize(Dictionary<string, object> data, System.Action<Dictionary<string, object>> cb)
	{
		base.Initialize(data, cb);

		m_TitleLabel.text = UIUtil.GetData<string>(data, "title", string.Empty);
		m_MessageLabel.text = UIUtil.GetData<string>(data, "msg", string.Empty);

		SetButton();

		SetTexture(m_Texture, UIUtil.GetData<string>(data, "imgName", string.Empty));
	}

	// ボタンの表示やタイプを設定する
	private void SetButton()
	{
		// SetButton reads m_data, not the Initialize argument.
		string btnMsg = UIUtil.GetData<string>(m_data, "buttonMsg", string.Empty);
		bool hasNext = UIUtil.GetData<bool>(m_data, "HasNext", false);

		// Text priority: a non-empty "buttonMsg" first, then a localized key chosen by "HasNext".
		if(!string.IsNullOrEmpty(btnMsg))
		{
			m_ButtonLabel.text = btnMsg;
		}
		else
		{
			if(hasNext)
			{
				m_ButtonLabel.text = UIManager.LocalizeKey("RESULT_BUTTON");
			}
			else
			{
				m_ButtonLabel.text = UIManager.LocalizeKey("BATTLEMENU_BUTTON1");
			}
		}

		ATLAS_BUTTON.BUTTON_TYPE bType = ATLAS_BUTTON.BUTTON_TYPE.NORMAL;
		// An explicit "buttonType" wins. Otherwise HasNext picks GREEN and anything else picks
		// NORMAL.
		if(m_data.ContainsKey("buttonType"))
		{
			bType = UIUtil.GetData<ATLAS_BUTTON.BUTTON_TYPE>(m_data, "buttonType", ATLAS_BUTTON.BUTTON_TYPE.NORMAL);
		}
		else
		{
			if(hasNext)
			{
				bType = ATLAS_BUTTON.BUTTON_TYPE.GREEN;
			}
			else
			{
				bType = ATLAS_BUTTON.BUTTON_TYPE.NORMAL;
			}
		}

		m_ButtonSprite.spriteName = ATLAS_BUTTON.GetButtonName(bType);
		// The sprite and normalSprite are both set, so the button keeps this look after hover or
		// press states.
		m_Button.normalSprite = ATLAS_BUTTON.GetButtonName(bType);
	}

	public void OnTapButton()
	{
		System.Action action = UIUtil.GetData<System.Action>(m_data, "NextAction", null);
		// With no action, the tap does nothing, not even the sound.
		if(action != null)
		{
			GameSoundManager.Instance.playSE(GameSoundManager._SOUND_SE._SOUND_SE_OK);
			action();
		}
	}

	public void SetTexture(UITexture uiTexture, string fileName)
	{
		if (uiTexture == null)
		{
			return;
		}
		
		Texture texture = AssetManager.Tutorial.GetTexture(fileName);
		// A null component or a texture that cannot be found leaves the current image unchanged.
		if (texture == null)
		{
			return;
		}
		uiTexture.mainTexture = texture;
	}

	public override void OnFinal()
	{
		base.OnFinal();
	}
	
	public override void Hide()
	{
		base.Hide();
	}
}
