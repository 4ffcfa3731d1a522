/*
 * Fills the hint texture with the multiplayer hint image from the tutorial assets when the popup
 * opens.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
public class PopupMultiHint : UIWindow{

	[SerializeField] private UITexture HintTexture;
	
	// Initialize
	public override void Initialize(Dictionary<string, object> data, Action<Dictionary<string, object>> cb)
	{
		base.Initialize(data, cb);

		HintTexture.mainTexture = AssetManager.Tutorial.GetTexture("tutorial_multi_hint");

	}
}
