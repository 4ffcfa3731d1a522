/*
 * Runs the callback from SetDisabledCallback once when the component is disabled, then clears it.
 */
using UnityEngine;
using System;

public class MapObjectDisableChecker : MonoBehaviour {

	private Action callback = null;

	public void SetDisabledCallback(Action _callback)
	{
		callback = _callback;
	}

	void OnDisable()
	{
		ExeCallback();
	}

	void ExeCallback()
	{
		if(callback != null)
		{
			callback();
			callback = null;
		}
	}
}
