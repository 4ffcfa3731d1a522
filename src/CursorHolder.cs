/*
 * Holds a single touch callback, replacing any earlier one, and invokes it from OnTouch when set.
 */
using System;
using UnityEngine;

public class CursorHolder : MonoBehaviour
{
	[SerializeField]
	private GameObject m_TouchAreaObject;

	private Action m_touchAction;

	public void RegisterTouchAction(Action _action)
	{
		this.m_touchAction = _action;
	}

	public void OnTouch()
	{
		if (this.m_touchAction != null)
		{
			this.m_touchAction();
		}
	}
}
