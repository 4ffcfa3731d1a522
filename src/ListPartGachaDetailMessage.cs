/*
 * Puts the "Message" text from the data into a single label on both the first and every later
 * initialization.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class ListPartGachaDetailMessage : ListPartGachaDetailBase
{
	[SerializeField]
	private UILabel m_Body;

	public override void Initialize(Dictionary<string, object> data, Action<Dictionary<string, object>> cb)
	{
		base.Initialize(data, cb);
	}

	protected override void InitData(Dictionary<string, object> data, Action<Dictionary<string, object>> cb)
	{
		Setup();
	}

	protected override void UpdateData(Dictionary<string, object> data, Action<Dictionary<string, object>> cb)
	{
		Setup();
	}

	private void Setup()
	{
		// A missing "Message" entry passes null to SetText.
		UIUtil.SetText(m_Body, GetData("Message", (string)null));
	}
}
