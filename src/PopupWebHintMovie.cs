/*
 * Shows a hint page in a web view with a title, plus a button that plays a movie when a movie url
 * is given. Initialize places the web view over m_WebViewField, then SetUp reads "title" and
 * "movieUrl" from m_data. Tapping the video button closes the web view while the movie plays and
 * reopens it afterwards.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class PopupWebHintMovie : ModalWebWindow
{
	[SerializeField]
	private UILabel m_TitleLabel;

	[SerializeField]
	[Header("WebView")]
	private GameObject m_WebViewObject;

	[SerializeField]
	private UISprite m_WebViewField;

	[SerializeField]
	[Header("Video Button")]
	private GameObject m_VideoButtonObject;

	private string m_movieUrl = string.Empty;

	public override void Initialize(Dictionary<string, object> data, Action<Dictionary<string, object>> cb)
	{
		base.Initialize(data, cb);
		m_WebViewField.pivot = UIWidget.Pivot.Center;
		// The field's position, found by summing local positions up the hierarchy, is shifted down
		// by 1000 units to give the rect origin.
		Vector3 position = GetPosition(m_WebViewObject.transform) + new Vector3(0f, -1000f, 0f);
		Rect rect = new Rect(position.x, position.y, m_WebViewField.width, m_WebViewField.height);
		setWindowRect(rect);
		SetUp();
	}

	/// <summary>
	/// Adds the local position of the transform and of each ancestor, with no rotation or scale
	/// applied; a null transform ends the recursion with zero.
	/// </summary>
	private Vector3 GetPosition(Transform transform)
	{
		if (transform == null)
		{
			return Vector3.zero;
		}
		Vector3 localPosition = transform.localPosition;
		return localPosition + GetPosition(transform.parent);
	}

	public override void OnFinal()
	{
		base.OnFinal();
	}

	public override void Hide()
	{
		base.Hide();
	}

	private void SetUp()
	{
		UIUtil.SetText(m_TitleLabel, UIUtil.GetData<string>(m_data, "title"));
		m_movieUrl = UIUtil.GetData<string>(m_data, "movieUrl");
		if (string.IsNullOrEmpty(m_movieUrl))
		{
			if (m_VideoButtonObject != null)
			{
				m_VideoButtonObject.SetActive(false);
				// With the button hidden, the title moves to x = 0.
				Util.SetLocalX(m_TitleLabel.transform, 0f);
			}
		}
		else if (m_VideoButtonObject != null)
		{
			m_VideoButtonObject.SetActive(true);
		}
	}

	public void OnTapVideoButton()
	{
		if (string.IsNullOrEmpty(m_movieUrl))
		{
			return;
		}
		CloseWeb();
		// The same action is passed for both trailing callbacks, so the web view reopens by either
		// path.
		Action anotherAction = delegate
		{
			OpenWeb(string.Empty);
		};
		MoviePlayer.PlayMovie("http", m_movieUrl, null, anotherAction, anotherAction);
	}
}
