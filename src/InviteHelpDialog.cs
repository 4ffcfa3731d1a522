/*
 * A help dialog that hands its setup data and callback to the base UIWindow and hides itself when
 * BackButton is called.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

public class InviteHelpDialog : UIWindow {

	// Use this for initialization

	void Start () {
	
	}

	public override void Initialize(Dictionary<string, object> data, Action<Dictionary<string, object> > cb)
	{
		base.Initialize (data, cb);
	}

	public void BackButton()
	{
		Hide ();
	}
	
}
