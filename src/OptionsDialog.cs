/*
 * Edits the BGM and SE volume options with two sliders. Initialize reads the stored integer
 * percentages and scales them to the slider's 0–1 range. SetBGM and SetSE scale the slider value
 * back to an integer, store it and tell the sound manager to apply it. Hide saves all client data,
 * so slider changes persist when the dialog closes.
 */
using UnityEngine;
using System.Collections.Generic;

public class OptionsDialog : UIWindow
{
	public GameObject m_sliderBGM = null;
	public GameObject m_sliderSE = null;

	private float m_bgmVal;
	private float m_seVal;

	// -------------------------------------
	// Local Vars
	private Vector3 m_utilityVector = new Vector3();
	// -------------------------------------

    /// <summary>
    /// Initialize the specified data and cb.
    /// </summary>
    /// <param name="data">Data.</param>
    /// <param name="cb">Cb.</param>
    public override void Initialize (System.Collections.Generic.Dictionary<string, object> data, System.Action<System.Collections.Generic.Dictionary<string, object>> cb)
    {
        base.Initialize (data, cb);

		// A stored 75 becomes 0.75 on the slider, and a missing setting reads as 0.
		m_bgmVal = ((float)ClientDataMgr.GetClientData(ClientDataMgr.DATA_ID.OPTION_BGM, 0))*0.01f;
		m_seVal = ((float)ClientDataMgr.GetClientData(ClientDataMgr.DATA_ID.OPTION_SE, 0))*0.01f;

		m_sliderBGM.GetComponent<UISlider>().value = m_bgmVal;
		m_sliderSE.GetComponent<UISlider>().value = m_seVal;
    }

    private void Start()
    {
        SetupToggleButtons();
    }

    public override void OnDestroy()
    {
        base.OnDestroy();
    }

    public void SetupToggleButtons()
    {
    }

    public override void Hide()
    {
        base.Hide();

   		// Saving follows the base Hide, so every close that goes through Hide writes the slider
   		// changes to storage.
   		ClientDataMgr.SaveAll();
    }

    public void But_BGM()
	{
		SetBGM();
	}

	public void But_SE()
	{
		SetSE();
	}

	public void SetBGM()
	{
		float val = m_sliderBGM.GetComponent<UISlider>().value;
		// The cast truncates, so a slider value of 0.759 stores 75, not 76.
		ClientDataMgr.SetClientData(ClientDataMgr.DATA_ID.OPTION_BGM, (int)(val*100.0f));
		GameSoundManager.Instance.updateBGMSetting();
	}

	public void SetSE()
	{
		float val = m_sliderSE.GetComponent<UISlider>().value;

		ClientDataMgr.SetClientData(ClientDataMgr.DATA_ID.OPTION_SE, (int)(val*100.0f));
		GameSoundManager.Instance.updateSESetting();
	}

	private void ModifyThumbPosition(GameObject go, float sliderVal)
	{
		m_utilityVector = go.transform.localPosition;
		// The object is placed at half the sprite width times the slider value. For example, a
		// width of 200 and a value of 0.5 give x = 50, and y and z are kept.
		m_utilityVector.x = go.GetComponent<UISprite>().width * sliderVal * 0.5f;
		go.transform.localPosition = m_utilityVector;
	}
}
