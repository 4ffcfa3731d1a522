/*
 * Opens a web page in a modal window, using a fixed default url when no data is given and
 * otherwise taking the dialog title from the "title" entry before the base web window starts.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class PopupWebMyMonsterMission : ModalWebWindow
{
	[SerializeField]
	private GameObject m_webviewContainer;

	public override void Initialize(Dictionary<string, object> data, Action<Dictionary<string, object>> cb)
	{
		if (data == null)
		{
			data = new Dictionary<string, object>();
			m_url = "http://www.studio.example";
			data.Add("url", m_url);
		}
		else
		{
			// Non-null data must hold a string under "title"; a missing key throws.
			dialogTitle.text = (string)data["title"];
		}
		base.Initialize(data, cb);
	}

	public void BackButton()
	{
		Hide();
	}

	public override void OnFinal()
	{
		base.OnFinal();
	}
}
