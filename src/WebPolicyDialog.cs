/*
 * Opens a modal web window. With no data it builds its own data holding a default URL; otherwise
 * it shows data["title"], so callers that pass data must include that key. BackButton hides the
 * window.
 */
using UnityEngine;
using System.Collections.Generic;

public class WebPolicyDialog : ModalWebWindow
{
	[SerializeField] private GameObject m_webviewContainer;
	
	// ========================================================================================
	/** Initialize */
	public override void Initialize(Dictionary<string, object> data, System.Action<Dictionary<string, object>> cb)
	{
		if(data == null)
		{
			data = new Dictionary<string, object>();
			m_url = "http://www.publisher.example";
			data["url"] = m_url;
		}
		else
		{
			dialogTitle.text = (string)data["title"];
		}
		
		base.Initialize(data, cb);
	}
	
	// ========================================================================================
	/**
	 * 戻るボタン
	 */
	public void BackButton()
	{
		Hide();
	}
}
