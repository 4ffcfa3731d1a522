/*
 * Places a web view over the m_WebViewField sprite by computing its centred position and size and
 * passing that rectangle to the base window before base initialization.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class PopupChampionshipNextUpdate : ModalWebWindow
{
	[Header("WebView")]
	[SerializeField]
	private UISprite m_WebViewField;

	public override void Initialize(Dictionary<string, object> data, System.Action<Dictionary<string, object>> cb)
	{
		m_WebViewField.pivot = UIWidget.Pivot.Center;
		Vector3 positionOnPanel = GetPosition (m_WebViewField.gameObject.transform) + new Vector3 (0.0f, -1000.0f, 0.0f);
		Rect windowRect = new Rect (positionOnPanel.x  , positionOnPanel.y , (float)m_WebViewField.width, (float)m_WebViewField.height);
		this.setWindowRect (windowRect);

		base.Initialize (data, cb);
	}

	private Vector3 GetPosition(Transform transform)
	{
		if(transform == null)
		{
			return Vector3.zero;
		}

		Vector3 position = transform.localPosition;

		// Sums localPosition up to the root, ignoring parent scale and rotation.
		return position + GetPosition(transform.parent);
	}
}
