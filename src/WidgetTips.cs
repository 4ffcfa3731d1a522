/*
 * Shows a tip popup with a title, a message and an optional image from the Tutorial assets. A
 * missing title or message key gives an empty label, and a value that is not a string gives null.
 */
using UnityEngine;
using System.Collections.Generic;

public class WidgetTips : UIWindow
{
	private string Title = string.Empty;
	private string Message = string.Empty;
	
	[SerializeField]
	private UILabel TipsTitle;
	[SerializeField]
	private UILabel TipsMessage;
	[SerializeField]
	private UITexture TipsImage;

	public override void Initialize(Dictionary<string, object> data, System.Action<Dictionary<string, object>> cb)
	{
		base.Initialize(data, cb);
		if (data.ContainsKey("TipsTitle")) {
			Title = data ["TipsTitle"] as string;
		} else {
			Title = string.Empty;
		}

		if (data.ContainsKey("TipsMessage")) {
			Message = data ["TipsMessage"] as string;
		} else {
			Message = string.Empty;
		}

		if (data.ContainsKey("TipsImage")) {
			// With no "TipsImage" key, the texture keeps whatever it already had.
			SetTutorialTexture((string)data ["TipsImage"], TipsImage);
		}
		TipsTitle.text = Title;
		TipsMessage.text = Message;
	}

	public override void OnFinal()
	{
		base.OnFinal();
	}

	public override void Hide()
	{
		base.Hide();
	}
	
	private void SetTutorialTexture(string File, UITexture Tex)
	{
		Tex.mainTexture = AssetManager.Tutorial.GetTexture(File);
	}
}
