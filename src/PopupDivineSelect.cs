/*
 * Each tap handler records a flag under its own key in the return data and hides the window, so
 * the caller can see which choice was made.
 */
using System;
using System.Collections.Generic;


public class PopupDivineSelect : UIWindow
{
	public override void Initialize(Dictionary<string, object> data, Action<Dictionary<string, object>> cb)
	{
		base.Initialize(data, cb);
	}

    public void OnTapDivinePalace()
    {
        AddToReturnData("EnterDivinePalace", true);
        Hide();
    }

    public void OnTapAstralMap()
    {
        AddToReturnData("EnterAstralMapSelect", true);
        Hide();
    }

}
