/*
 * When opened, this window shows a tutorial texture fetched by a fixed key. BackButton plays the
 * cancel sound and closes the window, ignoring its string argument.
 */
using UnityEngine;
using System.Collections.Generic;

public class ModalPVPEnemyRetire : UIWindow
{
	public override void Initialize(Dictionary<string, object> data, System.Action<Dictionary<string, object>> cb) {
		base.Initialize(data, cb);

		imageTexture.mainTexture = AssetManager.Tutorial.GetTexture("PVP_Enemy_Retire");
	}
	public override void Hide() {
		base.Hide ();
	}
	public void BackButton(string failed) {
		GameSoundManager.Instance.playSE (GameSoundManager._SOUND_SE._SOUND_SE_CANCEL);
			
		this.Hide();
	}
	
	
	//
	// アサイン用
	//
	[SerializeField]
	UITexture	imageTexture;
}
