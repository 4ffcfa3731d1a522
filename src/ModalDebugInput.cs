/*
 * Reads an "inputType" number from the data into m_debugInputType, and hides at once when the data
 * or the key is missing. The send and copy handlers do nothing.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class ModalDebugInput : UIWindow
{
	public enum DEBUG_INPUT_TYPE
	{
		UUID_DECODE
	}

	[SerializeField]
	private UILabel inputCode;

	private DEBUG_INPUT_TYPE m_debugInputType;

	public override void Initialize(Dictionary<string, object> data, Action<Dictionary<string, object>> cb)
	{
		base.Initialize(data, cb);
		if (data == null || !data.ContainsKey("inputType"))
		{
			Hide();
		}
		else
		{
			// The boxed value is unboxed as int before the enum conversion, so it must be stored
			// as an int.
			m_debugInputType = (DEBUG_INPUT_TYPE)(int)data["inputType"];
		}
	}

	public void OnSendCode()
	{
	}

	public void OnCopyBtn()
	{
	}
}
