/*
 * Sets up an item window from the data map passed to Initialize; every key is optional. The
 * supplied icon is moved under the anchor and reset, the window is placed at a given height, and
 * the title and description are filled in.
 */
using UnityEngine;
using System.Collections.Generic;

public class WindowSeedStoneItem : UIWindow
{
	/// <summary>
	/// 指カーソルのオフセット値
	/// </summary>
	private const float	FINGER_OFFSET = 100.0f;

	[SerializeField]
	private Transform		m_iconAnchor;
	[SerializeField]
	private UILabel			m_description;
	[SerializeField]
	private UILabel			m_title;

	public override void Initialize(Dictionary<string, object> data = null, System.Action<Dictionary<string, object>> cb = null)
	{
		base.Initialize(data, cb);

		if(null != data)
		{
			if( data.ContainsKey("Icon") )
			{
				Transform	_icon	=	(Transform)data["Icon"];
				_icon.parent = m_iconAnchor;
				_icon.localPosition = Vector3.zero;
				_icon.localScale = Vector3.one;
				// Turning the icon off and on again re-runs its disable and enable handlers under
				// the new parent.
				_icon.gameObject.SetActive(false);
				_icon.gameObject.SetActive(true);
			}

			if( data.ContainsKey("Height") )
			{
				Vector3	_offsetPos = this.transform.position;
				// Unboxing requires a boxed float; a boxed int or double here throws
				// InvalidCastException.
				_offsetPos.y = (float)data["Height"];
				this.transform.position = _offsetPos;

				// Height sets the world y, and the local y is then raised by FINGER_OFFSET (100
				// units).
				this.transform.localPosition += Vector3.up * FINGER_OFFSET;
			}

			if( null != m_title && data.ContainsKey("Title") )
			{
				m_title.text = (string)data["Title"];
			}

			if( null != m_description && data.ContainsKey("Description") )
			{
				m_description.text = (string)data["Description"];
			}
		}
	}
}
