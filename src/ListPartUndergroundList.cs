/*
 * Shows one layer button in a layer selection list, reading the layer info and the selected flag
 * from the row data. On tap it returns the layer id to the owner's callback.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class ListPartUndergroundList : UICommonWidget
{
	[SerializeField]
	private UILabel m_title = null;

	[SerializeField]
	private GameObject m_buttnObj;

    AdditionalWorldLayerInfo LayerInfo { get { return UIUtil.GetData<AdditionalWorldLayerInfo>(m_data, "layerInfo"); } }
    bool IsSelect { get { return UIUtil.GetData<bool>(m_data, "select"); } }
    
	public override void Initialize(Dictionary<string, object> data, Action<Dictionary<string, object>> cb)
	{
		base.Initialize(data, cb);
		SetView();
	}

	protected override void OnUpdateData(Dictionary<string, object> data = null, Action<Dictionary<string, object>> cb = null)
	{
		base.OnUpdateData(data, cb);
		SetView();
	}

	/// <summary>
	/// The button's normal sprite and the sprite itself are both set, so a selected row shows
	/// orange and others normal. The button is disabled while the layer is not open.
	/// </summary>
	private void SetView()
	{
		if (LayerInfo != null)
		{
			m_title.text = LayerInfo.LayerName;
		}
		UIButton uibutton = null;
		UISprite uisprite = null;

		if (m_buttnObj != null) 
		{
			uibutton = m_buttnObj.GetComponent<UIButton>();
			uisprite = m_buttnObj.GetComponent<UISprite>();
		}
		string	pButtonName = ATLAS_BUTTON.GetButtonName(ATLAS_BUTTON.BUTTON_TYPE.NORMAL); 
		if (IsSelect)
		{
			pButtonName = ATLAS_BUTTON.GetButtonName(ATLAS_BUTTON.BUTTON_TYPE.ORANGE); 
		}
		if (uibutton != null)
		{
			uibutton.normalSprite = pButtonName;
		}
		if (uisprite != null)
		{
			uisprite.spriteName = pButtonName;
		}
		// LayerInfo is null-checked here as for the title, so a row without "layerInfo"
		// leaves the button state as it is.
		if (LayerInfo != null)
		{
			UIUtil.SetDisableButtonWithLabel(m_buttnObj, !LayerInfo.IsOpen);
		}
	}

    /// <summary>
    /// Passes LayerId under "SetLayerId" in the return data, so the row data must hold layerInfo.
    /// </summary>
    public void OnTap()
    {
        Dictionary<string, object> data = new Dictionary<string, object>();
        data["title"] = m_title.text;
        AddToReturnData("SetLayerId", LayerInfo.LayerId);
        m_callback(m_returnData);
	}
}
