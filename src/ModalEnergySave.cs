/*
 * Toggles the energy-saving option. It reads the current frame-rate cap and safe mode, shows the
 * button's on/off state, and each press writes both values to client data and to the live
 * settings. Hide saves all client data. When safe mode is forced, the button is disabled and the
 * description changes.
 */
using UnityEngine;
using System.Collections.Generic;

public class ModalEnergySave : UIWindow
{
	public enum SAFEMODE_TYPE
	{
		OFF,
		ON,
		FORCE,
	}

	[SerializeField]
	private GameObject m_btnObj = null;
	[SerializeField]
	private UILabel m_description = null;
	[SerializeField]
	private GameObject m_checkIcon = null;
	[SerializeField]
	private UILabel m_btnText = null;
	[SerializeField]
	private UISprite m_btnSprite = null;

	private bool m_setting = false;
	private int m_powerMode;
	/// <summary>
	/// Stored as the int value of SAFEMODE_TYPE: OFF 0, ON 1, FORCE 2.
	/// </summary>
	private int m_safeMode = (int)SAFEMODE_TYPE.OFF;
	private EasyTouch.SwipeType m_gestureType;

	private bool Initialized = false;

	
	public override void Hide()
	{
		base.Hide ();
		ClientDataMgr.SaveAll();
	}

	public override void Initialize(Dictionary<string, object> data, System.Action<Dictionary<string,object>> cb)
	{
		base.Initialize(data, cb);

		LoadSettings ();
		UpdateUI ();

		Initialized = true;
	}

	public void LoadSettings()
	{
		m_powerMode = (int)UIUtil.maximumFrameRate;
		m_safeMode		  = (int)masterDataManager.Instance.isSafeMode;

		// Any mode other than OFF, FORCE included, shows as on.
		m_setting = (  ( m_safeMode == (int)SAFEMODE_TYPE.OFF ) ) ? false : true;
	}

	void UpdateUI()
	{
		if( APIAgent.Instance.IsForceSafeMode 
			|| m_safeMode == (int)SAFEMODE_TYPE.FORCE
			)
		{
			// The check icon and label below still follow m_setting, so a forced mode shows as on
			// with a disabled button.
			UIUtil.SetDisableButtonWithLabel( m_btnObj, true, true, 0.6f, false );

			UIUtil.SetText( m_description, UIManager.LocalizeKey("OPTION_ENERGY_DESC_DISABLE") );
		}


		UIUtil.SetActive(m_checkIcon, m_setting);
		UIUtil.SetText(m_btnText, UIManager.LocalizeKey(m_setting ? "POPUP_OPTION_PUSH_ON" : "POPUP_OPTION_PUSH_OFF"));
		m_btnSprite.spriteName = m_setting ? "Button_Square_Alt" : "Button_Square_Normal";
	}

	public void OnPush()
	{
		// Ignores presses that arrive before Initialize has loaded the settings.
		if (Initialized == false)
		{
			return;
		}

		m_setting = !m_setting;
		// On means 24 fps and ON; off means 30 fps and OFF.
		if(m_setting)
		{
			m_powerMode = (int)UIUtil.eFrameRateType.FPS24;
			m_safeMode = (int)SAFEMODE_TYPE.ON;
		}
		else
		{
			m_powerMode = (int)UIUtil.eFrameRateType.FPS30;
			m_safeMode = (int)SAFEMODE_TYPE.OFF;
		}
		// Each value goes to client data and to the live setting, and Hide then saves the client
		// data.
		ClientDataMgr.SetClientData(ClientDataMgr.DATA_ID.OPTION_PERFORMANCE, m_powerMode);
		UIUtil.maximumFrameRate = (UIUtil.eFrameRateType)m_powerMode;
		ClientDataMgr.SetClientData(ClientDataMgr.DATA_ID.OPTION_SAFEMODE, m_safeMode);
		masterDataManager.Instance.isSafeMode = m_safeMode;

		UpdateUI();
	}
}
