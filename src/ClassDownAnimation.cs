/*
 * Window that shows a rank drop. It sets the before and after class icons, plays the rank-down
 * sound and the assigned clip, then hides itself once the clip stops.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class ClassDownAnimation : UIWindow {
	/// <summary>クラス(ランク)変動前</summary>
	private int BeforeClass;
	/// <summary>クラス(ランク)変動後</summary>
	private int AfterClass;

	public UISprite BeforeIcon;
	public UISprite AfterIcon;

	public AnimationClip PlayClip;
	public Animation AnimationController;

	/// <summary>
	/// Play runs only when data is given. Both the Before and After keys must hold boxed ints, or
	/// the lookup or the cast throws.
	/// </summary>
	public override void Initialize(Dictionary<string, object> data, System.Action<Dictionary<string, object>> cb)
	{
		base.Initialize(data, cb);
		if(data != null) {
			BeforeClass = (int)data["Before"];
			AfterClass = (int)data["After"];
			Play();
		}

	}

	/// <summary>
	/// アニメーション開始
	/// </summary>
	public void Play()
	{
		PvPUserClassInfo.SetupClassIcon(BeforeIcon, BeforeClass);
		PvPUserClassInfo.SetupClassIcon(AfterIcon, AfterClass);
		GameSoundManager.Instance.playSE(GameSoundManager._SOUND_SE._SOUND_SE_PVPRANKDOWN ,false ,false , GameSoundManager._SOUND_SE_PRIORITY._SOUND_SE_PRIORITY_HIGHEST);
		AnimationController.Play(PlayClip.name);
		StartCoroutine(WaitAndCloseAnimation());
	}

	IEnumerator WaitAndCloseAnimation()
	{
		// Play starts the clip before this coroutine, so the first check already sees it playing;
		// it polls at each frame end.
		while(AnimationController.isPlaying)
		{
			yield return new WaitForEndOfFrame();
		}
		Hide();
	}
}
