/*
 * Maintenance notice popup: Initialize closes the chat overlay and fills the message and title
 * labels from the Message and Title entries in the data. OnTwitter opens an external news page in
 * the browser.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class ModalMaintenance : UIWindow {
	
	[SerializeField]
	private UILabel message;

	[SerializeField]
	private UILabel title;

	public override void Initialize(Dictionary<string, object> data, Action<Dictionary<string, object>> cb)
	{
		base.Initialize(data, cb);
		Singleton<ChatManager>.Instance.CloseOverlayChat();
		message.text = UIUtil.GetData<string>(data, "Message");
		title.text = UIUtil.GetData<string>(data, "Title");
	}
	
	
	#region タップ操作

	public void OnTwitter()
	{
		Application.OpenURL("https://twitter.com/sample_game_news");
	}

	#endregion
}
