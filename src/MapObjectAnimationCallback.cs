/*
 * Passes OnAnimationEvent's integer to the callback last given to SetCallback, and does nothing
 * while none is set.
 */
using UnityEngine;
using System;

public class MapObjectAnimationCallback : MonoBehaviour {

	Action<int> m_callback = null;

	public void SetCallback(Action<int> callback)
	{
		m_callback = callback;
	}

	public void OnAnimationEvent(int i)
	{
		if(m_callback != null)
		{
			m_callback(i);
		}
	}
}
