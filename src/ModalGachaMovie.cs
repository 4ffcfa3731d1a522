/*
 * Window whose overrides only pass through to UIWindow, except that OnBack hides the window.
 */
using UnityEngine;
using System.Collections.Generic;

public class ModalGachaMovie : UIWindow 
{
    public override void OnBack()
    {
        Hide();
    }

	public override void Initialize( Dictionary<string, object> data, System.Action<Dictionary<string, object>> cb )
	{
		base.Initialize( data, cb );
	}

	public override void Hide()
	{
		base.Hide();
	}
}
